/*
 * Shows the active shared dynamic worklist searches from the local lookup cache and lets the user
 * tick rows to copy them as personal searches into a chosen category, or to take them out of
 * sharing. The constructor binds the category combo and fetches the DynamicWLConfig and
 * DynamicWLSpec lookup sets. Load then builds a separate display table from the config rows, with
 * an added "check" column and a "Shared By" name column. Ticking rows enables the Import and
 * Remove buttons. Import runs the duplicate check, adds a config row, saves and reloads it to
 * learn its key, then adds a linked spec row and saves that. warningMsgIfNeed overwrites the
 * config table's DefaultView row filter, which this form shares with Load.
 */
#pragma warning disable 108
#pragma warning disable 114
#pragma warning disable 162
#pragma warning disable 219
#pragma warning disable 414
#pragma warning disable 618
#pragma warning disable 693
#pragma warning disable 1591
#pragma warning disable 612
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.UI.Main_Components.WorkList.Controller;
using ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle;
namespace Velneto.LandeTor.UI.Main_Components.DynamicWorklistSearch
{
	/// <summary>
	/// This form shows all the shared searches which belong to other users.
	/// Can choose one to import.
	/// </summary>
	public class SharedSearchesSelection : RISForm
	{

		#region Class Members



		#region UI members

		/// <summary>
		/// Person key of the logged-in user, read once in the constructor. It becomes
		/// OWNER_PERSON_KEY of imported rows and is the owner condition in the duplicate check.
		/// </summary>
		private decimal mCurrentUser;
		#endregion

		#region Constant members

		/// <summary>
		/// Replaced by the constructor argument. Its entries are bound to the category combo, which
		/// shows Value and uses Key as the item value.
		/// </summary>
		private readonly Dictionary<string, string> dicCategories = new Dictionary<string, string>();

		private readonly string DESCRITION_CAPTION = GUIIntercept.ApplyTranslation("Description");

		private readonly string TAB_DISPLAY_NAME_CAPTION = GUIIntercept.ApplyTranslation("Tab Display Name");

		private readonly string IMPORTS_CAPTION = GUIIntercept.ApplyTranslation("# Imports");

		private readonly string SHARED_BY_CAPTION = GUIIntercept.ApplyTranslation("Shared By");

		/// <summary>
		/// Placeholder text that the New button writes into the combo. Import and the duplicate
		/// check treat it as if no category were chosen.
		/// </summary>
		private readonly string NEW_CATEGORY_CLICKED = GUIIntercept.ApplyTranslation("Please enter a new category here");
		/// <summary>
		/// Combo text meaning "no category". It is compared by text with the combo, just like the
		/// empty string.
		/// </summary>
		private readonly string NONE_OPTION = GUIIntercept.ApplyTranslation("(none)");
		private readonly string WARNING = GUIIntercept.ApplyTranslation("Warning");

		#endregion

		#region Data Members
		private UltraGrid ugSharedWL;
		private SplitContainer splitContainerFromBtns;
		private Panel pnlCategory;
		private ComboBox comboBoxCategory;
		private Button btnNewCategory;
		private Label lblCategory;
		/// <summary>
		/// The initializer instances only supply DataSetName; the constructor replaces both with
		/// the cached lookup sets. Grid rows map back to rows here by DYNAMIC_WORKLIST_CONFIG_KEY.
		/// </summary>
		private DynamicWLConfig dsDynamicWLConfig = new DynamicWLConfig();      // Original data
		private DynamicWLSpec dsDynamicWLSpec = new DynamicWLSpec();       // Original data

		#endregion


		#endregion

		#region Static Logger
		public static log4net.ILog Logger = Velneto.LandeTor.Lib.LogWriter.LogManager.GetCachedLogger("DynamicSearch.SharedSearchesSelectionForm");
		#endregion

		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="categories">all categories</param>
		/// <param name="currentCategory">the current category show in dynamic worklist search editor</param>
		public SharedSearchesSelection(Dictionary<string, String> categories, String currentCategory)
		{
			if (Logger.IsDebugEnabled) Logger.Debug("SharedSearchesSelection constructor start.");
            // Controls must exist before the combo binding below.
            InitializeComponent();

            // Get Data
			dicCategories = categories;
            mCurrentUser = UserContext.getInstance().userPersonKey;

			BindingSource display = new BindingSource();
			display.DataSource = dicCategories;
			// Binds the combo only when there are categories; otherwise it is left unbound and
			// empty.
			if (dicCategories.Count() > 0)
			{
				this.comboBoxCategory.DataSource = display;
				this.comboBoxCategory.DisplayMember = "Value";
				this.comboBoxCategory.ValueMember = "Key";
			}
			else
			{
				this.comboBoxCategory.DataSource = null;
				this.comboBoxCategory.Items.Clear();
			}
			// Clears any selection first. FindStringExact returns -1 when currentCategory matches
			// no displayed Value, so SelectedIndex -1 leaves the combo with nothing selected.
			this.comboBoxCategory.SelectedItem = null;
			int currentCategoryIndex = this.comboBoxCategory.FindStringExact(currentCategory);
			this.comboBoxCategory.SelectedIndex = currentCategoryIndex;

			//Get datalook up info from local lookup cache
			dsDynamicWLConfig = (DynamicWLConfig)RISDataStore.getInstance().getLookupTable(dsDynamicWLConfig.DataSetName);
            dsDynamicWLSpec = (DynamicWLSpec)RISDataStore.getInstance().getLookupTable(dsDynamicWLSpec.DataSetName);
			if (Logger.IsDebugEnabled) Logger.Debug("SharedSearchesSelection constructor end.");
        }

