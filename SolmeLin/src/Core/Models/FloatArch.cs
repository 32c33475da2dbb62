using System;
using System.IO;
using System.Xml.Linq;
using SolmeLin.Core.Files;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The arc of an ARCF instruction: end point, centre and direction, in mm. It belongs to one
    /// ARCHFModel (its owner) and is saved and loaded with it as XML attributes, as a
    /// length-prefixed block of a stream, or from a FloatArchHeader.
    /// </summary>
    public class FloatArch : IDisposable
    {
        private object owner;
        private float endx;
        private float endy;
        private float centerx;
        private float centery;
        private bool isclockwise;

        public FloatArch(object _owner)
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
            endx = (float?)xele.Attribute("EndX") ?? endx;
            endy = (float?)xele.Attribute("EndY") ?? endy;
            centerx = (float?)xele.Attribute("CenterX") ?? centerx;
            centery = (float?)xele.Attribute("CenterY") ?? centery;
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
            endx = BitConverter.ToSingle(bytes, 0);
            endy = BitConverter.ToSingle(bytes, 4);
            centerx = BitConverter.ToSingle(bytes, 8);
            centery = BitConverter.ToSingle(bytes, 12);
            isclockwise = bytes[16] != 0;
        }

        public void Load(FloatArchHeader header)
        {
            endx = header.fEndX;
            endy = header.fEndY;
            centerx = header.fCenterX;
            centery = header.fCenterY;
            isclockwise = header.bClockwise != 0;
        }

        public FloatArch Clone(object _owner)
        {
            FloatArch clone = new FloatArch(_owner);
            clone.endx = endx;
            clone.endy = endy;
            clone.centerx = centerx;
            clone.centery = centery;
            clone.isclockwise = isclockwise;
            return clone;
        }
    }
}
