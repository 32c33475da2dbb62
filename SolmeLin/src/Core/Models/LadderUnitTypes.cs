namespace SolmeLin.Core.Models
{
    /// <summary>
    /// Drawing category of a unit in the text-line views: contacts (XIC rising, XIC_FALLING,
    /// XIO inverse, NOT/NO_LOD immediate), marks on the wire (AND rising, NAND falling, AND_LOD
    /// inverse), coils, timers, compares and the pulse/edge extension marks. NULL draws as a plain
    /// contact or box.
    /// </summary>
    public enum LadderUnitTypes
    {
        NULL,
        AND, AND_LOD, CMPD_EE, CMPD_GE, CMPD_GT, CMPD_LE, CMPD_LT, CMPD_NE,
        CMPF_EE, CMPF_GE, CMPF_GT, CMPF_LE, CMPF_LT, CMPF_NE,
        CMPW_EE, CMPW_GE, CMPW_GT, CMPW_LE, CMPW_LT, CMPW_NE,
        C_PULSE_EXTEND, C_r_TRIG_EXTEND, FCMP, FCRC, HLINE,
        M_PULSE_EXTEND, M_f_TRIG_EXTEND, M_r_TRIG_EXTEND, NAND, NM_PULSE_EXTEND, NOT, NO_LOD,
        NT_PULSE_EXTEND, OR_NOT_LOD, RST, RSTI, SET, SETI, TMR, TOF, TON,
        T_PULSE_EXTEND, T_f_TRIG_EXTEND, T_r_TRIG_EXTEND, XIC, XIC_FALLING, XIO
    }
}
