using System;
using System.Collections.Generic;
using System.Linq;

namespace Velneto.LandeTor.r2Dashboard.Factory
{
    /// <summary>
    /// Makes the dashboard KPIs by identifier (the widget class name, which is also what a saved
    /// dashboard stores).
    /// </summary>
    public static class WidgetFactory
    {
        private static readonly Lazy<Dictionary<string, Type>> mTypes = new Lazy<Dictionary<string, Type>>(() =>
            typeof(IWidget).Assembly.GetTypes()
                .Where(t => typeof(IWidget).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                .ToDictionary(t => t.Name, t => t));

        /// <summary>
        /// The identifiers of every KPI, sorted.
        /// </summary>
        public static List<string> getWidgets()
        {
            return mTypes.Value.Keys.OrderBy(k => k).ToList();
        }

        /// <summary>
        /// A new KPI with its default filters plus the site's extended filters; null for an
        /// unknown identifier.
        /// </summary>
        public static IWidget getWidget(string aIdentifier)
        {
            Type wType;
            if (aIdentifier == null || !mTypes.Value.TryGetValue(aIdentifier, out wType))
            {
                return null;
            }
            IWidget wWidget = (IWidget)Activator.CreateInstance(wType);
            wWidget.FilterData.AddRange(WidgetExtendedFilterFactory.CreateExtendedFilters());
            return wWidget;
        }
    }
}
