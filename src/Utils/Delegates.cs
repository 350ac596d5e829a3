/*
 * Declares GridFiredContextDelegate, the handler shape for events that pass a sender and an
 * EventPatientArgs.
 */
using System.Data.SqlClient;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

using Velneto.LandeTor.r2Common.EventArguments;
using Velneto.LandeTor.UI.Main_Components;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;

namespace Velneto.LandeTor.UI.Utils
{
    public delegate void GridFiredContextDelegate(object sender, EventPatientArgs e);
}
