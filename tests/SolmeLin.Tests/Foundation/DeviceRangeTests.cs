/*
 * Checks AssertAddrRange on two device models, one address kind and value per case, expecting true
 * only where that device accepts the address.
 */
using SolmeLin.Core.Helpers;
using SolmeLin.Device;
using Xunit;

namespace SolmeLin.Tests.Foundation
{
	public class DeviceRangeTests
	{
		/// <summary>
		/// On this model XBit 255 and 512 pass while 256 fails, so its valid X addresses do not
		/// form one range that starts at zero.
		/// </summary>
		[Theory]
		[InlineData(ElementAddressType.XBit, 255u, true)]
		[InlineData(ElementAddressType.XBit, 256u, false)]
		[InlineData(ElementAddressType.XBit, 512u, true)]
		[InlineData(ElementAddressType.YBit, 1024u, false)]
		[InlineData(ElementAddressType.MBit, 8191u, true)]
		[InlineData(ElementAddressType.MBit, 8192u, false)]
		[InlineData(ElementAddressType.CVWord, 256u, false)]
		[InlineData(ElementAddressType.AIWord, 255u, true)]
		public void FGm64MTAddresses(ElementAddressType type, uint value, bool expected)
		{
			var device = new PLCDevice(PLCType.FGm_64MT_A);
			Assert.Equal(expected, ElementAddressHelper.AssertAddrRange(type, value, device));
		}

		/// <summary>
		/// The embedded model stops XBit at 127 and rejects 512, which the model above accepts.
		/// </summary>
		[Theory]
		[InlineData(ElementAddressType.XBit, 127u, true)]
		[InlineData(ElementAddressType.XBit, 128u, false)]
		[InlineData(ElementAddressType.XBit, 512u, false)]
		[InlineData(ElementAddressType.AOWord, 7u, true)]
		[InlineData(ElementAddressType.AOWord, 8u, false)]
		[InlineData(ElementAddressType.SBit, 999u, true)]
		[InlineData(ElementAddressType.SBit, 1000u, false)]
		public void EmbeddedAddresses(ElementAddressType type, uint value, bool expected)
		{
			var device = new PLCDevice(PLCType.Get(EnumPLCType.Embedded_N));
			Assert.Equal(expected, ElementAddressHelper.AssertAddrRange(type, value, device));
		}
	}
}
