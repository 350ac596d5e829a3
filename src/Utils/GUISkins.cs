/*
 * Applies the GUI theme assigned to a user group. The group row is looked up by key, its theme row
 * is found, and the theme's file bytes are fetched from the data store and loaded into the
 * Infragistics style manager. The colour manager is then re-initialised and its back colours are
 * pushed to DWContainer. Nothing is applied if the group, its theme key or the theme row is
 * missing.
 */
using System;
using System.IO;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.DataWindow.DataWindowBase;

namespace Velneto.LandeTor.UI.Utils
{
	public static class GUISkins
	{
        public static void resetThemes(string aRoleKey)
		{
            UserGroup vTable = new UserGroup();
            // The new instance only supplies the data set name and is replaced by the lookup table
            // the data store returns.
            vTable = (UserGroup)Velneto.LandeTor.Datastore.RISDataStore.getInstance().getLookupTable(vTable.DataSetName);
            // The key must parse as a decimal, for example "12" becomes 12m; text that does not
            // parse throws.
            UserGroup.USER_GROUPRow vUserGroupRow = vTable.USER_GROUP.FindByUSER_GROUP_KEY(Convert.ToDecimal(aRoleKey));

            if (vUserGroupRow != null)
            {
                if (!vUserGroupRow.IsGUI_THEME_KEYNull())
                {
                    decimal vGUIThemeKey = vUserGroupRow.GUI_THEME_KEY;
                    GUITheme vGUIThemeLuTable = new GUITheme();
                    vGUIThemeLuTable = (GUITheme)Velneto.LandeTor.Datastore.RISDataStore.getInstance().getLookupTable(vGUIThemeLuTable._GUI_THEME.DataSet.DataSetName);
                    GUITheme.GUI_THEMERow vGUIThemeRow = vGUIThemeLuTable._GUI_THEME.FindByGUI_THEME_KEY(vGUIThemeKey);
                    MemoryStream ims = null;

                    if (vGUIThemeRow != null)
                    {
                        string vResourceName = vGUIThemeRow.FILE_NAME;

                        try
                        {
                            byte[] iteminfo = Datastore.RISDataStore.getInstance().getConfigurationFile(vResourceName, -1);
                            if (iteminfo != null)
                            {
                                ims = new MemoryStream(iteminfo, 0, iteminfo.Length);
                                Infragistics.Win.AppStyling.StyleManager.Load(ims);
                                // When deLocalize is set, the styles just loaded are reset again.
                                if (UserPreferenceContainer.getInstance().deLocalize)
                                    Infragistics.Win.AppStyling.StyleManager.Reset();
                            }
                        }
                        finally
                        {
                            // The stream is disposed even if Load throws, but the exception still
                            // propagates and the colour steps below are skipped.
                            if (ims != null)
                            {
                                ims.Dispose();
                            }
                        }

                        // This also runs when no file bytes came back, so colours are rebuilt from
                        // whatever style is already current.
                        ColourManager.getInstance().Initialize();
                        DWContainer.SetBgColours(ColourManager.getInstance().BackColour, ColourManager.getInstance().BackColour2);
                    }
                }
            }
		}
	}
}
