using System;
using System.Collections.Generic;
using SolmeLin.Device;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The open PLC project.
    /// </summary>
    public interface IProjectModel : IModel
    {
        IInteractionFacade IFParent { get; }
        IValueManager ValueManager { get; }
        Version Version { get; }
        IPLCDevice PLCDevice { get; }
        string Password { get; set; }
        bool PasswordIsEnable { get; set; }
        int LadderXCapacity { get; }
        IModbusTableModel Modbus { get; }
        IEnumerable<ILadderDiagramModel> Diagrams { get; }
        ILadderDiagramModel MainDiagram { get; }
        IProjectPropertyParams Params { get; }
        bool IsRT1061 { get; }
        bool IsModified { get; }
        IValueBrpoModel ValueBrpo { get; }
        IEnumerable<IFuncBlockModel> FuncBlocks { get; }
        IFuncBlockModel LibFuncBlock { get; }
        IEnumerable<IFuncModel> Funcs { get; }
        IEnumerable<IPLSBlockModel> PLSBlocks { get; }

        /// <summary>
        /// Marks the project modified by a change of model.
        /// </summary>
        void InvokeModify(IModel model);

        Enum_FBDShowMode FBDShowMode { get; set; }
        Enum_FBDLadderMode FBDLadderMode { get; set; }

        /// <summary>
        /// The FBD labels of the project by name, each with the number of networks that use it.
        /// </summary>
        IDictionary<string, IFBDLabelTableItem> LabelTable { get; }
        IFBDLabelTableItem CreateLabel(string labelname);
        IFBDLabelTableItem RemoveLabel(string labelname);
        IFBDLabelTableItem RemoveLabel(string labelname, int refdelta);
        bool MoveLabel_Assert_Label(IFBDLabelTableItem item, string label);
        bool MoveLabel_Assert_Address(IFBDLabelTableItem item, string address);
        void MoveLabel_Begin(IFBDLabelTableItem item);
        void MoveLabel_End(IFBDLabelTableItem item);
    }
}
