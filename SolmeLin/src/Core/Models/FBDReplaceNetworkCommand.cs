/*
 * Replaces a set of networks in a diagram with another set and can swap them back. Callers fill
 * Olds and OldIDs with the networks taken out and their former indices. They fill News and NewIDs
 * with the added networks and their target indices. Each list pair is index-aligned and sorted by
 * ascending ID. Undo and Redo run the same merge: they walk the current children, skip those
 * listed on the outgoing side, and insert incoming networks whenever the rebuilt list reaches
 * their recorded ID. The children are then renumbered, and each network is re-bound to the slot at
 * the same position in the diagram's Core.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace SolmeLin.Core.Models
{
    //代表一条替换网络的命令
    public class FBDReplaceNetworkCommand : FBDCommand
    {
        //原本的网络集合
        private List<FBDNetworkModel> olds;

        //原本的网络ID
        private List<int> oldids;

        //新的网络集合
        private List<FBDNetworkModel> news;

        //新的网络ID
        private List<int> newids;

        public FBDReplaceNetworkCommand(FBDDiagramModel _parent) : base(_parent)
        {
            olds = new List<FBDNetworkModel>();
            oldids = new List<int>();
            news = new List<FBDNetworkModel>();
            newids = new List<int>();
        }

        public override void Dispose()
        {
            base.Dispose();
            if(olds != null)
            {
                olds.Clear();
                oldids.Clear();
            }
            if(news != null)
            {
                news.Clear();
                newids.Clear();
            }
            olds = null;
            oldids = null;
            news = null;
            newids = null;
        }

        public IList<FBDNetworkModel> Olds
        {
            get
            {
                return olds;
            }
        }

        public IList<int> OldIDs
        {
            get
            {
                return oldids;
            }
        }

        public IList<FBDNetworkModel> News
        {
            get
            {
                return news;
            }
        }

        public IList<int> NewIDs
        {
            get
            {
                return newids;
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
            List<FBDNetworkModel> lst = new List<FBDNetworkModel>();
            
            int i = 0, j = 0, k = 0;
            // Example: the children are [A,X,C], olds is [P] with oldids [1], and news is [X] with
            // newids [1]. At k=0, A is copied. Then lst.Count equals 1, so P is inserted. At k=1,
            // X is skipped. At k=2, C is copied. The result is [A,P,C].
            while (i < olds.Count() || j < news.Count() || k < parent.Children.Count)
            {
                //老的网络插入位置
                while (i < olds.Count() && lst.Count == oldids[i])
                {
                    // Every old network whose recorded ID equals the next free position goes in
                    // here, so consecutive IDs are placed back to back.
                    lst.Add(olds[i++]);
                }
                //新的网络跳过
                if (j < news.Count() && k == newids[j])
                {
                    // The current child at k is a new network being taken out, so it is not
                    // copied. Indices in newids refer to the current children.
                    ++j;
                }
                //残留的网络
                else if (k < parent.Children.Count)
                {
                    lst.Add(parent.Children[k]);
                }
                else
                {
                    // Nothing is left to copy and no skip is pending.
                    break;
                }
                ++k;
            }
            //最长老的网络移动到后面
            while(i < olds.Count() && lst.Count == oldids[i])
            {
                // Old networks whose IDs fall after all remaining children are appended here.
                lst.Add(olds[i++]);
            }

            // Detaches the outgoing networks and re-attaches the restored ones to this diagram.
            foreach(var v in news)
            {
                v.Parent = null;
            }
            foreach(var v in olds)
            {
                v.Parent = parent;
            }

            parent.Children.Clear();
            for (k = 0; k < lst.Count(); ++k)
            {
                // Core bindings are cleared while renumbering, so no network keeps a slot from the
                // previous order. They are set again below when the diagram has a core.
                lst[k].Core = null;
                lst[k].ID = k;
                parent.Children.Add(lst[k]);
            }
            
            //romcore中网络数量不足时，增加对应个数；多出时，删去末尾多余的
            if(parent.Core != null)
            {
                // The core may have fewer network slots than the diagram now holds; the missing
                // ones are appended so that the index k below stays in range, and surplus ones
                // are dropped from the end so that the counts stay equal.
                if(parent.Core.Children.Count() < lst.Count)
                {
                    parent.Core.AddNMore(parent.Core.Children.Count(), lst.Count() - parent.Core.Children.Count());
                }
                while (parent.Core.Children.Count > lst.Count)
                    parent.Core.Children.RemoveAt(lst.Count);
                for (k = 0; k < lst.Count(); ++k)
                {
                    // Binding is by position, so network k uses core slot k.
                    lst[k].Core = parent.Core.Children[k];
                }
            }
            
            if (toview)
            {
                parent?.View?.RefreshAll();
            }
        }

        public override void Redo(bool toview)
        {
            List<FBDNetworkModel> lst = new List<FBDNetworkModel>();

            int i = 0, j = 0, k = 0;
            while (i < news.Count() || j < olds.Count() || k < parent.Children.Count)
            {
                //新的网络插入位置
                while (i < news.Count() && lst.Count == newids[i])
                {
                    // Mirror of Undo with the roles swapped: new networks are inserted at newids,
                    // and old ones are skipped at oldids.
                    lst.Add(news[i++]);
                }
                //老的网络跳过
                if (j < olds.Count() && k == oldids[j])
                {
                    ++j;
                }
                //残留的网络
                else if (k < parent.Children.Count)
                {
                    lst.Add(parent.Children[k]);
                }
                else
                {
                    break;
                }
                ++k;
            }
            //最长新的网络移动到后面
            while (i < news.Count() && lst.Count == newids[i])
            {
                lst.Add(news[i++]);
            }

            foreach (var v in news)
            {
                v.Parent = parent;
            }
            foreach (var v in olds)
            {
                v.Parent = null;
            }

            parent.Children.Clear();
            for (k = 0; k < lst.Count(); ++k)
            {
                lst[k].ID = k;
                parent.Children.Add(lst[k]);
            }

            //romcore中网络数量不足时，增加对应个数；多出时，删去末尾多余的
            if (parent.Core != null)
            {
                if (parent.Core.Children.Count() < lst.Count)
                {
                    parent.Core.AddNMore(parent.Core.Children.Count(), lst.Count() - parent.Core.Children.Count());
                }
                while (parent.Core.Children.Count > lst.Count)
                    parent.Core.Children.RemoveAt(lst.Count);
                for (k = 0; k < lst.Count(); ++k)
                {
                    lst[k].Core = parent.Core.Children[k];
                }
            }

            if (toview)
            {
                parent?.View?.RefreshAll();
            }
        }

        public override void SelectUndo()
        {
            if (oldids.Count() == 0)
            {
                // With no old networks there is nothing to point at, so the selection goes idle.
                parent?.Select?.SelectIdle();
            }
            else
            {
                // After Undo the restored networks sit at their oldids. The selection starts at
                // the lowest of them and spans to the highest; for example, oldids [2,3,5] selects
                // from index 2 with an offset of 3.
                int beginid = oldids.Min();
                int endid = oldids.Max();
                FBDNetworkModel net = parent.Children[beginid];
                parent?.Select?.SelectCross(net, 0, endid - beginid);
            }
        }

        public override void SelectRedo()
        {
            if (newids.Count() == 0)
            {
                parent?.Select?.SelectIdle();
            }
            else
            {
                int beginid = newids.Min();
                int endid = newids.Max();
                FBDNetworkModel net = parent.Children[beginid];
                parent?.Select?.SelectCross(net, 0, endid - beginid);
            }
        }
    }
}
