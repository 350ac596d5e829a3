using System;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Main_Components.WorkList.Strategy;
using Velneto.LandeTor.UI.Helpers.WorkListHelpers;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Views.ViewHelpers.WorkListViewHelpers;
using Velneto.LandeTor.Configuration;
using System.Windows.Forms;
using System.Data;
using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.UI.Main_Components.WorkList.Controller
{
   /// <summary>
   /// This class control the Scheduled Conference worklist. Creates the worklist view and populates it with data from
   /// the database.
   /// </summary>
   public class WorklistViewControllerForConferenceScheduled : ConferenceScheduledStrategy, IWorkListViewController
   {
      public static readonly string FactoryIdentifier = "WorklistViewControllerForConferenceScheduled";

      private BaseWorkListControl mWorklistViewControl;
      public String WLName = string.Empty;
      private string mNavBarTag = string.Empty;
      private string mStatColumn = string.Empty;
      private string mStatValue = string.Empty;
      private string mTabName = string.Empty;
      private decimal mWLSpecKey = -1;
      #region Constructors
      /// <summary>
      /// Constructor of ScheduledReadingListController controller.
      /// </summary>
      public WorklistViewControllerForConferenceScheduled(decimal ConferenceKey, DateTime ConferenceDate)
         : base(ConferenceKey, ConferenceDate)
      {
            Conference conferenceDataSet = new Conference();
            RISDataStore.getInstance().loadLookupTable(conferenceDataSet);
            Conference.CONFERENCERow drConference = conferenceDataSet.CONFERENCE.FindByCONFERENCE_KEY(ConferenceKey);
            if (drConference != null)
            {
                // The key is stored before the spec lookup, so it is set even when the spec row is
                // missing.
                mWLSpecKey = drConference.WORKLIST_SPEC_KEY;

                decimal worklistSpecKey = drConference.WORKLIST_SPEC_KEY;

                WorklistSpec worklistSpecDataSet = new WorklistSpec();
                // The lookup table is loaded into a new dataset on each construction.
                RISDataStore.getInstance().loadLookupTable(worklistSpecDataSet);
                WorklistSpec.WORKLIST_SPECRow drWorklistSpec = worklistSpecDataSet.WORKLIST_SPEC.FindByWORKLIST_SPEC_KEY(worklistSpecKey);
                if (drWorklistSpec != null)
                {
                    WLName = drWorklistSpec.WORKLIST_NAME;
                }
            }
      }
      #endregion

      #region Accessors
      /// <summary>
      /// Sets the tab name.
      /// </summary>
      public string TabName
      {
         get { return mTabName; }
         set
         {
            mTabName = value;
         }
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
      /// Gets or sets the instance of the ScheduledReadingList user control, that was created
      /// by the ControllerFactory.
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
      /// The worklist spec key for current worklist.
      /// </summary>
      public decimal WLSpecKey
      {
         get { return mWLSpecKey; }
      }
      #endregion

      #region CreateFunctions
      /// <summary>
      /// This method is called once the ConferenceKey property is set. It looks up the
      /// configuration table and set the view properties based on the folder type- Preview/Image List
      /// Preview- it changes StudySlotPanelView to PicturePanelView. Image List- Creates ImageListView, along with PatientTree
      /// and sets the next built up for the PatientTree.
      /// </summary>
      public void configureView()
      {
          bool bShowPreview;

          bShowPreview = Velneto.LandeTor.r2Common.Utils.UserPreferenceContainer.getInstance().WorklistShowPreview;
          if (mWorklistViewControl != null)
          {
              mWorklistViewControl.PatientSummaryVisible = bShowPreview;
              if (bShowPreview)
              {
                  PatientSummary patientSummary = new PatientSummary();
                  mWorklistViewControl.PatientSummaryArea.Controls.Add(patientSummary);
                  patientSummary.Dock = DockStyle.Fill;
              }
              mWorklistViewControl.findLoadables();
              // The tab title is set last. ToString reads the conference lookup table again each
              // time it is called.
              TabName = ToString();
          }
      }

      /// <summary>
      /// Returns the string representation of the current object. Basically returns the conference name and date.
      /// </summary>
      /// <returns></returns>
      public override string ToString()
      {
         // The pattern is translated before formatting, so a translation must keep both {0} and
         // {1}.
         string title = Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Scheduled Conference: {0} - {1}");
         return String.Format(title, getConferenceName(), ConferenceDate.ToShortDateString());
      }

      /// <summary>
      /// Gets the worklist name associated with this conference
      /// </summary>
      /// <returns></returns>
      public string getWLName(){
          return WLName;
      }

      /// <summary>
      /// Same prefix as ToString, but with no date part.
      /// </summary>
      public string getUndatedConferenceName()
      {
          string title = "Scheduled Conference: {0}";
          return String.Format(title, getConferenceName());
      }


      /// <summary>
      /// Returns the name of the conference, as obtained from the database.
      /// </summary>
      /// <returns></returns>
      public string getConferenceName()
      {
         Conference conferenceDataSet = new Conference();
         RISDataStore.getInstance().loadLookupTable(conferenceDataSet);
         string filterString = conferenceDataSet.CONFERENCE.CONFERENCE_KEYColumn.ColumnName.ToString() + " = " + ConferenceKey;
         // The filter is set on the DefaultView of a dataset created in this call, so no other
         // view of the table is affected.
         conferenceDataSet.CONFERENCE.DefaultView.RowFilter = filterString;
         DataRowView rowView = conferenceDataSet.CONFERENCE.DefaultView[0];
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
