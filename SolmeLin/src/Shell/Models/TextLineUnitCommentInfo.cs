/*
 * Declares an empty class that holds no state and has only a parameterless constructor.
 */
namespace SolmeLin.Shell.Models {
	/// <summary>
	/// 文本行单元格信息，对应视图上的Canvas，该文件目前已弃用
	/// </summary>
	public class TextLineUnitCommentInfo {
		public TextLineUnitCommentInfo() {
		}
	}
}
