/*
 * Wraps network models and inside comments as combo-box items whose display text comes from
 * ToString. A network item shows its ID with its brief, or a resource label with the ID when the
 * brief is empty. An inside item shows its comment text or, when that text is empty, a placeholder
 * that gives the 1-based position.
 */
using SolmeLin.Core.Models;
using System;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// 存储下拉框的网络显示项
    /// </summary>
    public class LadderNetworkCommentEditItem
    {
        private LadderNetworkModel core;
        /// <summary>
        /// 获取梯形图网络模型
        /// </summary>
        public LadderNetworkModel Core => core;
        public LadderNetworkCommentEditItem(LadderNetworkModel _core)
        {
            core = _core;
        }
        public override string ToString()
        {
            // With ID 3 and brief "Start" this gives "3-Start"; with no brief it gives the Network
            // resource string, a space and 3.
            return string.IsNullOrEmpty(core.Brief) ?
                String.Format("{0} {1}", Properties.Resources.Network, core.ID) : //如果没有简述
                String.Format("{0}-{1}",core.ID, core.Brief);//简述
        }
    }
    /// <summary>
    /// 存储下拉框中内部注释的显示项
    /// </summary>
    public class LadderInsideCommentEditItem
    {
        private LadderLineComment linecmt;
        private LadderUnitComment unitcmt;
        /// <summary>
        /// 获取或设置行注释
        /// </summary>
        public LadderLineComment LineCmt { get => linecmt; set => linecmt = value; }
        /// <summary>
        /// 获取或设置单元注释
        /// </summary>
        public LadderUnitComment UnitCmt { get => unitcmt; set => unitcmt = value; }
        public override string ToString()
        {
            // A line comment takes precedence over a unit comment. Y and X are shown plus one, so
            // a unit comment at Y 0, X 2 reads as row 1, column 3. With neither set, a new-comment
            // placeholder is shown.
            if (LineCmt != null)
                return LineCmt.Text.Length <= 0 ?
                    String.Format("(第{0}行行注释)",LineCmt.Y+1) :
                    LineCmt.Text;
            else if (UnitCmt != null)
                return UnitCmt.Text.Length <= 0 ?
                    String.Format("(第{0}行第{1}列的单元注释)",UnitCmt.Y+1,UnitCmt.X+1) :
                    UnitCmt.Text;
            else
                return "<新建内部注释>";
        }
    }
}
