using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using SolmeLin.Core.Generate;
using SolmeLin.Core.Models;
using SolmeLin.Shell.Models;
using SolmeLin.Tests.SFC;
using Xunit;

namespace SolmeLin.Tests.Generate
{
	/// <summary>
	/// C generation for simulation and download, checked with gcc -fsyntax-only against the
	/// stand-in headers in stubs/CHeaders, once also linked and run. The SFC host registers no
	/// operand, so the SFC units run under Mono.
	/// </summary>
	[Collection(SFCTestHost.Alone.Name)]
	public class InstHelperTests
	{
		private readonly ProjectModel project;
		private readonly LadderDiagramModel main;
		private readonly LadderDiagramModel sub;

		public InstHelperTests()
		{
			project = new SFCTestHost().Project;
			main = project.MainDiagram;
			sub = new LadderDiagramModel(project, "Sub1");
			project.Diagrams.Add(sub);
		}

		/// <summary>
		/// The line of the instruction list that shows an instruction, as the compiler gives it:
		/// the mnemonic and the operands of its unit.
		/// </summary>
		private class OriginLine : IOriginInstruction
		{
			public int ID { get; set; }
			public PLCInstruction Inst { get; set; }
			public string this[int index] { get { return index == 0 ? Inst.OldInstname : Inst.ProtoType.Children[index - 1].Text; } }
			public int Status { get; set; }
			public string Message { get; set; }
		}

		private static PLCInstruction Inst(string name, LadderUnitModel unit)
		{
			return new PLCInstruction(name, unit) { Origin = new OriginLine() };
		}

		/// <summary>
		/// An instruction of a new unit of the given type.
		/// </summary>
		private static PLCInstruction Inst(LadderNetworkModel network, string name, LadderUnitModel.Types type, params string[] args)
		{
			LadderUnitModel unit = LadderUnitModel.Create(network, type);
			unit.Parse(args);
			return Inst(name, unit);
		}

		private static PLCInstNetwork Network(LadderDiagramModel diagram, int index, params PLCInstruction[] insts)
		{
			while (diagram.Children.Count <= index) diagram.AddNMore(diagram.Children.Count, 1);
			return new PLCInstNetwork(diagram.Name, diagram, diagram.Children[index], insts);
		}

		/// <summary>
		/// Contacts in series and parallel driving a coil, an edge contact and a timer, a MOV, a
		/// CALL of Sub1 (a WORD in, a BOOL out), Sub1 with a teaching timer, and an SFC chart
		/// whose step S0 drives Y2 and moves on to S20 on X6.
		/// </summary>
		private PLCInstNetwork[] SampleProgram()
		{
			sub.Args.Add(new LadderDiagramArgument { Name = "a", ValueType = ValueModel.Types.WORD, IOAccessable = IOAccessables.R });
			sub.Args.Add(new LadderDiagramArgument { Name = "b", ValueType = ValueModel.Types.BOOL, IOAccessable = IOAccessables.W });
			LadderNetworkModel n0 = main.Children[0];
			CALLModel call = (CALLModel)LadderUnitModel.Create(n0, LadderUnitModel.Types.CALL);
			call.Called = sub;
			call.Items[0].Register = "D10";
			call.Items[1].Register = "M10";

			LadderDiagramModel chart = Chart();

			return new[]
			{
				Network(main, 0,
					Inst(n0, "LD", LadderUnitModel.Types.LD, "X0"), Inst(n0, "AND", LadderUnitModel.Types.LD, "X1"),
					Inst(n0, "LD", LadderUnitModel.Types.LD, "X2"), Inst(n0, "AND", LadderUnitModel.Types.LD, "X3"),
					new PLCInstruction("ORB"), Inst(n0, "OUT", LadderUnitModel.Types.OUT, "Y0"), new PLCInstruction("POP")),
				Network(main, 1,
					Inst(n0, "LDP", LadderUnitModel.Types.LDP, "X4"), Inst(n0, "TON", LadderUnitModel.Types.TON, "TV0", "K10"),
					new PLCInstruction("POP")),
				Network(main, 2,
					Inst(n0, "LD", LadderUnitModel.Types.LD, "M0"), Inst(n0, "MOV", LadderUnitModel.Types.MOV, "D0", "D1"),
					new PLCInstruction("POP")),
				Network(main, 3,
					Inst(n0, "LD", LadderUnitModel.Types.LD, "X5"), Inst("CALL", call), new PLCInstruction("POP")),
				Network(sub, 0,
					Inst(n0, "LD", LadderUnitModel.Types.LD, "M1"), Inst(n0, "TTMR", LadderUnitModel.Types.TTMR, "D30", "K5"),
					new PLCInstruction("POP")),
				Network(chart, 0),
			};
		}

