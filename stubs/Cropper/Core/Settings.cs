// Stand-in for Cropper's settings: where captures go and how the crop window looks and behaves.
using System.Drawing;

namespace Fusion8.Cropper.Core
{
    public class Settings
    {
        public Settings()
        {
            OutputPath = string.Empty;
            UserSize = new Size(320, 240);
            Location = new Point(100, 100);
            IsThumbnailed = true;
            MaxThumbnailSize = new Size(80, 80);
        }

        public string OutputPath { get; set; }

        public bool AlwaysOnTop { get; set; }

        /// <summary>
        /// Whether the PrintScreen key captures too (only while the crop window has the focus here).
        /// </summary>
        public bool TrapPrintScreen { get; set; }

        /// <summary>
        /// The size of the crop area.
        /// </summary>
        public Size UserSize { get; set; }

        public Point Location { get; set; }

        public bool IsThumbnailed { get; set; }

        public Size MaxThumbnailSize { get; set; }
    }
}
