namespace SolmeLin.Device
{
    /// <summary>
    /// The register families whose addresses a device bounds.
    /// </summary>
    public enum ElementAddressType
    {
        XBit,
        YBit,
        MBit,
        SBit,
        TBit,
        CBit,
        DWord,
        VWord,
        ZWord,
        CVWord,
        TVWord,
        AIWord,
        AOWord
    }
}
