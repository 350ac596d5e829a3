/*
 * Role profile driven entirely by object-relation data. Its identifier defaults to "GENERIC", and
 * the factory can replace it. ExecuteAsync fetches the related lookup tables, and ExecuteSync
 * loads every related DataWindow container as read-only.
 */
using System;
using System.Linq;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.r2Lib.util;

namespace Velneto.LandeTor.UI.Main_Components.Tasks.RoleProfiles
{
	public class GenericRoleProfile : RoleProfile
	{
		private string _FactoryIdentifier = "GENERIC";

		public override void ExecuteAsync()
		{
			try
			{
				RISDataStore.getInstance().GetLookupTables(GetRoleRelatedLookups(getFactoryIdentifier()).Distinct().ToArray());
			}
			catch (Exception e)
			{
				VSDebug.WriteLine(e.ToString());
			}
		}

		public override void ExecuteSync()
		{
			var related = GetRoleRelatedDWC(getFactoryIdentifier());
			foreach (var item in related)
			{
				// A container that fails to load is skipped so the rest still load.
				try
				{
					// For example, "DataWindow.Foo.dwc.xml" becomes "Foo.dwc.xml", then "Foo",
					// then "DataWindow.dwc.Foo".
					string dataWindowName = @"DataWindow.dwc." + item.Replace("DataWindow.", string.Empty).Replace(".dwc.xml", string.Empty);
					CachableDWContainer cachedContainer = CachableDWContainer.GetInstance("DataWindow.dll", dataWindowName);
					DWContainer dwContainer = (DWContainer)cachedContainer.Controls[0];
					dwContainer.ReadOnly = true;
				}
				catch
				{
				}
			}
		}

		public override string getFactoryIdentifier()
		{
			return _FactoryIdentifier;
		}

		/// <summary>
		/// This lets the profile search the relation data under any role name.
		/// </summary>
		internal void SetFactoryIdentifier(string factoryIdentifier)
		{
			this._FactoryIdentifier = factoryIdentifier;
		}
	}
}
