namespace Velneto.LandeTor.UI.Main_Components.QualityAssurance
{
    using System.Windows.Forms;
    using Microsoft.Practices.CompositeUI;
    using Velneto.LandeTor.UI.Main_Components.Base;
    using Infragistics.Win.UltraWinGrid;
    using System.ServiceModel;
    using Velneto.LandeTor.Lib;
    
	/// <summary>
    /// Summary description for QACoordinatorManagementScreen.
	/// </summary>
	public partial class QACoordinatorManagementScreen : Velneto.LandeTor.UI.Main_Components.Base.RISForm	
	{
		#region Variables

        public static log4net.ILog Logger = Velneto.LandeTor.Lib.LogWriter.LogManager.GetCachedLogger("QualityAssurance.QACoordinatorManagementScreen");
        new public static log4net.ILog perfLogger = Velneto.LandeTor.Lib.LogWriter.LogManager.GetCachedLogger("RISActions");

        public static readonly string FactoryIdentifier = "QACoordinatorManagementScreen";
        #endregion
    }
}
