using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using SolmeLin.Shell.Models;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The view of one SFC unit, as the unit sees it: its canvas, the mouse hover state and the
    /// redraws.
    /// </summary>
    public interface ISFCUnitViewModel : IViewModel, IDisposable
    {
        Canvas CVParent { get; set; }
        bool MouseOutput { get; }
        bool MouseTran { get; }
        int MouseTranFlag { get; }
        int ActualY { get; }
        Dispatcher Dispatcher { get; }
        void Update();
        void UpdateMouse(Point p);
        void UpdateValue();
    }
}
