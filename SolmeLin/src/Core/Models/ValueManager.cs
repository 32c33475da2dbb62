using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The project's registry of addresses. An entry is created the first time an address is
    /// registered or looked up and is kept, with its comment and alias, afterwards. Constants,
    /// names and empty operands are registered to EmptyInfo.
    /// </summary>
    public class ValueManager : IValueManager
    {
        /// <summary>
        /// Accepts every address and constant form, for lookups by name.
        /// </summary>
        private static readonly ValueFormat anyformat = new ValueFormat("ANY", ValueModel.Types.NULL, true, true, 0,
            new Regex[] {
                ValueModel.VerifyBitRegex1, ValueModel.VerifyWordRegex1, ValueModel.VerifyWordRegex7,
                ValueModel.VerifyIntKValueRegex, ValueModel.VerifyIntHValueRegex, ValueModel.VerifyFloatKValueRegex,
                ValueModel.WordBitRegex, ValueModel.BitDoubleWordRegex,
                ValueModel.LocalBitRegex, ValueModel.LocalWordRegex, ValueModel.LocalDWordRegex, ValueModel.LocalFloatRegex });

        private Dictionary<string, ValueInfo> infos;
        private List<ArgInfo> args;
        private List<ZRNRModel> zrnrs;
        private ValueInfo emptyinfo;
        private ValueModel lastanalyzer;

        public ValueManager()
        {
            infos = new Dictionary<string, ValueInfo>(StringComparer.OrdinalIgnoreCase);
            args = new List<ArgInfo>();
            zrnrs = new List<ZRNRModel>();
            emptyinfo = new ValueInfo(this, null, -1);
        }

        public IValueInfo EmptyInfo { get { return emptyinfo; } }
        public IValueModel LastAnalyzer { get { return lastanalyzer; } }
        public IEnumerable<ValueInfo> Infos { get { return infos.Values; } }
        public IEnumerable<ZRNRModel> ZRNRs { get { return zrnrs; } }

        /// <summary>
        /// Looks the name up as an alias, then as a routine argument, then as an address.
        /// </summary>
        public IValueInfo this[string name]
        {
            get
            {
                if (string.IsNullOrEmpty(name)) return emptyinfo;
                ValueInfo info = infos.Values.FirstOrDefault(vi => vi.Alias.Equals(name));
                if (info != null) return info;
                info = args.FirstOrDefault(a => a.Name.Equals(name));
                if (info != null) return info;
                ValueModel vmodel = new ValueModel(null, anyformat);
                if (vmodel.Assert(name) != null) return emptyinfo;
                lastanalyzer = vmodel;
                return InfoOf(vmodel);
            }
        }

        private ValueInfo InfoOf(ValueModel vmodel)
        {
            if (vmodel.IsLocal)
                return GetInfo(vmodel.Text, () => new LocalInfo(this, vmodel.Text));
            if (vmodel.IsConstant || vmodel.Base == ValueModel.Bases.NULL)
                return emptyinfo;
            ValuePrototype prototype = new ValuePrototype(vmodel.Base, vmodel.Offset);
            return GetInfo(prototype.Text, () => new ValueInfo(this, prototype, infos.Count));
        }

        private ValueInfo GetInfo(string key, Func<ValueInfo> create)
        {
            ValueInfo info;
            if (!infos.TryGetValue(key, out info))
            {
                info = create();
                infos.Add(key, info);
            }
            return info;
        }

        /// <summary>
        /// Registers the operand: it shares its address's entry and the store of its type. A
        /// constant gets a store of its own under EmptyInfo.
        /// </summary>
        public void Add(ValueModel vmodel)
        {
            if (vmodel == null || vmodel.BoundInfo != null) return;
            ValueInfo info = InfoOf(vmodel);
            if (info == emptyinfo)
            {
                vmodel.Bind(this, emptyinfo, vmodel.IsConstant
                    ? new ValueStore(emptyinfo, vmodel.Type, vmodel.Offset, vmodel.Value) : null);
                return;
            }
            info.Values.Add(vmodel);
            vmodel.Bind(this, info, info.GetStore(vmodel.Type));
        }

        public void Remove(ValueModel vmodel)
        {
            ValueInfo info = vmodel?.BoundInfo;
            if (info == null) return;
            info.Values.Remove(vmodel);
            vmodel.Unbind();
        }

        public void AddArg(ArgInfo info)
        {
            if (!args.Contains(info)) args.Add(info);
        }

        public void RemoveArg(LadderDiagramModel diagram, string name)
        {
            args.RemoveAll(a => a.Diagram == diagram && a.Name.Equals(name));
        }

        public void AddZRNR(ZRNRModel zrnr)
        {
            if (!zrnrs.Contains(zrnr)) zrnrs.Add(zrnr);
        }

        public void RemoveZRNR(ZRNRModel zrnr)
        {
            zrnrs.Remove(zrnr);
        }

        public void AsyncRead(EPIDModel epid)
        {
            Transfer(epid);
        }

        public void AsyncRead(EPIDModel epid, int attribute)
        {
            int view = attribute == EPIDModel.Attribute_ViewReset ? 1 : attribute == EPIDModel.Attribute_ViewClear ? -1 : 0;
            if (view == 0)
            {
                Transfer(epid);
                return;
            }
            foreach (EPIDItem item in epid.Items)
                foreach (ValueModel vmodel in new[] { item.VM_ArgStart, item.VM_Target, item.VM_Measure, item.VM_Output })
                    if (vmodel?.Store != null) vmodel.Store.VisualRefNum += view;
        }

        public void AsyncWrite(EPIDModel epid)
        {
            Transfer(epid);
        }

        public void OpenSelfTuning(EPIDModel epid)
        {
            Transfer(epid);
        }

        /// <summary>
        /// Block transfers go over the link to the PLC (IInteractionFacade.CommunicationManager),
        /// which never connects here: each one ends at once with the link's error and leaves the
        /// loops as they are.
        /// </summary>
        private void Transfer(EPIDModel epid)
        {
            epid.IFParent.ShowError("PLC未连接，无法传输PID参数。");
        }

        /// <summary>
        /// Forgets every address with its comment and alias, once no project's operands use them.
        /// </summary>
        public void Clear()
        {
            infos.Clear();
        }

        /// <summary>
        /// The addresses with a comment or an alias, which the project file keeps.
        /// </summary>
        private IEnumerable<ValueInfo> Named
        {
            get { return infos.Values.Where(vi => vi.Comment.Length > 0 || vi.Alias.Length > 0); }
        }

        /// <summary>
        /// Writes the comments and aliases; addresses without either are left out.
        /// </summary>
        public void Save(XElement xele)
        {
            foreach (ValueInfo info in Named)
            {
                XElement xinfo = new XElement("Value");
                xinfo.SetAttributeValue("Name", info.Name);
                xinfo.SetAttributeValue("Comment", info.Comment);
                xinfo.SetAttributeValue("Alias", info.Alias);
                xele.Add(xinfo);
            }
        }

        public void Load(XElement xele)
        {
            foreach (XElement xinfo in xele.Elements("Value"))
            {
                IValueInfo info = this[(string)xinfo.Attribute("Name")];
                if (info == emptyinfo) continue;
                info.Comment = (string)xinfo.Attribute("Comment");
                info.Alias = (string)xinfo.Attribute("Alias");
            }
        }

        /// <summary>
        /// The same entries as Save(XElement): a count, then name, comment and alias of each.
        /// </summary>
        public void Save(BinaryWriter writer)
        {
            ValueInfo[] named = Named.ToArray();
            writer.Write(named.Length);
            foreach (ValueInfo info in named)
            {
                writer.Write(info.Name);
                writer.Write(info.Comment);
                writer.Write(info.Alias);
            }
        }

        public void Load(BinaryReader reader)
        {
            for (int count = reader.ReadInt32(); count > 0; count--)
            {
                IValueInfo info = this[reader.ReadString()];
                string comment = reader.ReadString();
                string alias = reader.ReadString();
                if (info == emptyinfo) continue;
                info.Comment = comment;
                info.Alias = alias;
            }
        }
    }
}
