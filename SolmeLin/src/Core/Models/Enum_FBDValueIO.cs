namespace SolmeLin.Core.Models
{
    /// <summary>
    /// Kind of an FBD pin. The files spell each kind several ways; the extra names are aliases of
    /// the four kinds FBDValueFormat tests (IsInput, IsOutput, IsEn). The order is used when pins
    /// are sorted.
    /// </summary>
    public enum Enum_FBDValueIO
    {
        Input = 0,
        INPUT = Input,
        IO_INPUT = Input,
        Output = 1,
        OUTPUT = Output,
        InputAndEn = 2,
        BOOLEAN = InputAndEn,
        VIEW = InputAndEn,
        E_N = InputAndEn,
        EN_INPUT = InputAndEn,
        OutputAndEn = 3,
        CALLABLE = OutputAndEn,
        HOLD = OutputAndEn,
        ENO = OutputAndEn,
        IO = OutputAndEn
    }
}
