using System.Collections.Generic;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The project's Modbus master table: its named request tables.
    /// </summary>
    public interface IModbusTableModel : IModel
    {
        IEnumerable<IModbusModel> Children { get; }
    }
}
