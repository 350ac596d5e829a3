using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.DSDetails;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Main_Components.WorkList.Strategy;
using Velneto.LandeTor.UI.Helpers.WorkListHelpers;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Lib.LogWriter;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.UI.Main_Components.RISShell;
using Velneto.LandeTor.UI.Views.ViewHelpers.WorkListViewHelpers;
using SPSDetail = Velneto.LandeTor.Datastore.DSDetails.SPSDetail;

namespace Velneto.LandeTor.UI.Main_Components.WorkList.Controller
{
   /// <summary>
   /// This class controls the paged worklist (e.g. Resolved Studies).
   /// Creates the worklist view and populates it with data from the database series.
   /// </summary>
   public class WorklistViewControllerForPagedWorklist : PagedWorklistStrategy, IWorkListViewController
   {
      public static readonly string FactoryIdentifier = "WorklistViewControllerForPagedWorklist";
      #region  variable declaration
      private BaseWorkListControl mWorklistViewControl;
      private string mTabName = string.Empty;
      private string mNavBarTag = string.Empty;
      private string mStatColumn = string.Empty;
      private string mStatValue = string.Empty;
      private decimal mWLSpecKey = 0;
      public static log4net.ILog Logger = LogManager.GetCachedLogger("Worklist");
      #endregion

      #region Constructors
      /// <summary>
      /// Constructor of PagedWorklist controller.
      /// </summary>
      public WorklistViewControllerForPagedWorklist(string aWorklistName, int aPageNumber)
         : base(aWorklistName)
      {
         PageNumber = aPageNumber;
      }

      /// <summary>
      /// Constructor of PagedWorklist controller.
      /// </summary>
      public WorklistViewControllerForPagedWorklist(string aWorklistName, string aFilterColumnName, object aFilterColumnValue, int aPageNumber)
         : base(aWorklistName)
      {
         // aFilterColumnName must not be null, since Trim is called on it. A blank or whitespace
         // name leaves the base filter fields unchanged, and the value is then ignored.
         if (aFilterColumnName.Trim().Length > 0)
         {
            FilterColumnName = aFilterColumnName;
            FilterColumnValue = aFilterColumnValue;
         }
         PageNumber = aPageNumber;
      }

      /// <summary>
      /// Constructor of PagedWorklist controller.
      /// </summary>
      public WorklistViewControllerForPagedWorklist(string aWorklistName, string aFilterColumnName, object aFilterColumnValue)
         : base(aWorklistName)
      {
         // Same rule as above: the filter is set only for a non-blank column name, and this
         // overload keeps the base page number.
         if (aFilterColumnName.Trim().Length > 0)
         {
            FilterColumnName = aFilterColumnName;
            FilterColumnValue = aFilterColumnValue;
         }
      }

      /// <summary>
      /// Constructor of PagedWorklist controller.
      /// </summary>
      public WorklistViewControllerForPagedWorklist(string aWorklistName)
         : base(aWorklistName)
      {
      }
      #endregion

      #region Accessors
      /// <summary>
      /// Gets the tab name.
      /// </summary>
      public string TabName
      {
         get
         {
            return mTabName;
         }

         set
         {
            mTabName = value;
         }
      }

      /// <summary>
      /// Gets and sets the nav bar tag.
      /// </summary>		
      public string NavBarTag
      {
         get
         {
            return mNavBarTag;
         }

         set
         {
            mNavBarTag = value;
         }
      }

      /// <summary>
      /// Gets and sets the stat column.
      /// </summary>
      public string StatColumn
      {
         get
         {
            return mStatColumn;
         }

         set
         {
            mStatColumn = value;
         }
      }

      /// <summary>
      /// Gets and sets the stat value.
      /// </summary>
      public string StatValue
      {
         get
         {
            return mStatValue;
         }

         set
         {
            mStatValue = value;
         }
      }

      /// <summary>
      /// Gets and sets the view.
      /// </summary>
      public BaseWorkListControl View
      {
         get
         {
            return mWorklistViewControl;
         }

         set
         {
            mWorklistViewControl = value;
            configureView();
         }
      }

