/*
 * Wraps an EPID output kind (D, M or Y) and answers questions about it: a localized label, whether
 * it is a bit target, the number base of its addresses and its address limits. The limits are read
 * from the current project's PLC device on every call. LowRange comes from the normal range, and
 * TopRange comes from the extended one, taking its End minus one.
 */
using LanguageResources = SolmeLin.Properties.Resources;
using SolmeLin.Utility;
using SolmeLin.Device;

namespace SolmeLin.Core.Models
{
    public class EPIDOutputType
    {
        private Enum_EPIDOutputType e;
        public EPIDOutputType(Enum_EPIDOutputType _e) { e = _e; }
        /// <summary>
        /// 返回该类型的描述 2018-10-2
        /// </summary>
        public override string ToString()
        {
            switch (e)
            {
                case Enum_EPIDOutputType.D: return LanguageResources.EPID_OutputType_D;
                case Enum_EPIDOutputType.M: return LanguageResources.EPID_OutputType_M;
                case Enum_EPIDOutputType.Y: return LanguageResources.EPID_OutputType_Y;
                // Kinds other than D, M and Y fall back to the type name from object.ToString.
                default: return base.ToString();
            }
        }
        /// <summary>
        /// 返回类型枚举 2018-10-2
        /// </summary>
        public Enum_EPIDOutputType E{ get { return e; } }

        /// <summary>
        /// 获取输出值范围的下限 2018-10-2
        /// </summary>
        public int LowRange { get { return (int)GetRange().Start; } }
        /// <summary>
        /// 获取输出值范围的上限 2018-10-2
        /// </summary>
        public int TopRange { get { return (int)GetERange().End - 1; } }
        /// <summary>
        /// 返回输出值中表现为整数的进制 2018-10-2
        /// </summary>
        public int NumberBase { get { return e == Enum_EPIDOutputType.Y ? 8 : 10; } }
        /// <summary>
        /// 返回输出值是否触发器 2018-10-2
        /// </summary>
        public bool IsTrigger { get { return e == Enum_EPIDOutputType.Y || e == Enum_EPIDOutputType.M; } }
        /// <summary>
        /// 获取输出值范围 2018-10-2
        /// </summary>
        public IntRange GetRange()
        {
            // App.IFParent.Project must be set here, because the device is read afresh on every
            // call rather than cached.
            var plcdevice = App.IFParent.Project.PLCDevice;
            switch (e)
            {
                case Enum_EPIDOutputType.D: return plcdevice.DRange;
                case Enum_EPIDOutputType.M: return plcdevice.MRange;
                case Enum_EPIDOutputType.Y: return plcdevice.YRange;
                default: return default(IntRange);
            }
        }
        /// <summary>
        /// 获取输出值的扩展范围 2018-10-2
        /// </summary>
        public IntRange GetERange()
        {
            var plcdevice = App.IFParent.Project.PLCDevice;
            switch (e)
            {
                case Enum_EPIDOutputType.D: return plcdevice.DRange;
                case Enum_EPIDOutputType.M: return plcdevice.MRange;
                // This is the only case that differs from GetRange, so for Y the top limit comes
                // from EYRange while LowRange still starts from YRange.
                case Enum_EPIDOutputType.Y: return plcdevice.EYRange;
                default: return default(IntRange);
            }
        }
    }
}
