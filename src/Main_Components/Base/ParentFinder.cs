using System;
using System.Windows.Forms;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;

namespace Velneto.LandeTor.UI.Main_Components.Base
{
    /// <summary>
    /// Finds the nearest container of a given type, either at once or after the control is placed.
    /// </summary>
    public class ParentFinder
    {
        public event EventHandler TargetParentFound;
        private Control mControl = null;
        private Type mTargetType = null;
        private Control mFound = null;
        private EventHandler delUsedInConstructor = null;

        public ParentFinder()
        {
        }
        public Control FindImmediate(Control child, Type target)
        {
            Control final = child;

            // Walk up the list of parent controls until a parent is the required type
            while(final.Parent != null && !(final.Parent.GetType() == target) && !final.Parent.GetType().IsSubclassOf(target))
            {
                final = final.Parent;
            }

            // A null Parent here means the walk hit the top without a match, so the result is null
            // rather than the top control.
            if(final.Parent != null)
            {
                return final.Parent;
            }

            else return null;
        }

        public ParentFinder(Control child, Type target, EventHandler aEventHandler)
        {
            mControl = child;
            mTargetType = target;

            // save to unregister after one event fired
            delUsedInConstructor = aEventHandler;

            // In the designer no handler is attached and no search runs, so Found stays null.
            if (!DesignTime.Check)
            {
                // the class that requires the parent control needs to know when its found
                EventHelper.RegisterEvent(this, "TargetParentFound", aEventHandler);

                // find the target parent control and raise event found
                FindTargetParent();
            }
        }

        public Control Found
        {
            get
            {
                return mFound;
            }
        }

        public void FindTargetParent()
        {
            if(mControl.Parent != null)
            {
                // the control already has a parent so good to go
                FindTargetParent(mControl, null);
            }
            else
            {
                EventHelper.RegisterEvent(mControl, "ParentChanged", new EventHandler(FindTargetParent));
            }
        }

        private void FindTargetParent(object sender, EventArgs e)
        {
            Control aControl = (Control)sender;

            if(aControl.Parent != null)
            {
                // Unhook before walking so a later reparent of this control does not start a
                // second search.
                EventHelper.UnRegisterEvent(aControl, "ParentChanged", new EventHandler(FindTargetParent));

                Control final = aControl;

                // Walk up the list of parent controls until a parent is the required type
                while(final.Parent != null && !(final.Parent.GetType() == mTargetType) && !final.Parent.GetType().IsSubclassOf(mTargetType))
                {
                    final = final.Parent;
                }

                if(final.Parent != null)
                {
                    // With no subscribers the result is not stored in Found, and the search is not
                    // repeated.
                    if(TargetParentFound != null)
                    {
                        mFound = final.Parent;
                        TargetParentFound(this, null);
                        // Unhooking after the first raise means the caller is told only once.
                        EventHelper.UnRegisterEvent(this, "TargetParentFound", delUsedInConstructor);
                    }
                }

                else
                {
                    // When the walk reaches a top-level control with no target above it, listening
                    // on that top control retries once it is itself placed in a container.
                    EventHelper.RegisterEvent(final, "ParentChanged", new EventHandler(FindTargetParent));
                }
            }
        }


        internal void Dispose()
        {
            ControlHelper.DisposeEvent(TargetParentFound);
            EventHelper.UnRegisterAllEvents(this);
            mControl = null;
            mTargetType = null;
            mFound = null;
        }
    }
}
