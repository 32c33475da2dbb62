/*
 * Carries the instruction type chosen in a selection to handlers of an EventArgs-based event, as a
 * read-only value fixed when the arguments are constructed.
 */
using SolmeLin.Core.Models;
using System;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// 指令选择事件的参数
    /// </summary>
    public class InstructionSelectEventArgs : EventArgs
    {
        private LadderUnitModel.Types type;
        /// <summary>
        /// 获取选择的指令类型
        /// </summary>
        public LadderUnitModel.Types Type => type;

        public InstructionSelectEventArgs(LadderUnitModel.Types _type)
        {
            type = _type;
        }
    }
}
