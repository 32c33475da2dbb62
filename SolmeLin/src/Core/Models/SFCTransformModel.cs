/*
 * A transition unit of the SFC chart holds an optional condition and the units above and below it,
 * which SFCLadderModel.Relink assigns to Up and Down. The condition text is stored three ways: as
 * an "Expr" XML attribute, as a length-prefixed byte block after the base data, and as string 0 of
 * a separately allocated output header whose location goes into dwReserved. While a view is
 * attached, each operand store of the condition holds one visual reference. A value change
 * schedules a redraw.
 */
using System.IO;
using System.Threading;
using System.Windows.Threading;
using System.Xml.Linq;
using SolmeLin.Core.Files;
using SolmeLin.Utility;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// A transition: the condition (Expr, null for none) that leads from the unit above (Up) to
    /// the one below (Down). In a header file the condition is the first string of an
    /// SFCOutputHeader at dwReserved.
    /// </summary>
    public class SFCTransformModel : SFCRouteModel
    {
        private SFCExpression expr;
        private SFCUnitModel up;
        private SFCUnitModel down;

        public SFCTransformModel(SFCLadderModel _parent)
            : base(_parent)
        {
        }

        /// <summary>
        /// Going through the Expr setter detaches OnValueChanged, so the disposed expression cannot
        /// redraw this unit.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            expr?.Dispose();
            Expr = null;
            up = null;
            down = null;
        }

        public override Types Type
        {
            get { return Types.Transform; }
        }

        /// <summary>
        /// A change of a value it reads redraws the view.
        /// </summary>
        public SFCExpression Expr
        {
            get { return expr; }
            set
            {
                // The old expression is unsubscribed before the swap so that only the current
                // condition triggers redraws.
                if (expr != null) expr.ValueChanged -= OnValueChanged;
                expr = value;
                if (expr != null) expr.ValueChanged += OnValueChanged;
            }
        }

        public SFCUnitModel Up
        {
            get { return up; }
            set { up = value; }
        }

        public SFCUnitModel Down
        {
            get { return down; }
            set { down = value; }
        }

        /// <summary>
        /// The condition's operands count one visual reference while a view is attached.
        /// </summary>
        public override ISFCUnitViewModel View
        {
            get
            {
                return base.View;
            }
            set
            {
                var oldview = View;
                base.View = value;
                // Attaching to a null view gives +1, detaching gives -1, and replacing one view
                // with another gives 0, so each store's count changes once per attached period.
                int delta = (oldview == null && View != null) ? 1 : (oldview != null && View == null) ? -1 : 0;
                if (delta != 0 && expr != null)
                    foreach (SFCExprTree atomic in expr.Atomics)
                        if (atomic?.Value?.Store != null)
                            atomic.Value.Store.VisualRefNum += delta;
            }
        }

        private string ExprText
        {
            get { return expr?.Text ?? string.Empty; }
        }

        private void LoadExpr(string text)
        {
            // A null or empty text yields no expression, so a saved empty condition loads as none,
            // and Relink then reports the missing condition.
            Expr = string.IsNullOrEmpty(text) ? null : new SFCExpression(this, text);
        }

        public override void Save(XElement xele)
        {
            base.Save(xele);
            xele.SetAttributeValue("Expr", ExprText);
        }

        public override void Load(XElement xele)
        {
            base.Load(xele);
            LoadExpr((string)xele.Attribute("Expr"));
        }

        public override void Save(BinaryWriter bw)
        {
            base.Save(bw);
            // Load reads this back as an Int32 length followed by that many bytes, so the two must
            // stay in the same order.
            byte[] bytes = ValueConverter.GetBytes(ExprText, false);
            bw.Write(bytes.Length);
            bw.Write(bytes);
        }

        public override void Load(BinaryReader br)
        {
            base.Load(br);
            LoadExpr(ValueConverter.ParseToString(br.ReadBytes(br.ReadInt32()), false));
        }

        public override void Save(SFCUnitHeader header)
        {
            base.Save(header);
            LocatedFileHeader located = FileFormat.AllocHeader(FileHeaderTypes.SFCOUTPUTHEADER);
            // Load follows dwReserved to this header and reads string 0 as spCondition.
            header.dwReserved = located.LPHeader;
            FileFormat.AllocHeaderString(located.Header, 0, ExprText);
        }

        public override void Load(SFCUnitHeader header)
        {
            base.Load(header);
            SFCOutputHeader exprheader = (SFCOutputHeader)FileFormat.GetHeader(header.dwReserved, FileHeaderTypes.SFCOUTPUTHEADER);
            LoadExpr(FileFormat.GetString(exprheader.spCondition));
        }

        /// <summary>
        /// The 4 bytes hold the length of the condition text.
        /// </summary>
        public override int Sizeof
        {
            // The size must stay in step with Save(BinaryWriter).
            get { return base.Sizeof + 4 + ValueConverter.GetLength(ExprText); }
        }

        public override SFCUnitModel Clone()
        {
            // The copy parses its own expression so its events point at the clone. Up and Down are
            // left for Relink to fill.
            SFCTransformModel that = new SFCTransformModel(Parent);
            that.X = X;
            that.Y = Y;
            that.Width = Width;
            that.Height = Height;
            if (expr != null)
                that.Expr = new SFCExpression(that, expr.Text);
            return that;
        }

        private void OnValueChanged(object sender, System.EventArgs e)
        {
            // The redraw is queued on the view's dispatcher, not run on the thread raising
            // ValueChanged. View is checked again inside because it may be gone by then.
            View?.Dispatcher?.BeginInvoke(DispatcherPriority.Background, new ThreadStart(() => { View?.Update(); }));
        }
    }
}
