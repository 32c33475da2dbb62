/*
 * Holds the settings of one control loop of an EPIDModel and exposes them for WPF data binding.
 * Each public setter stores its field, raises PropertyChanged for that property and for any values
 * derived from it, and ORs a group bit into ModifyMask to record which kind of setting changed.
 * While IsFreezed is true, almost every setter returns without storing anything, and unfreezing
 * re-announces the bound properties. The constructor registers four ValueModel address editors
 * with the parent's ValueManager, UpdateVM rebuilds their text from the stored addresses, and
 * Dispose unregisters them. Settings can come from a binary record, an EPIDItemHeader, another
 * EPIDItem, or a raw device block; only ReadArgs goes through the setters, while the other loads
 * write the fields directly and raise no notifications.
 */
using SolmeLin.Core.Files;
using SolmeLin.Shell.Dialogs;
using SolmeLin.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SolmeLin.Core.Models
{
    public partial class EPIDItem : System.ComponentModel.INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Group bits ORed into ModifyMask by the setters. Base is set by Name, Target, Measure and
        /// LoopIndex; Argument by the tuning values, Direct, CtrlMode, PIDMode and the calculation
        /// fields; Self by SelfSt, NSP and SeOutAdj; ArgStart by ArgStart; Round by RoundAmplify,
        /// RoundInflict, StabCheck and AdjustSt.
        /// </summary>
        public static readonly int Mask_Base = 0b0_0000_0001;
        public static readonly int Mask_Argument = 0b0_0000_0010;
        public static readonly int Mask_Self = 0b0_0000_0100;
        public static readonly int Mask_ArgStart = 0b0_0000_1000;
        public static readonly int Mask_Round = 0b0_0001_0000;

        /// <summary>
        /// Defaults that _SetOutputType applies when the new output type is not a trigger type.
        /// </summary>
        public static readonly float KB_Default = 00.0f;
        public static readonly float TI_Default = 00.0f;
        public static readonly float TD_Default = 00.0f;
        public static readonly float DZ_Default = 00.0f;
        public static readonly int TS_Default = 000;
        public static readonly float V0_Default = 000.0f;
        public static readonly float V1_Default = 000.0f;
        public static readonly int NSP_Default = 060;
        public static readonly float SeOutAdj_Default = 300.0f;
        public static readonly float CalcRange_Default = 65535.0f;

        /// <summary>
        /// Defaults applied by the constructor, and by _SetOutputType when the new output type's
        /// IsTrigger is true.
        /// </summary>
        public static readonly int TS_Default_T = 1000;
        public static readonly float TI_Default_T = 180000.0f;
        public static readonly float TD_Default_T = 030000.0f;
        public static readonly float KB_Default_T = 00.6f;
        public static readonly float DZ_Default_T = 000.0f;
        public static readonly float V0_Default_T = 000.0f;
        public static readonly float V1_Default_T = 1000.0f;
        public static readonly float CalcRange_Default_T = 10000.0f;
        #region Value Formats
        /// <summary>
        /// Formats for the four ValueModel address editors that the constructor creates.
        /// </summary>
        public static readonly ValueFormat VF_ArgStart = new ValueFormat(
            "A", ValueModel.Types.UWORD, true, false, 1,
            new Regex[] { ValueModel.VerifyWordRegex3 },
            null, "参数起始地址", "Arguments", null)
        {
            CanArgument = false,
        };

        public static readonly ValueFormat VF_Target = new ValueFormat(
            "T", ValueModel.Types.DWORD, true, false, 2,
            new Regex[] { ValueModel.VerifyWordRegex3 },
            null, "目标值", "Target", null)
        {
            CanArgument = false,
        };

        public static readonly ValueFormat VF_Measure = new ValueFormat(
            "M", ValueModel.Types.DWORD, true, false, 3,
            new Regex[] { ValueModel.VerifyWordRegex3 },
            null, "测量值", "Mrasure", null)
        {
            CanArgument = false,
        };

        /// <summary>
        /// The two output formats differ only in value type, DWORD here and BOOL below. UpdateVM
        /// rebuilds vm_output with VF_Output_YM for trigger output types and with this one
        /// otherwise.
        /// </summary>
        public static readonly ValueFormat VF_Output_D = new ValueFormat(
            "O", ValueModel.Types.DWORD, true, false, -1,
            new Regex[] { ValueModel.VerifyBitRegex7, ValueModel.VerifyWordRegex6 },
            "[BOOL/DWORD]输出(Y/M/D)", "输出", "Output", "[BOOL/DWORD]Output(Y/M/D)")
        {
            CanArgument = false,
        };

        public static readonly ValueFormat VF_Output_YM = new ValueFormat(
            "O", ValueModel.Types.BOOL, true, false, -1,
            new Regex[] { ValueModel.VerifyBitRegex7, ValueModel.VerifyWordRegex6 },
            "[BOOL/DWORD]输出(Y/M/D)", "输出", "Output", "[BOOL/DWORD]Output(Y/M/D)")
        {
            CanArgument = false,
        };
        #endregion

        /// <summary>
        /// One static array shared by every item and handed out as-is by OutputTypes. The loads
        /// look up entries by their E value, so the same instances are always compared by reference
        /// in _SetOutputType.
        /// </summary>
        static readonly EPIDOutputType[] _OutputTypes = new EPIDOutputType[]
        {
            new EPIDOutputType(Enum_EPIDOutputType.Y),
            new EPIDOutputType(Enum_EPIDOutputType.M),
            new EPIDOutputType(Enum_EPIDOutputType.D),
        };
    }
}

