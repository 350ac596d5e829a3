/*
 * Lets the user move one order, identified by mOrderKey, from its current visit to another visit
 * of the same patient. PopulatePatientVisitData binds the patient's visits and orders to the right
 * grid, copies the visit that holds the order into the left grid, and hides that visit on the
 * right. The arrow buttons and double-clicks call addOrdertoVisit and RemoveOrderFromVisit, which
 * keep both grids consistent through the shared fields SelectedIndex, SavedIndex and OrderRow.
 * btnOK_Click turns SavedIndex into SelectedVisit and the dialog result. The caller must set
 * mOrderKey before calling PopulatePatientVisitData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;

using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.UI.Main_Components.Base;

using System.Drawing;


namespace Velneto.LandeTor.UI.Main_Components.RISShell
{
    public class OrdertoVisitDialog : BaseToolboxForm
    {
        #region Fields
        /// <summary>
        /// Destination visit key, written only by btnOK_Click when a move is pending; the caller
        /// reads it after the dialog closes.
        /// </summary>
        public decimal SelectedVisit;
        /// <summary>
        /// The next three typed dataset instances are used only to look up table and column names.
        /// </summary>
        WorklistTable wl = new WorklistTable();
        VisitDetail vd = new VisitDetail();
        OrderDetail od = new OrderDetail();
        /// <summary>
        /// Compared as text against ORDER_KEY cell values, and parsed as a decimal in
        /// addOrdertoVisit, so it must hold a numeric key.
        /// </summary>
        public string mOrderKey = "";
        /// <summary>
        /// The right-grid visit row that originally contained the moving order.
        /// </summary>
        Infragistics.Win.UltraWinGrid.UltraGridRow VistRow = null;
		/// <summary>
		/// Description of the moving order, reused as the text of the copy added under the
		/// destination visit.
		/// </summary>
		private string OrderRow = "";
        UltraGridRow newRow;
        /// <summary>
        /// Index of the top-level right-grid row currently chosen as destination; int.MinValue
        /// means none yet.
        /// </summary>
        private int SelectedIndex = int.MinValue;
		/// <summary>
		/// Destination index captured when the order is added. int.MinValue means no move is
		/// pending, which btnOK_Click treats as Cancel.
		/// </summary>
		private int SavedIndex = int.MinValue;
		/// <summary>
		/// Position of the moving order among the child rows of the left grid's single visit.
		/// </summary>
		private int MovingOrderIndex = int.MinValue;
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Public Methods
        public OrdertoVisitDialog()
        {
            // Both arrow buttons stay disabled until PopulatePatientVisitData has filled the
            // grids; tooltips and title go through the translation layer.
            InitializeComponent();
            this.btnAddOrder.Enabled = false;
            this.btnRemoveOrder.Enabled = false;
            this.toolTip.SetToolTip(this.btnRemoveOrder, GUIIntercept.ApplyTranslation("Undo: Move Back to Original Visit"));
            this.toolTip.SetToolTip(this.btnAddOrder, GUIIntercept.ApplyTranslation("Move Order to Selected Destination Visit"));
            this.Text = GUIIntercept.ApplyTranslation(this.Text);
        }

        private void OrdertoVisitDialog_Layout(object sender, LayoutEventArgs e)
        {
            Form temp = sender as Form;
            if (temp != null)
            {
                // The handler detaches itself first, so AuthorizationManager.Register runs once,
                // on the form's first layout pass.
                temp.Layout -= new LayoutEventHandler(OrdertoVisitDialog_Layout);
                AuthorizationManager.Register(temp);
            }
        }

        public void PopulatePatientVisitData(decimal PatientPK)
        {
            DataSet patwhs;
            DataSet visit;
            // The patient's visit and order list feeds the right grid; the list fetched with -1
            // feeds the left grid, which then receives copied rows.
            patwhs = RISDataStore.getInstance().getPatientVisitOrderList(PatientPK);
            visit = RISDataStore.getInstance().getPatientVisitOrderList(-1);
            List<decimal> visitKeys = new List<decimal>();

            foreach (DataRow patVdr in patwhs.Tables[0].Rows)
            {  
                visitKeys.Add((decimal)patVdr[wl.SITE_WORKLIST.VISIT_KEYColumn.ColumnName]);  
            }

            ugAvaibleVisits.DataSource = patwhs;
            ugBaseVisit.DataSource = visit;
            //Hide every column but the descriptions in both visit/order grids.
            for (int i = 0; i <= ugBaseVisit.DisplayLayout.Bands[0].Columns.Count - 1; i++)
            {
                // Index i walks the left grid's band-0 columns but also hides the same position in
                // the right grid, so both grids must share one column order.
                if (ugBaseVisit.DisplayLayout.Bands[0].Columns[i].Key.ToUpper() != "DESCRIPTION")
                {
                    ugBaseVisit.DisplayLayout.Bands[0].Columns[i].Hidden = true;
                }
                if (ugBaseVisit.DisplayLayout.Bands[0].Columns[i].Key.ToUpper() != "DESCRIPTION")
                {
                    ugAvaibleVisits.DisplayLayout.Bands[0].Columns[i].Hidden = true;
                }
            }

            // Child band: only ORDER_DESC stays visible in either grid.
            for (int j = 0; j <= ugBaseVisit.DisplayLayout.Bands[1].Columns.Count - 1; j++)
            {
                if (ugBaseVisit.DisplayLayout.Bands[1].Columns[j].Key.ToUpper() != "ORDER_DESC")
                {
                    ugBaseVisit.DisplayLayout.Bands[1].Columns[j].Hidden = true;
                }
                if (ugBaseVisit.DisplayLayout.Bands[1].Columns[j].Key.ToUpper() != "ORDER_DESC")
                {
                    ugAvaibleVisits.DisplayLayout.Bands[1].Columns[j].Hidden = true;
                }
            }

            ugAvaibleVisits.DisplayLayout.Bands[0].ColHeadersVisible = false;
            ugAvaibleVisits.DisplayLayout.Bands[1].ColHeadersVisible = false;
            ugBaseVisit.DisplayLayout.Bands[0].ColHeadersVisible = false;
            ugBaseVisit.DisplayLayout.Bands[1].ColHeadersVisible = false;


            // Tracks the longest visit or order description in the right grid, which later sets
            // the column widths.
            string longestDesc = "";
            string longestOrderDesc = "";


            foreach (UltraGridRow parentRow in ugAvaibleVisits.Rows)
            {
                longestOrderDesc = parentRow.Cells["DESCRIPTION"].Value.ToString();
                if (longestDesc.Length < longestOrderDesc.Length)
                {
                    longestDesc = longestOrderDesc;
                }
                foreach (UltraGridRow childRow in parentRow.ChildBands[0].Rows)
                {
                    longestOrderDesc = childRow.Cells["ORDER_DESC"].Value.ToString();
                    if (longestDesc.Length < longestOrderDesc.Length)
                    {
                        longestDesc = longestOrderDesc;
                    }                   
                    // When the result has an ISUNSCHEDULED column, a "Y" there marks the order and
                    // its visit red; otherwise the order's status is compared with the configured
                    // requested and requested-signed status keys.
                    if (patwhs.Tables[od.ORDERS.TableName.ToString()].Columns.Contains("ISUNSCHEDULED"))
                    {
                        if (childRow.Cells["ISUNSCHEDULED"].Text == "Y")
                        {
                            childRow.ParentRow.Appearance.ForeColor = Color.Red;
                            childRow.Appearance.ForeColor = Color.Red;
                        }
                    }
                    else
                    {
                        if (childRow.Cells[od.ORDERS.STATUS_KEYColumn.ColumnName].Text == GUIConfiguration.getInstance().RequestedStatusKey.ToString() ||
                         childRow.Cells[od.ORDERS.STATUS_KEYColumn.ColumnName].Text == GUIConfiguration.getInstance().RequestedSignedStatusKey.ToString())
                        {
                            childRow.ParentRow.Appearance.ForeColor = Color.Red;
                            childRow.Appearance.ForeColor = Color.Red;
                        }
                    }
                    // Found the moving order: its whole visit is copied into the left grid as the
                    // single top-level row, with every order of that visit as a child.
                    if (childRow.Cells[od.ORDERS.ORDER_KEYColumn.ColumnName].Text.ToString() == this.mOrderKey)
                    {
                        VistRow = childRow.ParentRow;
                        OrderRow = childRow.Cells["ORDER_DESC"].Value.ToString();
                        // This is the first top-level row added to the left grid, so later code
                        // reaches it as Rows[0].
                        newRow = ugBaseVisit.Rows.Band.AddNew();
                        newRow.Cells["DESCRIPTION"].Value = VistRow.Cells["DESCRIPTION"].Value;
                        newRow.Cells[vd.VISIT.PATIENT_PERSON_KEYColumn.ColumnName].Value = VistRow.Cells[vd.VISIT.PATIENT_PERSON_KEYColumn.ColumnName].Value;
                        newRow.Cells[vd.VISIT.VISIT_KEYColumn.ColumnName].Value = VistRow.Cells[vd.VISIT.VISIT_KEYColumn.ColumnName].Value;
                        newRow.Cells[vd.VISIT.CREATED_ON_DATEColumn.ColumnName].Value = VistRow.Cells[vd.VISIT.CREATED_ON_DATEColumn.ColumnName].Value;
                        // Reset, then set to the moving order's position among the copied
                        // children. For example, if the visit has three orders and the moving one
                        // is second, it ends as 1.
                        MovingOrderIndex = int.MinValue;
                        int indexOfActualChildRow = 0;
                        foreach (UltraGridRow childRow1 in childRow.ParentRow.ChildBands[0].Rows)
                        {
                            newRow = ugBaseVisit.Rows[0].ChildBands[0].Band.AddNew();
                            newRow.Cells["ORDER_DESC"].Value = childRow1.Cells["ORDER_DESC"].Value.ToString();
                            newRow.Cells[vd.VISIT.PATIENT_PERSON_KEYColumn.ColumnName].Value = childRow1.Cells[vd.VISIT.PATIENT_PERSON_KEYColumn.ColumnName].Value;
                            newRow.Cells[od.ORDERS.ORDER_KEYColumn.ColumnName].Value = childRow1.Cells[od.ORDERS.ORDER_KEYColumn.ColumnName].Value;
                            newRow.Cells[vd.VISIT.VISIT_KEYColumn.ColumnName].Value = childRow1.Cells[vd.VISIT.VISIT_KEYColumn.ColumnName].Value;
                            newRow.Cells[od.ORDERS.REQUEST_DATETIMEColumn.ColumnName].Value = childRow1.Cells[od.ORDERS.REQUEST_DATETIMEColumn.ColumnName].Value;
                            if (childRow1.Cells[od.ORDERS.ORDER_KEYColumn.ColumnName].Value.ToString() == this.mOrderKey)
                            {
                                MovingOrderIndex = indexOfActualChildRow;
                            }
                            indexOfActualChildRow++;
                        }
                        // Every other copied order is greyed out, and the moving one is selected
                        // and activated so it stands out.
                        if (ugBaseVisit.Rows.Count > 0)
                        {
                            foreach (UltraGridRow childRow2 in ugBaseVisit.Rows[0].ChildBands[0].Rows)
                            {
                                if (childRow2.Index != MovingOrderIndex)
                                {
                                    childRow2.Appearance.ForeColor = Color.Gray;
                                }
                            }
                            ugBaseVisit.Rows[0].ChildBands[0].Rows[MovingOrderIndex].Selected = true;
                            ugBaseVisit.Rows[0].ChildBands[0].Rows[MovingOrderIndex].Activate();
                        }
                        // Hiding the source visit keeps it from being picked as destination. The
                        // break leaves only the child loop, so later visits are still coloured and
                        // measured.
                        childRow.ParentRow.Hidden = true;
                        break;
                    }
                }
            }
            Graphics g = CreateGraphics();
            // Sizes columns from the measured pixel width of the longest text. For example, 300 px
            // gives DESCRIPTION 280 and ORDER_DESC 260 in both grids.
            int val = (int)g.MeasureString(longestDesc, ugBaseVisit.Font).Width - 20;
            ugBaseVisit.DisplayLayout.Bands[0].Columns["DESCRIPTION"].Width = val;
            ugBaseVisit.DisplayLayout.Bands[1].Columns["ORDER_DESC"].Width = val - 20;
            ugAvaibleVisits.DisplayLayout.Bands[0].Columns["DESCRIPTION"].Width = val;
            ugAvaibleVisits.DisplayLayout.Bands[1].Columns["ORDER_DESC"].Width = val - 20;
            // Called with nulls, which the handler never reads, to preselect a default destination
            // visit.
            ugAvaibleVisits_AfterSelectChange(null, null);
            this.btnAddOrder.Enabled = true;
            
        }

        /// <summary>
        /// Keeps the right-grid selection on a top-level visit row and records its index in
        /// SelectedIndex. A selected order row is replaced by its parent visit. With nothing
        /// selected, the handler falls back to row 0, or to row 1 when row 0 is the hidden source
        /// visit.
        /// </summary>
        private void ugAvaibleVisits_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
        {
            if (ugAvaibleVisits.Selected.Rows.Count > 0)
            {
                if (ugAvaibleVisits.Selected.Rows[0].ParentRow == null)
                {
                    SelectedIndex = ugAvaibleVisits.Selected.Rows[0].Index;
					btnAddOrder.Enabled = true;
					ugAvaibleVisits.Rows[SelectedIndex].Expanded = true;
                    ugAvaibleVisits.Rows[SelectedIndex].Activate();
					ugAvaibleVisits.Rows[SelectedIndex].Selected = true;
                }
                else
                {
                    SelectedIndex = ugAvaibleVisits.Selected.Rows[0].ParentRow.Index;
                    // Detached while the selection is cleared so clearing does not re-enter this
                    // handler with an empty selection.
                    ugAvaibleVisits.AfterSelectChange -= new AfterSelectChangeEventHandler(ugAvaibleVisits_AfterSelectChange);
                    ugAvaibleVisits.Selected.Rows.Clear();
                    ugAvaibleVisits.AfterSelectChange += new AfterSelectChangeEventHandler(ugAvaibleVisits_AfterSelectChange);
                    ugAvaibleVisits.Rows[SelectedIndex].Selected = true;
                    ugAvaibleVisits.Rows[SelectedIndex].Activate();
                }
            }
            else
            {
                // Assumes the right grid has at least one visit row.
                if (!ugAvaibleVisits.Rows[0].Hidden)
                {
                    ugAvaibleVisits.Rows[0].Selected = true;
                    ugAvaibleVisits.Rows[0].Activate();
                    SelectedIndex = ugAvaibleVisits.Rows[0].Index;
                }
                else
                {
                    if (ugAvaibleVisits.Rows.Count > 1)
                    {
                        ugAvaibleVisits.Rows[1].Selected = true;
                        ugAvaibleVisits.Rows[1].Activate();
                        SelectedIndex = ugAvaibleVisits.Rows[1].Index;
                    }
                }
            }
        }

        /// <summary>
        /// Places a copy of the moving order under the selected destination visit and hides it in
        /// the left grid. Any earlier copy in the right grid is deleted first, so repeated moves
        /// leave exactly one copy there.
        /// </summary>
        private void addOrdertoVisit()
        {
            if (ugAvaibleVisits.Selected.Rows.Count == 0) return;
			SavedIndex = this.SelectedIndex;
            this.btnAddOrder.Enabled = false;
            this.btnRemoveOrder.Enabled = true;
			foreach (UltraGridRow parentRow in ugAvaibleVisits.Rows)
            {
				// Runs from the last child to the first so each Delete cannot shift rows still to
				// be checked.
				for (int i = parentRow.ChildBands[0].Rows.Count - 1; i >= 0; i--)
                {
                    if (parentRow.ChildBands[0].Rows[i].Cells[od.ORDERS.ORDER_KEYColumn.ColumnName].Value.ToString() == this.mOrderKey.ToString())
                    {
                        parentRow.ChildBands[0].Rows[i].Hidden = true;
                        // Delete(false) removes the row without a confirmation prompt.
                        parentRow.ChildBands[0].Rows[i].Delete(false);
                    }
                }
            }
            // The left-grid row is only hidden, not deleted, so RemoveOrderFromVisit can show it
            // again.
            foreach (UltraGridRow parentRow in ugBaseVisit.Rows[0].ChildBands[0].Rows)
            {
                if (parentRow.Cells[od.ORDERS.ORDER_KEYColumn.ColumnName].Value.ToString() == this.mOrderKey.ToString())
                {
                    parentRow.Hidden = true;
                    break;
                }
            }
			// The copy gets placeholder values: person key "0" and a default DateTime. Its visit
			// key comes from the selected destination row.
			newRow = ugAvaibleVisits.Selected.Rows[0].ChildBands[0].Band.AddNew();
			newRow.Cells["ORDER_DESC"].Value = OrderRow;
			newRow.Cells[vd.VISIT.PATIENT_PERSON_KEYColumn.ColumnName].Value = "0";
			newRow.Cells[od.ORDERS.ORDER_KEYColumn.ColumnName].Value = decimal.Parse(this.mOrderKey);
			newRow.Cells[vd.VISIT.VISIT_KEYColumn.ColumnName].Value = ugAvaibleVisits.Selected.Rows[0].Cells[vd.VISIT.VISIT_KEYColumn.ColumnName].Value;
			newRow.Cells[od.ORDERS.REQUEST_DATETIMEColumn.ColumnName].Value = new DateTime();
            // Clears any activation or selection on the new child so the destination visit stays
            // the selected row.
            if ((newRow.Activated == true) || newRow.Selected == true)
            {
                newRow.Activated = false;
				newRow.Selected = false;
            }
			this.btnAddOrder.Enabled = false;
        }

        /// <summary>
        /// Undoes addOrdertoVisit. Clearing SavedIndex makes OK close with Cancel. The copy is
        /// deleted from the right grid and the order shown again in the left grid.
        /// </summary>
        private void RemoveOrderFromVisit()
        {
			SavedIndex = int.MinValue;
			this.btnAddOrder.Enabled = true;
			this.btnRemoveOrder.Enabled = false;
			foreach (UltraGridRow parentRow in ugAvaibleVisits.Rows)
            {
				for (int i = parentRow.ChildBands[0].Rows.Count - 1; i >= 0; i--)
                {
                    if (parentRow.ChildBands[0].Rows[i].Cells[od.ORDERS.ORDER_KEYColumn.ColumnName].Value.ToString() == this.mOrderKey.ToString())
                    {
                        parentRow.ChildBands[0].Rows[i].Hidden = true;
                        parentRow.ChildBands[0].Rows[i].Delete(false);
                    }
                }
            }
            foreach (UltraGridRow parentRow in ugBaseVisit.Rows[0].ChildBands[0].Rows)
            {
                if (parentRow.Cells[od.ORDERS.ORDER_KEYColumn.ColumnName].Value.ToString() == this.mOrderKey.ToString())
                {
                    parentRow.Hidden = false;
                    break;
                }
            }
			if (!(SelectedIndex == int.MinValue))
			{
				// The selection handler is detached while SelectedIndex is reselected, so it
				// cannot redirect the selection during the change.
				ugAvaibleVisits.AfterSelectChange -= new AfterSelectChangeEventHandler(ugAvaibleVisits_AfterSelectChange);
				ugAvaibleVisits.Selected.Rows.Clear();
				ugAvaibleVisits.Rows[SelectedIndex].Selected = true;
				ugAvaibleVisits.Rows[SelectedIndex].Activate();
				ugAvaibleVisits.AfterSelectChange += new AfterSelectChangeEventHandler(ugAvaibleVisits_AfterSelectChange);
			}
        }


        private void btnOK_Click(object sender, EventArgs e)
        {
			// SavedIndex is set only by addOrdertoVisit, so this branch runs only while a move is
			// pending.
			if (SavedIndex > int.MinValue)
			{
                SelectedVisit = (decimal)ugAvaibleVisits.Rows[SavedIndex].Cells[vd.VISIT.VISIT_KEYColumn.ColumnName].Value;
                // Only a positive visit key closes with OK; zero or negative closes with Cancel,
                // as does no pending move.
                if (SelectedVisit > 0)
				{
					this.DialogResult = DialogResult.OK;
					this.Close();
				}
				else
				{
					this.DialogResult = DialogResult.Cancel;
					this.Close();
				}
			}
			else
			{
				this.DialogResult = DialogResult.Cancel;
				this.Close();
			}
        }

        private void btnOK_Layout(object sender, LayoutEventArgs e)
        {
            Form temp = sender as Form;
        }

        private void btnAddOrder_Click(object sender, EventArgs e)
        {
            addOrdertoVisit();
        }

        private void btnRemoveOrder_Click(object sender, EventArgs e)
        {
            RemoveOrderFromVisit();
        }

		private void ugBaseVisit_BeforeSelectChange(object sender, BeforeSelectChangeEventArgs e)
		{
			if (!((e.NewSelections.Rows[0].Index == MovingOrderIndex) || (MovingOrderIndex == int.MinValue)))
			{
			}
		}

        /// <summary>
        /// Double-clicking a destination row acts like the add arrow, but only if the grid has an
        /// active row.
        /// </summary>
        private void ugAvaibleVisits_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
        {
            if (this.ugAvaibleVisits.ActiveRow == null) return;
            addOrdertoVisit();
        }

        private void ugBaseVisit_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
        {
            // Double-clicking anywhere in the left grid acts like the undo arrow.
            RemoveOrderFromVisit();
        }

        #endregion

        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases components owned by the designer container, such as the tooltip.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance25 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand9 = new Infragistics.Win.UltraWinGrid.UltraGridBand("", -1);
            Infragistics.Win.Appearance appearance26 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance27 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance28 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance29 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance30 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance31 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance34 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance35 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance36 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance37 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance38 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance39 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance40 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance42 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand10 = new Infragistics.Win.UltraWinGrid.UltraGridBand("", -1);
            Infragistics.Win.Appearance appearance44 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance45 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance46 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance47 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance48 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance49 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance50 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance52 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance53 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance54 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance55 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance56 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance57 = new Infragistics.Win.Appearance();
            this.ugAvaibleVisits = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.ugBaseVisit = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnRemoveOrder = new System.Windows.Forms.Button();
            this.btnAddOrder = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.ugAvaibleVisits)).BeginInit();
            this.panel1.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugBaseVisit)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // ugAvaibleVisits
            // 
            this.ugAvaibleVisits.AllowDrop = true;
            this.ugAvaibleVisits.Cursor = System.Windows.Forms.Cursors.Hand;
            appearance25.BackColor = System.Drawing.Color.White;
            appearance25.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.ugAvaibleVisits.DisplayLayout.Appearance = appearance25;
            ultraGridBand9.UseRowLayout = true;
            this.ugAvaibleVisits.DisplayLayout.BandsSerializer.Add(ultraGridBand9);
            this.ugAvaibleVisits.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance26.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance26.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance26.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance26.BorderColor = System.Drawing.SystemColors.Window;
            this.ugAvaibleVisits.DisplayLayout.GroupByBox.Appearance = appearance26;
            appearance27.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugAvaibleVisits.DisplayLayout.GroupByBox.BandLabelAppearance = appearance27;
            this.ugAvaibleVisits.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance28.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance28.BackColor2 = System.Drawing.SystemColors.Control;
            appearance28.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance28.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugAvaibleVisits.DisplayLayout.GroupByBox.PromptAppearance = appearance28;
            this.ugAvaibleVisits.DisplayLayout.GroupByBox.Style = Infragistics.Win.UltraWinGrid.GroupByBoxStyle.Compact;
            this.ugAvaibleVisits.DisplayLayout.MaxColScrollRegions = 1;
            this.ugAvaibleVisits.DisplayLayout.MaxRowScrollRegions = 1;
            appearance29.BackColor = System.Drawing.SystemColors.Window;
            appearance29.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ugAvaibleVisits.DisplayLayout.Override.ActiveCellAppearance = appearance29;
            appearance30.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.ugAvaibleVisits.DisplayLayout.Override.ActiveRowAppearance = appearance30;
            this.ugAvaibleVisits.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.ugAvaibleVisits.DisplayLayout.Override.AllowColMoving = Infragistics.Win.UltraWinGrid.AllowColMoving.NotAllowed;
            this.ugAvaibleVisits.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
            this.ugAvaibleVisits.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.ugAvaibleVisits.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            this.ugAvaibleVisits.DisplayLayout.Override.AllowRowLayoutCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.Both;
            this.ugAvaibleVisits.DisplayLayout.Override.AllowRowLayoutCellSpanSizing = Infragistics.Win.Layout.GridBagLayoutAllowSpanSizing.AllowAll;
            this.ugAvaibleVisits.DisplayLayout.Override.AllowRowLayoutColMoving = Infragistics.Win.Layout.GridBagLayoutAllowMoving.AllowAll;
            this.ugAvaibleVisits.DisplayLayout.Override.AllowRowLayoutLabelSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.Both;
            this.ugAvaibleVisits.DisplayLayout.Override.AllowRowLayoutLabelSpanSizing = Infragistics.Win.Layout.GridBagLayoutAllowSpanSizing.AllowAll;
            this.ugAvaibleVisits.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            appearance31.BackColor = System.Drawing.SystemColors.Window;
            this.ugAvaibleVisits.DisplayLayout.Override.CardAreaAppearance = appearance31;
            appearance34.BorderColor = System.Drawing.Color.Silver;
            appearance34.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.ugAvaibleVisits.DisplayLayout.Override.CellAppearance = appearance34;
            this.ugAvaibleVisits.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.ugAvaibleVisits.DisplayLayout.Override.CellPadding = 0;
            this.ugAvaibleVisits.DisplayLayout.Override.ExpansionIndicator = Infragistics.Win.UltraWinGrid.ShowExpansionIndicator.CheckOnExpand;
            appearance35.Image = Velneto.LandeTor.UI.Properties.Resources.Filter_clear;
            this.ugAvaibleVisits.DisplayLayout.Override.FilterClearButtonAppearance = appearance35;
            this.ugAvaibleVisits.DisplayLayout.Override.FilterClearButtonLocation = Infragistics.Win.UltraWinGrid.FilterClearButtonLocation.RowAndCell;
            this.ugAvaibleVisits.DisplayLayout.Override.FilterUIType = Infragistics.Win.UltraWinGrid.FilterUIType.FilterRow;
            appearance36.BackColor = System.Drawing.Color.White;
            appearance36.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance36.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance36.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance36.BorderColor = System.Drawing.SystemColors.Window;
            this.ugAvaibleVisits.DisplayLayout.Override.GroupByRowAppearance = appearance36;
            appearance37.TextHAlignAsString = "Left";
            this.ugAvaibleVisits.DisplayLayout.Override.HeaderAppearance = appearance37;
            this.ugAvaibleVisits.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.ugAvaibleVisits.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance38.BackColor = System.Drawing.SystemColors.Window;
            appearance38.BorderColor = System.Drawing.Color.Silver;
            this.ugAvaibleVisits.DisplayLayout.Override.RowAppearance = appearance38;
            this.ugAvaibleVisits.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.ugAvaibleVisits.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.AutoFixed;
            this.ugAvaibleVisits.DisplayLayout.Override.RowSizingArea = Infragistics.Win.UltraWinGrid.RowSizingArea.EntireRow;
            appearance39.BackColor = System.Drawing.Color.RoyalBlue;
            appearance39.BorderColor = System.Drawing.Color.Fuchsia;
            appearance39.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            appearance39.BorderColor3DBase = System.Drawing.Color.Fuchsia;
            appearance39.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ugAvaibleVisits.DisplayLayout.Override.SelectedRowAppearance = appearance39;
            this.ugAvaibleVisits.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugAvaibleVisits.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugAvaibleVisits.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.ExtendedAutoDrag;
            appearance40.BackColor = System.Drawing.Color.White;
            this.ugAvaibleVisits.DisplayLayout.Override.TemplateAddRowAppearance = appearance40;
            this.ugAvaibleVisits.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.ugAvaibleVisits.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ugAvaibleVisits.Location = new System.Drawing.Point(382, 23);
            this.ugAvaibleVisits.Name = "ugAvaibleVisits";
            this.ugAvaibleVisits.Size = new System.Drawing.Size(334, 208);
            this.ugAvaibleVisits.TabIndex = 39;
            this.ugAvaibleVisits.Text = "ultraGrid1";
            this.ugAvaibleVisits.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.ugAvaibleVisits_AfterSelectChange);
            this.ugAvaibleVisits.DoubleClickRow += new Infragistics.Win.UltraWinGrid.DoubleClickRowEventHandler(this.ugAvaibleVisits_DoubleClickRow);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.btnOK);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 237);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(723, 29);
            this.panel1.TabIndex = 40;
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleName = "UI";
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(643, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(76, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.AccessibleName = "UI.Orders.MoveToVisit";
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(563, 3);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(76, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Layout += new System.Windows.Forms.LayoutEventHandler(this.btnOK_Layout);
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Size = new System.Drawing.Size(67, 74);
            this.splitContainer1.SplitterDistance = 33;
            this.splitContainer1.TabIndex = 41;
            // 
            // ugBaseVisit
            // 
            this.ugBaseVisit.AllowDrop = true;
            this.ugBaseVisit.Cursor = System.Windows.Forms.Cursors.Hand;
            appearance42.BackColor = System.Drawing.Color.White;
            appearance42.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.ugBaseVisit.DisplayLayout.Appearance = appearance42;
            ultraGridBand10.UseRowLayout = true;
            this.ugBaseVisit.DisplayLayout.BandsSerializer.Add(ultraGridBand10);
            this.ugBaseVisit.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance44.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance44.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance44.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance44.BorderColor = System.Drawing.SystemColors.Window;
            this.ugBaseVisit.DisplayLayout.GroupByBox.Appearance = appearance44;
            appearance45.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugBaseVisit.DisplayLayout.GroupByBox.BandLabelAppearance = appearance45;
            this.ugBaseVisit.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance46.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance46.BackColor2 = System.Drawing.SystemColors.Control;
            appearance46.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance46.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugBaseVisit.DisplayLayout.GroupByBox.PromptAppearance = appearance46;
            this.ugBaseVisit.DisplayLayout.GroupByBox.Style = Infragistics.Win.UltraWinGrid.GroupByBoxStyle.Compact;
            this.ugBaseVisit.DisplayLayout.MaxColScrollRegions = 1;
            this.ugBaseVisit.DisplayLayout.MaxRowScrollRegions = 1;
            appearance47.BackColor = System.Drawing.SystemColors.Window;
            appearance47.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ugBaseVisit.DisplayLayout.Override.ActiveCellAppearance = appearance47;
            appearance48.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.ugBaseVisit.DisplayLayout.Override.ActiveRowAppearance = appearance48;
            this.ugBaseVisit.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.ugBaseVisit.DisplayLayout.Override.AllowColMoving = Infragistics.Win.UltraWinGrid.AllowColMoving.NotAllowed;
            this.ugBaseVisit.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
            this.ugBaseVisit.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.ugBaseVisit.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            this.ugBaseVisit.DisplayLayout.Override.AllowRowLayoutCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.Both;
            this.ugBaseVisit.DisplayLayout.Override.AllowRowLayoutCellSpanSizing = Infragistics.Win.Layout.GridBagLayoutAllowSpanSizing.AllowAll;
            this.ugBaseVisit.DisplayLayout.Override.AllowRowLayoutColMoving = Infragistics.Win.Layout.GridBagLayoutAllowMoving.AllowAll;
            this.ugBaseVisit.DisplayLayout.Override.AllowRowLayoutLabelSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.Both;
            this.ugBaseVisit.DisplayLayout.Override.AllowRowLayoutLabelSpanSizing = Infragistics.Win.Layout.GridBagLayoutAllowSpanSizing.AllowAll;
            this.ugBaseVisit.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            appearance49.BackColor = System.Drawing.SystemColors.Window;
            this.ugBaseVisit.DisplayLayout.Override.CardAreaAppearance = appearance49;
            appearance50.BorderColor = System.Drawing.Color.Silver;
            appearance50.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.ugBaseVisit.DisplayLayout.Override.CellAppearance = appearance50;
            this.ugBaseVisit.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.ugBaseVisit.DisplayLayout.Override.CellPadding = 0;
            this.ugBaseVisit.DisplayLayout.Override.ExpansionIndicator = Infragistics.Win.UltraWinGrid.ShowExpansionIndicator.CheckOnExpand;
            appearance52.Image = Velneto.LandeTor.UI.Properties.Resources.Filter_clear;
            this.ugBaseVisit.DisplayLayout.Override.FilterClearButtonAppearance = appearance52;
            this.ugBaseVisit.DisplayLayout.Override.FilterClearButtonLocation = Infragistics.Win.UltraWinGrid.FilterClearButtonLocation.RowAndCell;
            this.ugBaseVisit.DisplayLayout.Override.FilterUIType = Infragistics.Win.UltraWinGrid.FilterUIType.FilterRow;
            appearance53.BackColor = System.Drawing.Color.White;
            appearance53.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance53.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance53.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance53.BorderColor = System.Drawing.SystemColors.Window;
            this.ugBaseVisit.DisplayLayout.Override.GroupByRowAppearance = appearance53;
            appearance54.TextHAlignAsString = "Left";
            this.ugBaseVisit.DisplayLayout.Override.HeaderAppearance = appearance54;
            this.ugBaseVisit.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.ugBaseVisit.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance55.BackColor = System.Drawing.SystemColors.Window;
            appearance55.BorderColor = System.Drawing.Color.Silver;
            this.ugBaseVisit.DisplayLayout.Override.RowAppearance = appearance55;
            this.ugBaseVisit.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.ugBaseVisit.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.AutoFixed;
            this.ugBaseVisit.DisplayLayout.Override.RowSizingArea = Infragistics.Win.UltraWinGrid.RowSizingArea.EntireRow;
            appearance56.BackColor = System.Drawing.Color.RoyalBlue;
            appearance56.BorderColor = System.Drawing.Color.Fuchsia;
            appearance56.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            appearance56.BorderColor3DBase = System.Drawing.Color.Fuchsia;
            appearance56.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ugBaseVisit.DisplayLayout.Override.SelectedRowAppearance = appearance56;
            this.ugBaseVisit.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugBaseVisit.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugBaseVisit.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.ExtendedAutoDrag;
            appearance57.BackColor = System.Drawing.Color.White;
            this.ugBaseVisit.DisplayLayout.Override.TemplateAddRowAppearance = appearance57;
            this.ugBaseVisit.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.ugBaseVisit.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ugBaseVisit.Location = new System.Drawing.Point(3, 23);
            this.ugBaseVisit.Name = "ugBaseVisit";
            this.ugBaseVisit.Size = new System.Drawing.Size(333, 208);
            this.ugBaseVisit.TabIndex = 40;
            this.ugBaseVisit.Text = "ultraGrid1";
            this.ugBaseVisit.BeforeSelectChange += new Infragistics.Win.UltraWinGrid.BeforeSelectChangeEventHandler(this.ugBaseVisit_BeforeSelectChange);
            this.ugBaseVisit.DoubleClickRow += new Infragistics.Win.UltraWinGrid.DoubleClickRowEventHandler(this.ugBaseVisit_DoubleClickRow);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.ugBaseVisit, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.ugAvaibleVisits, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.label2, 2, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(719, 234);
            this.tableLayoutPanel1.TabIndex = 3;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnRemoveOrder);
            this.panel2.Controls.Add(this.btnAddOrder);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(342, 23);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(34, 208);
            this.panel2.TabIndex = 41;
            // 
            // btnRemoveOrder
            // 
            this.btnRemoveOrder.Image = global::Velneto.LandeTor.UI.Properties.Resources.left;
            this.btnRemoveOrder.Location = new System.Drawing.Point(2, 103);
            this.btnRemoveOrder.Name = "btnRemoveOrder";
            this.btnRemoveOrder.Size = new System.Drawing.Size(32, 23);
            this.btnRemoveOrder.TabIndex = 7;
            this.btnRemoveOrder.UseVisualStyleBackColor = true;
            this.btnRemoveOrder.Click += new System.EventHandler(this.btnRemoveOrder_Click);
            // 
            // btnAddOrder
            // 
            this.btnAddOrder.Image = global::Velneto.LandeTor.UI.Properties.Resources.right;
            this.btnAddOrder.Location = new System.Drawing.Point(2, 71);
            this.btnAddOrder.Name = "btnAddOrder";
            this.btnAddOrder.Size = new System.Drawing.Size(32, 23);
            this.btnAddOrder.TabIndex = 6;
            this.btnAddOrder.UseVisualStyleBackColor = true;
            this.btnAddOrder.Click += new System.EventHandler(this.btnAddOrder_Click);
            // 
            // label1
            // 
            this.label1.AccessibleName = "UI";
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(333, 20);
            this.label1.TabIndex = 42;
            this.label1.Text = "Current Visit";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label2
            // 
            this.label2.AccessibleName = "UI";
            this.label2.Location = new System.Drawing.Point(382, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(334, 20);
            this.label2.TabIndex = 43;
            this.label2.Text = "Destination Visit";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // OrdertoVisitDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(723, 266);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "OrdertoVisitDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Move Order to Visit";
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.OrdertoVisitDialog_Layout);
            ((System.ComponentModel.ISupportInitialize)(this.ugAvaibleVisits)).EndInit();
            this.panel1.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ugBaseVisit)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region Data Elements
        /// <summary>
        /// Right-hand grid, labelled "Destination Visit": the patient's visits with their orders as
        /// child rows.
        /// </summary>
        public UltraGrid ugAvaibleVisits;
        private Panel panel1;
        private Button btnCancel;
        private Button btnOK;
        private SplitContainer splitContainer1;
        /// <summary>
        /// Left-hand grid, labelled "Current Visit": holds only the copied source visit and its
        /// orders.
        /// </summary>
        public UltraGrid ugBaseVisit;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel2;
        private Button btnAddOrder;
        private Button btnRemoveOrder;
        private Label label1;
        private Label label2;
        private ToolTip toolTip;
        #endregion
	}
}
