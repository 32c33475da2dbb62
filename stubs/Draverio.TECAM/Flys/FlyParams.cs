// Stand-in for the cam-curve library's flying-shear profile.
using System.IO;
using Draverio.TECAM.Curves;

namespace Draverio.TECAM.Flys
{
    /// <summary>
    /// Flying shear profile: cut length (XTotalLen), number of knives, the sync zone (its angle,
    /// start angle and start position), the curve shape outside it and the start velocity.
    /// </summary>
    public class FlyParams : TECAMParams
    {
        private double xtotallen;
        private double syncdegree;
        private int knifenumber;
        private Enum_LineType curvetype;
        private double syncstartdegree;
        private double syncstartx;
        private double startvelocity;

        public double XTotalLen
        {
            get { return xtotallen; }
            set { xtotallen = value; }
        }

        public double SyncDegree
        {
            get { return syncdegree; }
            set { syncdegree = value; }
        }

        public int KnifeNumber
        {
            get { return knifenumber; }
            set { knifenumber = value; }
        }

        public Enum_LineType CurveType
        {
            get { return curvetype; }
            set { curvetype = value; }
        }

        public double SyncStartDegree
        {
            get { return syncstartdegree; }
            set { syncstartdegree = value; }
        }

        public double SyncStartX
        {
            get { return syncstartx; }
            set { syncstartx = value; }
        }

        public double StartVelocity
        {
            get { return startvelocity; }
            set { startvelocity = value; }
        }

        public override void Save(BinaryWriter writer)
        {
            base.Save(writer);
            writer.Write(xtotallen);
            writer.Write(syncdegree);
            writer.Write(knifenumber);
            writer.Write((int)curvetype);
            writer.Write(syncstartdegree);
            writer.Write(syncstartx);
            writer.Write(startvelocity);
        }

        public override void Load(BinaryReader reader)
        {
            base.Load(reader);
            xtotallen = reader.ReadDouble();
            syncdegree = reader.ReadDouble();
            knifenumber = reader.ReadInt32();
            curvetype = (Enum_LineType)reader.ReadInt32();
            syncstartdegree = reader.ReadDouble();
            syncstartx = reader.ReadDouble();
            startvelocity = reader.ReadDouble();
        }
    }
}
