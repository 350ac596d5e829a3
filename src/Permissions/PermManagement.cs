/*
 * Declares a cancel event delegate that also passes an extra string alongside the CancelEventArgs.
 */
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common;
using System.Windows.Forms;

namespace Velneto.LandeTor.UI.Permissions
{
  public delegate void ExtendedCancelEventHandler( object sender, System.ComponentModel.CancelEventArgs e, string extraData );
}
