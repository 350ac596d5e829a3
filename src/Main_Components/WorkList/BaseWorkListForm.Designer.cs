using System;

namespace Velneto.LandeTor.UI.Main_Components.WorkList
{
    partial class BaseWorkListForm
    {
        public Views.BaseWorkListControl WorkListControl
        {
            get
            {
                return mControl;
            }
            set
            {
                mControl = value;
            }
        }

        public static void setAllowCloses()
        {
            Velneto.LandeTor.Logging.Logger.Log(101021);
            foreach (BaseWorkListForm bawf in statWorklists)
            {
                bool allowClose = false;
                Views.RISShellView shell = Views.RISShellView.getInstance();
                if (shell.MdiChildren.Length > 0)
                {
                    if (shell.MdiChildren[0] != bawf)
                    {
                        allowClose = true;
                    }
                }
                else
                {
                    if (statWorklists.Count > 1)
                    {
                        allowClose = false;
                    }
                }
                bawf.AllowClose = allowClose;
            }
        }

        private Views.BaseWorkListControl mControl = null;
        private System.ComponentModel.IContainer components = null;

        public BaseWorkListForm()
        {
            if (Views.RISShellView.getInstance().MdiChildren.Length == 0)
            {
                mBlnNeverClose = true;
            }

            Logging.Logger.Log(101007, "Loading Started:" + DateTime.Now.TimeOfDay);

            InitializeComponent();
            lock (wLock)
            {
                statWorklists.Add(this);
                if (statWorklists.Count > 5)
                {
                    r2Lib.util.VSDebug.WriteLine("statWorklists lst grew: " + statWorklists.Count);
                }
            }
            setAllowCloses();

            Lib.util.EventHelper.RegisterEvent(this, "FormClosed",
                                               new System.Windows.Forms.FormClosedEventHandler(BaseWorkListForm_FormClosed));


            mControl = new Views.BaseWorkListControl();


            Lib.util.EventHelper.RegisterEvent(mControl, "OnRetrieveStarted",
                                               new EventHandler(mControl_OnRetrieveStarted));
            Lib.util.EventHelper.RegisterEvent(mControl,
                                               "OnRetrieveFinished",
                                               new EventHandler(mControl_OnRetrieveFinished));
            Lib.util.EventHelper.RegisterEvent(mControl.ultraGrid1, "AfterSelectChange",
                new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(ultraGrid1_AfterSelectChange));

            Lib.util.EventHelper.RegisterEvent(mControl, "OnControllerChanged", new EventHandler(mControl_OnControllerChanged));
            mControl.Dock = System.Windows.Forms.DockStyle.Fill;

            Controls.Add(mControl);

            Lib.util.EventHelper.RegisterEvent(this, "Activated",
                                               new EventHandler(BaseWorkListForm_Activated));
            Lib.util.EventHelper.RegisterEvent(this, "Deactivate",
                                               new EventHandler(BaseWorkListForm_Deactivated));
            Lib.util.EventHelper.RegisterEvent(this, "Layout",
                                               new System.Windows.Forms.LayoutEventHandler(BaseWorkListForm_Layout));
            this.AccessibleDescription = "localized";
            Logging.Logger.Log(101007, "Loading Finished:" + DateTime.Now.TimeOfDay);
            this.Load += new EventHandler(BaseWorkListForm_Load);
        }

        private void BaseWorkListForm_Load(object sender, EventArgs e)
        {
        }


        
        private void BaseWorkListForm_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
        {
            Logging.Logger.Log(101011);
            System.Windows.Forms.Form frm = sender as System.Windows.Forms.Form;
            if (frm != null && frm.Visible)
            {
                Lib.util.EventHelper.UnRegisterEvent(this, "Layout",
                                                     new System.Windows.Forms.LayoutEventHandler(BaseWorkListForm_Layout));
                r2Common.Login.AuthorizationManager.Register(frm);
            }
        }

