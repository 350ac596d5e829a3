/*
 * CompositeUI application for one screening group type. Its shell is shown as a non-modal MDI
 * child of the main RIS shell. After the shell is created, the key and its lookup row are stored
 * in the root work item state, and the key is set on the shell. MassSchedulingApplication matches
 * on that key when it reuses open windows.
 */
using Qualerex.CompositeUI.Common;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.UI.Views;
using System.Linq;

namespace Qualerex.MassScheduling
{    
    public class WindowsFormsMassSchedulingApplication<TWorkItem, TShell> : CustomWindowsFormsApplication<TWorkItem, TShell>
       where TWorkItem : Microsoft.Practices.CompositeUI.WorkItem, new()
       where TShell : System.Windows.Forms.Form
    {
        /// <summary>
        /// The catalog path and the screening group type key are handed to the base class.
        /// </summary>
        public WindowsFormsMassSchedulingApplication(string catalogFilePath, decimal sgTypeKey)
            : base(catalogFilePath, sgTypeKey)
        {
        }

        protected override void Start()
        {
            // Making the shell an MDI child puts it in RISShellView.MdiChildren, which is where
            // MassSchedulingApplication searches for existing windows.
            Shell.MdiParent = RISShellView.getInstance();
            Shell.Show();
        }
        /// <summary>
        /// Add any extra initialisation to the shell, after it has been created
        /// </summary>
        protected override void AfterShellCreated()
        {
            RootWorkItem.State["ScreeningGroupTypeKey"] = _screeningGroupTypeKey;
            MassScreeningType masScreeningType = new MassScreeningType();
            masScreeningType = (MassScreeningType)RISDataStore.getInstance().getLookupTable(masScreeningType.DataSetName);
            // The same active-row filter as in MassSchedulingApplication.
            var mstrows = (MassScreeningType.MASS_SCREENING_GROUP_TYPERow[])masScreeningType.MASS_SCREENING_GROUP_TYPE.Select("SCREENING_GROUP_TYPE_KEY=" + _screeningGroupTypeKey + " AND ACTIVE = 'Y'");
            // When the filter does not return exactly one row, the state row, the title and the
            // shell key are not set, but base initialisation still runs.
            if (mstrows.Count() == 1)
            {
                RootWorkItem.State["MassScreeningGroupTypeRow"] = mstrows[0];
                Shell.Text = string.Format(GUIIntercept.ApplyTranslation("Mass Scheduling - {0}"), mstrows[0].DESCRIPTION);
                // The shell is expected to be a MassSchedulingShell here.
                MassSchedulingShell MSShell = Shell as MassSchedulingShell;
                MSShell.ScreeningGroupTypeKey = _screeningGroupTypeKey;
            }
            base.AfterShellCreated();
        }
    }
}
