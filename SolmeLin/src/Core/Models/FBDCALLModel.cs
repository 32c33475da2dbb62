using System;
using System.Collections.Generic;
using System.Linq;
using SolmeLin.Core.Files;
using SolmeLin.Utility;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// Block that calls a ladder diagram; pins from index 2 on mirror the called diagram's
    /// arguments.
    /// </summary>
    public class FBDCALLModel : FBDRectModel
    {
        public FBDCALLModel(FBDNetworkModel _parent, FBDUnitType _type, int _x, int _y, string _callname) : base(_parent, _type, _x, _y)
        {
            _SetCallName(_callname);
        }
        public FBDCALLModel(FBDNetworkModel _parent, FBDUnitType _type, int _x, int _y, LadderDiagramModel _called) : base(_parent, _type, _x, _y)
        {
            _SetCalled(_called);
        }

        public CALLModel CallCore
        {
            get
            {
                // Yields null when the core is missing or is not a call model, so callers can test
                // for no call core.
                if (Core as CALLModel is null)
                    return null;
                return (CALLModel)Core;
            }
        }

        public string CallName
        {
            get
            {
                return CallCore?.Called?.Name ?? string.Empty;
            }
            set
            {
                _SetCallName(value);
            }
        }

        public LadderDiagramModel Called
        {
            get
            {
                return CallCore?.Called;
            }
            set
            {
                _SetCalled(value);
            }
        }

        protected override void _SetCore(LadderUnitModel value)
        {
            // The pins write their texts into the core as it is bound and as they get their
            // kinds: the core's own registers are taken first.
            string[] registers = (value as CALLModel)?.Items.Select(e => e.Register).ToArray();
            base._SetCore(value);
            if (CallCore is null)
                return;
            if (Children is null)
                return;
            // A core just loaded knows its callee by name only: it is found before the pins are
            // made.
            if (Called is null)
                CallCore.Called = (LadderDiagramModel)CallCore.CanCalls.FirstOrDefault(d => d.Name.Equals(CallCore.Children[0].Text));
            if (Called is null)
                return;
            int stackCount = 0;
            int nonstackCount = 0;
            // The first two pins are fixed; extra argument pins beyond the core's items are
            // disposed and dropped from the end.
            while (Children.Count() - 2 > CallCore.Items.Count())
            {
                Children.LastOrDefault().Dispose();
                Children.RemoveAt(Children.Count() - 1);
            }
            // Existing argument pins get the format and the register of the matching argument,
            // bounded by both the pin count and the argument count (a core edited in the CALL
            // dialog brings its own registers); a pin loaded before its callee was found gets its
            // kind too.
            for(int i = 2; i < Math.Min(Children.Count(), Called.Args.Count() + 2); i++)
            {
                var pin = Children[i];
                // 修改变量方式类型
                var arg = Called.Args[i - 2];
                if (pin.Format == null)
                    pin.Format = _ArgFormat(pin.ID, arg, ref stackCount, ref nonstackCount);
                pin.VF = CALLModel.GetValueFormat(arg);
                pin.Text = registers.ElementAtOrDefault(i - 2) ?? string.Empty;
            }
            // Missing argument pins are appended; inputs and outputs are numbered separately, 1,
            // 2, … within each group.
            while (Children.Count() - 2 < CallCore.Items.Count())
            {
                int frontc = Children.Count();
                // 增添变量
                var arg = Called.Args[frontc - 2];
                // New pin ID equals its list index; its default Y equals the index unless a Y read
                // on load overrides it.
                FBDValueModel fbdValue = new FBDValueModel(this, frontc, 0, frontc);
                // 修改变量格式
                fbdValue.Format = _ArgFormat(fbdValue.ID, arg, ref stackCount, ref nonstackCount);
                // 修改变量方式类型
                fbdValue.VF = CALLModel.GetValueFormat(arg);
                fbdValue.Text = registers.ElementAtOrDefault(frontc - 2) ?? string.Empty;
                if(loadys != null && frontc < loadys.Count())
                {
                    fbdValue.Y = loadys[frontc];
                }
                Children.Add(fbdValue);
            }
            // Ys read on load apply once, to the first core set after Load.
            loadys = null;
        }

        /// <summary>
        /// An input argument is an input pin, any other an output pin, numbered 1, 2, … within
        /// each group.
        /// </summary>
        private FBDValueFormat _ArgFormat(int id, LadderDiagramArgument arg, ref int stackCount, ref int nonstackCount)
        {
            if (arg.IOAccessable == IOAccessables.Input || arg.IOAccessable == IOAccessables.RetentiveInput)
                return new FBDValueFormat(Type, id, string.Empty, Enum_FBDValueIO.INPUT, stackCount + 1, false, -1, false, 0, ++stackCount + 1);
            return new FBDValueFormat(Type, id, string.Empty, Enum_FBDValueIO.OUTPUT, nonstackCount + 1, false, -1, false, 0, ++nonstackCount + 1);
        }

        protected virtual void _SetCallName(string value)
        {
            // 寻找符合名称的程序
            var called = App.IFParent.Project ?? parent?.Project;
            // Nothing changes if no diagram has that name.
            LadderDiagramModel diag = (LadderDiagramModel)called.Diagrams.FirstOrDefault(c => c.Name.Equals(value));
            if (diag != null)
                _SetCalled(diag);
        }

        protected virtual void _SetCalled(LadderDiagramModel value)
        {
            // Reuses the existing call core so only the target changes.
            var core = CallCore ?? new CALLModel(parent?.Core);
            core.Called = value;
            _SetCore(core);
        }

        public override void Load(FBDUnitHeader header)
        {
            base.Load(header);
            // Header words after the 12-byte base, less one; each 4-byte word holds four pin Ys,
            // low byte first.
            int valueCount = (header.HeaderSize - 12) / 4 - 1;
            loadys = new List<byte>();
            for (int i = 0; i < valueCount; i++)
            {
                int ty = header.lpArgs[i];
                for (int j = 0; j < 4; j++)
                {
                    loadys.Add((byte)(ty & 0xFF));
                    ty >>= 8;
                }
            }
        }

        private List<byte> loadys;
    }
}
