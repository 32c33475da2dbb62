/*
 * Declares the named wait states an operation can be in.
 */
namespace BrineRia
{
    /// <summary>
    /// Free is zero, so an unset value reads as Free.
    /// </summary>
    public enum Enum_WaitStatus { Free = 0, CopyCounter, Copying, Archiving, Unarchiving, Encrypting, Decrypting, Done };
}
