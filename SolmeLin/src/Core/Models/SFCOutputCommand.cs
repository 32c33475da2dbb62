using System;
using System.Linq;
using SolmeLin.Utility;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// One instruction of a step output, such as "OUT Y0" or "TON T0 K10". The ladder unit it
    /// stands for is built on demand: UnitCreate/UnitFree are counted, so a reader may build and
    /// free it while a shown step (UnitShow/UnitHide) keeps it and its values alive.
    /// </summary>
    public class SFCOutputCommand
    {
        private SFCUnitOutput parent;
        private string command;
        private string[] args;
        private LadderUnitModel unit;
        private int unitrefs;
        private bool isshown;

        public SFCOutputCommand(SFCUnitOutput _output, string _text)
        {
            parent = _output;
            command = (_text ?? string.Empty).Trim();
            args = command.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (args.Length == 0)
                args = new string[] { string.Empty };
            args[0] = args[0].ToUpper();
        }

        public SFCUnitOutput Parent { get { return parent; } }

        public string Command { get { return command; } }

        /// <summary>
        /// The instruction name, upper-cased, and its operands; never empty.
        /// </summary>
        public string[] Args { get { return args; } }

        /// <summary>
        /// The type the instruction name stands for; NULL for an unknown name.
        /// </summary>
        public LadderUnitModel.Types InstType
        {
            get
            {
                LadderUnitModel.Types type;
                return LadderUnitModel.TypeOfNames.TryGetValue(args[0], out type) ? type : LadderUnitModel.Types.NULL;
            }
        }

        /// <summary>
        /// The ladder unit while it is built, else null.
        /// </summary>
        public LadderUnitModel Unit { get { return unit; } }

        /// <summary>
        /// Builds the unit (its operands registered with the value manager), or counts one more
        /// user of it.
        /// </summary>
        /// <exception cref="SFCActionException">The text is no instruction with valid operands.</exception>
        public void UnitCreate()
        {
            if (unit == null)
            {
                LadderUnitModel.Types type = InstType;
                if (type == LadderUnitModel.Types.NULL)
                    throw new SFCActionException(Message("无法识别的指令“{0}”。", "Unknown instruction \"{0}\".", args[0]));
                LadderUnitModel created = LadderUnitModel.Create(null, type);
                try
                {
                    if (args.Length - 1 != created.Children.Count)
                        throw new SFCActionException(Message("指令“{0}”需要{1}个操作数。", "\"{0}\" takes {1} operands.", args[0], created.Children.Count));
                    created.Parse(args.Skip(1).ToArray(), false);
                }
                catch (ValueParseException e)
                {
                    created.Dispose();
                    throw new SFCActionException(e.Message);
                }
                catch (SFCActionException)
                {
                    created.Dispose();
                    throw;
                }
                IValueManager manager = App.IFParent.ValueManager;
                foreach (ValueModel child in created.Children)
                    manager.Add(child);
                unit = created;
            }
            unitrefs++;
        }

        /// <summary>
        /// Counts one user less; the last one releases the unit and its operands.
        /// </summary>
        public void UnitFree()
        {
            if (unitrefs == 0) return;
            if (--unitrefs == 0 && unit != null)
            {
                unit.Dispose();
                unit = null;
            }
        }

        /// <summary>
        /// The step gained a view: the unit is kept and its values are refreshed. A text that
        /// builds no unit shows nothing.
        /// </summary>
        public void UnitShow()
        {
            if (isshown) return;
            try
            {
                UnitCreate();
            }
            catch (SFCActionException)
            {
                return;
            }
            isshown = true;
            foreach (ValueModel child in unit.Children)
                if (child.Store != null) child.Store.VisualRefNum++;
        }

        /// <summary>
        /// The step lost its view.
        /// </summary>
        public void UnitHide()
        {
            if (!isshown) return;
            isshown = false;
            foreach (ValueModel child in unit.Children)
                if (child.Store != null) child.Store.VisualRefNum--;
            UnitFree();
        }

        private static string Message(string zh, string en, params object[] args)
        {
            return string.Format(App.CultureIsZH_CN() ? zh : en, args);
        }
    }
}
