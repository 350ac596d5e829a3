/*
 * Carries the selected NavItem to ExplorerBar.ItemSelected handlers.
 */
using System;

namespace ExplorerBarWork
{
    public class NavItemEventArgs : EventArgs
    {
        public NavItemEventArgs(NavItem aItem)
        {
            Item = aItem;
        }

        public NavItem Item { get; private set; }
    }
}
