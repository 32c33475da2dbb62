namespace SolmeLin.Core.Models
{
    /// <summary>
    /// Entry of a routine-local operand (LB, LW, LD or LF followed by a number); its first two
    /// characters name the local kind.
    /// </summary>
    public class LocalInfo : ValueInfo
    {
        private string name;

        public LocalInfo(IValueManager _parent, string _name)
            : base(_parent, null, 0)
        {
            name = _name;
        }

        public override string Name { get { return name; } }
        public override string OriginName { get { return name; } }
    }
}
