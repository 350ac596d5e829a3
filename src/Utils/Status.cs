namespace Velneto.LandeTor.UI.Utils
{
	using Velneto.LandeTor.Logging;
	using Velneto.LandeTor.r2Common.ControlIntercept;
	using Velneto.LandeTor.r2Common.Utils;

	/// <summary>
	/// This class is used for updating the various status bars.  
	/// Although this populates data in the RIS application an event is 
	/// fired which is picked up by the RIS and the data is populated appropriately.
	/// </summary>
	public class Status
	{
		/// <summary>
		/// Destination enumeration
		/// </summary>
		public enum Destination
		{
			General,
			ThreadStatus,
			LogOnly,
		};

		/// <summary>
		/// Allows the RIS to have access to the various status bars.
		/// </summary>
		/// <param name="aDestination">Allows the RIS to find the appropriate status bar</param>
		/// <param name="aMessage">This is the message that is to be sent to the status bar</param>
		/// <param name="aEventID">AEvent ID</param>
		public static void Message(Destination aDestination, string aMessage, int aEventID)
		{
			// General and ThreadStatus go to status bar panels 1 and 2. LogOnly raises no event
			// and is only logged.
			if (aDestination == Destination.General)
			{
				GlobalEventHandler.getInstance().FireEvent("StatusBarUpdate", new StatusBarMessageArgs(1, aMessage));
			}
			else if (aDestination == Destination.ThreadStatus)
			{
				GlobalEventHandler.getInstance().FireEvent("StatusBarUpdate", new StatusBarMessageArgs(2, aMessage));
			}

			// Empty messages still update the status bar, which clears it, but they are not
			// logged. A null message is logged, because only string.Empty is filtered out.
			if (aMessage != string.Empty)
			{
				Logger.Log(100438, "EventID: " + aEventID + " - " + aMessage);
			}
		}
	}
}
