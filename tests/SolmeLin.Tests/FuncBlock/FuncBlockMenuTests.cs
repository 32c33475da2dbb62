using System.Linq;
using SolmeLin.Core.Models;
using SolmeLin.Program;
using Xunit;

namespace SolmeLin.Tests.FuncBlock
{
	public class FuncBlockMenuTests
	{
		/// <summary>
		/// Function block > New function block…: the block CreateFuncBlockDialog names joins the
		/// project with its functions, which the ladder can then call.
		/// </summary>
		[Fact]
		public void NewFunctionBlockJoinsTheProjectWithItsFunctions()
		{
			MainFacade facade = new MainFacade();
			ProjectModel project = (ProjectModel)facade.Project;
			FuncBlockModel block = facade.CreateFuncBlock("Motion", "Ann", "1.2", new[] { "void Func(WORD* W, BIT* B)", "void Func_0()" });
			Assert.Same(block, project.FuncBlocks.Single());
			Assert.StartsWith("// Author: Ann\n// Version: 1.2\n", block.Code);
			Assert.Equal(new[] { "Func", "Func_0" }, project.Funcs.Select(f => f.Name));
			FuncModel func = project.Funcs.First();
			Assert.Equal(new[] { "WORD", "BIT" }, new[] { func.GetArgType(0), func.GetArgType(1) });
			Assert.Equal(0, project.Funcs.Last().ArgCount);
			Assert.True(project.IsModified);
		}

		/// <summary>
		/// Function block > New ladder function…: the function goes to the end of the user block
		/// named, which is made when only a library block has the name.
		/// </summary>
		[Fact]
		public void NewLadderFunctionGoesToTheUserBlockNamed()
		{
			MainFacade facade = new MainFacade();
			ProjectModel project = (ProjectModel)facade.Project;
			FuncBlockModel library = new FuncBlockModel(project, "Ladder functions", true);
			project.FuncBlocks.Add(library);
			FuncBlock_Local first = facade.NewLadderFunc("CreateLadder", "Ladder functions");
			FuncBlockModel block = first.Model;
			Assert.NotSame(library, block);
			Assert.Equal(2, project.FuncBlocks.Count);
			FuncBlock_Local second = facade.NewLadderFunc("CreateLadder_1", "Ladder functions");
			Assert.Same(block, second.Model);
			Assert.Equal("CreateLadder_1", second.FuncHeader.FuncModel.Name);
			Assert.Equal(new[] { "CreateLadder", "CreateLadder_1" }, block.Funcs.Select(f => f.Name));
			Assert.Empty(library.Funcs);
		}

		/// <summary>
		/// A pulse instruction's properties show the C function behind it: none at first, then the
		/// one NewPLSParamsFuncDialog names, found through ProjectModel.PLSBlocks, whose table the
		/// parameter dialog edits; each instruction finds only functions of its own kind.
		/// </summary>
		[Fact]
		public void PulseInstructionFindsTheParameterFunctionMadeForIt()
		{
			MainFacade facade = new MainFacade();
			Assert.Null(facade.FindPLSParamsFunc(LadderUnitModel.Types.EPLSR));
			FuncBlock_Local made = facade.NewPLSParamsFunc(LadderUnitModel.Types.EPLSR, "SetEPLSRParams", "Pulse parameters");
			FuncBlockModel block = made.Model;
			Assert.StartsWith("void SetEPLSRParams(DWORD* P)", block.Code.Substring(made.FuncHeader.IndexStart));

			FuncBlock_Local found = facade.FindPLSParamsFunc(LadderUnitModel.Types.EPLSR);
			Assert.Equal("SetEPLSRParams", found.FuncHeader.FuncModel.Name);
			EPLSRParamsModel table = new EPLSRParamsModel(found);
			Assert.Equal(0, table.Count);
			table.Count = 1;
			table.Elements[0].Freq = 500;
			table.SaveAndClose();
			Assert.Equal(500, new EPLSRParamsModel(facade.FindPLSParamsFunc(LadderUnitModel.Types.EPLSR)).Elements[0].Freq);

			Assert.Null(facade.FindPLSParamsFunc(LadderUnitModel.Types.PTO));
			Assert.True(PTOParamsModel.Assert(facade.NewPLSParamsFunc(LadderUnitModel.Types.PTO, "SetPTOParams", "Pulse parameters")));
			Assert.True(FOLLOWParamsModel.Assert(facade.NewPLSParamsFunc(LadderUnitModel.Types.FOLLOW, "SetFOLLOWParams", "Pulse parameters")));
			Assert.Equal("SetFOLLOWParams", facade.FindPLSParamsFunc(LadderUnitModel.Types.FOLLOW).FuncHeader.FuncModel.Name);
			Assert.Single(((ProjectModel)facade.Project).FuncBlocks);
			// PLSR has a dialog of its own.
			Assert.Null(facade.FindPLSParamsFunc(LadderUnitModel.Types.DPLSRD));
		}
	}
}
