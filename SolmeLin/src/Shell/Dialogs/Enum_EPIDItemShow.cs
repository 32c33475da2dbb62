namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// Panel selection for the PID dialog; its order differs from Enum_EPIDTreeItemType, so the two
    /// cannot be cast into each other.
    /// </summary>
    public enum Enum_EPIDItemShow : int
    {
        /// <summary>
        /// 基本参数
        /// </summary>
        Base,

        /// <summary>
        /// 目前阻抗参数
        /// </summary>
        Argument,

        /// <summary>
        /// 轮动参数
        /// </summary>
        Round,

        /// <summary>
        /// 自调整者参数
        /// </summary>
        Self,

        /// <summary>
        /// 自调整启动参数
        /// </summary>
        ArgStart,

        /// <summary>
        /// 不显示任何模块
        /// </summary>
        None
    }
}
