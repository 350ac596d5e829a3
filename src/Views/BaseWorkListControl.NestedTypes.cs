/*
 * Holds the nested types and static members of the worklist base control: a draw filter that hides
 * the cell focus box, two cached loggers, a retrieval timer, a lock object, a timing hashtable, a
 * last-refresh date and private delegate signatures. Because these fields are static, every
 * instance of the control shares the same timer, lock, hashtable and refresh date.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Data.SqlClient;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.UI.Main_Components;
using Infragistics.Win;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinGrid.ExcelExport;
using Infragistics.Win.AppStyling;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.Datastore.WebReference;
using Microsoft.Practices.CompositeUI.WinForms;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.UI.Main_Components.Base;
using log4net;
using Velneto.LandeTor.Lib.LogWriter;
using LogManager = Velneto.LandeTor.Lib.LogWriter.LogManager;
using Velneto.LandeTor.UI.Views.ViewHelpers.WorkListViewHelpers;

namespace Velneto.LandeTor.UI.Views
{
	/// <summary>
	/// A UserControl that is the base on all of the R2 Worklist UI Panels
	/// </summary>
	public partial class BaseWorkListControl : ParentFindingUserControl, IWorkListViewControl, IComponents
	{
		/// <summary>
		/// Filters only the BeforeDrawFocus phase, and returning true from DrawElement in that
		/// phase tells the grid the focus was already drawn, so the default focus rectangle is
		/// skipped while every other phase draws normally.
		/// </summary>
		public class NoFocusRectangle : Infragistics.Win.IUIElementDrawFilter
		{
			public bool DrawElement(Infragistics.Win.DrawPhase drawPhase, ref Infragistics.Win.UIElementDrawParams drawParams)
			{
				//Return true so that we do not draw the "Cell Focus" box around any cells
				return true;
			}

			public Infragistics.Win.DrawPhase GetPhasesToFilter(ref Infragistics.Win.UIElementDrawParams drawParams)
			{
				return DrawPhase.BeforeDrawFocus;
			}
		}


		public static readonly ILog wlLogger = LogManager.GetCachedLogger("r2ui.Worklist");

		public static ILog newLogger = LogManager.GetCachedLogger("Worklist.BaseWorklistControl");

		static private readonly string sDATETIME_COL_DATATYPE_NAME = "DateTime";

		public static IWorkListViewController sWLFormController = null;

		/// <summary>
		/// A Windows Forms timer, so any Tick handler runs on the UI thread rather than a pool
		/// thread.
		/// </summary>
		private static System.Windows.Forms.Timer tmrDelayWorkListRetrieve = new System.Windows.Forms.Timer();
		private static Object retrievalLock = new Object();
		public static Hashtable retrievalTimeHash = new System.Collections.Hashtable();
		/// <summary>
		/// Starts at DateTime.MinValue until a refresh assigns it.
		/// </summary>
		private static DateTime dateOfLastRefresh = DateTime.MinValue;

		private delegate void doThreadedWorklistRetrieveDelegate();
		private delegate void UltraGridRowDelegate(UltraGridRow aRow);
		private delegate void BooleanFunctionWithWorklistDelegate(Boolean busy, BindingSource aWorklist, Exception e);
		private delegate void EventArgsDelegate(object sender, EventArgs e);
		private delegate void RefreshGridDelegate();

	}
}
