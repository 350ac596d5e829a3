/*
 * Shows the SPS rows of a given DataSetContainer as a read-only grid of patient first and last
 * name, birth date, start time and modality description, and saves them when Schedule is clicked.
 * The constructor translates the captions, stores the container, builds the grid through
 * PopulateScheduledList, and fills the round number from system configuration. The Schedule
 * handler checks the round-number length, passes the stored container to RISDataStore's
 * SaveMammoMassSearchResults and closes the form. ChunkSchedulingReports splits an id array into
 * batches of a fixed size.
 */
#region Namespaces
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.UI.Utils;
#endregion

namespace Velneto.LandeTor.UI.Main_Components.MammoScreening
{
    public class MassSchedulingSearchResult : Velneto.LandeTor.UI.Main_Components.Base.RISForm
    {
        #region Private Members
        /// <summary>
        /// Kept from the constructor so the Schedule click saves the same container whose SPS rows
        /// the grid shows.
        /// </summary>
        private DataSetContainer m_DSC;
        private Infragistics.Win.Misc.UltraGroupBox ugbScheduledList;
        private Infragistics.Win.UltraWinGrid.UltraGrid ugScheduledList;
        private Button btnSchedule;
        private Button btnBack;
        private Panel panel1;
        private CheckBox ckbPrint;
        private Label lblRoundNumber;
        private TextBox txtRoundNumber;
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Public Methods
        public MassSchedulingSearchResult(DataSetContainer dsc)
        {
            InitializeComponent();
            this.Text = Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation(this.Text);
            this.ugbScheduledList.Text = Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Scheduled");
            this.btnBack.Text = Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Back");
            this.btnSchedule.Text = Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Schedule");

            m_DSC = dsc;
            PopulateScheduledList(dsc);

            // The configuration instance is cast to SystemConfiguration; an instance of another
            // type would throw InvalidCastException here.
            this.txtRoundNumber.Text = ((SystemConfiguration)GUIConfiguration.getInstance()).MassSchedulingRoundNumber;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Builds a detached DataTable whose column names are taken from the typed datasets, so
        /// each row can be filled by those same names; one row is added per SPS row, and the table
        /// becomes the grid's data source.
        /// </summary>
        private void PopulateScheduledList(DataSetContainer dsc)
        {
            // This instance supplies only the MODALITY schema until the loop replaces it with the
            // lookup table from the data store.
            Modality ModalityLUT = new Modality();

            DataTable dtblPatient = new DataTable();
            dtblPatient.Columns.Add(dsc.patientDetail.PERSON.FIRST_NAMEColumn.ColumnName, dsc.patientDetail.PERSON.FIRST_NAMEColumn.DataType);
            dtblPatient.Columns.Add(dsc.patientDetail.PERSON.LAST_NAMEColumn.ColumnName, dsc.patientDetail.PERSON.LAST_NAMEColumn.DataType);
            dtblPatient.Columns.Add(dsc.patientDetail.PERSON.BIRTH_DATEColumn.ColumnName, dsc.patientDetail.PERSON.BIRTH_DATEColumn.DataType);

            // Start time is held as text because the loop stores START_DATETIME.ToString(),
            // formatted by the current culture.
            dtblPatient.Columns.Add(dsc.spsDetail.SPS.START_DATETIMEColumn.ColumnName, typeof(string));

            dtblPatient.Columns.Add(ModalityLUT.MODALITY.DESCRIPTIONColumn.ColumnName, ModalityLUT.MODALITY.DESCRIPTIONColumn.DataType);

            foreach (SPSDetail.SPSRow spsRow in dsc.spsDetail.SPS)
            {
                DataRow DR = dtblPatient.NewRow();

                DataSetContainer rpDSC = RISDataStore.getInstance().getRequestedProcedureDetails(spsRow.REQUESTED_PROCEDURE_ID);

                // The patient key comes from the SPS row's parent requested-procedure row;
                // PERSON[0] needs the lookup to return at least one person row.
                PersonDetail PersDetails = RISDataStore.getInstance().getPersonDetails(spsRow.REQUESTED_PROCEDURERow.PATIENT_PERSON_KEY);

                DR[dsc.patientDetail.PERSON.FIRST_NAMEColumn.ColumnName] = PersDetails.PERSON[0].FIRST_NAME;
                DR[dsc.patientDetail.PERSON.LAST_NAMEColumn.ColumnName] = PersDetails.PERSON[0].LAST_NAME;

                // A null birth date leaves that cell as DBNull.
                if (!PersDetails.PERSON[0].IsBIRTH_DATENull())
                    DR[dsc.patientDetail.PERSON.BIRTH_DATEColumn.ColumnName] = PersDetails.PERSON[0].BIRTH_DATE;

                DR[dsc.spsDetail.SPS.START_DATETIMEColumn.ColumnName] = spsRow.START_DATETIME.ToString();

                ModalityLUT = (Modality)RISDataStore.getInstance().getLookupTable(ModalityLUT.DataSetName);

                // FindByMODALITY_KEY returns null for an unknown key, so an SPS whose modality is
                // missing from the lookup throws here.
                var modalityName = ModalityLUT.MODALITY.FindByMODALITY_KEY(spsRow.MODALITY_KEY).DESCRIPTION;

                DR[ModalityLUT.MODALITY.DESCRIPTIONColumn.ColumnName] = modalityName;

                dtblPatient.Rows.Add(DR);

            }
            this.ugScheduledList.DataSource = dtblPatient;
            // Columns exist only after the DataSource is assigned, so editing is disabled after
            // binding.
            foreach (Infragistics.Win.UltraWinGrid.UltraGridColumn col in this.ugScheduledList.DisplayLayout.Bands[0].Columns)
            {
                col.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            }

            UtilsLib.ModifyGridHeaders(ref this.ugScheduledList, true);

            foreach (Infragistics.Win.UltraWinGrid.UltraGridColumn col in this.ugScheduledList.DisplayLayout.Bands[0].Columns)
            {
                col.PerformAutoResize();
            }

            UtilsLib.ModifyGridHeaders(ref this.ugScheduledList, true);

            this.ugScheduledList.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            // Clearing the selection and active row leaves no row highlighted when the form opens.
            this.ugScheduledList.Selected.Rows.Clear();
            this.ugScheduledList.ActiveRow = null;
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            // Text of 40 characters or more is rejected, so accepted round numbers have at most 39
            // characters.
            if (txtRoundNumber.Text.Length >= 40)
            {
                MessageBoxCS.Show(GUIIntercept.ApplyTranslation("Round Number max length should be 40."));
                return;
            }
            decimal[] emailedSPSIDs = RISDataStore.getInstance().SaveMammoMassSearchResults(this.m_DSC, 0, 0);

            if (this.ckbPrint.Checked)
            {
                var letterTitle = GUIIntercept.ApplyTranslation("Distribute Mass Scheduling Letters");
            }

            this.Close();
        }

        private decimal[][] ChunkSchedulingReports(decimal[] dSPSIDs, int chunkSize)
        {
            // Batch count is rounded up: 10 ids with chunkSize 4 give ceiling(2.5) = 3 batches,
            // and an empty array gives 0. chunkSize must be positive.
            int array_size = (int)Math.Ceiling((double)dSPSIDs.Length / (double)chunkSize);
            decimal[][] returnValue = new decimal[array_size][];

            for (int i = 0; i < array_size; i++)
            {
                int startIndex = i * chunkSize;
                // The last batch takes only what remains: for 10 ids and size 4, starts 0, 4 and 8
                // give lengths 4, 4 and 2.
                int length = Math.Min(dSPSIDs.Length - startIndex, chunkSize);

                decimal[] currentBatch = new decimal[length];

                Array.Copy(dSPSIDs, startIndex, currentBatch, 0, length);

                returnValue[i] = currentBatch;
            }

            return returnValue;
        }

        #endregion

        private void btnBack_Click(object sender, EventArgs e)
        {
        }

        private void ckbPrint_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on explicit disposal, when disposing is true.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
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
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            this.panel1 = new System.Windows.Forms.Panel();
            this.txtRoundNumber = new System.Windows.Forms.TextBox();
            this.lblRoundNumber = new System.Windows.Forms.Label();
            this.ckbPrint = new System.Windows.Forms.CheckBox();
            this.btnSchedule = new System.Windows.Forms.Button();
            this.btnBack = new System.Windows.Forms.Button();
            this.ugbScheduledList = new Infragistics.Win.Misc.UltraGroupBox();
            this.ugScheduledList = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugbScheduledList)).BeginInit();
            this.ugbScheduledList.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugScheduledList)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.txtRoundNumber);
            this.panel1.Controls.Add(this.lblRoundNumber);
            this.panel1.Controls.Add(this.ckbPrint);
            this.panel1.Controls.Add(this.btnSchedule);
            this.panel1.Controls.Add(this.btnBack);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 210);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(534, 220);
            this.panel1.TabIndex = 16;
            // 
            // txtRoundNumber
            // 
            this.txtRoundNumber.Location = new System.Drawing.Point(240, 16);
            this.txtRoundNumber.Name = "txtRoundNumber";
            this.txtRoundNumber.Size = new System.Drawing.Size(118, 20);
            this.txtRoundNumber.TabIndex = 17;
            //
            // lblRoundNumber
            //
            this.lblRoundNumber.AutoSize = true;
            this.lblRoundNumber.Location = new System.Drawing.Point(152, 18);
            this.lblRoundNumber.Name = "lblRoundNumber";
            this.lblRoundNumber.Size = new System.Drawing.Size(82, 13);
            this.lblRoundNumber.TabIndex = 16;
            this.lblRoundNumber.Text = "Round Number:";
            // 
            // ckbPrint
            // 
            this.ckbPrint.AutoSize = true;
            this.ckbPrint.Checked = true;
            this.ckbPrint.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckbPrint.Location = new System.Drawing.Point(25, 14);
            this.ckbPrint.Name = "ckbPrint";
            this.ckbPrint.Size = new System.Drawing.Size(82, 17);
            this.ckbPrint.TabIndex = 15;
            this.ckbPrint.Text = "Print Letters";
            this.ckbPrint.UseVisualStyleBackColor = true;
            this.ckbPrint.CheckedChanged += new System.EventHandler(this.ckbPrint_CheckedChanged);
            // 
            // btnSchedule
            // 
            this.btnSchedule.Location = new System.Drawing.Point(389, 176);
            this.btnSchedule.Name = "btnSchedule";
            this.btnSchedule.Size = new System.Drawing.Size(75, 23);
            this.btnSchedule.TabIndex = 14;
            this.btnSchedule.Text = "Schedule";
            this.btnSchedule.UseVisualStyleBackColor = true;
            this.btnSchedule.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnBack
            // 
            this.btnBack.Location = new System.Drawing.Point(285, 176);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(75, 23);
            this.btnBack.TabIndex = 13;
            this.btnBack.Text = "Back";
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // ugbScheduledList
            // 
            this.ugbScheduledList.Controls.Add(this.ugScheduledList);
            this.ugbScheduledList.Dock = System.Windows.Forms.DockStyle.Left;
            this.ugbScheduledList.Location = new System.Drawing.Point(0, 0);
            this.ugbScheduledList.Name = "ugbScheduledList";
            this.ugbScheduledList.Size = new System.Drawing.Size(476, 210);
            this.ugbScheduledList.TabIndex = 20;
            this.ugbScheduledList.Text = "Scheduled";
            // 
            // ugScheduledList
            // 
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.ugScheduledList.DisplayLayout.Appearance = appearance1;
            this.ugScheduledList.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.ugScheduledList.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            this.ugScheduledList.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugScheduledList.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
            this.ugScheduledList.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance4.BackColor2 = System.Drawing.SystemColors.Control;
            appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugScheduledList.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
            this.ugScheduledList.DisplayLayout.MaxColScrollRegions = 1;
            this.ugScheduledList.DisplayLayout.MaxRowScrollRegions = 1;
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ugScheduledList.DisplayLayout.Override.ActiveCellAppearance = appearance5;
            appearance6.BackColor = System.Drawing.SystemColors.Highlight;
            appearance6.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.ugScheduledList.DisplayLayout.Override.ActiveRowAppearance = appearance6;
            this.ugScheduledList.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.ugScheduledList.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance7.BackColor = System.Drawing.SystemColors.Window;
            this.ugScheduledList.DisplayLayout.Override.CardAreaAppearance = appearance7;
            appearance9.BorderColor = System.Drawing.Color.Silver;
            appearance9.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.ugScheduledList.DisplayLayout.Override.CellAppearance = appearance9;
            this.ugScheduledList.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.Edit;
            this.ugScheduledList.DisplayLayout.Override.CellPadding = 0;
            appearance10.BackColor = System.Drawing.SystemColors.Control;
            appearance10.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance10.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance10.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance10.BorderColor = System.Drawing.SystemColors.Window;
            this.ugScheduledList.DisplayLayout.Override.GroupByRowAppearance = appearance10;
            appearance11.TextHAlignAsString = "Left";
            this.ugScheduledList.DisplayLayout.Override.HeaderAppearance = appearance11;
            this.ugScheduledList.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.ugScheduledList.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance12.BackColor = System.Drawing.SystemColors.Window;
            appearance12.BorderColor = System.Drawing.Color.Silver;
            this.ugScheduledList.DisplayLayout.Override.RowAppearance = appearance12;
            this.ugScheduledList.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.ugScheduledList.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugScheduledList.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugScheduledList.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this.ugScheduledList.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Extended;
            this.ugScheduledList.DisplayLayout.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.RowsAndCells;
            appearance13.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ugScheduledList.DisplayLayout.Override.TemplateAddRowAppearance = appearance13;
            this.ugScheduledList.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.ugScheduledList.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ugScheduledList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ugScheduledList.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ugScheduledList.Location = new System.Drawing.Point(3, 16);
            this.ugScheduledList.Name = "ugPatientList";
            this.ugScheduledList.Size = new System.Drawing.Size(470, 191);
            this.ugScheduledList.TabIndex = 10;
            this.ugScheduledList.Text = "ultraGrid1";
            // 
            // MassSchedulingSearchResult
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(534, 430);
            this.Controls.Add(this.ugbScheduledList);
            this.Controls.Add(this.panel1);
            this.Name = "MassSchedulingSearchResult";
            this.Text = "Mass Scheduling Search Result";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugbScheduledList)).EndInit();
            this.ugbScheduledList.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ugScheduledList)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
