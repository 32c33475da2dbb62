/*
 * Marks where an SFC chart ends. It is a unit of type End whose only state of its own is Up, the
 * route leading into it, which stays null until that route is linked.
 */
using System;
using SolmeLin.Core.Files;
using System.Windows;
using SolmeLin.Shell.Properties;
using SolmeLin.Shell.Models;
using SolmeLin.Utility;

namespace SolmeLin.Core.Models
{
    public class SFCEndModel : SFCUnitModel
    {
        #region fields
        private SFCRouteModel up;
        #endregion

        public SFCEndModel(SFCLadderModel _parent)
            : base(_parent)
        {
            up = null;
        }

        public override Types Type
        {
            get { return Types.End; }
        }

        public SFCRouteModel Up
        {
            get
            {
                return up;
            }
            set
            {
                up = value;
            }
        }
    }
}
