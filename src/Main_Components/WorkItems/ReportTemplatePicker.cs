/*
 * Picks the report document for the current procedure and returns it as a TemplatePickerItem,
 * showing a modal choice only when more than one candidate exists. The constructor stores the data
 * set container and document type list, and Initialize must be called afterwards to search, fill
 * the lists and show the dialog. Candidates come first from the requested procedure's study series
 * and then, unless that gave exactly one, from the procedure step code. Each search widens to
 * documents with no organization when its first filter doesn't give exactly one row. The OK button
 * or a double-click stores SelectedItem, which Initialize returns once the dialog closes.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib.LogWriter;
using LogManager = Velneto.LandeTor.Lib.LogWriter.LogManager;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Logging;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Views;

using Infragistics.Win.UltraWinExplorerBar;

using log4net;

#endregion

namespace Velneto.LandeTor.UI.Main_Components.WorkItems
{
  /// <summary>
  /// Lets the user choose a report template.
  /// </summary>
  public class ReportTemplatePicker : RISForm
  {
    /// <summary>
    /// Shared by all instances and only used to log the start and end of ShowDialog with its
    /// elapsed milliseconds.
    /// </summary>
    public static readonly ILog perfLogger = LogManager.GetCachedLogger("RISActions");
    /// <summary>
    /// Returned by Initialize after the dialog closes with OK; stays null if OK is pressed while
    /// the selected group's list has no selection.
    /// </summary>
    public TemplatePickerItem SelectedItem;
    private System.Windows.Forms.Button btnOk;
    public System.Windows.Forms.ListBox lstPPSTemplates;
    private UltraExplorerBar ultraExplorerBar1;
    private UltraExplorerBarContainerControl ultraExplorerBarContainerControl1;
    public System.Windows.Forms.ListBox lstSeriesTemplates;
    private UltraExplorerBarContainerControl ultraExplorerBarContainerControl2;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.Button btnClose;
    private DataSetContainer _DSC = null;
    private Document dsDocument = new Document();
    private Datastore.WebReference.StudySeries wStudySeriesDS = new Datastore.WebReference.StudySeries();
    private SPSCodes _SPSCodes = new SPSCodes();
    /// <summary>
    /// Starts as an empty array so the Length checks in Initialize still work when the series
    /// search is skipped.
    /// </summary>
    private Document.DOCUMENTRow[] wSeriesDocumentsRows = new Document.DOCUMENTRow[0];
    private Document.DOCUMENTRow[] wPPSDocumentsRows = new Document.DOCUMENTRow[0];
    /// <summary>
    /// Inserted verbatim inside an "in (...)" filter clause, so it must already be a
    /// comma-separated list of document type keys.
    /// </summary>
    private string mDocumentType = "";
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Registers the form with the authorization manager on its first layout
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ReportTemplatePicker_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
    {
      // Unhooks itself before registering, so the form is registered with the authorization
      // manager only once.
      Form form = sender as Form;
      if (form != null)
      {
        form.Layout -= new LayoutEventHandler(ReportTemplatePicker_Layout);
        AuthorizationManager.Register(form);
      }
    }

    /// <summary>
    /// Stays zero until Initialize fills the lists, which happens only when there is more than one
    /// candidate in total.
    /// </summary>
    public int SelectionsCount
    {
      get { return lstPPSTemplates.Items.Count + lstSeriesTemplates.Items.Count; }
    }

    // v10.1
    public ReportTemplatePicker(DataSetContainer aDSC, string aDocumentType)
    {
      // Must run first because the group captions translated below are created here.
      InitializeComponent();

      // Apply translations to the UI if not in designer
      if (!DesignTime.Check)
      {
        // Group 0 is the Series group and group 1 the PPS group, in the order they are added in
        // InitializeComponent.
        ultraExplorerBar1.Groups[0].Text = GUIIntercept.ApplyTranslation(ultraExplorerBar1.Groups[0].Text);
        ultraExplorerBar1.Groups[1].Text = GUIIntercept.ApplyTranslation(ultraExplorerBar1.Groups[1].Text);
      }

      mDocumentType = aDocumentType;
      _DSC = aDSC;
    }

    // v10.1
    public TemplatePickerItem Initialize()
    {
      ReportTemplate rt = new ReportTemplate();
      rt = (ReportTemplate)RISDataStore.getInstance().getLookupTable(rt.DataSetName);

      string OrgHeirToGet = string.Empty;
      Modality.MODALITYRow wMODALITYRow = null;

      // Only the first PPS row is considered; without a modality key, no organization clause is
      // added to any filter.
      if (!_DSC.ppsDetail.PPS[0].IsMODALITY_KEYNull())
      {
        Modality modality = new Modality();
        modality = (Modality)RISDataStore.getInstance().getLookupTable(modality.DataSetName);
        wMODALITYRow = modality.MODALITY.FindByMODALITY_KEY(_DSC.ppsDetail.PPS[0].MODALITY_KEY);
        // The result is placed inside an "in (...)" clause, so it is used as a list of
        // organization keys.
        OrgHeirToGet = OrganizationStructureHelper.GetOrgHeirarchyFromSon(wMODALITYRow.ORG_STRUCTURE_KEY);
      }

      // The PPS code is preferred; the first SPS row's code is used only when the PPS has none.
      Decimal LookupSPSCode = _DSC.ppsDetail.PPS[0].IsPPS_CODE_KEYNull() ? _DSC.spsDetail.SPS[0].SPS_CODE_KEY : _DSC.ppsDetail.PPS[0].PPS_CODE_KEY;

      if (!_DSC.spsDetail.REQUESTED_PROCEDURE[0].IsSTUDY_SERIES_KEYNull())
      {
        // Loads the study series row whose description later prefixes every series entry.
        RISDataStore.getInstance().getLookupTable(wStudySeriesDS,
              wStudySeriesDS.STUDY_SERIES, Datastore.DSDetails.StudySeries.STUDY_SERIES.STUDY_SERIES_KEYColumn,
              _DSC.spsDetail.REQUESTED_PROCEDURE[0].STUDY_SERIES_KEY);

        Document doc = new Document();
        // Fills doc for this series key; the DOCUMENT rows selected below are read from doc, not
        // from dsDocument.
        RISDataStore.getInstance().getLookupTable(doc, dsDocument.DOCUMENT_X_STUDY_SERIES,
              dsDocument.DOCUMENT_X_STUDY_SERIES.STUDY_SERIES_KEYColumn,
              _DSC.spsDetail.REQUESTED_PROCEDURE[0].STUDY_SERIES_KEY);

        string csFilter = dsDocument.DOCUMENT.DOCUMENT_TYPE_KEYColumn.ColumnName + " in (" + mDocumentType + ") AND " +
          dsDocument.DOCUMENT.ACTIVEColumn.ColumnName + " = 'Y'";
        if (wMODALITYRow != null)
        {
          // The configuration flag chooses between matching any key in the organization hierarchy
          // and matching the modality's own organization key exactly.
          if (((SystemConfiguration)GUIConfiguration.getInstance()).IncludeOrgStructureHeirarchyInTemplates)
          {
            csFilter += " AND " + dsDocument.DOCUMENT.ORG_STRUCTURE_KEYColumn.ColumnName + " in (" + OrgHeirToGet + ")";
          }
          else
          {
            csFilter += " AND " + dsDocument.DOCUMENT.ORG_STRUCTURE_KEYColumn.ColumnName + " = " + wMODALITYRow.ORG_STRUCTURE_KEY;
          }
        }
        wSeriesDocumentsRows = (Document.DOCUMENTRow[])
          doc.DOCUMENT.Select(csFilter);

        // Anything but exactly one match, including several, triggers a retry that also accepts
        // documents with a null organization key.
        if (wSeriesDocumentsRows.Length != 1)
        {
          csFilter = dsDocument.DOCUMENT.DOCUMENT_TYPE_KEYColumn.ColumnName + " in (" + mDocumentType + ") AND " +
            dsDocument.DOCUMENT.ACTIVEColumn.ColumnName + " = 'Y'";
          if (wMODALITYRow != null)
          {
            if (((SystemConfiguration)GUIConfiguration.getInstance()).IncludeOrgStructureHeirarchyInTemplates)
            {
              csFilter += " AND (" + dsDocument.DOCUMENT.ORG_STRUCTURE_KEYColumn.ColumnName + " in (" + OrgHeirToGet + ") OR " +
                dsDocument.DOCUMENT.ORG_STRUCTURE_KEYColumn.ColumnName + " is null)";
            }
            else
            {
              csFilter += " AND (" + dsDocument.DOCUMENT.ORG_STRUCTURE_KEYColumn.ColumnName + " = " + wMODALITYRow.ORG_STRUCTURE_KEY +
                " OR " + dsDocument.DOCUMENT.ORG_STRUCTURE_KEYColumn.ColumnName + " is null)";
            }
          }

          wSeriesDocumentsRows = (Document.DOCUMENTRow[])
            doc.DOCUMENT.Select(csFilter);
        }
      }

      // Runs when the series search was skipped or didn't give exactly one row; these rows load
      // into dsDocument, which the default-document lookup below searches too.
      if (wSeriesDocumentsRows.Length != 1)
      {
        RISDataStore.getInstance().getLookupTable(dsDocument, dsDocument.DOCUMENT_X_SPS_CODE,
          dsDocument.DOCUMENT_X_SPS_CODE.SPS_CODE_KEYColumn, LookupSPSCode);

        string csFilter = dsDocument.DOCUMENT.DOCUMENT_TYPE_KEYColumn.ColumnName + " in (" + mDocumentType + ") AND " +
          dsDocument.DOCUMENT.ACTIVEColumn.ColumnName + " = 'Y'";
        if (wMODALITYRow != null)
        {
          if (((SystemConfiguration)GUIConfiguration.getInstance()).IncludeOrgStructureHeirarchyInTemplates)
          {
            csFilter += " AND " + dsDocument.DOCUMENT.ORG_STRUCTURE_KEYColumn.ColumnName + " in (" + OrgHeirToGet + ")";
          }
          else
          {
            csFilter += " AND " + dsDocument.DOCUMENT.ORG_STRUCTURE_KEYColumn.ColumnName + " = " + wMODALITYRow.ORG_STRUCTURE_KEY;
          }
        }
        wPPSDocumentsRows = (Document.DOCUMENTRow[])
          dsDocument.DOCUMENT.Select(csFilter);

        if (wPPSDocumentsRows.Length != 1)
        {
          csFilter = dsDocument.DOCUMENT.DOCUMENT_TYPE_KEYColumn.ColumnName + " in (" + mDocumentType + ") AND " +
            dsDocument.DOCUMENT.ACTIVEColumn.ColumnName + " = 'Y'";
          if (wMODALITYRow != null)
          {
            if (((SystemConfiguration)GUIConfiguration.getInstance()).IncludeOrgStructureHeirarchyInTemplates)
            {
              csFilter += " AND (" + dsDocument.DOCUMENT.ORG_STRUCTURE_KEYColumn.ColumnName + " in (" + OrgHeirToGet + ") OR " +
                dsDocument.DOCUMENT.ORG_STRUCTURE_KEYColumn.ColumnName + " is null)";
            }
            else
            {
              csFilter += " AND (" + dsDocument.DOCUMENT.ORG_STRUCTURE_KEYColumn.ColumnName + " = " + wMODALITYRow.ORG_STRUCTURE_KEY +
                " OR " + dsDocument.DOCUMENT.ORG_STRUCTURE_KEYColumn.ColumnName + " is null)";
            }
          }

          wPPSDocumentsRows = (Document.DOCUMENTRow[])
            dsDocument.DOCUMENT.Select(csFilter);
        }
      }
      // With one or no candidates the lists stay empty and the dialog is not shown.
      if (wPPSDocumentsRows.Length + wSeriesDocumentsRows.Length > 1)
      {
        RISDataStore.getInstance().loadLookupTable(_SPSCodes);

        foreach (Document.DOCUMENTRow wDocumentRow in wPPSDocumentsRows)
        {
          // Every PPS entry gets the same prefix; for example, code 12 with description "Chest"
          // gives "(12) Chest".
          string sSPS = _SPSCodes.SPS_CODE.FindBySPS_CODE_KEY(LookupSPSCode).DESCRIPTION;
          TemplatePickerItem Item = new TemplatePickerItem(wDocumentRow, "(" + LookupSPSCode + ") " + sSPS);
          lstPPSTemplates.Items.Add(Item);
        }
        foreach (Document.DOCUMENTRow wDocumentRow in wSeriesDocumentsRows)
        {
          // The prefix is the description of the first loaded study series row.
          TemplatePickerItem Item = new TemplatePickerItem(wDocumentRow, wStudySeriesDS.STUDY_SERIES[0].DESCRIPTION);
          lstSeriesTemplates.Items.Add(Item);
        }
        // Preselects the first entry of each list so OK works without clicking.
        if (lstPPSTemplates.Items.Count > 0)
          lstPPSTemplates.SelectedIndex = 0;
        if (lstSeriesTemplates.Items.Count > 0)
        {
          lstSeriesTemplates.SelectedIndex = 0;
          ultraExplorerBar1.Groups[0].Selected = true;
        }
        else
        {
          // With no series entries the Series group is hidden and the PPS group is selected,
          // because OK reads the list in the selected group.
          ultraExplorerBar1.Groups[0].Visible = false;
          ultraExplorerBar1.Groups[1].Selected = true;
        }
      }

      foreach (UltraExplorerBarGroup uebg in ultraExplorerBar1.Groups)
      {
        // Strips an earlier count before appending the new one, so "Series (3)" becomes "Series"
        // and then, for example, "Series (2)".
        if (uebg.Text.Contains("("))
          uebg.Text = uebg.Text.Remove(uebg.Text.IndexOf("(")).Trim();
        // Expects the first control in each group's container to be a ListBox.
        uebg.Text = uebg.Text + " (" + (uebg.Container.Controls[0] as ListBox).Items.Count.ToString() + ")";
      }

      if (SelectionsCount > 1)
      {
        StartPosition = FormStartPosition.CenterParent;
        // The tick count feeds perfLogger and the DateTime pair feeds RISPerformanceLogManager;
        // the second log is skipped on Cancel.
        int t1 = Environment.TickCount;
        DateTime dtStart = DateTime.Now;
        if (perfLogger.IsInfoEnabled) perfLogger.Info("ReportTemplatePicker ShowDialog started,0");
        DialogResult dr = this.ShowDialog(RISShellView.getInstance());
        int t2 = Environment.TickCount;
        DateTime dtEnd = DateTime.Now;
        if (perfLogger.IsInfoEnabled) perfLogger.Info("ReportTemplatePicker ShowDialog ended with DialogResult = " + dr.ToString() + "," + (t2 - t1));
        // The Close button, or Escape through CancelButton, returns null to the caller.
        if (dr == DialogResult.Cancel)
          return null;
        RISPerformanceLogManager.Log("Dialog - Template Picker", dtStart, dtEnd);
        return this.SelectedItem;
      }
      else
      {
        // With at most one candidate, a series row is preferred over a PPS row, and items are
        // built with no prefix.
        if (wSeriesDocumentsRows.Length != 0)
          return new TemplatePickerItem(wSeriesDocumentsRows[0], null);
        else if (wPPSDocumentsRows.Length != 0)
          return new TemplatePickerItem(wPPSDocumentsRows[0], null);
        else
        {
          // Falls back to the configured default document, first in the rows already loaded into
          // dsDocument and then by reloading dsDocument from the datastore with that key.
          Document.DOCUMENTRow wDocumentRow = dsDocument.DOCUMENT.FindByDOCUMENT_KEY(((SystemConfiguration)GUIConfiguration.getInstance()).DefaultDocumentKeyforDiagnosticReports);
          if (wDocumentRow != null)
            return new TemplatePickerItem(wDocumentRow, null);
          else
          {
            dsDocument = new Document();
            RISDataStore.getInstance().getLookupTable(dsDocument, dsDocument.DOCUMENT,
              dsDocument.DOCUMENT.DOCUMENT_KEYColumn,
              ((SystemConfiguration)GUIConfiguration.getInstance()).DefaultDocumentKeyforDiagnosticReports);
            // Exactly one row is accepted; any other count throws.
            if (dsDocument.DOCUMENT.Rows.Count == 1)
            {
              return new TemplatePickerItem(dsDocument.DOCUMENT[0], null);
            }
            else
            {
              throw new Exception("DefaultDocumentKeyforDiagnosticReports value points to a document that doesn't exist");
            }
          }
        }
      }
    }

    private void button1_Click(object sender, System.EventArgs e)
    {
      // Reads whichever list sits in the selected group; the button's DialogResult of OK ends the
      // modal dialog.
      ListBox list = ultraExplorerBar1.SelectedGroup.Container.Controls[0] as ListBox;
      if (list.SelectedIndex >= 0)
      {
        SelectedItem = list.SelectedItem as TemplatePickerItem;
      }
      Close();
    }

    private void lstTemplates_DoubleClick(object sender, System.EventArgs e)
    {
      ListBox list = sender as ListBox;
      if (list != null && list.SelectedIndex >= 0)
      {
        // Sets OK explicitly so Initialize returns SelectedItem rather than null.
        DialogResult = DialogResult.OK;
        SelectedItem = list.SelectedItem as TemplatePickerItem;
        Close();
      }
    }

    private void btnClose_Click(object sender, System.EventArgs e)
    {
      // Setting the result ends the modal dialog, so Initialize returns null.
      DialogResult = DialogResult.Cancel;
    }

    #region WinForms Designer

    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup1 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
      Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup2 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
      Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem1 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
      Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem2 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
      Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem3 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
      this.ultraExplorerBarContainerControl1 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarContainerControl();
      this.lstSeriesTemplates = new System.Windows.Forms.ListBox();
      this.ultraExplorerBarContainerControl2 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarContainerControl();
      this.lstPPSTemplates = new System.Windows.Forms.ListBox();
      this.btnOk = new System.Windows.Forms.Button();
      this.ultraExplorerBar1 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar();
      this.panel1 = new System.Windows.Forms.Panel();
      this.btnClose = new System.Windows.Forms.Button();
      this.ultraExplorerBarContainerControl1.SuspendLayout();
      this.ultraExplorerBarContainerControl2.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.ultraExplorerBar1)).BeginInit();
      this.ultraExplorerBar1.SuspendLayout();
      this.panel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // ultraExplorerBarContainerControl1
      // 
      this.ultraExplorerBarContainerControl1.Controls.Add(this.lstSeriesTemplates);
      this.ultraExplorerBarContainerControl1.Location = new System.Drawing.Point(6, 31);
      this.ultraExplorerBarContainerControl1.Name = "ultraExplorerBarContainerControl1";
      this.ultraExplorerBarContainerControl1.Size = new System.Drawing.Size(274, 172);
      this.ultraExplorerBarContainerControl1.TabIndex = 0;
      // 
      // lstSeriesTemplates
      // 
      this.lstSeriesTemplates.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lstSeriesTemplates.FormattingEnabled = true;
      this.lstSeriesTemplates.HorizontalScrollbar = true;
      this.lstSeriesTemplates.Location = new System.Drawing.Point(0, 0);
      this.lstSeriesTemplates.Name = "lstSeriesTemplates";
      this.lstSeriesTemplates.Size = new System.Drawing.Size(274, 160);
      this.lstSeriesTemplates.TabIndex = 1;
      this.lstSeriesTemplates.DoubleClick += new System.EventHandler(this.lstTemplates_DoubleClick);
      // 
      // ultraExplorerBarContainerControl2
      // 
      this.ultraExplorerBarContainerControl2.Controls.Add(this.lstPPSTemplates);
      this.ultraExplorerBarContainerControl2.Location = new System.Drawing.Point(-10000, -10000);
      this.ultraExplorerBarContainerControl2.Name = "ultraExplorerBarContainerControl2";
      this.ultraExplorerBarContainerControl2.Size = new System.Drawing.Size(274, 172);
      this.ultraExplorerBarContainerControl2.TabIndex = 1;
      this.ultraExplorerBarContainerControl2.Visible = false;
      // 
      // lstPPSTemplates
      // 
      this.lstPPSTemplates.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lstPPSTemplates.FormattingEnabled = true;
      this.lstPPSTemplates.HorizontalScrollbar = true;
      this.lstPPSTemplates.Location = new System.Drawing.Point(0, 0);
      this.lstPPSTemplates.Name = "lstPPSTemplates";
      this.lstPPSTemplates.Size = new System.Drawing.Size(274, 160);
      this.lstPPSTemplates.TabIndex = 0;
      this.lstPPSTemplates.DoubleClick += new System.EventHandler(this.lstTemplates_DoubleClick);
      // 
      // btnOk
      // 
      this.btnOk.AccessibleName = "UI";
      this.btnOk.Anchor = System.Windows.Forms.AnchorStyles.Right;
      this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnOk.Location = new System.Drawing.Point(124, 3);
      this.btnOk.Name = "btnOk";
      this.btnOk.Size = new System.Drawing.Size(75, 23);
      this.btnOk.TabIndex = 1;
      this.btnOk.Text = "&OK";
      this.btnOk.UseVisualStyleBackColor = true;
      this.btnOk.Click += new System.EventHandler(this.button1_Click);
      // 
      // ultraExplorerBar1
      // 
      this.ultraExplorerBar1.AnimationEnabled = false;
      this.ultraExplorerBar1.AnimationSpeed = Infragistics.Win.UltraWinExplorerBar.AnimationSpeed.UltraFast;
      this.ultraExplorerBar1.Controls.Add(this.ultraExplorerBarContainerControl1);
      this.ultraExplorerBar1.Controls.Add(this.ultraExplorerBarContainerControl2);
      this.ultraExplorerBar1.Dock = System.Windows.Forms.DockStyle.Fill;
      ultraExplorerBarGroup1.Container = this.ultraExplorerBarContainerControl1;
      ultraExplorerBarGroup1.Key = "Series";
      ultraExplorerBarGroup1.Settings.Style = Infragistics.Win.UltraWinExplorerBar.GroupStyle.ControlContainer;
      ultraExplorerBarGroup1.Text = "Series";
      ultraExplorerBarGroup2.Container = this.ultraExplorerBarContainerControl2;
      ultraExplorerBarItem1.Text = "New Item";
      ultraExplorerBarItem2.Text = "New Item";
      ultraExplorerBarItem3.Text = "New Item";
      ultraExplorerBarGroup2.Items.AddRange(new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem[] {
            ultraExplorerBarItem1,
            ultraExplorerBarItem2,
            ultraExplorerBarItem3});
      ultraExplorerBarGroup2.Key = "PPS";
      ultraExplorerBarGroup2.Settings.Style = Infragistics.Win.UltraWinExplorerBar.GroupStyle.ControlContainer;
      ultraExplorerBarGroup2.Text = "Performed Procedure Steps";
      this.ultraExplorerBar1.Groups.AddRange(new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup[] {
            ultraExplorerBarGroup1,
            ultraExplorerBarGroup2});
      this.ultraExplorerBar1.GroupSettings.AllowDrag = Infragistics.Win.DefaultableBoolean.False;
      this.ultraExplorerBar1.GroupSettings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
      this.ultraExplorerBar1.GroupSettings.AllowItemDrop = Infragistics.Win.DefaultableBoolean.False;
      this.ultraExplorerBar1.Location = new System.Drawing.Point(0, 0);
      this.ultraExplorerBar1.Name = "ultraExplorerBar1";
      this.ultraExplorerBar1.NavigationAllowGroupReorder = false;
      this.ultraExplorerBar1.NavigationCurrentGroupAreaHeaderVisible = false;
      this.ultraExplorerBar1.Size = new System.Drawing.Size(286, 234);
      this.ultraExplorerBar1.Style = Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarStyle.Listbar;
      this.ultraExplorerBar1.TabIndex = 2;
      this.ultraExplorerBar1.UseOsThemes = Infragistics.Win.DefaultableBoolean.True;
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.btnClose);
      this.panel1.Controls.Add(this.btnOk);
      this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.panel1.Location = new System.Drawing.Point(0, 234);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(286, 28);
      this.panel1.TabIndex = 1;
      // 
      // btnClose
      // 
      this.btnClose.AccessibleName = "UI";
      this.btnClose.Anchor = System.Windows.Forms.AnchorStyles.Right;
      this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnClose.Location = new System.Drawing.Point(205, 2);
      this.btnClose.Name = "btnClose";
      this.btnClose.Size = new System.Drawing.Size(75, 23);
      this.btnClose.TabIndex = 2;
      this.btnClose.Text = "&Close";
      this.btnClose.UseVisualStyleBackColor = true;
      this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
      // 
      // ReportTemplatePicker
      // 
      this.AcceptButton = this.btnOk;
      this.AccessibleName = "UI";
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.CancelButton = this.btnClose;
      this.ClientSize = new System.Drawing.Size(286, 262);
      this.ControlBox = false;
      this.Controls.Add(this.ultraExplorerBar1);
      this.Controls.Add(this.panel1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ReportTemplatePicker";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Choose a report template";
      this.TopMost = true;
      this.Layout += new System.Windows.Forms.LayoutEventHandler(this.ReportTemplatePicker_Layout);
      this.ultraExplorerBarContainerControl1.ResumeLayout(false);
      this.ultraExplorerBarContainerControl2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.ultraExplorerBar1)).EndInit();
      this.ultraExplorerBar1.ResumeLayout(false);
      this.panel1.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion
  }

  /// <summary>
  /// List entry built from one DOCUMENT row, copying its document, auto text and template keys and
  /// looking up the template's name in the report template lookup table.
  /// </summary>
  public class TemplatePickerItem
  {
    public decimal _DocumentKey;
    public decimal _AutoTextKey;
    public decimal _TemplateKey;
    public string _TemplateName;
    public string _Description;
    public string _PrefixDescription;

    public TemplatePickerItem(Document.DOCUMENTRow wDocumentRow, string aPrefix)
    {
      ReportTemplate rt = new ReportTemplate();
      rt = (ReportTemplate)RISDataStore.getInstance().getLookupTable(rt.DataSetName);

      _DocumentKey = wDocumentRow.DOCUMENT_KEY;
      _AutoTextKey = wDocumentRow.AUTO_TEXT_KEY;
      _TemplateKey = wDocumentRow.REPORT_TEMPLATE_KEY;

      _TemplateName = rt.REPORT_TEMPLATE.FindByREPORT_TEMPLATE_KEY(_TemplateKey).NAME;
      // A null description becomes an empty string.
      _Description = (wDocumentRow.IsDESCRIPTIONNull() ? "" : wDocumentRow.DESCRIPTION);
      _PrefixDescription = aPrefix;
    }

    /// <summary>
    /// The ListBoxes display this text; for example, prefix "(12) Chest" and description "Standard"
    /// give "(12) Chest - Standard", and a null prefix gives " - Standard".
    /// </summary>
    public override System.String ToString()
    {
      return _PrefixDescription + " - " + _Description;
    }
  }
}
