using System;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Main_Components.WorkList.Strategy;
using Velneto.LandeTor.UI.Helpers.WorkListHelpers;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Views.ViewHelpers.WorkListViewHelpers;

namespace Velneto.LandeTor.UI.Main_Components.WorkList.Controller
{
   /// <summary>
   /// This class control the user messages worklist. Creates the worklist view and populates it with data from
   /// the user's message table.  The user's message table populates the medcom tables in the database which
   /// includes sent, worklist, favorites, and resolved (MEDCOM_RECIPIENT, MEDCOM_LINK).
   /// </summary>
   public class WorklistViewControllerForMessageRecipient : MessageRecipientStrategy, IWorkListViewController
   {
      public static readonly string FactoryIdentifier = "WorklistViewControllerForMessageRecipient";

      #region  variable declaration
      private BaseWorkListControl mWorklistViewControl;
      private string mNavBarTag = string.Empty;
      public string WLName = string.Empty;
      private string mStatColumn = string.Empty;
      private string mStatValue = string.Empty;
      private string mTabName = string.Empty;
      private string mWorklistPreviewDWName = string.Empty;
      private decimal mWLSpecKey = 0;
      private string mWorklistTitle = string.Empty;
      #endregion

      /// <summary>
      /// Constructor of PagedWorklist controller.
      /// </summary>
      public WorklistViewControllerForMessageRecipient(decimal RecipeintKey, string WorkListName, string WorklistPreviewDWName) : base(RecipeintKey, WorkListName)
      {
         mWorklistPreviewDWName = WorklistPreviewDWName;
         WorklistSpec ws = new WorklistSpec();

         ws = (WorklistSpec) RISDataStore.getInstance().getLookupTable(ws.DataSetName);

         // Single quotes are doubled for the DataTable.Select expression, so a name like O'Neil
         // becomes O''Neil. A null name is matched as an empty string.
         WorklistSpec.WORKLIST_SPECRow[] rows = (WorklistSpec.WORKLIST_SPECRow[]) ws.WORKLIST_SPEC.Select(string.Format("{0} = '{1}'", ws.WORKLIST_SPEC.WORKLIST_NAMEColumn.ColumnName, (this.WorkListName ?? string.Empty).Replace("'", "''")));

         // A name with no spec row fails here, so callers must pass a configured worklist name.
         if ((rows.Length == 0))
            throw new ArgumentException(string.Format("Could not find worklist specification for: {0}", this.WorkListName));

         mWLSpecKey = rows[0].WORKLIST_SPEC_KEY;
         // With a null title, mWorklistTitle stays empty and the tab later gets an empty name.
         if (!rows[0].IsWORKLIST_TITLENull())
         {
             // The title is translated once here. configureView only copies it.
             mWorklistTitle = Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation(rows[0].WORKLIST_TITLE.ToString());
         }
      }

      /// <summary>
      /// Gets the tab name.
      /// </summary>
      /// <value>The tab name.</value>
      public string TabName
      {
         get { return mTabName; }
         set { mTabName = value; }
      }

      /// <summary>
      /// Gets and sets the nav bar tag.
      /// </summary>
      /// <value>The nav bar tag.</value>
      public string NavBarTag
      {
         get { return mNavBarTag; }
         set { mNavBarTag = value; }
      }

      /// <summary>
      /// Gets and sets the stat column.
      /// </summary>
      /// <value>The stat column.</value>
      public string StatColumn
      {
         get { return mStatColumn; }
         set { mStatColumn = value; }
      }

      /// <summary>
      /// Gets and sets the stat value.
      /// </summary>
      /// <value>The stat value.</value>
      public string StatValue
      {
         get { return mStatValue; }
         set { mStatValue = value; }
      }

      /// <summary>
      /// Gets and sets the view.
      /// </summary>
      /// <value>The view.</value>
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
      /// Gets the WL spec key.
      /// </summary>
      /// <value>The WL spec key.</value>
      public decimal WLSpecKey
      {
         get { return mWLSpecKey; }
      }

      #region CreateFunctions
      /// <summary>
      /// This method is called once the DomainModelKey property is set. It looks up the
      /// worklist spec table for the given domain model key, populates all the view properties
      /// and also configures the WLViewHelper object based on worklist spec.
      /// </summary>
      public void configureView()
      {
         bool bShowPreview;

         // This overwrites any TabName assigned before the view was set.
         mTabName = mWorklistTitle;
         bShowPreview = Velneto.LandeTor.r2Common.Utils.UserPreferenceContainer.getInstance().WorklistShowPreview;
         // The preview flag comes from user preferences on every configureView call, not from the
         // spec.
         mWorklistViewControl.PatientSummaryVisible = bShowPreview;
         if (mWorklistViewControl != null)
         {
             if (bShowPreview)
             {
                 // Unlike the other controllers, the summary is built with the preview data window
                 // name given to the constructor.
                 PatientSummary patientSummary = new PatientSummary(mWorklistPreviewDWName);
                 mWorklistViewControl.PatientSummaryArea.Controls.Add(patientSummary);
                 patientSummary.Dock = DockStyle.Fill;
             }
             // This runs whether or not the preview panel was added.
             mWorklistViewControl.findLoadables();
         }
      }

      public override string ToString()
      {
         return WorkListName;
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
