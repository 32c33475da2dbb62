namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// Tree node kinds for the PID dialog; Round comes before Argument here, the reverse of
    /// Enum_EPIDItemShow, so map the two by name.
    /// </summary>
    public enum Enum_EPIDTreeItemType : int
    {
        /// <summary>
        /// 根目录
        /// </summary>
        LoopDirectory,

        /// <summary>
        /// 完成
        /// </summary>
        Finish,

        /// <summary>
        /// 基本参数
        /// </summary>
        Base,

        /// <summary>
        /// 轮动参数
        /// </summary>
        Round,

        /// <summary>
        /// 目前阻抗参数
        /// </summary>
        Argument,

        /// <summary>
        /// 自调整
        /// </summary>
        Self,

        /// <summary>
        /// 自调整启动参数
        /// </summary>
        ArgStart
    }
}
