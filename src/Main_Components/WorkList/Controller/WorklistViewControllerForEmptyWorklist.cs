using System;
using System.Data;
using System.Windows.Forms;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.UI.Helpers.WorkListHelpers;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.UI.Views.ViewHelpers.WorkListViewHelpers;

namespace Velneto.LandeTor.UI.Main_Components.WorkList.Controller
{
    /// <summary>
    /// This class is responsible for creating the Empty worklist view and adding it to the tab control.
    /// </summary>
   internal class WorklistViewControllerForEmptyWorklist : IWorkListStrategy, IWorkListViewController
   {
      /// <summary>
      /// The instance of the EmptyWorklist user control, that was created by the ControllerFactory.
      /// </summary>
      private BaseWorkListControl mWorklistViewControl;
      private string mTabName = string.Empty;
      private string mNavBarTag = string.Empty;
      private string mStatColumn = string.Empty;
      private string mStatValue = string.Empty;
      private decimal mWLSpecKey = 0;

      public static readonly string FactoryIdentifier = "WorklistViewControllerForEmptyWorklist";

      #region IWorkListViewController Members

      /// <summary>
      /// Sets the tab name.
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
      /// Navigation bar tag.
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
      /// Stat column.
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
      /// Stat Value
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
      /// Gets or sets the instance of the EmptyWorklist user control,that was created for the corresponding worklist spec.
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
            // The handler is registered before configureView, so it is in place before any
            // retrieve the view may start.
            EventHelper.RegisterEvent(mWorklistViewControl, "OnRetrieveFinished", new EventHandler(BaseWorkListControl_OnRetrieveFinished));
            configureView();
         }
      }

      /// <summary>
      /// The worklist spec key for the empty worklist, which has no worklist spec.
      /// </summary>
      public decimal WLSpecKey
      {
         get
         {
            // Always -1, whatever mWLSpecKey holds, because the empty worklist has no spec row to
            // take a key from.
            return -1;
         }
      }

      /// <summary>
      /// Gets the context of RIS, when there are no rows.
      /// </summary>
      /// <returns></returns>
      public RISContext getContextForNoRows()
      {
         return new RISContext();
      }

      /// <summary>
      /// Configures the view; the empty worklist shows no patient summary.
      /// </summary>
      public void configureView()
      {         
         // Nothing can be selected in this list, so the preview panel would have no patient to
         // show.
         mWorklistViewControl.PatientSummaryVisible = false;
      }

      #endregion

      #region IWorkListStrategy Members

      BindingSource IWorkListStrategy.Retrieve()
      {
         // The table needs a SITE_WORKLIST_KEY column so the binding resolves, but it never gets
         // rows, so the grid always shows zero rows.
         DataTable dt = new DataTable("SITE_WORKLIST");
         DataColumn dc = new DataColumn("SITE_WORKLIST_KEY");
         dt.Columns.Add(dc);
         DataSet ds = new DataSet();
         ds.Tables.Add(dt);
         // The data member name must match the table name given above, or the BindingSource cannot
         // find the list.
         return new BindingSource(ds, "SITE_WORKLIST");        
      }

      string IWorkListStrategy.GetFilterSignature()
      {
          //This method is obsolete and is derived from the IWorkListStrategy interface
          return string.Empty;
      }

      String IWorkListStrategy.myType()
      {
         return "Empty Worklist";
      }

      #endregion

      /// <summary>
      /// Handles the BaseWorkListControl_OnRetrieveFinished Event of the BaseWorkListControl.
      /// Clear the current context.
      /// </summary>
      /// <param name="sender">Sender object</param>
      /// <param name="e">Event Arguments</param>
      private void BaseWorkListControl_OnRetrieveFinished(object sender, EventArgs e)
      {
         // The list never has a selected row, so no context from an earlier selection should stay
         // current after a retrieve.
         RISShellView.getInstance().CurrentContext = null;
      }
   }
}
