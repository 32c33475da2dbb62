/*
 * Classifies PLC element address kinds and checks them against a device. It tells bit kinds from
 * word kinds, picks an index-register kind for a position, and tests whether an address number
 * lies in the ranges that an IPLCDevice declares for that kind.
 */
using System;
using SolmeLin.Utility;
using SolmeLin.Device;

namespace SolmeLin.Core.Helpers
{
    public class ElementAddressHelper
    {
        /// <summary>
        /// Only the six X, Y, M, S, T and C bit kinds count as bits. Every word kind and any other
        /// enum value gives false.
        /// </summary>
        public static bool IsBitAddr(ElementAddressType Type)
        {
            switch (Type)
            {
                case ElementAddressType.XBit:
                case ElementAddressType.YBit:
                case ElementAddressType.MBit:
                case ElementAddressType.SBit:
                case ElementAddressType.TBit:
                case ElementAddressType.CBit:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Index 0 gives the V word kind. Every other index, negative ones included, gives Z.
        /// </summary>
        public static ElementAddressType GetIntrasegmentAddrType(int index)
        {
            if (index == 0)
                return ElementAddressType.VWord;
            return ElementAddressType.ZWord;
        }
        /// <summary>
        /// Each kind is tested against the device range with the matching letter. X, Y, AI and AO
        /// also pass when the number lies in EXRange, EYRange, EAIRange or EAORange, so a value
        /// outside the first range can still be accepted. Kinds without a case return false rather
        /// than throwing. Every listed case reads CurrentDevice, so a null device throws there.
        /// </summary>
        public static bool AssertAddrRange(ElementAddressType type, uint value, IPLCDevice CurrentDevice)
        {
            switch (type)
            {
                case ElementAddressType.XBit:
                    return CurrentDevice.XRange.AssertValue(value) || CurrentDevice.EXRange.AssertValue(value);
                case ElementAddressType.YBit:
                    return CurrentDevice.YRange.AssertValue(value) || CurrentDevice.EYRange.AssertValue(value);
                case ElementAddressType.MBit:
                    return CurrentDevice.MRange.AssertValue(value);

                case ElementAddressType.SBit:
                    return CurrentDevice.SRange.AssertValue(value);

                case ElementAddressType.CBit:
                    return CurrentDevice.CRange.AssertValue(value);

                case ElementAddressType.TBit:
                    return CurrentDevice.TRange.AssertValue(value);
                case ElementAddressType.DWord:
                    return CurrentDevice.DRange.AssertValue(value);
                case ElementAddressType.VWord:
                    return CurrentDevice.VRange.AssertValue(value);
                case ElementAddressType.ZWord:
                    return CurrentDevice.ZRange.AssertValue(value);
                case ElementAddressType.CVWord:
                    return CurrentDevice.CVRange.AssertValue(value);
                case ElementAddressType.TVWord:
                    return CurrentDevice.TVRange.AssertValue(value);
                case ElementAddressType.AIWord:
                    return CurrentDevice.AIRange.AssertValue(value) || CurrentDevice.EAIRange.AssertValue(value);
                case ElementAddressType.AOWord:
                    return CurrentDevice.AORange.AssertValue(value) || CurrentDevice.EAORange.AssertValue(value);
                default:
                    return false;
            }
        }
    }
}
