// Stand-in for the brace folding strategy the function-block code editor uses (CompareFuncBlockViewModel), own code.
using System.Collections.Generic;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Folding
{
    /// <summary>
    /// Folds each "{ ... }" pair that spans more than one line, from the '{' to just after the
    /// '}'. Braces in comments, strings and character literals are skipped, and unmatched ones
    /// fold nothing. In "f()\r\n{\r\n  x;\r\n}" the folding is 5..15.
    /// </summary>
    public class BraceFoldingStrategy : AbstractFoldingStrategy
    {
        public override IEnumerable<NewFolding> CreateNewFoldings(TextDocument document)
        {
            var foldings = new List<NewFolding>();
            var opens = new Stack<int>();
            string text = document.Text;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                char next = i + 1 < text.Length ? text[i + 1] : '\0';
                if (c == '/' && next == '/')
                {
                    int end = text.IndexOf('\n', i);
                    i = end < 0 ? text.Length : end;
                }
                else if (c == '/' && next == '*')
                {
                    int end = text.IndexOf("*/", i + 2);
                    i = end < 0 ? text.Length : end + 1;
                }
                else if (c == '"' || c == '\'')
                {
                    for (i++; i < text.Length && text[i] != c && text[i] != '\n'; i++)
                        if (text[i] == '\\')
                            i++;
                }
                else if (c == '{')
                    opens.Push(i);
                else if (c == '}' && opens.Count > 0)
                {
                    int start = opens.Pop();
                    if (document.GetLineByOffset(start).LineNumber < document.GetLineByOffset(i).LineNumber)
                        foldings.Add(new NewFolding(start, i + 1));
                }
            }
            foldings.Sort((a, b) => a.StartOffset.CompareTo(b.StartOffset));
            return foldings;
        }
    }
}
