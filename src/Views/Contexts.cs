/*
 * Declares WLTitleUpdated, the handler shape for a worklist control's title change. It passes the
 * BaseWorkListControl together with its old and new titles, so handlers can see both values
 * without keeping their own copy.
 */
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.PatientHistory;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.UI.Main_Components.MyViews;
using System.Windows.Forms;
using Velneto.LandeTor.UI.Main_Components.Instant_Messaging;
using Velneto.LandeTor.UI.Scanning;
using Velneto.LandeTor.UI.Main_Components.RISShell;
using Velneto.LandeTor.UI.Views.ViewHelpers.WorkListViewHelpers;
using Velneto.LandeTor.r2Common;

namespace Velneto.LandeTor.UI.Views
{
	public delegate void WLTitleUpdated(BaseWorkListControl control, string oldTitle, string newTitle);
}
