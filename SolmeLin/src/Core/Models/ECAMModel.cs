/*
 * Models an electronic-cam ladder instruction as a table of ECAMEntity points, each with an X
 * position, a Y position, a slope K and a segment Type, plus a long list of operand ValueModels
 * that hold the cam's parameters as text. In Fly and Follow modes, Update rebuilds the point table
 * from those parameters; in Custom mode the points are edited by hand. An edit to one point's X,
 * Y, K or Type is carried to its neighbours by OnItemPropertyChanged, and the
 * _invoke_itempropertychanged flag stops those follow-up edits from recursing. Assigning CAMType
 * first forces millimetre units and then calls Update. The model is stored in two ways: a
 * length-prefixed binary stream (Save/Load with BinaryWriter/BinaryReader) and a header block
 * format (LadderUnitHeader), and both write the 34 operand texts in the same fixed order.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using SolmeLin.Core.Files;
using System.Text.RegularExpressions;
using System.IO;
using System.Xml.Linq;
using SolmeLin.Utility;

namespace SolmeLin.Core.Models
{
    public class ECAMModel : LadderUnitModel
    {
        /// <summary>
        /// Shared base formats. The private parameter formats below copy their Type and Regexs, so
        /// every parameter built on the same base accepts the same text patterns. IntK is a DWORD
        /// that takes only text matching IntKValueRegex.
        /// </summary>
        public static readonly ValueFormat IntK = new ValueFormat(
            "IK",
            ValueModel.Types.DWORD,
            true,
            false,
            0,
            new[] { ValueModel.IntKValueRegex },
            null,
            null,
            null,
            null);
        /// <summary>
        /// Same DWORD type as IntK, but it accepts only text matching VerifyDoubleWordRegex2 and
        /// never the constant pattern.
        /// </summary>
        public static readonly ValueFormat IntD = new ValueFormat(
            "IK",
            ValueModel.Types.DWORD,
            true,
            false,
            0,
            new[] { ValueModel.VerifyDoubleWordRegex2 },
            null,
            null,
            null,
            null);
        /// <summary>
        /// Accepts text matching either VerifyDoubleWordRegex2 or IntKValueRegex, so integer
        /// parameters built on it can hold either form.
        /// </summary>
        public static readonly ValueFormat IntKD = new ValueFormat(
            "IKD",
            ValueModel.Types.DWORD,
            true,
            false,
            0,
            new[] { ValueModel.VerifyDoubleWordRegex2, ValueModel.IntKValueRegex },
            null,
            null,
            null,
            null);
        /// <summary>
        /// Float counterpart of IntK: it accepts only text matching FloatKValueRegex.
        /// </summary>
        public static readonly ValueFormat FloatK = new ValueFormat(
            "FK",
            ValueModel.Types.FLOAT,
            true,
            false,
            0,
            new[] { ValueModel.FloatKValueRegex },
            null,
            null,
            null,
            null);
        /// <summary>
        /// Float type that accepts only VerifyDoubleWordRegex2 text.
        /// </summary>
        public static readonly ValueFormat FloatD = new ValueFormat(
            "FK",
            ValueModel.Types.FLOAT,
            true,
            false,
            0,
            new[] { ValueModel.VerifyDoubleWordRegex2 },
            null,
            null,
            null,
            null);
        /// <summary>
        /// Float type that accepts either pattern. Most of the length, angle and compensation
        /// parameters below take their Type and Regexs from it.
        /// </summary>
        public static readonly ValueFormat FloatKD = new ValueFormat(
            "FKD",
            ValueModel.Types.FLOAT,
            true,
            false,
            0,
            new[] { ValueModel.VerifyDoubleWordRegex2, ValueModel.FloatKValueRegex },
            null,
            null,
            null,
            null);
        /// <summary>
        /// Boolean format checked with VerifyBitRegex9. Format_SynLab reuses its Type and Regexs.
        /// </summary>
        public static readonly ValueFormat BoolM = new ValueFormat(
            "B0",
            ValueModel.Types.BOOL,
            true,
            false,
            0,
            new[] { ValueModel.VerifyBitRegex9 },
            null,
            null,
            null,
            null);
        /// <summary>
        /// Boolean format checked with VerifyBitRegex5. Format_LabelType reuses it, and
        /// Format_Clutch builds its own array around the same regex.
        /// </summary>
        public static readonly ValueFormat BoolXM = new ValueFormat(
            "SIG",
            ValueModel.Types.BOOL,
            true,
            false,
            0,
            new[] { ValueModel.VerifyBitRegex5 },
            null,
            null,
            null,
            null);

        /// <summary>
        /// Format for the target operand. Unlike the parameter formats below, its second flag is
        /// true and it is checked with VerifyDoubleWordRegex1.
        /// </summary>
        static readonly ValueFormat Format_Target = new ValueFormat("TG", ValueModel.Types.DWORD, true, true, 0, new Regex[] { ValueModel.VerifyDoubleWordRegex1 },
            null, "目标值跟随地址", "Follow address", null);

        /// <summary>
        /// Each parameter format passes a short name, a type and regex list copied from a base
        /// format, and a pair of description strings. The cam math reads the parsed values through
        /// the *_D and *_I properties further down.
        /// </summary>
        static readonly ValueFormat Format_XPlsMm = new ValueFormat(
            "XPM",
            FloatKD.Type,
            true,
            false,
            0,
            FloatKD.Regexs,
            "",
            "主轴脉冲当量", "X length(mm) per pulse","");
        static readonly ValueFormat Format_YPlsMm = new ValueFormat(
            "YPM",
            FloatKD.Type,
            true,
            false,
            0,
            FloatKD.Regexs,
            "",
            "从轴脉冲当量", "Y length(mm) per pulse", "");
        /// <summary>
        /// Pulse counts per round are integers, so this format and the Y version take IntKD.
        /// XRoundPls_I and YRoundPls_I read them only when the value is a boxed int.
        /// </summary>
        static readonly ValueFormat Format_XRoundPls = new ValueFormat(
            "XRP",
            IntKD.Type,
            true,
            false,
            0,
            IntKD.Regexs,
            "",
            "主轴每圈脉冲数", "X pulse per round", "");
        static readonly ValueFormat Format_YRoundPls = new ValueFormat(
            "YRP",
            IntKD.Type,
            true,
            false,
            0,
            IntKD.Regexs,
            "",
            "从轴每圈脉冲数", "Y pulse per round", "");
        static readonly ValueFormat Format_XRoundSize = new ValueFormat(
            "XRM",
            FloatKD.Type,
            true,
            false,
            0,
            FloatKD.Regexs,
            "",
            "主轴每圈前进距离", "X move(mm) per round", "");
        static readonly ValueFormat Format_YRoundSize = new ValueFormat(
            "YRM",
            FloatKD.Type,
            true,
            false,
            0,
            FloatKD.Regexs,
            "",
            "从轴每圈前进距离", "Y move(mm) per round", "");
        /// <summary>
        /// Knife diameter and knife number together set the Y travel per cycle in Fly mode (see
        /// YRound_D).
        /// </summary>
        static readonly ValueFormat Format_KnifeDiameter = new ValueFormat(
            "KD",
            FloatKD.Type,
            true,
            false,
            0,
            FloatKD.Regexs,
            "",
            "刀具轮直径", "Knife wheel diameter", "");
        static readonly ValueFormat Format_KnifeNumber = new ValueFormat(
            "KN",
            IntKD.Type,
            true,
            false,
            0,
            IntKD.Regexs,
            "",
            "刀具个数", "Knife number", "");
        /// <summary>
        /// The three X compensation values are float parameters. They are only stored, copied and
        /// saved here, and no cam arithmetic in this class reads them.
        /// </summary>
        static readonly ValueFormat Format_XFixVelocity = new ValueFormat(
            "XFV",
            FloatKD.Type,
            true,
            false,
            0,
            FloatKD.Regexs,
            "",
            "主轴速度补偿系数", "Fixed suffeient of X velocity", "");
        static readonly ValueFormat Format_XFixMove = new ValueFormat(
            "XFM",
            FloatKD.Type,
            true,
            false,
            0,
            FloatKD.Regexs,
            "",
            "主轴位移补偿系数", "Fixed suffeient of X move", "");
        static readonly ValueFormat Format_XFixOffset = new ValueFormat(
            "XFP",
            FloatKD.Type,
            true,
            false,
            0,
            FloatKD.Regexs,
            "",
            "主轴相位补偿", "Fixed suffeient of X phase position", "");
        /// <summary>
        /// XMeasureOffset, YNowOffset, YTargetOffset, PhaseID, SystemReserved and DControl are
        /// built on IntD, so they accept only the VerifyDoubleWordRegex2 pattern. The constructor
        /// points them at D0, D2, D4, D6, D8 and D0.
        /// </summary>
        static readonly ValueFormat Format_XMeasureOffset = new ValueFormat(
            "XMP",
            IntD.Type,
            true,
            false,
            0,
            IntD.Regexs,
            "",
            "主轴当前测量相位", "Current measurement of X phase position", "");
        static readonly ValueFormat Format_YNowOffset = new ValueFormat(
            "YCP",
            IntD.Type,
            true,
            false,
            0,
            IntD.Regexs,
            "",
            "从轴当前相位", "Current of Y phase position", "");
        static readonly ValueFormat Format_YTargetOffset = new ValueFormat(
            "YTP",
            IntD.Type,
            true,
            false,
            0,
            IntD.Regexs,
            "",
            "从轴目标相位", "Target of Y phase position", "");
        static readonly ValueFormat Format_PhaseID = new ValueFormat(
            "SDR",
            IntD.Type,
            true,
            false,
            0,
            IntD.Regexs,
            "",
            "当前段落号", "Current phase ID", "");
        static readonly ValueFormat Format_SystemReserved = new ValueFormat(
            "SDR",
            IntD.Type,
            true,
            false,
            0,
            IntD.Regexs,
            "",
            "系统预留", "System reserved", "");
        /// <summary>
        /// Y scale up and scale down are integer parameters that take IntKD. They are stored and
        /// copied but not used in the point generation.
        /// </summary>
        static readonly ValueFormat Format_YScaleUp = new ValueFormat(
            "YSU",
            IntKD.Type,
            true,
            false,
            0,
            IntKD.Regexs,
            "",
            "从轴放大系数", "Amplify suffeient of Y axis", "");
        static readonly ValueFormat Format_YScaleDown = new ValueFormat(
            "YSD",
            IntKD.Type,
            true,
            false,
            0,
            IntKD.Regexs,
            "",
            "从轴缩小系数", "Ellipse suffeient of Y axis", "");
        static readonly ValueFormat Format_FollowPerformance = new ValueFormat(
            "FPM",
            IntKD.Type,
            true,
            false,
            0,
            IntKD.Regexs,
            "",
            "跟随性能", "Following performance", "");
        static readonly ValueFormat Format_FixProfix = new ValueFormat(
            "PFX",
            FloatKD.Type,
            true,
            false,
            0,
            FloatKD.Regexs,
            "",
            "前馈补偿系数", "Fixed suffeient of profix", "");
        /// <summary>
        /// Cut length is the X extent of the generated table: it becomes the X of the last point in
        /// both Fly and Follow mode.
        /// </summary>
        static readonly ValueFormat Format_CutLength = new ValueFormat(
            "CL",
            FloatKD.Type,
            true,
            false,
            0,
            FloatKD.Regexs,
            "",
            "订单剪切长度", "Cut length", "");
        /// <summary>
        /// The accelerate and synchronous angles are converted to Y distances in Fly mode as angle
        /// × YRound_D / 360.
        /// </summary>
        static readonly ValueFormat Format_AngleAc = new ValueFormat(
            "AAC",
            FloatKD.Type,
            true,
            false,
            0,
            FloatKD.Regexs,
            "",
            "加速区角度", "Accelerate angle", "");
        static readonly ValueFormat Format_AngleSyn = new ValueFormat(
            "ASY",
            FloatKD.Type,
            true,
            false,
            0,
            FloatKD.Regexs,
            "",
            "同步区角度", "Synchrous angle", "");
        /// <summary>
        /// The X accelerate, synchronous and decelerate lengths are added together in Follow mode
        /// to place points 1, 2 and 3.
        /// </summary>
        static readonly ValueFormat Format_XAc = new ValueFormat(
            "XA",
            FloatKD.Type,
            true,
            false,
            0,
            FloatKD.Regexs,
            "",
            "主轴加速距离", "Accelerate Length of X", "");
        static readonly ValueFormat Format_XSyn = new ValueFormat(
            "XS",
            FloatKD.Type,
            true,
            false,
            0,
            FloatKD.Regexs,
            "",
            "主轴同步距离", "Synchrous Length of X", "");
        static readonly ValueFormat Format_XDc = new ValueFormat(
            "XD",
            FloatKD.Type,
            true,
            false,
            0,
            FloatKD.Regexs,
            "",
            "主轴减速距离", "Decelerate Length of X", "");
        static readonly ValueFormat Format_XTotal = new ValueFormat(
            "XD",
            FloatKD.Type,
            true,
            false,
            0,
            FloatKD.Regexs,
            "",
            "主轴总距离", "Total Length of X", "");
        /// <summary>
        /// The Y accelerate length and the Y extremity length set the Y of points 1 and 3 in Follow
        /// mode, and the extremity length also sets the ±Y display range.
        /// </summary>
        static readonly ValueFormat Format_YAc = new ValueFormat(
            "YA",
            FloatKD.Type,
            true,
            false,
            0,
            FloatKD.Regexs,
            "",
            "副轴加速距离", "Accelerate Length of Y", "");
        static readonly ValueFormat Format_YTotal = new ValueFormat(
            "YE",
            FloatKD.Type,
            true,
            false,
            0,
            FloatKD.Regexs,
            "",
            "副轴极限距离", "Extremity Length of Y", "");
        /// <summary>
        /// Clutch is a bit operand with its own single-regex array; its default text is X0.
        /// </summary>
        static readonly ValueFormat Format_Clutch = new ValueFormat(
            "CTH",
            ValueModel.Types.BOOL,
            true,
            false,
            0,
            new[] { ValueModel.VerifyBitRegex5 },
            "",
            "离合器标志位", "Clutch signal", "");
        /// <summary>
        /// DControl operand. The IsDControl switch, not this operand, drives Update_CanTypes_I on
        /// the items.
        /// </summary>
        static readonly ValueFormat Format_DControl = new ValueFormat(
            "CA",
            IntD.Type,
            true,
            false,
            0,
            IntD.Regexs,
            "",
            "控制起始地址", "Control address", "");
        /// <summary>
        /// Synchronous-area bit operand, checked by BoolM's regex and defaulting to M0.
        /// </summary>
        static readonly ValueFormat Format_SynLab = new ValueFormat(
            "ST",
            BoolM.Type,
            true,
            false,
            0,
            BoolM.Regexs,
            "",
            "同步区标志位", "Synchrous signal", "");
        /// <summary>
        /// Label-type bit and protect length are the two operands that the header Load reads only
        /// from ECAMHeader_Version_2_3_6.
        /// </summary>
        static readonly ValueFormat Format_LabelType = new ValueFormat(
            "SIG",
            BoolXM.Type,
            true,
            false,
            0,
            BoolXM.Regexs,
            "",
            "色标标志位", "Color signal", "");
        static readonly ValueFormat Format_ProtectLength = new ValueFormat(
            "SIG",
            FloatKD.Type,
            true,
            false,
            0,
            FloatKD.Regexs,
            "",
            "色标保护距离", "Protection length", "");

        /// <summary>
        /// Selects how Update builds the table: Custom leaves the items untouched, Follow forces
        /// five points and Fly forces four.
        /// </summary>
        public enum CAMTypes { Custom, Follow, Fly }
        /// <summary>
        /// Unit selection. Setting it re-runs every point's X and Y setters (see
        /// InvokeCAMUnitChanged).
        /// </summary>
        public enum CAMUnits { MM, Pls }
        /// <summary>
        /// Direction is only stored, restored, copied and raised as a property change here; no cam
        /// arithmetic reads it.
        /// </summary>
        public enum CAMDirections { Inc, Dec }

        ECAMModel.CAMTypes camtype;
        /// <summary>
        /// The setter always calls InvokeCAMTypeChanged, even when the value does not change, so
        /// any assignment forces MM units and rebuilds the table. The constructor and both Load
        /// methods write the camtype field directly, so they skip this rebuild.
        /// </summary>
        public ECAMModel.CAMTypes CAMType
        {
            get { return this.camtype; }
            set
            {
                this.camtype = value;
                this.InvokeCAMTypeChanged();
            }
        }
        ECAMModel.CAMUnits camunit;
        /// <summary>
        /// The setter always calls InvokeCAMUnitChanged, which touches every point even if the unit
        /// is the same.
        /// </summary>
        public ECAMModel.CAMUnits CAMUnit
        {
            get { return this.camunit; }
            set
            {
                this.camunit = value;
                this.InvokeCAMUnitChanged();
            }
        }
        /// <summary>
        /// These setters ignore the assigned value: assigning either true or false to IsCustom,
        /// IsFollow or IsFly selects that mode.
        /// </summary>
        public bool IsCustom { get { return this.CAMType == CAMTypes.Custom; } set { this.CAMType = CAMTypes.Custom; } }
        public bool IsFollow { get { return this.CAMType == CAMTypes.Follow; } set { this.CAMType = CAMTypes.Follow; } }
        public bool IsFly { get { return this.CAMType == CAMTypes.Fly; } set { this.CAMType = CAMTypes.Fly; } }
        /// <summary>
        /// Has no setter. Its change notification is raised by hand in InvokeCAMTypeChanged,
        /// because no property assignment would raise it.
        /// </summary>
        public bool IsFlyOrFollow { get { return this.IsFly || this.IsFollow; } }
        public bool IsMM { get { return this.CAMUnit == CAMUnits.MM; } set { this.CAMUnit = CAMUnits.MM; } }
        public bool IsPls { get { return this.CAMUnit == CAMUnits.Pls; } set { this.CAMUnit = CAMUnits.Pls; } }

        /// <summary>
        /// Fixed overrides reported to the base LadderUnitModel; they return true for every
        /// instance.
        /// </summary>
        public override bool UsedPLSID
        {
            get
            {
                return true;
            }
        }

        public override bool IsPLSTable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Y display range. Update writes these fields directly in Fly and Follow mode, so no YMin
        /// or YMax change is raised then.
        /// </summary>
        double ymin;
        double ymax;
        /// <summary>
        /// Ordered cam points. GetMove, GetVelocity and GetAccelerate scan them in order, and
        /// Insert and Remove shift the later points' IDs, so the list order is the X order the
        /// scans rely on.
        /// </summary>
        ObservableCollection<ECAMEntity> items = new ObservableCollection<ECAMEntity>();
        /// <summary>
        /// Exposes the ObservableCollection itself, so adds and removes made through this IList
        /// still raise CollectionChanged and pass through OnItemsChanged.
        /// </summary>
        public IList<ECAMEntity> Items { get { return this.items; } }

        /// <summary>
        /// Unlike Update, these setters raise change notifications for the range.
        /// </summary>
        public double YMin { get { return this.ymin; } set { this.ymin = value; this.InvokePropertyChanged("YMin"); } }
        public double YMax { get { return this.ymax; } set { this.ymax = value; this.InvokePropertyChanged("YMax"); } }

        /// <summary>
        /// The target operand is created with Format_Target and defaults to CV235.
        /// </summary>
        ValueModel target;
        public ValueModel Target { get { return this.target; } }

        ECAMModel.CAMDirections direction;
        /// <summary>
        /// Assignment raises a Direction change but does not touch the points.
        /// </summary>
        public ECAMModel.CAMDirections Direction
        {
            get { return this.direction; }
            set { this.direction = value; this.InvokePropertyChanged("Direction"); }
        }

        /// <summary>
        /// Each parameter operand is created by the main constructor and recreated by both Load
        /// methods. The properties have no setters, so only this class replaces the instances, and
        /// callers change a parameter through its Text.
        /// </summary>
        ValueModel xplsmm;
        public ValueModel XPlsMm { get { return this.xplsmm; } }
        ValueModel yplsmm;
        public ValueModel YPlsMm { get { return this.yplsmm; } }
        ValueModel xroundpls;
        public ValueModel XRoundPls { get { return this.xroundpls; } }
        ValueModel xroundsize;
        public ValueModel XRoundSize { get { return this.xroundsize; } }
        ValueModel yroundpls;
        public ValueModel YRoundPls { get { return this.yroundpls; } }
        ValueModel yroundsize;
        public ValueModel YRoundSize { get { return this.yroundsize; } }
        ValueModel knifediameter;
        public ValueModel KnifeDiameter { get { return this.knifediameter; } }
        ValueModel knifenumber;
        public ValueModel KnifeNumber { get { return this.knifenumber; } }
        ValueModel xfixvelocity;
        public ValueModel XFixVelocity { get { return this.xfixvelocity; } }
        ValueModel xfixmove;
        public ValueModel XFixMove { get { return this.xfixmove; } }
        ValueModel xfixoffset;
        public ValueModel XFixOffset { get { return this.xfixoffset; } }
        ValueModel xmeasureoffset;
        public ValueModel XMeasureOffset { get { return this.xmeasureoffset; } }
        ValueModel ynowoffset;
        public ValueModel YNowOffset { get { return this.ynowoffset; } }
        ValueModel ytargetoffset;
        public ValueModel YTargetOffset { get { return this.ytargetoffset; } }
        ValueModel phaseid;
        public ValueModel PhaseID { get { return this.phaseid; } }
        ValueModel yscaleup;
        public ValueModel YScaleUp { get { return this.yscaleup; } }
        ValueModel yscaledown;
        public ValueModel YScaleDown { get { return this.yscaledown; } }
        ValueModel followperformance;
        public ValueModel FollowPerformance { get { return this.followperformance; } }
        ValueModel fixprofix;
        public ValueModel FixProfix { get { return this.fixprofix; } }
        ValueModel cutlength;
        public ValueModel CutLength { get { return this.cutlength; } }
        ValueModel angleac;
        public ValueModel AngleAc { get { return this.angleac; } }
        ValueModel anglesyn;
        public ValueModel AngleSyn { get { return this.anglesyn; } }
        ValueModel xac;
        public ValueModel XAc { get { return this.xac; } }
        ValueModel xsyn;
        public ValueModel XSyn { get { return this.xsyn; } }
        ValueModel xdc;
        public ValueModel XDc { get { return this.xdc; } }
        ValueModel yac;
        public ValueModel YAc { get { return this.yac; } }
        ValueModel ytotal;
        public ValueModel YTotal { get { return this.ytotal; } }
        ValueModel clutch;
        public ValueModel Clutch { get { return this.clutch; } }
        ValueModel dcontrol;
        public ValueModel DControl { get { return this.dcontrol; } }
        ValueModel synlab;
        public ValueModel SynLab { get { return this.synlab; } }
        ValueModel systemreserved;
        public ValueModel SystemReserved { get { return this.systemreserved; } }
        bool isxremember;
        /// <summary>
        /// Plain flag saved as one bool in the binary form and one byte in the header form.
        /// </summary>
        public bool IsXRemember { get { return this.isxremember; } set { this.isxremember = value; this.InvokePropertyChanged("IsXRemember"); } }
        bool isdcontrol;
        /// <summary>
        /// Toggling this flag makes every item recompute its allowed types through
        /// Update_CanTypes_I before the change is raised.
        /// </summary>
        public bool IsDControl { get { return this.isdcontrol; } set { this.isdcontrol = value; this.InvokeIsDControlChanged(); } }

        bool isconstlabel;
        /// <summary>
        /// Const-label flag. The header Load restores it only from ECAMHeader_Version_2_3_6.
        /// </summary>
        public bool IsConstLabel { get { return this.isconstlabel; } set { this.isconstlabel = value; this.InvokePropertyChanged("IsConstLabel"); } }
        ValueModel labeltype;
        public ValueModel LabelType { get { return this.labeltype; } }
        ValueModel protectlength;
        public ValueModel ProtectLength { get { return this.protectlength; } }

        /// <summary>
        /// Reads xroundsize only when its Value is a boxed float; any other Value gives 100.0. When
        /// the default text K30.0 is parsed as a float, the result is 30.
        /// </summary>
        public double XRound_D { get { return this.xroundsize.Value is float ? (float)this.xroundsize.Value : 100.0; } }
        /// <summary>
        /// Y travel per cam cycle, depending on the mode. Fly uses the knife wheel's circumference
        /// shared among the knives, Follow uses the Y round size, and Custom uses a fixed 150.
        /// </summary>
        public double YRound_D
        {
            get
            {
                // With the defaults K60.0 and K1 this is 60 × π / 1 ≈ 188.50. The division is
                // double by int, so a knife number of 0 gives infinity instead of throwing.
                if (this.camtype == CAMTypes.Fly)
                    return this.KnifeDiameter_D * Math.PI / this.KnifeNumber_I;
                // Falls back to 300.0 when the Value is not a float; the default text is K300.0.
                if (this.camtype == CAMTypes.Follow)
                    return this.yroundsize.Value is float ? (float)this.yroundsize.Value : 300.0;
                // Custom mode never reads a Y round size.
                return 150.0;
            }
        }
        /// <summary>
        /// Integer reads fall back to 10000 pulses when the Value is not a boxed int.
        /// </summary>
        public int XRoundPls_I { get { return this.xroundpls.Value is int ? (int)this.xroundpls.Value : 10000; } }
        public int YRoundPls_I { get { return this.yroundpls.Value is int ? (int)this.yroundpls.Value : 10000; } }
        /// <summary>
        /// The default text K100.0 gives 100 when parsed. Update uses this as the X of the last
        /// point.
        /// </summary>
        public double CutLength_D { get { return this.cutlength.Value is float ? (float)this.cutlength.Value : 90.0; } }
        /// <summary>
        /// Falls back to 1 knife. It is a divisor in YRound_D.
        /// </summary>
        public int KnifeNumber_I { get { return this.knifenumber.Value is int ? (int)this.knifenumber.Value : 1; } }
        public double KnifeDiameter_D { get { return this.knifediameter.Value is float ? (float)this.knifediameter.Value : 100.0; } }
        /// <summary>
        /// Custom mode takes the pulse equivalent directly from the operand, with 0.001 as the
        /// fallback. Other modes derive it as round size / pulses per round: with XRound_D = 30 and
        /// 10000 pulses, that is 0.003 mm per pulse.
        /// </summary>
        public double XPlsMm_D { get { return this.camtype == CAMTypes.Custom ? (this.xplsmm.Value is float ? (float)this.xplsmm.Value : 0.001) : this.XRound_D / this.XRoundPls_I; } }
        /// <summary>
        /// In Fly mode with the defaults: 188.50 / 10000 ≈ 0.01885 mm per pulse. In Follow mode:
        /// 300 / 10000 = 0.03.
        /// </summary>
        public double YPlsMm_D { get { return this.camtype == CAMTypes.Custom ? (this.yplsmm.Value is float ? (float)this.yplsmm.Value : 0.001) : this.YRound_D / this.YRoundPls_I; } }

        /// <summary>
        /// Synchronous angle in degrees, with 30 as the fallback.
        /// </summary>
        public double AngleSyn_D { get { return this.anglesyn.Value is float ? (float)this.anglesyn.Value : 30.0; } }
        /// <summary>
        /// The fallback depends on the synchronous angle: 360 − 30 / 2 = 345 when both fall back.
        /// The default text K135.0 gives 135 once parsed.
        /// </summary>
        public double AngleAc_D { get { return this.angleac.Value is float ? (float)this.angleac.Value : 360 - this.AngleSyn_D / 2; } }
        /// <summary>
        /// Follow-mode lengths, each with its own fallback when the operand has no float value.
        /// </summary>
        public double XAc_D { get { return this.xac.Value is float ? (float)this.xac.Value : 20.0; } }
        public double XSyn_D { get { return this.xsyn.Value is float ? (float)this.xsyn.Value : 20.0; } }
        public double XDc_D { get { return this.xdc.Value is float ? (float)this.xdc.Value : 20.0; } }
        public double YAc_D { get { return this.yac.Value is float ? (float)this.yac.Value : 30.0; } }
        public double YTotal_D { get { return this.ytotal.Value is float ? (float)this.ytotal.Value : 90.0; } }

        /// <summary>
        /// Builds a fresh instruction with default operand texts and a two-point flat table.
        /// camtype is assigned through the field, so Update does not run, and the table stays at
        /// the two points until CAMType is set.
        /// </summary>
        public ECAMModel(LadderNetworkModel _parent) :
            base(_parent, LadderUnitModel.Types.ECAM)
        {
            this.camtype = CAMTypes.Custom;
            this.camunit = CAMUnits.MM;
            this.ymin = -500;
            this.ymax = 500;
            // Replaces the field-initialised collection before the CollectionChanged handler is
            // attached to it.
            this.items = new ObservableCollection<ECAMEntity>();
            this.target = new ValueModel(this, Format_Target);
            this.xplsmm = new ValueModel(this, Format_XPlsMm);
            this.yplsmm = new ValueModel(this, Format_YPlsMm);
            this.xroundpls = new ValueModel(this, Format_XRoundPls);
            this.yroundpls = new ValueModel(this, Format_YRoundPls);
            this.xroundsize = new ValueModel(this, Format_XRoundSize);
            this.yroundsize = new ValueModel(this, Format_YRoundSize);
            this.knifediameter = new ValueModel(this, Format_KnifeDiameter);
            this.knifenumber = new ValueModel(this, Format_KnifeNumber);
            this.xfixvelocity = new ValueModel(this, Format_XFixVelocity);
            this.xfixmove = new ValueModel(this, Format_XFixMove);
            this.xfixoffset = new ValueModel(this, Format_XFixOffset);
            this.xmeasureoffset = new ValueModel(this, Format_XMeasureOffset);
            this.phaseid = new ValueModel(this, Format_PhaseID);
            this.ynowoffset = new ValueModel(this, Format_YNowOffset);
            this.ytargetoffset = new ValueModel(this, Format_YTargetOffset);
            this.yscaleup = new ValueModel(this, Format_YScaleUp);
            this.yscaledown = new ValueModel(this, Format_YScaleDown);
            this.followperformance = new ValueModel(this, Format_FollowPerformance);
            this.fixprofix = new ValueModel(this, Format_FixProfix);
            this.cutlength = new ValueModel(this, Format_CutLength);
            this.angleac = new ValueModel(this, Format_AngleAc);
            this.anglesyn = new ValueModel(this, Format_AngleSyn);
            this.xac = new ValueModel(this, Format_XAc);
            this.xsyn = new ValueModel(this, Format_XSyn);
            this.xdc = new ValueModel(this, Format_XDc);
            this.yac = new ValueModel(this, Format_YAc);
            this.ytotal = new ValueModel(this, Format_YTotal);
            this.clutch = new ValueModel(this, Format_Clutch);
            this.dcontrol = new ValueModel(this, Format_DControl);
            this.synlab = new ValueModel(this, Format_SynLab);
            this.systemreserved = new ValueModel(this, Format_SystemReserved);
            this.labeltype = new ValueModel(this, Format_LabelType);
            this.protectlength = new ValueModel(this, Format_ProtectLength);
            this.isxremember = false;
            this.isdcontrol = false;
            this.isconstlabel = false;
            // Assumes the base constructor has created at least two children for this unit type.
            this.Children[0].Text = "Y000";
            this.Children[1].Text = "Y001";
            this.target.Text = "CV235";
            this.xplsmm.Text = "K0.001";
            this.yplsmm.Text = "K0.001";
            this.xroundpls.Text = "K10000";
            this.yroundpls.Text = "K10000";
            this.xroundsize.Text = "K30.0";
            this.yroundsize.Text = "K300.0";
            this.knifediameter.Text = "K60.0";
            this.knifenumber.Text = "K1";
            this.xfixvelocity.Text = "K0";
            this.xfixmove.Text = "K1.0";
            this.xfixoffset.Text = "K0";
            this.xmeasureoffset.Text = "D0";
            this.ynowoffset.Text = "D2";
            this.ytargetoffset.Text = "D4";
            this.phaseid.Text = "D6";
            this.yscaleup.Text = "K1";
            this.yscaledown.Text = "K1";
            this.followperformance.Text = "K50";
            this.fixprofix.Text = "K0.0";
            this.cutlength.Text = "K100.0";
            this.angleac.Text = "K135.0";
            this.anglesyn.Text = "K30.0";
            this.xac.Text = "K20.0";
            this.xsyn.Text = "K20.0";
            this.xdc.Text = "K20.0";
            this.yac.Text = "K20.0";
            this.ytotal.Text = "K50.0";
            this.clutch.Text = "X0";
            this.dcontrol.Text = "D0";
            this.synlab.Text = "M0";
            this.systemreserved.Text = "D8";
            this.labeltype.Text = "M0";
            this.protectlength.Text = "K0.0";
            // The handler is attached before the first Add, so both initial points get
            // OnItemPropertyChanged wired through OnItemsChanged.
            this.items.CollectionChanged += this.OnItemsChanged;
            // The initializer sets X, Y, K and Type before the point joins the collection, so none
            // of these assignments reaches OnItemPropertyChanged.
            this.items.Add(new ECAMEntity(this, 0) { X = 0, Y = 0, K = 0, Type = ECAMEntity.Types.Line } );
            this.items.Add(new ECAMEntity(this, 1) { X = 1000, Y = 0, K = 0, Type = ECAMEntity.Types.Line });
        }


        /// <summary>
        /// These constructors do nothing themselves. Every operand field stays null, and items
        /// stays an unhooked empty collection, until one of the Load overrides below creates and
        /// fills them.
        /// </summary>
        public ECAMModel(LadderNetworkModel _parent, XElement xele)
            : base(_parent, xele)
        {
        }

        public ECAMModel(LadderNetworkModel _parent, LadderUnitHeader header)
            : base(_parent, header)
        {
        }

        public ECAMModel(LadderNetworkModel _parent, BinaryReader reader, int attr_len, string type)
            : base(_parent, reader, attr_len, type)
        {

        }

        /// <summary>
        /// Finds the first point (skipping the first, which has no Prev) whose X is at least x, and
        /// returns that point's segment evaluated at x. With points at X 0 and 1000, x = 500 and
        /// even x = −5 use the segment ending at 1000. x beyond the last X gives NaN.
        /// </summary>
        public double GetMove(double x)
        {
            foreach (ECAMEntity e in this.items)
                if (e.Prev != null && x <= e.X)
                    return e.GetMove(x);
            return double.NaN;
        }
        /// <summary>
        /// Same segment lookup as GetMove, but returns the slope of the segment that ends at the
        /// first point whose X is at least x, or NaN past the end.
        /// </summary>
        public double GetVelocity(double x)
        {
            foreach (ECAMEntity e in this.items)
                if (e.Prev != null && x <= e.X)
                    return e.GetVelocity(x);
            return double.NaN;
        }
        /// <summary>
        /// Same segment lookup again, this time for acceleration. With fewer than two points every
        /// x gives NaN.
        /// </summary>
        public double GetAccelerate(double x)
        {
            foreach (ECAMEntity e in this.items)
                if (e.Prev != null && x <= e.X)
                    return e.GetAccelerate(x);
            return double.NaN;
        }
        /// <summary>
        /// Splits the segment that ends at item. The clone is placed at the segment's midpoint,
        /// with Y and K sampled from item's own curve, so the path shape is preserved. item.Prev
        /// must not be null, so calling this on the first point throws.
        /// </summary>
        public void Insert(ECAMEntity item)
        {
            // The clone's fields are set before it is inserted, so these assignments do not reach
            // OnItemPropertyChanged.
            var cloned = item.Clone(this);
            // For Prev.X = 0 and item.X = 1000, the clone lands at X = 500 with item's move and
            // velocity at 500.
            cloned.X = (item.X + item.Prev.X) / 2;
            cloned.Y = item.GetMove(cloned.X);
            cloned.K = item.GetVelocity(cloned.X);
            // Shifts the IDs of item and every later point up by one, keeping IDs in step with
            // list positions once the clone goes in at cloned.ID.
            for (int i = item.ID; i < this.items.Count(); i++)
                this.items[i].ID++;
            // Inserting through Items raises CollectionChanged, so the clone's property handler is
            // attached here.
            this.Items.Insert(cloned.ID, cloned);
            // Both points are updated, because the old segment is now two segments: Prev to clone,
            // then clone to item.
            cloned.Update();
            item.Update();
        }
        /// <summary>
        /// Removes a point and renumbers the later points. OnItemsChanged detaches the point's
        /// handler when the collection reports the removal.
        /// </summary>
        public void Remove(ECAMEntity item)
        {
            // Next is read before the removal, so the point that now follows the gap can be
            // recomputed afterwards.
            var next = item.Next;
            // Points after the removed one move down one place, so their IDs are decremented to
            // match.
            for (int i = item.ID + 1; i < this.items.Count(); i++)
                this.items[i].ID--;
            this.Items.Remove(item);
            // A null-conditional call, because removing the last point leaves no following point
            // to refresh.
            next?.Update();
        }

        /// <summary>
        /// While this is false, OnItemPropertyChanged only forwards ItemPropertyChanged and does no
        /// neighbour fixing. Update, the header Load and the handler itself clear it around bulk
        /// edits and restore it afterwards.
        /// </summary>
        bool _invoke_itempropertychanged = true;
        /// <summary>
        /// Regenerates the point table from the parameters in Fly or Follow mode. In Custom mode
        /// nothing changes. Point count, ranges, positions, slopes and types are all set
        /// explicitly, and only the Sin points are then updated.
        /// </summary>
        public void Update()
        {
            // Both values depend on camtype through their properties, and camN is the ±Y range in
            // Fly mode.
            var camL = this.CutLength_D;
            var camN = this.YRound_D;
            // Fly with the defaults: camL = 100, camN ≈ 188.50, accelerate angle 135 and
            // synchronous angle 30.
            if (this.CAMType == CAMTypes.Fly)
            {
                // The angles become Y distances: cac = 135 × 188.50 / 360 ≈ 70.69 and cas = 30 ×
                // 188.50 / 360 ≈ 15.71.
                var cac = this.AngleAc_D * camN / 360;
                var cas = this.AngleSyn_D * camN / 360;
                // Centres the synchronous stretch in X: camS1 = (100 − 15.71) / 2 ≈ 42.15.
                var camS1 = (camL - cas) / 2;
                // The resize runs while the flag is still true. New points are added with ID equal
                // to their index, and OnItemsChanged hooks them.
                while (this.items.Count() > 4)
                    this.items.RemoveAt(this.items.Count() - 1);
                while (this.items.Count() < 4)
                    this.items.Add(new ECAMEntity(this, this.items.Count()));
                // Stops the assignments below from each triggering neighbour propagation through
                // OnItemPropertyChanged.
                this._invoke_itempropertychanged = false;
                // Set through the fields, so no YMin or YMax notification is raised.
                this.ymin = -camN;
                this.ymax = camN;
                this.items[0].X = 0;
                this.items[0].Y = 0;
                this.items[0].K = 0;
                this.items[0].Type = ECAMEntity.Types.Line;
                // Point 1 is at (42.15, 70.69), the end of the Sin accelerate curve.
                this.items[1].X = camS1;
                this.items[1].Y = cac;
                this.items[1].Type = ECAMEntity.Types.Sin;
                // Point 2 is at (57.85, 86.39). Both coordinates grow by cas, so the line from
                // point 1 to point 2 always has slope cas / cas = 1. If cas is 0, the slope is
                // NaN.
                this.items[2].X = camS1 + cas;
                this.items[2].Y = cac + cas;
                // The Y difference is cast to float, but dividing it by the double X difference
                // yields a double again. Point 1 takes the same K, so the curve ends with the
                // line's slope.
                this.items[2].K = (float)(this.items[2].Y - this.items[1].Y) / (this.items[2].X - this.items[1].X);
                this.items[1].K = this.items[2].K;
                this.items[2].Type = ECAMEntity.Types.Line;
                this.items[3].X = camL;
                this.items[3].Y = camN;
                this.items[3].K = 0;
                this.items[3].Type = ECAMEntity.Types.Sin;
                // Only the two Sin points are recomputed explicitly, because propagation is off.
                this.items[1].Update();
                this.items[3].Update();
                this._invoke_itempropertychanged = true;
            }
            else if (this.CAMType == CAMTypes.Follow)
            {
                // Follow with the defaults: X lengths of 20, 20 and 20, Y accelerate 20, Y total
                // 50 and camL 100, giving a Y range of ±50.
                var cam_x1 = this.XAc_D;
                var cam_x2 = this.XSyn_D;
                var cam_x3 = this.XDc_D;
                var cam_y1 = this.YAc_D;
                var camT = this.YTotal_D;
                // The table is forced to five points, using the same trim-and-add approach as Fly.
                while (this.items.Count() > 5)
                    this.items.RemoveAt(this.items.Count() - 1);
                while (this.items.Count() < 5)
                    this.items.Add(new ECAMEntity(this, this.items.Count()));
                this._invoke_itempropertychanged = false;
                this.ymin = -camT;
                this.ymax = camT;
                this.items[0].X = 0;
                this.items[0].Y = 0;
                this.items[0].K = 0;
                this.items[0].Type = ECAMEntity.Types.Line;
                // Point 1 is at (20, 20) with K = 1, ending the Sin accelerate curve.
                this.items[1].X = cam_x1;
                this.items[1].Y = cam_y1;
                this.items[1].K = 1;
                this.items[1].Type = ECAMEntity.Types.Sin;
                // Point 2 is at (40, 40). X and Y both grow by cam_x2, so the line slope is (40 −
                // 20) / (40 − 20) = 1, which matches the K of 1 given to both points.
                this.items[2].X = cam_x1 + cam_x2;
                this.items[2].Y = cam_y1 + cam_x2;
                this.items[2].K = 1;
                this.items[2].Type = ECAMEntity.Types.Line;
                // Point 3 is at (60, 50) with K = 0, the top of the decelerate curve.
                this.items[3].X = cam_x1 + cam_x2 + cam_x3;
                this.items[3].Y = camT;
                this.items[3].K = 0;
                this.items[3].Type = ECAMEntity.Types.Sin;
                // Point 4 is at (100, 0) with K = 0, so the curve returns to Y = 0 at the cut
                // length.
                this.items[4].X = camL;
                this.items[4].Y = 0;
                this.items[4].K = 0;
                this.items[4].Type = ECAMEntity.Types.Sin;
                // Only the Sin points are recomputed explicitly, because propagation is off.
                this.items[1].Update();
                this.items[3].Update();
                this.items[4].Update();
                this._invoke_itempropertychanged = true;
            }
        }

        /// <summary>
        /// Called when IsDControl changes. It lets each point recompute its allowed segment types.
        /// </summary>
        public void Update_CanTypes_I()
        {
            foreach (var item in this.items)
                item.Update_CanTypes_I();
        }

        /// <summary>
        /// Writes an int byte count followed by the bytes. attr_len grows by 4 + length so the
        /// block size written by Save stays correct.
        /// </summary>
        void WriteText(BinaryWriter writer, string text, ref int attr_len)
        {
            var data = ValueConverter.GetBytes(text, false);
            attr_len += 4 + data.Length;
            writer.Write(data.Length);
            writer.Write(data);
        }
        /// <summary>
        /// Binary layout: base data, an int attr_len, three enum bytes, two floats, 34
        /// length-prefixed texts, three bools, then an item count followed by each item. attr_len
        /// covers everything after itself up to the bools. It excludes the items, and Load uses it
        /// to skip unknown trailing bytes.
        /// </summary>
        public override void Save(BinaryWriter writer)
        {
            base.Save(writer);
            // The fixed part is 3 enum bytes + 2 floats = 11. For example, if each text took 6
            // bytes, the total would be 11 + 34 × (4 + 6) + 3 = 354.
            int attr_len = 11;
            // Remembers where the placeholder goes so it can be patched afterwards. This requires
            // a seekable stream.
            var pos = writer.BaseStream.Position;
            writer.Write(attr_len);
            writer.Write((byte)this.camtype);
            writer.Write((byte)this.camunit);
            writer.Write((byte)this.direction);
            writer.Write((float)this.ymin);
            writer.Write((float)this.ymax);
            // The text order must match ReadText in Load exactly. Note that xroundsize comes
            // before yroundpls.
            this.WriteText(writer, this.xplsmm.Text, ref attr_len);
            this.WriteText(writer, this.yplsmm.Text, ref attr_len);
            this.WriteText(writer, this.xroundpls.Text, ref attr_len);
            this.WriteText(writer, this.xroundsize.Text, ref attr_len);
            this.WriteText(writer, this.yroundpls.Text, ref attr_len);
            this.WriteText(writer, this.yroundsize.Text, ref attr_len);
            this.WriteText(writer, this.knifediameter.Text, ref attr_len);
            this.WriteText(writer, this.knifenumber.Text, ref attr_len);
            this.WriteText(writer, this.xfixvelocity.Text, ref attr_len);
            this.WriteText(writer, this.xfixmove.Text, ref attr_len);
            this.WriteText(writer, this.xfixoffset.Text, ref attr_len);
            this.WriteText(writer, this.xmeasureoffset.Text, ref attr_len);
            this.WriteText(writer, this.ynowoffset.Text, ref attr_len);
            this.WriteText(writer, this.ytargetoffset.Text, ref attr_len);
            this.WriteText(writer, this.yscaleup.Text, ref attr_len);
            this.WriteText(writer, this.yscaledown.Text, ref attr_len);
            this.WriteText(writer, this.followperformance.Text, ref attr_len);
            this.WriteText(writer, this.fixprofix.Text, ref attr_len);
            this.WriteText(writer, this.cutlength.Text, ref attr_len);
            this.WriteText(writer, this.angleac.Text, ref attr_len);
            this.WriteText(writer, this.anglesyn.Text, ref attr_len);
            this.WriteText(writer, this.xac.Text, ref attr_len);
            this.WriteText(writer, this.xsyn.Text, ref attr_len);
            this.WriteText(writer, this.xdc.Text, ref attr_len);
            this.WriteText(writer, this.yac.Text, ref attr_len);
            this.WriteText(writer, this.ytotal.Text, ref attr_len);
            this.WriteText(writer, this.target.Text, ref attr_len);
            this.WriteText(writer, this.clutch.Text, ref attr_len);
            this.WriteText(writer, this.phaseid.Text, ref attr_len);
            this.WriteText(writer, this.dcontrol.Text, ref attr_len);
            this.WriteText(writer, this.synlab.Text, ref attr_len);
            this.WriteText(writer, this.systemreserved.Text, ref attr_len);
            this.WriteText(writer, this.labeltype.Text, ref attr_len);
            this.WriteText(writer, this.protectlength.Text, ref attr_len);
            // Accounts for the three one-byte bools below.
            attr_len += 3;
            writer.Write(this.isxremember);
            writer.Write(this.isdcontrol);
            writer.Write(this.isconstlabel);
            // Seeks back, overwrites the placeholder with the real length, and returns to the end
            // so the items follow the attribute block.
            var cpos = writer.BaseStream.Position;
            writer.BaseStream.Position = pos;
            writer.Write(attr_len);
            writer.BaseStream.Position = cpos;
            // The items come after the counted block, so attr_len does not include them.
            writer.Write(this.items.Count());
            foreach (var item in this.items)
            {
                item.Save(writer);
            }
        }
        /// <summary>
        /// Counterpart of WriteText. It reads a length-prefixed string, assigns it to the operand's
        /// Text, and subtracts the bytes consumed from the running budget.
        /// </summary>
        void ReadText(BinaryReader reader, ValueModel vm, ref int attr_len_new)
        {
            var len = reader.ReadInt32();
            var text = ValueConverter.ParseToString(reader.ReadBytes(len), false);
            // Keeps attr_len_new equal to the bytes still unread in the attribute block.
            attr_len_new -= 4 + len;
            vm.Text = text;
        }
        /// <summary>
        /// Reads the layout written by the binary Save. The enum fields are written directly, so
        /// neither CAMType nor Update side effects run.
        /// </summary>
        public override void Load(BinaryReader reader, int attr_len)
        {
            base.Load(reader, attr_len);
            // A fresh collection is hooked before any Add, so every loaded item gets its property
            // handler.
            this.items = new ObservableCollection<ECAMEntity>();
            this.items.CollectionChanged += this.OnItemsChanged;
            // The block length written by Save, which excludes the int itself.
            var attr_len_new = reader.ReadInt32();
            // Removes the 11 bytes of the enum and float fields read just below.
            attr_len_new -= 11;
            this.camtype = (CAMTypes)reader.ReadByte();
            this.camunit = (CAMUnits)reader.ReadByte();
            this.direction = (CAMDirections)reader.ReadByte();
            this.ymin = reader.ReadSingle();
            this.ymax = reader.ReadSingle();
            // Recreates every operand before reading, so texts from a previous state do not
            // remain.
            this.xplsmm = new ValueModel(this, Format_XPlsMm);
            this.yplsmm = new ValueModel(this, Format_YPlsMm);
            this.xroundpls = new ValueModel(this, Format_XRoundPls);
            this.yroundpls = new ValueModel(this, Format_YRoundPls);
            this.xroundsize = new ValueModel(this, Format_XRoundSize);
            this.yroundsize = new ValueModel(this, Format_YRoundSize);
            this.knifediameter = new ValueModel(this, Format_KnifeDiameter);
            this.knifenumber = new ValueModel(this, Format_KnifeNumber);
            this.xfixvelocity = new ValueModel(this, Format_XFixVelocity);
            this.xfixmove = new ValueModel(this, Format_XFixMove);
            this.xfixoffset = new ValueModel(this, Format_XFixOffset);
            this.xmeasureoffset = new ValueModel(this, Format_XMeasureOffset);
            this.ynowoffset = new ValueModel(this, Format_YNowOffset);
            this.phaseid = new ValueModel(this, Format_PhaseID);
            this.ytargetoffset = new ValueModel(this, Format_YTargetOffset);
            this.yscaleup = new ValueModel(this, Format_YScaleUp);
            this.yscaledown = new ValueModel(this, Format_YScaleDown);
            this.followperformance = new ValueModel(this, Format_FollowPerformance);
            this.fixprofix = new ValueModel(this, Format_FixProfix);
            this.cutlength = new ValueModel(this, Format_CutLength);
            this.angleac = new ValueModel(this, Format_AngleAc);
            this.anglesyn = new ValueModel(this, Format_AngleSyn);
            this.xac = new ValueModel(this, Format_XAc);
            this.xsyn = new ValueModel(this, Format_XSyn);
            this.xdc = new ValueModel(this, Format_XDc);
            this.yac = new ValueModel(this, Format_YAc);
            this.ytotal = new ValueModel(this, Format_YTotal);
            this.target = new ValueModel(this, Format_Target);
            this.clutch = new ValueModel(this, Format_Clutch);
            this.dcontrol = new ValueModel(this, Format_DControl);
            this.synlab = new ValueModel(this, Format_SynLab);
            this.systemreserved = new ValueModel(this, Format_SystemReserved);
            this.labeltype = new ValueModel(this, Format_LabelType);
            this.protectlength = new ValueModel(this, Format_ProtectLength);
            // Must follow Save's order exactly, because the fields carry no names.
            this.ReadText(reader, this.xplsmm, ref attr_len_new);
            this.ReadText(reader, this.yplsmm, ref attr_len_new);
            this.ReadText(reader, this.xroundpls, ref attr_len_new);
            this.ReadText(reader, this.xroundsize, ref attr_len_new);
            this.ReadText(reader, this.yroundpls, ref attr_len_new);
            this.ReadText(reader, this.yroundsize, ref attr_len_new);
            this.ReadText(reader, this.knifediameter, ref attr_len_new);
            this.ReadText(reader, this.knifenumber, ref attr_len_new);
            this.ReadText(reader, this.xfixvelocity, ref attr_len_new);
            this.ReadText(reader, this.xfixmove, ref attr_len_new);
            this.ReadText(reader, this.xfixoffset, ref attr_len_new);
            this.ReadText(reader, this.xmeasureoffset, ref attr_len_new);
            this.ReadText(reader, this.ynowoffset, ref attr_len_new);
            this.ReadText(reader, this.ytargetoffset, ref attr_len_new);
            this.ReadText(reader, this.yscaleup, ref attr_len_new);
            this.ReadText(reader, this.yscaledown, ref attr_len_new);
            this.ReadText(reader, this.followperformance, ref attr_len_new);
            this.ReadText(reader, this.fixprofix, ref attr_len_new);
            this.ReadText(reader, this.cutlength, ref attr_len_new);
            this.ReadText(reader, this.angleac, ref attr_len_new);
            this.ReadText(reader, this.anglesyn, ref attr_len_new);
            this.ReadText(reader, this.xac, ref attr_len_new);
            this.ReadText(reader, this.xsyn, ref attr_len_new);
            this.ReadText(reader, this.xdc, ref attr_len_new);
            this.ReadText(reader, this.yac, ref attr_len_new);
            this.ReadText(reader, this.ytotal, ref attr_len_new);
            this.ReadText(reader, this.target, ref attr_len_new);
            this.ReadText(reader, this.clutch, ref attr_len_new);
            this.ReadText(reader, this.phaseid, ref attr_len_new);
            this.ReadText(reader, this.dcontrol, ref attr_len_new);
            this.ReadText(reader, this.synlab, ref attr_len_new);
            this.ReadText(reader, this.systemreserved, ref attr_len_new);
            this.ReadText(reader, this.labeltype, ref attr_len_new);
            this.ReadText(reader, this.protectlength, ref attr_len_new);
            // Accounts for the three bool bytes read below.
            attr_len_new -= 3;
            this.isxremember = reader.ReadBoolean();
            this.isdcontrol = reader.ReadBoolean();
            this.isconstlabel = reader.ReadBoolean();
            // Skips any bytes left in the block, so that a block longer than what is read here
            // still leaves the reader at the item count.
            if (attr_len_new > 0)
                reader.ReadBytes(attr_len_new);
            // Each item's Load runs before it is added, so its own property assignments do not
            // reach OnItemPropertyChanged.
            var count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var item = new ECAMEntity(this, i);
                item.Load(reader);
                this.items.Add(item);
            }
        }
    
        /// <summary>
        /// Writes the model into the header format. The ECAM header's address goes in the argument
        /// slot right after the children, items are referenced through lpItems, and operand texts
        /// go into numbered string slots.
        /// </summary>
        public override void Save(LadderUnitHeader header)
        {
            base.Save(header);
            // Uses the same slot index as the header Load, Children.Count(), which must match on
            // both sides.
            var head = FileFormat.AllocHeader(FileHeaderTypes.ECAM, -1);
            var ecamh = (ECAMHeader)head.Header;
            header.lpArgs[this.Children.Count()] = head.LPHeader;
            ecamh.bCAMType = (byte)this.camtype;
            ecamh.bCAMUnit = (byte)this.camunit;
            ecamh.fYMin = (float)this.ymin;
            ecamh.fYMax = (float)this.ymax;
            // Allocates one item header per point. With no points, item_heads[0] below throws
            // IndexOutOfRangeException.
            var item_heads = this.items.Select(i => FileFormat.AllocHeader(FileHeaderTypes.ECAMItem, -1)).ToArray();
            ecamh.dwItemCount = this.items.Count();
            // Only the first item's address is stored. The header Load reaches the rest by
            // stepping forward by each HeaderSize, so it reads the item headers as one contiguous
            // run.
            ecamh.lpItems = item_heads[0].LPHeader;
            for (int i = 0; i < this.items.Count(); i++)
            {
                var item_head = (ECAMItemHeader)item_heads[i].Header;
                this.items[i].Save(item_head);
            }
            // Slots 0 to 33 follow the same order as the binary form. The header Load reads them
            // back through named fields.
            FileFormat.AllocHeaderString(ecamh, 0, this.xplsmm.Text);
            FileFormat.AllocHeaderString(ecamh, 1, this.yplsmm.Text);
            FileFormat.AllocHeaderString(ecamh, 2, this.xroundpls.Text);
            FileFormat.AllocHeaderString(ecamh, 3, this.xroundsize.Text);
            FileFormat.AllocHeaderString(ecamh, 4, this.yroundpls.Text);
            FileFormat.AllocHeaderString(ecamh, 5, this.yroundsize.Text);
            FileFormat.AllocHeaderString(ecamh, 6, this.knifediameter.Text);
            FileFormat.AllocHeaderString(ecamh, 7, this.knifenumber.Text);
            FileFormat.AllocHeaderString(ecamh, 8, this.xfixvelocity.Text);
            FileFormat.AllocHeaderString(ecamh, 9, this.xfixmove.Text);
            FileFormat.AllocHeaderString(ecamh, 10, this.xfixoffset.Text);
            FileFormat.AllocHeaderString(ecamh, 11, this.xmeasureoffset.Text);
            FileFormat.AllocHeaderString(ecamh, 12, this.ynowoffset.Text);
            FileFormat.AllocHeaderString(ecamh, 13, this.ytargetoffset.Text);
            FileFormat.AllocHeaderString(ecamh, 14, this.yscaleup.Text);
            FileFormat.AllocHeaderString(ecamh, 15, this.yscaledown.Text);
            FileFormat.AllocHeaderString(ecamh, 16, this.followperformance.Text);
            FileFormat.AllocHeaderString(ecamh, 17, this.fixprofix.Text);
            FileFormat.AllocHeaderString(ecamh, 18, this.cutlength.Text);
            FileFormat.AllocHeaderString(ecamh, 19, this.angleac.Text);
            FileFormat.AllocHeaderString(ecamh, 20, this.anglesyn.Text);
            FileFormat.AllocHeaderString(ecamh, 21, this.xac.Text);
            FileFormat.AllocHeaderString(ecamh, 22, this.xsyn.Text);
            FileFormat.AllocHeaderString(ecamh, 23, this.xdc.Text);
            FileFormat.AllocHeaderString(ecamh, 24, this.yac.Text);
            FileFormat.AllocHeaderString(ecamh, 25, this.ytotal.Text);
            FileFormat.AllocHeaderString(ecamh, 26, this.target.Text);
            FileFormat.AllocHeaderString(ecamh, 27, this.clutch.Text);
            FileFormat.AllocHeaderString(ecamh, 28, this.phaseid.Text);
            FileFormat.AllocHeaderString(ecamh, 29, this.dcontrol.Text);
            FileFormat.AllocHeaderString(ecamh, 30, this.synlab.Text);
            FileFormat.AllocHeaderString(ecamh, 31, this.systemreserved.Text);
            FileFormat.AllocHeaderString(ecamh, 32, this.labeltype.Text);
            FileFormat.AllocHeaderString(ecamh, 33, this.protectlength.Text);
            // Booleans are stored as 0/1 bytes, and Load treats any value above 0 as true.
            ecamh.bIsXRemember = this.isxremember ? (byte)1 : (byte)0;
            ecamh.bIsDControl = this.isdcontrol ? (byte)1 : (byte)0;
            ecamh.bDirection = (byte)this.direction;
            ecamh.bIsConstLabel = this.isconstlabel ? (byte)1 : (byte)0;
        }
        /// <summary>
        /// Restores the model from the header format: the enum and range fields, then the points,
        /// then recreated operands with their texts. Label type, protect length and the const-label
        /// flag come only from ECAMHeader_Version_2_3_6.
        /// </summary>
        public override void Load(LadderUnitHeader header)
        {
            base.Load(header);
            // The cast uses 'as', so a header of another type gives null here.
            var head = FileFormat.GetHeader(header.lpArgs[this.Children.Count()], FileHeaderTypes.ECAM) as ECAMHeader;
            this.camtype = (CAMTypes)head.bCAMType;
            this.camunit = (CAMUnits)head.bCAMUnit;
            this.ymin = head.fYMin;
            this.ymax = head.fYMax;
            // Walks the item headers from lpItems, advancing by each header's size.
            var addr = head.lpItems;
            this.items = new ObservableCollection<ECAMEntity>();
            this.items.CollectionChanged += this.OnItemsChanged;
            // Propagation is off while points are added, so the later Update calls compute each
            // segment without neighbour fixing.
            this._invoke_itempropertychanged = false;
            for (int i = 0; i < head.dwItemCount; i++)
            {
                var item = new ECAMEntity(this, i);
                var item_head = (ECAMItemHeader)FileFormat.GetHeader(addr, FileHeaderTypes.ECAMItem);
                item.Load(item_head);
                this.items.Add(item);
                addr += item_head.HeaderSize;
            }
            // Every point is updated only after all points exist, so each one can see its Prev and
            // Next.
            foreach (var item in this.items)
                item.Update();
            this._invoke_itempropertychanged = true;
            // Operands are recreated before their texts are assigned. In older headers, labeltype
            // and protectlength keep the text a new ValueModel starts with.
            this.xplsmm = new ValueModel(this, Format_XPlsMm);
            this.yplsmm = new ValueModel(this, Format_YPlsMm);
            this.xroundpls = new ValueModel(this, Format_XRoundPls);
            this.yroundpls = new ValueModel(this, Format_YRoundPls);
            this.xroundsize = new ValueModel(this, Format_XRoundSize);
            this.yroundsize = new ValueModel(this, Format_YRoundSize);
            this.knifediameter = new ValueModel(this, Format_KnifeDiameter);
            this.knifenumber = new ValueModel(this, Format_KnifeNumber);
            this.xfixvelocity = new ValueModel(this, Format_XFixVelocity);
            this.xfixmove = new ValueModel(this, Format_XFixMove);
            this.xfixoffset = new ValueModel(this, Format_XFixOffset);
            this.xmeasureoffset = new ValueModel(this, Format_XMeasureOffset);
            this.ynowoffset = new ValueModel(this, Format_YNowOffset);
            this.ytargetoffset = new ValueModel(this, Format_YTargetOffset);
            this.phaseid = new ValueModel(this, Format_PhaseID);
            this.yscaleup = new ValueModel(this, Format_YScaleUp);
            this.yscaledown = new ValueModel(this, Format_YScaleDown);
            this.followperformance = new ValueModel(this, Format_FollowPerformance);
            this.fixprofix = new ValueModel(this, Format_FixProfix);
            this.cutlength = new ValueModel(this, Format_CutLength);
            this.angleac = new ValueModel(this, Format_AngleAc);
            this.anglesyn = new ValueModel(this, Format_AngleSyn);
            this.xac = new ValueModel(this, Format_XAc);
            this.xsyn = new ValueModel(this, Format_XSyn);
            this.xdc = new ValueModel(this, Format_XDc);
            this.yac = new ValueModel(this, Format_YAc);
            this.ytotal = new ValueModel(this, Format_YTotal);
            this.target = new ValueModel(this, Format_Target);
            this.clutch = new ValueModel(this, Format_Clutch);
            this.dcontrol = new ValueModel(this, Format_DControl);
            this.synlab = new ValueModel(this, Format_SynLab);
            this.systemreserved = new ValueModel(this, Format_SystemReserved);
            this.labeltype = new ValueModel(this, Format_LabelType);
            this.protectlength = new ValueModel(this, Format_ProtectLength);
            this.xplsmm.Text = FileFormat.GetString(head.spXPlsMm);
            this.yplsmm.Text = FileFormat.GetString(head.spYPlsMm);
            this.xroundpls.Text = FileFormat.GetString(head.spXRoundPls);
            this.xroundsize.Text = FileFormat.GetString(head.spXRoundSize);
            this.yroundpls.Text = FileFormat.GetString(head.spYRoundPls);
            this.yroundsize.Text = FileFormat.GetString(head.spYRoundSize);
            this.knifediameter.Text = FileFormat.GetString(head.spKnifeDiameter);
            this.knifenumber.Text = FileFormat.GetString(head.spKnifeNumber);
            this.xfixvelocity.Text = FileFormat.GetString(head.spXFixVelocity);
            this.xfixmove.Text = FileFormat.GetString(head.spXFixMove);
            this.xfixoffset.Text = FileFormat.GetString(head.spXFixOffset);
            this.xmeasureoffset.Text = FileFormat.GetString(head.spXMeasureOffset);
            this.ynowoffset.Text = FileFormat.GetString(head.spXNowOffset);
            this.ytargetoffset.Text = FileFormat.GetString(head.spXTargetOffset);
            this.yscaleup.Text = FileFormat.GetString(head.spYScaleUp);
            this.yscaledown.Text = FileFormat.GetString(head.spYScaleDown);
            this.followperformance.Text = FileFormat.GetString(head.spFollowPerformance);
            this.fixprofix.Text = FileFormat.GetString(head.spFixProfix);
            this.cutlength.Text = FileFormat.GetString(head.spCutLength);
            this.angleac.Text = FileFormat.GetString(head.spAngleAc);
            this.anglesyn.Text = FileFormat.GetString(head.spAngleSyn);
            this.xac.Text = FileFormat.GetString(head.spXAc);
            this.xsyn.Text = FileFormat.GetString(head.spXSyn);
            this.xdc.Text = FileFormat.GetString(head.spXDc);
            this.yac.Text = FileFormat.GetString(head.spYAc);
            this.ytotal.Text = FileFormat.GetString(head.spYTotal);
            this.target.Text = FileFormat.GetString(head.spTarget);
            this.clutch.Text = FileFormat.GetString(head.spClutch);
            this.phaseid.Text = FileFormat.GetString(head.spPhaseID);
            this.dcontrol.Text = FileFormat.GetString(head.spDControl);
            this.synlab.Text = FileFormat.GetString(head.spSynLab);
            this.systemreserved.Text = FileFormat.GetString(head.spSystemReserved);
            this.isxremember = head.bIsXRemember > 0;
            this.isdcontrol = head.bIsDControl > 0;
            this.direction = (CAMDirections)head.bDirection;
            // Label type, protect length and the const-label flag are read only for this header
            // type. Otherwise isconstlabel keeps its current value.
            if (head is ECAMHeader_Version_2_3_6)
            {
                var head236 = (ECAMHeader_Version_2_3_6)head;
                this.labeltype.Text = FileFormat.GetString(head236.spLabelType);
                this.protectlength.Text = FileFormat.GetString(head236.spProtectLength);
                this.isconstlabel = head.bIsConstLabel > 0;
            }
        }

        /// <summary>
        /// Builds a copy through the main constructor and then overwrites its state. The copy's
        /// generated points are discarded and replaced with clones of this model's points.
        /// </summary>
        public ECAMModel Clone()
        {
            // Starts from the defaults and the two-point table, with the same parent network.
            ECAMModel m = new ECAMModel(this.Parent);
            m.X = this.X;
            m.Y = this.Y;
            for (int i = 0; i < this.Children.Count; i++)
                m.Children[i].Text = this.Children[i].Text;
            // The CAMType setter runs InvokeCAMTypeChanged, which forces MM and rebuilds the table
            // using the copy's still-default parameters. That table is replaced further down.
            m.CAMType = this.CAMType;
            // Must come after CAMType, because setting the type forces MM and would otherwise
            // overwrite the copied unit.
            m.CAMUnit = this.CAMUnit;
            m.YMin = this.YMin;
            m.YMax = this.YMax;
            m.XPlsMm.Text = this.XPlsMm.Text;
            m.YPlsMm.Text = this.YPlsMm.Text;
            m.XRoundPls.Text = this.XRoundPls.Text;
            m.XRoundSize.Text = this.XRoundSize.Text;
            m.YRoundPls.Text = this.YRoundPls.Text;
            m.YRoundSize.Text = this.YRoundSize.Text;
            m.CutLength.Text = this.CutLength.Text;
            m.KnifeDiameter.Text = this.KnifeDiameter.Text;
            m.KnifeNumber.Text = this.KnifeNumber.Text;
            m.AngleAc.Text = this.AngleAc.Text;
            m.AngleSyn.Text = this.AngleSyn.Text;
            m.XAc.Text = this.XAc.Text;
            m.XSyn.Text = this.XSyn.Text;
            m.XDc.Text = this.XDc.Text;
            m.YAc.Text = this.YAc.Text;
            m.YTotal.Text = this.YTotal.Text;
            m.XFixVelocity.Text = this.XFixVelocity.Text;
            m.XFixMove.Text = this.XFixMove.Text;
            m.XFixOffset.Text = this.XFixOffset.Text;
            m.XMeasureOffset.Text = this.XMeasureOffset.Text;
            m.YNowOffset.Text = this.YNowOffset.Text;
            m.PhaseID.Text = this.PhaseID.Text;
            m.YTargetOffset.Text = this.YTargetOffset.Text;
            m.YScaleUp.Text = this.YScaleUp.Text;
            m.YScaleDown.Text = this.YScaleDown.Text;
            m.FollowPerformance.Text = this.FollowPerformance.Text;
            m.FixProfix.Text = this.FixProfix.Text;
            m.Target.Text = this.Target.Text;
            m.Clutch.Text = this.Clutch.Text;
            m.SynLab.Text = this.SynLab.Text;
            m.DControl.Text = this.DControl.Text;
            m.SystemReserved.Text = this.SystemReserved.Text;
            m.LabelType.Text = this.LabelType.Text;
            m.ProtectLength.Text = this.ProtectLength.Text;
            m.IsXRemember = this.IsXRemember;
            m.IsDControl = this.IsDControl;
            m.IsConstLabel = this.IsConstLabel;
            m.Direction = this.Direction;
            // Drops the points generated so far, then adds clones bound to the copy. The adds pass
            // through OnItemsChanged.
            m.Items.Clear();
            foreach (var item in this.items)
                m.Items.Add(item.Clone(m));
            // Each cloned point is updated once all of them are in place, so its segment sees the
            // final neighbours.
            foreach (ECAMEntity item in m.Items)
                item.Update();
            return m;
        }

        /// <summary>
        /// Runs on every CAMType assignment. It resets units to MM, regenerates the table for the
        /// new type, and then raises every property that depends on the type.
        /// </summary>
        protected void InvokeCAMTypeChanged()
        {
            // Goes through the IsMM setter, so InvokeCAMUnitChanged runs before Update.
            this.IsMM = true;
            // In Custom mode this leaves the points unchanged; Fly and Follow rebuild them.
            this.Update();
            this.InvokePropertyChanged("CAMType");
            this.InvokePropertyChanged("IsCustom");
            this.InvokePropertyChanged("IsFollow");
            this.InvokePropertyChanged("IsFly");
            this.InvokePropertyChanged("IsFlyOrFollow");
        }
        /// <summary>
        /// Reassigns each point's X and Y to its own value, so the ECAMEntity setters run again
        /// under the new unit, and then raises the unit properties.
        /// </summary>
        protected void InvokeCAMUnitChanged()
        {
            // The propagation flag is not cleared here, so any X or Y change the setters report
            // goes through OnItemPropertyChanged as usual.
            foreach (var item in this.items)
            {
                item.X = item.X;
                item.Y = item.Y;
            }
            this.InvokePropertyChanged("CAMUnit");
            this.InvokePropertyChanged("IsMM");
            this.InvokePropertyChanged("IsPls");
        }
        /// <summary>
        /// Called from the IsDControl setter after the flag has been stored.
        /// </summary>
        protected void InvokeIsDControlChanged()
        {
            this.Update_CanTypes_I();
            this.InvokePropertyChanged("IsDControl");
        }

        /// <summary>
        /// Keeps the OnItemPropertyChanged subscription in step with membership: it detaches
        /// removed points and attaches added ones.
        /// </summary>
        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Detaching matters because a removed point could otherwise still change this model's
            // points through the handler.
            if (e.OldItems != null && e.OldItems.Count > 0)
                foreach (ECAMEntity v in e.OldItems)
                    v.PropertyChanged -= this.OnItemPropertyChanged;
            // New items get the handler even while propagation is off; the flag is checked only
            // when a property changes.
            if (e.NewItems != null && e.NewItems.Count > 0)
                foreach (ECAMEntity v in e.NewItems)
                    v.PropertyChanged += this.OnItemPropertyChanged;
        }
        /// <summary>
        /// Raised for every point property change, including changes made by Update and by the
        /// propagation below.
        /// </summary>
        public event PropertyChangedEventHandler ItemPropertyChanged;
        /// <summary>
        /// Keeps neighbouring points consistent after a user edit. Line points keep their K equal
        /// to the slope from the previous point, and curve points next to a line share that line's
        /// slope. Propagation is switched off while the handler runs, so its own assignments do not
        /// recurse.
        /// </summary>
        void OnItemPropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            // Forwarded before the flag check, so listeners see every change.
            this.ItemPropertyChanged?.Invoke(sender, e);
            // Returns here during Update, header Load and nested changes made by this handler.
            if (!this._invoke_itempropertychanged)
                return;
            var item = sender as ECAMEntity;
            if (item == null)
                return;
            // Cleared before any neighbour assignment. Every path out of the switch must set it
            // back to true.
            this._invoke_itempropertychanged = false;
            switch (e.PropertyName)
            {
                // After X or Y moves: a Line point recomputes K as the slope from its Prev. For
                // example, Prev (20, 20) and the point moved to (40, 50) gives K = 30 / 20 = 1.5.
                // A curve point followed by a Line takes that line's slope instead. Equal X values
                // divide by zero.
                case "X":
                case "Y":
                    // The first point has no Prev, so neither branch changes it.
                    if (item.Prev != null && item.Type == ECAMEntity.Types.Line)
                        item.K = (item.Y - item.Prev.Y) / (item.X - item.Prev.X);
                    else if (item.Prev != null && item.Next?.Type == ECAMEntity.Types.Line)
                        item.K = (item.Next.Y - item.Y) / (item.Next.X - item.X);
                    break;
                // After a K edit, Y is moved to fit the slope. For a Line with Prev (20, 20), X =
                // 40 and K = 2, the new Y is 20 + 20 × 2 = 60. A curve point before a Line is
                // placed so that the line has the slope K.
                case "K":
                    // A Line point keeps its X and moves its Y along the slope from Prev.
                    if (item.Prev != null && item.Type == ECAMEntity.Types.Line)
                        item.Y = item.Prev.Y + (item.X - item.Prev.X) * item.K;
                    else if (item.Prev != null && item.Next?.Type == ECAMEntity.Types.Line)
                        item.Y = item.Next.Y - (item.Next.X - item.X) * item.K;
                    break;
                // When a point stops being a Line and the next point is a Line, it takes the next
                // point's K so the two join with one slope.
                case "Type":
                    // Only non-Line points change here; a point that becomes a Line keeps its K.
                    if (item.Type != ECAMEntity.Types.Line && item.Next?.Type == ECAMEntity.Types.Line)
                        item.K = item.Next.K;
                    break;
                // Other properties need no neighbour fixing.
                default:
                    // The flag is restored before the early return. Without this, every later
                    // point edit would skip propagation.
                    this._invoke_itempropertychanged = true;
                    return;
            }
            // Recomputes the edited segment and the one after it, because both share this point.
            item.Update();
            item.Next?.Update();
            // A curve that ends where a Line starts takes the line's slope, so the join has one
            // slope.
            if (item.Type == ECAMEntity.Types.Line && item.Prev != null && item.Prev.Type != ECAMEntity.Types.Line)
            {
                item.Prev.K = item.K;
                item.Prev.Update();
            }
            // If the next segment is a Line, its slope is recomputed from this point's new
            // position, and the segment after it is refreshed because it starts at that line's
            // end.
            if (item.Next?.Type == ECAMEntity.Types.Line)
            {
                item.Next.K = (item.Next.Y - item.Y) / (item.Next.X - item.X);
                item.Next.Next?.Update();
            }
            // Propagation is restored only after all neighbour assignments are done.
            this._invoke_itempropertychanged = true;
        }
    }
}
