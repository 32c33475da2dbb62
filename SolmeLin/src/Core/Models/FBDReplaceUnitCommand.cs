/*
 * Swaps one set of units in a network for another. It calls network.Replace with the outgoing set
 * first and the incoming set second, and Undo passes the arguments the other way round. Callers
 * fill Olds and News. After either direction, the selection moves to the topmost, then leftmost,
 * unit of the set now present, clamped into the network's bounds. When that set is empty, the
 * other set is used instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// 代表一个替换指令盒的命令
    /// </summary>
    public class FBDReplaceUnitCommand : FBDCommand
    {
        private FBDNetworkModel network;
        //原本的指令盒集合
        private List<FBDUnitModel> olds;

        //新的指令盒集合
        private List<FBDUnitModel> news;

        public FBDReplaceUnitCommand(FBDNetworkModel _network) : base(_network?.Parent)
        {
            network = _network;
            olds = new List<FBDUnitModel>();
            news = new List<FBDUnitModel>();
        }

        public override void Dispose()
        {
            base.Dispose();
            if (olds != null) olds.Clear();
            if (news != null) news.Clear();
            network = null;
            olds = null;
            news = null;
        }

        public FBDNetworkModel Network
        {
            get
            {
                return network;
            }
        }

        public IList<FBDUnitModel> Olds
        {
            get
            {
                return olds;
            }
        }

        public IList<FBDUnitModel> News
        {
            get
            {
                return news;
            }
        }

        public override bool IsRefreshView
        {
            get
            {
                return false;
            }
        }

        public override void Undo(bool toview)
        {
            network.Replace(news, olds);
        }

        public override void Redo(bool toview)
        {
            network.Replace(olds, news);
        }

        /// <summary>
        /// The smallest Y wins, and on equal Y the smallest X wins.
        /// </summary>
        public override void SelectUndo()
        {
            FBDUnitModel leftop = null;
            foreach(var v in olds)
            {
                if(leftop == null)
                {
                    leftop = v;
                }
                else if(v.Y < leftop.Y)
                {
                    leftop = v;
                }
                else if(v.Y == leftop.Y && v.X < leftop.X)
                {
                    leftop = v;
                }
            }
            if(leftop != null)
            {
                // Clamping keeps the click inside the network if it is now smaller than the unit's
                // recorded position.
                parent?.Select?.SelectClick(network, Math.Min(network.Width - 1, leftop.X), Math.Min(network.Height - 1, leftop.Y));
            }
            else if(news.Count() > 0)
            {
                // The two methods cannot recurse forever: each falls back only when its own set is
                // empty and the other set is not. With both sets empty, nothing is selected.
                SelectRedo();
            }
        }

        public override void SelectRedo()
        {
            FBDUnitModel leftop = null;
            foreach (var v in news)
            {
                if (leftop == null)
                {
                    leftop = v;
                }
                else if (v.Y < leftop.Y)
                {
                    leftop = v;
                }
                else if (v.Y == leftop.Y && v.X < leftop.X)
                {
                    leftop = v;
                }
            }
            if (leftop != null)
            {
                parent?.Select?.SelectClick(network, Math.Min(network.Width - 1, leftop.X), Math.Min(network.Height - 1, leftop.Y));
            }
            else if(olds.Count() > 0)
            {
                SelectUndo();
            }
        }
    }
}
