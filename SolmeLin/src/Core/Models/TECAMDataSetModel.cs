/*
 * A ladder unit that carries an optional TECAM parameter set (fly, follow, free or mid) alongside
 * its child operand texts, and keeps the two in step. Assigning the params, or parsing operands,
 * copies the number after the first character of each of the first four operands into Order,
 * ParaAddr, DataAddr and StatusAddr. ParseBack goes the other way: it rebuilds the operand strings
 * from the params while a flag stops Parse from copying them straight back. Two persistence paths
 * exist. The header path stores the params as their own header, whose pointer sits in the argument
 * slot just after the children's. The stream path writes a one-byte kind tag followed by the
 * params' own serialization.
 */
using Draverio.TECAM;
using Draverio.TECAM.Follows;
using Draverio.TECAM.Frees;
using Draverio.TECAM.Flys;
using SolmeLin.Core.Files;
using SolmeLin.Utility;
using System;
using System.Linq;
using System.IO;
using System.Xml.Linq;

namespace SolmeLin.Core.Models
{
    public class TECAMDataSetModel : LadderUnitModel
    {
        /// <summary>
        /// Null means the unit has no parameter set. Both Load overrides assign this field
        /// directly, bypassing the property setter, so they raise no change notification and do not
        /// re-read the operand texts.
        /// </summary>
        TECAMParams tecamparams = null;
        /// <summary>
        /// True only while ParseBack runs, so that the Parse override does not write the generated
        /// operands back into the params.
        /// </summary>
        bool isparseback = false;
        /// <summary>
        /// Every constructor only forwards to the base. None of them sets tecamparams, so it stays
        /// null until the setter or a Load fills it.
        /// </summary>
        public TECAMDataSetModel(LadderNetworkModel _parent) : base(_parent, LadderUnitModel.Types.TECAM_DATASET) { }
        public TECAMDataSetModel(LadderNetworkModel _parent, XElement xele) : base(_parent, xele) { }
        public TECAMDataSetModel(LadderNetworkModel _parent, LadderUnitHeader header) : base(_parent, header) { }
        public TECAMDataSetModel(LadderNetworkModel _parent, BinaryReader reader, int attr_len, string type) : base(_parent, reader, attr_len, type) { }

        public TECAMParams TECAMParams { get { return tecamparams; } set { _SetTECAMParams(value); } }
        protected virtual void _SetTECAMParams(TECAMParams value)
        {
            tecamparams = value;
            if (tecamparams != null)
            {
                int parsedvalue = 0;
                // Each operand is read by dropping its first character and parsing the rest as an
                // int: "D100" gives ParaAddr 100. A missing, null, one-character or non-numeric
                // operand such as "???" leaves the current value untouched, because a field is
                // assigned only when TryParse succeeds.
                if (Children.Count > 0 && Children[0] != null && !string.IsNullOrEmpty(Children[0].Text) && Children[0].Text.Length > 1 && int.TryParse(Children[0].Text.Substring(1), out parsedvalue)) tecamparams.Order = parsedvalue;
                if (Children.Count > 1 && Children[1] != null && !string.IsNullOrEmpty(Children[1].Text) && Children[1].Text.Length > 1 && int.TryParse(Children[1].Text.Substring(1), out parsedvalue)) tecamparams.ParaAddr = parsedvalue;
                if (Children.Count > 2 && Children[2] != null && !string.IsNullOrEmpty(Children[2].Text) && Children[2].Text.Length > 1 && int.TryParse(Children[2].Text.Substring(1), out parsedvalue)) tecamparams.DataAddr = parsedvalue;
                if (Children.Count > 3 && Children[3] != null && !string.IsNullOrEmpty(Children[3].Text) && Children[3].Text.Length > 1 && int.TryParse(Children[3].Text.Substring(1), out parsedvalue)) tecamparams.StatusAddr = parsedvalue;
            }
            // Raised even when the value is null, so listeners also see the params being cleared.
            InvokePropertyChanged("TECAMParams");
        }

        /// <summary>
        /// Creates a unit under the same parent and copies its position and operand texts. It
        /// indexes clone.Children directly, so the new unit must already have at least as many
        /// children as this one.
        /// </summary>
        public TECAMDataSetModel Clone()
        {
            var clone = new TECAMDataSetModel(Parent);
            clone.X = X;
            clone.Y = Y;
            for(int i = 0; i < Children.Count; i++)
            {
                clone.Children[i].Text = Children[i].Text;
            }
            // Going through the setter makes the cloned params re-read Order and the three
            // addresses from the operand texts just copied. When this unit has no params, the
            // clone gets null.
            clone.TECAMParams = (TECAMParams)tecamparams?.Clone();
            return clone;
        }

