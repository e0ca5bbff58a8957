/*
 * Exposes a native Objective-C login result object to .NET. Each property forwards to the native
 * getter or setter selector through objc_msgSend, and the public constructor sends the
 * five-argument initializer and adopts the handle it returns. Every member branches on
 * IsDirectBinding, which every constructor sets from whether the runtime type lives in this
 * binding assembly. When a subclass from another assembly is in use, calls go through
 * objc_msgSendSuper on SuperHandle, so the class's own native implementation is reached instead of
 * the subclass's exported overrides. The two tokens may be null, while the two permission sets
 * must be non-null in both the setters and the constructor.
 */
using ApiDefinition;
using ObjCRuntime;
using Foundation;
using System.ComponentModel;
using UIKit;

using Facebook.CoreKit;

#nullable enable

namespace Facebook.LoginKit {
	// @interface FBSDKLoginManagerLoginResult : NSObject
	[Register ("FBSDKLoginManagerLoginResult", true)]
	public class FBSDKLoginManagerLoginResult : NSObject {
		/// <summary>
		/// Used by both constructor branches, so the selector that is sent and the name given to
		/// InitializeHandle cannot drift apart.
		/// </summary>
		const string InitSelector = "initWithToken:authenticationToken:isCancelled:grantedPermissions:declinedPermissions:";

		/// <summary>
		/// Native class handle, looked up once by its registered name; ClassHandle returns it so
		/// the NSObject base maps this managed type to that native class.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		static readonly NativeHandle class_ptr = Class.GetHandle ("FBSDKLoginManagerLoginResult");

		public override NativeHandle ClassHandle {
			get { return class_ptr; }
		}

