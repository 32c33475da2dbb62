// Stand-in for the cam-curve library's follow (chase) profile.
using System.IO;

namespace Draverio.TECAM.Follows
{
    /// <summary>
    /// Follow profile: the lengths, along the master (X), of a cycle (XTotalLen) and of its
    /// phases (pre-wait, acceleration, sync, deceleration, and the two direction changes), and
    /// the slave's (Y) travel limit.
    /// </summary>
    public class FollowParams : TECAMParams
    {
        private double xtotallen;
        private double xaccelen;
        private double xsynclen;
        private double xdecelen;
        private double xntoplen;
        private double xptonlen;
        private double ylimitlen;
        private double xprewaitlen;

        public double XTotalLen
        {
            get { return xtotallen; }
            set { xtotallen = value; }
        }

        public double XAcceLen
        {
            get { return xaccelen; }
            set { xaccelen = value; }
        }

        public double XSyncLen
        {
            get { return xsynclen; }
            set { xsynclen = value; }
        }

        public double XDeceLen
        {
            get { return xdecelen; }
            set { xdecelen = value; }
        }

        public double XNToPLen
        {
            get { return xntoplen; }
            set { xntoplen = value; }
        }

        public double XPToNLen
        {
            get { return xptonlen; }
            set { xptonlen = value; }
        }

        public double YLimitLen
        {
            get { return ylimitlen; }
            set { ylimitlen = value; }
        }

        public double XPreWaitLen
        {
            get { return xprewaitlen; }
            set { xprewaitlen = value; }
        }

        public override void Save(BinaryWriter writer)
        {
            base.Save(writer);
            writer.Write(xtotallen);
            writer.Write(xaccelen);
            writer.Write(xsynclen);
            writer.Write(xdecelen);
            writer.Write(xntoplen);
            writer.Write(xptonlen);
            writer.Write(ylimitlen);
            writer.Write(xprewaitlen);
        }

        public override void Load(BinaryReader reader)
        {
            base.Load(reader);
            xtotallen = reader.ReadDouble();
            xaccelen = reader.ReadDouble();
            xsynclen = reader.ReadDouble();
            xdecelen = reader.ReadDouble();
            xntoplen = reader.ReadDouble();
            xptonlen = reader.ReadDouble();
            ylimitlen = reader.ReadDouble();
            xprewaitlen = reader.ReadDouble();
        }
    }
}
