/*
 * Alignment flags where single bits mark a side or Crosswise and combinations OR them, so
 * RightDownCw 0x1A is Right | Down | Crosswise.
 */
namespace SolmeLin.Shell.Models
{
    public enum FBDViewListBoxAlignment
    {
        None            = 0x00,
        Left            = 0x01,
        Right           = 0x02,
        Up              = 0x04,
        Down            = 0x08,
        Crosswise       = 0x10,

        LeftUp          = 0x05,
        LeftDown        = 0x09,
        RightUp         = 0x06,
        RightDown       = 0x0A,

        LeftUpCw        = 0x15,
        LeftDownCw      = 0x19,
        RightUpCw       = 0x16,
        RightDownCw     = 0x1A,
    }
}
