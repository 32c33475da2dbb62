/*
 * Builds the display text and styling for one line of a ladder diagram view as a WPF
 * FormattedText: a program block name or description, a network title or description, an
 * instruction body, a single operand, or a comment. Each constructor chooses the string with a
 * static _GetText overload before the base constructor runs, and chooses typeface, size and brush
 * from the font data for the line's Types value. The body then stores the owning diagram, network
 * and unit, and sets line and width limits from the type and the unit's shape and ladder mode.
 * Update reapplies font, brush, width, bolding and masking, but it does not rebuild the text or
 * MaxLineCount. Dispose drops the model references once and sets IsDisposed.
 */
using SolmeLin.Core.Models;
using SolmeLin.Shell.Managers;
using SolmeLin.Utility;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Threading;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// 文本行缓存类
    /// </summary>
    public class TextLineFormattedText : FormattedText, IDisposable
    {
        /// <summary>
        /// Selects which text a line shows and, through the helpers below, its font data, maximum
        /// line count, maximum width and how LineNumber is computed.
        /// </summary>
        public enum Types
        {
            Diagram_Name,
            Diagram_Description,
            Network_Name,
            Network_Brief,
            Network_Description,
            Unit_Value,
            Comment,
            NewNetwork_Name,
        }
        /// <summary>
        /// 是否被释放过
        /// </summary>
        private bool isdisposed;
        /// <summary>
        /// 缓存文本类型
        /// </summary>
        private Types type;
        /// <summary>
        /// 对应的程序块
        /// </summary>
        private ILadderDiagramModel diagram;
        /// <summary>
        /// 对应的梯形图网络段
        /// </summary>
        private ILadderNetworkModel network;
        /// <summary>
        /// 对应的梯形图单元
        /// </summary>
        private ILadderUnitModel unit;
        /// <summary>
        /// 对应的梯形图值变量
        /// </summary>
        private int id;
        /// <summary>
        /// 获取程序块文本
        /// </summary>
        /// <param name="_diagram">程序块</param>
        /// <param name="_type">数据类型</param>
        /// <returns>文本</returns>
        private static string _GetText(ILadderDiagramModel _diagram, Types _type)
        {
            // Only the two diagram types produce text, and any other type gives an empty string. A
            // name "Main" with brief "init" becomes "Main -- init", while an empty brief leaves
            // just "Main".
            switch (_type)
            {
                case Types.Diagram_Name:
                    if (_diagram.Brief.Length > 0)
                        return string.Format("{0} -- {1}", _diagram.Name, _diagram.Brief);
                    else
                        return _diagram.Name;
                case Types.Diagram_Description:
                    return _diagram.Description;
                default:
                    return "";
            }
        }
        /// <summary>
        /// 获取梯形图网络段文本
        /// </summary>
        /// <param name="_network">网络段</param>
        /// <param name="_type">数据类型</param>
        /// <returns>文本</returns>
        private static string _GetText(ILadderNetworkModel _network, Types _type)
        {
            switch (_type)
            {
                case Types.Network_Name:
                    // The d format prints the network ID as a plain integer, so ID 3 gives
                    // "Network 3".
                    return string.Format("Network {0:d}", _network.ID);
                case Types.Network_Brief:
                    return _network.Brief;
                case Types.Network_Description:
                    return _network.Description;
                default:
                    return "";
            }
        }
        /// <summary>
        /// 获取梯形图单元文本
        /// </summary>
        /// <param name="_unit">梯形图单元</param>
        /// <param name="_id">变量ID（-1代表指令体）</param>
        /// <param name="_type">数据类型</param>
        /// <returns>文本</returns>
        private static string _GetText(ILadderUnitModel _unit, int _id, Types _type)
        {
            // A negative id stands for the instruction body, which is built as the instruction
            // name, an optional "(P)" for rising edge, a time-base suffix for timers, then each
            // operand after a space.
            if (_id < 0)
            {
                StringBuilder builder = new StringBuilder();
                var children = _unit.Children;
                builder.Append(_unit.InstName);
                if (_unit.IsRisingEdge)
                    builder.Append("(P)");
                switch (_unit.Type)
                {
                    case LadderUnitTypes.TON:
                    case LadderUnitTypes.TOF:
                    case LadderUnitTypes.TMR:
                        // The timer time base comes from the first operand's Offset: below 200
                        // gives "(100ms)", 200 to 249 gives "(10ms)", and 250 or more gives
                        // "(1ms)". For example, Offset 210 appends "(10ms)".
                        var time = _unit.Children.FirstOrDefault();
                        if (time.Offset < 200)
                            builder.Append("(100ms)");
                        else if (time.Offset < 250)
                            builder.Append("(10ms)");
                        else
                            builder.Append("(1ms)");
                        break;
                }
                switch (_unit.Type)
                {
                    // FCMP and FCRC print their operands in a fixed order that differs from child
                    // order: FCMP shows the second operand, then the first, and FCRC shows the
                    // third, first and second. Every other type lists children in order.
                    case LadderUnitTypes.FCMP:
                        var params1 = children.ToArray();
                        builder.Append(" ");
                        builder.Append(_GetText(params1[1], _type));
                        builder.Append(" ");
                        builder.Append(_GetText(params1[0], _type));
                        break;
                    case LadderUnitTypes.FCRC:
                        var params2 = children.ToArray();
                        builder.Append(" ");
                        builder.Append(_GetText(params2[2], _type));
                        builder.Append(" ");
                        builder.Append(_GetText(params2[0], _type));
                        builder.Append(" ");
                        builder.Append(_GetText(params2[1], _type));
                        break;
                    default:
                        foreach (var child in children)
                        {
                            builder.Append(" ");
                            builder.Append(_GetText(child, _type));
                        }
                        break;
                }
                return builder.ToString();
            }
            else
            {
                // A non-negative id renders one operand through the value overload, which returns
                // an empty string if GetChild gives null.
                var vmodel = _unit.GetChild(_id);
                return _GetText(vmodel, _type);
            }
        }
        /// <summary>
        /// 获取变量值文本
        /// </summary>
        /// <param name="vmodel">变量值</param>
        /// <param name="_type">数据类型</param>
        /// <returns>文本</returns>
        private static string _GetText(IValueModel vmodel, Types _type)
        {
            if (vmodel == null)
            {
                return string.Empty;
            }
            // The parent can be null, and every check below uses null-conditional access. With no
            // unit, every mode comparison and the IsUsed == false test are false, so Unit_Value
            // falls through to an empty string.
            ILadderUnitModel unit = (ILadderUnitModel)vmodel.Parent;
            string ShowContent = vmodel.ShowText;
            string value = null;
            switch (_type)
            {
                // In editing or testing mode, or for an unused unit, only the operand text is
                // shown, shortened by Compress. IN-shaped units prefix FormatName and allow 15
                // characters, other shapes allow 12, and a constant time value allows 22 in either
                // case.
                case Types.Unit_Value:
                    if (unit?.LadderMode == LadderModes.Editing ||
                        unit?.LadderMode == LadderModes.Testing ||
                        unit?.IsUsed == false
                        )
                    {
                        if (unit?.Shape == LadderUnitShapes.IN)
                        {
                            return string.Format("{0:s}:{1:s}", vmodel.FormatName, ShowContent.Compress(vmodel.IsConstTime ? 22 : 15));
                        }
                        else
                        {
                            return string.Format("{0:s}", ShowContent.Compress(vmodel.IsConstTime ? 22 : 12));
                        }
                    }
                    else if (unit?.LadderMode == LadderModes.Simulating)
                    {
                        // While simulating, operands bound to the manager's EmptyInfo and local
                        // operands show only their text. Others show "text=value" with the store's
                        // value, or "???" when the simulate manager is not alive.
                        if (vmodel?.Store?.Parent == vmodel.ValueManager.EmptyInfo)
                            return ShowContent;
                        if (vmodel.IsLocal)
                            return ShowContent;
                        return string.Format("{0:s}={1}"
                                             , ShowContent.Compress(12)
                                             , App.IFParent.SimulateManager.IsAlive ? value ?? vmodel.Store.ShowValue : "???");
                    }
                    else if (unit?.LadderMode == LadderModes.Monitoring)
                    {
                        // Same as the simulating branch, but the value depends on the
                        // communication manager being alive.
                        if (vmodel?.Store?.Parent == vmodel.ValueManager.EmptyInfo)
                            return ShowContent;
                        if (vmodel.IsLocal)
                            return ShowContent;
                        return string.Format("{0:s}={1}"
                                             , ShowContent.Compress(12)
                                             , App.IFParent.CommunicationManager.IsAlive ? value ?? vmodel.Store.ShowValue : "???");
                    }
                    return "";
                case Types.Comment:
                    // A comment line reads "ShowText:Comment" for the operand.
                    return string.Format("{0:s}:{1:s}", vmodel.ShowText, vmodel.Comment);
                default:
                    return "";
            }
        }
        /// <summary>
        /// 获取字体数据
        /// </summary>
        /// <param name="_type">数据类型</param>
        /// <returns>数据</returns>
        private static FontData _GetFontData(Types _type)
        {
            // Names, network briefs and new-network names use the title font, operand values use
            // the value font, and every other type, including descriptions and comments, uses the
            // comment font.
            switch (_type)
            {
                case Types.Diagram_Name:
                case Types.Network_Name:
                case Types.Network_Brief:
                case Types.NewNetwork_Name:
                    return TextLineBaseDrawer.TitleFontData;
                case Types.Unit_Value:
                    return TextLineBaseDrawer.ValueFontData;
                default:
                    return TextLineBaseDrawer.CommentFontData;
            }
        }
        /// <summary>
        /// 获取字体
        /// </summary>
        /// <param name="_type">数据类型</param>
        /// <returns>字体</returns>
        private static Typeface _GetTypeface(Types _type)
        {
            var data = _GetFontData(_type);
            // The typeface is always normal weight and style. Bold is applied afterwards to
            // character ranges with SetFontWeight, as in the unit constructor and Update.
            return new Typeface(data.FontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
        }
        /// <summary>
        /// 获取字体大小
        /// </summary>
        /// <param name="_type">数据类型</param>
        /// <returns>字体大小</returns>
        private static double _GetFontSize(Types _type)
        {
            var data = _GetFontData(_type);
            return data.FontSize;
        }
        /// <summary>
        /// 获取笔刷
        /// </summary>
        /// <param name="_type">数据类型</param>
        /// <returns>笔刷</returns>
        private static Brush _GetBrush(Types _type)
        {
            var data = _GetFontData(_type);
            return data.FontColor;
        }
        /// <summary>
        /// 获取最大行数
        /// </summary>
        /// <returns>最大行数</returns>
        private int _GetMaxLineCount()
        {
            // Titles stay on one line, and descriptions allow up to 1024 lines. For unit values,
            // IN-shaped units get 3 lines while editing or testing and 5 otherwise, and other
            // shapes get 1 or 2. The extra line outside editing and testing is room for the
            // "text=value" form.
            switch (Type)
            {
                case Types.Diagram_Name:
                case Types.Network_Name:
                case Types.Network_Brief:
                    return 1;
                case Types.Diagram_Description:
                case Types.Network_Description:
                    return 1024;
                case Types.Unit_Value:
                    if (unit == null)
                    {
                        return 1;
                    }
                    else if (unit.Shape == LadderUnitShapes.IN)
                    {
                        if (unit.LadderMode == LadderModes.Editing || unit.LadderMode == LadderModes.Testing)
                        {
                            return 3;
                        }
                        return 5;
                    }
                    else
                    {
                        if (unit.LadderMode == LadderModes.Editing || unit.LadderMode == LadderModes.Testing)
                        {
                            return 1;
                        }
                        return 2;
                    }
                case Types.Comment:
                    return 3;
                default:
                    return 1;
            }
        }
        /// <summary>
        /// 获取最大文本宽度
        /// </summary>
        /// <returns>最大文本宽度</returns>
        private double _GetMaxTextWidth()
        {
            // Widths come from TextLineBaseDrawer layout constants. The network brief subtracts
            // both margins, the expand button and the network name column from the network width.
            // Types without a case return infinity, which sets no wrap width.
            switch (Type)
            {
                case Types.Diagram_Name:
                case Types.Diagram_Description:
                    return TextLineBaseDrawer.UnitAll_Width - TextLineBaseDrawer.Title_MarginLeft - TextLineBaseDrawer.Title_MarginRight - TextLineBaseDrawer.Expand_Width;
                case Types.Network_Name:
                    return TextLineBaseDrawer.Title_NetworkNameWidth;
                case Types.Network_Brief:
                    return TextLineBaseDrawer.Title_NetworkWidth - TextLineBaseDrawer.Title_MarginLeft - TextLineBaseDrawer.Title_MarginRight - TextLineBaseDrawer.Expand_Width - TextLineBaseDrawer.Title_NetworkNameWidth;
                case Types.Network_Description:
                    return TextLineBaseDrawer.Title_NetworkWidth - TextLineBaseDrawer.Title_MarginLeft - TextLineBaseDrawer.Title_MarginRight;
                case Types.Unit_Value:
                    if (unit == null)
                    {
                        return TextLineBaseDrawer.Unit_Width;
                    }
                    else if (unit.Shape == LadderUnitShapes.IN)
                    {
                        return TextLineBaseDrawer.UnitOut_InWidth;
                    }
                    else
                        return TextLineBaseDrawer.Unit_Width;
                default:
                    return double.PositiveInfinity;
            }
        }
        /// <summary>
        /// 获取是否被释放过
        /// </summary>
        public bool IsDisposed { get { return isdisposed; } }
        /// <summary>
        /// 获取缓存文本类型
        /// </summary>
        public Types Type { get { return type; } }
        /// <summary>
        /// 对应的程序块
        /// </summary>
        public ILadderDiagramModel Diagram { get { return diagram; } }
        /// <summary>
        /// 对应的梯形图网络段
        /// </summary>
        public ILadderNetworkModel Network { get { return network; } }
        /// <summary>
        /// 对应的梯形图单元
        /// </summary>
        public ILadderUnitModel Unit { get { return unit; } }
        /// <summary>
        /// 对应的梯形图值变量
        /// </summary>
        public int ID { get { return id; } }
        /// <summary>
        /// 行号
        /// </summary>
        public int LineNumber
        {
            get
            {
                // Unit values and multi-line texts get their count from TextLineBaseDrawer. Other
                // lines estimate it as Height divided by Baseline, rounded and at least 1; for
                // example, Height 40 with Baseline 13 gives 3.
                switch (type)
                {
                    case Types.Unit_Value:
                        return TextLineBaseDrawer.GetValueLineNumber(this);
                    case Types.Diagram_Description:
                    case Types.Network_Description:
                    case Types.Comment:
                        return TextLineBaseDrawer.GetCommentLineNumber(this);
                    default:
                        return Math.Max(1, (int)Math.Round(Height / Baseline));
                }
            }
        }
        /// <summary>
        /// 构造程序块绘制行缓存
        /// </summary>
        /// <param name="_diagram">程序块</param>
        /// <param name="_type">数据类型</param>
        public TextLineFormattedText(ILadderDiagramModel _diagram, Types _type)
            : base(_GetText(_diagram, _type), Thread.CurrentThread.CurrentUICulture, FlowDirection.LeftToRight, _GetTypeface(_type), _GetFontSize(_type), _GetBrush(_type))
        {
            // type must be stored before _GetMaxLineCount and _GetMaxTextWidth run, because both
            // switch on Type.
            this.type = _type;
            this.diagram = _diagram;
            this.MaxLineCount = _GetMaxLineCount();
            this.MaxTextWidth = _GetMaxTextWidth();
            this.Trimming = TextTrimming.None;
        }
        /// <summary>
        /// 构造梯形图网络段绘制行缓存
        /// </summary>
        /// <param name="_network">梯形图网络段</param>
        /// <param name="_type">数据类型</param>
        public TextLineFormattedText(ILadderNetworkModel _network, Types _type)
            : base(_GetText(_network, _type), Thread.CurrentThread.CurrentUICulture, FlowDirection.LeftToRight, _GetTypeface(_type), _GetFontSize(_type), _GetBrush(_type))
        {
            this.type = _type;
            this.network = _network;
            // The network's parent is cast to a diagram so that Diagram is set for network lines
            // too; a null network leaves both fields null.
            this.diagram = (ILadderDiagramModel)_network?.Parent;
            this.MaxLineCount = _GetMaxLineCount();
            this.MaxTextWidth = _GetMaxTextWidth();
            this.Trimming = TextTrimming.None;
            // A masked network is drawn entirely with the mask title brush, which replaces the
            // brush chosen from the font data.
            if(network!=null&&network.IsMasked)
            {
                SetForegroundBrush(TextLineBaseDrawer.Title_TextBrush_Mask);
            }
        }
        /// <summary>
        /// 构造梯形图单元绘制行缓存
        /// </summary>
        /// <param name="_unit">梯形图单元</param>
        /// <param name="_id">变量ID（-1代表指令体）</param>
        /// <param name="_type">数据类型</param>
        public TextLineFormattedText(ILadderUnitModel _unit, int _id, Types _type)
            : base(_GetText(_unit, _id, _type), Thread.CurrentThread.CurrentUICulture, FlowDirection.LeftToRight, _GetTypeface(_type), _GetFontSize(_type), _GetBrush(_type))
        {
            this.type = _type;
            this.id = _id;
            // unit is assigned before the limit helpers because they read its shape and ladder
            // mode for Unit_Value lines.
            this.unit = _unit;
            this.network = (ILadderNetworkModel)_unit?.Parent;
            this.diagram = (ILadderDiagramModel)network?.Parent;
            this.MaxLineCount = _GetMaxLineCount();
            this.MaxTextWidth = _GetMaxTextWidth();
            this.Trimming = TextTrimming.None;
            if(unit!=null)
            {
                if(unit.Shape==LadderUnitShapes.IN && id<0)
                {
                    // Only the body of an IN-shaped unit is bolded, covering the instruction name
                    // plus the three characters of "(P)" when present. For example, InstName "LD"
                    // with rising edge bolds the 5 characters "LD(P)", and the operands stay
                    // normal.
                    SetFontWeight(FontWeights.Bold, 0, unit.InstName.Length+(unit.IsRisingEdge?3:0));
                }
                if(!unit.IsUsed)
                {
                    // An unused unit is shown entirely with the unit mask brush.
                    SetForegroundBrush(TextLineBaseDrawer.Unit_TextBrush_Mask);
                }
            }
        }
        /// <summary>
        /// 构造梯形图单元变量绘制行缓存
        /// </summary>
        /// <param name="_vmodel">梯形图单元变量</param>
        /// <param name="_type">数据类型</param>
        public TextLineFormattedText(IValueModel _vmodel, Types _type)
            : base(_GetText(_vmodel, _type), Thread.CurrentThread.CurrentUICulture, FlowDirection.LeftToRight, _GetTypeface(_type), _GetFontSize(_type), _GetBrush(_type))
        {
            // The operand's position in its unit becomes id, so this line matches one built with
            // the unit and that index.
            this.type = _type;
            this.unit = (ILadderUnitModel)_vmodel?.Parent;
            // A value model with no parent has no unit to look up, so its id is left at -1.
            this.id = unit != null ? unit.IndexOf(_vmodel) : -1;
            this.network = (ILadderNetworkModel)unit?.Parent;
            this.diagram = (ILadderDiagramModel)network?.Parent;
            this.MaxLineCount = _GetMaxLineCount();
            this.MaxTextWidth = _GetMaxTextWidth();
            this.Trimming = TextTrimming.None;
            if (unit!=null&&!unit.IsUsed)
            {
                SetForegroundBrush(TextLineBaseDrawer.Unit_TextBrush_Mask);
            }
        }
        /// <summary>
        /// 构造特殊文本缓存
        /// </summary>
        /// <param name="_text">文本</param>
        /// <param name="_type">数据类型</param>
        public TextLineFormattedText(string _text, Types _type)
            : base(_text, Thread.CurrentThread.CurrentUICulture, FlowDirection.LeftToRight, _GetTypeface(_type), _GetFontSize(_type), _GetBrush(_type))
        {
            // No diagram, network or unit is linked here. The line count is fixed at 1, and
            // MaxTextWidth keeps the base class default.
            this.type = _type;
            this.MaxLineCount = 1;
            this.Trimming = TextTrimming.None;
        }
        /// <summary>
        /// 释放数据
        /// </summary>
        public virtual void Dispose()
        {
            // Repeated calls do nothing, and the subclass checks IsDisposed before calling this
            // method and disposing its ranges.
            if (isdisposed)
                return;
            isdisposed = true;
            diagram = null;
            network = null;
            unit = null;
        }
        /// <summary>
        /// 更新缓存
        /// </summary>
        public void Update()
        {
            // Reapplies the type's font data after the drawer's font settings may have changed.
            // The reset brush is then overridden again by the unit mask below when the unit is
            // unused.
            SetFontTypeface(_GetTypeface(type));
            SetForegroundBrush(_GetBrush(type));
            SetFontSize(_GetFontSize(type));
            MaxTextWidth = _GetMaxTextWidth();
            if (unit != null)
            {
                // Repeats the constructor's bolding of the instruction name, so the bold range
                // survives the typeface reset above.
                if (unit.Shape == LadderUnitShapes.IN && id < 0)
                {
                    SetFontWeight(FontWeights.Bold, 0, unit.InstName.Length + (unit.IsRisingEdge ? 3 : 0));
                }
                if(!unit.IsUsed)
                {
                    SetForegroundBrush(TextLineBaseDrawer.Unit_TextBrush_Mask);
                }
            }
        }
    }
}
