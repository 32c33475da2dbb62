/*
 * Holds the view state of one ladder unit inside a TextLineLineInfo row. It registers itself as
 * the unit's TextView, listens for the unit's Changed event and builds the cell's own comment
 * text. Changes to the unit are routed back to the row: output-rect updates rebuild the row's
 * output text, adds and updates queue a background redraw of the cell, and comment edits rebuild
 * the row's comments. Dispose removes the handler and the TextView link and empties its slot in
 * the parent's Children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SolmeLin.Core.Models;
using SolmeLin.Global;

namespace SolmeLin.Shell.Models {
	/// <summary>
	/// 文本行一个格子的信息，对应视图上的Canvas
	/// </summary>
	public class TextLineUnitInfo : ITextLineUnitInfo, IDisposable {
		private bool isdisposed;
		/// <summary>
		/// Scratch lists shared by all cells; UpdateComment clears them before refilling.
		/// </summary>
		private static List<ValueModel> ltvalues = new List<ValueModel>();
		private static List<TextLineCommentRange> ltranges = new List<TextLineCommentRange>();
		/// <summary>
		/// 初始化TextLineUnitInfo类的新实例
		/// </summary>
		/// <param name="_parent">单元格所在的行</param>
		/// <param name="_core">单元格对应的逻辑块</param>
		public TextLineUnitInfo(TextLineLineInfo _parent, ILadderUnitModel _core) {
			this.parent = _parent;
			this.core = _core;
			// The unit must not be null, since it is dereferenced at once.
			this.core.TextView = this;
			if(this.core is LadderUnitModel) {
				((LadderUnitModel)this.core).Changed += this.OnCoreChanged;
			}
			// Creating the output cell rebuilds the parent row's output text so that it shows this
			// unit.
			if(this.core.Shape == LadderUnitShapes.OUTPUT_RECT) {
				this.parent?.UpdateOutput();
			}
		}
		/// <summary>
		/// 判断是否已经几乎被Dispose，如果对象已经被Dispose，则无法访问它
		/// </summary>
		public Boolean IsDisposed { get { return isdisposed; } }
		public void Dispose() {
			if(isdisposed == true) return;
			isdisposed = true;
			// The slot is cleared only while it still holds this cell, so a replacement cell
			// already placed there is left alone.
			if(this.parent?.Children != null && this.parent.Children.Count > this.core.X && this.parent.Children[this.core.X] == this) {
				this.parent.Children[this.core.X] = null;
			}
			if(this.core is LadderUnitModel) {
				((LadderUnitModel)this.core).Changed -= OnCoreChanged;
			}
			this.core.TextView = null;
			this.ftcomment?.Dispose();
			this.parent = null;
			this.core = null;
			this.ftcomment = null;
		}
		/// <summary>
		/// 该单元格所在的行
		/// </summary>
		public TextLineLineInfo Parent { get { return this.parent; } }
		private TextLineLineInfo parent;
		/// <summary>
		/// 该单元格对应的逻辑块
		/// </summary>
		public ILadderUnitModel Core { get { return this.core; } }
		private ILadderUnitModel core;
		/// <summary>
		/// 判断该单元格是否可用
		/// </summary>
		public Boolean IsVisible { get { return this.parent?.FirstUnit != null; } }
		/// <summary>
		/// 获取注释的富文本
		/// </summary>
		public TextLineCommentFormattedText FTComment { get { return this.ftcomment; } }
		private TextLineCommentFormattedText ftcomment;
		/// <summary>
		/// 更新注释的富文本
		/// </summary>
		public void UpdateComment() {
			ltvalues.Clear(); ltranges.Clear();
			StringBuilder sb = new StringBuilder();
			if(this.core is LadderUnitModel) {
				LadderUnitModel model = (LadderUnitModel)this.core;
				foreach(ValueModel vm in model.CommentableChildren) {
					// A single commentable value shows only its comment. Several values each get a
					// "name：comment" line.
					String s = model.CommentableChildren.Count() <= 1 ? vm.Comment : String.Format("{0}：{1}\n", vm.ShowText, vm.Comment);
					// Records where this value's text starts and how long it is, so the span can
					// be traced back to its ValueInfo.
					TextLineCommentRange r = new TextLineCommentRange(vm.Store.Parent, sb.Length, s.Length);
					ltvalues.Add(vm);
					ltranges.Add(r);
					sb.Append(s);
				}
			}
			if(this.ftcomment != null) {
				this.ftcomment.Dispose();
				this.ftcomment = null;
			}
			if(this.core != null) {
				this.ftcomment = new TextLineCommentFormattedText(sb.ToString(), ltranges);
				// The width is 4 less than the column width; the last column uses the wider output
				// width.
				this.ftcomment.MaxTextWidth = this.core.X >= GlobalSetting.LadderXCapacity - 1 ? TextLineBaseDrawer.UnitOut_Width - 4 : TextLineBaseDrawer.Unit_Width - 4;
				this.ftcomment.MaxLineCount = 1024;
			}
		}
		private void OnCoreChanged(LadderUnitModel sender, LadderUnitChangedEventArgs e) {
			// The view comes from the row's first unit, so it is null when the row has none and no
			// redraw is queued.
			TextLineBaseView view = this.parent?.FirstUnit?.View;
			switch(e.Action) {
				case LadderUnitAction.ADD:
				case LadderUnitAction.UPDATE:
					if(sender.Shape == LadderUnitModel.Shapes.OutputRect) {
						this.parent?.UpdateOutput();
					}
					// The redraw is queued at Background priority on the view's dispatcher rather
					// than run inside the change handler.
					view?.Dispatcher?.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (Action)(() => {
						view?.UpdateProperty(sender.X);
					}));
					break;
				case LadderUnitAction.UPDATE_COMMENT:
					// A comment edit rebuilds the comments of the whole row, because in the
					// optimised layout comments are laid out across the row.
					this.parent?.UpdateComment();
					break;
			}
		}
	}
}
