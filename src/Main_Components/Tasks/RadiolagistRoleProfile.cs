/*
 * Prepares the radiologist role. ExecuteAsync creates a recovery helper for users who are not
 * external reporting users, then fetches the lookup tables linked to the "RAD" profile.
 * ExecuteSync loads three DataWindow containers and marks them read-only. Exceptions in either
 * path are written to debug output or the logger and are not rethrown.
 */
using System;
using System.Linq;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Lib.util;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.UI.Views;
using WordProxyInf;
using System.Runtime.CompilerServices;

namespace Velneto.LandeTor.UI.Main_Components.Tasks
{
	public class RadiolagistRoleProfile : RoleProfile
	{
		public override void ExecuteAsync()
		{
			try
			{
				if (!ReportingModeHelper.ExternalReportingUser())
				{
					InitializeRecoveryHelper();
				}
				// Distinct is needed because GetAllRelationfType only checks for duplicates at one
				// level, so a lookup reached through several parents can appear more than once.
				RISDataStore.getInstance().GetLookupTables(GetRoleRelatedLookups(getFactoryIdentifier()).Distinct().ToArray());
			}
			catch (Exception e)
			{
				VSDebug.WriteLine(e.ToString());
			}
		}

		public override void ExecuteSync()
		{
			LoadRadiologistDW();
		}

		/// <summary>
		/// Load the Radiologist DataWindow
		/// </summary>
		private void LoadRadiologistDW()
		{
			var masterView = RISShellView.getInstance();
			try
			{
				string dataWindowName;
				CachableDWContainer cachedContainer;
				DWContainer dwContainer;

				//Stress
				dataWindowName = "DataWindow.dwc.STND_REPORT_ITEMS";
				// The first control of the cached container is cast to DWContainer. Since one try
				// block covers all three loads, a failure stops the remaining ones.
				cachedContainer = CachableDWContainer.GetInstance("DataWindow.dll", dataWindowName);
				dwContainer = (DWContainer)cachedContainer.Controls[0];
				dwContainer.ReadOnly = true;

				//Reporting
				dataWindowName = "DataWindow.dwc." + GUIConfiguration.getInstance().RadiologistDWCName;
				cachedContainer = CachableDWContainer.GetInstance("DataWindow.dll", dataWindowName);
				dwContainer = (DWContainer)cachedContainer.Controls[0];
				dwContainer.ReadOnly = true;

				//Speech Mike
				dataWindowName = "DataWindow.dwc." +
												 GUIConfiguration.getInstance().DataWindowsForReportingHelper;
				cachedContainer = CachableDWContainer.GetInstance("DataWindow.dll", dataWindowName);
				dwContainer = (DWContainer)cachedContainer.Controls[0];
				dwContainer.ReadOnly = true;
			}
			catch (Exception dwexc)
			{
				Logger.Log(123525, dwexc.Message);
			}			
		}

		/// <summary>
		/// Initializes the recovery helper. The recovery Helper is instanciated and kept alive during the entire Session, as such it is not a leak. Watch out with the garbage collector...
		/// </summary>
		private void InitializeRecoveryHelper()
		{
			var instantanius = new RecoveryHelper("", null, null);
		}

		private void MSWordCheckStartsWord()
		{
			DependencyStateCheckConclusion dsCheckUsingWordConclusion = WordProxyFactory.DependencyCheck();
			// Today's date is stored under "LastWordCheck" in the shared SimpleCache, but only
			// when the shell reports that Word is installed.
			if (RISShellView.getInstance().IsWordInstalled)
			{
				CacheImplementation.SimpleCache cache = CacheImplementation.SimpleCache.getInstance();
				cache["LastWordCheck"] = DateTime.Today;
			}
		}

		/// <summary>
		/// returns internal identifier as set in the resource string
		/// </summary>
		/// <returns></returns>
		public override string getFactoryIdentifier()
		{
			// "RAD" must match the NAME of the profile row that GetRoleRelatedLookups searches
			// for.
			return "RAD";
		}
	}
}
