using System;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// A change of size of an FBD network: W columns inserted at X (removed when negative), or H
    /// rows at Y.
    /// </summary>
    public class FBDNetworkResizeEventArgs : EventArgs
    {
        private FBDNetworkModel network;
        private int x, y, w, h;

        public FBDNetworkResizeEventArgs(FBDNetworkModel _network, int _x, int _y, int _w, int _h)
        {
            network = _network;
            x = _x;
            y = _y;
            w = _w;
            h = _h;
        }

        public FBDNetworkModel Network { get { return network; } }
        public int X { get { return x; } }
        public int Y { get { return y; } }
        public int W { get { return w; } }
        public int H { get { return h; } }
    }
}
