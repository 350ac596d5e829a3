using Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers;

namespace Velneto.LandeTor.UI.Main_Components.WorkItems.ButtonHelpers
{
    /// <summary>
    /// Enables its button, whenever the form becomes ready, only if the given check allows it
    /// (and, unless told otherwise, only while the row is not locked by someone else).
    /// </summary>
    public class CheckEnabler : RowLockHelper
    {
        public delegate bool CheckFunction();

        private CheckFunction mCheck;

        public CheckEnabler(ActionButton aButton, CheckFunction aCheck)
            : this(aButton, aCheck, true)
        {
        }

        public CheckEnabler(ActionButton aButton, CheckFunction aCheck, bool aDisableOnRowLock)
            : base(aButton, aDisableOnRowLock)
        {
            mCheck = aCheck;
        }

        protected override bool RunCheck()
        {
            return mCheck == null || mCheck();
        }
    }
}
