/*
 * Provides a WPF panel for editing filter parameters bound to a FilterParams object, with a list
 * of input terminals that depends on the selected PLC model. The terminal list is built from the
 * device manager's selected device when the control is constructed. It is rebuilt whenever the
 * device manager raises PropertyChanged, until Dispose removes that handler. Each time the control
 * becomes visible, it attaches one expansion filter group box for each enabled, filter-using
 * expansion unit, reusing boxes it made before, and it unbinds them when hidden. A mode combo box
 * switches between two option panels.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using SolmeLin.Core.Models;
using SolmeLin.Device;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// FilterSettingWidget.xaml 的交互逻辑
    /// </summary>
    public partial class FilterSettingWidget : UserControl, IDisposable
    {
        /// <summary>
        /// Bound as the DataContext. Its Parent gives projcore, and that parent's PARAExpansion
        /// gives expacore. Dispose sets all three to null.
        /// </summary>
        FilterParams core;
        ProjectPropertyParams projcore;
        ExpansionModuleParams expacore;
        /// <summary>
        /// Slots for expansion filter group boxes. Boxes are created lazily from slot 0 upward and
        /// then kept, so the first null slot marks the end of the created ones.
        /// </summary>
        private GroupBox_ExpansionFilter[] gb_exfilters;
        /// <summary>
        /// Builds the terminal list from the currently selected device before the data context is
        /// set, so the list does not depend on the core. The handler subscribed here is removed
        /// in Dispose, so the terminal list stops being rebuilt on device manager property
        /// changes.
        /// </summary>
        public FilterSettingWidget(FilterParams _core)
        {
            // Must run first, because InitializeCB uses CB_InputIndex and SP_Hardware, which come
            // from the XAML.
            InitializeComponent();
            InitializeCB(DeviceManager.GetPLCDeviceManager().SelectDevice.Type);
            core = _core;
            projcore = core.Parent;
            expacore = projcore.PARAExpansion;
            this.DataContext = core;
            DeviceManager.GetPLCDeviceManager().PropertyChanged += OnPLCTypeChanged;
            // Sized once to the maximum unit count. The group boxes themselves are created only
            // when the control becomes visible.
            gb_exfilters = new GroupBox_ExpansionFilter[ExpansionModuleParams.MaxUnits];
        }
        void OnPLCTypeChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Rebuilds on every PropertyChanged from the device manager, whatever property name
            // the event carries, and reads the type from the currently selected device.
            InitializeCB(DeviceManager.GetPLCDeviceManager().SelectDevice.Type);
        }
        public void Dispose()
        {
            // Removing the handler first stops the device manager's event from calling into this
            // control. The fields are then nulled, so Core returns null after Dispose.
            DeviceManager.GetPLCDeviceManager().PropertyChanged -= OnPLCTypeChanged;
            core = null;
            projcore = null;
            expacore = null;
            this.DataContext = null;
        }

        #region Use For Extended Module
        public FilterParams Core
        {
            // Returns null once Dispose has run.
            get { return core; }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Only IsVisible transitions whose old and new values are Boolean are handled here.
            // Every other property change goes only to the base class.
            if (e.Property == IsVisibleProperty && e.OldValue is Boolean && e.NewValue is Boolean)
            {
                if (!(Boolean)e.OldValue && (Boolean)e.NewValue)
                {
                    // index counts only qualifying units, so boxes are packed from slot 0. For
                    // example, if units 0 and 2 are enabled with filters and unit 1 is not, box 0
                    // binds unit 0 and box 1 binds unit 2. The array has MaxUnits slots, so this
                    // relies on no more than MaxUnits units qualifying.
                    int index = 0;
                    foreach (ExpansionUnitModuleParams unit in expacore.Children)
                    {
                        if (unit.IsEnabled && unit.IsFilterUsed)
                        {
                            // A box is added to SP_Main only when it is first created. Later
                            // showings reuse it, and boxes are never removed from the panel. After
                            // a hide, slots beyond this showing's count therefore keep the null
                            // Core that the hide left.
                            if (gb_exfilters[index] == null)
                            {
                                gb_exfilters[index] = new GroupBox_ExpansionFilter();
                                SP_Main.Children.Add(gb_exfilters[index]);
                            }
                            gb_exfilters[index++].Core = unit;
                        }
                    }
                }
                else if ((Boolean)e.OldValue && !(Boolean)e.NewValue)
                {
                    // Unbinds each created box by setting its Core to null. It stops at the first
                    // empty slot, because creation is contiguous from slot 0.
                    for (int index = 0; index < gb_exfilters.Length; index++)
                    {
                        if (gb_exfilters[index] == null)
                            break;
                        gb_exfilters[index].Core = null;
                    }
                }
            }
        }
        #endregion

        #region UI Event Handlers
        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 collapses both panels, 1 shows only SP_Whole, and 2 shows only SP_Other. Any
            // other index, such as -1 with no selection, leaves both panels as they are.
            switch (CB_Mode.SelectedIndex)
            {
                case 0:
                    SP_Whole.Visibility = Visibility.Collapsed;
                    SP_Other.Visibility = Visibility.Collapsed;
                    break;
                case 1:
                    SP_Whole.Visibility = Visibility.Visible;
                    SP_Other.Visibility = Visibility.Collapsed;
                    break;
                case 2:
                    SP_Whole.Visibility = Visibility.Collapsed;
                    SP_Other.Visibility = Visibility.Visible;
                    break;
            }
        }
        public void InitializeCB(PLCType type)
        {
            // Clearing first makes each call replace the list rather than append to it. A model
            // not named in any case below leaves the list empty.
            CB_InputIndex.Items.Clear();
            CB_InputIndex.SelectedIndex = 0;
            switch (type.Type)
            {
                case EnumPLCType.FBs_14MAR2_A:
                case EnumPLCType.FBs_PLC32T2_A:
                case EnumPLCType.FGm_14T2MR2_A:
                case EnumPLCType.FGm_14T2MR2_C:
                case EnumPLCType.FGs_22T1_A:
                case EnumPLCType.FGs_24T2_A:
                case EnumPLCType.FGs_30SR2_A:
                case EnumPLCType.FBs_1384T2_A:
                case EnumPLCType.FGm_1616MR_A:
                case EnumPLCType.FGm_2424MT_A:
                case EnumPLCType.FGs_1616MT_A:
                case EnumPLCType.FGs_1616MR_A:
                case EnumPLCType.FBs_23MR_A:
                case EnumPLCType.FBs_23MT_A:
                case EnumPLCType.FBs_24MR_A:
                case EnumPLCType.FBs_24MR_A_1:
                case EnumPLCType.FBs_24MT_A:
                case EnumPLCType.FBs_32MR_A:
                case EnumPLCType.FBs_32MT_A:
                case EnumPLCType.FBs_32MT_A_1:
                case EnumPLCType.FBs_40MR_A:
                case EnumPLCType.FBs_40MT_A:
                case EnumPLCType.FBs_48MR_A:
                case EnumPLCType.FBs_48MT_A:
                case EnumPLCType.FBs_48MT_A_1:
                case EnumPLCType.FBs_24MT_B:
                case EnumPLCType.FBs_24MRS_A:
                case EnumPLCType.FBs_24MTS_A:
                case EnumPLCType.FBs_24MT_B_Easy:
                case EnumPLCType.FGs_1232T2_A:
                    // Labels come in blocks of eight per tens digit: X0 to X7, then X10 to X17,
                    // and so on, skipping X8 and X9. Models in this case get one block of 8 items.
                    for (int i = 0; i < 8; i++)
                    {
                        ComboBoxItem item = new ComboBoxItem();
                        item.Content = string.Format("X{0}", i);
                        CB_InputIndex.Items.Add(item);
                    }
                    break;
                case EnumPLCType.FGm_4040MR_A:
                case EnumPLCType.FGm_1616MT_A:
                case EnumPLCType.FGm_2424MR_A:
                case EnumPLCType.FGm_3232MR_A:
                case EnumPLCType.FBs_46MT_A:
                case EnumPLCType.FBs_4832T2_B:
                case EnumPLCType.FBs_2416T2_A:
                case EnumPLCType.FGs_2416T2_A:
                    for (int i = 0; i < 8; i++)
                    {
                        ComboBoxItem item = new ComboBoxItem();
                        item.Content = string.Format("X{0}", i);
                        CB_InputIndex.Items.Add(item);
                    }
                    // The second block brings the list to 16 items, so item index 8 is labeled X10
                    // and index 15 is labeled X17.
                    for (int i = 10; i < 18; i++)
                    {
                        ComboBoxItem item = new ComboBoxItem();
                        item.Content = string.Format("X{0}", i);
                        CB_InputIndex.Items.Add(item);
                    }
                    break;
                case EnumPLCType.FGm_5644MT_A:
                case EnumPLCType.FBs_2816MR_A:
                case EnumPLCType.FBs_4040MR_A:
                case EnumPLCType.FBs_PLC44T2_A:
                case EnumPLCType.FBs_3624T2_A:
                case EnumPLCType.FBs_4832T2_A:
                case EnumPLCType.FGs_3624T2_A:
                case EnumPLCType.FGs_4832T2_A:
                case EnumPLCType.FGm_3232MT_A:
                case EnumPLCType.FGm_4040MT_A:
                case EnumPLCType.FBs_60MR_A:
                case EnumPLCType.FBs_60MT_A_1:
                    for (int i = 0; i < 8; i++)
                    {
                        ComboBoxItem item = new ComboBoxItem();
                        item.Content = string.Format("X{0}", i);
                        CB_InputIndex.Items.Add(item);
                    }
                    for (int i = 10; i < 18; i++)
                    {
                        ComboBoxItem item = new ComboBoxItem();
                        item.Content = string.Format("X{0}", i);
                        CB_InputIndex.Items.Add(item);
                    }
                    // The third block brings the list to 24 items, ending at X27.
                    for (int i = 20; i < 28; i++)
                    {
                        ComboBoxItem item = new ComboBoxItem();
                        item.Content = string.Format("X{0}", i);
                        CB_InputIndex.Items.Add(item);
                    }
                    break;
                case EnumPLCType.FBs_2822T2_A:
                case EnumPLCType.FBs_3828T2_A:
                case EnumPLCType.FGm_3220T2_A:
                case EnumPLCType.FGm_3220T2_Money:
                case EnumPLCType.FGs_3220T2_A:
                case EnumPLCType.FGm_64MT_A:
                case EnumPLCType.FBs_PLC64T2_A:
                case EnumPLCType.FBs_72MR_A:
                case EnumPLCType.FBs_72MT_A_1:
                    for (int i = 0; i < 8; i++)
                    {
                        ComboBoxItem item = new ComboBoxItem();
                        item.Content = string.Format("X{0}", i);
                        CB_InputIndex.Items.Add(item);
                    }
                    for (int i = 10; i < 18; i++)
                    {
                        ComboBoxItem item = new ComboBoxItem();
                        item.Content = string.Format("X{0}", i);
                        CB_InputIndex.Items.Add(item);
                    }
                    for (int i = 20; i < 28; i++)
                    {
                        ComboBoxItem item = new ComboBoxItem();
                        item.Content = string.Format("X{0}", i);
                        CB_InputIndex.Items.Add(item);
                    }
                    // The fourth block brings the list to 32 items, X0 through X37, with each
                    // block's 8 and 9 left out.
                    for (int i = 30; i < 38; i++)
                    {
                        ComboBoxItem item = new ComboBoxItem();
                        item.Content = string.Format("X{0}", i);
                        CB_InputIndex.Items.Add(item);
                    }
                    break;
            }
            // SP_Hardware is shown only for the FGm_64MT_A model. It is collapsed for every other
            // type, including types the switch does not list.
            if (type == PLCType.FGm_64MT_A)
            {
                SP_Hardware.Visibility = Visibility.Visible;
            }
            else
            {
                SP_Hardware.Visibility = Visibility.Collapsed;
            }
        }
        #endregion
    }
}
