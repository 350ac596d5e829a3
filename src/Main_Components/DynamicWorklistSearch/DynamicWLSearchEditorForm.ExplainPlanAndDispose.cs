/*
 * Event handlers for the dynamic worklist search editor form. The explain-plan button turns the
 * selected worklist node's SQL into concrete SQL, asks the datastore for its execution plan, and
 * shows the result in a modal dialog. Text and selection handlers keep the shared errorProvider in
 * step with the tab name box and the two combo boxes. Other handlers resize a label to fit its
 * text and pad a group box caption under right-to-left layout. Dispose releases the designer
 * component container before the base form.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.UI;
using Velneto.LandeTor.UI.Main_Components.Base;
using log4net;
using Velneto.LandeTor.DataWindow.FormDesigner.ContentArea;



namespace Velneto.LandeTor.UI.Main_Components.DynamicWorklistSearch
{
    public partial class DynamicWLSearchEditorForm : RISForm
    {
        #region members

        #endregion

        private void btExplainPlan_Click(object sender, EventArgs e)
        {
            if(checkIfItaWLnode())
            {
                string wlName= getRecentSelectedNodeWLName();
                if (!string.IsNullOrEmpty(wlName))
                {
                    try
                    {
                        // The plan request needs runnable SQL, so the two bind placeholders are
                        // replaced by literal text. If the datastore returns null, Replace throws,
                        // and the catch below handles it.
                        string sqlString = RISDataStore.getInstance(). GetWorklistSQL(wlName);
                        sqlString = sqlString.Replace(":CurrentUser", mCurrentUser.ToString());
                        // The org structure key is always fixed at 1 here. For example,
                        // ":ORG_STRUCTURE_KEY = x" becomes "1 = x".
                        sqlString = sqlString.Replace(":ORG_STRUCTURE_KEY", "1");
                        DataSet exPlanDataSet = RISDataStore.getInstance().GetSQLExplainPlan(sqlString);
                        // Only the first table is shown. If the DataSet has no tables, this throws
                        // inside the try and takes the error path.
                        ExplainPlanForm explainPlanForm = new ExplainPlanForm(exPlanDataSet.Tables[0]);
                        explainPlanForm.ShowDialog(this);
                    }
                    catch (Exception ex)
                    {
                        MessageBoxCS.Show(this, "Failed to retrive explain plan.", "Worlist Editor", MessageBoxButtons.OK, global::Utils.MessageBoxExLib.MessageBoxExIcon.Error);
                        // the Error message
                        Logger.Error("Failed to retrive explain plan. Node name: " + mRecentSelectedNode.Text + ex.ToString());
                    }
                }
            }
        }
        private bool CheckIftxtBoxTabDisplayNameValid()
        {
            // Check Name Naming Rules.
            Regex nameRegEx = new Regex("^([_a-z][\\w-\\.\\s]*)$", RegexOptions.IgnoreCase);

            // The value must start with a letter or underscore (case-insensitive), followed by
            // characters from the second class. An empty string fails, so "a1" matches, while "1a"
            // and "" do not.
            return nameRegEx.IsMatch(txtBoxTabDisplayName.Text);
        }

        private void txtBoxTabDisplayName_TextChanged(object sender, EventArgs e)
        {
            // For empty text neither branch runs, so any error already on the box stays in place.
            if (CheckIftxtBoxTabDisplayNameValid())
            {
                errorProvider.SetError(txtBoxTabDisplayName, "");
            }
            else if (!string.IsNullOrEmpty(txtBoxTabDisplayName.Text))
            {
                errorProvider.SetError(txtBoxTabDisplayName, GUIIntercept.ApplyTranslation("Name must begin with a letter and can only contain letters and numbers"));
            }
        }

        private void comboBoxSelectWLForResults_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This only clears an error once a selection has text; nothing here sets an error.
            if (!string.IsNullOrEmpty(comboBoxSelectWLForResults.Text))
            {
                errorProvider.SetError(comboBoxSelectWLForResults, "");
            }
        }

        private void comboBoxSelectNavigationBar_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(comboBoxSelectNavigationBar.Text))
            {
                errorProvider.SetError(comboBoxSelectNavigationBar, "");
            }
        }

        private void lblUseMain_TextChanged(object sender, EventArgs e)
        {
            if (sender is Label)
            {
                // The width is measured with the form's Font, not the label's own Font.
                Size size = TextRenderer.MeasureText((sender as Label).Text, this.Font);
                (sender as Label).Width = size.Width;
            }
        }

        /// <summary>
        /// On form shown - apply space before label text if right to left required (RTL)
        /// </summary>
        private void DynamicWLSearchEditorForm_Shown(object sender, EventArgs e)
        {
            // Right to left - hebrew/arabic
            if (RightToLeft == System.Windows.Forms.RightToLeft.Yes)
            {
                var txt = gbGroupSearches.Text;
                // This pads the caption with one leading space and a trailing "  l", only when
                // RightToLeft is Yes.
                gbGroupSearches.Text = " " + txt + "  l";
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // The base class always gets the call, even when components is null or disposing is
            // false.
            base.Dispose(disposing);
        }
    }
}
