/*
 * Lets managed code call a native object that conforms to RaveBusyDelegate through
 * IRaveBusyDelegate. Each member sends the matching selector to Handle and returns any result
 * without further processing. The handle and the ownership flag go unchanged to BaseWrapper.
 */
using ObjCRuntime;
using Foundation;
using UIKit;

namespace CyvaRio {
	internal sealed class RaveBusyDelegateWrapper : BaseWrapper, IRaveBusyDelegate {
		[Preserve (Conditional = true)]
		public RaveBusyDelegateWrapper (NativeHandle handle, bool owns)
			: base (handle, owns)
		{
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("startBusy")]
		public void StartBusy ()
		{
			ApiDefinition.Messaging.void_objc_msgSend (Handle, Selector.GetHandle ("startBusy"));
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("stopBusy")]
		public void StopBusy ()
		{
			ApiDefinition.Messaging.void_objc_msgSend (Handle, Selector.GetHandle ("stopBusy"));
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public bool IsBusy {
			[Export ("isBusy")]
			get {
				// The native BOOL comes back as a number; any nonzero value reads as true.
				return ApiDefinition.Messaging.bool_objc_msgSend (Handle, Selector.GetHandle ("isBusy")) != 0;
			}
		}
	}
}
