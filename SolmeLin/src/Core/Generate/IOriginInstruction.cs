namespace SolmeLin.Core.Generate
{
    /// <summary>
    /// A line of an instruction list standing for a compiled instruction, with its check result
    /// (Status 0 accept, 1 warning, 2 error, and Message).
    /// </summary>
    public interface IOriginInstruction
    {
        int ID { get; set; }
        PLCInstruction Inst { get; set; }
        string this[int index] { get; }
        int Status { get; set; }
        string Message { get; set; }
    }
}
