using System.ComponentModel;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// A row of a label table: the label, the address it is bound to, its comment and its live
    /// value. Changes are announced under the property names.
    /// </summary>
    public interface IFBDLabelTableItem : INotifyPropertyChanged
    {
        string Label { get; set; }
        string Address { get; set; }
        string Comment { get; set; }
        string ShowValue { get; set; }
        int RefCount { get; set; }
    }
}