		/// <summary>
		/// For subclasses that create and initialize the native object themselves; base(t) sends no
		/// init selector.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected FBSDKLoginManagerLoginResult (NSObjectFlag t) : base (t)
		{
			// Set here as well because later property calls branch on it, even though this path
			// sends no initializer.
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		/// <summary>
		/// Wraps a native instance that already exists, for example one handed back from native
		/// code; no init selector is sent.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected internal FBSDKLoginManagerLoginResult (NativeHandle handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		// @property (copy, nonatomic) FBSDKAccessToken * _Nullable token;
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual FBSDKAccessToken? Token {
			[Export ("token", ArgumentSemantic.Copy)]
			get {
				// Runtime.GetNSObject reuses or creates the managed wrapper for the returned
				// handle and gives null for a zero handle, which fits the nullable property.
				if (IsDirectBinding)
					return Runtime.GetNSObject<FBSDKAccessToken> (Messaging.NativeHandle_objc_msgSend (Handle, Selector.GetHandle ("token")));
				return Runtime.GetNSObject<FBSDKAccessToken> (Messaging.NativeHandle_objc_msgSendSuper (SuperHandle, Selector.GetHandle ("token")));
			}
			[Export ("setToken:", ArgumentSemantic.Copy)]
			set {
				// GetHandle on null gives a zero handle, so assigning null clears the native
				// token.
				var nsvalue = value.GetHandle ();
				if (IsDirectBinding)
					Messaging.void_objc_msgSend_NativeHandle (Handle, Selector.GetHandle ("setToken:"), nsvalue);
				else
					Messaging.void_objc_msgSendSuper_NativeHandle (SuperHandle, Selector.GetHandle ("setToken:"), nsvalue);
			}
		}

		// @property (copy, nonatomic) FBSDKAuthenticationToken * _Nullable authenticationToken;
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual FBSDKAuthenticationToken? AuthenticationToken {
			[Export ("authenticationToken", ArgumentSemantic.Copy)]
			get {
				// Same lookup as Token, but typed as an authentication token.
				if (IsDirectBinding)
					return Runtime.GetNSObject<FBSDKAuthenticationToken> (Messaging.NativeHandle_objc_msgSend (Handle, Selector.GetHandle ("authenticationToken")));
				return Runtime.GetNSObject<FBSDKAuthenticationToken> (Messaging.NativeHandle_objc_msgSendSuper (SuperHandle, Selector.GetHandle ("authenticationToken")));
			}
			[Export ("setAuthenticationToken:", ArgumentSemantic.Copy)]
			set {
				// As with Token, null is allowed and is sent as a zero handle.
				var nsvalue = value.GetHandle ();
				if (IsDirectBinding)
					Messaging.void_objc_msgSend_NativeHandle (Handle, Selector.GetHandle ("setAuthenticationToken:"), nsvalue);
				else
					Messaging.void_objc_msgSendSuper_NativeHandle (SuperHandle, Selector.GetHandle ("setAuthenticationToken:"), nsvalue);
			}
		}

		// @property (assign, readwrite, getter = isCancelled, nonatomic) BOOL cancelled;
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual bool IsCancelled {
			// There is no managed setter, so from .NET the flag can only be given through the
			// constructor.
			[Export ("isCancelled")]
			get {
				// The native BOOL arrives as a byte, and any non-zero value reads as true.
				byte result;
				if (IsDirectBinding)
					result = Messaging.bool_objc_msgSend (Handle, Selector.GetHandle ("isCancelled"));
				else
					result = Messaging.bool_objc_msgSendSuper (SuperHandle, Selector.GetHandle ("isCancelled"));
				return result != 0;
			}
		}

		// @property (copy, nonatomic) NSSet<NSString *> * _Nonnull grantedPermissions;
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual NSSet<NSString> GrantedPermissions {
			[Export ("grantedPermissions", ArgumentSemantic.Copy)]
			get {
				// The ! rests on the native non-null declaration of the set rather than on a check
				// made here.
				if (IsDirectBinding)
					return Runtime.GetNSObject<NSSet<NSString>> (Messaging.NativeHandle_objc_msgSend (Handle, Selector.GetHandle ("grantedPermissions")))!;
				return Runtime.GetNSObject<NSSet<NSString>> (Messaging.NativeHandle_objc_msgSendSuper (SuperHandle, Selector.GetHandle ("grantedPermissions")))!;
			}
			[Export ("setGrantedPermissions:", ArgumentSemantic.Copy)]
			set {
				// GetNonNullHandle throws an ArgumentNullException naming "value" for null, so the
				// permissions can only be cleared by assigning an empty set.
				var nsvalue = value.GetNonNullHandle ("value");
				if (IsDirectBinding)
					Messaging.void_objc_msgSend_NativeHandle (Handle, Selector.GetHandle ("setGrantedPermissions:"), nsvalue);
				else
					Messaging.void_objc_msgSendSuper_NativeHandle (SuperHandle, Selector.GetHandle ("setGrantedPermissions:"), nsvalue);
			}
		}

		// @property (copy, nonatomic) NSSet<NSString *> * _Nonnull declinedPermissions;
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual NSSet<NSString> DeclinedPermissions {
			[Export ("declinedPermissions", ArgumentSemantic.Copy)]
			get {
				if (IsDirectBinding)
					return Runtime.GetNSObject<NSSet<NSString>> (Messaging.NativeHandle_objc_msgSend (Handle, Selector.GetHandle ("declinedPermissions")))!;
				return Runtime.GetNSObject<NSSet<NSString>> (Messaging.NativeHandle_objc_msgSendSuper (SuperHandle, Selector.GetHandle ("declinedPermissions")))!;
			}
			[Export ("setDeclinedPermissions:", ArgumentSemantic.Copy)]
			set {
				// Same non-null rule as GrantedPermissions.
				var nsvalue = value.GetNonNullHandle ("value");
				if (IsDirectBinding)
					Messaging.void_objc_msgSend_NativeHandle (Handle, Selector.GetHandle ("setDeclinedPermissions:"), nsvalue);
				else
					Messaging.void_objc_msgSendSuper_NativeHandle (SuperHandle, Selector.GetHandle ("setDeclinedPermissions:"), nsvalue);
			}
		}

		// -(instancetype _Nonnull)initWithToken:(FBSDKAccessToken * _Nullable)token authenticationToken:(FBSDKAuthenticationToken * _Nullable)authenticationToken isCancelled:(BOOL)isCancelled grantedPermissions:(NSSet<NSString *> * _Nonnull)grantedPermissions declinedPermissions:(NSSet<NSString *> * _Nonnull)declinedPermissions __attribute__((objc_designated_initializer));
		[Export ("initWithToken:authenticationToken:isCancelled:grantedPermissions:declinedPermissions:")]
		[DesignatedInitializer]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public FBSDKLoginManagerLoginResult (FBSDKAccessToken? token, FBSDKAuthenticationToken? authenticationToken, bool isCancelled, NSSet<NSString> grantedPermissions, NSSet<NSString> declinedPermissions)
			: base (NSObjectFlag.Empty)
		{
			// All handles are taken before the init selector is sent, so a null permission set
			// throws before the native object is initialized; the tokens may be null and pass as
			// zero handles.
			var nstoken = token.GetHandle ();
			var nsauthenticationToken = authenticationToken.GetHandle ();
			var nsgrantedPermissions = grantedPermissions.GetNonNullHandle ("grantedPermissions");
			var nsdeclinedPermissions = declinedPermissions.GetNonNullHandle ("declinedPermissions");
			// The bool is passed to the native BOOL parameter as byte 1 or 0.
			byte cancelled = isCancelled ? (byte) 1 : (byte) 0;
			// Must be set before the branch below, which chooses between a direct send and a send
			// to super.
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
			if (IsDirectBinding) {
				// InitializeHandle adopts the handle that the initializer returns, and the
				// selector name goes along for its error reporting.
				InitializeHandle (Messaging.IntPtr_objc_msgSend_NativeHandle_NativeHandle_bool_NativeHandle_NativeHandle (Handle, Selector.GetHandle (InitSelector), nstoken, nsauthenticationToken, cancelled, nsgrantedPermissions, nsdeclinedPermissions), InitSelector);
			} else {
				InitializeHandle (Messaging.IntPtr_objc_msgSendSuper_NativeHandle_NativeHandle_bool_NativeHandle_NativeHandle (SuperHandle, Selector.GetHandle (InitSelector), nstoken, nsauthenticationToken, cancelled, nsgrantedPermissions, nsdeclinedPermissions), InitSelector);
			}
		}
	}
}
