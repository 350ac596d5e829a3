/*
 * ContextAwareLabel shows one property of the parent form's RISContext in a docked label.
 * ContextMember names that property and is checked by reflection when set. On each context change,
 * the property is read by reflection and its string form, or an empty string for null, goes into
 * the label.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.Lib.LogWriter;
using Velneto.LandeTor.Logging;

namespace Velneto.LandeTor.UI.Main_Components.WorkItems
{
    public class ContextAwareLabel : ContextAwareUserControl
    {
        public ContextAwareLabel()
        {
            Logger.Log(100882m, "Loading Started:" + System.DateTime.Now.TimeOfDay);
            InitializeComponent();
            Logger.Log(100882m, "Loading Started:" + System.DateTime.Now.TimeOfDay);
        }

        protected override void ParentFormContextChanged(RISContext aContext)
        {
            Logger.Log(100883m);
            base.ParentFormContextChanged(aContext);

            // GetProperty is looked up again on each change rather than cached. If no property
            // matches, the label keeps its previous text.
            PropertyInfo vInfo = typeof(RISContext).GetProperty(mContextMember);
            if (vInfo != null)
            {
                object vValue = vInfo.GetValue(aContext, null);
                ultraLabel1.Text = vValue != null ? vValue.ToString() : "";
            }
        }

        string mContextMember = "";
        [Browsable(true)]
        [Category("RIS")]
        public String ContextMember
        {
            get { return mContextMember; }
            set
            {
                // An empty value is ignored, so once a member is set it cannot be cleared back to
                // "".
                if (value != "")
                {
                    try
                    {
                        PropertyInfo vInfo = typeof(RISContext).GetProperty(value);
                        if (vInfo == null)
                        {
                            // This plain Exception is not caught by the AmbiguousMatchException
                            // handler below, so it reaches the caller and mContextMember keeps its
                            // old value.
                            throw new Exception("RISContext property not found: " + value);
                        }

                        mContextMember = value;
                    }
                    catch (System.Reflection.AmbiguousMatchException e)
                    {
                        String translation = GUIIntercept.ApplyTranslation("RISContext has more than one property called {0}");
                        MessageBoxCS.Show(string.Format(translation, value), false);
                        Logger.Log(101566m, "R2UI - ContextAwareLabel: ContextMember - Stack Trace:" + e.StackTrace);
                    }
                }
            }
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            Logger.Log(100881m);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ultraLabel1 = new Infragistics.Win.Misc.UltraLabel();
            this.SuspendLayout();
            // 
            // ultraLabel1
            // 
            this.ultraLabel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraLabel1.Location = new System.Drawing.Point(0, 0);
            this.ultraLabel1.Name = "ultraLabel1";
            this.ultraLabel1.Size = new System.Drawing.Size(100, 23);
            this.ultraLabel1.TabIndex = 0;
            this.ultraLabel1.Text = "CAL";
            // 
            // ContextAwareLabel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.ultraLabel1);
            this.Name = "ContextAwareLabel";
            this.Size = new System.Drawing.Size(100, 23);
            this.ResumeLayout(false);

        }

        private Infragistics.Win.Misc.UltraLabel ultraLabel1;
    }
}
