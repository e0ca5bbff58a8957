/*
 * Wraps a native key–value container for camera-effect arguments, where each key maps to either a
 * string or an array of strings. Setters and getters take a managed key, turn it into a temporary
 * native string, send the matching selector to the native object and release that string once the
 * call returns. Strings and string arrays are converted in both directions at each call, so
 * nothing is cached on the managed side. As in the other wrappers, IsDirectBinding, set in each
 * constructor, decides whether messages go to the object or to its superclass.
 */
using System;
using System.ComponentModel;
using ObjCRuntime;
using Foundation;
using CoreFoundation;
using CoreGraphics;
using Facebook.CoreKit;
using UIKit;
using ApiDefinition;

namespace Facebook.ShareKit {
	[Register ("FBSDKCameraEffectArguments", true)]
	public class FBSDKCameraEffectArguments : NSObject, INSCoding, INSCopying, INSSecureCoding, IFBSDKCopying {

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[Export ("init")]
		public FBSDKCameraEffectArguments () : base (NSObjectFlag.Empty)
		{
			IsDirectBinding = GetType ().Assembly == typeof (Messaging).Assembly;
			if (IsDirectBinding) {
				InitializeHandle (Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
			} else {
				InitializeHandle (Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
			}
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[DesignatedInitializer]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[Export ("initWithCoder:")]
		public FBSDKCameraEffectArguments (NSCoder coder) : base (NSObjectFlag.Empty)
		{
			// IsDirectBinding is false for a managed subclass from another assembly, so calls go
			// through SuperHandle to reach the native implementation and not the subclass's
			// overrides.
			IsDirectBinding = GetType ().Assembly == typeof (Messaging).Assembly;
			if (IsDirectBinding) {
				InitializeHandle (Messaging.IntPtr_objc_msgSend_IntPtr (this.Handle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			} else {
				InitializeHandle (Messaging.IntPtr_objc_msgSendSuper_IntPtr (this.SuperHandle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			}
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected FBSDKCameraEffectArguments (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == typeof (Messaging).Assembly;
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected internal FBSDKCameraEffectArguments (NativeHandle handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == typeof (Messaging).Assembly;
		}

		/// <summary>
		/// The class handle is resolved once from the native class name and returned through
		/// ClassHandle.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		static readonly NativeHandle class_ptr = Class.GetHandle ("FBSDKCameraEffectArguments");

		public override NativeHandle ClassHandle => class_ptr;

		/// <summary>
		/// The key is required; the result is the native array converted element by element into a
		/// new managed string array on each call.
		/// </summary>
		[Export ("arrayForKey:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual string[] ArrayForKey (string key)
		{
			if (key == null)
				throw new ArgumentNullException ("key");
			var key_ptr = CFString.CreateNative (key);
			string[] ret;
			if (IsDirectBinding) {
				ret = CFArray.StringArrayFromHandle (Messaging.NativeHandle_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("arrayForKey:"), key_ptr));
			} else {
				ret = CFArray.StringArrayFromHandle (Messaging.NativeHandle_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("arrayForKey:"), key_ptr));
			}
			// The temporary key string is released only after the returned array has been fully
			// converted.
			CFString.ReleaseNative (key_ptr);
			return ret;
		}

		[Export ("copy")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual NSObject Copy ()
		{
			if (IsDirectBinding) {
				return Runtime.GetNSObject(Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("copy")));
			} else {
				return Runtime.GetNSObject(Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("copy")));
			}
		}

		[Preserve (Conditional = true)]
		[Export ("copyWithZone:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual NSObject Copy (NSZone zone)
		{
			if (zone == null)
				throw new ArgumentNullException ("zone");
			if (IsDirectBinding) {
				return Runtime.GetNSObject(Messaging.NativeHandle_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("copyWithZone:"), zone.Handle));
			} else {
				return Runtime.GetNSObject(Messaging.NativeHandle_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("copyWithZone:"), zone.Handle));
			}
		}

		[Preserve (Conditional = true)]
		[Export ("encodeWithCoder:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void EncodeTo (NSCoder encoder)
		{
			if (encoder == null)
				throw new ArgumentNullException ("encoder");
			if (IsDirectBinding) {
				Messaging.void_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("encodeWithCoder:"), encoder.Handle);
			} else {
				Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("encodeWithCoder:"), encoder.Handle);
			}
		}

		/// <summary>
		/// key is required but array may be null, in which case array_ptr stays null and GetHandle
		/// sends a zero handle for the array.
		/// </summary>
		[Export ("setArray:forKey:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void SetArray (string[] array, string key)
		{
			if (key == null)
				throw new ArgumentNullException ("key");
			var array_ptr = array == null ? null : NSArray.FromStrings (array);
			var key_ptr = CFString.CreateNative (key);
			if (IsDirectBinding) {
				Messaging.void_objc_msgSend_NativeHandle_NativeHandle (this.Handle, Selector.GetHandle ("setArray:forKey:"), array_ptr.GetHandle (), key_ptr);
			} else {
				Messaging.void_objc_msgSendSuper_NativeHandle_NativeHandle (this.SuperHandle, Selector.GetHandle ("setArray:forKey:"), array_ptr.GetHandle (), key_ptr);
			}
			// Disposing the temporary NSArray drops the managed reference after the call; the
			// native object keeps its own reference if it stored the array.
			if (array_ptr != null)
				array_ptr.Dispose ();
			CFString.ReleaseNative (key_ptr);
		}

		[Export ("setString:forKey:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void SetString (string @string, string key)
		{
			if (key == null)
				throw new ArgumentNullException ("key");
			var string_ptr = CFString.CreateNative (@string);
			var key_ptr = CFString.CreateNative (key);
			if (IsDirectBinding) {
				Messaging.void_objc_msgSend_NativeHandle_NativeHandle (this.Handle, Selector.GetHandle ("setString:forKey:"), string_ptr, key_ptr);
			} else {
				Messaging.void_objc_msgSendSuper_NativeHandle_NativeHandle (this.SuperHandle, Selector.GetHandle ("setString:forKey:"), string_ptr, key_ptr);
			}
			// Both temporary native strings are released after the message, in the order they were
			// created.
			CFString.ReleaseNative (string_ptr);
			CFString.ReleaseNative (key_ptr);
		}

		/// <summary>
		/// The value is converted to a managed string before the key is released; for a key with no
		/// stored string, the native nil becomes a null result.
		/// </summary>
		[Export ("stringForKey:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual string StringForKey (string key)
		{
			if (key == null)
				throw new ArgumentNullException ("key");
			var key_ptr = CFString.CreateNative (key);
			string ret;
			if (IsDirectBinding) {
				ret = CFString.FromHandle (Messaging.NativeHandle_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("stringForKey:"), key_ptr));
			} else {
				ret = CFString.FromHandle (Messaging.NativeHandle_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("stringForKey:"), key_ptr));
			}
			CFString.ReleaseNative (key_ptr);
			return ret;
		}
	}
}
