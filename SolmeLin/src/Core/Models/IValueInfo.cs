using System.ComponentModel;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// One device address (or routine argument) known to the value manager, with its alias and
    /// comment.
    /// </summary>
    public interface IValueInfo : INotifyPropertyChanged
    {
        string Name { get; }
        string OriginName { get; }
        string Alias { get; set; }
        string Comment { get; set; }
        IValuePrototype Prototype { get; }
    }
}
