using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SolmeLin.Core.Files
{
    /// <summary>
    /// The session over one header image: one write or one read at a time (on each thread).
    /// Writing: BeginWrite, then AllocHeader (headers are placed back to back in call order, the
    /// first at offset 0) and AllocHeaderString, filling the headers at any time before
    /// EndWrite(stream), which writes the image out. Reading: BeginRead(stream), then GetHeader
    /// and GetString at the offsets the headers hold, then EndRead.
    /// Strings sit in a pool of their own, so they never break a run of headers.
    /// On a stream the image is: Int32 header bytes, the headers, Int32 pool bytes, the pool;
    /// a pool entry is an Int32 byte count and the UTF-8 text.
    /// </summary>
    public static class FileFormat
    {
        // One session per thread.
        [ThreadStatic] private static List<LocatedFileHeader> headers;
        [ThreadStatic] private static int headerend;
        [ThreadStatic] private static MemoryStream pool;

        [ThreadStatic] private static byte[] image;
        [ThreadStatic] private static byte[] strings;

        #region Session

        public static void BeginWrite()
        {
            headers = new List<LocatedFileHeader>();
            headerend = 0;
            pool = new MemoryStream();
        }

        /// <summary>
        /// Writes the image with every header's current values, and ends the session. A header
        /// whose HeaderSize grew after it was allocated must be the last one allocated.
        /// </summary>
        public static void EndWrite(Stream stream)
        {
            if (headers == null) throw new InvalidOperationException("No header image is being written.");
            int size = headerend;
            foreach (LocatedFileHeader located in headers)
                size = Math.Max(size, located.LPHeader + located.Header.HeaderSize);
            byte[] bytes = new byte[size];
            foreach (LocatedFileHeader located in headers)
                located.Header.WriteTo(bytes, located.LPHeader);
            using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8, true))
            {
                writer.Write(bytes.Length);
                writer.Write(bytes);
                writer.Write((int)pool.Length);
                writer.Write(pool.ToArray());
            }
            headers = null;
            pool = null;
        }

        /// <summary>
        /// Reads an image written by EndWrite, leaving the stream just after it.
        /// </summary>
        public static void BeginRead(Stream stream)
        {
            using (BinaryReader reader = new BinaryReader(stream, Encoding.UTF8, true))
            {
                image = reader.ReadBytes(reader.ReadInt32());
                strings = reader.ReadBytes(reader.ReadInt32());
            }
        }

        public static void EndRead()
        {
            image = null;
            strings = null;
        }

        #endregion

        #region Writing

        /// <summary>
        /// Places a new header of the given type after the last one. Without a size (or with -1)
        /// the header has its type's default size; the types with slots are given one.
        /// </summary>
        public static LocatedFileHeader AllocHeader(FileHeaderTypes type, int size = -1)
        {
            if (headers == null) throw new InvalidOperationException("No header image is being written.");
            BaseFileHeader header = Create(type);
            if (size >= 0)
                header.HeaderSize = size;
            LocatedFileHeader located = new LocatedFileHeader(header, headerend);
            headers.Add(located);
            headerend += header.HeaderSize;
            return located;
        }

        /// <summary>
        /// Adds value to the string pool and stores its offset in the header's string slot
        /// index (see BaseFileHeader.SetString). A null value stores -1.
        /// </summary>
        public static void AllocHeaderString(BaseFileHeader header, int index, string value)
        {
            if (pool == null) throw new InvalidOperationException("No header image is being written.");
            int sp = -1;
            if (value != null)
            {
                sp = (int)pool.Length;
                byte[] bytes = Encoding.UTF8.GetBytes(value);
                pool.Write(BitConverter.GetBytes(bytes.Length), 0, 4);
                pool.Write(bytes, 0, bytes.Length);
            }
            header.SetString(index, sp);
        }

        #endregion

        #region Reading

        /// <summary>
        /// Reads the header at lp as the given type.
        /// </summary>
        /// <exception cref="InvalidDataException">lp points outside the image.</exception>
        public static BaseFileHeader GetHeader(int lp, FileHeaderTypes type)
        {
            if (image == null) throw new InvalidOperationException("No header image is being read.");
            if (lp < 0 || lp > image.Length - 2)
                throw new InvalidDataException(string.Format("No header at offset {0}.", lp));
            BaseFileHeader header = Create(type);
            header.ReadFrom(image, lp);
            return header;
        }

        /// <summary>
        /// The string at sp, or null when sp is negative (no string).
        /// </summary>
        /// <exception cref="InvalidDataException">sp points outside the string pool.</exception>
        public static string GetString(this int sp)
        {
            if (sp < 0) return null;
            if (strings == null) throw new InvalidOperationException("No header image is being read.");
            int count = sp <= strings.Length - 4 ? BitConverter.ToInt32(strings, sp) : -1;
            if (count < 0 || count > strings.Length - sp - 4)
                throw new InvalidDataException(string.Format("No string at offset {0}.", sp));
            return Encoding.UTF8.GetString(strings, sp + 4, count);
        }

        #endregion

        /// <summary>
        /// A new header of the given type, in its newest version.
        /// </summary>
        private static BaseFileHeader Create(FileHeaderTypes type)
        {
            switch (type)
            {
                case FileHeaderTypes.FHT_LADDER: return new LadderUnitHeader();
                case FileHeaderTypes.FBDUnit: return new FBDUnitHeader();
                case FileHeaderTypes.SFCUnit: return new SFCUnitHeader_Version_2_3_4();
                case FileHeaderTypes.CALLTable: return new CALLTableHeader();
                case FileHeaderTypes.DVITTable: return new DVITTableHeader();
                case FileHeaderTypes.HSCSTable: return new HSCSTableHeader();
                case FileHeaderTypes.DiagramArgument: return new LadderDiagramArgumentHeader();
                case FileHeaderTypes.ValueBoard: return new ValueBoardHeader();
                case FileHeaderTypes.ECAM: return new ECAMHeader_Version_2_3_6();
                case FileHeaderTypes.ECAMItem: return new ECAMItemHeader();
                case FileHeaderTypes.EPID: return new EPIDHeader();
                case FileHeaderTypes.EPIDItem: return new EPIDItemHeader_Version_2_3_15();
                case FileHeaderTypes.HMIPLINE_ARGUMENT: return new HMIPLINELadderArgumentHeader();
                case FileHeaderTypes.HSCSLadder: return new HSCSHeader();
                case FileHeaderTypes.HSCSItem: return new HSCSItemHeader();
                case FileHeaderTypes.ZRNR: return new ZRNRHeader_2_2_66();
                case FileHeaderTypes.POLYLINE: return new POLYLINEHeader();
                case FileHeaderTypes.POLYLINE_ARCF: return new ARCFHeader();
                case FileHeaderTypes.POLYLINE_ARCI: return new ARCIHeader();
                case FileHeaderTypes.POLYLINE_LINEF: return new LINEFHeader();
                case FileHeaderTypes.POLYLINE_LINEI: return new LINEIHeader();
                case FileHeaderTypes.ARCF: return new FloatArchHeader();
                case FileHeaderTypes.ARCI: return new IntArchHeader();
                case FileHeaderTypes.LINEF_LINE: return new FloatLineHeader();
                case FileHeaderTypes.LINEI_LINE: return new IntLineHeader();
                case FileHeaderTypes.SFCBranch: return new SFCBranchHeader();
                case FileHeaderTypes.SFCOrBranch: return new SFCOrBranchHeader_Version_2_3_2();
                case FileHeaderTypes.SFCAndBranch: return new SFCAndBranchHeader();
                case FileHeaderTypes.SFCMerge: return new SFCMergeHeader();
                case FileHeaderTypes.SFCOrMerge: return new SFCOrMergeHeader_Version_2_3_2();
                case FileHeaderTypes.SFCAndMerge: return new SFCAndMergeHeader();
                case FileHeaderTypes.SFCSTATEEXTENDHEADER: return new SFCStateExtendHeader();
                case FileHeaderTypes.SFCOUTPUTHEADER: return new SFCOutputHeader();
                case FileHeaderTypes.TECAM_FREE_PARAMS: return new TECAMFreeParamsHeader();
                case FileHeaderTypes.TECAM_FLY_PARAMS: return new TECAMFlyParamsHeader();
                case FileHeaderTypes.TECAM_FOLLOW_PARAMS: return new TECAMFollowParamsHeader();
                case FileHeaderTypes.TECAM_MID_PARAMS: return new TECAMMidParamsHeader();
                case FileHeaderTypes.TECAM_FREE_PARAMS_PT: return new TECAMFreeKeyPointHeader();
                case FileHeaderTypes.TECAM_MID_PARAMS_PT: return new TECAMMidPointHeader();
                default: throw new ArgumentException(string.Format("No header of type {0}.", type), "type");
            }
        }
    }
}
