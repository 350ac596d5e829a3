using System.Runtime.InteropServices;

namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging
{
	/// <summary>
	/// To detect user has Idle on his screen.
	/// </summary>
	[StructLayout( LayoutKind.Sequential )]
	internal struct LASTINPUTINFO
	{
		/// <summary>
		/// Must hold the size of this struct before it is passed to the Win32 call that fills it,
		/// or the call fails.
		/// </summary>
		public uint cbSize;
		/// <summary>
		/// Tick count at the last input; idle time is the current tick count minus this value, and
		/// both wrap after about 49.7 days.
		/// </summary>
		public uint dwTime;
	}
}
