using System.ComponentModel;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// One expansion unit: whether it is fitted and whether its inputs are filtered.
    /// </summary>
    public class ExpansionUnitModuleParams : IParams, INotifyPropertyChanged
    {
        private bool isenabled;
        private bool isfilterused;

        public bool IsEnabled { get { return isenabled; } set { isenabled = value; InvokePropertyChanged("IsEnabled"); } }
        public bool IsFilterUsed { get { return isfilterused; } set { isfilterused = value; InvokePropertyChanged("IsFilterUsed"); } }

        public event PropertyChangedEventHandler PropertyChanged;

        private void InvokePropertyChanged(string propertyname)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }
    }
}
