/*
 * Loads the current shell context's patient by ID and builds a LetterStreamDialog from that
 * patient's details, after recording the context in the recent-context history. Without a current
 * context it only shows a prompt. On every path the outer finally fires the worklist refresh event
 * and restores the default cursor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.MgmtRpts;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Datastore.DSDetails;
using Velneto.LandeTor.UI.Main_Components.LetterStream;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
    class ClosePatientLetterStreamsAction : WorklistRelatedShellActionBase
    {
        private const string SELECT_ITEM_FROM_WL = "Please select an item from the worklist";
        private Dictionary<string, string> mArgs = null;


        public override void Initialize(Dictionary<string, string> aArgs)
        {
            // Clears the static container name on ContextAwareDWContainer, so the reset is seen by
            // every user of that field, not just this action.
            Main_Components.WorkItems.ContextAwareDWContainer.mRisActionDWContainerName = "";
            mArgs = aArgs;
        }


        public override void DoAction()
        {
            try
            {
                decimal appStatus = 0;

                RISContext lMainContext = RISShellView.getInstance().CurrentContext;
                if (lMainContext == null)
                {
                    MessageBoxCS.Show(SELECT_ITEM_FROM_WL);
                    return;
                }
                RISShellView.getInstance().Cursor = Cursors.WaitCursor;
                // History goes to the menu manager or the ribbon manager depending on the ribbon
                // preference.
                if (!Velneto.LandeTor.r2Common.Utils.UserPreferenceContainer.getInstance().UseRibbon)
                {
                    RISShellView.getInstance().mRecentContextMenuItemMgr.addContextHistoryItem(lMainContext);
                }
                else
                {
                    RISShellView.getInstance().mRecentContextButtonToolMgr.addContextHistoryItem(lMainContext);
                }                

                try
                {
                    // The fetched details replace the context's DSC, and the dialog is given their
                    // patientDetail part.
                    lMainContext.DSC = RISDataStore.getInstance().getPatientDetailByPatientID(lMainContext.PatientID, -1);
                    LetterStreamDialog ls = new LetterStreamDialog(lMainContext.DSC.patientDetail, false);
                }
                catch (Exception e1)
                {
                    // Failures are logged with their full text under a fixed code and rethrown, so
                    // the caller still sees them once the finally has run.
                    Velneto.LandeTor.Logging.Logger.Log(124305, e1.ToString());
                    throw;
                }
            }
            finally
            {
                GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");
                RISShellView.getInstance().Cursor = Cursors.Default;
            }
        }


    }
}
