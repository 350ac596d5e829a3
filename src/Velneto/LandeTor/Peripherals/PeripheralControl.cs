using System;
using Velneto.LandeTor.DictationControl;

namespace Velneto.LandeTor.Peripherals
{
    /// <summary>
    /// The dictation microphone (SpeechMike): its play, record and stop buttons drive the recorder
    /// it is connected to, and its four function buttons raise the OnFunctionN_Pressed events.
    /// No microphone is attached to this workstation, so no button is ever pressed.
    /// </summary>
    public static class PeripheralControl
    {
        public static event EventHandler OnFunction1_Pressed;
        public static event EventHandler OnFunction2_Pressed;
        public static event EventHandler OnFunction3_Pressed;
        public static event EventHandler OnFunction4_Pressed;

        /// <summary>
        /// The recorder the microphone drives, or null.
        /// </summary>
        public static SoundRecorder ConnectedRecorder { get; private set; }

        public static void Connect(SoundRecorder aRecorder)
        {
            ConnectedRecorder = aRecorder;
        }

        public static void Disconnect()
        {
            ConnectedRecorder = null;
        }
    }
}
