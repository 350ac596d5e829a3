/*
 * Shows a patient's log comments in a grid and lets the user add, edit and delete them. The
 * constructor reads the patient and order keys from the shell's current context, loads the
 * comment-type, user and organization lookups, builds the key/name table behind the type combo box
 * and calls loadHistory. loadHistory fetches either the current order's comments or the whole
 * patient log, depending on showCurrentOrderOnly, adds and fills a translated "Performed By"
 * column, binds the table and calls formatgrid to choose and caption the visible columns. The New,
 * Edit and grid handlers move between view, new and edit modes through mEdit and mEditCommentMode,
 * and Save and Delete call the data store and then reload through loadHistory.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Collections;

using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win;

using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.Lib.LogWriter;

using log4net;
using Velneto.Mainc;
using ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle;


namespace Velneto.LandeTor.UI.Main_Components.PatientLog
{
	/// <summary>
	/// Dialog over one patient's log. Everything shown is refetched from RISDataStore by
	/// loadHistory after each save, delete or view switch, so the grid never holds unsaved edits.
	/// </summary>
	public class PatientLogForm : RISForm
	{
		/// <summary>
		/// Member variables
		/// </summary>
		OrderDetail mdsOrderDetail = new OrderDetail();
		/// <summary>
		/// Comment type lookup, filled in the constructor; it feeds both mCommentTypes for the
		/// combo box and the value list that shows type names in the grid.
		/// </summary>
		PatientLogCommentType mdsPatLogCommType = new PatientLogCommentType();
		/// <summary>
		/// User and person lookup; PopulatePerformedByColumnInDatatable resolves each comment's
		/// author person key against both of its tables.
		/// </summary>
		ApplicationUser mdsAppUser = new ApplicationUser();
		/// <summary>
		/// Organization structure lookup that formatgrid binds to the author organization column,
		/// so stored keys display as descriptions.
		/// </summary>
		OrganizationStructure mdsOrgStruct = new OrganizationStructure();

		/// <summary>
		/// Taken from the shell context in the constructor and left at zero when there is no
		/// context; it is passed to every patient log load and to every add.
		/// </summary>
		decimal mPatientPK;
		/// <summary>
		/// Order key from the shell context; loadHistory always loads the order detail with this
		/// field, and new comments are attached to it whichever view is shown.
		/// </summary>
		decimal mOrderKey;

		/// <summary>
		/// True while the comment box is in new or edit mode. rtbComments_Click deactivates the
		/// grid's active row only while this is false, then sets it to true.
		/// </summary>
		bool mEdit = false;
		/// <summary>
		/// Chooses what Save does: true, set only by Edit, updates the selected comment; false adds
		/// a new one. Row activation and a successful save reset it to false.
		/// </summary>
		bool mEditCommentMode = false;

		/// <summary>
		/// One row per comment type: [key as text, name], in lookup order. Length / 2 is the row
		/// count because each row holds two strings. Save maps a selected name back to its key and
		/// row activation maps a key to its name.
		/// </summary>
		string[,] mCommentTypes;

		/// <summary>
		/// These captions go through GUIIntercept.ApplyTranslation in formatgrid before they are
		/// shown.
		/// </summary>
		private const string mCommentDateHeader = "Date";
		private const string mCommentTypeHeader = "Type";
		private const string mCommentHeader		= "Comment";
        private const string mAuthorHeader = "User";
        private const string mAuthorOrgHeader = "Organization structure";

		/// <summary>
		/// Row whose first cell Save uses as the comment key in edit mode; set by loadHistory to
		/// the first row and by ugPatientLog_AfterSelectChange whenever a row is selected.
		/// </summary>
		UltraGridRow mSelectedRow;
		
		#region Create Form
        /// <summary>
        /// Its items are the type names in mCommentTypes order. If two types share a name, Save
        /// picks the key of the first one found.
        /// </summary>
        DataWindow.DataWindowBase.CustomControls.Combobox cboCommentType;
		private RadioButton viewCurrentOrderButton;

		// The switch that indicates whether to view all order log comments, or only the order log comments belonging to the current order.
		private bool showCurrentOrderOnly = true;
		private RadioButton viewAllOrdersButton;

		// A dataset containing all patient log comments for the patient listed.
		private OrderDetail.PATIENT_LOG_COMMENTDataTable allPatientLogComments;

		private Label lblCommentType;

		private Button btnSave;
		private Button btnClose;
        /// <summary>
        /// Editor for the active row's comment or a new one; InitializeComponent caps it at 1000
        /// characters.
        /// </summary>
        private RichTextBox rtbComments;
		private FlowLayoutPanel flowLayoutPanel1;
        private Button btnDelete;
        private Button btnEdit;
        private Button btnNew;
        UltraGrid ugPatientLog;

		/// <summary>
		/// Order matters here: InitializeComponent must create the controls before handlers are
		/// hooked and the combo is filled, and the lookups must be loaded before mCommentTypes is
		/// built and loadHistory formats the grid with them.
		/// </summary>
		public PatientLogForm()
		{
			InitializeComponent();
			// Hooked here rather than in InitializeComponent; it keeps mSelectedRow in step with
			// the grid selection and returns the editor to read-only.
			ugPatientLog.AfterSelectChange += new AfterSelectChangeEventHandler(ugPatientLog_AfterSelectChange);

			// With no current context the keys stay zero and the editing controls are disabled,
			// but the lookups and history still load.
			RISContext RISContext = RISShellView.getInstance().CurrentContext;
			if( null != RISContext )
			{
				mPatientPK = RISContext.PatientPK;
				mOrderKey = RISContext.OrderID;

				// The title shows the patient ID masked by the configured ID format, followed by
				// the patient's full name.
				this.Text = string.Format( GUIIntercept.ApplyTranslation("Patient Log: {0} - {1}"),
					MaskTextHelper.ApplyMask(((Configuration.SystemConfiguration)GUIConfiguration.getInstance()).IDMaskFormat, RISContext.PatientID), RISContext.PatientFullName );
			}
			else
			{
				// Without a context there is no patient to attach comments to, so typing, choosing
				// a type and saving are all turned off.
				cboCommentType.Enabled = false;
				rtbComments.Enabled = false;
				btnSave.Enabled = false;
			}

			RISDataStore.getInstance().loadLookupTable(mdsPatLogCommType);
			RISDataStore.getInstance().loadLookupTable(mdsAppUser);
			RISDataStore.getInstance().loadLookupTable(mdsOrgStruct);

			#region Establish Comment Types...
			// i counts rows; the body indexes the table by i instead of using r, which visits the
			// same rows in the same order.
			int i = 0;
            // Example: three comment types give a 3x2 array whose Length is 6, so the loops below
            // run 6 / 2 = 3 times.
            mCommentTypes = new string[mdsPatLogCommType.PATIENT_LOG_COMMENT_TYPE.Count, 2];
			foreach(PatientLogCommentType.PATIENT_LOG_COMMENT_TYPERow r in mdsPatLogCommType.PATIENT_LOG_COMMENT_TYPE)
			{
                mCommentTypes[i, 0] = mdsPatLogCommType.PATIENT_LOG_COMMENT_TYPE[i].PATIENT_LOG_COMMENT_TYPE_KEY.ToString();
                mCommentTypes[i, 1] = mdsPatLogCommType.PATIENT_LOG_COMMENT_TYPE[i].NAME;
				i++;
			}
			// The combo box gets only the names, and index k in items matches row k in
			// mCommentTypes.
			ArrayList items = new ArrayList();
            for (int k = 0; k < (mCommentTypes.Length / 2); k++)
			{
                items.Add(mCommentTypes[k,1]);
            }
			cboCommentType.DataSource = items;
			#endregion

			// Shows the current order's comments first, because showCurrentOrderOnly starts true.
			loadHistory(mPatientPK, mOrderKey);
		}
		#endregion

		#region Create Controls
		/// <summary>
		/// Refetches the data on each call: the order detail from the mOrderKey field and the
		/// patient log from aPatientPK. It then binds the table chosen by showCurrentOrderOnly,
		/// clears the text box, formats the grid and selects the first row so that mSelectedRow and
		/// the Delete and Edit buttons match what is shown; with no rows both buttons are disabled.
		/// </summary>
		public void loadHistory(decimal aPatientPK, decimal aOrderKey)
		{
			mdsOrderDetail		= RISDataStore.getInstance().getOrderDetail(mOrderKey).orderDetail;
			allPatientLogComments = RISDataStore.getInstance().getPatientLogByPatientPersonKey(aPatientPK);

			// If the current order button is selected, we view only the patient log for the current order.
			if (showCurrentOrderOnly)
			{
				// The translated Performed By column is added and filled before binding, because
				// formatgrid looks that column up by the same name and would not find it
				// otherwise.
				AddPerformedByColumnToDataset(mdsOrderDetail.PATIENT_LOG_COMMENT);
				PopulatePerformedByColumnInDatatable(mdsOrderDetail.PATIENT_LOG_COMMENT);
				ugPatientLog.DataSource = mdsOrderDetail.PATIENT_LOG_COMMENT;
            }
			// If the current order button is not selected, we view all patient log comments for the patient.
			else
			{
				AddPerformedByColumnToDataset(allPatientLogComments);
				PopulatePerformedByColumnInDatatable(allPatientLogComments);
				ugPatientLog.DataSource = allPatientLogComments;
			}

			rtbComments.Text			= "";

			formatgrid();

			// Counts the rows of whichever table was bound above.
			if (((DataTable)ugPatientLog.DataSource).Rows.Count > 0)
			{
				// Activating the first row runs ugPatientLog_AfterRowActivate, which loads that
				// row's text and type into the editor as read-only.
				ugPatientLog.Rows[0].Selected = true;
				ugPatientLog.Rows[0].Activate();
				// Kept in step with the shown row so that a later Save in edit mode updates this
				// comment.
				mSelectedRow = ugPatientLog.Selected.Rows[0];

				btnDelete.Enabled = true;
                btnEdit.Enabled = true; 
            }
			else
			{
				btnDelete.Enabled = false;
                btnEdit.Enabled = false;
            }
		}

        /// <summary>
        /// Adds a string column named by the translated "Performed By" text; the fill and the grid
        /// setup use the same translated name, so all three must agree.
        /// </summary>
        private void AddPerformedByColumnToDataset(OrderDetail.PATIENT_LOG_COMMENTDataTable dtPatientLogComment)
        {
            dtPatientLogComment.Columns.Add(GUIIntercept.ApplyTranslation("Performed By"), typeof(string));
        }

        /// <summary>
        /// For each comment, looks up the author's person key in the user and person tables and
        /// writes "(USERID) FIRST_NAME LAST_NAME". Example: user id X with names First and Last
        /// gives "(X) First Last".
        /// </summary>
        private void PopulatePerformedByColumnInDatatable(OrderDetail.PATIENT_LOG_COMMENTDataTable dtPatientLogComment)
        {
            foreach (DataRow dr in dtPatientLogComment.Rows)
            {
                try
                {
                    // The cast needs a decimal here; an empty key or a missing user or person row
                    // throws, and whatever the message the catch does nothing, so that row's
                    // Performed By value stays empty and the loop moves on.
                    decimal nAuthorPersonKey = (decimal)dr[mdsOrderDetail.PATIENT_LOG_COMMENT.AUTHOR_PERSON_KEYColumn.ColumnName];
                    ApplicationUser.APPLICATION_USERRow drUser = mdsAppUser.APPLICATION_USER.FindByPERSON_KEY(nAuthorPersonKey);                    
                    ApplicationUser.PERSONRow drPerson = mdsAppUser.PERSON.FindByPERSON_KEY(nAuthorPersonKey);

                    // The user row is looked up again here for USERID; drUser is not used.
                    dr[GUIIntercept.ApplyTranslation("Performed By")] = "(" + mdsAppUser.APPLICATION_USER.FindByPERSON_KEY(nAuthorPersonKey).USERID + ") " + drPerson.FIRST_NAME + " " + drPerson.LAST_NAME;
                }
                catch (Exception ex)
                {
                    if (ex.Message == "Object reference not set to an instance of an object.")
                    {
                        //empty catch as we are just trying to set up the performed by field with a lookup
                        //If there is nothing in the field, just leave it blank.
                    }
                }
            }
        }

		/// <summary>
		/// Hides every column of band 0, then unhides and sets up the date, Performed By, comment,
		/// type and organization columns by their dataset names. The type and organization columns
		/// get value lists so stored keys display as a name or description. Last it copies the
		/// first grid row's comment into the text box when the bound table has rows, and sizes
		/// columns to their visible content.
		/// </summary>
		public void formatgrid()
		{
			//turn off all columns until we choose the ones we need
            foreach (UltraGridColumn col in ugPatientLog.DisplayLayout.Bands[0].Columns)
			{
				col.Hidden = true;
                col.PerformAutoResize(PerformAutoSizeType.VisibleRows);
            }

			//set up date column
            ugPatientLog.DisplayLayout.Bands[0].Columns[mdsOrderDetail.PATIENT_LOG_COMMENT.COMMENT_DATEColumn.ColumnName].Hidden = false;
            ugPatientLog.DisplayLayout.Bands[0].Columns[mdsOrderDetail.PATIENT_LOG_COMMENT.COMMENT_DATEColumn.ColumnName].Header.VisiblePosition = 0;
            ugPatientLog.DisplayLayout.Bands[0].Columns[mdsOrderDetail.PATIENT_LOG_COMMENT.COMMENT_DATEColumn.ColumnName].Header.Caption = GUIIntercept.ApplyTranslation(mCommentDateHeader);
            ugPatientLog.DisplayLayout.Bands[0].Columns[mdsOrderDetail.PATIENT_LOG_COMMENT.COMMENT_DATEColumn.ColumnName].Header.Appearance.TextHAlign = Infragistics.Win.HAlign.Left;
            ugPatientLog.DisplayLayout.Bands[0].Columns[mdsOrderDetail.PATIENT_LOG_COMMENT.COMMENT_DATEColumn.ColumnName].Width = 55;
            ugPatientLog.DisplayLayout.Bands[0].Columns[mdsOrderDetail.PATIENT_LOG_COMMENT.COMMENT_DATEColumn.ColumnName].CellClickAction = CellClickAction.RowSelect;

            //set up performed by column
            ugPatientLog.DisplayLayout.Bands[0].Columns[GUIIntercept.ApplyTranslation("Performed By")].Hidden = false;
            ugPatientLog.DisplayLayout.Bands[0].Columns[GUIIntercept.ApplyTranslation("Performed By")].Header.VisiblePosition = 1;

			//set up type column
			Infragistics.Win.BindableValueList commentTypeList		= new BindableValueList();
            // Comment types are sorted by name and shown by NAME. The type key cells are mapped
            // to that text through the key ValueMember.
            DataView commentTypeDataView = new DataView(mdsPatLogCommType.PATIENT_LOG_COMMENT_TYPE, "", mdsPatLogCommType.PATIENT_LOG_COMMENT_TYPE.NAMEColumn.ColumnName, DataViewRowState.CurrentRows);
			commentTypeList.DataSource			= commentTypeDataView;
			commentTypeList.DisplayMember		= mdsPatLogCommType.PATIENT_LOG_COMMENT_TYPE.NAMEColumn.ColumnName;
			commentTypeList.ValueMember			= mdsPatLogCommType.PATIENT_LOG_COMMENT_TYPE.PATIENT_LOG_COMMENT_TYPE_KEYColumn.ColumnName;
			// The form's BindingContext lets the value list bind to the DataView.
			commentTypeList.BindingContext		= this.BindingContext;

            ugPatientLog.DisplayLayout.Bands[0].Columns[mdsOrderDetail.PATIENT_LOG_COMMENT.PATIENT_LOG_COMMENT_TYPE_KEYColumn.ColumnName].Hidden = false;
            ugPatientLog.DisplayLayout.Bands[0].Columns[mdsOrderDetail.PATIENT_LOG_COMMENT.PATIENT_LOG_COMMENT_TYPE_KEYColumn.ColumnName].ValueList = commentTypeList;
            // The Default style shows the type key as its mapped name; cells are not edited in
            // place because AllowUpdate is False in InitializeComponent.
            ugPatientLog.DisplayLayout.Bands[0].Columns[mdsOrderDetail.PATIENT_LOG_COMMENT.PATIENT_LOG_COMMENT_TYPE_KEYColumn.ColumnName].Style = ColumnStyle.Default;
            ugPatientLog.DisplayLayout.Bands[0].Columns[mdsOrderDetail.PATIENT_LOG_COMMENT.PATIENT_LOG_COMMENT_TYPE_KEYColumn.ColumnName].Header.VisiblePosition = 3;
            ugPatientLog.DisplayLayout.Bands[0].Columns[mdsOrderDetail.PATIENT_LOG_COMMENT.PATIENT_LOG_COMMENT_TYPE_KEYColumn.ColumnName].Header.Caption = GUIIntercept.ApplyTranslation(mCommentTypeHeader);
            ugPatientLog.DisplayLayout.Bands[0].Columns[mdsOrderDetail.PATIENT_LOG_COMMENT.PATIENT_LOG_COMMENT_TYPE_KEYColumn.ColumnName].Header.Appearance.TextHAlign = Infragistics.Win.HAlign.Left;
            ugPatientLog.DisplayLayout.Bands[0].Columns[mdsOrderDetail.PATIENT_LOG_COMMENT.PATIENT_LOG_COMMENT_TYPE_KEYColumn.ColumnName].CellClickAction = CellClickAction.RowSelect;

			//set up comments column
            ugPatientLog.DisplayLayout.Bands[0].Columns[mdsOrderDetail.PATIENT_LOG_COMMENT.COMMENT_ENTRYColumn.ColumnName].Hidden = false;
            ugPatientLog.DisplayLayout.Bands[0].Columns[mdsOrderDetail.PATIENT_LOG_COMMENT.COMMENT_ENTRYColumn.ColumnName].Header.VisiblePosition = 2;
            ugPatientLog.DisplayLayout.Bands[0].Columns[mdsOrderDetail.PATIENT_LOG_COMMENT.COMMENT_ENTRYColumn.ColumnName].Header.Caption = GUIIntercept.ApplyTranslation(mCommentHeader);
            ugPatientLog.DisplayLayout.Bands[0].Columns[mdsOrderDetail.PATIENT_LOG_COMMENT.COMMENT_ENTRYColumn.ColumnName].Header.Appearance.TextHAlign = Infragistics.Win.HAlign.Left;
            ugPatientLog.DisplayLayout.Bands[0].Columns[mdsOrderDetail.PATIENT_LOG_COMMENT.COMMENT_ENTRYColumn.ColumnName].CellClickAction = CellClickAction.RowSelect;

			//set up author organization structure column
			Infragistics.Win.BindableValueList authorOrgStrList		= new BindableValueList();
			// Sorted by key; each stored ORG_STRUCTURE_KEY is shown as its DESCRIPTION.
			DataView authorOrgStrDataView = new DataView(mdsOrgStruct.ORG_STRUCTURE, "", mdsOrgStruct.ORG_STRUCTURE.ORG_STRUCTURE_KEYColumn.ColumnName, DataViewRowState.CurrentRows);
			authorOrgStrList.DataSource			= authorOrgStrDataView;
			authorOrgStrList.DisplayMember		= mdsOrgStruct.ORG_STRUCTURE.DESCRIPTIONColumn.ColumnName;
			authorOrgStrList.ValueMember		= mdsOrgStruct.ORG_STRUCTURE.ORG_STRUCTURE_KEYColumn.ColumnName;
			authorOrgStrList.BindingContext		= this.BindingContext;

            ugPatientLog.DisplayLayout.Bands[0].Columns[mdsOrderDetail.PATIENT_LOG_COMMENT.AUTHOR_ORG_STRUCTURE_KEYColumn.ColumnName].Hidden = false;
            ugPatientLog.DisplayLayout.Bands[0].Columns[mdsOrderDetail.PATIENT_LOG_COMMENT.AUTHOR_ORG_STRUCTURE_KEYColumn.ColumnName].ValueList = authorOrgStrList;
            ugPatientLog.DisplayLayout.Bands[0].Columns[mdsOrderDetail.PATIENT_LOG_COMMENT.AUTHOR_ORG_STRUCTURE_KEYColumn.ColumnName].Style = ColumnStyle.DropDownValidate;
            ugPatientLog.DisplayLayout.Bands[0].Columns[mdsOrderDetail.PATIENT_LOG_COMMENT.AUTHOR_ORG_STRUCTURE_KEYColumn.ColumnName].Header.VisiblePosition = 3;
            ugPatientLog.DisplayLayout.Bands[0].Columns[mdsOrderDetail.PATIENT_LOG_COMMENT.AUTHOR_ORG_STRUCTURE_KEYColumn.ColumnName].Header.Caption = GUIIntercept.ApplyTranslation(mAuthorOrgHeader);
            ugPatientLog.DisplayLayout.Bands[0].Columns[mdsOrderDetail.PATIENT_LOG_COMMENT.AUTHOR_ORG_STRUCTURE_KEYColumn.ColumnName].Header.Appearance.TextHAlign = Infragistics.Win.HAlign.Left;
            ugPatientLog.DisplayLayout.Bands[0].Columns[mdsOrderDetail.PATIENT_LOG_COMMENT.AUTHOR_ORG_STRUCTURE_KEYColumn.ColumnName].Width = 50;
            ugPatientLog.DisplayLayout.Bands[0].Columns[mdsOrderDetail.PATIENT_LOG_COMMENT.AUTHOR_ORG_STRUCTURE_KEYColumn.ColumnName].CellClickAction = CellClickAction.RowSelect;

			//set up date column
            ugPatientLog.DisplayLayout.Bands[0].Columns[mdsOrderDetail.PATIENT_LOG_COMMENT.COMMENT_DATEColumn.ColumnName].Style = ColumnStyle.Date;
            // "G" is the general date and time pattern: the culture's short date followed by its
            // long time.
            ugPatientLog.DisplayLayout.Bands[0].Columns[mdsOrderDetail.PATIENT_LOG_COMMENT.COMMENT_DATEColumn.ColumnName].Format = "G";
			// Making the date column the default sort method.
            ugPatientLog.DisplayLayout.Bands[0].Columns[mdsOrderDetail.PATIENT_LOG_COMMENT.COMMENT_DATEColumn.ColumnName].SortIndicator = SortIndicator.Descending;

            // Determine whether the current order only, or all patient log entries should be viewed.
			OrderDetail.PATIENT_LOG_COMMENTDataTable mPatientLogCommentDataTable;
			// Picks the same table that loadHistory bound, so the count below matches the rows in
			// the grid.
			if (showCurrentOrderOnly)
				mPatientLogCommentDataTable		= mdsOrderDetail.PATIENT_LOG_COMMENT;
			else
				mPatientLogCommentDataTable		= allPatientLogComments;

			if (mPatientLogCommentDataTable.Count > 0)
			{
                // Reads row 0 of the grid, not of the data table.
                rtbComments.Text        = ugPatientLog.Rows[0].Cells[mdsOrderDetail.PATIENT_LOG_COMMENT.COMMENT_ENTRYColumn.ColumnName].Value.ToString(); 
                // Save starts out disabled; New, Edit, a click in an editable text box or the
                // combo click handler enable it again.
                btnSave.Enabled         = false;
			}

			//adjust columns to their content size.
            foreach (UltraGridColumn col in ugPatientLog.DisplayLayout.Bands[0].Columns)
			{
				col.PerformAutoResize(PerformAutoSizeType.VisibleRows );
			}
		}
		#endregion

		#region Events
		/// <summary>
		/// Adjest form when layout is complete
		/// </summary>	
		private void PatientLogForm_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
		{
			// Set the Starting position of the Window to the center.			
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			// Unhooks itself after the first layout pass, so AuthorizationManager.Register runs
			// once per form.
			Form form = sender as Form;
			if (form != null)
			{
				form.Layout -= new LayoutEventHandler(PatientLogForm_Layout);
				AuthorizationManager.Register(form);
			}
		}

		private void ugPatientLog_Click(object sender, System.EventArgs e)
		{
			// The Click arguments are cast to MouseEventArgs to read the button; a left click in
			// the grid leaves edit mode and disables Save.
			MouseEventArgs me = (MouseEventArgs) e;

			if( me.Button == MouseButtons.Left )
			{
				mEdit = false;
				btnSave.Enabled = false;
			}
		}

		/// <summary>
		/// Focus entering the text box, by keyboard or by the Focus calls in New and Edit, runs the
		/// same logic as a click.
		/// </summary>
		private void rtbComments_Enter(object sender, System.EventArgs e)
		{
			rtbComments_Click(null, null);
		}

		/// <summary>
		/// Shows the active row's comment and type read-only and sets Save back to adding, so a
		/// later Save after New does not update this row.
		/// </summary>
		private void ugPatientLog_AfterRowActivate(object sender, System.EventArgs e)
		{
			//don't allow the filter row to attempt to display here
            if (!(ugPatientLog.ActiveRow is UltraGridFilterRow))
			{
            rtbComments.Text = ugPatientLog.ActiveRow.Cells[mdsOrderDetail.PATIENT_LOG_COMMENT.COMMENT_ENTRYColumn.ColumnName].Value.ToString(); 
				rtbComments.ReadOnly = true;

				string commentType = "";

                int typeKey = -1;
                // TryParse leaves typeKey at 0 when the cell is empty or not an integer, so no
                // name is found unless a type has key 0, and the combo box is then set to the
                // empty string.
                int.TryParse(ugPatientLog.ActiveRow.Cells[mdsOrderDetail.PATIENT_LOG_COMMENT.PATIENT_LOG_COMMENT_TYPE_KEYColumn.ColumnName].Value.ToString(), out typeKey);

                // Example: typeKey 3 matches the row whose key text is "3", and that row's name is
                // selected in the combo box.
                for (int i = 0; i < (mCommentTypes.Length / 2); i++)
				{
                    if (typeKey.ToString() == mCommentTypes[i, 0])
					{
                        commentType = mCommentTypes[i, 1];
						break;
					}
				}

				cboCommentType.SelectedItem = commentType;

				btnEdit.Enabled = true;
				mEditCommentMode = false;
			}
		}

		/// <summary>
		/// Writes a start entry and then the elapsed ticks to the RISActions performance logger
		/// around Close; the finally block logs even if closing throws.
		/// </summary>
		private void btnClose_Click(object sender, System.EventArgs e)
		{
			int pStart = 0;
			int pStop = 0;
			if(perfLogger.IsInfoEnabled)
			{
				// TickCount is milliseconds since system start, so pStop - pStart is the elapsed
				// time of the click.
				pStart = System.Environment.TickCount;
				perfLogger.InfoFormat("Patient log - Close button clicked started,{0}",0);
			}

			try
			{
			Close();
			}
			finally
			{
				if(perfLogger.IsInfoEnabled)
				{
					pStop = System.Environment.TickCount;
					perfLogger.InfoFormat("Patient log - Close button clicked ended,{0}",(pStop-pStart));
				}
			}
		}

		/// <summary>
		/// Rejects empty text. Otherwise it maps the selected type name back to its key, then
		/// updates the selected comment in edit mode or adds one for the current patient and order,
		/// both with the current section code. On success it leaves edit mode and reloads; on
		/// failure the editor keeps its text.
		/// </summary>
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			int pStart = 0;
			int pStop = 0;
			if(perfLogger.IsInfoEnabled)
			{
				pStart = System.Environment.TickCount;
				perfLogger.InfoFormat("Patient log - Save button clicked started,{0}",0);
			}

			try
			{
			if( rtbComments.Text.Length == 0 )
			{
				MessageBoxCS.Show("Comments must be entered prior to saving", "Comments Missing", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
			{
				// A null SelectedItem would throw here, inside the try, and the finally block
				// still logs the time.
				string commentType	= cboCommentType.SelectedItem.ToString();
				int commentTypeKey	= -1;

                for (int i = 0; i < (mCommentTypes.Length / 2); i++)
				{
                    if (commentType == mCommentTypes[i, 1])
					{
                        // Convert.ToInt16 limits keys to the Int16 range; the key is widened to
                        // decimal for the data store. If no name matches, -1 is passed on.
                        commentTypeKey = Convert.ToInt16(mCommentTypes[i, 0]);
						break;
					}
				}

				string commentEntry	= rtbComments.Text;
				bool success		= false;
				if (mEditCommentMode)
				{
					// The first cell of mSelectedRow is taken as the comment's key and must hold a
					// decimal for the cast.
					success = RISDataStore.getInstance().updatePatientLogCommentWithOrgStruct((decimal)mSelectedRow.Cells[0].Value, commentEntry, Convert.ToDecimal(commentTypeKey), SectionManager.Instance.SectionCode);
				}
				else
				{
					// New comments attach to mPatientPK and mOrderKey from the context, even while
					// the entire patient log is shown.
					success = RISDataStore.getInstance().addPatientLogCommentWithOrgStruct(mPatientPK, mOrderKey, Convert.ToDecimal(commentTypeKey), commentEntry, SectionManager.Instance.SectionCode);
				}

				if(!success)
				{
					MessageBoxCS.Show("An error occured during the save", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				else
				{
					mEdit = false;
					mEditCommentMode = false;

					// Enable Edit button b/c Save button will be disabled (save button is disabled once save is complete)
					btnEdit.Enabled = true;
					// The reload refreshes the grid and selects its first row, which replaces what
					// was in the editor.
					loadHistory(mPatientPK, mOrderKey);
				}
			}
		}
		finally
		{
				if(perfLogger.IsInfoEnabled)
				{
					pStop = System.Environment.TickCount;
					perfLogger.InfoFormat("Patient log - Save button clicked ended,{0}",(pStop-pStart));
				}
		}
}

		/// <summary>
		/// After a Yes answer, deletes the first selected row by the decimal key in its first cell,
		/// then reloads; a No answer changes nothing.
		/// </summary>
		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			int pStart = 0;
			int pStop = 0;
			if(perfLogger.IsInfoEnabled)
			{
				pStart = System.Environment.TickCount;
				perfLogger.InfoFormat("Patient log - Delete button clicked started,{0}",0);
			}

			try
			{
			if( ugPatientLog.Selected.Rows.Count == 0 )
            {
                MessageBoxCS.Show("No selected rows to delete", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                if (MessageBoxCS.Show("Are you sure you want to delete this comment?", "Delete comment", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    bool success = false;

                        success = RISDataStore.getInstance().deletePatientLogComment((decimal)ugPatientLog.Selected.Rows[0].Cells[0].Value);                        

                    if (!success)
                    {
                        MessageBoxCS.Show("An error occured during the save", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        mEdit = false;
                        loadHistory(mPatientPK, mOrderKey);
                    }
                }
            }
        }
		finally
		{
				if(perfLogger.IsInfoEnabled)
				{
					pStop = System.Environment.TickCount;
					perfLogger.InfoFormat("Patient log - Delete button clicked ended,{0}",(pStop-pStart));
				}
		}
}

		/// <summary>
		/// Switches the view and reloads; loadHistory and formatgrid both read showCurrentOrderOnly
		/// to pick the table.
		/// </summary>
		private void viewCurrentOrder_Click(object sender, System.EventArgs e)
		{
			showCurrentOrderOnly = true;
			loadHistory(mPatientPK, mOrderKey);
		}

		private void viewAllOrders_Click(object sender, System.EventArgs e)
		{
			showCurrentOrderOnly = false;
			loadHistory(mPatientPK, mOrderKey);
		}

        /// <summary>
        /// Runs on a click and on focus entry; Save follows the text box's read-only state.
        /// </summary>
        private void rtbComments_Click(object sender, System.EventArgs e)
        {
            // Enable save button if in edit mode.
            btnSave.Enabled = !rtbComments.ReadOnly;

            // Do not want to dirty the data row in the data set when clicking on the text area if in view mode.
			if ( false == mEdit )
			{
				// Unselect data row.
                if (null != ugPatientLog.ActiveRow)                
                    ugPatientLog.ActiveRow.Activated = false;

				// Enable edit mode.
				mEdit = true;
			}
        }
		#endregion

		#region Initialize Component
		/// <summary>
		/// Builds the controls, the grid appearance and the event wiring. The grid allows
		/// single-row selection with AllowUpdate and AllowDelete False, so every change goes
		/// through the text box and the buttons.
		/// </summary>
		private void InitializeComponent()
		{
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            this.lblCommentType = new System.Windows.Forms.Label();
            this.viewCurrentOrderButton = new System.Windows.Forms.RadioButton();
            this.viewAllOrdersButton = new System.Windows.Forms.RadioButton();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.rtbComments = new System.Windows.Forms.RichTextBox();
            this.ugPatientLog = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnNew = new System.Windows.Forms.Button();
            this.btnEdit = new System.Windows.Forms.Button();
            this.cboCommentType = new DataWindow.DataWindowBase.CustomControls.Combobox();
            ((System.ComponentModel.ISupportInitialize)(this.ugPatientLog)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblCommentType
            // 
            this.lblCommentType.AccessibleName = "UI.Patient.Log.OpenForm";
            this.lblCommentType.AutoSize = true;
            this.lblCommentType.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCommentType.Location = new System.Drawing.Point(514, 377);
            this.lblCommentType.Name = "lblCommentType";
            this.lblCommentType.Size = new System.Drawing.Size(94, 13);
            this.lblCommentType.TabIndex = 1;
            this.lblCommentType.Text = "Comment Type:";
            // 
            // viewCurrentOrderButton
            // 
            this.viewCurrentOrderButton.AccessibleName = "JustTranslate";
            this.viewCurrentOrderButton.AutoSize = true;
            this.viewCurrentOrderButton.Checked = true;
            this.viewCurrentOrderButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.viewCurrentOrderButton.Location = new System.Drawing.Point(12, 378);
            this.viewCurrentOrderButton.Name = "viewCurrentOrderButton";
            this.viewCurrentOrderButton.Size = new System.Drawing.Size(101, 17);
            this.viewCurrentOrderButton.TabIndex = 1;
            this.viewCurrentOrderButton.TabStop = true;
            this.viewCurrentOrderButton.Text = "Current Order";
            this.viewCurrentOrderButton.Click += new System.EventHandler(this.viewCurrentOrder_Click);
            // 
            // viewAllOrdersButton
            // 
            this.viewAllOrdersButton.AccessibleName = "JustTranslate";
            this.viewAllOrdersButton.AutoSize = true;
            this.viewAllOrdersButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.viewAllOrdersButton.Location = new System.Drawing.Point(119, 378);
            this.viewAllOrdersButton.Name = "viewAllOrdersButton";
            this.viewAllOrdersButton.Size = new System.Drawing.Size(127, 17);
            this.viewAllOrdersButton.TabIndex = 2;
            this.viewAllOrdersButton.Text = "Entire Patient Log";
            this.viewAllOrdersButton.Click += new System.EventHandler(this.viewAllOrders_Click);
            // 
            // btnSave
            // 
            this.btnSave.AccessibleName = "UI.Patient.Log.Buttons.Save";
            this.btnSave.Location = new System.Drawing.Point(601, 3);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 25);
            this.btnSave.TabIndex = 7;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnClose
            // 
            this.btnClose.AccessibleName = "UI.Patient.Log.Buttons.Close";
            this.btnClose.Location = new System.Drawing.Point(682, 3);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 25);
            this.btnClose.TabIndex = 9;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // rtbComments
            // 
            this.rtbComments.Enabled = true;
            this.rtbComments.Location = new System.Drawing.Point(12, 401);
            this.rtbComments.MaxLength = 1000;
            this.rtbComments.Name = "rtbComments";
            this.rtbComments.Size = new System.Drawing.Size(741, 73);
            this.rtbComments.TabIndex = 3;
            this.rtbComments.Text = "";
            this.rtbComments.Click += new System.EventHandler(this.rtbComments_Click);
            this.rtbComments.Enter += new System.EventHandler(this.rtbComments_Enter);
            // 
            // ugPatientLog
            // 
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.ugPatientLog.DisplayLayout.Appearance = appearance1;
            this.ugPatientLog.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ExtendLastColumn;
            this.ugPatientLog.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.ugPatientLog.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            this.ugPatientLog.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugPatientLog.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
            this.ugPatientLog.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance4.BackColor2 = System.Drawing.SystemColors.Control;
            appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugPatientLog.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
            this.ugPatientLog.DisplayLayout.MaxColScrollRegions = 1;
            this.ugPatientLog.DisplayLayout.MaxRowScrollRegions = 1;
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ugPatientLog.DisplayLayout.Override.ActiveCellAppearance = appearance5;
            appearance6.BackColor = System.Drawing.SystemColors.Highlight;
            appearance6.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.ugPatientLog.DisplayLayout.Override.ActiveRowAppearance = appearance6;
            this.ugPatientLog.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.Yes;
            this.ugPatientLog.DisplayLayout.Override.AllowColMoving = Infragistics.Win.UltraWinGrid.AllowColMoving.NotAllowed;
            this.ugPatientLog.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
            this.ugPatientLog.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.ugPatientLog.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this.ugPatientLog.DisplayLayout.Override.AutoEditMode = Infragistics.Win.DefaultableBoolean.False;
            this.ugPatientLog.DisplayLayout.Override.AutoResizeColumnWidthOptions = Infragistics.Win.UltraWinGrid.AutoResizeColumnWidthOptions.IncludeHeader;
            this.ugPatientLog.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.ugPatientLog.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance7.BackColor = System.Drawing.SystemColors.Window;
            this.ugPatientLog.DisplayLayout.Override.CardAreaAppearance = appearance7;
            appearance8.BorderColor = System.Drawing.Color.Silver;
            appearance8.TextTrimming = Infragistics.Win.TextTrimming.Word;
            this.ugPatientLog.DisplayLayout.Override.CellAppearance = appearance8;
            this.ugPatientLog.DisplayLayout.Override.CellPadding = 0;
            appearance9.TextHAlignAsString = "Left";
            this.ugPatientLog.DisplayLayout.Override.FilterClearButtonAppearance = appearance9;
            this.ugPatientLog.DisplayLayout.Override.FilterClearButtonLocation = Infragistics.Win.UltraWinGrid.FilterClearButtonLocation.Row;
            this.ugPatientLog.DisplayLayout.Override.FilterUIType = Infragistics.Win.UltraWinGrid.FilterUIType.HeaderIcons;
            appearance10.BackColor = System.Drawing.SystemColors.Control;
            appearance10.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance10.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance10.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance10.BorderColor = System.Drawing.SystemColors.Window;
            this.ugPatientLog.DisplayLayout.Override.GroupByRowAppearance = appearance10;
            appearance10.TextHAlignAsString = "Left";
            this.ugPatientLog.DisplayLayout.Override.HeaderAppearance = appearance9;
            this.ugPatientLog.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.ugPatientLog.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance12.BackColor = System.Drawing.SystemColors.Window;
            appearance12.BorderColor = System.Drawing.Color.Silver;
            this.ugPatientLog.DisplayLayout.Override.RowAppearance = appearance12;
            this.ugPatientLog.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
            this.ugPatientLog.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this.ugPatientLog.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugPatientLog.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            appearance11.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ugPatientLog.DisplayLayout.Override.TemplateAddRowAppearance = appearance11;
            this.ugPatientLog.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.ugPatientLog.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ugPatientLog.Location = new System.Drawing.Point(12, 12);
            this.ugPatientLog.Name = "ugPatientLog";
            this.ugPatientLog.Size = new System.Drawing.Size(739, 356);
            this.ugPatientLog.TabIndex = 2;
            this.ugPatientLog.TabStop = false;
            this.ugPatientLog.Text = "Patient Log Entries";
            this.ugPatientLog.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            this.ugPatientLog.AfterRowActivate += new System.EventHandler(this.ugPatientLog_AfterRowActivate);
            this.ugPatientLog.Click += new System.EventHandler(this.ugPatientLog_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.btnClose);
            this.flowLayoutPanel1.Controls.Add(this.btnSave);
            this.flowLayoutPanel1.Controls.Add(this.btnDelete);
            this.flowLayoutPanel1.Controls.Add(this.btnEdit);
            this.flowLayoutPanel1.Controls.Add(this.btnNew);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 481);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(760, 32);
            this.flowLayoutPanel1.TabIndex = 6;
            // 
            // btnDelete
            // 
            this.btnDelete.AccessibleName = "UI.Patient.Log.Buttons.Delete";
            this.btnDelete.Location = new System.Drawing.Point(517, 3);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(78, 25);
            this.btnDelete.TabIndex = 5;
            this.btnDelete.Text = "Delete";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnNew
            // 
            this.btnNew.AccessibleName = "UI.Patient.Log.Buttons.New";
            this.btnNew.Location = new System.Drawing.Point(355, 3);
            this.btnNew.Name = "btnNew";
            this.btnNew.Size = new System.Drawing.Size(75, 25);
            this.btnNew.TabIndex = 3;
            this.btnNew.Text = "New";
            this.btnNew.UseVisualStyleBackColor = true;
            this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.AccessibleName = "UI.Patient.Log.Buttons.Edit";
            this.btnEdit.Location = new System.Drawing.Point(358, 3);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(75, 25);
            this.btnEdit.TabIndex = 4;
            this.btnEdit.Text = "Edit";
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // cboCommentType
            // 
            this.cboCommentType.AllowDefaultsToAddInactiveItems = true;
            this.cboCommentType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboCommentType.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cboCommentType.FormattingEnabled = true;
            this.cboCommentType.Location = new System.Drawing.Point(630, 374);
            this.cboCommentType.Name = "cboCommentType";
            this.cboCommentType.Size = new System.Drawing.Size(121, 21);
            this.cboCommentType.TabIndex = 0;
            this.cboCommentType.Enabled = false;
            // 
            // PatientLogForm
            // 
            this.AccessibleName = "UI.Patient.Log.OpenForm";
            this.ClientSize = new System.Drawing.Size(760, 513);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.ugPatientLog);
            this.Controls.Add(this.rtbComments);
            this.Controls.Add(this.lblCommentType);
            this.Controls.Add(this.cboCommentType);
            this.Controls.Add(this.viewAllOrdersButton);
            this.Controls.Add(this.viewCurrentOrderButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MinimumSize = new System.Drawing.Size(766, 537);
            this.Name = "PatientLogForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Patient Log Form";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PatientLogForm_KeyDown);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.PatientLogForm_Layout);
            ((System.ComponentModel.ISupportInitialize)(this.ugPatientLog)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

        /// <summary>
        /// Escape closes the form, the same as the Close button.
        /// </summary>
        private void PatientLogForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == (Keys.Escape))
            {
                this.Close();
            }
        }

        private void cboCommentType_Click(object sender, EventArgs e)
        {
            btnSave.Enabled = true;
        }

        /// <summary>
        /// Keeps mSelectedRow on the first selected row, and keeps the previous row when the
        /// selection is cleared. Any selection change locks the text and type and disables Save.
        /// </summary>
        private void ugPatientLog_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
        {
            if (ugPatientLog.Selected.Rows.Count > 0)
            {
                mSelectedRow = ugPatientLog.Selected.Rows[0];
            }

            rtbComments.ReadOnly = true;
            btnSave.Enabled = false;
            cboCommentType.Enabled = false;
        }

        /// <summary>
        /// Unlocks the text and type of the selected comment, puts the caret at the end and sets
        /// edit-comment mode so Save updates rather than adds; Edit stays disabled until a save or
        /// a row activation.
        /// </summary>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            rtbComments.Enabled = true;
            rtbComments.ReadOnly = false;
            cboCommentType.Enabled = true;

            // Focus can run rtbComments_Enter; with mEdit still false it deactivates the active
            // row, but the selection and mSelectedRow stay, so Save still updates that comment.
            rtbComments.Focus();
            rtbComments.SelectionStart = rtbComments.Text.Length;

            btnSave.Enabled = true;
            mEditCommentMode = true;
            mEdit = true;
            btnEdit.Enabled = false;
        }

        /// <summary>
        /// Clears and unlocks the editor for a fresh comment; mEditCommentMode false makes Save add
        /// rather than update.
        /// </summary>
        private void btnNew_Click(object sender, EventArgs e)
        {
            btnSave.Enabled = true;

            rtbComments.ReadOnly = false;
            rtbComments.Text = "";
            rtbComments.Enabled = true;
            cboCommentType.Enabled = true;

            rtbComments.Focus();
            rtbComments.SelectionStart = rtbComments.Text.Length;

            mEdit = true;
            mEditCommentMode = false;
        }


        /// <summary>
        /// Shared performance logger that the Close, Save and Delete handlers use to time each
        /// click.
        /// </summary>
        public static readonly ILog perfLogger = Lib.LogWriter.LogManager.GetCachedLogger("RISActions");
    }
}
