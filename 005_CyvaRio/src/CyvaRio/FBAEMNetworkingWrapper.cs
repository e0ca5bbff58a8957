/*
 * Calls the graph request selector on a native object that conforms to the networking protocol but
 * has no managed subclass. The strings become native strings and the dictionary is passed by
 * handle. The managed completion delegate is wrapped in a block literal through the trampoline,
 * and a pointer to that block goes with the message.
 */
using System;
using CoreFoundation;
using Foundation;
using ObjCRuntime;
using UIKit;

namespace CyvaRio
{
	internal sealed class FBAEMNetworkingWrapper : BaseWrapper, IFBAEMNetworking {
		[Preserve (Conditional = true)]
		public FBAEMNetworkingWrapper (NativeHandle handle, bool owns) : base (handle, owns)
		{
		}
		
		// -(void)startGraphRequestWithGraphPath:(NSString *)graphPath parameters:(NSDictionary *)parameters tokenString:(NSString *)tokenString HTTPMethod:(NSString *)method completion:(FBGraphRequestCompletion)completion;
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("startGraphRequestWithGraphPath:parameters:tokenString:HTTPMethod:completion:")]
		public unsafe void Parameters (string graphPath, NSDictionary? parameters, string tokenString, string method, [BlockProxy (typeof (Trampolines.NIDFBGraphRequestCompletion))] FBGraphRequestCompletion completion)
		{
			if (graphPath is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (graphPath));
			var nsgraphPath = CFString.CreateNative (graphPath);
			var nsparameters = parameters.GetHandle ();
			var nstokenString = CFString.CreateNative (tokenString);
			var nsmethod = CFString.CreateNative (method);
			if (completion is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (completion));
			
			// The block lives in this stack frame, so its address is valid only while the method
			// runs; native code that keeps the completion has to copy the block.
			BlockLiteral block_completion = Trampolines.SDFBGraphRequestCompletion.CreateBlock (completion);
			try {
				BlockLiteral *block_ptr_completion = &block_completion;

				ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle (this.Handle, Selector.GetHandle ("startGraphRequestWithGraphPath:parameters:tokenString:HTTPMethod:completion:"), nsgraphPath, nsparameters, nstokenString, nsmethod, (IntPtr) block_ptr_completion);

				CFString.ReleaseNative (nsgraphPath);
				CFString.ReleaseNative (nstokenString);
				CFString.ReleaseNative (nsmethod);
			} finally {
				// Runs even if the send throws, releasing what CreateBlock attached to the
				// literal.
				block_completion.Dispose ();
			}
		}
	}
}