      /// <summary>
      /// Gets the WL spec key.
      /// </summary>
      public decimal WLSpecKey
      {
         get
         {
            return mWLSpecKey;
         }
      }

      /// <summary>
      /// Gets and sets the column names.
      /// </summary>
      public string[] ColumnsNames
      {
          get;
          set;
      }
      #endregion

      #region CreateFunctions
      /// <summary>
      /// This method is called once the DomainModelKey property is set. It looks up the
      /// worklist spec table for the given domain model key, populates all the view properties
      /// and also configures the WLViewHelper object based on worklist spec.
      /// </summary>
      public void configureView()
      {
         if (Logger.IsDebugEnabled) Logger.Debug(string.Format("WorklistViewControllerForPagedWorklist.configureView method started for WL name: {0}", WorklistName));
         Image img = null;
         // The spec is looked up on every configureView call, so WLSpecKey is 0 until the view has
         // been set.
         WorklistSpec.WORKLIST_SPECRow specRow = WorkListLib.GetWorklistSpecByName(WorklistName);
         if (specRow == null)
         {
            // this is a real issue and should be logged
            Logger.Error(string.Format("WorklistViewControllerForPagedWorklist.configureView method, WL spec not found {0}", WorklistName));
            throw new ArgumentException(string.Format("Could not find worklist specification for: {0}", WorklistName));
         }
         mWLSpecKey = specRow.WORKLIST_SPEC_KEY;
         if (!specRow.IsWORKLIST_ICONNull())
         {            
             // WORKLIST_ICON holds image bytes that are decoded into the bitmap later shown on the
             // view.
             Stream image = new MemoryStream(specRow.WORKLIST_ICON);
             using (Bitmap imageBitmap = new Bitmap(image))
             {
                 img = new Bitmap(imageBitmap);
             }
             image.Close();
             image.Dispose();
             image = null;
         }

         // Case is ignored, so both "Y" and "y" count as true.
         bool paged = specRow.PAGEABLE.ToLower().Equals("y");
         Reusable = specRow.REUSABLE.ToLower().Equals("y");

         //Router to open non-paged worklists
         if (!paged)
         {
            //Handle non-paged worklist by redirecting to the correct worklist
            string actionString = string.Format("Action=OpenWorkList;WorklistName={0};NavBar={1}", WorklistName, NavBarTag);
            if (FilterColumnName != string.Empty)
               actionString += ";FilterColumnName=" + FilterColumnName;
            if (FilterColumnValue != (object)string.Empty)
               actionString += ";FilterColumnValue=" + FilterColumnValue;
            IShellAction action = ShellActionFactory.getAction(actionString);
            action.DoAction();
            // The throw stops this controller from building a paged tab after the redirect has
            // already run, so callers must expect an exception even though the worklist opened.
            throw new Exception(string.Format(GUIIntercept.ApplyTranslation("{0} is not configured as a paged worklist."), WorklistName));
         }

         if (!specRow.IsWORKLIST_TITLENull())
         {
            string title = GUIIntercept.ApplyTranslation(specRow.WORKLIST_TITLE.ToString());
            string pageTitle = string.Format(GUIIntercept.ApplyTranslation("Page: {0}"), PageNumber);
            // For example, a title "Resolved Studies" on page 3 gives "Resolved Studies Page: 3".
            // With a null title, TabName keeps its earlier value.
            TabName = string.Format("{0} {1}", title, pageTitle);
         }
         if (!specRow.IsSTAT_VALUENull())
            mStatValue = specRow.STAT_VALUE.ToString();

         // Dynamic-search worklists take their page size from system configuration and ignore
         // ROWS_PER_PAGE.
         if (!specRow.IsDYNAMIC_WL_CONFIG_KEYNull())
         {
             RowsPerPage = (int)((SystemConfiguration)GUIConfiguration.getInstance()).DynamicSearchPagedWorklistSize;
         }
         else
         {
             // A null, zero or negative ROWS_PER_PAGE falls back to 10 rows per page.
             RowsPerPage = (!specRow.IsROWS_PER_PAGENull() && specRow.ROWS_PER_PAGE > 0) ? (int)specRow.ROWS_PER_PAGE : 10;
         }

         bool bShowPreview;

         bShowPreview = Velneto.LandeTor.r2Common.Utils.UserPreferenceContainer.getInstance().WorklistShowPreview;
         mWorklistViewControl.PatientSummaryVisible = bShowPreview;
         if (mWorklistViewControl != null)
         {
             if (bShowPreview)
             {
                 PatientSummary patientSummary = new PatientSummary();
                 mWorklistViewControl.PatientSummaryArea.Controls.Add(patientSummary);
                 patientSummary.Dock = DockStyle.Fill;
             }
             if (img != null)
             {
                 mWorklistViewControl.setPicture(img);
             }

             mWorklistViewControl.findLoadables();
             // Handlers are removed before being added, so calling configureView again does not
             // subscribe twice. Removing a handler that is not attached does nothing.
             StatusPublisher.rpStatusChanged -= new StatusPublisher.RPStatusChanged(StatusPublisher_RPStatusChanged);
             StatusPublisher.orderStatusChanged -= new StatusPublisher.OrderStatusChanged(StatusPublisher_orderStatusChanged);
             mWorklistViewControl.Disposed -= new EventHandler(mWorklistViewControl_Disposed);
             StatusPublisher.rpStatusChanged += new StatusPublisher.RPStatusChanged(StatusPublisher_RPStatusChanged);
             StatusPublisher.orderStatusChanged += new StatusPublisher.OrderStatusChanged(StatusPublisher_orderStatusChanged);
             // On dispose, the static publisher events are detached, so they no longer hold this
             // controller or reach a disposed view.
             mWorklistViewControl.Disposed += new EventHandler(mWorklistViewControl_Disposed);
         }
         else
         {
            img.Dispose();
         }
         if (Logger.IsDebugEnabled) Logger.Debug(string.Format("WorklistViewControllerForPagedWorklist.configureView method ended for WL name: {0}", WorklistName));
      }

