/*
 * Holds the project's other settings, input filter settings and expansion module settings, and
 * writes them to or reads them from a binary stream in one fixed order: four other-settings
 * values, then the filter's block, then the expansion block.
 */
using System.IO;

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
            // The filter receives this owner object; the other two parts get none.
            filter = new FilterParams(this);
            paraexpansion = new ExpansionModuleParams();
        }

        public OtherParams Other { get { return other; } }
        IOtherParams IProjectPropertyParams.Other { get { return other; } }
        public FilterParams Filter { get { return filter; } }
        public ExpansionModuleParams PARAExpansion { get { return paraexpansion; } }

        public void Save(BinaryWriter writer)
        {
            writer.Write(other.IsRTCBCD);
            writer.Write(other.RealTime_Format);
            writer.Write(other.IsUseWDG);
            writer.Write(other.WDG_Time);
            filter.Save(writer);
            paraexpansion.Save(writer);
        }

        public void Load(BinaryReader reader)
        {
            // Reads in Save's exact order (bool, int, bool, int, filter, expansion); changing one
            // order without the other misreads every later value.
            other.IsRTCBCD = reader.ReadBoolean();
            other.RealTime_Format = reader.ReadInt32();
            other.IsUseWDG = reader.ReadBoolean();
            other.WDG_Time = reader.ReadInt32();
            filter.Load(reader);
            paraexpansion.Load(reader);
        }
    }
}
