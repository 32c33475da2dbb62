// Stand-in for the cam-curve library's TECAMParams: the settings every table-cam profile has, with their binary form.
using System;
using System.IO;

namespace Draverio.TECAM
{
    /// <summary>
    /// Settings shared by the table-cam profiles: cam number, the PLC addresses of its parameter
    /// block, data table and status bits, the master (X) and slave (Y) pulses and travel per
    /// round, the slave's velocity limit and the curve resolution. Save writes them in this order
    /// and each profile appends its own data; Load reads the same.
    /// </summary>
    public abstract class TECAMParams : ICloneable
    {
        private int order;
        private int paraaddr;
        private int dataaddr;
        private int statusaddr;
        private int ylimitedvelocity;
        private int curveresolution;
        private int xrpls;
        private int yrpls;
        private double xrmov;
        private double yrmov;
        private int middleindex;

        /// <summary>
        /// Number of the cam table.
        /// </summary>
        public int Order
        {
            get { return order; }
            set { order = value; }
        }

        /// <summary>
        /// D address of the parameter block.
        /// </summary>
        public int ParaAddr
        {
            get { return paraaddr; }
            set { paraaddr = value; }
        }

        /// <summary>
        /// D address of the curve data.
        /// </summary>
        public int DataAddr
        {
            get { return dataaddr; }
            set { dataaddr = value; }
        }

        /// <summary>
        /// M address of the status bits.
        /// </summary>
        public int StatusAddr
        {
            get { return statusaddr; }
            set { statusaddr = value; }
        }

        public int YLimitedVelocity
        {
            get { return ylimitedvelocity; }
            set { ylimitedvelocity = value; }
        }

        public int CurveResolution
        {
            get { return curveresolution; }
            set { curveresolution = value; }
        }

        /// <summary>
        /// Master pulses per round.
        /// </summary>
        public int XRPls
        {
            get { return xrpls; }
            set { xrpls = value; }
        }

        /// <summary>
        /// Slave pulses per round.
        /// </summary>
        public int YRPls
        {
            get { return yrpls; }
            set { yrpls = value; }
        }

        /// <summary>
        /// Master travel per round.
        /// </summary>
        public double XRMov
        {
            get { return xrmov; }
            set { xrmov = value; }
        }

        /// <summary>
        /// Slave travel per round.
        /// </summary>
        public double YRMov
        {
            get { return yrmov; }
            set { yrmov = value; }
        }

        /// <summary>
        /// Index of the middle point of a MidParams profile.
        /// </summary>
        public int MiddleIndex
        {
            get { return middleindex; }
            set { middleindex = value; }
        }

        /// <summary>
        /// A copy sharing nothing that can change with this one.
        /// </summary>
        public virtual object Clone()
        {
            return MemberwiseClone();
        }

        public virtual void Save(BinaryWriter writer)
        {
            writer.Write(order);
            writer.Write(paraaddr);
            writer.Write(dataaddr);
            writer.Write(statusaddr);
            writer.Write(ylimitedvelocity);
            writer.Write(curveresolution);
            writer.Write(xrpls);
            writer.Write(yrpls);
            writer.Write(xrmov);
            writer.Write(yrmov);
            writer.Write(middleindex);
        }

        public virtual void Load(BinaryReader reader)
        {
            order = reader.ReadInt32();
            paraaddr = reader.ReadInt32();
            dataaddr = reader.ReadInt32();
            statusaddr = reader.ReadInt32();
            ylimitedvelocity = reader.ReadInt32();
            curveresolution = reader.ReadInt32();
            xrpls = reader.ReadInt32();
            yrpls = reader.ReadInt32();
            xrmov = reader.ReadDouble();
            yrmov = reader.ReadDouble();
            middleindex = reader.ReadInt32();
        }
    }
}
