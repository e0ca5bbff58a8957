/*
 * Wraps an existing native handle as an IRaveAuthenticationManager, passing the handle and its
 * ownership flag to BaseWrapper.
 */
using Foundation;
using ObjCRuntime;

namespace CyvaRio {
	internal sealed class RaveAuthenticationManagerWrapper : BaseWrapper, IRaveAuthenticationManager {
		[Preserve (Conditional = true)]
		public RaveAuthenticationManagerWrapper (NativeHandle handle, bool owns)
			: base (handle, owns)
		{
		}
	}
}
