using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// The view of one FBD block while its network is shown (FBDUnitModel.View); the diagram
    /// view draws the blocks, this asks it to redraw one. Its statics hold the grid metrics, map
    /// grid places to pixels and keep the editor's three singletons: the property text box, the
    /// insert caret and the link point a wire is dragged from. It holds no WPF object itself
    /// (they live in Editor), so that FBDUnitModel loads without WPF.
    /// </summary>
    public class FBDUnitViewModel
    {
        public static double UnitWidth = 80;
        public static double UnitHeight = 40;
        public static double CommentHeight = 14;
        public static double UnitMargin = 6;
        public static double UnitPrimHeight = 22;
        public static double UnitAuxiHeight = 16;
        public static double LeftWidth = 40;

        private FBDUnitModel core;

        public FBDUnitViewModel(FBDUnitModel _core)
        {
            core = _core;
        }

        public FBDUnitModel Core { get { return core; } }

        public void InvalidateVisual()
        {
            core?.Parent?.Parent?.View?.InvokeValueChanged(core);
        }

        #region Metrics

        private static FBDDiagramViewModel _ViewOf(FBDNetworkModel net)
        {
            return net?.Parent?.View as FBDDiagramViewModel;
        }

        /// <summary>
        /// Height of one grid row: the unit row and, in comment mode, its three comment rows.
        /// </summary>
        public static double GetRowPitch(FBDNetworkModel net)
        {
            return UnitHeight + ((net != null && (net.ShowMode & Enum_FBDShowMode.SM_COMMENT) != 0) ? CommentHeight * 3 : 0);
        }

        public static double GetActualX(FBDNetworkModel net, int column)
        {
            return LeftWidth + (column - (_ViewOf(net)?.XStart ?? 0)) * UnitWidth;
        }

        public static double GetActualWidth(FBDNetworkModel net, int x, int w)
        {
            return Math.Max(0, w) * UnitWidth;
        }

        public static double GetActualHeight(FBDNetworkModel net, int y, int h)
        {
            return Math.Max(0, h) * GetRowPitch(net);
        }

        /// <summary>
        /// Left of the selection: a table cell, the left edge for whole networks, else a cell.
        /// </summary>
        public static double GetActualX(FBDSelectModel select)
        {
            FBDNetworkModel net = select?.Owner;
            if (net == null || select.Status == Enum_FBDSelectStatus.CROSS)
                return 0;
            if (select.Status == Enum_FBDSelectStatus.TABLE)
                return LeftWidth + FBDViewRow.TableMarginLeft + (net.ViewInfo?.TableWidths.Take(select.X).Sum() ?? 0);
            return GetActualX(net, select.X);
        }

        public static double GetActualY(FBDSelectModel select)
        {
            FBDNetworkModel net = select?.Owner;
            FBDDiagramViewModel view = _ViewOf(net);
            if (view == null)
                return 0;
            if (select.Status == Enum_FBDSelectStatus.CROSS)
                return view.GetNetworkY(select.Parent.Children[Math.Max(0, net.ID - select.N0)]);
            if (select.Status == Enum_FBDSelectStatus.TABLE)
                return view.GetTableRowY(net, select.Y);
            return view.GetUnitRowY(net, select.Y);
        }

        public static double GetActualWidth(FBDSelectModel select)
        {
            FBDNetworkModel net = select?.Owner;
            if (net == null)
                return 0;
            if (select.Status == Enum_FBDSelectStatus.CROSS)
                return Math.Max(0, (_ViewOf(net)?.ActualWidth ?? 0) - FBDDiagramViewModel.ScrollBarWidth);
            if (select.Status == Enum_FBDSelectStatus.TABLE)
                return net.ViewInfo != null && select.X < net.ViewInfo.TableWidths.Length ? net.ViewInfo.TableWidths[select.X] : 0;
            return GetActualWidth(net, select.X, select.W);
        }

        public static double GetActualHeight(FBDSelectModel select)
        {
            FBDNetworkModel net = select?.Owner;
            FBDDiagramViewModel view = _ViewOf(net);
            if (view == null)
                return 0;
            if (select.Status == Enum_FBDSelectStatus.CROSS)
            {
                int last = Math.Min(select.Parent.Children.Count - 1, net.ID + select.N1);
                return view.GetNetworkY(select.Parent.Children[last]) + view.GetNetworkHeight(select.Parent.Children[last]) - GetActualY(select);
            }
            if (select.Status == Enum_FBDSelectStatus.TABLE)
                return FBDViewRow.TableLineHeight;
            return GetActualHeight(net, select.Y, select.H);
        }

        #endregion

        #region Editor singletons

        /// <summary>
        /// The WPF objects of the editor, apart so that this class loads without WPF.
        /// </summary>
        private static class Editor
        {
            public static FBDViewTextBox TextBox;
            public static FBDViewInsert Insert;
            public static FBDViewLinkPoint LinkPoint;
        }

        public static FBDViewTextBox PropTextBox { get { return Editor.TextBox; } }

        /// <summary>
        /// Opens the property box on a cell of the row, editing the pin, the block or the cell.
        /// </summary>
        public static void PropTextBox_Add(FBDViewRowCore row, FBDViewColumnCore column, FBDValueModel val)
        {
            PropTextBox_Add(row, column, val, null);
        }

        public static void PropTextBox_Add(FBDViewRowCore row, FBDViewColumnCore column, FBDUnitModel unit)
        {
            PropTextBox_Add(row, column, null, unit);
        }

        public static void PropTextBox_Add(FBDViewRowCore row, FBDViewColumnCore column)
        {
            PropTextBox_Add(row, column, null, null);
        }

        private static void PropTextBox_Add(FBDViewRowCore row, FBDViewColumnCore column, FBDValueModel val, FBDUnitModel unit)
        {
            PropTextBox_Remove();
            FBDViewTextBox textbox = FBDViewTextBox.Create();
            textbox.Val = val;
            textbox.Unit = unit ?? val?.Parent;
            textbox.Column = column;
            textbox.Row = row;
            textbox.UpdateOldText();
            Editor.TextBox = textbox;
        }

        /// <summary>
        /// Closes the property box. A box that loses its row while it is being edited (its row
        /// scrolls away) leaves its state in the diagram view's TextBoxCore, to come back with it.
        /// </summary>
        public static void PropTextBox_Remove()
        {
            FBDViewTextBox textbox = Editor.TextBox;
            if (textbox == null)
                return;
            Editor.TextBox = null;
            FBDDiagramViewModel view = textbox.Row?.Parent;
            if (view != null && textbox.IsKeyboardFocused)
                view.TextBoxCore = new FBDViewTextBoxCore(view, textbox);
            FBDViewTextBox.Dispose(textbox);
        }

        public static FBDViewInsert ViewInsert { get { return Editor.Insert; } }

        /// <summary>
        /// Shows the insert caret on the row.
        /// </summary>
        public static void ViewInsert_Add(FBDViewRowCore row)
        {
            ViewInsert_Remove();
            Editor.Insert = new FBDViewInsert(row);
            row.ViewInsert = Editor.Insert;
        }

        public static void ViewInsert_Remove()
        {
            FBDViewInsert insert = Editor.Insert;
            Editor.Insert = null;
            if (insert?.Row != null && insert.Row.ViewInsert == insert)
                insert.Row.ViewInsert = null;
        }

        /// <summary>
        /// The point a wire is dragged from; an empty one when no wire is being drawn.
        /// </summary>
        public static FBDViewLinkPoint LinkPoint
        {
            get { return Editor.LinkPoint ?? (Editor.LinkPoint = FBDViewLinkPoint.Create()); }
        }

        public static void LinkPoint_Remove()
        {
            FBDViewLinkPoint point = Editor.LinkPoint;
            Editor.LinkPoint = null;
            point?.Dispose();
        }

        #endregion

        #region Drawing

        /// <summary>
        /// Pens and brushes of the blocks, apart for the same reason as Editor.
        /// </summary>
        private static class Style
        {
            public static Pen LinePen = new Pen(Brushes.Black, 1.0);
            public static Pen RectPen = new Pen(Brushes.Black, 1.0);
            public static Brush RectFill = Brushes.White;
            public static Brush ErrorBrush = Brushes.Red;
        }

        /// <summary>
        /// Draws the block with the top left corner of its first cell at (x, y).
        /// </summary>
        public static void Render(DrawingContext ctx, FBDUnitModel unit, double x, double y)
        {
            double pitch = GetRowPitch(unit.Parent);
            double w = unit.Width * UnitWidth;
            double mid = UnitHeight / 2;
            switch (unit.Type.Shape)
            {
                case Enum_FBDUnitShape.HLINE:
                    ctx.DrawLine(Style.LinePen, new Point(x, y + mid), new Point(x + w, y + mid));
                    return;
                case Enum_FBDUnitShape.VLINE:
                    ctx.DrawLine(Style.LinePen, new Point(x + UnitWidth, y + mid), new Point(x + UnitWidth, y + mid + unit.Height * pitch));
                    return;
                case Enum_FBDUnitShape.RECT2IO:
                    {
                        Rect box = new Rect(x + UnitMargin, y + pitch + UnitMargin, Math.Max(0, w - UnitMargin * 2), UnitHeight - UnitMargin * 2);
                        ctx.DrawRectangle(Style.RectFill, Style.RectPen, box);
                        _DrawCentered(ctx, new FBDUnitNameViewText(unit), box.Left + box.Width / 2, box.Top + box.Height / 2);
                        ctx.DrawLine(Style.LinePen, new Point(x, y + pitch + mid), new Point(box.Left, y + pitch + mid));
                        ctx.DrawLine(Style.LinePen, new Point(box.Right, y + pitch + mid), new Point(x + w, y + pitch + mid));
                        foreach (FBDValueModel val in unit.Children.Where(v => v.Format != null && !v.Format.IsEn()))
                        {
                            double vy = y + val.Y * pitch + mid;
                            _DrawCentered(ctx, new FBDValueViewText(val), x + w / 2, vy);
                            _DrawError(ctx, val, x + UnitMargin, vy + 7, w - UnitMargin * 2);
                            if (unit.LadderMode == Enum_FBDLadderMode.MONITOR)
                                ctx.DrawText(new FBDValueVolumeText(val), new Point(x + UnitMargin, y + val.Y * pitch + UnitPrimHeight));
                        }
                        return;
                    }
                default:
                    {
                        Rect box = new Rect(x + UnitMargin, y + UnitMargin, Math.Max(0, w - UnitMargin * 2), Math.Max(0, (unit.Height - 1) * pitch + UnitHeight - UnitMargin * 2));
                        ctx.DrawRectangle(Style.RectFill, Style.RectPen, box);
                        FormattedText name = new FBDUnitNameViewText(unit);
                        ctx.DrawText(name, new Point(box.Left + (box.Width - name.Width) / 2, box.Top));
                        foreach (FBDValueModel val in unit.Children.Where(v => v.Format != null))
                        {
                            double vy = y + val.Y * pitch + mid;
                            bool isinput = val.Format.IsInput();
                            double edge = isinput ? x : x + w;
                            double inner = isinput ? box.Left : box.Right;
                            ctx.DrawLine(Style.LinePen, new Point(edge, vy), new Point(inner, vy));
                            FormattedText pin = new FBDValueNameText(val);
                            ctx.DrawText(pin, new Point(isinput ? inner + 2 : inner - 2 - pin.Width, vy - pin.Height / 2));
                            if (val.IsRouteOccupied && val.Text.Length == 0)
                                continue;
                            FBDValueViewText text = new FBDValueViewText(val);
                            double tx = isinput ? x - 2 - text.Width : x + w + 2;
                            ctx.DrawText(text, new Point(tx, vy - text.Height));
                            _DrawError(ctx, val, isinput ? x - UnitWidth : x + w, vy, UnitWidth);
                            if (unit.LadderMode == Enum_FBDLadderMode.MONITOR)
                                ctx.DrawText(new FBDValueVolumeText(val), new Point(isinput ? x - UnitWidth : x + w, y + val.Y * pitch + UnitPrimHeight));
                        }
                        return;
                    }
            }
        }

        /// <summary>
        /// The comments of the block's pins, in the comment rows under their rows.
        /// </summary>
        public static void RenderComments(DrawingContext ctx, FBDUnitModel unit, double x, double y)
        {
            double pitch = GetRowPitch(unit.Parent);
            foreach (FBDValueModel val in unit.Children.Where(v => v.Format != null && !v.Format.IsEn() && v.Comment.Length > 0))
            {
                double cx = unit.Type.Shape == Enum_FBDUnitShape.RECT2IO ? x : val.Format.IsInput() ? x - UnitWidth : x + unit.Width * UnitWidth;
                ctx.DrawText(new FBDValueCommentText(val), new Point(cx, y + val.Y * pitch + UnitHeight));
            }
        }

        private static void _DrawCentered(DrawingContext ctx, FormattedText text, double cx, double cy)
        {
            ctx.DrawText(text, new Point(cx - text.Width / 2, cy - text.Height / 2));
        }

        private static void _DrawError(DrawingContext ctx, FBDValueModel val, double x, double y, double w)
        {
            if (val.Error != null)
                ctx.DrawRectangle(Style.ErrorBrush, null, new Rect(x, y, w, 1.5));
        }

        #endregion
    }
}
