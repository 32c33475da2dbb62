/*
 * Carries the list entry that was clicked, handing the FBDViewListBoxCore given to the constructor
 * back through the read-only ClickedItem property.
 */
using System;

namespace SolmeLin.Shell.Models
{
    public class FBDViewListBoxClickEventArgs : EventArgs
    {
        public FBDViewListBoxClickEventArgs(FBDViewListBoxCore _clickeditem)
        {
            this.clickeditem = _clickeditem;
        }

        private FBDViewListBoxCore clickeditem;
        public FBDViewListBoxCore ClickedItem { get { return this.clickeditem; } }
    }
}
