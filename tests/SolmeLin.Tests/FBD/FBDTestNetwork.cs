using System.Collections.Generic;
using System.Linq;
using SolmeLin.Core.Models;
using SolmeLin.Tests.Core;

namespace SolmeLin.Tests.FBD
{
	/// <summary>
	/// An FBD program over a ladder program outside the project (so operands bind to no value
	/// store, which needs WPF), in a window-less host whose project keeps the labels.
	/// </summary>
	internal static class FBDTestNetwork
	{
		public static FBDDiagramModel NewDiagram(int networks = 1)
		{
			new TestHost();
			LadderDiagramModel core = new LadderDiagramModel(null, "FBD");
			core.AddNMore(0, networks);
			core.LadderType = LadderTypes.FBD;
			return core.FBD;
		}

		/// <summary>
		/// Places a block through the diagram (an undoable command) and types the texts into its
		/// pins, in pin order; null leaves a pin as it is.
		/// </summary>
		public static FBDUnitModel Add(FBDNetworkModel net, FBDUnitType type, int x, int y, params string[] texts)
		{
			FBDUnitModel unit = FBDUnitModel.Create(net, type, x, y);
			net.Parent.AddU(net, x, y, unit);
			for (int i = 0; i < texts.Length; i++)
				if (texts[i] != null)
					unit.Children[i].Text = texts[i];
			return unit;
		}

		public static FBDUnitType Type(Enum_FBDUnitType e)
		{
			return FBDUnitType.GetType(e);
		}

		/// <summary>
		/// Each block of the network: type, place, size and its pins' rows and texts.
		/// </summary>
		public static IEnumerable<string> Describe(FBDNetworkModel net)
		{
			return net.Children.OrderBy(u => u.Y).ThenBy(u => u.X).Select(u => string.Format("{0} {1},{2} {3}x{4} {5}",
				u.Type.E, u.X, u.Y, u.Width, u.Height, string.Join("|", u.Children.Select(v => v.Y + ":" + v.Text))));
		}
	}
}
