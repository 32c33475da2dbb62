using SolmeLin.Core.Models;

namespace SolmeLin.Core.Generate
{
    /// <summary>
    /// One instruction-list mnemonic: what it does to the logic stack (Action) and the ladder unit
    /// it stands for (Prototype, NULL for the stack instructions).
    /// </summary>
    public class PLCInstFormat
    {
        private PLCOriginInst.Types type;
        private LadderUnitModel.Types prototype;
        private PLCOriginInst.Actions action;
        private string name;

        public PLCInstFormat(PLCOriginInst.Types _type, LadderUnitModel.Types _prototype, PLCOriginInst.Actions _action, string _name)
        {
            type = _type;
            prototype = _prototype;
            action = _action;
            name = _name;
        }

        public PLCOriginInst.Types Type { get { return type; } }
        public LadderUnitModel.Types Prototype { get { return prototype; } }
        public PLCOriginInst.Actions Action { get { return action; } }
        public string Name { get { return name; } }
    }
}
