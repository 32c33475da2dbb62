/*
 * Models an EPID ladder instruction that keeps a list of EPID loop items alongside its operand
 * children. The items are persisted in two ways: a count-prefixed binary stream, and a header
 * chain in which an EPID header sits in the unit header's argument slot after the operands and
 * points to the item headers. Parse copies the operands into the first item, and ParseBack
 * rebuilds operand text from that item. Every Load path disposes the old items and calls UpdateVM
 * on each rebuilt one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SolmeLin.Core.Files;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Documents;

namespace SolmeLin.Core.Models
{
    public class EPIDModel : LadderUnitModel
    {
        #region Constructor
        /// <summary>
        /// Each constructor creates the list only if it is still null after the base constructor
        /// has run, so a list set during base construction is kept.
        /// </summary>
        public EPIDModel(LadderNetworkModel _parent) : base(_parent, Types.EPID)
        {
            if (items == null)
            {
                items = new List<EPIDItem>();

            }
        }

        public EPIDModel(LadderNetworkModel _parent, XElement _xele) : base(_parent, _xele)
        {
            if (items == null)
            {
                items = new List<EPIDItem>();

            }

        }

        public EPIDModel(LadderNetworkModel _parent, BinaryReader _br, int _attrlen, string _type) :
            base(_parent, _br, _attrlen, _type)
        {
            if (items == null)
            {
                items = new List<EPIDItem>();

            }
        }

        public EPIDModel(LadderNetworkModel _parent, LadderUnitHeader _header) : base(_parent, _header)
        {
            if (items == null)
            {
                items = new List<EPIDItem>();

            }
        }

        public EPIDModel(LadderNetworkModel _parent, Types _type) : base(_parent, _type)
        {
            if (items == null)
            {
                items = new List<EPIDItem>();

            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// What IValueManager.AsyncRead is asked for when the dialog opens (ViewReset) or closes
        /// (ViewClear) in monitor mode: the loops' operands are monitored while it is open.
        /// </summary>
        public const int Attribute_ViewReset = 1;
        public const int Attribute_ViewClear = 2;

        private List<EPIDItem> items;
        public IList<EPIDItem> Items { get { return items; } }
        #endregion

        #region Methods
        /// <summary>
        /// Writes the base data, then an Int32 item count, then each item in order;
        /// Load(BinaryReader) reads them back in exactly this order.
        /// </summary>
        public override void Save(BinaryWriter writer)
        {
            base.Save(writer);
            writer.Write(items.Count());
            foreach (var item in items)
            {
                item.Save(writer);
            }
        }

        public override void Load(BinaryReader reader, int attr_len)
        {
            base.Load(reader, attr_len);
            int count = reader.ReadInt32();
            if (items == null)
            {
                items = new List<EPIDItem>();
            }

            // Old items are disposed before the list is cleared, so none is dropped while still
            // live.
            foreach (var item in items)
            {
                item.Dispose();
            }

            items.Clear();
            for (int i = 0; i < count; i++)
            {
                EPIDItem epi = new EPIDItem(this);
                epi.Load(reader);
                epi.UpdateVM();
                items.Add(epi);
            }

        }

        public override void Save(LadderUnitHeader header)
        {
            base.Save(header);
            LocatedFileHeader _EPIDHeader = FileFormat.AllocHeader(FileHeaderTypes.EPID, -1);
            // Allocates one item header per item, in list order. Load walks them by adding each
            // HeaderSize, so they are read as consecutive headers.
            var _EPIDItemHeaders = items.Select(item => FileFormat.AllocHeader(FileHeaderTypes.EPIDItem, -1)).ToArray();

            EPIDHeader _EPIDHeader_Value = (EPIDHeader) _EPIDHeader.Header;
            // The EPID header goes in the argument slot just past the operands. With five
            // children, for example, that is lpArgs[5].
            header.lpArgs[Children.Count()] = _EPIDHeader.LPHeader;

            _EPIDHeader_Value.dwItemsCount = items.Count();
            // If there are no items, lpItems is -1 and dwItemsCount is 0.
            _EPIDHeader_Value.lpItems = _EPIDItemHeaders.FirstOrDefault()?.LPHeader ?? -1;

            for (int i = 0; i < items.Count(); i++)
            {
                EPIDItemHeader _EPIDItemHeader_Value = (EPIDItemHeader) _EPIDItemHeaders[i].Header;
                items[i].Save(_EPIDItemHeader_Value);
            }
        }

        public override void Load(LadderUnitHeader header)
        {
            base.Load(header);
            // Reads the same slot that Save(LadderUnitHeader) filled, at index Children.Count().
            EPIDHeader epidHeader = (EPIDHeader) FileFormat.GetHeader(header.lpArgs[Children.Count()], FileHeaderTypes.EPID);

            int pos = epidHeader.lpItems;

            if (items == null)
            {
                items = new List<EPIDItem>();
            }

            foreach (var item in items)
            {
                item.Dispose();
            }

            items.Clear();
            for (int i = 0; i < epidHeader.dwItemsCount; ++i)
            {
                EPIDItem epi = new EPIDItem(this);
                EPIDItemHeader epiHeader = ((EPIDItemHeader) FileFormat.GetHeader(pos, FileHeaderTypes.EPIDItem));
                epi.Load(epiHeader);
                epi.UpdateVM();
                items.Add(epi);
                // Moves pos past the current item header to reach the next one.
                pos += epiHeader.HeaderSize;
            }
        }

        /// <summary>
        /// Copies the position, then Load(EPIDModel) copies the operand text and deep-clones the
        /// items so they belong to the new model.
        /// </summary>
        public EPIDModel Clone()
        {
            var result = new EPIDModel(Parent)
            {
                X = this.X,
                Y = this.Y
            };
            result.Load(this);
            return result;
        }

        public void Load(EPIDModel that)
        {
            // Re-parses the other model's operand text into this model's children before the items
            // are replaced.
            this.Parse(that.Children.Select(v => v.Text).ToArray(), true);
            if (items == null)
            {
                items = new List<EPIDItem>();
            }

            foreach (var item in items)
            {
                item.Dispose();
            }

            items.Clear();
            foreach (var item in that.Items)
            {
                var _item = item.Clone(this);
                _item.UpdateVM();
                this.Items.Add(_item);
            }
        }
        #endregion

        #region Parser
        /// <summary>
        /// After the base parse, every item's view model is refreshed. Unless a parse-back is
        /// running, the operands are then copied into the first item, which is created if the list
        /// is empty.
        /// </summary>
        public override void Parse(string[] _args, bool updatevmg = true, bool ignoreerror = false)
        {
            base.Parse(_args,updatevmg,ignoreerror);
            if (items == null)
            {
                items = new List<EPIDItem>();
            }


            foreach (var epi in items)
            {
                epi.UpdateVM();
            }
            

            // During ParseBack the operand text came from the item itself, so copying it back into
            // the item is skipped.
            if (isparseback)
            {
                return;
            }

            if (items.Count() == 0)
            {
                EPIDItem epi = new EPIDItem(this);
                this.items.Add(epi);
            }

            EPIDItem item = items.FirstOrDefault();
            // Clamps the loop index to 0 or 1: K5 gives 1 and K-3 gives 0. Int32.Parse throws if
            // the stored value is not an integer.
            item.LoopIndex = Math.Min(1, Math.Max(0, 
                        Int32.Parse(Children[0].Store.Value.ToString())));
            item.ArgStart = Children[1].Offset;
            item.Target = Children[2].Offset;
            item.Measure = Children[3].Offset;
            // The output type follows the base of the fifth operand: Y for a Y operand, M for an M
            // operand, and D for anything else.
            item.OutputType = Children[4].Base == ValueModel.Bases.Y ? item.OutputTypes.FirstOrDefault(ot => ot.E == Enum_EPIDOutputType.Y) :
                Children[4].Base == ValueModel.Bases.M ? item.OutputTypes.FirstOrDefault(ot => ot.E == Enum_EPIDOutputType.M) :
                item.OutputTypes.FirstOrDefault(ot => ot.E == Enum_EPIDOutputType.D);
            item.OutputAddr = Children[4].Offset;
            item.UpdateVM();
        }

        private bool isparseback;
        /// <summary>
        /// Does nothing when there are no items. Otherwise it formats the first item's loop index,
        /// D addresses and output back into operand strings and parses them. The flag stops Parse
        /// from writing those values back into the item.
        /// </summary>
        public void ParseBack()
        {
            EPIDItem item = Items.FirstOrDefault();
            if (item != null)
            {
                this.isparseback = true;
                try
                {
                    this.Parse(new string[]
                    {
                        string.Format("K{0}", item.LoopIndex),
                        string.Format("D{0}", item.ArgStart),
                        string.Format("D{0}", item.Target),
                        string.Format("D{0}", item.Measure),
                        string.Format(item.Output)
                    });
                }
                finally
                {
                    // Runs in finally so the flag is cleared even if Parse throws; otherwise later
                    // parses would skip updating the item.
                    this.isparseback = false;
                }
            }
           
        }
        #endregion

    }
}
