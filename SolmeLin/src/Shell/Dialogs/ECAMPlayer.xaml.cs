/*
 * Playback bar that moves an ECAMPlayerCore's X position around its parent model's cycle. Every 20
 * ms the timer runs; while Status is Run, it advances X by a share of the model's X span scaled by
 * Velocity, then passes the position and lap count to Core.Move. Buttons set Status or halve and
 * double Velocity. Status changes swap the Start and Pause buttons, and Stop returns the core to
 * position 0, lap 0.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using SolmeLin.Core.Models;
using static SolmeLin.Utility.App;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// ECAMPlayer.xaml 的交互逻辑
    /// </summary>
    public partial class ECAMPlayer : UserControl
    {
        #region 属性

        #region 依赖属性
        /// <summary>
        /// A default value raises no change callback, so no reset Move happens on creation.
        /// </summary>
        protected static readonly DependencyProperty StatusProperty = DependencyProperty.Register("Status", typeof(ECAMPlayerStatus), typeof(ECAMPlayer), new PropertyMetadata(ECAMPlayerStatus.Stop, OnPropertyChanged_Status));
        public ECAMPlayerStatus Status
        {
            get { return (ECAMPlayerStatus)GetValue(StatusProperty); }
            set { SetValue(StatusProperty, value); }
        }
        private static void OnPropertyChanged_Status(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ECAMPlayer)
                ((ECAMPlayer)d).OnStatusChanged(e);
        }
        protected virtual void OnStatusChanged(DependencyPropertyChangedEventArgs e)
        {
            switch (Status)
            {
                case ECAMPlayerStatus.Run:
                    BN_Start.Visibility = Visibility.Collapsed;
                    BN_Pause.Visibility = Visibility.Visible;
                    break;
                case ECAMPlayerStatus.Pause:
                    BN_Start.Visibility = Visibility.Visible;
                    BN_Pause.Visibility = Visibility.Collapsed;
                    break;
                case ECAMPlayerStatus.Stop:
                    BN_Start.Visibility = Visibility.Visible;
                    BN_Pause.Visibility = Visibility.Collapsed;
                    // Only Stop resets the core; Pause keeps the position, so Run resumes from it.
                    Core?.Move(0.0, 0);
                    break;
            }
        }
        protected static readonly DependencyProperty CoreProperty = DependencyProperty.Register("Core", typeof(ECAMPlayerCore), typeof(ECAMPlayer), new PropertyMetadata(null, OnPropertyChanged_Core));
        public ECAMPlayerCore Core
        {
            get { return (ECAMPlayerCore)GetValue(CoreProperty); }
            set { SetValue(CoreProperty, value); }
        }
        private static void OnPropertyChanged_Core(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ECAMPlayer)
                ((ECAMPlayer)d).OnCoreChanged(e);
        }
        protected virtual void OnCoreChanged(DependencyPropertyChangedEventArgs e)
        {
            // The Stop callback fires only if Status was not already Stop. Core is null here, so
            // its Move is skipped.
            if (Core == null)
                Status = ECAMPlayerStatus.Stop;
            // The timer ticks only while a core is present; playback still waits for Run.
            timer.IsEnabled = Core != null;
        }
        /// <summary>
        /// Speed multiplier with a default of 1. Changed only by the buttons, it stays a power of
        /// two from 0.125 to 8.
        /// </summary>
        protected static readonly DependencyProperty VelocityProperty = DependencyProperty.Register("Velocity", typeof(double), typeof(ECAMPlayer), new PropertyMetadata(1.0, OnPropertyChanged_Velocity));
        public double Velocity
        {
            get { return (double)GetValue(VelocityProperty); }
            set { SetValue(VelocityProperty, value); }
        }
        private static void OnPropertyChanged_Velocity(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ECAMPlayer)
                ((ECAMPlayer)d).OnVelocityChanged(e);
        }
        protected virtual void OnVelocityChanged(DependencyPropertyChangedEventArgs e)
        {
            TL_Velocity.Text = String.Format("× {0}", Velocity);
        }
        #endregion
        #endregion

        #region 方法
        public ECAMPlayer() : base()
        {
            InitializeComponent();
            // Ticks every 20 ms on the control's dispatcher, so OnTimer runs on the UI thread. The
            // timer is created already running and idles unless Status is Run; it stops while there
            // is no Core.
            timer = new DispatcherTimer(new TimeSpan(0, 0, 0, 0, 20), DispatcherPriority.Normal, OnTimer, this.Dispatcher);
            BN_Start.Content = IFParent.CreateIcon(BN_Start, 45, 16, 16);
            BN_Pause.Content = IFParent.CreateIcon(BN_Pause, 46, 16, 16);
            BN_Stop.Content = IFParent.CreateIcon(BN_Stop, 47, 16, 16);
            BN_Slow.Content = IFParent.CreateIcon(BN_Slow, 82, 16, 16);
            BN_Quick.Content = IFParent.CreateIcon(BN_Quick, 83, 16, 16);
        }

        private DispatcherTimer timer;

        private void OnTimer(object sender, EventArgs e)
        {
            // Nothing happens when not running or when there is no core or parent model.
            if (Status != ECAMPlayerStatus.Run || Core?.Parent == null)
                return;
            ECAMModel model = Core.Parent;
            // Each tick adds 0.5% of the span from the first to the last item X, times Velocity,
            // so a lap takes 200 ticks at Velocity 1. For example, with X from 0 to 360 at
            // Velocity 2, a step is 3.6: from 358 the position reaches 361.6 and wraps to 1.6,
            // with XTime increased by one.
            double increment = (model.Items.LastOrDefault().X - model.Items.FirstOrDefault().X) * 0.005 * Velocity;
            double rX = Core.X + increment;
            int rXTime = Core.XTime;
            // Wraps the position back to the start and counts each lap in XTime. Wrapping
            // subtracts the last X rather than the span, so it assumes the first X is 0. If the
            // last X is 0 or less, no wrapping takes place.
            while (model.Items.LastOrDefault().X > 0 && rX >= model.Items.LastOrDefault().X)
            {
                rX -= model.Items.LastOrDefault().X;
                rXTime++;
            }
            Core.Move(rX, rXTime);
        }
        #endregion

        private void BN_Start_Click(object sender, RoutedEventArgs e)
        {
            Status = ECAMPlayerStatus.Run;
        }

        private void BN_Pause_Click(object sender, RoutedEventArgs e)
        {
            Status = ECAMPlayerStatus.Pause;
        }

        private void BN_Stop_Click(object sender, RoutedEventArgs e)
        {
            Status = ECAMPlayerStatus.Stop;
        }

        private void BN_Slow_Click(object sender, RoutedEventArgs e)
        {
            // From 1, three halvings reach the 0.125 floor.
            Velocity = Math.Max(0.125, Velocity / 2);
        }

        private void BN_Quick_Click(object sender, RoutedEventArgs e)
        {
            // Values above 4 are clamped to 8; for example, 6 becomes 8, not 12.
            Velocity = Math.Min(8, Velocity * 2);
        }
    }
}
