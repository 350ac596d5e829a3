namespace Velneto.LandeTor.r2Common.Utils
{
    /// <summary>
    /// Which of a patient's folders a loan or move takes: all, one chosen, or the newest. The
    /// second spellings are the same modes.
    /// </summary>
    public enum FOLDER_SELECTION_MODE
    {
        ALL_FOLDERS = 0,
        ONE_FOLDERS = 1,
        NEWEST_FOLDER = 2,
        ALLFOLDERS = ALL_FOLDERS,
        SINGLE = ONE_FOLDERS,
        NEWESTFOLDER = NEWEST_FOLDER
    }
}
