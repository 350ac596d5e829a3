// Stand-in for Cropper's JPEG output: writes captures as .jpg at the chosen quality.
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using Fusion8.Cropper.Core;

namespace Fusion8.Cropper
{
    public class JpgFormat : IPersistableImageFormat
    {
        public JpgFormat()
        {
            QualitySetting = 80;
        }

        public string Extension
        {
            get { return "jpg"; }
        }

        /// <summary>
        /// JPEG quality, 0 to 100.
        /// </summary>
        public int QualitySetting { get; set; }

        public void Save(Image image, string fileName)
        {
            ImageCodecInfo codec = ImageCodecInfo.GetImageEncoders().FirstOrDefault(c => c.FormatID == ImageFormat.Jpeg.Guid);
            if (codec == null)
            {
                image.Save(fileName, ImageFormat.Jpeg);
                return;
            }
            using (EncoderParameters parameters = new EncoderParameters(1))
            {
                parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)QualitySetting);
                image.Save(fileName, codec, parameters);
            }
        }
    }
}
