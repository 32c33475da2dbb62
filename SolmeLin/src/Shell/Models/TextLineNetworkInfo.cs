/*
 * Holds the text-view data for one ladder network: its formatted description, compare pairs, a
 * two-way link to its first base line, and one TextLineLineInfo per row. The constructor runs
 * Update, which can also be called later. Update rebuilds the description, refreshes every
 * existing line and its Exs entries, then adds or disposes lines until the count matches the
 * network. Dispose disposes the lines and the description and unsubscribes from the network's
 * PropertyChanged.
 */
using SolmeLin.Core.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace SolmeLin.Shell.Models
{
    public class TextLineNetworkInfo : ITextLineNetworkInfo
    {
        private bool isdisposed = false;
        private ITextLineDiagramViewModel parent;
        private ILadderNetworkModel core;
        private List<TextLineLineInfo> children;
        private TextLineBaseInfo first;
        private TextLineFormattedText ftComment;
        private List<CompareLadderPair> comparepairs;

        public TextLineNetworkInfo(ITextLineDiagramViewModel _parent, ILadderNetworkModel _core)
        {
            parent = _parent;
            core = _core;
            first = null;
            children = new List<TextLineLineInfo>();
            ftComment = new TextLineFormattedText(core, TextLineFormattedText.Types.Network_Description);
            comparepairs = new List<CompareLadderPair>();
            // A null network throws here; the handler stays attached until Dispose.
            core.PropertyChanged += OnCorePropertyChanged;
            Update();
        }

        public bool IsDisposed { get => isdisposed; }
        public void Dispose()
        {
            if (isdisposed) return;
            isdisposed = true;

            foreach (var item in children)
                item?.Dispose();
            children.Clear();
            core.PropertyChanged -= OnCorePropertyChanged;
            ftComment?.Dispose();

            parent = null;
            core = null;
            first = null;
            children = null;
            comparepairs = null;
            ftComment = null;
        }

        public ITextLineDiagramViewModel Parent { get => parent; }
        public ILadderNetworkModel Core { get => core; }
        public IList<TextLineLineInfo> Children { get => children; }
        public TextLineBaseInfo First
        {
            get => first;
            set
            {
                if (first == value) return;
                var temp = first;
                // Same guard as TextLineDiagramInfo.First: cleared first, so the old line does not
                // call back into this setter.
                first = null;
                if (temp != null && temp.IFNetwork != null) temp.IFNetwork = null;
                first = value;
                if (first != null && first.IFNetwork != this) first.IFNetwork = this;
            }
        }
        public TextLineFormattedText FTComment { get => ftComment; }
        public IList<CompareLadderPair> ComparePairs { get => comparepairs; }

        public void Update()
        {
            ftComment?.Dispose();
            ftComment = new TextLineFormattedText(core, TextLineFormattedText.Types.Network_Description);
            // Refresh runs before resizing, so lines appended below get only what their
            // constructor sets up.
            foreach (var item in children)
            {
                item.UpdateInput();
                item.UpdateExtend();
                // Comments are refreshed only while the network is in comment mode.
                if (core.IsCommentMode)
                    item.UpdateComment();
                foreach (var a in item.Exs)
                {
                    a.UpdateInput();
                    if (core.IsCommentMode)
                        a.UpdateComment();
                }
            }
            while (children.Count() < core.RowCount + 1)
            {
                TextLineLineInfo line = new TextLineLineInfo(core, children.Count());
                children.Add(line);
            }
            while (children.Count() > core.RowCount + 1)
            {
                children.LastOrDefault()?.Dispose();
                children.RemoveAt(children.Count() - 1);
            }
        }

        private void OnCorePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a Description change rebuilds the formatted text.
            if (e.PropertyName == nameof(ILadderNetworkModel.Description))
            {
                ftComment?.Dispose();
                ftComment = new TextLineFormattedText(core, TextLineFormattedText.Types.Network_Description);
            }
        }
        private void OnCoreChildrenChanged(LadderUnitModel sender, LadderUnitChangedEventArgs e)
        {
        }
    }
}
