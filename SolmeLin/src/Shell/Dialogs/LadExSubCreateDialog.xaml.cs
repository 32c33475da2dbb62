/*
 * Takes a sequence of sub-create items, resets each item's Name to its DefaultName, and adds one
 * LadExSubCreateView per item to SP_Views. Yes and No clicks are raised as events with the dialog
 * as sender. Dispose sets SubCreates to null, which also empties the panel through the change
 * callback.
 */
using SolmeLin.Core.Models;
using SolmeLin.Shell.UIModels;
using SolmeLin.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SolmeLin.Shell.Dialogs
{
    public partial class LadExSubCreateDialog : CustomDialog, IDisposable
    {
        #region Constructor

        public LadExSubCreateDialog()
        {
            InitializeComponent();
        }

        public void Dispose()
        {
            // Goes through the property callback, which clears SP_Views and returns early on null.
            SubCreates = null;
        }

        #endregion

        #region Properties

        public static readonly DependencyProperty SubCreatesProperty = DependencyProperty.Register("SubCreates", typeof(IEnumerable<ILadExSubCreate>), typeof(LadExSubCreateDialog), new PropertyMetadata(null, OnPropertyChanged_SubCreates));

        public IEnumerable<ILadExSubCreate> SubCreates
        {
            get { return (IEnumerable<ILadExSubCreate>)GetValue(SubCreatesProperty); }
            set { SetValue(SubCreatesProperty, value); }
        }

        private static void OnPropertyChanged_SubCreates(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is LadExSubCreateDialog)
                (d as LadExSubCreateDialog).OnSubCreatesChanged(e);
        }

        protected virtual void OnSubCreatesChanged(DependencyPropertyChangedEventArgs e)
        {
            // The panel is cleared first, so a replaced or null collection leaves no old views
            // behind.
            SP_Views.Children.Clear();
            if (SubCreates == null)
                return;
            // A sequence that is not a list is copied with ToList and assigned back. That
            // assignment re-enters this method, which then takes the list path, so the views are
            // built once per outside assignment.
            if (!(SubCreates is IList<ILadExSubCreate>))
            {
                SubCreates = SubCreates.ToList();
                return;
            }
            var list = SubCreates as IList<ILadExSubCreate>;
            // Every assignment restores each Name to DefaultName, overwriting any value set
            // before.
            for (int i = 0; i < list.Count(); i++)
            {
                var item = list[i];
                item.Name = item.DefaultName;
            }
                
            // Views are added in list order, one per item, and each gets its item through Core.
            foreach (var item in list)
            {
                var view = new LadExSubCreateView();
                view.Core = item;
                SP_Views.Children.Add(view);
            }
        }

        #endregion

        #region Events

        public event RoutedEventHandler Yes;

        public event RoutedEventHandler No;

        private void BN_Yes_Click(object sender, RoutedEventArgs e)
        {
            if (Yes != null)
                Yes(this, e);
        }

        private void BN_No_Click(object sender, RoutedEventArgs e)
        {
            if (No != null)
                No(this, e);
        }

        #endregion
    }
}