        private void BaseWorkListForm_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
                Logging.Logger.Log(101010);
                lock (wLock)
                {
                    if (statWorklists.Contains(this))
                    {
                        statWorklists.Remove(this);
                    }
                }
            setAllowCloses();
        }

        private void BaseWorkListForm_Activated(object sender, EventArgs e)
        {
            Logging.Logger.Log(101008);
            System.Windows.Forms.Control _this = (System.Windows.Forms.Control)sender;
            string _txt = _this.Text;
            WorkListControl.WLFormController = WorkListControl.Controller;
            if (WorkListControl.Controller is Controller.WorklistViewControllerForEmptyWorklist)
            {
                Views.RISShellView.getInstance().StopWorklistTimer();
            }
            else
            {
                Views.RISShellView.getInstance().ResetWorklistTimer(mControl.Controller.WLSpecKey);
            }
            if (!Views.RISShellView.getInstance().IsClosing)
            {
                Retrieve();

                mControl.ultraGrid1.Focus();
                if (Views.RISShellView.getInstance().reportingControl1 != null)
                {
                    if (Views.RISShellView.getInstance().mReportingReady)
                    {
                        Views.RISShellView.getInstance().reportingControl1.ChangeRecognizer("Command");
                    }
                    Views.RISShellView.getInstance().reportingControl1.SetWorklistMode(true);
                }
                WorkListControl.showRowCount();

                //Defect 83324:Grid does not have focus so Re activate it.
                WorkListControl.ultraGrid1.Focus();

                Main_Components.RISShell.NavigationBar.Navigator.Instance.registerContextMenu(
                    WorkListControl.ultraGrid1.ContextMenuStrip);
            }
        }

        private void BaseWorkListForm_Deactivated(object sender, EventArgs e)
        {
            Logging.Logger.Log(101009);
            if (Views.RISShellView.getInstance().reportingControl1 != null)

            {
                Views.RISShellView.getInstance().reportingControl1.SetWorklistMode(false);
            }
            Views.RISShellView.getInstance().StatusBarUpdate(string.Empty, 3, false);
            
        }

