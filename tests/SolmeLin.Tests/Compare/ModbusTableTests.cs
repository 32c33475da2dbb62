/*
 * Checks that a project's Modbus tables survive saving and loading, once through XML and once
 * through a binary stream, by comparing table keys, names, comments and every row field with the
 * original.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SolmeLin.Core.Models;
using SolmeLin.Tests.Core;
using Xunit;

namespace SolmeLin.Tests.Compare
{
	public class ModbusTableTests
	{
		private static void AssertSameTables(ProjectModel expected, ProjectModel actual)
		{
			// Each table is compared as one string, then the rows of all tables as one flat
			// sequence, so an empty table such as T2 is checked only by this first assert.
			Assert.Equal(expected.Modbus.Children.Select(t => t.KeyID + t.Name + t.Comment), actual.Modbus.Children.Select(t => t.KeyID + t.Name + t.Comment));
			Assert.Equal(
				expected.Modbus.Children.SelectMany(t => t.Children).Select(i => string.Join("|", i.ItemID, i.SlaveID, i.HandleCode, i.SlaveRegister, i.SlaveCount, i.MasteRegister)),
				actual.Modbus.Children.SelectMany(t => t.Children).Select(i => string.Join("|", i.ItemID, i.SlaveID, i.HandleCode, i.SlaveRegister, i.SlaveCount, i.MasteRegister)));
		}

		[Fact]
		public void ProjectKeepsItsModbusTablesInXmlAndInTheStream()
		{
			ProjectModel project = new TestHost().Project;
			ModbusModel table = new ModbusModel(project.Modbus, 3, "T1") { Comment = "pump" };
			table.Children.Add(new ModbusItem(table, 0) { SlaveID = "2", HandleCodeIndex = 11, SlaveRegister = "100", SlaveCount = "4", MasteRegister = "D20" });
			table.Children.Add(new ModbusItem(table, 1) { SlaveID = "3" });
			project.Modbus.Children.Add(table);
			project.Modbus.Children.Add(new ModbusModel(project.Modbus, 4, "T2"));

			XElement xele = new XElement("Project");
			project.Save(xele);
			ProjectModel fromxml = new TestHost().Project;
			fromxml.Load(xele);
			AssertSameTables(project, fromxml);

			MemoryStream stream = new MemoryStream();
			project.Save(new BinaryWriter(stream));
			stream.Position = 0;
			ProjectModel fromstream = new TestHost().Project;
			fromstream.Load(new BinaryReader(stream));
			// The reader must consume exactly the bytes that Save wrote, leaving none unread.
			Assert.Equal(stream.Length, stream.Position);
			AssertSameTables(project, fromstream);
			// HandleCodeIndex 11 comes back as a code text beginning with 0x10(.
			Assert.StartsWith("0x10(", fromstream.Modbus.Children[0].Children[0].HandleCode);
		}
	}
}
