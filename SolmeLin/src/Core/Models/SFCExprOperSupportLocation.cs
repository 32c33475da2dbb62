namespace SolmeLin.Core.Models
{
    /// <summary>
    /// SFCExprOperLocation under the name the parser tests SupportLocations with.
    /// </summary>
    public static class SFCExprOperSupportLocation
    {
        public const SFCExprOperLocation PREFIX = SFCExprOperLocation.PREFIX;
        public const SFCExprOperLocation INFIX = SFCExprOperLocation.INFIX;
    }
}
