using System.Collections.Generic;
using System.Windows.Forms;

namespace Velneto.LandeTor.UI.Scanning
{
    /// <summary>
    /// Tells the scanning windows about the shell's context changes and workstation locks, and
    /// closes them when the study they scan for is left.
    /// </summary>
    public class ScanningContextHandler
    {
        private static ScanningContextHandler mInstance = null;
        private static readonly object mLock = new object();

        /// <summary>Raised when the shell's context changed (or the user logged out).</summary>
        public event ContextChangedEventHandler ContextChanged;

        /// <summary>Raised with true when the workstation locks and false when it unlocks.</summary>
        public static event WorkstationLockedUnlockedEventHandler WorkstationStateChanged;

        protected ScanningContextHandler()
        {
        }

        public static ScanningContextHandler getInstance()
        {
            lock (mLock)
            {
                if (mInstance == null)
                {
                    mInstance = new ScanningContextHandler();
                }
                return mInstance;
            }
        }

        public void NotifyContextChanged()
        {
            ContextChangedEventHandler handlers = ContextChanged;
            if (handlers != null)
            {
                handlers();
            }
        }

        public static void WorkstationLockedUnlocked(bool newWorkstationState)
        {
            WorkstationLockedUnlockedEventHandler handlers = WorkstationStateChanged;
            if (handlers != null)
            {
                handlers(newWorkstationState);
            }
        }

        /// <summary>
        /// Closes every open scanning window.
        /// </summary>
        public static void CloseAllScanDocForms()
        {
            List<Form> scanForms = new List<Form>();
            foreach (Form form in Application.OpenForms)
            {
                if (form is ScanningForm)
                {
                    scanForms.Add(form);
                }
            }
            foreach (Form form in scanForms)
            {
                form.Close();
            }
        }
    }
}
