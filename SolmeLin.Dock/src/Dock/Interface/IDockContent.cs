using System;

using System.ComponentModel;
using System.Windows.Media;

namespace SolmeLin.Dock.Interface
{
    /// <summary>
    /// 自定义界面接口。推荐继承ObservableObject以实现INotifyPropertyChanged的回调
    /// </summary>
    public interface IDockContent: INotifyPropertyChanged
    {
        //获取DockID。必须为16位uint
        UInt16 DockID { get; }

        //获取或设置列头。
        string Header { get; }

        //获取ImageSource作为icon
        ImageSource Icon { get; }
    }
}
