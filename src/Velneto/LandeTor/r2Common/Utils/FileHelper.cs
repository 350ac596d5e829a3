using System.IO;

namespace Velneto.LandeTor.r2Common.Utils
{
    /// <summary>
    /// File reading that works while another program (the report editor, the sound recorder)
    /// still has the file open.
    /// </summary>
    public static class FileHelper
    {
        public static byte[] ReadAllBytes(string aFileName)
        {
            using (FileStream file = new FileStream(aFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            using (MemoryStream contents = new MemoryStream())
            {
                file.CopyTo(contents);
                return contents.ToArray();
            }
        }
    }
}