        /// <summary>
        /// Rebuilds the four operands from the params, using prefix K for Order, D for ParaAddr and
        /// DataAddr, and M for StatusAddr. For example, Order 3, ParaAddr 100, DataAddr 200 and
        /// StatusAddr 10 give "K3", "D100", "D200" and "M10".
        /// </summary>
        public void ParseBack()
        {
            // Set before Parse so the override skips the copy-back. The finally block clears it
            // even if Parse throws.
            isparseback = true;
            try
            {
                if (TECAMParams != null)
                {
                    Parse(new string[]
                    {
                        string.Format("K{0}", TECAMParams.Order),
                        string.Format("D{0}", TECAMParams.ParaAddr),
                        string.Format("D{0}", TECAMParams.DataAddr),
                        string.Format("M{0}", TECAMParams.StatusAddr),
                    }, true, false);
                }
                else
                {
                    // With no params, each of the four operands is set to the literal text "???".
                    Parse(new string[]
                    {
                        string.Format("???"),
                        string.Format("???"),
                        string.Format("???"),
                        string.Format("???"),
                    }, true, false);
                }
            }
            finally
            {
                isparseback = false;
            }
        }

        /// <summary>
        /// The base parses the operands first. Then, outside ParseBack, the same prefix-stripping
        /// rule as in the setter updates the params. _args[0] to _args[3] are indexed directly, so
        /// at least four entries are required.
        /// </summary>
        public override void Parse(string[] _args, bool updatevmg = true, bool ignoreerror = false)
        {
            base.Parse(_args, updatevmg, ignoreerror);
            if(tecamparams != null)
            {
                if (!isparseback)
                {
                    int parsedvalue = 0;
                    if (!string.IsNullOrEmpty(_args[0]) && _args[0].Length > 1 && int.TryParse(_args[0].Substring(1), out parsedvalue)) tecamparams.Order = parsedvalue;
                    if (!string.IsNullOrEmpty(_args[1]) && _args[1].Length > 1 && int.TryParse(_args[1].Substring(1), out parsedvalue)) tecamparams.ParaAddr = parsedvalue;
                    if (!string.IsNullOrEmpty(_args[2]) && _args[2].Length > 1 && int.TryParse(_args[2].Substring(1), out parsedvalue)) tecamparams.DataAddr = parsedvalue;
                    if (!string.IsNullOrEmpty(_args[3]) && _args[3].Length > 1 && int.TryParse(_args[3].Substring(1), out parsedvalue)) tecamparams.StatusAddr = parsedvalue;
                }
            }
        }

        /// <summary>
        /// Writes the base header, then picks a header kind from the concrete type of the params.
        /// Null params, or a type matching none of the four checks, stay TECAM_IS_NONE.
        /// </summary>
        public override void Save(LadderUnitHeader hd)
        {
            base.Save(hd);
            var hdtype = FileHeaderTypes.TECAM_IS_NONE;
            if (tecamparams is FlyParams) hdtype = FileHeaderTypes.TECAM_FLY_PARAMS;
            if (tecamparams is FollowParams) hdtype = FileHeaderTypes.TECAM_FOLLOW_PARAMS;
            if (tecamparams is FreeParams) hdtype = FileHeaderTypes.TECAM_FREE_PARAMS;
            if (tecamparams is MidParams) hdtype = FileHeaderTypes.TECAM_MID_PARAMS;
            // The slot right after the children's argument pointers holds the params header
            // pointer. It is -1 when no params are saved, and Load reads the same slot.
            hd.lpArgs[Children.Count()] = -1;
            if (hdtype != FileHeaderTypes.TECAM_IS_NONE)
            {
                var fhd = FileFormat.AllocHeader(hdtype);
                var ahd = (TECAMParamsHeader)fhd.Header;
                // The kind is stored inside the header itself so Load can recognise it before it
                // knows which header type to request.
                ahd.dwHeaderType = (int)hdtype;
                SaveParams(ahd);
                hd.lpArgs[Children.Count()] = fhd.LPHeader;
            }
        }

