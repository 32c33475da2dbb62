/*
 * Adapts an IValueInfo to a list entry. The word is the value's alias when one is set and
 * otherwise its name, and the comment is the value's comment or an empty string. The entry counts
 * as enabled only while its value group is enabled and the value has a non-empty comment or alias.
 * The stored base flag is written by the setter but is not read by the getter.
 */
using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Models
{
    public class FBDViewListBoxValueCore : FBDViewListBoxCore
    {
        /// <summary>
        /// The base receives nulls because Word and Comment are overridden to read from the
        /// IValueInfo.
        /// </summary>
        public FBDViewListBoxValueCore(FBDViewListBoxValueGroup _parent, IValueInfo _core) : base(null, null)
        {
            this.parent = _parent;
            this.core = _core;
        }

        public override void Dispose()
        {
            base.Dispose();
            this.parent = null;
            this.core = null;
        }

        private FBDViewListBoxValueGroup parent;
        public FBDViewListBoxValueGroup GroupParent { get { return this.parent; } }
        private IValueInfo core;
        public IValueInfo Core { get { return this.core; } }
        public override bool IsEnable
        {
            get
            {
                return
                    this.parent != null && this.parent.IsEnable &&
                    ((this.core.Comment != null && this.core.Comment.Length > 0) ||
                    (this.core.Alias != null && this.core.Alias.Length > 0));
            }
            set { base.IsEnable = value; }
        }
        public override object Word
        {
            get { return ((this.core?.Alias != null && this.core.Alias.Length > 0) ? this.core.Alias : this.core.Name); }
        }
        public override object Comment
        {
            get { return (this.core?.Comment ?? string.Empty); }
        }
    }
}
