namespace SolmeLin.Shell.Dialogs
{
    /// <summary>
    /// Three members per source in the fixed order rising, falling, either edge, so value / 3 gives
    /// the source group and value % 3 the edge type; for example X1_FallingEdge is 4, which is
    /// group 1 and edge 1.
    /// </summary>
    public enum Enum_DVITInterruption : int
    {
        /// <summary>
        /// X0IR
        /// </summary>
        X0_RisingEdge,

        X0_FallingEdge,

        X0_Edge,

        /// <summary>
        /// X1IR
        /// </summary>
        X1_RisingEdge,

        X1_FallingEdge,

        X1_Edge,

        /// <summary>
        /// X2IR
        /// </summary>
        X2_RisingEdge,

        X2_FallingEdge,

        X2_Edge,

        /// <summary>
        /// X3IR
        /// </summary>
        X3_RisingEdge,

        X3_FallingEdge,

        X3_Edge,

        /// <summary>
        /// X4IR
        /// </summary>
        X4_RisingEdge,

        X4_FallingEdge,

        X4_Edge,

        /// <summary>
        /// X5IR
        /// </summary>
        X5_RisingEdge,

        X5_FallingEdge,

        X5_Edge,

        /// <summary>
        /// 外部IR
        /// </summary>
        X_RisingEdge,

        X_FallingEdge,

        X_Edge,

        /// <summary>
        /// 仿真IR
        /// </summary>
        Y_RisingEdge,

        Y_FallingEdge,

        Y_Edge,

        /// <summary>
        /// 内部IR
        /// </summary>
        M_RisingEdge,

        M_FallingEdge,

        M_Edge
    }
}
