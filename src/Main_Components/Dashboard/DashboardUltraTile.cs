/*
 * Dashboard tile control with double buffering turned on and a stack of XML elements.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Infragistics.Win.Misc;

namespace Velneto.LandeTor.UI.Main_Components.Dashboard
{
    internal class DashboardUltraTile : UltraTile
    {
        /// <summary>
        /// Public and mutable; it starts empty, and Pop returns the most recently pushed element.
        /// </summary>
        public Stack<XElement> kpiHistory = new Stack<XElement>();
        public DashboardUltraTile()
        {
            this.DoubleBuffered = true;
        }
    }
}
