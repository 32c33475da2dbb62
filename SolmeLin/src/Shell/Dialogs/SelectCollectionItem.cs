/*
 * Wraps any model object as a selectable list entry with a name, a description and brushes that
 * follow its selection state. Text and SubText choose what to show by testing the object against
 * four known model types, falling back to ToString and an empty string. Setting IsSelected raises
 * change notices for itself and the three brush properties, so the bound colours update together.
 */
using SolmeLin.Core.Models;
using System.ComponentModel;
using System.Windows.Media;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// 可选择集合中的显示项
    /// </summary>
    public class SelectCollectionItem : INotifyPropertyChanged
    {
        private object core;
        private bool isselected;

        public SelectCollectionItem(object _core)
        {
            core = _core;
        }

        /// <summary>
        /// 获取对应的模型
        /// </summary>
        public object Core => core;
        /// <summary>
        /// 获取显示的名称
        /// </summary>
        public string Text
        {
            get
            {
                // The first matching type in this order supplies the name; any other object falls
                // back to its ToString.
                if (core is LadderUnitFormat)
                    return ((LadderUnitFormat)core).Name;
                if (core is LadderDiagramModel)
                    return ((LadderDiagramModel)core).Name;
                if (core is FuncModel)
                    return ((FuncModel)core).Name;
                if (core is ModbusModel)
                    return ((ModbusModel)core).Name;
                return core.ToString();
            }
        }
        /// <summary>
        /// 获取显示的描述
        /// </summary>
        public string SubText
        {
            get
            {
                // Each type supplies its description from a differently named member: Describe,
                // Description or Comment.
                if (core is LadderUnitFormat)
                    return ((LadderUnitFormat)core).Describe;
                if (core is LadderDiagramModel)
                    return ((LadderDiagramModel)core).Description;
                if (core is FuncModel)
                    return ((FuncModel)core).Comment;
                if (core is ModbusModel)
                    return ((ModbusModel)core).Comment;
                return string.Empty;
            }
        }
        /// <summary>
        /// 获取或设置是否被选中
        /// </summary>
        public bool IsSelected
        {
            get => isselected;
            set
            {
                // Returns early when the value is unchanged, so no notifications are raised.
                if (isselected == value) return;
                isselected = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(IsSelected)));
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Background)));
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(TextColor)));
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(SubTextColor)));
            }
        }
        /// <summary>
        /// These are computed on each read from isselected, so bindings re-read them only because
        /// IsSelected announces them.
        /// </summary>
        public Brush Background => isselected ? Brush_Background_Selected : Brush_Background_Unselected;
        public Brush TextColor => isselected ? Brush_TextColor_Selected : Brush_TextColor_Unselected;
        public Brush SubTextColor => isselected ? Brush_SubTextColor_Selected : Brush_SubTextColor_Unselected;

        /// <summary>
        /// These static brushes are shared by every item; the selected background is an opaque
        /// colour built from ARGB components.
        /// </summary>
        public static readonly Brush Brush_Background_Selected = new SolidColorBrush(Color.FromArgb(255, 0, 122, 204));
        public static readonly Brush Brush_Background_Unselected = Brushes.Transparent;
        public static readonly Brush Brush_TextColor_Selected = Brushes.White;
        public static readonly Brush Brush_TextColor_Unselected = Brushes.Black;
        public static readonly Brush Brush_SubTextColor_Selected = Brushes.White;
        public static readonly Brush Brush_SubTextColor_Unselected = Brushes.Gray;

        /// <summary>
        /// Starting with an empty delegate lets IsSelected raise the event without checking for
        /// null.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
    }
}
