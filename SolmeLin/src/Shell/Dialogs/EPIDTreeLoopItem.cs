using System;
using System.Collections.Generic;
using System.Linq;

using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// The tree nodes of one loop, in page order: Base, Argument, Round, Self, ArgStart. The
    /// dialog hangs Items[0] under the loop directory and the other four under Items[0]; the loop
    /// finds them through EPIDItem.Tree.
    /// </summary>
    public class EPIDTreeLoopItem : IDisposable
    {
        private static readonly Enum_EPIDTreeItemType[] pages = new Enum_EPIDTreeItemType[]
        {
            Enum_EPIDTreeItemType.Base,
            Enum_EPIDTreeItemType.Argument,
            Enum_EPIDTreeItemType.Round,
            Enum_EPIDTreeItemType.Self,
            Enum_EPIDTreeItemType.ArgStart,
        };

        private EPIDItem core;
        private List<EPIDTreeItemCtx> items;

        public EPIDTreeLoopItem(EPIDItem _core)
        {
            core = _core;
            items = pages.Select(e => new EPIDTreeItemCtx(e, core)).ToList();
            core.Tree = this;
        }

        public IList<EPIDTreeItemCtx> Items { get { return items; } }

        public void Dispose()
        {
            foreach (EPIDTreeItemCtx item in items)
                item.Dispose();
            if (core.Tree == this)
                core.Tree = null;
        }
    }
}
