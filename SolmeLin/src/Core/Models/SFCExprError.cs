/*
 * Holds one expression error as a message plus the position it refers to, set once in the
 * constructor and exposed only through read-only getters, so an instance never changes after
 * creation.
 */
using System;

namespace SolmeLin.Core.Models
{
    public class SFCExprError
    {
        #region Constructor

        /// <summary>
        /// When the caller passes no length it stays 0, so an error can mark a single position
        /// rather than a span.
        /// </summary>
        public SFCExprError(string _message, int _index, int _length = 0)
        {
            message = _message;
            index = _index;
            length = _length;
        }
        #endregion

        #region Members

        /// <summary>
        /// 错误信息
        /// </summary>
        private string message;
        /// <summary>
        /// 错误位置
        /// </summary>
        private int index;
        private int length;
        #endregion

        #region Properties

        public string Message
        {
            get { return message; }
        }

        public int Index
        {
            get { return index; }
        }

        public int Length
        {
            get { return length; }
        }

        #endregion
    }
}
