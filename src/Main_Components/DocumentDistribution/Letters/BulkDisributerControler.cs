/*
 * Runs bulk letter distribution for lists of patient contexts. Each accepted bulk adds a loader. A
 * background data thread pulls records from all loaders in chunks into a grid-bound table, has a
 * second STA thread build one document per row, and uploads each chunk's archive rows to the
 * server. The two threads hand work over through a queue and a result dictionary, and the data
 * thread polls until its own request comes back. Start, pause and close from the dialog act
 * through two wait handles and the shared flags pauseDistribute, closeDistributeForm,
 * processingData and loadData. Row status is stored as translated text, and status bar counts come
 * from loader totals and table rows.
 */
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.DocumentDistribution;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.Lib.util;
using r2AsposeProxy;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Reporting;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Views;
using r2ReportingController;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Windows.Forms;
using WordProxyInf;

namespace Velneto.LandeTor.UI.Main_Components.DocumentDistribution.Letters
{
    /// <summary>
    /// Process-wide singleton obtained through getInstance. One dialog and one pair of worker
    /// threads serve every bulk added while that dialog is open.
    /// </summary>
    public class BulkDisributerControler
    {        
        /// <summary>
        /// Dialog that shows the table and raises start, pause and close. It is set to null once
        /// closed, and AddBulk uses that to decide whether to build a new dialog and new threads.
        /// </summary>
        BulkDistributerDialog mBulkDistributerDialog = null;
        /// <summary>
        /// Grid-bound table with one row per record to distribute. Rows are appended at the end, so
        /// the rows of the newest chunk are the last rows, and later steps locate a chunk by
        /// counting back from the end.
        /// </summary>
        DataTable mDistributionTable = new DataTable("Flat Table");
        /// <summary>
        /// Manual-reset handle. While it is set, DistributeDataThread keeps calling Distribute pass
        /// after pass; resetting it makes the thread block once the current pass returns.
        /// </summary>
        ManualResetEvent mDistributeDataThreadSignal;
        /// <summary>
        /// Auto-reset handle. Each Set releases one wait of the generator thread, which then takes
        /// at most one queued request.
        /// </summary>
        AutoResetEvent mDocumentGeneratorThreadSignal;

        /// <summary>
        /// These names are translated, so the table's column names follow the UI language. The last
        /// three names below are untranslated and label the columns that hold the type key and the
        /// objects needed for processing.
        /// </summary>
        string PatientName = GUIIntercept.ApplyTranslation("Patient Name");
        string DocumentType = GUIIntercept.ApplyTranslation("Document Type");
        string DocumentDescription = GUIIntercept.ApplyTranslation("Document Description");
        string DocumentLanguage = GUIIntercept.ApplyTranslation("Document Language");
        string DistributionMethod = GUIIntercept.ApplyTranslation("Distribution Method");
        string Copies = GUIIntercept.ApplyTranslation("Copies");
        string Status = GUIIntercept.ApplyTranslation("Status");
        string Output = GUIIntercept.ApplyTranslation("Output");
        string DocumentTypeKey = "Document Type Key";
        string DSC = "DSC";
        string DistributionProperties = "Distribution Properties";

        /// <summary>
        /// Flags shared between the UI thread and both workers without locking. pauseDistribute
        /// stops the loops at their next check, and closeDistributeForm ends both thread loops.
        /// processingData marks a running Distribute pass. loadData set to false makes the next
        /// pass reprocess the table's tail instead of loading new records.
        /// </summary>
        bool pauseDistribute = false;
        bool closeDistributeForm = false;
        bool processingData = false;
        bool loadData = true;

        /// <summary>
        /// Instance and lock used by the double-checked creation in getInstance.
        /// </summary>
        private static BulkDisributerControler mBulkDisributerControler = null;
        static object mLock = new object();

        /// <summary>
        /// Maps each active loader to its document type key and to the properties chosen in the
        /// bulk dialog. The key is decimal.MinValue when the bulk had no type. A loader is removed
        /// once it returns an empty chunk.
        /// </summary>
        ConcurrentDictionary<ILoader, KeyValuePair<decimal, BulkProperties>> mLoaders = null;
        /// <summary>
        /// Loaders that ran dry. They are kept so their extracted-record counts still enter the
        /// processed total.
        /// </summary>
        List<ILoader> mFinishedLoaders = null;

        Thread mDistributeDataThread = null;

        /// <summary>
        /// Usage count of each selected printer, kept per bulk-properties instance. getPrinter
        /// reads it to spread print jobs across printers.
        /// </summary>
        Dictionary<BulkProperties, Dictionary<string, int>> mPrintersForBulk = null;

        /// <summary>
        /// Requests from the data thread to the generator thread. Results come back in
        /// mGeneratedDocuments under the same request object.
        /// </summary>
        CustomQueue<DocumentToGenerateDetails> mDocumentsToGenerate = null;
        /// <summary>
        /// Keys compare by reference because DocumentToGenerateDetails does not override equality,
        /// so each waiter finds only its own result.
        /// </summary>
        ConcurrentDictionary<DocumentToGenerateDetails, GeneratedDocumentDetails> mGeneratedDocuments = null;
        Thread mDocumentGeneratorThread = null;
        /// <summary>
        /// Static lock held while the STND_REPORT_ITEMS data window container is created.
        /// </summary>
        static object mDWCCreationLock = new object();
        /// <summary>
        /// Read-only data window container passed to every LoadDocument call. It is created on the
        /// generator thread.
        /// </summary>
        DWContainer StndReportItems = null;
        /// <summary>
        /// Word-based reporting system, used when Word is installed and Adobe is not preferred. It
        /// is created and disposed on the generator thread.
        /// </summary>
        IReportingSystem mReportingSystem = null;
        /// <summary>
        /// Aspose helper used for generation whenever the Word path is not taken. It is also
        /// created and disposed on the generator thread.
        /// </summary>
        AsposeHelper mAsposeHelper = null;
        /// <summary>
        /// Row states. They are stored in the Status column as their translated names, so every
        /// status check compares translated strings.
        /// </summary>
        private enum DistributionStatus
        {
            Failed,
            Processing,
            Pending,
            Skipped,
            SentToServer
        }

        /// <summary>
        /// Status bar counters. They hold the total records across all bulks, the records extracted
        /// so far, the rows currently Failed or Skipped, and the number of successful rows already
        /// accounted for at the last table cleanup.
        /// </summary>
        int mTotalDocumentsNum = 0;
        int mProcessedDocuments = 0;
        int mFailedDocuments = 0;
        int mProcessedDocumentsBeforeCleaningNum = 0;

        /// <summary>
        /// One generation request: the resolved document key, the record's data and the distributer
        /// that builds the document.
        /// </summary>
        private class DocumentToGenerateDetails
        {
            public decimal docKey;
            public DataSetContainer dsc;
            public ILetterDistributer distributer;

            public DocumentToGenerateDetails(decimal aDocKey, DataSetContainer aDSC, ILetterDistributer aDistributer)
            {
                this.docKey = aDocKey;
                this.dsc = aDSC;
                this.distributer = aDistributer;
            }
        }

        /// <summary>
        /// Result of one generation: the document bytes (null on failure), the error text and the
        /// result code from LoadDocument.
        /// </summary>
        private class GeneratedDocumentDetails
        {
            public byte[] document;
            public string message;
            public ResultType result;

            public GeneratedDocumentDetails(byte[] aDocument, string aMessage, ResultType aResult)
            {
                this.document = aDocument;
                this.message = aMessage;
                this.result = aResult;
            }
        }

        /// <summary>
        /// Builds only the loader collections and the table columns. Queues, wait handles and
        /// threads are created later, when a dialog opens.
        /// </summary>
        private BulkDisributerControler()
        {
            mLoaders = new ConcurrentDictionary<ILoader, KeyValuePair<decimal, BulkProperties>>();
            mFinishedLoaders = new List<ILoader>();
            InitializeDataModel();
        }

