namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The input filter page of the project properties.
    /// </summary>
    public class FilterParams : IParams
    {
        private ProjectPropertyParams parent;

        public FilterParams(ProjectPropertyParams _parent)
        {
            parent = _parent;
        }

        public ProjectPropertyParams Parent { get { return parent; } }
    }
}
