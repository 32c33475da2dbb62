namespace SolmeLin.Shell.Models
{
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using SolmeLin.Core.Models;

    /// <summary>
    /// 文本提示层信息
    /// </summary>
    public class HintLayerSurrounding
    {
        /// <summary>
        /// 文本内容
        /// </summary>
        string text;

        /// <summary>
        /// 位置句柄
        /// </summary>
        int offset;

        /// <summary>
        /// 单词
        /// </summary>
        string word;

        /// <summary>
        /// 功能块
        /// </summary>
        FuncBlock block;

        /// <summary>
        /// 文本内容
        /// </summary>
        public string Text
        {
            get { return text; }
        }

        /// <summary>
        /// 位置句柄
        /// </summary>
        public int Offset
        {
            get { return offset; }
        }

        /// <summary>
        /// 上个字符
        /// </summary>
        public char LastChar
        {
            // Returns '\0' at either edge of the text. That character is in neither bracket array,
            // so no bracket search runs there.
            get { if (offset <= 0)return '\0'; return text[offset - 1]; }
        }

        /// <summary>
        /// 下个字符
        /// </summary>
        public char NextChar
        {
            get { if (offset >= text.Length)return '\0'; return text[offset]; }
        }

        /// <summary>
        /// 单词
        /// </summary>
        public string Word
        {
            get { return word; }
        }

        /// <summary>
        /// 功能块
        /// </summary>
        public FuncBlock Block
        {
            get { return block; }
        }

        /// <summary>
        /// 文本提示层信息构造函数
        /// </summary>
        /// <param name="_text">文本内容</param>
        /// <param name="_offset">位置句柄</param>
        /// <param name="_block">功能块</param>
        public HintLayerSurrounding(string _text, int _offset, FuncBlock _block)
        {
            text = _text;
            offset = _offset;

            int start = offset;
            int end = offset;

            // Offset must lie in 0..Text.Length. The word extends both ways over letters, digits
            // and '_'. For "abc_1+x" the word is "abc_1" at offset 3 and also at offset 5, and it
            // is empty when neither neighbour qualifies.
            for (; start > 0 && (Char.IsLetterOrDigit(text[start - 1]) || text[start - 1] == '_'); start--) ;
            for (; end < text.Length && (Char.IsLetterOrDigit(text[end]) || text[end] == '_'); end++) ;
            word = text.Substring(start, end - start);

            block = _block;
        }

        /// <summary>
        /// Where the word stands in the text, each use with a non-word character on each side;
        /// the characters beside it are only looked at, so a use right after another is found too,
        /// and one at the very start or end of the text is not. Word holds only letters, digits
        /// and '_', so it goes into the pattern unescaped.
        /// </summary>
        public IEnumerable<int> Uses(string _text)
        {
            Regex regex = new Regex(string.Format(@"(?<=[^\w]){0:s}(?=[^\w])", word));
            for (Match match = regex.Match(_text); match.Success; match = match.NextMatch())
                yield return match.Index;
        }
    }
}
