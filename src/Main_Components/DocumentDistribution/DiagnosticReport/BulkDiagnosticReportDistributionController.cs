/*
 * Distributes batches of diagnostic reports through a two-stage pipeline run by one shared
 * controller and a progress window. AddBulk settles the delivery method and printer, usually
 * through a dialog, and Enqueue passes the batch to a loader task. The loader splits it into
 * chunks, adds a Pending grid row per report and hands each chunk with a distributer to an STA
 * worker thread through a one-slot queue. That thread runs the Initialize, Populate, Approve,
 * Distribute and Audit steps and marks rows Distributed or Failed. A pause event, an exit flag and
 * a work counter link both workers to the window's Start, Pause and Close.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Velneto.LandeTor.DocumentDistribution;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Peripherals.Printing;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Views;

using GUIIntercept = Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept;

namespace Velneto.LandeTor.UI.Main_Components.DocumentDistribution.DiagnosticReport
{
    /// <summary>
    /// Holds at most one pipeline at a time. Init builds the queues, workers and window only when
    /// mInitRequired is set, and Close clears them again, so batches added while a pipeline runs
    /// join that pipeline and share its progress totals.
    /// </summary>
    public class BulkDiagnosticReportDistributionController
    {
        /// <summary>
        /// Created lazily by getInstance under objInstanceLock; the second null check inside the
        /// lock stops two threads that both saw null from each building a controller.
        /// </summary>
        private static BulkDiagnosticReportDistributionController instance = null;
        private static object objInstanceLock = new Object();

        private readonly string strPatientName = GUIIntercept.ApplyTranslation("PATIENT_NAME");
        private readonly string strPatientID = GUIIntercept.ApplyTranslation("Patient ID");
        private readonly string strReportKey = GUIIntercept.ApplyTranslation("REPORT_KEY");
        private readonly string strVersion = GUIIntercept.ApplyTranslation("Report Version");
        private readonly string strReportStatus = GUIIntercept.ApplyTranslation("Report Status");
        private readonly string strSendTo = GUIIntercept.ApplyTranslation("SEND_TO");
        private readonly string strCopies = GUIIntercept.ApplyTranslation("Copies");
        private readonly string strDistributionStatus = GUIIntercept.ApplyTranslation("Distribution Status");
        private readonly string strOutput = GUIIntercept.ApplyTranslation("Output");

        private readonly string strPending = GUIIntercept.ApplyTranslation("Pending");
        private readonly string strProcessing = GUIIntercept.ApplyTranslation("Processing");
        private readonly string strDistributed = GUIIntercept.ApplyTranslation("Distributed");
        private readonly string strFailed = GUIIntercept.ApplyTranslation("Failed");

        private readonly string[] distributionSteps = new[] 
        {
            GUIIntercept.ApplyTranslation("Initialize"),
            GUIIntercept.ApplyTranslation("Populate"),
            GUIIntercept.ApplyTranslation("Approve"),
            GUIIntercept.ApplyTranslation("Distribute"),
            GUIIntercept.ApplyTranslation("Audit")
        };

        /// <summary>
        /// Goes from true to false, until the next Init, when a batch is queued with
        /// closeAfterDistribute false, on Pause, on any failed report or on an exception. While it
        /// stays true, the window closes itself once all work is done.
        /// </summary>
        private Boolean mCloseAfterDistribute = true;
        /// <summary>
        /// Set by Close and cleared by its cleanup task once the workers have stopped; both workers
        /// check it between steps, and Init waits on mCleanupTask while it is set.
        /// </summary>
        private Boolean mExit = false;
        private Boolean mInitRequired = true;
        /// <summary>
        /// Counts outstanding work: one per batch queued and one per chunk handed to the
        /// distribution thread, each decremented when the loader finishes that batch or the chunk
        /// is done. A batch of 250 reports with chunk size 100 adds 1 and then 3, then removes 1
        /// and 3, ending at 0, which auto-close and the close prompt look for.
        /// </summary>
        private Int32 mEnqeuedCounter = 0;
        /// <summary>
        /// mProcessed grows by chunk length, empty containers included, and mTotal by the number of
        /// contexts queued; mFailed grows in DistributeNext as rows end up Failed.
        /// </summary>
        private Int32 mProcessed = 0;
        private Int32 mFailed = 0;
        private Int32 mTotal = 0;

        private Status mStatusDS = null;
        private BulkDiagnosticReportDistributionForm mDistributionForm = null;
        /// <summary>
        /// Starts signalled so the workers run; Pause resets it, and both workers then block at
        /// their WaitOne calls until Start sets it again.
        /// </summary>
        private ManualResetEvent mPauseSignal = new ManualResetEvent(true);
        private BlockingCollection<KeyValuePair<List<RISContext>, DocumentDistributionDetails>> mLoadersQueue = null;
        /// <summary>
        /// Created with a bound of 1 in Init, so the loader blocks on Add until the distribution
        /// thread takes the previous chunk; at most one loaded chunk waits while another is being
        /// distributed.
        /// </summary>
        private BlockingCollection<KeyValuePair<DiagnosticReportDistributer, DataSetContainerList>> mDistributerQueue = null;
        private DataTable mDistributionTable = null;
        /// <summary>
        /// Maps each non-empty container to its grid row so the distribution thread and
        /// CheckFailures can update its status; entries are removed when their chunk finishes,
        /// while the rows stay in the table.
        /// </summary>
        private Dictionary<DataSetContainer, DataRow> mDicDSCtoDataRow = null;
        private Task mLoadingTask = null;
        private Thread mDistributionThread = null;
        /// <summary>
        /// Held by Enqueue while it calls Init and raises the counters, and by TryAutoClose and
        /// Form_OnClose while they decide to Close, so no new batch can slip in between that
        /// decision and mExit being set.
        /// </summary>
        private Object mLockEnqueueExit = new Object();
        // Taken by the loader and the distribution thread while they touch the row map or the
        // grid table.
        private Object mLockRows = new Object();
        private Task mCleanupTask = null;

        /// <summary>
        /// Returns the shared controller, creating it on first use.
        /// </summary>
        public static BulkDiagnosticReportDistributionController getInstance()
        {
            if (instance == null)
            {
                lock (objInstanceLock)
                {
                    if (instance == null)
                        instance = new BulkDiagnosticReportDistributionController();
                }
            }
            return instance;
        }

        /// <summary>
        /// The empty Status instance only supplies DataSetName for the lookup; it is then replaced
        /// by the lookup table, which later turns VERSION_STATUS_KEY into a description for the
        /// grid.
        /// </summary>
        public BulkDiagnosticReportDistributionController()
        {
            mStatusDS = new Status();
            mStatusDS = (Status)RISDataStore.getInstance().getLookupTable(mStatusDS.DataSetName);

            main.PreClose += this.main_PreClose;
        }

        /// <summary>
        /// When the main window is about to close, closes and disposes the progress window, setting
        /// ExternallyClosing first; an exception is logged, and the form reference is then left
        /// uncleared.
        /// </summary>
        void main_PreClose(object sender, EventArgs e)
        {
            if (mDistributionForm != null)
            {
                try
                {
                    mDistributionForm.ExternallyClosing = true;
                    mDistributionForm.Close();
                    mDistributionForm.Dispose();
                    mDistributionForm = null;
                }
                catch (Exception ex)
                {
                    Logger.Log(new decimal(125263), "Exception in mDistributionForm.Close during Main.PreClose event: " + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Builds a fresh pipeline when one is needed; Enqueue calls it while holding
        /// mLockEnqueueExit.
        /// </summary>
        public void Init()
        {
            // A set exit flag means a Close cleanup is still running. Wait for it to finish;
            // if it throws, the flag is cleared and everything is rebuilt here rather
            // than reusing queues that are being disposed.
            if (mExit)
            {
                Boolean blForceInit = false;
                try
                {
                    mCleanupTask.Wait();
                }
                catch (Exception)
                {
                    blForceInit = true;
                }

                if (blForceInit)
                {
                    mExit = false;
                    mInitRequired = true;
                }
            }

            if (mInitRequired)
            {
                // The table, form, queues and map are rebuilt together, and the workers read these
                // fields, so they must exist before the loader task and the distribution thread
                // start.
                mDistributionTable = new DataTable();
                InitializeDataModel();
                mDistributionForm = new BulkDiagnosticReportDistributionForm(mDistributionTable);
                mDistributionForm.OnStart += Form_OnStart;
                mDistributionForm.OnPause += Form_OnPause;
                mDistributionForm.OnClose += Form_OnClose;
                mLoadersQueue = new BlockingCollection<KeyValuePair<List<RISContext>, DocumentDistributionDetails>>();
                mDistributerQueue = new BlockingCollection<KeyValuePair<DiagnosticReportDistributer, DataSetContainerList>>(1);
                mDicDSCtoDataRow = new Dictionary<DataSetContainer, DataRow>();
                mLoadingTask = Task.Factory.StartNew(LoadNext);
                mDistributionThread = new Thread(DistributeNext);
                mDistributionThread.IsBackground = true;
                // The thread is a background thread, so it cannot keep the process alive at exit.
                mDistributionThread.ApartmentState = ApartmentState.STA;
                mDistributionThread.Start();

                // Counters and the auto-close flag are reset only with a new pipeline; batches
                // added to a running pipeline accumulate on them.
                mEnqeuedCounter = 0;
                mProcessed = 0;
                mFailed = 0;
                mTotal = 0;
                mCloseAfterDistribute = true;
                mInitRequired = false;
            }
        }

        /// <summary>
        /// Column names are the translated captions, and rows are later addressed by the same
        /// translated strings.
        /// </summary>
        private void InitializeDataModel()
        {
            mDistributionTable.Columns.Add(strPatientName, typeof(String));
            mDistributionTable.Columns.Add(strPatientID, typeof(String));
            mDistributionTable.Columns.Add(strReportKey, typeof(String));
            mDistributionTable.Columns.Add(strVersion, typeof(String));
            mDistributionTable.Columns.Add(strReportStatus, typeof(String));
            mDistributionTable.Columns.Add(strSendTo, typeof(String));
            mDistributionTable.Columns.Add(strCopies, typeof(String));
            mDistributionTable.Columns.Add(strDistributionStatus, typeof(String));
            mDistributionTable.Columns.Add(strOutput, typeof(String));
        }

        /// <summary>
        /// Settles delivery details for one batch and enqueues it. Auto distribution skips the
        /// dialog and is honoured only when the default delivery method code is "P"; if its checks
        /// fail, an error is shown and the batch is dropped. Otherwise AddBulkDiagnosticReportsForm
        /// edits the details, and any result other than OK drops the batch.
        /// </summary>
        public void AddBulk(List<RISContext> lstContext, 
            String defaultDeliveryMethodCode, 
            Boolean setApproved, 
            Boolean closeAfterDistribute, 
            Boolean autoDistribute,
            Boolean showCarbonCopy,
            Boolean markCarbonCopy,
            String[] availableDeliveryMethodsCodes)
        {
            if (autoDistribute && defaultDeliveryMethodCode != "P")
            {
                autoDistribute = false;
            }

            DocumentDistributionDetails details = new DocumentDistributionDetails();
            details.ChangeStatusToApproved = setApproved;
            details.Copies = 1;
            // The default code is resolved against the available codes and translated to a key;
            // when no key results, the configured print delivery method key is used.
            var deliveryMethodCode = DistributionUtils.GetDefaultAvailableDeliveryMethodCode(defaultDeliveryMethodCode, availableDeliveryMethodsCodes);
            var deliveryMethodKey = DistributionUtils.DeliveryMethodCodeToKeyTransalator(deliveryMethodCode);

            if (deliveryMethodKey.HasValue)
            {
                details.DeliveryMethod = deliveryMethodKey.Value;
            }
            else
            {
                details.DeliveryMethod = GUIConfiguration.getInstance().PrintDeliveryMethodKey;
            }

            details.PrintCarbonCopy = markCarbonCopy;

            String[] lClientPrinters;
            // Server printers map a display name to a full path; the dialog and SendTo use the
            // display name until the translation near the end of AddBulk.
            SortedDictionary<String, String> lServerPrinters;  
            InitPrinters(out lClientPrinters, out lServerPrinters);

            String clienPrinter = PrintEngine.GetDefaultPrinter();
            // A saved server-printer preference selects server distribution. The preference is
            // compared with the full paths, so it is mapped back to its display name; if no server
            // printer has that path, FirstOrDefault yields a null Key and the placeholder text is
            // used instead.
            String defaultServerPrinter = UserPreferenceContainer.getInstance().ServerPrinterName;
            
            if (!String.IsNullOrEmpty(defaultServerPrinter))
            {
                defaultServerPrinter = lServerPrinters.FirstOrDefault(x => x.Value == defaultServerPrinter).Key;
                if (String.IsNullOrEmpty(defaultServerPrinter))
                {
                    defaultServerPrinter = "<{DEFAULT SERVER PRINTER NOT FOUND}>";
                }

                details.Distributer = DistributionType.Server;
                details.SendTo = defaultServerPrinter;
            }
            else
            {
                details.Distributer = DistributionType.Local;
                details.SendTo = clienPrinter;
            }

            if (autoDistribute)
            {
                // For auto distribution the target must be non-empty and, for server distribution,
                // a known printer name; the placeholder text fails this check because it is not a
                // key.
                if (String.IsNullOrEmpty(details.SendTo) ||
                    (details.Distributer == DistributionType.Server && !lServerPrinters.ContainsKey(details.SendTo)))
                {
                    if (details.Distributer == DistributionType.Local)
                        MessageBoxCS.Show("Can't get local printer name", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    else
                        MessageBoxCS.Show("Can't get server printer name", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                    details = null;
                }
                else if (setApproved && AuthorizationManager.GetAuthLevelCurrentUser("UI.PPS.Report.ApproveAndPrint") != AuthorizationLevel.Full)
                {
                    // Approving while printing needs full authorization on the
                    // "UI.PPS.Report.ApproveAndPrint" right.
                    MessageBoxCS.Show("No permission for setting status to Approved", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    details = null;
                }
            }

            // details is null here only after a failed auto-distribution check, so every list that
            // reaches the dialog or the queue is deduplicated. LoadNext builds a dictionary keyed
            // by ReportKey, which needs unique keys, and the dialog count shows the deduplicated
            // size.
            if (details != null)
            {
                //remove duplicated reports
                lstContext = lstContext.Distinct(new RISContextReportKeyComparer()).ToList();
            }

            if (!autoDistribute)
            {
                AddBulkDiagnosticReportsForm addForm = new AddBulkDiagnosticReportsForm();
                addForm.Initialize(lstContext.Count, 
                    showCarbonCopy, 
                    setApproved, 
                    details, 
                    lClientPrinters,
                    clienPrinter, 
                    lServerPrinters.Keys.ToArray(),
                    defaultServerPrinter, 
                    availableDeliveryMethodsCodes);
                if (addForm.ShowDialog(RISShellView.getInstance()) == DialogResult.OK)
                {
                    details = addForm.DistributionDetails;
                }
                else
                {
                    details = null;
                }
            }

            if (details != null)
            {
                // For server printing, SendTo is swapped from the display name to the full path;
                // the indexer requires SendTo to be one of the names built by InitPrinters. Grid
                // rows later show this full path.
                if (details.DeliveryMethod == GUIConfiguration.getInstance().PrintDeliveryMethodKey &&
                    details.Distributer == DistributionType.Server)
                {
                    details.SendTo = lServerPrinters[details.SendTo];
                }

                // Enqueue works on a background task, so AddBulk returns before the batch is
                // actually queued.
                Enqueue(lstContext, details, closeAfterDistribute);
            }
        }

        /// <summary>
        /// Builds both printer lists: installed client printers sorted case-insensitively, and
        /// server printers from the printer lookup table keyed by NAME_IN_RIS, skipping rows whose
        /// name or full path is empty.
        /// </summary>
        private void InitPrinters(out String[] clientPrinters, out SortedDictionary<String, String> serverPrinters)
        {
            Printer printerTable = new Printer();
            printerTable = (Printer)RISDataStore.getInstance().getLookupTable(printerTable.DataSetName);

            clientPrinters = PrintEngine.GetInstalledPrinters();
            clientPrinters = clientPrinters.OrderBy(x => x, StringComparer.OrdinalIgnoreCase).ToArray();

            serverPrinters = new SortedDictionary<string, string>();
            for (int i = 0; i < printerTable.PRINTER.Count; i++)
            {
                if (printerTable.PRINTER[i].NAME_IN_RIS.Length > 0 && printerTable.PRINTER[i].FULL_PATH.Length > 0)
                {
                    serverPrinters.Add(printerTable.PRINTER[i].NAME_IN_RIS, printerTable.PRINTER[i].FULL_PATH);
                }
            }
        }


        /// <summary>
        /// Queues work from a thread-pool task. Under mLockEnqueueExit it runs Init, so a batch
        /// arriving while Close's cleanup runs waits for it and then starts a new pipeline. Showing
        /// the window and refreshing progress are marshalled to the shell's UI thread with Invoke.
        /// </summary>
        private void Enqueue(List<RISContext> lstContext, DocumentDistributionDetails distributionDetails, Boolean closeAfterDistribute)
        {
            Task.Factory.StartNew(() =>
                {
                    lock (mLockEnqueueExit)
                    {
                        Init();

                        // One batch asking to stay open keeps the window open for the whole run,
                        // since nothing here sets the flag back to true.
                        if (closeAfterDistribute == false)
                            mCloseAfterDistribute = false;

                        mLoadersQueue.Add(new KeyValuePair<List<RISContext>, DocumentDistributionDetails>(lstContext, distributionDetails));
                        // Counted before LoadNext can decrement it after finishing this batch, and
                        // raised under the lock TryAutoClose checks with.
                        Interlocked.Increment(ref mEnqeuedCounter);
                        mTotal += lstContext.Count;
                    }

                    RISShellView.getInstance().Invoke(new Action(() =>
                        {
                            mDistributionForm.Show();
                            mDistributionForm.UpdateProgress(mProcessed, mTotal, mFailed);
                        }));
                });
        }

        /// <summary>
        /// Loader worker body, run on mLoadingTask. Take blocks until a batch arrives; after
        /// CompleteAdding it throws InvalidOperationException, which ends the loop quietly.
        /// </summary>
        private void LoadNext()
        {
            try
            {
                while (!mExit && !mLoadersQueue.IsCompleted)
                {
                    KeyValuePair<List<RISContext>, DocumentDistributionDetails> pairContextsDetails = mLoadersQueue.Take();

                    // While paused, the batch is held here after Take rather than left in the
                    // queue, until Start is pressed.
                    mPauseSignal.WaitOne();

                    ILoader loader = new DiagnosticReportsLoader();
                    loader.Init(pairContextsDetails.Key);

                    // Maps report keys to contexts so each row can show patient name and ID;
                    // ToDictionary needs unique ReportKey values, which AddBulk's Distinct
                    // supplies.
                    Dictionary<decimal, RISContext> dicContexts = pairContextsDetails.Key.ToDictionary(x => x.ReportKey);

                    while (!mExit && loader.GetNumberOfRemainingRecords() > 0)
                    {
                        // The chunk size comes from configuration and also sets how many reports
                        // one distributer handles.
                        DataSetContainerList lDSCList = loader.GetNextChunk(GUIConfiguration.getInstance().ClientDiagnosticReportsDistributionChunkSize);

                        DiagnosticReportDistributer distributer;
                        // Only printing to a local printer uses the local distributer; every other
                        // combination, including local distribution with another delivery method,
                        // uses the server distributer.
                        if (pairContextsDetails.Value.Distributer == DistributionType.Local &&
                            pairContextsDetails.Value.DeliveryMethod == GUIConfiguration.getInstance().PrintDeliveryMethodKey)
                        {
                            distributer = new DiagnosticReportLocalPrinterDistributer(pairContextsDetails.Value, lDSCList, GUIConfiguration.getInstance().ClientDiagnosticReportsDistributionMaxConcurrentThreads);
                        }
                        else
                        {
                            distributer = new DiagnosticReportServerDistributer(pairContextsDetails.Value, lDSCList, GUIConfiguration.getInstance().ClientDiagnosticReportsDistributionMaxConcurrentThreads);
                        }

                        //update grid with pending distribution
                        lock (mLockRows)
                        foreach (DataSetContainer dsc in lDSCList.List)
                        {
                            //non empty dsc
                            if (dsc != null && dsc.reportDetail != null && dsc.reportDetail.REPORT.Count > 0)
                            {
                                // Containers without report data get no row and no map entry, so
                                // GetRow returns null for them later. Rows are inserted at index
                                // 0, so the newest chunk is shown at the top of the grid.
                                var dr = dsc.reportDetail.REPORT[0];
                                var context = dicContexts[dr.REPORT_KEY];
                                DataRow row = mDistributionTable.NewRow();
                                row[strPatientName] = context.PatientFullName;
                                row[strPatientID] = context.PatientID;
                                row[strReportKey] = dr.REPORT_KEY;
                                row[strVersion] = dr.VERSION;
                                row[strReportStatus] = mStatusDS.STATUS.FindBySTATUS_KEY(dr.VERSION_STATUS_KEY).DESCRIPTION;
                                row[strSendTo] = pairContextsDetails.Value.SendTo;
                                row[strCopies] = pairContextsDetails.Value.Copies;
                                row[strDistributionStatus] = strPending;
                                row[strOutput] = String.Empty;
                                mDistributionTable.Rows.InsertAt(row, 0);
                                mDicDSCtoDataRow.Add(dsc, row);
                            }
                        }

                        // Raised before Add so the chunk is counted while it waits in the one-slot
                        // queue; Add blocks while the slot is full.
                        Interlocked.Increment(ref mEnqeuedCounter);
                        mDistributerQueue.Add(new KeyValuePair<DiagnosticReportDistributer, DataSetContainerList>(distributer, lDSCList));

                        // Pause is also honoured between chunks of one batch.
                        mPauseSignal.WaitOne();
                    }

                    // Balances the increment made in Enqueue for this batch; it runs only after
                    // every chunk has been queued, so the counter cannot reach zero while a batch
                    // is still being split.
                    Interlocked.Decrement(ref mEnqeuedCounter);
                }
            }
            catch (InvalidOperationException) { }
            catch (Exception ex)
            {
                // InvalidOperationException from a completed queue is the normal shutdown path and
                // is swallowed above; any other exception is logged and ends the loader.
                Logger.Log(new decimal(125263), "Exception in load next chunk method: " + ex.ToString());
            }
        }

        /// <summary>
        /// Distribution worker body, run on the STA thread. For each chunk it marks rows
        /// Processing, runs the distributer's five steps with a failure check after each, marks the
        /// remaining rows Distributed, then releases the chunk and may trigger auto-close.
        /// </summary>
        private void DistributeNext()
        {
            try
            {
                while (!mExit && !mDistributerQueue.IsCompleted)
                {
                    KeyValuePair<DiagnosticReportDistributer, DataSetContainerList> pairDistributerDSCs = mDistributerQueue.Take();

                    // As in LoadNext, a paused pipeline holds the taken chunk here.
                    mPauseSignal.WaitOne();

                    // A chunk taken after Close has begun gets no row or counter updates.
                    if (!mExit)
                    {
                        lock (mLockRows)
                        foreach (DataSetContainer dsc in pairDistributerDSCs.Value.List)
                        {
                            DataRow row = GetRow(dsc);
                            if (row != null)
                                row[strDistributionStatus] = strProcessing;
                        }
                        // Indexes distributionSteps and names the step that is running, not one
                        // that has finished: Init 0, Populate 1, PreDistributionAction 2 shown as
                        // Approve, Distribute 3, Audit 4. If Distribute throws, the index is 3 and
                        // the output reads "Failed: Distribute".
                        int lastCompletedStepIndex = 0;

                        try
                        {
                            pairDistributerDSCs.Key.Init();
                            CheckFailures(pairDistributerDSCs, lastCompletedStepIndex);
                            lastCompletedStepIndex++;

                            pairDistributerDSCs.Key.Populate();
                            CheckFailures(pairDistributerDSCs, lastCompletedStepIndex);

                            // A Close between Populate and the later steps stops the chunk before
                            // PreDistributionAction runs.
                            if (!mExit)
                            {
                                lastCompletedStepIndex++;
                                pairDistributerDSCs.Key.PreDistributionAction();
                                CheckFailures(pairDistributerDSCs, lastCompletedStepIndex);
                                lastCompletedStepIndex++;
                                pairDistributerDSCs.Key.Distribute();
                                CheckFailures(pairDistributerDSCs, lastCompletedStepIndex);
                                lastCompletedStepIndex++;
                                pairDistributerDSCs.Key.Audit();
                                CheckFailures(pairDistributerDSCs, lastCompletedStepIndex);

                                // Rows already marked Failed by CheckFailures keep their message
                                // and are counted in mFailed; the rest become Distributed.
                                lock (mLockRows)
                                foreach (DataSetContainer dsc in pairDistributerDSCs.Value.List)
                                {
                                    DataRow row = GetRow(dsc);
                                    if (row == null)
                                        continue;
                                    if (!row[strDistributionStatus].Equals(strFailed))
                                    {
                                        row[strDistributionStatus] = strDistributed;
                                    }
                                    else
                                        mFailed++;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // An exception fails every row of the chunk not already failed,
                            // recording the running step and the exception text, and turns off
                            // auto-close so the window stays open.
                            mCloseAfterDistribute = false;
                            lock (mLockRows)
                            foreach (DataSetContainer dsc in pairDistributerDSCs.Value.List)
                            {
                                DataRow row = GetRow(dsc);
                                if (row != null && !row[strDistributionStatus].Equals(strFailed))
                                {
                                    row[strDistributionStatus] = strFailed;
                                    row[strOutput] = String.Format("{0}: {1}{2}{3}", strFailed, distributionSteps[lastCompletedStepIndex], Environment.NewLine, ex.ToString());
                                }
                            }

                            // Adds the whole chunk length, including rows already marked Failed
                            // and empty containers.
                            mFailed += pairDistributerDSCs.Value.List.Length;
                        }

                        // Bookkeeping is skipped once Close has begun, since the cleanup task
                        // clears and nulls the map and queues.
                        if (!mExit)
                        {
                            lock (mLockRows)
                            foreach (DataSetContainer dsc in pairDistributerDSCs.Value.List)
                            {
                                // Rows leave the map but stay in the grid, so later lookups cannot
                                // reach a finished chunk's rows.
                                if (dsc != null)
                                    mDicDSCtoDataRow.Remove(dsc);
                            }

                            // Balances the increment made in LoadNext for this chunk.
                            Interlocked.Decrement(ref mEnqeuedCounter);

                            mProcessed += pairDistributerDSCs.Value.List.Length;
                            // Progress is updated from this worker thread, not through Invoke.
                            mDistributionForm.UpdateProgress(mProcessed, mTotal, mFailed);
                            DistributionUtils.FreeDSCList(pairDistributerDSCs.Value);

                            // CRQ : Auto close bulk distribution form
                            if (mCloseAfterDistribute && mEnqeuedCounter == 0)
                            {
                                // TryAutoClose runs on this thread and may call Close, whose
                                // cleanup task joins this thread; that join completes once this
                                // loop sees mExit and returns.
                                TryAutoClose();
                            }
                        }
                    }
                }
            }
            catch (InvalidOperationException) { }
            catch (Exception ex)
            {
                Logger.Log(new decimal(125263), "Exception in distribute next chunk method: " + ex.ToString());
            }
        }

        /// <summary>
        /// Reads the distributer's Errors array, where index i matches container i of the chunk,
        /// and marks each reported row Failed with the current step name and error text. A row
        /// keeps the first failure recorded for it, so a report failing in Populate still shows
        /// Populate after later steps. Each new failure turns off auto-close.
        /// </summary>
        private void CheckFailures(KeyValuePair<DiagnosticReportDistributer, DataSetContainerList> pairDistributerDSCs, int lastStep)
        {
            DiagnosticReportDistributer distributer = pairDistributerDSCs.Key;
            DataSetContainerList lDSCList = pairDistributerDSCs.Value;

            lock (mLockRows)
            for (int i = 0; i < distributer.Errors.Length; i++)
            {
                if (!String.IsNullOrEmpty(distributer.Errors[i]))
                {
                    DataRow row = GetRow(lDSCList.List[i]);
                    if (row != null && !row[strDistributionStatus].Equals(strFailed))
                    {
                        row[strDistributionStatus] = strFailed;
                        row[strOutput] = String.Format("{0}: {1}{2}{3}", strFailed, distributionSteps[lastStep], Environment.NewLine, distributer.Errors[i]);
                        mCloseAfterDistribute = false;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the grid row for a container, or null for a null container or one without a row,
        /// either empty or from a finished chunk. Callers hold mLockRows.
        /// </summary>
        private DataRow GetRow(DataSetContainer dsc)
        {
            DataRow row = null;
            if (dsc != null)
                mDicDSCtoDataRow.TryGetValue(dsc, out row);
            return row;
        }

        /// <summary>
        /// Waits up to 20 × 100 ms, about 2 seconds, while the counter stays zero, so a batch
        /// queued right after the last chunk can register first. It then rechecks every condition
        /// under mLockEnqueueExit, the lock Enqueue holds while raising the counter, so a new batch
        /// either counts before the check or waits in Init for the cleanup.
        /// </summary>
        private void TryAutoClose()
        {
            if (!mExit)
            {
                for (int i = 0; i < 20 && !mExit && mEnqeuedCounter == 0; i++) // Add Sleep of additional 2 seconds.
                    Thread.Sleep(100);

                if (!mExit && mEnqeuedCounter == 0)
                {
                    lock (mLockEnqueueExit)
                    {
                        if (!mExit)
                        {
                            if (mCloseAfterDistribute && mEnqeuedCounter == 0)
                            {
                                Close();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pausing stops both workers at their next WaitOne and keeps the window open after the run
        /// ends, because auto-close is turned off.
        /// </summary>
        private void Form_OnPause(object sender, EventArgs e)
        {
            mPauseSignal.Reset();
            mCloseAfterDistribute = false;
        }
        
        /// <summary>
        /// Releases workers blocked on the pause event; auto-close stays off if Pause already
        /// cleared it.
        /// </summary>
        private void Form_OnStart(object sender, EventArgs e)
        {
            mPauseSignal.Set();
        }

        /// <summary>
        /// Handles the window's close request. Workers are paused while the user decides, and the
        /// question is asked only when mEnqeuedCounter shows outstanding work.
        /// </summary>
        private void Form_OnClose(object sender, EventArgs e)
        {
            if (!mExit)
            {
                lock (mLockEnqueueExit)
                {
                    if (!mExit)
                    {
                        Boolean closeDistribution = true;

                        // WaitOne(0) tests the event without blocking; false means the run was
                        // already paused before the close request.
                        Boolean mIsPauseSignalAlreadyReset = !mPauseSignal.WaitOne(0);
                        mPauseSignal.Reset();

                        if (mEnqeuedCounter > 0)
                        {
                            closeDistribution = MessageBoxCS.Show("The distribution process is still active. Are you sure you wan to terminate it and close the bulk distribution window?",
                                mDistributionForm.Text, MessageBoxButtons.YesNo) == DialogResult.Yes;
                        }

                        if (closeDistribution)
                        {
                            Close();                           
                        }
                        else
                        {
                            if (!mIsPauseSignalAlreadyReset)
                                mPauseSignal.Set(); // Do not set if previously not set, because Start must click Play button manualy.
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts shutdown and returns at once; callers hold mLockEnqueueExit. Resetting the pause
        /// event and setting mExit stop the workers at their next check, and the cleanup task does
        /// the rest.
        /// </summary>
        private void Close()
        {
            mPauseSignal.Reset();
            mExit = true;
            mCleanupTask = Task.Factory.StartNew(() =>
            {
                // CompleteAdding makes a blocked Take, or the loader's blocked Add on the one-slot
                // queue, throw InvalidOperationException, which both workers treat as a normal
                // stop.
                mDistributerQueue.CompleteAdding();
                mLoadersQueue.CompleteAdding();

                // Wakes workers parked on the pause event so they can see mExit and leave; it was
                // reset above only to keep them from starting new work meanwhile.
                mPauseSignal.Set();

                // Queues and the map are disposed only after both workers have ended, since until
                // then they still use them.
                mLoadingTask.Wait();

                mDistributionThread.Join();
                mLoadersQueue.Dispose();
                mLoadersQueue = null;
                mDistributerQueue.Dispose();
                mDistributerQueue = null;
                mDicDSCtoDataRow.Clear();
                mDicDSCtoDataRow = null;

                // The window is closed on its own UI thread, with ExternallyClosing set first as
                // in main_PreClose.
                mDistributionForm.Invoke(new Action(() =>
                {
                    mDistributionForm.ExternallyClosing = true;
                    mDistributionForm.Close();
                    mDistributionForm.Dispose();
                    mDistributionForm = null;
                }));

                // mInitRequired is set before mExit is cleared, so an Init that sees mExit false,
                // or that waited on this task, always finds a rebuild required.
                mInitRequired = true;
                mExit = false;
            });
        }
    }

    /// <summary>
    /// Treats two contexts as equal when their ReportKey values match; with Distinct in AddBulk,
    /// the first context for each key is kept.
    /// </summary>
    internal class RISContextReportKeyComparer : IEqualityComparer<RISContext>
    {
        public bool Equals(RISContext x, RISContext y)
        {
            return x.ReportKey == y.ReportKey;
        }

        /// <summary>
        /// The hash uses ReportKey only, matching Equals.
        /// </summary>
        public int GetHashCode(RISContext obj)
        {
            return obj.ReportKey.GetHashCode();
        }
    }
}