namespace SolmeLin.Core.Models
{
    public partial class EPIDItem
    {
        private EPIDModel parent = null;
        private bool isfreezed = false;

        private int loopindex = 0;
        private string name;
        private int argstart = 0;
        private int target = 0;
        private int measure = 2;
        private string output;

        /// <summary>
        /// Accumulates Mask_* bits. Setters only OR bits in; nothing in this class clears them
        /// except the constructor and the loads, which copy a stored mask.
        /// </summary>
        private int modifymask = 0b_0000_0000;
        private float kb = 0.0f;
        private float ti = 0.0f;
        private float ci = 0.0f;
        private float td = 0.0f;
        private float cd = 0.0f;
        private float dz = 0.0f;
        private int ts = 0;
        private float v0 = 0.0f;
        private float v1 = 0.0f;
        private int direct = 0;

        private int calcvolume;
        private float calcrange;
        private Enum_PIDControl ctrlmode;
        private int pidmode;
        private int roundamplify;
        private int roundinflict;

        private Enum_EPIDStabCheck stabcheck;
        private Enum_EPIDSelfAdjustStatus adjustst;
        private int selfst = 0;
        private int nsp = NSP_Default;
        private float seoutadj = SeOutAdj_Default;
        private List<EPIDArg> args;

        private EPIDOutputType outputtype;
        private int outputaddr;

        /// <summary>
        /// Plain storage behind OldSeEn. It is not saved, loaded or copied.
        /// </summary>
        private bool oldseen;

        private EPIDTreeLoopItem tree = null;
        // Kept as object so that the model holds no WPF-typed field.
        private object view = null;

        private ValueModel vm_argstart = null;
        private ValueModel vm_target = null;
        private ValueModel vm_measure = null;
        private ValueModel vm_output = null;

        /// <summary>
        /// Starts with the trigger-type defaults and the first output type. The four ValueModels
        /// are built against the parent even when the parent is null, but they are registered only
        /// when the parent and its ValueManager exist.
        /// </summary>
        public EPIDItem(EPIDModel _parent)
        {
            parent = _parent;
            isfreezed = false;
            loopindex = 0;
            name = "Loop 0";
            argstart = 0;
            target = 0;
            measure = 2;
            output = "D4";
            modifymask = 0;
            kb = KB_Default_T;
            ti = TI_Default_T;
            td = TD_Default_T;
            dz = DZ_Default_T;
            ts = TS_Default_T;
            v0 = V0_Default_T;
            v1 = V1_Default_T;
            direct = 0;
            selfst = 0;
            nsp = NSP_Default;
            seoutadj = SeOutAdj_Default;
            outputtype = _OutputTypes.FirstOrDefault();
            outputaddr = 0;
            // One EPIDArg per Enum_EPIDArg value, in the enum's declared order. Each EPIDArg gets
            // this item, so _SetArgStart can tell every one of them to refresh its Addr.
            args = Enum.GetValues(typeof(Enum_EPIDArg)).Cast<Enum_EPIDArg>().Select(e => new EPIDArg(this, e)).ToList();
            tree = null;
            view = null;
            calcvolume = 0;
            calcrange = CalcRange_Default_T;
            vm_argstart = new ValueModel(parent, VF_ArgStart);
            vm_target = new ValueModel(parent, VF_Target);
            vm_measure = new ValueModel(parent, VF_Measure);
            vm_output = new ValueModel(parent, VF_Output_YM);
            roundamplify = 1;
            roundinflict = 1;
            parent?.ValueManager?.Add(vm_argstart);
            parent?.ValueManager?.Add(vm_target);
            parent?.ValueManager?.Add(vm_measure);
            parent?.ValueManager?.Add(vm_output);
        }

        /// <summary>
        /// Unregisters and disposes the value models. Because parent is cleared at the end and
        /// checked at the start, a second call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (parent == null)
                return;
            parent?.ValueManager?.Remove(vm_argstart);
            parent?.ValueManager?.Remove(vm_target);
            parent?.ValueManager?.Remove(vm_measure);
            parent?.ValueManager?.Remove(vm_output);
            vm_argstart?.Dispose();
            vm_target?.Dispose();
            vm_measure?.Dispose();
            vm_output?.Dispose();
            vm_argstart = null;
            vm_target = null;
            vm_measure = null;
            vm_output = null;
            parent = null;
        }

        public EPIDModel Parent
        {
            get
            {
                return parent;
            }
        }

        public bool IsFreezed
        {
            set
            {
                _SetIsFreezed(value);
            }
            get
            {
                return isfreezed;
            }
        }

        public int LoopIndex
        {
            set
            {
                _SetLoopIndex(value);
            }
            get
            {
                return loopindex;
            }
        }

        /// <summary>
        /// Unlike the other value setters, this one does not check isfreezed, so the name changes
        /// even while frozen. The Mask_Base bit is still dropped then, because the ModifyMask
        /// setter checks the freeze itself.
        /// </summary>
        public string Name
        {
            set
            {
                name = value;
                IvProp("Name");
                ModifyMask |= Mask_Base;
            }
            get
            {
                return name;
            }
        }

        public int ArgStart
        {
            set
            {
                _SetArgStart(value);
            }
            get
            {
                return argstart;
            }
        }

