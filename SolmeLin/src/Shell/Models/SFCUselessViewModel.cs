/*
 * Implements ISFCUnitViewModel with no behaviour. Every getter except Dispatcher returns null,
 * false or 0, and the setters, Update, UpdateMouse and UpdateValue discard their input. All
 * members are explicit interface implementations, so they are reached only through the interface.
 */
using SolmeLin.Core.Models;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace SolmeLin.Shell.Models
{
    class SFCUselessViewModel : ISFCUnitViewModel
    {
        public SFCUselessViewModel()
        {
        }

        public void Dispose()
        {
        }

        IModel IViewModel.Core
        {
            get => null;
            set
            {
            }
        }
        IViewModel IViewModel.ViewParent
        {
            get => null;
        }
        Canvas ISFCUnitViewModel.CVParent
        {
            get => null;
            set
            {
            }
        }
        bool ISFCUnitViewModel.MouseOutput
        {
            get => false;
        }
        bool ISFCUnitViewModel.MouseTran
        {
            get => false;
        }
        int ISFCUnitViewModel.MouseTranFlag
        {
            get => 0;
        }
        int ISFCUnitViewModel.ActualY
        {
            get => 0;
        }
        Dispatcher ISFCUnitViewModel.Dispatcher
        {
            // Read from Application.Current on each access, so a WPF Application object must exist
            // when this is called.
            get => Application.Current.Dispatcher;
        }

        void ISFCUnitViewModel.Update()
        {
        }
        void ISFCUnitViewModel.UpdateMouse(Point p)
        {
        }
        void ISFCUnitViewModel.UpdateValue()
        {
        }
    }
}
