namespace BuckVMC_PowerStageModel
{
    /// <summary>
    /// The project's /MODEL/ID: 0 when the tool stands alone, 1 when it was started for a project.
    /// </summary>
    public enum ID_Type
    {
        Standalone = 0,
        powerSUITE = 1,
    }

    /// <summary>
    /// Compensator styles, the TUNING values of a project XML.
    /// </summary>
    public enum Comp_Type
    {
        PID = 1,
        TWOPTWOZ = 2,
        THREEPTHREEZ = 3,
        TWOPTWOZ_1CZ = 4,
        THREEPTHREEZ_1CP = 5,
        THREEPTHREEZ_1CZ = 6,
        THREEPTHREEZ_1CP_1CZ = 7,
    }
}
