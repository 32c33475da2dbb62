/*
 * Models an ATCH ladder unit on top of CALLModel by keeping a selected interrupt ID and mirroring
 * it into the second child operand as "K<id>". The list of IDs offered depends on the PLC device,
 * which is reached through three parent levels. Parse recovers the ID from the operand value.
 * Load(CALLModel) and Clone copy the ID through the property setter so the operand text follows.
 */
using SolmeLin.Core.Files;
using SolmeLin.Device;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace SolmeLin.Core.Models
{
    public class ATCHModel : CALLModel
    {
        /// <summary>
        /// Default table with IDs 0 to 13, where entries 8 through 13 carry IsNotFGM.
        /// </summary>
        public static readonly ATCHID[] _ATCHIDs = new ATCHID[]
        {
            new ATCHID(0), new ATCHID(1), new ATCHID(2), new ATCHID(3), new ATCHID(4),
            new ATCHID(5), new ATCHID(6), new ATCHID(7),
            new ATCHID(8) { IsNotFGM = true},
            new ATCHID(9) { IsNotFGM = true},
            new ATCHID(10){ IsNotFGM = true},
            new ATCHID(11){ IsNotFGM = true},
            new ATCHID(12){ IsNotFGM = true},
            new ATCHID(13){ IsNotFGM = true}
        };

        /// <summary>
        /// Table for the FGm device, with IDs 0 to 41 in order and none flagged.
        /// </summary>
        public static readonly ATCHID[] _ATCHIDs_FGm = new ATCHID[]
        {
            new ATCHID(0), new ATCHID(1), new ATCHID(2), new ATCHID(3), new ATCHID(4), new ATCHID(5), new ATCHID(6), new ATCHID(7), 
            new ATCHID(8), new ATCHID(9), new ATCHID(10), new ATCHID(11), new ATCHID(12), new ATCHID(13), new ATCHID(14), new ATCHID(15), 
            new ATCHID(16), new ATCHID(17), new ATCHID(18), new ATCHID(19), new ATCHID(20), new ATCHID(21), new ATCHID(22), new ATCHID(23),
            new ATCHID(24), new ATCHID(25), new ATCHID(26), new ATCHID(27), new ATCHID(28), new ATCHID(29), new ATCHID(30), new ATCHID(31), 
            new ATCHID(32), new ATCHID(33), new ATCHID(34), new ATCHID(35), new ATCHID(36), new ATCHID(37), new ATCHID(38), new ATCHID(39),
            new ATCHID(40), new ATCHID(41)
        };

        /// <summary>
        /// Table for the PLC_320_AN_4CH_HIGH type, with IDs 0 to 7 followed by 30 to 47, 26 entries
        /// in all.
        /// </summary>
        public static readonly ATCHID[] _ATCHIDs_Net_V2 = new ATCHID[]
        {
            new ATCHID(0), new ATCHID(1), new ATCHID(2), new ATCHID(3), new ATCHID(4), new ATCHID(5), new ATCHID(6), new ATCHID(7), 
            new ATCHID(30), new ATCHID(31), new ATCHID(32), new ATCHID(33), new ATCHID(34), new ATCHID(35), new ATCHID(36), 
            new ATCHID(37), new ATCHID(38), new ATCHID(39), new ATCHID(40), new ATCHID(41), new ATCHID(42), new ATCHID(43),
            new ATCHID(44), new ATCHID(45), new ATCHID(46), new ATCHID(47)
        };

        public IList<ATCHID> ATCHIDs
        {
            get
            {
                // A null Device fails both tests, so a unit with no device in reach gets the
                // default table.
                if (Device?.Type == PLCType.FGm_64MT_A)
                    return _ATCHIDs_FGm;
                else if (Device?.Type?.Type == EnumPLCType.PLC_320_AN_4CH_HIGH)
                    return _ATCHIDs_Net_V2;
                return _ATCHIDs;
            }
        }

        private ATCHID atchid;
        public ATCHID ATCHID
        {
            get { return atchid; }
            set
            {
                atchid = value;
                // Assumes Children has at least two entries. ID 5 gives "K5", and a null ID gives
                // "K0".
                Children[1].Text = string.Format("K{0}", atchid?.ID ?? 0);
                InvokePropertyChanged("ATCHID");
            }
        }

        private string cname;

        public string CName
        {
            get { return cname; }
            set
            {
                cname = value;
                InvokePropertyChanged("CName");
            }
        }

        public ATCHModel(LadderNetworkModel _parent) : base(_parent, LadderUnitModel.Types.ATCH)
        {
        }

        public ATCHModel(LadderNetworkModel _parent, XElement _xele) : base(_parent, _xele)
        {
        }

        public ATCHModel(LadderNetworkModel _parent, BinaryReader _br, int _attrlen, string _type) : base(_parent, _br, _attrlen, _type)
        {
        }

        public ATCHModel(LadderNetworkModel _parent, LadderUnitHeader _header) : base(_parent, _header)
        {
        }

        /// <summary>
        /// The interrupt number is read back from the operand that ATCHID writes, so a loaded unit
        /// shows it too.
        /// </summary>
        public override void Parse(string[] _args, bool updatevmg = true, bool ignoreerror = false)
        {
            base.Parse(_args, updatevmg, ignoreerror);
            // Assigns the field rather than the property, so the operand text is not rewritten and
            // no change is raised. A value missing from the current table yields null, for example
            // 20 on a default device whose table stops at 13.
            atchid = Children[1].Value == null ? null : ATCHIDs.FirstOrDefault(a => a.ID == Convert.ToInt32(Children[1].Value));
        }

        public override void Load(BinaryReader reader, int attr_len)
        {
            base.Load(reader, attr_len);
        }

        public override void Load(LadderUnitHeader header)
        {
            base.Load(header);
        }

        public override void Load(CALLModel that)
        {
            base.Load(that);
            // When the source is some other CALLModel, the current ATCHID is left as it was.
            if (that is ATCHModel)
            {
                var another = (that as ATCHModel);
                // Goes through the setter so this unit's operand text and change notification
                // follow the copied ID.
                ATCHID = another.ATCHID;
            }
        }

        /// <summary>
        /// Null if any of the three parent levels is null.
        /// </summary>
        public IPLCDevice Device => Parent?.Parent?.Parent?.PLCDevice;

        public override CALLModel Clone()
        {
            var new_ele = new ATCHModel
                (
                    Parent
                );
            // The new unit starts from the same parent, so its ATCHIDs table is chosen from the
            // same device.
            new_ele.Load(this);
            return new_ele;
        }
    }
}
