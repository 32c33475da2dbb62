/*
 * Handler signature taking the raising object and an FBDUnitEventArgs, following the usual .NET
 * event pattern.
 */
namespace SolmeLin.Core.Models
{
    public delegate void FBDUnitEventHandler(object sender, FBDUnitEventArgs e);
}
