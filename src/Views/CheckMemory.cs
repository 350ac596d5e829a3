using System;
using System.IO;

namespace Velneto.LandeTor.UI.Views
{
    /// <summary>
    /// Reads from a program file whether a 32-bit process may use more than 2 GB of address space
    /// (the large address aware flag of its PE header).
    /// </summary>
    public static class CheckMemory
    {
        private const ushort IMAGE_FILE_LARGE_ADDRESS_AWARE = 0x20;

        public static bool IsLargeAware(string aFileName)
        {
            using (FileStream stream = File.OpenRead(aFileName))
            using (BinaryReader reader = new BinaryReader(stream))
            {
                // DOS header: "MZ", and at 0x3C the offset of the "PE\0\0" signature; the COFF
                // Characteristics field is 18 bytes after the signature's end.
                if (reader.ReadUInt16() != 0x5A4D)
                {
                    return false;
                }
                stream.Position = 0x3C;
                int peOffset = reader.ReadInt32();
                stream.Position = peOffset;
                if (reader.ReadUInt32() != 0x00004550)
                {
                    return false;
                }
                stream.Position = peOffset + 4 + 18;
                return (reader.ReadUInt16() & IMAGE_FILE_LARGE_ADDRESS_AWARE) != 0;
            }
        }
    }
}