      #endregion

      #region IWorkListViewController Members
      public RISContext getContextForNoRows()
      {         
         return new RISContext();
      }
      #endregion

      /// <summary>
      /// Override the tostring
      /// </summary>
      /// <returns>string</returns>
      public override string ToString()
      {
         return WorklistName;
      }


      /// <summary>
      /// Handles the RPStatusChanged event of the StatusPublisher control.
      /// </summary>
      /// <param name="accessionNumber">The accession number.</param>
      /// <param name="aStatus">A status.</param>
      void StatusPublisher_RPStatusChanged(string accessionNumber, string aStatus)
      {
          // Any status change of a requested procedure removes its row, whatever the new status.
          // The accession number is matched against the REQUESTED_PROCEDURE_ID column.
          if (View != null)
          {
              View.Remove(SPSDetail.REQUESTED_PROCEDURE.REQUESTED_PROCEDURE_IDColumn.ColumnName, accessionNumber);
          }
      }

      /// <summary>
      /// Handles the disposed event of the mWorklistViewControl control.
      /// </summary>
      /// <param name="sender">The source of the event.</param>
      /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
      void mWorklistViewControl_Disposed(object sender, EventArgs e)
      {
        // Only the static publisher events are detached here. The Disposed subscription ends with
        // the control itself.
        StatusPublisher.rpStatusChanged -= new StatusPublisher.RPStatusChanged(StatusPublisher_RPStatusChanged);
        StatusPublisher.orderStatusChanged -= new StatusPublisher.OrderStatusChanged(StatusPublisher_orderStatusChanged);
      }

      /// <summary>
      /// Handles the orderStatusChanged 
      /// </summary>
      /// <param name="accessionNumber">The accession number.</param>
      /// <param name="strStatusCode">New status code.</param>
      void StatusPublisher_orderStatusChanged(string accessionNumber, string strStatusCode)
      {
          // Only status code "SC" removes the row, matched on ACCESSION_NUMBER. Every other order
          // status leaves the list unchanged.
          if (strStatusCode == "SC")
          {
              View.Remove("ACCESSION_NUMBER", accessionNumber);
          }


      }


   }
}
