// Stand-in for Cropper's Configuration: the settings are read from an XML file whose path is set first, and
// written back to it when the crop window closes.
using System.IO;
using System.Xml.Serialization;

namespace Fusion8.Cropper.Core
{
    public static class Configuration
    {
        private static string sConfigPath;
        private static Settings sCurrent;

        /// <summary>
        /// Points the configuration at a file and loads it (defaults when the file does not exist yet).
        /// </summary>
        public static void SetConfigPath(string path)
        {
            sConfigPath = path;
            sCurrent = null;
        }

        public static Settings Current
        {
            get
            {
                if (sCurrent == null)
                {
                    sCurrent = Load();
                }
                return sCurrent;
            }
        }

        public static void Save()
        {
            if (string.IsNullOrEmpty(sConfigPath) || sCurrent == null)
            {
                return;
            }
            string folder = Path.GetDirectoryName(sConfigPath);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            using (FileStream stream = File.Create(sConfigPath))
            {
                new XmlSerializer(typeof(Settings)).Serialize(stream, sCurrent);
            }
        }

        private static Settings Load()
        {
            if (!string.IsNullOrEmpty(sConfigPath) && File.Exists(sConfigPath))
            {
                using (FileStream stream = File.OpenRead(sConfigPath))
                {
                    return (Settings)new XmlSerializer(typeof(Settings)).Deserialize(stream);
                }
            }
            return new Settings();
        }
    }
}
