/*
 * Answers whether a given key is down. On Windows each query asks the system directly. Elsewhere
 * Shift, Ctrl and Alt come from WinForms' modifier state, and other keys come from a set that one
 * application-wide message filter fills from key-down and key-up messages. That set fills only
 * after getInstance has registered the filter. EvaluateKeysPressed separately turns a key event
 * into the parts of a shortcut name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Velneto.LandeTor.r2Common.Utils
{
    /// <summary>
    /// Which keys are held down now. On Windows the system is asked; elsewhere the modifier keys
    /// come from WinForms and the other keys from the key messages seen since the first use.
    /// </summary>
    public class Keyboard : IMessageFilter
    {
        /// <summary>Virtual key codes of the keys that are asked about.</summary>
        public enum VirtualKeyStates
        {
            VK_SHIFT = 0x10,
            VK_CONTROL = 0x11,
            VK_MENU = 0x12,
            VK_SPACE = 0x20,
            VK_LEFT = 0x25,
            VK_UP = 0x26,
            VK_RIGHT = 0x27,
            VK_DOWN = 0x28,
            VK_LSHIFT = 0xA0,
            VK_RSHIFT = 0xA1
        }

        /// <summary>
        /// The SYS variants arrive while Alt is held, so they are tracked too or Alt combinations
        /// would be missed.
        /// </summary>
        private const int WM_KEYDOWN = 0x100, WM_KEYUP = 0x101, WM_SYSKEYDOWN = 0x104, WM_SYSKEYUP = 0x105;

        private static Keyboard mInstance;
        private static readonly object mLock = new object();
        private readonly HashSet<int> mKeysDown = new HashSet<int>();

        [DllImport("user32.dll")]
        private static extern short GetKeyState(int nVirtKey);

        /// <summary>
        /// Creates the single instance under the lock and registers it as a message filter exactly
        /// once.
        /// </summary>
        public static Keyboard getInstance()
        {
            lock (mLock)
            {
                if (mInstance == null)
                {
                    mInstance = new Keyboard();
                    Application.AddMessageFilter(mInstance);
                }
                return mInstance;
            }
        }

        public bool PreFilterMessage(ref Message m)
        {
            // The virtual key code sits in the low 16 bits of WParam; going through long keeps the
            // cast valid for 64-bit pointers.
            int key = (int)((long)m.WParam & 0xFFFF);
            if (m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN)
            {
                mKeysDown.Add(key);
            }
            else if (m.Msg == WM_KEYUP || m.Msg == WM_SYSKEYUP)
            {
                mKeysDown.Remove(key);
            }
            // Returning false lets every message continue to its control; the filter only watches.
            return false;
        }

        public static bool IsKeyPressed(VirtualKeyStates aKey)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                // The high bit of GetKeyState's result is set while the key is down.
                return (GetKeyState((int)aKey) & 0x8000) != 0;
            }
            Keys modifiers = Control.ModifierKeys;
            switch (aKey)
            {
                case VirtualKeyStates.VK_CONTROL:
                    return (modifiers & Keys.Control) != 0;
                case VirtualKeyStates.VK_MENU:
                    return (modifiers & Keys.Alt) != 0;
                case VirtualKeyStates.VK_SHIFT:
                case VirtualKeyStates.VK_LSHIFT:
                case VirtualKeyStates.VK_RSHIFT:
                    return (modifiers & Keys.Shift) != 0;
                default:
                    // Calling getInstance here registers the filter on first use, so a key already
                    // held before that is reported as up until it is pressed again.
                    return getInstance().mKeysDown.Contains((int)aKey);
            }
        }

        /// <summary>
        /// The parts of the key combination being pressed, as shortcuts are written
        /// ("Ctrl", "Alt", "Shift", then the key, e.g. "F7").
        /// </summary>
        public List<string> EvaluateKeysPressed(Keys aKeyCode)
        {
            List<string> parts = new List<string>();
            Keys modifiers = Control.ModifierKeys;
            if ((modifiers & Keys.Control) != 0)
            {
                parts.Add("Ctrl");
            }
            if ((modifiers & Keys.Alt) != 0)
            {
                parts.Add("Alt");
            }
            if ((modifiers & Keys.Shift) != 0)
            {
                parts.Add("Shift");
            }
            // KeyCode strips the modifier bits, and the modifier parts come from the current
            // ModifierKeys instead. Ctrl+Shift+F7 gives Ctrl, Shift, F7, while pressing only Ctrl
            // gives just Ctrl, since ControlKey itself is skipped.
            Keys key = aKeyCode & Keys.KeyCode;
            if (key != Keys.ControlKey && key != Keys.ShiftKey && key != Keys.Menu && key != Keys.None)
            {
                parts.Add(key.ToString());
            }
            return parts;
        }
    }
}
