using System.Collections.Generic;
using System.Windows.Forms;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.WorkItems;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    /// <summary>
    /// Creates or edits the report of a study without dictation (transcription): the generic
    /// study viewer, whose data window holds the report fields and whose OK saves them.
    /// </summary>
    public class ContextAwareCreateEditReport : ContextAwareGeneric
    {
        public static readonly string FactoryIdentifier = "CreateEditReport";

        private Dictionary<WebServiceActionButton, bool> mAsyncSaves = null;

        public ContextAwareCreateEditReport()
            : base()
        {
            Name = FactoryIdentifier;
            mLayoutName = FactoryIdentifier;
        }

        /// <summary>
        /// The data window container holding the report fields.
        /// </summary>
        public DWContainer dwContainer
        {
            get
            {
                Control container = (Control)ControlHelper.GetFirstControlByType(this, typeof(ContextAwareDWContainer), true);
                return container == null ? null : ControlHelper.FindDWC(container);
            }
        }

        public PatientHistory.PatientHistory PatientHistoryControl
        {
            get { return mPatientHistoryControl; }
        }

        /// <summary>
        /// Withdraws the (first level) signature being recorded on the report, as when an
        /// interrupted signing is recovered.
        /// </summary>
        public static bool ClearSign(DataSetContainer DSC)
        {
            return ContextAwareDiagnose.ClearSign(DSC, (int)((SystemConfiguration)GUIConfiguration.getInstance()).Signed1StatusKey);
        }

        /// <summary>
        /// Makes every save button of the form save synchronously until EnableAsynchSaves.
        /// </summary>
        public void DisableAsynchSaves()
        {
            if (mAsyncSaves != null)
            {
                return;
            }
            mAsyncSaves = new Dictionary<WebServiceActionButton, bool>();
            foreach (object control in ControlHelper.GetControlsByType(this, typeof(WebServiceActionButton), null))
            {
                WebServiceActionButton button = (WebServiceActionButton)control;
                mAsyncSaves[button] = button.AsyncSave;
                button.AsyncSave = false;
            }
        }

        public void EnableAsynchSaves()
        {
            if (mAsyncSaves == null)
            {
                return;
            }
            foreach (KeyValuePair<WebServiceActionButton, bool> saved in mAsyncSaves)
            {
                if (!saved.Key.IsDisposed)
                {
                    saved.Key.AsyncSave = saved.Value;
                }
            }
            mAsyncSaves = null;
        }

        /// <summary>
        /// Takes this form's data window out of the shell's reporting helper panel.
        /// </summary>
        public void RemoveDWCFromReportingHelperDataWindowProxy()
        {
            DWContainer mine = dwContainer;
            if (mine != null && mine.Parent != null && !(mine.Parent is ContextAwareDWContainer))
            {
                mine.Parent.Controls.Remove(mine);
            }
        }
    }
}
