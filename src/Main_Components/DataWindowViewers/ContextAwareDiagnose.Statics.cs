/*
 * Static members of the ContextAwareDiagnose partial class: the factory key string, a private
 * instance counter starting at zero, and a logger for the "Performance.Diagnose" category.
 */
using System.Windows.Forms;

using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.Lib.LogWriter;
using LogManager = Velneto.LandeTor.Lib.LogWriter.LogManager;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.UI.Main_Components.WorkItems;

using Infragistics.Win.Misc;
using log4net;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
	/// <summary>
	/// Summary description for ContextAwareDiagnose.
	/// </summary>
	public partial class ContextAwareDiagnose : ContextAwareRecoverableForm
	{
		public static readonly string FactoryIdentifier = "Diagnose";
		private static int _InstanceCount = 0;

		/// <summary>
		/// Fetched once when the type initializes, so every instance writes through the same cached
		/// logger.
		/// </summary>
		public static readonly ILog performanceLogger = LogManager.GetCachedLogger("Performance.Diagnose");
}
}