        /// <summary>
        /// Holds the numeric part of a D address; UpdateVM shows it as "D" plus this number.
        /// </summary>
        public int Target
        {
            set
            {
                if (isfreezed)
                    return;
                target = value;
                IvProp("Target");
                ModifyMask |= Mask_Base;
            }
            get
            {
                return target;
            }
        }

        public int Measure
        {
            set
            {
                if (isfreezed)
                    return;
                measure = value;
                IvProp("Measure");
                ModifyMask |= Mask_Base;
            }
            get
            {
                return measure;
            }
        }

        /// <summary>
        /// Built on each read from outputtype's letter and outputaddr rendered in that type's
        /// number base. The output field is not involved. It needs a non-null outputtype.
        /// </summary>
        public string Output
        {
            get
            {
                return string.Format("{0}{1}", outputtype.E, outputaddr.NBase_ToString(outputtype.NumberBase));
            }
        }

        /// <summary>
        /// Ignored while frozen. Every setter that ORs a bit goes through here, so while frozen no
        /// group bit is recorded.
        /// </summary>
        public int ModifyMask
        {
            set
            {
                if (isfreezed) return;
                modifymask = value;
                IvProp("ModifyMask");
            }
            get
            {
                return modifymask;
            }
        }

        public float KB
        {
            get { return kb; }
            set
            {
                if (isfreezed)
                    return;
                kb = value;
                IvProp("KB");
                ModifyMask |= Mask_Argument;
            }
        }

        public float TI
        {
            get { return ti; }
            set
            {
                if (isfreezed)
                    return;
                ti = value;
                IvProp("TI");
                ModifyMask |= Mask_Argument;
            }
        }

        public float CI
        {
            get { return ci; }
            set
            {
                if (isfreezed)
                    return;
                ci = value;
                IvProp("CI");
                ModifyMask |= Mask_Argument;
            }
        }

        public float TD
        {
            get { return td; }
            set
            {
                if (isfreezed)
                    return;
                td = value;
                IvProp("TD");
                ModifyMask |= Mask_Argument;
            }
        }

        public float CD
        {
            get { return cd; }
            set
            {
                if (isfreezed)
                    return;
                cd = value;
                IvProp("CD");
                ModifyMask |= Mask_Argument;
            }
        }

        public float DZ
        {
            get { return dz; }
            set
            {
                if (isfreezed)
                    return;
                dz = value;
                IvProp("DZ");
                ModifyMask |= Mask_Argument;
            }
        }
        /// <summary>
        /// These setters also refresh the dependent range and duty-string properties; see _SetTS,
        /// _SetV0 and _SetV1.
        /// </summary>
        public int TS
        {
            get { return ts; }
            set { _SetTS(value); }
        }
        public float V0
        {
            get { return v0; }
            set { _SetV0(value); }
        }
        public float V1
        {
            get { return v1; }
            set { _SetV1(value); }
        }
        /// <summary>
        /// Expected to be 0 or 1. Both IsDir0 and IsDir1 are re-announced so that a bound radio
        /// pair updates together.
        /// </summary>
        public int Direct
        {
            set
            {
                if (isfreezed)
                    return;
                direct = value;
                IvProp("Direct");
                IvProp("IsDir0");
                IvProp("IsDir1");
                ModifyMask |= Mask_Argument;
            }
            get
            {
                return direct;
            }
        }

        public int CalcVolume
        {
            set
            {
                if (isfreezed)
                    return;
                calcvolume = value;
                IvProp("CalcVolume");
                ModifyMask |= Mask_Argument;
            }
            get
            {
                return calcvolume;
            }
        }
        public float CalcRange
        {
            set
            {
                if (isfreezed)
                    return;
                calcrange = value;
                IvProp("CalcRange");
                ModifyMask |= Mask_Argument;
            }
            get
            {
                return calcrange;
            }
        }
        /// <summary>
        /// Lists every Enum_PIDControl value in declared order, building a new sequence on each
        /// read.
        /// </summary>
        public IEnumerable<Enum_PIDControl> CtrlModes { get { return Enum.GetValues(typeof(Enum_PIDControl)).Cast<Enum_PIDControl>(); } }
        public Enum_PIDControl CtrlMode
        {
            set
            {
                if (isfreezed)
                    return;
                ctrlmode = value;
                IvProp("CtrlMode");
                ModifyMask |= Mask_Argument;
            }
            get
            {
                return ctrlmode;
            }
        }

        public int PIDMode
        {
            set
            {
                if (isfreezed)
                    return;
                pidmode = value;
                IvProp("PIDMode");
                ModifyMask |= Mask_Argument;
            }

            get
            {
                return pidmode;
            }
        }

        /// <summary>
        /// Trigger output types offer a third mode. _SetOutputType resets PIDMode to 0 when the
        /// type changes to a non-trigger type while Suitilize is selected, so the selection stays
        /// inside this list.
        /// </summary>
        public string[] PIDModes
        {
            get
            {
                return outputtype.IsTrigger ? new string[] {
                        Properties.Resources.EPID_Mode_Custom,
                        Properties.Resources.EPID_Mode_Handle,
                        Properties.Resources.EPID_Mode_Suitilize
                } : new string[] {
                        Properties.Resources.EPID_Mode_Custom,
                        Properties.Resources.EPID_Mode_Handle,
                    };
            }
        }

