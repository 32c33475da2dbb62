using SolmeLin.Core.Models;
using SolmeLin.Utility;
using Xunit;

// App.IFParent is one for the process, and every TestHost installs itself there: tests that
// build projects must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SolmeLin.Tests.Core
{
	/// <summary>
	/// A façade without windows, holding a fresh project, installed as App.IFParent.
	/// </summary>
	public class TestHost : InteractionFacade
	{
		public TestHost()
		{
			Project = new ProjectModel(this);
			App.IFParent = this;
		}

		public new ProjectModel Project
		{
			get { return (ProjectModel)base.Project; }
			set { base.Project = value; }
		}

		public override LocalizedMessageResult ShowError(string message) { return LocalizedMessageResult.OK; }
		public override LocalizedMessageResult ShowWarning(string message) { return LocalizedMessageResult.Yes; }
		public override LocalizedMessageResult ShowInfo(string message) { return LocalizedMessageResult.OK; }
		public override object CreateIcon(object owner, int iconIndex, int width, int height) { return null; }
		public override void Navigate(LadderUnitModel unit) { }
		public override void ShowElementPropertyDialog(LadderUnitModel unit) { }
		public override object MainWindow { get { return null; } }
	}
}
