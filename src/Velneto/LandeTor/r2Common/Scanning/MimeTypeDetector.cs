using System.IO;
using System.Text;

namespace Velneto.LandeTor.r2Common.Scanning
{
    /// <summary>
    /// Tells the kind of a document file from its first bytes (not from its name): PDF, JPEG,
    /// PNG, TIFF, GIF or BMP; anything else is application/octet-stream.
    /// </summary>
    public static class MimeTypeDetector
    {
        public static string GetMimeType(string aFileName)
        {
            byte[] head = new byte[8];
            int read;
            using (FileStream file = File.OpenRead(aFileName))
            {
                read = file.Read(head, 0, head.Length);
            }
            string text = Encoding.ASCII.GetString(head, 0, read);
            if (text.StartsWith("%PDF"))
            {
                return "application/pdf";
            }
            if (read >= 3 && head[0] == 0xFF && head[1] == 0xD8 && head[2] == 0xFF)
            {
                return "image/jpeg";
            }
            if (read >= 4 && head[0] == 0x89 && text.Substring(1, 3) == "PNG")
            {
                return "image/png";
            }
            if (text.StartsWith("II*\0") || text.StartsWith("MM\0*"))
            {
                return "image/tiff";
            }
            if (text.StartsWith("GIF8"))
            {
                return "image/gif";
            }
            if (text.StartsWith("BM"))
            {
                return "image/bmp";
            }
            return "application/octet-stream";
        }
    }
}
