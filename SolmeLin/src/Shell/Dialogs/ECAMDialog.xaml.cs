/*
 * Drives an electronic cam editing dialog. It copies the settings of an ECAMModel into text boxes
 * and writes them back with validation, shows the model's cam points in a data grid whose X, Y and
 * K cells carry a coloured address suffix, and imports and exports the model as a labelled text
 * file. Setting Core hooks the model's change events, fills the form through CoreLoad and hands
 * the model to the player. CoreSave runs on Return or on focus loss in a settings box, and on any
 * rejected value it reloads the whole form from the model. Grid cells register themselves on
 * Loaded, both in tracking lists and on their entity's back-reference fields, so a model change
 * can redraw exactly the affected cell. A 10 ms DispatcherTimer slides insert and remove buttons
 * in beside the row under the mouse, and a right-click menu with an overlay text box edits an
 * entity's DType address.
 */
using SolmeLin.Core.Models;
using SolmeLin.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// Interaction logic for ECamdialog.xaml
    /// </summary>
    public partial class ECAMDialog : CustomDialog, IDisposable
    {
        /// <summary>
        /// Shared brush for the parenthesised address suffix that the TB_*_Update methods append
        /// after a cell's value, so the suffix stands apart from the number.
        /// </summary>
        private static readonly Brush Foreground_Comment = new SolidColorBrush(new Color() { A = 255, R = 0x20, G = 0xa0, B = 0x20 });

        #region Dispose

        /// <summary>
        /// Set by the first Dispose call; later calls return at once, so the unhooking and nulling
        /// below run only once.
        /// </summary>
        bool isdisposed;

        public bool IsDisposed { get { return isdisposed; } }
        #region IDisposable 成员

        /// <summary>
        /// Stops the row-button timer, detaches the handlers the constructor attached to the
        /// code-built menu item and overlay box, and drops those controls. Setting Core to null
        /// last runs OnCoreChanged, which unsubscribes from the old model and clears the player's
        /// core, so the model's events no longer reach this dialog.
        /// </summary>
        public void Dispose()
        {
            if (this.isdisposed)
                return;
            this.isdisposed = true;

            //释放托管部分的代码
            this.timer.Stop();
            this.timer.Tick -= this.OnTimer;
            this.mi_dtype.Click -= this.MI_DType_Click;
            this.to_dtype.IsVisibleChanged -= this.TO_DType_IsVisibleChanged;
            this.to_dtype.KeyDown -= this.TO_DType_KeyDown;
            this.to_dtype.LostKeyboardFocus -= this.TO_DType_LostKeyboardFocus;
            this.mi_dtype = null;
            this.cm_dctrl = null;
            this.cb_dtype = null;
            this.to_dtype = null;
            this.Core = null;
        }

        #endregion

        #endregion

        #region Core

        #region Core

        /// <summary>
        /// ECAMModel模型的依赖属性。
        /// </summary>
        protected static readonly DependencyProperty CoreProperty =
            DependencyProperty.Register("Core", typeof(ECAMModel), typeof(ECAMDialog), new PropertyMetadata(null, OnPropertyChanged_Core));

        /// <summary>
        /// Model being edited. Assigning it goes through the dependency property, so OnCoreChanged
        /// runs and rewires events. The cell updaters and click handlers read this.Core without a
        /// null check, so they expect a model to be set.
        /// </summary>
        public ECAMModel Core
        {
            get { return (ECAMModel)GetValue(CoreProperty); }
            set { SetValue(CoreProperty, value); }
        }

        /// <summary>
        /// Static callback required by the dependency property; it forwards to the instance so a
        /// subclass can override OnCoreChanged.
        /// </summary>
        private static void OnPropertyChanged_Core(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ECAMDialog)
            {
                ((ECAMDialog)d).OnCoreChanged(e);
            }
        }

        /// <summary>
        /// Old model first: its two change events are unhooked and the player loses its core, so a
        /// replaced model stops driving this dialog. New model: the events are hooked, CoreLoad
        /// fills the form, then the player gets a fresh ECAMPlayerCore wrapping it. GetValue
        /// already returns the new model inside this callback, which is why CoreLoad can read
        /// this.Core.
        /// </summary>
        protected virtual void OnCoreChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is ECAMModel)
            {
                ECAMModel vold = (ECAMModel)e.OldValue;
                vold.PropertyChanged -= OnCorePropertyChanged;
                vold.ItemPropertyChanged -= this.OnCoreItemPropertyChanged;
                this.UI_Player.Core = null;
            }
            if (e.NewValue is ECAMModel)
            {
                ECAMModel vnew = (ECAMModel)e.NewValue;
                vnew.PropertyChanged += OnCorePropertyChanged;
                vnew.ItemPropertyChanged += this.OnCoreItemPropertyChanged;
                this.CoreLoad();
                this.UI_Player.Core = new ECAMPlayerCore(vnew);
            }
        }

        /// <summary>
        /// 核心模型的数据成员被改变时的回调
        /// </summary>
        private void OnCorePropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            // Only a switch of IsDControl matters here: it changes which address every X, Y and K
            // cell shows, so all tracked cells are redrawn. Other property names are ignored.
            switch (e.PropertyName)
            {
                case "IsDControl":
                    DG_Data_UpdateComment();
                    break;
            }
        }

        /// <summary>
        /// Raised for a change inside one point entity. Each entity keeps a reference to the grid
        /// cell currently showing it, set by the Loaded and DataContextChanged handlers, so only
        /// that cell is redrawn. The reference is null when no cell shows the entity, and then
        /// nothing is done.
        /// </summary>
        private void OnCoreItemPropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is ECAMEntity))
                return;
            ECAMEntity ctable = (ECAMEntity)sender;
            switch (e.PropertyName)
            {
                case "X":
                    if (ctable.TB_X != null)
                        this.TB_X_Update(ctable.TB_X, ctable);
                    break;
                case "Y":
                    if (ctable.TB_Y != null)
                        this.TB_Y_Update(ctable.TB_Y, ctable);
                    break;
                case "K":
                    if (ctable.TB_K != null)
                        this.TB_K_Update(ctable.TB_K, ctable);
                    break;
                case "Type":
                    if (ctable.CB_Type != null)
                        this.CB_Type_Update(ctable.CB_Type, ctable);
                    break;
            }
        }

        #endregion

        #region CoreLoad

        /// <summary>
        /// 鼠标所在行的依赖属性。
        /// </summary>
        protected static readonly DependencyProperty MouseItemProperty =
            DependencyProperty.Register("MouseItem", typeof(ECAMEntity), typeof(ECAMDialog), new PropertyMetadata(null, OnPropertyChanged_MouseItem));

        /// <summary>
        /// Entity of the grid row under the mouse, or null. It is set by DataGridRow_MouseEnter and
        /// cleared by DataGridRow_MouseLeave and after an insert or remove. Every change drives the
        /// row-button state machine through OnMouseItemChanged.
        /// </summary>
        public ECAMEntity MouseItem
        {
            get { return (ECAMEntity)GetValue(MouseItemProperty); }
            set { SetValue(MouseItemProperty, value); }
        }

        private static void OnPropertyChanged_MouseItem(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ECAMDialog)
            {
                ((ECAMDialog)d).OnMouseItemChanged(e);
            }
        }

        /// <summary>
        /// Moves the button animation on a hover change. While sliding in, it reverses from the
        /// current tick. While resting, tick and tickmax are reset to 10 so the slide-out runs all
        /// ten frames. When idle and a row is now hovered, the slide-in starts. During MoveOut
        /// nothing happens here: OnTimer checks MouseItem when the slide-out ends and restarts the
        /// slide-in for the new row.
        /// </summary>
        protected virtual void OnMouseItemChanged(DependencyPropertyChangedEventArgs e)
        {
            switch (this.status)
            {
                default:
                    break;
                case TimerStatus.MoveIn:
                    this.status = TimerStatus.MoveOut;
                    break;
                case TimerStatus.Stay:
                    this.tick = this.tickmax = 10;
                    this.status = TimerStatus.MoveOut;
                    break;
                case TimerStatus.None:
                    if (e.NewValue is ECAMEntity)
                        this.RowButton_MoveIn();
                    break;
            }
        }

        /// <summary>
        /// Places both buttons at the hovered row's top (mousepos is that row's origin on CV_Cover)
        /// and starts a ten-frame slide-in from tick 0. The first row (ID 0) shows neither button,
        /// and the last row shows Insert but not Remove. With four items, row 3 hides Remove while
        /// rows 1 and 2 show both buttons.
        /// </summary>
        protected void RowButton_MoveIn()
        {
            if (this.MouseItem == null)
                return;
            Canvas.SetTop(this.BN_Insert, this.mousepos.Y);
            Canvas.SetTop(this.BN_Remove, this.mousepos.Y);
            this.BN_Insert.Visibility = (this.MouseItem.ID == 0) ? Visibility.Hidden : Visibility.Visible;
            this.BN_Remove.Visibility = (this.MouseItem.ID == 0 || this.MouseItem.ID == this.Core.Items.Count - 1) ? Visibility.Hidden : Visibility.Visible;
            this.tick = 0;
            this.tickmax = 10;
            this.status = TimerStatus.MoveIn;
        }

        /// <summary>
        /// Writes newtext into the value model, then rejects a stored value that is not above zero:
        /// 0 or -5 fail, 3 passes. On any exception from the try block, whether it comes from the
        /// Text setter or from the check, the previous text is set back before the exception is
        /// rethrown to CoreSave.
        /// </summary>
        private void PositiveNumberSave(ValueModel vmodel, String newtext)
        {
            String oldtext = vmodel.Text;
            try
            {
                vmodel.Text = newtext;
                // The range check applies only when Base is K; a value with another base is
                // accepted once the Text setter takes it.
                if (vmodel.Base == ValueModel.Bases.K)
                {
                    Boolean isvalid = true;
                    // Only Int16, Int32 and Single values are checked; a stored value of any other
                    // type leaves isvalid true.
                    Object v = vmodel.Store.Value;
                    if (v is Int16) isvalid = (Int16)v > 0;
                    if (v is Int32) isvalid = (Int32)v > 0;
                    if (v is Single) isvalid = (Single)v > 0;
                    // The message depends on the stored type: a Single gets the "greater than 0"
                    // text, Int16 and Int32 get the "positive integer" text. The else pairs with
                    // the inner if.
                    if (!isvalid)
                        if (v is Single) throw new Exception(String.Format("输入值要求大于0。"));
                        else throw new Exception(String.Format("输入值要求是正整数。"));
                }
            }
            catch (Exception ext)
            {
                vmodel.Text = oldtext;
                throw ext;
            }
        }

        /// <summary>
        /// Same flow as PositiveNumberSave, but zero is allowed: for a K-based value 0 passes and
        /// -1 fails. Other bases are not checked, and the old text is restored on failure.
        /// </summary>
        private void NotNegativeNumberSave(ValueModel vmodel, String newtext)
        {
            String oldtext = vmodel.Text;
            try
            {
                vmodel.Text = newtext;
                if (vmodel.Base == ValueModel.Bases.K)
                {
                    Boolean isvalid = true;
                    Object v = vmodel.Store.Value;
                    if (v is Int16) isvalid = (Int16)v >= 0;
                    if (v is Int32) isvalid = (Int32)v >= 0;
                    if (v is Single) isvalid = (Single)v >= 0;
                    if (!isvalid)
                        if (v is Single) throw new Exception(String.Format("输入值要求不小于0。"));
                        else throw new Exception(String.Format("输入值要求是非负整数。"));
                }
            }
            catch (Exception ext)
            {
                vmodel.Text = oldtext;
                throw ext;
            }
        }

        /// <summary>
        /// Same flow, with an inclusive range applied to the stored value when its Base is K. With
        /// bounds 1 and 100, both 1 and 100 pass while 0 and 101 fail, and the message names both
        /// bounds.
        /// </summary>
        private void IntRangeNumberSave(ValueModel vmodel, String newtext, Int32 minvalue, Int32 maxvalue)
        {
            String oldtext = vmodel.Text;
            try
            {
                vmodel.Text = newtext;
                if (vmodel.Base == ValueModel.Bases.K)
                {
                    Boolean isvalid = true;
                    Object v = vmodel.Store.Value;
                    if (v is Int16) isvalid = (Int16)v >= minvalue && (Int16)v <= maxvalue;
                    if (v is Int32) isvalid = (Int32)v >= minvalue && (Int32)v <= maxvalue;
                    // A Single is compared against the integer bounds after widening, so with
                    // 1..100 a value of 0.5 fails and 99.5 passes.
                    if (v is Single) isvalid = (Single)v >= minvalue && (Single)v <= maxvalue;
                    if (!isvalid)
                        throw new Exception(String.Format("输入值要求不小于{0}并且不大于{1}。", minvalue, maxvalue));
                }
            }
            catch (Exception ext)
            {
                vmodel.Text = oldtext;
                throw ext;
            }
        }

        /// <summary>
        /// Copies every model field's text into its box. It therefore also discards unsaved edits
        /// after CoreSave fails and refreshes the form after an import. It does nothing without a
        /// model.
        /// </summary>
        public void CoreLoad()
        {
            if (this.Core == null)
                return;
            this.TX_XPlsMm.Text = this.Core.XPlsMm.Text;
            this.TX_YPlsMm.Text = this.Core.YPlsMm.Text;
            this.TX_CutLength.Text = this.Core.CutLength.Text;
            this.TX_XRoundPls.Text = this.Core.XRoundPls.Text;
            this.TX_XRoundSize.Text = this.Core.XRoundSize.Text;
            this.TX_YRoundPls.Text = this.Core.YRoundPls.Text;
            this.TX_YRoundSize.Text = this.Core.YRoundSize.Text;
            this.TX_KnifeDiameter.Text = this.Core.KnifeDiameter.Text;
            this.TX_KnifeNumber.Text = this.Core.KnifeNumber.Text;
            this.TX_AngleAc.Text = this.Core.AngleAc.Text;
            this.TX_AngleSyn.Text = this.Core.AngleSyn.Text;
            this.TX_XAc.Text = this.Core.XAc.Text;
            this.TX_XSyn.Text = this.Core.XSyn.Text;
            this.TX_XDc.Text = this.Core.XDc.Text;
            this.TX_YAc.Text = this.Core.YAc.Text;
            this.TX_YTotal.Text = this.Core.YTotal.Text;
            this.TX_XFixVelocity.Text = this.Core.XFixVelocity.Text;
            this.TX_XFixMove.Text = this.Core.XFixMove.Text;
            this.TX_XFixOffset.Text = this.Core.XFixOffset.Text;
            this.TX_XMeasureOffset.Text = this.Core.XMeasureOffset.Text;
            this.TX_YNowOffset.Text = this.Core.YNowOffset.Text;
            this.TX_YTargetOffset.Text = this.Core.YTargetOffset.Text;
            this.TX_PhaseID.Text = this.Core.PhaseID.Text;
            this.TX_SystemReserved.Text = this.Core.SystemReserved.Text;
            this.TX_YScaleUp.Text = this.Core.YScaleUp.Text;
            this.TX_YScaleDown.Text = this.Core.YScaleDown.Text;
            this.TX_FollowPerformance.Text = this.Core.FollowPerformance.Text;
            this.TX_Target.Text = this.Core.Target.Text;
            // The Y output and Y direction boxes read the model's first two Children; CoreSave
            // writes them back through InstArgs in the same order.
            this.TX_YOut.Text = this.Core.Children[0].Text;
            this.TX_YDir.Text = this.Core.Children[1].Text;
            this.TX_Clutch.Text = this.Core.Clutch.Text;
            // TX_Ctrl and TB_Count both show the DControl text.
            this.TX_Ctrl.Text = this.Core.DControl.Text;
            this.TB_Count.Text = this.Core.DControl.Text;
            this.TX_SynLab.Text = this.Core.SynLab.Text;
            this.TX_LabelType.Text = this.Core.LabelType.Text;            
            this.TX_ProtectLength.Text = this.Core.ProtectLength.Text;

            // CB_Direct's item order must match the integer values of CAMDirections, because the
            // index is used directly both here and in CoreSave.
            this.CK_IsXRemember.IsChecked = this.Core.IsXRemember;
            this.CB_Direct.SelectedIndex = (Int32)this.Core.Direction;

            String blockname = null;
            Int32 offset = 0;
            // Builds the binding label from the base's name in NameOfBases and the SynLab offset
            // plus 2. If the name were N and the offset 100, the label would read N102.
            blockname = ValueModel.NameOfBases[(Int32)this.Core.SynLab.Base];
            offset = this.Core.SynLab.Offset;
            this.TX_Binding.Text = String.Format("{0}{1}", blockname, offset + 2);
        }
        /// <summary>
        /// Validates and writes every box back into the model in a fixed order, then refreshes
        /// derived fields, charts and grid suffixes. The first rejected value throws out of the
        /// try. Fields already written stay written, CoreLoad repaints all boxes from the model
        /// (dropping the remaining typed edits), the message is shown and false is returned.
        /// Returns false with no model, and true when everything was stored.
        /// </summary>
        public Boolean CoreSave()
        {
            if (this.Core == null)
                return false;
            try
            {
                this.PositiveNumberSave(this.Core.XPlsMm, this.TX_XPlsMm.Text);
                this.PositiveNumberSave(this.Core.YPlsMm, this.TX_YPlsMm.Text);
                this.PositiveNumberSave(this.Core.CutLength, this.TX_CutLength.Text);
                this.PositiveNumberSave(this.Core.XRoundPls, this.TX_XRoundPls.Text);
                this.PositiveNumberSave(this.Core.XRoundSize, this.TX_XRoundSize.Text);
                this.PositiveNumberSave(this.Core.YRoundPls, this.TX_YRoundPls.Text);
                this.PositiveNumberSave(this.Core.YRoundSize, this.TX_YRoundSize.Text);
                this.PositiveNumberSave(this.Core.KnifeDiameter, this.TX_KnifeDiameter.Text);
                this.PositiveNumberSave(this.Core.KnifeNumber, this.TX_KnifeNumber.Text);
                this.PositiveNumberSave(this.Core.AngleAc, this.TX_AngleAc.Text);
                this.PositiveNumberSave(this.Core.AngleSyn, this.TX_AngleSyn.Text);
                this.PositiveNumberSave(this.Core.XAc, this.TX_XAc.Text);
                this.PositiveNumberSave(this.Core.XDc, this.TX_XDc.Text);
                this.PositiveNumberSave(this.Core.XSyn, this.TX_XSyn.Text);
                this.PositiveNumberSave(this.Core.YAc, this.TX_YAc.Text);
                this.PositiveNumberSave(this.Core.YTotal, this.TX_YTotal.Text);
                this.PositiveNumberSave(this.Core.XFixMove, this.TX_XFixMove.Text);
                this.PositiveNumberSave(this.Core.XMeasureOffset, this.TX_XMeasureOffset.Text);
                this.PositiveNumberSave(this.Core.DControl, this.TX_Ctrl.Text);
                // These two boxes, like Target, Clutch, SynLab and LabelType below, are stored
                // without a range check.
                this.Core.XFixVelocity.Text = this.TX_XFixVelocity.Text;
                this.Core.XFixOffset.Text = this.TX_XFixOffset.Text;
                String blockname = null;
                Int32 offset = 0;
                // The four addresses that follow are derived from XMeasureOffset rather than
                // typed. With offset 100 they are 102, 104, 106 and 108 in the same base, and
                // their boxes are overwritten with the derived text.
                blockname = ValueModel.NameOfBases[(Int32)this.Core.XMeasureOffset.Base];
                offset = this.Core.XMeasureOffset.Offset;
                this.TX_YNowOffset.Text = this.Core.YNowOffset.Text = String.Format("{0}{1}", blockname, offset + 2);
                this.TX_YTargetOffset.Text = this.Core.YTargetOffset.Text = String.Format("{0}{1}", blockname, offset + 4);
                this.TX_PhaseID.Text = this.Core.PhaseID.Text = String.Format("{0}{1}", blockname, offset + 6);
                this.TX_SystemReserved.Text = this.Core.SystemReserved.Text = String.Format("{0}{1}", blockname, offset + 8);
                blockname = ValueModel.NameOfBases[(Int32)this.Core.DControl.Base];
                offset = this.Core.DControl.Offset;
                this.TB_Count.Text = this.Core.DControl.Text;
                // The two scale factors and the follow performance must lie from 1 to 100 when
                // K-based.
                this.IntRangeNumberSave(this.Core.YScaleUp,TX_YScaleUp.Text, 1, 100);
                this.IntRangeNumberSave(this.Core.YScaleDown,TX_YScaleDown.Text, 1, 100);
                this.IntRangeNumberSave(this.Core.FollowPerformance,TX_FollowPerformance.Text, 1, 100);

                this.Core.Target.Text = this.TX_Target.Text;
                this.Core.Clutch.Text = this.TX_Clutch.Text;
                this.Core.SynLab.Text = this.TX_SynLab.Text;
                blockname = ValueModel.NameOfBases[(Int32)this.Core.SynLab.Base];
                offset = this.Core.SynLab.Offset;
                // Here the binding label uses SynLab's offset plus 1.
                this.TX_Binding.Text = String.Format("{0}{1}", blockname, offset+1);
                this.Core.LabelType.Text = this.TX_LabelType.Text;
                this.NotNegativeNumberSave(this.Core.ProtectLength, this.TX_ProtectLength.Text);
                // Only a definite check counts; an unchecked or indeterminate box stores false.
                this.Core.IsXRemember = this.CK_IsXRemember.IsChecked == true;
                this.Core.Direction = (ECAMModel.CAMDirections)this.CB_Direct.SelectedIndex;

                // The Y output and Y direction texts go to the model as a two-element array,
                // matching Children[0] and Children[1] read in CoreLoad.
                this.Core.InstArgs = new String[] { this.TX_YOut.Text, this.TX_YDir.Text };
                // Recalculation runs only after every field is stored, so it sees the full new
                // set. After that the charts and the fly and follow labels are asked to redraw,
                // and the grid suffixes are rebuilt because DControl may have changed.
                this.Core.Update();
                this.Core.Update_CanTypes_I();
                this.UI_Pen1.InvalidateVisual();
                this.UI_Pen2.InvalidateVisual();
                this.UI_Pen3.InvalidateVisual();
                this.UI_PenFly.InvalidateVisual();
                this.UI_PenFol.InvalidateVisual();
                this.UI_PenFly.UI_Label.InvalidateVisual();
                this.UI_PenFol.UI_Label.InvalidateVisual();
                this.DG_Data_UpdateComment();
            }
            catch (Exception ext)
            {
                // Restores every box from the model so the rejected text disappears; the helper
                // that threw has already put the model's old text back.
                this.CoreLoad();
                App.IFParent.ShowError(ext.Message);
                return false;
            }
            return true;
        }
        #endregion

        #endregion

        #region DataHandle

        /// <summary>
        /// Tracking lists of the grid cells currently loaded for each column. The GD_Data_*_Loaded
        /// handlers fill them, the Unloaded handlers empty them, and DG_Data_UpdateComment walks
        /// them.
        /// </summary>
        List<TextBlock> tb_xs;
        List<TextBlock> tb_ys;
        List<TextBlock> tb_ks;
        List<ComboBox> cb_types;

        /// <summary>
        /// Redraws every tracked cell whose DataContext is a point entity and skips the others. It
        /// is called after IsDControl changes, after CoreSave, and after an insert or remove,
        /// because the D-control addresses depend on the DControl base, its offset and the row IDs.
        /// </summary>
        private void DG_Data_UpdateComment()
        {
            foreach (TextBlock v_tb in this.tb_xs)
                if (v_tb.DataContext is ECAMEntity)
                {
                    ECAMEntity ctable = (ECAMEntity)v_tb.DataContext;
                    TB_X_Update(v_tb, ctable);
                }
            foreach (TextBlock v_tb in this.tb_ys)
                if (v_tb.DataContext is ECAMEntity)
                {
                    ECAMEntity ctable = (ECAMEntity)v_tb.DataContext;
                    TB_Y_Update(v_tb, ctable);
                }
            foreach (TextBlock v_tb in this.tb_ks)
                if (v_tb.DataContext is ECAMEntity)
                {
                    ECAMEntity ctable = (ECAMEntity)v_tb.DataContext;
                    TB_K_Update(v_tb, ctable);
                }
            foreach (ComboBox v_cb in this.cb_types)
                if (v_cb.DataContext is ECAMEntity)
                {
                    ECAMEntity ctable = (ECAMEntity)v_cb.DataContext;
                    CB_Type_Update(v_cb, ctable);
                }
        }

        /// <summary>
        /// Accepts either a plain number or a number followed by a parenthesised address. "12.5"
        /// gives v 12.5 and dv null; "12.5(D100)" gives v 12.5 and dv "D100". It fails when the
        /// parentheses are missing or reversed, or when the part before "(" is not a number ("(D5)"
        /// fails because an empty string does not parse). It also fails when the inner text does
        /// not start with "D", or when the digits after "D" are not an integer from 0 to 8195. Text
        /// after the last ")" is ignored, and numbers parse in the current culture.
        /// </summary>
        private Boolean DG_Data_TryParse(String text, out Double v, out String dv)
        {
            if (Double.TryParse(text, out v))
            {
                dv = null;
                return true;
            }
            Int32 proind = text.IndexOf('(');
            Int32 prorind = text.LastIndexOf(')');
            // LastIndexOf is used for ")" so the inner text is everything between the first "("
            // and the last ")".
            if (proind < 0 || prorind < 0 || proind > prorind)
            {
                dv = null;
                return false;
            }
            String dstext = text.Substring(proind + 1, prorind - proind - 1);
            if (!Double.TryParse(text.Substring(0, proind), out v))
            {
                dv = null;
                return false;
            }
            if (dstext.Length == 0 || dstext[0] != 'D')
            {
                dv = null;
                return false;
            }
            String dind = dstext.Substring(1);
            Int32 vv = 0;
            if (!Int32.TryParse(dind, out vv))
            {
                dv = null;
                return false;
            }
            if (vv < 0 || vv >= 8196)
            {
                dv = null;
                return false;
            }
            dv = dstext;
            return true;
        }

        /// <summary>
        /// Rebuilds the X cell as runs: the value, then an address in the comment brush. In
        /// D-control mode the address is the DControl Base as text followed by its offset plus
        /// ID*8+2, so with offset 100 row 3 shows 126. Otherwise the entity's own DX text is added,
        /// and only when IsDX is set.
        /// </summary>
        private void TB_X_Update(TextBlock tb, ECAMEntity ee)
        {
            tb.Text = String.Empty;
            tb.Inlines.Clear();
            tb.Inlines.Add(new Run() { Text = ee.X.ToString() });
            if (this.Core.IsDControl)
                tb.Inlines.Add(new Run() { Text = String.Format("({0}{1})", ee.Parent.DControl.Base, ee.Parent.DControl.Offset + ee.ID * 8 + 2), Foreground = Foreground_Comment });
            else
            {
                if (ee.IsDX)
                    tb.Inlines.Add(new Run() { Text = String.Format("({0})", ee.DX.Text), Foreground = Foreground_Comment });
            }
        }

        /// <summary>
        /// Y counterpart of TB_X_Update. The D-control address uses ID*8+4, so with offset 100 row
        /// 3 shows 128; otherwise DY is shown when IsDY is set.
        /// </summary>
        private void TB_Y_Update(TextBlock tb, ECAMEntity ee)
        {
            tb.Text = String.Empty;
            tb.Inlines.Clear();
            tb.Inlines.Add(new Run() { Text = ee.Y.ToString() });
            if (this.Core.IsDControl)
                tb.Inlines.Add(new Run() { Text = String.Format("({0}{1})", ee.Parent.DControl.Base, ee.Parent.DControl.Offset + ee.ID * 8 + 4), Foreground = Foreground_Comment});
            else
            {
                if (ee.IsDY)
                    tb.Inlines.Add(new Run() { Text = String.Format("({0})", ee.DY.Text), Foreground = Foreground_Comment });
            }
        }

        /// <summary>
        /// K counterpart. The D-control address is the offset plus ID*8+6, which is 130 for row 3
        /// at offset 100; otherwise DK is shown when IsDK is set.
        /// </summary>
        private void TB_K_Update(TextBlock tb, ECAMEntity ee)
        {
            tb.Text = String.Empty;
            tb.Inlines.Clear();
            tb.Inlines.Add(new Run() { Text = ee.K.ToString() });
            if (this.Core.IsDControl)
                tb.Inlines.Add(new Run() { Text = String.Format("({0}{1})", ee.Parent.DControl.Base, ee.Parent.DControl.Offset + ee.ID * 8 + 6), Foreground = Foreground_Comment });
            else
            {
                if (ee.IsDK)
                    tb.Inlines.Add(new Run() { Text = String.Format("({0})", ee.DK.Text), Foreground = Foreground_Comment });
            }
        }

        private void CB_Type_Update(ComboBox cb, ECAMEntity ee)
        {
        }

        #endregion

        #region TO_DType

        /// <summary>
        /// Right-click menu for the type column and its single toggle item, both built in code by
        /// the constructor.
        /// </summary>
        ContextMenu cm_dctrl;
        MenuItem mi_dtype;
        /// <summary>
        /// Combo box of the last right-clicked type cell; MI_DType_Click and the TO_DType methods
        /// act on its entity.
        /// </summary>
        ComboBox cb_dtype;
        /// <summary>
        /// Overlay editor that is placed on CV_Cover over cb_dtype while a DType address is typed,
        /// and kept Hidden otherwise.
        /// </summary>
        TextBox to_dtype;

        /// <summary>
        /// Shows the overlay over the current type combo box, converting the combo's origin into
        /// CV_Cover coordinates and copying its size. It runs only from the Hidden state and only
        /// when the combo belongs to an entity, so a repeated call while editing does nothing.
        /// </summary>
        private void TO_DType_Begin()
        {
            if (this.to_dtype.Visibility != Visibility.Hidden)
                return;
            if (!(this.cb_dtype?.DataContext is ECAMEntity))
                return;
            this.to_dtype.Visibility = Visibility.Visible;
            Point p = this.cb_dtype.TranslatePoint(new Point(0, 0), this.CV_Cover);
            Canvas.SetLeft(to_dtype, p.X);
            Canvas.SetTop(to_dtype, p.Y);
            this.to_dtype.Width = this.cb_dtype.ActualWidth;
            this.to_dtype.Height = this.cb_dtype.ActualHeight;
        }

        /// <summary>
        /// Ends the overlay edit. It hides the box, sets IsDType to whether DType.Assert returns
        /// null for the typed text, then has the entity recompute its allowed types. Return and
        /// loss of keyboard focus both trigger it; the Visible check makes the later of the two a
        /// no-op.
        /// </summary>
        private void TO_DType_End()
        {
            if (this.to_dtype.Visibility != Visibility.Visible)
                return;
            if (!(this.cb_dtype?.DataContext is ECAMEntity))
                return;
            this.to_dtype.Visibility = Visibility.Hidden;
            ECAMEntity ee = (ECAMEntity)this.cb_dtype.DataContext;
            ee.IsDType = ee.DType.Assert(this.to_dtype.Text) == null;
            ee.Update_CanTypes_I();
        }

        #endregion

        #region RowButton_Timer
        
        /// <summary>
        /// Row-button animation states: None is idle, MoveIn slides in, Stay is fully shown, and
        /// MoveOut slides back. Insert and remove clicks act only in Stay.
        /// </summary>
        enum TimerStatus { None, MoveIn, Stay, MoveOut }
        DispatcherTimer timer;
        TimerStatus status;
        /// <summary>
        /// tick counts frames from 0 up to tickmax during MoveIn and back down to 0 during MoveOut;
        /// tickmax is 10 whenever a slide runs.
        /// </summary>
        Int32 tick, tickmax;
        /// <summary>
        /// Top-left of the hovered row in CV_Cover coordinates. It is captured on mouse enter and
        /// used as the buttons' top.
        /// </summary>
        Point mousepos;

        /// <summary>
        /// Runs every 10 ms. In MoveIn it advances one frame and sets each button's left edge from
        /// the fraction of frames left. With button width W and tickmax 10, Insert goes from -0.9W
        /// at tick 1 to 0 at tick 10, and Remove goes from -0.8W to W; reaching tickmax switches to
        /// Stay. None and Stay return without moving anything.
        /// </summary>
        private void OnTimer(Object sender, EventArgs e)
        {
            switch (this.status)
            {
                default:
                    return;
                case TimerStatus.MoveIn:
                    this.tick++;
                    Canvas.SetLeft(this.BN_Insert, -this.BN_Insert.ActualWidth * (this.tickmax - this.tick) / this.tickmax);
                    Canvas.SetLeft(this.BN_Remove, -2 * this.BN_Remove.ActualWidth * (this.tickmax - this.tick) / this.tickmax + this.BN_Remove.ActualWidth);
                    if (this.tick >= this.tickmax)
                        this.status = TimerStatus.Stay;
                    return;
                case TimerStatus.MoveOut:
                    break;
            }
            // MoveOut continues here. Each tick moves both buttons one frame back, so at tick 0
            // Insert sits at -W and Remove at -2W+W, which is also -W.
            this.tick--;
            Canvas.SetLeft(this.BN_Insert, -this.BN_Insert.ActualWidth * (this.tickmax - this.tick) / this.tickmax);
            Canvas.SetLeft(this.BN_Remove, -2 * this.BN_Remove.ActualWidth * (this.tickmax - this.tick) / this.tickmax + this.BN_Remove.ActualWidth);
            // When the slide-out finishes, a still-hovered row, possibly a different one, gets a
            // fresh slide-in at its own position. With no row hovered the machine goes idle.
            if (this.tick <= 0)
            {
                if (this.MouseItem != null)
                    this.RowButton_MoveIn();
                else
                    this.status = TimerStatus.None;
            }
        }
        #endregion

        #region Event_Button_Click

        /// <summary>
        /// Raised by the Yes button with the original routed event data; this handler does nothing
        /// else.
        /// </summary>
        public event RoutedEventHandler Yes;
        private void BN_Yes_Click(Object sender, RoutedEventArgs e)
        {
            this.Yes?.Invoke(this, e);
        }
        /// <summary>
        /// Raised by the No button in the same way.
        /// </summary>
        public event RoutedEventHandler No;
        private void BN_No_Click(Object sender, RoutedEventArgs e)
        {
            this.No?.Invoke(this, e);
        }

        /// <summary>
        /// Inserts relative to the hovered entity through the model, but only while the buttons are
        /// fully shown, so a click during a slide is ignored. Clearing MouseItem starts the
        /// slide-out. The charts and all suffixes are then refreshed, because the point list
        /// changed and the D-control addresses depend on row IDs.
        /// </summary>
        private void BN_Insert_Click(Object sender, RoutedEventArgs e)
        {
            if (this.MouseItem == null)
                return;
            if (this.status != TimerStatus.Stay)
                return;
            this.Core.Insert(this.MouseItem);
            this.MouseItem = null;
            this.UI_Pen1.InvalidateVisual();
            this.UI_Pen2.InvalidateVisual();
            this.UI_Pen3.InvalidateVisual();
            this.DG_Data_UpdateComment();
        }

        /// <summary>
        /// Removes the hovered entity under the same Stay rule, then refreshes in the same way.
        /// </summary>
        private void BN_Remove_Click(Object sender, RoutedEventArgs e)
        {
            if (this.MouseItem == null)
                return;
            if (this.status != TimerStatus.Stay)
                return;
            this.Core.Remove(this.MouseItem);
            this.MouseItem = null;
            this.UI_Pen1.InvalidateVisual();
            this.UI_Pen2.InvalidateVisual();
            this.UI_Pen3.InvalidateVisual();
            this.DG_Data_UpdateComment();
        }

        /// <summary>
        /// Raised by the Help button; this handler does nothing else.
        /// </summary>
        public event RoutedEventHandler Help;
        private void BN_Help_Click(Object sender, RoutedEventArgs e)
        {
            this.Help?.Invoke(this, e);
        }

        /// <summary>
        /// Toggles D control of the right-clicked entity's type. If it is on, the click simply
        /// switches it off. If it is off, the click switches it on and opens the overlay editor so
        /// the address can be typed.
        /// </summary>
        private void MI_DType_Click(Object sender, RoutedEventArgs e)
        {
            if (!(this.cb_dtype?.DataContext is ECAMEntity))
                return;
            ECAMEntity ee = (ECAMEntity)this.cb_dtype.DataContext;
            if (ee.IsDType)
            {
                ee.IsDType = false;
                return;
            }
            ee.IsDType = true;
            TO_DType_Begin();
        }


        /// <summary>
        /// Clips the cover canvas to a rectangle at its origin with the grid's new size, so content
        /// placed outside it, such as buttons at negative left positions, is not drawn.
        /// </summary>
        private void GD_Data_SizeChanged(Object sender, SizeChangedEventArgs e)
        {
            this.CV_Cover.Clip = new RectangleGeometry(new Rect(e.NewSize));
        }

        /// <summary>
        /// Commits a finished cell edit into the entity. For X, Y and K the text goes through
        /// DG_Data_TryParse. On success the number is stored, the D flag follows whether an address
        /// was given, and a given address is stored as text. On failure the entity is unchanged.
        /// Either way the matching display cell is found by DataContext and redrawn from the model.
        /// </summary>
        private void GD_Data_CellEditEnding(Object sender, DataGridCellEditEndingEventArgs e)
        {
            if (e.Column == this.DGC_X)
            {
                if (!(e.EditingElement is TextBox))
                    return;
                TextBox v_tb = (TextBox)e.EditingElement;
                if (!(v_tb.DataContext is ECAMEntity))
                    return;
                ECAMEntity ee = (ECAMEntity)v_tb.DataContext;
                // These starting values are replaced by the out parameters of the parse call, so
                // they never reach the entity.
                Double v = ee.X;
                String dv = ee.DX.Text;                
                if (this.DG_Data_TryParse(v_tb.Text, out v, out dv))
                {
                    ee.X = v;
                    ee.IsDX = dv != null;
                    // Without an address the old DX text is kept while IsDX becomes false.
                    if (dv != null) ee.DX.Text = dv;
                }
                TextBlock tb = this.tb_xs.FirstOrDefault(_tb => _tb.DataContext == ee);
                if(tb != null)
                    this.TB_X_Update(tb, ee);
            }
            else if (e.Column == this.DGC_Y)
            {
                if (!(e.EditingElement is TextBox))
                    return;
                TextBox v_tb = (TextBox)e.EditingElement;
                if (!(v_tb.DataContext is ECAMEntity))
                    return;
                ECAMEntity ee = (ECAMEntity)v_tb.DataContext;
                Double v = ee.Y;
                String dv = ee.DY.Text;
                if (this.DG_Data_TryParse(v_tb.Text, out v, out dv))
                {
                    ee.Y = v;
                    ee.IsDY = dv != null;
                    if (dv != null) ee.DY.Text = dv;
                }
                TextBlock tb = this.tb_ys.FirstOrDefault(_tb => _tb.DataContext == ee);
                if (tb != null)
                    this.TB_Y_Update(tb, ee);
            }
            else if (e.Column == this.DGC_K)
            {
                if (!(e.EditingElement is TextBox))
                    return;
                TextBox v_tb = (TextBox)e.EditingElement;
                if (!(v_tb.DataContext is ECAMEntity))
                    return;
                ECAMEntity ee = (ECAMEntity)v_tb.DataContext;
                Double v = ee.K;
                String dv = ee.DK.Text;
                if (this.DG_Data_TryParse(v_tb.Text, out v, out dv))
                {
                    ee.K = v;
                    ee.IsDK = dv != null;
                    if (dv != null) ee.DK.Text = dv;
                }
                TextBlock tb = this.tb_ks.FirstOrDefault(_tb => _tb.DataContext == ee);
                if (tb != null)
                    this.TB_K_Update(tb, ee);
            }
            else if (e.Column == this.DGC_Type)
            {
                if (!(e.EditingElement is ComboBox))
                    return;
                ComboBox cb = (ComboBox)e.EditingElement;
                if (!(cb.DataContext is ECAMEntity))
                    return;
                ECAMEntity ee = (ECAMEntity)cb.DataContext;
                // The combo's selected item is stored through its string form in Type_S.
                ee.Type_S = cb.SelectedItem.ToString();
            }
        }

        /// <summary>
        /// The row's origin on CV_Cover is captured before MouseItem is set, because setting it can
        /// start RowButton_MoveIn, which reads mousepos at once.
        /// </summary>
        private void DataGridRow_MouseEnter(Object sender, MouseEventArgs e)
        {
            if (!(sender is DataGridRow))
                return;
            DataGridRow row = (DataGridRow)sender;
            if (!(row.DataContext is ECAMEntity))
                return;
            ECAMEntity dte = (ECAMEntity)row.DataContext;
            this.mousepos = row.TranslatePoint(new Point(0, 0), this.CV_Cover);
            this.MouseItem = dte;
        }

        /// <summary>
        /// MouseLeave can fire while the pointer is still inside the row's rectangle, for example
        /// when it moves onto an element drawn over the row; the bounds check keeps MouseItem in
        /// that case. MouseItem is also cleared only if it still points at this row, since entering
        /// the next row may already have replaced it.
        /// </summary>
        private void DataGridRow_MouseLeave(Object sender, MouseEventArgs e)
        {
            if (!(sender is DataGridRow))
                return;
            DataGridRow row = (DataGridRow)sender;
            if (!(row.DataContext is ECAMEntity))
                return;
            ECAMEntity dte = (ECAMEntity)row.DataContext;
            Point position = e.GetPosition(row);
            if (position.X < 0 || position.X > row.ActualWidth || position.Y < 0 || position.Y > row.ActualHeight)
            {
                if (this.MouseItem == dte)
                    this.MouseItem = null;
            }
        }

        /// <summary>
        /// Reads a labelled text file into the model. Setting lines are recognised by their prefix
        /// until the point-count line. That line clears the model's points and switches to item
        /// mode: the next line is skipped as a column header and the following count lines become
        /// points. In item mode no further setting lines are read, and lines past the count are
        /// ignored. Any parse or IO failure shows its message, and points and settings read before
        /// it stay in the model.
        /// </summary>
        private void BN_Import_Click(Object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.Filter = "SolmeLin ECAM File|*.txt";
            dialog.RestoreDirectory = true;
            if ((Boolean)dialog.ShowDialog())
            {
                String filename = dialog.FileName;
                String ext = Path.GetExtension(filename);
                FileStream fs = null;
                StreamReader sr = null;
                try
                {
                    fs = File.OpenRead(filename);
                    // The encoding comes from FileHelper.GetFileEncoding; with BOM detection on, a
                    // byte order mark in the file takes precedence.
                    sr = new StreamReader(fs, FileHelper.GetFileEncoding(filename), true);
                    String Str_Unit = "单位:";
                    String Str_YMin = "从轴下限:";
                    String Str_YMax = "从轴上限:";
                    String Str_Itemscount = "凸轮点总数:";
                    String Str_Target = "目标值跟随地址:";
                    String Str_Direction = "目标值计数方向:";
                    String Str_Clutch = "离合器标志位:";
                    String Str_IsXRemember = "是否记忆主轴相位:";
                    String Str_XPlsMm = "主轴当量:";
                    String Str_YPlsMm = "从轴当量:";
                    String Str_XRoundPls = "主轴每圈脉冲数:";
                    String Str_YRoundPls = "从轴每圈脉冲数:";
                    String Str_XRoundSize = "主轴每圈前进距离:";
                    String Str_YRoundSize = "从轴每圈前进距离:";
                    String Str_CutLength = "订单剪切长度:";
                    String Str_XAc = "主轴加速距离:";
                    String Str_XSyn = "主轴同步距离:";
                    String Str_XDc = "主轴减速距离:";
                    String Str_YAc = "从轴加速距离:";
                    String Str_YTotal = "从轴极限距离:";
                    String Str_KnifeDiameter = "飞剪轮直径:";
                    String Str_KnifeNumber = "切刀个数:";
                    String Str_AngleAc = "加速角度:";
                    String Str_AngleSyn = "同步角度:";
                    String Str_XFixVelocity = "主轴速度补偿系数:";
                    String Str_XFixMove = "主轴位移补偿系数:";
                    String Str_XFixOffset = "主轴相位补偿:";
                    String Str_XMeasureOffset = "主轴当前测量相位:";
                    String Str_YScaleUp = "从轴放大系数:";
                    String Str_YScaleDown = "从轴缩小系数:";
                    String Str_FollowPerformance = "跟随性能:";

                    // i starts at -2 so that the first pre-increment in item mode gives -1 (the
                    // header line, skipped) and the next gives 0; j holds the declared count.
                    Int32 i = -2, j = 0;
                    Boolean reading_item = false;
                    // Outside item mode an empty line matches no prefix and is passed over; inside
                    // the counted range it fails on its missing fields.
                    while (!sr.EndOfStream)
                    {
                        String line = sr.ReadLine();
                        if (reading_item)
                        {
                            // Each item line is split on commas into X, Y, K and type, and a line
                            // with fewer than four fields throws and ends the import. "Line" and
                            // "Spline" set the type; any other word, such as the "NA" written for
                            // row 0, leaves Type as the new entity has it.
                            if (++i >= 0 && i < j)
                            {
                                String[] arg = line.Split(',');
                                // The entity's ID is its 0-based position i in the file, which
                                // matches its index in Items because the list was emptied first.
                                ECAMEntity ctable = new ECAMEntity(this.Core, i);
                                ctable.X = Double.Parse(arg[0].Trim());
                                ctable.Y = Double.Parse(arg[1].Trim());
                                ctable.K = Double.Parse(arg[2].Trim());
                                switch (arg[3].Trim())
                                {
                                    case "Line":
                                        ctable.Type = ECAMEntity.Types.Line;
                                        break;
                                    case "Spline":
                                        ctable.Type = ECAMEntity.Types.Sin;
                                        break;
                                }

                                this.Core.Items.Add(ctable);
                            }
                        }
                        else
                        {
                            // Prefixes are tested in this order and the first match wins.
                            if (line.StartsWith(Str_Unit))
                            {
                                // Unit text other than the two known spellings leaves CAMUnit
                                // unchanged.
                                switch (line.Substring(Str_Unit.Length))
                                {
                                    case "毫米(mm)":
                                        this.Core.CAMUnit = ECAMModel.CAMUnits.MM;
                                        break;
                                    case "脉冲数":
                                        this.Core.CAMUnit = ECAMModel.CAMUnits.Pls;
                                        break;
                                }
                            }
                            else if (line.StartsWith(Str_YMin))
                            {
                                String ret = line.Substring(Str_YMin.Length);
                                this.Core.YMin = Double.Parse(ret);
                            }
                            else if (line.StartsWith(Str_YMax))
                            {
                                String ret = line.Substring(Str_YMax.Length);
                                this.Core.YMax = Double.Parse(ret);
                            }
                            else if (line.StartsWith(Str_Itemscount))
                            {
                                // Int32.Parse here, like Double.Parse elsewhere, throws on
                                // malformed text, which ends the import through the catch.
                                j = Int32.Parse(line.Substring(Str_Itemscount.Length));
                                reading_item = true;
                                // Iterating a ToArray snapshot lets items be removed from the live
                                // collection during the loop.
                                foreach (var itc in this.Core.Items.ToArray())
                                    this.Core.Items.Remove(itc);
                            }
                            else if (line.StartsWith(Str_Target))
                            {
                                String ret = line.Substring(Str_Target.Length);
                                this.Core.Target.Text = ret;
                            }
                            else if (line.StartsWith(Str_Direction))
                            {
                                String ret = line.Substring(Str_Direction.Length);
                                // Only the exact increasing text that export writes selects Inc;
                                // anything else selects Dec.
                                this.Core.Direction = ret.Equals("递增") ? ECAMModel.CAMDirections.Inc : ECAMModel.CAMDirections.Dec;
                            }
                            else if (line.StartsWith(Str_Clutch))
                            {
                                String ret = line.Substring(Str_Clutch.Length);
                                this.Core.Clutch.Text = ret;
                            }
                            else if (line.StartsWith(Str_IsXRemember))
                            {
                                String ret = line.Substring(Str_IsXRemember.Length);
                                // Either the yes text that export writes or "Yes" turns phase
                                // memory on; anything else turns it off.
                                this.Core.IsXRemember = ret.Equals("是")||ret.Equals("Yes");
                            }
                            else if (line.StartsWith(Str_XPlsMm))
                            {
                                String ret = line.Substring(Str_XPlsMm.Length);
                                this.Core.XPlsMm.Text = ret;
                            }
                            else if (line.StartsWith(Str_YPlsMm))
                            {
                                String ret = line.Substring(Str_YPlsMm.Length);
                                this.Core.YPlsMm.Text = ret;
                            }
                            else if (line.StartsWith(Str_XRoundPls))
                            {
                                String ret = line.Substring(Str_XRoundPls.Length);
                                this.Core.XRoundPls.Text = ret;
                            }
                            else if (line.StartsWith(Str_YRoundPls))
                            {
                                String ret = line.Substring(Str_YRoundPls.Length);
                                this.Core.YRoundPls.Text = ret;
                            }
                            else if (line.StartsWith(Str_XRoundSize))
                            {
                                String ret = line.Substring(Str_XRoundSize.Length);
                                this.Core.XRoundSize.Text = ret;
                            }
                            else if (line.StartsWith(Str_YRoundSize))
                            {
                                String ret = line.Substring(Str_YRoundSize.Length);
                                this.Core.YRoundSize.Text = ret;
                            }
                            else if (line.StartsWith(Str_CutLength))
                            {
                                String ret = line.Substring(Str_CutLength.Length);
                                this.Core.CutLength.Text = ret;
                            }
                            else if (line.StartsWith(Str_XAc))
                            {
                                String ret = line.Substring(Str_XAc.Length);
                                this.Core.XAc.Text = ret;
                            }
                            else if (line.StartsWith(Str_XSyn))
                            {
                                String ret = line.Substring(Str_XSyn.Length);
                                this.Core.XSyn.Text = ret;
                            }
                            else if (line.StartsWith(Str_XDc))
                            {
                                String ret = line.Substring(Str_XDc.Length);
                                this.Core.XDc.Text = ret;
                            }
                            else if (line.StartsWith(Str_YAc))
                            {
                                String ret = line.Substring(Str_YAc.Length);
                                this.Core.YAc.Text = ret;
                            }
                            else if (line.StartsWith(Str_YTotal))
                            {
                                String ret = line.Substring(Str_YTotal.Length);
                                this.Core.YTotal.Text = ret;
                            }
                            else if (line.StartsWith(Str_KnifeDiameter))
                            {
                                String ret = line.Substring(Str_KnifeDiameter.Length);
                                this.Core.KnifeDiameter.Text = ret;
                            }
                            else if (line.StartsWith(Str_KnifeNumber))
                            {
                                String ret = line.Substring(Str_KnifeNumber.Length);
                                this.Core.KnifeNumber.Text = ret;
                            }
                            else if (line.StartsWith(Str_AngleAc))
                            {
                                String ret = line.Substring(Str_AngleAc.Length);
                                this.Core.AngleAc.Text = ret;
                            }
                            else if (line.StartsWith(Str_AngleSyn))
                            {
                                String ret = line.Substring(Str_AngleSyn.Length);
                                this.Core.AngleSyn.Text = ret;
                            }
                            else if (line.StartsWith(Str_XFixVelocity))
                            {
                                String ret = line.Substring(Str_XFixVelocity.Length);
                                this.Core.XFixVelocity.Text = ret;
                            }
                            else if (line.StartsWith(Str_XFixMove))
                            {
                                String ret = line.Substring(Str_XFixMove.Length);
                                this.Core.XFixMove.Text = ret;
                            }
                            else if (line.StartsWith(Str_XFixOffset))
                            {
                                String ret = line.Substring(Str_XFixOffset.Length);
                                this.Core.XFixOffset.Text = ret;
                            }
                            else if (line.StartsWith(Str_XMeasureOffset))
                            {
                                // As in CoreSave, reading the measured phase also derives
                                // addresses in its base at offset plus 2, 4 and 6; for offset 100
                                // these are 102, 104 and 106.
                                String ret = line.Substring(Str_XMeasureOffset.Length);
                                this.Core.XMeasureOffset.Text = ret;
                                String blockname = ValueModel.NameOfBases[(Int32)this.Core.XMeasureOffset.Base];
                                Int32 offset = this.Core.XMeasureOffset.Offset;
                                this.Core.YNowOffset.Text = String.Format("{0}{1}", blockname, offset + 2);
                                this.Core.YTargetOffset.Text = String.Format("{0}{1}", blockname, offset + 4);
                                this.Core.PhaseID.Text = String.Format("{0}{1}", blockname, offset + 6);
                            }
                            else if (line.StartsWith(Str_YScaleUp))
                            {
                                String ret = line.Substring(Str_YScaleUp.Length);
                                this.Core.YScaleUp.Text = ret;
                            }
                            else if (line.StartsWith(Str_YScaleDown))
                            {
                                String ret = line.Substring(Str_YScaleDown.Length);
                                this.Core.YScaleDown.Text = ret;
                            }
                            else if (line.StartsWith(Str_FollowPerformance))
                            {
                                String ret = line.Substring(Str_FollowPerformance.Length);
                                this.Core.FollowPerformance.Text = ret;
                            }
                        }
                    }
                    // Points from index 1 on are recalculated only after the whole list is loaded,
                    // and index 0 is skipped. CoreLoad then refills every box from the imported
                    // values.
                    for (Int32 k = 1; k < this.Core.Items.Count; k++)
                        this.Core.Items[k].Update();
                    this.CoreLoad();
                }
                catch (Exception exc)
                {
                    // Import errors are shown with MessageBox, unlike CoreSave, which reports
                    // through App.IFParent.ShowError.
                    MessageBox.Show(exc.Message);
                }
                finally
                {
                    // Closing the reader and the stream in finally releases the file even after a
                    // parse error.
                    if (sr != null) sr.Close();
                    if (fs != null) fs.Close();
                }
            }
        }

        /// <summary>
        /// Writes the model, not the form boxes, to a labelled UTF-8 text file: a header, the point
        /// table, an empty pushrod table, then settings grouped by CAMType. Only a .txt extension
        /// produces this content. The file is created or truncated before the extension is checked,
        /// so for other extensions the file exists but none of the content below is written.
        /// </summary>
        private void BN_Export_Click(Object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog();
            dialog.Filter = "SolmeLin ECAM File|*.txt";
            dialog.RestoreDirectory = true;
            if ((Boolean)dialog.ShowDialog())
            {
                String filename = dialog.FileName;
                String ext = Path.GetExtension(filename);
                StreamWriter sw = null;
                try
                {
                    // FileMode.Create replaces any existing file; the writer owns the stream and
                    // closing it in finally closes the file too.
                    sw = new StreamWriter(File.Open(filename, FileMode.Create), Encoding.UTF8);
                    String str = String.Empty;
                    // The master length written to the file is the last point's X.
                    Double Max_XPos = this.Core.Items.LastOrDefault().X;
                    Double Min_YPos = this.Core.YMin;
                    Double Max_YPos = this.Core.YMax;
                    // Indexed by Direction's integer value; the first entry is the text that
                    // Import maps back to Inc.
                    String[] Direction_S = new String[] { "递增", "递减" };
                    switch (this.Core.CAMUnit)
                    {
                        case ECAMModel.CAMUnits.MM:
                            str = "毫米(mm)";
                            break;
                        case ECAMModel.CAMUnits.Pls:
                            str = "脉冲数";
                            break;
                    }
                    switch (ext)
                    {
                        case ".txt":
                            sw.WriteLine(String.Format("单位:{0}", str));
                            sw.WriteLine(String.Format("主轴长度:{0:f2}", Max_XPos));
                            sw.WriteLine(String.Format("从轴下限:{0:f2}", Min_YPos));
                            sw.WriteLine(String.Format("从轴上限:{0:f2}", Max_YPos));
                            sw.WriteLine(String.Format("凸轮点总数:{0}", this.Core.Items.Count));
                            // Column header; Import skips exactly one line after the count, and
                            // this is that line.
                            sw.WriteLine(String.Format("       M-Pos,\t        S-Pos,\t     PU Speed,\t        Type"));
                            foreach (ECAMEntity table in this.Core.Items)
                            {
                                // Numbers use two decimals through f2 in the current culture.
                                String Pos1_S = String.Format("{0:f2}", table.X); ;
                                String Pos2_S = String.Format("{0:f2}", table.Y);
                                String PU_S = String.Format("{0:f2}", table.K);
                                String Type_S = String.Empty;
                                switch (table.Type)
                                {
                                    case ECAMEntity.Types.Line:
                                        Type_S = "Line";
                                        break;
                                    case ECAMEntity.Types.Sin:
                                        Type_S = "Spline";
                                        break;
                                }
                                // Row 0 always gets NA, whatever type it stores.
                                if (table.ID == 0)
                                    Type_S = "NA";

                                // Fields are right-aligned by left padding, X to 12 characters and
                                // the others to 13, each followed by a comma and a tab. "12.50"
                                // gets 7 spaces before it, and longer text is written unpadded.
                                if (Pos1_S.Length < 12)
                                    sw.Write(new String(' ', 12 - Pos1_S.Length));
                                sw.Write(Pos1_S);
                                sw.Write(",\t");
                                if (Pos2_S.Length < 13)
                                    sw.Write(new String(' ', 13 - Pos2_S.Length));
                                sw.Write(Pos2_S);
                                sw.Write(",\t");
                                if (PU_S.Length < 13)
                                    sw.Write(new String(' ', 13 - PU_S.Length));
                                sw.Write(PU_S);
                                sw.Write(",\t");
                                if (Type_S.Length < 13)
                                    sw.Write(new String(' ', 13 - Type_S.Length));
                                sw.Write(Type_S);
                                sw.WriteLine();
                            }
                            // A pushrod section with zero entries and its column header follow the
                            // points.
                            sw.WriteLine(String.Format("顶杆点总数:0"));
                            sw.WriteLine(String.Format("       M-Pos,\t         Type,\t         Addr,\t       Action,\t        Axis"));

                            sw.WriteLine(String.Format("目标值跟随地址:{0}", this.Core.Target.Text));
                            sw.WriteLine(String.Format("目标值计数方向:{0}", Direction_S[(Int32)this.Core.Direction]));
                            sw.WriteLine(String.Format("离合器标志位:{0}", this.Core.Clutch.Text));
                            sw.WriteLine(String.Format("是否记忆主轴相位:{0}", this.Core.IsXRemember ? "是" : "否"));
                            // The parameter block that follows depends on CAMType. Custom writes
                            // the two pulse equivalents; Fly and Follow each write a mechanical
                            // section and their own cutting section; other types write none of
                            // these.
                            if(this.Core.CAMType == ECAMModel.CAMTypes.Custom)
                            {
                                sw.WriteLine(String.Format("主轴当量:{0}", this.Core.XPlsMm.Text));
                                sw.WriteLine(String.Format("从轴当量:{0}", this.Core.YPlsMm.Text));
                            }
                            if (this.Core.CAMType == ECAMModel.CAMTypes.Fly)
                            {
                                sw.WriteLine("=====  机械参数  =====");
                                sw.WriteLine(String.Format("主轴每圈脉冲数:{0}", this.Core.XRoundPls.Text));
                                sw.WriteLine(String.Format("从轴每圈脉冲数:{0}", this.Core.YRoundPls.Text));
                                sw.WriteLine(String.Format("主轴每圈前进距离:{0}", this.Core.XRoundSize.Text));

                                sw.WriteLine("=====  飞剪参数  =====");
                                sw.WriteLine(String.Format("订单剪切长度:{0}", this.Core.CutLength.Text));
                                sw.WriteLine(String.Format("飞剪轮直径:{0}", this.Core.KnifeDiameter.Text));
                                sw.WriteLine(String.Format("切刀个数:{0}", this.Core.KnifeNumber.Text));
                                sw.WriteLine(String.Format("加速角度:{0}", this.Core.AngleAc.Text));
                                sw.WriteLine(String.Format("同步角度:{0}", this.Core.AngleSyn.Text));
                            }
                            if (this.Core.CAMType == ECAMModel.CAMTypes.Follow)
                            {
                                sw.WriteLine("=====  机械参数  =====");
                                sw.WriteLine(String.Format("主轴每圈脉冲数:{0}", this.Core.XRoundPls.Text));
                                sw.WriteLine(String.Format("从轴每圈脉冲数:{0}", this.Core.YRoundPls.Text));
                                sw.WriteLine(String.Format("主轴每圈前进距离:{0}", this.Core.XRoundSize.Text));
                                sw.WriteLine(String.Format("从轴每圈前进距离:{0}", this.Core.YRoundSize.Text));

                                sw.WriteLine("=====  追剪参数  =====");
                                sw.WriteLine(String.Format("订单剪切长度:{0}", this.Core.CutLength.Text));
                                sw.WriteLine(String.Format("主轴加速距离:{0}", this.Core.XAc.Text));
                                sw.WriteLine(String.Format("主轴同步距离:{0}", this.Core.XSyn.Text));
                                sw.WriteLine(String.Format("主轴减速距离:{0}", this.Core.XDc.Text));
                                sw.WriteLine(String.Format("从轴加速距离:{0}", this.Core.YAc.Text));
                                sw.WriteLine(String.Format("从轴极限距离:{0}", this.Core.YTotal.Text));
                            }

                            sw.WriteLine("=====  补偿系数  =====");
                            sw.WriteLine(String.Format("主轴速度补偿系数:{0}", this.Core.XFixVelocity.Text));
                            sw.WriteLine(String.Format("主轴位移补偿系数:{0}", this.Core.XFixMove.Text));
                            sw.WriteLine(String.Format("主轴相位补偿:{0}", this.Core.XFixOffset.Text));
                            sw.WriteLine("=====  当前运行状态  =====");
                            sw.WriteLine(String.Format("主轴当前测量相位:{0}", this.Core.XMeasureOffset.Text));
                            sw.WriteLine(String.Format("从轴当前相位:{0}", this.Core.YNowOffset.Text));
                            sw.WriteLine(String.Format("从轴目标相位:{0}", this.Core.YTargetOffset.Text));
                            sw.WriteLine(String.Format("系统数据保留:{0}", this.Core.PhaseID.Text));
                            sw.WriteLine("=====  跟随系数  =====");
                            sw.WriteLine(String.Format("从轴放大系数:{0}", this.Core.YScaleUp.Text));
                            sw.WriteLine(String.Format("从轴缩小系数:{0}", this.Core.YScaleDown.Text));
                            sw.WriteLine(String.Format("跟随性能:{0}", this.Core.FollowPerformance.Text));
                            break;
                        case ".xls":
                            break;
                    }
                }
                catch (Exception exc)
                {
                    // Export failures are shown in a message box, and the writer is still closed
                    // in finally.
                    MessageBox.Show(exc.Message);
                }
                finally
                {
                    if (sw != null) sw.Close();
                }

            }
        }

        /// <summary>
        /// Return in the lower-limit box moves focus to the upper-limit box. Focus and
        /// Keyboard.Focus are both called so that logical and keyboard focus both move.
        /// </summary>
        private void TX_YMin_KeyDown(Object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.TX_YMax.Focus();
                Keyboard.Focus(this.TX_YMax);
            }
        }

        /// <summary>
        /// Counterpart that sends focus back to TX_YMin on Return.
        /// </summary>
        private void TX_YMax_KeyDown(Object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.TX_YMin.Focus();
                Keyboard.Focus(this.TX_YMin);
            }
        }

        /// <summary>
        /// Return in a settings box saves the whole form at once; a rejected value reverts the form
        /// and shows the error.
        /// </summary>
        private void TextBox_KeyDown(Object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                this.CoreSave();
        }

        /// <summary>
        /// Leaving a settings box also saves the whole form, so every box is validated on each
        /// focus change, not only the one just edited.
        /// </summary>
        private void TextBox_LostKeyboardFocus(Object sender, KeyboardFocusChangedEventArgs e)
        {
            this.CoreSave();
        }

        /// <summary>
        /// Moves the shared player control into the hovered fly chart at (4, 4). An element can
        /// have only one parent, which is why the constructor detaches it and each MouseLeave
        /// removes it before another chart can take it.
        /// </summary>
        private void UI_PenFly_MouseEnter(Object sender, MouseEventArgs e)
        {
            Canvas.SetLeft(this.UI_Player, 4);
            Canvas.SetTop(this.UI_Player, 4);
            this.UI_PenFly.Children.Add(this.UI_Player);
        }

        /// <summary>
        /// Detaching on leave frees the player for the other chart.
        /// </summary>
        private void UI_PenFly_MouseLeave(Object sender, MouseEventArgs e)
        {
            this.UI_PenFly.Children.Remove(this.UI_Player);
        }

        /// <summary>
        /// Same handling for the follow chart.
        /// </summary>
        private void UI_PenFol_MouseEnter(Object sender, MouseEventArgs e)
        {
            Canvas.SetLeft(this.UI_Player, 4);
            Canvas.SetTop(this.UI_Player, 4);
            this.UI_PenFol.Children.Add(this.UI_Player);
        }

        private void UI_PenFol_MouseLeave(Object sender, MouseEventArgs e)
        {
            this.UI_PenFol.Children.Remove(this.UI_Player);
        }

        /// <summary>
        /// Registers a loaded X cell: it is tracked in tb_xs, its entity points at it through TB_X,
        /// and it is drawn. DataContextChanged and IsVisibleChanged share one handler. For a
        /// visibility change OldValue is a Boolean, so only the current entity is re-linked and the
        /// cell redrawn.
        /// </summary>
        private void GD_Data_X_Loaded(Object sender, RoutedEventArgs e)
        {
            if (!(sender is TextBlock))
                return;
            TextBlock tb = (TextBlock)sender;
            tb.DataContextChanged += GD_Data_X_DataContextChanged;
            tb.IsVisibleChanged += GD_Data_X_DataContextChanged;
            this.tb_xs.Add(tb);
            if (!(tb.DataContext is ECAMEntity))
                return;
            ECAMEntity ee = (ECAMEntity)tb.DataContext;
            ee.TB_X = tb;
            this.TB_X_Update(tb, ee);
        }
        
        /// <summary>
        /// Y counterpart of GD_Data_X_Loaded, using tb_ys and TB_Y.
        /// </summary>
        private void GD_Data_Y_Loaded(Object sender, RoutedEventArgs e)
        {
            if (!(sender is TextBlock))
                return;
            TextBlock tb = (TextBlock)sender;
            tb.DataContextChanged += GD_Data_Y_DataContextChanged;
            tb.IsVisibleChanged += GD_Data_Y_DataContextChanged;
            this.tb_ys.Add(tb);
            if (!(tb.DataContext is ECAMEntity))
                return;
            ECAMEntity ee = (ECAMEntity)tb.DataContext;
            ee.TB_Y = tb;
            this.TB_Y_Update(tb, ee);
        }

        /// <summary>
        /// K counterpart, using tb_ks and TB_K.
        /// </summary>
        private void GD_Data_K_Loaded(Object sender, RoutedEventArgs e)
        {
            if (!(sender is TextBlock))
                return;
            TextBlock tb = (TextBlock)sender;
            tb.DataContextChanged += GD_Data_K_DataContextChanged;
            tb.IsVisibleChanged += GD_Data_K_DataContextChanged;
            this.tb_ks.Add(tb);
            if (!(tb.DataContext is ECAMEntity))
                return;
            ECAMEntity ee = (ECAMEntity)tb.DataContext;
            ee.TB_K = tb;
            this.TB_K_Update(tb, ee);
        }

        /// <summary>
        /// Type-column counterpart, using cb_types and CB_Type.
        /// </summary>
        private void GD_Data_Type_Loaded(Object sender, RoutedEventArgs e)
        {
            if (!(sender is ComboBox))
                return;
            ComboBox cb = (ComboBox)sender;
            cb.DataContextChanged += GD_Data_Type_DataContextChanged;
            cb.IsVisibleChanged += GD_Data_Type_DataContextChanged;
            this.cb_types.Add(cb);
            if (!(cb.DataContext is ECAMEntity))
                return;
            ECAMEntity ee = (ECAMEntity)cb.DataContext;
            ee.CB_Type = cb;
            this.CB_Type_Update(cb, ee);
        }

        /// <summary>
        /// Reverses GD_Data_X_Loaded. The handlers are removed, the cell leaves tb_xs and its
        /// entity's TB_X is cleared, so model changes no longer draw into an unloaded cell.
        /// </summary>
        private void GD_Data_X_Unloaded(Object sender, RoutedEventArgs e)
        {
            if (!(sender is TextBlock))
                return;
            TextBlock tb = (TextBlock)sender;
            tb.DataContextChanged -= GD_Data_X_DataContextChanged;
            tb.IsVisibleChanged -= GD_Data_X_DataContextChanged;
            this.tb_xs.Remove(tb);
            if (tb.DataContext is ECAMEntity)
                ((ECAMEntity)tb.DataContext).TB_X = null;
        }
        
        /// <summary>
        /// Y counterpart of the unload.
        /// </summary>
        private void GD_Data_Y_Unloaded(Object sender, RoutedEventArgs e)
        {
            if (!(sender is TextBlock))
                return;
            TextBlock tb = (TextBlock)sender;
            tb.DataContextChanged -= GD_Data_Y_DataContextChanged;
            tb.IsVisibleChanged -= GD_Data_Y_DataContextChanged;
            this.tb_ys.Remove(tb);
            if (tb.DataContext is ECAMEntity)
                ((ECAMEntity)tb.DataContext).TB_Y = null;
        }

        /// <summary>
        /// K counterpart of the unload.
        /// </summary>
        private void GD_Data_K_Unloaded(Object sender, RoutedEventArgs e)
        {
            if (!(sender is TextBlock))
                return;
            TextBlock tb = (TextBlock)sender;
            tb.DataContextChanged -= GD_Data_K_DataContextChanged;
            tb.IsVisibleChanged -= GD_Data_K_DataContextChanged;
            this.tb_ks.Remove(tb);
            if (tb.DataContext is ECAMEntity)
                ((ECAMEntity)tb.DataContext).TB_K = null;
        }

        /// <summary>
        /// Type-column counterpart of the unload.
        /// </summary>
        private void GD_Data_Type_Unloaded(Object sender, RoutedEventArgs e)
        {
            if (!(sender is ComboBox))
                return;
            ComboBox cb = (ComboBox)sender;
            cb.DataContextChanged -= GD_Data_Type_DataContextChanged;
            cb.IsVisibleChanged -= GD_Data_Type_DataContextChanged;
            this.cb_types.Remove(cb);
            if (cb.DataContext is ECAMEntity)
                ((ECAMEntity)cb.DataContext).CB_Type = null;
        }
        /// <summary>
        /// A right-click on a type cell stores its combo box in cb_dtype even when the combo has no
        /// entity. For an entity, it then matches the menu's check mark to IsDType and opens the
        /// menu at the pointer. Other buttons are ignored.
        /// </summary>
        private void GD_Data_Type_MouseDown(Object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Right)
                return;
            if (!(sender is DataGridCell))
                return;
            DataGridCell dgc = (DataGridCell)sender;
            if (!(dgc.Content is ComboBox))
                return;
            ComboBox cb = (ComboBox)dgc.Content;
            this.cb_dtype = cb;
            if (!(this.cb_dtype.DataContext is ECAMEntity))
                return;
            ECAMEntity ee = (ECAMEntity)this.cb_dtype.DataContext;
            this.mi_dtype.IsCheckable = true;
            this.mi_dtype.IsChecked = ee.IsDType;
            this.cm_dctrl.Placement = System.Windows.Controls.Primitives.PlacementMode.Mouse;
            this.cm_dctrl.IsOpen = true;
        }

        /// <summary>
        /// When a cell moves to another entity, the old entity's TB_X is cleared first so it does
        /// not keep pointing at a cell that now shows a different row. The new entity is then
        /// linked and the cell redrawn.
        /// </summary>
        private void GD_Data_X_DataContextChanged(Object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(sender is TextBlock))
                return;
            TextBlock tb = (TextBlock)sender;
            if (e.OldValue is ECAMEntity)
                ((ECAMEntity)e.OldValue).TB_X = null;
            if (!(tb.DataContext is ECAMEntity))
                return;
            ECAMEntity ee = (ECAMEntity)tb.DataContext;
            ee.TB_X = tb;
            this.TB_X_Update(tb, ee);
        }

        /// <summary>
        /// Y counterpart of the re-link.
        /// </summary>
        private void GD_Data_Y_DataContextChanged(Object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(sender is TextBlock))
                return;
            TextBlock tb = (TextBlock)sender;
            if (e.OldValue is ECAMEntity)
                ((ECAMEntity)e.OldValue).TB_Y = null;
            if (!(tb.DataContext is ECAMEntity))
                return;
            ECAMEntity ee = (ECAMEntity)tb.DataContext;
            ee.TB_Y = tb;
            this.TB_Y_Update(tb, ee);
        }

        /// <summary>
        /// K counterpart of the re-link.
        /// </summary>
        private void GD_Data_K_DataContextChanged(Object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(sender is TextBlock))
                return;
            TextBlock tb = (TextBlock)sender;
            if (e.OldValue is ECAMEntity)
                ((ECAMEntity)e.OldValue).TB_K = null;
            if (!(tb.DataContext is ECAMEntity))
                return;
            ECAMEntity ee = (ECAMEntity)tb.DataContext;
            ee.TB_K = tb;
            this.TB_K_Update(tb, ee);
        }

        /// <summary>
        /// Type-column counterpart of the re-link.
        /// </summary>
        private void GD_Data_Type_DataContextChanged(Object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(sender is ComboBox))
                return;
            ComboBox cb = (ComboBox)sender;
            if (e.OldValue is ECAMEntity)
                ((ECAMEntity)e.OldValue).CB_Type = null;
            if (!(cb.DataContext is ECAMEntity))
                return;
            ECAMEntity ee = (ECAMEntity)cb.DataContext;
            ee.CB_Type = cb;
            this.CB_Type_Update(cb, ee);
        }

        /// <summary>
        /// Requests focus on any visibility change, so the box takes keyboard input as it appears;
        /// WPF does not focus an element that is not visible, so the request after hiding does
        /// nothing.
        /// </summary>
        private void TO_DType_IsVisibleChanged(Object sender, DependencyPropertyChangedEventArgs e)
        {
            this.to_dtype.Focus();
            Keyboard.Focus(this.to_dtype);
        }

        /// <summary>
        /// Losing focus, for example by clicking elsewhere, commits the typed DType just as Return
        /// does.
        /// </summary>
        private void TO_DType_LostKeyboardFocus(Object sender, KeyboardFocusChangedEventArgs e)
        {
            this.TO_DType_End();
        }

        private void TO_DType_KeyDown(Object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                this.TO_DType_End();
        }

        #endregion

        #region ECAM Initialize
        
        /// <summary>
        /// Builds the code-side pieces after InitializeComponent: the row-button timer, the
        /// tracking lists, the right-click menu and the overlay box.
        /// </summary>
        public ECAMDialog()
        {
            this.InitializeComponent();
            // This DispatcherTimer overload starts ticking at once, so OnTimer runs every 10 ms on
            // this dialog's dispatcher until Dispose stops it.
            this.timer = new DispatcherTimer(new TimeSpan(0, 0, 0, 0, 10), DispatcherPriority.Normal, new EventHandler(this.OnTimer), this.Dispatcher);
            this.status = TimerStatus.None;
            this.tick = this.tickmax = 0;
            this.tb_ks = new List<TextBlock>();
            this.tb_xs = new List<TextBlock>();
            this.tb_ys = new List<TextBlock>();
            this.cb_types = new List<ComboBox>();
            this.cm_dctrl = new ContextMenu();
            this.mi_dtype = new MenuItem();
            this.to_dtype = new TextBox();
            this.mi_dtype.Header = "D控制";
            this.mi_dtype.Click += this.MI_DType_Click;
            this.cm_dctrl.Items.Add(this.mi_dtype);
            this.to_dtype.IsVisibleChanged += this.TO_DType_IsVisibleChanged;
            this.to_dtype.KeyDown += this.TO_DType_KeyDown;
            this.to_dtype.LostKeyboardFocus += this.TO_DType_LostKeyboardFocus;
            // The overlay starts Hidden, not Collapsed, because TO_DType_Begin opens it only from
            // Hidden; "D0" is the text it first shows.
            this.to_dtype.Text = "D0";
            this.to_dtype.Visibility = Visibility.Hidden;

            // The three chart controls get their kinds here; CoreSave and the insert and remove
            // handlers redraw all three.
            this.UI_Pen1.Type = ECAMPenning.Types.Move;
            this.UI_Pen2.Type = ECAMPenning.Types.Velocity;
            this.UI_Pen3.Type = ECAMPenning.Types.Accelerate;
            ((Panel)this.UI_Player.Parent).Children.Remove(this.UI_Player);
            // The player, detached from its declared parent on the line above, stays unparented
            // until a chart's MouseEnter adds it. The overlay box joins CV_Cover so it can be
            // positioned over grid cells in cover coordinates.
            this.CV_Cover.Children.Add(this.to_dtype);
        }

        #endregion
    }
}
