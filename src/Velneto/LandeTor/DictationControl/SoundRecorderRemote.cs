using System.Windows.Forms;

namespace Velneto.LandeTor.DictationControl
{
    /// <summary>
    /// A second set of play and stop buttons, on another panel of the form, that drives the
    /// dictation panel it is given.
    /// </summary>
    public class SoundRecorderRemote : UserControl
    {
        private readonly Button mPlay = new Button { Text = "Play", AutoSize = true };
        private readonly Button mStop = new Button { Text = "Stop", AutoSize = true };

        public SoundRecorderRemote()
        {
            FlowLayoutPanel wButtons = new FlowLayoutPanel { Dock = DockStyle.Fill };
            wButtons.Controls.Add(mPlay);
            wButtons.Controls.Add(mStop);
            Controls.Add(wButtons);
            mPlay.Click += (s, e) =>
            {
                if (DictationControl != null)
                {
                    DictationControl.SoundRecorder.Play();
                }
            };
            mStop.Click += (s, e) =>
            {
                if (DictationControl != null)
                {
                    DictationControl.SoundRecorder.Stop();
                }
            };
        }

        /// <summary>
        /// The dictation panel these buttons drive; null disconnects them.
        /// </summary>
        public SoundRecorderUI DictationControl { get; set; }
    }
}
