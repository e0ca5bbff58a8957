/*
 * Wraps a native object handle as an IRaveUsersManager so that the extension methods can send
 * messages to it.
 */
using CoreFoundation;
using Foundation;
using ObjCRuntime;

namespace CyvaRio
{
	#pragma warning disable APL0003
	internal sealed class RaveUsersManagerWrapper : BaseWrapper, IRaveUsersManager
	{
		[Preserve (Conditional = true)]
		public RaveUsersManagerWrapper (NativeHandle handle, bool owns) : base (handle, owns) { }
	}
}
