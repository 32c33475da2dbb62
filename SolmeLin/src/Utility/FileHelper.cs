using System;
using System.IO;
using System.Text;

namespace SolmeLin.Utility
{
    public static class FileHelper
    {
        /// <summary>
        /// The folder the program runs from, without a trailing separator.
        /// </summary>
        public static string AppRootPath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/'); }
        }

        /// <summary>
        /// The encoding of a text file: from its byte-order mark, else UTF-8 when its bytes are
        /// valid UTF-8, else the system's ANSI code page.
        /// </summary>
        public static Encoding GetFileEncoding(string filename)
        {
            byte[] data = File.ReadAllBytes(filename);
            if (data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF)
                return Encoding.UTF8;
            if (data.Length >= 2 && data[0] == 0xFF && data[1] == 0xFE)
                return Encoding.Unicode;
            if (data.Length >= 2 && data[0] == 0xFE && data[1] == 0xFF)
                return Encoding.BigEndianUnicode;
            try
            {
                new UTF8Encoding(false, true).GetString(data);
                return Encoding.UTF8;
            }
            catch (DecoderFallbackException)
            {
                return Encoding.Default;
            }
        }
    }
}
