using System.Windows;

namespace BrineRia
{
	/// <summary>
	/// App.xaml 的交互逻辑
	/// </summary>
	public partial class App : Application
	{
	}
}
