namespace Velneto.LandeTor.UI.Main_Components.Screen_Patient.MassSchedule
{
    /// <summary>
    /// The mass scheduling toolbar of the patient screen, known to the shell's toolbar layout by
    /// its key.
    /// </summary>
    public static class MassSchedulingToolbar
    {
        public const string KEY_MassSchedToolBar = "MassSchedToolBar";
    }
}