        /// <summary>
        /// Layout used to register the authorization manager after all controls were created.
        /// </summary>
        private void SharedSearchesSelection_Layout(object sender, LayoutEventArgs e)
		{
			// Detaches itself before registering, so AuthorizationManager.Register runs once, on
			// the first layout after all controls were created.
			if (Logger.IsDebugEnabled) Logger.Debug("SharedSearchesSelection_Layout start.");
			Form myForm = sender as Form;
			if (myForm != null)
			{
				myForm.Layout -= new LayoutEventHandler(SharedSearchesSelection_Layout);
				AuthorizationManager.Register(myForm);
			}
			if (Logger.IsDebugEnabled) Logger.Debug("SharedSearchesSelection_Layout end.");
		}
        #endregion

        #region Event Handlers
        private void frmSharedSearchesEditor_Load(object sender, EventArgs e)
		{
			// Builds the grid content. The RowFilter and Sort set here stay on the lookup table's
			// DefaultView until warningMsgIfNeed replaces the filter.
			if (Logger.IsDebugEnabled) Logger.Debug("FrmSharedSearchesEditor_Load start.");

            //Filter by shared flag
			string filterString = String.Format("{0} = 'Y' and {1} = 'Y'",dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.ACTIVEColumn.ColumnName.ToString(),
				dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.SHAREDColumn.ColumnName.ToString());
			// Keeps only rows whose ACTIVE and SHARED are both 'Y'.
			dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DefaultView.RowFilter = filterString;

            //Sort by WLName
			dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DefaultView.Sort = dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.WL_DISPLAY_NAMEColumn.ColumnName.ToString() + " ASC";

            //Create a new data table
            DataTable tempDT = dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DefaultView.ToTable(true,
                dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DYNAMIC_WORKLIST_CONFIG_KEYColumn.ColumnName,
                dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.WL_DISPLAY_NAMEColumn.ColumnName,
				dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.OWNER_PERSON_KEYColumn.ColumnName,
				dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.NUMBER_OF_IMPORTSColumn.ColumnName,
            	dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DESCRIPTIONColumn.ColumnName);

            // Caption change 1 (from Tab display name)
			tempDT.Columns[dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.WL_DISPLAY_NAMEColumn.ColumnName].Caption = TAB_DISPLAY_NAME_CAPTION;

            // Caption change 2 (from Sared By PersonKey)
            tempDT.Columns[dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.OWNER_PERSON_KEYColumn.ColumnName].Caption = "Shared By Person Key";

            // Caption change 3 (from #Imports)
			tempDT.Columns[dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.NUMBER_OF_IMPORTSColumn.ColumnName].Caption = IMPORTS_CAPTION;

            // Create a new Cloumn Shared by
            DataColumn dcShared = new DataColumn(SHARED_BY_CAPTION, typeof(string));
			// The column is named by the translated caption, so every later lookup must use
			// SHARED_BY_CAPTION and not a fixed string.
			dcShared.DefaultValue = string.Empty;
            tempDT.Columns.Add(dcShared);

            // Create a new column for check box.
            DataColumn dc = new DataColumn("check", typeof(System.Boolean));
            // A false default gives every row a boolean value, which the (bool) casts in the
            // import and remove handlers rely on.
            dc.DefaultValue = false;
            tempDT.Columns.Add(dc);

            this.ugSharedWL.DataSource = tempDT;
			this.ugSharedWL.DisplayLayout.Bands[0].Columns[dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.OWNER_PERSON_KEYColumn.ColumnName.ToString()].Hidden = true;
			this.ugSharedWL.DisplayLayout.Bands[0].Columns[dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DYNAMIC_WORKLIST_CONFIG_KEYColumn.ColumnName.ToString()].Hidden = true;
			this.ugSharedWL.DisplayLayout.Bands[0].Columns[dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DESCRIPTIONColumn.ColumnName.ToString()].Hidden = true;

			//Show check box first when RIGHT_TO_LEFT and show check box at last when LEFT_TO_RIGHT.
			var checkBoxColumn = this.ugSharedWL.DisplayLayout.Bands[0].Columns["check"];
			this.ugSharedWL.DisplayLayout.Bands[0].Columns["check"].Header.Caption = string.Empty;
			checkBoxColumn.Style = ColumnStyle.CheckBox;

			// The four visible columns get mirrored positions. Left to right: check 0, name 1,
			// shared by 2, imports 3. Right to left: imports 0, shared by 1, name 2, check 3.
			if (this.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
			{
				checkBoxColumn.Header.VisiblePosition = 3;
				this.ugSharedWL.DisplayLayout.Bands[0].Columns[dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.WL_DISPLAY_NAMEColumn.ColumnName].Header.VisiblePosition = 2;
				this.ugSharedWL.DisplayLayout.Bands[0].Columns[SHARED_BY_CAPTION].Header.VisiblePosition = 1;
				this.ugSharedWL.DisplayLayout.Bands[0].Columns[dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.NUMBER_OF_IMPORTSColumn.ColumnName].Header.VisiblePosition = 0;
				this.ugSharedWL.DisplayLayout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
			}
			else
			{
				this.ugSharedWL.DisplayLayout.Bands[0].Columns[dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.NUMBER_OF_IMPORTSColumn.ColumnName].Header.VisiblePosition = 3;
				this.ugSharedWL.DisplayLayout.Bands[0].Columns[SHARED_BY_CAPTION].Header.VisiblePosition = 2;
				this.ugSharedWL.DisplayLayout.Bands[0].Columns[dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.WL_DISPLAY_NAMEColumn.ColumnName].Header.VisiblePosition = 1;
				checkBoxColumn.Header.VisiblePosition = 0;
			}

			PersonResource person = new PersonResource();
			person = (PersonResource)RISDataStore.getInstance().getLookupTable(person.DataSetName);
			foreach (UltraGridRow row in ugSharedWL.Rows)
			{
				// Resolves the owner key against PersonResource. When no person row matches, the
				// Shared By cell keeps its empty default.
				decimal key = Convert.ToDecimal(row.Cells[dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.OWNER_PERSON_KEYColumn.ColumnName.ToString()].Value);
				var personRow = person.PERSON.FindByPERSON_KEY(key);
				if (personRow != null)
				{
					row.Cells[SHARED_BY_CAPTION].Value = personRow.FIRST_NAME + " " + personRow.LAST_NAME;
				}
			}
			this.ugSharedWL.Dock = DockStyle.Fill;
			this.ugSharedWL.DisplayLayout.Override.RowSelectors = DefaultableBoolean.False;

            this.ugSharedWL.DisplayLayout.ViewStyle = ViewStyle.SingleBand;

			// The designer sets RowSelect for all cells. Edit on the check column alone lets a
			// click toggle the box while other cells still select the row.
			this.ugSharedWL.DisplayLayout.Bands[0].Columns["check"].CellClickAction = CellClickAction.Edit;

			// Both actions wait until a box is ticked; ugCellChecked turns them on.
			btnImport.Enabled = false;
			btnRemoveFromShared.Enabled = false;
			if (Logger.IsDebugEnabled) Logger.Debug("FrmSharedSearchesEditor_Load end.");
        }

        private void comboBoxCategory_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Swallows every key, so the combo only picks listed categories until
            // btnNewCategory_Click detaches this handler.
            e.Handled = true;
        }


