namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The editor that shows an FBD diagram, as the models reach it (FBDDiagramModel.View), so
    /// that the models hold no view type of their own.
    /// </summary>
    public interface IFBDDiagramViewModel
    {
        void RefreshAll();
        void InvokeValueChanged(FBDUnitModel unit);
        void InvokeValueChanged(FBDNetworkLabelTableItem label);
    }
}
