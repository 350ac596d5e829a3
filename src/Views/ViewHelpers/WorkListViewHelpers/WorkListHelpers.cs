using System.Windows.Forms;
using Velneto.LandeTor.Datastore.WebReference;
using System.Data.SqlClient;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using System.Linq;
using Velneto.LandeTor.UI.Main_Components.Instant_Messaging;

namespace Velneto.LandeTor.UI.Views.ViewHelpers.WorkListViewHelpers
{
    /// <summary>
    /// Defines a object that be a common interface for retrieving and grouping worklist data
    /// </summary>
    public interface IWorkListViewController : Helpers.WorkListHelpers.IWorkListStrategy
    {
        /// <summary>
        /// Configures a newly created view for this controller.
        /// </summary>
         void configureView();
         
        /// <summary>
        /// The NavBar tag is what is used to tie a Worklist or Search to the left hand navigation bar. It also lets the RISShell know
        /// what type of window it's building to hold the result.
        /// </summary>
        string NavBarTag
        {
            // Ties the worklist to its entry in the navigation bar and tells the shell which kind
            // of window to build.
            get;
            set;
        }

        /// <summary>
        /// The Worklist Spec Key is used to call the RIS2.1 web methods. The web methods use information in the db to figure out what
        /// type of search et al it should perform.
        /// </summary>
        decimal WLSpecKey
        {
            // Read-only; the key picks the search performed by the web methods.
            get;
        }

        /// <summary>
        /// Resources in the system have the option of displaying a stat count instead of the normal count next to
        /// Worklists. StatColumn tells us which query column to count in the results.
        /// </summary>
        string StatColumn
        {
            // Only rows where StatColumn equals StatValue are counted as stat.
            get;
            set;
        }

        /// <summary>
        /// StatValue is used, along with StatColumn to tell us what rows constitute a stat. We look for StatColumn having
        /// a value of StatValue
        /// </summary>
        string StatValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/sets the title based on the status of the worklist. This value will either be an actual title, or it will
        /// be an indicator that a title should be obtained from elsewhere (resources)
        /// </summary>
        string TabName
        {
            // Either the title itself or a marker that the title comes from resources.
            get;
            set;
        }

        /// <summary>
        /// The worklist control this controller configures and fills.
        /// </summary>
        BaseWorkListControl View { get; set; }

        /// <summary>
        /// creates and returns an empty RISContext to let the system know we contain no data
        /// </summary>
        /// <returns></returns>
        RISContext getContextForNoRows();
    }

    public interface IWorkListViewControl
    {
        /// <summary>
        /// Sets the bitmap used lor limited local search etc.
        /// </summary>
        /// <param name="aBitmap"></param>
        void setPicture(System.Drawing.Bitmap aBitmap);
    }
}
