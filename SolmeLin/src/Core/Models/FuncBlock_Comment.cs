using System;
using System.Text.RegularExpressions;

namespace SolmeLin.Core.Models
{
    public class FuncBlock_Comment : FuncBlock
    {
        public FuncBlock_Comment(FuncBlockModel _model)
            : base(_model)
        {

        }

        public override string ToString()
        {
            return $"Comment::{base.ToString():s}";
        }

        public static bool TextSuit(String text)
        {
            bool ret = false;

            Match matchS = Regex.Match(text, @"^\/\/.");
            // Without RegexOptions.Singleline, ".*" does not cross a newline, so only a block
            // comment on one line matches.
            Match matchP = Regex.Match(text, @"^\/\*.*\*\/$");

            ret |= matchS.Success;
            ret |= matchP.Success;

            return ret;
        }
    }

    public class FuncBlock_CommentParagraph : FuncBlock_Comment
    {
        public FuncBlock_CommentParagraph(FuncBlockModel _model)
            : base(_model)
        {

        }

        public override string ToString()
        {
            return $"CommentParagraph::{base.ToString():s}";
        }

        /// <summary>
        /// The "new" hides the parent's static method, so a call through FuncBlock_Comment still
        /// accepts "//" text.
        /// </summary>
        public new static bool TextSuit(String text)
        {
            bool ret = false;

            Match matchP = Regex.Match(text, @"^\/\*.*\*\/$");

            ret |= matchP.Success;

            return ret;
        }
    }
}
