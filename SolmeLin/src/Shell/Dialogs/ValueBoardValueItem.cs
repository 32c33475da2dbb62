/*
 * Wraps an IValueInfo for display in the value board's list, exposing its name, alias and comment
 * together with a selection flag. Background, TextColor and SubTextColor are derived from that
 * flag and have no storage of their own. Setting IsSelected therefore raises change notifications
 * for all four properties, so bound views restyle. Dispose drops the wrapped value, after which
 * Core returns null and the text properties return empty strings.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using SolmeLin.Core;
using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// 对值板中的值数据类型的封装
    /// </summary>
    public class ValueBoardValueItem : INotifyPropertyChanged, IDisposable
    {
        private IValueInfo core;
        private bool isselected;
        public ValueBoardValueItem(IValueInfo _core)
        {
            core = _core;
            isselected = false;
        }

        public void Dispose()
        {
            core = null;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void InvokePropertyChanged(string propertyname)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
        }

        public IValueInfo Core { get { return core; } }
        /// <summary>
        /// Falls back to an empty string when core is null, as after Dispose, or when the wrapped
        /// field itself is null. Alias and Comment below behave the same way.
        /// </summary>
        public string Name { get { return core?.Name ?? string.Empty; } }
        public string Alias { get { return core?.Alias ?? string.Empty; } }
        public string Comment { get { return core?.Comment ?? string.Empty; } }

        /// <summary>
        /// Notifications are raised on every set, even when the value does not change.
        /// </summary>
        public bool IsSelected { get { return isselected; } set { isselected = value; InvokePropertyChanged("IsSelected"); InvokePropertyChanged("Background"); InvokePropertyChanged("TextColor"); InvokePropertyChanged("SubTextColor"); } }

        /// <summary>
        /// The brushes are static and shared by every item, so each row uses the same brush
        /// instances instead of allocating its own.
        /// </summary>
        public static readonly Brush Brush_Background_Selected = new SolidColorBrush(new Color() { A = 255, R = 0, G = 122, B = 204 });
        public static readonly Brush Brush_Background_Unselected = Brushes.Transparent;
        public static readonly Brush Brush_TextColor_Selected = Brushes.White;
        public static readonly Brush Brush_TextColor_Unselected = Brushes.Black;
        public static readonly Brush Brush_SubTextColor_Selected = Brushes.White;
        public static readonly Brush Brush_SubTextColor_Unselected = Brushes.Gray;

        /// <summary>
        /// Recomputed on each read from isselected, so it only refreshes in the view when
        /// IsSelected raises its notification.
        /// </summary>
        public Brush Background { get { return isselected ? Brush_Background_Selected : Brush_Background_Unselected; } }
        public Brush TextColor { get { return isselected ? Brush_TextColor_Selected : Brush_TextColor_Unselected; } }
        public Brush SubTextColor { get { return isselected ? Brush_SubTextColor_Selected : Brush_SubTextColor_Unselected; } }
    }
}
