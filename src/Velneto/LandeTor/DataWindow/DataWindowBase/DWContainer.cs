using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;

namespace Velneto.LandeTor.DataWindow.DataWindowBase
{
    /// <summary>
    /// A named layout of DataWindows shown as tabs ("DataWindow.dwc.X"). It loads a list of
    /// DataSets into every window, validates them and gives them back with the edits made.
    /// Its first control is the DWTabs (dwTabs1), whose first control is the tab control.
    /// </summary>
    public class DWContainer : UserControl
    {
        /// <summary>While true, loading data does not switch to the first tab.</summary>
        public static bool SupressDefaultTabActivation = false;

        public static Color BackColour = SystemColors.Control;
        public static Color BackColour2 = SystemColors.Control;

        public DWTabs dwTabs1;
        public string mBackgroundThreadName = string.Empty;

        /// <summary>
        /// Whether the patient's outside prescription data failed to load for this container's
        /// data; the scheduling steps hand it from one container to the next.
        /// </summary>
        public bool DrFirstLoadFailed;

        private ArrayList mActiveSets = new ArrayList();
        private decimal mCurrentPPSKey;
        private bool mReadOnly;
        private bool mHasChanges;
        private List<string> mReadOnlyDataSetNames = new List<string>();

        public event EventHandler ChangesMade;
        public event EventHandler TabChanged;

        public DWContainer()
        {
            dwTabs1 = new DWTabs();
            dwTabs1.Dock = DockStyle.Fill;
            dwTabs1.TabChanged += delegate(object sender, EventArgs e) { if (TabChanged != null) TabChanged(this, e); };
            Controls.Add(dwTabs1);
            BackColor = BackColour;
        }

        /// <summary>
        /// Builds the container from the layout of that name ("DataWindow.dwc.X"); the types that
        /// CachableDWContainer makes for each layout name call this.
        /// </summary>
        protected DWContainer(string aLayoutName) : this()
        {
            DataWindowLayout layout = DataWindowLayout.Load(aLayoutName);
            if (layout == null)
            {
                throw new DataWindowConfigurationException("DataWindow layout not found: " + aLayoutName);
            }
            Name = aLayoutName;
            foreach (DataWindowLayout.PageLayout page in layout.Pages)
            {
                DataWindow dw = new DataWindow(page);
                dw.ChangesMade += DataWindow_ChangesMade;
                dwTabs1.AddTab(dw.Title, dw);
            }
        }

        private void DataWindow_ChangesMade(object sender, EventArgs e)
        {
            mHasChanges = true;
            if (ChangesMade != null)
            {
                ChangesMade(sender, e);
            }
        }

        /// <summary>
        /// Sets the background colours every container and window takes.
        /// </summary>
        public static void SetBgColours(Color aColour, Color aColour2)
        {
            BackColour = aColour;
            BackColour2 = aColour2;
        }

        public void ApplyBgColours(Color aColour)
        {
            BackColor = aColour;
            foreach (DataWindow dw in DataWindows)
            {
                dw.BackColor = aColour;
            }
        }

        /// <summary>
        /// The windows of the container, one per tab.
        /// </summary>
        public List<DataWindow> DataWindows
        {
            get
            {
                return dwTabs1.tabControl1.TabPages.Cast<TabPage>().SelectMany(p => p.Controls.OfType<DataWindow>()).ToList();
            }
        }

        #region Data

        public void LoadData(ICollection aDataSets)
        {
            LoadData(aDataSets, true);
        }

