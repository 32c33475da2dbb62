/*
 * Canvas that SFCUnitViewModel.CVParent uses to attach and detach unit views by adding them to or
 * removing them from its Children.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Models
{
    //SFC面板，方便元素的添加移除
    public class SFCCanvas : Canvas
    {
        public SFCCanvas()
        {
        }

        public void Add(SFCUnitViewModel unit)
        {
            this.Children.Add(unit);
        }

        public void Remove(SFCUnitViewModel unit)
        {
            this.Children.Remove(unit);
        }
    }
}
