/*
 * Tracks a rectangular cell selection on the SFC ladder and shows it as a translucent blue
 * overlay. SFCAreaCore keeps an anchor cell, set through Set, and the normalised bounds that Move
 * computes from that anchor and the current cell. Move then tells SFCArea to reposition and resize
 * its rectangle in pixels. Set must come before Move, or the rectangle is stretched from the
 * previous anchor.
 */
using System;
using System.ComponentModel;
using System.Linq;
using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Models
{
    public class SFCAreaCore
    {
        private SFCArea view;
        /// <summary>
        /// Initialised with an empty delegate so the event can be raised without a null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        public SFCAreaCore(SFCLadderModel _parent, SFCArea _view)
        {
            view = _view;
            Parent = _parent;
        }

        /// <summary>
        /// Clearing view means a later Move still updates the bounds but no longer touches the
        /// overlay.
        /// </summary>
        public void Dispose()
        {
            view = null;
            Parent = null;
        }

        private SFCLadderModel parent;
        public SFCLadderModel Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        public SFCArea View { get { return view; } }

        #region 摆放原点

        private int xorigin;
        public int XOrigin
        {
            get { return xorigin; }
            // Setting the anchor only raises the change; the bounds are not recomputed until Move.
            set { xorigin = value; PropertyChanged(this, new PropertyChangedEventArgs("XOrigin")); }
        }

        private int yorigin;
        public int YOrigin
        {
            get { return yorigin; }
            set { yorigin = value; PropertyChanged(this, new PropertyChangedEventArgs("YOrigin")); }
        }
        #endregion

        #region 结束点

        private int xstart;
        public int XStart { get { return xstart; } }

        private int xend;
        public int XEnd { get { return xend; } }

        private int ystart;
        public int YStart { get { return ystart; } }

        private int yend;
        public int YEnd { get { return yend; } }
        #endregion

        public void Set(int x, int y)
        {
            XOrigin = x;
            YOrigin = y;
        }

        public void Set(SFCCursorCore cursor)
        {
            XOrigin = cursor.X;
            YOrigin = cursor.Y;
        }

        /// <summary>
        /// Normalises anchor and target into inclusive corners, whichever direction the drag goes.
        /// For example, anchor (4, 2) moved to (1, 5) gives columns 1–4 and rows 2–5.
        /// </summary>
        public void Move(int x, int y)
        {
            xstart = Math.Min(xorigin, x);
            xend = Math.Max(xorigin, x);
            ystart = Math.Min(yorigin, y);
            yend = Math.Max(yorigin, y);
            PropertyChanged(this, new PropertyChangedEventArgs("XStart"));
            PropertyChanged(this, new PropertyChangedEventArgs("XEnd"));
            PropertyChanged(this, new PropertyChangedEventArgs("YStart"));
            PropertyChanged(this, new PropertyChangedEventArgs("YEnd"));
            if (view != null)
                view.Update();
        }
    }

    public class SFCArea : System.Windows.Controls.UserControl, IDisposable
    {
        private System.Windows.Shapes.Rectangle rect;
        private SFCLadderViewModel parent;
        private SFCAreaCore core;

        public SFCArea(SFCLadderViewModel _parent)
        {
            parent = _parent;
            core = new SFCAreaCore(_parent.Core, this);
            rect = new System.Windows.Shapes.Rectangle();
            rect.Fill = System.Windows.Media.Brushes.DarkBlue;
            rect.Opacity = 0.25;
            Content = rect;
        }

        public void Dispose()
        {
            Content = null;
            parent = null;
            rect = null;
        }

        public SFCLadderViewModel ViewParent
        {
            get { return parent; }
        }

        public SFCAreaCore Core
        {
            get { return core; }
        }

        /// <summary>
        /// Bounds are inclusive cell indices, hence the +1. Columns 1–3 at width 150 give Left 150
        /// and Width 450. The width is read from the ladder view each time, so comment mode is
        /// respected.
        /// </summary>
        public void Update()
        {
            System.Windows.Controls.Canvas.SetLeft(this, parent.UnitWidth * this.Core.XStart);
            System.Windows.Controls.Canvas.SetTop(this, SFCUnitViewModel.UnitHeight * this.Core.YStart);
            rect.Width = parent.UnitWidth * (this.Core.XEnd - this.Core.XStart + 1);
            rect.Height = SFCUnitViewModel.UnitHeight * (this.Core.YEnd - this.Core.YStart + 1);
        }
    }
}
