using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Buttons.RISAction
{
    /// <summary>
    /// A DataWindow button that runs a GUI action of the GuiScreenDetail lookup, found by its
    /// code (RISAction). The shell listens to RISActionButtonClick and launches the action.
    /// </summary>
    public class RISActionButton : Button
    {
        public delegate void RISActionButtonClickHandler(object sender, RISActionButtonClickedEventArgs e);

        /// <summary>Raised for every RIS action button that is clicked.</summary>
        public static event RISActionButtonClickHandler RISActionButtonClick;

        /// <summary>The CODE of the GUI_ACTION row to run.</summary>
        public string RISAction { get; set; }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            DataSet gui = RISDataStore.getInstance().getLookupTable("GuiScreenDetail") as DataSet;
            if (gui == null || !gui.Tables.Contains("GUI_ACTION") || RISActionButtonClick == null)
            {
                return;
            }
            DataRow action = gui.Tables["GUI_ACTION"].Rows.Cast<DataRow>().FirstOrDefault(r => string.Equals(Convert.ToString(r["CODE"]), RISAction, StringComparison.OrdinalIgnoreCase));
            if (action != null)
            {
                RISActionButtonClick(this, new RISActionButtonClickedEventArgs(Convert.ToString(action["SHELL_ACTION"]), Convert.ToString(action["ACTION_PARAMS"])));
            }
        }
    }
}
