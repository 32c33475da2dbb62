/*
 * Handler signature taking the raising object and an FBDNetworkResizeEventArgs, following the
 * usual .NET event pattern.
 */
namespace SolmeLin.Core.Models
{
    public delegate void FBDNetworkResizeEventHandler(object sender, FBDNetworkResizeEventArgs e);
}
