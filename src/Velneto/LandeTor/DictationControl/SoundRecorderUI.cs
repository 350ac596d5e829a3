/*
 * Builds the dictation panel around one SoundRecorder and keeps it in step with that recorder by
 * polling. The Play and Record buttons call the recorder and then refresh at once. A 500 ms timer
 * calls RefreshState, which reads length and position, sets the track bar, the time label and
 * which buttons are enabled, and stops playback at the end. The track bar counts whole seconds,
 * while the recorder counts milliseconds. RefreshState may be called from any thread, because off
 * the UI thread it posts itself back with BeginInvoke.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Velneto.LandeTor.DictationControl
{
    /// <summary>
    /// The dictation panel of a study: play, record and stop buttons, the position track bar and
    /// the length of the dictation, over one SoundRecorder.
    /// </summary>
    public class SoundRecorderUI : UserControl
    {
        private readonly SoundRecorder mSoundRecorder = new SoundRecorder();
        private readonly Button mPlay = new Button();
        private readonly Button mRecord = new Button();
        private readonly Button mStop = new Button();
        private readonly TrackBar mTrackBar = new TrackBar();
        private readonly Label mLength = new Label();
        private readonly Timer mTimer = new Timer();

        public SoundRecorderUI()
        {
            // The recorder is given this control as its SoundRecorderUI.
            mSoundRecorder.SoundRecorderUI = this;
            FlowLayoutPanel wButtons = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            foreach (Button wButton in new[] { mPlay, mRecord, mStop })
            {
                wButton.AutoSize = true;
                wButtons.Controls.Add(wButton);
            }
            mPlay.Text = "Play";
            mRecord.Text = "Record";
            mStop.Text = "Stop";
            wButtons.Controls.Add(mLength);
            mLength.AutoSize = true;
            mLength.Margin = new Padding(6, 8, 3, 3);
            mTrackBar.Dock = DockStyle.Top;
            mTrackBar.TickStyle = TickStyle.None;
            // Both controls dock Top, and Windows Forms docks the last-added control first. The
            // button strip therefore sits above the track bar.
            Controls.Add(mTrackBar);
            Controls.Add(wButtons);
            // Refreshing right after Play updates the buttons at once instead of waiting up to 500
            // ms for the timer.
            mPlay.Click += (s, e) => { mSoundRecorder.Play(); RefreshState(); };
            mRecord.Click += (s, e) =>
            {
                // A false return from Record means no recording started; the user is told, and the
                // buttons are refreshed either way.
                if (!mSoundRecorder.Record())
                {
                    MessageBox.Show(this, "Recording is not available on this workstation.", "Dictation");
                }
                RefreshState();
            };
            // Stop triggers no refresh here; the next timer tick updates the buttons within 500
            // ms.
            mStop.Click += (s, e) => mSoundRecorder.Stop();
            mTrackBar.Scroll += (s, e) =>
            {
                if (mSoundRecorder.recordingSystem != null)
                {
                    // Track bar units are seconds, so the value is multiplied by 1000 to give
                    // milliseconds. For example, 12 seeks to 12000. Nothing happens while the
                    // recorder has no recording system.
                    mSoundRecorder.recordingSystem.seekToPos(mTrackBar.Value * 1000L, mSoundRecorder.alias);
                }
            };
            // A Windows Forms Timer raises Tick on the UI thread. The polling therefore runs on
            // the same thread as the controls.
            mTimer.Interval = 500;
            mTimer.Tick += (s, e) => RefreshState();
            mTimer.Start();
            ShowTrackbar = true;
        }

        public SoundRecorder SoundRecorder
        {
            get { return mSoundRecorder; }
        }

        public bool ShowTrackbar
        {
            get { return mTrackBar.Visible; }
            set { mTrackBar.Visible = value; }
        }

        /// <summary>
        /// Whether releasing the (foot pedal or mike) play button stops playing.
        /// </summary>
        public bool stopOnPlayReleased { get; set; }

        public bool stopOnRecReleased { get; set; }

        public Color backColorPLUS
        {
            get { return BackColor; }
            set { BackColor = value; }
        }

        /// <summary>
        /// Colour of the microphone status indicator (the length label).
        /// </summary>
        public Color mikeStatusColor
        {
            get { return mLength.BackColor; }
            set { mLength.BackColor = value; }
        }

        /// <summary>
        /// Reads the recorder's state, turns milliseconds into whole seconds for the track bar, and
        /// enables buttons only for actions valid in that state.
        /// </summary>
        internal void RefreshState()
        {
            // The timer or a posted BeginInvoke can still arrive after the control is disposed, so
            // nothing is touched then.
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)RefreshState);
                return;
            }
            long wLength = mSoundRecorder.streamLength;
            long wPosition = mSoundRecorder.recordingSystem == null ? 0 : mSoundRecorder.recordingSystem.Position;
            // Maximum is at least 1, so a zero-length stream still gives a valid range. For
            // example, a length of 65400 ms gives a maximum of 65.
            mTrackBar.Maximum = (int)Math.Max(1, wLength / 1000);
            // Value is capped at Maximum, because TrackBar throws when Value is out of range. For
            // example, a position of 12800 ms gives 12.
            mTrackBar.Value = (int)Math.Min(mTrackBar.Maximum, wPosition / 1000);
            // mm is the minutes component of the TimeSpan, so 12800 and 65400 show as "00:12 /
            // 01:05". Hours are not shown.
            mLength.Text = string.Format("{0:mm\\:ss} / {1:mm\\:ss}", TimeSpan.FromMilliseconds(wPosition), TimeSpan.FromMilliseconds(wLength));
            // A dictation counts as open only with a file name and while the recorder is not
            // Locked. Play and Record both need that, and both need the recorder idle.
            bool wOpen = !string.IsNullOrEmpty(mSoundRecorder.filename) && !mSoundRecorder.Locked;
            mPlay.Enabled = wOpen && wLength > 0 && !mSoundRecorder.isPlaying && !mSoundRecorder.isRecording;
            mRecord.Enabled = wOpen && mSoundRecorder.allowRecording && !mSoundRecorder.isPlaying && !mSoundRecorder.isRecording;
            mStop.Enabled = mSoundRecorder.isPlaying || mSoundRecorder.isRecording;
            // Playback is stopped once the position reaches the length, so Stop is enabled only
            // while sound is actually left to play.
            if (mSoundRecorder.isPlaying && wPosition >= wLength)
            {
                mSoundRecorder.Stop();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposing the timer stops the ticks that would otherwise keep calling
                // RefreshState.
                mTimer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
