/*
 * Turns the C source of a function block into a tree of nodes that can be searched by text offset.
 * Build walks a range of the text one construct at a time, skipping blanks, ';' and stray '}'. It
 * dispatches on what starts there: comments, '#' directives, braced blocks, control-flow headers,
 * case labels, typedefs, struct/union/enum bodies, function definitions, and otherwise a statement
 * ending at its ';'. Braced bodies recurse through AddScope, which sets the child's namespace
 * before Add, so Add does not overwrite it, and then calls Build on the inner range. The static
 * scanning helpers take an inclusive end offset and report end + 1 when nothing is found, which
 * callers test with "<= end" before reading the character. A comment read just before a function
 * or typedef is handed to it, and any other construct in between drops it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// A node of the structure tree of a function block's C code. IndexStart and IndexEnd are
    /// offsets in the code; IndexEnd is the last character of the node, except for a scope
    /// (FuncBlock_Local, FuncBlock_Root), whose content runs from IndexStart up to its closing
    /// brace (or the end of the text) at IndexEnd. Build fills Childrens with the comments,
    /// macros, statements, headers and scopes of a range.
    /// </summary>
    public abstract class FuncBlock : IDisposable
    {
        /// <summary>
        /// Shared by the whole tree: every node created during Build is given this same model.
        /// </summary>
        private FuncBlockModel model;
        /// <summary>
        /// Set by Add, and by BuildFunction for argument assignments; it stays null for a node
        /// never passed to Add and is cleared by Dispose.
        /// </summary>
        private FuncBlock parent;
        /// <summary>
        /// Children in the order Build meets them in the text, so Find tests earlier constructs
        /// first.
        /// </summary>
        private List<FuncBlock> childrens;
        private int indexstart;
        private int indexend;
        /// <summary>
        /// Add copies the parent's namespace only into a child whose own namespace is still empty,
        /// which is why AddScope assigns it first.
        /// </summary>
        private string ns;
        private FuncBrpoModel breakpoint;

        protected FuncBlock(FuncBlockModel _model)
        {
            model = _model;
            childrens = new List<FuncBlock>();
            ns = String.Empty;
        }

        public FuncBlockModel Model
        {
            get { return model; }
        }

        public FuncBlock Parent
        {
            get { return parent; }
        }

        public IList<FuncBlock> Childrens
        {
            get { return childrens; }
        }

        public int IndexStart
        {
            get { return indexstart; }
            set { indexstart = value; }
        }

        public int IndexEnd
        {
            get { return indexend; }
            set { indexend = value; }
        }

        /// <summary>
        /// The scope the node stands in: empty at the top, then the names of the functions,
        /// structs and numbered anonymous scopes, joined by "::".
        /// </summary>
        public string Namespace
        {
            get { return ns; }
            set { ns = value; }
        }

        /// <summary>
        /// Linked both ways with FuncBrpoModel.Parent, in the same way.
        /// </summary>
        public FuncBrpoModel Breakpoint
        {
            get { return breakpoint; }
            set
            {
                if (breakpoint == value) return;
                // The field is cleared before the old breakpoint drops its Parent, so a call back
                // into this setter from that side finds nothing left to change. Likewise, when the
                // new breakpoint's Parent is set to this, a call back meets the equality check and
                // returns.
                FuncBrpoModel o = breakpoint;
                breakpoint = null;
                if (o != null && o.Parent != null)
                    o.Parent = null;
                breakpoint = value;
                if (breakpoint != null && breakpoint.Parent != this)
                    breakpoint.Parent = this;
            }
        }

        public virtual void Dispose()
        {
            // Children are disposed before the list is cleared. The breakpoint is detached through
            // the property, so its Parent link is undone before it is disposed. The model
            // reference is kept.
            foreach (FuncBlock child in childrens)
                child.Dispose();
            childrens.Clear();
            FuncBrpoModel bp = breakpoint;
            Breakpoint = null;
            bp?.Dispose();
            parent = null;
        }

        public override string ToString()
        {
            // Shows the range, such as "(12,30)".
            return String.Format("({0:d},{1:d})", indexstart, indexend);
        }

        /// <summary>
        /// The innermost node whose range holds the offset, this node when no child does.
        /// </summary>
        public FuncBlock Find(int offset)
        {
            // Both ends are inclusive, and a scope's IndexEnd is its '}', so an offset on the
            // closing brace still finds the scope rather than its parent.
            foreach (FuncBlock child in childrens)
                if (child.IndexStart <= offset && offset <= child.IndexEnd)
                    return child.Find(offset);
            return this;
        }

        #region Build

        /// <summary>
        /// AddStatement does not try declaration parsing on a statement that starts with one of
        /// these words. Build does not accept a header named by one of them as a function
        /// definition.
        /// </summary>
        private static readonly HashSet<string> Keywords = new HashSet<string>
        {
            "return", "goto", "case", "default", "else", "do", "sizeof", "typedef", "break", "continue",
            "if", "while", "for", "switch", "struct", "union", "enum"
        };

        /// <summary>
        /// "[PLSRParams] void SetParams(UWORD* P)": attribute tags, return type, name and
        /// arguments of a function definition.
        /// </summary>
        private static readonly Regex Regex_FuncHeader = new Regex(
            @"^\s*(?<attr>(?:\[\w+\]\s*)*)(?<ret>(?:[A-Za-z_]\w*(?:\s+|\s*\*+\s*))+)(?<name>[A-Za-z_]\w*)\s*\((?<args>[^()]*)\)\s*$",
            RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>
        /// "unsigned int *p[4] = ...": type words, stars and the declared name.
        /// </summary>
        private static readonly Regex Regex_DeclHead = new Regex(
            @"^\s*(?<type>(?:[A-Za-z_]\w*(?:\s+|\s*\*+\s*))+)(?<name>[A-Za-z_]\w*)\s*(?:\[[^\]]*\]\s*)*(?:=.*)?$",
            RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>
        /// A further declarator after a comma: "*q", "b[2]", "c = 3".
        /// </summary>
        private static readonly Regex Regex_DeclNext = new Regex(
            @"^\s*(?<ptr>[\s\*]*)(?<name>[A-Za-z_]\w*)\s*(?:\[[^\]]*\]\s*)*(?:=.*)?$",
            RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>
        /// BuildFunction uses this both to collect tags from the comment before a function and to
        /// strip them from that comment's text.
        /// </summary>
        private static readonly Regex Regex_Attribute = new Regex(@"\[\w+\]", RegexOptions.Compiled);

        /// <summary>
        /// Parses text[start..end] (end inclusive) into child nodes. The level counts the braces
        /// around the range: statements inside a function (level above 0) get a breakpoint whose
        /// address is their offset in the code.
        /// </summary>
        protected void Build(string text, int start, int end, int level)
        {
            // Blanks, ';' and '}' leave the held comment in place, and another comment replaces
            // it, so only the last of several comment lines reaches the function that follows.
            FuncBlock_Comment comment = null;
            int i = start;
            while (i <= end)
            {
                char c = text[i];
                // A ';' left after a construct, and a '}' without its '{' in this range, are
                // passed over like blanks.
                if (Char.IsWhiteSpace(c) || c == ';' || c == '}')
                {
                    i++;
                    continue;
                }
                // j is the line's '\n' or end + 1. TrimEnd leaves out a trailing '\r', so the
                // comment ends on its last visible character.
                if (c == '/' && i < end && text[i + 1] == '/')
                {
                    int j = LineEnd(text, i, end, false);
                    comment = (FuncBlock_Comment)Add(new FuncBlock_Comment(model), i, TrimEnd(text, i, j - 1));
                    i = j;
                    continue;
                }
                // An unclosed paragraph comment runs to end, and i = end + 1 then stops the loop.
                if (c == '/' && i < end && text[i + 1] == '*')
                {
                    int j = CommentEnd(text, i, end);
                    comment = (FuncBlock_Comment)Add(new FuncBlock_CommentParagraph(model), i, j);
                    i = j + 1;
                    continue;
                }
                // before keeps the comment for BuildFunction and BuildTypedef to attach, so a
                // statement or macro placed between a comment and a function separates them.
                FuncBlock_Comment before = comment;
                comment = null;
                if (c == '#')
                {
                    // The directive text passed on runs from after the '#' up to the line break;
                    // escaped breaks inside it are dealt with by CreateMacro.
                    int j = LineEnd(text, i, end, true);
                    Add(CreateMacro(text.Substring(i + 1, j - i - 1)), i, TrimEnd(text, i, j - 1));
                    i = j;
                    continue;
                }
                if (c == '{')
                {
                    // An anonymous block is named by its position among this node's children: with
                    // two children already present, a block inside main becomes "main::2". If the
                    // brace is unclosed, j is end + 1 and the block runs to end.
                    int j = FindClose(text, i, end);
                    FuncBlock_Local local = new FuncBlock_Local(model);
                    AddScope(local, text, i, j, level + 1, Join(ns, childrens.Count.ToString()));
                    i = j + 1;
                    continue;
                }
                // word is empty when the construct starts with punctuation such as '*' or '('. No
                // case matches it then, and it takes the statement path below.
                string word = Word(text, i, end);
                int p = Skip(text, i + word.Length, end);
                switch (word)
                {
                    case "if":
                    case "while":
                    case "for":
                    case "switch":
                        // Without a '(' after it, the keyword is read as an ordinary statement.
                        if (p <= end && text[p] == '(')
                        {
                            i = BuildHeader(text, word, i, p, end, level);
                            continue;
                        }
                        break;
                    case "else":
                    case "do":
                        // Only the keyword itself becomes a node, and the body after it is read as
                        // the next construct, so "else if (a)" gives a keyword node followed by an
                        // if header.
                        Add(new FuncBlock_Keyword(model), i, i + word.Length - 1);
                        i += word.Length;
                        continue;
                    case "case":
                    case "default":
                        // The label runs to its first ':' within the range; with none it runs to
                        // end and the loop stops.
                        int colon = text.IndexOf(':', i, end - i + 1);
                        if (colon < 0) colon = end;
                        Add(new FuncBlock_Keyword(model), i, colon);
                        i = colon + 1;
                        continue;
                    case "typedef":
                        i = BuildTypedef(text, i, p, end, before);
                        continue;
                    case "struct":
                    case "union":
                    case "enum":
                        // A '{' before any ';' marks a definition, while "struct S s;" stops at
                        // ';' and falls through to become a statement. Struct and enum bodies keep
                        // the current level.
                        int brace = FindStop(text, p, end);
                        if (brace <= end && text[brace] == '{')
                        {
                            string tag = Word(text, p, end);
                            FuncBlock_Local body = word.Equals("enum")
                                ? (FuncBlock_Local)new FuncBlock_Enum(model, tag)
                                : new FuncBlock_Struct(model, tag);
                            int close = FindClose(text, brace, end);
                            // An anonymous body is named by its keyword, as in "main::struct".
                            AddScope(body, text, brace, close, level, Join(ns, tag.Length > 0 ? tag : word));
                            i = close + 1;
                            int semi = Skip(text, i, end);
                            // A ';' right after the '}' is consumed. In "struct S {...} s;" the
                            // "s;" is left for the next pass as a statement.
                            if (semi <= end && text[semi] == ';') i = semi + 1;
                            continue;
                        }
                        break;
                }
                // k is the first ';', '{' or '}' outside parentheses and brackets.
                int k = FindStop(text, i, end);
                if (k <= end && text[k] == '{')
                {
                    // The header pattern needs at least one type word before the name and no
                    // nested parentheses in the arguments. So "int a[] = {1, 2};" does not match,
                    // and FindSemicolon then finds its ';' past the braces.
                    Match m = Regex_FuncHeader.Match(text.Substring(i, k - i));
                    if (m.Success && !Keywords.Contains(m.Groups["name"].Value))
                    {
                        i = BuildFunction(text, m, i, k, end, level, before);
                        continue;
                    }
                    k = FindSemicolon(text, i, end);
                }
                // A statement keeps its ';'. When it stops at a '}' or at the end of the range
                // instead, its last character is the last non-blank one before that stop.
                int last = k <= end && text[k] == ';' ? k : TrimEnd(text, i, k - 1);
                AddStatement(text, word, i, last, level);
                i = last + 1;
            }
        }

        /// <summary>
        /// Returns the child so callers can cast it back to its own type.
        /// </summary>
        private FuncBlock Add(FuncBlock child, int start, int end)
        {
            child.parent = this;
            child.indexstart = start;
            child.indexend = end;
            if (child.ns.Length == 0) child.ns = ns;
            childrens.Add(child);
            return child;
        }

        /// <summary>
        /// A braced scope: its content starts after the '{' and ends at the '}' it keeps as
        /// IndexEnd, so replacing IndexStart..IndexEnd-1 rewrites the body and keeps the braces.
        /// </summary>
        private void AddScope(FuncBlock_Local local, string text, int open, int close, int level, string _ns)
        {
            local.ns = _ns;
            Add(local, open + 1, close);
            // Callers pass level + 1 for blocks and function bodies, the same level for struct and
            // enum bodies, and 0 for a typedef's body.
            local.Build(text, open + 1, close - 1, level);
        }

        private void AddStatement(string text, string word, int start, int last, int level)
        {
            // stmt includes the ';' when there is one.
            string stmt = text.Substring(start, last - start + 1);
            FuncBlock_Statement block = null;
            // A statement opened by another keyword, such as "break" or "goto", skips declaration
            // parsing and stays a plain statement.
            if (word.Equals("return"))
                block = new FuncBlock_Return(model);
            else if (!Keywords.Contains(word))
                block = CreateDeclaration(text, stmt, start);
            if (block == null)
                block = new FuncBlock_Statement(model);
            Add(block, start, last);
            // Any children of the statement, the assignments of a series, take this scope's
            // namespace.
            foreach (FuncBlock define in block.Childrens)
                define.ns = ns;
            // Statements inside braces (level above 0) get a breakpoint at their start offset, but
            // members of a struct or enum body get none.
            if (level > 0 && !(this is FuncBlock_Struct || this is FuncBlock_Enum))
                block.Breakpoint = new FuncBrpoModel(block) { Address = start };
        }

        /// <summary>
        /// A declaration ("int a = 1;") gives an assignment, several declarators ("int a, *b;")
        /// an assignment series holding one assignment each; anything else gives null.
        /// </summary>
        private FuncBlock_Statement CreateDeclaration(string text, string stmt, int start)
        {
            // Trailing ';' characters are dropped, and parts are split only at commas outside
            // brackets and literals, so "int a = f(x, y);" stays one declarator. For "int a, *b =
            // 2;", decls is "int a, *b = 2" and parts is [0, 6]. The first assignment covers "int
            // a" (0..4), and the second starts at its name and covers "b = 2" (8..12), both
            // relative to start.
            string decls = stmt.TrimEnd(';');
            List<int> parts = SplitTopLevel(decls, ',');
            Match m = Regex_DeclHead.Match(decls.Substring(0, parts.Count > 1 ? parts[1] - 1 : decls.Length));
            // An assignment with no type word before the name, such as "x = y;", or a bare call
            // fails here, and the statement stays plain.
            if (!m.Success) return null;
            if (parts.Count == 1)
                return new FuncBlock_Assignment(model, m.Groups["name"].Value);
            FuncBlock_AssignmentSeries series = new FuncBlock_AssignmentSeries(model);
            for (int n = 0; n < parts.Count; n++)
            {
                int ps = parts[n];
                int pe = n + 1 < parts.Count ? parts[n + 1] - 1 : decls.Length;
                Match md = n == 0 ? m : Regex_DeclNext.Match(decls.Substring(ps, pe - ps));
                // A later part that the regex rejects also makes the whole statement plain.
                if (!md.Success) return null;
                // The first assignment starts at the type; later ones start at their name, leaving
                // out their stars and blanks.
                int from = n == 0 ? ps : ps + md.Groups["name"].Index;
                series.Add(new FuncBlock_Assignment(model, md.Groups["name"].Value), start + from, start + TrimEnd(decls, from, pe - 1));
            }
            return series;
        }

        /// <summary>
        /// if/while/for/switch with its parenthesis; "while (...);" after a do-body is a loop end.
        /// The parts inside the parenthesis are statements under the header.
        /// </summary>
        private int BuildHeader(string text, string word, int start, int open, int end, int level)
        {
            // A '(' that never closes makes close end + 1, and the header then ends at end.
            int close = FindClose(text, open, end);
            int after = Skip(text, close + 1, end);
            FuncBlock header;
            // A while whose parenthesis is followed by ';' is a loop end, as in "do {...} while
            // (x);", and the node covers up to that ';'.
            if (word.Equals("while") && after <= end && text[after] == ';')
            {
                header = Add(new FuncBlock_WhileEnd(model), start, after);
                ((FuncBlock_WhileEnd)header).Cond = header.Part(text, open + 1, close - 1);
                return after + 1;
            }
            switch (word)
            {
                case "if": header = new FuncBlock_IfHeader(model); break;
                case "while": header = new FuncBlock_WhileHeader(model); break;
                case "for": header = new FuncBlock_ForHeader(model); break;
                // switch gets a plain keyword node with no condition part.
                default: header = new FuncBlock_Keyword(model); break;
            }
            Add(header, start, Math.Min(close, end));
            if (header is FuncBlock_ForHeader)
            {
                FuncBlock_ForHeader fh = (FuncBlock_ForHeader)header;
                // The two ';' are searched for between the parentheses. With fewer than two,
                // Start, Cond and Next are left unset.
                int s1 = text.IndexOf(';', open, Math.Max(0, close - open));
                int s2 = s1 < 0 ? -1 : text.IndexOf(';', s1 + 1, Math.Max(0, close - s1 - 1));
                if (s2 >= 0)
                {
                    // Start and Cond keep their ';': "for (i = 0; i < n; i++)" gives "i = 0;", "i
                    // < n;" and "i++". In "for (;;)" Start and Cond are just ";", and Next is
                    // null.
                    fh.Start = fh.Part(text, open + 1, s1);
                    fh.Cond = fh.Part(text, s1 + 1, s2);
                    fh.Next = fh.Part(text, s2 + 1, close - 1);
                }
            }
            else if (header is FuncBlock_IfHeader)
                ((FuncBlock_IfHeader)header).Cond = header.Part(text, open + 1, close - 1);
            else if (header is FuncBlock_WhileHeader)
                ((FuncBlock_WhileHeader)header).Cond = header.Part(text, open + 1, close - 1);
            // The loop body is not nested under the header; Build reads it next as a brace or a
            // statement.
            return close + 1;
        }

        /// <summary>
        /// A statement over text[start..end] without its surrounding blanks, or null when blank.
        /// </summary>
        private FuncBlock_Statement Part(string text, int start, int end)
        {
            // The part becomes a child of the node Part is called on, here the header, with no
            // declaration parsing and no breakpoint.
            start = Skip(text, start, end);
            if (start > end) return null;
            end = TrimEnd(text, start, end);
            return (FuncBlock_Statement)Add(new FuncBlock_Statement(model), start, end);
        }

        private int BuildFunction(string text, Match m, int start, int open, int end, int level, FuncBlock_Comment comment)
        {
            string name = m.Groups["name"].Value;
            // The args group index is relative to the header text that begins at start, so adding
            // start gives an offset in the full text.
            int argsstart = start + m.Groups["args"].Index;
            List<string> types = new List<string>();
            List<string> names = new List<string>();
            FuncBlock_Local body = new FuncBlock_Local(model);
            string args = m.Groups["args"].Value;
            // A "void" argument list gives no arguments. An empty list gives one empty part, which
            // the regex rejects.
            foreach (int ps in args.Trim().Equals("void") ? new List<int>() : SplitTopLevel(args, ','))
            {
                // The argument text has no parentheses, so the next comma, or the end, closes the
                // argument.
                int pe = args.IndexOf(',', ps);
                string arg = pe < 0 ? args.Substring(ps) : args.Substring(ps, pe - ps);
                Match ma = Regex_DeclHead.Match(arg);
                if (!ma.Success) continue;
                // Stars are dropped from the type: "UWORD* P" gives type "UWORD" and name "P".
                types.Add(ma.Groups["type"].Value.Replace("*", " ").Trim());
                names.Add(ma.Groups["name"].Value);
                FuncBlock_Assignment assign = new FuncBlock_Assignment(model, ma.Groups["name"].Value);
                // The argument assignment covers the name inside the header text. It is tied to
                // the body through parent and the body's virtual list rather than through Add.
                assign.indexstart = argsstart + ps + ma.Groups["name"].Index;
                assign.indexend = assign.indexstart + ma.Groups["name"].Length - 1;
                assign.parent = body;
                body.VirtualAssignList.Add(assign);
            }
            // Tags in the preceding comment are appended to the header's own tags and removed from
            // the text, and comment markers and blanks are trimmed. So "// [PLSRParams] sets
            // params" gives attribute "[PLSRParams]" and comment "sets params".
            string commenttext = comment != null ? text.Substring(comment.IndexStart, comment.IndexEnd - comment.IndexStart + 1) : String.Empty;
            string attribute = m.Groups["attr"].Value + String.Concat(Regex_Attribute.Matches(commenttext).Cast<Match>().Select(a => a.Value));
            commenttext = Regex_Attribute.Replace(commenttext, String.Empty).Trim('/', '*', ' ', '\t', '\r', '\n');
            FuncModel func = new FuncModel(m.Groups["ret"].Value.Trim(), name, types.ToArray(), names.ToArray(), attribute.Trim(), commenttext);
            FuncBlock_FuncHeader header = new FuncBlock_FuncHeader(model, func);
            header.Comment = comment;
            // The header covers the text up to the last non-blank before '{'. It is added before
            // the body, so it precedes the body among the children.
            Add(header, start, TrimEnd(text, start, open - 1));
            int close = FindClose(text, open, end);
            // Header and body point at each other.
            body.FuncHeader = header;
            header.Block = body;
            AddScope(body, text, open, close, level + 1, Join(ns, name));
            // Argument assignments can take the function's namespace only after AddScope has set
            // it on the body.
            foreach (FuncBlock_Assignment assign in body.VirtualAssigns)
                assign.ns = body.ns;
            return close + 1;
        }

        /// <summary>
        /// "typedef OLD NEW, *PNEW;" or "typedef struct tag { ... } NEW;": the old type and the
        /// new names become children of the typedef.
        /// </summary>
        private int BuildTypedef(string text, int start, int p, int end, FuncBlock_Comment comment)
        {
            // FindSemicolon steps over a braced body, so semi is the ';' after the new names even
            // for "typedef struct {...} NEW;".
            int semi = FindSemicolon(text, start, end);
            FuncBlock_Typedef typedef = (FuncBlock_Typedef)Add(new FuncBlock_Typedef(model), start, Math.Min(semi, end));
            typedef.Comment = comment;
            string word = Word(text, p, end);
            int brace = FindStop(text, p, end);
            int decl;
            if ((word.Equals("struct") || word.Equals("union") || word.Equals("enum")) && brace <= end && text[brace] == '{')
            {
                int tagstart = Skip(text, p + word.Length, end);
                string tag = Word(text, tagstart, end);
                int close = FindClose(text, brace, end);
                FuncBlock_Local body = word.Equals("enum")
                    ? (FuncBlock_Local)new FuncBlock_Enum(model, tag)
                    : new FuncBlock_Struct(model, tag);
                // The body hangs under the typedef rather than under this node, at level 0.
                typedef.AddScope(body, text, brace, close, 0, Join(ns, tag.Length > 0 ? tag : word));
                typedef.OldType = (IFuncBlock_Type)body;
                decl = close + 1;
            }
            else
            {
                // inner runs from the old type to before the ';'. Only its first part, up to the
                // first top-level comma, is matched for the old type.
                string inner = text.Substring(p, Math.Min(semi, end + 1) - p);
                List<int> parts = SplitTopLevel(inner, ',');
                int pe = parts.Count > 1 ? parts[1] - 1 : inner.Length;
                Match m = Regex_DeclHead.Match(inner.Substring(0, pe));
                if (!m.Success) return semi + 1;
                // Trailing stars and blanks belong to the new names: in "typedef UWORD* PW;" the
                // type group is "UWORD* " and old is "UWORD".
                string old = m.Groups["type"].Value.TrimEnd().TrimEnd('*').TrimEnd();
                typedef.OldType = (IFuncBlock_Type)typedef.Add(new FuncBlock_TypeName(model, old), p, p + m.Groups["type"].Index + old.Length - 1);
                // decl steps back from the first name by the characters cut from the type, so the
                // first new name keeps its stars. For "UWORD* PW" it lands on the '*', which gives
                // PW as a pointer typename with one star.
                decl = p + m.Groups["name"].Index - (m.Groups["type"].Length - old.Length);
            }
            List<IFuncBlock_Type> newtypes = new List<IFuncBlock_Type>();
            // Clamped so the substring never passes the ';' or the range, as when an unclosed body
            // makes close + 1 lie past end.
            decl = Math.Min(decl, Math.Min(semi, end + 1));
            string decls = text.Substring(decl, Math.Min(semi, end + 1) - decl);
            // Each new name becomes a pointer typename when stars precede it and a plain typename
            // otherwise, and a part the regex rejects is skipped. "typedef unsigned int UINT,
            // *PUINT;" gives UINT and a one-star PUINT.
            foreach (int ps in SplitTopLevel(decls, ','))
            {
                int pe = decls.IndexOf(',', ps);
                Match md = Regex_DeclNext.Match(pe < 0 ? decls.Substring(ps) : decls.Substring(ps, pe - ps));
                if (!md.Success) continue;
                int stars = md.Groups["ptr"].Value.Count(ch => ch == '*');
                string name = md.Groups["name"].Value;
                int ns0 = decl + ps + md.Groups["name"].Index;
                FuncBlock type = stars > 0 ? new FuncBlock_PointerTypename(model, stars, name) : (FuncBlock)new FuncBlock_TypeName(model, name);
                newtypes.Add((IFuncBlock_Type)typedef.Add(type, ns0, ns0 + name.Length - 1));
            }
            typedef.NewTypes = newtypes;
            return semi + 1;
        }

        private FuncBlock CreateMacro(string directive)
        {
            // word is the directive name after any blanks, so "# define" is read too. body is
            // everything after that name, with escaped line breaks replaced by spaces.
            string word = Word(directive, Skip(directive, 0, directive.Length - 1), directive.Length - 1);
            string body = directive.Substring(directive.IndexOf(word, StringComparison.Ordinal) + word.Length).Replace("\\\r\n", " ").Replace("\\\n", " ");
            switch (word)
            {
                case "include": return new FuncBlock_Macro(model, FuncBlock_Macro.Types.Include);
                case "define":
                    // A name followed directly by '(' is first tried as a macro with arguments.
                    // When that and the name-only pattern both fail, the whole body becomes the
                    // name with an empty value.
                    Match m = Regex.IsMatch(body, @"^\s*[A-Za-z_]\w*\(") ? FuncBlock_MacroDefine.Regex_SrcText_WithArgs.Match(body) : null;
                    if (m != null && m.Success)
                        return new FuncBlock_MacroDefine(model, m.Groups[1].Value, m.Groups[4].Value.Trim(), m.Groups[2].Value);
                    m = FuncBlock_MacroDefine.Regex_SrcText_NameOnly.Match(body);
                    if (m.Success)
                        return new FuncBlock_MacroDefine(model, m.Groups[1].Value, m.Groups[2].Value.Trim());
                    return new FuncBlock_MacroDefine(model, body.Trim(), String.Empty);
                case "undef": return new FuncBlock_Macro(model, FuncBlock_Macro.Types.Define);
                case "if":
                case "ifdef":
                case "ifndef":
                case "elif": return new FuncBlock_Macro(model, FuncBlock_Macro.Types.Ifdef);
                case "else": return new FuncBlock_Macro(model, FuncBlock_Macro.Types.Else);
                case "endif": return new FuncBlock_Macro(model, FuncBlock_Macro.Types.Endif);
                default: return new FuncBlock_Macro(model, FuncBlock_Macro.Types.Pragma);
            }
        }

        #endregion

        #region Scanning

        private static string Join(string _ns, string name)
        {
            // Join("main", "2") gives "main::2"; at the top level the name stands alone.
            return _ns.Length > 0 ? _ns + "::" + name : name;
        }

        private static string Word(string text, int i, int end)
        {
            // The result is empty when text[i] is not a letter, digit or '_'. The length check
            // ends the word at the end of the text even when end lies beyond it.
            int j = i;
            while (j <= end && j < text.Length && (Char.IsLetterOrDigit(text[j]) || text[j] == '_')) j++;
            return text.Substring(i, j - i);
        }

        /// <summary>
        /// The first non-blank offset from i, end + 1 when there is none.
        /// </summary>
        private static int Skip(string text, int i, int end)
        {
            while (i <= end && Char.IsWhiteSpace(text[i])) i++;
            // Returns end + 1 for an all-blank range, which callers test before reading text[i].
            return i;
        }

        /// <summary>
        /// The last non-blank offset at or before i, not before start.
        /// </summary>
        private static int TrimEnd(string text, int start, int i)
        {
            while (i > start && Char.IsWhiteSpace(text[i])) i--;
            // An all-blank range gives start itself.
            return i;
        }

        /// <summary>
        /// The offset of the line break that ends the line at i (end + 1 at the end); a macro
        /// line continues past a break escaped with '\'.
        /// </summary>
        private static int LineEnd(string text, int i, int end, bool escaped)
        {
            // j stops on the '\n', so the caller's range excludes it. When escaped is set, a '\'
            // just before the break, or before "\r\n", extends the line to the next break.
            int j = i;
            while (j <= end && text[j] != '\n') j++;
            while (escaped && j <= end && (text[j - 1] == '\\' || (text[j - 1] == '\r' && text[j - 2] == '\\')))
                for (j++; j <= end && text[j] != '\n'; j++) ;
            return j;
        }

        /// <summary>
        /// The offset of the '/' closing the comment that opens at i, end when it is unclosed.
        /// </summary>
        private static int CommentEnd(string text, int i, int end)
        {
            int j = text.IndexOf("*/", i + 2, Math.Max(0, end - i - 1), StringComparison.Ordinal);
            return j < 0 ? end : j + 1;
        }

        /// <summary>
        /// Skips a string, character literal or comment starting at i; returns the offset of its
        /// last character, or i when none starts there.
        /// </summary>
        private static int SkipLiteral(string text, int i, int end)
        {
            char c = text[i];
            if (c == '"' || c == '\'')
            {
                // A backslash skips the next character, and an unterminated literal ends at its
                // line break or at end.
                for (int j = i + 1; j <= end; j++)
                {
                    if (text[j] == '\\') j++;
                    else if (text[j] == c || text[j] == '\n') return j;
                }
                return end;
            }
            if (c == '/' && i < end && text[i + 1] == '/')
                return LineEnd(text, i, end, false) - 1;
            if (c == '/' && i < end && text[i + 1] == '*')
                return CommentEnd(text, i, end);
            return i;
        }

        /// <summary>
        /// The offset of the bracket closing the one at open, end + 1 when it is unclosed.
        /// </summary>
        private static int FindClose(string text, int open, int end)
        {
            int depth = 0;
            for (int j = open; j <= end; j++)
            {
                // Literals and comments are stepped over, so brackets inside them are not counted.
                // '(', '[' and '{' share one depth counter: "(a[1])" at its '(' returns the ')'.
                j = SkipLiteral(text, j, end);
                char c = text[j];
                if (c == '(' || c == '[' || c == '{') depth++;
                else if (c == ')' || c == ']' || c == '}')
                    if (--depth == 0) return j;
            }
            return end + 1;
        }

        /// <summary>
        /// The first ';', '{' or '}' outside brackets from i (end + 1 when there is none).
        /// </summary>
        private static int FindStop(string text, int i, int end)
        {
            for (int j = i; j <= end; j++)
            {
                j = SkipLiteral(text, j, end);
                char c = text[j];
                if (c == ';' || c == '{' || c == '}') return j;
                // Parentheses and brackets are skipped whole but braces are not, so the '{' of an
                // initializer or a body counts as a stop.
                if (c == '(' || c == '[') j = FindClose(text, j, end);
            }
            return end + 1;
        }

        /// <summary>
        /// The first ';' outside brackets and braces from i (end + 1 when there is none).
        /// </summary>
        private static int FindSemicolon(string text, int i, int end)
        {
            for (int j = i; j <= end; j++)
            {
                j = SkipLiteral(text, j, end);
                char c = text[j];
                if (c == ';') return j;
                // A '}' also ends the search and is returned as found, while braces opened after i
                // are skipped whole.
                if (c == '}') return j;
                if (c == '(' || c == '[' || c == '{') j = FindClose(text, j, end);
            }
            return end + 1;
        }

        /// <summary>
        /// The start offsets of the parts of s between separators outside brackets.
        /// </summary>
        private static List<int> SplitTopLevel(string s, char separator)
        {
            // The first part starts at 0, even for an empty string. "a, f(b, c), d" gives [0, 2,
            // 11]: the comma inside the parentheses is skipped, and parts keep their leading
            // blanks.
            List<int> starts = new List<int> { 0 };
            for (int j = 0; j < s.Length; j++)
            {
                // For an unclosed bracket FindClose returns s.Length, and the Math.Min below keeps
                // s[j] in range.
                j = SkipLiteral(s, j, s.Length - 1);
                char c = s[j];
                if (c == separator) starts.Add(j + 1);
                else if (c == '(' || c == '[' || c == '{') j = Math.Min(FindClose(s, j, s.Length - 1), s.Length - 1);
            }
            return starts;
        }

        #endregion
    }
}