        public int RoundAmplify
        {
            set
            {
                if (isfreezed)
                    return;
                roundamplify = value;
                IvProp("RoundAmplify");
                ModifyMask |= Mask_Round;
            }
            get
            {
                return roundamplify;
            }
        }

        public int RoundInflict
        {
            set
            {
                if (isfreezed)
                    return;
                roundinflict = value;
                IvProp("RoundInflict");
                ModifyMask |= Mask_Round;
            }
            get
            {
                return roundinflict;
            }
        }

        /// <summary>
        /// Re-announces StabCheck_I and IsStabUserCheck, which are derived from this value.
        /// </summary>
        public Enum_EPIDStabCheck StabCheck
        {
            set
            {
                if (isfreezed)
                    return;
                stabcheck = value;
                IvProp("StabCheck");
                IvProp("StabCheck_I");
                IvProp("IsStabUserCheck");
                ModifyMask |= Mask_Round;
            }
            get
            {
                return stabcheck;
            }
        }

        /// <summary>
        /// An integer view for bindings. It writes through StabCheck, so the freeze check and
        /// Mask_Round still apply.
        /// </summary>
        public int StabCheck_I
        {
            set
            {
                StabCheck = (Enum_EPIDStabCheck)value;
            }
            get
            {
                return (int)StabCheck;
            }
        }

        public bool IsStabUserCheck { get { return stabcheck == Enum_EPIDStabCheck.User; } }

        public Enum_EPIDSelfAdjustStatus AdjustSt
        {
            set
            {
                if (isfreezed)
                    return;
                adjustst = value;
                IvProp("AdjustSt");
                IvProp("AdjustSt_I");
                ModifyMask |= Mask_Round;
            }

            get
            {
                return adjustst;
            }
        }

        /// <summary>
        /// An integer view of AdjustSt, routed through its setter for the same freeze and mask
        /// handling.
        /// </summary>
        public int AdjustSt_I
        {
            set
            {
                AdjustSt = (Enum_EPIDSelfAdjustStatus)value;
            }

            get
            {
                return (int)AdjustSt;
            }
        }

        public int SelfSt
        {
            set
            {
                _SetSelfSt(value);
            }
            get
            {
                return selfst;
            }
        }

        public int NSP
        {
            set
            {
                if (isfreezed)
                    return;
                nsp = value;
                IvProp("NSP");
                ModifyMask |= Mask_Self;
            }
            get
            {
                return nsp;
            }
        }

        public float SeOutAdj
        {
            set
            {
                if (isfreezed)
                    return;
                seoutadj = value;
                IvProp("SeOutAdj");
                ModifyMask |= Mask_Self;
            }
            get
            {
                return seoutadj;
            }
        }

        public IList<EPIDArg> Args { get { return args; } }
    }
}

namespace SolmeLin.Core.Models
{
    public partial class EPIDItem
    {
        /// <summary>
        /// Returns early when the flag does not change, so no duplicate notification is raised.
        /// </summary>
        protected void _SetIsFreezed(bool value)
        {
            if (isfreezed == value)
                return;
            isfreezed = value;
            IvProp("IsFreezed");
            // Setters skipped during the freeze raised no PropertyChanged, so a bound control may
            // still show what the user typed. Re-announcing each property makes views re-read the
            // stored values. Freezing itself announces only IsFreezed.
            if (!isfreezed)
            {
                IvProp("LoopIndex");
                IvProp("ArgStart");
                IvProp("Target");
                IvProp("Measure");
                IvProp("ModifyMask");
                IvProp("KB");
                IvProp("TS");
                IvProp("TI");
                IvProp("TD");
                IvProp("V0");
                IvProp("V1");
                IvProp("Direct");
                IvProp("SelfSt");
                IvProp("NSP");
                IvProp("OutputType");
                IvProp("OutputAddr");
                IvProp("Output");
                IvProp("CalcVolume");
                IvProp("CalcRange");
                IvProp("SeOutAdj");
                IvProp("PIDMode");
                IvProp("RoundAmplify");
                IvProp("RoundInflict");
                IvProp("StabCheck");
                IvProp("StabCheck_I");
                IvProp("IsStabUserCheck");
                IvProp("AdjustSt");
                IvProp("AdjustSt_I");
            }
        }

        /// <summary>
        /// V0 is the lower bound of V1's range and feeds the Duty0_S text, so both are
        /// re-announced.
        /// </summary>
        protected void _SetV0(float value)
        {
            if (isfreezed)
                return;
            v0 = value;
            ModifyMask |= Mask_Argument;
            IvProp("V0");
            IvProp("Duty0_S");
            IvProp("V1_LowRange");
        }
        /// <summary>
        /// V1 caps V0's range and feeds Duty1_S.
        /// </summary>
        protected void _SetV1(float value)
        {
            if (isfreezed)
                return;
            v1 = value;
            ModifyMask |= Mask_Argument;
            IvProp("V1");
            IvProp("Duty1_S");
            IvProp("V0_TopRange");
        }
        /// <summary>
        /// TS is V1's upper limit for trigger types and the denominator of both duty strings.
        /// </summary>
        protected void _SetTS(int value)
        {
            if (isfreezed)
                return;
            ts = value;
            ModifyMask |= Mask_Argument;
            IvProp("TS");
            IvProp("V1_TopRange");
            IvProp("Duty0_S");
            IvProp("Duty1_S");
        }
        /// <summary>
        /// Re-announces every status view derived from selfst.
        /// </summary>
        protected void _SetSelfSt(int value)
        {
            if (isfreezed)
                return;
            selfst = value;
            IvProp("SelfSt");
            IvProp("IsSeFin");
            IvProp("IsSeNow");
            IvProp("IsSeFail");
            IvProp("IsSeEn");
            IvProp("SeStText");
            IvProp("SeStForeground");
            ModifyMask |= Mask_Self;
        }

