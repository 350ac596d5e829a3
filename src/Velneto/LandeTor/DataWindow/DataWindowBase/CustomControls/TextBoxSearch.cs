/*
 * Shows a drop-down list, beneath the box, of up to fifty lookup rows whose text contains what the
 * user typed, and sets SelectedKey when the user picks one by click or Enter. LoadItems reads the
 * rows once into mItems on first use. They are reused until ClearCachedValues, SetLookup or a
 * change to DataSetName, DisplayFormat, SearchPanel or SpecialKeyHandling empties the cache.
 * Typing drops the chosen key, while SelectedKey writes its text under the mSetting flag so that
 * change does not drop it again. SelectedKeyChanged is raised each time the key is set or dropped.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Popup;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls
{
    /// <summary>
    /// A text box that finds a row of a lookup table as the user types and keeps its key.
    /// The rows come from the lookup set by SetLookup, else from the first field of the search
    /// panel layout named by SearchPanel, else from the lookup named by DataSetName, else from
    /// the people of PersonResource (key RESOURCE_ID_KEY, or PERSON_KEY when SpecialKeyHandling
    /// is "PERSON_KEY", shown as DisplayFormat of last and first name).
    /// </summary>
    public class TextBoxSearch : TextBox
    {
        private readonly ListBox mList = new ListBox();
        private readonly ToolStripDropDown mDropDown = new ToolStripDropDown();
        /// <summary>
        /// Cached pairs of key and display text; null means they must be read again on next use.
        /// </summary>
        private List<KeyValuePair<object, string>> mItems;
        private DataView mLookupView;
        private string mValueMember = "";
        private string mDisplayMember = "";
        /// <summary>
        /// True only while SelectedKey writes Text, so OnTextChanged can tell that change from the
        /// user's typing.
        /// </summary>
        private object mSelectedKey;
        private bool mSetting;
        private string mDataSetName;
        private string mDisplayFormat;
        private string mSearchPanel;
        private string mSpecialKeyHandling;

        public event EventHandler SelectedKeyChanged;

        public TextBoxSearch()
        {
            mList.IntegralHeight = true;
            mList.Height = 120;
            // AutoSize is off because ShowMatches sizes the host from the list each time the
            // drop-down opens.
            ToolStripControlHost host = new ToolStripControlHost(mList) { AutoSize = false, Margin = Padding.Empty, Padding = Padding.Empty };
            mDropDown.Items.Add(host);
            mDropDown.AutoClose = true;
            mDropDown.Padding = Padding.Empty;
            // A click, or Enter inside the list, picks the selected row.
            mList.MouseClick += delegate { Choose(); };
            mList.KeyDown += delegate(object sender, KeyEventArgs e) { if (e.KeyCode == Keys.Enter) Choose(); };
            DisplayFormat = "{0}, {1}";
            TypeAheadEnabled = true;
            SpecialKeyHandling = "";
            SearchPanel = "";
            DataSetName = "";
            CriteriaFilter = "";
            PopupPlacement = ePlacement.BottomLeft;
        }

        #region Designer properties

        public bool AllowDefaultsToAddInactiveItems { get; set; }
        public int AlternateWidth { get; set; }
        public string AuthorizationForAddition { get; set; }
        public string CriteriaFilter { get; set; }
        public string DataSetName
        {
            get { return mDataSetName; }
            set { mDataSetName = value; mItems = null; }
        }
        public string DataWindowContainerForAddition { get; set; }
        public bool DisableSearch { get; set; }
        public string DisplayFormat
        {
            get { return mDisplayFormat; }
            set { mDisplayFormat = value; mItems = null; }
        }
        public bool FilterByPersonReferenceTypeKey { get; set; }
        public ePlacement PopupPlacement { get; set; }
        public Control SearchControl { get; set; }
        public string SearchPanel
        {
            get { return mSearchPanel; }
            set { mSearchPanel = value; mItems = null; }
        }

        /// <summary>"PERSON_KEY": the key of a person is its PERSON_KEY, not its RESOURCE_ID_KEY.</summary>
        public string SpecialKeyHandling
        {
            get { return mSpecialKeyHandling; }
            set { mSpecialKeyHandling = value; mItems = null; }
        }
        public bool TouchScreenEnhanced { get; set; }
        public bool TypeAheadEnabled { get; set; }

        #endregion

        /// <summary>
        /// Searches the rows of this view: the key is aValueMember, the text aDisplayMember.
        /// </summary>
        public void SetLookup(DataView aView, string aValueMember, string aDisplayMember)
        {
            mLookupView = aView;
            mValueMember = aValueMember;
            mDisplayMember = aDisplayMember;
            mItems = null;
        }

        /// <summary>
        /// The key of the chosen row; setting it shows that row's text.
        /// </summary>
        public object SelectedKey
        {
            get { return mSelectedKey; }
            set
            {
                mSetting = true;
                try
                {
                    mSelectedKey = value;
                    // Keys are compared as strings, so a numeric key matches the same number held
                    // as text or as another numeric type; a null value matches nothing.
                    KeyValuePair<object, string> item = Items.FirstOrDefault(i => value != null && string.Equals(Convert.ToString(i.Key), Convert.ToString(value)));
                    // When no row has the key, the default pair has null text, so the key itself
                    // is shown.
                    Text = value == null ? "" : item.Value ?? Convert.ToString(value);
                }
                finally
                {
                    mSetting = false;
                }
                // Raised on every set, even when the key is unchanged, and only after mSetting is
                // cleared.
                if (SelectedKeyChanged != null)
                {
                    SelectedKeyChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The chosen key when it is a row of the lookup; null otherwise. Setting it chooses that row.
        /// </summary>
        public object SelectedKeyResolved
        {
            get
            {
                if (mSelectedKey == null)
                {
                    return null;
                }
                // Reading this loads the rows when they are not cached yet.
                return Items.Any(i => string.Equals(Convert.ToString(i.Key), Convert.ToString(mSelectedKey))) ? mSelectedKey : null;
            }
            set { SelectedKey = value; }
        }

        /// <summary>
        /// Empties the box and the chosen key.
        /// </summary>
        public void clear()
        {
            // Setting null empties the text and raises SelectedKeyChanged.
            SelectedKey = null;
            mDropDown.Close();
        }

        /// <summary>
        /// Forgets the rows read from the lookup, so the next search reads them again.
        /// </summary>
        public void ClearCachedValues()
        {
            mItems = null;
        }

        private List<KeyValuePair<object, string>> Items
        {
            get
            {
                if (mItems == null)
                {
                    mItems = LoadItems();
                }
                return mItems;
            }
        }

        /// <summary>
        /// Tries its sources in order: the view from SetLookup, the search panel layout, the
        /// DataSetName lookup, then the people lookup. The panel and dataset branches end by
        /// calling SetLookup, which keeps the view. Later reloads therefore read that view again
        /// and no longer look at SearchPanel or DataSetName. With no source at all, the list is
        /// empty.
        /// </summary>
        private List<KeyValuePair<object, string>> LoadItems()
        {
            List<KeyValuePair<object, string>> items = new List<KeyValuePair<object, string>>();
            if (mLookupView == null && !string.IsNullOrEmpty(SearchPanel) && DataWindowLayout.Exists(DataWindowLayout.FullName(SearchPanel, false)))
            {
                // Only the first field on the layout's first page that names a lookup is used.
                DataWindowLayout.FieldLayout field = DataWindowLayout.Load(DataWindowLayout.FullName(SearchPanel, false)).Pages[0].Fields.FirstOrDefault(f => f.Lookup != "");
                if (field != null)
                {
                    DataSet ds = RISDataStore.getInstance().getLookupTable(field.Lookup) as DataSet;
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        // The table named by the field is used when the lookup set has one;
                        // otherwise the set's first table is used.
                        SetLookup(new DataView(field.LookupTable != "" && ds.Tables.Contains(field.LookupTable) ? ds.Tables[field.LookupTable] : ds.Tables[0]), field.ValueMember, field.DisplayMember);
                    }
                }
            }
            if (mLookupView == null && !string.IsNullOrEmpty(DataSetName))
            {
                DataSet ds = RISDataStore.getInstance().getLookupTable(DataSetName) as DataSet;
                if (ds != null && ds.Tables.Count > 0)
                {
                    DataTable t = ds.Tables[0];
                    // The first column is the key and the second the text; a one-column table uses
                    // its only column for both.
                    SetLookup(new DataView(t), t.Columns[0].ColumnName, t.Columns.Count > 1 ? t.Columns[1].ColumnName : t.Columns[0].ColumnName);
                }
            }
            if (mLookupView != null)
            {
                DataTable t = mLookupView.Table;
                // A value member the table lacks falls back to the first column, and a missing
                // display member falls back to the value column.
                string value = t.Columns.Contains(mValueMember) ? mValueMember : t.Columns[0].ColumnName;
                string display = t.Columns.Contains(mDisplayMember) ? mDisplayMember : value;
                foreach (DataRowView row in mLookupView)
                {
                    items.Add(new KeyValuePair<object, string>(row[value], Convert.ToString(row[display])));
                }
                return items;
            }
            DataSet people = RISDataStore.getInstance().getLookupTable("PersonResource") as DataSet;
            if (people == null || !people.Tables.Contains("PERSON"))
            {
                return items;
            }
            bool byPerson = "PERSON_KEY".Equals(SpecialKeyHandling);
            foreach (DataRow person in people.Tables["PERSON"].Rows)
            {
                // DisplayFormat receives the last name as {0} and the first name as {1}; the
                // default shows last name, a comma, then first name.
                string text = string.Format(DisplayFormat ?? "{0}, {1}", person["LAST_NAME"], person["FIRST_NAME"]);
                if (byPerson)
                {
                    items.Add(new KeyValuePair<object, string>(person["PERSON_KEY"], text));
                }
                else if (people.Tables.Contains("RESOURCE_ID"))
                {
                    // A person appears once for each RESOURCE_ID row with its PERSON_KEY, every
                    // entry with the same text. A person without such a row is left out, and
                    // without a RESOURCE_ID table the list stays empty.
                    foreach (DataRow resource in people.Tables["RESOURCE_ID"].Select("PERSON_KEY = " + person["PERSON_KEY"]))
                    {
                        items.Add(new KeyValuePair<object, string>(resource["RESOURCE_ID_KEY"], text));
                    }
                }
            }
            return items;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // Text written by SelectedKey must not drop the key it has just set.
            if (mSetting)
            {
                return;
            }
            // Any other text change means the text may no longer show the chosen row, so the key
            // is dropped and listeners are told once.
            if (mSelectedKey != null)
            {
                mSelectedKey = null;
                if (SelectedKeyChanged != null)
                {
                    SelectedKeyChanged(this, EventArgs.Empty);
                }
            }
            // Matches pop up only while the box is focused, so text set by code elsewhere opens
            // nothing.
            if (TypeAheadEnabled && !DisableSearch && Focused)
            {
                ShowMatches();
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Down always opens the list, while Enter does only when search is enabled. Focus then
            // moves into the list so arrows and Enter act on it, and Enter there calls Choose.
            if (e.KeyCode == Keys.Down || (e.KeyCode == Keys.Enter && !DisableSearch))
            {
                ShowMatches();
                if (mList.Items.Count > 0)
                {
                    mList.Focus();
                }
            }
        }

        private void ShowMatches()
        {
            string text = Text.Trim();
            // Empty text matches every row. Otherwise a row matches when its text contains the
            // typed text anywhere, ignoring case. Only the first 50 matches are kept.
            List<KeyValuePair<object, string>> matches = Items.Where(i => text == "" || (i.Value ?? "").IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0).Take(50).ToList();
            mList.BeginUpdate();
            mList.Items.Clear();
            foreach (KeyValuePair<object, string> m in matches)
            {
                mList.Items.Add(new ListItem(m));
            }
            mList.EndUpdate();
            if (matches.Count == 0)
            {
                mDropDown.Close();
                return;
            }
            // The first match is preselected so that Enter picks it at once.
            mList.SelectedIndex = 0;
            // Example: for a box 150 wide and an AlternateWidth of 250, the list is 250 wide. With
            // BottomRight it is placed at x = 150 - 250 = -100, so its right edge lines up with
            // the box's.
            mList.Width = Math.Max(Width, AlternateWidth);
            mDropDown.Items[0].Size = mList.Size;
            mDropDown.Show(this, PopupPlacement == ePlacement.BottomRight ? new Point(Width - mList.Width, Height) : new Point(0, Height));
            // Focus returns to the box so typing can go on; OnKeyDown moves it into the list
            // afterwards when asked.
            Focus();
        }

        private void Choose()
        {
            ListItem item = mList.SelectedItem as ListItem;
            // The drop-down closes even when no row is selected, and the key then stays as it was.
            mDropDown.Close();
            if (item != null)
            {
                SelectedKey = item.Item.Key;
            }
        }

        private class ListItem
        {
            public readonly KeyValuePair<object, string> Item;

            public ListItem(KeyValuePair<object, string> aItem)
            {
                Item = aItem;
            }

            /// <summary>
            /// The ListBox shows each entry through ToString, which gives the row's text.
            /// </summary>
            public override string ToString()
            {
                return Item.Value;
            }
        }
    }
}
