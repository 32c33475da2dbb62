using System;

namespace SolmeLin.Core.Files
{
    /// <summary>
    /// One header of a file image, laid out like a C struct packed to 2 bytes (16-bit and 32-bit
    /// fields on even offsets, little-endian). The fixed part lives in a byte buffer that the
    /// subclasses' properties read and write at fixed offsets; HeaderSize is its first 16 bits.
    /// Variable-length headers add a run of 4-byte slots after the fixed part, as many as
    /// HeaderSize leaves room for. Offsets of other headers (lp) and of strings (sp) are plain
    /// ints, -1 when there is none.
    /// </summary>
    public abstract class BaseFileHeader
    {
        private static readonly int[] nostrings = new int[0];

        private byte[] data;
        private int[] slots;

        /// <param name="_fixedsize">Size of the fixed part, also the default HeaderSize.</param>
        /// <param name="_slotted">Whether 4-byte slots follow the fixed part.</param>
        protected BaseFileHeader(int _fixedsize, bool _slotted)
        {
            data = new byte[_fixedsize];
            slots = _slotted ? new int[0] : null;
            SetUInt16(0, (ushort)_fixedsize);
        }

        /// <summary>
        /// Total size in bytes, and the step to the next header of a run. Setting it on a
        /// variable-length header resizes the slot array to (size - fixed part) / 4; new slots
        /// hold -1.
        /// </summary>
        public int HeaderSize
        {
            get { return GetUInt16(0); }
            set
            {
                SetUInt16(0, (ushort)value);
                if (slots != null)
                {
                    int count = Math.Max(0, (value - data.Length) / 4);
                    int old = slots.Length;
                    Array.Resize(ref slots, count);
                    for (int i = old; i < count; i++)
                        slots[i] = -1;
                }
            }
        }

        /// <summary>
        /// The same as FileFormat.AllocHeaderString(this, index, value).
        /// </summary>
        public void AllocHeaderString(int index, string value)
        {
            FileFormat.AllocHeaderString(this, index, value);
        }

        /// <summary>
        /// The trailing 4-byte slots, or null for a header without them.
        /// </summary>
        protected int[] Slots { get { return slots; } }

        /// <summary>
        /// Byte offsets of the sp fields, in string slot order. Headers with slots use the slots
        /// instead.
        /// </summary>
        protected virtual int[] StringOffsets { get { return nostrings; } }

        /// <summary>
        /// Stores a string offset in string slot index. On a header with slots, an index past the
        /// end goes to the last slot; a named header ignores a slot it lacks.
        /// </summary>
        internal void SetString(int index, int sp)
        {
            if (index < 0) return;
            if (slots != null)
            {
                if (slots.Length > 0)
                    slots[Math.Min(index, slots.Length - 1)] = sp;
                return;
            }
            int[] offsets = StringOffsets;
            if (index < offsets.Length)
                SetInt32(offsets[index], sp);
        }

        /// <summary>
        /// Sets each given 32-bit field to -1 (no header, no string).
        /// </summary>
        protected void SetNone(params int[] offsets)
        {
            foreach (int offset in offsets)
                SetInt32(offset, -1);
        }

        internal void WriteTo(byte[] image, int lp)
        {
            int size = HeaderSize;
            Array.Copy(data, 0, image, lp, Math.Min(size, data.Length));
            if (slots != null)
                for (int i = 0; i < slots.Length; i++)
                    Array.Copy(BitConverter.GetBytes(slots[i]), 0, image, lp + data.Length + i * 4, 4);
        }

        /// <summary>
        /// Reads the header at lp. Fields past the stored HeaderSize or past the image end keep
        /// their defaults, so a longer layout can be read over a shorter header.
        /// </summary>
        internal void ReadFrom(byte[] image, int lp)
        {
            int size = BitConverter.ToUInt16(image, lp);
            Array.Copy(image, lp, data, 0, Math.Min(Math.Min(size, data.Length), image.Length - lp));
            HeaderSize = size;
            if (slots != null)
                for (int i = 0; i < slots.Length; i++)
                {
                    int at = lp + data.Length + i * 4;
                    if (at + 4 <= image.Length)
                        slots[i] = BitConverter.ToInt32(image, at);
                }
        }

        #region Field access

        // A field past the end of the fixed part (a field that only a newer version carries)
        // reads as 0 and ignores writes.

        protected byte GetByte(int offset)
        {
            return offset < data.Length ? data[offset] : (byte)0;
        }

        protected void SetByte(int offset, byte value)
        {
            if (offset < data.Length) data[offset] = value;
        }

        protected ushort GetUInt16(int offset)
        {
            return offset + 2 <= data.Length ? BitConverter.ToUInt16(data, offset) : (ushort)0;
        }

        protected void SetUInt16(int offset, ushort value)
        {
            Put(offset, BitConverter.GetBytes(value));
        }

        protected short GetInt16(int offset)
        {
            return (short)GetUInt16(offset);
        }

        protected void SetInt16(int offset, short value)
        {
            Put(offset, BitConverter.GetBytes(value));
        }

        protected int GetInt32(int offset)
        {
            return offset + 4 <= data.Length ? BitConverter.ToInt32(data, offset) : 0;
        }

        protected void SetInt32(int offset, int value)
        {
            Put(offset, BitConverter.GetBytes(value));
        }

        protected uint GetUInt32(int offset)
        {
            return (uint)GetInt32(offset);
        }

        protected void SetUInt32(int offset, uint value)
        {
            Put(offset, BitConverter.GetBytes(value));
        }

        protected float GetSingle(int offset)
        {
            return offset + 4 <= data.Length ? BitConverter.ToSingle(data, offset) : 0f;
        }

        protected void SetSingle(int offset, float value)
        {
            Put(offset, BitConverter.GetBytes(value));
        }

        private void Put(int offset, byte[] bytes)
        {
            if (offset + bytes.Length <= data.Length)
                Array.Copy(bytes, 0, data, offset, bytes.Length);
        }

        #endregion
    }
}
