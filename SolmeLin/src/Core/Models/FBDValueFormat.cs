/*
 * Describes one pin of an FBD unit type: its ID, direction, port order, grid position, and whether
 * it can be wired by dragging. It also records whether the pin's name comes from the unit type's
 * parameter table at index PTID instead of its own name. Everything but the two display flags,
 * IsCultural and IsNameVisible, is fixed by the constructor. Name resolves through parent.PTFormat
 * when ToPT is set, so such a pin needs a parent whose table holds entry PTID. IsInput, IsOutput
 * and IsEn classify the direction value.
 */
using System.Windows;
using System.Xml.Linq;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// FBD参数模板信息。
    /// </summary>
    public class FBDValueFormat : IFBDValueFormat
    {
        // 对象数据成员。

        /// <summary>
        /// 父对象。
        /// </summary>
        protected FBDUnitType parent;

        /// <summary>
        /// 标识。
        /// </summary>
        protected int id;

        /// <summary>
        /// 名称。
        /// </summary>
        protected string name;

        /// <summary>
        /// 端口信息。
        /// </summary>
        protected Enum_FBDValueIO io;

        /// <summary>
        /// 端口标识。首个输入和输出端必须满足端口号为零，从零开始逐个增加，输入在上，输出在下。
        /// </summary>
        protected int ioid;

        /// <summary>
        /// 是否从程序块参数表转入。
        /// </summary>
        protected bool topt;

        /// <summary>
        /// 程序块参数表中的一个参数的序列号。
        /// </summary>
        protected int ptid;

        /// <summary>
        /// 是否可使用鼠标拖动进行连线。
        /// 只有未指定数据源或未指定专用数据的输入端可以连线。
        /// </summary>
        protected bool canroute;

        /// <summary>
        /// 横坐标。
        /// </summary>
        protected int x;

        /// <summary>
        /// 纵坐标。
        /// </summary>
        protected int y;

        /// <summary>
        /// 文化渲染标识。
        /// </summary>
        protected bool iscultural;

        /// <summary>
        /// 显示标识名标识。
        /// </summary>
        protected bool isnamevisible;

        // 构造函数。

        public FBDValueFormat(FBDUnitType _parent, int _id, string _name, Enum_FBDValueIO _io, int _ioid, bool _topt, int _ptid, bool _canroute, int _x, int _y)
        {
            // Takes every fixed trait at once; nothing ties ptid to the parent's table here, so a
            // bad ptid shows only when Name is read with ToPT set.
            parent = _parent;
            id = _id;
            name = _name;
            io = _io;
            ioid = _ioid;
            topt = _topt;
            ptid = _ptid;
            canroute = _canroute;
            x = _x;
            y = _y;

            // New pins start with the short parameter name and a visible label; only these two
            // flags can change later.
            iscultural = false;
            isnamevisible = true;
        }

        // 接口实现。

        /// <summary>
        /// 父对象。
        /// </summary>
        public FBDUnitType Parent
        {
            get
            {
                return parent;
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
        }

        /// <summary>
        /// 标识名，在编辑页上显示用。
        /// 其实是形参名。
        /// </summary>
        public string Name
        {
            get
            {
                // Returns the pin's own name unless it maps to the parameter table. A mapped pin
                // shows the table entry's Name, or its FullName when IsCultural is set, so
                // flipping that flag alone changes what Name returns.
                if (topt == false)
                    return name;
                if (iscultural == false)
                    return parent.PTFormat.Formats[PTID].Name;
                return parent.PTFormat.Formats[PTID].FullName;
            }
        }

        /// <summary>
        /// 输入输出类别。
        /// </summary>
        public Enum_FBDValueIO IO
        {
            get
            {
                return io;
            }
        }

        /// <summary>
        /// 输入输出端口标识。该属性定义了端口新建时的排序优先度。
        /// </summary>
        public int IOID
        {
            get
            {
                return ioid;
            }
        }

        /// <summary>
        /// 是否从程序块参数表转入。
        /// </summary>
        public bool ToPT
        {
            get
            {
                return topt;
            }
        }

        /// <summary>
        /// 程序块参数表中的指定的参数的序列号。
        /// </summary>
        public int PTID
        {
            get
            {
                return ptid;
            }
        }

        /// <summary>
        /// 可否在接口元件与指定的参数输入之间拖动连线。
        /// 一般来说，只有输入的不到数据不能连线，若数据相同亦不能连线。
        /// </summary>
        public bool CanRoute
        {
            get
            {
                return canroute;
            }
        }

        /// <summary>
        /// 横坐标是指以父元件宽度为单位的坐标系统，而非输入输出端的绝对横坐标。一般输入输出端是元件宽度为单位。
        /// </summary>
        public int X
        {
            get
            {
                return x;
            }
        }

        /// <summary>
        /// 纵坐标是指以父元件宽度为单位的坐标系统，而非输入输出端的绝对纵坐标。
        /// </summary>
        public int Y
        {
            get
            {
                return y;
            }
        }

        /// <summary>
        /// 文化渲染标识。
        /// </summary>
        public bool IsCultural
        {
            get
            {
                return iscultural;
            }
            set
            {
                iscultural = value;
            }
        }

        /// <summary>
        /// 显示参数名标识。
        /// </summary>
        public bool IsNameVisible
        {
            get
            {
                return isnamevisible;
            }
            set
            {
                isnamevisible = value;
            }
        }

        public bool IsInput()
        {
            // InputAndEn counts as input here and also as En below, so one pin can answer true to
            // both IsInput and IsEn.
            return io == Enum_FBDValueIO.Input || io == Enum_FBDValueIO.InputAndEn;
        }

        public bool IsOutput()
        {
            // A direction listed neither here nor in IsInput makes the pin neither input nor
            // output.
            return io == Enum_FBDValueIO.Output || io == Enum_FBDValueIO.OutputAndEn;
        }

        public bool IsEn()
        {
            // The En flag rides on the direction value: only the two AndEn values report true, on
            // either side.
            return io == Enum_FBDValueIO.InputAndEn || io == Enum_FBDValueIO.OutputAndEn;
        }
    }
}
