using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using BrineRia;
using Xunit;

namespace BrineRia.Tests
{
	public class PackTests : IDisposable
	{
		/// <summary>
		/// Each test gets its own folder under the temp path, and Dispose removes it. xUnit makes a
		/// new instance per test, so tests never share files.
		/// </summary>
		readonly string root = Path.Combine(Path.GetTempPath(), "brineria_" + Guid.NewGuid().ToString("N"));
		readonly string project;

		public PackTests()
		{
			project = Path.Combine(root, "Demo");
			Write("Demo.sln", "solution\n");
			Write("App/Main.cs", "class A\n{\n}\n");
			Write("App/View.xaml", "<Grid>\n</Grid>\n");
			// The files under App/bin, App/obj and .git and the .vspx file are the ones the pack
			// flags discard. Only Demo.sln, Main.cs and View.xaml are left to count and copy.
			Write("App/Notes.vspx", "discarded\n");
			Write("App/bin/App.exe.cs", "discarded\n");
			Write("App/obj/Temp.cs", "discarded\n");
			Write(".git/HEAD", "discarded\n");
		}

		void Write(string rel, string text)
		{
			var path = Path.Combine(project, rel);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, text);
		}

		public void Dispose()
		{
			if (Directory.Exists(root)) Directory.Delete(root, true);
		}

		// Config reads config.txt beside the executable: the jobs run in PackProgram, started from the output folder.
		static Dictionary<string, string> Run(params string[] args)
		{
			var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BrineRia.Tests.exe");
			// Each argument is quoted so that a path with spaces reaches PackProgram as one
			// argument.
			var psi = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
			{
				UseShellExecute = false,
				RedirectStandardOutput = true,
				WorkingDirectory = Path.GetDirectoryName(exe),
			};
			using (var p = Process.Start(psi))
			{
				// The whole output is read before WaitForExit, so a full pipe cannot stall the
				// child. Trim drops the "\r" that Split('\n') leaves on each line.
				var lines = p.StandardOutput.ReadToEnd().Split('\n');
				p.WaitForExit();
				// Only "key=value" lines count, split at the first '='. A key printed twice would
				// make ToDictionary throw.
				return lines.Where(l => l.Contains("="))
					.ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1).Trim());
			}
		}

		[Fact]
		public void ShippedConfigPointsAtTheArchiverStandIn()
		{
			var cfg = Run("config");
			Assert.EndsWith("HaoZipC.exe", cfg["ZipExecFile"]);
			Assert.True(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, cfg["ZipExecFile"])));
			Assert.Equal("True", cfg["CalculateCodeLine"]);
		}

		[Fact]
		public void PackCountsCopiesAndUnpackRestoresTheArchive()
		{
			var pack = Run("pack", project);
			Assert.Equal("3", pack["count"]);
			Assert.Equal("3", pack["copied"]);
			// The 5 code lines are the 3 in Main.cs plus the 2 in View.xaml. Demo.sln adds none.
			Assert.Equal("5", pack["codeline"]);
			var dll = Path.Combine(root, "Demo_Enc.dll");
			Assert.Equal(PackProgram.Magic, File.ReadAllBytes(dll).Take(16).ToArray());
			Assert.False(Directory.Exists(project + "_Temp"));

			var report = File.ReadAllLines(Path.Combine(root, "Demo_CodeLine_Report.txt"));
			Assert.Equal(new[] { "Demo : 5", "  App : 5" }, report.Take(2));
			// The file lines come in no fixed order, so they are sorted before comparing.
			Assert.Equal(new[] { "\t\tMain.cs : 3", "\t\tView.xaml : 2" }, report.Skip(2).OrderBy(l => l));

			var unpack = Run("unpack", dll);
			Assert.Equal(pack["archive"], unpack["archive"]);
			var files = Directory.GetFiles(unpack["dir"], "*", SearchOption.AllDirectories)
				.Select(f => f.Substring(unpack["dir"].Length + 1)).OrderBy(f => f).ToArray();
			// The archive holds the _Temp folder itself, so every path starts with "Demo_Temp/".
			Assert.Equal(new[] { "Demo_Temp/App/Main.cs", "Demo_Temp/App/View.xaml", "Demo_Temp/Demo.sln" }, files);
			Assert.Equal("class A\n{\n}\n", File.ReadAllText(Path.Combine(unpack["dir"], "Demo_Temp/App/Main.cs")));
		}

		[Fact]
		public void ErrorsTheCodeRaises()
		{
			// An empty path throws ArgumentNullException, not the more general ArgumentException.
			Assert.Throws<ArgumentNullException>(() => new VsFolder(Enum_VsFolder.Project, ""));
			Assert.Throws<DirectoryNotFoundException>(() => new VsFolder(Enum_VsFolder.Project, Path.Combine(root, "none")));
			// The third argument replaces the archiver from config.txt, and the error text must
			// name it.
			var pack = Run("pack", project, "rar.exe");
			Assert.Contains("rar.exe", pack["error"]);
		}
	}
}
