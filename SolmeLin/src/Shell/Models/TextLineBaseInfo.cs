/*
 * Describes one line of a text view of a ladder diagram: its kind, the diagram, network and row it
 * comes from, its block numbers, and the view that shows it. The IF properties link a line both
 * ways with diagram, network and line info objects. Their setters unlink the old partner and link
 * the new one, so each pair points at each other. Moving View between null and non-null notifies
 * the owning text view. Dispose clears the view and every link before dropping its references.
 */
using System;
using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Models
{
    public class TextLineBaseInfo : ITextLineBaseInfo
    {
        /// <summary>
        /// Line kind, fixed at construction; Type has no setter.
        /// </summary>
        public enum Types
        {
            /// <summary>
            /// 空行
            /// </summary>
            Null = 0,
            /// <summary>
            /// 图表标题
            /// </summary>
            Diagram_Title = 1,
            /// <summary>
            /// 网络标题
            /// </summary>
            Network_Title = 2,
            /// <summary>
            /// 触点或线圈行
            /// </summary>
            Unit = 3,
            /// <summary>
            /// 注释行
            /// </summary>
            Comment = 4,
            /// <summary>
            /// 特殊注释行
            /// </summary>
            CommentSp = 5,
            /// <summary>
            /// 换行标记
            /// </summary>
            NewLine = 6,
            /// <summary>
            /// 网络换行标记
            /// </summary>
            NewNetwork = 7,
            /// <summary>
            /// 所有元素结尾标记
            /// </summary>
            EndOfItems = 8,
        }
        private bool isdisposed = false;
        private int id;
        private Types type;
        private ITextLineDiagramViewModel parent;
        private ILadderDiagramModel diagram;
        private ILadderNetworkModel network;
        private int row;
        /// <summary>
        /// Stays -1 unless the seven-argument constructor supplies another value.
        /// </summary>
        private int rowex;
        private int blocksize;
        private int block;
        private TextLineBaseView view;
        private TextLineDiagramInfo ifDiagram;
        private TextLineNetworkInfo ifNetwork;
        private TextLineLineInfo ifUnit;
        private TextLineLineInfo ifComment;
        private TextLineLineInfo ifCommentSp;

        /// <summary>
        /// Diagram-level line: no network, row 0, and the owning text view taken from the diagram's
        /// TextView, or null when the diagram is null.
        /// </summary>
        public TextLineBaseInfo(int _id, Types _type, ILadderDiagramModel _diagram, int _blocksize, int _block)
        {
            id = _id;
            type = _type;
            diagram = _diagram;
            network = null;
            row = 0;
            rowex = -1;
            blocksize = _blocksize;
            block = _block;
            parent = diagram?.TextView;
            // Runs at the end of the base constructor, so an override runs before any derived
            // constructor body has set that class's fields.
            Initialize();
        }
        public TextLineBaseInfo(int _id, Types _type, ILadderNetworkModel _network, int _row, int _blocksize, int _block)
        {
            id = _id;
            type = _type;
            network = _network;
            // The diagram is the network's Parent cast to ILadderDiagramModel. A null network
            // leaves diagram and parent null, while a non-null Parent of another type makes the
            // cast throw.
            diagram = (ILadderDiagramModel)(network?.Parent);
            row = _row;
            rowex = -1;
            blocksize = _blocksize;
            block = _block;
            parent = diagram?.TextView;
            Initialize();
        }
        public TextLineBaseInfo(int _id, Types _type, ILadderNetworkModel _network, int _row, int _blocksize, int _block, int _rowex)
        {
            id = _id;
            type = _type;
            network = _network;
            diagram = (ILadderDiagramModel)(network?.Parent);
            row = _row;
            rowex = _rowex;
            blocksize = _blocksize;
            block = _block;
            parent = diagram?.TextView;
            Initialize();
        }
        /// <summary>
        /// Takes only the owning text view; diagram and network stay null, and row, block and block
        /// size stay 0.
        /// </summary>
        public TextLineBaseInfo(int _id, Types _type, ITextLineDiagramViewModel _parent)
        {
            id = _id;
            type = _type;
            parent = _parent;
            rowex = -1;
            Initialize();
        }

        public bool IsDisposed { get => isdisposed; }
        public void Dispose()
        {
            // Repeated calls return here, so disposal runs once.
            if (isdisposed) return;
            isdisposed = true;

            // View is cleared while parent is still set, so the removal notice reaches the text
            // view; the IF setters also clear each partner's back-reference.
            View = null;
            IFDiagram = null;
            IFNetwork = null;
            IFUnit = null;
            IFComment = null;
            IFCommentSp = null;

            diagram = null;
            network = null;
            parent = null;
        }
        public override string ToString()
        {
            // Doubled braces print literal braces; a missing network shows as Net=-1.
            return string.Format("{{TextLineBaseInfo,Net={0},Row={1},RowEx={2},Block={3},Type={4}}}",
                network?.ID ?? -1, row, rowex, block, type);
        }

        public int ID { get => id; set => id = value; }
        public Types Type { get => type; }
        public ITextLineDiagramViewModel Parent { get => parent; }
        public ILadderDiagramModel Diagram { get => diagram; }
        public ILadderNetworkModel Network { get => network; }
        public int Row { get => row; }
        public int RowEx { get => rowex; }
        public int BlockSize { get => blocksize; }
        public int Block { get => block; }
        public TextLineBaseView View
        {
            get => view;
            set
            {
                if (view == value) return;
                var temp = view;
                view = value;
                // Only a change from no view to a view raises ViewCreated, and only the reverse
                // raises ViewRemoved; replacing one view with another raises neither.
                if (temp == null && view != null)
                {
                    parent?.InvokeViewCreated(this);
                }
                if (temp != null && view == null)
                {
                    parent?.InvokeViewRemoved(this);
                }
            }
        }
        public TextLineDiagramInfo IFDiagram
        {
            get => ifDiagram;
            set
            {
                if (ifDiagram == value) return;
                var temp = ifDiagram;
                // The field is cleared first, so the old partner, when clearing its own First,
                // finds this IFDiagram already null and does not call back. Example: a.IFDiagram =
                // d while d.First is b. Then d.First = a clears b.IFDiagram, b sees d.First
                // already null and stops, and d links to a and finds a.IFDiagram already d.
                ifDiagram = null;
                if (temp != null && temp.First != null) temp.First = null;
                ifDiagram = value;
                if (ifDiagram != null && ifDiagram.First != this) ifDiagram.First = this;
            }
        }
        public TextLineNetworkInfo IFNetwork
        {
            get => ifNetwork;
            set
            {
                if (ifNetwork == value) return;
                var temp = ifNetwork;
                ifNetwork = null;
                if (temp != null && temp.First != null) temp.First = null;
                ifNetwork = value;
                // Same two-way link as IFDiagram, kept with the network info's First.
                if (ifNetwork != null && ifNetwork.First != this) ifNetwork.First = this;
            }
        }
        public TextLineLineInfo IFUnit
        {
            get => ifUnit;
            set
            {
                if (ifUnit == value) return;
                var temp = ifUnit;
                ifUnit = null;
                if (temp != null && temp.FirstUnit != null) temp.FirstUnit = null;
                ifUnit = value;
                // IFUnit, IFComment and IFCommentSp each pair with their own back-reference on
                // TextLineLineInfo (FirstUnit, FirstComment, FirstCommentSp), so one line info
                // holds three separate links.
                if (ifUnit != null && ifUnit.FirstUnit != this) ifUnit.FirstUnit = this;
            }
        }
        public TextLineLineInfo IFComment
        {
            get => ifComment;
            set
            {
                if (ifComment == value) return;
                var temp = ifComment;
                ifComment = null;
                if (temp != null && temp.FirstComment != null) temp.FirstComment = null;
                ifComment = value;
                if (ifComment != null && ifComment.FirstComment != this) ifComment.FirstComment = this;
            }
        }
        public TextLineLineInfo IFCommentSp
        {
            get => ifCommentSp;
            set
            {
                if (ifCommentSp == value) return;
                var temp = ifCommentSp;
                ifCommentSp = null;
                if (temp != null && temp.FirstCommentSp != null) temp.FirstCommentSp = null;
                ifCommentSp = value;
                if (ifCommentSp != null && ifCommentSp.FirstCommentSp != this) ifCommentSp.FirstCommentSp = this;
            }
        }

        /// <summary>
        /// Hook for derived classes; the base does nothing.
        /// </summary>
        protected virtual void Initialize()
        {
        }
    }
}