        /// <summary>
        /// Loads the DataSets into every window; the first tab is shown unless aActivateDefaultTab
        /// is false or SupressDefaultTabActivation is set.
        /// </summary>
        public void LoadData(ICollection aDataSets, bool aActivateDefaultTab)
        {
            mActiveSets = aDataSets == null ? new ArrayList() : new ArrayList(aDataSets);
            foreach (DataWindow dw in DataWindows)
            {
                dw.ReadOnlyDataSetNames = mReadOnlyDataSetNames;
                dw.LoadData(mActiveSets);
                dw.ReadOnly = mReadOnly;
            }
            mHasChanges = false;
            if (aActivateDefaultTab && !SupressDefaultTabActivation && DWTabs.mActivationEnabled && dwTabs1.tabControl1.TabCount > 0)
            {
                dwTabs1.tabControl1.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Loads the DataSets to fill the merge fields of a document (all fields are filled, the
        /// document takes the ones it names).
        /// </summary>
        public void LoadData(ICollection aDataSets, ICollection aFieldNamesInDocument)
        {
            LoadData(aDataSets, false);
        }

        /// <summary>
        /// The DataSets given to the last LoadData, with the edits made since.
        /// </summary>
        public ICollection GetActiveSets()
        {
            return mActiveSets;
        }

        /// <summary>
        /// The DataSets the container works on (those of the last LoadData); null empties them.
        /// </summary>
        public ICollection ArrWorkingSets
        {
            get { return mActiveSets; }
            set { mActiveSets = value == null ? new ArrayList() : new ArrayList(value); }
        }

        /// <summary>
        /// Writes every field into the data and returns the DataSets.
        /// </summary>
        public ArrayList GetDataSets()
        {
            foreach (DataWindow dw in DataWindows)
            {
                if (!dw.ReadOnly)
                {
                    dw.SaveData();
                }
            }
            return new ArrayList(mActiveSets);
        }

        /// <summary>
        /// Shows again the current data in the fields that match the mappings.
        /// </summary>
        public void LoadControls(List<FieldMapping> aMappings)
        {
            foreach (DataWindow dw in DataWindows)
            {
                dw.LoadControls(aMappings);
            }
        }

        /// <summary>
        /// Shows again the current data in every field.
        /// </summary>
        public void RefreshData()
        {
            LoadControls(null);
        }

        /// <summary>
        /// Validates every window; all of them are checked so every invalid field gets marked.
        /// </summary>
        public bool DoValidation()
        {
            bool valid = true;
            foreach (DataWindow dw in DataWindows)
            {
                valid &= dw.ValidateData();
            }
            return valid;
        }

        public void ClearDWControls()
        {
            foreach (DataWindow dw in DataWindows)
            {
                dw.ClearControls();
            }
            mActiveSets = new ArrayList();
            mHasChanges = false;
        }

        /// <summary>
        /// Rows of the loaded DataSets that were added, changed or deleted.
        /// </summary>
        public ICollection<DataRow> DataRows
        {
            get
            {
                List<DataRow> rows = new List<DataRow>();
                foreach (DataSet ds in mActiveSets.OfType<DataSet>())
                {
                    foreach (DataTable t in ds.Tables)
                    {
                        rows.AddRange(t.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Unchanged && r.RowState != DataRowState.Detached));
                    }
                }
                return rows;
            }
        }

        /// <summary>
        /// Shows rows put back into the loaded DataSets (recovered edits) and counts them as
        /// changes.
        /// </summary>
        public void MergeDataRows(ICollection<DataRow> aRows)
        {
            RefreshData();
            if (aRows != null && aRows.Count > 0)
            {
                SetHasChanges(true);
            }
        }

        public bool HasChanges
        {
            get { return mHasChanges; }
        }

        public void SetHasChanges(bool aHasChanges)
        {
            mHasChanges = aHasChanges;
            foreach (DataWindow dw in DataWindows)
            {
                dw.HasChanges = aHasChanges;
            }
        }

        /// <summary>
        /// The PPS whose rows the fields show in tables that hold several studies (0: the first row).
        /// </summary>
        public decimal CurrentPPSKey
        {
            get { return mCurrentPPSKey; }
            set { mCurrentPPSKey = value; }
        }

        public bool ReadOnly
        {
            get { return mReadOnly; }
            set
            {
                mReadOnly = value;
                foreach (DataWindow dw in DataWindows)
                {
                    dw.ReadOnly = value;
                }
            }
        }

        public List<string> ReadOnlyDataSetNames
        {
            get { return mReadOnlyDataSetNames; }
            set
            {
                mReadOnlyDataSetNames = value ?? new List<string>();
                foreach (DataWindow dw in DataWindows)
                {
                    dw.ReadOnlyDataSetNames = mReadOnlyDataSetNames;
                }
            }
        }

        #endregion

        #region Tabs

        public int GetCurrentTabIndex()
        {
            return dwTabs1.tabControl1.SelectedIndex;
        }

        public void ChangeTabIndex(int aIndex)
        {
            if (aIndex >= 0 && aIndex < dwTabs1.tabControl1.TabCount)
            {
                dwTabs1.tabControl1.SelectedIndex = aIndex;
            }
        }

        /// <summary>
        /// Shows the first tab whose title contains the text.
        /// </summary>
        public void ChangeTab(string aTabName)
        {
            for (int i = 0; i < dwTabs1.tabs.Count; i++)
            {
                if (aTabName != null && dwTabs1.tabs[i].IndexOf(aTabName, StringComparison.OrdinalIgnoreCase) > -1)
                {
                    ChangeTabIndex(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Puts the focus on the first field that can be edited in the current tab.
        /// </summary>
        public void DoFieldSelection()
        {
            TabPage page = dwTabs1.tabControl1.SelectedTab;
            if (page == null)
            {
                return;
            }
            foreach (DataWindow dw in page.Controls.OfType<DataWindow>())
            {
                Control first = dw.fieldInfoProvider.Controls.Where(c => c.Enabled && c.Visible && c.CanSelect && !(c is Label))
                    .OrderBy(c => c.Top).FirstOrDefault();
                if (first != null)
                {
                    first.Select();
                    return;
                }
            }
        }

        #endregion
    }
}
