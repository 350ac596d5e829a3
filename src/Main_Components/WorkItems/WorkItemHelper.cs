using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Velneto.LandeTor.UI.Main_Components.WorkItems
{
    /// <summary>
    /// Finds the controls of a form (or any control) that are of a type or implement an interface:
    /// the control itself and all its children, depth first, in Controls order.
    /// </summary>
    public static class WorkItemHelper
    {
        /// <summary>Every control in the tree of aRoot (aRoot included) that is an instance of aType.</summary>
        public static List<Control> findControlsOfType(Control aRoot, Type aType)
        {
            List<Control> found = new List<Control>();
            if (aRoot != null && aType != null)
            {
                AddControlsOfType(aRoot, aType, found);
            }
            return found;
        }

        /// <summary>The first control in the tree of aRoot (aRoot included) that is an instance of aType, or null.</summary>
        public static Control findControlOfType(Control aRoot, Type aType)
        {
            if (aRoot == null || aType == null)
            {
                return null;
            }
            if (aType.IsInstanceOfType(aRoot))
            {
                return aRoot;
            }
            foreach (Control child in aRoot.Controls)
            {
                Control found = findControlOfType(child, aType);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static void AddControlsOfType(Control aControl, Type aType, List<Control> aFound)
        {
            if (aType.IsInstanceOfType(aControl))
            {
                aFound.Add(aControl);
            }
            foreach (Control child in aControl.Controls)
            {
                AddControlsOfType(child, aType, aFound);
            }
        }
    }
}