        /// <summary>
        /// A negative pointer means no params were saved, and tecamparams keeps whatever value it
        /// already had.
        /// </summary>
        public override void Load(LadderUnitHeader hd)
        {
            base.Load(hd);
            var lpparams = hd.lpArgs[Children.Count()];
            if(lpparams >= 0)
            {
                // The header is first read as the free kind only to get dwHeaderType. The matching
                // case then re-reads it with its real kind. An unknown kind leaves this first read
                // and the existing tecamparams in place.
                var ahd = (TECAMParamsHeader)FileFormat.GetHeader(lpparams, FileHeaderTypes.TECAM_FREE_PARAMS);
                switch ((FileHeaderTypes)ahd.dwHeaderType)
                {
                    case (FileHeaderTypes.TECAM_FLY_PARAMS):
                        ahd = (TECAMParamsHeader)FileFormat.GetHeader(lpparams, FileHeaderTypes.TECAM_FLY_PARAMS);
                        tecamparams = new FlyParams();
                        break;
                    case (FileHeaderTypes.TECAM_FOLLOW_PARAMS):
                        ahd = (TECAMParamsHeader)FileFormat.GetHeader(lpparams, FileHeaderTypes.TECAM_FOLLOW_PARAMS);
                        tecamparams = new FollowParams();
                        break;
                    case (FileHeaderTypes.TECAM_FREE_PARAMS):
                        ahd = (TECAMParamsHeader)FileFormat.GetHeader(lpparams, FileHeaderTypes.TECAM_FREE_PARAMS);
                        tecamparams = new FreeParams();
                        break;
                    case (FileHeaderTypes.TECAM_MID_PARAMS):
                        ahd = (TECAMParamsHeader)FileFormat.GetHeader(lpparams, FileHeaderTypes.TECAM_MID_PARAMS);
                        tecamparams = new MidParams();
                        break;
                }
                // If no case matched and tecamparams is still null, LoadParams returns without
                // doing anything.
                LoadParams(ahd);
            }
        }

