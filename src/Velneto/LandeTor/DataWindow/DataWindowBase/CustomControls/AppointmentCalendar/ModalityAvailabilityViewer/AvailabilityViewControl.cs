namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.ModalityAvailabilityViewer
{
    /// <summary>
    /// The week calendar of the modalities: seven days from the start date.
    /// </summary>
    public class AvailabilityViewControl : CalendarViewBase
    {
        private CalendarViewContainer mContainer;

        public AvailabilityViewControl(CalendarViewContainer aContainer)
        {
            mContainer = aContainer;
        }

        protected override int VisibleDayCount
        {
            get { return 7; }
        }

        /// <summary>
        /// Builds the modality columns again from the modalities checked in the tree.
        /// </summary>
        public void RecreateModalityTabs()
        {
            LoadOwners(mContainer.ModalityScheduleGroupKey, mContainer.ModalityTree.GetAllActiveModalities(), mContainer.SelectedStartDate);
        }
    }
}
