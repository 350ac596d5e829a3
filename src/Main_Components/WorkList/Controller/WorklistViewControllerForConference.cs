using System;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Main_Components.WorkList.Strategy;
using Velneto.LandeTor.UI.Helpers.WorkListHelpers;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Views.ViewHelpers.WorkListViewHelpers;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore.WebReference;
using System.Data;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.UI.Main_Components.WorkList.Controller
{
   /// <summary>
   /// This class control the Scheduled and Forcasted Conference worklist. The worklist view and populates it with data from
   /// the database.
   /// </summary>
   public class WorklistViewControllerForConference : ConferenceStrategy, IWorkListViewController
   {
      public static readonly string FactoryIdentifier = "WorklistViewControllerForConference";

      private BaseWorkListControl mWorklistViewControl;
      public String WLName = string.Empty;
      private string mNavBarTag = string.Empty;
      private string mStatColumn = string.Empty;
      private string mStatValue = string.Empty;
      private string mTabName = string.Empty;
      private decimal mWLSpecKey = -1;
      #region Constructors
      /// <summary>
      /// Constructor of ReadingListController controller.
      /// </summary>
      public WorklistViewControllerForConference(decimal ConferenceKey)
         : base(ConferenceKey)
      {
          Conference conferenceDataSet = new Conference();
          RISDataStore.getInstance().loadLookupTable(conferenceDataSet);
          Conference.CONFERENCERow drConference = conferenceDataSet.CONFERENCE.FindByCONFERENCE_KEY(ConferenceKey);

          if (drConference != null)
          {
              mWLSpecKey = drConference.WORKLIST_SPEC_KEY;

              // The spec is looked up by key here, while the scheduled controller loads the spec
              // lookup table itself.
              WorklistSpec.WORKLIST_SPECRow drWorklistSpec = WorkListLib.GetWorklistSpecByKey(mWLSpecKey);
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
      /// Gets or sets the instance of the view user control, that was created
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
          // The summary panel shows or hides per the user preference, not the conference
          // configuration.
        if (mWorklistViewControl != null)
        {
            mWorklistViewControl.PatientSummaryVisible = bShowPreview;
            if (bShowPreview)
            {
                PatientSummary patientSummary = new PatientSummary();
                mWorklistViewControl.PatientSummaryArea.Controls.Add(patientSummary);
                patientSummary.Dock = System.Windows.Forms.DockStyle.Fill;
            }
            mWorklistViewControl.findLoadables();
            // The title is rebuilt from the lookup table each time configureView runs, so a
            // renamed conference shows its new name.
            TabName = ToString();
        }
      }

      /// <summary>
      /// Returns the string representation of the current object. Basically returns the conference name and date.
      /// </summary>
      /// <returns></returns>
      public override string ToString()
      {
         // The pattern is translated first, so a translation must keep {0}. Unlike the scheduled
         // title, no date is shown.
         string title = Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Conference: {0}");
         return String.Format(title, getConferenceName());
      }

      /// <summary>
      /// Gets the worklist name associated with this conference
      /// </summary>
      /// <returns></returns>
      public string getWLName()
      {
          return WLName;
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
         // The RowFilter is applied to the DefaultView of a dataset created in this call, so no
         // shared view is changed.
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
