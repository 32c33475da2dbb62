/*
 * Edits one SFC unit at grid cell (x, y). The constructor fills CB_Type with the unit kinds
 * allowed for a state cell or a route cell and selects the kind that matches the given unit. It
 * then copies that unit's register, first output, transfer condition or branch/merge code into the
 * text boxes. Picking a kind updates subtype and UnitType, whose setter shows only the boxes that
 * kind uses, and writes default code for branches and merges. The confirm button parses the boxes
 * into a newly built model stored in Output and raises Ensure; any exception while building it is
 * shown as a warning instead.
 */
using SolmeLin.Core.Models;
using SolmeLin.Global;
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// SFCUnitDialog.xaml 的交互逻辑
    /// </summary>
    public partial class SFCUnitDialog : CustomDialog, IDisposable
    {
        /// <summary>
        /// Chooses which list of unit kinds the constructor puts into CB_Type: State gives five
        /// entries, Route gives nine.
        /// </summary>
        public enum Types
        {
            State,
            Route
        }

        /// <summary>
        /// Sets the layout of the branch/merge code text. And is one condition followed by several
        /// columns, Or is one condition per column, and AndOr is several condition groups separated
        /// by ';', each with its own columns.
        /// </summary>
        public enum SubTypes
        {
            And,
            Or,
            AndOr
        }

        /// <summary>
        /// Shared format for parsing the state register typed into TB_Reg, through StateAnalyzer.
        /// </summary>
        private static ValueFormat StateFormat = new ValueFormat("S",
            ValueModel.Types.BOOL,
            true,
            true,
            0,
            new Regex[] { ValueModel.VerifyBitRegex6 },
            null, null, null, null
            );
        /// <summary>
        /// Static, so every dialog instance parses through the same analyzer object; its Text is
        /// set immediately before Offset is read on confirm.
        /// </summary>
        private static ValueModel StateAnalyzer = new ValueModel(null, StateFormat);

        /// <summary>
        /// 设置控制联按钮事件
        /// </summary>
        public event RoutedEventHandler Ensure = (a, b) => { };
        /// <summary>
        /// 取消设置控制联按钮事件
        /// </summary>
        public event RoutedEventHandler Cancel = (a, b) => { };
        /// <summary>
        /// 帮助文档按钮事件
        /// </summary>
        public event RoutedEventHandler Help = (a, b) => { };
        /// <summary>
        /// Ladder the new models are created under; its IFParent is also used to show parse
        /// warnings.
        /// </summary>
        private SFCLadderModel parent = null;
        /// <summary>
        /// Set once by the constructor and decides which CB_Type entries exist, so the
        /// SelectedIndex values chosen for an input refer to that list.
        /// </summary>
        private Types dialogtype = Types.State;
        /// <summary>
        /// Copied from the selected CB_Type item and decides how TB_Code is parsed on confirm.
        /// </summary>
        private SubTypes subtype = SubTypes.And;
        /// <summary>
        /// Backing field of UnitType; it decides which model kind the confirm button builds.
        /// </summary>
        private SFCUnitModel.Types unittype = SFCUnitModel.Types.State;
        /// <summary>
        /// Grid column of the edited cell. Default branch/merge code starts at this column, and
        /// non-branch outputs are placed here.
        /// </summary>
        private int x = 0;
        /// <summary>
        /// Grid row of the edited cell, given to every output model including branches and merges.
        /// </summary>
        private int y = 0;
        /// <summary>
        /// Existing unit being edited, or null when a new unit is being placed; it is only read, to
        /// fill the boxes and to copy extra outputs.
        /// </summary>
        private SFCUnitModel input = null;
        /// <summary>
        /// Result built by the last successful confirm; stays null until then.
        /// </summary>
        private SFCUnitModel output = null;

        /// <summary>
        /// Sets up both the CB_Type list and the boxes in one pass. Setting SelectedIndex runs the
        /// selection handler, which sets UnitType (and so the box visibility) and, for branches and
        /// merges, writes default code. Filling TB_Code after the index is chosen keeps the
        /// reconstructed code from being replaced by that default.
        /// </summary>
        public SFCUnitDialog(SFCLadderModel _parent, int _x, int _y, SFCUnitModel _input, Types _dialogtype)
        {
            InitializeComponent();
            parent = _parent;
            x = _x;
            y = _y;
            input = _input;
            dialogtype = _dialogtype;
            // The index of each entry added here is what the input switch below relies on. For
            // example, in the Route list, 4 is the And branch and 7 is the And merge.
            switch (dialogtype)
            {
                case Types.State:
                    CB_Type.Items.Add(new SFCUnitTypeItem(SFCUnitModel.Types.Null, SFCUnitDialog.SubTypes.And, Properties.Resources.SFCType_Empty, "Empty.png"));
                    CB_Type.Items.Add(new SFCUnitTypeItem(SFCUnitModel.Types.Line, SFCUnitDialog.SubTypes.And, Properties.Resources.SFCType_Line, "Line.png"));
                    CB_Type.Items.Add(new SFCUnitTypeItem(SFCUnitModel.Types.State, SFCUnitDialog.SubTypes.And, Properties.Resources.SFCType_State, "State.png"));
                    CB_Type.Items.Add(new SFCUnitTypeItem(SFCUnitModel.Types.Jump, SFCUnitDialog.SubTypes.And, Properties.Resources.SFCType_Jump, "Jump.png"));
                    CB_Type.Items.Add(new SFCUnitTypeItem(SFCUnitModel.Types.End, SFCUnitDialog.SubTypes.And, Properties.Resources.SFCType_End, "End.png"));
                    break;
                case Types.Route:
                    CB_Type.Items.Add(new SFCUnitTypeItem(SFCUnitModel.Types.Null, SFCUnitDialog.SubTypes.And, Properties.Resources.SFCType_Empty, "Empty.png"));
                    CB_Type.Items.Add(new SFCUnitTypeItem(SFCUnitModel.Types.Line, SFCUnitDialog.SubTypes.And, Properties.Resources.SFCType_Line, "Line.png"));
                    CB_Type.Items.Add(new SFCUnitTypeItem(SFCUnitModel.Types.Transform, SFCUnitDialog.SubTypes.And, Properties.Resources.SFCType_Transfer, "Transform.png"));
                    CB_Type.Items.Add(new SFCUnitTypeItem(SFCUnitModel.Types.Branch, SFCUnitDialog.SubTypes.Or, Properties.Resources.SFCType_ParellelBranch, "OrBranch.png"));
                    CB_Type.Items.Add(new SFCUnitTypeItem(SFCUnitModel.Types.Branch, SFCUnitDialog.SubTypes.And, Properties.Resources.SFCType_ConditionBranch, "AndBranch.png"));
                    CB_Type.Items.Add(new SFCUnitTypeItem(SFCUnitModel.Types.Branch, SFCUnitDialog.SubTypes.AndOr, Properties.Resources.SFCType_CP_Branch, "Branch.png"));
                    CB_Type.Items.Add(new SFCUnitTypeItem(SFCUnitModel.Types.Merge, SFCUnitDialog.SubTypes.Or, Properties.Resources.SFCType_ParellelMerge, "OrMerge.png"));
                    CB_Type.Items.Add(new SFCUnitTypeItem(SFCUnitModel.Types.Merge, SFCUnitDialog.SubTypes.And, Properties.Resources.SFCType_ConditionMerge, "AndMerge.png"));
                    CB_Type.Items.Add(new SFCUnitTypeItem(SFCUnitModel.Types.Merge, SFCUnitDialog.SubTypes.AndOr, Properties.Resources.SFCType_CP_Merge, "Merge.png"));
                    break;
            }
            // A null input leaves the boxes empty and selects the empty kind, index 0.
            if (input != null)
            {
                StringBuilder Command = new StringBuilder();
                TB_Comment.Text = input.Comment;
                // Maps the input's kind to its CB_Type index. Types absent from the current list
                // (for example State in a Route dialog) would select a different entry, since only
                // the index is set.
                switch (input.Type)
                {
                    case SFCUnitModel.Types.Line:
                        CB_Type.SelectedIndex = 1;
                        break;
                    case SFCUnitModel.Types.State:
                        SFCStateModel c = input as SFCStateModel;
                        CB_Type.SelectedIndex = 2;
                        TB_Reg.Text = string.Format("S{0:d}", c.SID);
                        break;
                    case SFCUnitModel.Types.Transform:
                        CB_Type.SelectedIndex = 2;
                        break;
                    case SFCUnitModel.Types.Jump:
                        SFCJumpModel d = input as SFCJumpModel;
                        CB_Type.SelectedIndex = 3;
                        TB_Reg.Text = string.Format("S{0:d}", d.JID);
                        break;
                    case SFCUnitModel.Types.End:
                        CB_Type.SelectedIndex = 4;
                        break;
                    // Rebuilds TB_Code from the branch tree in the format the confirm button
                    // parses. A missing condition is written as "???", which parses but keeps the
                    // text as the condition.
                    case SFCUnitModel.Types.Branch:
                        SFCBranchModel e = input as SFCBranchModel;
                        // One condition group means the And layout, e.g. condition M0 with columns
                        // 2 and 4 gives "(M0)2,4".
                        if (e.Children.Count == 1)
                        {
                            CB_Type.SelectedIndex = 4;
                            SFCOrBranchModel orBranch = e.Children[0];
                            string expression = orBranch.Expr != null ? orBranch.Expr.Text : "???";
                            Command.Append(string.Format("({0})", expression));
                            Command.Append(orBranch.Children[0].X);
                            for (int orIndex = 1; orIndex < orBranch.Children.Count; orIndex++)
                            {
                                Command.Append(string.Format(",{0:d}", orBranch.Children[orIndex].X));
                            }
                        }
                        else if (e.Children.All(orb => orb.Children.Count == 1))
                        {
                            // Several groups with one column each means the Or layout, e.g.
                            // "(M0)2,(M1)4".
                            CB_Type.SelectedIndex = 3;
                            foreach (SFCOrBranchModel orBranch in e.Children)
                            {
                                if (Command.Length > 0)
                                {
                                    Command.Append(",");
                                }
                                string expression = orBranch.Expr != null ? orBranch.Expr.Text : "???";
                                Command.Append(string.Format("({0})", expression));
                                Command.Append(orBranch.Children[0].X);
                            }
                        }
                        else
                        {
                            // Groups with more than one column in some group use the AndOr layout,
                            // each group on its own line after ';', e.g. "(M0)2,4;\n(M1)6,8".
                            CB_Type.SelectedIndex = 5;
                            bool first = true;
                            foreach (SFCOrBranchModel orBranch in e.Children)
                            {
                                if (!first)
                                {
                                    Command.Append(";\n");
                                }
                                first = false;
                                string expression = orBranch.Expr != null ? orBranch.Expr.Text : "???";
                                Command.Append(string.Format("({0})", expression));
                                Command.Append(orBranch.Children[0].X);
                                for (int andIndex = 1; andIndex < orBranch.Children.Count; andIndex++)
                                {
                                    Command.Append(string.Format(",{0:d}", orBranch.Children[andIndex].X));
                                }
                            }
                        }
                        // Written after SelectedIndex so it overrides the default code put in by
                        // the selection handler.
                        TB_Code.Text = Command.ToString();
                        break;
                    case SFCUnitModel.Types.Merge:
                        SFCMergeModel f = input as SFCMergeModel;
                        // Same three layouts as for branches, selecting the merge entries at
                        // indexes 7, 6 and 8 of the Route list.
                        if (f.Children.Count == 1)
                        {
                            CB_Type.SelectedIndex = 7;
                            SFCOrMergeModel orMerge = f.Children[0];
                            string expression = orMerge.Expr != null ? orMerge.Expr.Text : "???";
                            Command.Append(string.Format("({0})", expression));
                            Command.Append(orMerge.Children[0].X);
                            for (int orIndex = 1; orIndex < orMerge.Children.Count; orIndex++)
                            {
                                Command.Append(string.Format(",{0:d}", orMerge.Children[orIndex].X));
                            }
                        }
                        else if (f.Children.All(orb => orb.Children.Count == 1))
                        {
                            CB_Type.SelectedIndex = 6;
                            foreach (SFCOrMergeModel orMerge in f.Children)
                            {
                                if (Command.Length > 0)
                                {
                                    Command.Append(",");
                                }
                                string expression = orMerge.Expr != null ? orMerge.Expr.Text : "???";
                                Command.Append(string.Format("({0})", expression));
                                Command.Append(orMerge.Children[0].X);
                            }
                        }
                        else
                        {
                            CB_Type.SelectedIndex = 8;
                            bool first = true;
                            foreach (SFCOrMergeModel orMerge in f.Children)
                            {
                                if (!first)
                                {
                                    Command.Append(";\n");
                                }
                                first = false;
                                string expression = orMerge.Expr != null ? orMerge.Expr.Text : "???";
                                Command.Append(string.Format("({0})", expression));
                                Command.Append(orMerge.Children[0].X);
                                for (int andIndex = 1; andIndex < orMerge.Children.Count; andIndex++)
                                {
                                    Command.Append(string.Format(",{0:d}", orMerge.Children[andIndex].X));
                                }
                            }
                        }
                        TB_Code.Text = Command.ToString();
                        break;
                }
            }
            else
            {
                CB_Type.SelectedIndex = 0;
            }

            // Only the first output of a state or jump is shown for editing; the confirm button
            // clones the remaining ones from input unchanged.
            if (input?.Type == SFCUnitModel.Types.State || input?.Type == SFCUnitModel.Types.Jump)
            {
                if (input.Outputs.Count() > 0)
                {
                    // Commands of that output are joined with commas, e.g. commands A and B become
                    // "A,B" in TB_OutI.
                    SFCUnitOutput output = input.Outputs.FirstOrDefault();
                    StringBuilder sb = new StringBuilder();
                    foreach (var cmd in output.Outputs)
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append(",");
                        }
                        sb.Append(cmd.Command);
                    }
                    // A missing condition shows as an empty box rather than a null.
                    TB_OutC.Text = output.Condition?.Text ?? string.Empty;
                    TB_OutI.Text = sb.ToString();
                }
            }
            // A transfer's condition goes to TB_TranC; an absent condition leaves the box empty.
            if (input is SFCTransformModel trans)
            {
                TB_TranC.Text = trans.Expr?.Text ?? string.Empty;
            }
        }

        /// <summary>
        /// Drops the references to the ladder and the models so the dialog no longer holds them;
        /// the events are not cleared.
        /// </summary>
        public void Dispose()
        {
            parent = null;
            input = null;
            output = null;
        }

        public Types DialogType
        {
            get { return dialogtype; }
        }

        public SubTypes SubType
        {
            get { return subtype; }
        }

        /// <summary>
        /// Set only from the selection handler; reading it returns the kind the confirm button will
        /// build.
        /// </summary>
        public SFCUnitModel.Types UnitType
        {
            get { return unittype; }
            // Each kind shows exactly one group of inputs: the register and output boxes for
            // states and jumps, the transfer condition for transfers, or the code box for branches
            // and merges. Line, End and Null show none of them, leaving only the comment.
            private set
            {
                unittype = value;
                switch (unittype)
                {
                    case SFCUnitModel.Types.State:
                    case SFCUnitModel.Types.Jump:
                        TL_Reg.Visibility = Visibility.Visible;
                        TB_Reg.Visibility = Visibility.Visible;
                        TL_OutC.Visibility = Visibility.Visible;
                        TB_OutC.Visibility = Visibility.Visible;
                        TL_OutI.Visibility = Visibility.Visible;
                        TB_OutI.Visibility = Visibility.Visible;
                        TL_TranC.Visibility = Visibility.Hidden;
                        TB_TranC.Visibility = Visibility.Hidden;
                        TB_Code.Visibility = Visibility.Hidden;
                        break;
                    case SFCUnitModel.Types.Transform:
                        TL_Reg.Visibility = Visibility.Hidden;
                        TB_Reg.Visibility = Visibility.Hidden;
                        TL_OutC.Visibility = Visibility.Hidden;
                        TB_OutC.Visibility = Visibility.Hidden;
                        TL_OutI.Visibility = Visibility.Hidden;
                        TB_OutI.Visibility = Visibility.Hidden;
                        TL_TranC.Visibility = Visibility.Visible;
                        TB_TranC.Visibility = Visibility.Visible;
                        TB_Code.Visibility = Visibility.Hidden;
                        break;
                    case SFCUnitModel.Types.Branch:
                    case SFCUnitModel.Types.Merge:
                        TL_Reg.Visibility = Visibility.Hidden;
                        TB_Reg.Visibility = Visibility.Hidden;
                        TL_OutC.Visibility = Visibility.Hidden;
                        TB_OutC.Visibility = Visibility.Hidden;
                        TL_OutI.Visibility = Visibility.Hidden;
                        TB_OutI.Visibility = Visibility.Hidden;
                        TL_TranC.Visibility = Visibility.Hidden;
                        TB_TranC.Visibility = Visibility.Hidden;
                        TB_Code.Visibility = Visibility.Visible;
                        break;
                    default:
                        TL_Reg.Visibility = Visibility.Hidden;
                        TB_Reg.Visibility = Visibility.Hidden;
                        TL_OutC.Visibility = Visibility.Hidden;
                        TB_OutC.Visibility = Visibility.Hidden;
                        TL_OutI.Visibility = Visibility.Hidden;
                        TB_OutI.Visibility = Visibility.Hidden;
                        TL_TranC.Visibility = Visibility.Hidden;
                        TB_TranC.Visibility = Visibility.Hidden;
                        TB_Code.Visibility = Visibility.Hidden;
                        break;
                }
            }
        }

        /// <summary>
        /// Column given to the constructor; branch and merge outputs take their own X from the code
        /// instead.
        /// </summary>
        public int X
        {
            get { return x; }
        }

        public int Y
        {
            get { return y; }
        }

        /// <summary>
        /// The unit passed to the constructor; cleared by Dispose.
        /// </summary>
        public SFCUnitModel Input
        {
            get { return input; }
        }

        /// <summary>
        /// Read by Ensure listeners after a successful confirm; null if nothing was built.
        /// </summary>
        public SFCUnitModel Output
        {
            get { return output; }
        }

        /// <summary>
        /// Shared click handler for the three buttons. F1 reaches it with BT_Help as sender, so the
        /// sender comparison decides which event is raised.
        /// </summary>
        private void OnButtonClicked(object sender, RoutedEventArgs e)
        {
            // All parsing happens inside the try. Any exception, including a failed int.Parse or a
            // column rule broken, shows its message through the parent and returns before Ensure
            // is raised.
            if (sender == BT_Ensure)
            {
                try
                {
                    // Parse results shared by the three code layouts. andExprs holds one condition
                    // per group and andIndex holds the columns of each group. lastcol carries the
                    // last column seen so that columns rise strictly across the whole text.
                    string[] sExprs = null;
                    string[] sTxts = null;
                    string[] andExprs = null;
                    int[][] andIndex = null;
                    int lastcol = -1;
                    // The Null kind has no case here, so no new model is built for it and output
                    // keeps its previous value.
                    switch (unittype)
                    {
                        case SFCUnitModel.Types.Line:
                            output = new SFCLineModel(parent);
                            break;
                        case SFCUnitModel.Types.Transform:
                            output = new SFCTransformModel(parent);
                            break;
                        case SFCUnitModel.Types.State:
                            // The register text, such as "S5", goes through the shared analyzer.
                            // Its Offset becomes the state number (SID) or, for a jump, the jump
                            // target (JID).
                            StateAnalyzer.Text = (TB_Reg.Text);
                            SFCStateModel c = new SFCStateModel(parent);
                            c.SID = StateAnalyzer.Offset;
                            output = c;
                            break;
                        case SFCUnitModel.Types.Jump:
                            StateAnalyzer.Text = (TB_Reg.Text);
                            SFCJumpModel j = new SFCJumpModel(parent);
                            j.JID = StateAnalyzer.Offset;
                            output = j;
                            break;
                        case SFCUnitModel.Types.Branch:
                        case SFCUnitModel.Types.Merge:
                            // Each layout turns TB_Code into andExprs and andIndex. For example
                            // "(M0)3,5" under And gives andExprs ["M0"] and andIndex [[3,5]].
                            switch (subtype)
                            {
                                // Only the first comma piece carries a condition; the rest must be
                                // plain numbers, each greater than the one before.
                                case SubTypes.And:
                                    andExprs = new string[1];
                                    sExprs = TB_Code.Text.Trim().Split(',');
                                    andIndex = new int[1][];
                                    andIndex[0] = new int[sExprs.Length];
                                    lastcol = -1;
                                    for (int index = 0; index < sExprs.Length; index++)
                                    {
                                        if (index == 0)
                                        {
                                            // The condition runs from the first '(' to the last
                                            // ')', so it may contain its own parentheses. The
                                            // column number follows the last ')'.
                                            int l = sExprs[0].IndexOf('('), r = sExprs[0].LastIndexOf(')');
                                            // Rejects a piece with no parentheses and an empty
                                            // "()", since both l + 1 >= r and missing indexes fail
                                            // here.
                                            if (l < 0 || r < 0 || l + 1 >= r)
                                            {
                                                throw new Exception("并行分支需要条件。");
                                            }
                                            andExprs[0] = sExprs[0].Substring(l + 1, r - l - 1);
                                            andIndex[0][0] = int.Parse(sExprs[0].Substring(r + 1));
                                        }
                                        else
                                        {
                                            andIndex[0][index] = int.Parse(sExprs[index]);
                                        }
                                        // Columns must strictly increase. For example, "(M0)4,4"
                                        // and "(M0)4,2" both fail on the second piece.
                                        if (lastcol >= andIndex[0][index])
                                        {
                                            throw new Exception(Properties.Resources.MessageBox_SFCIncreasedOrder);
                                        }
                                        lastcol = andIndex[0][index];
                                    }
                                    break;
                                // Each comma piece is a separate group with its own condition and
                                // exactly one column. For example "(M0)3,(M1)5" gives andExprs
                                // ["M0","M1"] and andIndex [[3],[5]].
                                case SubTypes.Or:
                                    sExprs = TB_Code.Text.Trim().Split(',');
                                    andExprs = new string[sExprs.Length];
                                    andIndex = new int[sExprs.Length][];
                                    for (int index = 0; index < sExprs.Length; index++)
                                    {
                                        // lastcol is not reset here, so the columns of successive
                                        // groups must also increase.
                                        int l = sExprs[index].IndexOf('('), r = sExprs[index].LastIndexOf(')');
                                        if (l < 0 || r < 0 || l + 1 >= r)
                                        {
                                            throw new Exception("每个并行分支需要条件。");
                                        }
                                        andExprs[index] = sExprs[index].Substring(l + 1, r - l - 1);
                                        andIndex[index] = new int[] { int.Parse(sExprs[index].Substring(r + 1)) };
                                        if (lastcol >= andIndex[index][0])
                                        {
                                            throw new Exception(Properties.Resources.MessageBox_SFCIncreasedOrder);
                                        }
                                        lastcol = andIndex[index][0];
                                    }
                                    break;
                                // Groups are split on ';'. The leading line break of each later
                                // group sits before its '(' and is skipped, because only the text
                                // between the parentheses and the numbers after them are used.
                                case SubTypes.AndOr:
                                    sExprs = TB_Code.Text.Trim().Split(';');
                                    andExprs = new string[sExprs.Length];
                                    andIndex = new int[sExprs.Length][];
                                    for (int index = 0; index < sExprs.Length; index++)
                                    {
                                        int l = sExprs[index].IndexOf('('), r = sExprs[index].LastIndexOf(')');
                                        if (l < 0 || r < 0 || l + 1 >= r)
                                        {
                                            throw new Exception("每个并行分支需要条件。");
                                        }
                                        andExprs[index] = sExprs[index].Substring(l + 1, r - l - 1);
                                        // Columns after the condition are comma separated.
                                        // int.Parse accepts surrounding whitespace, so "5\n" still
                                        // parses.
                                        sTxts = sExprs[index].Substring(r + 1).Split(',');
                                        andIndex[index] = new int[sTxts.Length];
                                        for (int jndex = 0; jndex < sTxts.Length; jndex++)
                                        {
                                            andIndex[index][jndex] = int.Parse(sTxts[jndex]);
                                            // lastcol runs across all groups. For example
                                            // "(M0)2,4;\n(M1)6,8" passes, but "(M0)2,4;\n(M1)3"
                                            // fails at 3.
                                            if (lastcol >= andIndex[index][jndex])
                                            {
                                                throw new Exception(Properties.Resources.MessageBox_SFCIncreasedOrder);
                                            }
                                            lastcol = andIndex[index][jndex];
                                        }
                                    }
                                    break;
                                default:
                                    break;
                            }
                            // Every column of every group must lie in 0 to
                            // GlobalSetting.SFCMaxColumn - 1.
                            foreach (int[] indice in andIndex)
                            {
                                foreach (int index in indice)
                                {
                                    if (index < 0 || index >= GlobalSetting.SFCMaxColumn)
                                    {
                                        throw new Exception(Properties.Resources.MessageBox_SFCColumnOverflow);
                                    }
                                }
                            }
                            // Builds a two-level tree: one SFCOrBranchModel per condition group,
                            // each holding one SFCAndBranchModel per column.
                            if (unittype == SFCUnitModel.Types.Branch)
                            {
                                SFCBranchModel b = new SFCBranchModel(parent);
                                // The branch sits at the first column of the first group, which
                                // the ordering rule makes the leftmost column.
                                b.X = andIndex[0][0];
                                b.Y = y;
                                for (int index = 0; index < andIndex.Length; index++)
                                {
                                    SFCOrBranchModel or = new SFCOrBranchModel(b);
                                    or.Expr = new SFCExpression(b, andExprs[index]);
                                    for (int jndex = 0; jndex < andIndex[index].Length; jndex++)
                                    {
                                        SFCAndBranchModel and = new SFCAndBranchModel(or);
                                        and.X = andIndex[index][jndex];
                                        or.Add(and);
                                    }
                                    // A group is kept only if it got at least one column, and a
                                    // branch with no groups is rejected below.
                                    if (or.Children.Count > 0)
                                    {
                                        b.Add(or);
                                    }
                                }
                                if (b.Children.Count == 0)
                                {
                                    throw new Exception(Properties.Resources.MessageBox_BranchNoChildren);
                                }
                                output = b;
                            }
                            // Mirrors the branch construction with merge models. X is again the
                            // first column and Y is the dialog row.
                            if (unittype == SFCUnitModel.Types.Merge)
                            {
                                SFCMergeModel m = new SFCMergeModel(parent);
                                m.X = andIndex[0][0];
                                m.Y = y;
                                for (int index = 0; index < andIndex.Length; index++)
                                {
                                    SFCOrMergeModel orMerge = new SFCOrMergeModel(m);
                                    orMerge.Expr = new SFCExpression(m, andExprs[index]);
                                    for (int jndex = 0; jndex < andIndex[index].Length; jndex++)
                                    {
                                        SFCAndMergeModel andMerge = new SFCAndMergeModel(orMerge);
                                        andMerge.X = andIndex[index][jndex];
                                        orMerge.Add(andMerge);
                                    }
                                    if (orMerge.Children.Count > 0)
                                    {
                                        m.Add(orMerge);
                                    }
                                }
                                if (m.Children.Count == 0)
                                {
                                    throw new Exception(Properties.Resources.MessageBox_MergeNoChildren);
                                }
                                output = m;
                            }
                            break;
                        case SFCUnitModel.Types.End:
                            output = new SFCEndModel(parent);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // The warning goes through the ladder's IFParent when both exist; the dialog
                    // stays open and Ensure is not raised.
                    parent?.IFParent?.ShowWarning(ex.Message);
                    return;
                }
                // Outputs are added only when one of the two boxes has text. With both empty, the
                // new state or jump gets no outputs, and the input's extra outputs are not carried
                // over either.
                if (output?.Type == SFCUnitModel.Types.State || output?.Type == SFCUnitModel.Types.Jump)
                {
                    if (TB_OutC.Text.Length > 0 || TB_OutI.Text.Length > 0)
                    {
                        // The edited condition and commands become output 0, matching the first
                        // output shown by the constructor.
                        output.AddOutput(0, TB_OutC.Text, TB_OutI.Text);
                        if (input != null)
                        {
                            // Outputs after the first are cloned onto the new model in their
                            // original order, so editing here only replaces the first one.
                            for (int i = 1; i < input.Outputs.Count(); i++)
                            {
                                SFCUnitOutput cmd = input.Outputs[i].Clone(output);
                                output.InsertOutput(cmd);
                            }
                        }
                    }
                }
                if (output is SFCTransformModel trans)
                {
                    // An empty box clears the transfer condition instead of storing an empty
                    // expression.
                    if (TB_TranC.Text.Length > 0)
                    {
                        trans.Expr = new SFCExpression(trans, TB_TranC.Text);
                    }
                    else
                    {
                        trans.Expr = null;
                    }
                }
                // Every built model takes the comment. Only non-branch kinds are placed at the
                // dialog cell, because branches and merges already took X from their first column.
                if (output != null)
                {
                    output.Comment = TB_Comment.Text;
                    if (output.Type != SFCUnitModel.Types.Branch && output.Type != SFCUnitModel.Types.Merge)
                    {
                        output.X = x;
                        output.Y = y;
                    }
                }
                // Raised only after output is complete. Listeners read Output, and X/Y for
                // placement.
                Ensure(this, e);
            }
            if (sender == BT_Cancel)
            {
                Cancel(this, e);
            }
            if (sender == BT_Help)
            {
                Help(this, e);
            }
        }

        /// <summary>
        /// Reacts to a new CB_Type entry. The subtype is stored before UnitType so both are current
        /// when the visibility switch runs.
        /// </summary>
        private void CB_Type_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems != null && e.AddedItems.Count > 0)
            {
                var selectedType = e.AddedItems[0];
                if (selectedType is SFCUnitTypeItem)
                {
                    SFCUnitTypeItem item = (SFCUnitTypeItem)selectedType;
                    subtype = item.SubType;
                    UnitType = item.BaseType; // 基本类型
                    switch (item.BaseType)
                    {
                        case SFCUnitModel.Types.Branch:
                        case SFCUnitModel.Types.Merge: // 添加默认的Code
                            string code = string.Empty;
                            switch (item.SubType)
                            {
                                case SFCUnitDialog.SubTypes.And:
                                    // The default And code puts the condition on two columns two
                                    // apart. For example, x = 3 gives "(M0)3,5".
                                    code = string.Format("(M0){0:d},{1:d}", x, x + 2);
                                    break;
                                case SFCUnitDialog.SubTypes.Or:
                                    // The default Or code gives each column its own condition. For
                                    // example, x = 3 gives "(M0)3,(M1)5".
                                    code = string.Format("(M0){0:d},(M1){1:d}", x, x + 2);
                                    break;
                                case SFCUnitDialog.SubTypes.AndOr:
                                    // The default AndOr code has two groups of two columns, spaced
                                    // two apart. For example, x = 3 gives "(M0)3,5;\n(M1)7,9".
                                    code = string.Format("(M0){0:d},{1:d};\n(M1){2:d},{3:d}", x, x + 2, x + 4, x + 6);
                                    break;
                            }
                            // Overwrites any text already in TB_Code whenever a branch or merge
                            // entry is picked, including during construction before the input's
                            // code is written back.
                            TB_Code.Text = code;
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// F1 anywhere in the window acts like clicking BT_Help and raises Help.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                OnButtonClicked(BT_Help, new RoutedEventArgs());
            }
        }
    }
}
