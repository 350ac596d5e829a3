/*
 * Shows one patient's worklist entries in an Infragistics grid and reports row choices to
 * listeners. The constructor starts a ParentFinder. Once the enclosing ContextAwareForm is found,
 * the control subscribes to that form's OnDataRetrieved event, so every retrieval reloads the grid
 * for the context's patient key. loadGrid binds the returned dataset, hides all but a fixed set of
 * columns and puts an image marker on the first row's accession cell. A selection change raises
 * ChangedPatientHistory with the requested procedure id, while a double-click or an outside
 * SelectItem call raises ItemSelected and moves the marker to the active row, whose index
 * iLastRowSelected keeps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;

using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.DSDetails;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Utils;

namespace Velneto.LandeTor.UI.Main_Components.WorkItems
{
	/// <summary>
	/// This control lists the worklist entries (patient history) for a given patient.
	/// <para/>
	/// It allows selection of a row which in turn will cause the "ChangedPatientHistory" event to be fired for other parts of the RIS interface
	/// to display this selected item.
	/// <para/>This control is designed to be embedded in a windows UI control and not be its own stand-alone window.
	/// </summary>
	public class PatientHistoryGrid : UserControl
	{
		/// <summary>
		/// Backing delegate for ChangedPatientHistory, built with Delegate.Combine and Remove, so
		/// null means no subscribers; AfterSelectChange checks for that before invoking.
		/// </summary>
		private GridFiredContextDelegate filterContextChanged;
		/// <summary>
		/// Backing delegate for ItemSelected, invoked only from SelectItem with the message,
		/// procedure id and accession number.
		/// </summary>
		private GridItemSelected mItemSelected;
		public event GridFiredContextDelegate ChangedPatientHistory
		{
			add
			{
				this.filterContextChanged = (GridFiredContextDelegate)Delegate.Combine(this.filterContextChanged, value);
			}
			remove
			{
				this.filterContextChanged = (GridFiredContextDelegate)Delegate.Remove(this.filterContextChanged, value);
			}
		}
		public event GridItemSelected ItemSelected
		{
			add
			{
				this.mItemSelected = (GridItemSelected)Delegate.Combine(this.mItemSelected, value);
			}
			remove
			{
				this.mItemSelected = (GridItemSelected)Delegate.Remove(this.mItemSelected, value);
			}
		}

		/// <summary>
		/// Index of the row that now carries the image marker; loadGrid resets it to 0 because it
		/// marks row 0.
		/// </summary>
		int iLastRowSelected = 0;
		/// <summary>
		/// Column index of "Accession Number" found by loadGrid; if no such column exists it keeps
		/// its old value, 0 at first, and marker and accession reads use that column.
		/// </summary>
		int iAccessionNumber = 0;
		/// <summary>
		/// Assigned when the parent form is found; LoadDataSetContainer dereferences it and is only
		/// registered after that assignment.
		/// </summary>
		private ContextAwareForm mCAF = null;
  private Infragistics.Win.Misc.UltraGroupBox ultraGroupBox2;
  private Infragistics.Win.UltraWinGrid.UltraGrid ugridPatientHistory;
  private ToolTip toolTip1;
  private IContainer components = null;

		public PatientHistoryGrid()
		{
			Velneto.LandeTor.Logging.Logger.Log(100942m, "Loading Started:" + DateTime.Now.TimeOfDay);
			InitializeComponent();
			//Find Parent data viewer to get the Context
			ParentFinder wFinder = new ParentFinder(this, typeof(ContextAwareForm), new EventHandler(wFinder_TargetParentFound));
			Velneto.LandeTor.Logging.Logger.Log(100942m, "Loading Finished:" + DateTime.Now.TimeOfDay);
		}

		/// <summary>
		/// Unsubscribes itself from the finder before registering on the form, so a later
		/// TargetParentFound cannot run this handler again and register LoadDataSetContainer a
		/// second time.
		/// </summary>
		private void wFinder_TargetParentFound(object sender, EventArgs e)
		{
			Velneto.LandeTor.Logging.Logger.Log(100949m);
			ParentFinder finder = (ParentFinder)sender;
			Velneto.LandeTor.Lib.util.EventHelper.UnRegisterEvent((object)finder,"TargetParentFound",
			new EventHandler(wFinder_TargetParentFound));
			mCAF = (ContextAwareForm)finder.Found;
			finder.Dispose();

			//Register with the parent document so that LoadDataSetContainer is called whenever it is refreshed
			Velneto.LandeTor.Lib.util.EventHelper.RegisterEvent((object)mCAF,"OnDataRetrieved",
			new EventHandler(LoadDataSetContainer));
		}

		/// <summary>
		/// Reload the grid for the patient of the current context
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void LoadDataSetContainer(object sender, EventArgs e)
		{
			Velneto.LandeTor.Logging.Logger.Log(100944m);
			this.loadGrid(mCAF.CurrentContext.PatientPK);
		}

		/// <summary>
		/// Forwards ContextMenu to the inner grid, so a menu assigned to this control shows over
		/// the grid rows.
		/// </summary>
		public override ContextMenu ContextMenu
		{
			get
			{
				return ugridPatientHistory.ContextMenu;
			}
			set
			{
				ugridPatientHistory.ContextMenu = value;
			}
		}

		/// <summary>
		/// Asks the data store for the "Patient WL" worklist of the current section, filtered on
		/// the patient person key column equal to aPatientPK, using a new default filter and the
		/// container's page number, then binds its "SITE_WORKLIST" table.
		/// </summary>
		public void loadGrid(decimal aPatientPK)
		{
			Velneto.LandeTor.Logging.Logger.Log(100945m);

			WorklistContainer theDataSet = new WorklistContainer();
			theDataSet.Filter = new WorklistFilter();

			Velneto.LandeTor.Datastore.WebReference.SITE_WORKLIST wl = RISDataStore.getInstance().getSiteWorklistByFilter("Patient WL", Velneto.Mainc.SectionManager.Instance.SectionCode, Velneto.LandeTor.Datastore.DSDetails.PatientDetail.PATIENT.PATIENT_PERSON_KEYColumn.ColumnName, aPatientPK, theDataSet.Filter, theDataSet.PageNum);

			System.Data.DataSet worklist = wl.Worklist;
			int iImageAvailableIndex = 0;

			ugridPatientHistory.DataSource = worklist;
			ugridPatientHistory.DataMember = "SITE_WORKLIST";
			// Row 0 gets the marker below, so the tracked row starts there for each new load.
			iLastRowSelected = 0;

			UtilsLib.ModifyGridHeaders(ref ugridPatientHistory);

			// Hides every column of the first band, then shows only the eight keys matched below;
			// for example a column keyed "Study" ends visible while any unmatched key stays
			// hidden. Keys are compared with a case-sensitive Equals.
			for (int index = 0; index < this.ugridPatientHistory.DisplayLayout.Bands[0].Columns.Count; index++)
			{
				this.ugridPatientHistory.DisplayLayout.Bands[0].Columns[index].Hidden = true;

				if (this.ugridPatientHistory.DisplayLayout.Bands[0].Columns[index].Key.Equals("Accession Number"))
				{
					this.ugridPatientHistory.DisplayLayout.Bands[0].Columns[index].Hidden = false;
					iAccessionNumber = index;
				}

				if (this.ugridPatientHistory.DisplayLayout.Bands[0].Columns[index].Key.Equals("Study"))
				{
					this.ugridPatientHistory.DisplayLayout.Bands[0].Columns[index].Hidden = false;
				}

				if (this.ugridPatientHistory.DisplayLayout.Bands[0].Columns[index].Key.Equals("Status"))
				{
					this.ugridPatientHistory.DisplayLayout.Bands[0].Columns[index].Hidden = false;
				}

				if (this.ugridPatientHistory.DisplayLayout.Bands[0].Columns[index].Key.Equals("Scheduled AE Title"))
				{
					this.ugridPatientHistory.DisplayLayout.Bands[0].Columns[index].Hidden = false;
				}

				if (this.ugridPatientHistory.DisplayLayout.Bands[0].Columns[index].Key.Equals("Performed Start Date"))
				{
					this.ugridPatientHistory.DisplayLayout.Bands[0].Columns[index].Hidden = false;
				}

				if (this.ugridPatientHistory.DisplayLayout.Bands[0].Columns[index].Key.Equals("Performed AE Title"))
				{
					this.ugridPatientHistory.DisplayLayout.Bands[0].Columns[index].Hidden = false;
				}

				if (this.ugridPatientHistory.DisplayLayout.Bands[0].Columns[index].Key.Equals("Step Status"))
				{
					this.ugridPatientHistory.DisplayLayout.Bands[0].Columns[index].Hidden = false;
				}

				if (ugridPatientHistory.DisplayLayout.Bands[0].Columns[index].Key.Equals("Image Available"))
				{
					this.ugridPatientHistory.DisplayLayout.Bands[0].Columns[index].Hidden = false;
					iImageAvailableIndex = index;
				}
			}

			// Indicate that the currently loaded patient is the 1st accession number in the grid by default
			if (ugridPatientHistory.Rows.Count > 0)
			{
				// Setting iLastRowSelected to 0 above lets the first SelectItem call clear this
				// mark before placing a new one.
				this.ugridPatientHistory.Rows[0].Cells[iAccessionNumber].Appearance.Image = new Bitmap(Velneto.LandeTor.UI.Properties.Resources.view_images);
				this.ugridPatientHistory.Rows[0].Cells[iAccessionNumber].ToolTipText = "Current PACS Displayed Image.";
			}
		}

		/// <summary>
		/// Gives callers direct access to the inner grid, for example to change its layout or
		/// events.
		/// </summary>
		public UltraGrid getGrid()
		{
			Velneto.LandeTor.Logging.Logger.Log(100943m);
			return ugridPatientHistory;
		}

		/// <summary>
		/// Runs on every selection change and reads the requested procedure id text of the first
		/// selected row; that text must parse as a decimal, and it goes to EventPatientArgs as the
		/// third value with the first two set to 0.
		/// </summary>
		private void ugridPatientHistory_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
		{
			Velneto.LandeTor.Logging.Logger.Log(100947m);
			if (this.ugridPatientHistory.Selected.Rows.Count > 0)
			{
				if (this.filterContextChanged != null)
				{
					EventPatientArgs arg = new EventPatientArgs((decimal)0, (decimal)0, Convert.ToDecimal(this.ugridPatientHistory.Selected.Rows[0].Cells[Velneto.LandeTor.Datastore.DSDetails.SPSDetail.REQUESTED_PROCEDURE.REQUESTED_PROCEDURE_IDColumn.ColumnName].Text));
					this.filterContextChanged(this, arg);
				}
			}
		}

		/// <summary>
		/// Wired to the DoubleClick of both the grid and this control, tagging the call
		/// "DoubleClick".
		/// </summary>
		private void ugridPatientHistory_DoubleClick(object sender, EventArgs e)
		{
			Velneto.LandeTor.Logging.Logger.Log(100948m);
			this.SelectItem("DoubleClick");
		}

		/// <summary>
		/// Selects the currently active row/item and provides the Procedure ID & Accession Number for the display window to update.
		/// </summary>
		public void SelectItem(string aMessage)
		{
			Velneto.LandeTor.Logging.Logger.Log(100946m);
			// Does nothing without a selected row. The old marker is cleared before
			// iLastRowSelected is overwritten, since its position would otherwise be lost;
			// listeners are then notified, and the marker is placed on the new row.
			if (this.ugridPatientHistory.Selected.Rows.Count > 0)
			{
				string Speclousement = "";

				// First, clear the image indicator for the previously selected row
				this.ugridPatientHistory.Rows[iLastRowSelected].Cells[iAccessionNumber].Appearance.Image = null;
				this.ugridPatientHistory.Rows[iLastRowSelected].Cells[iAccessionNumber].ToolTipText = "";

				// Procedure id is read by column name, while the accession number uses the index
				// saved in loadGrid.
				Speclousement = Convert.ToString(this.ugridPatientHistory.Selected.Rows[0].Cells[Velneto.LandeTor.Datastore.DSDetails.SPSDetail.REQUESTED_PROCEDURE.REQUESTED_PROCEDURE_IDColumn.ColumnName].Text);
				string accessionNumber = Convert.ToString(this.ugridPatientHistory.Selected.Rows[0].Cells[iAccessionNumber].Text);
				if (this.mItemSelected != null)
				mItemSelected(aMessage, Speclousement, accessionNumber);

				// ActiveRow, not Selected.Rows[0], decides where the marker goes next and which
				// row is cleared on the following call.
				iLastRowSelected = this.ugridPatientHistory.ActiveRow.Index;

				// Now, place the image indicator next to the selected row indicating which exam is displayed in the WEB ViewPort
				this.ugridPatientHistory.Rows[iLastRowSelected].Cells[iAccessionNumber].Appearance.Image = new Bitmap(Velneto.LandeTor.UI.Properties.Resources.view_images);
				this.ugridPatientHistory.Rows[iLastRowSelected].Cells[iAccessionNumber].ToolTipText = "Current PACS Displayed Image.";
			}
		}

		/// <summary>
		/// Disposes the designer container, which owns toolTip1, only when disposing is true;
		/// base.Dispose then handles the child controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			Velneto.LandeTor.Logging.Logger.Log(100941m);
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
   Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
   Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("", -1);
   Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Accession Number", 0);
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
   this.ultraGroupBox2 = new Infragistics.Win.Misc.UltraGroupBox();
   this.ugridPatientHistory = new Infragistics.Win.UltraWinGrid.UltraGrid();
   this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
   ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox2)).BeginInit();
   this.ultraGroupBox2.SuspendLayout();
   ((System.ComponentModel.ISupportInitialize)(this.ugridPatientHistory)).BeginInit();
   this.SuspendLayout();
   // 
   // ultraGroupBox2
   // 
   this.ultraGroupBox2.Controls.Add(this.ugridPatientHistory);
   this.ultraGroupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
   this.ultraGroupBox2.Location = new System.Drawing.Point(0, 0);
   this.ultraGroupBox2.Name = "ultraGroupBox2";
   this.ultraGroupBox2.Size = new System.Drawing.Size(519, 150);
   this.ultraGroupBox2.TabIndex = 3;
   this.ultraGroupBox2.Text = "Patient History";
   // 
   // ugridPatientHistory
   // 
   appearance1.BackColor = System.Drawing.SystemColors.Window;
   appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
   this.ugridPatientHistory.DisplayLayout.Appearance = appearance1;
   ultraGridColumn1.Header.VisiblePosition = 0;
   ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1});
   this.ugridPatientHistory.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
   this.ugridPatientHistory.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Dotted;
   this.ugridPatientHistory.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
   appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
   appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
   appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
   appearance2.BorderColor = System.Drawing.SystemColors.Window;
   this.ugridPatientHistory.DisplayLayout.GroupByBox.Appearance = appearance2;
   appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
   this.ugridPatientHistory.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
   this.ugridPatientHistory.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Dotted;
   appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
   appearance4.BackColor2 = System.Drawing.SystemColors.Control;
   appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.VerticalBump;
   appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
   this.ugridPatientHistory.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
   this.ugridPatientHistory.DisplayLayout.MaxColScrollRegions = 1;
   this.ugridPatientHistory.DisplayLayout.MaxRowScrollRegions = 1;
   appearance5.BackColor = System.Drawing.SystemColors.Window;
   appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
   this.ugridPatientHistory.DisplayLayout.Override.ActiveCellAppearance = appearance5;
   appearance6.BackColor = System.Drawing.SystemColors.Highlight;
   appearance6.ForeColor = System.Drawing.SystemColors.HighlightText;
   this.ugridPatientHistory.DisplayLayout.Override.ActiveRowAppearance = appearance6;
   this.ugridPatientHistory.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
   this.ugridPatientHistory.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
   appearance7.BackColor = System.Drawing.SystemColors.Window;
   this.ugridPatientHistory.DisplayLayout.Override.CardAreaAppearance = appearance7;
   appearance8.BorderColor = System.Drawing.Color.Silver;
   appearance8.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
   this.ugridPatientHistory.DisplayLayout.Override.CellAppearance = appearance8;
   this.ugridPatientHistory.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
   this.ugridPatientHistory.DisplayLayout.Override.CellPadding = 0;
   appearance9.BackColor = System.Drawing.SystemColors.Control;
   appearance9.BackColor2 = System.Drawing.SystemColors.ControlDark;
   appearance9.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
   appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.VerticalBump;
   appearance9.BorderColor = System.Drawing.SystemColors.Window;
   this.ugridPatientHistory.DisplayLayout.Override.GroupByRowAppearance = appearance9;
   appearance10.TextHAlignAsString = "Left";
   this.ugridPatientHistory.DisplayLayout.Override.HeaderAppearance = appearance10;
   this.ugridPatientHistory.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
   this.ugridPatientHistory.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
   appearance11.BackColor = System.Drawing.SystemColors.Window;
   appearance11.BorderColor = System.Drawing.Color.Silver;
   this.ugridPatientHistory.DisplayLayout.Override.RowAppearance = appearance11;
   this.ugridPatientHistory.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
   this.ugridPatientHistory.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
   this.ugridPatientHistory.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
   this.ugridPatientHistory.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
   appearance12.BackColor = System.Drawing.SystemColors.ControlLight;
   this.ugridPatientHistory.DisplayLayout.Override.TemplateAddRowAppearance = appearance12;
   this.ugridPatientHistory.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
   this.ugridPatientHistory.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
   this.ugridPatientHistory.Dock = System.Windows.Forms.DockStyle.Fill;
   this.ugridPatientHistory.Location = new System.Drawing.Point(3, 16);
   this.ugridPatientHistory.Name = "ugridPatientHistory";
   this.ugridPatientHistory.Size = new System.Drawing.Size(513, 131);
   this.ugridPatientHistory.TabIndex = 1;
   this.ugridPatientHistory.Text = "ultraGrid1";
   this.ugridPatientHistory.DoubleClick += new System.EventHandler(this.ugridPatientHistory_DoubleClick);
   this.ugridPatientHistory.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.ugridPatientHistory_AfterSelectChange);
   // 
   // PatientHistoryGrid
   // 
   this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
   this.Controls.Add(this.ultraGroupBox2);
   this.Name = "PatientHistoryGrid";
   this.Size = new System.Drawing.Size(519, 150);
   this.DoubleClick += new System.EventHandler(this.ugridPatientHistory_DoubleClick);
   ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox2)).EndInit();
   this.ultraGroupBox2.ResumeLayout(false);
   ((System.ComponentModel.ISupportInitialize)(this.ugridPatientHistory)).EndInit();
   this.ResumeLayout(false);

		}
		#endregion
	}
}
