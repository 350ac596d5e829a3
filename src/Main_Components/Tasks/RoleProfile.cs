using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.r2Lib.util;
using Velneto.LandeTor.UI.Views;

namespace Velneto.LandeTor.UI.Main_Components.Tasks
{
	public abstract class RoleProfile : IFactorable
	{
		public TaskScheduler UIThreadTaskScheduler = null;
		/// <summary>
		/// Capturing the scheduler through Invoke ties it to the shell's UI thread whatever thread
		/// constructs the profile.
		/// </summary>
		public RoleProfile()
		{
			// We need to save the current syncronization context
			RISShellView.getInstance().Invoke((Action)delegate () {
				UIThreadTaskScheduler = TaskScheduler.FromCurrentSynchronizationContext();
			});
		}

		public abstract void ExecuteAsync();

		public abstract void ExecuteSync();

		public abstract string getFactoryIdentifier();

		/// <summary>
		/// Makes no assumptions about the name of the lookup tables. Looks for lookup tables that are part of the role (i.e. can be traced to the role)
		/// </summary>
		/// <returns></returns>
		public string[] GetRoleRelatedLookups(string role)
		{				
			// Assumes the PROFILE and LOOKUP types exist; a missing one throws at the [0] index.
			ObjectRelation objectRelationLookup = (ObjectRelation)RISDataStore.getInstance().getLookupTable(nameof(ObjectRelation));
			decimal profile_key = ((ObjectRelation.APP_OBJECT_TYPERow)objectRelationLookup.APP_OBJECT_TYPE.Select("NAME = 'PROFILE'")[0]).APP_OBJECT_TYPE_KEY;
			decimal lookup_key = ((ObjectRelation.APP_OBJECT_TYPERow)objectRelationLookup.APP_OBJECT_TYPE.Select("NAME = 'LOOKUP'")[0]).APP_OBJECT_TYPE_KEY;
			// Quotes are doubled so that a role name containing an apostrophe cannot break the
			// filter expression; a null role matches the empty name.
			var searchProfile = (ObjectRelation.APP_OBJECTRow[])objectRelationLookup.APP_OBJECT.Select(string.Format("NAME = '{0}' AND TYPE='{1}'", (role ?? string.Empty).Replace("'", "''"), profile_key)); //"GENERIC" oder "ROLE", oder "RAD", "TECH", "SCHED"
			if (searchProfile.Length != 0)
			{
				// Only the first matching profile row is used.
				var related = GetAllRelationfType(objectRelationLookup, searchProfile[0], lookup_key);
				Debug.WriteLine("Found " + related.Count + " lookups in " + role);
				return related.Select(x => x.NAME).ToArray();
			}
			else return new string[0];
		}

		/// <summary>
		/// Makes no assumptions about the name of the lookup tables. Looks for lookup tables that are part of the role (i.e. can be traced to the role)
		/// </summary>
		/// <returns></returns>
		public string[] GetRoleRelatedDWC(string role)
		{
			ObjectRelation objectRelationLookup = (ObjectRelation)RISDataStore.getInstance().getLookupTable(nameof(ObjectRelation));
			decimal profile_key = ((ObjectRelation.APP_OBJECT_TYPERow)objectRelationLookup.APP_OBJECT_TYPE.Select("NAME = 'PROFILE'")[0]).APP_OBJECT_TYPE_KEY;
			decimal dwc_key = ((ObjectRelation.APP_OBJECT_TYPERow)objectRelationLookup.APP_OBJECT_TYPE.Select("NAME = 'DATAWINDOWCONTAINER'")[0]).APP_OBJECT_TYPE_KEY;
			var searchProfile = (ObjectRelation.APP_OBJECTRow[])objectRelationLookup.APP_OBJECT.Select(string.Format("NAME = '{0}' AND TYPE='{1}'", (role ?? string.Empty).Replace("'", "''"), profile_key)); //"GENERIC" oder "ROLE", oder "RAD", "TECH", "SCHED"
			if (searchProfile.Length != 0)
			{
				var related = GetAllRelationfType(objectRelationLookup, searchProfile[0], dwc_key);
				Debug.WriteLine("Found " + related.Count + " DWC in " + role);
				return related.Select(x => x.NAME).ToArray();
			}
			else return new string[0];
		}

		/// <summary>
		/// Cruise down the hierarchy of object realtions and return all diect and in-direct children of a certain type
		/// </summary>
		/// <param name="objectRelationLookup"></param>
		/// <param name="objectRow"></param>
		/// <param name="childType"></param>
		/// <returns></returns>
		public static List<ObjectRelation.APP_OBJECTRow> GetAllRelationfType(
			ObjectRelation objectRelationLookup,
			ObjectRelation.APP_OBJECTRow objectRow,
			decimal childType)
		{
			// Recursion has no cycle guard, so a relation loop never ends. The Contains check
			// stops only direct duplicates; a lookup reached through two parents is added twice,
			// which is why the callers apply Distinct.
			var allChildRelations =
			  (ObjectRelation.APP_OBJECT_RELATIONRow[])objectRelationLookup.APP_OBJECT_RELATION.Select(
				  string.Format("PARENT_KEY = '{0}'",
				  objectRow.APP_OBJECT_KEY));
			var result = new List<ObjectRelation.APP_OBJECTRow>();
			foreach (var childRelation in allChildRelations)
			{
				// Assumes every CHILD_KEY exists in APP_OBJECT; a missing one gives null and then
				// a NullReferenceException.
				var child = objectRelationLookup.APP_OBJECT.FindByAPP_OBJECT_KEY(childRelation.CHILD_KEY);
				if (child.TYPE == childType && !result.Contains(child)) result.Add(child);
				result.AddRange(GetAllRelationfType(objectRelationLookup, child, childType));
			}
			return result;
		}

	}
}