		/// <summary>
		/// Make developer input a new category
		/// </summary>
        private void btnNewCategory_Click(object sender, EventArgs e)
        {
            // Lets the user type a category. The placeholder is selected so that the first
            // keystroke replaces it. comboBoxCategory_SelectionChangeCommitted attaches the
            // blocker again.
            EventHelper.UnRegisterEvent(comboBoxCategory, "KeyPress", new KeyPressEventHandler(comboBoxCategory_KeyPress));
			comboBoxCategory.Text = NEW_CATEGORY_CLICKED;
            comboBoxCategory.SelectAll();
            comboBoxCategory.Focus();
        }

		/// <summary>
		/// Close the form
		/// </summary>
		private void btnCancel_Click(object sender, EventArgs e)
		{
			// Closes without touching any data.
			this.Close();
		}


		/// <summary>
		/// Import a Shared WorkList
		/// </summary>
		private void btnImport_Click(object sender, EventArgs e)
		{
			if (Logger.IsDebugEnabled) Logger.Debug("BtnImport_Click start.");
			// Ticked rows are handled in grid order. If the user declines a warning, the loop
			// stops: earlier rows stay imported and later ones are skipped. The form closes after
			// the loop either way.
			foreach (UltraGridRow row in this.ugSharedWL.Rows)
			{

				if ((bool)row.Cells["check"].Value == true)
				{
					// The cast requires the hidden key cell to hold a decimal.
					decimal key = (decimal)row.Cells[dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DYNAMIC_WORKLIST_CONFIG_KEYColumn.ColumnName.ToString()].Value;
					DynamicWLConfig.DYNAMIC_WORKLIST_CONFIGRow importedWLConfigRow = dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.FindByDYNAMIC_WORKLIST_CONFIG_KEY(key);
					if (!warningMsgIfNeed(importedWLConfigRow))
					{
						break;
					}

					// Counts the import on the source shared row. The updateLookupTable call below
					// saves it with the new row.
					importedWLConfigRow.NUMBER_OF_IMPORTS++;
					// Appends file-time ticks so that each copy gets its own WORKLIST_NAME, e.g.
					// "Daily CT_" followed by the tick count. This name is later the only way to
					// find the saved row and its key.
					String worklistName = importedWLConfigRow.WL_DISPLAY_NAME + "_" + DateTime.Now.ToFileTimeUtc().ToString();
					#region Fill DynamicWLConfig data into Datasource.

					#region Add a new WL_CONFIG

					DynamicWLConfig.DYNAMIC_WORKLIST_CONFIGRow newRowDYNAMIC_WORKLIST_CONFIG = dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.NewDYNAMIC_WORKLIST_CONFIGRow();
					if (Logger.IsDebugEnabled) Logger.Debug(String.Format("Create a new DYNAMIC_WORKLIST_CONFIG lookup Row for import worklist: {0}, and start to fill it with data.", importedWLConfigRow.WL_DISPLAY_NAME));
					newRowDYNAMIC_WORKLIST_CONFIG.ACTIVE = importedWLConfigRow.ACTIVE;
					newRowDYNAMIC_WORKLIST_CONFIG.AUTOMATIC_REFRESH = "N";
					newRowDYNAMIC_WORKLIST_CONFIG.GUI_NAV_BAR_KEY = importedWLConfigRow.GUI_NAV_BAR_KEY;
					newRowDYNAMIC_WORKLIST_CONFIG.OWNER_PERSON_KEY = mCurrentUser;
					// CATEGORY is set only for a real category. With the empty string, "(none)" or
					// the placeholder it stays unassigned, which matches the "is NULL" branch of
					// warningMsgIfNeed.
					if (this.comboBoxCategory.Text!=NONE_OPTION && !String.IsNullOrEmpty(this.comboBoxCategory.Text)
                        && this.comboBoxCategory.Text != NEW_CATEGORY_CLICKED)
					{
						newRowDYNAMIC_WORKLIST_CONFIG.CATEGORY = this.comboBoxCategory.Text;
					}
					newRowDYNAMIC_WORKLIST_CONFIG.REFERENCE_WL_SPEC_KEY = importedWLConfigRow.REFERENCE_WL_SPEC_KEY;
					// The copy is private: owned by the current user, not shared, with zero
					// imports and no automatic refresh.
					newRowDYNAMIC_WORKLIST_CONFIG.SHARED = "N";
					newRowDYNAMIC_WORKLIST_CONFIG.NUMBER_OF_IMPORTS = 0;
					newRowDYNAMIC_WORKLIST_CONFIG.WL_DISPLAY_NAME = importedWLConfigRow.WL_DISPLAY_NAME;
					newRowDYNAMIC_WORKLIST_CONFIG.WORKLIST_NAME = worklistName;
					newRowDYNAMIC_WORKLIST_CONFIG.WORKLIST_CONFIG_DATA = importedWLConfigRow.WORKLIST_CONFIG_DATA;
					newRowDYNAMIC_WORKLIST_CONFIG.FILTER_BY_ORG_STRUCTURE = "Y";
					if (!importedWLConfigRow.IsFILTER_BY_ORG_STRUCTURE_KEYNull())
					{
						newRowDYNAMIC_WORKLIST_CONFIG.FILTER_BY_ORG_STRUCTURE_KEY = importedWLConfigRow.FILTER_BY_ORG_STRUCTURE_KEY;
					}
					newRowDYNAMIC_WORKLIST_CONFIG.WORKLIST_TYPE = importedWLConfigRow.WORKLIST_TYPE;
					dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.AddDYNAMIC_WORKLIST_CONFIGRow(newRowDYNAMIC_WORKLIST_CONFIG);
					if (Logger.IsDebugEnabled) Logger.Debug(String.Format("The new DYNAMIC_WORKLIST_CONFIG lookup Row for: {0} was import and added to dataSet.", importedWLConfigRow.WL_DISPLAY_NAME));
					#endregion

					#region add a new WORKLIST_SPEC
					// The spec row is filled now but added only after the new config key is known.
					DynamicWLSpec.WORKLIST_SPECRow newWorklistSpecRow = dsDynamicWLSpec.WORKLIST_SPEC.NewWORKLIST_SPECRow();
					if (Logger.IsDebugEnabled) Logger.Debug(String.Format("Create a new WORKLIST_SPEC lookup Row for import worklist: {0}, and start to fill it with data.", importedWLConfigRow.WL_DISPLAY_NAME));
					newWorklistSpecRow.ACTIVE = "Y";
					newWorklistSpecRow.ALLOW_IN_DYNAMIC_SEARCH = "N";
					newWorklistSpecRow.CONTROLLER_TYPE = WorklistViewControllerForSiteWorklist.FactoryIdentifier;
					newWorklistSpecRow.ELIMINATE_INVISIBLE_COLUMNS = "Y";
					newWorklistSpecRow.FILTER_BY_ORG_STRUCTURE = "Y";
					if (!importedWLConfigRow.IsFILTER_BY_ORG_STRUCTURE_KEYNull())
					{
						newWorklistSpecRow.FILTER_BY_ORG_STRUCTURE_KEY = importedWLConfigRow.FILTER_BY_ORG_STRUCTURE_KEY;
					}

					newWorklistSpecRow.PAGEABLE = "Y";
					newWorklistSpecRow.REFRESH_INTERVAL = 0;
					newWorklistSpecRow.REUSABLE = "Y";
					newWorklistSpecRow.SetROWS_PER_PAGENull();
					// A second DateTime.Now call, so this name can differ from worklistName.
					String worklistSpecName = importedWLConfigRow.WL_DISPLAY_NAME + "_" + DateTime.Now.ToFileTimeUtc().ToString();
					newWorklistSpecRow.WORKLIST_NAME = worklistSpecName;
					newWorklistSpecRow.WORKLIST_TITLE = importedWLConfigRow.WL_DISPLAY_NAME;
					#endregion

					#region Lookup
					// Save, then reload, so that the newly stored config row comes back with its
					// DYNAMIC_WORKLIST_CONFIG_KEY.
					RISDataStore.getInstance().updateLookupTable(dsDynamicWLConfig);
					RISDataStore.getInstance().loadLookupTable(dsDynamicWLConfig);
					if (Logger.IsDebugEnabled) Logger.Debug("Upload DynamicWLConfig lookup data set to DB, and reload it.");

					// Finds the saved row by its generated name. Single quotes are doubled for the
					// filter syntax, so O'Brien_123 becomes O''Brien_123.
					DynamicWLConfig.DYNAMIC_WORKLIST_CONFIGRow[] rows =
						(DynamicWLConfig.DYNAMIC_WORKLIST_CONFIGRow[])dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.Select(
							dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.WORKLIST_NAMEColumn.ColumnName + " = '" + worklistName.Replace("'", "''") + "'"
							);
					// If the row is not found, the spec row is never added and the box stays
					// ticked.
					if (rows.Length != 0)
					{
						newWorklistSpecRow.DYNAMIC_WL_CONFIG_KEY = rows[0].DYNAMIC_WORKLIST_CONFIG_KEY;
						// Overwritten on each import, so after several imports it holds only the
						// last new config key.
						nodeValueStr = rows[0].DYNAMIC_WORKLIST_CONFIG_KEY.ToString();

						#region Lookup
						dsDynamicWLSpec.WORKLIST_SPEC.AddWORKLIST_SPECRow(newWorklistSpecRow);
						if (Logger.IsDebugEnabled) Logger.Debug(String.Format("The new WORKLIST_SPEC lookup Row for: {0} was import and added to dataSet.", newWorklistSpecRow.WORKLIST_TITLE));
						// Saved and reloaded per row, after its config row, because the spec row
						// needs that key.
						RISDataStore.getInstance().updateLookupTable(dsDynamicWLSpec);
						RISDataStore.getInstance().loadLookupTable(dsDynamicWLSpec);
						if (Logger.IsDebugEnabled) Logger.Debug("Upload the DynamicWLSpec lookup to DB, and Reload it.");

						#endregion

						// Clears the tick once both rows exist.
						row.Cells["check"].SetValue(false, false);
					}


					#endregion

					#endregion



				}
			}
			// Closes even if nothing was imported.
			this.Close();

			if (Logger.IsDebugEnabled) Logger.Debug("BtnImport_Click end.");
		}
		/// <summary>
		///if there is a user wl with the category it will warn
		/// </summary>
		/// <param name="importedWLConfigRow"></param>
		/// <returns>if import follow</returns>
		private bool warningMsgIfNeed(DynamicWLConfig.DYNAMIC_WORKLIST_CONFIGRow importedWLConfigRow)
		{
			// Returns false only when a duplicate exists and the user answers No. It returns true
			// when there is no duplicate or the user answers Yes. In both branches it overwrites
			// DefaultView.RowFilter and does not restore it.
			if (Logger.IsDebugEnabled) Logger.Debug("WarningMsgIfNeed start.");
			//warning msg
			if ((comboBoxCategory.Text.IsNullEmptyOrSpaces()
				|| comboBoxCategory.Text == NONE_OPTION) || comboBoxCategory.Text == NEW_CATEGORY_CLICKED)
			{
				// Without a category, it looks for the user's active 'P' rows with a NULL CATEGORY
				// and the same display name. mCurrentUser is inserted unquoted as a number; the
				// name has its quotes doubled.
				string filterStringCheckDup = String.Format("{0} = 'Y' and {1} = 'P' and {2} is NULL and {3} = '{4}' and {5} = {6}",
					dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.ACTIVEColumn.ColumnName,
					dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.WORKLIST_TYPEColumn.ColumnName,
					dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.CATEGORYColumn.ColumnName,
					dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.WL_DISPLAY_NAMEColumn.ColumnName,
					importedWLConfigRow.WL_DISPLAY_NAME.Replace("'", "''"),
					dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.OWNER_PERSON_KEYColumn.ColumnName,
					mCurrentUser);

				if (Logger.IsDebugEnabled) Logger.Debug(String.Format("Filter worklists without category. filter string: {0}.", filterStringCheckDup));

				dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DefaultView.RowFilter = filterStringCheckDup;

				// Count reflects the new filter. One matching personal search is enough to show
				// the Yes/No prompt.
				if (dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DefaultView.Count > 0)
				{
					if (System.Windows.Forms.DialogResult.Yes == MessageBoxCS.Show(RISShellView.getInstance()
									, GUIIntercept.ApplyTranslation("There is another worklist search with the same name. Are you sure you want to import this worklist?"),
					WARNING, MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
					{
						return true;
					}
					else
					{
						return false;
					}
				}
			}
			else
			{
				if ((!comboBoxCategory.Text.IsNullEmptyOrSpaces()
				&& comboBoxCategory.Text != NONE_OPTION) && comboBoxCategory.Text != NEW_CATEGORY_CLICKED)
				{
					// With a real category, the match must also have that same CATEGORY, again
					// with quotes doubled. For example, category "Neuro" and name "Daily CT" match
					// only the user's active 'P' row with that exact pair.
					string filterStringCheckDup = String.Format("{0} = 'Y' and {1} = 'P' and {2} = '{3}' and {4} = '{5}' and {6} = {7}",
                    dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.ACTIVEColumn.ColumnName,
                    dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.WORKLIST_TYPEColumn.ColumnName,
                    dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.CATEGORYColumn.ColumnName,
					comboBoxCategory.Text.Replace("'","''"),
                    dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.WL_DISPLAY_NAMEColumn.ColumnName,
					importedWLConfigRow.WL_DISPLAY_NAME.Replace("'", "''"),
					dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.OWNER_PERSON_KEYColumn.ColumnName,
					mCurrentUser);

					if (Logger.IsDebugEnabled) Logger.Debug(String.Format("Filter worklists with category. filter string: {0}.", filterStringCheckDup));

					dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DefaultView.RowFilter = filterStringCheckDup;

					if (dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DefaultView.Count > 0)
					{
						if (System.Windows.Forms.DialogResult.Yes == MessageBoxCS.Show(RISShellView.getInstance()
					                        , GUIIntercept.ApplyTranslation("There is another worklist search with the same name. Are you sure you want to import this worklist?"),
					WARNING, MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
						{
							return true;
						}
						else
						{
							return false;
						}
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Remove this WorkList from Shared
		/// </summary>
		private void btnRemoveFromShared_Click(object sender, EventArgs e)
		{
			// Changes go onto the lookup rows and are saved once after the loop. Deleting the grid
			// row only removes it from the display copy.
			if (Logger.IsDebugEnabled) Logger.Debug("BtnRemoveFromShared_Click start.");
			// every modification will lead to updateRow, so we should modify the original source instead.
			for (int i = 0; i < this.ugSharedWL.Rows.Count; i++)
			{
				UltraGridRow row = this.ugSharedWL.Rows[i];
				if ((bool)row.Cells["check"].Value == true)
				{
					decimal key = (decimal)row.Cells[dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DYNAMIC_WORKLIST_CONFIG_KEYColumn.ColumnName.ToString()].Value;
					DynamicWLConfig.DYNAMIC_WORKLIST_CONFIGRow unsharedWLConfigRow = dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.FindByDYNAMIC_WORKLIST_CONFIG_KEY(key);
					unsharedWLConfigRow.SHARED = "N";
					unsharedWLConfigRow.NUMBER_OF_IMPORTS = 0;
					this.ugSharedWL.Rows[i].Delete();
					// Delete shifts later rows down, so the index steps back. For example, with
					// rows 0..2 and row 0 ticked, i becomes -1 and then 0 again, which is now the
					// former row 1.
					i--;
					if (Logger.IsDebugEnabled) Logger.Debug(String.Format("Row, row_key: {0}, deleted from shared. and number_of_import is 0", key));
				}
			}

			// One save and reload for all removed rows.
			RISDataStore.getInstance().updateLookupTable(dsDynamicWLConfig);
			RISDataStore.getInstance().loadLookupTable(dsDynamicWLConfig);

			// No ticked rows remain, so both actions are disabled and the category text is
			// cleared.
			btnImport.Enabled = false;
			btnRemoveFromShared.Enabled = false;
			comboBoxCategory.Text = string.Empty;
			if (Logger.IsDebugEnabled) Logger.Debug("BtnRemoveFromShared_Click end.");
		}
		/// <summary>
		/// do not prompt msg
		/// </summary>
		private void ultraGrid_BeforeRowsDeleted(object sender, BeforeRowsDeletedEventArgs e)
		{
			// Stops the grid's confirmation prompt for the Delete calls in
			// btnRemoveFromShared_Click.
			e.DisplayPromptMsg = false;
		}

		/// <summary>
		/// Enable Import and Remove From Shared Button when one or more row is checked.
		/// </summary>
		private void ugCellChecked(object sender, CellEventArgs e)
		{
			// Handles CellChange and reads the edited cell's Text ("True"/"False") rather than its
			// value. A tick enables both buttons at once. An untick scans all rows and disables
			// them only if none still reads "True".
			if (Logger.IsDebugEnabled) Logger.Debug("UgCellChecked start.");
			// Changes to other columns are ignored; this return skips the end log.
			if (e != null && !e.Cell.Column.Key.Equals("check")) return;

			if (e != null && e.Cell.Text.Equals("True"))
			{
				btnImport.Enabled = true;
				btnRemoveFromShared.Enabled = true;
			}
			else
			{
				foreach (UltraGridRow row in this.ugSharedWL.Rows)
				{
					if (row.Cells["check"].Text.Equals("True"))
					{
						btnImport.Enabled = true;
						btnRemoveFromShared.Enabled = true;
						// One ticked row is enough; returning here skips the disable below.
						return;
					}
				}
				btnImport.Enabled = false;
				btnRemoveFromShared.Enabled = false;
			}

			if (Logger.IsDebugEnabled) Logger.Debug("UgCellChecked end.");
		}


		/// <summary>
		/// Formate ultragrid.
		/// </summary>
		private void ugSharedWL_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			// Runs when Load assigns the DataSource. Single row selection means AfterSelectChange
			// sees at most one selected row.
			e.Layout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
			e.Layout.Bands[0].PerformAutoResizeColumns(false, PerformAutoSizeType.VisibleRows);
			e.Layout.Override.SelectTypeRow = SelectType.Single;
		}

        private void comboBoxCategory_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Attaches the key blocker again when a listed category is chosen, unless the combo
            // still shows the placeholder.
            if (!comboBoxCategory.Text.Equals(NEW_CATEGORY_CLICKED))
            {
                EventHelper.RegisterEvent(comboBoxCategory, "KeyPress", new KeyPressEventHandler(comboBoxCategory_KeyPress));
            }          
        }

		/// <summary>
		/// Show worklist description
		/// </summary>
		private void ugSharedWL_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
		{
			// Shows a description only for exactly one selected row with a non-null DESCRIPTION;
			// otherwise the box is cleared.
			if (ugSharedWL.Selected.Rows.Count == 1
				&& !(ugSharedWL.Selected.Rows[0].Cells[dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DESCRIPTIONColumn.ColumnName].Value is DBNull))
			{
				textBoxDescription.Text = (string)ugSharedWL.Selected.Rows[0].Cells[dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DESCRIPTIONColumn.ColumnName].Value;
			}
			else
			{
				textBoxDescription.Text = string.Empty;
			}
		}
		#endregion
		#region Windows Form Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Releases designer components only on explicit disposal.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.splitContainerFromBtns = new System.Windows.Forms.SplitContainer();
			this.panel1 = new System.Windows.Forms.Panel();
			this.gbGridContainer = new System.Windows.Forms.GroupBox();
			this.ugSharedWL = new Infragistics.Win.UltraWinGrid.UltraGrid();
			this.pnlOfBtnsAndCategory = new System.Windows.Forms.Panel();
			this.panelOfButtons = new System.Windows.Forms.Panel();
			this.btnRemoveFromShared = new System.Windows.Forms.Button();
			this.btnImport = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.pnlCategory = new System.Windows.Forms.Panel();
			this.lbDescription = new System.Windows.Forms.Label();
			this.textBoxDescription = new System.Windows.Forms.TextBox();
			this.comboBoxCategory = new System.Windows.Forms.ComboBox();
			this.btnNewCategory = new System.Windows.Forms.Button();
			this.lblCategory = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.splitContainerFromBtns)).BeginInit();
			this.splitContainerFromBtns.Panel1.SuspendLayout();
			this.splitContainerFromBtns.Panel2.SuspendLayout();
			this.splitContainerFromBtns.SuspendLayout();
			this.panel1.SuspendLayout();
			this.gbGridContainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ugSharedWL)).BeginInit();
			this.pnlOfBtnsAndCategory.SuspendLayout();
			this.panelOfButtons.SuspendLayout();
			this.pnlCategory.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainerFromBtns
			// 
			this.splitContainerFromBtns.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainerFromBtns.Location = new System.Drawing.Point(0, 0);
			this.splitContainerFromBtns.Name = "splitContainerFromBtns";
			this.splitContainerFromBtns.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainerFromBtns.Panel1
			// 
			this.splitContainerFromBtns.Panel1.Controls.Add(this.panel1);
			// 
			// splitContainerFromBtns.Panel2
			// 
			this.splitContainerFromBtns.Panel2.Controls.Add(this.pnlOfBtnsAndCategory);
			this.splitContainerFromBtns.Size = new System.Drawing.Size(636, 364);
			this.splitContainerFromBtns.SplitterDistance = 163;
			this.splitContainerFromBtns.TabIndex = 1;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.gbGridContainer);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(636, 163);
			this.panel1.TabIndex = 0;
			// 
			// gbGridContainer
			// 
			this.gbGridContainer.AccessibleName = "JustTranslate";
			this.gbGridContainer.Controls.Add(this.ugSharedWL);
			this.gbGridContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gbGridContainer.Location = new System.Drawing.Point(0, 0);
			this.gbGridContainer.Name = "gbGridContainer";
			this.gbGridContainer.Size = new System.Drawing.Size(636, 163);
			this.gbGridContainer.TabIndex = 0;
			this.gbGridContainer.TabStop = false;
			// 
			// ugSharedWL
			// 
			this.ugSharedWL.AccessibleName = "JustTranslate";
			this.ugSharedWL.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
			this.ugSharedWL.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
			this.ugSharedWL.DisplayLayout.GroupByBox.Style = Infragistics.Win.UltraWinGrid.GroupByBoxStyle.Compact;
			this.ugSharedWL.DisplayLayout.MaxColScrollRegions = 1;
			this.ugSharedWL.DisplayLayout.MaxRowScrollRegions = 1;
			this.ugSharedWL.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
			this.ugSharedWL.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
			this.ugSharedWL.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
			this.ugSharedWL.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.True;
			this.ugSharedWL.DisplayLayout.Override.AllowRowLayoutCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.None;
			this.ugSharedWL.DisplayLayout.Override.AllowRowLayoutCellSpanSizing = Infragistics.Win.Layout.GridBagLayoutAllowSpanSizing.Cell;
			this.ugSharedWL.DisplayLayout.Override.AllowRowLayoutColMoving = Infragistics.Win.Layout.GridBagLayoutAllowMoving.Cell;
			this.ugSharedWL.DisplayLayout.Override.AllowRowLayoutLabelSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.VerticalAndHorizontal;
			this.ugSharedWL.DisplayLayout.Override.AllowRowLayoutLabelSpanSizing = Infragistics.Win.Layout.GridBagLayoutAllowSpanSizing.Cell;
			this.ugSharedWL.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.None;
			this.ugSharedWL.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
			this.ugSharedWL.DisplayLayout.Override.ExpansionIndicator = Infragistics.Win.UltraWinGrid.ShowExpansionIndicator.CheckOnExpand;
			this.ugSharedWL.DisplayLayout.Override.FilterClearButtonLocation = Infragistics.Win.UltraWinGrid.FilterClearButtonLocation.RowAndCell;
			this.ugSharedWL.DisplayLayout.Override.FilterUIType = Infragistics.Win.UltraWinGrid.FilterUIType.FilterRow;
			this.ugSharedWL.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
			this.ugSharedWL.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
			this.ugSharedWL.DisplayLayout.Override.RowSelectorHeaderStyle = Infragistics.Win.UltraWinGrid.RowSelectorHeaderStyle.None;
			this.ugSharedWL.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
			this.ugSharedWL.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
			this.ugSharedWL.DisplayLayout.RowConnectorStyle = Infragistics.Win.UltraWinGrid.RowConnectorStyle.None;
			this.ugSharedWL.DisplayLayout.RowSelectorImages.ActiveAndAddNewRowImage = null;
			this.ugSharedWL.DisplayLayout.RowSelectorImages.ActiveAndDataChangedImage = null;
			this.ugSharedWL.DisplayLayout.RowSelectorImages.ActiveRowImage = null;
			this.ugSharedWL.DisplayLayout.RowSelectorImages.AddNewRowImage = null;
			this.ugSharedWL.DisplayLayout.RowSelectorImages.DataChangedImage = null;
			this.ugSharedWL.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
			this.ugSharedWL.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
			this.ugSharedWL.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ugSharedWL.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
			this.ugSharedWL.Location = new System.Drawing.Point(3, 16);
			this.ugSharedWL.Name = "ugSharedWL";
			this.ugSharedWL.Size = new System.Drawing.Size(630, 144);
			this.ugSharedWL.TabIndex = 1;
			this.ugSharedWL.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.ugSharedWL_InitializeLayout);
			this.ugSharedWL.CellChange += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.ugCellChecked);
			this.ugSharedWL.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.ugSharedWL_AfterSelectChange);
			this.ugSharedWL.BeforeRowsDeleted += new Infragistics.Win.UltraWinGrid.BeforeRowsDeletedEventHandler(this.ultraGrid_BeforeRowsDeleted);
			// 
			// pnlOfBtnsAndCategory
			// 
			this.pnlOfBtnsAndCategory.Controls.Add(this.panelOfButtons);
			this.pnlOfBtnsAndCategory.Controls.Add(this.pnlCategory);
			this.pnlOfBtnsAndCategory.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlOfBtnsAndCategory.Location = new System.Drawing.Point(0, 0);
			this.pnlOfBtnsAndCategory.Name = "pnlOfBtnsAndCategory";
			this.pnlOfBtnsAndCategory.Size = new System.Drawing.Size(636, 197);
			this.pnlOfBtnsAndCategory.TabIndex = 0;
			// 
			// panelOfButtons
			// 
			this.panelOfButtons.Controls.Add(this.btnRemoveFromShared);
			this.panelOfButtons.Controls.Add(this.btnImport);
			this.panelOfButtons.Controls.Add(this.btnCancel);
			this.panelOfButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelOfButtons.Location = new System.Drawing.Point(0, 165);
			this.panelOfButtons.Name = "panelOfButtons";
			this.panelOfButtons.Size = new System.Drawing.Size(636, 32);
			this.panelOfButtons.TabIndex = 3;
			// 
			// btnRemoveFromShared
			// 
			this.btnRemoveFromShared.AccessibleName = "UI.DynamicWL.Editor.Shared.RemoveFromShared";
			this.btnRemoveFromShared.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.btnRemoveFromShared.Location = new System.Drawing.Point(337, 0);
			this.btnRemoveFromShared.Name = "btnRemoveFromShared";
			this.btnRemoveFromShared.Size = new System.Drawing.Size(132, 25);
			this.btnRemoveFromShared.TabIndex = 6;
			this.btnRemoveFromShared.Text = "Remove From Shared";
			this.btnRemoveFromShared.UseVisualStyleBackColor = true;
			this.btnRemoveFromShared.Click += new System.EventHandler(this.btnRemoveFromShared_Click);
			// 
			// btnImport
			// 
			this.btnImport.AccessibleName = "UI.DynamicWL.Editor.Shared.Import";
			this.btnImport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.btnImport.Location = new System.Drawing.Point(475, 0);
			this.btnImport.Name = "btnImport";
			this.btnImport.Size = new System.Drawing.Size(75, 25);
			this.btnImport.TabIndex = 7;
			this.btnImport.Text = "Import";
			this.btnImport.UseVisualStyleBackColor = true;
			this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.AccessibleName = "UI.DynamicWL.Editor.Shared.Cancel";
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.Location = new System.Drawing.Point(555, 0);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 25);
			this.btnCancel.TabIndex = 8;
			this.btnCancel.Text = "Close";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// pnlCategory
			// 
			this.pnlCategory.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlCategory.Controls.Add(this.lbDescription);
			this.pnlCategory.Controls.Add(this.textBoxDescription);
			this.pnlCategory.Controls.Add(this.comboBoxCategory);
			this.pnlCategory.Controls.Add(this.btnNewCategory);
			this.pnlCategory.Controls.Add(this.lblCategory);
			this.pnlCategory.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlCategory.Location = new System.Drawing.Point(0, 0);
			this.pnlCategory.Name = "pnlCategory";
			this.pnlCategory.Size = new System.Drawing.Size(636, 158);
			this.pnlCategory.TabIndex = 2;
			// 
			// lbDescription
			// 
			this.lbDescription.AccessibleName = "JustTranslate";
			this.lbDescription.AutoSize = true;
			this.lbDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
			this.lbDescription.Location = new System.Drawing.Point(2, 1);
			this.lbDescription.Name = "lbDescription";
			this.lbDescription.Size = new System.Drawing.Size(63, 13);
			this.lbDescription.TabIndex = 7;
			this.lbDescription.Text = "Description ";
			// 
			// textBoxDescription
			// 
			this.textBoxDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxDescription.Location = new System.Drawing.Point(6, 17);
			this.textBoxDescription.Multiline = true;
			this.textBoxDescription.Name = "textBoxDescription";
			this.textBoxDescription.ReadOnly = true;
			this.textBoxDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxDescription.Size = new System.Drawing.Size(623, 89);
			this.textBoxDescription.TabIndex = 6;
			// 
			// comboBoxCategory
			// 
			this.comboBoxCategory.AccessibleName = "JustTranslate";
			this.comboBoxCategory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.comboBoxCategory.FormattingEnabled = true;
			this.comboBoxCategory.Location = new System.Drawing.Point(7, 127);
			this.comboBoxCategory.Name = "comboBoxCategory";
			this.comboBoxCategory.Size = new System.Drawing.Size(542, 21);
			this.comboBoxCategory.TabIndex = 4;
			this.comboBoxCategory.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.comboBoxCategory_KeyPress);
			// 
			// btnNewCategory
			// 
			this.btnNewCategory.AccessibleName = "UI.DynamicWL.Editor.Shared.NewCategory";
			this.btnNewCategory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.btnNewCategory.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
			this.btnNewCategory.Location = new System.Drawing.Point(554, 127);
			this.btnNewCategory.Name = "btnNewCategory";
			this.btnNewCategory.Size = new System.Drawing.Size(75, 25);
			this.btnNewCategory.TabIndex = 5;
			this.btnNewCategory.Text = "New";
			this.btnNewCategory.UseVisualStyleBackColor = true;
			this.btnNewCategory.Click += new System.EventHandler(this.btnNewCategory_Click);
			// 
			// lblCategory
			// 
			this.lblCategory.AccessibleName = "JustTranslate";
			this.lblCategory.AutoSize = true;
			this.lblCategory.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
			this.lblCategory.Location = new System.Drawing.Point(2, 111);
			this.lblCategory.Name = "lblCategory";
			this.lblCategory.Size = new System.Drawing.Size(96, 13);
			this.lblCategory.TabIndex = 3;
			this.lblCategory.Text = "Import to Category:";
			// 
			// SharedSearchesSelection
			// 
			this.AccessibleName = "JustTranslate";
			this.ClientSize = new System.Drawing.Size(636, 364);
			this.Controls.Add(this.splitContainerFromBtns);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SharedSearchesSelection";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Shared Searches";
			this.Load += new System.EventHandler(this.frmSharedSearchesEditor_Load);
			this.Layout += new System.Windows.Forms.LayoutEventHandler(this.SharedSearchesSelection_Layout);
			this.splitContainerFromBtns.Panel1.ResumeLayout(false);
			this.splitContainerFromBtns.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainerFromBtns)).EndInit();
			this.splitContainerFromBtns.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.gbGridContainer.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ugSharedWL)).EndInit();
			this.pnlOfBtnsAndCategory.ResumeLayout(false);
			this.panelOfButtons.ResumeLayout(false);
			this.pnlCategory.ResumeLayout(false);
			this.pnlCategory.PerformLayout();
			this.ResumeLayout(false);

		}
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Panel pnlOfBtnsAndCategory;
		private System.Windows.Forms.Panel panelOfButtons;
		private System.Windows.Forms.Button btnRemoveFromShared;
		private System.Windows.Forms.Button btnImport;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.GroupBox gbGridContainer;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.TextBox textBoxDescription;
		private System.Windows.Forms.Label lbDescription;
		/// <summary>
		/// Set by btnImport_Click to the key of the last config row it created. It stays null if no
		/// import finds its saved row.
		/// </summary>
		public String nodeValueStr = null;
		#endregion

	}
}