        /// <summary>
        /// Copies the fields shared by every kind first. Each type-specific block then runs only
        /// when the header and the params are of the same kind. Values read from the params are
        /// cast to float or int where the header field needs it.
        /// </summary>
        public void SaveParams(TECAMParamsHeader hd)
        {
            if (hd == null) return;
            if (tecamparams == null) return;
            hd.dwOrder = tecamparams.Order;
            hd.dwYLimitedVelocity = tecamparams.YLimitedVelocity;
            hd.dwCurveResolution = tecamparams.CurveResolution;
            hd.dwXRoundPls = tecamparams.XRPls;
            hd.dwYRoundPls = tecamparams.YRPls;
            hd.fXRoundMov = (float)tecamparams.XRMov;
            hd.fYRoundMov = (float)tecamparams.YRMov;
            if(hd is TECAMFlyParamsHeader && tecamparams is FlyParams)
            {
                var flyhd = (TECAMFlyParamsHeader)hd;
                var flyp = (FlyParams)tecamparams;
                flyhd.fXTotalLen = (float)flyp.XTotalLen;
                flyhd.fSyncDegree = (float)flyp.SyncDegree;
                flyhd.dwKnifeNumber = flyp.KnifeNumber;
                // LoadParams reads CurveType, SyncStartDegree, SyncStartX and StartVelocity back
                // only when this exact value is present. That lets it tell whether those fields
                // were written.
                flyhd.dwMagic = 1131796;
                flyhd.dwCurveShape = (int)flyp.CurveType;
                flyhd.fSyncStartAngle = (float)flyp.SyncStartDegree;
                flyhd.fSyncX = (float)flyp.SyncStartX;
                flyhd.fStartVelocity = (float)flyp.StartVelocity;
            }
            if (hd is TECAMFollowParamsHeader && tecamparams is FollowParams)
            {
                var follow= (TECAMFollowParamsHeader)hd;
                var followp = (FollowParams)tecamparams;
                follow.fXTotalLen = (float)followp.XTotalLen;
                follow.fXAcceLen = (float)followp.XAcceLen;
                follow.fXSyncLen = (float)followp.XSyncLen;
                follow.fXDeceLen = (float)followp.XDeceLen;
                follow.fXNToPLen = (float)followp.XNToPLen;
                follow.fXPToNLen = (float)followp.XPToNLen;
                // YLimitLen is stored in the fYTotalLen field. LoadParams reads it back from that
                // same field.
                follow.fYTotalLen = (float)followp.YLimitLen;
                follow.fXPreWaitLen = (float)followp.XPreWaitLen;
            }
            if (hd is TECAMFreeParamsHeader && tecamparams is FreeParams)
            {
                TECAMFreeParamsHeader freehd = (TECAMFreeParamsHeader)hd;
                FreeParams flashp = (FreeParams)tecamparams;
                // One point header is allocated per key point, but only the first pointer is
                // stored, or -1 when there are none. LoadParams reaches the later points by
                // stepping HeaderSize from the first, so the point headers must lie one after
                // another.
                var kphds = flashp.KeyPoints.Select(kp => FileFormat.AllocHeader(FileHeaderTypes.TECAM_FREE_PARAMS_PT)).ToArray();
                freehd.lpKeyPoints = kphds.FirstOrDefault()?.LPHeader ?? -1;
                freehd.dwKeyPointCount = kphds.Length;
                freehd.fXPower = (float)flashp.XPower;
                freehd.fYPower = (float)flashp.YPower;
                // Unit code 0 marks pulses and 1 any other unit. LoadParams maps 0 back to IsPls
                // and every other value to IsMM.
                freehd.dwUnit = flashp.IsPls ? 0 : 1;
                for (int i = 0; i < freehd.dwKeyPointCount; i++)
                {
                    TECAMFreeKeyPointHeader khd = (TECAMFreeKeyPointHeader)kphds[i].Header;
                    FreeParamsKeyPoint kp = flashp.KeyPoints[i];
                    khd.dwLineType = (int)kp.LineType.E;
                    // X and Y are truncated to int when stored.
                    khd.dwX = (int)kp.X;
                    khd.dwY = (int)kp.Y;
                    khd.fK = (float)kp.K;
                    khd.dwResolution = kp.Resolution;
                }
            }
            if(hd is TECAMMidParamsHeader && tecamparams is MidParams)
            {
                TECAMMidParamsHeader midhd = (TECAMMidParamsHeader)hd;
                MidParams midp = (MidParams)tecamparams;
                // Same layout as the key points: one header per mid point, with only the first
                // pointer kept.
                var midptshds = midp.MidPoints.Select(kp => FileFormat.AllocHeader(FileHeaderTypes.TECAM_MID_PARAMS_PT)).ToArray();
                midhd.dwMidPointCount = midp.MidPoints.Count();
                midhd.lpMidPoints = midptshds.FirstOrDefault()?.LPHeader ?? -1;
                // MiddleIndex is read from the base params type but is saved only for mid params.
                midhd.dwMiddleIndex = tecamparams.MiddleIndex;
                for (int i=0; i<midhd.dwMidPointCount; i++)
                {
                    TECAMMidPointHeader mhd = (TECAMMidPointHeader)midptshds[i].Header;
                    MidParamsMidPoint mp = midp.MidPoints[i];
                    mhd.dwX = mp.X;
                    mhd.dwY = mp.Y;
                }
            }
        }
        /// <summary>
        /// Mirror of SaveParams. It fills an existing params object and cannot create one, so
        /// tecamparams must already be of the kind the header holds.
        /// </summary>
        public void LoadParams(TECAMParamsHeader hd)
        {
            if (hd == null) return;
            if (tecamparams == null) return;
            tecamparams.Order = hd.dwOrder;
            tecamparams.CurveResolution = hd.dwCurveResolution;
            tecamparams.XRPls = hd.dwXRoundPls;
            tecamparams.YRPls = hd.dwYRoundPls;
            tecamparams.XRMov = hd.fXRoundMov;
            tecamparams.YRMov = hd.fYRoundMov;
            tecamparams.YLimitedVelocity = hd.dwYLimitedVelocity;
            if (hd is TECAMFlyParamsHeader && tecamparams is FlyParams)
            {
                var flyhd = (TECAMFlyParamsHeader)hd;
                var flyp = (FlyParams)tecamparams;
                flyp.XTotalLen = flyhd.fXTotalLen;
                flyp.SyncDegree = flyhd.fSyncDegree;
                flyp.KnifeNumber = flyhd.dwKnifeNumber;
                // For a header without this value, those four fields keep whatever a freshly
                // constructed FlyParams holds.
                if (flyhd.dwMagic == 1131796)
                {
                    flyp.CurveType = (Draverio.TECAM.Curves.Enum_LineType)flyhd.dwCurveShape;
                    flyp.SyncStartDegree = flyhd.fSyncStartAngle;
                    flyp.SyncStartX = flyhd.fSyncX;
                    flyp.StartVelocity = flyhd.fStartVelocity;
                }
            }
            if (hd is TECAMFollowParamsHeader && tecamparams is FollowParams)
            {
                var followhd = (TECAMFollowParamsHeader)hd;
                var followp = (FollowParams)tecamparams;
                followp.XTotalLen = followhd.fXTotalLen;
                followp.XAcceLen = followhd.fXAcceLen;
                followp.XSyncLen = followhd.fXSyncLen;
                followp.XDeceLen = followhd.fXDeceLen;
                followp.XNToPLen = followhd.fXNToPLen;
                followp.XPToNLen = followhd.fXPToNLen;
                followp.YLimitLen = followhd.fYTotalLen;
                followp.XPreWaitLen = followhd.fXPreWaitLen;
            }
            if (hd is TECAMFreeParamsHeader && tecamparams is FreeParams)
            {
                var freehd = (TECAMFreeParamsHeader)hd;
                var flashp = (FreeParams)tecamparams;
                flashp.XPower = freehd.fXPower;
                flashp.YPower = freehd.fYPower;
                if (freehd.dwUnit == 0) flashp.IsPls = true;
                else flashp.IsMM = true;
                var ptaddr = freehd.lpKeyPoints;
                // Existing points are cleared so the list matches exactly what the header holds.
                flashp.KeyPoints.Clear();
                for (int i=0; i<freehd.dwKeyPointCount; i++)
                {
                    var khd = (TECAMFreeKeyPointHeader)FileFormat.GetHeader(ptaddr, FileHeaderTypes.TECAM_FREE_PARAMS_PT);
                    var kp = new FreeParamsKeyPoint(flashp);
                    kp.IsFreeEdit = true;
                    // IDs follow list position: the first point read gets 0, the next 1, and so
                    // on.
                    kp.ID = flashp.KeyPoints.Count();
                    // A line type index outside LineTypeList falls back to the entry at index 2.
                    // For example, index 7 with a list of three entries yields LineTypeList[2].
                    kp.LineType = khd.dwLineType >= 0 && khd.dwLineType < flashp.LineTypeList.Count ? flashp.LineTypeList[khd.dwLineType] : flashp.LineTypeList[2];
                    kp.X = khd.dwX;
                    kp.Y = khd.dwY;
                    kp.K = khd.fK;
                    kp.Resolution = khd.dwResolution;
                    kp.IsFreeEdit = false;
                    flashp.KeyPoints.Add(kp);
                    // Moves to the next point header, assumed to follow directly. If the first is
                    // at p with size s, the second is read at p + s.
                    ptaddr += khd.HeaderSize;
                }
            }
            if(hd is TECAMMidParamsHeader && tecamparams is MidParams)
            {
                var midhd = (TECAMMidParamsHeader)hd;
                var midp = (MidParams)tecamparams;
                // Set through the base params reference, which is the same object as midp.
                tecamparams.MiddleIndex = midhd.dwMiddleIndex;
                var ptaddr = midhd.lpMidPoints;
                midp.MidPoints.Clear();
                for(int i=0; i<midhd.dwMidPointCount; i++)
                {
                    var mhd = (TECAMMidPointHeader)FileFormat.GetHeader(ptaddr, FileHeaderTypes.TECAM_MID_PARAMS_PT);
                    var kp = new MidParamsMidPoint(midp);
                    kp.ID = midp.MidPoints.Count();
                    kp.X = mhd.dwX;
                    kp.Y = mhd.dwY;
                    midp.MidPoints.Add(kp);
                    ptaddr += mhd.HeaderSize;
                }
            }
        }

