/*
 * Shows the worklist indicators for a role. The role key is kept as a string and parsed to a
 * number on every refresh, then passed to the inherited Fill with the "USER_GROUP_KEY" filter.
 * Clicks are re-raised as WorklistIndicatorGroupClickedEvent.
 */
using System;
using System.Globalization;

namespace Velneto.LandeTor.r2Common.WorkListIndicators
{
    /// <summary>
    /// The worklist indicators of the user's role.
    /// </summary>
    public class WorklistIndicatorPanel : IndicatorStrip
    {
        public delegate void WorklistIndicatorGroupClickEventHandler(object sender, WorklistIndicatorEventArgs e);

        public event WorklistIndicatorGroupClickEventHandler WorklistIndicatorGroupClickedEvent;

        private string mRoleGroupKey;

        public WorklistIndicatorPanel(string aRoleGroupKey, decimal aSectionCode)
        {
            updateWorklistIndicatorPanel(aRoleGroupKey, aSectionCode);
        }

        public void updateWorklistIndicatorPanel(string aRoleGroupKey, decimal aSectionCode)
        {
            mRoleGroupKey = aRoleGroupKey;
            refreshWorklistIndicatorPanel(aSectionCode);
        }

        public void refreshWorklistIndicatorPanel(decimal aSectionCode)
        {
            decimal role;
            // Parsing uses the invariant culture with NumberStyles.Number, so "12" or "1,200.5"
            // succeed and a null or non-numeric key fails. On failure the strip is emptied rather
            // than keeping the indicators of an earlier role.
            if (decimal.TryParse(mRoleGroupKey, NumberStyles.Number, CultureInfo.InvariantCulture, out role))
            {
                Fill("USER_GROUP_KEY", role, aSectionCode);
            }
            else
            {
                Controls.Clear();
            }
        }

        protected override void OnIndicatorClicked(WorklistIndicatorEventArgs e)
        {
            // The click is raised only when there is a subscriber; otherwise it is dropped.
            if (WorklistIndicatorGroupClickedEvent != null)
            {
                WorklistIndicatorGroupClickedEvent(this, e);
            }
        }
    }
}
