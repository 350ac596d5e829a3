/*
 * Plays one wave file through System.Media.SoundPlayer and tracks the position by the clock
 * instead of reading it from the player. While the system is Playing, Position is the stored
 * offset plus the time elapsed since play started or since the last seek, capped at a Length
 * parsed from the file's RIFF header on every read. Open replaces the file and resets the offset.
 * Stop freezes the offset. Close stops playback and disposes the player. Every state change goes
 * through SetState, which keeps PreviousState. Recording always fails, and WriteRecovery copies
 * the current file.
 */
using System;
using System.IO;
using System.Media;

namespace Velneto.LandeTor.DictationControl
{
    /// <summary>
    /// Stand-in for the dictation recorder host: it plays the dictation's wave file through the
    /// system's sound player and keeps the position, but this workstation has no recording device,
    /// so recording is refused.
    /// </summary>
    public class WaveRecordingSystem : IRecordingSystem
    {
        /// <summary>
        /// Created on the first Play and reused until Close disposes it. Because Open calls Close,
        /// a new file always gets a new player.
        /// </summary>
        private SoundPlayer mPlayer;
        private string mFileName;
        /// <summary>
        /// The clock time when playing started or when the last seek happened. Position measures
        /// elapsed time from this moment.
        /// </summary>
        private DateTime mPlayStarted;
        /// <summary>
        /// The offset in milliseconds that the elapsed time is added to. It is set by Open, Stop
        /// and seekToPos.
        /// </summary>
        private long mPosition;
        private IRecordingSystem.RecordingState mState = IRecordingSystem.RecordingState.Stopped;

        public event IRecordingSystem.RecordingSystemEvents OnPlay;

        public event IRecordingSystem.RecordingSystemEvents OnRecord;

        public event IRecordingSystem.RecordingSystemEvents OnStop;

        public IRecordingSystem.RecordingState State
        {
            get { return mState; }
        }

        public IRecordingSystem.RecordingState PreviousState { get; private set; }

        public int WindingSpeed { get; set; }

        public long Length
        {
            get { return WaveLength(mFileName); }
        }

        public long Position
        {
            get
            {
                // For example, an offset of 2000 with play started 1500 ms ago gives 3500. If
                // Length is 3000, the result is capped at 3000. Each read parses the file again
                // through Length.
                long wPosition = mState == IRecordingSystem.RecordingState.Playing ? mPosition + (long)(DateTime.Now - mPlayStarted).TotalMilliseconds : mPosition;
                return Math.Min(wPosition, Length);
            }
        }

        public void Open(string aFileName)
        {
            Close();
            mFileName = aFileName;
            mPosition = 0;
        }

        public void Close()
        {
            Stop();
            if (mPlayer != null)
            {
                mPlayer.Dispose();
                mPlayer = null;
            }
            mFileName = null;
        }

        public bool Play()
        {
            // Play starts only from the Stopped state with an existing file. Otherwise it returns
            // false and leaves the state unchanged.
            if (mState != IRecordingSystem.RecordingState.Stopped || string.IsNullOrEmpty(mFileName) || !File.Exists(mFileName))
            {
                return false;
            }
            try
            {
                if (mPlayer == null)
                {
                    mPlayer = new SoundPlayer(mFileName);
                }
                // SoundPlayer.Play plays asynchronously, so this call returns at once and the
                // clock stands in for the player's progress. A failure to load or play also
                // returns false with no state change.
                mPlayer.Play();
            }
            catch (Exception)
            {
                return false;
            }
            mPlayStarted = DateTime.Now;
            // The state becomes Playing before OnPlay is raised, so handlers already see the new
            // state.
            SetState(IRecordingSystem.RecordingState.Playing);
            if (OnPlay != null)
            {
                OnPlay();
            }
            return true;
        }

        public bool Record()
        {
            // no audio input on this workstation
            return false;
        }

        public void Stop()
        {
            // Stopping while already stopped does nothing and raises no OnStop.
            if (mState == IRecordingSystem.RecordingState.Stopped)
            {
                return;
            }
            // The position must be saved before the state changes, because Position adds elapsed
            // time only while the state is Playing.
            mPosition = Position;
            if (mPlayer != null)
            {
                mPlayer.Stop();
            }
            SetState(IRecordingSystem.RecordingState.Stopped);
            if (OnStop != null)
            {
                OnStop();
            }
        }

        public void seekToPos(long aPosition, string aAlias)
        {
            // The position is clamped to the range 0 to Length. For example, with a length of
            // 60000, a seek to 75000 becomes 60000 and a seek to -5 becomes 0.
            mPosition = Math.Max(0, Math.Min(aPosition, Length));
            // Resetting the start time makes a running play count elapsed time from the seek
            // point, not from the original start.
            mPlayStarted = DateTime.Now;
        }

        public bool WriteRecovery(string aRecoveryDir)
        {
            if (string.IsNullOrEmpty(mFileName) || !File.Exists(mFileName))
            {
                return false;
            }
            // CreateDirectory does nothing when the folder already exists. The copy keeps the file
            // name and overwrites an earlier copy, and copy errors are not caught.
            Directory.CreateDirectory(aRecoveryDir);
            File.Copy(mFileName, Path.Combine(aRecoveryDir, Path.GetFileName(mFileName)), true);
            return true;
        }

        private void SetState(IRecordingSystem.RecordingState aState)
        {
            PreviousState = mState;
            mState = aState;
        }

        /// <summary>
        /// Milliseconds of audio in a RIFF wave file (its data size over its byte rate), 0 when the
        /// file is missing or not a wave file.
        /// </summary>
        internal static long WaveLength(string aFileName)
        {
            if (string.IsNullOrEmpty(aFileName) || !File.Exists(aFileName))
            {
                return 0;
            }
            try
            {
                using (BinaryReader wReader = new BinaryReader(File.OpenRead(aFileName)))
                {
                    if (new string(wReader.ReadChars(4)) != "RIFF")
                    {
                        return 0;
                    }
                    // Skips the RIFF size field; chunks are walked one by one instead.
                    wReader.ReadInt32();
                    if (new string(wReader.ReadChars(4)) != "WAVE")
                    {
                        return 0;
                    }
                    int wByteRate = 0;
                    // The loop continues only while a full 8-byte chunk header (id and size) is
                    // left in the file.
                    while (wReader.BaseStream.Position + 8 <= wReader.BaseStream.Length)
                    {
                        string wChunk = new string(wReader.ReadChars(4));
                        int wSize = wReader.ReadInt32();
                        if (wChunk == "fmt ")
                        {
                            // The first three fields of the fmt chunk are skipped: format tag,
                            // channel count and sample rate. The fourth field, the byte rate, is
                            // kept.
                            wReader.ReadInt16();
                            wReader.ReadInt16();
                            wReader.ReadInt32();
                            wByteRate = wReader.ReadInt32();
                            // 12 bytes of the chunk body have been read, so the rest of the chunk
                            // is skipped.
                            wReader.BaseStream.Seek(wSize - 12, SeekOrigin.Current);
                        }
                        else if (wChunk == "data")
                        {
                            // The cast to long comes before multiplying by 1000, so large data
                            // sizes do not overflow int. For example, 441000 bytes at a rate of
                            // 176400 gives 2500 ms. A data chunk seen before any fmt chunk gives
                            // 0.
                            return wByteRate == 0 ? 0 : (long)wSize * 1000 / wByteRate;
                        }
                        else
                        {
                            // Chunks other than fmt and data are skipped by their stated size.
                            wReader.BaseStream.Seek(wSize, SeekOrigin.Current);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // unreadable file: no audio
            }
            return 0;
        }
    }
}
