/*
 * Calls conflictOccurred:plugin:resolutionCallback: on a native object that conforms to the
 * conflict-resolution protocol. The managed callback is packed into a block on the stack that
 * lasts only for the message send. The block is freed right after the send, once the native call
 * returns.
 */
using System;
using ObjCRuntime;
using Foundation;
using UIKit;

namespace CyvaRio {
	internal sealed class RaveConflictResolutionPolicyWrapper : BaseWrapper, IRaveConflictResolutionPolicy {
		[Preserve (Conditional = true)]
		public RaveConflictResolutionPolicyWrapper (NativeHandle handle, bool owns)
			: base (handle, owns)
		{
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("conflictOccurred:plugin:resolutionCallback:")]
		unsafe public void Plugin (CyvaRio.RaveConflictType conflictType, CyvaRio.RaveConnectPlugin plugin, [BlockProxy (typeof (Trampolines.NIDRaveConflictResolvedCallback))] CyvaRio.RaveConflictResolvedCallback resolutionCallback)
		{
			// Throws for a null plugin before any block is built.
			var arg1 = plugin.GetNonNullHandle (nameof (plugin));
			if (resolutionCallback is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (resolutionCallback));
			// The block is a local, and only its address is passed, so it is valid only until the
			// send returns.
			var block_resolutionCallback = new BlockLiteral ();
			var del_resolutionCallback = Trampolines.SDRaveConflictResolvedCallback.Create (resolutionCallback);
			// Binds the trampoline and the managed delegate into the block so that native calls on
			// it reach resolutionCallback.
			block_resolutionCallback.SetupBlockUnsafe (del_resolutionCallback, resolutionCallback);
			// The enum travels as its integer value, widened to IntPtr.
			ApiDefinition.Messaging.void_objc_msgSend_IntPtr_NativeHandle_NativeHandle (Handle, Selector.GetHandle ("conflictOccurred:plugin:resolutionCallback:"), (IntPtr) conflictType, arg1, (IntPtr) (&block_resolutionCallback));
			// Frees what SetupBlockUnsafe allocated for the managed delegate.
			block_resolutionCallback.CleanupBlock ();
		}
	}
}
