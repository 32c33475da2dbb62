namespace SolmeLin.Device
{
    /// <summary>
    /// The address capacity of a PLC model. X, Y, AI and AO have separate ranges for the
    /// extension modules (EX, EY, EAI, EAO).
    /// </summary>
    public interface IPLCDevice
    {
        PLCType Type { get; }
        IntRange XRange { get; }
        IntRange EXRange { get; }
        IntRange YRange { get; }
        IntRange EYRange { get; }
        IntRange MRange { get; }
        IntRange SRange { get; }
        IntRange CRange { get; }
        IntRange TRange { get; }
        IntRange DRange { get; }
        IntRange VRange { get; }
        IntRange ZRange { get; }
        IntRange CVRange { get; }
        IntRange TVRange { get; }
        IntRange AIRange { get; }
        IntRange EAIRange { get; }
        IntRange AORange { get; }
        IntRange EAORange { get; }
    }
}
