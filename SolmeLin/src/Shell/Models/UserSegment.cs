namespace SolmeLin.Shell.Models
{
    using ICSharpCode.AvalonEdit.Document;

    /// <summary>
    /// 用户段类
    /// </summary>
    public class UserSegment : ISegment
    {
        /// <summary>
        /// 段开始值
        /// </summary>
        int offset;

        /// <summary>
        /// 段长度
        /// </summary>
        int length;

        /// <summary>
        /// 段开始值
        /// </summary>
        public int Offset
        {
            get { return offset; }
        }

        /// <summary>
        /// 段长度
        /// </summary>
        public int Length
        {
            get { return length; }
        }

        /// <summary>
        /// 段结束值
        /// </summary>
        public int EndOffset
        {
            // End is exclusive. Offset 7 with length 1 covers only the character at 7 and ends at
            // 8.
            get { return offset + length; }
        }

        /// <summary>
        /// 段构造函数
        /// </summary>
        /// <param name="_offset">段开始字符</param>
        /// <param name="_length">段长度</param>
        public UserSegment(int _offset, int _length)
        {
            // Values are stored as given; nothing rejects a negative offset or length, and they
            // never change afterwards.
            offset = _offset;
            length = _length;
        }
    }
}
