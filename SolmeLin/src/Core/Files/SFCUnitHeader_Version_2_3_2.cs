namespace SolmeLin.Core.Files
{
    /// <summary>
    /// The 2.3.2 SFC unit: a state or jump keeps its number and outputs in an SFCStateExtendHeader
    /// at dwReserved. The layout is unchanged.
    /// </summary>
    public class SFCUnitHeader_Version_2_3_2 : SFCUnitHeader_Version_2_2_59
    {
        public SFCUnitHeader_Version_2_3_2() : this(20)
        {
        }

        protected SFCUnitHeader_Version_2_3_2(int _fixedsize) : base(_fixedsize)
        {
        }
    }
}
