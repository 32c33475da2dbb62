/*
 * Models one pin placed on an FBD unit: its grid slot, the expression text typed into it, the
 * ValueModel that text is compiled into against the parent unit's Core, an optional network label,
 * and the last compile error. Every change to the expression's backing passes through the same
 * bracket. _VMChange_Begin detaches the old ValueModel from its value manager, store event, view
 * reference count and label; the change is made; then _VMChange_End attaches the new one and
 * _SetText recompiles the current text. Text changes are also written back to call parameters, and
 * store value changes are passed to the network view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Xml.Linq;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// FBD参数模型，该对象必须绑定至某个元件。
    /// </summary>
    public class FBDValueModel : IFBDValueModel, IComparable<FBDValueModel>
    {
        // 通用对象。

        /// <summary>
        /// 布线逻辑电量标签页。
        /// </summary>
        public static ValueFormat LogicInput
        {
            get
            {
                // Both formats are read from fixed entries of LadderUnitModel.Formats on each
                // access; nothing is cached.
                return LadderUnitModel.Formats[0].Formats[0];
            }
        }

        /// <summary>
        /// 布线逻辑电量状态位。
        /// </summary>
        public static ValueFormat LogicOutput
        {
            get
            {
                return LadderUnitModel.Formats[9].Formats[0];
            }
        }

        // 对象数据成员。

        /// <summary>
        /// 父对象。
        /// </summary>
        protected FBDUnitModel parent;

        /// <summary>
        /// 序列号。
        /// </summary>
        protected int id;

        /// <summary>
        /// 横坐标。
        /// </summary>
        protected int x;

        /// <summary>
        /// 纵坐标。
        /// </summary>
        protected int y;

        /// <summary>
        /// 字符串表达式。
        /// </summary>
        protected string text;

        /// <summary>
        /// 计算公式。
        /// </summary>
        protected ValueFormat vf;

        /// <summary>
        /// 计算公式表达式。
        /// </summary>
        protected ValueModel vm;

        // 计算公式编译错误。
        protected ValueParseException error;

        /// <summary>
        /// 标签。
        /// </summary>
        protected IFBDLabelTableItem label;

        // 接口指示。
        protected FBDValueFormat format;

        // 时钟计数器。
        protected int time;

        // 逻辑网络生成中间变量。
        protected Generate.FBDLogicalGraphVertex lgv;

        // 构造函数。

        public FBDValueModel(FBDUnitModel _parent, int _id, int _x, int _y)
        {
            parent = _parent;
            id = _id;
            x = _x;
            y = _y;

            format = null;
            vm = null;

            time = 0;

            lgv = null;

            // 立即调用该函数将公式绑定至父元件代码块参数表。
            if (parent?.Core != null)
            {
                // With format still null, Format falls back to the parent type's item at _id, and
                // this pair rebuilds the ValueModel: a parameter-table pin binds to its Core
                // child. A pin not mapped to the table has no vf yet, so it gets no ValueModel
                // here. The closing _SetText turns the null text into an empty string.
                IvParentCoreChanging(null);
                IvParentCoreChanged(parent.Core);
            }
        }

        // 析构函数。

        public void Dispose()
        {
            // Dispose only runs when a format was assigned through the Format setter; the
            // type-derived fallback does not count. A ValueModel taken from the core's Children
            // (ToPT) is left alone, while one built here is disposed.
            if (format == null)
                return;

            // 与标签表脱离绑定关系。
            Label = null;

            // 从计算公式表中脱离。
            if (format.ToPT == false)
                vm?.Dispose();

            parent = null;
            format = null;
            vm = null;

            time = 0;

            lgv = null;
        }

        // 接口实现。

        /// <summary>
        /// 父对象。
        /// </summary>
        public FBDUnitModel Parent
        {
            get
            {
                return parent;
            }
            set
            {
                parent = value;

                IvProp("Parent");
            }
        }

        /// <summary>
        /// 父对象。
        /// </summary>
        IFBDUnitModel IFBDValueModel.Parent
        {
            get
            {
                return Parent;
            }
        }

        /// <summary>
        /// 窗体显示方式。
        /// </summary>
        public Enum_FBDShowMode ShowMode
        {
            get
            {
                return parent?.ShowMode ?? default(Enum_FBDShowMode);
            }
        }

        /// <summary>
        /// 序列号。
        /// </summary>
        public int ID
        {
            get
            {
                return id;
            }
            set
            {
                id = value;

                IvProp("ID");
            }
        }

        /// <summary>
        /// 横坐标。
        /// </summary>
        public int X
        {
            get
            {
                return x;
            }
            set
            {
                x = value;

                IvProp("X");
            }
        }

        /// <summary>
        /// 纵坐标。
        /// </summary>
        public int Y
        {
            get
            {
                return y;
            }
            set
            {
                y = value;

                IvProp("Y");
            }
        }

        /// <summary>
        /// 计算公式。
        /// </summary>
        public string Text
        {
            get
            {
                return text ?? string.Empty;
            }
            set
            {
                _SetText(value);
            }
        }

        /// <summary>
        /// 数据显示格式。
        /// </summary>
        public ValueFormat VF
        {
            get
            {
                // Resolution order: the live ValueModel's own format first. Else, for a
                // parameter-table pin, entry PTID of the parent Core's format, or of the
                // LadderUnitModel.Formats entry indexed by the type's PT when there is no Core.
                // Else the vf last set.
                return vm?.Format ?? (
                    (Format?.ToPT ?? false) ?
                    (parent?.Core?.Format ?? LadderUnitModel.Formats[(int)Format.Parent.PT]).Formats[Format.PTID] :
                    vf
                ); ;
            }
            set
            {
                _SetValueFormat(value);
            }
        }

        /// <summary>
        /// 数据显示格式。
        /// </summary>
        IValueFormat IFBDValueModel.VF
        {
            get
            {
                return VF;
            }
        }

        /// <summary>
        /// 计算公式表达式。
        /// </summary>
        public ValueModel VM
        {
            get
            {
                return vm;
            }
        }

        /// <summary>
        /// 计算公式表达式。
        /// </summary>
        IValueModel IFBDValueModel.VM
        {
            get
            {
                return VM;
            }
        }

        /// <summary>
        /// What the pin names: the address its label is bound to, else its text.
        /// </summary>
        public string Operand
        {
            get
            {
                // An empty or missing address falls back to Text, so unlabelled pins compile their
                // own text.
                string address = label?.Address;
                return string.IsNullOrEmpty(address) ? Text : address;
            }
        }

        /// <summary>
        /// 计算公式编译错误。
        /// </summary>
        public ValueParseException Error
        {
            get
            {
                return error;
            }
            set
            {
                error = value;

                IvProp("Error");
            }
        }

        /// <summary>
        /// 计算公式编译错误。
        /// </summary>
        object IFBDValueModel.Error
        {
            get
            {
                return Error;
            }
        }

        /// <summary>
        /// 标签。
        /// </summary>
        public IFBDLabelTableItem Label
        {
            get
            {
                return label;
            }
            set
            {
                _SetLabel(value);
            }
        }

        /// <summary>
        /// 显示标识名。
        /// </summary>
        public string ShowName
        {
            get
            {
                // Only the bits under Mask pick the mode. When vm is null both sides of the first
                // test are null and equal, so the test fails before vm.VIParent is read. A
                // VIParent equal to the manager's EmptyInfo is skipped too.
                switch (ShowMode & Enum_FBDShowMode.Mask)
                {
                    case Enum_FBDShowMode.Name:
                        if (vm?.VIParent != vm?.ValueManager?.EmptyInfo && vm.VIParent != null)
                            return vm.VIParent.OriginName;
                        break;
                    case Enum_FBDShowMode.Alias:
                        if (vm?.VIParent != vm?.ValueManager?.EmptyInfo && vm.VIParent != null && vm.VIParent.Alias != null && vm.VIParent.Alias.Length > 0)
                            return vm.VIParent.Alias;
                        break;
                    case Enum_FBDShowMode.NameAndAlias:
                        if (vm?.VIParent != vm?.ValueManager?.EmptyInfo && vm.VIParent != null && vm.VIParent.Alias != null && vm.VIParent.Alias.Length > 0)
                            return $"{vm.VIParent.OriginName}:{vm.VIParent.Alias}";
                        break;
                    default:
                        break;
                }
                // Fallbacks after the mode: the raw text, then "<<" or ">>" for a routable input
                // or output, and "???" for any other pin.
                if (text != null && text.Length > 0)
                    return text;
                switch (Format?.IO)
                {
                    case Enum_FBDValueIO.Input:
                    case Enum_FBDValueIO.InputAndEn: return Format.CanRoute ? "<<" : "???";
                    case Enum_FBDValueIO.Output:
                    case Enum_FBDValueIO.OutputAndEn: return Format.CanRoute ? ">>" : "???";
                }
                return "???";
            }
        }

        /// <summary>
        /// 显示值。
        /// </summary>
        public string ShowValue
        {
            get
            {
                return vm?.Store?.ShowValue ?? string.Empty;
            }
        }

        /// <summary>
        /// 注释文本。
        /// </summary>
        public string Comment
        {
            get
            {
                return vm?.Comment ?? string.Empty;
            }
            set
            {
                // Without a ValueModel there is nowhere to keep the comment, so the value is
                // dropped.
                if (vm != null)
                    vm.Comment = value;
            }
        }

        /// <summary>
        /// 模型的实际类型。
        /// </summary>
        public FBDValueFormat Format
        {
            get
            {
                // An explicit format wins. Otherwise the pin uses its parent type's item at index
                // id; an id outside the item list, or a missing parent or type, gives null.
                if (format != null)
                    return format;
                var items = parent?.Type?.Items;
                if (items == null)
                    return null;
                if (id < 0 || id >= items.Count())
                    return null;
                return items[id];
            }
            set
            {
                _SetFormat(value);
            }
        }

        /// <summary>
        /// 模型的实际类型。
        /// </summary>
        IFBDValueFormat IFBDValueModel.Format
        {
            get
            {
                return Format;
            }
        }

        /// <summary>
        /// 当前编辑模式。
        /// </summary>
        public Enum_FBDLadderMode LadderMode
        {
            get
            {
                return parent?.Parent?.Parent?.LadderMode ?? default(Enum_FBDLadderMode);
            }
        }

        /// <summary>
        /// 该端口是否已布置连线。
        /// </summary>
        public bool IsRouteOccupied
        {
            get
            {
                // Only Custom-shaped units and En pins are checked; other pins report false. An
                // input looks one column left of the unit and an output just past its right edge,
                // both on row parent.Y + Y; output vertical lines are sought at X + Width - 1. For
                // example, take a unit at X=4, Y=2 with an input at Y=1: a child at (3,3), or a
                // vertical line at (3,2) or (3,3), marks the pin occupied.
                if (parent?.Type?.Shape != Enum_FBDUnitShape.Custom && Format?.IsEn() != true)
                    return false;
                var net = parent.Parent ?? parent.LastParent;
                if (net == null)
                    return false;
                switch (Format?.IO)
                {
                    case Enum_FBDValueIO.Input:
                    case Enum_FBDValueIO.InputAndEn:
                        return net.GetChild(parent.X - 1, parent.Y + Y) != null || net.GetVLine(parent.X - 1, parent.Y + Y - 1) != null || net.GetVLine(parent.X - 1, parent.Y + Y) != null;
                    case Enum_FBDValueIO.Output:
                    case Enum_FBDValueIO.OutputAndEn:
                        return net.GetChild(parent.X + parent.Width, parent.Y + Y) != null || net.GetVLine(parent.X + parent.Width - 1, parent.Y + Y - 1) != null || net.GetVLine(parent.X + parent.Width - 1, parent.Y + Y) != null;
                }
                return false;
            }
        }

        /// <summary>
        /// 时钟计数器。
        /// </summary>
        public int Time
        {
            get
            {
                return time;
            }
            set
            {
                time = value;
            }
        }

        public Generate.FBDLogicalGraphVertex LGV
        {
            get
            {
                return lgv;
            }
            set
            {
                lgv = value;
            }
        }

        // 受保护函数。

        /// <summary>
        /// 计算公式表达式引用计数与标签处理。
        /// </summary>
        protected void _VMChange_Begin()
        {
            // 去除视图对其的引用。
            VisualRefDec();
            // 注销掉当前绑定事件。
            if (vm?.Store != null)
                _HookStore(false);
            // 脱离引用。
            vm?.ValueManager?.Remove(vm);
            // 卸下标签列表。
            if (label is FBDNetworkLabelTableItem flti)
                if (flti.FirstValue == this)
                    flti.FirstValue = null;
            // Begin must run while vm still holds the old ValueModel, so the view count, store
            // event and manager entry are undone on the same store End set them on. The label
            // steps clear FirstValue only when it points at this pin, before the network drops
            // this pin's label entry.
            parent?.Parent?.RemoveLabel(this);
        }

        /// <summary>
        /// 计算公式表达式引用计数与标签处理。
        /// </summary>
        protected void _VMChange_End()
        {
            // 重新建立与计算公式表的引用关系。
            vm?.ValueManager?.Add(vm);
            // 注册上当前绑定事件。
            if (vm?.Store != null)
                _HookStore(true);
            // 增加到视图引用计数器。
            VisualRefInc();
            // 处理标签信息。
            parent?.Parent?.CreateLabel(this);
            // End redoes Begin's steps for the new ValueModel. After CreateLabel, this pin becomes
            // the label's FirstValue only if no other pin holds that slot.
            if (label is FBDNetworkLabelTableItem flti)
                if (flti.FirstValue == null)
                    flti.FirstValue = this;
        }

        /// <summary>
        /// 获取映射位置横坐标。
        /// </summary>
        public int GetRealX()
        {
            // Inputs map one column left of the unit and outputs to the column just past its right
            // edge, so X=4 and Width=3 give 3 or 7. A pin with another direction, or without a
            // format, maps to 0.
            return Format?.IsInput() == true ? (parent?.X ?? 0) - 1 :
                Format?.IsOutput() == true ? (parent?.X ?? 0) + (parent?.Width ?? 0) :
                0;
        }

        /// <summary>
        /// 获取映射位置纵坐标。
        /// </summary>
        public int GetRealY()
        {
            return (parent?.Y ?? 0) + Y;
        }

        // 私有函数。

        /// <summary>
        /// 绑定标签。
        /// </summary>
        /// <param name="value">标签。</param>
        protected void _SetLabel(IFBDLabelTableItem value)
        {
            // 从原有表中脱离。
            if (label != null)
                label.PropertyChanged -= OnLabelPropertyChanged;

            // The old label is unhooked before the swap so its changes stop reaching this pin;
            // setting a label does not recompile the text.
            label = value;

            // 进入新表。
            if (label != null)
                label.PropertyChanged += OnLabelPropertyChanged;

            IvProp("Label");
        }

        /// <summary>
        /// 不经标签处理设置计算公式。
        /// </summary>
        /// <param name="value">计算公式。</param>
        public void SetText_WithoutLabel(string value)
        {
            // 去除视图对其的引用。
            VisualRefDec();
            // 注销掉当前绑定事件。
            if (vm?.Store != null)
                _HookStore(false);
            // 脱离引用。
            vm?.ValueManager?.Remove(vm);

            // text keeps the given value, while the expression is compiled from Operand, which is
            // the label's address when one is bound. Without a ValueModel, error becomes null.
            // Unlike _SetText, no label is removed or created.
            text = value;
            error = vm?.Assert(Operand);

            // 重新建立与计算公式表的引用关系。
            vm?.ValueManager?.Add(vm);
            // 注册上当前绑定事件。
            if (vm?.Store != null)
                _HookStore(true);
            // 增加到视图引用计数器。
            VisualRefInc();

            SetText_Back(value);

            IvProp("Text");
            IvProp("Error");
        }

        /// <summary>
        /// 将计算公式回写至调用参数。
        /// </summary>
        public void SetText_Back(string value)
        {
            // Only pins with id 2 or more are written back. On an FBDCALLModel parent pin id goes
            // to CallCore.Items[id - 2], and on an FBDCALLMModel parent to Core.Children[id - 1],
            // so id 3 writes Items[1] or Children[2]. Indexes beyond the lists are skipped.
            if (parent is FBDCALLModel fcm)
                if (id >= 2 && fcm.CallCore != null && fcm.CallCore.Items.Count() > id - 2)
                    fcm.CallCore.Items[id - 2].Register = value;
            if (parent is FBDCALLMModel fmm)
                if (id >= 2 && fmm.Core != null && fmm.Core.Children.Count() > id - 1)
                    fmm.Core.Children[id - 1].Assert(value);
        }

        private void _SetText(string value)
        {
            // The text is first compiled as typed, and End may then bind a label for it. When a
            // label is bound, the text is compiled again through SetText_WithoutLabel against the
            // label's address. Afterwards the write-back runs and the parent unit is told of the
            // change.
            _VMChange_Begin();

            text = value;
            error = null;
            if (vm != null)
                error = vm.Assert(value);

            _VMChange_End();

            // A label is bound only now: the operand is its address, not its name.
            if (vm != null && label != null)
                SetText_WithoutLabel(value);

            SetText_Back(value);

            IvProp("Text");
            IvProp("Error");
            parent?.IvPost(FBDUnitEventArgs.Types.Change);
        }

        private void _SetFormat(FBDValueFormat value)
        {
            // A ValueModel from the old format is disposed only when it was built here, not taken
            // from the table (ToPT). The new one is the core's child at PTID for a parameter-table
            // pin, else a fresh ValueModel when vf is set, else none; with no Core, vm stays null.
            // A non-null format needs a non-null parent here.
            _VMChange_Begin();

            if (format != null)
            {
                if (format.ToPT == false)
                    vm?.Dispose();
                vm = null;
            }

            format = value;
            if (format != null && parent.Core != null)
                vm = format.ToPT ?
                        parent.Core.Children[format.PTID] :
                        (vf != null ? new ValueModel(parent.Core, vf) : null);

            _VMChange_End();

            IvProp("Format");

            _SetText(Text);
        }

        private void _SetValueFormat(ValueFormat value)
        {
            // A non-null value always leaves a new ValueModel built over parent?.Core. A null
            // value drops vm only if a vf was set before; otherwise vm is kept.
            _VMChange_Begin();

            if (vf != null)
            {
                vm?.Dispose();
                vm = null;
            }

            vf = value;
            if (vf != null)
            {
                vm?.Dispose();
                vm = new ValueModel(parent?.Core, vf);
            }

            _VMChange_End();

            IvProp("VF");

            _SetText(Text);
        }

        // 接口函数。

        /// <summary>
        /// 根据位置排序。
        /// </summary>
        /// <param name="that">比较参数。</param>
        /// <returns>比较结果。</returns>
        public int CompareTo(FBDValueModel that)
        {
            // Orders by unit, then row, direction, port order and finally text, which uses
            // culture-aware string comparison; both pins need a parent and a format.
            int res;
            if ((res = this.Parent.CompareTo(that.Parent)) != 0)
                return res;
            if ((res = this.Y.CompareTo(that.Y)) != 0)
                return res;
            if ((res = this.Format.IO.CompareTo(that.Format.IO)) != 0)
                return res;
            if ((res = this.Format.IOID.CompareTo(that.Format.IOID)) != 0)
                return res;
            if ((res = this.Text.CompareTo(that.Text)) != 0)
                return res;
            return 0;
        }

        /// <summary>
        /// 根据位置排序。
        /// </summary>
        /// <param name="that">比较参数。</param>
        /// <returns>比较结果。</returns>
        public int CompareTo(FBDUnitModel that)
        {
            // With no parent, the result is the negated comparison made by that unit against this
            // pin.
            return parent?.CompareTo(that) ?? -that.CompareTo(this);
        }

        /// <summary>
        /// 判断该值是否允许走直连线。
        /// </summary>
        /// <returns></returns>
        public bool CanRoute()
        {
            // Typed text cancels routing: an input whose format allows routing but whose text is
            // "X" returns false.
            return (Format?.CanRoute ?? false) && Text.Length == 0;
        }

        // 私有函数。

        /// <summary>
        /// 减少计算公式表达式中视图对其的引用。
        /// </summary>
        protected void VisualRefDec()
        {
            // The store's view count is kept only while the parent unit has a view. Dec and Inc
            // are called in pairs around every change of vm, so the reference moves from the old
            // store to the new one.
            if (parent?.View != null)
            {
                if (vm?.Store != null)
                    vm.Store.VisualRefNum--;
            }
        }

        /// <summary>
        /// 增加计算公式表达式中视图对其的引用。
        /// </summary>
        protected void VisualRefInc()
        {
            if (parent?.View != null)
            {
                if (vm?.Store != null)
                    vm.Store.VisualRefNum++;
            }
        }

        // 事件。

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void IvProp(string name)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// 修改指向的程序块将清除编译缓存。
        /// </summary>
        /// <param name="unit">程序块。</param>
        public void IvParentCoreChanging(LadderUnitModel unit)
        {
            // Only a ValueModel this pin built is disposed; a parameter-table child is an entry of
            // the core's list. vm stays null until IvParentCoreChanged rebuilds it.
            if (Format?.ToPT != true)
                vm?.Dispose();
            vm = null;
        }

        /// <summary>
        /// 修改指向的程序块将绑定重建编译缓存。
        /// </summary>
        /// <param name="unit">程序块。</param>
        public void IvParentCoreChanged(LadderUnitModel unit)
        {
            // A null unit leaves the pin without a ValueModel. Otherwise the same Begin/End
            // bracket rebinds the pin: parameter-table pins take the unit's child at PTID, others
            // get a new ValueModel when vf is set, and the current text is recompiled.
            if (unit == null)
                return;

            _VMChange_Begin();

            if (Format != null && Format.ToPT)
                vm = unit.Children[Format.PTID];
            else if (vf != null)
                vm = new ValueModel(unit, vf);

            _VMChange_End();

            _SetText(Text);
        }

        // 事件回调。

        /// <summary>
        /// 标签处理。
        /// </summary>
        private void OnLabelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A change of the label's name or address recompiles this pin: the text becomes the
            // label's Label, and the expression is compiled from its Address via Operand.
            switch (e.PropertyName)
            {
                case "Label":
                case "Address":
                    // 标签可能地址变更，所以必须重新取一遍。
                    SetText_WithoutLabel(label.Label);
                    break;
            }
        }

        /// <summary>
        /// The store's event is a WPF delegate; it is joined here, apart, so that the methods that
        /// call this load where WPF is missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void _HookStore(bool hook)
        {
            // Callers check that vm and its Store exist before calling.
            if (hook)
                vm.Store.ValueChanged += OnValueChanged;
            else
                vm.Store.ValueChanged -= OnValueChanged;
        }

        private void OnValueChanged(object sender, RoutedEventArgs e)
        {
            // Forwards a store value change to the view three parents up, naming the parent unit;
            // any missing link drops the notice.
            parent?.Parent?.Parent?.View?.InvokeValueChanged(parent);
        }
    }
}
