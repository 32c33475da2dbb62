// Stand-in for the cam-curve library's free profile: a cam curve through key points.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Draverio.TECAM.Curves;

namespace Draverio.TECAM.Frees
{
    /// <summary>
    /// Free profile: a curve through KeyPoints, each ending a segment of its LineType. Positions
    /// are in pulses (IsPls) or in millimetres (IsMM), scaled by XPower and YPower.
    /// </summary>
    public class FreeParams : TECAMParams
    {
        private static readonly IList<LineTypeItem> linetypes =
            new[] { Enum_LineType.Line, Enum_LineType.Parabola, Enum_LineType.Cubic, Enum_LineType.Cycloid }
                .Select(e => new LineTypeItem(e)).ToList().AsReadOnly();

        private List<FreeParamsKeyPoint> keypoints = new List<FreeParamsKeyPoint>();
        private double xpower;
        private double ypower;
        private bool ispls = true;

        public IList<FreeParamsKeyPoint> KeyPoints
        {
            get { return keypoints; }
        }

        public double XPower
        {
            get { return xpower; }
            set { xpower = value; }
        }

        public double YPower
        {
            get { return ypower; }
            set { ypower = value; }
        }

        /// <summary>
        /// Positions are in pulses; the opposite of IsMM.
        /// </summary>
        public bool IsPls
        {
            get { return ispls; }
            set { ispls = value; }
        }

        /// <summary>
        /// Positions are in millimetres; the opposite of IsPls.
        /// </summary>
        public bool IsMM
        {
            get { return !ispls; }
            set { ispls = !value; }
        }

        /// <summary>
        /// The line types to choose from; the entry at index i has E == (Enum_LineType)i.
        /// </summary>
        public IList<LineTypeItem> LineTypeList
        {
            get { return linetypes; }
        }

        public override object Clone()
        {
            var clone = (FreeParams)base.Clone();
            clone.keypoints = keypoints.Select(kp => kp.Clone()).ToList();
            return clone;
        }

        public override void Save(BinaryWriter writer)
        {
            base.Save(writer);
            writer.Write(xpower);
            writer.Write(ypower);
            writer.Write(ispls);
            writer.Write(keypoints.Count);
            foreach (FreeParamsKeyPoint kp in keypoints)
            {
                writer.Write(kp.ID);
                writer.Write((int)kp.LineType.E);
                writer.Write(kp.X);
                writer.Write(kp.Y);
                writer.Write(kp.K);
                writer.Write(kp.Resolution);
            }
        }

        public override void Load(BinaryReader reader)
        {
            base.Load(reader);
            xpower = reader.ReadDouble();
            ypower = reader.ReadDouble();
            ispls = reader.ReadBoolean();
            keypoints.Clear();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var kp = new FreeParamsKeyPoint(this);
                kp.IsFreeEdit = true;
                kp.ID = reader.ReadInt32();
                kp.LineType = linetypes[reader.ReadInt32()];
                kp.X = reader.ReadDouble();
                kp.Y = reader.ReadDouble();
                kp.K = reader.ReadDouble();
                kp.Resolution = reader.ReadInt32();
                kp.IsFreeEdit = false;
                keypoints.Add(kp);
            }
        }
    }
}