        public IList<EPIDOutputType> OutputTypes { get { return _OutputTypes; } }

        public EPIDOutputType OutputType
        {
            set
            {
                _SetOutputType(value);
            }
            get
            {
                return outputtype;
            }
        }

        public int OutputAddr
        {
            set
            {
                _SetOutputAddr(value);
            }
            get
            {
                return outputaddr;
            }
        }

        /// <summary>
        /// Setting the same instance returns early and keeps the current tuning. A real change goes
        /// through the public setters, so each reset is notified and marks Mask_Argument. Frozen
        /// items ignore the call entirely.
        /// </summary>
        protected void _SetOutputType(EPIDOutputType value)
        {
            if (isfreezed)
                return;
            if (outputtype == value)
                return;
            outputtype = value;
            IvProp("OutputType");
            OutputAddr = 0;
            // The tuning values are fully replaced by the default set that matches the new type,
            // not kept from before.
            if (outputtype.IsTrigger)
            {
                TS = TS_Default_T;
                KB = KB_Default_T;
                TI = TI_Default_T;
                TD = TD_Default_T;
                DZ = DZ_Default_T;
                V0 = V0_Default_T;
                V1 = V1_Default_T;
                CalcRange = CalcRange_Default_T;
            }
            else
            {
                TS = TS_Default;
                KB = KB_Default;
                TI = TI_Default;
                TD = TD_Default;
                DZ = DZ_Default;
                V0 = V0_Default;
                V1 = V1_Default;
                CalcRange = CalcRange_Default;
            }
            if (!outputtype.IsTrigger && PIDMode == (int)Enum_EPIDMode.Suitilize)
                PIDMode = 0;

            // The ranges depend on TS, V0, V1 and IsTrigger, and PIDModes depends on IsTrigger, so
            // all of them are refreshed after the resets.
            IvProp("V0_LowRange");
            IvProp("V0_TopRange");
            IvProp("V1_LowRange");
            IvProp("V1_TopRange");
            IvProp("PIDModes");
        }

        protected void _SetOutputAddr(int value)
        {
            if (isfreezed)
                return;
            outputaddr = value;
            IvProp("OutputAddr");
        }

        /// <summary>
        /// A radio-pair view of Direct. Setting IsDir0 to false yields Direct 1, and setting IsDir1
        /// to false yields Direct 0.
        /// </summary>
        public bool IsDir0
        {
            set
            {
                Direct = value ? 0 : 1;
            }
            get
            {
                return direct == 0;
            }
        }

        public bool IsDir1
        {
            set
            {
                Direct = value ? 1 : 0;
            }
            get
            {
                return direct == 1;
            }
        }
    }
}

namespace SolmeLin.Core.Models
{
    public partial class EPIDItem
    {
        /// <summary>
        /// The setter acts only on true, so a radio group unchecking this option leaves SelfSt
        /// untouched. The getter compares against the same enum value that the setter stores.
        /// </summary>
        public bool IsSeFin
        {
            set
            {
                if (value)
                    SelfSt = (int)Enum_EPIDSelfAdjustStatus.Complete;
            }
            get
            {
                return SelfSt == (int)Enum_EPIDSelfAdjustStatus.Complete;
            }
        }

        public bool IsSeNow
        {
            set
            {
                if (value)
                    SelfSt = (int)Enum_EPIDSelfAdjustStatus.Failed;
            }
            get
            {
                return SelfSt == (int)Enum_EPIDSelfAdjustStatus.Failed;
            }
        }

        public bool IsSeFail
        {
            set
            {
                if (value)
                    SelfSt = (int)Enum_EPIDSelfAdjustStatus.Running;
            }
            get
            {
                return SelfSt == (int)Enum_EPIDSelfAdjustStatus.Running;
            }
        }

        /// <summary>
        /// The getter is true only when SelfSt equals the literal 1. Setting true stores Failed and
        /// setting false stores Complete.
        /// </summary>
        public bool IsSeEn
        {
            set
            {
                SelfSt = value ? (int)Enum_EPIDSelfAdjustStatus.Failed :
                    (int)Enum_EPIDSelfAdjustStatus.Complete;
            }
            get
            {
                return SelfSt == 1;
            }
        }

        public bool OldSeEn
        {
            set
            {
                oldseen = value;
            }
            get
            {
                return oldseen;
            }
        }