        /// <summary>
        /// public function that is called when a request from the RISShell comes in.
        /// </summary>
        public override bool MatchesRISShellRequest(object aCompareCriteria)
        {
            UI.Helpers.WorkListHelpers.IWorkListStrategy checkStrategy = null;
            if (aCompareCriteria is Controller.WorklistViewControllerForSiteWorklist || aCompareCriteria is Controller.WorklistViewControllerForPagedWorklist)
            {
                checkStrategy = aCompareCriteria as Controller.WorklistViewControllerForSiteWorklist;
            }
            else if (aCompareCriteria is Controller.WorklistViewControllerForMessageRecipient)
            {
                checkStrategy = aCompareCriteria as Controller.WorklistViewControllerForMessageRecipient;
            }
            else if (aCompareCriteria is Controller.WorklistViewControllerForConference)
            {
                checkStrategy = aCompareCriteria as Controller.WorklistViewControllerForConference;
            }
            else if (aCompareCriteria is Controller.WorklistViewControllerForConferenceScheduled)
            {
                checkStrategy = aCompareCriteria as Controller.WorklistViewControllerForConferenceScheduled;
            }
            else if (aCompareCriteria is Controller.WorklistViewControllerForReportSearchResults)
            {
                checkStrategy = aCompareCriteria as Controller.WorklistViewControllerForReportSearchResults;
            }
            else if (aCompareCriteria is Controller.WorklistViewControllerForQA)
            {
                checkStrategy = aCompareCriteria as Controller.WorklistViewControllerForQA;
            }
            UI.Helpers.WorkListHelpers.IWorkListStrategy thisStrategy = null;

            BaseWorkListForm thisForm = this;
            if (thisForm != null)
            {
                if (thisForm.WorkListControl.Controller is Controller.WorklistViewControllerForSiteWorklist || thisForm.WorkListControl.Controller is Controller.WorklistViewControllerForPagedWorklist)
                {
                    thisStrategy = thisForm.WorkListControl.Controller as Controller.WorklistViewControllerForSiteWorklist;
                }
                else if (thisForm.WorkListControl.Controller is Controller.WorklistViewControllerForMessageRecipient)
                {
                    thisStrategy = thisForm.WorkListControl.Controller as Controller.WorklistViewControllerForMessageRecipient;
                }
                else if (thisForm.WorkListControl.Controller is Controller.WorklistViewControllerForConference)
                {
                    thisStrategy = thisForm.WorkListControl.Controller as Controller.WorklistViewControllerForConference;
                }
                else if (thisForm.WorkListControl.Controller is Controller.WorklistViewControllerForConferenceScheduled)
                {
                    thisStrategy = thisForm.WorkListControl.Controller as Controller.WorklistViewControllerForConferenceScheduled;
                }
                else if (thisForm.WorkListControl.Controller is Controller.WorklistViewControllerForQA)
                {
                    thisStrategy = thisForm.WorkListControl.Controller as Controller.WorklistViewControllerForQA;
                }
            }
            if (thisStrategy == null || checkStrategy == null)
                return false;

            if (checkStrategy is Controller.WorklistViewControllerForSiteWorklist)
            {
                Controller.WorklistViewControllerForSiteWorklist compareCriteria = (Controller.WorklistViewControllerForSiteWorklist)checkStrategy;
                if (!compareCriteria.Reusable && RISName == aCompareCriteria.ToString())
                {
                    if (compareCriteria.Pageable && compareCriteria.FilterColumnName == string.Empty && compareCriteria.PageNumber == ((Controller.WorklistViewControllerForSiteWorklist)thisStrategy).PageNumber)
                    {
                        thisForm.WorkListControl.Controller = compareCriteria as Controller.WorklistViewControllerForSiteWorklist;
                        thisForm.Retrieve();
                        return true;
                    }
                    else if (!compareCriteria.Pageable && compareCriteria.FilterColumnName != string.Empty &&
                        ((Controller.WorklistViewControllerForSiteWorklist)thisStrategy).FilterColumnName.Equals(compareCriteria.FilterColumnName) && ((Controller.WorklistViewControllerForSiteWorklist)thisStrategy).FilterColumnValue.ToString().Equals(compareCriteria.FilterColumnValue.ToString()))
                    {
                        thisForm.WorkListControl.Controller = compareCriteria as Controller.WorklistViewControllerForSiteWorklist;
                        thisForm.Retrieve();
                        return true;
                    }
                    else if (compareCriteria.Pageable && compareCriteria.PageNumber == ((Controller.WorklistViewControllerForSiteWorklist)thisStrategy).PageNumber && compareCriteria.FilterColumnName != string.Empty &&
                        ((Controller.WorklistViewControllerForSiteWorklist)thisStrategy).FilterColumnName.Equals(compareCriteria.FilterColumnName) && ((Controller.WorklistViewControllerForSiteWorklist)thisStrategy).FilterColumnValue.ToString().Equals(compareCriteria.FilterColumnValue.ToString()))
                    {
                        thisForm.WorkListControl.Controller = compareCriteria as Controller.WorklistViewControllerForSiteWorklist;
                        thisForm.Retrieve();
                        return true;
                    }
                }
                else if (compareCriteria.Reusable && RISName == aCompareCriteria.ToString())
                {
                    if (compareCriteria.Pageable && compareCriteria.FilterColumnName == string.Empty )
                    {
                        thisForm.WorkListControl.Controller = compareCriteria as Controller.WorklistViewControllerForSiteWorklist;
                        thisForm.Retrieve();
                        return true;
                    }
                    else if (compareCriteria.FilterColumnName != string.Empty &&
                        ((Controller.WorklistViewControllerForSiteWorklist)thisStrategy).FilterColumnName.Equals(compareCriteria.FilterColumnName))
                    {
                        string temp =Velneto.LandeTor.r2Common.Utils.GUIConfiguration.getInstance().ExternalActivationPatientSearchToLoad;
                        if (temp.Equals(compareCriteria.ToString()))
                        {
                            BaseWorkListForm worklistform = new BaseWorkListForm();
                            worklistform.WorkListControl.Controller = compareCriteria as Controller.WorklistViewControllerForSiteWorklist;
                            System.Windows.Forms.BindingSource test = null;
                            test = worklistform.WorkListControl.Controller.Retrieve();
                            int recordCount = 0;
                            System.Data.DataSet amy = (System.Data.DataSet)test.DataSource;
                            foreach (System.Data.DataTable dataTable in amy.Tables)
                            {
                                recordCount += dataTable.Rows.Count;
                            }
                            lock (wLock)
                            {
                                statWorklists.Remove(worklistform);
                            }
                            worklistform.Dispose();
                            setAllowCloses();
                            if (recordCount == 0)
                            {
                                Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show("There is no patient history for this patient", "Vue RIS", System.Windows.Forms.MessageBoxButtons.OK);
                                return true;
                            }

                        }
                        thisForm.WorkListControl.Controller = compareCriteria as Controller.WorklistViewControllerForSiteWorklist;
                        //Defect #92485
                        thisForm.WorkListControl.WLFormController = compareCriteria;
                        thisForm.Retrieve();
                        return true;
                    }
                    else if (compareCriteria.FilterColumnName == string.Empty)
                    {
                        thisForm.WorkListControl.Controller = compareCriteria as Controller.WorklistViewControllerForSiteWorklist;
                        thisForm.Retrieve();
                        return true;
                    }
                }
                else
                {
                    return RISName == aCompareCriteria.ToString();
                }
            }
            else if (checkStrategy is Controller.WorklistViewControllerForMessageRecipient)
            {
                if (thisStrategy is Controller.WorklistViewControllerForMessageRecipient && ((Controller.WorklistViewControllerForMessageRecipient)thisStrategy).WorkListName == ((Controller.WorklistViewControllerForMessageRecipient)checkStrategy).WorkListName)
                {
                    thisForm.WorkListControl.Controller = (Controller.WorklistViewControllerForMessageRecipient)checkStrategy;
                    thisForm.Retrieve();
                    return true;
                }
            }
            else if (checkStrategy is Controller.WorklistViewControllerForConferenceScheduled && !(r2Common.Utils.GUIConfiguration.getInstance().MultipleTabsForPeriodicConferences))
            {
                if (thisStrategy is Controller.WorklistViewControllerForConferenceScheduled && ((Controller.WorklistViewControllerForConferenceScheduled)thisStrategy).ConferenceKey == ((Controller.WorklistViewControllerForConferenceScheduled)checkStrategy).ConferenceKey)
                {
                    thisForm.WorkListControl.Controller = (Controller.WorklistViewControllerForConferenceScheduled)checkStrategy;
                    thisForm.Retrieve();
                    return true;
                }
            }
            else
            { 
                if (!base.MatchesRISShellRequest(aCompareCriteria)) return false;
                return RISName == aCompareCriteria.ToString();
            }
            return false;
        }

