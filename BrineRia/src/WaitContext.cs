/*
 * Progress state that the packing task writes and the wait dialog polls.
 */
using System.Windows;

namespace BrineRia
{
	public class WaitContext
	{
		Enum_WaitStatus status;
		int filecount;
		VsCopyFlag copyflag;

		public Enum_WaitStatus Status { get { return status; } set { status = value; } }
		public int FileCount { get { return filecount; } set { filecount = value; } }
		public VsCopyFlag CopyFlag { get { return copyflag; } set { copyflag = value; } }
    }
}
