using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using SolmeLin.Core.Models;
using SolmeLin.Shell;
using SolmeLin.Shell.Dialogs;

namespace SolmeLin.Program
{
    /// <summary>
    /// The IDE's façade: a new project on the selected PLC device, installed as
    /// SolmeLin.Utility.App.IFParent, with the window members done through WPF. It keeps no WPF
    /// object in a field (the main window is the application's), so it loads without WPF.
    /// </summary>
    public class MainFacade : InteractionFacade
    {
        /// <summary>
        /// The toolbar icon strip: square icons side by side, as high as the strip.
        /// </summary>
        private const string IconStrip = "pack://application:,,,/Resources/Image/Toolbar/Toolbar.png";

        public MainFacade()
        {
            Project = new ProjectModel(this);
            Utility.App.IFParent = this;
        }

        /// <summary>
        /// Opens the main window on the main program and relays the events its windows post.
        /// </summary>
        public void ShowMainWindow()
        {
            MainWindow window = new MainWindow(this);
            Application.Current.MainWindow = window;
            window.Post += InvokePostIWindowEvent;
            window.ArgumentWindow.Post += InvokePostIWindowEvent;
            window.Show();
            window.Open((LadderDiagramModel)Project.MainDiagram);
        }

        #region Project file

        private string projectpath;

        /// <summary>
        /// The file of the project in front; null until it is saved or opened.
        /// </summary>
        public string ProjectPath { get { return projectpath; } }

        /// <summary>
        /// Raised after another project took the place of the one in front.
        /// </summary>
        public event EventHandler ProjectChanged;

        public void NewProject()
        {
            Replace(() => new ProjectModel(this), null);
        }

        /// <summary>
        /// Opens a project file in place of the project in front. A file that can't be read is
        /// reported, and a new project takes the place.
        /// </summary>
        public void OpenProject(string path)
        {
            try
            {
                Replace(() => Load(path, this), path);
            }
            catch (Exception e)
            {
                ShowError(string.Format("{0}\n{1}", path, e.Message));
                NewProject();
            }
        }

        /// <summary>
        /// The project in the file, on the façade's value manager (or, with none, on one of its
        /// own); a project whose file can't be read is let go before the error goes on.
        /// </summary>
        private static ProjectModel Load(string path, IInteractionFacade ifparent)
        {
            ProjectModel project = new ProjectModel(ifparent);
            try
            {
                using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
                    project.Load(reader);
            }
            catch
            {
                project.Dispose();
                throw;
            }
            return project;
        }

        public void SaveProject(string path)
        {
            ProjectModel project = (ProjectModel)Project;
            using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
                project.Save(writer);
            projectpath = path;
            project.IsModified = false;
        }

