/*
 * Hosts an Infragistics drop-down button whose popup is supplied by a popup control container
 * holding the group box that sits beside it. Both start hidden, and the control is sized to the
 * 100 by 25 button. The constructor builds the layout between two timestamped log calls, and
 * Dispose releases the components container.
 */
using Infragistics.Win.Misc;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.UI;
using Velneto.LandeTor.UI.Main_Components.Base;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Infragistics.Win;

namespace Velneto.LandeTor.UI.Main_Components.WorkItems
{
    public class DropDownButtonSet : System.Windows.Forms.UserControl
    {
        private Infragistics.Win.Misc.UltraDropDownButton ultraDropDownButton1;
        /// <summary>
        /// Created with the components container, so disposing that container also disposes this
        /// popup container.
        /// </summary>
        private UltraPopupControlContainer ultraPopupControlContainer1;
        /// <summary>
        /// Added to Controls but hidden; it appears as the button's popup content.
        /// </summary>
        private Infragistics.Win.Misc.UltraGroupBox ultraGroupBox1;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public DropDownButtonSet()
        {
            // The time of day logged before and after InitializeComponent brackets how long
            // designer setup takes.
            Logger.Log(100920, "Loading Started:" + DateTime.Now.TimeOfDay);
            #region designer

            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            Logger.Log(100920, "Loading Finished:" + DateTime.Now.TimeOfDay);
            #endregion
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Logger.Log(100919);
            // Owned components are released only on an explicit Dispose, not during finalization.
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
            this.components = new System.ComponentModel.Container();
            this.ultraDropDownButton1 = new Infragistics.Win.Misc.UltraDropDownButton();
            this.ultraPopupControlContainer1 = new Infragistics.Win.Misc.UltraPopupControlContainer(this.components);
            this.ultraGroupBox1 = new Infragistics.Win.Misc.UltraGroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // ultraDropDownButton1
            // 
            this.ultraDropDownButton1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraDropDownButton1.Location = new System.Drawing.Point(0, 0);
            this.ultraDropDownButton1.Name = "ultraDropDownButton1";
            this.ultraDropDownButton1.PopupItemKey = "ultraGroupBox1";
            this.ultraDropDownButton1.PopupItemProvider = this.ultraPopupControlContainer1;
            this.ultraDropDownButton1.Size = new System.Drawing.Size(100, 25);
            this.ultraDropDownButton1.TabIndex = 0;
            this.ultraDropDownButton1.Text = "Button Set";
            this.ultraDropDownButton1.Visible = false;
            // 
            // ultraPopupControlContainer1
            // 
            this.ultraPopupControlContainer1.PopupControl = this.ultraGroupBox1;
            // 
            // ultraGroupBox1
            // 
            this.ultraGroupBox1.Location = new System.Drawing.Point(29, 10);
            this.ultraGroupBox1.Name = "ultraGroupBox1";
            this.ultraGroupBox1.Size = new System.Drawing.Size(18, 12);
            this.ultraGroupBox1.TabIndex = 1;
            this.ultraGroupBox1.Text = "ultraGroupBox1";
            this.ultraGroupBox1.Visible = false;
            // 
            // DropDownButtonSet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.ultraDropDownButton1);
            this.Controls.Add(this.ultraGroupBox1);
            this.Name = "DropDownButtonSet";
            this.Size = new System.Drawing.Size(100, 25);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
