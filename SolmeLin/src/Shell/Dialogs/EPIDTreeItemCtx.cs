/*
 * Describes one node of the loop settings tree by its type and, for a loop's pages, the loop core
 * it belongs to. Header maps the type to fixed text, except for a Base node, which shows
 * core.Name. Only Base nodes subscribe to core.PropertyChanged, and they forward Name changes as a
 * Header change so a bound tree refreshes. Dispose must be called to drop that subscription;
 * otherwise the core keeps the node alive.
 */
using System;
using System.ComponentModel;

using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// 回路设置树型列表的节点：回路目录、完成页，或某个回路（Core）的一页。<para/>
    /// 
    /// A loop's Base node shows the loop's name and follows its changes.
    /// </summary>
    public class EPIDTreeItemCtx : INotifyPropertyChanged, IDisposable
    {
        private Enum_EPIDTreeItemType e;
        private EPIDItem core;

        /// <summary>
        /// _core is null for the loop directory and the finish page.
        /// </summary>
        public EPIDTreeItemCtx(Enum_EPIDTreeItemType _e, EPIDItem _core)
        {
            e = _e;
            core = _core;
            // Only the Base header depends on core, so only Base nodes listen; a null core, as for
            // the directory and finish page, is skipped.
            if (core != null && e == Enum_EPIDTreeItemType.Base)
                core.PropertyChanged += OnCorePropertyChanged;
        }

        public void Dispose()
        {
            // Mirrors the constructor's condition so this removes exactly the one handler it
            // added; a second call does nothing, since removing an absent handler is ignored.
            if (core != null && e == Enum_EPIDTreeItemType.Base)
                core.PropertyChanged -= OnCorePropertyChanged;
        }

        public Enum_EPIDTreeItemType E { get { return e; } }

        public EPIDItem Core { get { return core; } }

        /// <summary>
        /// 节点显示的文本
        /// </summary>
        public string Header
        {
            get
            {
                switch (e)
                {
                    case Enum_EPIDTreeItemType.LoopDirectory: return "回路设置";
                    case Enum_EPIDTreeItemType.Finish: return "完成";
                    // This needs a non-null core; a Base node built with a null core throws here.
                    case Enum_EPIDTreeItemType.Base: return core.Name;
                    case Enum_EPIDTreeItemType.Argument: return "PID参数";
                    case Enum_EPIDTreeItemType.Round: return "环路参数";
                    case Enum_EPIDTreeItemType.Self: return "自整定";
                    case Enum_EPIDTreeItemType.ArgStart: return "参数区";
                    default: return string.Empty;
                }
            }
        }

        public override string ToString()
        {
            return Header;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnCorePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Name is the only core property Header depends on. The parameter e shadows the field
            // e here.
            if (e.PropertyName == "Name")
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Header"));
        }
    }
}
