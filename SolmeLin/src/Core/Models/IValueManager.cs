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

        /// <summary>
        /// Reads each EPID loop's parameter block from the PLC into the loop (EPIDItem.ReadArgs).
        /// With EPIDModel.Attribute_ViewReset / Attribute_ViewClear it starts / stops monitoring
        /// the loops' operands instead.
        /// </summary>
        void AsyncRead(EPIDModel epid);
        void AsyncRead(EPIDModel epid, int attribute);
        /// <summary>
        /// Writes each EPID loop's parameters into its block in the PLC.
        /// </summary>
        void AsyncWrite(EPIDModel epid);
        /// <summary>
        /// Starts the self-tuning of the EPID loops in the PLC.
        /// </summary>
        void OpenSelfTuning(EPIDModel epid);
    }
}
