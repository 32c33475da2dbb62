namespace SolmeLin.Core.Models
{
    /// <summary>
    /// One Modbus request row: slave station, function code (HandleCodeIndex 0..11 in the order of
    /// CompareModbusItem.SELECTEDHANDLECODES), slave register and length, master register.
    /// </summary>
    public interface IModbusItem : IModel
    {
        string ItemID { get; set; }
        string SlaveID { get; set; }
        int HandleCodeIndex { get; set; }
        string HandleCode { get; set; }
        string SlaveRegister { get; set; }
        string SlaveCount { get; set; }
        string MasteRegister { get; set; }
    }
}
