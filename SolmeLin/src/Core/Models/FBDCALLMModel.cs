/*
 * Binds a function-call block to a project function. The function is found by name or given
 * directly, and a CALLM core is parsed from it with placeholder arguments. The block's argument
 * pins are then trimmed or extended to match that core. The function name is kept in one extra
 * header slot and is resolved again on load before the base reads the rest.
 */
using System;
using System.Text;
using System.IO;
using System.Linq;
using SolmeLin.Core.Files;

using SolmeLin.Utility;

namespace SolmeLin.Core.Models
{
    public class FBDCALLMModel : FBDRectModel
    {
        public FBDCALLMModel(FBDNetworkModel _parent, FBDUnitType _type, int _x, int _y, string _funcname) : base(_parent, _type, _x, _y)
        {
            _SetFuncName(_funcname);
        }

        public FBDCALLMModel(FBDNetworkModel _parent, FBDUnitType _type, int _x, int _y, FuncModel _func) : base(_parent, _type, _x, _y)
        {
            _SetFunc(_func);
        }

        public string FuncName
        {
            get
            {
                return Core?.Func?.Name ?? string.Empty;
            }
            set
            {
                _SetFuncName(value);
            }
        }

        public FuncModel Func
        {
            get
            {
                return Core?.Func;
            }
            set
            {
                _SetFunc(value);
            }
        }

        /// <summary>
        /// Pins 0 and 1 are fixed, and core child 0 is the function name, so Children.Count - 2
        /// argument pins are matched against Core.Children.Count - 1 arguments. Surplus pins are
        /// disposed and removed from the end, each remaining pin passes its own text to
        /// SetText_Back, and then missing pins are appended.
        /// </summary>
        protected override void _SetCore(LadderUnitModel value)
        {
            base._SetCore(value);
            if (Core is null || Children is null) return;
            while (Children.Count() - 2 > Core.Children.Count() - 1)
            {
                // 删除
                Children.LastOrDefault().Dispose();
                Children.RemoveAt(Children.Count() - 1);
            }
            for (int i = 2; i < Children.Count(); i++)
            {
                var pin = Children[i];
                pin.SetText_Back(pin.Text);
            }
            while (Children.Count() - 2 < Core.Children.Count() - 1)
            {
                // 增添
                int frontc = Children.Count();
                // Example: with two pins present, frontc = 2, so core child 1 (the first argument)
                // gives the format, and the new pin gets ID 2, row 2 and an input format built
                // from 1 and 2.
                var arg = Core.Children[frontc - 1];
                FBDValueModel fbdValue = new FBDValueModel(this, frontc, 0, frontc);
                // 修改变量格式
                fbdValue.Format = new FBDValueFormat(Type, fbdValue.ID, string.Empty, Enum_FBDValueIO.INPUT,
                    frontc - 1, false, -1, false, 0, frontc);
                fbdValue.VF = arg.Format;
                Children.Add(fbdValue);
            }
        }

        protected override void _SetFuncName(string value)
        {
            var pouprj = App.IFParent.Project ?? parent?.Project;
            // The first function with an exactly matching name is used; with no match, the current
            // core and pins stay as they are.
            FuncModel func = (FuncModel)pouprj.Funcs
                .FirstOrDefault(f => f.Name.Equals(value));
            if (func != null)
                _SetFunc(func);
        }

        protected virtual void _SetFunc(FuncModel func)
        {
            var core = Core ?? LadderUnitModel.Create(parent?.Core, LadderUnitModel.Types.CALLM);
            if (core is null) return;
            // The array holds the name plus one "???" per argument, so ArgCount 2 parses as {name,
            // "???", "???"}. An existing core is reused and parsed again.
            string[] args = new string[func.ArgCount + 1];
            args[0] = func.Name;
            for (int i = 1; i < args.Length; i++)
                args[i] = "???";
            core.Parse(func, args, LadderUnitModel.Types.CALLM);
            _SetCore(core);
        }

        public override void Save(BinaryWriter bw)
        {
            base.Save(bw);
        }

        public override void Load(BinaryReader br)
        {
            base.Load(br);
        }

        public override void Save(FBDUnitHeader header)
        {
            FileFormat.AllocHeaderString(header, 65535, FuncName);
            base.Save(header);
        }

        public override void Load(FBDUnitHeader header)
        {
            // (HeaderSize - 12) / 4 - 1 indexes the last 4-byte slot, the one GetHeaderSize adds;
            // a HeaderSize of 20 gives index 1. Resolving the name first builds the pins before
            // base.Load runs.
            _SetFuncName(FileFormat.GetString(header.lpArgs[(header.HeaderSize - 12) / 4 - 1]));
            base.Load(header);
        }

        public override int GetHeaderSize()
        {
            return base.GetHeaderSize() + 4;
        }
    }
}
