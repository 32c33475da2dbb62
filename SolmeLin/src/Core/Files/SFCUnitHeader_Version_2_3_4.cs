namespace SolmeLin.Core.Files
{
    /// <summary>
    /// The 2.3.4 SFC unit, the newest. The layout is unchanged.
    /// </summary>
    public class SFCUnitHeader_Version_2_3_4 : SFCUnitHeader_Version_2_3_2
    {
        public SFCUnitHeader_Version_2_3_4() : base(20)
        {
        }
    }
}
