// Plain stand-in for the scanner host: no scanner can be had here, so the host offers one source, a
// file import, whose "scan" is the image files the user picks, brought to the asked resolution and
// colour format (0 colour, 1 grayscale, 2 black and white).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Scanner
{
    public static class ScannerHost
    {
        public const string FileImportSource = "File Import Scanner";

        private static readonly int[] mResolutions = { 75, 100, 150, 200, 300, 600 };

        /// <summary>The names of the sources attached.</summary>
        public static List<string> GetSourceNames()
        {
            return new List<string> { FileImportSource };
        }

        /// <summary>The resolutions (dots per inch) the source supports, lowest first.</summary>
        public static List<int> GetResolutions(string aSource)
        {
            return aSource == FileImportSource ? new List<int>(mResolutions) : new List<int>();
        }

        public static int GetDefaultResolution(string aSource)
        {
            return aSource == FileImportSource ? 200 : 0;
        }

        /// <summary>
        /// Acquires the pages from the source; an empty list when the user cancels.
        /// </summary>
        public static List<Bitmap> Acquire(string aSource, int aResolution, int aPalette)
        {
            if (aSource != FileImportSource)
            {
                throw new InvalidOperationException("The scanning source " + aSource + " is not attached");
            }
            List<Bitmap> pages = new List<Bitmap>();
            using (OpenFileDialog dialog = new OpenFileDialog { Title = "Scan: choose the pages", Multiselect = true, Filter = "Images (*.bmp, *.gif, *.jpg, *.jpeg, *.png, *.tif, *.tiff)|*.bmp;*.gif;*.jpg;*.jpeg;*.png;*.tif;*.tiff" })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return pages;
                }
                foreach (string file in dialog.FileNames)
                {
                    using (Image source = Image.FromFile(file))
                    {
                        pages.Add(Convert(source, aResolution, aPalette));
                    }
                }
            }
            return pages;
        }

        /// <summary>
        /// The page at the resolution, in colour, grayscale, or black and white (grayscale cut at the
        /// middle grey).
        /// </summary>
        private static Bitmap Convert(Image aSource, int aResolution, int aPalette)
        {
            Bitmap page = new Bitmap(aSource.Width, aSource.Height, PixelFormat.Format24bppRgb);
            page.SetResolution(aResolution, aResolution);
            using (Graphics g = Graphics.FromImage(page))
            using (ImageAttributes attributes = new ImageAttributes())
            {
                if (aPalette != 0)
                {
                    attributes.SetColorMatrix(new ColorMatrix(new[]
                    {
                        new[] { 0.30f, 0.30f, 0.30f, 0, 0 },
                        new[] { 0.59f, 0.59f, 0.59f, 0, 0 },
                        new[] { 0.11f, 0.11f, 0.11f, 0, 0 },
                        new[] { 0f, 0, 0, 1, 0 },
                        new[] { 0f, 0, 0, 0, 1 }
                    }));
                }
                g.Clear(Color.White);
                g.DrawImage(aSource, new Rectangle(0, 0, aSource.Width, aSource.Height), 0, 0, aSource.Width, aSource.Height, GraphicsUnit.Pixel, attributes);
            }
            if (aPalette == 2)
            {
                Rectangle all = new Rectangle(0, 0, page.Width, page.Height);
                BitmapData data = page.LockBits(all, ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
                byte[] bytes = new byte[data.Stride * data.Height];
                Marshal.Copy(data.Scan0, bytes, 0, bytes.Length);
                for (int i = 0; i < bytes.Length; i++)
                {
                    bytes[i] = bytes[i] < 128 ? (byte)0 : (byte)255;
                }
                Marshal.Copy(bytes, 0, data.Scan0, bytes.Length);
                page.UnlockBits(data);
            }
            return page;
        }
    }
}
