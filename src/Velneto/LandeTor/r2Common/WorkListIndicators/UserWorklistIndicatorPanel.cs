/*
 * Shows the worklist indicators for one person. updateUserWorklistIndicatorPanel stores the person
 * key and fills the inherited strip with the "PERSON_KEY" filter, and later refreshes reuse that
 * key with a new section code. Clicks from the strip are re-raised as
 * UserWorklistIndicatorGroupClickedEvent.
 */
namespace Velneto.LandeTor.r2Common.WorkListIndicators
{
    /// <summary>
    /// The user's own worklist indicators.
    /// </summary>
    public class UserWorklistIndicatorPanel : IndicatorStrip
    {
        public delegate void UserWorklistIndicatorGroupClickEventHandler(object sender, WorklistIndicatorEventArgs e);

        public event UserWorklistIndicatorGroupClickEventHandler UserWorklistIndicatorGroupClickedEvent;

        /// <summary>
        /// The key is kept so refreshUserWorklistIndicatorPanel can refill for another section
        /// without the caller passing the person again.
        /// </summary>
        private decimal mPersonKey;

        public UserWorklistIndicatorPanel(decimal aPersonKey, decimal aSectionCode)
        {
            updateUserWorklistIndicatorPanel(aPersonKey, aSectionCode);
        }

        public bool HasUserWorklistIndicators
        {
            // True when the strip holds any control after the last fill.
            get { return Controls.Count > 0; }
        }

        public void updateUserWorklistIndicatorPanel(decimal aPersonKey, decimal aSectionCode)
        {
            mPersonKey = aPersonKey;
            refreshUserWorklistIndicatorPanel(aSectionCode);
        }

        public void refreshUserWorklistIndicatorPanel(decimal aSectionCode)
        {
            Fill("PERSON_KEY", mPersonKey, aSectionCode);
        }

        protected override void OnIndicatorClicked(WorklistIndicatorEventArgs e)
        {
            if (UserWorklistIndicatorGroupClickedEvent != null)
            {
                UserWorklistIndicatorGroupClickedEvent(this, e);
            }
        }
    }
}
