/*
 * A WPF dialog that keeps a growing list of log lines, each tagged with a type that chooses its
 * background brush. Each Append method posts its work to the application dispatcher at Normal
 * priority, so callers on other threads can use it, and lines are added on the UI thread in the
 * order they were queued. After each add it raises PropertyChanged for Items. Update rewrites the
 * newest line, and the item's Text setter queues its own change notice so bound views refresh. If
 * Application.Current is null, every call does nothing.
 */
using System;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using System.ComponentModel;
using System.Collections.ObjectModel;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// CommunicationProcessDialog.xaml 的交互逻辑
    /// </summary>
    public partial class CommunicationProcessDialog : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Created once in the constructor and never replaced; after construction it is changed
        /// only inside dispatcher callbacks.
        /// </summary>
        private ObservableCollection<CommunicationProcessItem> items;

        public CommunicationProcessDialog()
        {
            InitializeComponent();
            items = new ObservableCollection<CommunicationProcessItem>();
        }

        /// <summary>
        /// Returns the same collection instance every time, so a binding can hold on to it and
        /// follow its CollectionChanged events.
        /// </summary>
        public ObservableCollection<CommunicationProcessItem> Items
        {
            get
            {
                return items;
            }
        }

        public void Append(string text)
        {
            // BeginInvoke returns at once, so Items does not yet contain the new line when Append
            // returns.
            Application.Current?.Dispatcher?.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                items.Add(new CommunicationProcessItem(CommunicationProcessItem.Types.Normal, text));
                // The collection already reports the add on its own; this extra notice makes
                // bindings on the Items property read it again.
                InvokePropertyChanged("Items");
            }));
        }

        /// <summary>
        /// Same as Append, except the line gets Types.Error and so is drawn with Brush_Error.
        /// </summary>
        public void AppendError(string text)
        {
            Application.Current?.Dispatcher?.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                items.Add(new CommunicationProcessItem(CommunicationProcessItem.Types.Error, text));
                InvokePropertyChanged("Items");
            }));
        }

        /// <summary>
        /// Same as Append, with Types.Warning and Brush_Warning.
        /// </summary>
        public void AppendWarning(string text)
        {
            Application.Current?.Dispatcher?.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                items.Add(new CommunicationProcessItem(CommunicationProcessItem.Types.Warning, text));
                InvokePropertyChanged("Items");
            }));
        }

        /// <summary>
        /// Same as Append, with Types.Event and Brush_Event.
        /// </summary>
        public void AppendEvent(string text)
        {
            Application.Current?.Dispatcher?.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                items.Add(new CommunicationProcessItem(CommunicationProcessItem.Types.Event, text));
                InvokePropertyChanged("Items");
            }));
        }

        /// <summary>
        /// Same as Append, with Types.Hint and Brush_Hint.
        /// </summary>
        public void AppendHint(string text)
        {
            Application.Current?.Dispatcher?.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                items.Add(new CommunicationProcessItem(CommunicationProcessItem.Types.Hint, text));
                InvokePropertyChanged("Items");
            }));
        }

        public void Update(string text)
        {
            // Posted to the UI dispatcher after any appends already queued, so the text goes to
            // the last line added. With no lines, or no Application.Current, nothing happens.
            Application.Current?.Dispatcher?.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                // LastOrDefault gives null on an empty list, which the check below skips.
                CommunicationProcessItem last = items.LastOrDefault();
                if (last != null)
                    last.Text = text;
            }));
        }

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event with the given property name. With no subscribers it does nothing.
        /// </summary>
        protected void InvokePropertyChanged(string propertyname)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
            }
        }

        #endregion
    }

    /// <summary>
    /// One log line. Its type is fixed at construction, while its text can change later through
    /// Update.
    /// </summary>
    public class CommunicationProcessItem : INotifyPropertyChanged
    {
        #region 字段

        /// <summary>
        /// Null and EndOfEnums have no brush case of their own, so they fall to the default white.
        /// </summary>
        public enum Types
        {
            Null,
            Normal,
            Event,
            Hint,
            Warning,
            Error,
            EndOfEnums
        }

        public static readonly System.Windows.Media.Brush Brush_Normal = Brushes.White;
        /// <summary>
        /// All these brushes are fully opaque, near-white tints. They are created once and shared
        /// by every item.
        /// </summary>
        public static readonly System.Windows.Media.Brush Brush_Event = new System.Windows.Media.SolidColorBrush(new System.Windows.Media.Color() { A = 0xff, R = 0xf8, G = 0xf8, B = 0xf8 });
        public static readonly System.Windows.Media.Brush Brush_Hint = new System.Windows.Media.SolidColorBrush(new System.Windows.Media.Color() { A = 0xff, R = 0xf8, G = 0xf8, B = 0xff });
        public static readonly System.Windows.Media.Brush Brush_Warning = new System.Windows.Media.SolidColorBrush(new System.Windows.Media.Color() { A = 0xff, R = 0xff, G = 0xff, B = 0xf8 });
        public static readonly System.Windows.Media.Brush Brush_Error = new System.Windows.Media.SolidColorBrush(new System.Windows.Media.Color() { A = 0xff, R = 0xff, G = 0xf0, B = 0xf0 });

        private Types type;
        private string text;

        #endregion

        #region 构造函数

        public CommunicationProcessItem(Types _type, string _text)
        {
            type = _type;
            text = _text;
        }

        #endregion

        #region 属性

        public Types Type { get { return type; } }
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                // The field changes at once on the calling thread, but the change notice is posted
                // to the dispatcher. A binding therefore sees the new text only after queued work
                // runs. Called from Update, this adds one more dispatcher hop.
                text = value;
                Application.Current?.Dispatcher?.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
                {
                    InvokePropertyChanged("Text");
                }));
            }
        }

        public Brush BackgroundBrush
        {
            get
            {
                // For example, an item made by AppendWarning has Types.Warning and returns
                // Brush_Warning. A Types.Null item reaches default and returns Brush_Normal.
                switch (type)
                {
                    case Types.Normal:
                        return Brush_Normal;
                    case Types.Event:
                        return Brush_Event;
                    case Types.Warning:
                        return Brush_Warning;
                    case Types.Error:
                        return Brush_Error;
                    case Types.Hint:
                        return Brush_Hint;
                    default:
                        return Brush_Normal;
                }
            }
        }

        #endregion

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        protected void InvokePropertyChanged(string propertyname)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
            }
        }

        #endregion
    }
}
