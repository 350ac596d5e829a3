using System;
using System.IO;
using System.Windows.Forms;

namespace Velneto.LandeTor.UI.Main_Components.PluginIntegration
{
    /// <summary>
    /// Watches the program's Plugins folder; plug-ins are loaded only at start, so any change to
    /// the folder while the program runs is announced as needing a restart.
    /// </summary>
    public class PluginIntegrator
    {
        private static readonly PluginIntegrator mInstance = new PluginIntegrator();
        private FileSystemWatcher mWatcher = null;

        /// <summary>
        /// Raised when plug-ins were added, replaced or removed after the program started.
        /// </summary>
        public event EventHandler PluginsChangedRequiringRestart;

        private PluginIntegrator()
        {
            string folder = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath) ?? ".", "Plugins");
            if (Directory.Exists(folder))
            {
                mWatcher = new FileSystemWatcher(folder);
                mWatcher.IncludeSubdirectories = true;
                mWatcher.Created += Folder_Changed;
                mWatcher.Changed += Folder_Changed;
                mWatcher.Deleted += Folder_Changed;
                mWatcher.Renamed += Folder_Changed;
                mWatcher.EnableRaisingEvents = true;
            }
        }

        public static PluginIntegrator Instance
        {
            get { return mInstance; }
        }

        private void Folder_Changed(object sender, FileSystemEventArgs e)
        {
            EventHandler handlers = PluginsChangedRequiringRestart;
            if (handlers != null)
            {
                handlers(this, EventArgs.Empty);
            }
        }
    }
}
