/*
 * Draws one SFC grid cell (a step, transition, branch, merge or jump) as a WPF panel bound to an
 * SFCUnitModel. The panel owns three SFCUnitViewDrawer children: one for the framework, one for
 * properties and one for the comment. The Core setter links the model and view in both directions
 * and subscribes to the model's geometry changes, which redraw every drawer. Mouse tracking runs
 * in two steps. UpdateMouse hit-tests the transition and output areas and stores the flags that
 * the property drawer reads. ReleaseMouse clears those flags. Both redraw only the property
 * drawer, and only when a flag actually changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SolmeLin.Utility;
using SolmeLin.Core.Models;
using System.ComponentModel;
using static SolmeLin.Utility.App;

namespace SolmeLin.Shell.Models
{
    public class SFCUnitViewModel : Panel, IResource, IDisposable, ISFCUnitViewModel
    {
        private int resourceid;
        private SFCUnitModel core;
        private SFCCanvas cvparent;
        private bool mousetran;
        private bool mouseoutput;
        private int mousetranflag;

        public int ResourceID
        {
            get { return resourceid; }
            set { resourceid = value; }
        }

        /// <summary>
        /// Factory half of IResource: builds a fresh view from args[0], which must be an
        /// SFCUnitModel, or the cast throws.
        /// </summary>
        public IResource Create(params object[] args)
        {
            return new SFCUnitViewModel((SFCUnitModel)args[0]);
        }

        /// <summary>
        /// Reuses this instance for another model by rebinding Core, which detaches the old model
        /// and redraws for the new one.
        /// </summary>
        public virtual void Recreate(params object[] args)
        {
            Core = (SFCUnitModel)args[0];
        }

        public SFCUnitViewModel(SFCUnitModel _core)
        {
            // The drawers are registered as both logical and visual children so WPF renders them
            // through the VisualChildrenCount and GetVisualChild overrides below.
            dwframework = new SFCUnitViewDrawer(this, SFCUnitViewDrawer.DrawMode.Framework);
            dwproperty = new SFCUnitViewDrawer(this, SFCUnitViewDrawer.DrawMode.Property);
            dwcomment = new SFCUnitViewDrawer(this, SFCUnitViewDrawer.DrawMode.Comment);
            drawers = new List<SFCUnitViewDrawer>();
            mousetran = false;
            mouseoutput = false;
            drawers.Add(dwframework);
            drawers.Add(dwproperty);
            drawers.Add(dwcomment);
            foreach (SFCUnitViewDrawer drawer in drawers)
            {
                AddLogicalChild(drawer);
                AddVisualChild(drawer);
            }
            // Bound last: binding draws at once, so the drawers must exist.
            Core = _core;
        }

        public void Dispose()
        {
            // Detaching first unhooks the PropertyChanged handler and clears the model's back-link
            // before the view is handed to IFParent.DisposeSFCUnit.
            Core = null;
            IFParent.DisposeSFCUnit(this);
        }

        public SFCUnitModel Core
        {
            get { return core; }
            set
            {
                if (core == value)
                    return;
                SFCUnitModel _old = core;
                // core is cleared before the old model's View is reset. If resetting it calls back
                // into this setter with null, the equality guard then returns at once instead of
                // recursing.
                core = null;
                if (_old != null)
                {
                    _old.PropertyChanged -= OnCorePropertyChanged;
                    if (_old.View != null)
                        _old.View = null;
                }
                core = value;
                if (core != null)
                {
                    core.PropertyChanged += OnCorePropertyChanged;
                    // The back-link is written only when it differs, so a setter on the model that
                    // assigns this view's Core again meets the equality guard and stops.
                    if (core.View != this)
                        core.View = this;
                }
                // A view with no model stays in the canvas but is Hidden, so it keeps its layout
                // slot; Update is skipped because the drawers would have no model to read.
                Visibility = core == null ? Visibility.Hidden : Visibility.Visible;
                if (core != null)
                    Update();
            }
        }

        IModel IViewModel.Core
        {
            get
            { 
                return Core; }
            set
            { Core = (SFCUnitModel)value; }
        }

        IViewModel IViewModel.ViewParent { get { return null; } }

        /// <summary>
        /// Only position and size changes trigger a full redraw of all three drawers; other
        /// property names are ignored here.
        /// </summary>
        private void OnCorePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "X":
                case "Y":
                case "Width":
                case "Height":
                    Update();
                    break;
            }
        }

        public SFCCanvas CVParent
        {
            get { return cvparent; }
            // A WPF element can have only one visual parent, so the view is removed from the old
            // canvas before it is added to the new one.
            set
            {
                if (cvparent == value)
                    return;
                if (cvparent != null)
                    cvparent.Remove(this);
                cvparent = value;
                if (cvparent != null)
                    cvparent.Add(this);
            }
        }

        System.Windows.Controls.Canvas ISFCUnitViewModel.CVParent
        {
            get { return CVParent; }
            set { CVParent = (SFCCanvas)value; }
        }

        public bool MouseTran
        {
            get { return mousetran; }
        }

        public bool MouseOutput
        {
            get { return mouseoutput; }
        }

        /// <summary>
        /// Index into a branch or merge model's Children of the transition last hit by UpdateMouse.
        /// It is only written on a hit, so otherwise it keeps the previous index.
        /// </summary>
        public int MouseTranFlag
        {
            get { return mousetranflag; }
        }

        public int ActualX
        {
            // Grid column times the current cell width, e.g. X = 2 in comment mode gives 2 × 450 =
            // 900.
            get { return Core.X * UnitWidth; }
        }

        public int ActualY
        {
            get { return Core.Y * SFCUnitViewModel.UnitHeight; }
        }

        public const int UnitOriginWidth = 150;
        public const int UnitCommentWidth = 300;
        public const int UnitHeight = 150;

        /// <summary>
        /// Centre of a 150 × 150 cell, where the connecting lines run.
        /// </summary>
        public const int LineCenterX = 75;
        public const int LineCenterY = 75;

        public const int RectTop = 30;
        public const int RectLeft = 30;
        public const int RectWidth = 90;
        public const int RectHeight = 90;

        public const int RoundTop = 60;
        public const int RoundLeft = 30;
        public const int RoundWidth = 90;
        public const int RoundHeight = 30;

        public const int RectOutTop = 40;
        public const int RectOutLeft = 30;
        public const int RectOutWidth = 70;
        public const int RectOutHeight = 70;

        public const int TranStartX = 25;
        public const int TranEndX = 125;
        /// <summary>
        /// 125 plus UnitCommentWidth 300: the transition bar's right end when the cell is widened
        /// for comments.
        /// </summary>
        public const int TranEndXComment = 425;
        public const int TranStartY = 62;
        public const int TranEndY = 88;

        public const int TranOutStartX = 120;
        public const int TranOutMiddleX = 160;
        public const int TranOutEndX = 220;
        public const int TranOutStartY = 120;
        public const int TranOutEndY = 146;

        public const int OrBranchLineY = 15;

        public const int AndBranchLineY1 = 130;
        public const int AndBranchLineY2 = 140;

        public const int AndMergeLineY1 = 10;
        public const int AndMergeLineY2 = 20;

        public const int OrMergeLineY = 135;

        public const int DefaultFontSize = 32;

        public const int CommentFontSize = 24;
        public const int CommentMargin = 4;

        public const int OutputFontSize = 24;
        public const int OutputMaxLine = 4;

        /// <summary>
        /// A comma-separated fallback list: WPF uses the first family that is installed.
        /// </summary>
        public static readonly FontFamily DefaultFontFamily = new FontFamily("Consolas,微软雅黑");
        public static readonly Brush DefaultFontColor = Brushes.Black;
        public static readonly Brush CommentFontColor = Brushes.DarkGreen;

        public static readonly Pen LinePen = new Pen(Brushes.Black, 2);
        public static readonly Pen HeavyPen = new Pen(Brushes.Black, 4);
        public static readonly Brush ONBrush = Brushes.Green;
        public static readonly Brush OFFBrush = Brushes.White;
        public static readonly Brush ONForeground = Brushes.White;
        public static readonly Brush OFFForeground = Brushes.Black;

        public int UnitWidth
        {
            // 150 normally, or 450 when the model is in comment mode; the formula matches
            // GetUnitWidth below.
            get { return SFCUnitViewModel.UnitOriginWidth + (core.IsCommentMode ? SFCUnitViewModel.UnitCommentWidth : 0); }
        }

        /// <summary>
        /// Same width rule for callers that hold only the ladder model and no unit view, such as
        /// the area and cursor overlays.
        /// </summary>
        public static int GetUnitWidth(SFCLadderModel ladder)
        {
            return SFCUnitViewModel.UnitOriginWidth + (ladder.IsCommentMode ? SFCUnitViewModel.UnitCommentWidth : 0);
        }

        private SFCUnitViewDrawer dwframework;
        private SFCUnitViewDrawer dwproperty;
        private SFCUnitViewDrawer dwcomment;
        private List<SFCUnitViewDrawer> drawers;

        /// <summary>
        /// These overrides replace Panel's Children as the visual tree. WPF draws children in index
        /// order, so the comment drawer paints over property, and property over framework.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get { return drawers.Count(); }
        }

        protected override Visual GetVisualChild(int index)
        {
            return drawers[index];
        }


        /// <summary>
        /// Inclusive hit test of the transition bar relative to a cell origin (sx, sy). For
        /// example, with the origin at (300, 150) it accepts X 325–425 and Y 212–238.
        /// </summary>
        public bool IsInTran(Point mp, double sx, double sy)
        {
            if (Core == null)
                return false;
            return (mp.X >= sx + TranStartX && mp.X <= sx + TranEndX &&
                    mp.Y >= sy + TranStartY && mp.Y <= sy + TranEndY);
        }

        public bool IsInTranOut(Point mp, double sx, double sy)
        {
            return (mp.X >= sx + TranOutStartX && mp.X <= sx + TranOutEndX &&
                    mp.Y >= sy + TranOutStartY && mp.Y <= sy + TranOutEndY);
        }

        /// <summary>
        /// The tested box spans 30–100 horizontally and 40–110 vertically from (sx, sy).
        /// UpdateMouse passes the origin of the cell to the right of this unit.
        /// </summary>
        public bool IsInRectOut(Point mp, double sx, double sy)
        {
            return (mp.X >= sx + RectOutLeft && mp.X <= sx + RectOutLeft + RectOutWidth &&
                    mp.Y >= sy + RectOutTop && mp.Y <= sy + RectOutTop + RectOutHeight);
        }

        public void Update()
        {
            dwframework.Update();
            dwproperty.Update();
            dwcomment.Update();
        }

        /// <summary>
        /// Value changes affect only the property layer, so framework and comment are not redrawn.
        /// </summary>
        public void UpdateValue()
        {
            dwproperty.Update();
        }

        /// <summary>
        /// mp is in whole-canvas coordinates. ix and iy give the grid cell under the mouse; for
        /// example, X 470 with width 150 gives column 3. Types not listed below leave both flags at
        /// their previous values.
        /// </summary>
        public void UpdateMouse(Point mp)
        {
            int ix = (int)(mp.X / UnitWidth);
            int iy = (int)(mp.Y / UnitHeight);
            bool _mousetran = mousetran;
            bool _mouseoutput = mouseoutput;
            if (Core != null)
            {
                switch (Core.Type)
                {
                    case SFCUnitModel.Types.Transform: //变迁，直接计算
                        _mousetran = IsInTran(mp, ActualX, ActualY);
                        _mouseoutput = false;
                        break;
                    case SFCUnitModel.Types.Branch: //分支，需要考虑分支
                        SFCBranchModel branch = (SFCBranchModel)Core;
                        _mousetran = false;
                        _mouseoutput = false;
                        // A branch spans several columns. Only the child whose XStart equals the
                        // mouse column is tested, using that cell's origin (ix × UnitWidth, iy ×
                        // UnitHeight) rather than ActualX.
                        for (int i = 0; i < branch.Children.Count(); ++i)
                            if (branch.Children[i].XStart == ix)
                            {
                                double rx = ix * UnitWidth;
                                double ry = iy * UnitHeight;
                                _mousetran = IsInTran(mp, rx, ry);
                                if (_mousetran)
                                    mousetranflag = i;
                                break;
                            }
                        break;
                    case SFCUnitModel.Types.Merge: //合并，需要考虑合并
                        SFCMergeModel merge = (SFCMergeModel)Core;
                        _mousetran = false;
                        _mouseoutput = false;
                        for (int i = 0; i < merge.Children.Count(); ++i)
                            if (merge.Children[i].XStart == ix)
                            {
                                double rx = ix * UnitWidth;
                                double ry = iy * UnitHeight;
                                _mousetran = IsInTran(mp, rx, ry);
                                if (_mousetran)
                                    mousetranflag = i;
                                break;
                            }
                        break;
                    case SFCUnitModel.Types.Jump:
                    case SFCUnitModel.Types.State:
                        // The lower transition is hit-testable only when there is exactly one
                        // output and it has non-empty condition text, i.e. when a condition is
                        // actually drawn.
                        if (Core.Outputs.Count() == 1 && Core.Outputs[0].Condition != null && Core.Outputs[0].Condition.Text.Length > 0)
                        {
                            _mousetran = IsInTranOut(mp, ActualX, ActualY);
                        }
                        else
                            _mousetran = false;
                        // The output box to the right is active when there are several outputs, or
                        // one output with more than one command.
                        if (Core.Outputs.Count() > 1 || (Core.Outputs.Count() == 1 && Core.Outputs[0].Outputs.Count() > 1))
                        {
                            _mouseoutput = IsInRectOut(mp, ActualX + UnitWidth, ActualY);
                        }
                        else
                            _mouseoutput = false;
                        break;
                }
            }
            // Only the property drawer reads these flags, and it is redrawn only when one of them
            // changes, so mouse moves inside the same region cost nothing.
            if (mousetran != _mousetran || mouseoutput != _mouseoutput)
            {
                mousetran = _mousetran;
                mouseoutput = _mouseoutput;
                dwproperty.Update();
            }
        }

        /// <summary>
        /// Clears both hover flags, for example when the mouse leaves; the redraw happens only if
        /// one of them was set.
        /// </summary>
        public void ReleaseMouse()
        {
            bool _mt = mousetran;
            bool _mo = mouseoutput;
            mousetran = false;
            mouseoutput = false;
            if (_mt || _mo)
                dwproperty.Update();
        }

        System.Windows.Threading.Dispatcher ISFCUnitViewModel.Dispatcher
        {
            get { return Dispatcher; }
        }
    }
}
