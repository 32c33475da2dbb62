/*
 * An immutable entry that pairs a base type, a sub-type, a display name and an image file name,
 * all fixed by the constructor. ToString returns Name, so controls that show items as text display
 * the name.
 */
using SolmeLin.Core.Models;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SolmeLin.Shell.Dialogs
{
    public class SFCUnitTypeItem
    {
        private SFCUnitModel.Types basetype;

        public SFCUnitModel.Types BaseType { get { return basetype; } }

        private SFCUnitDialog.SubTypes subtype;

        public SFCUnitDialog.SubTypes SubType { get { return subtype; } }

        private string name;

        public string Name { get { return name; } }

        private string imagesource;

        /// <summary>
        /// Places the stored file name under the SFC image folder; for example "x.png" gives
        /// "/Resources/Image/SFC/x.png".
        /// </summary>
        public string ImageSource { get { return string.Format("/Resources/Image/SFC/{0:s}", imagesource); } }

        public override string ToString()
        {
            return Name;
        }

        public SFCUnitTypeItem(SFCUnitModel.Types _basetype, SFCUnitDialog.SubTypes _subtype, string _name, string _imagesource)
        {
            basetype = _basetype;
            subtype = _subtype;
            name = _name;
            imagesource = _imagesource;
        }
    }
}
