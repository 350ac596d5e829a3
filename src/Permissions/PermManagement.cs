using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common;
using System.Windows.Forms;
using Velneto.LandeTor.UI.Main_Components.CommonDSDs;
using Velneto.LandeTor.UI.Main_Components.CommonDTOs;

namespace Velneto.LandeTor.UI.Permissions
{
  /// <summary>
  /// Cancel event that also carries extra text; setting Cancel on e stops the operation.
  /// </summary>
  public delegate void ExtendedCancelEventHandler( object sender, System.ComponentModel.CancelEventArgs e, string extraData );
}
