/*
 * Keeps a chart jump's target as a boolean "S" value that is registered with the application's
 * value manager. Setting JID is the one path that creates the value, re-texts it and registers it
 * again, and XML, binary, header loading and cloning all go through it. While a view is attached,
 * the target's store gets one extra VisualRefNum, and any change to the store queues a redraw of
 * that view. Dispose undoes the subscription and the registration, and binary saving adds four
 * bytes for the target.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.IO;
using SolmeLin.Core.Files;
using System.Windows;
using SolmeLin.Shell.Properties;
using SolmeLin.Shell.Models;
using SolmeLin.Utility;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// A jump to a step, referenced by the same "S&lt;n&gt;" relay form a step uses.
    /// </summary>
    public class SFCJumpModel : SFCUnitModel
    {
        #region fields
        /// <summary>
        /// Null until JID is first set, so until then JID reads 0 and Comment falls back to an
        /// empty string.
        /// </summary>
        private ValueModel jvalue;
        private SFCRouteModel up;
        #endregion

        #region ctor

        public SFCJumpModel(SFCLadderModel _parent)
            : base(_parent)
        {
            jvalue = null;
        }

        /// <summary>
        /// The store handler is removed first, then the value leaves the manager and is disposed.
        /// The field is cleared, so a later JID set builds a fresh value.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (jvalue != null)
            {
                if (jvalue.Store != null)
                    Listen(jvalue.Store, false);
                ValueManager.Remove(jvalue);
                jvalue.Dispose();
            }
            jvalue = null;
        }

        public IValueManager ValueManager
        {
            // Read on each access from App.IFParent rather than held by the unit, so jumps and
            // steps register with the same manager.
            get { return SolmeLin.Utility.App.IFParent.ValueManager; }
        }

        #endregion

        #region properties

        public override Types Type
        {
            get { return Types.Jump; }
        }

        public ValueModel JValue
        {
            get { return jvalue; }
        }

        /// <summary>
        /// 0 when no target is assigned. Setting unhooks the old relay's handler and view count
        /// before re-registering so counts stay balanced.
        /// </summary>
        public int JID
        {
            get
            {
                if(jvalue == null)
                    return 0;
                return jvalue.Offset;
            }
            set
            {
                if (jvalue != null)
                {
                    if(jvalue.Store != null)
                    {
                        Listen(jvalue.Store, false);
                        jvalue.Store.VisualRefNum -= (View == null ? 0 : 1);
                    }
                    ValueManager.Remove(jvalue);
                }
                else
                {
                    // Built only on the first set, with the "S" prefix, BOOL type and
                    // VerifyBitRegex6 check; later sets reuse it.
                    jvalue = new ValueModel(null, new ValueFormat("S", ValueModel.Types.BOOL, true, true, 0, new System.Text.RegularExpressions.Regex[]{ValueModel.VerifyBitRegex6}));
                }
                // For example, a value of 12 gives the text "S12".
                jvalue.Text = String.Format("S{0}", value);
                ValueManager.Add(jvalue);
                // The store is checked after Add, so the subscription and the view count go to
                // whatever store the value is bound to then. One view is counted only if a view is
                // present, which matches the one taken off above.
                if (jvalue.Store != null)
                {
                    Listen(jvalue.Store, true);
                    jvalue.Store.VisualRefNum += (View == null ? 0 : 1);
                }
                // The notification uses the name "SID", so listeners for the jump target watch
                // that name.
                InvokePropertyChanged("SID");
            }
        }

        public SFCRouteModel Up
        {
            get
            {
                return up;
            }
            set
            {
                up = value;
            }
        }

        public override string Comment
        {
            get
            {
                string comment = base.Comment;
                // A comment set on the jump wins over the target's comment.
                if (comment.Length > 0)
                    return comment;
                if (jvalue == null)
                    return String.Empty;
                return jvalue.Comment;
            }
            set
            {
                base.Comment = value;
            }
        }

        public override ISFCUnitViewModel View
        {
            get
            {
                return base.View;
            }
            set
            {
                // The count is taken off only if a view was attached and put back only if one is
                // attached afterwards. Swapping view A for view B leaves it unchanged, null to A
                // adds one, and A to null removes one.
                if (jvalue?.Store != null && View != null)
                    jvalue.Store.VisualRefNum--;
                base.View = value;
                if (jvalue?.Store != null && View != null)
                    jvalue.Store.VisualRefNum++;
            }
        }

        public bool IsON
        {
            get
            {
                // Compares the store value's text with "1"; with no value or store, IsON and IsOFF
                // are both false.
                return jvalue?.Store?.Value != null && jvalue.Store.Value.ToString().Equals("1");
            }
        }

        public bool IsOFF
        {
            get
            {
                return jvalue?.Store?.Value != null && jvalue.Store.Value.ToString().Equals("0");
            }
        }

        #endregion

        #region save / load

        public override void Save(XElement xele)
        {
            base.Save(xele);
            // Writes 0 when no target is set.
            xele.SetAttributeValue("S", JID);
        }

        public override void Save(BinaryWriter bw)
        {
            base.Save(bw);
            // Four bytes, matching the +4 in Sizeof.
            bw.Write(JID);
        }

        public override void Save(SFCUnitHeader header)
        {
            base.Save(header);
        }

        public override void Load(XElement xele)
        {
            base.Load(xele);
            // Throws if the S attribute is missing or its text is not an integer.
            JID = int.Parse(xele.Attribute("S").Value);
        }

        public override void Load(BinaryReader br)
        {
            base.Load(br);
            // Going through JID registers the loaded target with the manager and hooks its store.
            JID = br.ReadInt32();
        }

        public override void Load(SFCUnitHeader header)
        {
            base.Load(header);
            // Older headers keep the jump target in the reserved field; this version does not
            // carry it there.
            if (!(header is SFCUnitHeader_Version_2_3_2))
                JID = header.dwReserved;
        }

        #endregion

        public override SFCUnitModel Clone()
        {
            var state = (SFCJumpModel)base.Clone();
            // The target is copied through the JID setter, so the clone's value is registered and
            // subscribed by the clone itself.
            state.JID = this.JID;
            return state;
        }

        public override int Sizeof
        {
            get
            {
                return base.Sizeof + 4;
            }
        }

        #region events
        /// <summary>
        /// Subscribes to (or leaves) a store's changes. The WPF delegate is built only in here, so
        /// that the callers run without WPF.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Listen(ValueStore store, bool listen)
        {
            if (listen) store.ValueChanged += OnValueChanged;
            else store.ValueChanged -= OnValueChanged;
        }

        private void OnValueChanged(object sender, RoutedEventArgs e)
        {
            // The redraw is queued at background priority on the view's dispatcher instead of
            // running inside the handler; with no view or no dispatcher, nothing is queued.
            View?.Dispatcher?.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.ThreadStart(() => {View?.Update();}));
        }
        #endregion
    }
}
