/*
 * Declares FlagType, where a flag is None, Automatic or Manual; None is the zero default value.
 */
using System;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using System.Data.SqlClient;
using System.Windows.Forms;
using Velneto.LandeTor.UI.Views;

namespace Velneto.LandeTor.UI.Flags
{
    public enum FlagType
    {
        None,
        Automatic,
        Manual
    }
}
