/*
 * Shows the selected worklist row in a DataWindow that is created on first load and kept as a
 * child of this control. LoadContext copies the context's selected row into a one-row DataSet and
 * hands it to the DataWindow. The first call builds the DataWindow, records which fields its
 * controls are bound to, and hooks the host form's FormClosing and FormClosed events. Closing the
 * form or disposing the control removes the DataWindow from Controls without disposing it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Infragistics.Win.Misc;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using System.Linq;
using DataWindowBase = Velneto.LandeTor.DataWindow.DataWindowBase;

namespace Velneto.LandeTor.UI.Main_Components.WorkList
{
    public class PatientSummary : UserControl, IContextLoadable, IComponents
    {
        private UltraGroupBox mGroupBox;
        /// <summary>
        /// Becomes part of the type name "DataWindow.dw." + name that is requested from
        /// CachableDWContainer.
        /// </summary>
        string mWorklistPreviewDWName = "PatientSummary";

        /// <summary>
        /// Stays empty until the first LoadContext creates the DataWindow, and then holds its
        /// distinct non-empty bound field names.
        /// </summary>
        string[] m_UsedFields = new string[] { };

        private System.ComponentModel.IContainer components = null;

        public PatientSummary()
        {
            Logger.Log(101061, "Loading Started:" + DateTime.Now.TimeOfDay);
            InitializeComponent();

            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;

            Logger.Log(101061, "Loading Finished:" + DateTime.Now.TimeOfDay);
        }

        /// <summary>
        /// A null or empty name keeps the default "PatientSummary".
        /// </summary>
        public PatientSummary(string WorklistPreviewDWName) : this()
        {
            if (!string.IsNullOrEmpty(WorklistPreviewDWName))
                mWorklistPreviewDWName = WorklistPreviewDWName;
        }

        /// <summary>
        /// Walks the control tree depth-first. It recurses into group boxes and panels and adds the
        /// field of every other control. The result can hold duplicates and empty strings, which
        /// LoadContext removes. A null provider gives an empty array.
        /// </summary>
        private string[] GetRequiredFieldsFromControl(Control.ControlCollection ctrs, DataWindowBase.FieldInfoProvider fip)
        {
            if (fip == null)
            {
                return new List<string>().ToArray();
            }
            else
            {
                List<string> flist = new List<string>();
                foreach (Control c in ctrs)
                {
                    if ((c is UltraExpandableGroupBox) || (c is UltraGroupBox) || (c is UltraPanel) || (c is GroupBox) || (c is Panel))
                        flist.AddRange(GetRequiredFieldsFromControl(c.Controls, fip));
                    else
                    {
                        flist.Add(fip.GetField(c));
                    }
                }
                return flist.ToArray();
            }
        }

        #region IContextLoadable Members

        public string[] UsedFields
        {
            get { return m_UsedFields; }
        }


        public void LoadContext(RISContext aContext)
        {
            // The control must already be on a form here, because parentform is used without a
            // null check.
            Form parentform = FindForm();
            // Removing before adding means repeated calls leave only one FormClosed subscription.
            parentform.FormClosed -= new FormClosedEventHandler(PatientSummary_FormClosed);
            parentform.FormClosed += new FormClosedEventHandler(PatientSummary_FormClosed);
            Logger.Log(101063);
            try
            {
                ArrayList datasets = new ArrayList();
                // With no context or no selected row, the list stays empty and the DataWindow is
                // loaded with no data.
                if (aContext != null && aContext.SelectedRow != null)
                {
                    // Clone copies the schema only, so after Merge the DataWindow sees the same
                    // tables holding just the selected row.
                    DataSet ds = aContext.SelectedRow.Table.DataSet.Clone();
                    ds.Merge(new DataRow[] { aContext.SelectedRow });
                    datasets.Add(ds);
                }

                bool updated = false;

                // On later calls the existing DataWindow is reused. Only the first one found is
                // reloaded, and UsedFields is not recomputed.
                foreach (Control c in Controls)
                {
                    if (c is DataWindowBase.DataWindow)
                    {
                        ((DataWindowBase.DataWindow)c).LoadData(datasets);
                        updated = true;
                        break;
                    }
                }

                if (!updated)
                {
                    DataWindowBase.DataWindow dw = CachableDWContainer.GetSingleDWInstance("DataWindow.dll", "DataWindow.dw." + mWorklistPreviewDWName);
                    dw.AutoScrollMinSize = new Size(0, 0);

                    dw.DWAutoResize = false;
                    // The HashSet removes duplicate field names, such as two controls bound to the
                    // same column.
                    HashSet<string> flds = new HashSet<string>(GetRequiredFieldsFromControl(dw.Controls, dw.fieldInfoProvider));
                    flds.Remove("");
                    m_UsedFields = flds.ToArray();

                    this.Controls.Add(dw);
                    // The negative offset shifts the DataWindow up and left inside this control.
                    dw.Location = new System.Drawing.Point(-10, -20);
                    dw.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                    // The DataWindow is sized from the group box. With the designer's 1050x90 box,
                    // it becomes 1040x90.
                    dw.Size = new Size(mGroupBox.Size.Width - 10, mGroupBox.Size.Height);
                    dw.LoadData(datasets);
                    dw.BringToFront();
                    if (ParentForm is RISForm)
                    {
                        EventHelper.RegisterEvent(ParentForm, "FormClosing", new FormClosingEventHandler(ParentForm_FormClosing));
                    }
                    else
                    {
                        EventHelper.RegisterEvent(ParentForm, "FormClosing", new FormClosingEventHandler(ParentForm_FormClosing));
                    }

                }
            }
            catch (Exception ex)
            {
                Logger.Log(100528, "R2UI - PatientSummary: LoadContext - Message:" + ex.Message);
                Logger.Log(101566, "R2UI - PatientSummary: LoadContext - Stack Trace:" + ex.StackTrace);
                throw;
            }
        }

        private void PatientSummary_FormClosed(object sender, FormClosedEventArgs e)
        {
            ((Form)sender).FormClosed -= new FormClosedEventHandler(PatientSummary_FormClosed);

            // Runs the same cleanup as FormClosing with null event args, which that handler never
            // reads. This covers the case where FormClosing cleanup has not run.
            ParentForm_FormClosing(sender, null);
        }

        private void ParentForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Once the control is disposed, Dispose has already removed the DataWindows, so
            // nothing is done.
            if (!IsDisposed)
            {
                if (ParentForm is RISForm)
                {
                    EventHelper.UnRegisterEvent(ParentForm, "FormClosing", new FormClosingEventHandler(ParentForm_FormClosing));
                }
                else
                {
                    EventHelper.UnRegisterEvent(ParentForm, "FormClosing", new FormClosingEventHandler(ParentForm_FormClosing));
                }

                // Iterating backwards keeps the remaining indices valid while RemoveAt shifts the
                // collection.
                for (int i = Controls.Count - 1; i >= 0; i--)
                {
                    if (Controls[i] is DataWindowBase.DataWindow)
                    {
                        Controls.RemoveAt(i);
                    }
                }
            }
        }
        #endregion

        #region IComponents Members

        /// <summary>
        /// Returns the container that holds the components of this user control
        /// </summary>
        public System.ComponentModel.IContainer Components
        {
            get { return components; }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            Logger.Log(101062);
            // Removing DataWindows before base.Dispose stops them from being disposed along with
            // this control's children.
            for (int i = Controls.Count - 1; i >= 0; i--)
            {
                if (Controls[i] is DataWindowBase.DataWindow)
                {
                    Controls.RemoveAt(i);
                }
            }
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
            mGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            ((System.ComponentModel.ISupportInitialize)(mGroupBox)).BeginInit();
            SuspendLayout();
            // 
            // mGroupBox
            // 
            mGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            mGroupBox.Location = new System.Drawing.Point(191, 110);
            mGroupBox.Name = "mGroupBox";
            mGroupBox.Size = new System.Drawing.Size(1050, 90);
            mGroupBox.TabIndex = 48;
            mGroupBox.UseAppStyling = false;
            // 
            // PatientSummary
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(mGroupBox);
            Name = "PatientSummary";
            Size = new System.Drawing.Size(1011, 360);
            ((System.ComponentModel.ISupportInitialize)(mGroupBox)).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
