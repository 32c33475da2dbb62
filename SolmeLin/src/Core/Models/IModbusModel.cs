using System.Collections.Generic;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// One named Modbus request table and its rows.
    /// </summary>
    public interface IModbusModel : IModel
    {
        int KeyID { get; }
        string Name { get; set; }
        string Comment { get; set; }
        IEnumerable<IModbusItem> Children { get; }
    }
}
