/*
 * Edits the parameters of a FOLLOW block: a following target and four word values for sampling
 * period, prefix compensation ratio, multiply coefficient and divide coefficient. The constructor
 * reads the block's statements. For each assignment from an element of the block's WORD array
 * argument into a global, it passes the global's name to the value model matching the array
 * offset. SaveAndClose writes the reverse assignments for offsets 0 and 2 to 5, replaces the block
 * body in the parent's code, rebuilds it and disposes the model, which clears every reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;
using SolmeLin.Utility;
using SolmeLin.Core.Helpers;

namespace SolmeLin.Core.Models
{
    public class FOLLOWParamsModel : IDisposable, IPLSBlockModel
    {
        /// <summary>
        /// Formats shared by all instances; the target is a DWORD, and the other four are WORD
        /// values checked against the listed regex patterns.
        /// </summary>
        public static readonly ValueFormat ValueFormat_Follow = new ValueFormat("FOLLOW", ValueModel.Types.DWORD, true, false, 0, new Regex[] { ValueModel.DoubleWordRegex }, null, 
            "跟随目标", "Following target", null);
        public static readonly ValueFormat ValueFormat_Period = new ValueFormat("PERIOD", ValueModel.Types.WORD, true, false, 1, new Regex[] { ValueModel.VerifyWordRegex1, ValueModel.VerifyWordRegex7, ValueModel.VerifyIntKValueRegex, ValueModel.QuickIntKValueRegex, ValueModel.VerifyIntHValueRegex }, null,
            "采样周期", "Sampling period", null);
        public static readonly ValueFormat ValueFormat_Profix = new ValueFormat("PROFIX", ValueModel.Types.WORD, true, false, 2, new Regex[] { ValueModel.VerifyWordRegex1, ValueModel.VerifyWordRegex7, ValueModel.VerifyIntKValueRegex, ValueModel.QuickIntKValueRegex, ValueModel.VerifyIntHValueRegex }, null,
            "前缀补偿比例", "profix compensation propotion", null);
        public static readonly ValueFormat ValueFormat_Mul = new ValueFormat("MUL", ValueModel.Types.WORD, true, false, 3, new Regex[] { ValueModel.VerifyWordRegex1, ValueModel.VerifyWordRegex7, ValueModel.VerifyIntKValueRegex, ValueModel.QuickIntKValueRegex, ValueModel.VerifyIntHValueRegex }, null,
            "乘系数", "multiply coefficient", null); 
        public static readonly ValueFormat ValueFormat_Div = new ValueFormat("DIV", ValueModel.Types.WORD, true, false, 4, new Regex[] { ValueModel.VerifyWordRegex1, ValueModel.VerifyWordRegex7, ValueModel.VerifyIntKValueRegex, ValueModel.QuickIntKValueRegex, ValueModel.VerifyIntHValueRegex }, null,
            "除系数", "division coefficient", null);

        protected FuncBlockModel parent;
        protected FuncBlock_Local prototype;
        protected ValueModel follow;
        protected ValueModel period;
        protected ValueModel profix;
        protected ValueModel multiply;
        protected ValueModel division;

        public FOLLOWParamsModel(FuncBlock_Local flocal)
        {
            // flocal and its Model must be non-null, because parent.View and flocal.Childrens are
            // read directly further down.
            parent = flocal?.Model;
            prototype = flocal;
            follow = new ValueModel(null, ValueFormat_Follow);
            period = new ValueModel(null, ValueFormat_Period);
            profix = new ValueModel(null, ValueFormat_Profix);
            multiply = new ValueModel(null, ValueFormat_Mul);
            division = new ValueModel(null, ValueFormat_Div);
            // Name of the block's single argument; only statements that index this name are taken.
            var argname = flocal?.FuncHeader?.FuncModel?.GetArgName(0);
            if(parent.View != null) parent.Code = parent.View.Code;
            foreach(var sflocal in flocal.Childrens)
                if(sflocal is FuncBlock_Statement)
                {
                    // The statement text is cut from IndexStart to IndexEnd inclusive and
                    // analysed; only assignments are used.
                    var report = FuncBlockHelper.AnalyzeStmt(parent.Code.Substring(sflocal.IndexStart, sflocal.IndexEnd - sflocal.IndexStart + 1));
                    if (report != null && report.Type == FuncBlockAnalyzeReport.Types.Assign)
                    {
                        var rpt = (report as FuncBlockAnalyzeReport_Assign);
                        var source = rpt.Source;
                        var target = rpt.Target;
                        // Only a local source with a global target counts, i.e. a statement that
                        // copies an argument element into a global.
                        switch (source?.Type)
                        {
                            case FuncBlockAnalyzeElement.Types.Local:
                                switch (target?.Type)
                                {
                                    case FuncBlockAnalyzeElement.Types.Global:
                                        var src_local = source as FuncBlockAnalyzeElement_Local;
                                        var tar_global = target as FuncBlockAnalyzeElement_Global;
                                        // The local must be this argument and be used as an array
                                        // element; other locals are skipped.
                                        if (src_local.Name.Equals(argname) && src_local.IsArray)
                                            switch (src_local.Offset)
                                            {
                                                // Offset 0 is taken only with a DWORD conversion,
                                                // while offsets 2 to 5 accept any conversion; offset
                                                // 1 has no case and is ignored.
                                                case 0: if (src_local.ConvertType == ValueModel.Types.DWORD) follow.Assert(tar_global.Name); break;
                                                case 2: period.Assert(tar_global.Name); break;
                                                case 3: profix.Assert(tar_global.Name); break;
                                                case 4: multiply.Assert(tar_global.Name); break;
                                                case 5: division.Assert(tar_global.Name); break;
                                            }
                                        break;
                                }
                                break;
                        }
                    }
                }
        }

        public static bool Assert(FuncBlock_Local flocal)
        {
            // Unlike the PLSR-style checks, the single argument must be WORD, matching the word
            // offsets read in the constructor.
            return flocal?.FuncHeader?.FuncModel != null &&  //判断该文件块类型是否有[FOLLOWParams]属性
                flocal.FuncHeader.FuncModel.Attribute.Contains("[FOLLOWParams]") && flocal.FuncHeader.FuncModel.ArgCount == 1 && flocal.FuncHeader.FuncModel.GetArgType(0).Trim().Equals("WORD");
        }

        /// <summary>
        /// Nulls every reference, so neither the model nor its properties can be used afterwards;
        /// SaveAndClose calls it last.
        /// </summary>
        public void Dispose()
        {
            parent = null;
            prototype = null;
            follow = null;
            period = null;
            profix = null;
            multiply = null;
            division = null;
        }

        public FuncBlockModel Parent { get { return parent; } }
        public FuncBlock_Local Prototype { get { return prototype; } }
        public ValueModel Follow { get { return follow; } }
        public ValueModel Period { get { return period; } }
        public ValueModel Profix { get { return profix; } }
        public ValueModel Multiply { get { return multiply; } }
        public ValueModel Division { get { return division; } }

        public void SaveAndClose()
        {
            StringBuilder sb = new StringBuilder();
            var argname = prototype.FuncHeader.FuncModel.GetArgName(0);
            sb.Append("\n\t");
            // Each line assigns a value model back to an indexed argument element. The target uses
            // a DWORD conversion at offset 0 and none at offsets 2 to 5, matching what the
            // constructor accepts.
            sb.Append(FuncBlockHelper.ToAssign(new FuncBlockAnalyzeElement_Local(argname, true, 0, ValueModel.Types.DWORD), follow));
            sb.Append("\n\t");
            sb.Append(FuncBlockHelper.ToAssign(new FuncBlockAnalyzeElement_Local(argname, true, 2, ValueModel.Types.NULL), period));
            sb.Append("\n\t");
            sb.Append(FuncBlockHelper.ToAssign(new FuncBlockAnalyzeElement_Local(argname, true, 3, ValueModel.Types.NULL), profix));
            sb.Append("\n\t");
            sb.Append(FuncBlockHelper.ToAssign(new FuncBlockAnalyzeElement_Local(argname, true, 4, ValueModel.Types.NULL), multiply));
            sb.Append("\n\t");
            sb.Append(FuncBlockHelper.ToAssign(new FuncBlockAnalyzeElement_Local(argname, true, 5, ValueModel.Types.NULL), division));
            sb.Append("\n");
            int iStmt = prototype.IndexStart;
            // Removes from IndexStart up to but not including IndexEnd, keeping the character at
            // IndexEnd, and inserts the new body there.
            parent.Code = parent.Code.Remove(iStmt, prototype.IndexEnd - iStmt);
            parent.Code = parent.Code.Insert(iStmt, sb.ToString());
            // The view gets the new text before BuildAll reparses it.
            if (parent.View != null) parent.View.Code = parent.Code;
            parent.BuildAll(parent.Code);
            Dispose();
        }
    }
}
