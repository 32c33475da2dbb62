/*
 * Records a single row or column insertion or deletion in a network and replays it. The sign of h
 * or w carries the direction. A positive value means Redo inserts, a negative value means Redo
 * deletes, and Undo does the opposite at the same x or y. Rows take priority, so w is read only
 * when h is 0, and nothing changes when both are 0. The whole view refreshes when toview is true.
 * The selection returns to (x, y), clamped to the network's current size.
 */
using System;
using System.Linq;
using System.Windows;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// 代表一个调整网络大小操作的命令
    /// </summary>
    public class FBDResizeNetworkCommand : FBDCommand
    {
        protected FBDNetworkModel network;
        protected int x, y, w, h;

        public FBDResizeNetworkCommand(FBDNetworkModel _network, int _x, int _y,int _w, int _h) : base(_network?.Parent)
        {
            network = _network;
            x = _x;
            y = _y;
            w = _w;
            h = _h;
        }

        public override void Dispose()
        {
            base.Dispose();
            network = null;
        }

        public FBDNetworkModel Network
        {
            get
            {
                return network;
            }
        }

        public int X
        {
            get
            {
                return x;
            }
            set
            {
                x = value;
            }
        }

        public int Y
        {
            get
            {
                return y;
            }
            set
            {
                y = value;
            }
        }

        public int W
        {
            get
            {
                return w;
            }
            set
            {
                w = value;
            }
        }

        public int H
        {
            get
            {
                return h;
            }
            set
            {
                h = value;
            }
        }

        public override bool IsRefreshView
        {
            get
            {
                return true;
            }
        }

        public override void Undo(bool toview)
        {
            // Example: y 3 and h -2 mean Redo deleted two rows at 3, so Undo inserts two rows at
            // 3.
            if (h > 0)
            {
                network.DeleteRow(y, h);
            }
            else if (h < 0)
            {
                network.InsertRow(y, -h);
            }
            else if (w > 0)
            {
                network.DeleteColumn(x, w);
            }
            else if (w < 0)
            {
                network.InsertColumn(x, -w);
            }
            if (toview)
            {
                parent?.View?.RefreshAll();
            }
        }

        public override void Redo(bool toview)
        {
            if (h > 0)
            {
                network.InsertRow(y, h);
            }
            else if (h < 0)
            {
                network.DeleteRow(y, -h);
            }
            else if (w > 0)
            {
                network.InsertColumn(x, w);
            }
            else if (w < 0)
            {
                network.DeleteColumn(x, -w);
            }
            if (toview)
            {
                parent?.View?.RefreshAll();
            }
        }

        public override void SelectUndo()
        {
            // Clamped because after a deletion x or y can lie past the last column or row. For
            // example, width 5 and x 7 select column 4.
            int abscissa = Math.Min(network.Width - 1, x);
            int ordinate = Math.Min(network.Height - 1, y);
            parent?.Select?.SelectClick(network, abscissa, ordinate);
        }

        public override void SelectRedo()
        {
            int abscissa = Math.Min(network.Width - 1, x);
            int ordinate = Math.Min(network.Height - 1, y);
            parent?.Select?.SelectClick(network, abscissa, ordinate);
        }
    }
}
