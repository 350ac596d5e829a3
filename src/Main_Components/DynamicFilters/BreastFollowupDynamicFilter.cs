/*
 * Supplies the Breast Imaging Follow-up keys that a dropdown may offer, based on the tab the user
 * is working in. When the active tab is a ContextAwareDiagnose, GetValues collects the PPS code
 * keys of the current context. It then finds the BIRADS combobox on the focused data window page
 * through the recursive GetControlByName. The follow-up lookup table is filtered by the selected
 * BIRADS value and, when codes were collected, by those codes too. Any other form, a missing page
 * or an empty BIRADS selection yields an empty list.
 */
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Search.DynamicFilters;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using System.Collections.Generic;
using System.Linq;

namespace Velneto.LandeTor.UI.Main_Components.DynamicFilters
{
    /// <summary>
    /// The dynamic filter for Breast Follow-up (BREAST_IMAGING_FOLLOWUP) table.
    /// </summary>
    class BreastFollowupDynamicFilter : DynamicFilter
    {
        public static string Identifier = "BreastFollowupDynamicFilter";

        /// <summary>
        /// Get relations.
        /// </summary>
        public override List<string> Relations
        {
            get
            {
                // The returned values are matched against this column, which is the same column
                // GetValues reads from each selected row.
                return new List<string>() { "BREAST_IMAGING_FOLLOWUP_KEY" };
            }
        }

        /// <summary>
        /// Get all values from look-up table.
        /// </summary>
        /// <returns>All values from look-up table.</returns>
        protected override IEnumerable<string> GetValues()
        {
            // Collected PPS code keys. The list stays empty when the context has no PPS rows or
            // any row lacks a key, and then the code condition is dropped from the lookup filter
            // below.
            List<decimal> sps_codes = new List<decimal>();

            // Get RISForm of current context
            RISForm activeForm = Views.RISShellView.getInstance().getActiveTabPage();

            if (activeForm is ContextAwareDiagnose)
            {
                var exam = activeForm as ContextAwareDiagnose;
                if (exam.CurrentContext != null && exam.CurrentContext.DSC != null && exam.CurrentContext.DSC.ppsDetail != null && exam.CurrentContext.DSC.ppsDetail.PPS != null)
                {
                    foreach (Datastore.WebReference.PPSDetail.PPSRow row in exam.CurrentContext.DSC.ppsDetail.PPS)
                    {
                        if (!row.IsPPS_CODE_KEYNull())
                        {
                            sps_codes.Add(row.PPS_CODE_KEY);
                        }
                        else
                        {
                            // One row without a code key discards the keys already gathered, so
                            // the result is filtered by BIRADS alone rather than by a partial code
                            // list.
                            sps_codes.Clear();
                            break;
                        }
                    }
                }

                // Check focused tab, get combobox of focused tab, get BIRADS_KEY of focused tab.
                // And with BIRADS_KEY of combobox, find System.Data.DataRow.
                int index = exam.dwContainer.GetCurrentTabIndex();
                // The first child of the tab host is taken as the tab control; the 'as' cast gives
                // null for any other control type, which the next check catches.
                var tabControl = (exam.dwContainer.dwTabs1.Controls[0] as DataWindow.DataWindowBase.CustomControls.MnemonicTabControl);
                
                // Guards the index against the page count and requires the page's first child to
                // be a DataWindow; the 'as ... is' pair amounts to a null check.
                if (tabControl != null && tabControl.TabPages != null && tabControl.TabPages.Count >= index + 1
                    && (tabControl.TabPages[index].Controls[0] as DataWindow.DataWindowBase.DataWindow) is DataWindow.DataWindowBase.DataWindow)
                {
                    var tabPage = tabControl.TabPages[index].Controls[0] as DataWindow.DataWindowBase.DataWindow;

                    DataWindow.DataWindowBase.CustomControls.Combobox combobox = GetControlByName(tabPage, "cbxBiradsKey1") as DataWindow.DataWindowBase.CustomControls.Combobox;
                    if (combobox == null || combobox.SelectedValue == null || string.IsNullOrEmpty(combobox.SelectedValue.ToString()))
                    {
                        // With no BIRADS selection there is nothing to filter on, so no keys are
                        // offered.
                        return new string[] { };
                    }

                    // A fresh instance is created only for its DataSetName, which names the cached
                    // lookup table that replaces it on the next line.
                    Datastore.WebReference.BreastImagingFollowup dataSet = new Datastore.WebReference.BreastImagingFollowup();
                    dataSet = (Datastore.WebReference.BreastImagingFollowup)Datastore.RISDataStore.getInstance().getLookupTable(dataSet.DataSetName);
                    if (sps_codes.Count > 0)
                    {
                        string allSpsKeys = string.Empty;
                        foreach (var key in sps_codes)
                        {
                            allSpsKeys += key + ", ";
                        }
                        // Trims the trailing separator: keys 3 and 7 build "3, 7, " and become "3,
                        // 7".
                        allSpsKeys = allSpsKeys.Remove(allSpsKeys.Length - 2);
                        // Builds a DataTable filter such as "BIRADS column = 2 and SPS code column
                        // IN (3, 7)", inserting the combobox value as text, and projects each
                        // matching row to its follow-up key string.
                        return dataSet.BREAST_IMAGING_FOLLOWUP.Select(dataSet.BREAST_IMAGING_FOLLOWUP.BIRADS_KEYColumn.ColumnName + " = " + combobox.SelectedValue +
                            " and " + dataSet.BREAST_IMAGING_FOLLOWUP.SPS_CODE_KEYColumn.ColumnName + " IN (" + allSpsKeys + ")").Select(p => p["BREAST_IMAGING_FOLLOWUP_KEY"].ToString());
                    }
                    return dataSet.BREAST_IMAGING_FOLLOWUP.Select(dataSet.BREAST_IMAGING_FOLLOWUP.BIRADS_KEYColumn.ColumnName + " = " + combobox.SelectedValue).Select(p => p["BREAST_IMAGING_FOLLOWUP_KEY"].ToString());
                }
            }
            return new string[] { };
        }

        /// <summary>
        /// Get Control By Name
        /// </summary>
        /// <param name="Parent">Parent</param>
        /// <param name="ControlName">Name of the Control</param>
        /// <returns>Control With Given Name</returns>
        private System.Windows.Forms.Control GetControlByName(System.Windows.Forms.Control Parent, string ControlName)
        {
            // Searches depth first and visits every child; a later hit overwrites an earlier one,
            // so the last matching control in that order is returned, or null when none matches.
            System.Windows.Forms.Control control = null;
            if (Parent.Name == ControlName)
            {
                control = Parent;
            }
            else
            {
                foreach (System.Windows.Forms.Control cOControl in Parent.Controls)
                {
                    System.Windows.Forms.Control control2 = GetControlByName(cOControl, ControlName);
                    if (control2 != null)
                    {
                        control = control2;
                    }
                }
            }
            return control;
        }
    }
}
