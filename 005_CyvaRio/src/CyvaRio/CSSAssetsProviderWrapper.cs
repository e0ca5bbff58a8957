/*
 * Lets managed code call a native object that conforms to the asset provider protocol but has no
 * managed subclass behind it. Each method rejects null strings and converts them to native
 * strings. It then sends the matching selector to the wrapped handle, frees those strings and
 * converts the result back.
 */
using CoreFoundation;
using Foundation;
using ObjCRuntime;
using UIKit;

namespace CyvaRio
{
	internal sealed class CSSAssetsProviderWrapper : BaseWrapper, ICSSAssetsProvider {
		/// <summary>
		/// The runtime builds wrappers through this constructor, so it is kept whenever the type is
		/// kept; owns is passed on to BaseWrapper.
		/// </summary>
		[Preserve (Conditional = true)]
		public CSSAssetsProviderWrapper (NativeHandle handle, bool owns) : base (handle, owns)
		{
		}
		
		// @required -(UIImage *)imageForKey:(NSString *)aKey;
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("imageForKey:")]
		public UIImage ImageForKey (string aKey)
		{
			if (aKey is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (aKey));
			var nsaKey = CFString.CreateNative (aKey);

			var __ret = Runtime.GetNSObject<UIImage> (ApiDefinition.Messaging.NativeHandle_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("imageForKey:"), nsaKey))!;
			// Released only after the send returns, because the native method reads the key during
			// the call.
			CFString.ReleaseNative (nsaKey);
			return __ret;
		}
		
		
		// @required -(NSString *)pathForResource:(NSString *)aResource ofType:(NSString *)aType;
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("pathForResource:ofType:")]
		public string PathForResource (string aResource, string aType)
		{
			if (aResource is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (aResource));
			if (aType is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (aType));
			var nsaResource = CFString.CreateNative (aResource);
			var nsaType = CFString.CreateNative (aType);

			// Both native strings must outlive the send, so they are released only after
			// FromHandle has copied the returned path into a managed string.
			var __ret = CFString.FromHandle (ApiDefinition.Messaging.NativeHandle_objc_msgSend_NativeHandle_NativeHandle (this.Handle, Selector.GetHandle ("pathForResource:ofType:"), nsaResource, nsaType));
			CFString.ReleaseNative (nsaResource);
			CFString.ReleaseNative (nsaType);
			return __ret;
		}
	}
}
