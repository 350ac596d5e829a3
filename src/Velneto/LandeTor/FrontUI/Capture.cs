/*
 * Opens an avicap32 capture window as a child of a control, connects it to capture driver 0, asks
 * for a picture format and turns on a scaled preview. Dispose disconnects the driver and destroys
 * the window. The window handle mWindow is the only state: zero means nothing is open.
 * InitializeCapture always disposes any earlier window first, and Dispose may be called any number
 * of times. Every setting is a window message sent after the driver connect has succeeded.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Velneto.LandeTor.Logging;

namespace Velneto.LandeTor.FrontUI
{
    /// <summary>
    /// Live webcam preview inside a control, through the Windows video capture window
    /// (avicap32, first capture driver). The picture is grabbed from the screen by the crop
    /// window, so only the preview is needed here.
    /// </summary>
    public class Capture : IDisposable
    {
        private const int WS_CHILD = 0x40000000;
        private const int WS_VISIBLE = 0x10000000;
        private const int WM_CAP_START = 0x400;
        private const int WM_CAP_DRIVER_CONNECT = WM_CAP_START + 10;
        private const int WM_CAP_DRIVER_DISCONNECT = WM_CAP_START + 11;
        private const int WM_CAP_SET_VIDEOFORMAT = WM_CAP_START + 45;
        private const int WM_CAP_SET_PREVIEW = WM_CAP_START + 50;
        private const int WM_CAP_SET_PREVIEWRATE = WM_CAP_START + 52;
        private const int WM_CAP_SET_SCALE = WM_CAP_START + 53;

        [StructLayout(LayoutKind.Sequential)]
        private struct BITMAPINFOHEADER
        {
            public int biSize;
            public int biWidth;
            public int biHeight;
            public short biPlanes;
            public short biBitCount;
            public int biCompression;
            public int biSizeImage;
            public int biXPelsPerMeter;
            public int biYPelsPerMeter;
            public int biClrUsed;
            public int biClrImportant;
        }

        [DllImport("avicap32.dll", CharSet = CharSet.Unicode, EntryPoint = "capCreateCaptureWindowW")]
        private static extern IntPtr capCreateCaptureWindow(string lpszWindowName, int dwStyle, int x, int y, int nWidth, int nHeight, IntPtr hWndParent, int nID);

        [DllImport("user32.dll", EntryPoint = "SendMessageW")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "SendMessageW")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref BITMAPINFOHEADER lParam);

        [DllImport("user32.dll")]
        private static extern bool DestroyWindow(IntPtr hWnd);

        private IntPtr mWindow = IntPtr.Zero;

        /// <summary>
        /// Starts the preview of the first camera in aDisplay at the given resolution and depth.
        /// </summary>
        public void InitializeCapture(int aWidth, int aHeight, short aBitsPerPixel, Control aDisplay)
        {
            Dispose();
            // The window covers the whole control at the control's size at this moment. Nothing
            // here resizes it later with the control.
            mWindow = capCreateCaptureWindow("RIS webcam", WS_CHILD | WS_VISIBLE, 0, 0, aDisplay.Width, aDisplay.Height, aDisplay.Handle, 0);
            // A zero handle, or a zero reply to the connect message (wParam 0 selects the first
            // driver), means no camera could be opened. The half-made window is destroyed before
            // the exception is thrown.
            if (mWindow == IntPtr.Zero || SendMessage(mWindow, WM_CAP_DRIVER_CONNECT, IntPtr.Zero, IntPtr.Zero) == IntPtr.Zero)
            {
                Dispose();
                throw new InvalidOperationException("No webcam could be opened.");
            }
            // biSizeImage example: 640 x 480 at 24 bits gives 640*480*24/8 = 921,600 bytes. The
            // product is taken in int before the division.
            BITMAPINFOHEADER wFormat = new BITMAPINFOHEADER
            {
                biSize = Marshal.SizeOf(typeof(BITMAPINFOHEADER)),
                biWidth = aWidth,
                biHeight = aHeight,
                biPlanes = 1,
                biBitCount = aBitsPerPixel,
                biSizeImage = aWidth * aHeight * aBitsPerPixel / 8
            };
            // wParam carries the structure's size and lParam points at the structure. A zero reply
            // means the driver rejected the format.
            if (SendMessage(mWindow, WM_CAP_SET_VIDEOFORMAT, (IntPtr)wFormat.biSize, ref wFormat) == IntPtr.Zero)
            {
                // The driver keeps its own format; the preview is scaled into the control.
                Logger.Log(Logger.Level.LEVEL2, "Webcam refused format " + aWidth + "x" + aHeight + "x" + aBitsPerPixel);
            }
            // wParam 1 turns scaling on, so the picture is stretched to the window's size.
            SendMessage(mWindow, WM_CAP_SET_SCALE, (IntPtr)1, IntPtr.Zero);
            // The preview rate is given in milliseconds: 66 ms is about 15 frames a second.
            SendMessage(mWindow, WM_CAP_SET_PREVIEWRATE, (IntPtr)66, IntPtr.Zero);
            // Preview is switched on last, after scale and rate are in place.
            SendMessage(mWindow, WM_CAP_SET_PREVIEW, (IntPtr)1, IntPtr.Zero);
        }

        public void Dispose()
        {
            if (mWindow != IntPtr.Zero)
            {
                // The driver is disconnected before its window is destroyed. Setting mWindow back
                // to zero makes a second call do nothing.
                SendMessage(mWindow, WM_CAP_DRIVER_DISCONNECT, IntPtr.Zero, IntPtr.Zero);
                DestroyWindow(mWindow);
                mWindow = IntPtr.Zero;
            }
        }
    }
}
