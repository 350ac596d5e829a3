using Velneto.LandeTor.ReportingController;

namespace Velneto.LandeTor.r2SmControl
{
    /// <summary>
    /// The state of the speech recognition session that screens must respect: while it records,
    /// the user may not switch tabs or leave the report.
    /// </summary>
    public static class speechMagicInterface
    {
        /// <summary>
        /// True while the recorder records in speech recognition mode.
        /// </summary>
        public static bool IsRecordingOn
        {
            get
            {
                ReportingDirector director = ReportingDirector.getInstance();
                bool speechMode = director.reportingMode == ReportingDirector.ReportingMode.SpeechMagic
                    || director.reportingMode == ReportingDirector.ReportingMode.NuanceVR;
                return speechMode && director.SoundRecorder != null && director.SoundRecorder.isRecording;
            }
        }
    }
}
