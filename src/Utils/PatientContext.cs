using Velneto.LandeTor.DataModel.Common;
using Velneto.LandeTor.DataModel.HL7Services;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.DataModel.Managers;
using Velneto.LandeTor.DataModel.DataModels;
using Velneto.LandeTor.Configuration;
using Microsoft.Practices.CompositeUI;
using System.Windows.Forms;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI;
using Velneto.LandeTor.r2Common.Utils.Extensions;
namespace Velneto.LandeTor.UI.Utils
{
    /// <summary>
    /// Has no members.
    /// </summary>
    public class PatientContext
    {
        public PatientContext() { }
    }
}
