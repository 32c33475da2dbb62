namespace SolmeLin.Core.Models
{
    /// <summary>
    /// Kind of change reported for a ladder unit; UPDATE covers connection and text changes, while
    /// comment edits use UPDATE_COMMENT.
    /// </summary>
    public enum LadderUnitAction
    {
        /// <summary>
        /// 添加(添加新单元)
        /// </summary>
        ADD,

        /// <summary>
        /// 移除(移除单元)
        /// </summary>
        REMOVE,

        /// <summary>
        /// 移动(单元内数据的移动)
        /// </summary>
        MOVE,

        /// <summary>
        /// 更新(单元断开、连接属性或文字变化)
        /// </summary>
        UPDATE,

        /// <summary>
        /// (单元注释)
        /// </summary>
        UPDATE_COMMENT
    }
}
