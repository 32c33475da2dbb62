/*
 * Context-menu commands packed as bit flags. The top nibble holds the verb Insert, Remove, Config
 * or Show, 0x01000000 and 0x02000000 mark Up and Down, and the lower bits name the target.
 * Composite members OR these parts, so InsertRow 0x10000010 is Insert | Row.
 */
namespace SolmeLin.Shell.Models
{
    public enum FBDContextMenuCommand
    {
        Insert              =0x10000000,
        Remove              =0x20000000,
        Config              =0x40000000,
        /// <summary>
        /// 0x80000000 exceeds int.MaxValue, so unchecked casts it to int.MinValue to fit the
        /// default int underlying type.
        /// </summary>
        Show                =unchecked((int)0x80000000),

        And                 =0x00000001,
        Or                  =0x00000002,
        Rect                =0x00000004,
        VLine               =0x00000008,
        Row                 =0x00000010,
        Column              =0x00000020,
        Network             =0x00000040,
        Branch              =0x00000080,
        SubRoutine          =0x00000100,

        /// <summary>
        /// 0x101 equals SubRoutine | And, so a flag test for either bit also matches Intruption.
        /// </summary>
        Intruption          =0x00000101,

        Comment             =0x00000200,
        Address             =0x00000400,
        Label               =0x00000800,
        Edit                =0x00001000,
        BookLabel           =0x00002000,
        LabelTable          =0x00004000,

        HLine               =0x00008000,
        Inv                 =0x00010000,
        Imme                =0x00020000,
        RectValue           =0X00040000,

        Up                  =0x01000000,
        Down                =0x02000000,

        InsertAnd           =0x10000001,
        InsertOr            =0x10000002,
        InsertRect          =0x10000004,
        InsertVLine         =0x10000008,
        /// <summary>
        /// Adds the Up bit: 0x10000000 | 0x01000000 | 0x08 = 0x11000008.
        /// </summary>
        InsertVLineUp       =0x11000008,
        InsertHLine         =0x10008000,
        InsertRow           =0x10000010,
        InsertColumn        =0x10000020,
        InsertNetwork       =0x10000040,
        InsertBranch        =0x10000080,
        InsertSubRoutine    =0x10000100,

        InsertInteruption   =0x10000101,

        InsertRectValue     =0x10040000,

        RemoveRow           =0x20000010,
        RemoveColumn        =0x20000020,
        RemoveVLine         =0x20000008,
        RemoveNetwork       =0x20000040,
        RemoveRoutine       =0x20000100,

        RemoveRectValue     =0x20040000,

        BookLabelChange     =0x10002000,
        BookLabelRemove     =0x20002000,
        /// <summary>
        /// Up and Down take the place of the verb nibble here: 0x01000000 | BookLabel.
        /// </summary>
        BookLabelUp         =0x01002000,
        BookLabelDown       =0x02002000,

        ShowAddress         =unchecked((int)0x80000400),
        ShowLabel           =unchecked((int)0x80000800),
        /// <summary>
        /// Address 0x400 | Label 0x800 gives 0xC00 under the Show bit.
        /// </summary>
        ShowBoth            =unchecked((int)0x80000C00),
        ShowLabelTable      =unchecked((int)0x80004000),
        /// <summary>
        /// 0x300 is Comment | SubRoutine, and 0x240 on the next line is Comment | Network.
        /// </summary>
        ShowDiagramComment  =unchecked((int)0x80000300),
        ShowNetworkComment  =unchecked((int)0x80000240),

        ConvertInv          =0x10010000,
        ConvertImme         =0x10020000,
    }
}
