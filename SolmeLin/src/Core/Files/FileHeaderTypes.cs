namespace SolmeLin.Core.Files
{
    /// <summary>
    /// The kinds of header FileFormat allocates and reads. The numbers are written to files
    /// (TECAMParamsHeader.dwHeaderType) and must not change.
    /// </summary>
    public enum FileHeaderTypes
    {
        /// <summary>No TECAM params header; never allocated.</summary>
        TECAM_IS_NONE = 0,
        /// <summary>LadderUnitHeader, allocated with an explicit size.</summary>
        FHT_LADDER = 1,
        FBDUnit = 2,
        SFCUnit = 3,
        CALLTable = 4,
        DVITTable = 5,
        HSCSTable = 6,
        DiagramArgument = 7,
        ValueBoard = 8,
        ECAM = 9,
        ECAMItem = 10,
        EPID = 11,
        EPIDItem = 12,
        HMIPLINE_ARGUMENT = 13,
        HSCSLadder = 14,
        HSCSItem = 15,
        ZRNR = 16,
        /// <summary>POLYLINEHeader of a POLYLINEF/POLYLINEI unit.</summary>
        POLYLINE = 17,
        /// <summary>ARCFHeader: the POLYLINE header of an ARCF unit.</summary>
        POLYLINE_ARCF = 18,
        POLYLINE_ARCI = 19,
        POLYLINE_LINEF = 20,
        POLYLINE_LINEI = 21,
        /// <summary>FloatArchHeader, the arc of an ARCF unit.</summary>
        ARCF = 22,
        ARCI = 23,
        /// <summary>FloatLineHeader, the line of a LINEF unit.</summary>
        LINEF_LINE = 24,
        LINEI_LINE = 25,
        SFCBranch = 26,
        SFCOrBranch = 27,
        SFCAndBranch = 28,
        SFCMerge = 29,
        SFCOrMerge = 30,
        SFCAndMerge = 31,
        SFCSTATEEXTENDHEADER = 32,
        SFCOUTPUTHEADER = 33,
        TECAM_FREE_PARAMS = 34,
        TECAM_FLY_PARAMS = 35,
        TECAM_FOLLOW_PARAMS = 36,
        TECAM_MID_PARAMS = 37,
        TECAM_FREE_PARAMS_PT = 38,
        TECAM_MID_PARAMS_PT = 39,
    }
}
