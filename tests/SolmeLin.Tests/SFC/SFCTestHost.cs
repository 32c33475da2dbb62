using SolmeLin.Core.Models;
using SolmeLin.Tests.Core;
using Xunit;

namespace SolmeLin.Tests.SFC
{
	/// <summary>
	/// TestHost whose value manager finds operands but registers none, so no SFC operand gets a
	/// store: listening to a store builds a WPF delegate, which Mono cannot load.
	/// </summary>
	public class SFCTestHost : TestHost, IInteractionFacade
	{
		/// <summary>
		/// The SFC tests run on their own: the host they install in App.IFParent differs from the
		/// other tests' host.
		/// </summary>
		[CollectionDefinition(Name, DisableParallelization = true)]
		public class Alone
		{
			public const string Name = "SFC";
		}

		private readonly IValueManager finder;

		public SFCTestHost()
		{
			finder = new Finder(base.ValueManager);
		}

		IValueManager IInteractionFacade.ValueManager { get { return finder; } }

		private class Finder : IValueManager
		{
			private readonly IValueManager manager;
			public Finder(IValueManager _manager) { manager = _manager; }
			public IValueInfo this[string name] { get { return manager[name]; } }
			public IValueInfo EmptyInfo { get { return manager.EmptyInfo; } }
			public IValueModel LastAnalyzer { get { return manager.LastAnalyzer; } }
			public void Add(ValueModel vmodel) { }
			public void Remove(ValueModel vmodel) { }
			public void AddArg(ArgInfo info) { }
			public void RemoveArg(LadderDiagramModel diagram, string name) { }
			public void AddZRNR(ZRNRModel zrnr) { }
			public void RemoveZRNR(ZRNRModel zrnr) { }
			public void AsyncRead(EPIDModel epid) { }
			public void AsyncRead(EPIDModel epid, int attribute) { }
			public void AsyncWrite(EPIDModel epid) { }
			public void OpenSelfTuning(EPIDModel epid) { }
		}
	}
}
