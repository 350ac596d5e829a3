/*
 * Saves and restores an UltraGrid's display layout as byte arrays for a named worklist view, and
 * keeps a copy of the layout the grid had when wrapped so it can be put back later. Serialize
 * writes the whole layout to a memory stream, while Deserialize loads a given byte array or, when
 * given null, picks stored view data from user preferences. Before any load, Deserialize clears
 * the first band's column filters.
 */
using System.IO;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.UI.Main_Components.MyViews;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Permissions;
using System;

namespace Velneto.LandeTor.UI.Main_Components.Base
{
    class GridMyViewManagedItem : IMyViewManagedItem
    {
        private readonly UltraGrid ugGrid;
        private readonly string strViewWorklistName = string.Empty;
        private readonly string strSystemDefaultView = GUIIntercept.ApplyTranslation("System Default");

        private UltraGridLayout uglDefaultLayout = new UltraGridLayout();
        public GridMyViewManagedItem(UltraGrid ugUltraGrid, string strWorklistName)
        {
            ugGrid = ugUltraGrid;
            strViewWorklistName = strWorklistName;
            // Record the layout upon which the grid was loaded...
            uglDefaultLayout.CopyFrom(ugGrid.DisplayLayout, PropertyCategories.All);
        }

        public byte[] Serialize()
        {
            byte[] data;
            using (var ms = new MemoryStream())
            {
                // Saves every property category, matching the PropertyCategories.All that
                // Deserialize loads with, so a round trip restores the full layout.
                ugGrid.DisplayLayout.Save(ms, PropertyCategories.All);
                data = ms.ToArray();
                ms.Close();
                ms.Dispose();
            }
            return data;
        }

        public void Deserialize(byte[] data)
        {
            MemoryStream ms;

            if (data == null)
            {
                var strAppliedViewName = UserPreferenceContainer.getInstance().getDefaultWorklistView(UserContext.getInstance().userPersonKey, strViewWorklistName, null);
                // The group lookup keys on the current role group, converted to decimal, whereas
                // the applied-view lookup keys on the current user's person key.
                var personDefaultViewName = UserPreferenceContainer.getInstance().getDefaultWorklistGroupView(Convert.ToDecimal(RoleGroupManager.Instance.RoleGroupKey), strViewWorklistName);
                byte[] myViewData = null;

                // A personal applied view wins; otherwise the role group's default view is used;
                // if neither exists, the view stored under the translated System Default name is
                // used.
                if (strAppliedViewName == null && personDefaultViewName == null)
                    myViewData = UserPreferenceContainer.getInstance().getWorkListViewData(strSystemDefaultView);
                else if (strAppliedViewName == null && personDefaultViewName != null)
                    myViewData = UserPreferenceContainer.getInstance().getWorkListGroupViewData(personDefaultViewName);
                else if (strAppliedViewName != null)
                    myViewData = UserPreferenceContainer.getInstance().getWorkListViewData(strAppliedViewName);

                ms = new MemoryStream(myViewData);
            }
            else
                ms = new MemoryStream(data);

            // Only band 0's filters are cleared here, whereas ClearFilters clears every band.
            ugGrid.DisplayLayout.Bands[0].ColumnFilters.ClearAllFilters();
            ugGrid.DisplayLayout.Load(ms, PropertyCategories.All);
        }

        public void LoadSystemDefault()
        {
            // ...so that it may be restored when 'SystemDefault' is selected
            if(uglDefaultLayout!=null)
                ugGrid.DisplayLayout.Load(uglDefaultLayout, PropertyCategories.All);
        }

        public void ClearFilters()
        {
            foreach (UltraGridBand ugBand in ugGrid.DisplayLayout.Bands)
                ugBand.ColumnFilters.ClearAllFilters();
        }
    }
}
