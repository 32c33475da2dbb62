using System;
using System.IO;
using System.Xml.Linq;
using SolmeLin.Core.Files;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The line of a LINEF instruction: its end point, in mm. It belongs to one LINEFModel (its
    /// owner) and is saved and loaded with it as XML attributes, as a length-prefixed block of a
    /// stream, or from a FloatLineHeader.
    /// </summary>
    public class FloatLine : IDisposable
    {
        private object owner;
        private float endx;
        private float endy;

        public FloatLine(object _owner)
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
        }

        /// <summary>
        /// A missing attribute keeps its value.
        /// </summary>
        public void Load(XElement xele)
        {
            endx = (float?)xele.Attribute("EndX") ?? endx;
            endy = (float?)xele.Attribute("EndY") ?? endy;
        }

        /// <summary>
        /// Writes an Int32 length, a format byte (0) that the length counts, then the values.
        /// </summary>
        public void Save(BinaryWriter writer)
        {
            writer.Write(1 + 8);
            writer.Write((byte)0);
            writer.Write(endx);
            writer.Write(endy);
        }

        /// <summary>
        /// Reads the values that follow the format byte, consuming exactly len bytes. A shorter
        /// block keeps the values.
        /// </summary>
        public void Load(BinaryReader reader, int len)
        {
            byte[] bytes = reader.ReadBytes(len);
            if (bytes.Length < 8) return;
            endx = BitConverter.ToSingle(bytes, 0);
            endy = BitConverter.ToSingle(bytes, 4);
        }

        public void Load(FloatLineHeader header)
        {
            endx = header.fEndX;
            endy = header.fEndY;
        }

        public FloatLine Clone(object _owner)
        {
            FloatLine clone = new FloatLine(_owner);
            clone.endx = endx;
            clone.endy = endy;
            return clone;
        }
    }
}
