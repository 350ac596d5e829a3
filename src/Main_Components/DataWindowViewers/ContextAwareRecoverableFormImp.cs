/*
 * A concrete ContextAwareRecoverableForm whose two overrides each print a console line, then
 * return null for the container and an empty factory identifier.
 */
using System;
using Velneto.LandeTor.DataWindow.DataWindowBase;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
	/// <summary>
	/// Summary description for ContextAwareRecoverableFormImp.
	/// </summary>

	public class ContextAwareRecoverableFormImp : ContextAwareRecoverableForm
	{
		protected override DWContainer FindDWContainer()
		{
			Console.WriteLine("hi");
			return null;
		}

		protected override string getFactoryIdentifier()
		{
			Console.WriteLine("hi");
			return string.Empty;
		}



  }
}
