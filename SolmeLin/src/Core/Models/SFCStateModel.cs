/*
 * Models an SFC step bound to an S bit. Setting SID creates or retargets a ValueModel named "S{n}"
 * and registers it with the value manager. Its store's changes are then listened to and repaint
 * the view on its dispatcher. The store's VisualRefNum counts this step only while a view is
 * attached. Up, Down and DownMerge link the step to the routes and the merge column around it, and
 * the step saves and loads its SID after the base data.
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
    public class SFCStateModel : SFCUnitModel
    {
        #region fields
        private ValueModel svalue;
        private SFCRouteModel up;
        private SFCRouteModel down;
        private SFCAndMergeModel downmerge;
        #endregion

        #region ctor
        public SFCStateModel(SFCLadderModel _parent)
            : base(_parent)
        {
            up = null;
            down = null;
            svalue = null;
        }

        public override void Dispose()
        {
            base.Dispose();
            if (svalue != null)
            {
                if (svalue.Store != null)
                    Listen(svalue.Store, false);
                ValueManager.Remove(svalue);
                svalue.Dispose();
            }
            up = null;
            down = null;
            svalue = null;
        }

        public IValueManager ValueManager
        {
            // Taken from App.IFParent on every access rather than stored.
            get { return SolmeLin.Utility.App.IFParent.ValueManager; }
        }
        #endregion

        #region properties
        public override Types Type
        {
            get { return Types.State; }
        }

        public ValueModel SValue
        {
            get { return svalue; }
        }

        public int SID
        {
            // Returns 0 when no value has been assigned yet.
            get
            {
                if (svalue == null)
                    return 0;
                return svalue.Offset;
            }
            set
            {
                // Retargeting first undoes everything done for the old address: the listener, the
                // view count and the registration. Only then does it change the text.
                if (svalue != null)
                {
                    if (svalue.Store != null)
                    {
                        Listen(svalue.Store, false);
                        svalue.Store.VisualRefNum -= (View == null ? 0 : 1);
                    }
                    ValueManager.Remove(svalue);
                }
                else
                {
                    svalue = new ValueModel(null, new ValueFormat("S", ValueModel.Types.BOOL, true, true, 0, new System.Text.RegularExpressions.Regex[] { ValueModel.VerifyBitRegex6 }));
                }
                // For example, SID=12 gives the text "S12".
                svalue.Text = String.Format("S{0}", value);
                ValueManager.Add(svalue);
                // Store is checked only after Add. Listening and view counting happen only when a
                // store is present.
                if (svalue.Store != null)
                {
                    Listen(svalue.Store, true);
                    svalue.Store.VisualRefNum += (View == null ? 0 : 1);
                }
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

        public SFCRouteModel Down
        {
            get
            {
                return down;
            }
            set
            {
                down = value;
            }
        }

        public SFCAndMergeModel DownMerge
        {
            get
            {
                return downmerge;
            }
            set
            {
                downmerge = value;
            }
        }

        public override string Comment
        {
            get
            {
                // A comment set on the step itself wins. Otherwise the S value's comment is used,
                // or an empty string when there is no value.
                string comment = base.Comment;
                if (comment.Length > 0)
                    return comment;
                if (svalue == null)
                    return String.Empty;
                return svalue.Comment;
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
                // The store's count is dropped for the old view and raised for the new one, so it
                // counts one attached view at most per step.
                if (svalue?.Store != null && View != null)
                    svalue.Store.VisualRefNum--;
                base.View = value;
                if (svalue?.Store != null && View != null)
                    svalue.Store.VisualRefNum++;
            }
        }

        public bool IsON
        {
            get
            {
                // Compares the store value's text with "1" (and IsOFF with "0"). Any other value,
                // or no store, makes both false.
                return svalue?.Store?.Value != null && svalue.Store.Value.ToString().Equals("1");
            }
        }

        public bool IsOFF
        {
            get
            {
                return svalue?.Store?.Value != null && svalue.Store.Value.ToString().Equals("0");
            }
        }

        #endregion

        #region save / load

        public override void Save(XElement xele)
        {
            base.Save(xele);
            xele.SetAttributeValue("S", SID);
        }

        public override void Save(BinaryWriter bw)
        {
            base.Save(bw);
            bw.Write(SID);
        }

        public override void Save(SFCUnitHeader header)
        {
            base.Save(header);
        }

        public override void Load(XElement xele)
        {
            base.Load(xele);
            // Load goes through the SID setter, so the loaded value is registered and listened to
            // just as a user edit would be.
            SID = int.Parse(xele.Attribute("S").Value);
        }

        public override void Load(BinaryReader br)
        {
            base.Load(br);
            SID = br.ReadInt32();
        }

        public override void Load(SFCUnitHeader header)
        {
            base.Load(header);
            // Older headers keep the SID in dwReserved. Version 2.3.2 headers do not, so the SID
            // is left unchanged for them.
            if (!(header is SFCUnitHeader_Version_2_3_2))
                SID = header.dwReserved;
        }

        #endregion

        public override SFCUnitModel Clone()
        {
            var state = (SFCStateModel)base.Clone();
            // Setting SID on the clone builds its own ValueModel and registration instead of
            // sharing this step's.
            state.SID = this.SID;
            return state;
        }

        public override int Sizeof
        {
            get
            {
                // The extra 4 bytes are the SID int written by Save(BinaryWriter).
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

        /// <summary>
        /// The update is queued on the view's dispatcher at Background priority, and the view is
        /// checked again when it runs.
        /// </summary>
        private void OnValueChanged(object sender, RoutedEventArgs e)
        {
            View?.Dispatcher?.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.ThreadStart(() => {View?.Update();}));
        }
        #endregion
    }
}
