/*
 * Holds the shared state of one SFC chart element: grid position and size, a comment, a check
 * result, a display mode and an ordered list of output entries, each pairing a condition
 * expression with a comma-separated action list. There are three persistence forms: XML
 * attributes, a sequential binary stream and file headers. Each pairs an instance Save with an
 * instance Load, and static Load factories read the stored type code first to pick the concrete
 * subclass before handing off to the instance Load. Attaching or detaching a view adjusts
 * reference counts on the values the outputs use and tells each command to show or hide. Adding or
 * removing outputs renumbers them, adjusts the width and asks the parent chart to relink.
 */
using SolmeLin.Core.Files;
using SolmeLin.Shell.Models;
using SolmeLin.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// SFC图的元素的基类
    /// </summary>
    public abstract class SFCUnitModel : ISFCUnitModel
    {
        #region 内部数据与对外接口
        /// <summary>
        /// 属性改变的事件处理器
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (a, b) => { };
        protected SFCUnitModel(SFCLadderModel _parent)
        {
            // Fields are set directly, so no PropertyChanged fires during construction; a unit
            // starts as a 1 by 1 cell and takes comment mode from its parent, or false when there
            // is none.
            parent = _parent;
            width = 1;
            height = 1;
            iscommentmode = parent != null ? parent.IsCommentMode : false;
            outputs = new List<SFCUnitOutput>();
        }
        /// <summary>
        /// Drops the parent and the outputs list, so members that walk outputs, such as Sizeof,
        /// Save and AddOutput, would throw afterwards; the object should not be used again.
        /// </summary>
        public virtual void Dispose()
        {
            if(View != null)
                View.Dispose();
            parent = null;
            outputs = null;
        }
        protected virtual void InvokePropertyChanged(string propertyname)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
        }
        public SFCLadderModel Parent
        {
            get
            {
                return parent;
            }
            set
            {
                parent = value;
            }
        }
        /// <summary>
        /// The general interface sees the same parent, read-only.
        /// </summary>
        IModel IModel.Parent
        {
            get
            {
                return Parent;
            }
        }

        private SFCLadderModel parent;

        /// <summary>
        /// 横坐标
        /// </summary>
        public virtual int X
        {
            get
            {
                return x;
            }
            // Every geometry setter raises PropertyChanged with the property's name, even when the
            // value is unchanged, and the Load methods go through these setters, so listeners see
            // each loaded value.
            set
            {
                x = value;
                InvokePropertyChanged("X");
            }
        }
        /// <summary>
        /// 纵坐标
        /// </summary>
        public virtual int Y
        {
            get
            {
                return y;
            }
            set
            {
                y = value;
                InvokePropertyChanged("Y");
            }
        }

        /// <summary>
        /// 宽
        /// </summary>
        public virtual int Width
        {
            get
            {
                return width;
            }
            set
            {
                width = value;
                InvokePropertyChanged("Width");
            }
        }
        /// <summary>
        /// 高
        /// </summary>
        public virtual int Height
        {
            get
            {
                return height;
            }
            set
            {
                height = value;
                InvokePropertyChanged("Height");
            }
        }

        private int x;
        private int y;
        private int width;
        private int height;

        /// <summary>
        /// 用于查错校正的标记
        /// </summary>
        public enum Flags
        {
            /// <summary>
            /// Nothing in this class reads Flag; a new unit starts as Empty, the first member.
            /// </summary>
            Empty,
            Visited,
            Down
        }
        public Flags Flag
        {
            get
            {
                return flag;
            }
            set
            {
                flag = value;
            }
        }

        private Flags flag;


        /// <summary>
        /// 图元的类型
        /// </summary>
        public enum Types
        {
            /// <summary>
            /// The numeric value of each member is what Save writes and the static factories read
            /// back, as an int in XML and binary and as a byte in headers, so reordering or
            /// inserting members would change how stored files decode. Null has no case in the
            /// factories, which return null for it.
            /// </summary>
            Null,
            Line,
            State,
            Jump,
            Branch,
            Merge,
            Transform,
            End
        }

        /// <summary>
        /// Each subclass reports its kind here; Save writes it and Clone switches on it to build a
        /// copy.
        /// </summary>
        public abstract Types Type { get; }

        /// <summary>
        /// 备注
        /// </summary>
        public virtual string Comment
        {
            get
            {
                // Null is reported as an empty string, so Sizeof and the binary Save always have a
                // string to measure and encode.
                if (comment != null)
                    return comment;
                return "";
            }
            set
            {
                comment = value;
            }
        }

        private string comment;

        /// <summary>
        /// 是否为备注状态
        /// </summary>
        public bool IsCommentMode
        {
            get
            {
                return iscommentmode;
            }
            set
            {
                iscommentmode = value;
            }
        }
        private bool iscommentmode;

        /// <summary>
        /// 梯形图显示模式
        /// </summary>
        public LadderModes LadderMode
        {
            get
            {
                return laddermode;
            }
            // Asks an attached view to redraw; unlike the geometry setters, no PropertyChanged is
            // raised.
            set
            {
                laddermode = value;
                View?.Update();
            }
        }
        private LadderModes laddermode;

        /// <summary>
        /// After any add, insert or remove, the position of each entry in this list equals its ID.
        /// </summary>
        private List<SFCUnitOutput> outputs;
        public List<SFCUnitOutput> Outputs
        {
            get
            {
                return outputs;
            }
        }

        private ISFCUnitViewModel view;
        public virtual ISFCUnitViewModel View
        {
            get
            {
                return view;
            }
            set
            {
                // Assigning the same view again does nothing, so reference counts are never
                // applied twice for one attach.
                if (view == value)
                    return;
                ISFCUnitViewModel oldview = view;
                // The field is cleared before oldview.Core is reset, so if that assignment
                // re-enters this setter with null, the equality check returns at once instead of
                // repeating the detach.
                view = null;
                if (oldview != null && oldview.Core != null)
                    oldview.Core = null;
                view = value;
                // Core is set only when it does not already point here, so a view that links back
                // through this setter ends at the equality check.
                if (view != null && view.Core != this)
                    view.Core = this;
                // Counts change only when going from no view to a view or back; swapping one view
                // for another leaves every VisualRefNum and command state as it is. Example: two
                // outputs whose conditions hold three atomics with stores raise those counts by
                // three on first attach and lower them by three on detach.
                if (oldview == null && view != null)  // 更新值引用
                {
                    foreach (SFCUnitOutput u in outputs)
                    {
                        if (u.Condition != null)
                        {
                            foreach (SFCExprTree t in u.Condition.Atomics)
                            {
                                if (t.Value != null && t.Value.Store != null)
                                    ++t.Value.Store.VisualRefNum;
                            }
                        }
                        foreach (SFCOutputCommand c in u.Outputs)
                        {
                            c.UnitShow();
                        }
                    }
                }
                if (oldview != null && view == null) // 更新值引用
                {
                    foreach (SFCUnitOutput u in outputs)
                    {
                        if (u.Condition != null)
                        {
                            foreach (SFCExprTree t in u.Condition.Atomics)
                            {
                                if (t.Value != null && t.Value.Store != null)
                                    --t.Value.Store.VisualRefNum;
                            }
                        }
                        foreach (SFCOutputCommand c in u.Outputs)
                        {
                            c.UnitHide();
                        }
                    }
                }
            }
        }

        IViewModel IModel.View
        {
            get
            {
                return View;
            }
            set
            {
                // A view of any other type throws InvalidCastException here; null passes the cast
                // and detaches.
                View = (SFCUnitViewModel)value;
            }
        }

        /// <summary>
        /// 添加输出指令
        /// </summary>
        /// <param name="id">添加的第几条输出指令</param>
        /// <param name="cmd_c">转换条件指令</param>
        /// <param name="cmd_o">输出动作序列</param>
        /// <returns>添加的输出指令对象</returns>
        public SFCUnitOutput AddOutput(int id, string cmd_c, string cmd_o)
        {
            SFCUnitOutput output = new SFCUnitOutput(this, id);
            // The condition text becomes one expression owned by this unit; the action text
            // becomes one command per comma-separated piece, all owned by the new output.
            SFCExpression expr = new SFCExpression(this, cmd_c);
            // Empty pieces are skipped: "A,,B," gives the pieces A, empty, B, empty, and only A
            // and B become commands; an empty cmd_o gives an output with no commands.
            foreach (string item in cmd_o.Split(new char[]{ ',' }))
            {
                if (item.Length != 0)
                {
                    SFCOutputCommand cmd = new SFCOutputCommand(output, item);
                    output.Outputs.Add(cmd);
                }
            }
            output.Condition = expr;
            // The id must lie between 0 and Count, or List.Insert throws
            // ArgumentOutOfRangeException. Example: with IDs 0, 1, 2, adding at id 1 puts the new
            // entry at index 1 and renumbers the old 1 and 2 to 2 and 3.
            outputs.Insert(output.ID, output);
            for (int i = 0; i < outputs.Count; ++i)
                outputs[i].ID = i;
            // Width grows only when the first output appears, so a unit with outputs is one column
            // wider than one without, however many outputs it has.
            if (outputs.Count == 1)
            {
                ++Width;
            }
            // The parent, when set, relinks the chart after the change.
            parent?.Relink();
            return output;
        }

        /// <summary>
        /// 插入输出指令
        /// </summary>
        /// <param name="output">要插入的输出指令的对象</param>
        public void InsertOutput(SFCUnitOutput output)
        {
            // The output goes back at the ID it already carries and keeps its condition and
            // commands. RemoveOutput leaves the removed entry's old ID in place, so passing that
            // entry here restores it to the same index.
            outputs.Insert(output.ID, output);
            for (int i = 0; i < outputs.Count; ++i)
                outputs[i].ID = i;
            if (outputs.Count == 1)
            {
                ++Width;
            }
        }

        /// <summary>
        /// 移除输出指令
        /// </summary>
        /// <param name="output">要移除的输出指令的对象</param>
        public void RemoveOutput(SFCUnitOutput output)
        {
            outputs.Remove(output);
            for (int i = 0; i < outputs.Count; ++i)
                outputs[i].ID = i;
            // Mirrors AddOutput: the extra column goes away when the last output is removed.
            if (outputs.Count == 0)
            {
                --Width;
            }
            parent?.Relink();
        }
        #endregion
        #region 抽象功能 虚函数
        /// <summary>
        /// 图元的总存储长度
        /// </summary>
        public virtual int Sizeof
        {
            get
            {
                // Starts from a fixed 24 and adds the comment's encoded length and each output's
                // own size. Example: a 10-byte comment and two outputs of 8 each give 24 + 10 + 16
                // = 50.
                int total = 24;
                total += ValueConverter.GetLength(Comment);
                foreach (SFCUnitOutput output in outputs)
                {
                    total += output.SizeOf;
                }
                return total;
            }
        }

        /// <summary>
        /// 保存到XElement
        /// </summary>
        /// <param name="xele">要保存到的XElement对象</param>
        public virtual void Save(XElement xele)
        {
            // The XML form stores only the type and geometry; the comment and outputs are not
            // written here.
            xele.SetAttributeValue("Type", (int)Type);
            xele.SetAttributeValue("X", X);
            xele.SetAttributeValue("Y", Y);
            xele.SetAttributeValue("Width", Width);
            xele.SetAttributeValue("Height", Height);
        }


        /// <summary>
        /// 保存到Stream
        /// </summary>
        /// <param name="bw">要保存到的Stream对象</param>
        public virtual void Save(BinaryWriter bw)
        {
            // Load(BinaryReader) reads these fields back in this order, except the leading type,
            // which the static factory has already consumed.
            bw.Write((int)Type);
            bw.Write(X);
            bw.Write(Y);
            bw.Write(Width);
            bw.Write(Height);
            // The comment is written as a length followed by that many bytes, and Load reads the
            // length first to know how many bytes to take.
            bw.Write(ValueConverter.GetLength(Comment));
            bw.Write(ValueConverter.GetBytes(Comment, false));
            bw.Write(outputs.Count);
            foreach (SFCUnitOutput output in outputs)
            {
                output.Save(bw);
            }
        }

        public virtual void Save(SFCUnitHeader header)
        {
            header.bType = (byte)Type;
            // The header fields are narrower than the model's ints, so coordinates and sizes are
            // stored as shorts and the type as a byte.
            header.wX = (short)X;
            header.wY = (short)Y;
            header.wWidth = (short)Width;
            header.wHeight = (short)Height;
            // An is test also matches any type derived from the named header version, so such
            // headers take this branch as well.
            if (header is SFCUnitHeader_Version_2_2_59)
            {
                // A null comment is stored as an empty string in string slot 0 of the header.
                FileFormat.AllocHeaderString(header as SFCUnitHeader_Version_2_2_59, 0, comment != null ? comment : string.Empty);
            }
            if (header is SFCUnitHeader_Version_2_3_2)
            {
                if (this is SFCStateModel || this is SFCJumpModel)
                {
                    // Only states and jumps get an extend header, plus one output header per
                    // output, all allocated with -1; the unit header's reserved field then carries
                    // the extend header's locator.
                    LocatedFileHeader extend = FileFormat.AllocHeader(FileHeaderTypes.SFCSTATEEXTENDHEADER, -1);
                    LocatedFileHeader[] outputs_loc = outputs.Select(o => FileFormat.AllocHeader(FileHeaderTypes.SFCOUTPUTHEADER, -1)).ToArray();
                    SFCStateExtendHeader sef_extend = (SFCStateExtendHeader)extend.Header;
                    header.dwReserved = extend.LPHeader;
                    sef_extend.dwOutputCount = outputs.Count;
                    // lpOutput points at the first output header, or is -1 when the unit has no
                    // outputs.
                    sef_extend.lpOutput = outputs_loc.Length > 0 ? outputs_loc[0].LPHeader : -1;
                    for (int i = 0; i < outputs.Count; ++i)
                    {
                        SFCOutputHeader output_header = (SFCOutputHeader)outputs_loc[i].Header;
                        outputs[i].Save(output_header);
                    }
                    if(this is SFCStateModel)
                    {
                        // The same dwStateID field holds SID for a state and JID for a jump.
                        sef_extend.dwStateID = ((SFCStateModel)this).SID;
                    }
                    if (this is SFCJumpModel)
                    {
                        sef_extend.dwStateID = ((SFCJumpModel)this).JID;
                    }
                }
            }
        }

        /// <summary>
        /// 载入自XElement
        /// </summary>
        /// <param name="xele">要载入的XElement对象</param>
        public virtual void Load(XElement xele)
        {
            // A missing attribute makes .Value throw NullReferenceException, and non-numeric text
            // makes int.Parse throw FormatException.
            X = int.Parse(xele.Attribute("X").Value);
            Y = int.Parse(xele.Attribute("Y").Value);
            Width = int.Parse(xele.Attribute("Width").Value);
            Height = int.Parse(xele.Attribute("Height").Value);
        }

        /// <summary>
        /// 载入自Stream
        /// </summary>
        /// <param name="br">要载入的Stream对象</param>
        public virtual void Load(BinaryReader br)
        {
            X = br.ReadInt32();
            Y = br.ReadInt32();
            Width = br.ReadInt32();
            Height = br.ReadInt32();
            int size = br.ReadInt32();
            // Reads the length written by Save, then exactly that many bytes for the comment.
            Comment = ValueConverter.ParseToString(br.ReadBytes(size), false);
            int num = br.ReadInt32();
            // Outputs are appended with ID i, so on a fresh unit their IDs match list positions
            // without renumbering. Width is not increased here, because the stored Width already
            // includes the output column.
            for (int i = 0; i < num; ++i)
            {
                SFCUnitOutput output = new SFCUnitOutput(this, i);
                output.Load(br);
                outputs.Add(output);
            }
        }

        public virtual void Load(SFCUnitHeader header)
        {
            X = header.wX;
            Y = header.wY;
            Width = header.wWidth;
            Height = header.wHeight;
            if(header is SFCUnitHeader_Version_2_2_59)
            {
                SFCUnitHeader_Version_2_2_59 header_test = (SFCUnitHeader_Version_2_2_59)header;
                // The comment goes straight to the field, bypassing the property setter.
                comment = FileFormat.GetString(header_test.spComment);
            }
            if (header is SFCUnitHeader_Version_2_3_4)
            {
                if (this is SFCStateModel || this is SFCJumpModel)
                {
                    SFCStateExtendHeader exheader = (SFCStateExtendHeader)FileFormat.GetHeader(header.dwReserved, FileHeaderTypes.SFCSTATEEXTENDHEADER);
                    // Output headers are read as one contiguous run: each next header is taken to
                    // start right after the previous one.
                    int current_loc = exheader.lpOutput;
                    for (int i = 0; i < exheader.dwOutputCount; ++i)
                    {
                        SFCUnitOutput output = new SFCUnitOutput(this, i);
                        SFCOutputHeader output_header = (SFCOutputHeader)FileFormat.GetHeader(current_loc, FileHeaderTypes.SFCOUTPUTHEADER);
                        output.Load(output_header);
                        outputs.Add(output);
                        // Moves the read position past the header just loaded, by that header's
                        // own size.
                        current_loc += output_header.HeaderSize;
                    }
                    if (this is SFCStateModel)
                    {
                        ((SFCStateModel)this).SID = exheader.dwStateID;
                    }
                    if (this is SFCJumpModel)
                    {
                        ((SFCJumpModel)this).JID = exheader.dwStateID;
                    }
                }
            }
        }
        #endregion
        #region 载入保存
        /// <summary>
        /// 从XELement载入新元素
        /// </summary>
        /// <param name="_parent">父模型</param>
        /// <param name="xele">XELement</param>
        /// <returns>新加载的图元</returns>
        public static SFCUnitModel Load(SFCLadderModel _parent, XElement xele)
        {
            // The stored type code decides which concrete subclass is built; the instance Load
            // then reads the geometry.
            Types model_type = (Types)(int.Parse(xele.Attribute("Type").Value));
            SFCUnitModel unit = null;
            switch (model_type)
            {
                case Types.Line:
                    unit = new SFCLineModel(_parent);
                    break;
                case Types.Transform:
                    unit = new SFCTransformModel(_parent);
                    break;
                case Types.State:
                    unit = new SFCStateModel(_parent);
                    break;
                case Types.Jump:
                    unit = new SFCJumpModel(_parent);
                    break;
                case Types.Branch:
                    unit = new SFCBranchModel(_parent);
                    break;
                case Types.Merge:
                    unit = new SFCMergeModel(_parent);
                    break;
                case Types.End:
                    unit = new SFCEndModel(_parent);
                    break;
                default:
                    // An unrecognised type code yields null and reads nothing more from the
                    // element.
                    return null;
            }
            unit.Load(xele);
            return unit;
        }

        /// <summary>
        /// 从Stream载入新元素
        /// </summary>
        /// <param name="_parent">父模型</param>
        /// <param name="br">BinaryReaderStream</param>
        /// <returns>生成的新图元</returns>
        public static SFCUnitModel Load(SFCLadderModel _parent, BinaryReader br)
        {
            // The stream is positioned just after this int; when null is returned for an unknown
            // code, the rest of that unit's data is left unread.
            Types model_type = (Types)(br.ReadInt32());
            SFCUnitModel unit = null;
            switch (model_type)
            {
                case Types.Line:
                    unit = new SFCLineModel(_parent);
                    break;
                case Types.Transform:
                    unit = new SFCTransformModel(_parent);
                    break;
                case Types.State:
                    unit = new SFCStateModel(_parent);
                    break;
                case Types.Jump:
                    unit = new SFCJumpModel(_parent);
                    break;
                case Types.Branch:
                    unit = new SFCBranchModel(_parent);
                    break;
                case Types.Merge:
                    unit = new SFCMergeModel(_parent);
                    break;
                case Types.End:
                    unit = new SFCEndModel(_parent);
                    break;
                default:
                    return null;
            }
            unit.Load(br);
            return unit;
        }

        public static SFCUnitModel Load(SFCLadderModel _parent, SFCUnitHeader header)
        {
            // The same choice as the other factories, made from the single type byte in the
            // header.
            Types model_type = (Types)header.bType;
            SFCUnitModel unit = null;
            switch (model_type)
            {
                case Types.Line:
                    unit = new SFCLineModel(_parent);
                    break;
                case Types.Transform:
                    unit = new SFCTransformModel(_parent);
                    break;
                case Types.State:
                    unit = new SFCStateModel(_parent);
                    break;
                case Types.Jump:
                    unit = new SFCJumpModel(_parent);
                    break;
                case Types.Branch:
                    unit = new SFCBranchModel(_parent);
                    break;
                case Types.Merge:
                    unit = new SFCMergeModel(_parent);
                    break;
                case Types.End:
                    unit = new SFCEndModel(_parent);
                    break;
                default:
                    return null;
            }
            unit.Load(header);
            return unit;
        }

        /// <summary>
        /// 复制
        /// </summary>
        /// <returns>复制品</returns>
        public virtual SFCUnitModel Clone()
        {
            // Builds a fresh instance of the same kind, with the same parent and with no view
            // attached.
            SFCUnitModel model = null;
            switch (Type)
            {
                case Types.Line:
                    model = new SFCLineModel(parent);
                    break;
                case Types.State:
                    model = new SFCStateModel(parent);
                    break;
                case Types.Jump:
                    model = new SFCJumpModel(parent);
                    break;
                case Types.Branch:
                    model = new SFCBranchModel(parent);
                    break;
                case Types.Merge:
                    model = new SFCMergeModel(parent);
                    break;
                case Types.End:
                    model = new SFCEndModel(parent);
                    break;
                default:
                    return null;
            }
            // The copy takes position and size through its setters, so it raises its own
            // PropertyChanged events.
            model.X = X;
            model.Y = Y;
            model.Width = Width;
            model.Height = Height;
            return model;
        }
        #endregion
        #region 查错校正状态
        /// <summary>
        /// 查错校正的状态
        /// </summary>
        public enum Status
        {
            Default,
            Accept,
            Warning,
            Error
        }
        public Status CheckStatus
        {
            get
            {
                return checkstatus;
            }
        }

        /// <summary>
        /// 可能存在的信息
        /// </summary>
        public string Message
        {
            get
            {
                if (message != null)
                    return message;
                return "";
            }
        }

        /// <summary>
        /// 查错校正
        /// </summary>
        /// <param name="_checkstatus">校正状态值</param>
        /// <param name="_message">校正信息</param>
        public void SetCheckResult(Status _checkstatus, string _message)
        {
            // Both values are stored as given; Message turns a null message into an empty string
            // when read.
            checkstatus = _checkstatus;
            message = _message;
        }

        /// <summary>
        /// 断言表达式
        /// </summary>
        /// <param name="expr">要进行断言的表达式</param>
        /// <param name="tree">断言的是表达式的哪个分支树</param>
        /// <returns>断言的信息</returns>
        public virtual string AssertExpression(SFCExpression expr, SFCExprTree tree)
        {
            // Returning null means the expression passes. Subclasses can override to add rules,
            // and the interface wrapper below casts to the concrete types, so any other
            // implementation throws InvalidCastException there.
            if (expr.Tree.ReturnType != ExprResultTypes.BOOL) // null or 不能确定
                return "不能返回非布尔的类型。";
            return null;
        }
        string ISFCUnitModel.AssertExpression(ISFCExpression expr, ISFCExprTree tree)
        {
            return AssertExpression((SFCExpression)expr, (SFCExprTree)tree);
        }

        private Status checkstatus;
        private string message;
        #endregion
        #region 监听输出
        
        /// <summary>
        /// 开始监听输出
        /// </summary>
        public void ListenOutputStart()
        {
            // Listening applies only when there is exactly one output holding exactly one command;
            // any other shape does nothing.
            if (outputs.Count == 1 && outputs[0].Outputs.Count == 1)
            {
                SFCOutputCommand cmd = outputs[0].Outputs[0];
                if (cmd.Unit == null)
                    return;
                foreach (ValueModel vm in cmd.Unit.Children)
                {
                    // 只要变量与常数
                    if (vm.Store != null)
                    {
                        // Each call adds one more subscription per store, so calling Start twice
                        // without End makes each change trigger two view updates.
                        vm.Store.ValueChanged += OnOutputValueChanged;
                    }
                }
            }
        }

        /// <summary>
        /// 结束监听输出
        /// </summary>
        public void ListenOutputEnd()
        {
            // End detaches only what the same shape check finds, so the outputs should keep that
            // shape between Start and End for every handler to be removed.
            if (outputs.Count == 1 && outputs[0].Outputs.Count == 1)
            {
                SFCOutputCommand cmd = outputs[0].Outputs[0];
                if (cmd.Unit == null)
                    return;
                foreach (ValueModel vm in cmd.Unit.Children)
                {
                    // 只要变量与常数
                    if (vm.Store != null)
                    {
                        vm.Store.ValueChanged -= OnOutputValueChanged;
                    }
                }
            }
        }

        private void OnOutputValueChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            // The refresh is posted at Background priority on the view's dispatcher, so a value
            // change raised on another thread updates the view on its own thread; View is checked
            // again inside the callback because it may be detached before the callback runs.
            View?.Dispatcher?.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new ThreadStart(() => { View?.UpdateValue(); }));
        }
        #endregion
    }
}