        /// <summary>
        /// Re-read whenever _SetSelfSt runs. A SelfSt outside the three listed states shows an
        /// empty string.
        /// </summary>
        public string SeStText
        {
            get
            {
                switch (selfst)
                {
                    case (int)Enum_EPIDSelfAdjustStatus.Complete:
                        return Properties.Resources.EPID_Status_Complete;
                    case (int)Enum_EPIDSelfAdjustStatus.Failed:
                        return Properties.Resources.EPID_Status_Failed;
                    case (int)Enum_EPIDSelfAdjustStatus.Running:
                        return Properties.Resources.EPID_Status_Running;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Any unlisted SelfSt falls back to black.
        /// </summary>
        public Brush SeStForeground
        {
            get
            {
                switch (selfst)
                {
                    case (int)Enum_EPIDSelfAdjustStatus.Complete:
                        return System.Windows.Media.Brushes.Green;
                    case (int)Enum_EPIDSelfAdjustStatus.Failed:
                        return System.Windows.Media.Brushes.Black;
                    case (int)Enum_EPIDSelfAdjustStatus.Running:
                        return System.Windows.Media.Brushes.Red;
                    default:
                        return System.Windows.Media.Brushes.Black;
                }
            }
        }
    }
}

namespace SolmeLin.Core.Models
{
    public partial class EPIDItem
    {
        public EPIDTreeLoopItem Tree
        {
            get { return tree; }
            set
            {
                tree = value;
            }
        }

        public EPIDItemView View
        {
            get { return (EPIDItemView)view; }
            set
            {
                view = value;
            }
        }
        #region Thunks
        /// <summary>
        /// Bounds used by _SetLoopIndex; loop indexes run from 0 to 7.
        /// </summary>
        public int LoopIndex_LowRange { get { return 0; } }
        public int LoopIndex_TopRange
        {
            get
            {
                var proj = App.IFParent.Project;
                return 7;
            }
        }
        /// <summary>
        /// V0 is kept within 0..V1, and V1 within V0..TS for trigger types or V0..65535 otherwise.
        /// </summary>
        public float V0_LowRange { get { return 0.0f; } }
        public float V0_TopRange { get { return V1; } }
        public float V1_LowRange { get { return V0; } }
        public float V1_TopRange { get { return outputtype.IsTrigger ? TS : 65535.0f; } }
        #endregion
        public ValueModel VM_ArgStart { get { return vm_argstart; } }

        public ValueModel VM_Target { get { return vm_target; } }

        public ValueModel VM_Measure { get { return vm_measure; } }

        public ValueModel VM_Output { get { return vm_output; } }

        /// <summary>
        /// v0 is a float, so the division is done in floating point. For example, v0 = 250 and ts =
        /// 1000 gives "25.00 %".
        /// </summary>
        public string Duty0_S { get { return string.Format("{0:f2} %", v0 / ts * 100.0f); } }

        public string Duty1_S { get { return string.Format("{0:f2} %", v1 / ts * 100.0f); } }
    }

    public partial class EPIDItem
    {
        /// <summary>
        /// Moves this item to a free loop index in the parent's Items. It needs a non-null parent,
        /// because parent.Items is dereferenced. Out-of-range requests are ignored without a
        /// notification.
        /// </summary>
        protected void _SetLoopIndex(int value)
        {
            if (isfreezed)
                return;
            if (loopindex == value)
                return;
            if (value < LoopIndex_LowRange || value > LoopIndex_TopRange)
                return;
            // When another item already holds the requested index, the search steps away from the
            // current index. For example, with the current index at 2, a request for 5 where 5 is
            // taken tries 6, then 7.
            var item = parent.Items.FirstOrDefault(_item => _item != this && _item.LoopIndex == value);
            while (item != null)
            {
                value = value < loopindex ? value - 1 : value + 1;
                // No free slot was found in that direction, for example when moving down from 2 to
                // 1 while both 1 and 0 are taken. Raising LoopIndex makes the binding re-read the
                // unchanged value.
                if (value < LoopIndex_LowRange || value > LoopIndex_TopRange)
                {
                    IvProp("LoopIndex");
                    return;
                }
                item = parent.Items.FirstOrDefault(_item => _item != this && _item.LoopIndex == value);
            }
            loopindex = value;
            IvProp("LoopIndex");
            ModifyMask |= Mask_Base;
        }

        /// <summary>
        /// EPIDArg addresses are derived from the argument start, so each arg re-announces its
        /// Addr.
        /// </summary>
        protected void _SetArgStart(int value)
        {
            if (isfreezed)
                return;
            argstart = value;
            IvProp("ArgStart");
            ModifyMask |= Mask_ArgStart;
            foreach (var item in args)
            {
                item.IvProp("Addr");
            }
        }
    }
}

namespace SolmeLin.Core.Models
{
    public partial class EPIDItem
    {
        /// <summary>
        /// BinaryWriter stores every int and float as 4 little-endian bytes.
        /// </summary>
        public void Save(System.IO.BinaryWriter bw)
        {
            // The record is the name length, the name bytes, then fixed 4-byte fields in exactly
            // the order Load reads them. Any change here must be made in Load too, or older files
            // will misread.
            bw.Write(name.GetLength());
            bw.Write(name.GetBytes(false));
            bw.Write(target);
            bw.Write(measure);
            bw.Write((int)outputtype.E);
            bw.Write(outputaddr);
            bw.Write(loopindex);
            bw.Write(argstart);
            bw.Write(direct);
            bw.Write(selfst);
            bw.Write(nsp);
            bw.Write(kb);
            bw.Write(ti);
            bw.Write(td);
            bw.Write(dz);
            bw.Write(ts);
            bw.Write(v0);
            bw.Write(v1);
            bw.Write(modifymask);
            bw.Write(calcvolume);
            bw.Write(calcrange);
            bw.Write(seoutadj);
            bw.Write((int)ctrlmode);
            bw.Write(pidmode);
            bw.Write((int)stabcheck);
            bw.Write((int)adjustst);
            bw.Write(ci);
            bw.Write(cd);
            bw.Write(roundamplify);
            bw.Write(roundinflict);
        }

        /// <summary>
        /// Fills the fields directly. This raises no notifications, ignores the freeze, and
        /// restores the saved modifymask.
        /// </summary>
        public void Load(System.IO.BinaryReader br)
        {
            var length = br.ReadInt32();
            // Rejects a negative name length. On seekable streams it also rejects a length longer
            // than the bytes left. Non-seekable streams get only the sign check.
            if (length < 0 || (br.BaseStream.CanSeek && length > br.BaseStream.Length - br.BaseStream.Position))
                throw new System.IO.InvalidDataException();
            var bytes = br.ReadBytes(length);
            name = bytes.ParseToString(false);
            target = br.ReadInt32();
            measure = br.ReadInt32();
            Enum_EPIDOutputType otenum = (Enum_EPIDOutputType)br.ReadInt32();
            // An output type value that matches no entry leaves outputtype null, and Output and
            // PIDModes would then throw.
            outputtype = _OutputTypes.FirstOrDefault(ot => ot.E == otenum);
            outputaddr = br.ReadInt32();
            loopindex = br.ReadInt32();
            argstart = br.ReadInt32();
            direct = br.ReadInt32();
            selfst = br.ReadInt32();
            nsp = br.ReadInt32();
            kb = br.ReadSingle();
            ti = br.ReadSingle();
            td = br.ReadSingle();
            dz = br.ReadSingle();
            ts = br.ReadInt32();
            v0 = br.ReadSingle();
            v1 = br.ReadSingle();
            modifymask = br.ReadInt32();
            calcvolume = br.ReadInt32();
            calcrange = br.ReadSingle();
            seoutadj = br.ReadSingle();
            ctrlmode = (Enum_PIDControl)br.ReadInt32();
            pidmode = br.ReadInt32();
            stabcheck = (Enum_EPIDStabCheck)br.ReadInt32();
            adjustst = (Enum_EPIDSelfAdjustStatus)br.ReadInt32();
            ci = br.ReadSingle();
            cd = br.ReadSingle();
            roundamplify = br.ReadInt32();
            roundinflict = br.ReadInt32();
        }
    }

    public partial class EPIDItem
    {
        /// <summary>
        /// Copies into the header most of the fields that the binary Save writes. ci, cd,
        /// roundamplify and roundinflict are not carried by any header.
        /// </summary>
        public void Save(EPIDItemHeader header)
        {
            header.AllocHeaderString(0, name);
            header.dwTarget = target;
            header.dwMeasure = measure;
            header.dwOutputType = (int)outputtype.E;
            header.dwOutputAddr = outputaddr;
            header.dwLoop = loopindex;
            header.dwArgStart = argstart;
            header.dwDir = direct;
            header.dwSelf = selfst;
            header.dwNSP = nsp;
            header.fKB = kb;
            header.fTI = ti;
            header.fTD = td;
            header.fDZ = dz;
            header.dwTS = ts;
            header.fV0 = v0;
            header.fV1 = v1;
            header.dwCalcVolume = calcvolume;
            header.fCalcRange = calcrange;
            header.dwModifyMask = modifymask;
            header.fSeOutAdj = seoutadj;
            header.dwCtrlMode = (int)ctrlmode;
            // Only the version-2.3.15 header type has the mode, stability check and adjust status
            // fields. With other headers, those three values are skipped here and left unchanged
            // by Load.
            if (header is EPIDItemHeader_Version_2_3_15)
            {
                var header2 = header as EPIDItemHeader_Version_2_3_15;
                header2.dwPIDMode = pidmode;
                header2.dwStabCheck = (int)stabcheck;
                header2.dwAdjustStatus = (int)adjustst;
            }
        }

        /// <summary>
        /// Like the binary Load, this writes fields directly without notifications or the freeze
        /// check.
        /// </summary>
        public void Load(EPIDItemHeader header)
        {
            var otenum = (Enum_EPIDOutputType)header.dwOutputType;
            name = FileFormat.GetString(header.spName);
            target = header.dwTarget;
            measure = header.dwMeasure;
            outputaddr = header.dwOutputAddr;
            outputtype = _OutputTypes.FirstOrDefault(ot => ot.E == otenum);
            loopindex = header.dwLoop;
            argstart = header.dwArgStart;
            direct = header.dwDir;
            selfst = header.dwSelf;
            nsp = header.dwNSP;
            kb = header.fKB;
            ti = header.fTI;
            td = header.fTD;
            dz = header.fDZ;
            ts = header.dwTS;
            v0 = header.fV0;
            v1 = header.fV1;
            calcvolume = header.dwCalcVolume;
            calcrange = header.fCalcRange;
            modifymask = header.dwModifyMask;
            seoutadj = header.fSeOutAdj;
            ctrlmode = (Enum_PIDControl)header.dwCtrlMode;
            if (header is EPIDItemHeader_Version_2_3_15)
            {
                var header2 = header as EPIDItemHeader_Version_2_3_15;
                pidmode = header2.dwPIDMode;
                stabcheck = (Enum_EPIDStabCheck)header2.dwStabCheck;
                adjustst = (Enum_EPIDSelfAdjustStatus)header2.dwAdjustStatus;
            }
        }
    }

    public partial class EPIDItem
    {
        /// <summary>
        /// The copy gets its own args and ValueModels, registered with _parent by the constructor.
        /// Only the setting fields are copied from this item.
        /// </summary>
        public EPIDItem Clone(EPIDModel _parent)
        {
            var _item = new EPIDItem(_parent);
            _item.Load(this);
            return _item;
        }

        /// <summary>
        /// A direct field copy. It skips the freeze check and notifications, and leaves the freeze
        /// flag, views, tree, args and ValueModels as they were.
        /// </summary>
        public void Load(EPIDItem that)
        {
            name = that.name;
            target = that.target;
            measure = that.measure;
            outputtype = that.outputtype;
            outputaddr = that.outputaddr;
            output = that.output;
            target = that.target;
            loopindex = that.loopindex;
            argstart = that.argstart;
            direct = that.direct;
            selfst = that.selfst;
            nsp = that.nsp;
            kb = that.kb;
            ti = that.ti;
            ci = that.ci;
            td = that.td;
            cd = that.cd;
            dz = that.dz;
            ts = that.ts;
            v0 = that.v0;
            v1 = that.v1;
            modifymask = that.modifymask;
            calcvolume = that.calcvolume;
            calcrange = that.calcrange;
            seoutadj = that.seoutadj;
            ctrlmode = that.ctrlmode;
            pidmode = that.pidmode;
            roundamplify = that.roundamplify;
            roundinflict = that.roundinflict;
            stabcheck = that.stabcheck;
            adjustst = that.adjustst;
        }
    }
}

namespace SolmeLin.Core.Models
{
    public partial class EPIDItem
    {
        /// <summary>
        /// Decodes a device parameter block of at least 80 bytes; the last field read ends at
        /// offset 80. The caller's array is modified in place by the byte swap.
        /// </summary>
        public unsafe void ReadArgs(byte[] d)
        {
            if (d == null)
                throw new ArgumentNullException("d");
            if (d.Length < 80)
                throw new ArgumentException("d");
            // Swaps the two bytes of every 16-bit word. The fixed-offset reads below then use the
            // machine's own byte order. An odd trailing byte is left as it is.
            for (int i = 0; i + 1 < d.Length; i += 2)
            {
                var b = d[i];
                d[i] = d[i + 1];
                d[i + 1] = b;
            }

            // Every value goes through its public setter. A frozen item ignores the block, and an
            // unfrozen one gets notifications plus Argument, Round and Self mask bits.
            fixed (byte* p = &d[0])
            {
                TS = *(int*)(p + 00);
                KB = *(float*)(p + 04);
                TI = *(float*)(p + 08);
                CI = *(float*)(p + 12);
                TD = *(float*)(p + 16);
                CD = *(float*)(p + 20);
                DZ = *(float*)(p + 24);
                V1 = *(float*)(p + 28);
                V0 = *(float*)(p + 32);
                // The word at offset 36 packs several flags. Bit 0 is Direct, bits 1-2 are
                // CtrlMode, and bit 3 is StabCheck. For example, 11 (0b1011) gives Direct 1,
                // CtrlMode 1 and StabCheck 1.
                Direct = *(int*)(p + 36) & 0b00000000_00000000_00000000_00000001;
                CtrlMode = (Enum_PIDControl)((*(int*)(p + 36) & 0b00000000_00000000_00000000_00000110) >> 1);
                StabCheck = (Enum_EPIDStabCheck)((*(int*)(p + 36) & 0b00000000_00000000_00000000_00001000) >> 3);
                CalcVolume = *(int*)(p + 40);
                CalcRange = *(float*)(p + 44);
                // These three are read as 16-bit values; bytes not named in this block are not
                // read.
                PIDMode = *(ushort*)(p + 50);
                AdjustSt = (Enum_EPIDSelfAdjustStatus)(*(ushort*)(p + 52));
                SelfSt = *(ushort*)(p + 68);
                NSP = *(int*)(p + 72);
                SeOutAdj = *(float*)(p + 76);
            }
        }
    }

    public partial class EPIDItem
    {
        /// <summary>
        /// Takes all four editors out of the ValueManager before changing them and adds them back
        /// afterwards. vm_output is recreated so that its format matches the current output type.
        /// </summary>
        public void UpdateVM()
        {
            parent?.ValueManager?.Remove(vm_argstart);
            parent?.ValueManager?.Remove(vm_target);
            parent?.ValueManager?.Remove(vm_measure);
            parent?.ValueManager?.Remove(vm_output);
            vm_output?.Dispose();
            vm_output = new ValueModel(parent, outputtype.IsTrigger ? VF_Output_YM : VF_Output_D);
            // Each Text assignment is wrapped on its own, so an address the ValueModel rejects
            // does not stop the others from being set or re-registered. For example, argstart 100
            // becomes "D100".
            try
            {
                vm_argstart.Text = string.Format("D{0}", argstart);
            }
            catch (Exception)
            {

            }
            try
            {
                vm_measure.Text = string.Format("D{0}", measure);
            }
            catch (Exception)
            {

            }
            try
            {
                vm_target.Text = string.Format("D{0}", target);
            }
            catch (Exception)
            {

            }
            try
            {
                vm_output.Text = Output;
            }
            catch (Exception)
            {

            }
            parent?.ValueManager?.Add(vm_argstart);
            parent?.ValueManager?.Add(vm_target);
            parent?.ValueManager?.Add(vm_measure);
            parent?.ValueManager?.Add(vm_output);
        }
    }

    public partial class EPIDItem
    {
        #region Events
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised synchronously on the calling thread for every property name passed in.
        /// </summary>
        protected void IvProp(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }
        #endregion
    }

}