		/// <summary>
		/// An SFC diagram: step S0 drives Y2 and moves on to S20 on X6.
		/// </summary>
		private LadderDiagramModel Chart()
		{
			LadderDiagramModel chart = new LadderDiagramModel(project, "Chart") { LadderType = LadderTypes.SFC };
			project.Diagrams.Add(chart);
			SFCStateModel s0 = new SFCStateModel(chart.SFCLadder) { X = 0, Y = 0 };
			chart.SFCLadder.Add(s0);
			s0.SID = 0;
			s0.AddOutput(0, "", "OUT Y2");
			SFCTransformModel move = new SFCTransformModel(chart.SFCLadder) { X = 0, Y = 1 };
			move.Expr = new SFCExpression(move, "X6");
			chart.SFCLadder.Add(move);
			SFCStateModel s20 = new SFCStateModel(chart.SFCLadder) { X = 0, Y = 2 };
			chart.SFCLadder.Add(s20);
			s20.SID = 20;
			return chart;
		}

		private static string Headers
		{
			get
			{
				DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
				while (!Directory.Exists(Path.Combine(dir.FullName, "stubs", "CHeaders"))) dir = dir.Parent;
				return Path.Combine(dir.FullName, "stubs", "CHeaders");
			}
		}

		/// <summary>
		/// gcc -fsyntax-only against the stand-in headers; a call of an undeclared function fails.
		/// The file is deleted when it passes.
		/// </summary>
		internal static void AssertCompiles(string cfile, string options = "")
		{
			ProcessStartInfo info = new ProcessStartInfo("gcc",
				string.Format("-fsyntax-only -Werror=implicit-function-declaration {0} -I \"{1}\" \"{2}\"", options, Headers, cfile));
			info.UseShellExecute = false;
			info.RedirectStandardError = true;
			using (Process gcc = Process.Start(info))
			{
				string errors = gcc.StandardError.ReadToEnd();
				gcc.WaitForExit();
				Assert.True(gcc.ExitCode == 0, File.ReadAllText(cfile) + "\n" + errors);
			}
			File.Delete(cfile);
		}

		/// <summary>
		/// gcc links the files and runs the program; its output.
		/// </summary>
		private static string Run(params string[] cfiles)
		{
			string exe = Path.Combine(Path.GetTempPath(), "simu_run");
			ProcessStartInfo info = new ProcessStartInfo("gcc", string.Format("-o \"{0}\" -I \"{1}\" \"{2}\" -lm", exe, Headers, string.Join("\" \"", cfiles)));
			info.UseShellExecute = false;
			info.RedirectStandardError = true;
			using (Process gcc = Process.Start(info))
			{
				string errors = gcc.StandardError.ReadToEnd();
				gcc.WaitForExit();
				Assert.True(gcc.ExitCode == 0, errors);
			}
			info = new ProcessStartInfo(exe) { UseShellExecute = false, RedirectStandardOutput = true };
			using (Process run = Process.Start(info))
			{
				string output = run.StandardOutput.ReadToEnd();
				run.WaitForExit();
				File.Delete(exe);
				return output;
			}
		}

		private static string Write(string name, Action<StreamWriter> write)
		{
			string cfile = Path.Combine(Path.GetTempPath(), name);
			using (StreamWriter sw = new StreamWriter(cfile))
				write(sw);
			return cfile;
		}

