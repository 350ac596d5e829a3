/*
 * Declares a COM interface for handling incoming, rejected and pending calls. ComImport binds it
 * to an existing COM interface through its GUID.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Velneto.LandeTor.UI.Utils
{
	#region Filter Messge API
	[ComImport(), Guid("00000016-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IOleMessageFilter
	{
		/// <summary>
		/// PreserveSig hands each int code back as it is instead of turning failures into
		/// exceptions; keep the method order, because it sets the vtable slots.
		/// </summary>
		[PreserveSig]
		int HandleInComingCall(int dwCallType, IntPtr hTaskCaller, int dwTickCount, IntPtr lpInterfaceInfo);
		[PreserveSig]
		int RetryRejectedCall(IntPtr hTaskCallee, int dwTickCount, int dwRejectType);
		[PreserveSig]
		int MessagePending(IntPtr hTaskCallee, int dwTickCount, int dwPendingType);
	}

	#endregion Filter Message API
}