        /// <summary>
        /// After the base data comes one tag byte: 1 fly, 2 follow, 3 free, 4 mid, 0 none. The
        /// params then serialize themselves, and nothing follows the tag when they are null.
        /// </summary>
        public override void Save(BinaryWriter writer)
        {
            base.Save(writer);
            if (tecamparams is FlyParams) writer.Write((byte)0x01);
            else if (tecamparams is FollowParams) writer.Write((byte)0x02);
            else if (tecamparams is FreeParams) writer.Write((byte)0x03);
            else if (tecamparams is MidParams) writer.Write((byte)0x04);
            else writer.Write((byte)0x00);
            tecamparams?.Save(writer);
        }

        /// <summary>
        /// Reads the tag written by Save(BinaryWriter) and creates the matching type before letting
        /// it load its own data. Tag 0, or any other value, reads nothing more and leaves
        /// tecamparams as it was.
        /// </summary>
        public override void Load(BinaryReader reader, int attr_len)
        {
            base.Load(reader, attr_len);
            var identifier = reader.ReadByte();
            switch (identifier)
            {
                case 0x01:
                    tecamparams = new FlyParams();
                    tecamparams.Load(reader);
                    break;
                case 0x02:
                    tecamparams = new FollowParams();
                    tecamparams.Load(reader);
                    break;
                case 0x03:
                    tecamparams = new FreeParams();
                    tecamparams.Load(reader);
                    break;
                case 0x04:
                    tecamparams = new MidParams();
                    tecamparams.Load(reader);
                    break;
            }
        }
    }
}
