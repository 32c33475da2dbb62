/*
 * Defines the handler signature for write events: a sender object plus ValueStoreWriteEventArgs.
 */
namespace SolmeLin.Core.Models
{
    public delegate void ValueStoreWriteEventHandler(object sender, ValueStoreWriteEventArgs e);
}
