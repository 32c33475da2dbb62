/*
 * Holds one column of an Or path in an SFC branch: a column position X and the unit that column
 * leads down to, with the owning Or path as a back-reference. Assigning X through the property
 * notifies the parent Or path, which marks its cached range stale. The Load methods write the
 * field directly and do not notify, so their callers mark their own ranges stale. X is saved as an
 * XML attribute, as a raw Int32 in binary, or as a short in a file header.
 */
using System;
using System.IO;
using SolmeLin.Shell.Models;
using SolmeLin.Utility;
using System.Xml.Linq;
using SolmeLin.Core.Files;
namespace SolmeLin.Core.Models
{
    public class SFCAndBranchModel : IDisposable
    {
        private SFCOrBranchModel parent;
        private int x;
        private SFCUnitModel down;      //is the state the And branch pointed to

        public SFCAndBranchModel(SFCOrBranchModel _parent)
        {
            this.parent = _parent;
        }
        public void Dispose()
        {
            this.down = null;
            this.parent = null;
        }

        public SFCOrBranchModel Parent
        {
            get { return parent; }
        }
        /// <summary>
        /// Every change of X marks the owning Or path's range, and so its branch's, stale.
        /// </summary>
        public int X
        {
            get { return x; }
            set 
            { 
                x = value; 
                // Parent is null after Dispose, so a later assignment only stores the value.
                parent?.InvokeXChangedByChild(this);
            }
        }
        public SFCUnitModel Down
        {
            get { return down; }
            set { down = value; }
        }

        public void Save(XElement xele)
        {
            xele.SetAttributeValue("X", x);
        }
        public void Save(BinaryWriter bw)
        {
            bw.Write(x);
        }
        public void Save(SFCAndBranchHeader header)
        {
            header.wX = (short)x;
        }
        public void Load(XElement xele)
        {
            x = int.Parse(xele.Attribute("X").Value);
        }
        public void Load(BinaryReader br)
        {
            x = br.ReadInt32();
        }
        public void Load(SFCAndBranchHeader header)
        {
            // Unlike the X setter, this does not notify the parent Or path.
            x = header.wX;
        }
        public int Sizeof
        {
            get
            {
                // Matches Save(BinaryWriter), which writes a single Int32.
                return 4;
            }
        }
    }
}
