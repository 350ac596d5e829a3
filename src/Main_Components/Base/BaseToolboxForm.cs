/*
 * Base form for small toolbox windows. It sets a sizable tool-window border without maximize or
 * minimize buttons, a fixed background colour, a starting client size and a position centred on
 * the parent. It also carries two settings, LoadingMode and PullContextFromShell, that are only
 * stored here for subclasses and callers to read.
 */
#region NameSpaces
using System.ComponentModel;
using System.Windows.Forms;

using log4net;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Views;
using System.Drawing;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.UI.Main_Components.WorkList.Controller;
using System.Linq;

#endregion

namespace Velneto.LandeTor.UI.Main_Components.Base
{
    /// <summary>
    ///  A subclass of Form.
    ///  This class is used for Toolbox 
    /// </summary>
    public class BaseToolboxForm : RISForm
    {
        #region Properties

        /// <summary>
        /// Loading Mode
        /// </summary>
        public string LoadingMode
        {
            get { return m_LoadingMode; }
            set { m_LoadingMode = value; }
        }

        /// <summary>
        /// Pull Context from Shell
        /// </summary>
        public bool PullContextFromShell
        {
            get { return m_PullContextFromShell; }
            set { m_PullContextFromShell = value; }
        }
        #endregion

        #region data members
        /// <summary>
        /// Starts as an empty string; nothing in this class checks or interprets the value.
        /// </summary>
        private string m_LoadingMode = string.Empty;
        /// <summary>
        /// Defaults to false; the form itself never reads it.
        /// </summary>
        private bool m_PullContextFromShell = false;
        /// <summary>
        /// Released in Dispose, but this class's InitializeComponent never creates it, so it stays
        /// null here and Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #endregion


        /// <summary>
        ///  Constructor:  Initializes fields and calls InitializeComponent.
        /// </summary>
        public BaseToolboxForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only a disposing call releases the container; base.Dispose runs in both cases.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Initializes the component. This is a designer-generated method.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BaseToolboxForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(209, 222, 238);
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BaseToolboxForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "BaseToolboxForm";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
