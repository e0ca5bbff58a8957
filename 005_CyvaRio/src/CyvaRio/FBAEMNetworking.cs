/*
 * Declares the managed base for a native networking protocol with one call. The call starts a
 * graph request from a path, a parameter dictionary, a token string and an HTTP method, and
 * reports back through a completion block. A subclass overrides Parameters, which native code
 * reaches through the exported selector. The base body throws, so overrides must not call base.
 */
using System.ComponentModel;
using CoreFoundation;
using Foundation;
using ObjCRuntime;
using UIKit;

namespace CyvaRio
{
	// @protocol FBAEMNetworking <NSObject>
	[Protocol]
	[Register ("ApiDefinition__CyvaRio_FBAEMNetworking", false)]
	[Model]
	public abstract unsafe class FBAEMNetworking : NSObject, IFBAEMNetworking {

		// -(void)startGraphRequestWithGraphPath:(NSString *)graphPath parameters:(NSDictionary *)parameters tokenString:(NSString *)tokenString HTTPMethod:(NSString *)method completion:(FBGraphRequestCompletion)completion;
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("startGraphRequestWithGraphPath:parameters:tokenString:HTTPMethod:completion:")]
		public virtual void Parameters (string graphPath, NSDictionary parameters, string tokenString, string method, [BlockProxy (typeof (Trampolines.NIDFBGraphRequestCompletion))] FBGraphRequestCompletion completion) => throw new You_Should_Not_Call_base_In_This_Method ();

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		protected FBAEMNetworking () : base (NSObjectFlag.Empty)
		{
			// Always false, so init and later sends go to the native superclass rather than back
			// into managed overrides.
			IsDirectBinding = false;
			// The empty-flag base call allocated nothing, so the handle comes from sending init to
			// the superclass.
			InitializeHandle (ApiDefinition.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
		}
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected FBAEMNetworking (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = false;
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected internal FBAEMNetworking (NativeHandle handle) : base (handle)
		{
			IsDirectBinding = false;
		}
	}
}
