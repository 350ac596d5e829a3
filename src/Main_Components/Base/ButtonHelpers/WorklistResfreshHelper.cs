using System;
using System.Windows.Forms;

using Velneto.LandeTor.Lib.util;

using Velneto.LandeTor.Configuration;

using Velneto.LandeTor.r2Common.Utils;

using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Main_Components.WorkItems.ButtonHelpers;

namespace Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers
{
    /// <summary>
    /// This class is resposible for refreshing the Worklist after performing an action on an active order.
    /// </summary>
    class WorklistResfreshHelper : ButtonHelper
    {
        #region --------------- Constructors ----------------

        public WorklistResfreshHelper(ActionButton aButton) : base(aButton)
        {
            EventHelper.RegisterEvent(aButton, "Disposed", new EventHandler(aControl_Disposed));
            //Events registered in Button_OnParentFound
        }
        #endregion

        #region ------------------ Methods ------------------
        /// <summary>
        /// Unlike the other helpers this does not unregister events on dispose.
        /// </summary>
        private void aControl_Disposed(object sender, EventArgs e)
        {
            ActionButton b = (ActionButton)sender;
        }

        protected override void Button_OnParentFound(object sender, EventArgs e)
        {
            base.Button_OnParentFound(sender, e);

            // Registered only once the parent form is known, because the handler needs mForm to
            // reach the worklist.
            EventHelper.RegisterEvent((ActionButton)mControl, "PostAction", new EventHandler(WorklistResfreshHelper_PostAction));
        }
        #endregion
        #region ------------- Event Handlers -----------------
        //Used to update worklist after saving - intended to be used by Cancel and Complete - "Save" Button on the WorkItem.
        void WorklistResfreshHelper_PostAction(object sender, EventArgs e)
        {
            // Each link is checked because the form may have no worklist, for example when opened
            // outside one.
            if (mForm != null && mForm.WorklistForm != null && mForm.WorklistForm.WorkListControl != null)
            {
                // The refresh is started after the action finishes, so the worklist reflects the
                // saved state.
                mForm.WorklistForm.WorkListControl.startWorklistRetrieve(sender, e);
            }
        }
        #endregion
    }


}
