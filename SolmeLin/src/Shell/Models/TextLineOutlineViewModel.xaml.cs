/*
 * A disposable list box of outline items that disposes its items once, then unbinds and clears
 * them, and holds a settable item panel reference.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using SolmeLin.Global;
using SolmeLin.Utility;
using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Models
{
    public partial class TextLineOutlineViewModel : ListBox, IDisposable
    {
        private bool isdisposed;
        public bool IsDisposed { get { return isdisposed; } }
        public void Dispose()
        {
            // Repeated calls return here, so items are disposed at most once.
            if (isdisposed) return;
            isdisposed = true;
            // Disposes every item that supports it before detaching the items, so outline infos
            // release their networks.
            foreach (var info in Items)
                if (info is IDisposable)
                    (info as IDisposable)?.Dispose();
            // The source is detached before clearing because WPF throws when Items is cleared
            // while ItemsSource is set.
            ItemsSource = null;
            Items.Clear();
        }

        private TextLineOutlineStackPanel itempanel;
        public TextLineOutlineStackPanel ItemPanel { get { return itempanel; } set { itempanel = value; } }

        public TextLineOutlineViewModel()
        {
            InitializeComponent();
        }
    }
}
