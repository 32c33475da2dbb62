/*
 * Describes one parameter of an EPID block for display: from its enum value and parent item it
 * gives a localized name, a unit or helper hint, the D register address relative to the parent's
 * ArgStart, and a data type label. Every property is computed on read from the enum and the
 * parent, and PropertyChanged is raised only through IvProp. Dispose drops the parent link, after
 * which Addr can no longer be read for any listed parameter.
 */
using System;
using System.ComponentModel;
using LanguageResources = SolmeLin.Properties.Resources;

namespace SolmeLin.Core.Models
{
    public class EPIDArg : IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Which parameter this is; fixed at construction, it selects the result of every switch
        /// below.
        /// </summary>
        private Enum_EPIDArg e;
        /// <summary>
        /// Owning item, whose ArgStart is the base register for Addr; Dispose sets it to null.
        /// </summary>
        private EPIDItem parent;
        public EPIDArg(EPIDItem _parent, Enum_EPIDArg _e) { parent = _parent; e = _e; }
        /// <summary>
        /// Only clears the parent link; event subscribers are not removed.
        /// </summary>
        public void Dispose() { parent = null; }


        /// <summary>
        /// 返回该PID类型 2018-8-14
        /// </summary>
        public Enum_EPIDArg E { get { return e; } }
        /// <summary>
        /// 返回父级结构 2018-09-07
        /// </summary>
        public EPIDItem Parent { get { return parent; } }
        /// <summary>
        /// 返回该PID类型名称 2018-09-07
        /// </summary>
        public string Name
        {
            get
            {
                // Res0 and Res1 share the reserved label; values not listed give an empty string.
                switch (e)
                {
                    case Enum_EPIDArg.TS: return LanguageResources.EPID_SamplePeriod;
                    case Enum_EPIDArg.KP: return LanguageResources.EPID_RateBenefit;
                    case Enum_EPIDArg.TI: return LanguageResources.EPID_TI;
                    case Enum_EPIDArg.TD: return LanguageResources.EPID_TD;
                    case Enum_EPIDArg.DZ: return LanguageResources.EPID_DeadZone;
                    case Enum_EPIDArg.CI: return LanguageResources.EPID_CI;
                    case Enum_EPIDArg.CD: return LanguageResources.EPID_CD;
                    case Enum_EPIDArg.V1: return LanguageResources.EPID_V1;
                    case Enum_EPIDArg.V0: return LanguageResources.EPID_V0;
                    case Enum_EPIDArg.PIDConfig: return LanguageResources.EPID_PIDConfig;
                    case Enum_EPIDArg.SeSt: return LanguageResources.EPID_SelfAdjust;
                    case Enum_EPIDArg.SeNp: return LanguageResources.EPID_SelfAdjustTimeout;
                    case Enum_EPIDArg.Res0:
                    case Enum_EPIDArg.Res1: return LanguageResources.EPID_Reserved;
                    case Enum_EPIDArg.CalcVolume: return LanguageResources.EPID_CalcVolume;
                    case Enum_EPIDArg.CalcRange: return LanguageResources.EPID_CalcRange;
                    case Enum_EPIDArg.ErrorCode: return LanguageResources.EPID_ErrorCode;
                    case Enum_EPIDArg.PIDMode: return LanguageResources.EPID_PIDMode;
                    case Enum_EPIDArg.AdjustStatus: return LanguageResources.EPID_AdjustStatus;
                    default: return string.Empty;
                }
            }
        }
        /// <summary>
        /// 返回该PID类型提示 2018-09-07
        /// </summary>
        public string Hint
        {
            get
            {
                // Only time and helper parameters get a hint: TS, TI and TD show the millisecond
                // hint and SeNp the minute hint; all others return an empty string.
                switch (e)
                {
                    case Enum_EPIDArg.TS:
                    case Enum_EPIDArg.TI:
                    case Enum_EPIDArg.TD: return LanguageResources.EPID_Hint_Ms;
                    case Enum_EPIDArg.SeNp: return LanguageResources.EPID_Hint_Minute;
                    case Enum_EPIDArg.PIDConfig:
                    case Enum_EPIDArg.CalcVolume:
                    case Enum_EPIDArg.ErrorCode: return LanguageResources.EPID_Hint_Helper;
                    case Enum_EPIDArg.AdjustStatus: return LanguageResources.EPID_Hint_AdjustStatus;
                    default: return string.Empty;
                }
            }
        }
        /// <summary>
        /// 返回该PID类型的数据地址 2018-09-07
        /// </summary>
        public string Addr
        {
            get
            {
                // Offsets mostly advance by two, and by one from ErrorCode to AdjustStatus.
                // Example: with ArgStart 100, TS is D100, KP D102, PIDMode D125 and SeNp D136.
                switch (e)
                {
                    case Enum_EPIDArg.TS: return string.Format("D{0}", parent.ArgStart);
                    case Enum_EPIDArg.KP: return string.Format("D{0}", parent.ArgStart + 2);
                    case Enum_EPIDArg.TI: return string.Format("D{0}", parent.ArgStart + 4);
                    case Enum_EPIDArg.CI: return string.Format("D{0}", parent.ArgStart + 6);
                    case Enum_EPIDArg.TD: return string.Format("D{0}", parent.ArgStart + 8);
                    case Enum_EPIDArg.CD: return string.Format("D{0}", parent.ArgStart + 10);
                    case Enum_EPIDArg.DZ: return string.Format("D{0}", parent.ArgStart + 12);
                    case Enum_EPIDArg.V1: return string.Format("D{0}", parent.ArgStart + 14);
                    case Enum_EPIDArg.V0: return string.Format("D{0}", parent.ArgStart + 16);
                    case Enum_EPIDArg.PIDConfig: return string.Format("D{0}", parent.ArgStart + 18);
                    case Enum_EPIDArg.CalcVolume: return string.Format("D{0}", parent.ArgStart + 20);
                    case Enum_EPIDArg.CalcRange: return string.Format("D{0}", parent.ArgStart + 22);
                    case Enum_EPIDArg.ErrorCode: return string.Format("D{0}", parent.ArgStart + 24);
                    case Enum_EPIDArg.PIDMode: return string.Format("D{0}", parent.ArgStart + 25);
                    case Enum_EPIDArg.AdjustStatus: return string.Format("D{0}", parent.ArgStart + 26);
                    // Only the two reserved entries return a D-to-D range rather than a single
                    // register name.
                    case Enum_EPIDArg.Res0: return string.Format("D{0}~D{1}", parent.ArgStart + 27, parent.ArgStart + 33);
                    case Enum_EPIDArg.SeSt: return string.Format("D{0}", parent.ArgStart + 34);
                    case Enum_EPIDArg.SeNp: return string.Format("D{0}", parent.ArgStart + 36);
                    case Enum_EPIDArg.Res1: return string.Format("D{0}~D{1}", parent.ArgStart + 40, parent.ArgStart + 49);
                    default: return string.Empty;
                }
            }
        }
        /// <summary>
        /// 返回该PID类型的数据类型
        /// </summary>
        public string Type
        {
            get
            {
                // Groups parameters under the labels float, word, dword and hex; Res0, Res1 and
                // unknown values give an empty string.
                switch (e)
                {
                    case Enum_EPIDArg.KP:
                    case Enum_EPIDArg.TI:
                    case Enum_EPIDArg.CI:
                    case Enum_EPIDArg.TD:
                    case Enum_EPIDArg.CD:
                    case Enum_EPIDArg.DZ:
                    case Enum_EPIDArg.V1:
                    case Enum_EPIDArg.V0:
                    case Enum_EPIDArg.CalcRange: return "float";
                    case Enum_EPIDArg.PIDMode:
                    case Enum_EPIDArg.AdjustStatus:
                    case Enum_EPIDArg.SeSt: return "word";
                    case Enum_EPIDArg.TS:
                    case Enum_EPIDArg.CalcVolume:
                    case Enum_EPIDArg.SeNp: return "dword";
                    case Enum_EPIDArg.PIDConfig:
                    case Enum_EPIDArg.ErrorCode:return "hex";
                    default: return string.Empty;
                }
            }
        }

        /// <summary>
        /// Lets owners raise PropertyChanged for a named property, since none of the computed
        /// properties here raise it on their own.
        /// </summary>
        public void IvProp(string name) { PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name)); }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
