/*
 * Adds a UseGroupStyle design-time property to controls through the IExtenderProvider mechanism.
 * Values are kept per component in a hashtable that maps each component to its own hashtable of
 * property names and values. The getter falls back to true when nothing was set.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows;
using System.Collections;

namespace Velneto.LandeTor.UI.Main_Components.Base
{
    [ProvideProperty("UseGroupStyle", typeof(Control))]   // associate this on all Control-derived classes
    public class RISFormExtender : Component, IExtenderProvider
    {

        /// <summary>
        /// Key is the extended component, value is that component's Hashtable of extended
        /// properties; entries are created on first access through GetData.
        /// </summary>
        private Hashtable mLookup = new Hashtable();

        #region IExtenderProvider Members

        public bool CanExtend(object extendee)
        {
            // Accepts every object; the ProvideProperty attribute still limits the property to
            // Control-derived extendees.
            return true;
        }

        #endregion


        public void SetUseGroupStyle(Control control,bool value)
        {
            // GetData creates the control's table if it has none yet, so the set always has a
            // place to store the value.
            Hashtable dataCollection = GetData(control);
            dataCollection["UseGroupStyle"] = value;
        }

        [DefaultValue(true)]
        [Description("When set to true, this control will inherit the user group style. Set it to false to ignore group style. ")]
        public bool GetUseGroupStyle(Control control)
        {
            Hashtable dataCollection = GetData(control);
            // A control that was never set reads true, which matches the DefaultValue attribute.
            if (dataCollection.Contains("UseGroupStyle"))
            {
                return (bool)dataCollection["UseGroupStyle"];
            }
            else
                return true;
        }

        /// <summary>
        /// Returns the collection of "extended" data for the control, creating it on demand.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public Hashtable GetData(Component control)
        {
            // The as cast gives null for a component with no entry yet, which leads to the table
            // being created.
            Hashtable dataCollection = mLookup[control] as Hashtable;
            if (dataCollection == null)
            {
                dataCollection = new Hashtable();
                mLookup[control] = dataCollection;
            }

            return dataCollection;
        }

    }

}
