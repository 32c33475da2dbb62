/*
 * A user control that holds an integer ID as a dependency property and declares a Click event. Its
 * content comes from the XAML loaded by InitializeComponent. SFCExcelButtonV derives from it and
 * adds no members, so both types share the same ID property and the same content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// SFCExcelButtonH.xaml 的交互逻辑
    /// </summary>
    public partial class SFCExcelButtonH : UserControl
    {
        /// <summary>
        /// The property is registered with a default of 0 and SFCExcelButtonH as owner type, so
        /// SFCExcelButtonV instances get the same property through inheritance.
        /// </summary>
        protected static readonly DependencyProperty IDProperty = DependencyProperty.Register(
            "ID",
            typeof(int),
            typeof(SFCExcelButtonH),
            new PropertyMetadata(default(int), OnPropertyChanged_ID)
        );
        public int ID
        {
            get { return (int)GetValue(IDProperty); }
            set { SetValue(IDProperty, value); }
        }
        private static void OnPropertyChanged_ID(DependencyObject d, DependencyPropertyChangedEventArgs e) { }

        public event RoutedEventHandler Click;

        public SFCExcelButtonH()
        {
            // Builds the XAML-defined child elements; it must run before any named element of the
            // control is used.
            InitializeComponent();
        }
    }
    public class SFCExcelButtonV : SFCExcelButtonH
    {
        public SFCExcelButtonV()
            : base()
        {

        }
    }
}
