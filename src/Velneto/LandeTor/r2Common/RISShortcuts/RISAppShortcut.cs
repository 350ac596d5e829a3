/*
 * Holds a key combination as three modifier flags and a key name. It renders the combination as
 * text, with the modifiers in fixed Ctrl, Alt, Shift order joined by plus signs.
 */
using System.Collections.Generic;

namespace Velneto.LandeTor.r2Common.RISShortcuts
{
    /// <summary>
    /// A key combination as shown to the user ("Ctrl+Shift+S").
    /// </summary>
    public class RISAppShortcut
    {
        public RISAppShortcut(bool aCtrl, bool aAlt, bool aShift, string aKey)
        {
            Ctrl = aCtrl;
            Alt = aAlt;
            Shift = aShift;
            // A null key becomes empty, so ToString can safely test its length.
            Key = aKey ?? string.Empty;
        }

        public bool Ctrl { get; private set; }

        public bool Alt { get; private set; }

        public bool Shift { get; private set; }

        public string Key { get; private set; }

        public override string ToString()
        {
            List<string> parts = new List<string>();
            if (Ctrl)
            {
                parts.Add("Ctrl");
            }
            if (Alt)
            {
                parts.Add("Alt");
            }
            if (Shift)
            {
                parts.Add("Shift");
            }
            // Without a key, only the modifiers appear: Ctrl and Shift give "Ctrl+Shift", and all
            // flags false with no key give an empty string.
            if (Key.Length > 0)
            {
                parts.Add(Key);
            }
            return string.Join("+", parts.ToArray());
        }
    }
}
