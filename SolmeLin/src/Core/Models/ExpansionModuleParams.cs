/*
 * Holds the settings of exactly 16 expansion units, all created up front, and stores them as one
 * binary block: Save writes each unit's record in list order, and Load reads them back in that
 * order into the same objects.
 */
using System.Collections.Generic;
using System.IO;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The expansion units of the PLC, at most 16.
    /// </summary>
    public class ExpansionModuleParams : IParams
    {
        public const int MaxUnits = 16;

        private List<ExpansionUnitModuleParams> children;

        public ExpansionModuleParams()
        {
            children = new List<ExpansionUnitModuleParams>();
            for (int i = 0; i < MaxUnits; i++)
                children.Add(new ExpansionUnitModuleParams());
        }

        public IEnumerable<ExpansionUnitModuleParams> Children { get { return children; } }

        public void Save(BinaryWriter writer)
        {
            // The stream holds 16 records back to back with no count, so Load needs that many
            // records.
            foreach (ExpansionUnitModuleParams unit in children)
                unit.Save(writer);
        }

        public void Load(BinaryReader reader)
        {
            foreach (ExpansionUnitModuleParams unit in children)
                unit.Load(reader);
        }
    }
}
