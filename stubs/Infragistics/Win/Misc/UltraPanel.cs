// Part of the Infragistics stand-in: a panel whose child controls live in its ClientArea.
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    public class UltraPanel : Panel, System.ComponentModel.ISupportInitialize
    {
        private readonly UltraPanelClientArea mClientArea = new UltraPanelClientArea();
        private readonly AppearanceHolder mAppearance;

        public UltraPanel()
        {
            mAppearance = new AppearanceHolder(() => { if (mAppearance.ValueOrNull != null) { mAppearance.ValueOrNull.ApplyTo(this); mAppearance.ValueOrNull.ApplyTo(mClientArea); } });
            mClientArea.Dock = DockStyle.Fill;
            Controls.Add(mClientArea);
        }

        public UltraPanelClientArea ClientArea { get { return mClientArea; } }
        public Appearance Appearance { get { return mAppearance.Value; } set { mAppearance.Value = value; } }
        public string StyleSetName { get; set; }
        public bool UseAppStyling { get; set; } = true;
        public DefaultableBoolean UseOsThemes { get; set; }

        public new UIElementBorderStyle BorderStyle
        {
            get { return base.BorderStyle == System.Windows.Forms.BorderStyle.None ? UIElementBorderStyle.None : UIElementBorderStyle.Solid; }
            // Every style other than None and Default becomes a plain single-line border here.
            // Infragistics draws each border style as it is named.
            set { base.BorderStyle = value == UIElementBorderStyle.None || value == UIElementBorderStyle.Default ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }

        public override bool AutoScroll
        {
            get { return mClientArea.AutoScroll; }
            set { if (mClientArea != null) mClientArea.AutoScroll = value; }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class UltraPanelClientArea : Panel
    {
    }
}
