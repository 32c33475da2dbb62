/*
 * Bit flags, combined with |, that choose which folder or file kinds packing skips.
 */
namespace BrineRia
{
	public enum Enum_VsCopyFlag
	{
		None = 0x0,
		DiscardBin = 0x1,
		DiscardObj = 0x2,
		DiscardPdb = 0x4,
		DiscardGit = 0x8,
		DiscardVsPx = 0x10,
	}
}
