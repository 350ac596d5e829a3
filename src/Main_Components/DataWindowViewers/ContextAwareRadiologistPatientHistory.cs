/*
 * Shows a patient history data window above a PDF report viewer in a horizontal split, with a
 * button that opens scanned documents in a WPF window. Each context change retitles the form and
 * enables that button only if the patient has a scan for the current order. The splitter position
 * is kept in user preferences as a ratio of the container height. Resize and tab-change handlers
 * apply that ratio, or collapse the top pane on the report tab, and splitter moves made by the
 * user save a new ratio.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Lib.LogWriter;
using LogManager = Velneto.LandeTor.Lib.LogWriter.LogManager;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.r2Common.Scanning;
using Velneto.LandeTor.r2Common.Scanning.NewScanDocViewer.View;
using Velneto.LandeTor.r2Common.Scanning.NewScanDocViewer.ViewModel;
using Velneto.LandeTor.UI.Views;
using Infragistics.Win.Misc;
using System.Data;
using Velneto.LandeTor.r2Common.ControlIntercept;
using System.Windows.Interop;
using log4net;


namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    /// <summary>
    /// Summary description for ContextAwareRadiologistPatientHistory.
    /// </summary>
    public class ContextAwareRadiologistPatientHistory : ContextAwareForm
    {
        public static readonly string FactoryIdentifier = "PatientHistory";
        /// <summary>
        /// Logger under the RISActions category; the scan button writes its start line and elapsed
        /// time to it.
        /// </summary>
        public static readonly ILog perfLogger = LogManager.GetCachedLogger("RISActions");
        private Cancel cancel1;
        private ContextAwareDWContainer dataWindowContainer1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button button1;
        private Infragistics.Win.Misc.UltraButton btnViewScans;
        private ContextAwarePDFViewer contextAwarePDFViewer1;
        private SplitContainer splitContainer2;
        private Panel panel1;
        private Panel panel2;
        /// <summary>
        /// True only while this class assigns SplitterDistance itself, telling
        /// splitContainer2_SplitterMoved not to store that position as a user preference.
        /// </summary>
        private bool mIgnoreSplitterReportTab = false;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// InitializeComponent must run before the registrations below, because they attach to
        /// splitContainer2 and dataWindowContainer1.mDWCC, which it creates.
        /// </summary>
        public ContextAwareRadiologistPatientHistory()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            NavBarTag = "PatientHistory";
            EventHelper.RegisterEvent(this, "OnContextChanged", new ContextChanged(ContextAwareRadiologistPatientHistory_OnContextChanged));
            EventHelper.RegisterEvent(this, "Deactivate", new EventHandler(ContextAwareRadiologistPatientHistory_Deactivate));
            EventHelper.RegisterEvent(splitContainer2, "SizeChanged", new EventHandler(splitContainer2_SizeChanged));
            EventHelper.RegisterEvent(dataWindowContainer1.mDWCC, "TabChanged", new EventHandler(mDWCC_TabChanged));
        }

        #region Window Events

        private void ContextAwareRadiologistPatientHistory_Deactivate(object sender, EventArgs e)
        {
            // Repeats the constructor's registration of the size and tab handlers each time the
            // form is deactivated.
            EventHelper.RegisterEvent(splitContainer2, "SizeChanged", new EventHandler(splitContainer2_SizeChanged));
            EventHelper.RegisterEvent(dataWindowContainer1.mDWCC, "TabChanged", new EventHandler(mDWCC_TabChanged));
        }

        private void ContextAwareRadiologistPatientHistory_OnContextChanged(RISContext aContext)
        {
            string s = GUIIntercept.ApplyTranslation("Viewer: {0}");
            this.Text = String.Format(s, CurrentContext.PatientIdentifier);

            //Determine if need to enable previous patient scan button
            int scanCount = 0;
            // Patient and order come from the shell's current context here, while the title above
            // uses this form's CurrentContext.
            ScanDocumentList sdl = RISDataStore.getInstance().getScanDocumentListByPersonKey(RISShellView.getInstance().CurrentContext.PatientPK);
            if (sdl.SCAN_DOCUMENT.Rows.Count > 0)
            {
                foreach (ScanDocumentList.SCAN_DOCUMENTRow sd in sdl.SCAN_DOCUMENT.Rows)
                {
                    // The null check comes first because reading ORDER_KEY from a typed row whose
                    // value is null throws. Example: three rows, two with the current order key
                    // and one with none, give scanCount 2, which enables the button; zero or an
                    // empty list disables it.
                    if (!sd.IsORDER_KEYNull() && sd.ORDER_KEY == RISShellView.getInstance().CurrentContext.OrderID)
                    {
                        scanCount++;
                    }

                }
            }
            if (scanCount > 0)
            {
                btnViewScans.Enabled = true;
            }
            else
            {
                btnViewScans.Enabled = false;
            }
        }
        #endregion

        #region Control Events

        private void btnViewScans_Click(object sender, System.EventArgs e)
        {
            // TickCount is in milliseconds, so the end log line gives the time spent building and
            // showing the viewer, not how long it stays open.
            int startTick = System.Environment.TickCount;
            if (perfLogger.IsInfoEnabled) perfLogger.Info("Scanning - Start View Scan click,0");
            List<decimal> bpList = new List<decimal>();
            // With no SPS detail the list stays empty, so the viewer gets no body-part IDs.
            if (CurrentContext.DSC.spsDetail != null)
            {
                bpList = new List<decimal>(from spsRow in CurrentContext.DSC.spsDetail.SPS.AsEnumerable()
                                           select spsRow.Field<decimal>("SPS_ID"));
            }
            // Relies on orderDetail having at least one ORDERS row, since index 0 is read here and
            // below.
            ScanDocViewModel DCVM = new ScanDocViewModel(CurrentContext.DSC.patientDetail,
                                                    CurrentContext.DSC.scanDocumentList,
                                                    CurrentContext.DSC.scanDocumentDetail,
                                                    CurrentContext.DSC.orderDetail.ORDERS[0].ORDER_KEY,
                                                    bpList,
                                                    ScanDocTypeHelper.GetBodyPartsListBySPSTable(CurrentContext.DSC.spsDetail),
                                                    false,
                                                    CurrentContext.DSC.orderDetail,
                                                    CurrentContext.DSC.spsDetail);

            // A single SPS ID is passed as the body part to show, and none or several pass 0.
            // Example: [12] passes 12, while [12, 15] passes 0.
            DCVM.DisplaySpecificScanDocType(
                                    CurrentContext.DSC.orderDetail.ORDERS[0].ORDER_KEY,
                                    bpList.Count == 1 ? bpList[0] : 0,
                                    GUIConfiguration.getInstance().ScannedOrderDocumentTypeKey);

            NewScanDocViewerWPF viewer = new NewScanDocViewerWPF(DCVM);
            WindowInteropHelper wih = new WindowInteropHelper(viewer);
            // Owning the WPF viewer by the shell window keeps it above the shell; Show is
            // non-modal, so the handler returns at once.
            wih.Owner = RISShellView.getInstance().Handle;
            viewer.Show();
            int endTick = System.Environment.TickCount;
            if (perfLogger.IsInfoEnabled) perfLogger.Info(String.Format("Scanning - End View Scan click,{0}", endTick - startTick));
        }

        private void splitContainer2_Resize(object sender, EventArgs e)
        {
            if (dataWindowContainer1 != null
                    && dataWindowContainer1.mDWCC != null)
            {
                // Reaches three levels into mDWCC's first children, so it depends on that nesting
                // and throws if any level has no child.
                Control c = dataWindowContainer1.mDWCC.Controls[0].Controls[0].Controls[0];
                if (c is MnemonicTabControl)
                {
                    if (((MnemonicTabControl)c).SelectedTab != null)
                    {
                        // When the selected tab's text contains the configured report tab name,
                        // the top pane collapses to 0 and the stored ratio is left unchanged.
                        if (((MnemonicTabControl)c).SelectedTab.Text.IndexOf(GUIConfiguration.getInstance().ReportDataWindowTabName) > -1)
                        {
                            // The flag wraps the assignment so the SplitterMoved event it can
                            // raise is not saved as a preference.
                            mIgnoreSplitterReportTab = true;
                            splitContainer2.SplitterDistance = 0;
                            mIgnoreSplitterReportTab = false;
                            return;
                        }
                    }
                }
            }

            double UD_RatioDoubleValue = UserPreferenceContainer.getInstance().RadiologistDatawindowHeight;
            // The unrounded product is compared with the integer distance. Example: ratio 0.4 and
            // height 449 give 179.6, which matches no int, so the distance is set to 179 after
            // truncation.
            if (UD_RatioDoubleValue * splitContainer2.Size.Height != splitContainer2.SplitterDistance)
            {
                mIgnoreSplitterReportTab = true;
                splitContainer2.SplitterDistance = (int)(UD_RatioDoubleValue * splitContainer2.Size.Height);
                mIgnoreSplitterReportTab = false;
            }
        }

        private void splitContainer2_SizeChanged(object sender, EventArgs e)
        {
            if (splitContainer2.SplitterDistance > splitContainer2.Height)
            {
                // Clamps a distance larger than the shrunken height so the bottom pane keeps
                // Panel2MinSize (50). Example: height 300 and distance 320 give 250.
                splitContainer2.SplitterDistance = splitContainer2.Height - splitContainer2.Panel2MinSize;
            }
        }

        private void splitContainer2_SplitterMoved(object sender, SplitterEventArgs e)
        {
            double UD_RatioDoubleValue = UserPreferenceContainer.getInstance().RadiologistDatawindowHeight;
            // Saves only positions this class did not set itself, and only when they differ from
            // the stored ratio times the height.
            if (!mIgnoreSplitterReportTab
                    && UD_RatioDoubleValue * this.splitContainer2.Size.Height != this.splitContainer2.SplitterDistance)
            {
                // Example: distance 180 in a height of 450 stores 0.4.
                UD_RatioDoubleValue = (double)splitContainer2.SplitterDistance / (double)splitContainer2.Size.Height;
                UserPreferenceContainer.getInstance().RadiologistDatawindowHeight = UD_RatioDoubleValue;
            }
        }

        #endregion

        #region Form Events

        private void mDWCC_TabChanged(object sender, EventArgs e)
        {
            // Reapplies the layout on every tab switch, collapsing the top pane on the report tab
            // and restoring the ratio on the others.
            splitContainer2_Resize(sender, null);
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The data window fills the top pane. The bottom pane holds the PDF viewer with a button
        /// bar docked beneath it, where right-to-left flow puts Close to the right of View Scans.
        /// Panel1 is the fixed panel, so when the container grows the extra height goes to the
        /// bottom pane.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            this.cancel1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.dataWindowContainer1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnViewScans = new Infragistics.Win.Misc.UltraButton();
            this.button1 = new System.Windows.Forms.Button();
            this.contextAwarePDFViewer1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwarePDFViewer();
            this.flowLayoutPanel1.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // cancel1
            // 
            this.cancel1.AccessibleName = "";
            this.cancel1.ActionSucceeded = true;
            this.cancel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cancel1.AsyncSave = false;
            this.cancel1.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.cancel1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.cancel1.DisplayText = "&Close";
            this.cancel1.Location = new System.Drawing.Point(237, 3);
            this.cancel1.Name = "cancel1";
            this.cancel1.ParentContextForm = null;
            this.cancel1.ParentControl = null;
            this.cancel1.Size = new System.Drawing.Size(75, 25);
            this.cancel1.TabIndex = 13;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer2.Resize += new System.EventHandler(this.splitContainer2_Resize);
            this.splitContainer2.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitContainer2_SplitterMoved);
            this.splitContainer2.Panel1.Controls.Add(this.dataWindowContainer1);
            this.splitContainer2.Panel2.Controls.Add(this.panel1);
            this.splitContainer2.Panel2.Controls.Add(this.contextAwarePDFViewer1);
            this.splitContainer2.Panel2MinSize = 50;
            this.splitContainer2.Size = new System.Drawing.Size(816, 449);
            this.splitContainer2.SplitterDistance = 199;
            this.splitContainer2.TabIndex = 11;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.flowLayoutPanel1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 210);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(816, 36);
            this.panel1.TabIndex = 20;
            // 
            // panel2
            // 
            this.panel2.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(306, 36);
            this.panel2.TabIndex = 5;
            // 
            // dataWindowContainer1
            // 
            this.dataWindowContainer1.DataWindowName = "RaiologistPatientHistory";
            this.dataWindowContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataWindowContainer1.HasChanges = false;
            this.dataWindowContainer1.Location = new System.Drawing.Point(0, 0);
            this.dataWindowContainer1.Name = "dataWindowContainer1";
            this.dataWindowContainer1.Size = new System.Drawing.Size(315, 219);
            this.dataWindowContainer1.TabIndex = 21;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.cancel1);
            this.flowLayoutPanel1.Controls.Add(this.btnViewScans);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 219);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(315, 31);
            this.flowLayoutPanel1.TabIndex = 23;
            // 
            // btnViewScans
            // 
            this.btnViewScans.AccessibleName = "UI.PPS.Diagnose.ViewResult.ViewScansButton";
            this.btnViewScans.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            appearance1.ForeColor = System.Drawing.Color.Black;
            this.btnViewScans.Appearance = appearance1;
            this.btnViewScans.Location = new System.Drawing.Point(155, 3);
            this.btnViewScans.Name = "btnViewScans";
            this.btnViewScans.Size = new System.Drawing.Size(76, 25);
            this.btnViewScans.TabIndex = 14;
            this.btnViewScans.Text = "View Scans";
            this.btnViewScans.Click += new System.EventHandler(this.btnViewScans_Click);
            // 
            // contextAwarePDFViewer1
            // 
            this.contextAwarePDFViewer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.contextAwarePDFViewer1.Location = new System.Drawing.Point(0, 0);
            this.contextAwarePDFViewer1.Name = "contextAwarePDFViewer1";
            this.contextAwarePDFViewer1.ParentContextForm = null;
            this.contextAwarePDFViewer1.ParentControl = null;
            this.contextAwarePDFViewer1.Size = new System.Drawing.Size(816, 246);
            this.contextAwarePDFViewer1.TabIndex = 19;
            // 
            // ContextAwareRadiologistPatientHistory
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(315, 250);
            this.ContextMember = "PPSKEY";
            this.Controls.Add(this.splitContainer2);
            this.Name = "ContextAwareRadiologistPatientHistory";
            this.Text = "ContextAwarePatientHistory";
            this.WebServiceMethod = "getReportAsPDF";
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.Panel2.PerformLayout();
            this.splitContainer2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
