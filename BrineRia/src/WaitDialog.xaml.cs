/*
 * Modal progress window that polls a WaitContext on a timer instead of receiving events. It maps
 * each status to a message and a progress value, and closes itself once the status reaches Done.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System;

namespace BrineRia
{
	/// <summary>
	/// WaitDialog.xaml 的交互逻辑
	/// </summary>
	public partial class WaitDialog : Window
	{
		WaitContext ctx;
		DispatcherTimer timer;

		public WaitDialog(WaitContext _ctx)
		{
			ctx = _ctx;
			InitializeComponent();
		}

		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);
			if (e.Property == IsVisibleProperty)
			{
				if (IsVisible)
				{
					// The timer exists only while the window is visible. 1000 / 50 gives a 20 ms
					// interval, about 50 polls per second.
					timer = new DispatcherTimer();
					timer.Interval = TimeSpan.FromMilliseconds(1000 / 50);
					timer.Tick += Timer_Tick;
					timer.Start();
				}
				else
				{
					timer.Stop();
					timer.Tick -= Timer_Tick;
					timer = null;
				}
			}
		}

		private void Timer_Tick(object sender, EventArgs e)
		{
			switch (ctx?.Status)
			{
				case Enum_WaitStatus.Free:
					UI_Progress.Value = 0;
					return;
				case Enum_WaitStatus.CopyCounter:
					TL_Message.Text = "正在计算大小...";
					UI_Progress.Value = 0;
					break;
				case Enum_WaitStatus.Copying:
					if (ctx.CopyFlag == null) return;
					// Copy progress appears only once the count is known, which also avoids
					// dividing by zero.
					if (ctx.FileCount == 0) return;

					TL_Message.Text = string.Format("({0}/{1}){2}", 
						ctx.CopyFlag.Done,
						ctx.FileCount, 
						ctx.CopyFlag.CopyingFile);

					// Copying fills the bar from 10 to 70; with Done at 5 of a FileCount of 20,
					// the value is 10 + 60 * 5 / 20 = 25.
					UI_Progress.Value = 10.0 + 60.0 * (ctx.CopyFlag.Done) / ctx.FileCount;

					break;
				case Enum_WaitStatus.Archiving:
					TL_Message.Text = "正在压缩文件...";
					UI_Progress.Value = 70;
					break;
				case Enum_WaitStatus.Encrypting:
					TL_Message.Text = "正在加密文件...";
					UI_Progress.Value = 90;
					break;

				case Enum_WaitStatus.Decrypting:
					TL_Message.Text = "正在解密文件...";
					UI_Progress.Value = 0;
					break;
				case Enum_WaitStatus.Unarchiving:
					TL_Message.Text = "正在解压缩文件...";
					UI_Progress.Value = 50;
					break;
				case Enum_WaitStatus.Done:
					Close();
					break;
				default:
					return;
			}
		}
	}
}
