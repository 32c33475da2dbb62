/*
 * Checks that a TECAM data-set unit keeps its operands and its cam profile when saved and read
 * back, once through the file-header image and once through a binary stream. Profiles builds one
 * profile of each of the four kinds, and Bytes turns a profile into the library's stream form so
 * that two profiles can be compared whole.
 */
using System.IO;
using System.Linq;
using Draverio.TECAM;
using Draverio.TECAM.Flys;
using Draverio.TECAM.Follows;
using Draverio.TECAM.Frees;
using SolmeLin.Core.Files;
using SolmeLin.Core.Models;
using SolmeLin.Tests.Core;
using Xunit;

namespace SolmeLin.Tests.TECAM
{
	public class TECAMDataSetTests
	{
		/// <summary>
		/// Each profile gets nonzero values in its fields, so any field lost in a round trip
		/// changes the bytes being compared.
		/// </summary>
		private static TECAMParams[] Profiles()
		{
			var fly = new FlyParams { XTotalLen = 120.5, SyncDegree = 90, KnifeNumber = 2, CurveType = Draverio.TECAM.Curves.Enum_LineType.Cycloid, SyncStartDegree = 30, SyncStartX = 12.25, StartVelocity = 4 };
			var follow = new FollowParams { XTotalLen = 300, XAcceLen = 20, XSyncLen = 200, XDeceLen = 20, XNToPLen = 5, XPToNLen = 6, YLimitLen = 150, XPreWaitLen = 1.5 };
			var free = new FreeParams { XPower = 2, YPower = 0.5, IsMM = true };
			for (int i = 0; i < 3; i++)
				free.KeyPoints.Add(new FreeParamsKeyPoint(free) { ID = i, LineType = free.LineTypeList[i + 1], X = 10 * i, Y = 5 * i, K = 0.25 * i, Resolution = 8 + i });
			var mid = new MidParams { MiddleIndex = 1 };
			for (int i = 0; i < 2; i++)
				mid.MidPoints.Add(new MidParamsMidPoint(mid) { ID = i, X = 7 * i, Y = 3 + i });
			var all = new TECAMParams[] { fly, follow, free, mid };
			foreach (TECAMParams p in all)
			{
				// These shared fields are set the same way on all four kinds, so they are also
				// checked in every round trip.
				p.CurveResolution = 64; p.XRPls = 1000; p.YRPls = 2000; p.XRMov = 2.5; p.YRMov = 5; p.YLimitedVelocity = 300;
			}
			return all;
		}

		// The library's own stream form, as a way to compare two parameter sets field by field.
		private static byte[] Bytes(TECAMParams p)
		{
			var stream = new MemoryStream();
			p.Save(new BinaryWriter(stream));
			return stream.ToArray();
		}

		[Fact]
		public void EachProfileKindRoundTripsThroughHeadersAndTheStream()
		{
			LadderNetworkModel network = new TestHost().Project.MainDiagram.Children[0];
			// Without a profile the operands go back to the unset placeholder.
			var blank = new TECAMDataSetModel(network);
			blank.ParseBack();
			Assert.Equal(new[] { "???", "???", "???", "???" }, blank.Children.Select(c => c.Text));
			foreach (TECAMParams profile in Profiles())
			{
				var unit = new TECAMDataSetModel(network);
				unit.Parse(new[] { "K3", "D100", "D200", "M10" });
				unit.TECAMParams = profile;
				// The setter takes the parameter address from the second operand, D100, which
				// gives 100.
				Assert.Equal(100, profile.ParaAddr);

				FileFormat.BeginWrite();
				// With four operands the header size comes to 6 + 4 * 5 = 26.
				LocatedFileHeader hd = FileFormat.AllocHeader(FileHeaderTypes.FHT_LADDER, 6 + 4 * (unit.Children.Count + 1));
				unit.Save((LadderUnitHeader)hd.Header);
				var image = new MemoryStream();
				FileFormat.EndWrite(image);
				image.Position = 0;
				FileFormat.BeginRead(image);
				// Create picks the unit type from the header that was read back, and IsType
				// confirms it is still a TECAM data-set.
				var fromheader = Assert.IsType<TECAMDataSetModel>(LadderUnitModel.Create(network, (LadderUnitHeader)FileFormat.GetHeader(hd.LPHeader, FileHeaderTypes.FHT_LADDER)));
				FileFormat.EndRead();

				var stream = new MemoryStream();
				unit.Save(new BinaryWriter(stream));
				stream.Position = 0;
				var fromstream = Assert.IsType<TECAMDataSetModel>(LadderUnitModel.Create(network, new BinaryReader(stream)));

				// Both copies must match the original in operand text, in profile type and, byte
				// for byte, in the profile's stream form.
				foreach (TECAMDataSetModel copy in new[] { fromheader, fromstream })
				{
					Assert.Equal(unit.Children.Select(c => c.Text), copy.Children.Select(c => c.Text));
					Assert.IsType(profile.GetType(), copy.TECAMParams);
					// The header keeps the addresses in the operands only; the setter takes them from there.
					copy.TECAMParams = copy.TECAMParams;
					Assert.Equal(Bytes(profile), Bytes(copy.TECAMParams));
				}
			}
		}
	}
}
