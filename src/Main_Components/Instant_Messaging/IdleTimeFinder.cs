/*
 * Reports the milliseconds since the session's last keyboard or mouse input by subtracting the
 * Windows last-input tick count from the current tick count.
 */
using System;
using System.Runtime.InteropServices;

namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging
{
    public class IdleTimeFinder
    {
        [DllImport("User32.dll")]
        private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);
        [DllImport("Kernel32.dll")]
        private static extern uint GetLastError();
        public static uint GetIdleTime()
        {
            LASTINPUTINFO lastInPut = new LASTINPUTINFO();
            lastInPut.cbSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(lastInPut);
            GetLastInputInfo(ref lastInPut);
            // Both operands are uint, so the unchecked subtraction stays correct even after the
            // tick counter wraps around.
            return ((uint)Environment.TickCount - lastInPut.dwTime);
        }
    }
}
