namespace SolmeLin.Device
{
    /// <summary>
    /// The address ranges of a PLC model. X and Y are numbered in octal, so X0 to X377 are the
    /// offsets 0 to 255, and the extension modules' X1000 to X1777 are 512 to 1023. Embedded
    /// models have 128 inputs and outputs and no extension modules.
    /// </summary>
    public class PLCDevice : IPLCDevice
    {
        private PLCType type;
        private IntRange xrange, exrange, yrange, eyrange;
        private IntRange airange, eairange, aorange, eaorange;

        public PLCDevice(PLCType _type)
        {
            type = _type;
            if (type.IsEmbedded)
            {
                xrange = yrange = new IntRange(0, 128);
                airange = aorange = new IntRange(0, 8);
            }
            else
            {
                xrange = yrange = new IntRange(0, 256);
                exrange = eyrange = new IntRange(512, 1024);
                airange = aorange = new IntRange(0, 32);
                eairange = eaorange = new IntRange(32, 256);
            }
        }

        public PLCType Type { get { return type; } }
        public IntRange XRange { get { return xrange; } }
        public IntRange EXRange { get { return exrange; } }
        public IntRange YRange { get { return yrange; } }
        public IntRange EYRange { get { return eyrange; } }
        public IntRange MRange { get { return new IntRange(0, 8192); } }
        public IntRange SRange { get { return new IntRange(0, 1000); } }
        public IntRange CRange { get { return new IntRange(0, 256); } }
        public IntRange TRange { get { return new IntRange(0, 256); } }
        public IntRange DRange { get { return new IntRange(0, 8192); } }
        public IntRange VRange { get { return new IntRange(0, 8); } }
        public IntRange ZRange { get { return new IntRange(0, 8); } }
        public IntRange CVRange { get { return new IntRange(0, 256); } }
        public IntRange TVRange { get { return new IntRange(0, 256); } }
        public IntRange AIRange { get { return airange; } }
        public IntRange EAIRange { get { return eairange; } }
        public IntRange AORange { get { return aorange; } }
        public IntRange EAORange { get { return eaorange; } }
    }
}
