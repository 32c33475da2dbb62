using System.Collections.Generic;
using SolmeLin.Shell.Models;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// A program block (main program or routine) as its callers and views read it.
    /// </summary>
    public interface ILadderDiagramModel : IModel
    {
        string Name { get; set; }
        int KeyID { get; }
        string Brief { get; }
        string Description { get; }
        bool IsMainLadder { get; }
        bool IsExpand { get; set; }
        bool IsHeaderIsExpanded { get; set; }
        LadderTypes LadderType { get; }
        LadderModes LadderMode { get; }
        bool IsCommentMode { get; }
        bool IsDisposed { get; }
        IEnumerable<ILadderNetworkModel> Children { get; }
        ITextLineDiagramViewModel TextView { get; }
        ITextLineDiagramInfo TextInfo { get; }
        IInstructionDiagramModel Inst { get; }
    }
}
