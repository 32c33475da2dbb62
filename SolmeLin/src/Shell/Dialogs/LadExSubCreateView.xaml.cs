/*
 * A user control that carries one sub-create item in its Core dependency property.
 * LadExSubCreateDialog sets this property right after creating each view. The change hook is empty
 * here, so a subclass can override it to react.
 */
using SolmeLin.Core.Models;
using SolmeLin.Shell.UIModels;
using System.Windows;
using System.Windows.Controls;

namespace SolmeLin.Shell.Dialogs
{
    public partial class LadExSubCreateView : UserControl
    {
        #region Constructor
        public LadExSubCreateView()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties

        /// <summary>
        /// The default is null, and a change reaches OnCoreChanged only through the static callback
        /// below.
        /// </summary>
        public static readonly DependencyProperty CoreProperty = DependencyProperty.Register("Core", typeof(ILadExSubCreate), typeof(LadExSubCreateView), new PropertyMetadata(null, OnPropertyChanged_Core));

        public ILadExSubCreate Core
        {
            get { return (ILadExSubCreate)GetValue(CoreProperty); }
            set { SetValue(CoreProperty, value); }
        }

        private static void OnPropertyChanged_Core(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is LadExSubCreateView)
                (d as LadExSubCreateView).OnCoreChanged(e);
        }

        protected virtual void OnCoreChanged(DependencyPropertyChangedEventArgs e)
        {
        }
        #endregion
    }
}
