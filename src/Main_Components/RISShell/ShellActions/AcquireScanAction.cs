/*
 * Starts a document scan for the order or study of the active form, either through a modal
 * ScanningForm or directly through ScanningController. Initialize parses the document type key,
 * the description and the preview and dialog flags. DoAction reads the order and SPS keys from the
 * active MDI child and checks them against the document type's level. It then either opens the
 * form, or subscribes to the controller's ScanAccepted and ScanFailed events and starts
 * acquisition. Those handlers finish the work later and unsubscribe both events, so each
 * subscription serves one scan. The context is kept in a field because the acceptance handler
 * needs it after DoAction returns.
 */
using System;
using System.Collections.Generic;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Scanning;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.r2Common.Scanning;
using Velneto.LandeTor.Lib.Scanning;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
    class AcquireScanAction : IShellAction
    {
        #region Fields
        /// <summary>
        /// Key into SCAN_DOC_TYPES. It selects the document type and, through that type's
        /// DOC_LEVEL, the level check in DoAction.
        /// </summary>
        private decimal mScanDocTypeKey = 0;
        /// <summary>
        /// Document description; when it is empty, the document type name is used instead.
        /// </summary>
        private string mDescription = "";
        private bool mShowPreview = false;
        /// <summary>
        /// True opens ScanningForm; false acquires directly and lets the level check stop the
        /// action.
        /// </summary>
        private bool mShowDialog = false;
        /// <summary>
        /// Log lines end in ",&lt;ms&gt;": 0 on start entries, and elapsed Environment.TickCount
        /// milliseconds on end entries.
        /// </summary>
        public readonly static log4net.ILog perfLogger = Velneto.LandeTor.Lib.LogWriter.LogManager.GetCachedLogger("RISActions");

        /// <summary>
        /// Set in DoAction and read later by AcquireScanAction_ScanAccepted. If the active child is
        /// neither form type, the value from an earlier DoAction stays.
        /// </summary>
        private RISContext myContext = null;
        #endregion

        #region IShellAction Members

        public void Initialize(Dictionary<string, string> aArgs)
        {
            // All four keys are required. A missing key throws KeyNotFoundException, and a bad
            // value throws FormatException from Parse.
            mScanDocTypeKey = decimal.Parse(aArgs["ScanDocTypeKey"]);
            mDescription = aArgs["Description"];
            mShowPreview = bool.Parse(aArgs["ShowPreview"]);
            mShowDialog = bool.Parse(aArgs["ShowDialog"]);
        }

        /// <summary>
        /// Each overload ignores its argument and reads the active form instead.
        /// </summary>
        public void DoAction(List<RISContext> contexts)
        {
            DoAction();
        }

        public void DoAction(RISContext context)
        {
            DoAction();
        }

        public void DoAction(bool bDoGetData)
        {
            DoAction();
        }

        public void DoAction()
        {
            var startTick = Environment.TickCount;
            if (perfLogger.IsInfoEnabled)
                perfLogger.Info("Scanning - Start AcquireScanAction,0");
            bool orderContextCreated = false;
            bool spsContextCreated = false;
            decimal orderKey = 0;
            decimal spsKey = 0;

            // On a context form, the keys come from the first ORDERS and SPS rows of the loaded
            // DSC; each flag is set only when its table has rows.
            if (RISShellView.getInstance().ActiveMdiChild is ContextAwareForm)
            {
                myContext = ((ContextAwareForm)RISShellView.getInstance().ActiveMdiChild).CurrentContext;
                if (myContext.DSC != null && myContext.DSC.orderDetail != null && myContext.DSC.orderDetail.ORDERS.Count > 0)
                {
                    orderContextCreated = true;
                    orderKey = myContext.DSC.orderDetail.ORDERS[0].ORDER_KEY;
                }
                if (myContext.DSC != null && myContext.DSC.spsDetail != null && myContext.DSC.spsDetail.SPS.Count > 0)
                {
                    spsContextCreated = true;
                    spsKey = myContext.DSC.spsDetail.SPS[0].SPS_ID;
                }
            }
            else if (RISShellView.getInstance().ActiveMdiChild is BaseWorkListForm)
            {
                myContext = ((BaseWorkListForm)RISShellView.getInstance().ActiveMdiChild).CurrentContext;
                if (myContext == null)
                {
                    MessageBoxCS.Show(GUIIntercept.ApplyTranslation("Please select an item"));
                    return;
                }
                // On a worklist, an ID of 0 or less counts as no context. For example, OrderID 17
                // with SPSID 0 allows order-level documents only.
                orderContextCreated = (myContext.OrderID > 0);
                orderKey = (myContext.OrderID > 0) ? myContext.OrderID : 0;
                spsKey = (myContext.SPSID > 0) ? myContext.SPSID : (decimal)0;
                spsContextCreated = (myContext.SPSID > 0);

                // Direct acquisition passes DSC to the controller, so patient details are loaded
                // here when missing; the dialog path skips this load.
                if (myContext.DSC == null && !mShowDialog)
                {
                    myContext.DSC = RISDataStore.getInstance().getPatientDetails(myContext.PatientPK);

                }

            }

            ScanDocTypeDetail scanDocDT = new ScanDocTypeDetail();
            RISDataStore.getInstance().loadLookupTable(scanDocDT);
            // The key must exist in the table, because DOC_LEVEL is read from this row straight
            // away.
            ScanDocTypeDetail.SCAN_DOC_TYPESRow scanDocType = scanDocDT.SCAN_DOC_TYPES.FindBySCAN_DOC_TYPE_KEY(mScanDocTypeKey);
            decimal scanDocLevelKey = scanDocType.DOC_LEVEL;
            // "Y" gives true; any other value or DB null gives false.
            bool isAllLevelsAllowed = scanDocType.IsALL_LEVELS_ALLOWEDNull() ? false : scanDocType.ALL_LEVELS_ALLOWED.Equals("Y");


            // Study-level documents need an SPS and order-level documents need an order; other
            // levels pass. When the dialog is requested, this check does not stop the action and
            // the form opens with the same context.
            if ((scanDocLevelKey == ScanDocTypeHelper.studyDocLevel && !spsContextCreated) ||
                ((scanDocLevelKey == ScanDocTypeHelper.orderDocLevel) && !orderContextCreated))
            {
                if (!mShowDialog)
                {
                    MessageBoxCS.Show(String.Format(GUIIntercept.ApplyTranslation("Scan documents at {0} level are not supported in this context/form"), scanDocDT.SCAN_DOC_LEVEL.FindBySCAN_DOC_LEVEL_KEY(scanDocLevelKey).SCAN_DOC_LEVEL));
                    return;

                }
            }

            // Create a scanning form to allow doc metadata (like docname) to be entered
            if (mShowDialog)
            {
                // Shown modally; Dispose runs once the dialog closes.
                ScanningForm f = new ScanningForm(myContext, null, null);
                f.ShowPreview = mShowPreview;
                f.ScanDocType = scanDocDT.SCAN_DOC_TYPES.FindBySCAN_DOC_TYPE_KEY(mScanDocTypeKey).SCAN_DOC_TYPE_NAME;
                // Falls back to the document type name when no description was given.
                f.ScanDocDescription = (!mDescription.Equals(string.Empty)) ? mDescription : f.ScanDocType;
                f.ShowDialog();
                f.Dispose();
            }
            else
            {
                // Hit scanning to get image appended to generated message
                try
                {
                    ScanDocType tempScanDocType = new ScanDocType();
                    // A filter such as "SCAN_DOC_TYPE_KEY = '5'" selects the same row as above,
                    // which is converted to the scanning library's ScanDocType list. Only the
                    // first entry is used.
                    ScanDocTypeDetail.SCAN_DOC_TYPESRow[] temp = scanDocDT.SCAN_DOC_TYPES.Select(scanDocDT.SCAN_DOC_TYPES.SCAN_DOC_TYPE_KEYColumn.ColumnName + " = '" + mScanDocTypeKey + "'") as ScanDocTypeDetail.SCAN_DOC_TYPESRow[];
                    System.Collections.Generic.List<Velneto.LandeTor.Lib.Scanning.ScanDocType> src = Velneto.LandeTor.r2Common.Scanning.ScanDocTypeHelper.SetValuesFromScanDocTypeDetailRow(temp);
                    // The handlers are attached before Aquire so the result events are caught, and
                    // each handler detaches both again.
                    ScanningController.getInstance().ScanAccepted += new EventHandler(AcquireScanAction_ScanAccepted);
                    ScanningController.getInstance().ScanFailed += new EventHandler(AcquireScanAction_ScanFailed);
                    var startScanTick = Environment.TickCount;
                    if (perfLogger.IsInfoEnabled)
                        perfLogger.Info("Scanning - Before scan acquisition command sent,0");

                    decimal lOrderKey = 0;
                    decimal lSpsKey = 0;
                    // Study level sends both the order and SPS IDs from the context, and order
                    // level sends only the order ID. Other levels send 0 for both.
                    if (src[0].DocLevel == ScanDocTypeHelper.studyDocLevel)
                    {
                        lOrderKey = myContext.OrderID;
                        lSpsKey = myContext.SPSID;

                    }
                    else if (src[0].DocLevel == ScanDocTypeHelper.orderDocLevel)
                    {
                        lOrderKey = myContext.OrderID;
                    }

                    ScanningController.getInstance().Aquire(src[0], (!mDescription.Equals(string.Empty)) ? mDescription : src[0].NAME, "", mShowPreview, myContext.DSC, lOrderKey, lSpsKey);
                    var endScanTick = Environment.TickCount;
                    if (perfLogger.IsInfoEnabled)
                        perfLogger.Info("Scanning - After scan acquisition command sent," + (endScanTick - startScanTick));
                }
                catch
                {
                    // Any exception in the block, from the row conversion as well as from Aquire,
                    // detaches both handlers and is reported as no scanning device.
                    ScanningController.getInstance().ScanAccepted -= new EventHandler(AcquireScanAction_ScanAccepted);
                    ScanningController.getInstance().ScanFailed -= new EventHandler(AcquireScanAction_ScanFailed);
                    MessageBoxCS.Show("There is no scanning devices attached");
                    return;
                }
            }
            var endTick = Environment.TickCount;
            if (perfLogger.IsInfoEnabled)
                perfLogger.Info("Scanning - End AcquireScanAction," + (endTick - startTick));
        }

        /// <summary>
        /// Only detaches the handlers, so a later DoAction can subscribe again without doubled
        /// handlers.
        /// </summary>
        void AcquireScanAction_ScanFailed(object sender, EventArgs e)
        {
            ScanningController.getInstance().ScanAccepted -= new EventHandler(AcquireScanAction_ScanAccepted);
            ScanningController.getInstance().ScanFailed -= new EventHandler(AcquireScanAction_ScanFailed);
        }


        /// <summary>
        /// Runs when the controller accepts a scan. The active child is checked again at this
        /// moment, and it may not be the form that started the scan.
        /// </summary>
        void AcquireScanAction_ScanAccepted(object sender, EventArgs e)
        {
            var startTick = Environment.TickCount;
            if (perfLogger.IsInfoEnabled)
                perfLogger.Info("Scanning - Start Scan accepted,0");
            ScanningHelper scanningHelper = new ScanningHelper();

            try
            {
                if (RISShellView.getInstance().ActiveMdiChild is ContextAwareForm)
                {
                    // Context forms are told their data window changed; no save is done here.
                    scanningHelper.FireChangesMadeOnActiveDataWindow();

                }
                else if (RISShellView.getInstance().ActiveMdiChild is BaseWorkListForm)
                {
                    var startTick2 = Environment.TickCount;
                    if (perfLogger.IsInfoEnabled)
                        perfLogger.Info("Scanning - Before saving scand to DB via worklist,0");

                    // Saves using the context captured in DoAction; a DoRefreshWorklist event is
                    // then raised through NavItemLauncher.
                    scanningHelper.SaveScanToDataBaseViaWorklist(myContext);

                    var endTick2 = Environment.TickCount;
                    if (perfLogger.IsInfoEnabled)
                        perfLogger.Info("Scanning - After saving scand to DB via worklist," + (endTick2 - startTick2));

                    NavItemLauncher.Instance.Launch("FireEvent", "EventName=DoRefreshWorklist");
                }
            }
            finally
            {
                // Detaching in finally keeps these handlers from running for a later scan, even if
                // the save throws.
                ScanningController.getInstance().ScanAccepted -= new EventHandler(AcquireScanAction_ScanAccepted);
                ScanningController.getInstance().ScanFailed -= new EventHandler(AcquireScanAction_ScanFailed);
            }
            var endTick = Environment.TickCount;
            if (perfLogger.IsInfoEnabled)
                perfLogger.Info("Scanning - End Scan accepted," + (endTick - startTick));
        }

        #endregion
    }
}
