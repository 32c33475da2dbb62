/*
 * Code editor of a function block model; the model and the view point at each other through Core
 * and the model's View. Edits only set a flag, and a half-second timer does the heavy work: it
 * refreshes folds, rebuilds the model's block tree from the text, tells the model's parent, and
 * feeds the block at the caret to the hint layer. F2 rename and the double-click parameter dialogs
 * rely on that build, so the double-click handler builds again before it reads blocks.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Folding;
using ICSharpCode.AvalonEdit.Indentation.CSharp;
using SolmeLin.Core.Models;
using SolmeLin.Shell.Dialogs;
using SolmeLin.Shell.Windows;
using SolmeLin.Utility;

namespace SolmeLin.Shell.Models
{
    /// <summary>
    /// The code editor of a function block. Every half second it folds the braces, rebuilds the
    /// block's tree after an edit and hands the block under the caret to the hint layer, which
    /// marks bracket pairs and the uses of the variable there. F2 renames that variable;
    /// a double click in a parameter function ([PLSRParams], [FOLLOWParams], ...) opens its
    /// parameter dialog.
    /// </summary>
    public partial class FuncBlockViewModel : UserControl, IFuncBlockViewModel, IDisposable
    {
        private FuncBlockModel core;
        private IViewModel parent;
        private FoldingManager foldingmanager;
        private AbstractFoldingStrategy foldingstrategy;
        private HintLayer hintlayer;
        private DispatcherTimer timer;
        /// <summary>
        /// Set by every document change and cleared after a rebuild or after loading a model's
        /// text, so the timer rebuilds at most once per tick however many keys were typed.
        /// </summary>
        private bool isedited;
        /// <summary>
        /// Caret offset last given to the hint layer; -1 forces the next tick to refresh it.
        /// </summary>
        private int hintoffset = -1;
        private bool isdisposed;

        public FuncBlockViewModel(FuncBlockModel _core, IViewModel _parent = null)
        {
            InitializeComponent();
            parent = _parent;
            foldingmanager = FoldingManager.Install(CodeTextBox.TextArea);
            foldingstrategy = new BraceFoldingStrategy();
            CodeTextBox.TextArea.IndentationStrategy = new CSharpIndentationStrategy(CodeTextBox.Options);
            // Subscribed before Core is set, so loading the first model's text also goes through
            // OnDocumentChanged.
            CodeTextBox.Document.Changed += OnDocumentChanged;
            CodeTextBox.PreviewKeyDown += OnCodeKeyDown;
            CodeTextBox.MouseDoubleClick += OnCodeDoubleClick;
            Core = _core;
            hintlayer = new HintLayer(_core, CodeTextBox.TextArea.TextView);
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(0.5);
            timer.Tick += OnTimerTick;
            timer.Start();
        }

        public bool IsDisposed { get { return isdisposed; } }

        public void Dispose()
        {
            if (isdisposed) return;
            isdisposed = true;
            // Stopping the timer first means no tick runs against the model after it is released.
            timer.Stop();
            CodeTextBox.Document.Changed -= OnDocumentChanged;
            hintlayer.Dispose();
            Core = null;
        }

        public FuncBlockModel Core
        {
            get { return core; }
            set
            {
                if (core == value) return;
                FuncBlockModel old = core;
                // core is cleared before the old model drops its link, so during that step this
                // view holds no model.
                core = null;
                if (old != null && old.View == this) old.View = null;
                core = value;
                // Replacing the text raises Document.Changed, so isedited is reset on the next
                // line and the freshly loaded code is not rebuilt or reported as modified.
                CodeTextBox.Text = core?.Code ?? String.Empty;
                isedited = false;
                if (core != null && core.View != this) core.View = this;
                foldingstrategy.UpdateFoldings(foldingmanager, CodeTextBox.Document);
            }
        }
        IModel IViewModel.Core
        {
            get { return core; }
            set { Core = (FuncBlockModel)value; }
        }
        IViewModel IViewModel.ViewParent { get { return parent; } }

        /// <summary>
        /// Falls back to the application-wide facade when there is no model or the model has no
        /// parent.
        /// </summary>
        public IInteractionFacade IFParent { get { return core?.Parent?.IFParent ?? App.IFParent; } }

        /// <summary>
        /// The text in the editor.
        /// </summary>
        public string Code
        {
            get { return CodeTextBox.Text; }
            set
            {
                // The old caret is kept where it fits: caret 120 in a new text of 80 characters
                // moves to 80.
                int caret = CodeTextBox.CaretOffset;
                CodeTextBox.Text = value;
                CodeTextBox.CaretOffset = Math.Min(caret, value.Length);
            }
        }

        /// <summary>
        /// Line and column of an offset, of the caret by default.
        /// </summary>
        public TextViewPosition? GetPosition(int offset = -1)
        {
            if (offset == -1)
                offset = CodeTextBox.CaretOffset;
            return CodeTextBox.GetPositionFromOffset(offset);
        }

        /// <summary>
        /// Puts the caret at an offset, selecting count characters there.
        /// </summary>
        public void SetOffset(int offset, int count = 0)
        {
            // An offset or range past the text is ignored and the caret stays where it was.
            try
            {
                if (count > 0)
                    CodeTextBox.Select(offset, count);
                else
                    CodeTextBox.CaretOffset = offset;
            }
            catch (ArgumentOutOfRangeException) { }
        }

        private void OnDocumentChanged(object sender, DocumentChangeEventArgs e)
        {
            isedited = true;
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            if (core == null) return;
            foldingstrategy.UpdateFoldings(foldingmanager, CodeTextBox.Document);
            // The rebuild happens only after an edit, and hintoffset is reset because the block
            // tree under an unchanged caret may differ now.
            if (isedited)
            {
                isedited = false;
                core.BuildAll(Code);
                core.Parent?.InvokeModify(core);
                hintoffset = -1;
            }
            int offset = CodeTextBox.CaretOffset;
            // Hints are recomputed only when the caret moved or the tree was rebuilt.
            if (offset != hintoffset)
            {
                hintoffset = offset;
                hintlayer.Update(new HintLayerSurrounding(core.Code, offset, core.GetBlock(offset)));
            }
        }

        /// <summary>
        /// F2: renames every use of the variable under the caret in its scope, as the hint layer
        /// found them, from the last one back so the earlier offsets stay valid.
        /// </summary>
        private void OnCodeKeyDown(object sender, KeyEventArgs e)
        {
            // While an edit waits for the next tick, the hint layer's offsets belong to older
            // text, so F2 does nothing.
            if (e.Key != Key.F2 || isedited || hintlayer.Info == null || hintlayer.Info.Word.Length == 0) return;
            UserSegment[] segments;
            try
            {
                segments = hintlayer.VariableSegments.OrderByDescending(s => s.Offset).ToArray();
            }
            catch (InvalidOperationException)
            {
                // The hint layer's worker was refilling the list.
                return;
            }
            if (segments.Length == 0) return;
            e.Handled = true;
            TextRenameDialog dialog = new TextRenameDialog(this, hintlayer.Info.Word);
            dialog.Ensure += (a, b) =>
            {
                // With uses at offsets 10 and 40 renamed from "a" to "abc", the command at 40 runs
                // first, so offset 10 still points at the earlier use.
                TextReplaceCommandGroup group = new TextReplaceCommandGroup();
                foreach (UserSegment segment in segments)
                    group.Add(new TextReplaceCommand(this, segment.Offset, dialog.OldName, dialog.NewName));
                group.Redo();
                group.Dispose();
                dialog.Close();
            };
            dialog.Cancel += (a, b) => dialog.Close();
            dialog.Closed += (a, b) => dialog.Dispose();
            dialog.ShowDialog();
        }

        /// <summary>
        /// Opens the parameter dialog of the function around the caret when its attribute and
        /// argument type name one.
        /// </summary>
        private void OnCodeDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Building here brings the block tree in line with the text even between timer ticks;
            // clearing isedited keeps the next tick from building the same text again.
            if (core == null) return;
            core.BuildAll(Code);
            isedited = false;
            FuncBlock block = core.GetBlock(CodeTextBox.CaretOffset);
            // A click on a function header moves to the block it heads; the loop then climbs
            // parents to the nearest local block that has a function header.
            if (block is FuncBlock_FuncHeader) block = ((FuncBlock_FuncHeader)block).Block;
            while (block != null && !(block is FuncBlock_Local && ((FuncBlock_Local)block).FuncHeader != null))
                block = block.Parent;
            FuncBlock_Local local = block as FuncBlock_Local;
            Window dialog = null;
            // The checks run in order, and only the first model whose Assert accepts the block
            // opens a dialog.
            if (FOLLOWParamsModel.Assert(local))
            {
                FOLLOWParamsDialog follow = new FOLLOWParamsDialog(new FOLLOWParamsModel(local));
                follow.Ensure += (a, b) =>
                {
                    try
                    {
                        follow.Save();
                        follow.Core.SaveAndClose();
                        follow.Close();
                    }
                    catch (ValueParseException ex)
                    {
                        // A parse error keeps the dialog open and shows the message instead.
                        IFParent?.ShowError(ex.Message);
                    }
                };
                follow.Cancel += (a, b) => follow.Close();
                follow.Closed += (a, b) => follow.Dispose();
                dialog = follow;
            }
            else if (PLSRParamsModel.Assert(local))
                dialog = new PLSParamsDialog(new PLSRParamsModel(local));
            else if (DPLSRParamsModel.Assert(local))
                dialog = new PLSParamsDialog(new DPLSRParamsModel(local));
            else if (EPLSRParamsModel.Assert(local))
                dialog = new PLSParamsDialog(new EPLSRParamsModel(local));
            else if (PTOParamsModel.Assert(local))
                dialog = new PLSParamsDialog(new PTOParamsModel(local));
            // The event is marked handled only when a dialog opens; otherwise the editor keeps its
            // normal double-click behaviour.
            if (dialog == null) return;
            e.Handled = true;
            dialog.Owner = Window.GetWindow(this);
            dialog.ShowDialog();
        }
    }
}
