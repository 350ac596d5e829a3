using System;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    /// <summary>
    /// Holds back the reloading of bound controls while a screen rewrites many rows at once
    /// (suppress), then lets it happen once (unSuppressAndLoadCtrs). Calls may nest; the controls
    /// are reloaded when the outermost suppression ends. Code that reloads controls on data
    /// changes listens to LoadControls.
    /// </summary>
    public class Suppressor
    {
        private static readonly Suppressor mInstance = new Suppressor();
        private readonly object mLock = new object();
        private int mDepth;

        /// <summary>Raised when the outermost suppression ends: bound controls are to be reloaded.</summary>
        public event EventHandler LoadControls;

        private Suppressor()
        {
        }

        public static Suppressor getInstance()
        {
            return mInstance;
        }

        public void suppress()
        {
            lock (mLock)
            {
                mDepth++;
            }
        }

        public void unSuppressAndLoadCtrs()
        {
            bool reload;
            lock (mLock)
            {
                if (mDepth > 0)
                {
                    mDepth--;
                }
                reload = mDepth == 0;
            }
            if (reload && LoadControls != null)
            {
                LoadControls(this, EventArgs.Empty);
            }
        }
    }
}
