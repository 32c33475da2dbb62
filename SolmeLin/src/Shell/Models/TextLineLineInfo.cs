/*
 * Builds the layout model for one row of a ladder network in the text-line view, or for one of
 * that row's extension rows. It keeps one cell info per unit in a fixed-width list. It formats the
 * output-block text and the input and output comment texts, and it computes the block sizes used
 * for drawing. The constructors run UpdateInput, UpdateOutput and UpdateComment in that order, and
 * the main-row constructor then runs UpdateExtend, so the main row creates and later disposes its
 * extension rows. Static buffers used by UpdateComment are shared by every instance and refilled
 * on each call. Assigning FirstUnit raises or lowers the visual reference counts of the stores
 * under this row's cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Media;
using SolmeLin.Core.Models;
using SolmeLin.Global;

namespace SolmeLin.Shell.Models {
	/// <summary>
	/// 文本行一行信息，对应视图上的Canvas
	/// </summary>
	public class TextLineLineInfo : ITextLineLineInfo, IDisposable {
		private bool isdisposed;
		/// <summary>
		/// Scratch buffers shared by all rows; UpdateComment clears them at its start, so their
		/// contents only mean something during a single call.
		/// </summary>
		private static StringBuilder sbCmtIn = new StringBuilder();
		private static Dictionary<ValueInfo, ValueModel> dtCmtIn = new Dictionary<ValueInfo, ValueModel>();
		/// <summary>
		/// Keeps input values in the order they were found, while dtCmtIn only serves to skip a
		/// ValueInfo already seen.
		/// </summary>
		private static List<ValueModel> ltCmtInV = new List<ValueModel>();
		private static List<TextLineCommentRange> ltCmtIn = new List<TextLineCommentRange>();
		private static StringBuilder sbCmtOut = new StringBuilder();
		private static Dictionary<ValueInfo, ValueModel> dtCmtOut = new Dictionary<ValueInfo, ValueModel>();
		private static List<TextLineCommentRange> ltCmtOut = new List<TextLineCommentRange>();
		/// <summary>
		/// 初始化TextLineLineInfo类的新实例
		/// </summary>
		/// <param name="_core">该行对应的逻辑块</param>
		/// <param name="_row">该行对应的行号</param>
		public TextLineLineInfo(ILadderNetworkModel _core, Int32 _row) {
			this.core = _core;
			this.row = _row;
			// A RowEx of -1 marks the main row; extension rows get 0, 1, 2 and so on.
			this.rowex = -1;
			this.children = new List<TextLineUnitInfo>();
			this.exs = new List<TextLineLineInfo>();
			this.firstunit = null;
			this.firstcomment = null;
			// Order matters: UpdateInput creates the cells and resets the top and bottom sizes,
			// and UpdateComment then reads the cells it created.
			this.UpdateInput();
			this.UpdateOutput();
			this.UpdateComment();
			this.UpdateExtend();
		}
		public TextLineLineInfo(ILadderNetworkModel _core, Int32 _row, Int32 _rowex) {
			this.core = _core;
			this.row = _row;
			this.rowex = _rowex;
			this.children = new List<TextLineUnitInfo>();
			this.exs = new List<TextLineLineInfo>();
			this.firstunit = null;
			this.firstcomment = null;
			this.UpdateInput();
			this.UpdateOutput();
			this.UpdateComment();
		}
		/// <summary>
		/// 判断是否已经几乎被Dispose，如果对象已经被Dispose，则无法访问它
		/// </summary>
		public Boolean IsDisposed { get { return isdisposed; } }
		public void Dispose() {
			if(isdisposed == true) return;
			isdisposed = true;
			// FirstUnit is cleared through its setter while the children still exist, so the
			// reference counts of their stores are lowered before the cells are disposed.
			this.FirstUnit = null;
			if(this.children != null) {
				foreach(TextLineUnitInfo info in this.children) {
					if(info != null) info.Dispose();
				}
				this.children.Clear();
				this.children = null;
			}
			if(this.exs != null) {
				foreach(TextLineLineInfo info in this.exs) {
					if(info != null) info.Dispose();
				}
				this.exs.Clear();
				this.exs = null;
			}
			this.core = null;
			this.firstunit = null;
			// Going through the setter also clears the back-link from the old comment to this row.
			this.FirstComment = null;
		}
		public override string ToString() {
			// A row with no network reports Net=-1.
			return String.Format("{{TextLineLineInfo,Net={0},Row={1},RowEx={2}}}", this.core?.ID ?? -1, this.row, this.rowex);
		}
		/// <summary>
		/// 该行对应的语句块
		/// </summary>
		public ILadderNetworkModel Core { get { return this.core; } }
		private ILadderNetworkModel core;
		/// <summary>
		/// 该行对应的行号
		/// </summary>
		public Int32 Row { get { return this.row; } }
		private Int32 row;
		/// <summary>
		/// 该行对应的扩展行号，-1代表主行所在
		/// </summary>
		public Int32 RowEx { get { return this.rowex; } }
		private Int32 rowex;
		/// <summary>
		/// 该行包含的输入块
		/// </summary>
		public List<TextLineUnitInfo> Children { get { return this.children; } }
		private List<TextLineUnitInfo> children;
		/// <summary>
		/// 该行包含的扩展行，各个扩展行需要与主行同步更新
		/// </summary>
		public List<TextLineLineInfo> Exs { get { return this.exs; } }
		private List<TextLineLineInfo> exs;
		/// <summary>
		/// 从梯形图的中间位置往上延伸的行数
		/// </summary>
		public Int32 TopBlockSize { get { return this.topblocksize; } }
		private Int32 topblocksize;
		/// <summary>
		/// 从梯形图的中间位置往下延伸的行数
		/// </summary>
		public Int32 BottomBlockSize { get { return this.bottomblocksize; } }
		private Int32 bottomblocksize;
		/// <summary>
		/// 各个单元格中注释的二维最大值
		/// </summary>
		public Int32 CommentBlockSize { get { return this.commentblocksize; } }
		private Int32 commentblocksize;
		/// <summary>
		/// 特殊注释(如行注释和额外注释)的行高
		/// </summary>
		public Int32 SpCmtSize { get { return this.spcmtsize; } }
		private Int32 spcmtsize;
		/// <summary>
		/// 该行的梯形图的中间线位置
		/// </summary>
		public Int32 CenterBlock { get { return this.TopBlockSize; } }
		/// <summary>
		/// 梯形图总的行数
		/// </summary>
		public Int32 BlockSize { get { return this.ftOutput != null ? Math.Max(this.TopBlockSize + this.BottomBlockSize + 1, this.ftOutput.LineNumber) : this.TopBlockSize + this.BottomBlockSize + 1; } }
		/// <summary>
		/// 第一个需要被绘制的单元格
		/// </summary>
		public TextLineBaseInfo FirstUnit {
			get { return this.firstunit; }
			set {
				// Every store with a parent, under every live cell, is counted once while this row
				// has a first unit. Moving from null to a unit adds one and moving back subtracts
				// one. Swapping one unit for another subtracts and then adds, leaving the count
				// unchanged.
				if(this.firstunit == value) return;
				TextLineBaseInfo oldunit = this.firstunit;
				// The field is nulled before the old unit's back-link is cleared. A reentrant
				// assignment of null therefore meets the equality check above and returns at once.
				this.firstunit = null;
				if(oldunit != null) {
					if(this.children != null) foreach(TextLineUnitInfo c in this.children.Where(c => c != null)) {
						if(c?.Core != null && !c.Core.IsDisposed) {
							foreach(ValueStore s in c.Core.Children.Where(vm => vm?.Store?.Parent != null).Select(vm => vm.Store)) {
								s.VisualRefNum--;
							}
						}
					}
					if(oldunit.IFUnit != null) oldunit.IFUnit = null;
				}
				this.firstunit = value;
				if(this.firstunit != null) {
					if(this.children != null) foreach(TextLineUnitInfo c in this.children.Where(c => c != null)) {
						if(c?.Core != null && !c.Core.IsDisposed) {
							foreach(ValueStore s in c.Core.Children.Where(vm => vm?.Store?.Parent != null).Select(vm => vm.Store)) {
								s.VisualRefNum++;
							}
						}
					}
					// Sets the reciprocal link only when it differs, so the pair does not keep
					// assigning each other.
					if(this.firstunit.IFUnit != this) this.firstunit.IFUnit = this;
				}
			}
		}
		private TextLineBaseInfo firstunit;
		/// <summary>
		/// 第一个需要被绘制的注释
		/// </summary>
		public TextLineBaseInfo FirstComment {
			get { return this.firstcomment; }
			set {
				// Same pattern as FirstUnit, but no reference counting: the old comment's
				// back-link is cleared and the new one is pointed at this row.
				if(this.firstcomment == value) return;
				TextLineBaseInfo oldcmt = this.firstcomment;
				this.firstcomment = null;
				if(oldcmt != null) {
					if(oldcmt.IFComment != null) oldcmt.IFComment = null;
				}
				this.firstcomment = value;
				if(this.firstcomment != null) {
					if(this.firstcomment.IFComment != this) this.firstcomment.IFComment = this;
				}
			}
		}
		private TextLineBaseInfo firstcomment;
		/// <summary>
		/// 第一个需要被绘制的特殊注释(行注释和额外注释)
		/// </summary>
		public TextLineBaseInfo FirstCommentSp {
			get { return this.firstcommentsp; }
			set {
				// Same linking pattern as FirstComment, using the IFCommentSp back-link.
				if(this.firstcommentsp == value) return;
				TextLineBaseInfo oldcmt = this.firstcommentsp;
				this.firstcommentsp = null;
				if(oldcmt != null) {
					if(oldcmt.IFCommentSp != null) oldcmt.IFCommentSp = null;
				}
				this.firstcommentsp = value;
				if(this.firstcommentsp != null) {
					if(this.firstcommentsp.IFCommentSp != this) this.firstcommentsp.IFCommentSp = this;
				}
			}
		}
		private TextLineBaseInfo firstcommentsp;
		/// <summary>
		/// 输入端注释富文本
		/// </summary>
		public TextLineCommentFormattedText FTCommentInput { get { return this.ftCmtIn; } }
		private TextLineCommentFormattedText ftCmtIn;
		/// <summary>
		/// 输出端注释富文本
		/// </summary>
		public TextLineCommentFormattedText FTCommentOutput { get { return this.ftCmtOut; } }
		private TextLineCommentFormattedText ftCmtOut;
		/// <summary>
		/// 输出块富文本
		/// </summary>
		public TextLineFormattedText FTOutput { get { return this.ftOutput; } }
		private TextLineFormattedText ftOutput;
		/// <summary>
		/// 输出块起始位置
		/// </summary>
		public Int32 OutputStart { get { return this.outputstart; } }
		private Int32 outputstart;
		/// <summary>
		/// Cell i maps to network column LadderXCapacity*(RowEx+1)+i. For example, with a capacity
		/// of 10 the main row reads columns 0 to 9 and extension row 1 reads columns 20 to 29.
		/// </summary>
		public void UpdateInput() {
			if(this.core == null) return;
			for(Int32 i = 0; i < this.children.Count; i++) {
				Int32 x = GlobalSetting.LadderXCapacity * (this.rowex + 1) + i;
				ILadderUnitModel model = this.core.GetChild(x, this.row);
				TextLineUnitInfo unit = this.children[i];
				if(unit != null) {
					// A cell whose unit vanished or was replaced is disposed. If it was the last
					// cell, which holds the output block, its output text is dropped too.
					if(model == null || unit.Core != model) {
						unit.Dispose();
						this.children[i] = null;
						if(i == GlobalSetting.LadderXCapacity - 1) {
							this.ClearOutput();
						}
					}
				}
			}
			while(this.children.Count < GlobalSetting.LadderXCapacity) this.children.Add(null);
			while(this.children.Count > GlobalSetting.LadderXCapacity) this.children.RemoveAt(this.children.Count - 1);
			for(Int32 i = 0; i < this.children.Count; i++) {
				Int32 x = GlobalSetting.LadderXCapacity * (this.rowex + 1) + i;
				ILadderUnitModel model = this.core.GetChild(x, this.row);
				// New cells are created only for empty slots. A new output-rect cell calls
				// UpdateOutput on this row from its own constructor.
				if(model != null && this.children[i] == null) {
					this.children[i] = new TextLineUnitInfo(this, model);
				}
			}

			// The centre line sits one row below the top for STATE_JUMP and SUBR networks and two
			// rows below otherwise, so BlockSize starts at 3 or 5.
			Int32 top = 1;
			if(this.core.LadderMode != LadderModes.STATE_JUMP && this.core.LadderMode != LadderModes.SUBR) top += 1;
			this.topblocksize = top;
			this.bottomblocksize = top;
		}
		public void UpdateOutput() {
			if(this.core == null) return;
			// The previous output text is disposed before it is rebuilt or set to null.
			this.ftOutput?.Dispose();

			// Points at the last column of this row's segment. With a capacity of 10 that is
			// column 9 for the main row and 19 for extension row 0.
			Int32 outputpos = GlobalSetting.LadderXCapacity * (this.rowex + 2) - 1;
			ILadderUnitModel outputmodel = this.core.GetChild(outputpos, this.row);
			if(outputmodel != null && outputmodel.Shape == LadderUnitShapes.OUTPUT_RECT) {
				this.ftOutput = new TextLineFormattedText(outputmodel, -1, TextLineFormattedText.Types.Unit_Value);
				this.ftOutput.MaxTextWidth = TextLineBaseDrawer.UnitOut_InWidth;
				this.outputstart = GlobalSetting.LadderXCapacity - 1;
				if(this.BlockSize < this.ftOutput.LineNumber) {
					this.bottomblocksize += this.ftOutput.LineNumber - this.BlockSize;
				}
			} else {
				this.ftOutput = null;
				this.outputstart = GlobalSetting.LadderXCapacity - 1;
			}
		}
		public void ClearOutput() {
			this.ftOutput?.Dispose();
			this.ftOutput = null;
		}
		public void UpdateComment() {
			if(this.core == null) return;
			// Resets the shared buffers so that text from the previously updated row cannot leak
			// into this one.
			sbCmtIn.Clear(); dtCmtIn.Clear(); ltCmtIn.Clear(); ltCmtInV.Clear();
			sbCmtOut.Clear(); dtCmtOut.Clear(); ltCmtOut.Clear();
			// Rows beyond the network's RowCount skip cell comments and go straight to the
			// special-comment sizing below.
			if(this.row < this.core.RowCount) {
				// With comment mode off, this returns before the special-comment sizing, so
				// SpCmtSize keeps its previous value.
				if(this.core.IsCommentMode == false) {
					this.commentblocksize = 0;
					return;
				} else {
					if(TextLineBaseDrawer.IsDemoMode) {
						sbCmtIn.Append(String.Format("M0:{0}    D0:{0}", Properties.Resources.DemoCanvas_ElementComment));
						sbCmtOut.Append(String.Format("D20:{0}    D10:{0}", Properties.Resources.DemoCanvas_ElementComment));
					} else if(GlobalSetting.OptimizeCommentSpace == false) {
						this.commentblocksize = 0;
						foreach(TextLineUnitInfo c in this.children) {
							if(c != null) {
								c.UpdateComment();
								if(c.FTComment != null) {
									this.commentblocksize = Math.Max(this.commentblocksize, c.FTComment.LineNumber);
								}
							}
						}
					} else {
						// Optimised layout: this collects every value with a non-empty comment
						// from this segment's cells. Values from output shapes go to the output
						// set and the rest to the input set, and the first occurrence of each
						// ValueInfo wins.
						for(Int32 cell = GlobalSetting.LadderXCapacity * (this.rowex + 1); cell < GlobalSetting.LadderXCapacity * (this.rowex + 2); cell++) {
							ILadderUnitModel unit = this.core.GetChild(cell, this.row);
							if(unit != null && unit is LadderUnitModel) {
								LadderUnitModel lm = (LadderUnitModel)unit;
								foreach(ValueModel vm in lm.CommentableChildren) {
									ValueInfo vi = vm?.Store?.Parent;
									if(vi != null && vi.Comment.Length != 0) {
										switch(lm.Shape) {
											case LadderUnitModel.Shapes.OutputRect:
											case LadderUnitModel.Shapes.OutputEllip:
												if(dtCmtOut.ContainsKey(vi) == false) {
													dtCmtOut.Add(vi, vm);
												}
												break;
											default:
												if(dtCmtIn.ContainsKey(vi) == false) {
													dtCmtIn.Add(vi, vm);
													ltCmtInV.Add(vm);
												}
												break;
										}
									}
								}
							}
						}
						String Str = null;
						TextLineCommentRange Range = null;
						TextLineFormattedText FTwo = null;
						// The width of one space is measured as the width of " a" minus the width
						// of "a", so that padding can be counted in spaces.
						const string special = " a";
						TextLineFormattedText ftWithSpace = new TextLineFormattedText(special, TextLineFormattedText.Types.Comment);
						TextLineFormattedText ftNoSpace = new TextLineFormattedText(special.Substring(1), TextLineFormattedText.Types.Comment);
						Double add = ftWithSpace.Width - ftNoSpace.Width;
						ftWithSpace?.Dispose(); ftNoSpace?.Dispose(); ftNoSpace = null;
						foreach(ValueModel vm in ltCmtInV) {
							// The accumulated input text is measured again before each value is
							// appended.
							FTwo?.Dispose(); FTwo = new TextLineFormattedText(sbCmtIn.ToString(), TextLineFormattedText.Types.Comment);
							// px is the value's column within this segment, counted from 0.
							Int32 px = vm.Parent.X - GlobalSetting.LadderXCapacity * (this.rowex + 1);
							if(FTwo.Width < TextLineBaseDrawer.Unit_Width * px) {
								// Pads with spaces so the comment starts at or past its cell's
								// left edge. For example, with a cell width of 80, px of 2, a
								// current width of 100 and a space of 4, the count is
								// (160-100)/4+1, which gives 16 spaces.
								Int32 num = (Int32)((TextLineBaseDrawer.Unit_Width * px - FTwo.Width) / add) + 1;
								sbCmtIn.Append(new string(' ', num));
							}
							Str = String.Format("{0:s}:{1:s} ", vm.ShowText, vm.Comment);
							// Records the value's character offset and length in the text so each
							// span can be traced back to its ValueInfo.
							Range = new TextLineCommentRange(vm.Store.Parent, sbCmtIn.Length, Str.Length);
							ltCmtIn.Add(Range);
							sbCmtIn.Append(Str);
						}
						// Output comments are appended one after another without column padding.
						foreach(ValueModel vm in dtCmtOut.Values) {
							Str = String.Format("{0:s}:{1:s} ", vm.ShowText, vm.Comment);
							Range = new TextLineCommentRange(vm.Store.Parent, sbCmtOut.Length, Str.Length);
							ltCmtOut.Add(Range);
							sbCmtOut.Append(Str);
						}
						FTwo?.Dispose(); FTwo = null;
					}
					this.ftCmtIn?.Dispose();
					this.ftCmtIn = new TextLineCommentFormattedText(sbCmtIn.ToString(), ltCmtIn);
					// Input comments use the full row width minus the output column, and output
					// comments start with the output column only.
					this.ftCmtIn.MaxTextWidth = TextLineBaseDrawer.UnitAll_Width - TextLineBaseDrawer.UnitOut_Width;
					this.ftCmtIn.MaxLineCount = 1024;
					this.ftCmtOut?.Dispose();
					this.ftCmtOut = new TextLineCommentFormattedText(sbCmtOut.ToString(), ltCmtOut);
					this.ftCmtOut.MaxTextWidth = TextLineBaseDrawer.UnitOut_Width;
					this.ftCmtOut.MaxLineCount = 1024;
					// While the output text has more lines than the input text, one cell's width
					// moves from input to output, at most LadderXCapacity/2-1 times. For example,
					// a capacity of 10 allows up to 4 moves.
					for(Int32 j = 1; j < GlobalSetting.LadderXCapacity / 2; j++) {
						if(this.ftCmtOut.LineNumber <= this.ftCmtIn.LineNumber) break;
						this.ftCmtOut.MaxTextWidth += TextLineBaseDrawer.Unit_Width;
						this.ftCmtIn.MaxTextWidth -= TextLineBaseDrawer.Unit_Width;
					}
					// In the optimised layout the height is the larger of the two line counts, or
					// 0 when both texts are empty.
					if(GlobalSetting.OptimizeCommentSpace) this.commentblocksize = (this.ftCmtIn.Text.Length == 0 && this.ftCmtOut.Text.Length == 0) ? 0 : Math.Max(this.ftCmtIn.LineNumber, this.ftCmtOut.LineNumber);
				}
			}
			// Only the main row carries special comments. Their height is the tallest unit comment
			// plus the lines of the row comment.
			if(this.rowex == -1) {
				this.spcmtsize = 0;
				ILadderRowModel ir = this.core.GetRow(this.row);
				if(ir?.UnitCmts.Count() > 0) {
					foreach(ILadderUnitComment cmt in ir.UnitCmts) {
						// Each unit comment's formatted text is created once and cached on the
						// comment. Its width is the output width in the last column and one cell
						// width elsewhere.
						if(cmt.FmtText == null) {
							cmt.FmtText = new TextLineCommentFormattedText(cmt.Text, new TextLineCommentRange[0]);
							cmt.FmtText.MaxTextWidth = cmt.X == GlobalSetting.LadderXCapacity - 1 ? TextLineBaseDrawer.UnitOut_Width : TextLineBaseDrawer.Unit_Width;
							cmt.FmtText.MaxLineCount = 1024;
						}
						if(cmt.FmtText is TextLineCommentFormattedText) {
							TextLineCommentFormattedText text = (TextLineCommentFormattedText)cmt.FmtText;
							this.spcmtsize = Math.Max(this.spcmtsize, text.LineNumber);
						}
					}
				}
				if(ir?.LineCmt != null) {
					if(ir.LineCmt.FmtText == null) {
						ir.LineCmt.FmtText = new TextLineCommentFormattedText(ir.LineCmt.Text, new TextLineCommentRange[0]);
						// The row comment spans the whole row: the output width plus the width of
						// every other cell.
						ir.LineCmt.FmtText.MaxTextWidth = TextLineBaseDrawer.UnitOut_Width + TextLineBaseDrawer.Unit_Width * (GlobalSetting.LadderXCapacity - 1);
						ir.LineCmt.FmtText.MaxLineCount = 1024;
					}
					if(ir.LineCmt.FmtText is TextLineCommentFormattedText) {
						TextLineCommentFormattedText text = (TextLineCommentFormattedText)ir.LineCmt.FmtText;
						this.spcmtsize += text.LineNumber;
					}
				}
			}
		}
		/// <summary>
		/// Matches the number of extension rows to the row model's ExLines. Missing ones are
		/// created with indexes that continue from the current count, and extra ones are disposed
		/// from the end. Existing extension rows are not refreshed here.
		/// </summary>
		public void UpdateExtend() {
			if(this.core == null) return;
			if(this.rowex != -1) return;
			ILadderRowModel ir = this.core.GetRow(this.row);
			if(ir == null) return;
			while(this.exs.Count < ir.ExLines.Count()) this.exs.Add(new TextLineLineInfo(this.core, this.row, this.exs.Count));
			while(this.exs.Count > ir.ExLines.Count()) { this.exs[this.exs.Count - 1]?.Dispose(); this.exs.RemoveAt(this.exs.Count - 1); }
		}
	}
}
