using SolmeLin.Core.Models;
using Xunit;

namespace SolmeLin.Tests.Core
{
	public class LadderModifyStackTests
	{
		private static void AssertState(ModifyStatus status, int count, LadderModifyStack stack)
		{
			Assert.Equal(status, stack.CurrentStatus);
			Assert.Equal(count, stack.CurrentCount);
		}

		/// <summary>
		/// Two edits saved, then cloned: cloning leaves the source as it was, and the clone's undo
		/// history is its own.
		/// </summary>
		[Fact]
		public void CloneTakesACopyOfTheUndoHistory()
		{
			LadderModifyStack source = new LadderModifyStack(null);
			source.UpdateModifyCount(2);
			source.UpdateModifyCount(0);
			AssertState(ModifyStatus.Saved, 2, source);
			source.Clone(null);
			AssertState(ModifyStatus.Saved, 2, source);

			source.UpdateModifyCount(1);
			LadderModifyStack clone = source.Clone(null);
			source.UpdateModifyCount(-1);
			clone.UpdateModifyCount(-1);
			AssertState(ModifyStatus.Saved, 2, source);
			AssertState(ModifyStatus.Saved, 2, clone);
		}
	}
}
