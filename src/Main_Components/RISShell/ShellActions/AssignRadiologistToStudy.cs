/*
 * Opens the radiologist assignment dialog for the selected worklist studies, after dropping those
 * that cannot be assigned. Every DoAction overload ends in DoAction(List). That overload filters a
 * copy of the list with IsStudyUnlockedAndPPSExists and passes what remains to
 * RadiologistAssignmentForm, shown as a modal dialog over the shell. The filter drops studies
 * without a PPS and those whose worklist lock is refused, naming each dropped study in one warning
 * per reason.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.UI.Main_Components.Radiologist_Assignment;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.Datastore; 
using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
    /// <summary>
    /// Assign Radiologist to a worklist item
    /// </summary>
    class AssignRadiologistToStudy : IShellAction
    {
        #region Implementation of IShellAction

        /// <summary>
        /// No parameters are read.
        /// </summary>
        public void Initialize(Dictionary<string, string> aArgs) {}

        /// <summary>
        /// Uses the shell's current selection; when nothing is selected, only a message is shown.
        /// </summary>
        public void DoAction()
        {
            if(!(RISShellView.getInstance().CurrentContexts.Count>0))
            {
                MessageBoxCS.Show(RISShellView.getInstance(), "Please select at least one study in order to assign radiologist.");
            }
            else
                DoAction(RISShellView.getInstance().CurrentContexts);   

        }

        public void DoAction(bool bDoGetData)
        {
            DoAction();
        }
           

        /// <summary>
        /// Both this overload and the bool overload ignore their argument and use the shell's
        /// selection.
        /// </summary>
        public void DoAction(RISContext context)
        {
            DoAction();
        }


        public void DoAction(List<RISContext> contexts)
        {
            // The emptiness check reads the shell's CurrentContexts, not the contexts argument.
            if(!(RISShellView.getInstance().CurrentContexts.Count>0))
            {
                MessageBoxCS.Show(RISShellView.getInstance(), "Please select at least one study in order to assign radiologist.");
            }
            else
            {
                 // Filtering works on a copy, and the form below receives the filtered
                 // list.
                 List<RISContext> lstUnLockedContext = new List<RISContext>(contexts); 
                 // Remove contexts without a PPS
                 // Remove contexts that arn't locked
                 lstUnLockedContext=IsStudyUnlockedAndPPSExists(lstUnLockedContext); 
                                                    
            // The dialog opens even when every context was filtered out.
            RadiologistAssignmentForm radAssignForm = new RadiologistAssignmentForm(lstUnLockedContext);                     
                    radAssignForm.StartPosition = FormStartPosition.CenterScreen;
                    radAssignForm.ShowDialog(RISShellView.getInstance());
            }   
        }

        /// <summary>
        /// Removes the contexts without a PPS or whose lock could not be obtained
        /// </summary>
        /// <param name="contexts"></param>
        /// <returns></returns>
        private List<RISContext> IsStudyUnlockedAndPPSExists(List<RISContext> contexts)
        {

            // Contexts to drop are collected here and removed after the loop, because removing
            // from a List during foreach throws InvalidOperationException.
            List<RISContext> ListToRemove = new List<RISContext>();
            
            // Each dropped study adds one line of the form "Accession #: <id> - <description> -
            // <status> - ", leaving out empty parts. failedStr collects studies with a missing
            // PPS, and lockedStr those with a refused lock.
            string failedStr = string.Empty;
            string lockedStr = string.Empty;
            foreach (RISContext context in contexts)
            {
                // A PPSKEY of 0 or less means there is no PPS, and such a context is never locked.
                if (context.PPSKEY <= 0)
                {
                    // remove context with out PPS

                    if (!string.IsNullOrEmpty(context.WorklistRow["PACS_SPS_ID"].ToString()))
                    {
                        failedStr = String.Format("{0}{1}{2} - ",failedStr, GUIIntercept.ApplyTranslation("Accession #: "),context.WorklistRow["PACS_SPS_ID"].ToString());
                    }
                    if (!string.IsNullOrEmpty(context.WorklistRow["PROCEDURE_DESCRIPTION"].ToString()))
                    {
                        failedStr = String.Format("{0}{1} - ", failedStr, context.WorklistRow["PROCEDURE_DESCRIPTION"].ToString());
                    }
                    if (!string.IsNullOrEmpty(context.WorklistRow["STATUS"].ToString()))
                    {
                        failedStr = String.Format("{0}{1} - ", failedStr, context.WorklistRow["STATUS"].ToString());
                    }
                    failedStr = String.Format("{0}\n",failedStr);
                    ListToRemove.Add(context); 
                    
                   
                    continue;
                }
                
                
                LockResult Lockres=null;
                // Locks the site worklist row at its status. Only a non-null result with
                // WasLockObtained false drops the context, so a null result keeps it.
                Lockres= RISDataStore.getInstance().LockWLData(context.SiteWorklistKey,context.StatusKey, LockRowsType.SiteWorklist, RISDataStore.LockStatusType.Locked);
                if (Lockres != null && !Lockres.WasLockObtained)
                { // Remove context that arn't locked.
                    if (!string.IsNullOrEmpty(context.WorklistRow["PACS_SPS_ID"].ToString()))
                    {
                        lockedStr = String.Format("{0}{1}{2} - ", lockedStr, GUIIntercept.ApplyTranslation("Accession #: "), context.WorklistRow["PACS_SPS_ID"].ToString());
                    }
                    if (!string.IsNullOrEmpty(context.WorklistRow["PROCEDURE_DESCRIPTION"].ToString()))
                    {
                        lockedStr = String.Format("{0}{1} - ", lockedStr, context.WorklistRow["PROCEDURE_DESCRIPTION"].ToString());
                    }
                    if (!string.IsNullOrEmpty(context.WorklistRow["STATUS"].ToString()))
                    {
                        lockedStr = String.Format("{0}{1} - ", lockedStr, context.WorklistRow["STATUS"].ToString());
                    }
                    lockedStr = String.Format("{0}\n",lockedStr);
                    ListToRemove.Add(context); 
                    
                   
                    continue;
                    
                }
                
            }
            
            // Warnings are shown after the loop, one box per reason. Example: of three studies, if
            // the first has PPSKEY 0 and the second is locked elsewhere, two boxes appear and one
            // study remains.
            if (!string.IsNullOrEmpty(failedStr))
            {
                failedStr = String.Format("{0}\n{1}", GUIIntercept.ApplyTranslation("Cannot assign radiologist to a study at this level.\n The following studies won't be assigned:"), failedStr);
                MessageBoxCS.Show(failedStr, "Vue RIS", MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                
            }
            
            if (!string.IsNullOrEmpty(lockedStr))
            {
                lockedStr = String.Format("{0}\n{1}", GUIIntercept.ApplyTranslation("Study is locked by another user. Cannot assign radiologist to locked study.\n The following studies won't be assigned:"), lockedStr);
                MessageBoxCS.Show(lockedStr, "Vue RIS", MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
            }
            
            
            // Removes from, and then returns, the same list that was passed in.
            foreach (RISContext context in ListToRemove)
            {
                contexts.Remove(context); 
            }

            return contexts; 
        }

        #endregion
    }
}
