/*
 * Finds the data window on the selected tab of the shell's active MDI child form and raises its
 * changes-made event, and reloads a patient's scan documents after a save. GetActiveDataWindow
 * clears the shared RecursiveControls list and refills it with every descendant of the active
 * form. It then returns the first DataWindow found on the selected page of a MnemonicTabControl,
 * searching the tab controls in traversal order.
 */
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Views;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Velneto.LandeTor.UI.Scanning
{
    public class ScanningHelper
    {
        /// <summary>
        /// Shared across calls and never reset by the recursive walk, so each search must clear it
        /// first.
        /// </summary>
        private List<Control> RecursiveControls = new List<Control>();

        /// <summary>
        /// Walks depth-first, adding each child before its own children, and returns the same
        /// shared list instance.
        /// </summary>
        private List<Control> recursiveOverContextAwareFormsControls(Control ct)
        {
            foreach (Control c in ct.Controls)
            {
                RecursiveControls.Add(c);
                recursiveOverContextAwareFormsControls(c);
            }
            return RecursiveControls;
        }

        private Velneto.LandeTor.DataWindow.DataWindowBase.DataWindow GetActiveDataWindow()
        {
            RecursiveControls.Clear();
            // A missing active child, or one that is not a ContextAwareForm, yields no data window.
            ContextAwareForm activeForm = RISShellView.getInstance().ActiveMdiChild as ContextAwareForm;
            if (activeForm == null)
                return null;
            RecursiveControls = recursiveOverContextAwareFormsControls(activeForm);
            foreach (Control ctrl in RecursiveControls)
            {
                if (ctrl is MnemonicTabControl)
                {
                    MnemonicTabControl tabContl = (MnemonicTabControl)ctrl;
                    foreach (TabPage tPge in tabContl.TabPages)
                    {
                        // Only the selected page is searched, and only its direct children, so a
                        // data window nested deeper on that page is not found.
                        if (tPge == tabContl.SelectedTab)
                        {
                            foreach (Control ctrlInTabPge in tPge.Controls)
                            {
                                if (ctrlInTabPge is Velneto.LandeTor.DataWindow.DataWindowBase.DataWindow)
                                    return (Velneto.LandeTor.DataWindow.DataWindowBase.DataWindow)ctrlInTabPge;
                            }
                        }
                    }
                }
            }
            // Reached when no tab control is found, or no selected page holds a data window
            // directly.
            return null;
        }

        public void FireChangesMadeOnActiveDataWindow()
        {
            Velneto.LandeTor.DataWindow.DataWindowBase.DataWindow aTmpWnd = GetActiveDataWindow();
            if (aTmpWnd != null)
                aTmpWnd.FireChangesMadeEvent(null);
        }

        internal void SaveScanToDataBaseViaWorklist(RISContext aContext)
        {
            // The patient is updated before the scan list is reloaded, so the reload can include
            // what was just saved.
            RISDataStore.getInstance().updatePatient(aContext.DSC);
            aContext.DSC.scanDocumentList = RISDataStore.getInstance().getScanDocumentListByPersonKey(aContext.PatientPK);
            aContext.DSC.scanDocumentDetail.Clear();
            // Committing after Clear leaves the emptied detail with no pending changes.
            aContext.DSC.scanDocumentDetail.AcceptChanges();
        }
    }
}
