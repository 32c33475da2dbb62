/*
 * Int-backed popup kinds: FREE, HIDDEN, SUBROUTINES, FUNCBLOCKS and MODBUSES.
 */
namespace SolmeLin.Shell.Dialogs
{
    public enum CollectionPopupType : int
    {
        FREE,

        HIDDEN,

        SUBROUTINES,

        FUNCBLOCKS,

        MODBUSES
    }
}
