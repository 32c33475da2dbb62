using Xunit;

namespace SolmeLin.Tests.FBD
{
	/// <summary>
	/// The FBD tests install their own host as App.IFParent, so they run apart from the others.
	/// </summary>
	[CollectionDefinition("FBD", DisableParallelization = true)]
	public class FBDTestCollection
	{
	}
}
