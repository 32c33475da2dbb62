using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using SolmeLin.Core.Models;
using SolmeLin.Shell.Models;

namespace SolmeLin.Shell.Windows
{
    /// <summary>
    /// The project-compare tab: the differences found between the project in front and a copy of
    /// another, one line each, and below them the copy's program or function block at the one
    /// selected.
    /// </summary>
    public partial class ProjectCompareViewModel : UserControl, IProjectCompareViewModel, IDisposable
    {
        private bool isdisposed;
        private CompareProjectModel core;
        private CompareDiagramViewModel diagramview;
        private CompareFuncBlockViewModel funcblockview;

        public ProjectCompareViewModel(CompareProjectModel _core, string _othername)
        {
            InitializeComponent();
            core = _core;
            TB_Other.Text = _othername;
            LB_Pairs.ItemsSource = core.LadderPairs.Cast<object>().Concat(core.TextPairs).Concat(core.ModbusPairs).ToList();
        }

        public bool IsDisposed { get { return isdisposed; } }

        /// <summary>
        /// Lets go of the compare views and of the copy with its pairs.
        /// </summary>
        public void Dispose()
        {
            if (isdisposed) return;
            isdisposed = true;
            CC_View.Content = null;
            LB_Pairs.ItemsSource = null;
            diagramview?.Dispose();
            funcblockview?.Dispose();
            core.Dispose();
            core = null;
        }

        /// <summary>
        /// The copy of the other project, holding the pairs.
        /// </summary>
        public CompareProjectModel Core { get { return core; } }

        public IEnumerable<CompareLadderPair> LadderPairs { get { return core?.LadderPairs; } }

        /// <summary>
        /// A program's pair shows the copy's program at its networks, a function block's pair the
        /// copy's code at its text; a Modbus pair has only its line.
        /// </summary>
        private void LB_Pairs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CompareLadderPair ladderpair = LB_Pairs.SelectedItem as CompareLadderPair;
            CompareTextPair textpair = LB_Pairs.SelectedItem as CompareTextPair;
            if (ladderpair != null)
            {
                if (diagramview == null) diagramview = new CompareDiagramViewModel(this);
                diagramview.Core = ladderpair.CompareDiagram;
                diagramview.Pair = ladderpair;
                CC_View.Content = diagramview;
            }
            else if (textpair != null)
            {
                if (funcblockview == null) funcblockview = new CompareFuncBlockViewModel(this);
                funcblockview.Core = textpair.CmpCore;
                funcblockview.Pair = textpair;
                CC_View.Content = funcblockview;
            }
            else
                CC_View.Content = null;
        }
    }
}
