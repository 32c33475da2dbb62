namespace SolmeLin.Core.Models
{
    /// <summary>
    /// A pin of an FBD block as the text renderers read it.
    /// </summary>
    public interface IFBDValueModel
    {
        IFBDUnitModel Parent { get; }
        int ID { get; }
        IValueFormat VF { get; }
        IValueModel VM { get; }
        object Error { get; }
        IFBDValueFormat Format { get; }
        string ShowName { get; }
        string ShowValue { get; }
        string Comment { get; }
    }
}
