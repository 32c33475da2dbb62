/*
 * Links an inclusive character range in a live FuncBlockModel with an inclusive range in a
 * CompareFuncBlockModel, and renders each side as a short "(line,column)text" string for display.
 * The setters of the four bounds raise change notices for the derived Message or CmpMessage, so
 * bound displays refresh. Dispose only drops the two model references.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Windows;
using SolmeLin.Shell.Models;

namespace SolmeLin.Core.Models
{
    public class CompareTextPair : ICompareTextPair
    {
        // 基础功能

        #region 构造析构

        public CompareTextPair(FuncBlockModel _core, int _start, int _end, CompareFuncBlockModel _cmpcore, int _cmpstart, int _cmpend)
        {
            core = _core;
            start = _start;
            end = _end;
            cmpcore = _cmpcore;
            cmpstart = _cmpstart;
            cmpend = _cmpend;
        }

        #endregion

        #region IDisposable接口实现

        protected Boolean isdisposed = false;
        public Boolean IsDisposed { get { return isdisposed; } }
        public void Dispose()
        {
            if (isdisposed) return;
            isdisposed = true;

            core = null;
            cmpcore = null;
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

        private FuncBlockModel core;
        private CompareFuncBlockModel cmpcore;
        private int start, end;
        private int cmpstart, cmpend;

        #region 成员变量

        public FuncBlockModel Core { get { return core; } }
        public CompareFuncBlockModel CmpCore { get { return cmpcore; } }
        /// <summary>
        /// Each bound feeds one derived string, so the notice names Message or CmpMessage rather
        /// than the bound itself.
        /// </summary>
        public int Start { get { return start; } set { start = value; InvokePropertyChanged("Message"); } }
        public int End { get { return end; } set { end = value; InvokePropertyChanged("Message"); } }
        public int CmpStart { get { return cmpstart; } set { cmpstart = value; InvokePropertyChanged("CmpMessage"); } }
        public int CmpEnd { get { return cmpend; } set { cmpend = value; InvokePropertyChanged("CmpMessage"); } }

        #endregion

        #region ICompareTextPair成员

        public string FuncBlockName => core.Name;
        public string Message
        {
            get
            {
                // Reads the view's text when the block has a view, else its stored code. The range
                // stops at the first '\n' found from start through end and is cut before it with
                // "..." added; an end below start gives an empty string.
                String t = core.View != null ? core.View.Code : core.Code;
                String x = null;
                for (int i = start; i <= end; i++) if (t[i] == '\n')
                    { x = $"{t.Substring(start, i - start)}..."; break; }
                if (x == null)
                {
                    if (end >= start) x = t.Substring(start, end - start + 1);
                    else x = string.Empty;
                }
                // The position prefix appears only when a view exists and its GetPosition returns
                // a value for start.
                if(core.View != null)
                {
                    var tvpos = core.View.GetPosition(start);
                    if(tvpos.HasValue)
                        return string.Format("({0},{1}){2}", tvpos.GetValueOrDefault().Line, tvpos.GetValueOrDefault().Column, x);
                }
                return x;
            }
        }
        public String CmpMessage
        {
            get
            {
                int
                    r = 0,
                    c = 0;
                if (!cmpcore.GetPosition(cmpstart, ref r, ref c)) return String.Empty;
                if (cmpstart > cmpend) return $"({r},{c})";
                return $"({r},{c}){cmpcore.GetLine(r, c, cmpend - cmpstart + 1)}";
            }
        }

        #endregion
    }
}
