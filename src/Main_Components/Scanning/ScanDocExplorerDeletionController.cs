/*
 * Keeps one shared instance that links each open ScanDocViewer to its RISContext and reacts to
 * viewer delete and close events. getInstance creates the instance on first use, and its
 * constructor registers both handlers, so getInstance must run before viewers raise these events.
 * addViewerAndContext records each viewer and its context. On a delete, a document with a positive
 * key is removed through the data store and its list row is marked deleted. A document with a key
 * of zero or below has its rows removed outright from both the list and detail tables. Closing a
 * viewer drops its entry from the static dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using System.Data;
using Velneto.LandeTor.r2Common.Scanning;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Datastore;

namespace Velneto.LandeTor.UI.Main_Components.Scanning
{
    public class ScanDocExplorerDeletionController
    {
        //Singleton pattern
        static ScanDocExplorerDeletionController instance = null;
        /// <summary>
        /// The dictionary is shared by all callers, and Dictionary.Add throws if the same viewer is
        /// added twice before its closing event removes it.
        /// </summary>
        static Dictionary<ScanDocViewer, RISContext> dict = new Dictionary<ScanDocViewer, RISContext>();

        private ScanDocExplorerDeletionController() 
        {
            // The handlers are registered once, when getInstance first creates the instance.
            EventHelper.RegisterEvent(typeof(ScanDocViewer), "ScanDocViewerDeleteImage", new ScanDocViewerDeleteImageEventHandler(ScanDocViewer_ScanDocViewerDeleteImage));
            EventHelper.RegisterEvent(typeof(ScanDocViewer), "ScanDocViewerClosing", new ScanDocViewerClosingEventHandler(ScanDocViewer_ScanDocViewerClosing));
        }

        #region ScanDocViewer Events
        /// <summary>
        /// this method will perform the following actions:
        /// 1. Delete the scanned document
        /// 2. Remove rows from scanDocumentList & scanDocumentDetail
        ///     if its a new image from keydata is 0 we remove the rows from scanDocumentList & scanDocumentDetail.
        /// </summary>
        /// <param name="e">Arguments</param>
        void ScanDocViewer_ScanDocViewerDeleteImage(ScanDocDeleteEventArgs e)
        {
            if (dict.ContainsKey(e.ViewerInitiator))
            {
                RISContext context = dict[e.ViewerInitiator];
                // A viewer registered with a null context is ignored.
                if (context != null)
                {
                    #region Delete Rows From ScanDocumentList & ScanDocumentDetail
                    // Rows to remove are collected first, because removing them from Rows while
                    // the foreach enumerates that collection would break the enumeration.
                    List<ScanDocumentList.SCAN_DOCUMENTRow> rows = new List<ScanDocumentList.SCAN_DOCUMENTRow>(); // temp list
                    foreach (ScanDocumentList.SCAN_DOCUMENTRow row in context.DSC.scanDocumentList.SCAN_DOCUMENT.Rows)
                    {
                        // Reading fields of a row already marked Deleted throws, so such rows are
                        // skipped.
                        if (row.RowState != DataRowState.Deleted)
                        {
                            if (e.ScanDocumentPrimaryKey == row.SCAN_DOCUMENT_KEY)
                            {
                                // A positive key means a stored document. It is deleted through
                                // the data store, with an empty description when DESCRIPTION is
                                // null, and the row is then marked deleted.
                                if (e.ScanDocumentPrimaryKey > 0)
                                {
                                    #region Delete the scanned image
                                    if (row.IsDESCRIPTIONNull())
                                        RISDataStore.getInstance().deleteScanDocument(row.PERSON_KEY, row.SCAN_DOCUMENT_KEY, "");
                                    else
                                        RISDataStore.getInstance().deleteScanDocument(row.PERSON_KEY, row.SCAN_DOCUMENT_KEY, row.DESCRIPTION);
                                    row.Delete();
                                    #endregion
                                }
                                else
                                {
                                    #region if its a new image keydata = 0 we remove the rows from scanDocumentList & scanDocumentDetail.
                                    // A key of zero or below marks an image that was never stored,
                                    // so there is nothing to delete remotely.
                                    rows.Add(row);
                                    #endregion
                                }
                            }
                        }
                    }
                    #endregion

                    #region if its a new image keydata = 0; remove from rows from datacontainer.
                    // Detail rows are removed only in this case; for a stored document the detail
                    // rows are left as they are here.
                    if(rows.Count > 0)
                    {
                        foreach (ScanDocumentList.SCAN_DOCUMENTRow row in rows)
                            context.DSC.scanDocumentList.SCAN_DOCUMENT.Rows.Remove(row);
                        
                        List<ScanDocumentDetail.SCAN_DOCUMENTRow> rows1 = new List<ScanDocumentDetail.SCAN_DOCUMENTRow>();
                        foreach (ScanDocumentDetail.SCAN_DOCUMENTRow row in context.DSC.scanDocumentDetail.SCAN_DOCUMENT.Rows)
                        {
                            if (row.RowState != DataRowState.Deleted)
                                if (e.ScanDocumentPrimaryKey == row.SCAN_DOCUMENT_KEY)
                                    rows1.Add(row);
                        }

                        foreach (ScanDocumentDetail.SCAN_DOCUMENTRow row in rows1)
                            context.DSC.scanDocumentDetail.SCAN_DOCUMENT.Rows.Remove(row);
                    }
                    #endregion
                }
            }
        }
        #endregion

        #region Singleton Method

        /// <summary>
        /// The first call creates the instance, and that also wires up the viewer events.
        /// </summary>
        public static ScanDocExplorerDeletionController getInstance()
        {
            if (instance == null)
            {
                instance = new ScanDocExplorerDeletionController();
            }
            return instance;
        }

        // adds ScanDocViewer & RISContext to static dictionary.
        public void addViewerAndContext(ScanDocViewer viewer, RISContext context)
        {
            if (viewer != null)
            {
                dict.Add(viewer, context);
            }
        } 
        #endregion

        // removes viewer
        void ScanDocViewer_ScanDocViewerClosing(object sender, EventArgs e)
        {
            // Once the entry is removed, later delete events from that viewer no longer reach its
            // context.
            if (dict.ContainsKey((ScanDocViewer)sender))
            {
                dict.Remove((ScanDocViewer)sender);
            }
        }
    }
}