		/// <summary>
		/// LD X0; CALLM Calc D70 D72, where Calc of a function block sets its second argument to
		/// its first plus 1: simu.c, with the block's code, passes gcc, and run beside a stand-in
		/// of the simulator with X0 on and D70 = 4 it gives D72 = 5.
		/// </summary>
		[Fact]
		public void ACALLMRunsTheFunctionOfItsBlockOnItsOperands()
		{
			FuncBlockModel block = new FuncBlockModel(project, "Block");
			block.BuildAll("void Calc(WORD a, WORD b)\n{\n\tb[0] = a[0] + 1;\n}\n");
			project.FuncBlocks.Add(block);
			LadderNetworkModel network = main.Children[0];
			LadderUnitModel callm = LadderUnitModel.Create(network, LadderUnitModel.Types.CALLM);
			callm.Parse(block.Funcs.Single(), new[] { "Calc", "D70", "D72" }, LadderUnitModel.Types.CALLM);
			callm.X = network.Width - 1;
			network.Add(callm);
			for (int x = 0; x < callm.X; x++)
			{
				LadderUnitModel unit = LadderUnitModel.Create(network, x == 0 ? LadderUnitModel.Types.LD : LadderUnitModel.Types.HLINE);
				if (x == 0) unit.Parse(new[] { "X0" });
				unit.X = x;
				network.Add(unit);
			}
			string cfile = Write("simu_callm.c", sw => InstHelper.InstToSimuCode(sw, project, InstHelper.GatherNetworks(project)));
			string driver = Write("simu_driver.c", sw => sw.Write(
				"#include <stdio.h>\n#include \"simulib.h\"\n"
				+ "int8_t XBit[256], YBit[256], MBit[8192], SBit[1024], CBit[256], TBit[256];\n"
				+ "int16_t DWord[8192], TVWord[256], CVWord[200], AIWord[256], AOWord[256], VWord[8], ZWord[8];\n"
				+ "int32_t CVDoubleWord[56];\nchar rtmode;\nint32_t _stl_flag;\nint8_t _callret;\nFILE* f;\n"
				+ "void InitStackStart(void) {}\nvoid SetStackLimit(int size) {}\nvoid _crst(int16_t start, int16_t count) {}\n"
				+ "void callinto(void) {}\nvoid callleave(void) {}\nvoid WDTEnable(int time) {}\nvoid SetTOFEnable(int timer, int enable) {}\n"
				+ "void _bpcheck(int index) {}\nvoid ClearEdge(void);\nvoid RunLadder(void);\n"
				+ "int main(void) { ClearEdge(); XBit[0] = 1; DWord[70] = 4; RunLadder(); printf(\"%d\", DWord[72]); return 0; }\n"));
			Assert.Equal("5", Run(cfile, driver));
			AssertCompiles(cfile);
			File.Delete(driver);
		}

		private class Host : SFCTestHost
		{
			public string Error;
			public override LocalizedMessageResult ShowError(string message) { Error = message; return LocalizedMessageResult.OK; }
		}

		/// <summary>
		/// A step command that builds no unit (a timer is TV, FOO is no instruction) puts its step
		/// in error, and the chart is refused with the fault shown; commands set again through the
		/// output dialog are checked again, and TON TV0 K10 and OUT Y1 give C that gcc accepts.
		/// </summary>
		[Fact]
		public void AStepCommandThatBuildsNoUnitRefusesTheChart()
		{
			Host host = new Host();
			host.Project.MainDiagram.LadderType = LadderTypes.SFC;
			SFCLadderModel chart = host.Project.MainDiagram.SFCLadder;
			SFCStateModel step = null;
			// The first commands come with the placed step, the others as the output dialog's OK sets them.
			Func<string, PLCInstNetwork[]> gather = commands =>
			{
				bool placed = step != null;
				if (placed) step.RemoveOutput(step.Outputs[0]);
				else (step = new SFCStateModel(chart)).SID = 0;
				step.AddOutput(0, "X1", commands);
				if (!placed) chart.Add(step);
				return InstHelper.GatherNetworks(host.Project);
			};
			Assert.Null(gather("TON T0 K10,FOO Y1"));
			Assert.Equal(SFCUnitModel.Status.Error, step.CheckStatus);
			PLCInstNetwork[] networks = gather("TON TV0 K10,OUT Y1,CKCMP 8:30:00 Y2,out Y3");
			string cfile = Write("simu_step.c", sw => InstHelper.InstToSimuCode(sw, host.Project, networks));
			Assert.Contains("YBit[3] = _stack_0;", File.ReadAllText(cfile));
			AssertCompiles(cfile);
			Assert.Null(gather("OUT Y1,FOO Y1"));
			Assert.Contains("FOO", host.Error);
		}

		[Fact]
		public void SimulationCodeOfTheSampleProgramCompiles()
		{
			PLCInstNetwork[] program = SampleProgram();
			string cfile = Write("simu_sample.c", sw => InstHelper.InstToSimuCode(sw, project, program));
			string code = File.ReadAllText(cfile);
			AssertCompiles(cfile);
			// X0 AND X1 in series, then the parallel branch X2 AND X3 joined by ORB.
			Assert.Contains("_stack_0 = _stack_0 && (XBit[1]);", code);
			Assert.Contains("_stack_0 = _stack_0 || _stack_1;", code);
		}

		/// <summary>
		/// On RT1061 every routine goes into a file of its own, which declares the shared state it
		/// uses, _global16 of the teaching timer too.
		/// </summary>
		[Fact]
		public void DownloadCodeAndItsSplitFilesCompile()
		{
			PLCInstNetwork[] program = SampleProgram();
			project.IsRT1061 = true;
			string cfile = Write("down_sample.c", sw => InstHelper.InstToDownCode(sw, project, program));
			List<string> cfiles = InstHelper.CFiles.ToList();
			Assert.Equal(2, cfiles.Count);
			Assert.Contains("void Sub1()", File.ReadAllText(cfiles[0]));
			foreach (string file in cfiles.Prepend(cfile))
				AssertCompiles(file);
		}

