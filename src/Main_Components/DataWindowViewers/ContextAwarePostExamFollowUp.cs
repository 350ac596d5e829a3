/*
 * Shows a post-exam data window, bound by the SPSID context member, with Save, Close, Next and
 * Previous buttons in a bottom row. The constructor builds the controls, attaches navigation
 * helpers to Next and Previous, and hooks activation and ready events. Context changes retitle the
 * form with the patient identifier, and Load maps keyboard shortcut actions to controls. Each
 * activation copies the form's modality schedule group key into the shared user context.
 * Scheduling state is set to filter by modality schedule after the base setup runs.
 */
using System;
using System.Windows.Forms;

using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.RISShortcuts;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using WebServiceActionButton = Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton;
using ShortcutAction = Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
	public partial class ContextAwarePostExamFollowUp : ContextAwareForm
	{

		private bool mIsSavingOrClosing = false;

		#region ContextAwarePostExamFollowUp

		public ContextAwarePostExamFollowUp()
		{
			Logger.Log(100609, "Loading Started:" + DateTime.Now.TimeOfDay);
			// Must run first, because the helpers below need btnNext and btnPrevious, which are
			// created here.
			InitializeComponent();

			NavBarTag = "PostExam";
			mLayoutName = "PostExam";

			new NextHelper(btnNext, true, false, true, false, false);
			new PreviousHelper(btnPrevious, true, false, true, false, false);

			Logger.Log(100609, "Loading Finished:" + DateTime.Now.TimeOfDay);
            Activated += ContextAwarePostExamFollowUp_Activated;
            OnReady += ContextAwarePostExamFollowUp_OnReady;
		}

        void ContextAwarePostExamFollowUp_Activated(object sender, EventArgs e)
        {
            // Writes only when the keys differ, so the shared context ends up holding the key of
            // whichever form was activated last.
            if (UserContext.getInstance().ModalityScheduleGroupKey != SchedulingSettingsState.ModalityScheduleGroupKey)
            {
                UserContext.getInstance().ModalityScheduleGroupKey = SchedulingSettingsState.ModalityScheduleGroupKey;
            }
        }

        public override void AdjustButtonsLocationForPH()
        {
            // Resizes the pane to the button row height plus one pixel and keeps its width; a
            // 31-pixel row gives a 32-pixel pane.
            ultraDockManager1.PaneFromControl(pnlBottomButtons).DockAreaPane.Size = new System.Drawing.Size(ultraDockManager1.PaneFromControl(pnlBottomButtons).DockAreaPane.Size.Width, flowLayoutPanel1.Height + 1);
            // Moves the button row out of its bottom dock on the form and into that pane, where it
            // then fills the space.
            pnlBottomButtons.Controls.Add(flowLayoutPanel1);
            flowLayoutPanel1.Dock = DockStyle.Fill;

        }

		/// <summary>
		/// Handle the context changed event
		/// </summary>
		/// <param name="aContext"></param>
		void ContextAwarePostExamFollowUp_OnContextChanged(RISContext aContext)
		{
			Logger.Log(100610);
			string format = "Post Exam for: {0}";
			// The format string is translated before the identifier goes in, so every patient uses
			// the same translation text.
			format = GUIIntercept.ApplyTranslation(format);
			this.Text = string.Format(format, CurrentContext.PatientIdentifier);
		}

        private void ContextAwarePostExamFollowUp_OnReady(object sender, EventArgs e)
        {
            // The popup needs the parameter to be present, its value to equal "true" in any letter
            // case, and the user preference to be on.
            if (RisActionParams.ContainsKey("AutoPopupOrderScanRequisition"))
            {
                if (RisActionParams["AutoPopupOrderScanRequisition"].ToLower() == "true")
                {
                    if (UserPreferenceContainer.getInstance().AutoPopupScannedOrderPostExam)
                    {
                        AutoPopupScannedOrder();
                    }
                }
            }
        }

        void ContextAwarePostExamFollowUp_Load(object sender, EventArgs e)
        {
            BuildShortcutsDictionary();
        }

		private void BuildShortcutsDictionary()
        {
            // All four patient-history shortcuts go to one control, and both tab shortcuts below
            // go to mDWC.
            cafShorcutsDictionary[ShortcutAction.PatientHistoryDocuments] = mPatientHistoryControl;
            cafShorcutsDictionary[ShortcutAction.PatientHistoryRequisitions] = mPatientHistoryControl;
            cafShorcutsDictionary[ShortcutAction.PatientHistoryReports] = mPatientHistoryControl;
            cafShorcutsDictionary[ShortcutAction.PatientHistoryExams] = mPatientHistoryControl;

            cafShorcutsDictionary[ShortcutAction.LaunchDocumentsPane] = ultraDockManager1;

            cafShorcutsDictionary[ShortcutAction.SetDocumentsTabActive] = mDWC;
            cafShorcutsDictionary[ShortcutAction.SetScanPerformedTabActive] = mDWC;

            cafShorcutsDictionary[ShortcutAction.ActionButtonsPrevious] = btnPrevious;
            cafShorcutsDictionary[ShortcutAction.ActionButtonsNext] = btnNext;
            cafShorcutsDictionary[ShortcutAction.ActionButtonsClose] = cancel1;
            cafShorcutsDictionary[ShortcutAction.ActionButtonsSave] = ok1;
        }

		public override bool SigningEnabled()
        {
            return GUIConfiguration.getInstance().SignatureOnPostExamFollowUp;
        }

		void ContextAwarePostExamFollowUp_OnDataClosed(object sender, EventArgs e)
		{
		}
        public override void InitSchedulingSettingsState(DataSetContainer dsc = null)
        {
            // The base runs first, so its filter mode is replaced by the modality schedule mode.
            base.InitSchedulingSettingsState(dsc);
            SchedulingSettingsState.FilterMode = FilterModeEnum.ModalitySchedule;
        }
        #endregion
    }
}
