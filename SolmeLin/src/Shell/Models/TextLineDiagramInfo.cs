/*
 * Holds the text-view data for a whole ladder diagram: a formatted description built from the
 * diagram, a list of compare pairs, and a two-way link to the base line that shows it. It
 * subscribes to the diagram's PropertyChanged in the constructor. It rebuilds the description when
 * Description changes or Update is called, and Dispose removes the subscription.
 */
using SolmeLin.Core.Models;
using System.Collections.Generic;
using System.ComponentModel;

namespace SolmeLin.Shell.Models
{
    public class TextLineDiagramInfo : ITextLineDiagramInfo
    {
        private bool isdisposed = false;
        private ITextLineDiagramViewModel parent;
        private ILadderDiagramModel core;
        private TextLineBaseInfo first;
        private TextLineFormattedText ftComment;
        private List<CompareLadderPair> comparepairs;

        public TextLineDiagramInfo(ITextLineDiagramViewModel _parent, ILadderDiagramModel _core)
        {
            parent = _parent;
            core = _core;
            first = null;
            ftComment = new TextLineFormattedText(core, TextLineFormattedText.Types.Diagram_Description);
            comparepairs = new List<CompareLadderPair>();
            // core is dereferenced here, so a null diagram throws; the handler keeps this object
            // reachable from the diagram until Dispose removes it.
            core.PropertyChanged += OnCorePropertyChanged;
        }

        public bool IsDisposed { get => isdisposed; }
        public void Dispose()
        {
            if (isdisposed) return;
            isdisposed = true;

            core.PropertyChanged -= OnCorePropertyChanged;
            ftComment?.Dispose();

            parent = null;
            core = null;
            first = null;
            ftComment = null;
            comparepairs = null;
        }

        public ITextLineDiagramViewModel Parent { get => parent; }
        public ILadderDiagramModel Core { get => core; }
        public TextLineBaseInfo First
        {
            get => first;
            set
            {
                if (first == value) return;
                var temp = first;
                // Cleared first, so the old line, when clearing its IFDiagram, finds no link back
                // and does not call this setter again.
                first = null;
                if (temp != null && temp.IFDiagram != null) temp.IFDiagram = null;
                first = value;
                if (first != null && first.IFDiagram != this) first.IFDiagram = this;
            }
        }
        public TextLineFormattedText FTComment { get => ftComment; }
        public IList<CompareLadderPair> ComparePairs { get => comparepairs; }

        public void Update()
        {
            ftComment?.Dispose();
            ftComment = new TextLineFormattedText(core, TextLineFormattedText.Types.Diagram_Description);
        }

        private void OnCorePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Matches the property name Description; any other property change is ignored.
            if (e.PropertyName == nameof(ILadderNetworkModel.Description))
            {
                ftComment?.Dispose();
                ftComment = new TextLineFormattedText(core, TextLineFormattedText.Types.Diagram_Description);
            }
        }
    }
}
