/*
 * Declares a PatientContext type with only a public parameterless constructor and no fields,
 * properties or methods.
 */
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Configuration;
using Microsoft.Practices.CompositeUI;
using System.Windows.Forms;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI;
namespace Velneto.LandeTor.UI.Utils
{
    public class PatientContext
    {
        public PatientContext() { }
    }
}
