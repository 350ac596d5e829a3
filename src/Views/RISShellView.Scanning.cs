/*
 * Handles the shell's scan buttons, shortcut matching for the active tab, factory registration,
 * web service offline and online notices, what follows a child form closing, and the switch
 * between ribbon and menu. The scan and view events are wired in the shell's constructor. Both
 * handlers read the order and SPS keys from the active child when it is a ContextAwareForm; the
 * view handler falls back to the shell's own CurrentContext for other children. Acquisition either
 * opens a ScanningForm dialog or sends the command straight to the shared ScanningController.
 * Viewing builds a ScanDocViewModel and opens a WPF viewer window owned by the shell's handle.
 * When any RISForm closes, a short timer later either selects the role again or resets the context
 * from the active tab.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Management;
using System.Security.Authentication;
using System.ServiceModel;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using Infragistics.Win;
using Infragistics.Win.UltraWinSchedule;
using Infragistics.Win.UltraWinSchedule.Printing;
using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTree;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Container;
using Velneto.LandeTor.DataWindow.DataWindowBase.Providers.Shortcuts;
using Velneto.LandeTor.DataWindow.DataWindowBase.Providers;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Lib.Reporting;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers.Document;
using Velneto.LandeTor.UI.Main_Components.DynamicFilters;
using Velneto.LandeTor.UI.Main_Components.Instant_Messaging;
using Velneto.LandeTor.UI.Main_Components.Instant_Messaging.Strategy;
using Velneto.LandeTor.UI.Main_Components.RISShell;
using Velneto.LandeTor.UI.Main_Components.LetterStream;
using Velneto.LandeTor.UI.Main_Components.Tasks;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Scanning;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Forms;
using Velneto.LandeTor.r2Common.Scanning;
using Velneto.LandeTor.r2Common.Scanning.NewScanDocViewer.Model;
using Velneto.LandeTor.r2Common.Scanning.NewScanDocViewer.View;
using Velneto.LandeTor.r2Common.Scanning.NewScanDocViewer.ViewModel;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.Forms.DocumentTogether;
using log4net;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinTabControl;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using System.Linq;
using Velneto.LandeTor.DataWindow.DataWindowBase.Providers.Strategy;
using System.Xml.Linq;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Search.DynamicFilters;
using System.Net.NetworkInformation;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Buttons;
using Infragistics.Win.UltraWinExplorerBar;
using Microsoft.Practices.CompositeUI;
using System.Security.Principal;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Grid;
using Logger = Velneto.LandeTor.Logging.Logger;
using Velneto.LandeTor.DataWindow.DataWindowBase.Providers.Strategy.MammoStrategy;
using CriticalResultsStrategy = Velneto.LandeTor.DataWindow.DataWindowBase.Providers.Strategy.CriticalResultsStrategy;
using IsraelMammoStrategy = Velneto.LandeTor.DataWindow.DataWindowBase.Providers.Strategy.IsraelMammoStrategy;
using System.Web.Services.Protocols;

namespace Velneto.LandeTor.UI.Views
{
    public partial class RISShellView : RISForm, IComponents
    {
        /// <summary>
        /// Tells whether the pressed keys are exactly the shortcut of a control on the active tab.
        /// Key order does not matter, since each part is looked up with Contains, but the counts
        /// must be equal. For example, "Ctrl+Shift+S" splits into three parts; pressed
        /// {"Ctrl","Shift","S"} has count 3 and holds every part, so the result is true, while
        /// {"Ctrl","S"} fails the count check. With no active tab, or no such controls, the result
        /// is false.
        /// </summary>
        public bool IsShortcutAssignedToControl(List<string> wsKeysPressed)
        {            
            if (getActiveTabPage() != null && getActiveTabPage().ControlsWithShortCutKeys != null && getActiveTabPage().ControlsWithShortCutKeys.Count > 0)
            {

                foreach (Control c in getActiveTabPage().ControlsWithShortCutKeys)
                {
                    // Every control in ControlsWithShortCutKeys must implement IShortcutsProvider,
                    // because this direct cast throws InvalidCastException for any other control.
                    IShortcutsProvider obj = (IShortcutsProvider)c;

                    if (obj.getShortCutKey() != null)
                    {                        
                        // The parts are not trimmed here but each one is trimmed before the lookup
                        // below, so "Ctrl + S" still gives two parts that match "Ctrl" and "S".
                        string[] shortcutKeysPressed = obj.getShortCutKey().Split('+');

                        if (shortcutKeysPressed.Length == 1 && shortcutKeysPressed[0].Length < 1)
                        {
                            // when the shortcut string is empty "", returning false as shortcut key 
                            // cannot be empty inputs in particular controls
                            continue;
                        }

                        if (wsKeysPressed.Count != shortcutKeysPressed.Length)
                        {
                            // some shortcuts are like F1, F2, "Ctrl+Shift+S", so if count would 
                            // increase the keys count
                            continue;
                        }

                        bool bnoMatch = false;

                        foreach (string strSCkey in shortcutKeysPressed)
                        {
                            if (!wsKeysPressed.Contains(strSCkey.Trim()))
                            {
                                // when one of the key contradicts the gains etc of shortcut
                                // say when one presses Ctrl+Shift+H as to check with shortcut
                                // Ctrl+Shift+S, let him skip the key matching process
                                bnoMatch = true;
                                break;
                            }
                        }
                        if (!bnoMatch)
                        {
                            // if all keys of shortcut are matched, returning true
                            return true;
                        }
                    }
                }
            }

            // Also reached when every control's shortcut is null, empty, or differs from the
            // pressed keys.
            return false;
        }

        /// <summary>
        /// Registers each class under its own Identifier with DynamicFilterFactory or
        /// StrategyFactory, so that BaseFactory can create them by that identifier. The constructor
        /// calls this before the data windows are loaded at its end.
        /// </summary>
        private void RegisterForeignFactories()
        {
            BaseFactory.addType(typeof(DynamicFilterFactory), CurrentSPSCode.Identifier, typeof(CurrentSPSCode));
            BaseFactory.addType(typeof(DynamicFilterFactory), PersonResourceActiveUsersFilter.Identifier, typeof(PersonResourceActiveUsersFilter));
            BaseFactory.addType(typeof(StrategyFactory), LetterStreamDialogStrategy.Identifier, typeof(LetterStreamDialogStrategy));
            BaseFactory.addType(typeof(StrategyFactory), IsraelMammoStrategy.ShowLinkStudyPanel.Identifier, typeof(IsraelMammoStrategy.ShowLinkStudyPanel));
            BaseFactory.addType(typeof(DynamicFilterFactory), Velneto.LandeTor.UI.Main_Components.DynamicFilters.BreastFollowupDynamicFilter.Identifier, typeof(Velneto.LandeTor.UI.Main_Components.DynamicFilters.BreastFollowupDynamicFilter));
            BaseFactory.addType(typeof(StrategyFactory), CriticalResultsStrategy.ShowCRNPopupStrategy.Identifier, typeof(CriticalResultsStrategy.ShowCRNPopupStrategy));
            BaseFactory.addType(typeof(StrategyFactory), SearchPanelUserStateStrategy.Identifier, typeof(SearchPanelUserStateStrategy));
            BaseFactory.addType(typeof(StrategyFactory), SetDictationDetailsStrategy.Identifier, typeof(SetDictationDetailsStrategy));
            BaseFactory.addType(typeof(StrategyFactory), LetterStreamDialogStrategy.Identifier, typeof(LetterStreamDialogStrategy));

        }

        /// <summary>
        /// Called for the close of every RISForm through the static event, and ignored while the
        /// shell itself is closing. Otherwise a 200 ms timer carries the closed form in its Tag, so
        /// the role and context check runs after the close has gone through.
        /// </summary>
        private void RISForm_RISFormClosed(RISForm aForm, EventArgs e)
        {
            if (IsClosing)
                return;
            Timer t = new Timer();
            t.Enabled = true;
            t.Interval = 200;
            t.Start();
            t.Tag = aForm;
            t.Tick += new System.EventHandler(this.tmrMakeSureRoleHasAnOpenItem_Tick);

        }

        /// <summary>
        /// Check to see if we need to bring focus back to the role due to the forms after it closing first
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tmrMakeSureRoleHasAnOpenItem_Tick(object sender, EventArgs e)
        {
            // The timer fires only once: it unhooks and disposes itself before anything else, so
            // it is released even when the shell is already closing or disposed.
            Timer t = (Timer)sender;
            Form frmClosed = (Form)t.Tag;
            t.Tick -= new System.EventHandler(this.tmrMakeSureRoleHasAnOpenItem_Tick);
            t.Dispose();
            //This is a tough situation.  This timer needs to get disposed even if we are back at the 
            //role from a DIR RR window or something.
            if (!IsDisposed && !Disposing && !IsClosing)
            {
                //If no children this is not required.  This is a source of application crashes as well.
                if (MdiChildren.Length == 0 || (MdiChildren.Length == 1 && MdiChildren[0] == frmClosed))
                {
                    // No other child is left (the closed form may still be listed as the only
                    // one), so calling with no item makes ToolBarRole_Click apply the last chosen
                    // role again.
                    this.ToolBarRole_Click(null, null);
                }
                else
                {
                    //Set context if you are going back to RISForm from child (SR#89565)
                    if (ultraMdiManager.ActiveTab != null && ultraMdiManager.ActiveTab.Form is RISForm)
                    {
                        // Another child stays open, so the context is taken again from the active
                        // RISForm tab. A closed row filter dialog or documentation-together form
                        // leaves the current context as it is.
                        RISForm activeTab = (RISForm)ultraMdiManager.ActiveTab.Form;
                        Form closingForm = null;
                        if (sender is Timer)
                        {
                            // The sender was already cast to Timer above, so this is the same form
                            // as frmClosed.
                            closingForm = (sender as Timer).Tag as Form;
                        }
                        if (closingForm != null && !(closingForm is MyCustomRowFilterDialog) && !(closingForm is ContextAwareDocumentationTogether))
                        {
                            setCurrentContextOnTabSelection(activeTab);
                        }
                    }
                }
            }
        }

        private void AppointmentCalendarCtr_PublishStatusDisplay(object sender, EventArgs e)
        {
            // The status text arrives as the sender, so the sender must be a string or the cast
            // throws.
            StatusBarUpdate((string)sender, 0, false);
        }

        private void RISDataStore_WSOffLine(string name, object[] args)
        {
            // Web service notices may come from any thread; the handler posts itself to the UI
            // thread with the same arguments and returns, and the second run does the work.
            if (InvokeRequired)
            {
                BeginInvoke(new ServiceWse.WSCall(RISDataStore_WSOffLine), new object[] { name, args });
                return;
            }
            SetWSDownStatusMsg2();
        }

        private void RISDataStore_WSBackOnline(string name, object[] args)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new ServiceWse.WSCall(RISDataStore_WSBackOnline), new object[] { name, args });
                return;
            }
            if (ultraStatusBar2 != null)
            {
                // Back online, the first panel of the second status bar is emptied and repainted
                // at once rather than on the next paint.
                ultraStatusBar2.Panels[0].Text = string.Empty;
                ultraStatusBar2.Invalidate();                
                ultraStatusBar2.Refresh();
            }
        }

        private void AcquireScanButton_ScanButtonClick(object sender, AquireScanButtonClickedEventArgs e)
        {
            // Both keys stay 0 when the context has no order row or no SPS row that is still live.
            decimal orderID = 0;
            decimal spsID = 0;
            if (e.LinkedToGrid != null)
            {
                // The grid link is stored on the shared controller before the child check, so it
                // is set even when no scan follows.
                ScanningController.getInstance().ScanningButtonLinkedToGrid = e.LinkedToGrid;
            }
            // Only a ContextAwareForm child carries the context used below; with any other child,
            // or none, nothing is acquired.
            if (!(getInstance().ActiveMdiChild is ContextAwareForm))
            {
                return;
            }
            if (((ContextAwareForm)getInstance().ActiveMdiChild).CurrentContext.DSC.orderDetail != null && ((ContextAwareForm)getInstance().ActiveMdiChild).CurrentContext.DSC.orderDetail.ORDERS.Count > 0)
            {
                orderID = ((ContextAwareForm)getInstance().ActiveMdiChild).CurrentContext.DSC.orderDetail.ORDERS[0].ORDER_KEY;
            }
            if (((ContextAwareForm)getInstance().ActiveMdiChild).CurrentContext.DSC.spsDetail != null && ((ContextAwareForm)getInstance().ActiveMdiChild).CurrentContext.DSC.spsDetail.SPS.Count > 0)
            {
                // The first SPS row that is not deleted is taken; reading fields of a deleted
                // DataRow would throw DeletedRowInaccessibleException.
                foreach (SPSDetail.SPSRow spsrow in ((ContextAwareForm)getInstance().ActiveMdiChild).CurrentContext.DSC.spsDetail.SPS)
                {
                    if (spsrow.RowState != DataRowState.Deleted)
                    {
                        spsID = spsrow.SPS_ID;
                        break;
                    }
                }
            }
            // With ShowDialog set, a modal ScanningForm gets the whole context and grid link, then
            // is disposed after closing. Otherwise the scan goes straight to the controller with
            // the document type named in the event.
            if (e.ShowDialog)
            {
                ScanningForm scanningform = new ScanningForm(((ContextAwareForm)getInstance().ActiveMdiChild).CurrentContext, e.LinkedToGrid, e.LinkedToGridRow);
                scanningform.ShowPreview = e.ShowPreview;
                scanningform.ScanDocDescription = e.ScanDocDescription;
                scanningform.ScanDocType = e.ScanDocType;
                scanningform.ShowDialog();
                scanningform.Dispose();

            }
            else
            {
                try
                {
                    Velneto.LandeTor.Lib.Scanning.ScanDocType scanDocType = new Velneto.LandeTor.Lib.Scanning.ScanDocType();

                    ScanDocTypeDetail scanDocTypeDetail = new ScanDocTypeDetail();
                    RISDataStore.getInstance().loadLookupTable(scanDocTypeDetail);
                    // The type name goes into a DataTable.Select filter with each single quote
                    // doubled, so a name such as Dr's note becomes 'Dr''s note'. A null
                    // ScanDocType gives an empty quoted name.
                    ScanDocTypeDetail.SCAN_DOC_TYPESRow[] allScanDocTypes = (ScanDocTypeDetail.SCAN_DOC_TYPESRow[])scanDocTypeDetail.SCAN_DOC_TYPES.Select(scanDocTypeDetail.SCAN_DOC_TYPES.SCAN_DOC_TYPE_NAMEColumn.ColumnName + " = '" + e.ScanDocType?.Replace("'", "''") + "'");
                    List<Velneto.LandeTor.Lib.Scanning.ScanDocType> scanDocTypeValues = ScanDocTypeHelper.SetValuesFromScanDocTypeDetailRow(allScanDocTypes);
                    // Environment.TickCount gives milliseconds, so the logged difference is the
                    // time the acquisition command took to be sent.
                    int iStartTime = Environment.TickCount;
                    if (perfLogger.IsInfoEnabled) perfLogger.Info("Scanning - Before scan acquisition command sent,0");
                    // The first matching type is used. Any exception in this block, including when
                    // no type matched the name, ends in the message about scanning devices.
                    ScanningController.getInstance().Aquire(scanDocTypeValues[0], e.ScanDocDescription, "", e.ShowPreview, ((ContextAwareForm)getInstance().ActiveMdiChild).CurrentContext.DSC, orderID, spsID);
                    int iEndTime = Environment.TickCount;
                    if (perfLogger.IsInfoEnabled) perfLogger.Info($"Scanning - After scan acquisition command sent,{(iEndTime - iStartTime)}");
                }
                catch
                {
                    MessageBoxCS.Show("There is no scanning devices attached");
                }
            }
        }

        /// <summary>
        /// Opens the scanned document viewer. The patient, order, SPS keys and body parts come from
        /// the active ContextAwareForm's DataSetContainer, or from the shell's CurrentContext and
        /// its selected row for any other child.
        /// </summary>
        private void ViewScansButton_ScanButtonClick(object sender, ViewScansButton.ScanButtonClickedEventArgs e)
        {
            int iStartTime = Environment.TickCount;
            if (perfLogger.IsInfoEnabled) perfLogger.Info("Scanning - Start View Scan click,0");
            NewScanDocViewerWPF newScanDocViewr = null;
            decimal subjectOrderKey = 0;
            List<decimal> subjectSPSIDs = new List<decimal>();
            List<decimal> bodyParts = new List<decimal>();
            DataSetContainer dsc = null;
            decimal subjectSPSID ;
            ScanDocViewModel DataContext;
            ScanDocumentList scanDocList;
            ScanDocumentDetail scanDocDetail;

            if (getInstance().ActiveMdiChild is ContextAwareForm)
            {
                dsc = (((ContextAwareForm)getInstance().ActiveMdiChild).CurrentContext).DSC;               
                // Only the first SPS row is taken, and only if it is not deleted; otherwise the
                // subject SPS is zero.
                subjectSPSID = (dsc.spsDetail != null && dsc.spsDetail.SPS.Count > 0 && dsc.spsDetail.SPS[0].RowState != DataRowState.Deleted) ? dsc.spsDetail.SPS[0].SPS_ID : decimal.Zero;

                if (dsc.orderDetail != null && dsc.orderDetail.ORDERS.Count > 0)
                {
                    subjectOrderKey = ((ContextAwareForm)getInstance().ActiveMdiChild).CurrentContext.DSC.orderDetail.ORDERS[0].ORDER_KEY;
                }

                if (dsc.spsDetail != null && dsc.spsDetail.SPS.Count > 0)
                {
                    // Every SPS ID that is not deleted is collected, unlike the single subject SPS
                    // above.
                    var SpsIds = dsc.spsDetail.SPS.AsEnumerable().Where(sps=> sps.RowState != DataRowState.Deleted).Select(sps=>sps.Field<decimal>("SPS_ID"));
                    subjectSPSIDs.AddRange(SpsIds);
                }
                bodyParts = ScanDocTypeHelper.GetBodyPartsListBySPSTable(dsc.spsDetail);
            }
            else
            {
                subjectOrderKey = getInstance().CurrentContext.OrderID;
                subjectSPSID = getInstance().CurrentContext.SPSID;
                if (getInstance().CurrentContext.SPSID > 0)
                {
                    subjectSPSIDs.Add(getInstance().CurrentContext.SPSID);
                }
                // An empty SPS_CODE_KEY adds no body part; otherwise the code is looked up in the
                // SPSCodes lookup table and its body part is added when set.
                if (!getInstance().CurrentContext.SelectedRow["SPS_CODE_KEY"].ToString().Equals(string.Empty))
                {
                    decimal spsCodeKey = decimal.Parse(getInstance().CurrentContext.SelectedRow["SPS_CODE_KEY"].ToString());
                    SPSCodes spsCodes = new SPSCodes();
                    spsCodes = (SPSCodes)RISDataStore.getInstance().getLookupTable(spsCodes.DataSetName);
                    SPSCodes.SPS_CODERow codeRow = spsCodes.SPS_CODE.FindBySPS_CODE_KEY(spsCodeKey);
                    if (!codeRow.IsBODY_PART_KEYNull())
                    {
                        bodyParts.Add(codeRow.BODY_PART_KEY);
                    }
                }
            }

            scanDocList = null;
            scanDocDetail = null;
            // Without a container or its list, the list is fetched from the web service by patient
            // key, and the detail stays null.
            if (dsc == null || dsc.scanDocumentList == null)
            {
                scanDocList = ((ServiceWse)RISDataStore.getInstance()).getScanDocumentListByPersonKey(getInstance().CurrentContext.PatientPK);
            }
            else
            {
                scanDocList = (ScanDocumentList)dsc.scanDocumentList;
                scanDocDetail = dsc.scanDocumentDetail;
            }

            // A positive type key opens the viewer on that document type; zero or less opens it
            // maximized on all documents.
            if (e.ScanDocTypeKey > decimal.Zero)
            {
                ScanDocTypeDetail scanDocTypeDetail = new ScanDocTypeDetail();
                scanDocTypeDetail = (ScanDocTypeDetail)RISDataStore.getInstance().getLookupTable(((DataSet)scanDocTypeDetail).DataSetName);
                ScanDocTypeDetail.SCAN_DOC_TYPESRow scanDocType = scanDocTypeDetail.SCAN_DOC_TYPES.FindBySCAN_DOC_TYPE_KEY(e.ScanDocTypeKey);
                // A type with no DOC_LEVEL counts as "OR". Only the "ST" level goes on to choose a
                // study below.
                string level = scanDocType.IsDOC_LEVELNull() == false ? scanDocTypeDetail.SCAN_DOC_LEVEL.FindBySCAN_DOC_LEVEL_KEY(scanDocType.DOC_LEVEL).CODE : "OR";

                // The subject SPS is taken again for the chosen type: the first live SPS row of
                // the container, or the context's SPSID without one.
                subjectSPSID = default(decimal);
                if (dsc != null)
                {
                    if (dsc.spsDetail != null && dsc.spsDetail.SPS.Count > 0 && dsc.spsDetail.SPS[0].RowState != DataRowState.Deleted)
                    {
                        subjectSPSID = dsc.spsDetail.SPS[0].SPS_ID;
                    }
                }
                else
                {
                    subjectSPSID = getInstance().CurrentContext.SPSID;
                }

                // With more than one SPS row the user picks the primary study, and a cancelled
                // choice returns without opening any viewer. With a single row its SPS_ID is read
                // from the selection form's SelectedStudy, and PrimaryStudySelected is not called.
                if (level == "ST")
                {
                    if (dsc != null && dsc.spsDetail != null)
                    {
                        ScanDocStudySelectionForm docTogetherStudyForm = new ScanDocStudySelectionForm(dsc.spsDetail.SPS, null);
                        if (dsc.spsDetail.SPS.Count > 1)
                        {
                            if (docTogetherStudyForm.PrimaryStudySelected())
                            {
                                subjectSPSID = decimal.Parse(docTogetherStudyForm.SelectedStudy.Cells["SPS_ID"].Value.ToString());
                                DataContext = new ScanDocViewModel(dsc.patientDetail, dsc.scanDocumentList, dsc.scanDocumentDetail, subjectOrderKey, subjectSPSIDs, bodyParts, orderDetail: dsc?.orderDetail, spsDetail: dsc?.spsDetail);
                            }
                            else
                            {
                                return;
                            }
                        }
                        else
                        {
                            subjectSPSID = decimal.Parse(docTogetherStudyForm.SelectedStudy.Cells["SPS_ID"].Value.ToString());
                        }
                    }
                }

                // The model's patient is the whole CurrentContext when there is no container,
                // otherwise the container's patient detail.
                DataContext = new ScanDocViewModel((dsc == null) ? (object)getInstance().CurrentContext : dsc.patientDetail, scanDocList, scanDocDetail, subjectOrderKey, subjectSPSIDs, bodyParts, orderDetail: dsc?.orderDetail, spsDetail: dsc?.spsDetail);
                newScanDocViewr = new NewScanDocViewerWPF(DataContext);
                // WindowInteropHelper makes the WinForms shell the owner of the WPF window, so
                // CenterOwner places it over the shell.
                WindowInteropHelper owner = new WindowInteropHelper(newScanDocViewr);
                owner.Owner = getInstance().Handle;

                DataContext.ShowPatientScans = e.ShowPatientScans;
                DataContext.ViewOnly = e.ViewOnly;
                DataContext.DisplaySpecificScanDocType(subjectOrderKey, subjectSPSID, e.ScanDocTypeKey);

                // The saved place and size are those of the configured
                // ScannedOrderDocumentTypeKey, not of the clicked type. Point.Empty means none was
                // saved, and a failure while applying them falls back to a maximized window.
                System.Drawing.Point initialLocation = ScanDocTypeHelper.GetInitialLocationOfScanDocFromUserPref(GUIConfiguration.getInstance().ScannedOrderDocumentTypeKey);
                System.Drawing.Size initialSize = ScanDocTypeHelper.GetInitialSizeOfScanDocFromUserPref(GUIConfiguration.getInstance().ScannedOrderDocumentTypeKey);
                if (!initialLocation.Equals(System.Drawing.Point.Empty))
                {
                    newScanDocViewr.WindowStartupLocation = WindowStartupLocation.Manual;
                    try
                    {
                        newScanDocViewr.Top = initialLocation.Y;
                        newScanDocViewr.Left = initialLocation.X;
                        newScanDocViewr.Height = initialSize.Height;
                        newScanDocViewr.Width = initialSize.Width;
                    }
                    catch
                    {
                        newScanDocViewr.WindowState = System.Windows.WindowState.Maximized;
                    }
                }
                else
                {
                    newScanDocViewr.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                }
            }
            else
            {
                DataContext = new ScanDocViewModel((dsc == null) ? (object)getInstance().CurrentContext : dsc.patientDetail, scanDocList, scanDocDetail, subjectOrderKey, subjectSPSIDs, bodyParts, orderDetail: dsc?.orderDetail, spsDetail: dsc?.spsDetail);
                newScanDocViewr = new NewScanDocViewerWPF(DataContext);
                WindowInteropHelper owner = new WindowInteropHelper(newScanDocViewr);
                owner.Owner = getInstance().Handle;

                newScanDocViewr.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                newScanDocViewr.WindowState = System.Windows.WindowState.Maximized;

                DataContext.DisplaySpecificScanDocType(subjectOrderKey, subjectSPSID, decimal.Zero);

                DataContext.ShowPatientScans = e.ShowPatientScans;
                DataContext.ViewOnly = e.ViewOnly;
            }
            // The viewer is modeless over a ContextAwareForm child and modal over any other child
            // or none.
            if (getInstance().ActiveMdiChild is ContextAwareForm)
            {
                newScanDocViewr.Show();
            }
            else
            {
                newScanDocViewr.ShowDialog();
            }

            int iEndTime = Environment.TickCount;
            if (perfLogger.IsInfoEnabled) perfLogger.Info($"Scanning - Ended View Scan click,{(iEndTime - iStartTime)}");
        }

        /// <summary>
        /// Opens a second viewer from one already open. Patient, list, detail, subject keys, body
        /// parts and the view flags are copied from the first window's model; order and SPS detail
        /// come from the active ContextAwareForm, if any. The window is placed by the saved
        /// position of the requested type.
        /// </summary>
        private void NewScanDocViewerUC_WPF_AnotherScanDocOpened(NewScanDocViewerUC_WPF openedFromUC, decimal scanDocTypeKey)
        {
            ScanDocViewModel currentDataContext = (ScanDocViewModel)openedFromUC.DataContext;
            OrderDetail orderDetail = null;
            SPSDetail spsDetail = null;
            if (getInstance().ActiveMdiChild is ContextAwareForm)
            {
                orderDetail = ((ContextAwareForm)getInstance().ActiveMdiChild).CurrentContext.DSC.orderDetail;
                spsDetail = ((ContextAwareForm)getInstance().ActiveMdiChild).CurrentContext.DSC.spsDetail;
            }

            ScanDocViewModel dataContext = new ScanDocViewModel(((ScanDocViewModel)openedFromUC.DataContext).PatientDetails, ((ScanDocViewModel)openedFromUC.DataContext).ScanDocList, ((ScanDocViewModel)openedFromUC.DataContext).ScanDocDetail, currentDataContext.SubjectOrderKey, currentDataContext.SubjectSPSIDs, new List<decimal>(), true, orderDetail, spsDetail);
            dataContext.SubjectBodyParts = currentDataContext.SubjectBodyParts;
            dataContext.PagesDisplayed = false;
            dataContext.ShowPatientScans = currentDataContext.ShowPatientScans;
            dataContext.ViewOnly = currentDataContext.ViewOnly;
            NewScanDocViewerWPF newWindow = new NewScanDocViewerWPF(dataContext);

            WindowInteropHelper owner = new WindowInteropHelper(newWindow);
            owner.Owner = getInstance().Handle;

            System.Drawing.Point initialLocation = ScanDocTypeHelper.GetInitialLocationOfScanDocFromUserPref(scanDocTypeKey);
            System.Drawing.Size initialSize = ScanDocTypeHelper.GetInitialSizeOfScanDocFromUserPref(scanDocTypeKey);
            if (!initialLocation.Equals(System.Drawing.Point.Empty))
            {
                try
                {
                    newWindow.WindowStartupLocation = WindowStartupLocation.Manual;
                    newWindow.Top = initialLocation.Y;
                    newWindow.Left = initialLocation.X;
                    newWindow.Height = initialSize.Height;
                    newWindow.Width = initialSize.Width;
                }
                catch
                {
                    newWindow.WindowState = System.Windows.WindowState.Maximized;
                }
            }
            else
            {
                newWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                newWindow.WindowState = System.Windows.WindowState.Maximized;
            }
            // The new window shows the requested type for the study group selected in the first
            // window, with a null SPS_ID taken as zero.
            dataContext.DisplaySpecificScanDocType(((StudyScanGroup)(currentDataContext.SelectedStudyGroup)).ORDER_KEY, ((StudyScanGroup)(currentDataContext.SelectedStudyGroup)).SPS_ID.HasValue == true ? ((StudyScanGroup)(currentDataContext.SelectedStudyGroup)).SPS_ID.Value : decimal.Zero, scanDocTypeKey);

            newWindow.Show();
        }

        /// <summary>
        /// Chooses between ribbon and classic menu: the SUMS setting forces the menu, otherwise the
        /// user's UseRibbon preference decides. Minimizing the ribbon is applied only at login,
        /// from SAMR or the user's preference, so later calls keep its current state.
        /// </summary>
        private void loadGUIPreferences(bool isDuringLogin = false)
        {
            Logger.Log(101142m);

            ultraToolbarsManager1.Ribbon.Visible = (!GUIConfiguration.getInstance().SUMS && UserPreferenceContainer.getInstance().UseRibbon);
            menuStrip1.Visible = (GUIConfiguration.getInstance().SUMS || !UserPreferenceContainer.getInstance().UseRibbon);
            if (isDuringLogin)
            {
                ultraToolbarsManager1.Ribbon.IsMinimized = (GUIConfiguration.getInstance().SAMR ||
                    UserPreferenceContainer.getInstance().MinimizeRibbonOnStartup);
            }
            if (GUIConfiguration.getInstance().SUMS || !UserPreferenceContainer.getInstance().UseRibbon)
            {
                // In menu mode the toolbar is added to the form, anchored top right, and moved to
                // the top edge with its X position kept.
                this.Controls.Add(this.toolStrip1);
                toolStrip1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                toolStrip1.Visible = true;
                toolStrip1.BringToFront();
                //These are little issues but the origin of this came from SR#662169
                toolStrip1.Location = new System.Drawing.Point(toolStrip1.Location.X, 0);
                // The recent patient limit is refreshed only on the manager for the visible UI:
                // the menu manager in menu mode, the ribbon manager otherwise.
                if (mRecentContextMenuItemMgr != null)
                {
                    mRecentContextMenuItemMgr.MaxRecentContextMenuItems = UserPreferenceContainer.getInstance().MaxRecentPatientMenuItems;
                }
            }
            else
            {
                if (mRecentContextButtonToolMgr != null)
                {
                    mRecentContextButtonToolMgr.MaxRecentContextMenuItems = UserPreferenceContainer.getInstance().MaxRecentPatientMenuItems;
                }
            }


            // Set again for both branches, so the toolbar is hidden whenever the ribbon is in use.
            toolStrip1.Visible =(GUIConfiguration.getInstance().SUMS || !UserPreferenceContainer.getInstance().UseRibbon);
            toolStrip1.BringToFront();
        }
    }
}
