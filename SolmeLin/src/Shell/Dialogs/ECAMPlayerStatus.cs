namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// 动画播放器播放状态
    /// </summary>
    public enum ECAMPlayerStatus
    {
        /// <summary>
        /// 停止状态
        /// </summary>
        Stop = 0,
        /// <summary>
        /// 运行状态
        /// </summary>
        Run = 1,
        /// <summary>
        /// 暂停状态
        /// </summary>
        Pause = 2
    };
}
