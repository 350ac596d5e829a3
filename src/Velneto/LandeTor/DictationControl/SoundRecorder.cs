using System;
using System.IO;

namespace Velneto.LandeTor.DictationControl
{
    /// <summary>
    /// One study's dictation: the wave file it plays and records through its recording system,
    /// under the study's alias (its PPS key), with the rights the form grants (record, append,
    /// overwrite) and a lock while someone else holds the study.
    /// </summary>
    public class SoundRecorder
    {
        public delegate void UpdateEventHandler(object sender, int e);

        private IRecordingSystem mRecordingSystem;
        private long mOpenedLength;
        private DateTime mOpenedWriteTime;

        /// <summary>
        /// Raised with the dictation's length in seconds when the recorder is updated.
        /// </summary>
        public event UpdateEventHandler Updated;

        public SoundRecorder()
        {
            allowRecording = true;
            allowAppending = true;
            allowOverwritting = true;
        }

        public IRecordingSystem recordingSystem
        {
            get { return mRecordingSystem; }
            set
            {
                if (mRecordingSystem != null && mRecordingSystem != value)
                {
                    mRecordingSystem.Close();
                }
                mRecordingSystem = value;
                if (mRecordingSystem != null && !string.IsNullOrEmpty(filename))
                {
                    mRecordingSystem.Open(filename);
                }
            }
        }

        public SoundRecorderUI SoundRecorderUI { get; set; }

        public string filename { get; private set; }

        public string alias { get; private set; }

        public bool allowRecording { get; set; }

        public bool allowAppending { get; set; }

        public bool allowOverwritting { get; set; }

        public bool Locked { get; set; }

        /// <summary>
        /// Whether a seek while playing goes on playing from the new position.
        /// </summary>
        public bool resumePlayOnSeek { get; set; }

        /// <summary>
        /// The study the dictation is active for in the speech system, null when none.
        /// </summary>
        public string ActiveDictationAlias { get; private set; }

        public bool isPlaying
        {
            get { return mRecordingSystem != null && mRecordingSystem.State == IRecordingSystem.RecordingState.Playing; }
        }

        public bool isRecording
        {
            get { return mRecordingSystem != null && mRecordingSystem.State == IRecordingSystem.RecordingState.Recording; }
        }

        /// <summary>
        /// Recording paused, waiting to go on; this recorder has no standby.
        /// </summary>
        public bool isRecordInStandBy
        {
            get { return false; }
        }

        /// <summary>
        /// Length of the dictation in milliseconds.
        /// </summary>
        public long streamLength
        {
            get { return WaveRecordingSystem.WaveLength(filename); }
        }

        public void open(string aFileName, string aAlias)
        {
            filename = aFileName;
            alias = aAlias;
            mOpenedLength = streamLength;
            mOpenedWriteTime = File.Exists(aFileName) ? File.GetLastWriteTimeUtc(aFileName) : DateTime.MinValue;
            if (mRecordingSystem != null)
            {
                mRecordingSystem.Open(aFileName);
            }
            update();
        }

        /// <summary>
        /// Stops and lets go of the file when it is the one open under the alias.
        /// </summary>
        public void close(string aAlias)
        {
            if (aAlias != null && alias != null && aAlias != alias)
            {
                return;
            }
            if (mRecordingSystem != null)
            {
                mRecordingSystem.Close();
            }
            filename = null;
            alias = null;
        }

        /// <summary>
        /// Empties the recorder: the file stays on disk for the caller to delete.
        /// </summary>
        public void clear()
        {
            if (mRecordingSystem != null)
            {
                mRecordingSystem.Close();
            }
            filename = null;
            mOpenedLength = 0;
            mOpenedWriteTime = DateTime.MinValue;
            update();
        }

        /// <summary>
        /// Finishes what is in progress so the file on disk is complete; the seconds recorded come
        /// back in aLinesRecorded.
        /// </summary>
        public bool save(ref long aLinesRecorded, ref string aErrorMessage)
        {
            if (mRecordingSystem != null)
            {
                mRecordingSystem.Stop();
            }
            aLinesRecorded = streamLength / 1000;
            mOpenedLength = streamLength;
            mOpenedWriteTime = File.Exists(filename) ? File.GetLastWriteTimeUtc(filename) : DateTime.MinValue;
            return true;
        }

        public void update()
        {
            if (Updated != null)
            {
                Updated(this, (int)(streamLength / 1000));
            }
            if (SoundRecorderUI != null)
            {
                SoundRecorderUI.RefreshState();
            }
        }

        /// <summary>
        /// Whether the file changed since it was opened or saved.
        /// </summary>
        public bool isDirty()
        {
            return isAudioChanged();
        }

        public bool isAudioChanged()
        {
            if (string.IsNullOrEmpty(filename))
            {
                return false;
            }
            DateTime wWriteTime = File.Exists(filename) ? File.GetLastWriteTimeUtc(filename) : DateTime.MinValue;
            return streamLength != mOpenedLength || wWriteTime != mOpenedWriteTime;
        }

        public void ActivateDictation(string aAlias, decimal aStatusKey, string aUser)
        {
            ActiveDictationAlias = aAlias;
        }

        public void DeactivateDictation()
        {
            if (mRecordingSystem != null)
            {
                mRecordingSystem.Stop();
            }
            ActiveDictationAlias = null;
        }

        public bool Play()
        {
            return !Locked && mRecordingSystem != null && mRecordingSystem.Play();
        }

        public bool Record()
        {
            if (Locked || !allowRecording || mRecordingSystem == null)
            {
                return false;
            }
            if (streamLength > 0 && !allowAppending && !allowOverwritting)
            {
                return false;
            }
            return mRecordingSystem.Record();
        }

        public void Stop()
        {
            if (mRecordingSystem != null)
            {
                mRecordingSystem.Stop();
            }
            update();
        }
    }
}
