/*
 * Holds a copy of one function block's key, name and code for a comparison, and turns character
 * offsets in that code into line and column positions. The constructor splits the code into lines
 * and builds a table of cumulative line-end indexes. GetPosition searches that table and GetLine
 * cuts text from the split lines, so both read state fixed at construction and fail once Dispose
 * has cleared it. The Pairs list starts empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.IO;
using SolmeLin.Shell.Models;

namespace SolmeLin.Core.Models
{
    public class CompareFuncBlockModel : IFuncBlockModel
    {
        // 基础功能

        #region 构造析构

        public CompareFuncBlockModel(CompareProjectModel _parent, FuncBlockModel _prototype)
        {
            parent = _parent;
            keyid = _prototype.KeyID;
            name = _prototype.Name;

            code = _prototype.Code;
            // Splits only on '\n', so a '\r' from CRLF text stays at the end of its line and
            // counts in its length; empty code gives one empty line.
            lines = code.Split('\n');
            leofs = lines.Select(l => l.Length).ToArray();
            pairs = new List<CompareTextPair>();
            folderpasswords.AddRange(_prototype.FolderPasswords);

            // Turns line lengths into the 0-based index just past each line, which is its '\n' or,
            // for the last line, the code length. For "ab\ncde" the lengths [2,3] become [2,6].
            for (int i = 1; i < leofs.Length; i++) leofs[i] += leofs[i - 1] + 1;
        }

        #endregion

        #region IDisposable接口实现

        protected Boolean isdisposed = false;
        public Boolean IsDisposed { get { return isdisposed; } }
        public void Dispose()
        {
            if (isdisposed) return;
            isdisposed = true;

            parent = null;
            name = null;
            code = null;
            lines = null;
            leofs = null;
            pairs = null;
        }

        #endregion

        #region INotifyPropertyChanged接口实现

        public event PropertyChangedEventHandler PropertyChanged;
        protected void InvokePropertyChanged(String propertyname)
        {
            if(PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
            }
        }

        #endregion

        // 成员变量
        private CompareProjectModel parent;
        private IViewModel view;
        private List<CompareTextPair> pairs;
        private int keyid;
        private string name;
        private string code;
        private List<string> folderpasswords = new List<string>();

        #region 成员变量

        public CompareProjectModel Parent { get { return parent; } }
        IModel IModel.Parent { get { return parent; } }

        public CompareFuncBlockViewModel View
        {
            get { return (CompareFuncBlockViewModel)view; }
            set
            {
                // The field is cleared before the old view's Core is reset. A call back into this
                // setter from that reset then finds no view and returns at the equality check.
                if (value == view) return;
                IViewModel c = view;
                view = null;
                if (c != null && c.Core != null) c.Core = null;
                view = value;
            }
        }
        /// <summary>
        /// Through IModel the view always reads null and assignments are dropped; only the typed
        /// View property holds it.
        /// </summary>
        IViewModel IModel.View { get { return null; } set { } }

        public IList<CompareTextPair> Pairs { get { return pairs; } }
        public int KeyID { get { return keyid; } }
        public string Name { get { return name; } set { name = value; } }
        public string Code { get { return code; } set { code = value; } }
        public List<string> FolderPasswords { get { return folderpasswords; } }
        #endregion

        #region ICompareModel 接口

        private String[] lines;
        private int[] leofs;
        public Boolean GetPosition(int offset, ref int line, ref int column)
        {
            int lo = 0, hi = leofs.Length - 1, m = (lo + hi) >> 1;
            while (hi - lo > 1)
            {
                m = (lo + hi) >> 1;
                if (leofs[m] >= offset) hi = m;
                else lo = m + 1;
            }
            int
                n1 = Math.Min(lo, hi),
                n2 = Math.Max(lo, hi);
            // The loop stops with lo and hi at most one apart, so both are tried, lower first. An
            // offset past the last end index matches neither and yields -1,-1 and false.
            if (n1 >= 0 && n1 < leofs.Length && leofs[n1] >= offset)
            {
                int oa = n1 - 1 >= 0 ? leofs[n1 - 1] + 2 : 1;
                line = n1 + 1;
                column = offset - oa + 1;
                return true;
            }
            if (n2 >= 0 && n2 < leofs.Length && leofs[n2] >= offset)
            {
                int of = n2 - 1 >= 0 ? leofs[n2 - 1] + 2 : 1;
                line = n2 + 1;
                column = offset - of + 1;
                return true;
            }
            line = column = -1;
            return false;
        }

        public string GetLine(int line, int column, int count)
        {
            // When count runs past the line end, the rest of the line is returned with "..."
            // added: line "cde", column 1, count 5 gives "de...".
            if (column + count > lines[line - 1].Length) return $"{lines[line - 1].Substring(column)}...";
            return $"{lines[line - 1].Substring(column, count)}";
        }

        #endregion

        #region I4SFileModel接口实现

        public void Load(XElement xele)
        {
        }

        public void Load(BinaryReader reader)
        {
        }

        public void Save(XElement xele)
        {

        }

        public void Save(BinaryWriter writer)
        {
        }

        #endregion
    }
}
