namespace SolmeLin.Shell.UIModels
{
    /// <summary>
    /// One subroutine that LadExSubCreateDialog offers to create: the dialog resets Name to
    /// DefaultName when it is shown and the user may edit it.
    /// </summary>
    public interface ILadExSubCreate
    {
        string Name { get; set; }
        string DefaultName { get; }
    }
}
