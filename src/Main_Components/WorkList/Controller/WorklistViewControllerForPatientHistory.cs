using System;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Main_Components.WorkList.Strategy;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Helpers.WorkListHelpers;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Views.ViewHelpers.WorkListViewHelpers;

namespace Velneto.LandeTor.UI.Main_Components.WorkList.Controller
{
   /// <summary>
   /// This class control the Patient study history worklist. Creates the worklist view and populates it with data from
   /// the database.
   /// </summary>
   public class WorklistViewControllerForPatientHistory : PatientHistoryStrategy, IWorkListViewController
   {
      public static readonly string FactoryIdentifier = "WorklistViewControllerForPatientHistory";

      #region Constructors
      /// <summary>
      /// Constructor of PatientStudyHistoryListController controller.
      /// </summary>
      public WorklistViewControllerForPatientHistory(decimal PatientKey, string worklistName, Boolean retrieveOrderedProcedureItems) : base(PatientKey)
      {
         // The patient key goes to the base strategy. The worklist name and the ordered-procedure
         // flag are stored in base fields for the retrieve.
         _WorklistName = worklistName;
         _RetrieveOrderedProcedureItems = retrieveOrderedProcedureItems;
      }
      #endregion

      #region  variable declaration
      private BaseWorkListControl mWorklistViewControl;
      private string mNavBarTag = string.Empty;
      private string mStatColumn = string.Empty;
      private string mStatValue = string.Empty;
      private string mTabName = string.Empty;
      private decimal mWLSpecKey = 0;
      #endregion



      #region Accessors
      /// <summary>
      /// Sets the tab name.
      /// </summary>
      public string TabName
      {
         get { return mTabName; }
         set { mTabName = value; }
      }
      /// <summary>
      /// Navigation bar tag.
      /// </summary>		
      public string NavBarTag
      {
         get { return mNavBarTag; }
         set { mNavBarTag = value; }
      }

      /// <summary>
      /// Stat column.
      /// </summary>		
      public string StatColumn
      {
         get { return mStatColumn; }
         set { mStatColumn = value; }
      }

      /// <summary>
      /// Stat Value
      /// </summary>
      public string StatValue
      {
         get { return mStatValue; }
         set { mStatValue = value; }
      }

      /// <summary>
      /// Gets or sets the instance of the PagedWorklist user control, that was created by the ControllerFactory.
      /// </summary>
      public BaseWorkListControl View
      {
         get { return mWorklistViewControl; }
         set
         {
            mWorklistViewControl = value;
            configureView();
         }
      }

      /// <summary>
      /// The worklist spec key for the current worklist.
      /// </summary>
      public decimal WLSpecKey
      {
         get { return mWLSpecKey; }
      }
      #endregion

      #region CreateFunctions
      /// <summary>
      /// This method is called once the view is set. It finds the loadables of the view.
      /// </summary>
      public void configureView()
      {
          // No preview panel and no tab title are set here, and WLSpecKey stays 0.
          if (mWorklistViewControl != null)
          {
              mWorklistViewControl.findLoadables();
          }
      }

      public override string ToString()
      {
         // View must be set before calling this. It returns an empty string until the control is
         // placed on a form.
         if (mWorklistViewControl.ParentForm == null)
            return ("");
         else
            return "PatientHistory WL " + mWorklistViewControl.ParentForm.Name;
      }

      /// <summary>
      /// This method returns the name of the conference whose key equals the patient key.
      /// </summary>
      public string getConferenceName()
      {
         Conference conferenceDataSet = new Conference();
         RISDataStore.getInstance().loadLookupTable(conferenceDataSet);

         // The filter compares CONFERENCE_KEY with PatientKey. A key with no matching row leaves
         // row 0 missing, and the indexer then throws.
         string filterString = conferenceDataSet.CONFERENCE.CONFERENCE_KEYColumn.ColumnName.ToString() + " = " + PatientKey;
         conferenceDataSet.CONFERENCE.DefaultView.RowFilter = filterString;
         System.Data.DataRowView rowView = conferenceDataSet.CONFERENCE.DefaultView[0];
         return rowView[conferenceDataSet.CONFERENCE.NAMEColumn.ColumnName.ToString()].ToString();
      }

      #endregion

      #region IWorkListViewController Members

      public RISContext getContextForNoRows()
      {         
         return new RISContext();
      }

      #endregion
   }

}