        private void mControl_OnControllerChanged(object sender, EventArgs e)
        {
            Logging.Logger.Log(101016);
            this.Text = mControl.Controller.ToString();
            if (mControl.Controller != null)
            {
                this.Text = mControl.Controller.TabName;
            }
            //Setting the RISName and the NavbarTag to help ensure the following:
            //1) multple tabs of the same type do not exist for non-reusable tabs (i.e., QA for all sites)
            //2) the appropriate populated worklist is synced
            RISName = mControl.Controller.ToString();
            NavBarTag = mControl.Controller.NavBarTag;
        }

        void ultraGrid1_AfterSelectChange(object sender, Infragistics.Win.UltraWinGrid.AfterSelectChangeEventArgs e)
        {
        }

        /// <summary>
        /// Handler for the retrieve started.
        /// </summary>
        /// <param name="sender">The worklist control raising the event</param>
        /// <param name="e">standard event arguments</param>
        private void mControl_OnRetrieveStarted(object sender, EventArgs e)
        {
            Logging.Logger.Log(101018);
            //Make sure we are on the right thread.
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(mControl_OnRetrieveStarted), new object[] { sender, e });
            }
            else
                fireOnBusy();
        }

        /// <summary>
        /// Handler for the retrieve finished event.
        /// </summary>
        /// <param name="sender">The worklist control raising the event</param>
        /// <param name="e">standard event arguments</param>
        private void mControl_OnRetrieveFinished(object sender, EventArgs e)
        {
            var wlc = sender as Views.BaseWorkListControl;
            if (wlc != null && (wlc.IsDisposed || wlc.Disposing)) return;
            Logging.Logger.Log(101017);
            //Make sure we are on the right thread.
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(mControl_OnRetrieveFinished), new object[] { sender, e });
            }
            else
                fireOnReady();
        }

        public void ActivateSelectionForCurrentContext()
        {
            mControl.ultraGrid1_AfterSelectChange_1(null, null);


        }

        private void SetBaseSortOrder()
        {
            Logging.Logger.Log(103227);

            if (mControl.ultraGrid1.DisplayLayout.Bands[0].SortedColumns.Count == 0)
            {
                try
                {
                }
                catch
                {
                }
            }
            return;
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        public void Retrieve()
        {
            Logging.Logger.Log(101019);
            if (mControl != null)
            {
                mControl.myEventHandlerRefreshWorklist(this, null);
            }
        }


        public Main_Components.DataWindowViewers.RISContext CurrentContext
        {
            get
            {
                return mControl.CurrentContext;
            }
        }

        public void DeSelectGridRows(Main_Components.DataWindowViewers.RISContext[] aContextList)
        {

            System.Collections.Generic.List<Infragistics.Win.UltraWinGrid.UltraGridRow> selectedRows =
                new System.Collections.Generic.List<Infragistics.Win.UltraWinGrid.UltraGridRow>();
            foreach (Infragistics.Win.UltraWinGrid.UltraGridRow row in mControl.ultraGrid1.Selected.Rows)
            {
                selectedRows.Add(row);
            }

            foreach (Main_Components.DataWindowViewers.RISContext context in aContextList)
            {
                foreach (Infragistics.Win.UltraWinGrid.UltraGridRow selectedRow in selectedRows)
                {
                    decimal checkKey=0;
                    if (decimal.TryParse(selectedRow.Cells["SITE_WORKLIST_KEY"].Value.ToString(), out checkKey) && checkKey == context.SiteWorklistKey)
                    {
                        selectedRows.Remove(selectedRow);
                        mControl.RemoveWorklistKeyFromSelection(checkKey);
                        break;
                    }
                }
            }
            mControl.ultraGrid1.Selected.Rows.Clear();
            foreach (Infragistics.Win.UltraWinGrid.UltraGridRow row in selectedRows)
            {
                mControl.ultraGrid1.Selected.Rows.Add(row);
            }

        }

        public System.ComponentModel.IContainer Components { get { return components; } }

        protected override void Dispose(bool disposing)
        {
            Logging.Logger.Log(101006);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AccessibleName = "UI.WorkList.Open";
            // 
            // BaseWorkListForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(685, 454);
            this.Name = "BaseWorkListForm";
            this.ShowInTaskbar = false;
            this.Text = "BaseWorkListForm";
            this.ResumeLayout(false);

        }
        #endregion
        private static System.Collections.Generic.List<BaseWorkListForm> statWorklists = new System.Collections.Generic.List<BaseWorkListForm>();
        private static object wLock = new object();
    }
}
