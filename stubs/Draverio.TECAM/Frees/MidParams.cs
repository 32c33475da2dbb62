// Stand-in for the cam-curve library's mid-point profile.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Draverio.TECAM.Frees
{
    /// <summary>
    /// A profile given by MidPoints, MiddleIndex marking the middle one.
    /// </summary>
    public class MidParams : TECAMParams
    {
        private List<MidParamsMidPoint> midpoints = new List<MidParamsMidPoint>();

        public IList<MidParamsMidPoint> MidPoints
        {
            get { return midpoints; }
        }

        public override object Clone()
        {
            var clone = (MidParams)base.Clone();
            clone.midpoints = midpoints.Select(mp => mp.Clone()).ToList();
            return clone;
        }

        public override void Save(BinaryWriter writer)
        {
            base.Save(writer);
            writer.Write(midpoints.Count);
            foreach (MidParamsMidPoint mp in midpoints)
            {
                writer.Write(mp.ID);
                writer.Write(mp.X);
                writer.Write(mp.Y);
            }
        }

        public override void Load(BinaryReader reader)
        {
            base.Load(reader);
            midpoints.Clear();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var mp = new MidParamsMidPoint(this);
                mp.ID = reader.ReadInt32();
                mp.X = reader.ReadInt32();
                mp.Y = reader.ReadInt32();
                midpoints.Add(mp);
            }
        }
    }
}
