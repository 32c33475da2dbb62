using System;
using System.IO;
using System.Xml.Linq;
using SolmeLin.Core.Files;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The arc of an ARCI instruction: end point, centre and direction, in pulses. It belongs to
    /// one ARCHIModel (its owner) and is saved and loaded with it as XML attributes, as a
    /// length-prefixed block of a stream, or from an IntArchHeader.
    /// </summary>
    public class IntArch : IDisposable
    {
        private object owner;
        private int endx;
        private int endy;
        private int centerx;
        private int centery;
        private bool isclockwise;

        public IntArch(object _owner)
        {
            owner = _owner;
        }

        public void Dispose()
        {
            owner = null;
        }

        public void Save(XElement xele)
        {
            xele.SetAttributeValue("EndX", endx);
            xele.SetAttributeValue("EndY", endy);
            xele.SetAttributeValue("CenterX", centerx);
            xele.SetAttributeValue("CenterY", centery);
            xele.SetAttributeValue("IsClockwise", isclockwise);
        }

        /// <summary>
        /// A missing attribute keeps its value.
        /// </summary>
        public void Load(XElement xele)
        {
            endx = (int?)xele.Attribute("EndX") ?? endx;
            endy = (int?)xele.Attribute("EndY") ?? endy;
            centerx = (int?)xele.Attribute("CenterX") ?? centerx;
            centery = (int?)xele.Attribute("CenterY") ?? centery;
            isclockwise = (bool?)xele.Attribute("IsClockwise") ?? isclockwise;
        }

        /// <summary>
        /// Writes an Int32 length, a format byte (0) that the length counts, then the values.
        /// </summary>
        public void Save(BinaryWriter writer)
        {
            writer.Write(1 + 17);
            writer.Write((byte)0);
            writer.Write(endx);
            writer.Write(endy);
            writer.Write(centerx);
            writer.Write(centery);
            writer.Write(isclockwise);
        }

        /// <summary>
        /// Reads the values that follow the format byte, consuming exactly len bytes. A shorter
        /// block keeps the values.
        /// </summary>
        public void Load(BinaryReader reader, int len)
        {
            byte[] bytes = reader.ReadBytes(len);
            if (bytes.Length < 17) return;
            endx = BitConverter.ToInt32(bytes, 0);
            endy = BitConverter.ToInt32(bytes, 4);
            centerx = BitConverter.ToInt32(bytes, 8);
            centery = BitConverter.ToInt32(bytes, 12);
            isclockwise = bytes[16] != 0;
        }

        public void Load(IntArchHeader header)
        {
            endx = header.dwEndX;
            endy = header.dwEndY;
            centerx = header.dwCenterX;
            centery = header.dwCenterY;
            isclockwise = header.bClockwise != 0;
        }

        public IntArch Clone(object _owner)
        {
            IntArch clone = new IntArch(_owner);
            clone.endx = endx;
            clone.endy = endy;
            clone.centerx = centerx;
            clone.centery = centery;
            clone.isclockwise = isclockwise;
            return clone;
        }
    }
}
