namespace Velneto.LandeTor.UI.Main_Components.Screen_Patient
{
    /// <summary>
    /// The patient frame's toolbar, known to the shell's toolbar layout by its key.
    /// </summary>
    public static class FramePatient
    {
        public const string Toolbar_Key = "FramePatientToolbar";
    }
}