        /// <summary>
        /// The project in front stops simulating and lets go of its operands before the next one
        /// registers its own, so that the shared value manager keeps only the next one's comments
        /// and aliases.
        /// </summary>
        private void Replace(Func<ProjectModel> make, string path)
        {
            SimulateManager.Stop();
            Project = null;
            ((ValueManager)ValueManager).Clear();
            projectpath = null;
            Project = make();
            projectpath = path;
            ProjectChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Programs

        /// <summary>
        /// A program made from the New program dialog's choices (name, type, count of empty
        /// networks, comment), after the project's others.
        /// </summary>
        public LadderDiagramModel CreateProgram(string name, LadderTypes type, int networks, string comment)
        {
            ProjectModel project = (ProjectModel)Project;
            LadderDiagramModel diagram = new LadderDiagramModel(project, name) { LadderType = type, Description = comment };
            diagram.AddNMore(0, networks);
            project.Diagrams.Add(diagram);
            project.InvokeModify(diagram);
            return diagram;
        }

        /// <summary>
        /// The program takes another type (an SFC program gets its chart).
        /// </summary>
        public void ConvertProgram(LadderDiagramModel diagram, LadderTypes type)
        {
            diagram.LadderType = type;
            Project.InvokeModify(diagram);
        }

        #endregion

        #region Function blocks and Modbus

        /// <summary>
        /// Adds the function block that CreateFuncBlockDialog names: its author and version in a
        /// comment on top, then an empty body for each function signature.
        /// </summary>
        public FuncBlockModel CreateFuncBlock(string name, string author, string version, IEnumerable<string> funcs)
        {
            StringBuilder code = new StringBuilder();
            code.AppendFormat("// Author: {0}\n// Version: {1}\n", author, version);
            foreach (string func in funcs)
                code.AppendFormat("\n{0}\n{{\n}}\n", func);
            ProjectModel project = (ProjectModel)Project;
            FuncBlockModel block = new FuncBlockModel(project, name);
            block.BuildAll(code.ToString());
            project.FuncBlocks.Add(block);
            project.InvokeModify(block);
            return block;
        }

        /// <summary>
        /// Adds the ladder function that NewLadderFuncDialog names to its block.
        /// </summary>
        public FuncBlock_Local NewLadderFunc(string funcname, string blockname)
        {
            return AddFunc(blockname, funcname, string.Format("void {0}()", funcname));
        }

        /// <summary>
        /// The attribute and argument of the function that fills the parameter table of each
        /// pulse instruction with no dialog of its own, as its parameter model asserts them, and
        /// the model that ProjectModel.PLSBlocks gives for it.
        /// </summary>
        private static readonly Dictionary<LadderUnitModel.Types, Tuple<Type, string>> PLSParamsFuncs =
            new Dictionary<LadderUnitModel.Types, Tuple<Type, string>>
            {
                { LadderUnitModel.Types.EPLSR, Tuple.Create(typeof(EPLSRParamsModel), "// [EPLSRParams]\nvoid {0}(DWORD* P)") },
                { LadderUnitModel.Types.PTO, Tuple.Create(typeof(PTOParamsModel), "// [PTOParams]\nvoid {0}(DWORD* P)") },
                { LadderUnitModel.Types.FOLLOW, Tuple.Create(typeof(FOLLOWParamsModel), "// [FOLLOWParams]\nvoid {0}(WORD* P)") }
            };

        /// <summary>
        /// The body of the project's first parameter function of the pulse instruction's kind;
        /// null when there is none or the instruction takes no such function.
        /// </summary>
        public FuncBlock_Local FindPLSParamsFunc(LadderUnitModel.Types type)
        {
            Tuple<Type, string> kind;
            if (!PLSParamsFuncs.TryGetValue(type, out kind)) return null;
            return Project.PLSBlocks.FirstOrDefault(b => b.GetType() == kind.Item1)?.Prototype;
        }

        /// <summary>
        /// Adds the parameter function of the pulse instruction that NewPLSParamsFuncDialog names
        /// to its block.
        /// </summary>
        public FuncBlock_Local NewPLSParamsFunc(LadderUnitModel.Types type, string funcname, string blockname)
        {
            return AddFunc(blockname, funcname, string.Format(PLSParamsFuncs[type].Item2, funcname));
        }

        /// <summary>
        /// Appends an empty function to the end of the user block named, made first when there is
        /// none (the dialogs leave library blocks out), and returns its body.
        /// </summary>
        private FuncBlock_Local AddFunc(string blockname, string funcname, string head)
        {
            ProjectModel project = (ProjectModel)Project;
            FuncBlockModel block = project.FuncBlocks.FirstOrDefault(f => !f.IsLibrary && f.Name == blockname);
            if (block == null)
            {
                block = new FuncBlockModel(project, blockname);
                project.FuncBlocks.Add(block);
            }
            if (block.View != null) block.Code = block.View.Code;
            block.BuildAll(string.Format("{0}\n{1}\n{{\n}}\n", block.Code, head));
            if (block.View != null) block.View.Code = block.Code;
            project.InvokeModify(block);
            return block.Root.Childrens.OfType<FuncBlock_FuncHeader>().Last(h => h.FuncModel.Name == funcname).Block;
        }

        /// <summary>
        /// Shows the C function that fills the pulse instruction's parameter table in its block's
        /// tab; when the project has none, NewPLSParamsFuncDialog makes one first. Other units
        /// are left alone.
        /// </summary>
        private void OpenPLSParamsFunc(LadderUnitModel unit)
        {
            if (!PLSParamsFuncs.ContainsKey(unit.Type)) return;
            FuncBlock_Local func = FindPLSParamsFunc(unit.Type);
            if (func == null)
            {
                NewPLSParamsFuncDialog dialog = new NewPLSParamsFuncDialog(this, unit.Type);
                dialog.Ensure += (s, e) => { func = NewPLSParamsFunc(unit.Type, dialog.NewFuncName, dialog.FuncBlockName); dialog.Close(); };
                dialog.Cancel += (s, e) => dialog.Close();
                ShowOwned(dialog);
                dialog.Dispose();
            }
            if (func != null) Main?.OpenFuncBlock(func.Model, func.FuncHeader.IndexStart);
        }

        /// <summary>
        /// Adds a Modbus table with no rows, named after its key.
        /// </summary>
        public ModbusModel NewModbusTable()
        {
            ModbusTableModel tables = ((ProjectModel)Project).Modbus;
            int keyid = tables.Children.Count;
            ModbusModel table = new ModbusModel(tables, keyid, "Table_" + keyid);
            tables.Children.Add(table);
            Project.InvokeModify(table);
            return table;
        }

        /// <summary>
        /// Adds a row with the defaults of a new one at the end of the table.
        /// </summary>
        public ModbusItem NewModbusRow(ModbusModel table)
        {
            ModbusItem item = new ModbusItem(table, table.Children.Count);
            table.Children.Add(item);
            Project.InvokeModify(table);
            return item;
        }

        /// <summary>
        /// Gives the rows the values that ModbusMultiplyModifyDialog has ticked; null leaves a
        /// value as it is. The dialog names a function code by its number ("0x03"): a row keeps
        /// its code when that has the number, else takes the first code that has it.
        /// </summary>
        public void ModifyModbusRows(IEnumerable<ModbusItem> rows, string slaveid, string handlecode,
            string slaveregister, string slavecount, string masteregister)
        {
            foreach (ModbusItem row in rows)
            {
                if (slaveid != null) row.SlaveID = slaveid;
                if (handlecode != null && !row.HandleCode.StartsWith(handlecode + "("))
                    row.HandleCode = CompareModbusItem.SELECTEDHANDLECODES.FirstOrDefault(c => c.StartsWith(handlecode + "("));
                if (slaveregister != null) row.SlaveRegister = slaveregister;
                if (slavecount != null) row.SlaveCount = slavecount;
                if (masteregister != null) row.MasteRegister = masteregister;
                Project.InvokeModify(row);
            }
        }

        #endregion

        #region Project compare

        /// <summary>
        /// Compares the project file at path with the project in front: the file is loaded into a
        /// project of its own (with a value manager of its own, so the one in front keeps only its
        /// operands), copied, and let go. A file that can't be read is reported and gives null.
        /// </summary>
        public CompareProjectModel CompareProject(string path)
        {
            CompareProjectModel snapshot;
            try
            {
                using (ProjectModel other = Load(path, null))
                    snapshot = new CompareProjectModel(other);
            }
            catch (Exception e)
            {
                ShowError(string.Format("{0}\n{1}", path, e.Message));
                return null;
            }
            snapshot.Compare((ProjectModel)Project);
            return snapshot;
        }

        #endregion

        public override object MainWindow
        {
            get { return Application.Current?.MainWindow; }
        }

        private MainWindow Main
        {
            get { return Application.Current?.MainWindow as MainWindow; }
        }

        #region Messages

        public override LocalizedMessageResult ShowError(string message)
        {
            return Show(message, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public override LocalizedMessageResult ShowWarning(string message)
        {
            return Show(message, MessageBoxButton.YesNo, MessageBoxImage.Warning);
        }

        public override LocalizedMessageResult ShowInfo(string message)
        {
            return Show(message, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// LocalizedMessageResult takes the values of MessageBoxResult.
        /// </summary>
        private LocalizedMessageResult Show(string message, MessageBoxButton button, MessageBoxImage image)
        {
            Window owner = Owner;
            MessageBoxResult result = owner != null
                ? MessageBox.Show(owner, message, "SolmeLin", button, image)
                : MessageBox.Show(message, "SolmeLin", button, image);
            return (LocalizedMessageResult)result;
        }

        #endregion

        /// <summary>
        /// The main window while it is shown, which dialogs and message boxes belong to.
        /// </summary>
        private static Window Owner
        {
            get
            {
                Window owner = Application.Current?.MainWindow;
                return owner != null && owner.IsVisible ? owner : null;
            }
        }

        /// <summary>
        /// Shows the dialog modally, over the main window when that is shown.
        /// </summary>
        private static void ShowOwned(Window dialog)
        {
            Window owner = Owner;
            if (owner != null) dialog.Owner = owner;
            dialog.ShowDialog();
        }

        /// <summary>
        /// Cuts icon number iconIndex out of the toolbar strip, shown at width × height.
        /// </summary>
        public override object CreateIcon(object owner, int iconIndex, int width, int height)
        {
            BitmapImage strip = new BitmapImage(new Uri(IconStrip));
            int size = strip.PixelHeight;
            return new Image
            {
                Source = new CroppedBitmap(strip, new Int32Rect(iconIndex * size, 0, size, size)),
                Width = width,
                Height = height
            };
        }

        /// <summary>
        /// Switches the UI culture (and with it the string tables and App.CultureIsZH_CN), then
        /// tells the LanguageChanged listeners.
        /// </summary>
        public void ChangeLanguage(CultureInfo culture)
        {
            Thread.CurrentThread.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            Properties.Resources.Culture = culture;
            Shell.Properties.Resources.Culture = culture;
            InvokeLanguageChanged();
        }

        public override void Navigate(LadderUnitModel unit)
        {
            Main?.Navigate(unit);
        }

        /// <summary>
        /// Edits a copy of the unit in the dialog of its kind; on the dialog's OK the copy takes
        /// the unit's place in its network (or as its FBD block's core), otherwise it is dropped.
        /// Units of other kinds have no dialog. While the programs are simulated, the unit's
        /// operands are shown for writing instead.
        /// </summary>
        public override void ShowElementPropertyDialog(LadderUnitModel unit)
        {
            LadderNetworkModel network = unit?.Parent;
            if (network == null) return;
            if (unit.LadderMode != Shell.Models.LadderModes.Edit)
            {
                ShowValueModifyDialog(unit);
                return;
            }
            IProjectModel project = unit.Project;
            LadderUnitModel edit = null;
            CustomDialog dialog = null;
            bool ensured = false;
            RoutedEventHandler ensure = (s, e) => { ensured = true; dialog.Close(); };
            RoutedEventHandler cancel = (s, e) => dialog.Close();
            if (unit is CALLModel)
            {
                // CALL and ATCH (ATCHModel clones as an ATCHModel).
                CALLDialog call = new CALLDialog { Core = ((CALLModel)unit).Clone() };
                call.Yes += ensure;
                call.No += cancel;
                edit = call.Core;
                dialog = call;
            }
            else if (unit is HSCSModel)
            {
                // HSCS and EHSCS; the dialog writes its boxes into the copy before Ensure.
                HSCSUnitDialog hscs = new HSCSUnitDialog(((HSCSModel)unit).Clone());
                hscs.Ensure += ensure;
                edit = hscs.Core;
                dialog = hscs;
            }
            else if (unit is ECAMModel)
            {
                ECAMDialog ecam = new ECAMDialog { Core = ((ECAMModel)unit).Clone() };
                ecam.Yes += (s, e) => { if (ecam.CoreSave()) ensure(s, e); };
                ecam.No += cancel;
                edit = ecam.Core;
                dialog = ecam;
            }
            else if (unit is EPIDModel)
            {
                EPIDDialog epid = new EPIDDialog { Core = ((EPIDModel)unit).Clone() };
                epid.Yes += ensure;
                epid.No += cancel;
                edit = epid.Core;
                dialog = epid;
            }
            else if (unit is PLSRModel)
            {
                PLSRDialog plsr = new PLSRDialog { Core = ((PLSRModel)unit).Clone() };
                plsr.Yes += ensure;
                plsr.No += cancel;
                edit = plsr.Core;
                dialog = plsr;
            }
            else if (unit is HMIPLINEModel)
            {
                // Nothing writes the boxes back but the owner.
                HMIPLINEDialog hmipline = new HMIPLINEDialog { Core = ((HMIPLINEModel)unit).Clone() };
                hmipline.Ensure += (s, e) => { hmipline.Save(); ensure(s, e); };
                hmipline.Cancel += cancel;
                edit = hmipline.Core;
                dialog = hmipline;
            }
            else if (unit is TECAMDataSetModel)
            {
                TECAMDialog tecam = new TECAMDialog { Core = ((TECAMDataSetModel)unit).Clone() };
                tecam.Yes += ensure;
                tecam.No += cancel;
                edit = tecam.Core;
                dialog = tecam;
            }
            else
            {
                OpenPLSParamsFunc(unit);
                return;
            }
            ShowOwned(dialog);
            ((IDisposable)dialog).Dispose();
            if (ensured)
            {
                // An FBD block's core goes to the block, through its diagram's undo.
                if (unit.FBDUnit != null)
                    unit.FBDUnit.Parent.Parent.Execute(new FBDReplaceUnitCoreCommand(unit.FBDUnit, unit, edit));
                else
                    network.Add(edit);
                project?.InvokeModify(edit);
            }
            else
                edit.Dispose();
        }

        #region Simulate and download

        /// <summary>
        /// The main download C, in downg beside the firmware's headers and InstHelper.CFiles.
        /// </summary>
        public static string DownloadFile
        {
            get { return Path.Combine(Utility.FileHelper.AppRootPath, "downg", "down.c"); }
        }

        /// <summary>
        /// Writes the project's download C into downg and hands it over to the PLC link; the steps
        /// go to log and the link's refusal to error. False when the link refuses, or when a
        /// program is invalid, which is shown and no C is written.
        /// </summary>
        public bool Download(Action<string> log, Action<string> error)
        {
            bool zh = Utility.App.CultureIsZH_CN();
            Core.Generate.PLCInstNetwork[] networks = Core.Generate.InstHelper.GatherNetworks(Project);
            if (networks == null) return false;
            using (StreamWriter sw = new StreamWriter(DownloadFile))
                Core.Generate.InstHelper.InstToDownCode(sw, Project, networks);
            List<string> files = Core.Generate.InstHelper.CFiles.Prepend(DownloadFile).ToList();
            foreach (string file in files)
                log(string.Format(zh ? "已生成 {0}" : "Written: {0}", file));
            log(zh ? "正在下载到 PLC……" : "Downloading to the PLC…");
            if (CommunicationManager.Download(files))
                return true;
            error(zh ? "PLC 未连接，拒绝了下载。" : "The PLC link is not connected and refused the download.");
            return false;
        }

        /// <summary>
        /// While the programs show live values a unit's address operands are written or forced
        /// in place of its properties: one in a value dialog, several in a tab each.
        /// </summary>
        private void ShowValueModifyDialog(LadderUnitModel unit)
        {
            List<ValueModel> values = unit.CommentableChildren.Where(v => v.Store != null && !v.IsLocal).ToList();
            if (values.Count == 0) return;
            CustomDialog dialog = values.Count == 1
                ? new ValueModifyDialog(values[0]) : (CustomDialog)new ValueMultiplyModifyDialog(values);
            ShowOwned(dialog);
            ((IDisposable)dialog).Dispose();
        }

        #endregion
    }
}
