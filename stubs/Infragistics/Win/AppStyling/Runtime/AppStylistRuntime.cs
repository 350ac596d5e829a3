// Part of the Infragistics stand-in: the components that apply the style library to a form's controls (settings are kept per control).
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Infragistics.Win.AppStyling.Runtime
{
    public class AppStylistRuntime : Component
    {
        public AppStylistRuntime()
        {
        }

        public AppStylistRuntime(IContainer container) : this()
        {
            if (container != null) container.Add(this);
        }

        public bool Enabled { get; set; } = true;

        /// <summary>Lets the user pick a style library file and applies it.</summary>
        public void ShowRuntimeApplicationStylingEditor(IWin32Window owner, string title)
        {
            // Only loads a chosen style library file, unlike Infragistics, which opens its styling
            // editor here.
            using (OpenFileDialog dialog = new OpenFileDialog { Title = title, Filter = "Style libraries (*.isl)|*.isl|All files (*.*)|*.*" })
            {
                if (dialog.ShowDialog(owner) == DialogResult.OK) StyleManager.Load(dialog.FileName);
            }
        }
    }

    public class InboxControlStyler : Component, ISupportInitialize
    {
        private readonly Dictionary<Control, InboxControlStyleSettings> mSettings = new Dictionary<Control, InboxControlStyleSettings>();

        public InboxControlStyler()
        {
        }

        public InboxControlStyler(IContainer container) : this()
        {
            if (container != null) container.Add(this);
        }

        public void SetStyleSettings(Control control, InboxControlStyleSettings settings)
        {
            // Only recorded: nothing in this stub styles the control with them, unlike
            // Infragistics.
            if (control != null) mSettings[control] = settings;
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class InboxControlStyleSettings
    {
        public InboxControlStyleSettings()
        {
        }

        public InboxControlStyleSettings(DefaultableBoolean hasSettings)
        {
            HasSettings = hasSettings;
        }

        public DefaultableBoolean HasSettings { get; set; }
        public string StyleSetName { get; set; }
    }
}
