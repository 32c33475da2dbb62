using System;
using System.IO;
using System.Xml.Linq;
using SolmeLin.Core.Files;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The line of a LINEI instruction: its end point, in pulses. It belongs to one LINEIModel (its
    /// owner) and is saved and loaded with it as XML attributes, as a length-prefixed block of a
    /// stream, or from an IntLineHeader.
    /// </summary>
    public class IntLine : IDisposable
    {
        private object owner;
        private int endx;
        private int endy;

        public IntLine(object _owner)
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
            endx = (int?)xele.Attribute("EndX") ?? endx;
            endy = (int?)xele.Attribute("EndY") ?? endy;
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
            endx = BitConverter.ToInt32(bytes, 0);
            endy = BitConverter.ToInt32(bytes, 4);
        }

        public void Load(IntLineHeader header)
        {
            endx = header.dwEndX;
            endy = header.dwEndY;
        }

        public IntLine Clone(object _owner)
        {
            IntLine clone = new IntLine(_owner);
            clone.endx = endx;
            clone.endy = endy;
            return clone;
        }
    }
}
