/*
 * Event arguments that carry one read-only flag saying whether a large tile exists.
 */
using System;

namespace Velneto.LandeTor.UI.Main_Components.Dashboard
{
    public class TileStateOnTilePanelEventArgs : EventArgs
    {
        /// <summary>
        /// The false default never survives, because the only constructor always overwrites it.
        /// </summary>
        private bool mIsLargeTileExist = false;
        public bool IsLargeTileExist
        {
            get { return mIsLargeTileExist; }
        }

        public TileStateOnTilePanelEventArgs(bool IsLargeTileExist)
        {
            mIsLargeTileExist = IsLargeTileExist;
        }
    }
}
