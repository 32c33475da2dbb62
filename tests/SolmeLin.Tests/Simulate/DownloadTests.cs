using System.Collections.Generic;
using System.Linq;
using SolmeLin.Core.Generate;
using SolmeLin.Core.Models;
using SolmeLin.Program;
using SolmeLin.Tests.Generate;
using Xunit;

namespace SolmeLin.Tests.Simulate
{
	public class DownloadTests
	{
		/// <summary>
		/// Download writes the main C of a program with an ATCH into downg, and the files of its
		/// routine and interrupt handler beside it, all of which gcc accepts; the session log
		/// shows each file, then the link's refusal.
		/// </summary>
		[Fact]
		public void DownloadWritesTheCAndTheLinkRefusesIt()
		{
			MainFacade facade = new MainFacade();
			SimulateManagerTests.AtchProgram((ProjectModel)facade.Project);
			List<string> log = new List<string>();
			List<string> errors = new List<string>();
			Assert.False(facade.Download(log.Add, errors.Add));
			List<string> files = InstHelper.CFiles.Prepend(MainFacade.DownloadFile).ToList();
			Assert.Equal(3, files.Count);
			foreach (string file in files)
			{
				Assert.Contains(log, line => line.Contains(file));
				InstHelperTests.AssertCompiles(file);
			}
			Assert.Single(errors);
		}
	}
}