        /// <summary>
        /// Creates fresh, unsignaled wait handles and new threads each time a new dialog is shown.
        /// Background threads do not keep the process alive. The generator thread runs in a
        /// single-threaded apartment, so the reporting objects it creates stay in that apartment.
        /// </summary>
        private void InitializeThreads()
        {
            mDistributeDataThreadSignal = new ManualResetEvent(false);
            mDistributeDataThread = new Thread(new ThreadStart(DistributeDataThread));
            mDistributeDataThread.IsBackground = true;

            mDocumentGeneratorThreadSignal = new AutoResetEvent(false);
            mDocumentGeneratorThread = new Thread(new ThreadStart(DocumentGeneratorThread));
            mDocumentGeneratorThread.IsBackground = true;
            mDocumentGeneratorThread.ApartmentState = ApartmentState.STA;
        }

        /// <summary>
        /// Runs on the generator thread before its loop, so the data window container and the
        /// reporting objects are created on the thread that uses them. On any failure it shows
        /// "Action failed." and resets both handles, so the threads stay blocked until something
        /// sets them again.
        /// </summary>
        private void InitializeDocumentGeneratorThread()
        {
            try
            {
                Logger.Log(124705, "InitializeDocumentGeneratorThread entered.");
                mDocumentsToGenerate = new CustomQueue<DocumentToGenerateDetails>();
                mGeneratedDocuments = new ConcurrentDictionary<DocumentToGenerateDetails, GeneratedDocumentDetails>();
                try
                {
                    CachableDWContainer CachableDataWindow = null;
                    lock (mDWCCreationLock)
                    {
                        // The container is taken from the first control of a cached data window
                        // instance, created under the static lock.
                        CachableDataWindow = CachableDWContainer.GetNewInstance("DataWindow.dll", "DataWindow.dwc.STND_REPORT_ITEMS");
                        StndReportItems = (DWContainer)CachableDataWindow.Controls[0];
                        if (StndReportItems == null)
                        {
                            Logger.Log(124445, "Can't create STND_REPORT_ITEMS data window container.");
                            throw new Exception("Can't create STND_REPORT_ITEMS data window container.");
                        }

                        //to get a read only instance:
                        StndReportItems.ReadOnly = true;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(124445, "Can't create STND_REPORT_ITEMS data window container. Exception: " + ex.ToString());
                    throw;
                }

                try
                {
                    // The Word proxy is created only when the shell reports Word. The Aspose
                    // helper is created when Word is missing or Adobe is preferred, which is the
                    // same test DocumentGeneratorThread uses to pick the generation path.
                    if (RISShellView.getInstance().IsWordInstalled)
                    {
                        if (mReportingSystem == null)
                        {
                            this.mReportingSystem = WordProxyFactory.CreateInstance();
                        }
                    }

                    if ((WordProxyFactory.IsWordInstalled && WordProxyFactory.UseAdobeInsteadOfWord) || (!WordProxyFactory.IsWordInstalled))
                    {
                        mAsposeHelper = new r2ReportingController.AsposeHelper();
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(124445, "Can't create reporting system. Exception: " + ex.ToString());
                    throw;
                }
            }
            catch (Exception cx)
            {
                // BeginInvoke posts the update to the dialog's UI thread without waiting for it.
                mBulkDistributerDialog.BeginInvoke(new Action(() => {
                    mBulkDistributerDialog.UpdateStatusBarAction("Action failed.");
                }));

                //Reset the event(thread will block atfer this line)
                mDistributeDataThreadSignal.Reset();
                mDocumentGeneratorThreadSignal.Reset();
            }
            finally
            {
                Logger.Log(124705, "InitializeDocumentGeneratorThread exit.");
            }
        }

        /// <summary>
        /// Called once from the constructor; the order here is the grid's column order. Copies is
        /// stored as text, and DocumentTypeKey holds decimal.MinValue for rows whose bulk had no
        /// document type.
        /// </summary>
        private void InitializeDataModel()
        {
            mDistributionTable.Columns.Add(PatientName, typeof(string));
            mDistributionTable.Columns.Add(DocumentType, typeof(string));
            mDistributionTable.Columns.Add(DocumentDescription, typeof(string));
            mDistributionTable.Columns.Add(DocumentLanguage, typeof(string));
            mDistributionTable.Columns.Add(DistributionMethod, typeof(string));
            mDistributionTable.Columns.Add(Copies, typeof(string));
            mDistributionTable.Columns.Add(Status, typeof(string));
            mDistributionTable.Columns.Add(Output, typeof(string));
            mDistributionTable.Columns.Add(DocumentTypeKey, typeof(decimal));
            mDistributionTable.Columns.Add(DSC, typeof(object));
            mDistributionTable.Columns.Add(DistributionProperties, typeof(object));
        }

        /// <summary>
        /// One pass on the data thread. It loads chunks from all loaders until no data is left or a
        /// pause is raised, and processes each chunk. When the loaders are exhausted, it cleans the
        /// table and resets the data handle. If closeDistributeForm is set when the loop ends, it
        /// also wakes the generator, clears all state and closes the dialog.
        /// </summary>
        private void Distribute()
        {
            Logger.Log(new decimal(124705), "Distribute entered.");
            // Starts true so the loop is entered. In a loading round it becomes true again only if
            // some loader returned rows or a pause cut the round short.
            bool DataExist = true;
            try
            {
                processingData = true;
                mBulkDistributerDialog.BeginInvoke(new Action(() => {
                    mBulkDistributerDialog.SetProcessing(true);
                }));
                //load data loop
                while (DataExist && !pauseDistribute)
                {
                    // The chunk size is read from configuration again on every round.
                    int ChunkSize = GUIConfiguration.getInstance().BulkDistributeChunkSize;
                    int ActualChunkSize = 0;
                    int numOfDataToLoad = int.MinValue;

                    // loadData is false only right after OnStart. That round skips loading and
                    // sets ActualChunkSize to the full chunk size, so ProcessData re-examines the
                    // last ChunkSize rows, including rows a pause left Pending or Processing.
                    if (loadData)
                    {
                        DataExist = false;
                        int loaderIndex = -1;

                        mBulkDistributerDialog.BeginInvoke(new Action(() => {
                            mBulkDistributerDialog.UpdateStatusBarAction("Retrieving data for next chunk...");
                        }));

                        List<ILoader> loadersForRemoving = new List<ILoader>();
                        foreach (ILoader loader in mLoaders.Keys)
                        {
                            if (pauseDistribute)
                            {
                                DataExist = true;
                                break;
                            }

                            // Every loader except the last asks for an even share, and the last
                            // asks for whatever remains of the chunk. Example with ChunkSize 100
                            // and three loaders: the first asks for 34 and gets 10, the second
                            // asks for 34 and gets 34, so the last asks for 100 - 44 = 56.
                            loaderIndex++;
                            if (loaderIndex == mLoaders.Count - 1)
                            {
                                numOfDataToLoad = ChunkSize - ActualChunkSize;
                            }
                            else
                            {
                                numOfDataToLoad = GetChunkSizePerLoader(ChunkSize, mLoaders.Count - loadersForRemoving.Count);
                            }

                            DataSetContainerList dataSetContainerList = loader.GetNextChunk(numOfDataToLoad);

                            // A null chunk skips the loader for this round but keeps it. An empty
                            // chunk marks the loader finished and queues it for removal.
                            if (dataSetContainerList == null)
                            {
                                continue;
                            }
                            else
                            {
                                if (dataSetContainerList.List.Length == 0)
                                {
                                    mFinishedLoaders.Add(loader);
                                    loadersForRemoving.Add(loader);
                                }
                                else
                                {
                                    ActualChunkSize += dataSetContainerList.List.Length;
                                    // The chunk's records are appended to the table. Their count
                                    // accumulates in ActualChunkSize, which ProcessData uses to
                                    // find them at the table's end.
                                    AddDataToDataModel(mLoaders[loader].Key, dataSetContainerList, mLoaders[loader].Value);
                                    DataExist = true;
                                }

                                //Ensuring we didn't get more records than we wanted
                                if (ActualChunkSize >= ChunkSize)
                                {
                                    break;
                                }
                            }
                        }

                        //removing from mLoaders all loaders that reached their end.
                        foreach (ILoader loaderForRemoving in loadersForRemoving)
                        {
                            // Finished loaders are removed after the enumeration instead of during
                            // it. Their counts survive in mFinishedLoaders.
                            if(mLoaders.ContainsKey(loaderForRemoving))
                            {
                                KeyValuePair<decimal, BulkProperties> loaderData;
                                mLoaders.TryRemove(loaderForRemoving, out loaderData);
                            }
                        }
                        loadersForRemoving.Clear();
                    }
                    else
                    {
                        // This round works on rows already in the table. The flag is restored so
                        // the following round loads again.
                        loadData = true;
                        ActualChunkSize = ChunkSize;
                    }

                    if (!pauseDistribute)
                    {
                        //process data
                        if(DataExist)
                        {
                            ProcessData(ActualChunkSize);
                        }
                        else
                        {
                            // No loader returned rows. The counts are refreshed, every successful
                            // row is recorded as already cleaned, SentToServer rows are removed,
                            // and resetting the handle makes DistributeDataThread block after this
                            // pass. Example: 500 extracted with 20 failed or skipped gives a
                            // baseline of 480.
                            mProcessedDocuments = GetNumOfProcessedDocuments();
                            mFailedDocuments = GetNumOfFailedDocuments();
                            mProcessedDocumentsBeforeCleaningNum = mProcessedDocuments - mFailedDocuments;

                            ClearProcessedDocuments();
                            mBulkDistributerDialog.BeginInvoke(new Action(() => {
                                mBulkDistributerDialog.SetScroll(RowScrollAction.Top);
                                mBulkDistributerDialog.UpdateStatusBarAction("Finished.");
                            }));
                            mDistributeDataThreadSignal.Reset();
                        }
                    }
                }

                // The loop ended because of a pause rather than a close. OnPause has already reset
                // the data handle.
                if (!closeDistributeForm && pauseDistribute)
                {
                    mBulkDistributerDialog.BeginInvoke(new Action(() => {
                        mBulkDistributerDialog.UpdateStatusBarAction("Distribution paused.");
                    }));
                }

                // A close was requested during a pass, so OnClose left the cleanup here. The
                // generator is woken so it sees the close flag and disposes its reporting objects.
                // State is then cleared, and the dialog is closed synchronously through Invoke
                // before the reference is dropped.
                if (closeDistributeForm)
                {
                    mDocumentGeneratorThreadSignal.Set();
                    Clear();
                    mBulkDistributerDialog.Invoke(new Action(() => {
                        mBulkDistributerDialog.Close();
                    }));
                    processingData = false;
                    mBulkDistributerDialog = null;
                }
            }
            catch (Exception ex)
            {
                // The handle is reset so the data thread blocks instead of retrying the pass at
                // once.
                mBulkDistributerDialog.BeginInvoke(new Action(() => {
                    mBulkDistributerDialog.UpdateStatusBarAction("Action failed.");
                }));

                //Reset the event(thread will block atfer this line)
                mDistributeDataThreadSignal.Reset();
                Logger.Log(new decimal(124666), "Exception: " + ex.ToString());
            }
            finally
            {
                // The dialog may already be null after the close path. The second argument tells
                // it whether the loaders ran dry.
                if (mBulkDistributerDialog != null)
                {
                    mBulkDistributerDialog.BeginInvoke(new Action(() => {
                        mBulkDistributerDialog.SetProcessing(false, !DataExist);
                    }));
                }
                processingData = false;
                Logger.Log(124705, "Distribute exit.");
            }
        }

        /// <summary>
        /// Builds documents for the last ActualChunkSize rows, uploads them as one archive and
        /// marks the rows still in Processing according to the upload result. It then refreshes the
        /// status bar and removes sent rows once enough successes have piled up since the last
        /// cleanup. Exceptions are rethrown to Distribute.
        /// </summary>
        private void ProcessData(int ActualChunkSize)
        {
            Logger.Log(124705, "ProcessData entered.");

            try
            {
                mBulkDistributerDialog.BeginInvoke(new Action(() => {
                    mBulkDistributerDialog.UpdateStatusBarAction("Processing data...");
                }));

                DocumentArchive docArchive = CreateDistributionData(ActualChunkSize);
                // Nothing is uploaded when no row of the chunk produced an archive entry or a
                // pause is raised. Rows left in Processing are handled again when Start
                // reprocesses the tail.
                if (docArchive != null && docArchive.DOCUMENT_ARCHIVE.Count > 0 && !pauseDistribute)
                {
                    try
                    {
                        mBulkDistributerDialog.BeginInvoke(new Action(() => {
                            mBulkDistributerDialog.UpdateStatusBarAction("Sending data to the server...");
                        }));
                        Logger.Log(124705, "ProcessData uploadDocuments.");
                        // One call uploads every archive row of the chunk, and its result applies
                        // to all of the chunk's rows still in Processing.
                        bool uploadDocumentSuccess = RISDataStore.getInstance().uploadDocument(docArchive);
                        if (uploadDocumentSuccess)
                        {
                            SetFinishedStatusToProcessingRows(ActualChunkSize);
                        }
                        else
                        {
                            SetFailedToSentToServerStatusToProcessingRows(ActualChunkSize, string.Empty);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(124667, "Exception was thrown during uploadDocument: " + ex.ToString());
                        SetFailedToSentToServerStatusToProcessingRows(ActualChunkSize, ex.ToString());
                    }
                }

                if (!pauseDistribute)
                {
                    mProcessedDocuments = GetNumOfProcessedDocuments();
                    mFailedDocuments = GetNumOfFailedDocuments();

                    mBulkDistributerDialog.BeginInvoke(new Action(() => {
                        mBulkDistributerDialog.UpdateStatusBarCount(mTotalDocumentsNum, mProcessedDocuments, mFailedDocuments);
                    }));

                    // The cleanup test compares successes since the last cleanup with the
                    // configured maximum. Example: 500 extracted, 20 failed or skipped, a baseline
                    // of 0 and a maximum of 400 give 480 ≥ 400, so the baseline becomes 480 and
                    // sent rows are removed.
                    if( (mProcessedDocuments - mProcessedDocumentsBeforeCleaningNum - mFailedDocuments) >=
                        GUIConfiguration.getInstance().BulkDistributeMaxDistributedDocumentsBeforeClean)
                    {
                        mProcessedDocumentsBeforeCleaningNum = mProcessedDocuments - mFailedDocuments;
                        ClearProcessedDocuments();
                    }
                }
            }
            catch (Exception ex)
            {
                mBulkDistributerDialog.BeginInvoke(new Action(() => {
                    mBulkDistributerDialog.UpdateStatusBarAction("Action failed.");
                }));
                Logger.Log(124667, "Exception: " + ex.ToString());
                throw;
            }
            finally
            {
                Logger.Log(124705, "ProcessData exit.");
            }
        }

        /// <summary>
        /// Walks the last processRows rows and takes each Pending or Processing row through several
        /// steps: distributer lookup, type validation, key resolution, generation and archive
        /// building. A step that fails writes its reason to Output and usually sets Failed or
        /// Skipped before moving to the next row. Successful rows stay in Processing until the
        /// upload result is known. An exception inside a row marks only that row Failed.
        /// </summary>
        private DocumentArchive CreateDistributionData(int processRows)
        {
            Logger.Log(new decimal(124625), "entered.");
            try
            {
                DocumentArchive docArchive = new DocumentArchive();
                // The count is clamped so the start index cannot go below zero. Example: with 3
                // rows and processRows 10, the loop starts at row 0.
                if(mDistributionTable.Rows.Count < processRows)
                {
                    processRows = mDistributionTable.Rows.Count;
                }

                for (int i = mDistributionTable.Rows.Count - processRows; i < mDistributionTable.Rows.Count; ++i)
                {
                    try
                    {
						if (pauseDistribute)
                        {
                            break;
                        }
						
                        // Rows that are finished, failed or skipped are left alone. Processing is
                        // included so rows interrupted by a pause are redone.
                        if (mDistributionTable.Rows[i][Status].ToString() != EnumExtensions.GetTranslatedName(DistributionStatus.Pending) &&
                        				mDistributionTable.Rows[i][Status].ToString() != EnumExtensions.GetTranslatedName(DistributionStatus.Processing))
                        {
                            continue;
                        }

                        Logger.Log(124625, "Starting document creation for patient: " + (((DataSetContainer)(mDistributionTable.Rows[i][DSC])).patientDetail != null && ((DataSetContainer)(mDistributionTable.Rows[i][DSC])).patientDetail.PATIENT.Count > 0 ? ((DataSetContainer)(mDistributionTable.Rows[i][DSC])).patientDetail.PATIENT[0].PATIENT_PERSON_KEY.ToString() : "not defined"));

                        ResultType retVal = new ResultType();

                        DataSetContainer dsc = (DataSetContainer)mDistributionTable.Rows[i][DSC];
                        decimal docTypeKey = (decimal)mDistributionTable.Rows[i][DocumentTypeKey];

                        //Updating status of processed row from Pending to Processing.
                        Logger.Log(124625, "Updating row status to 'Processing'.");
                        mDistributionTable.Rows[i][Status] = EnumExtensions.GetTranslatedName(DistributionStatus.Processing);

                        ILetterDistributer LetterDistributer = null;
                        string message = String.Empty;
                        List<decimal> docKeys = new List<decimal>();
                        byte[] document = null;
                        decimal orgStructureKey = decimal.MinValue;
                        string docDescription = string.Empty;

                        //retrieving distributer
                        Logger.Log(124625, "Retrieving distributer.");
                        // decimal.MinValue means the bulk was added without a type. The factory
                        // and Validate then receive null, and the type key is taken from
                        // Validate's return value.
                        if (docTypeKey == decimal.MinValue)
                        {
                            LetterDistributer = LetterDistributerFactory.getDistributer(null, dsc);
                        }
                        else
                        {
                            LetterDistributer = LetterDistributerFactory.getDistributer(docTypeKey, dsc);
                        }

                        Logger.Log(124625, "Updating row output after retrieving distributer.");
                        //Updating output after retrieving distributer.
                        if (LetterDistributer != null)
                        {
                            mDistributionTable.Rows[i][Output] = GUIIntercept.ApplyTranslation("Letter distributer retrieved.");
                        }
                        else
                        {
                            mDistributionTable.Rows[i][Output] = GUIIntercept.ApplyTranslation("Letter distributer retrieve failed.");
                            continue;
                        }

                        //Validating document type
                        Logger.Log(124625, "Validating document type key.");
                        if (docTypeKey == decimal.MinValue)
                        {
                            // Validate returns the document type key to use from here on. A row
                            // that had no type name gets one after successful validation.
                            docTypeKey = LetterDistributer.Validate(null, dsc, ref message, ref retVal);
                        }
                        else
                        {
                            docTypeKey = LetterDistributer.Validate(docTypeKey, dsc, ref message, ref retVal);
                        }

                        Logger.Log(124625, "Updating row output after fininshing of document type validation. Document Type Key: " + docTypeKey);
                        //Updating output after finishing of document type validation.
                        if (retVal == ResultType.Successful)
                        {
                            mDistributionTable.Rows[i][Output] = GUIIntercept.ApplyTranslation("Document type validated.");
                            if (string.IsNullOrEmpty(mDistributionTable.Rows[i][DocumentType].ToString()))
                            {
                                mDistributionTable.Rows[i][DocumentType] = GetDocTypeName(docTypeKey);
                            }
                        }
                        else if (retVal == ResultType.ErrorNoResult)
                        {
                            // ErrorNoResult means the document does not apply to this record, so
                            // the row becomes Skipped. ErrorWithResult makes it Failed. The status
                            // bar counts both kinds as failed.
                            mDistributionTable.Rows[i][Output] = GUIIntercept.ApplyTranslation("Document type validation failed.") + " " + message;

                            //doc is not relevant for distribution - update rows accordignly
                            mDistributionTable.Rows[i][Status] = EnumExtensions.GetTranslatedName(DistributionStatus.Skipped);
                            continue;
                        }
                        else if (retVal == ResultType.ErrorWithResult)
                        {
                            mDistributionTable.Rows[i][Output] = GUIIntercept.ApplyTranslation("Document type validation failed.") + " " + message;
                            mDistributionTable.Rows[i][Status] = EnumExtensions.GetTranslatedName(DistributionStatus.Failed);
                            continue;
                        }

                        //Resolving document key
                        Logger.Log(124625, "Resolving document key.");
                        // Resolve may return several keys. Only the first is used, and Output says
                        // so.
                        docKeys = LetterDistributer.Resolve(docTypeKey, dsc, ref message, ref retVal);

                        Logger.Log(124625, "Updating row output after fininshing of document key resolving. Document Key: " + (docKeys.Count > 0 ? docKeys[0].ToString() : "not found") );
                        //Updating output after finishing document key resolving
                        if (docKeys.Count > 0)
                        {
                            mDistributionTable.Rows[i][Output] = GUIIntercept.ApplyTranslation("Document key resolved.") + " " + (docKeys.Count > 1 ? GUIIntercept.ApplyTranslation("Several document keys were found. The first one was taken.") : "");
                            // GetDocRow returns null for a missing or inactive document. The row
                            // then goes on without description, language or org structure.
                            Document.DOCUMENTRow docRow = GetDocRow(docKeys[0]);

                            if (docRow != null)
                            {
                                if (!docRow.IsDESCRIPTIONNull())
                                {
                                    mDistributionTable.Rows[i][DocumentDescription] = docRow.DESCRIPTION;
                                    docDescription = docRow.DESCRIPTION;
                                }

                                if (docRow.IsLANGUAGE_KEYNull())
                                {
                                    mDistributionTable.Rows[i][DocumentLanguage] = string.Empty;
                                }
                                else
                                {
                                    mDistributionTable.Rows[i][DocumentLanguage] = GetLanguage(docRow.LANGUAGE_KEY);
                                }

                                if (!docRow.IsORG_STRUCTURE_KEYNull())
                                {
                                    orgStructureKey = docRow.ORG_STRUCTURE_KEY;
                                }
                            }
                        }
                        else
                        {
                            mDistributionTable.Rows[i][Output] = GUIIntercept.ApplyTranslation("Document key resolution failed.") + " " + message;
                            mDistributionTable.Rows[i][Status] = EnumExtensions.GetTranslatedName(DistributionStatus.Failed);
                            continue;
                        }

                        // Pause is checked again before the long generation step. The row stays in
                        // Processing and is redone on resume.
                        if (pauseDistribute)
                        {
                            break;
                        }

                        //Creating document
                        Logger.Log(124625, "Creating document.");
                        // Hand-off to the generator thread. The request is queued and one
                        // generator wait is released. This thread then polls every 100 ms until a
                        // result appears under the same request object, and removes it afterwards
                        // so the dictionary does not grow.
                        DocumentToGenerateDetails docToGenerateDetails = new DocumentToGenerateDetails(docKeys[0], dsc, LetterDistributer);
                        mDocumentsToGenerate.Enqueue(docToGenerateDetails);
                        mDocumentGeneratorThreadSignal.Set();
                        while (!mGeneratedDocuments.ContainsKey(docToGenerateDetails))
                        {
                            Thread.Sleep(100);
                        }
                        document = mGeneratedDocuments[docToGenerateDetails].document;
                        message = mGeneratedDocuments[docToGenerateDetails].message;
                        retVal = mGeneratedDocuments[docToGenerateDetails].result;
                        GeneratedDocumentDetails genDocDetails;
                        mGeneratedDocuments.TryRemove(docToGenerateDetails, out genDocDetails);

                        //Updating output after finishing document creation.
                        Logger.Log(124625, "Updating row output after fininshing of document creation.");
                        // A null document means generation failed. message then holds the text
                        // from LoadDocument or from the caught exception.
                        if (document != null)
                        {
                            mDistributionTable.Rows[i][Output] = GUIIntercept.ApplyTranslation("Document created.");
                        }
                        else
                        {
                            mDistributionTable.Rows[i][Output] = GUIIntercept.ApplyTranslation("Document creation failed.") + " " + message;
                            mDistributionTable.Rows[i][Status] = EnumExtensions.GetTranslatedName(DistributionStatus.Failed);
                            continue;
                        }

                        //Creating distribute data for the document
                        Logger.Log(124625, "Creating distribute data for the document.");
                        // The row's own bulk properties decide the delivery method, printer and
                        // copies. A non-empty message coming back means no usable entry was added
                        // for this record.
                        BulkProperties bulkProperties = (BulkProperties)mDistributionTable.Rows[i][DistributionProperties];
                        docArchive = AddToDocumentArchive(docArchive, docTypeKey, document, orgStructureKey, docDescription, dsc, bulkProperties, out message);

                        //Updating output after finishing of document's distribute data creation.
                        Logger.Log(124625, "Updating row output after fininshing of document's distribute data creation.");
                        if (!string.IsNullOrEmpty(message))
                        {
                            mDistributionTable.Rows[i][Output] = GUIIntercept.ApplyTranslation("Document distribution failed.") + " " + message;
                            mDistributionTable.Rows[i][Status] = EnumExtensions.GetTranslatedName(DistributionStatus.Failed);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(new decimal(124605), " Exception: " + ex.ToString());
                        mDistributionTable.Rows[i][Output] = GUIIntercept.ApplyTranslation("Document distribution failed.") + " " + ex.ToString();
                        mDistributionTable.Rows[i][Status] = EnumExtensions.GetTranslatedName(DistributionStatus.Failed);
                    }
                }

                return docArchive;
            }
            catch (Exception ex)
            {
                Logger.Log(new decimal(124605), " Exception: " + ex.ToString());
                throw;
            }
            finally
            {
                Logger.Log(new decimal(124625), "exit.");
            }
        }

        /// <summary>
        /// Adds one archive row and one distribution row for a generated document and returns the
        /// same archive object. The early exits for the mask and e-mail checks leave the archive
        /// unchanged. Exceptions do not escape: their text goes into message, and the caller marks
        /// the row Failed whenever message is non-empty.
        /// </summary>
        private DocumentArchive AddToDocumentArchive(DocumentArchive aDocumentArchive, decimal docTypeKey, byte[] aDocument, decimal aOrgStructure, string aDocDescription,
                                                        DataSetContainer aDSC, BulkProperties aProperties, out string message)
        {
            Logger.Log(124705, "AddToDocumentArchive entered.");
            message = string.Empty;
            try
            {
                decimal DeliveryMethodKey = GetDeliveryMethodKey(aProperties.DeliveryMethod, aDSC);

                DocumentType DocTypeDS = new DocumentType();
                DocTypeDS = (DocumentType)RISDataStore.getInstance().getLookupTable(DocTypeDS.DataSetName);
                DocumentType.DOCUMENT_TYPERow docTypeRow = DocTypeDS.DOCUMENT_TYPE.FindByDOCUMENT_TYPE_KEY(docTypeKey);
                // The distribution mask is matched as a substring: the delivery method key's text
                // must appear in it. Example: key 2 passes for any mask containing "2".
                if (docTypeRow == null || docTypeRow.IsDISTRIBUTION_MASKNull() || !docTypeRow.DISTRIBUTION_MASK.Contains(DeliveryMethodKey.ToString()))
                {
                    Logger.Log(new decimal(124565), "Document type distribution mask does not containt requested delivery method. Document type key = " + docTypeKey);
                    message = GUIIntercept.ApplyTranslation("Document type distribution mask does not containt requested delivery method.");
                    return aDocumentArchive;
                }

                string sendToEmailAddress = string.Empty;
                // E-mail needs an address, taken from the primary field first and the secondary
                // field second. Without an address no row is added, and a message is set only when
                // patient details exist.
                if (DeliveryMethodKey == GUIConfiguration.getInstance().EmailDeliveryMethodKey)
                {
                    if (aDSC.patientDetail != null)
                    {
                        if (!aDSC.patientDetail.PATIENT[0].PERSONRow.IsPRIMARY_EMAIL_ADDRESSNull())
                        {
                            sendToEmailAddress = aDSC.patientDetail.PATIENT[0].PERSONRow.PRIMARY_EMAIL_ADDRESS;
                        }
                        else if (!aDSC.patientDetail.PATIENT[0].PERSONRow.IsSECONDARY_EMAIL_ADDRESSNull())
                        {
                            sendToEmailAddress = aDSC.patientDetail.PATIENT[0].PERSONRow.SECONDARY_EMAIL_ADDRESS;
                        }
                    }

                    if (string.IsNullOrEmpty(sendToEmailAddress))
                    {
                        if (aDSC.patientDetail != null)
                        {
                            Logger.Log(124565, "Email is not defined for the patient. Patient key: " + aDSC.patientDetail.PATIENT[0].PATIENT_PERSON_KEY);
                            message = GUIIntercept.ApplyTranslation("Email is not defined for the patient.");
                        }
                        return aDocumentArchive;
                    }
                }

                // The creation date comes from the local clock and the creator from the current
                // user. GENERIC_KEY points to the PPS when the record has one, otherwise to the
                // order.
                DocumentArchive.DOCUMENT_ARCHIVERow docArchRow = aDocumentArchive.DOCUMENT_ARCHIVE.NewDOCUMENT_ARCHIVERow();
                docArchRow.CREATION_DATE = DateTime.Now;
                docArchRow.CREATOR_PERSON_KEY = UserContext.getInstance().userPersonKey;
                docArchRow.DOCUMENT = aDocument;
                docArchRow.DOCUMENT_TYPE_KEY = docTypeKey;
                docArchRow.ORDER_KEY = aDSC.orderDetail.ORDERS[0].ORDER_KEY;
                if (aDSC.ppsDetail != null)
                {
                    docArchRow.GENERIC_KEY = aDSC.ppsDetail.PPS[0].PPS_KEY;
                    docArchRow.GENERIC_KEY_TYPE = "PPS_KEY";
                }
                else
                {
                    docArchRow.GENERIC_KEY = aDSC.orderDetail.ORDERS[0].ORDER_KEY;
                    docArchRow.GENERIC_KEY_TYPE = "ORDER_KEY";
                }

                // The caller passes decimal.MinValue when the document has no org structure, and
                // the test against zero leaves the column unset in that case.
                if (aOrgStructure > decimal.Zero)
                {
                    docArchRow.ORG_STRUCTURE_KEY = aOrgStructure;
                }

                if (aDocDescription != string.Empty)
                {
                    docArchRow.DOCUMENT_DESCRIPTION = aDocDescription;
                }

                aDocumentArchive.DOCUMENT_ARCHIVE.AddDOCUMENT_ARCHIVERow(docArchRow);

                DocumentArchive.DOC_ARCHIVE_DISTRIBUTIONRow docArchDisRow = aDocumentArchive.DOC_ARCHIVE_DISTRIBUTION.NewDOC_ARCHIVE_DISTRIBUTIONRow();
                // The distribution row is linked to the archive row through DOCUMENT_ARCHIVE_KEY,
                // read after the archive row has been added to its table.
                docArchDisRow.DOCUMENT_ARCHIVE_KEY = docArchRow.DOCUMENT_ARCHIVE_KEY;
                docArchDisRow.PREFERRED_DELIVERY_METHOD_KEY = DeliveryMethodKey;
                // Printing takes the next printer from the bulk's rotation and sets SENT_TO only
                // when one was found. A copy count of zero or less becomes 1. E-mail sends to the
                // address resolved above, and other methods set neither field.
                if (DeliveryMethodKey == GUIConfiguration.getInstance().PrintDeliveryMethodKey)
                {
                    string printer = getPrinter(aProperties);
                    if (!string.IsNullOrEmpty(printer))
                    {
                        docArchDisRow.SENT_TO = printer;
                    }

                    if (aProperties.Copies > decimal.Zero)
                    {
                        docArchDisRow.COPIES = aProperties.Copies;
                    }
                    else
                    {
                        docArchDisRow.COPIES = 1;
                    }
                }
                else if(DeliveryMethodKey == GUIConfiguration.getInstance().EmailDeliveryMethodKey)
                {
                    docArchDisRow.SENT_TO = sendToEmailAddress;
                }
                aDocumentArchive.DOC_ARCHIVE_DISTRIBUTION.AddDOC_ARCHIVE_DISTRIBUTIONRow(docArchDisRow);

                return aDocumentArchive;
            }
            catch (Exception ex)
            {
                Logger.Log(new decimal(124565), "Patient key: " + aDSC.patientDetail.PATIENT[0].PATIENT_PERSON_KEY + " Document type key: " + docTypeKey + " Exception: " + ex.ToString());
                message = ex.ToString();
                return aDocumentArchive;
            }
            finally
            {
                Logger.Log(124705, "AddToDocumentArchive exit.");
            }
        }

        /// <summary>
        /// Appends each record of a chunk as a Pending row, then scrolls the grid to the bottom so
        /// the new rows are visible.
        /// </summary>
        private void AddDataToDataModel(decimal docTypeKey, DataSetContainerList aDataSetContainerList, BulkProperties aBulkProperties)
        {
            Logger.Log(124705, "AddDataToDataModel entered.");
            foreach (DataSetContainer aDSC in aDataSetContainerList.List)
            {
                AddRowToDataModel(docTypeKey, aDSC, aBulkProperties);
            }

            mBulkDistributerDialog.BeginInvoke(new Action(() => {
                mBulkDistributerDialog.SetScroll(RowScrollAction.Bottom);
            }));
            Logger.Log(124705, "AddDataToDataModel exit.");
        }

        /// <summary>
        /// Builds a Pending row holding the patient as last name then first name, the type name
        /// when a key is set, the copies and the translated delivery method. It also stores the
        /// key, data container and properties that CreateDistributionData reads back. Exceptions
        /// are logged and rethrown, which ends the current Distribute pass.
        /// </summary>
        private void AddRowToDataModel(decimal docTypeKey, DataSetContainer aDSC, BulkProperties aBulkProperties)
        {
            Logger.Log(124705, "AddRowToDataModel entered. Document Type Key: " + (docTypeKey != decimal.MinValue ? docTypeKey.ToString() : "not defined. DSC: " + aDSC.ToString()));
            try
            {
                DataRow dataRow = mDistributionTable.NewRow();

                if (aDSC.patientDetail != null && aDSC.patientDetail.PATIENT.Count > 0)
                {
                    dataRow[PatientName] = aDSC.patientDetail.PATIENT[0].PERSONRow.LAST_NAME + " " +
                                           aDSC.patientDetail.PATIENT[0].PERSONRow.FIRST_NAME;
                }

                if (docTypeKey != decimal.MinValue)
                {
                    dataRow[DocumentType] = GetDocTypeName(docTypeKey);
                }

                dataRow[Copies] = aBulkProperties.Copies;
                dataRow[DistributionMethod] = GUIIntercept.ApplyTranslation(aBulkProperties.DeliveryMethod.ToString());
                dataRow[Status] = EnumExtensions.GetTranslatedName(DistributionStatus.Pending);
                dataRow[DocumentTypeKey] = docTypeKey;
                dataRow[DSC] = aDSC;
                dataRow[DistributionProperties] = aBulkProperties;

                // The table is bound to the dialog's grid, so the row is added on its thread.
                mBulkDistributerDialog.Invoke(new Action(() => {
                    mDistributionTable.Rows.Add(dataRow);
                }));
            }
            catch (Exception ex)
            {
                Logger.Log(new decimal(124706), "AddRowToDataModel - Exception: " + ex.ToString());
                throw;
            }
            finally
            {
                Logger.Log(new decimal(124705), "AddRowToDataModel exit.");
            }
        }

        /// <summary>
        /// Only the last processRows rows that are still in Processing become SentToServer. Failed
        /// and Skipped rows keep their status, and Math.Max keeps the start index at zero or above.
        /// </summary>
        private void SetFinishedStatusToProcessingRows(int processRows)
        {
            Logger.Log(124705, "SetFinishedStatusToProcessingRows entered.");
            for (int i = Math.Max(0, mDistributionTable.Rows.Count - processRows); i < mDistributionTable.Rows.Count; ++i)
            {
                if (mDistributionTable.Rows[i][Status].ToString() == EnumExtensions.GetTranslatedName(DistributionStatus.Processing))
                {
                    mDistributionTable.Rows[i][Status] = EnumExtensions.GetTranslatedName(DistributionStatus.SentToServer);
                    mDistributionTable.Rows[i][Output] = GUIIntercept.ApplyTranslation("Document distributed.");
                }
            }
            Logger.Log(124705, "SetFinishedStatusToProcessingRows exit.");
        }

        /// <summary>
        /// Covers the same tail as the success case. Processing rows become Failed, with the upload
        /// error text appended; that text is empty when the upload simply returned false.
        /// </summary>
        private void SetFailedToSentToServerStatusToProcessingRows(int processRows, string message)
        {
            Logger.Log(124705, "SetFailedToSentToServerStatusToProcessingRows entered.");
            for (int i = Math.Max(0, mDistributionTable.Rows.Count - processRows); i < mDistributionTable.Rows.Count; ++i)
            {
                if (mDistributionTable.Rows[i][Status].ToString() == EnumExtensions.GetTranslatedName(DistributionStatus.Processing))
                {
                    mDistributionTable.Rows[i][Status] = EnumExtensions.GetTranslatedName(DistributionStatus.Failed);
                    mDistributionTable.Rows[i][Output] = GUIIntercept.ApplyTranslation("Failed to send the document to server.") + " " + message;
                }
            }
            Logger.Log(124705, "SetFailedToSentToServerStatusToProcessingRows exit.");
        }

        /// <summary>
        /// Maps the bulk's delivery choice to a delivery method key. Print and Email use the
        /// configured keys. PatientPreference uses the person's preferred key and falls back to the
        /// print key. Any other value returns decimal.MinValue.
        /// </summary>
        private decimal GetDeliveryMethodKey(DeliveryEnum aDeliveryMethod, DataSetContainer aDSC)
        {
            Logger.Log(124705, "GetDeliveryMethodKey entered.");
            decimal DeliveryMethodKey = decimal.MinValue;

            if (aDeliveryMethod == DeliveryEnum.Print)
            {
                DeliveryMethodKey = GUIConfiguration.getInstance().PrintDeliveryMethodKey;
            }
            else if (aDeliveryMethod == DeliveryEnum.Email)
            {
                DeliveryMethodKey = GUIConfiguration.getInstance().EmailDeliveryMethodKey;
            }
            else if (aDeliveryMethod == DeliveryEnum.PatientPreference)
            {
                if (!aDSC.patientDetail.PATIENT[0].PERSONRow.IsPREFERRED_DELIVERY_METHOD_KEYNull())
                {
                    DeliveryMethodKey = aDSC.patientDetail.PATIENT[0].PERSONRow.PREFERRED_DELIVERY_METHOD_KEY;
                }
                else
                {
                    DeliveryMethodKey = GUIConfiguration.getInstance().PrintDeliveryMethodKey;
                }
            }

            Logger.Log(124705, "GetDeliveryMethodKey exit.");
            return DeliveryMethodKey;
        }

        /// <summary>
        /// Looks the key up in the cached Document lookup table. A missing or inactive document
        /// returns null.
        /// </summary>
        private Document.DOCUMENTRow GetDocRow(decimal docKey)
        {
            Document documentDS = new Document();
            documentDS = (Document)RISDataStore.getInstance().getLookupTable(documentDS.DataSetName);
            Document.DOCUMENTRow row = documentDS.DOCUMENT.FindByDOCUMENT_KEY(docKey);
            if (row != null && row.ACTIVE == "Y")
            {
                return row;
            }
            return null;
        }

        /// <summary>
        /// Returns the name of an active language, and an empty string for a missing or inactive
        /// key.
        /// </summary>
        private string GetLanguage(decimal languageKey)
        {
            Language languageDS = new Language();
            languageDS = (Language)RISDataStore.getInstance().getLookupTable(languageDS.DataSetName);
            Language.LANGUAGERow row = languageDS.LANGUAGE.FindByLANGUAGE_KEY(languageKey);
            if (row != null && row.ACTIVE == "Y")
            {
                return row.LANGUAGE;
            }
            return string.Empty;
        }

        /// <summary>
        /// Registers a bulk's selected printers, each with a usage count of zero and with
        /// duplicates collapsed. A bulk without selected printers gets no entry.
        /// </summary>
        private void AddBulkPrinters(BulkProperties aBulkProperties)
        {
            Logger.Log(124705, "AddBulkPrinters entered.");
            if (aBulkProperties.SelectedPrinters != null)
            {
                if (mPrintersForBulk == null)
                {
                    mPrintersForBulk = new Dictionary<BulkProperties, Dictionary<string, int>>();
                }

                Dictionary<string, int> printers = new Dictionary<string, int>();
                foreach (string printer in aBulkProperties.SelectedPrinters)
                {
                    if(!printers.ContainsKey(printer))
                    {
                        printers.Add(printer, 0);
                    }
                }
                mPrintersForBulk.Add(aBulkProperties, printers);
            }
            Logger.Log(124705, "AddBulkPrinters exit.");
        }

        /// <summary>
        /// Picks the least-used printer of this bulk and counts one more use for it. Ties go to the
        /// first printer in dictionary order. Example: counts A 2, B 1, C 1 select B, whose count
        /// becomes 2. With no selected printers the result is an empty string.
        /// </summary>
        private string getPrinter(BulkProperties aBulkProperties)
        {
            Logger.Log(124705, "getPrinter entered.");
            string printer = string.Empty;

            if (aBulkProperties.SelectedPrinters != null)
            {
                int min = int.MaxValue;
                foreach (string p in mPrintersForBulk[aBulkProperties].Keys)
                {
                    if(mPrintersForBulk[aBulkProperties][p] < min)
                    {
                        min = mPrintersForBulk[aBulkProperties][p];
                        printer = p;
                    }
                }
                mPrintersForBulk[aBulkProperties][printer]++;
            }
            Logger.Log(124705, "getPrinter exit.");
            return printer;
        }

        /// <summary>
        /// Gives an even share rounded up. Example with three loaders and none removed: 100 % 3 is
        /// not zero, integer division gives 33, adding 0.5 gives 33.5, and Math.Round rounds to
        /// even, returning 34. With 99 the share is exactly 33.
        /// </summary>
        private int GetChunkSizePerLoader(int ChunkSize, int numOfLoaders)
        {
            if(ChunkSize % numOfLoaders == 0)
            {
                return ChunkSize / mLoaders.Count;
            }
            else
            {
                return (int)Math.Round(ChunkSize / mLoaders.Count + 0.5);
            }
        }

        /// <summary>
        /// Returns the name of an active document type, and an empty string otherwise. Used when
        /// adding rows and after validation.
        /// </summary>
        private string GetDocTypeName(decimal docTypeKey)
        {
            DocumentType documentDS = new DocumentType();
            documentDS = (DocumentType)RISDataStore.getInstance().getLookupTable(documentDS.DataSetName);
            DocumentType.DOCUMENT_TYPERow row = documentDS.DOCUMENT_TYPE.FindByDOCUMENT_TYPE_KEY(docTypeKey);
            if (row != null && row.ACTIVE == "Y")
            {
                return row.NAME;
            }
            return string.Empty;
        }

        /// <summary>
        /// Counts Failed and Skipped rows currently in the table. Cleanup deletes only SentToServer
        /// rows, so these rows remain and are counted until Clear.
        /// </summary>
        private int GetNumOfFailedDocuments()
        {
            Logger.Log(124705, "GetNumOfFailedDocuments entered.");
            int failedDocuments = 0;

            for (int i = 0; i < mDistributionTable.Rows.Count; ++i)
            {
                if (mDistributionTable.Rows[i][Status].ToString() == EnumExtensions.GetTranslatedName(DistributionStatus.Failed) ||
                    mDistributionTable.Rows[i][Status].ToString() == EnumExtensions.GetTranslatedName(DistributionStatus.Skipped))
                {
                    ++failedDocuments;
                }
            }
            Logger.Log(124705, "GetNumOfFailedDocuments exit.");
            return failedDocuments;
        }

        /// <summary>
        /// Sums the records extracted by active and finished loaders. The result counts records
        /// loaded, whether or not they later failed.
        /// </summary>
        private int GetNumOfProcessedDocuments()
        {
            Logger.Log(124705, "GetNumOfProcessedDocuments entered.");
            int processedDocuments = 0;

            foreach (ILoader l in mLoaders.Keys)
            {
                processedDocuments += l.GetNumberOfExtractedRecords();
            }

            foreach (ILoader l in mFinishedLoaders)
            {
                processedDocuments += l.GetNumberOfExtractedRecords();
            }
            Logger.Log(124705, "GetNumOfProcessedDocuments exit.");
            return processedDocuments;
        }

        /// <summary>
        /// The grid is unbound while rows are deleted and rebound afterwards. The walk goes
        /// backwards so a deleted row never shifts rows still to be visited, and only SentToServer
        /// rows are removed.
        /// </summary>
        private void ClearProcessedDocuments()
        {
            Logger.Log(124705, "ClearProcessedDocuments entered.");
            mBulkDistributerDialog.Invoke(new Action(() => {
                mBulkDistributerDialog.GridDataSource = null;
            }));
            if (mDistributionTable.Rows.Count > 0)
            {
                for (int rowIndex = mDistributionTable.Rows.Count - 1; rowIndex >= 0; rowIndex--)
                {
                    if (mDistributionTable.Rows[rowIndex][Status].ToString() == EnumExtensions.GetTranslatedName(DistributionStatus.SentToServer))
                    {
                        mDistributionTable.Rows[rowIndex].Delete();
                    }
                }
            }
            mBulkDistributerDialog.Invoke(new Action(() => {
                mBulkDistributerDialog.GridDataSource = mDistributionTable;
            }));
            Logger.Log(124705, "ClearProcessedDocuments exit.");
        }

        /// <summary>
        /// Resets state for the next dialog: loaders, queue, results, printer counts, dialog
        /// handlers, table rows, the pause flag and the counters. closeDistributeForm stays as it
        /// is, and AddBulk clears it when it opens a new dialog.
        /// </summary>
        private void Clear()
        {
            Logger.Log(124705, "Clear entered.");
            mLoaders.Clear();
            mFinishedLoaders.Clear();
            mDocumentsToGenerate.Clear();
            mGeneratedDocuments.Clear();

            if (mPrintersForBulk != null)
            {
                foreach (BulkProperties bp in mPrintersForBulk.Keys)
                {
                    mPrintersForBulk[bp].Clear();
                }
                mPrintersForBulk.Clear();
            }

            mBulkDistributerDialog.OnStart -= new EventHandler(mBulkDistributerDialog_OnStart);
            mBulkDistributerDialog.OnClose -= new EventHandler(mBulkDistributerDialog_OnClose);
            mBulkDistributerDialog.OnPause -= new EventHandler(mBulkDistributerDialog_OnPause);

            mDistributionTable.Clear();

            pauseDistribute = false;

            mTotalDocumentsNum = 0;
            mProcessedDocuments = 0;
            mFailedDocuments = 0;
            mProcessedDocumentsBeforeCleaningNum = 0;
            Logger.Log(124705, "Clear exit.");
        }

        /// <summary>
        /// Wakes the data thread and clears the pause. Setting loadData to false makes the next
        /// round reprocess the table's tail before any new records are loaded.
        /// </summary>
        void mBulkDistributerDialog_OnStart(object sender, EventArgs e)
        {
            Logger.Log(124705, "mBulkDistributerDialog_OnStart entered.");
            mDistributeDataThreadSignal.Set();
            loadData = false;
            pauseDistribute = false;
            Logger.Log(124705, "mBulkDistributerDialog_OnStart exit.");
        }

        /// <summary>
        /// Runs on the UI thread. The reset makes the data thread block after its current pass, and
        /// the flag set afterwards makes the running loops stop at their next check.
        /// </summary>
        void mBulkDistributerDialog_OnPause(object sender, EventArgs e)
        {
            Logger.Log(124705, "mBulkDistributerDialog_OnPause entered.");
            //Set the event to nonsignaled state. This will cause threads to block.
            mDistributeDataThreadSignal.Reset();

            mBulkDistributerDialog.UpdateStatusBarAction("Pausing distribution...");

            //raise flag to pause distribution
            pauseDistribute = true;
            Logger.Log(124705, "mBulkDistributerDialog_OnPause exit.");
        }

        /// <summary>
        /// If a pass is running and the user confirms, only the flags are set, and Distribute
        /// performs the cleanup and close when it sees them. If no pass is running, the close
        /// happens here: both threads are woken so their loops see the close flag and end, then
        /// state is cleared and the dialog closed. Declining leaves everything running.
        /// </summary>
        void mBulkDistributerDialog_OnClose(object sender, EventArgs e)
        {
            Logger.Log(124705, "mBulkDistributerDialog_OnClose entered. processingData = " + processingData);
            if (processingData)
            {
                DialogResult confirmResult = MessageBoxCS.Show("The distribution process is still active. Are you sure you wan to terminate it and close the bulk distribution window?", "Bulk Letters Distribution", MessageBoxButtons.YesNo);
                if (confirmResult == DialogResult.Yes)
                {
                    closeDistributeForm = true;
                    if(processingData)
                    {
                        pauseDistribute = true;
                    }
                    else
                    {
                        mDistributeDataThreadSignal.Set();
                        mDocumentGeneratorThreadSignal.Set();
                        Clear();
                        mBulkDistributerDialog.Close();
                        mBulkDistributerDialog = null;
                    }
                }
            }
            else
            {
                closeDistributeForm = true;
                mDistributeDataThreadSignal.Set();
                mDocumentGeneratorThreadSignal.Set();
                Clear();
                mBulkDistributerDialog.Close();
                mBulkDistributerDialog = null;
            }
            Logger.Log(124705, "mBulkDistributerDialog_OnClose exit.");
        }

        /// <summary>
        /// Double-checked locking: the lock is taken only while no instance exists.
        /// </summary>
        public static BulkDisributerControler getInstance()
        {
            if (mBulkDisributerControler == null)
            {
                lock (mLock)
                {
                    if (mBulkDisributerControler == null)
                    {
                        mBulkDisributerControler = new BulkDisributerControler();
                    }
                }
            }
            return mBulkDisributerControler;
        }

        /// <summary>
        /// Entry point for each bulk. It refuses when Aspose would be used and its license does not
        /// load. Otherwise it shows the properties dialog with the record count and type name, and
        /// on OK registers a new loader and its printers. The first bulk creates the dialog and
        /// starts both threads; later bulks join the open dialog through mLoaders.
        /// </summary>
        public void AddBulk(List<RISContext> contexts, decimal? documentTypeKey)
        {
            // Uses the same test as the generator thread to decide whether Aspose, rather than
            // Word, will build the letters.
            if ((!RISShellView.getInstance().IsWordInstalled || (WordProxyFactory.IsWordInstalled && WordProxyFactory.UseAdobeInsteadOfWord)) &&
                !AsposeProxy.LoadLicense())
            {
                MessageBoxCS.Show("The Letter cannot be displayed because of an error related to the Aspose license. \r\n Please contact your system administrator.");
                Logger.Log(124706, "AddBulk: couldn't load Aspose word license.");
                return;
            }
            string DocumentTypeName = string.Empty;
            if (documentTypeKey.HasValue)
            {
                DocumentType DocTypeDS = new DocumentType();
                DocTypeDS = (DocumentType)RISDataStore.getInstance().getLookupTable(DocTypeDS.DataSetName);
                DocumentType.DOCUMENT_TYPERow docTypeRow = DocTypeDS.DOCUMENT_TYPE.FindByDOCUMENT_TYPE_KEY(documentTypeKey.Value);
                if (docTypeRow != null && docTypeRow.ACTIVE == "Y")
                {
                    DocumentTypeName = GUIIntercept.ApplyTranslation(docTypeRow.NAME);
                }
            }

            BulkDistributerProperties bulkDilstributerProperties = new BulkDistributerProperties(contexts.Count, DocumentTypeName);
            if (bulkDilstributerProperties.ShowDialog() == DialogResult.OK)
            {
                ILoader loader = LetterLoaderFactory.CreateLetterLoader(documentTypeKey);
                loader.Init(contexts);

                // decimal.MinValue is stored when no type was given, and later steps check for
                // that value.
                mLoaders.TryAdd(loader, new KeyValuePair<decimal, BulkProperties>(documentTypeKey.HasValue ? documentTypeKey.Value : decimal.MinValue, bulkDilstributerProperties.BulkProperties));

                // The total grows with each added bulk, so the status bar shows all records across
                // bulks.
                mTotalDocumentsNum += loader.GetTotalDataSourceRecordsNumber();

                AddBulkPrinters(mLoaders[loader].Value);

                if (mBulkDistributerDialog == null)
                {
                    mBulkDistributerDialog = new BulkDistributerDialog(mDistributionTable);
                    mBulkDistributerDialog.OnStart += new EventHandler(mBulkDistributerDialog_OnStart);
                    mBulkDistributerDialog.OnClose += new EventHandler(mBulkDistributerDialog_OnClose);
                    mBulkDistributerDialog.OnPause += new EventHandler(mBulkDistributerDialog_OnPause);

                    // The check after Show covers a dialog that was closed or disposed while being
                    // shown. In that case state is cleared instead of threads being started.
                    mBulkDistributerDialog.Show();

                    if (mBulkDistributerDialog != null && !mBulkDistributerDialog.IsDisposed)
                    {
                        closeDistributeForm = false;

                        InitializeThreads();

                        Logger.Log(124705,"AddBulk - Starting distribute data thread.");
                        mDistributeDataThread.Start();
                        
                        Logger.Log(124705, "AddBulk - Starting document generator thread.");
                        mDocumentGeneratorThread.Start();
                    }
                    else
                    {
                        Clear();
                    }
                }
                //Update number of documents in status bar
                if (mBulkDistributerDialog != null && !mBulkDistributerDialog.IsDisposed)
                {
                    // The data handle is set only when no pass is running and no pause is active.
                    // A running pass sees the new loader in mLoaders on its next loading round.
                    mBulkDistributerDialog.UpdateStatusBarCount(mTotalDocumentsNum, mProcessedDocuments, mFailedDocuments);

                    //If paused or still processing existing data - don't open thread again.
                    if (!processingData && !pauseDistribute)
                    {
                        //Resumes the thread(if paused)
                        mDistributeDataThreadSignal.Set();
                    }
                }
            }
        }

        /// <summary>
        /// Waits on the manual handle and runs a pass each time it is released. The loop ends once
        /// closeDistributeForm is set and the thread is woken.
        /// </summary>
        private void DistributeDataThread()
        {
            while (!closeDistributeForm)
            {
                mDistributeDataThreadSignal.WaitOne();
                if (!closeDistributeForm)
                {
                    Distribute();
                }
            }
        }

        /// <summary>
        /// Generator loop. After initializing its reporting objects, each release takes one queued
        /// request, generates the document and posts the result. A failing Dequeue is treated as an
        /// empty queue. On close the thread disposes the reporting objects it created.
        /// </summary>
        private void DocumentGeneratorThread()
        {
            string exceptionResult = null;
            ResultType retType = ResultType.Successful;
            try
            {
                InitializeDocumentGeneratorThread();
                while (!closeDistributeForm)
                {
                    mDocumentGeneratorThreadSignal.WaitOne();
                    if (!closeDistributeForm)
                    {
                        DocumentToGenerateDetails docToGenerateDetails = null;

                        try
                        {
                            docToGenerateDetails = mDocumentsToGenerate.Dequeue();
                        }
                        catch (Exception)
                        {
                            docToGenerateDetails = null;
                        }

                        if (docToGenerateDetails != null)
                        {
                            byte[] document = null;
                            try
                            {
                            // The Word path requires the same conditions under which
                            // mReportingSystem was created; otherwise the Aspose helper is used.
                            if (WordProxyFactory.IsWordInstalled &&
                                !WordProxyFactory.UseAdobeInsteadOfWord &&
                                this.mReportingSystem != null)
                            {
                                document = docToGenerateDetails.distributer.LoadDocument(docToGenerateDetails.docKey,
                                                                                         docToGenerateDetails.dsc,
                                                                                         StndReportItems,
                                                                                         this.mReportingSystem,
                                                                                         false,
                                                                                         ref exceptionResult,
                                                                                         ref retType);
                            }
                            else
                            {
                                document = docToGenerateDetails.distributer.LoadDocument(docToGenerateDetails.docKey,
                                                                  docToGenerateDetails.dsc,
                                                                  StndReportItems,
                                                                  mAsposeHelper,
                                                                  false,
                                                                  ref exceptionResult,
                                                                  ref retType);
                            }
                            }
                            catch (Exception ex)
                            {
                                Logger.Log(124445, "Document generation exception: " + ex.ToString());
                                document = null;
                                exceptionResult = ex.ToString();
                                retType = ResultType.ErrorWithResult;
                            }
                            // Every dequeued request gets a result entry, including failures, so
                            // the polling data thread can end its wait.
                            mGeneratedDocuments.TryAdd(docToGenerateDetails, new GeneratedDocumentDetails(document, exceptionResult, retType));
                        }
                    }

                    // Disposal happens on this thread because the reporting objects were created
                    // on it.
                    if (closeDistributeForm)
                    {
                        if (this.mReportingSystem != null)
                        {
                            this.mReportingSystem.Dispose();
                            this.mReportingSystem = null;
                        }

                        if (this.mAsposeHelper != null)
                        {
                            this.mAsposeHelper.Dispose();
                            this.mAsposeHelper = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception that reaches here ends the generator thread after it is logged.
                Logger.Log(124445, "mDocumentGeneratorThread Exception: " + ex.ToString());
            }
        }
    }
}
