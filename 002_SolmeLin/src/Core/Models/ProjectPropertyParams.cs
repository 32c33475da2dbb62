namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The project property pages: other settings, input filters and expansion units.
    /// </summary>
    public class ProjectPropertyParams : IProjectPropertyParams
    {
        private OtherParams other;
        private FilterParams filter;
        private ExpansionModuleParams paraexpansion;

        public ProjectPropertyParams()
        {
            other = new OtherParams();
            filter = new FilterParams(this);
            paraexpansion = new ExpansionModuleParams();
        }

        public OtherParams Other { get { return other; } }
        IOtherParams IProjectPropertyParams.Other { get { return other; } }
        public FilterParams Filter { get { return filter; } }
        public ExpansionModuleParams PARAExpansion { get { return paraexpansion; } }
    }
}
