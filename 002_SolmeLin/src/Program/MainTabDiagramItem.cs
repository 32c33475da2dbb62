using System.Linq;
using System.Windows.Controls;
using SolmeLin.Core.Models;
using SolmeLin.Shell.Models;
using SolmeLin.Shell.Windows;

namespace SolmeLin.Program
{
    /// <summary>
    /// A tab of the main window showing a program through its instruction list.
    /// </summary>
    public class MainTabDiagramItem : TabItem, IMainTabDiagramItem
    {
        private LadderDiagramModel diagram;
        private InstructionDiagramViewModel view;

        public MainTabDiagramItem(LadderDiagramModel _diagram)
        {
            diagram = _diagram;
            view = new InstructionDiagramViewModel(diagram.Inst);
            Header = diagram.Name;
            Content = view;
        }

        public ILadderDiagramModel Diagram { get { return diagram; } }

        /// <summary>
        /// Selects the unit's instruction, expanding its network first.
        /// </summary>
        public void Navigate(LadderUnitModel unit)
        {
            InstructionNetworkModel network = unit.Parent?.Inst;
            if (network != null && !network.IsExpand)
            {
                network.IsExpand = true;
                view.Update();
            }
            InstructionRowQuickInfo row = view.Items?.FirstOrDefault(r => r.Inst?.Inst?.ProtoType == unit);
            if (row != null)
                view.Navigate(row);
        }
    }
}
