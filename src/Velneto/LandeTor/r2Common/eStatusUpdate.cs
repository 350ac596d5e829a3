namespace Velneto.LandeTor.r2Common
{
    /// <summary>
    /// The panels of the shell's status bar, by what they show.
    /// </summary>
    public enum eStatusUpdate
    {
        Status = 0,
        Thread = 1,
        Command = 2,
        DataUpdate = 3
    }
}
