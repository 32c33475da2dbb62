namespace SolmeLin.Core.Models
{
    /// <summary>
    /// Registry of the project's device addresses and routine arguments. Every operand registered
    /// with Add shares one ValueInfo per address and one ValueStore per address and type.
    /// </summary>
    public interface IValueManager
    {
        /// <summary>
        /// The entry for an address, alias or argument name; EmptyInfo when the name is none of
        /// them. The parsed operand is left in LastAnalyzer.
        /// </summary>
        IValueInfo this[string name] { get; }
        IValueInfo EmptyInfo { get; }
        IValueModel LastAnalyzer { get; }

        void Add(ValueModel vmodel);
        void Remove(ValueModel vmodel);

        void AddArg(ArgInfo info);
        void RemoveArg(LadderDiagramModel diagram, string name);

        void AddZRNR(ZRNRModel zrnr);
        void RemoveZRNR(ZRNRModel zrnr);
    }
}
