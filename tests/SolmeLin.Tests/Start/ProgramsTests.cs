using System;
using System.Linq;
using SolmeLin.Core.Models;
using SolmeLin.Program;
using Xunit;

namespace SolmeLin.Tests.Start
{
	public class ProgramsTests
	{
		/// <summary>
		/// Program > New program: the dialog's type is the index of its choice among the LadderTypes,
		/// and the program made from its choices joins the project with them, open to arguments.
		/// </summary>
		[Fact]
		public void NewProgramTakesTheDialogsChoices()
		{
			Assert.Equal(Enumerable.Range(0, 3), Enum.GetValues(typeof(LadderTypes)).Cast<int>());
			MainFacade facade = new MainFacade();
			ProjectModel project = (ProjectModel)facade.Project;
			LadderDiagramModel sub = facade.CreateProgram("SUB", LadderTypes.SFC, 3, "steps");
			Assert.Equal(new[] { "Main", "SUB" }, project.Diagrams.Select(d => d.Name));
			Assert.Equal(LadderTypes.SFC, sub.LadderType);
			Assert.NotNull(sub.SFCLadder);
			Assert.Equal(3, sub.NetworkCount);
			Assert.Equal("steps", sub.Description);
			Assert.False(sub.IsMainLadder);
			Assert.True(project.IsModified);
		}

		/// <summary>
		/// Program > Convert…: a ladder program becomes an SFC program with its chart.
		/// </summary>
		[Fact]
		public void ConvertedProgramTakesItsNewType()
		{
			MainFacade facade = new MainFacade();
			LadderDiagramModel sub = facade.CreateProgram("SUB", LadderTypes.Main, 1, "");
			Assert.Null(sub.SFCLadder);
			((ProjectModel)facade.Project).IsModified = false;
			facade.ConvertProgram(sub, LadderTypes.SFC);
			Assert.Equal(LadderTypes.SFC, sub.LadderType);
			Assert.NotNull(sub.SFCLadder);
			Assert.True(facade.Project.IsModified);
		}
	}
}
