/*
 * Shows and edits an integer range, drawn as two handles and a bar on canvas CV_1. The range data
 * lives in a RangeToolCore that this control creates and owns. Every edit path writes to the core:
 * dragging a handle, typing into TO_L or TO_R, or pressing the ±1/±10/±100 buttons. Each path
 * first uses the core's clamping LowValue/HighValue/Count setters, and if a clamp moved the value
 * it shifts the whole range with SetRange. The core raises PropertyChanged for LowValue or
 * HighValue, and OnCorePropertyChanged answers by redrawing the bar, rewriting the texts and
 * re-enabling the buttons.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.ComponentModel;

namespace SolmeLin.Shell
{
    /// <summary>
    /// RangeTool.xaml 的交互逻辑
    /// </summary>
    public partial class RangeTool:UserControl,IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Chooses what the right-hand text box and buttons edit: Point edits HighValue, and Count
        /// edits the range length HighValue − LowValue + 1.
        /// </summary>
        public enum Modes
        {
            Point,
            Count
        }

        RangeToolCore core;
        Modes mode; 

        /// <summary>
        /// Set by each TextChanged validation; LostFocus and Enter apply the text only while the
        /// matching flag is true.
        /// </summary>
        bool TO_L_legal;
        bool TO_R_legal;
        /// <summary>
        /// Text held when the box got focus, put back on LostFocus if the entry is not valid.
        /// </summary>
        string TO_L_oldtext;
        string TO_R_oldtext;

        public event PropertyChangedEventHandler PropertyChanged = (b, c) => { };
        

        /// <summary>
        /// The core is created before anything reads it, and the limits are passed through
        /// unchanged. The header and limit texts are set once here, while the range texts follow
        /// the core through Update.
        /// </summary>
        public RangeTool(Modes _mode,int _minvalue, int _maxvalue, int _mincount, int _maxcount, string _header1, string _header2, string _header3)
        {
            InitializeComponent();
            mode = _mode;
            core = new RangeToolCore(this, _minvalue, _maxvalue, _mincount, _maxcount);

            GB_1.Header = _header1;
            GB_2.Header = _header2;
            GB_3.Header = _header3;

            TB_Min.Text = core.MinValue.ToString();
            TB_Max.Text = core.MaxValue.ToString();

            core.PropertyChanged += OnCorePropertyChanged;
            Update();
        }

        /// <summary>
        /// Unsubscribes first so the core no longer calls back into this control, then disposes the
        /// core and drops it.
        /// </summary>
        public void Dispose()
        { 
            core.PropertyChanged -= OnCorePropertyChanged; 
            core.Dispose(); 
            core = null;
        }

        public RangeToolCore Core
        {
            get { return core; }
        }

        /// <summary>
        /// Only LowValue and HighValue trigger a redraw; Count notifications are ignored because
        /// the core raises each one together with one of those. SetRange raises both, so Update
        /// runs twice for it.
        /// </summary>
        private void OnCorePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "LowValue":
                case "HighValue":
                    Update();
                    break;
            }
        }

        //ReadOnly
        public Modes Mode
        {
            get { return mode; }
        }

        //GUI更新
        public void Update()
        {
            UpdateDrawing();
            UpdateText();
            UpdateButtonEnable();
        }

        private void UpdateDrawing()
        {
            // Handles RN_L and RN_R sit at the low and high positions and RN_C spans between them,
            // so its width is the distance x2 − x1.
            double x1 = GetX(core.LowValue);
            double x2 = GetX(core.HighValue); 
            Canvas.SetLeft(RN_L, x1);
            Canvas.SetLeft(RN_R, x2); 
            Canvas.SetLeft(RN_C, x1);
            RN_C.Width = x2 - x1;
        }

        private void UpdateText()
        {
            TO_L.Text = core.LowValue.ToString();
            switch(mode)
            {
                case Modes.Point:
                    TO_R.Text = core.HighValue.ToString(); 
                    break;
                case Modes.Count:
                    // In Count mode TO_R shows the length, not the upper value, and UseInputR and
                    // the right-hand buttons treat it the same way.
                    TO_R.Text = core.Count.ToString(); 
                    break;
            }
        }

        private void UpdateButtonEnable()
        {
            // Left − buttons are enabled only while LowValue exceeds the larger of MinValue and
            // MaxValue − MaxCount + 1. Left + buttons are enabled only while it is below the
            // smaller of MaxValue and MaxValue − MinCount + 1. Example with MinValue 0, MaxValue
            // 100, MinCount 5, MaxCount 20: left − needs LowValue > 81, and left + needs LowValue
            // < 96.
            BT_L_M1.IsEnabled = BT_L_M10.IsEnabled = BT_L_M100.IsEnabled = (core.LowValue > Math.Max(core.MinValue, core.MaxValue - core.MaxCount + 1));
            BT_L_P1.IsEnabled = BT_L_P10.IsEnabled = BT_L_P100.IsEnabled = (core.LowValue < Math.Min(core.MaxValue, core.MaxValue - core.MinCount + 1));
            switch (mode)
            {
                case Modes.Point:
                    // Point mode: right − needs HighValue > max(MinValue, MinValue + MinCount −
                    // 1), and right + needs HighValue < min(MaxValue, MinValue + MaxCount − 1).
                    // With the numbers above that is > 4 and < 19.
                    BT_R_M1.IsEnabled = BT_R_M10.IsEnabled = BT_R_M100.IsEnabled = (core.HighValue > Math.Max(core.MinValue, core.MinValue + core.MinCount - 1));
                    BT_R_P1.IsEnabled = BT_R_P10.IsEnabled = BT_R_P100.IsEnabled = (core.HighValue < Math.Min(core.MaxValue, core.MinValue + core.MaxCount - 1)); 
                    break;
                case Modes.Count:
                    // Count mode: the count may grow only up to the smaller of MaxCount and the
                    // room left from LowValue to MaxValue. For example, LowValue 90, MaxValue 100
                    // and MaxCount 20 cap it at 11.
                    BT_R_M1.IsEnabled = BT_R_M10.IsEnabled = BT_R_M100.IsEnabled = (core.Count > core.MinCount);
                    BT_R_P1.IsEnabled = BT_R_P10.IsEnabled = BT_R_P100.IsEnabled = (core.Count < Math.Min(core.MaxCount, core.MaxValue - core.LowValue + 1));
                    break;
            }
        }

        /// <summary>
        /// Scales linearly from 0..MaxValue onto the canvas width: with width 500 and MaxValue
        /// 1000, value 200 maps to x 100.
        /// </summary>
        private double GetX(int value)
        {
            return value * CV_1.ActualWidth / core.MaxValue;
        }

        /// <summary>
        /// Inverse of GetX; the cast truncates, so x 99.9 with the numbers above gives 199.
        /// </summary>
        private int GetValue(double x)
        {
            return (int)(x / CV_1.ActualWidth * core.MaxValue);
        } 

        private void RN_L_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Capturing the mouse keeps MouseMove arriving at the handle while the pointer leaves
            // it, which is what RN_L_MouseMove checks for.
            RN_L.CaptureMouse();
        }

        private void RN_L_MouseUp(object sender, MouseButtonEventArgs e)
        {
            RN_L.ReleaseMouseCapture();
        }

        private void RN_L_MouseMove(object sender, MouseEventArgs e)
        {
            // Moves only during a drag started on the handle; positions left of MinValue are
            // dropped rather than clamped.
            if (!RN_L.IsMouseCaptured) return;
            Point p = e.GetPosition(CV_1);
            int newvalue = GetValue(p.X);
            if (newvalue < core.MinValue) return;
            // The setter clamps against the high end. If that changed the value, the whole range
            // is shifted instead so its current Count is kept, with SetRange checking the shifted
            // range against the limits.
            core.LowValue = newvalue;
            if (core.LowValue != newvalue)
                core.SetRange(newvalue, newvalue + core.Count - 1);
        }

        private void RN_R_MouseDown(object sender, MouseButtonEventArgs e)
        {
            RN_R.CaptureMouse();
        }

        private void RN_R_MouseUp(object sender, MouseButtonEventArgs e)
        {
            RN_R.ReleaseMouseCapture();
        }

        private void RN_R_MouseMove(object sender, MouseEventArgs e)
        {
            if (!RN_R.IsMouseCaptured) return;
            Point p = e.GetPosition(CV_1);
            int newvalue = GetValue(p.X);
            // Mirror of the low handle: positions right of MaxValue are dropped, and a clamped
            // HighValue shifts the range down with its current Count.
            if (newvalue > core.MaxValue) return;
            core.HighValue = newvalue;
            if (core.HighValue != newvalue)
                core.SetRange(newvalue - core.Count + 1, newvalue);
        }

        private void TO_L_TextChanged(object sender, TextChangedEventArgs e)
        {
            try {
                // Any failure, whether a parse error or an out-of-range value, lands in the catch
                // and marks the box red and not legal; only MinValue..MaxValue passes.
                int value = int.Parse(TO_L.Text); 
                if (value < core.MinValue) throw new ArgumentOutOfRangeException();
                if (value > core.MaxValue) throw new ArgumentOutOfRangeException();
                TO_L.Background = Brushes.LightGreen;
                TO_L_legal = true;
            }
            catch (Exception)
            {
                TO_L.Background = Brushes.Red;
                TO_L_legal = false; 
            }
        }
        
        private void TO_R_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                int value = int.Parse(TO_R.Text);
                // The bounds depend on the mode: in Count mode the entry must fit between MinCount
                // and the room left after the current LowValue.
                switch(mode)
                {
                    case Modes.Point:
                        if (value < core.MinValue) throw new ArgumentOutOfRangeException();
                        if (value > core.MaxValue) throw new ArgumentOutOfRangeException();
                        break;
                    case Modes.Count:
                        if (value < core.MinCount) throw new ArgumentOutOfRangeException();
                        if (value > Math.Min(core.MaxCount, core.MaxValue - core.LowValue + 1)) throw new ArgumentOutOfRangeException();
                        break;
                }
                TO_R.Background = Brushes.LightGreen;
                TO_R_legal = true;
            }
            catch (Exception)
            {
                TO_R.Background = Brushes.Red;
                TO_R_legal = false;
            }
        }

        private void TO_L_GotFocus(object sender, RoutedEventArgs e)
        {
            TO_L_oldtext = TO_L.Text;
        }

        private void TO_L_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!TO_L_legal)
            {
                TO_L.Text = TO_L_oldtext;
                return;
            }
            UseInputL(); 
        }

        private void TO_L_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter applies a legal entry and is marked handled so it goes no further. An illegal
            // entry stays in place, shown red, until focus leaves.
            if (e.Key == Key.Enter)
            {
                if(TO_L_legal)
                    UseInputL();
                e.Handled = true;
                return;
            }
        }
        
        private void UseInputL()
        {
            // The text already passed TO_L_TextChanged, so the parse succeeds here; the white
            // background marks the value as applied.
            int value = int.Parse(TO_L.Text);
            if (value < core.MinValue)
                return;
            core.LowValue = value;
            if (core.LowValue != value)
                core.SetRange(value, value + core.Count - 1);
            TO_L.Background = Brushes.White;
        }

        private void TO_R_GotFocus(object sender, RoutedEventArgs e)
        {
            TO_R_oldtext = TO_R.Text;
        }

        private void TO_R_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!TO_R_legal)
            {
                TO_R.Text = TO_R_oldtext;
                return;
            }
            UseInputR();
        }

        private void TO_R_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                if (TO_R_legal)
                    UseInputR();
                e.Handled = true;
                return;
            }
        }

        private void UseInputR()
        {
            int value = int.Parse(TO_R.Text);
            // Point mode shifts the range the way the high handle does when the setter clamps.
            // Count mode writes Count, whose setter moves HighValue and clamps it there.
            switch(mode)
            {
                case Modes.Point:
                    core.HighValue = value;
                    if (core.HighValue != value)
                        core.SetRange(value - core.Count + 1, value);
                    break;
                case Modes.Count:
                    core.Count = value;
                    break;
            } 
            TO_R.Background = Brushes.White;
        }
        
        private void BT_L_M100_Click(object sender, RoutedEventArgs e)
        {
            MoveInputLM(100);
        }

        private void BT_L_M10_Click(object sender, RoutedEventArgs e)
        {
            MoveInputLM(10);
        }

        private void BT_L_M1_Click(object sender, RoutedEventArgs e)
        {
            MoveInputLM(1);
        }

        /// <summary>
        /// Lowers LowValue by delta. If the setter clamped it, value is raised to at least MinValue
        /// and the range is shifted keeping Count, which is read after the setter ran and so is the
        /// clamped range's length.
        /// </summary>
        private void MoveInputLM(int delta)
        {
            int value = core.LowValue - delta; 
            core.LowValue = value; 
            if (core.LowValue != value)
            {
                value = Math.Max(core.MinValue, value);
                core.SetRange(value, value + Core.Count - 1);
            }
        }

        private void BT_L_P1_Click(object sender, RoutedEventArgs e)
        {
            MoveInputLP(1);
        }

        private void BT_L_P10_Click(object sender, RoutedEventArgs e)
        {
            MoveInputLP(10);
        }

        private void BT_L_P100_Click(object sender, RoutedEventArgs e)
        {
            MoveInputLP(100);
        }

        /// <summary>
        /// Raises LowValue by delta. If clamped, value is capped at MaxValue − MinCount + 1 and the
        /// range becomes MinCount long from there; for example, MaxValue 100 and MinCount 5 give at
        /// most SetRange(96, 100).
        /// </summary>
        private void MoveInputLP(int delta)
        {
            int value = core.LowValue + delta;
            core.LowValue = value;
            if (core.LowValue != value)
            {
                value = Math.Min(core.MaxValue - core.MinCount + 1, value);
                core.SetRange(value, value + Core.MinCount - 1);
            }
        }

        private void BT_R_M100_Click(object sender, RoutedEventArgs e)
        {
            MoveInputRM(100);
        }

        private void BT_R_M10_Click(object sender, RoutedEventArgs e)
        {
            MoveInputRM(10);
        }

        private void BT_R_M1_Click(object sender, RoutedEventArgs e)
        {
            MoveInputRM(1);
        }

        private void MoveInputRM(int delta)
        {
            int value = 0; 
            switch (mode)
            {
                // If clamped, value is raised to at least MinValue + MinCount − 1 and the range
                // becomes MinCount long ending there; for example, MinValue 0 and MinCount 5 give
                // at least SetRange(0, 4).
                case Modes.Point:
                    value = core.HighValue - delta;
                    core.HighValue = value;
                    if (core.HighValue != value)
                    { 
                        value = Math.Max(core.MinValue + core.MinCount - 1, value);
                        core.SetRange(value - Core.MinCount + 1, value);
                    }
                    break;
                case Modes.Count:
                    // The new length is clamped into MinCount..min(MaxCount, MaxValue − LowValue +
                    // 1) before assigning, so the length written fits to the right of LowValue.
                    value = core.Count - delta;
                    value = Math.Max(value, core.MinCount);
                    value = Math.Min(value, core.MaxCount);
                    value = Math.Min(value, core.MaxValue - core.LowValue + 1); 
                    core.Count = value; 
                    break;
            }
        }

        private void BT_R_P1_Click(object sender, RoutedEventArgs e)
        {
            MoveInputRP(1);
        }

        private void BT_R_P10_Click(object sender, RoutedEventArgs e)
        {
            MoveInputRP(10);
        }

        private void BT_R_P100_Click(object sender, RoutedEventArgs e)
        {
            MoveInputRP(100);
        }
        
        private void MoveInputRP(int delta)
        {
            int value = 0;
            switch (mode)
            {
                case Modes.Point:
                    // Raises HighValue. If clamped, value is capped at MaxValue and the range is
                    // shifted up keeping the Count read after the setter ran.
                    value = core.HighValue + delta;
                    core.HighValue = value;
                    if (core.HighValue != value)
                    { 
                        value = Math.Min(core.MaxValue, value);
                        core.SetRange(value - Core.Count + 1, value);
                    }
                    break;
                case Modes.Count:
                    // Same clamping as MoveInputRM. For example, LowValue 90, MaxValue 100,
                    // MaxCount 20, Count 8 and delta 10 give 18, capped to 11.
                    value = core.Count + delta;
                    value = Math.Max(value, core.MinCount);
                    value = Math.Min(value, core.MaxCount);
                    value = Math.Min(value, core.MaxValue - core.LowValue + 1); 
                    core.Count = value;
                    break;
            }
        }
    }
}
