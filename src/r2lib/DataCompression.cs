/*
 * Packs a string as UTF-8 into GZip bytes and unpacks such bytes back into the string. Compress
 * treats null as empty text.
 */
using System.IO;
using System.IO.Compression;
using System.Text;

namespace r2lib
{
    /// <summary>
    /// Text packed with GZip (UTF-8), e.g. an exported dashboard tab.
    /// </summary>
    public static class DataCompression
    {
        public static byte[] Compress(string aText)
        {
            using (MemoryStream wOutput = new MemoryStream())
            {
                using (GZipStream wZip = new GZipStream(wOutput, CompressionMode.Compress))
                {
                    byte[] wBytes = Encoding.UTF8.GetBytes(aText ?? string.Empty);
                    wZip.Write(wBytes, 0, wBytes.Length);
                }
                // ToArray is read only after the GZipStream is disposed, because disposal writes
                // the final block and the GZip footer. ToArray still works on the closed
                // MemoryStream.
                return wOutput.ToArray();
            }
        }

        public static string Decompress(byte[] aData)
        {
            using (GZipStream wZip = new GZipStream(new MemoryStream(aData), CompressionMode.Decompress))
            using (StreamReader wReader = new StreamReader(wZip, Encoding.UTF8))
            {
                return wReader.ReadToEnd();
            }
        }
    }
}
