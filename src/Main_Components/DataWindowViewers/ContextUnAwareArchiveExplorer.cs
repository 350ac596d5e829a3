/*
 * A form that shows one group box docked to fill its client area and takes its title from a
 * translation lookup. The constructor builds the controls first and then sets the translated
 * caption. Dispose releases the component container before the base form.
 */
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.Misc;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.UI.Main_Components.Base;



namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
    
{
    public class ContextUnAwareArchiveExplorer : RISForm
    {
        private UltraGroupBox ugbPanel;
        private System.ComponentModel.IContainer components = null;
        public static readonly string FactoryIdentifier = "ArchiveExplorer";

        public ContextUnAwareArchiveExplorer()
        {
            InitializeComponent();
            // This must follow InitializeComponent, which assigns the untranslated literal title
            // and would otherwise overwrite the translation.
            this.Text = GUIIntercept.ApplyTranslation("Independent Viewer");

        }

        protected override void Dispose(bool disposing)
        {
            // The container is released only on an explicit Dispose call, and only when it has
            // been created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ugbPanel = new Infragistics.Win.Misc.UltraGroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.ugbPanel)).BeginInit();
            this.SuspendLayout();
            // 
            // ugbPanel
            // 
            this.ugbPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ugbPanel.Location = new System.Drawing.Point(0, 0);
            this.ugbPanel.Name = "ugbPanel";
            this.ugbPanel.Size = new System.Drawing.Size(292, 266);
            this.ugbPanel.TabIndex = 23;
            // 
            // ContexUnAwareArchiveExplorer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Controls.Add(this.ugbPanel);
            this.Name = "ContexUnAwareArchiveExplorer";
            this.Text = "Independent Viewer";
            ((System.ComponentModel.ISupportInitialize)(this.ugbPanel)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
