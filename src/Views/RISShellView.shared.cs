/*
 * Implements part of the shell's MDI main window: finding, showing, reordering and closing tabs,
 * turning scanner keystrokes into worklist row selection, switching logoff controls, updating the
 * status bar, and raising refresh events from timers. Keys from a global key hook accumulate in
 * mBarcodeScannerInput while mInputTimer runs. A one-off timer from ProcessBarcodeScan then either
 * matches that buffer against a worklist grid column or runs a patient search. Callers fill the
 * shared CurrentContext before running shell actions that pull their context from the shell.
 * tabExists compares each open form against that context, so an existing tab is reused instead of
 * opened twice. Closing runs in two phases: non-worklist tabs first, then the remaining children.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Diagnostics;
using Infragistics.Win;
using Infragistics.Win.IGControls;
using Infragistics.Win.UltraWinTabbedMdi;

using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.DataWindow.FormDesigner.Forms;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.RISShortcuts;
using Velneto.LandeTor.UI.Main_Components;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.RISShell;
using Velneto.LandeTor.UI.Main_Components.RISShell.NavigationBar;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Velneto.LandeTor.UI.Main_Components.Scheduling;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Views.ViewHelpers.WorkListViewHelpers;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.WorkListIndicators;
using Velneto.LandeTor.Logging.KnownLogCodeRegistry;

namespace Velneto.LandeTor.UI.Views
{
    public partial class RISShellView : RISForm, IComponents
    {
        /// <summary>
        /// Fills the shared CurrentContext from an appointment's SPS ID and then runs the action
        /// that focuses or creates the UpdateSchedule tab with context pulled from the shell.
        /// </summary>
        public void AppointmentCalendarCtr_EditAppointmentClick(decimal spsId)
        {
            // A context is created only on first use; an existing one is reused and its fields are
            // overwritten.
            if (CurrentContext == null)
            {
                CurrentContext = new RISContext();
            }

            CurrentContext.SPSID = spsId;
            CurrentContext.StatusKey = ((SystemConfiguration)GUIConfiguration.getInstance()).ScheduledStatusKey;

            // SPSID and StatusKey are written before this lookup, so after a failure the context
            // holds the new SPS ID while SiteWorklistKey keeps its previous value.
            try
            {
                // On ArgumentException the message is shown and no rescheduling tab is
                // opened.
                CurrentContext.SiteWorklistKey = RISDataStore.getInstance().getSiteWorklistKeyFromSPSID(spsId);
            }
            catch (ArgumentException)
            {
                MessageBoxCS.Show("Unable to reschedule this appointment.");
                return;
            }

            // Cleared so that no row from an earlier worklist selection travels with the SPS-based
            // keys.
            CurrentContext.WorklistRow = null;

            // Needed for Appointment Calendar to enable show others in calendar when create class has been created.
            AppointmentCalendarCtr.CurrentSPSIdContext = spsId;

            // need to cleanup the spsid after the rescheduling tab is created
            try
            {
                IShellAction lShellAction = ShellActionFactory.getAction("Action=TabFocusOrCreate;Tab=UpdateSchedule;PullContextFromShell=true");
                lShellAction.DoAction();
            }
            finally
            {
                // Runs in finally, so the calendar's SPS context returns to decimal.MinValue even
                // when the action throws.
                AppointmentCalendarCtr.CurrentSPSIdContext = decimal.MinValue;
            }
        }

        /// <summary>
        /// Collects possible scanner input, but only while a worklist tab is active and this shell
        /// is the active form. While mInputTimer runs, each valid character is appended and the
        /// timer is restarted, so the buffer keeps growing as long as keys arrive faster than its
        /// interval. Return is never appended. When the timer is idle, a valid character starts a
        /// new buffer.
        /// </summary>
        private void InterceptKeys_GlobalKeyUp(object sender, KeyEventArgs e)
        {
            if (ActiveMdiChild is BaseWorkListForm && (Form.ActiveForm == this))
            {
                if (mInputTimer.Enabled == true)
                {
                    if (e.KeyCode != Keys.Return)
                    {
                        // KeyValue is the Keys code, so Keys.A (65) becomes 'A' and letters arrive
                        // upper-case. Shift (16) maps to a control character and is rejected
                        // below.
                        char c = Convert.ToChar(e.KeyValue);
                        if (IsValidScanChar(c))
                        {
                            mBarcodeScannerInput += c.ToString();
                            // Stop followed by Start resets the countdown, so the interval is
                            // measured from the latest key.
                            mInputTimer.Stop();
                            mInputTimer.Start();
                        }
                    }
                }
                else
                {
                    char c = Convert.ToChar(e.KeyValue);

                    if (IsValidScanChar(c))
                    {
                        mInputTimer.Start();
                        // Replaces any leftover buffer instead of appending to it.
                        mBarcodeScannerInput = c.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Processes the collected buffer once and disposes the one-off timer that raised the tick
        /// on every path. It decides between discarding the buffer (filter row in use), matching a
        /// grid row (search box unmodified) and a patient search (search box modified).
        /// </summary>
        private void tmrProcessBarCodeScan_Tick(object sender, EventArgs e)
        {
            // An activated filter-row cell means the keys were filter text, so the buffer is
            // dropped.
            if (IsFilterMode())
            {
                ((Timer)sender).Stop();
                ((Timer)sender).Dispose();
                mBarcodeScannerInput = "";
                return;
            }

            // An unmodified toolbar search box means the keys did not go into it, so they are
            // handled as a scan.
            if (!ToolBarSearchBox.Modified)
            {
                ((Timer)sender).Dispose();
                // These early returns come after the timer is disposed and leave the buffer
                // unchanged.
                if (!(ActiveMdiChild is BaseWorkListForm)) return;
                bool doubleClick = UserPreferenceContainer.getInstance().PerformDoubleClickActionOnScan;
                string colName = UserPreferenceContainer.getInstance().BarcodeScanColumn;
                bool found = false;

                BaseWorkListControl baseWorkListControl = ((BaseWorkListForm)ActiveMdiChild).WorkListControl;
                if (baseWorkListControl == null) { return; }

                Infragistics.Win.UltraWinGrid.UltraGrid aGrid = baseWorkListControl.ultraGrid1;
                if (aGrid == null) { return; }

                // The column comes from the user's BarcodeScanColumn preference and is looked up
                // in band 0 only.
                if (!aGrid.DisplayLayout.Bands[0].Columns.Exists(colName))
                {
                    MessageBoxCS.Show(
                        string.Format(GUIIntercept.ApplyTranslation("Unable to find column {0}."), colName),
                        "Vue RIS",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    mBarcodeScannerInput = "";
                    return;
                }

                this.Cursor = Cursors.WaitCursor;
                aGrid.Focus();

                // The search starts just after the first selected row and wraps. With 5 rows and
                // row 3 selected it checks rows 4, 0, 1, 2, 3, so the selected row is checked
                // last. With no selection the index starts at -1 and rows 0 to 4 are checked.
                int index = aGrid.Selected.Rows.Count > 0 ? aGrid.Selected.Rows[0].Index : -1;
                for (int i = 0; i < aGrid.Rows.Count; i++)
                {
                    //make sure it cycles
                    index = (index + 1) % aGrid.Rows.Count;

                    // Both sides are upper-cased, so the match ignores case.
                    if (aGrid.Rows[index].Cells[colName].Value.ToString().ToUpper() == mBarcodeScannerInput.ToUpper())
                    {
                        // Clears the grid selection and the control's key list, so the matched row
                        // is the only selected row and its SITE_WORKLIST_KEY is the only entry in
                        // newSelectedWorklistKeys.
                        aGrid.Selected.Rows.Clear();
                        aGrid.ActiveRow = null;
                        baseWorkListControl.newSelectedWorklistKeys.Clear();

                        aGrid.Rows[index].Selected = true;
                        aGrid.ActiveRow = aGrid.Rows[index];
                        baseWorkListControl.newSelectedWorklistKeys.Add(decimal.Parse(aGrid.Rows[index].Cells["SITE_WORKLIST_KEY"].Value.ToString()));
                        found = true;

                        break;
                    }
                }

                if (found)
                {
                    // With the PerformDoubleClickActionOnScan preference on, the matched row is
                    // opened through the same shell action a double-click runs.
                    if (doubleClick)
                    {
                        //logic copied from BaseWorkListForm.ultraGrid1_DoubleClickRow()
                        IShellAction lShellAction = ShellActionFactory.getAction("Action=HandleBaseWorklistDoubleClick");
                        if (lShellAction != null)
                        {
                            lShellAction.DoAction();
                        }
                    }
                }
                else
                {
                    // The column name and the message format are both translated before the
                    // message names the scanned value and the tab's title.
                    string finalColName = GUIIntercept.ApplyTranslation(colName);
                    string format = GUIIntercept.ApplyTranslation("{0} '{1}' not found in '{2}'.");
                    MessageBoxCS.Show(
                        string.Format(format, finalColName, mBarcodeScannerInput, ((BaseWorkListForm)ActiveMdiChild).Text),
                        "Vue RIS",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                    // Returns focus to the shell once the message box closes.
                    this.Focus();
                }

                // The buffer and the cursor are reset on both the found and the not-found paths.
                mBarcodeScannerInput = "";
                this.Cursor = Cursors.Default;
            }
            else
            {
                //this is more of a filter than a barcode scan
                ((Timer)sender).Stop();
                // Text typed into the toolbar search box goes to the patient search instead of the
                // grid.
                invokePatientSearch();
                mBarcodeScannerInput = "";
                ((Timer)sender).Dispose();
            }
        }

        /// <summary>
        /// Returns true when any band-0 column has an activated cell in the grid's filter row,
        /// meaning keystrokes are going into the filter. Returns false when no worklist tab is
        /// active or when its control or grid is missing.
        /// </summary>
        private bool IsFilterMode()
        {
            bool retVal = false;
            if (ActiveMdiChild is BaseWorkListForm)
            {
                BaseWorkListControl baseWorkListControl = ((BaseWorkListForm)ActiveMdiChild).WorkListControl;
                if (baseWorkListControl == null) { return false; }

                Infragistics.Win.UltraWinGrid.UltraGrid aGrid = baseWorkListControl.ultraGrid1;
                if (aGrid == null) { return false; }

                // The enumerator is walked by hand and disposed in finally when it implements
                // IDisposable.
                var es = aGrid.DisplayLayout.Bands[0].Columns.GetEnumerator();
                try
                {
                    while (es.MoveNext())
                    {
                        var column = es.Current;
                        if(aGrid.Rows.FilterRow.Cells[column].Activated)
                        {
                            retVal = true;
                            break;
                        }
                    }
                }
                finally
                {
                    (es as IDisposable)?.Dispose();
                }
            }
            return retVal;
        }

        /// <summary>
        /// Each call creates its own timer. The tick handler disposes it, so each call processes
        /// the buffer exactly once, about 10 ms later.
        /// </summary>
        private void ProcessBarcodeScan()
        {
            Timer timer = new Timer();

            timer.Interval = 10;

            //timeout = slowest key press. When time is up, start processing
            timer.Tick += new EventHandler(tmrProcessBarCodeScan_Tick);
            timer.Start();
        }

        /// <summary>
        /// Accepts letters, digits, punctuation and symbols. Whitespace and control characters
        /// return false, so spaces and modifier keys never enter the buffer.
        /// </summary>
        private static bool IsValidScanChar(char aScannedChar)
        {
            bool lRetVal = false;

            lRetVal = (char.IsLetterOrDigit(aScannedChar) || char.IsPunctuation(aScannedChar) || char.IsSymbol(aScannedChar));
            return lRetVal;
        }

        /// <summary>
        /// Passes the current context, serialized by ToXML, to ShowStudyEvent subscribers. Does
        /// nothing when none are attached.
        /// </summary>
        public void RaiseShowPacsStudyEvent()
        {
            if (ShowStudyEvent != null)
                ShowStudyEvent(this.CurrentContext.ToXML);
        }

        /// <summary>
        /// Runs the Word dependency check and records today's date under "LastWordCheck" in the
        /// simple cache, but only when Word is reported as installed afterwards.
        /// </summary>
        private void MSWordCheckStartsWord()
        {
            WordProxyInf.WordProxyFactory.DependencyCheck(); //Validate Word is available.

            if (getInstance().IsWordInstalled)
            {
                CacheImplementation.SimpleCache.getInstance()["LastWordCheck"] = DateTime.Today;
            }
        }

        /// <summary>
        /// Re-enables exit and logout in both the menu and the toolbar and lets the window close
        /// again.
        /// </summary>
        public void EnableLogoff()
        {
            MenuFileExitItem.Enabled = true;
            logoutToolStripMenuItem.Enabled = true;
            ultraToolbarsManager1.Tools["Exit"].SharedProps.Enabled = true;
            ultraToolbarsManager1.Tools["Logout"].SharedProps.Enabled = true;

            this.Closeable = true;
            // Reapplies the window styles so the changed Closeable value takes effect.
            this.UpdateStyles();
        }

        /// <summary>
        /// Every control here follows WorkstationLock.ExternallyControlled. When it is true,
        /// logout, locking, fast user switch, the idle timer and closing are turned off, and exit
        /// stays available only when multiple sessions are supported. When it is false, all of them
        /// are enabled.
        /// </summary>
        public void DisableLogoff()
        {
            MenuFileExitItem.Enabled = !WorkstationLock.ExternallyControlled || RisPacsCommunicationHelper.IsMultiSessionSupported;
            ultraToolbarsManager1.Tools["Exit"].SharedProps.Enabled = !WorkstationLock.ExternallyControlled || RisPacsCommunicationHelper.IsMultiSessionSupported;
            logoutToolStripMenuItem.Enabled = !WorkstationLock.ExternallyControlled;
            ultraToolbarsManager1.Tools["Logout"].SharedProps.Enabled = !WorkstationLock.ExternallyControlled;
            timerCheckIdle2.Enabled = !WorkstationLock.ExternallyControlled;

            lockWorkstationToolStripMenuItem.Enabled = !WorkstationLock.ExternallyControlled;
            ultraToolbarsManager1.Tools["Lock Workstation"].SharedProps.Enabled = !WorkstationLock.ExternallyControlled;

            fastUserSwitchToolStripMenuItem.Enabled = !WorkstationLock.ExternallyControlled;

            this.Closeable = !WorkstationLock.ExternallyControlled;
            this.UpdateStyles();

            // Passes the same flag to every open MainShell form.
            foreach (System.Windows.Forms.Form form in System.Windows.Forms.Application.OpenForms)
            {
                if (form is MainShell)
                {
                    (form as MainShell).SetExternallyControlled(WorkstationLock.ExternallyControlled);
                }
            }
        }

        /// <summary>
        /// Returns true when aForm is null or was disposed by Close. Returns false when the form is
        /// still alive, for example when a FormClosing handler cancelled the close.
        /// </summary>
        public bool closeTab(Form aForm)
        {
            if (aForm == null) return true;
            aForm.Close();
            if (aForm != null && !aForm.IsDisposed)
            {
                return false;
            }
            else return true;
        }

        /// <summary>
        /// Closes non-worklist tabs first and then every remaining MDI child. The result reflects
        /// only the first phase.
        /// </summary>
        public bool closeAllTabs()
        {
            Logger.Log(RisTraceCodes.CloseAllTabsAuthorized);
            bool retVal = CloseAllContextawareForms();
            foreach (Form form in MdiChildren)
            {
                form.Close();
            }
            return retVal;
        }

        /// <summary>
        /// Closes every non-worklist MDI child and returns false at the first form that stays open.
        /// </summary>
        public bool CloseAllContextawareForms()
        {

            // Phase one closes the active tab repeatedly until the active tab is a worklist form
            // or no tab remains.
            for (Form activeForm = getActiveTabPage(); !(activeForm is BaseWorkListForm) && activeForm != null; activeForm = getActiveTabPage())
            {
                if (!closeTab(getActiveTabPage())) return false;
            }

            bool allClosed = false;
            Form needBeDisposed = null;
            // Phase two activates and closes each enabled, live non-worklist child. Passes repeat
            // while a pass closed anything and end on a pass that closes nothing. Disabled
            // children are passed over and stay open.
            do
            {
                allClosed = false;
                needBeDisposed = null;
                foreach (Form child in MdiChildren)
                {
                    if (!(child is BaseWorkListForm))
                    {
                        if (child.Enabled && !child.IsDisposed && !child.Disposing)
                        {
                            child.Activate();
                            if (!closeTab(child)) return false;
                            else allClosed = true;
                        }
                        else
                        {
                            needBeDisposed = child;
                        }
                    }
                }
            } while (allClosed);

            return true;
        }

        /// <summary>
        /// Shows the form only when it is both hidden and unfocused, then activates it and raises
        /// it when it is not focused.
        /// </summary>
        public void bringTabToForeground(RISForm aForm)
        {
            Logger.Log(RisTraceCodes.BringTabToForeground);
            if (!aForm.Visible)
                if (!aForm.Focused)
                {
                    aForm.Show();
                }
            if (!aForm.Focused)
            {
                // Mono brings an MDI child forward without activating it; the tab's Activated work must run.
                aForm.Activate();
                aForm.BringToFront();
            }
        }

        /// <summary>
        /// Finds the form by its position in MdiChildren and raises it without calling Activate. An
        /// index outside the array throws.
        /// </summary>
        public void bringTabToForeground(int nIndex)
        {
            RISForm aForm = (RISForm)this.MdiChildren.GetValue(nIndex);
            Logger.Log(RisTraceCodes.BringTabToForeground);
            if (!aForm.Visible)
                if (!aForm.Focused)
                {
                    aForm.Show();
                }
            if (!aForm.Focused)
            {
                aForm.BringToFront();
            }
        }

        public RISForm getActiveTabPage()
        {
            Logger.Log(RisTraceCodes.GetActiveTabPage);
            return ActiveMdiChild as RISForm;
        }

        /// <summary>
        /// A null form stands for the active tab. Returns the Index of that form's MdiTab.
        /// </summary>
        public int GetTabIndex(RISForm f)
        {
            if (f ==null)
            {
                f = (RISForm)ultraMdiManager.ActiveTab.Form;
            }
            return ultraMdiManager.TabFromForm(f).Index;
        }

        /// <summary>
        /// A null child means the active tab. MoveToGroup keeps the tab in its own group and only
        /// changes its position there.
        /// </summary>
        public Form SetTabIndex(int newIndex = -1, RISForm child = null)
        {
            MdiTab f = this.ultraMdiManager.ActiveTab;
            if (child !=null)
            {
                f = ultraMdiManager.TabFromForm(child);
            }
            if (newIndex != -1)
            {
                // The move happens only when newIndex is smaller than the number of open children;
                // -1 leaves the tab where it is. Either way the tab's form is returned.
                if (newIndex < this.MdiChildren.Length)
                {
                    f.MoveToGroup(f.TabGroup, newIndex);
                }
            }
            return f.Form;
        }

        /// <summary>
        /// Returns the first open tab that matches the criteria, or null. Context-aware forms
        /// compare against the chat context when one exists, else against the context list in
        /// multi-context mode, else against the single CurrentContext. Other RISForms compare on
        /// the criteria alone. aCompareCriteria must be non-null because ToString is called first.
        /// </summary>
        public RISForm tabExists(object aCompareCriteria)
        {
            Logger.Log(RisTraceCodes.TabExists, aCompareCriteria.ToString());
            RISForm rTab = null;
            RISForm TabPage = null;
            bool matchFound = false;
            for (int i = 0; i < MdiChildren.Length; i++)
            {
                try
                {
                    // A child that is not a RISForm throws InvalidCastException here; it is logged
                    // under its name and skipped.
                    TabPage = (RISForm)MdiChildren[i];
                    if (TabPage is ContextAwareForm && !TabPage.IsDisposed && !TabPage.Disposing)
                    {
                        if (HasChatContext)
                        {
                            matchFound = ((ContextAwareForm)TabPage).MatchesRISShellRequest(aCompareCriteria, ChatContext);
                        }
                        else
                        {
                            if (IsMultiContexts)
                            {
                                matchFound = ((ContextAwareForm)TabPage).MatchesRISShellRequest(aCompareCriteria, CurrentContexts);
                            }
                            else
                            {
                                matchFound = ((ContextAwareForm)TabPage).MatchesRISShellRequest(aCompareCriteria, CurrentContext);
                            }

                        }

                    }
                    else
                    {
                        matchFound = TabPage.MatchesRISShellRequest(aCompareCriteria);
                    }


                    if (matchFound)
                    {
                        Logger.Log(RisTraceCodes.TabAlreadyExists);
                        rTab = TabPage;
                        break;
                    }
                }
                catch (InvalidCastException ivcsexp)
                {
                    Logger.Log(RisTraceCodes.TabExistsInvalidCast, MdiChildren[i].Name);
                    Logger.Log(RisTraceCodes.ShellDSConfigExcep, "R2UI - RISShellView: tabExists - Stack Trace:" + ivcsexp.StackTrace);
                    //else IGNORE, other forms may exist
                }
            }
            Logger.Log(RisTraceCodes.TabDoesNotExist);
            return rTab;
        }

        /// <summary>
        /// True when some RISForm other than the active one is context-aware and shares the given
        /// context's PPSKEY. It is also true when the two share a LinkedID that is set, where 0,
        /// decimal.MinValue and -1 count as unset. So two tabs that both have LinkedID -1 do not
        /// match through it. Leaving out the active tab stops a tab from matching its own context.
        /// </summary>
        public bool AnotherTabExistsWithContext(RISContext rcCompareContext)
        {
            bool tabFound = false;
            for (int i = 0; i < MdiChildren.Length; i++)
            {
                Form form = MdiChildren[i];
                if (form is RISForm && !form.Equals(ActiveMdiChild))
                {
                    if (form is ContextAwareForm)
                    {
                        if (rcCompareContext.PPSKEY == ((ContextAwareForm)form).CurrentContext.PPSKEY || (rcCompareContext.LinkedID != 0 && rcCompareContext.LinkedID != decimal.MinValue && rcCompareContext.LinkedID != decimal.MinusOne && rcCompareContext.LinkedID == ((ContextAwareForm)form).CurrentContext.LinkedID))
                        {
                            tabFound = true;
                            break;
                        }
                    }
                }
            }
            return tabFound;
        }

        /// <summary>
        /// This function handles the opening of tabs and generates the inital query to populate the worklist
        /// </summary>
        public void showWorklistTab(IWorkListViewController aController, string text)
        {
            // Focuses an existing worklist tab for the controller, or builds, initializes and
            // shows a new one.
            Logger.Log(RisTraceCodes.ShowWorklistTabAuthorized);
            this.Cursor = Cursors.WaitCursor;
            // An empty NavBarTag falls back to the given text.
            if (aController.NavBarTag == string.Empty)
            {
                aController.NavBarTag = text;
            }
            Logger.Log(RisTraceCodes.ControllerName, aController.ToString());
            // The existing tab is found by matching the controller; the cast expects the match to
            // be a BaseWorkListForm.
            BaseWorkListForm aNewForm = (BaseWorkListForm)tabExists(aController);
            if (aNewForm != null)
            {
                Logger.Log(RisTraceCodes.WorklistTabExists);
                bringTabToForeground(aNewForm);
            }
            else
            {
                Logger.Log(RisTraceCodes.CreateWorklistTab);
                aNewForm = new BaseWorkListForm();
                aNewForm.WorkListControl.Controller = aController;
                // When the controller's name equals the configured
                // ExternalActivationPatientSearchToLoad, data is retrieved before the tab is shown
                // so an empty result can be caught. Row counts are summed across every table:
                // tables with 0 and 0 rows give 0, the tab is closed and the message is shown. If
                // closeTab returns false, the method goes on and shows the tab.
                string etl = ((SystemConfiguration)GUIConfiguration.getInstance()).ExternalActivationPatientSearchToLoad;
                if (etl.Equals(aNewForm.WorkListControl.Controller.ToString()))
                {
                    BindingSource bSource = null;
                    bSource = aNewForm.WorkListControl.Controller.Retrieve();
                    //bSource.DataSource is a dataset with multiple tables
                    int count = 0;
                    DataSet ds = (DataSet)bSource.DataSource;
                    foreach (DataTable dt in ds.Tables)
                    {
                        count += dt.Rows.Count;
                    }
                    if (count == 0)
                    {
                        if (closeTab(aNewForm))
                        {
                            this.Cursor = Cursors.Default;
                            MessageBoxCS.Show("There is no patient history for this patient", "Vue RIS", MessageBoxButtons.OK);
                            return;
                        }
                    }
                }
                // The order is register with Navigator, Initialize, set MdiParent, then Display.
                // MdiParent is set before Display so the form opens as a tab of this shell.
                Navigator.Instance.registerForm(aNewForm, "");
                aNewForm.Initialize();
                aNewForm.MdiParent = this;                          //set the mdi container as the parent of the active form
                aNewForm.Display();                                 //expecting it to create a tab for us
            }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Sets the manager-wide AllowClose default that tabs use, from bAllowed.
        /// </summary>
        public void allowTabPageToClose(bool bAllowed)
        {
            Logger.Log(RisTraceCodes.AllowTabPageToClose, "bAllowed:" + bAllowed.ToString());
            if (this.ultraMdiManager.ActiveTab != null && this.ultraMdiManager.ActiveTab.Form is BaseWorkListForm)
            {
                int count = 0;
                foreach (Form form in this.ultraMdiManager.MdiParent.MdiChildren)
                {
                    if (form is BaseWorkListForm) { count += 1; }
                }
                if (bAllowed)
                    this.ultraMdiManager.TabSettings.AllowClose = DefaultableBoolean.True;
                else
                    this.ultraMdiManager.TabSettings.AllowClose = DefaultableBoolean.False;
            }
            else
            {
                if (bAllowed)
                    this.ultraMdiManager.TabSettings.AllowClose = DefaultableBoolean.True;
                else
                    this.ultraMdiManager.TabSettings.AllowClose = DefaultableBoolean.False;
            }
        }

        /// <summary>
        /// Sets AllowClose on the given form's own tab only; aForm must be a child of this manager.
        /// </summary>
        public void allowTabPageToClose(bool bAllowed, Form aForm)
        {
            Logger.Log(RisTraceCodes.AllowTabPageToClose, "bAllowed:" + bAllowed.ToString() + " Form: " + aForm.Name);
            if (bAllowed)
                this.ultraMdiManager.TabFromForm(aForm).Settings.AllowClose = DefaultableBoolean.True;
            else
                this.ultraMdiManager.TabFromForm(aForm).Settings.AllowClose = DefaultableBoolean.False;
        }

        /// <summary>
        /// Keeps the menu in mCurrentContextMenuForTab for EnableUndoOption and cancels it when the
        /// right-click hit a tab that is not active. It also translates item text and, for a
        /// context-aware active form, adds the Close, Undo Layout Change and Reset Layout items.
        /// </summary>
        private void ultraMdiManager_InitializeContextMenu(object sender, MdiTabContextMenuEventArgs e)
        {
            MdiTab tab = this.ultraMdiManager.TabFromPoint(Cursor.Position);
            mCurrentContextMenuForTab = e.ContextMenu;
            if (tab != this.ultraMdiManager.ActiveTab)
            {
                //this disables the popup menu when people are trying to right click on a non-active tab
                e.Cancel = true;
            }

            foreach (MenuItem item in e.ContextMenu.MenuItems)
            {
                item.Text = GUIIntercept.ApplyTranslation(item.Text);
            }
            Form activateForm = getInstance().ultraMdiManager.ActiveTab.Form;
            if (activateForm is ContextAwareForm)
            {
                // When the menu starts empty, Close lands at index 0 and Undo at index 1, the
                // position that EnableUndoOption updates.
                if (e.ContextMenu.MenuItems.Count < 1)
                {
                    IGMenuItem closeMenu = null;
                    closeMenu = new IGMenuItem(GUIIntercept.ApplyTranslation("Close"));
                    closeMenu.Click += new EventHandler(closeToolStripMenuItem_Click);
                    closeMenu.Enabled = true;
                    e.ContextMenu.MenuItems.Add(closeMenu);
                }

                IGMenuItem undoMenu = null;
                undoMenu = new IGMenuItem(GUIIntercept.ApplyTranslation("Undo Layout Change"));
                undoMenu.Click += new EventHandler(UndoToolStripMenuItem_Click);
                // The Undo item's state comes from the form's mEnableUndoLayout flag, which
                // EnableUndoOption keeps up to date.
                undoMenu.Enabled = (activateForm as RISForm).mEnableUndoLayout;

                // Added only when ContainsKey finds no entry for the translated text.
                if (!e.ContextMenu.MenuItems.ContainsKey(undoMenu.Text))
                {
                    e.ContextMenu.MenuItems.Add(undoMenu); // add it to context menu.
                }

                IGMenuItem resetMenu = null;
                resetMenu = new IGMenuItem(GUIIntercept.ApplyTranslation("Reset Layout"));
                resetMenu.Click += new EventHandler(resetToolStripMenuItem_Click);

                if (!e.ContextMenu.MenuItems.ContainsKey(resetMenu.Text))
                {
                    e.ContextMenu.MenuItems.Add(resetMenu); // add it to context menu.
                }
            }
        }

        /// <summary>
        /// Applies the undo-layout state to the drop-down item, the right-click item, the tab
        /// menu's second item and the active form's flag, so the next tab menu built for that form
        /// reflects it.
        /// </summary>
        public void EnableUndoOption(bool toEnable)
        {
            //undo layout on drop down
            saveToolStripMenuItem.Enabled = toEnable;
            //undo layout on right click
            undoLayoutToolStripMenuItem1.Enabled = toEnable;

            // Index 1 is Undo when the context menu handler built the tab menu from empty. The
            // checks cover a menu never opened or holding fewer than two items.
            if (mCurrentContextMenuForTab != null && mCurrentContextMenuForTab.MenuItems != null
                && mCurrentContextMenuForTab.MenuItems.Count > 1 && mCurrentContextMenuForTab.MenuItems[1] != null)
            {
                mCurrentContextMenuForTab.MenuItems[1].Enabled = toEnable;
            }

            if (getInstance().ultraMdiManager.ActiveTab != null)
            {
                Form activeForm = getInstance().ultraMdiManager.ActiveTab.Form;
                if (activeForm is RISForm)
                {
                    (activeForm as RISForm).mEnableUndoLayout = toEnable;
                    // Points a context-aware tab's undo shortcut at saveToolStripMenuItem.
                    if (activeForm is ContextAwareForm)
                    {
                        (activeForm as ContextAwareForm).cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.MenuFileUndoAction] = saveToolStripMenuItem;
                    }
                }
            }

        }

        /// <summary>
        /// public interface for updating status bar. Assumes left-to-right view
        /// </summary>
        /// <param name="aString">The string to display</param>
        /// <param name="aPanel">index. 0 = first panel, count-1 = last panel (if RTL)</param>
        /// <param name="refreshWorklistIndicators">Whether the worklist indicator panels are refreshed as well</param>
        public void StatusBarUpdate(string aString, int aPanel = 0, bool refreshWorklistIndicators = false)
        {
            Logger.Log(RisTraceCodes.StatusBarUpdate, "public aString:" + aString);
            // In right-to-left mode the panel index is mirrored: with 5 panels, aPanel 0 writes
            // panel 4 and aPanel 4 writes panel 0.
            if(UserPreferenceContainer.getInstance().RightToLeftSetting) 
            {
                ultraStatusBar2.Panels[ultraStatusBar2.Panels.Count - aPanel - 1].Text = aString;
            }
            else
            {
                ultraStatusBar2.Panels[aPanel].Text = aString;
            }

            // The indicator panels are refreshed for the current section only when asked for and
            // while the workstation is not locked.
            if (refreshWorklistIndicators && !WorkstationLock.LockedState)
            {
                mWorklistIndicatorPanel.refreshWorklistIndicatorPanel(Velneto.Mainc.SectionManager.Instance.SectionCode);

                mUserWorklistIndicatorPanel.refreshUserWorklistIndicatorPanel(Velneto.Mainc.SectionManager.Instance.SectionCode);
            }

            // Invalidate followed by Refresh repaints the bar at once instead of waiting for the
            // next paint.
            ultraStatusBar2.Invalidate();
            ultraStatusBar2.Refresh();
        }

        /// <summary>
        /// Stops the timer that refreshes the worklist tabs
        /// </summary>
        public void timerRefreshStop()
        {
            // No WorklistRefresh events are raised until timerRefreshStart runs.
            this.timerRefreshWorklist.Stop();
            Logger.Log(RisTraceCodes.TimerRefreshStoped, "timer Refresh Stoped:" + DateTime.Now.TimeOfDay);
        }

        /// <summary>
        /// Starts the timer that refreshes the worklist tabs
        /// </summary>
        public void timerRefreshStart()
        {
            Logger.Log(RisTraceCodes.TimerRefreshStoped, "timer Refresh Started:" + DateTime.Now.TimeOfDay);
            this.timerRefreshWorklist.Start();
        }

        /// <summary>
        /// Raises the worklist refresh when no mouse button is pressed.
        /// </summary>
        /// <param name="sender">Not Applicable.</param>
        /// <param name="e">Not Applicable.</param>
        private void timerRefreshWorklist_Tick(object sender, EventArgs e)
        {
            // A tick while any mouse button is held is skipped, not queued, and the next tick
            // tries again, so a refresh never starts in the middle of a click or drag. Subscribers
            // get null sender and arguments.
            if (Control.MouseButtons == MouseButtons.None)
            {
                if (WorklistRefresh != null)
                {
                    WorklistRefresh(null, null);
                }
            }
        }

        private void timerRefreshWorklistIndicators_Tick(object sender, EventArgs e)
        {
            // The same mouse-button rule applies to the worklist indicator refresh.
            if (Control.MouseButtons == MouseButtons.None)
            {
                if (WorklistIndicatorRefresh != null)
                {
                    WorklistIndicatorRefresh(null, null);
                }
            }

        }

        private void timerRefreshDrFirstIndicators_Tick(object sender, EventArgs e)
        {
            // The same mouse-button rule applies to this indicator event, which is also raised
            // with null arguments.
            if (Control.MouseButtons == MouseButtons.None)
            {
                if (DrFirstIndicatorRefresh != null)
                {
                    DrFirstIndicatorRefresh(null, null);
                }
            }
        }
    }
}
