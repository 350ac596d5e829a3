using System.ComponentModel;
using System.Windows.Forms;
using System;
using System.Xml.Serialization;
using System.Web.Services.Protocols;
using System.Resources;
using System.Runtime.Remoting.Messaging;
using System.Security.Permissions;
using Velneto.LandeTor.Datastore.WebReference;
using System.Reflection;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Infragistics.Win.Misc;
using System.Web.Services;
using log4net;
using System.ComponentModel.Design;
namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    public class ContextAwareFindingManualResolution : ContextAwareForm
    {
        #region RIS Properties
        /// <summary>
        /// This property will return a unique identifier for this type of work item
        /// </summary>
        public static readonly string FactoryIdentifier = "FindingManualResolution";
        #endregion

        #region Constructor & Dispose
        public ContextAwareFindingManualResolution()
        {
            InitializeComponent();
            mShowNavBar = false;

            NavBarTag = "Findings Manual Resolution";
            new Base.ButtonHelpers.RowLockHelper(btnResolve);
            new Base.ButtonHelpers.NextHelper(btnResolveNext, false, true, true, false, true);
            new WorkItems.ButtonHelpers.CloseOnAction(btnResolve);

        }

        private void ContextAwareFindingManualResolution_Activated(object sender, EventArgs e)
        {
            splitContainer2.SplitterDistance = 0;
            splitContainer2.SplitterDistance = splitContainer2.Size.Height;
            splitContainer2.IsSplitterFixed = true;
        }

        #endregion

        public override bool MatchesRISShellRequest(object aCompareCriteria, RISContext aContext)
        {
            System.Reflection.PropertyInfo propMatch = null;
            bool SPSMatch = true;

            if (this.ContextMember != "")
            {
                propMatch = typeof(RISContext).GetProperty(this.ContextMember);
            }

            if (propMatch != null)
            {
                SPSMatch = false;

                if (aContext != null)
                {
                    object CurrentValue = propMatch.GetValue(this.mContext, null);
                    object NewValue = propMatch.GetValue(aContext, null);
                    SPSMatch = CurrentValue.Equals(NewValue);
                }

                if (aContext != null)
                {
                    if (this.mContext.DSC.ppsDetail.LINKED_REPORT.Rows.Contains(aContext.PPSKEY))
                    {
                        SPSMatch = true;
                    }
                    else if (this.mContext.LinkedID != 0 && this.mContext.LinkedID == aContext.LinkedID)
                    {
                        SPSMatch = true; 
                    }
                    else
                    {
                        for (int i = 0; i < this.mContext.DSC.ppsDetail.LINKED_REPORT.Count; i++)
                        {
                            if (this.mContext.DSC.ppsDetail.LINKED_REPORT[i].RowState == System.Data.DataRowState.Added)
                            {
                                if (this.mContext.DSC.ppsDetail.LINKED_REPORT[i]["PPS_KEY", System.Data.DataRowVersion.Current].Equals(aContext.PPSKEY))
                                {
                                    SPSMatch = true;
                                    break;
                                }
                            }
                            else
                            {
                                if (this.mContext.DSC.ppsDetail.LINKED_REPORT[i]["PPS_KEY", System.Data.DataRowVersion.Original].Equals(aContext.PPSKEY))
                                {
                                    SPSMatch = true;
                                    break;
                                }
                            }
                        }
                    }

                }
            }

            return base.MatchesRISShellRequest(aCompareCriteria) && SPSMatch;
        }

        /// <summary>
        /// Invokes the web service method and marks the findings that were already resolved manually as selected.
        /// </summary>
        /// <returns>The data as filled into this window.</returns>
        public override DataSetContainer InvokeWSMethod(MethodInfo methodInfo, object obj)
        {
            DataSetContainer wsReturn = base.InvokeWSMethod(methodInfo, obj);
            if (wsReturn.findingDetail != null)
            {
                Datastore.WebReference.FindingResolution aFindingResolution = new Velneto.LandeTor.Datastore.WebReference.FindingResolution();
                Datastore.RISDataStore.getInstance().loadLookupTable(aFindingResolution);
                FindingResolution.FINDING_RESOLUTION_STATUSRow[] ManualResolutionRows = (FindingResolution.FINDING_RESOLUTION_STATUSRow[])aFindingResolution.FINDING_RESOLUTION_STATUS.Select("CODE = 'ResolvedManually'");

                if (ManualResolutionRows.Length == 0)
                {
                    Logging.Logger.Log(124125);
                    return wsReturn;

                }
                foreach (Datastore.WebReference.FindingDetail.FINDINGRow aRow in wsReturn.findingDetail.FINDING)
                {
                    if (!aRow.IsRESOLUTION_STATUS_KEYNull() && aRow.RESOLUTION_STATUS_KEY == ManualResolutionRows[0].FINDING_RESOLUTION_STATUS_KEY)
                    {
                        aRow.SELECTED = "Y";
                    }
                }
            }
            return wsReturn;
        }

        #region Windows Form Designer generated code
        private Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel btnCancel;
        private Infragistics.Win.Misc.UltraPopupControlContainer ultraPopupControlContainer1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer dataWindowContainer1;
        private UltraFlowLayoutManager ultraFlowLayoutManager1;
        private FlowLayoutPanel flowLayoutPanel1;
        private Panel panel1;
        private WebServiceActionButton btnResolveNext;
        private WebServiceActionButton btnResolve;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContextAwareFindingManualResolution));
            this.btnCancel = new Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel();
            this.ultraPopupControlContainer1 = new Infragistics.Win.Misc.UltraPopupControlContainer(this.components);
            this.btnResolveNext = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.btnResolve = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.dataWindowContainer1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.ultraFlowLayoutManager1 = new Infragistics.Win.Misc.UltraFlowLayoutManager(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraFlowLayoutManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleName = "UI.PPS.FindingManualResolution.Buttons.Close";
            this.btnCancel.ActionSucceeded = true;
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.AsyncSave = false;
            this.btnCancel.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.DisplayText = "&Close";
            this.btnCancel.Location = new System.Drawing.Point(741, 0);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(0);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.ParentContextForm = this;
            this.btnCancel.ParentControl = this;
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 7;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.dataWindowContainer1);
            this.splitContainer2.Panel2MinSize = 0;
            this.splitContainer2.Size = new System.Drawing.Size(816, 390);
            this.splitContainer2.SplitterDistance = 390;
            this.splitContainer2.TabIndex = 11;
            // 
            // dataWindowContainer1
            // 
            this.dataWindowContainer1.DataWindowName = "FindingManualResolution";
            this.dataWindowContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataWindowContainer1.HasChanges = false;
            this.dataWindowContainer1.Location = new System.Drawing.Point(0, 0);
            this.dataWindowContainer1.Name = "dataWindowContainer1";
            this.dataWindowContainer1.Size = new System.Drawing.Size(816, 199);
            this.dataWindowContainer1.TabIndex = 2;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Controls.Add(this.btnResolveNext);
            this.flowLayoutPanel1.Controls.Add(this.btnResolve);
            this.flowLayoutPanel1.Controls.Add(this.panel1);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 390);
            this.flowLayoutPanel1.MinimumSize = new System.Drawing.Size(500, 39);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(816, 59);
            this.flowLayoutPanel1.TabIndex = 3;
            // 
            // btnResolveNext
            // 
            this.btnResolveNext.AccessibleName = "UI.PPS.FindingManualResolution.Buttons.Resolve";
            this.btnResolveNext.ActionSucceeded = true;
            this.btnResolveNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnResolveNext.AsyncSave = true;
            this.btnResolveNext.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnResolveNext.BackgroundImage")));
            this.btnResolveNext.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnResolveNext.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnResolveNext.DisplayText = "";
            this.btnResolveNext.ForceSave = true;
            this.btnResolveNext.Location = new System.Drawing.Point(482, 0);
            this.btnResolveNext.Margin = new System.Windows.Forms.Padding(0);
            this.btnResolveNext.Name = "btnResolveNext";
            this.btnResolveNext.ParentContextForm = this;
            this.btnResolveNext.ParentControl = this;
            this.btnResolveNext.Size = new System.Drawing.Size(24, 25);
            this.btnResolveNext.TabIndex = 15;
            this.btnResolveNext.WebServiceMethod = "findingsManuallyResolved";
            // 
            // btnResolve
            // 
            this.btnResolve.AccessibleName = "UI.PPS.FindingManualResolution.Buttons.Resolve";
            this.btnResolve.ActionSucceeded = true;
            this.btnResolve.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnResolve.AsyncSave = false;
            this.btnResolve.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnResolve.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnResolve.DisplayText = "Resolve";
            this.btnResolve.ForceSave = true;
            this.btnResolve.Location = new System.Drawing.Point(407, 0);
            this.btnResolve.Margin = new System.Windows.Forms.Padding(0);
            this.btnResolve.Name = "btnResolve";
            this.btnResolve.ParentContextForm = this;
            this.btnResolve.ParentControl = this;
            this.btnResolve.Size = new System.Drawing.Size(75, 25);
            this.btnResolve.TabIndex = 14;
            this.btnResolve.WebServiceMethod = "findingsManuallyResolved";
            // 
            // panel1
            // 
            this.panel1.AutoSize = true;
            this.panel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel1.Location = new System.Drawing.Point(27, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(0, 0);
            this.panel1.TabIndex = 19;
            // 
            // ContextAwareFindingManualResolution
            // 
            this.AccessibleName = "UI.PPS.FindingManualResolution.OpenForm";
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(816, 449);
            this.ContextMember = "PPSKEY";
            this.Controls.Add(this.splitContainer2);
            this.Controls.Add(this.flowLayoutPanel1);
            this.IsDictationRequired = true;
            this.IsWordRequired = true;
            this.Name = "ContextAwareFindingManualResolution";
            this.Text = "Manual Resolution";
            this.WebServiceMethod = "getFindingsForManualResolution";
            this.Activated += new System.EventHandler(this.ContextAwareFindingManualResolution_Activated);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.Panel2.PerformLayout();
            this.splitContainer2.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraFlowLayoutManager1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
