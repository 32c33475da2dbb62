/*
 * A 20 by 20 toggle button that keeps a back reference to the FBDViewListBoxGroup it stands for.
 * The group's _SetButton sets and clears Core.
 */
namespace SolmeLin.Shell.Models
{
    public class FBDViewListBoxGroupButton : SolmeLin.Shell.CustomToggleButton
    {
        public FBDViewListBoxGroupButton()
        {
            this.Width = 20;
            this.Height = 20;
            this.core = null;
        }

        private FBDViewListBoxGroup core;
        public FBDViewListBoxGroup Core
        {
            get { return this.core; }
            set { this.core = value; }
        }
    }
}