		/// <summary>
		/// Operands the formats accept: an expression, a routine or function name, else the first of
		/// a few registers, constants and time constants that fits.
		/// </summary>
		private static string[] SampleArgs(LadderUnitModel.Types type)
		{
			string[] candidates = { "D0", "X0", "Y0", "M0", "S0", "TV0", "CV0", "CV200", "K1", "2020-1-1 8:30:00", "MON. 8:30:00", "8:30:00", "2020-1-1" };
			string name = type.ToString().StartsWith("EXPR") ? (type == LadderUnitModel.Types.EXPRB ? "X1 AND MEP X2" : "D1*2+D2")
				: type.ToString().EndsWith("M") ? "FB1" : "Sub1";
			return LadderUnitModel.Formats[(int)type].Formats
				.Select(f => f.Type == ValueModel.Types.STRING ? name : candidates.First(c => f.Match(c) != null)).ToArray();
		}

		/// <summary>
		/// The LD, AND and OR forms of a contact: LDI, ANDI, ORI; LDW=, AW=, ORW=; LDMEP, MEP, ORMEP.
		/// </summary>
		private static string[] Forms(string name)
		{
			if (name == "MEP" || name == "MEF" || name == "INV") return new[] { "LD" + name, name, "OR" + name };
			string rest = name.Substring(2);
			bool compare = rest.Length > 1 && !char.IsLetter(rest[1]);
			return new[] { name, (compare || rest.StartsWith("CALL") ? "A" : "AND") + rest, "OR" + rest };
		}

		/// <summary>
		/// A network for each instruction: a contact in its LD, AND and OR forms ahead of a coil,
		/// any other behind a contact (BREAK in a loop, A2 joined to a branch), and the stack
		/// operations.
		/// </summary>
		[Fact]
		public void EveryInstructionCompilesForSimulationAndDownload()
		{
			LadderNetworkModel n0 = main.Children[0];
			List<PLCInstNetwork> program = new List<PLCInstNetwork>();
			for (LadderUnitModel.Types type = 0; type < LadderUnitModel.Types.HLINE; type++)
			{
				// ECAM's model holds WPF fields, which Mono can't load; its instruction is the same.
				LadderUnitModel unit = type == LadderUnitModel.Types.ECAM ? new LadderUnitModel(n0, type) : LadderUnitModel.Create(n0, type);
				unit.Parse(SampleArgs(type));
				if (unit is CALLModel) ((CALLModel)unit).Called = sub;
				if (unit is EXPRModel) ((EXPRModel)unit).Compile();
				IEnumerable<PLCInstruction> insts;
				if (unit.InstName.StartsWith("LD") || unit.Shape == LadderUnitModel.Shapes.Special)
					insts = Forms(unit.InstName).Select(f => Inst(f, unit)).Append(Inst(n0, "OUT", LadderUnitModel.Types.OUT, "Y0"));
				else
					insts = new[] { Inst(n0, "LD", LadderUnitModel.Types.LD, "X0"), Inst(unit.InstName, unit) };
				if (type == LadderUnitModel.Types.A2)
					insts = insts.Prepend(Inst(n0, "LD", LadderUnitModel.Types.LD, "X1")).Append(new PLCInstruction("ANDB"));
				if (type == LadderUnitModel.Types.BREAK)
					insts = insts.Prepend(Inst(n0, "FOR", LadderUnitModel.Types.FOR, "K1")).Append(Inst(n0, "NEXT", LadderUnitModel.Types.NEXT));
				program.Add(Network(main, program.Count, insts.Append(new PLCInstruction("POP")).ToArray()));
			}
			program.Add(Network(main, program.Count, new[] { "LD X0", "LD X1", "ANDB", "LD X2", "ORB", "MPS", "OUT Y0", "MRD", "OUT Y1", "MPP", "OUT Y2", "POP" }
				.Select(t => new PLCInstruction(t)).ToArray()));
			program.Add(Network(sub, 0, Inst(n0, "LD", LadderUnitModel.Types.LD, "M1"), new PLCInstruction("POP")));
			// The prototype of the C function block function FB1, which simuc.h/downc.h hold.
			string header = Write("functions.h", sw => sw.Write("int FB1(void);\n"));

			AssertCompiles(Write("simu_all.c", sw => InstHelper.InstToSimuCode(sw, project, program.ToArray())), "-include \"" + header + "\"");
			string cfile = Write("down_all.c", sw => InstHelper.InstToDownCode(sw, project, program.ToArray()));
			foreach (string file in InstHelper.CFiles.Prepend(cfile))
				AssertCompiles(file, "-include \"" + header + "\"");
			File.Delete(header);
		}
	}
}
