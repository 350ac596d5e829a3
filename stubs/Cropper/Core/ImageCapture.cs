// Stand-in for Cropper's ImageCapture: takes a region of the screen and writes it, in every registered
// output format, into the configured output folder (with a thumbnail when thumbnails are on).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

namespace Fusion8.Cropper.Core
{
    public class ImageCapture
    {
        private static readonly ImageOutputFormatCollection sImageOutputs = new ImageOutputFormatCollection();
        private static int sCounter;

        public static ImageOutputFormatCollection ImageOutputs
        {
            get { return sImageOutputs; }
        }

        /// <summary>
        /// The format of this capture; when not set, every registered output format is written.
        /// </summary>
        public IPersistableImageFormat ImageFormat { get; set; }

        /// <summary>
        /// Captures the screen region and returns the files written.
        /// </summary>
        public List<string> Capture(Rectangle screenRegion)
        {
            List<string> written = new List<string>();
            string folder = Configuration.Current.OutputPath;
            if (string.IsNullOrEmpty(folder) || screenRegion.Width <= 0 || screenRegion.Height <= 0)
            {
                return written;
            }
            Directory.CreateDirectory(folder);
            List<IPersistableImageFormat> formats = ImageFormat != null
                ? new List<IPersistableImageFormat> { ImageFormat }
                : new List<IPersistableImageFormat>(sImageOutputs);
            using (Bitmap image = new Bitmap(screenRegion.Width, screenRegion.Height))
            {
                using (Graphics g = Graphics.FromImage(image))
                {
                    g.CopyFromScreen(screenRegion.Location, Point.Empty, screenRegion.Size);
                }
                string baseName = string.Format("CropperCapture[{0}]_{1}", System.Threading.Interlocked.Increment(ref sCounter), DateTime.Now.ToString("yyyyMMddHHmmssfff"));
                foreach (IPersistableImageFormat format in formats)
                {
                    if (Configuration.Current.IsThumbnailed)
                    {
                        string thumbnailName = Path.Combine(folder, baseName + "Thumbnail." + format.Extension);
                        using (Image thumbnail = MakeThumbnail(image, Configuration.Current.MaxThumbnailSize))
                        {
                            format.Save(thumbnail, thumbnailName);
                        }
                        written.Add(thumbnailName);
                    }
                    string fileName = Path.Combine(folder, baseName + "." + format.Extension);
                    format.Save(image, fileName);
                    written.Add(fileName);
                }
            }
            return written;
        }

        private static Image MakeThumbnail(Image image, Size maxSize)
        {
            double ratio = Math.Min(1.0, Math.Min((double)maxSize.Width / image.Width, (double)maxSize.Height / image.Height));
            Bitmap thumbnail = new Bitmap(Math.Max(1, (int)(image.Width * ratio)), Math.Max(1, (int)(image.Height * ratio)));
            using (Graphics g = Graphics.FromImage(thumbnail))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(image, 0, 0, thumbnail.Width, thumbnail.Height);
            }
            return thumbnail;
        }
    }
}
