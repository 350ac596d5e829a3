namespace Velneto.LandeTor.DictationControl
{
    /// <summary>
    /// The audio engine behind a sound recorder: it plays and records one dictation file and
    /// tells its listeners when it starts playing, starts recording or stops.
    /// </summary>
    public interface IRecordingSystem
    {
        delegate void RecordingSystemEvents();

        enum RecordingState
        {
            Stopped,
            Playing,
            Recording
        }

        event RecordingSystemEvents OnPlay;

        event RecordingSystemEvents OnRecord;

        event RecordingSystemEvents OnStop;

        RecordingState State { get; }

        /// <summary>
        /// The state before the current one, so a stop handler can tell what ended.
        /// </summary>
        RecordingState PreviousState { get; }

        /// <summary>
        /// Seconds that rewind and fast forward move.
        /// </summary>
        int WindingSpeed { get; set; }

        /// <summary>
        /// Length of the open file in milliseconds.
        /// </summary>
        long Length { get; }

        /// <summary>
        /// Current position in milliseconds.
        /// </summary>
        long Position { get; }

        void Open(string aFileName);

        void Close();

        bool Play();

        bool Record();

        void Stop();

        void seekToPos(long aPosition, string aAlias);

        /// <summary>
        /// Copies the dictation file into the recovery folder; false when there is nothing to copy.
        /// </summary>
        bool WriteRecovery(string aRecoveryDir);
    }
}
