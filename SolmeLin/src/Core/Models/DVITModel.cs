/*
 * Adds four integer settings to a ladder unit, a type and an address for each of IT and EN, and
 * moves them through three forms: a fixed-width table header, the unit's binary stream and a copy
 * from another model. Each setter raises a change notice named after its property. Clone builds a
 * new model on the same parent network and fills it through Load(DVITModel).
 */
using System.Xml.Linq;
using System.IO;
using System.ComponentModel;

using SolmeLin.Core.Files;

namespace SolmeLin.Core.Models
{
    public class DVITModel : LadderUnitModel
    {
        public DVITModel(LadderNetworkModel _parent) : base(_parent, LadderUnitModel.Types.DVIT)
        {
        }

        public DVITModel(LadderNetworkModel _parent, XElement _xele) : base(_parent, _xele)
        {
        }

        public DVITModel(LadderNetworkModel _parent, BinaryReader _br, int _attrlen, string _type) : base(_parent, _br, _attrlen, _type)
        {
        }

        public DVITModel(LadderNetworkModel _parent, LadderUnitHeader _header) : base(_parent, _header)
        {
        }

        #region INotifyPropertyChanged Members
        private int ittype;
        public int ITType
        {
            get { return this.ittype; }
            set
            {
                this.ittype = value;
                this.InvokePropertyChanged("ITType");
            }
        }

        private int itaddr;
        public int ITAddr
        {
            get { return this.itaddr; }
            set
            {
                this.itaddr = value;
                this.InvokePropertyChanged("ITAddr");
            }
        }

        private int entype;
        public int ENType
        {
            get { return this.entype; }
            set
            {
                this.entype = value;
                this.InvokePropertyChanged("ENType");
            }
        }

        private int enaddr;
        public int ENAddr
        {
            get { return this.enaddr; }
            set
            {
                this.enaddr = value;
                this.InvokePropertyChanged("ENAddr");
            }
        }
        #endregion


        #region IModelUnSpecific Members
        public void Save(DVITTableHeader header)
        {
            // Narrowing casts in the default unchecked context keep only the low bits: a network
            // ID of 70000 is written as 4464.
            header.wNetworkID = (ushort)this.Parent.ID;
            header.wX = (ushort)this.X;
            header.wY = (ushort)this.Y;
            header.wITType = (ushort)this.ITType;
            header.wENType = (ushort)this.ENType;
            header.dwITAddr = (uint)this.ITAddr;
            header.dwENAddr = (uint)this.ENAddr;
        }

        public void Load(DVITTableHeader header)
        {
            this.ITType = header.wITType;
            this.ENType = header.wENType;
            // The header field is unsigned, so addresses above int.MaxValue come back negative.
            this.ITAddr = (int)header.dwITAddr;
            this.ENAddr = (int)header.dwENAddr;
        }

        public override void Save(BinaryWriter writer)
        {
            // Base fields first, then these four in this order; Load below must read them in the
            // same order, or types and addresses trade places.
            base.Save(writer);
            writer.Write(ITType);
            writer.Write(ITAddr);
            writer.Write(ENType);
            writer.Write(ENAddr);
        }

        public override void Load(BinaryReader reader, int attr_len)
        {
            // Reads back exactly what Save wrote after the base data.
            base.Load(reader, attr_len);
            ITType = reader.ReadInt32();
            ITAddr = reader.ReadInt32();
            ENType = reader.ReadInt32();
            ENAddr = reader.ReadInt32();
        }

        public virtual void Load(DVITModel that)
        {
            X = that.X;
            Y = that.Y;
            ITType = that.ITType;
            ITAddr = that.ITAddr;
            ENType = that.ENType;
            ENAddr = that.ENAddr;
            // The argument text is taken from the source last, after position and settings are
            // set.
            Parse(that.InstArgs, true, false);
        }

        public virtual DVITModel Clone()
        {
            // The clone shares the source's parent network.
            DVITModel model = new DVITModel(this.Parent);
            model.Load(this);
            return model;
        }
        #endregion
    }
}
