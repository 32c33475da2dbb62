/*
 * Backs the dialog that creates a new function block and declares its functions. The constructor
 * proposes a unique block name and one function with a unique name, and it binds the window to
 * itself so the XAML can reach NewInfos and ArgInfos. Each FuncItem in the list box edits one
 * FuncItemInfo and calls RenameAll when its name box loses focus. RenameAll repairs the function
 * name and the argument names and raises change events. Clicking Ensure takes the text from the
 * fields, repairs every name again, and then raises Ensure for the caller, which reads NewName,
 * Author, Version and NewInfos.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using SolmeLin.Utility;
using System.ComponentModel;
using SolmeLin.Core;
using SolmeLin.Core.Models;
using System.Text.RegularExpressions;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// CreateFuncBlockDialog.xaml 的交互逻辑
    /// </summary>
    public partial class CreateFuncBlockDialog : Window, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Accepts an identifier that starts with a letter or underscore and continues with
        /// letters, digits or underscores, for example "Func_2" but not "2Func".
        /// </summary>
        private static readonly Regex NameRegex = new Regex(@"^[_A-Za-z][_A-Za-z0-9]*$", RegexOptions.Compiled);
        
        private IInteractionFacade ifparent;
        public IInteractionFacade IFParent => ifparent;

        public event PropertyChangedEventHandler PropertyChanged = (a, b) => { };

        private string newname;
        public string NewName => newname;

        private string author;
        public string Author => author;

        private string version;
        public string Version => version;

        /// <summary>
        /// Holds the names of the project's existing functions, captured once in the constructor,
        /// so that new function names can avoid them.
        /// </summary>
        private string[] oldfuncs;
        public string[] OldFuncs => oldfuncs;

        private ObservableCollection<FuncItemInfo> newinfos;
        public IList<FuncItemInfo> NewInfos => newinfos;

        /// <summary>
        /// Gives the argument slots of the selected function for binding, or an empty array when no
        /// FuncItemInfo is selected, so the argument view is never bound to null.
        /// </summary>
        public IList<FuncArguInfo> ArgInfos
        {
            get
            {
                if (!(LB_Funcs.SelectedItem is FuncItemInfo))
                    return new FuncArguInfo[0];
                return ((FuncItemInfo)LB_Funcs.SelectedItem).Children;
            }
        }

        public CreateFuncBlockDialog(IInteractionFacade _ifparent)
        {
            InitializeComponent();
            // Binds to the dialog itself, so XAML bindings can resolve NewInfos and ArgInfos.
            DataContext = this;

            ifparent = _ifparent;

            newname = _FindUniqueName(
                Properties.Resources.New_FuncBlock,
                ifparent.Project.FuncBlocks.Select(f => f.Name)
            );
            oldfuncs = ifparent.Project.Funcs.Select(f => f.Name).ToArray();

            // The list starts with one function, named "Func" or the first free "Func_n" that no
            // existing project function uses.
            newinfos = new ObservableCollection<FuncItemInfo> { new FuncItemInfo(this, _FindUniqueName("Func", oldfuncs)) };

            author = "";
            version = "1.0";

            TB_Name.Text = newname;
            TB_Author.Text = author;
            TB_Version.Text = version;
        }

        public void Dispose()
        {
            // Disposes each function item, which also releases its argument slots.
            foreach (var info in newinfos)
                info.Dispose();
            ifparent = null;
            oldfuncs = null;
            newinfos = null;
        }

        /// <summary>
        /// Returns basename when it is free, and otherwise tries basename_0, basename_1 and so on.
        /// With existing names {"Func", "Func_0"} the result is "Func_1". existnames is enumerated
        /// again on each attempt, so a lazy query is evaluated again each time.
        /// </summary>
        private string _FindUniqueName(string basename, IEnumerable<string> existnames)
        {
            var name = basename;
            var suffix = 0;
            while (existnames.Contains(name))
            {
                name = string.Format("{0:s}_{1:d}", basename, suffix++);
            }
            return name;
        }

        /// <summary>
        /// Changes '#' and '@' to spaces, falls back to the default resource name when the text is
        /// empty, makes the name unique among the project's blocks, and writes the result back to
        /// the text box.
        /// </summary>
        private void RenameNewName()
        {
            newname = newname.Replace('#', ' ');
            newname = newname.Replace('@', ' ');
            if (newname.Equals(""))
            {
                newname = Properties.Resources.New_FuncBlock;
            }
            newname = _FindUniqueName(
                newname,
                ifparent.Project.FuncBlocks.Select(f => f.Name)
            );

            TB_Name.Text = newname;
        }

        /// <summary>
        /// Makes info's name a valid identifier, or "Func" if it is not one, and unique among the
        /// other new functions and the existing ones. info itself is excluded from the check, so a
        /// name that is already valid keeps its value.
        /// </summary>
        public void RenameAll(FuncItemInfo info)
        {
            // 检查参数和函数名的合法性
            string namebase = null;

            if (NameRegex.Match(info.Name).Success)
                namebase = info.Name;
            else
                namebase = "Func";

            info.Name = _FindUniqueName(
                namebase,
                newinfos.Where(i => i != info).Select(i => i.Name).Concat(oldfuncs)
                );

            var mems = new List<string>();
            // Walks the four fixed argument slots. The first slot with type 0 or an empty name
            // ends the list, so later slots are left unchecked.
            for (var i = 0; i < 4; i++)
            {
                var child = info.Children[i];
                if (child.TypeID == 0 || child.Name.Equals(""))
                    break;

                // An invalid argument name becomes "a". Each name only has to be unique among the
                // earlier arguments, so "x", "x" becomes "x", "x_0".
                if (NameRegex.Match(child.Name).Success)
                    namebase = child.Name;
                else
                    namebase = "a";

                child.Name = _FindUniqueName(
                    namebase,
                    mems
                    );
                mems.Add(child.Name);
            }

            // Refreshes the argument view, because the names may have changed without the
            // selection changing.
            PropertyChanged(this, new PropertyChangedEventArgs("ArgInfos"));
        }

        private void TB_Name_LostFocus(object sender, RoutedEventArgs e)
        {
            newname = TB_Name.Text;
            RenameNewName();
        }

        private void LB_Funcs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            PropertyChanged(this, new PropertyChangedEventArgs("ArgInfos"));

            ButtonEnableUpdate();
        }

        private void ButtonEnableUpdate()
        {
            BT_Remove.IsEnabled = LB_Funcs.SelectedItem != null;
        }

        private void OnCreateFuncClick(object sender, RoutedEventArgs e)
        {
            var info = new FuncItemInfo(this, "Func");
            // The new item is renamed before it is added, so it is checked against every current
            // item.
            RenameAll(info);
            newinfos.Add(info);
            LB_Funcs.SelectedIndex = LB_Funcs.Items.Count - 1;
            PropertyChanged(this, new PropertyChangedEventArgs("NewInfos"));
        }

        private void OnRemoveFuncClick(object sender, RoutedEventArgs e)
        {
            if (LB_Funcs.SelectedItems == null)
                return;

            // Copies the selection before removing items, because each removal changes
            // SelectedItems during enumeration.
            foreach (var rmitem in (from FuncItemInfo v in LB_Funcs.SelectedItems select v).ToList())
            {
                newinfos.Remove(rmitem);
            }

            if (newinfos.Count > 0)
            {
                // Selects the first remaining function so the argument view and the remove button
                // have a target.
                LB_Funcs.SelectedIndex = 0;
            }

            PropertyChanged(this, new PropertyChangedEventArgs("NewInfos"));
        }

        /// <summary>
        /// Both events start with empty handlers, so raising them needs no null check.
        /// </summary>
        public event RoutedEventHandler Ensure = (a, b) => { };
        public event RoutedEventHandler Cancel = (a, b) => { };

        private void OnEnsureClick(object sender, RoutedEventArgs e)
        {
            // 保存当前的输入
            TB_Name.Focus();
            // Moving focus to TB_Name makes a function name box that is still being edited lose
            // focus, and its LostFocus handler stores that text before the names are read below.
            Keyboard.Focus(TB_Name);

            newname = TB_Name.Text;
            author = TB_Author.Text;
            version = TB_Version.Text;
            RenameNewName();

            // Checks every function again before Ensure is raised, so the caller receives valid,
            // unique names.
            foreach (var info in newinfos)
            {
                RenameAll(info);
            }

            Ensure(this, new RoutedEventArgs());
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            Cancel(this, new RoutedEventArgs());
        }
    }
}
