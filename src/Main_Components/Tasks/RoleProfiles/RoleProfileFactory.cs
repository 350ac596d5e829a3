/*
 * Resolves a RoleProfile from an identifier through a single shared factory instance. When that
 * lookup throws, it falls back to a GenericRoleProfile named after the identifier, so any role
 * name still yields a profile driven by its object-relation data.
 */
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.UI.Main_Components.Tasks;

namespace Velneto.LandeTor.UI.Main_Components.Tasks.RoleProfiles
{
	/// <summary>
	/// Factory to  instanciate RoleProfile-objects from string identifiers
	/// </summary>
	public class RoleProfileFactory : BaseFactory
	{

		private static readonly RoleProfileFactory Instance = new RoleProfileFactory();

		protected RoleProfileFactory() : base(typeof(RoleProfile)) {; }

		public static RoleProfile GetProfile(string wIdentifier)
		{
			try
			{
				return (RoleProfile)Instance.getObject(wIdentifier);
			}
			catch
			{
				GenericRoleProfile customRole = new GenericRoleProfile();
				customRole.SetFactoryIdentifier(wIdentifier);
				return customRole;
			}
		}
	}
}
