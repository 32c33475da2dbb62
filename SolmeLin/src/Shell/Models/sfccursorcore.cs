/*
 * Holds the grid position of the SFC editor cursor and draws it as a green-bordered rectangle.
 * SFCCursorCore stores the column and row, resolves the unit under them through the ladder model,
 * and raises change notifications. SFCCursor listens for those notifications and moves itself on
 * the canvas, one cell per unit.
 */
using System;
using System.ComponentModel;
using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Models
{
    public class SFCCursorCore : IDisposable, INotifyPropertyChanged
    {
        private SFCLadderModel parent;
        private SFCCursor view;
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        public SFCCursorCore(SFCLadderModel _parent, SFCCursor _view)
        {
            view = _view;
            Parent = _parent;
        }

        public void Dispose()
        {
            view = null;
            Parent = null;
        }

        /// <summary>
        /// Every X or Y change also announces Current, because the unit under the cursor is derived
        /// from both coordinates.
        /// </summary>
        protected void InvokePropertyChanged(string propertyname)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
            if (propertyname == "X" || propertyname == "Y")
            {
                InvokePropertyChanged("Current");
            }
        }

        public SFCLadderModel Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        public SFCCursor View
        {
            get { return view; }
        }

        private int x;
        public int X
        {
            get { return x; }
            set { x = value; InvokePropertyChanged("X"); }
        }

        private int y;
        public int Y
        {
            get { return y; }
            set { y = value; InvokePropertyChanged("Y"); }
        }

        /// <summary>
        /// Both fields are written before any event fires. Listeners therefore never see a
        /// half-moved cursor, and Current is raised once instead of twice.
        /// </summary>
        public void Move(int _x, int _y)
        {
            x = _x;
            y = _y;
            PropertyChanged(this, new PropertyChangedEventArgs("X"));
            PropertyChanged(this, new PropertyChangedEventArgs("Y"));
            PropertyChanged(this, new PropertyChangedEventArgs("Current"));
        }

        public SFCUnitModel Current
        {
            // Looks the unit up in the ladder at each read. It gives null once Parent is cleared
            // by Dispose.
            get { return parent?.GetChild(x, y); }
        }
    }

    public class SFCCursor : System.Windows.Controls.UserControl, IDisposable
    {
        private System.Windows.Shapes.Rectangle rect;
        private SFCLadderViewModel parent;
        private SFCCursorCore core;

        public SFCCursor (SFCLadderViewModel _parent)
        {
            parent = _parent;
            rect = new System.Windows.Shapes.Rectangle();
            // The rectangle's size is fixed at construction, but the left offset uses the ladder's
            // current UnitWidth on each X change.
            rect.Width = parent.UnitWidth;
            rect.Height = SFCUnitViewModel.UnitHeight;
            rect.StrokeThickness = 4;
            rect.Stroke = System.Windows.Media.Brushes.DarkGreen;
            rect.RadiusX = 2;
            rect.RadiusY = 2;
            Content = rect;
            core = new SFCCursorCore(_parent.Core, this);
            core.PropertyChanged += OnCorePropertyChanged;
            // Called after subscribing so the handler sets the initial Canvas.Left and Canvas.Top.
            core.Move(0, 0);
        }

        public void Dispose()
        {
            core.PropertyChanged -= OnCorePropertyChanged;
            Content = null;
            core = null;
            rect = null;
            parent = null;
        }

        public SFCLadderViewModel ViewParent
        {
            get { return parent; }
        }

        public SFCCursorCore Core
        {
            get { return core; }
        }

        private void OnCorePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "X":
                    System.Windows.Controls.Canvas.SetLeft(this, Core.X * parent.UnitWidth);
                    break;
                case "Y":
                    System.Windows.Controls.Canvas.SetTop(this, Core.Y * SFCUnitViewModel.UnitHeight);
                    break;
            }
        }
    }
}
