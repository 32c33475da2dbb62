/*
 * Holds an ARCF-type instruction as a polyline model whose arc parameters sit in a FloatArch owned
 * by this model, with units fixed to millimetres. Each persistence path (XML, binary stream and
 * file header) lets the polyline base handle its part first and then reads or writes the arc.
 * Because of that, save and load orders must stay matched. Only the parent-only constructor
 * creates the arc; each Load overload creates it when it is still null.
 */
using System;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using System.IO;

using SolmeLin.Utility;
using SolmeLin.Core.Files;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// ARCH指令数据模型，与数据视图交互操作全部通过该类进行
    /// </summary>
    public class ARCHFModel : POLYLINEModel
    {
        /// <summary>
        /// ARCHF弧线参数
        /// </summary>
        private FloatArch arch;
        #region 构造方法
        public ARCHFModel(LadderNetworkModel _parent)
            : base(_parent, LadderUnitModel.Types.ARCF)
        {
            // The arc is bound to this model as owner; the other constructors do not set it here.
            arch = new FloatArch(this);
        }
        public ARCHFModel(LadderNetworkModel _parent, XElement xele)
            : base(_parent, xele)
        {
        }
        public ARCHFModel(LadderNetworkModel _parent, LadderUnitHeader header)
            : base(_parent, header)
        {
        }
        public ARCHFModel(LadderNetworkModel _parent, BinaryReader reader, int attr_len, String type)
            : base(_parent, reader, attr_len, type)
        {
        }
        #endregion
        /// <summary>
        /// 释放资源
        /// </summary>
        public override void Dispose()
        {
            if (IsDisposed)
                return;
            // The arc is released before the base model, and the IsDisposed check stops a repeat
            // call from reaching it.
            arch.Dispose();
            base.Dispose();
        }
        /// <summary>
        /// 当前单位，均采用MM单位
        /// </summary>
        public override POLYLINEModel.SystemUnits Unit
        {
            get { return SystemUnits.MM; }
        }
        /// <summary>
        /// 获取ARCHF的弧线参数
        /// </summary>
        public FloatArch Arch
        {
            get { return arch; }
        }
        #region 存取文件操作
        public override void Save(XElement xele)
        {
            // The base writes into the element first; the arc goes into a separate Arch child that
            // Load looks up by that name.
            base.Save(xele);
            XElement xchild = new XElement("Arch");
            arch.Save(xchild);
            xele.Add(xchild);
        }

        public override void Save(BinaryWriter writer)
        {
            // Arc data follows the base data directly, in the order the binary Load reads it back.
            base.Save(writer);
            arch.Save(writer);
        }

        public override void Load(XElement xele)
        {
            base.Load(xele);
            XElement xchild = xele.Element("Arch");
            if (arch == null)
                arch = new FloatArch(this);
            // A missing Arch child leaves the arc at the values FloatArch starts with.
            if (xchild!=null)
                arch.Load(xchild);
        }

        public override void Load(BinaryReader reader, int attr_len)
        {
            base.Load(reader, attr_len);
            if (arch == null)
                arch = new FloatArch(this);
            // The stored length counts one leading byte that is read and dropped here, so the arc
            // gets the remainder: a stored 17 passes 16.
            int arch_len = reader.ReadInt32();
            reader.ReadByte();
            arch_len--;
            arch.Load(reader, arch_len);
        }

        protected override void Load(SolmeLin.Core.Files.POLYLINEHeader header)
        {
            this.refaddr = new ValueModel(this, new ValueFormat("S", ValueModel.Types.WORD,
                true, true, 1, new Regex[] { ValueModel.VerifyWordRegex3 },
                null, "映射地址", "Refliction Address"));
            if (arch == null)
                arch = new FloatArch(this);
            // Only an ARCFHeader carries an arc entry; its lpArch is resolved through FileFormat
            // as an ARCF header. For any other header the arc keeps its starting values.
            if (header is ARCFHeader)
            {
                FloatArchHeader tmpheader = (FloatArchHeader)FileFormat.GetHeader(((ARCFHeader)header).lpArch, FileHeaderTypes.ARCF);
                arch.Load(tmpheader);
            }
        }
        #endregion
        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public override POLYLINEModel Clone()
        {
            ARCHFModel tmp = (ARCHFModel)base.Clone();
            // The copy gets its own arc, cloned with the copy as owner, not the one tied to this
            // model.
            tmp.arch = arch.Clone(tmp);
            return tmp;
        }
    }
}
