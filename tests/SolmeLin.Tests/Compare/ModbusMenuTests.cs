using System.Linq;
using SolmeLin.Core.Models;
using SolmeLin.Program;
using Xunit;

namespace SolmeLin.Tests.Compare
{
	public class ModbusMenuTests
	{
		/// <summary>
		/// Modbus > New table and New row fill the project's tables; Modify… gives the rows the
		/// ticked values only, a function code by its number keeping the row's width.
		/// </summary>
		[Fact]
		public void NewTableRowsAndModifyReachTheProjectsTables()
		{
			MainFacade facade = new MainFacade();
			ProjectModel project = (ProjectModel)facade.Project;
			ModbusModel table = facade.NewModbusTable();
			Assert.Same(table, project.Modbus.Children.Single());
			Assert.NotEqual(table.Name, facade.NewModbusTable().Name);
			ModbusItem a = facade.NewModbusRow(table);
			ModbusItem b = facade.NewModbusRow(table);
			Assert.Equal(new[] { "0", "1" }, table.Children.Select(i => i.ItemID));
			Assert.True(project.IsModified);

			a.HandleCodeIndex = 0;
			b.HandleCodeIndex = 3;
			b.SlaveRegister = "40";
			facade.ModifyModbusRows(new[] { a, b }, "7", "0x03", null, null, "D10");
			Assert.Equal(new[] { "7", "7" }, new[] { a.SlaveID, b.SlaveID });
			Assert.Equal(2, a.HandleCodeIndex);
			Assert.Equal(3, b.HandleCodeIndex);
			Assert.Equal(new[] { "0", "40" }, new[] { a.SlaveRegister, b.SlaveRegister });
			Assert.Equal(new[] { "D10", "D10" }, new[] { a.MasteRegister, b.MasteRegister });
			facade.ModifyModbusRows(new[] { b }, null, "0x10", null, "4", null);
			Assert.StartsWith("0x10(", b.HandleCode);
			Assert.Equal("4", b.SlaveCount);
			Assert.Equal("1", a.SlaveCount);
		}
	}
}
