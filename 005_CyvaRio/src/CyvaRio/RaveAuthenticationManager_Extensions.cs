/*
 * Exposes the authentication manager's Objective-C methods as C# extension methods on
 * IRaveAuthenticationManager. Each method sends a message to the receiver's native handle under a
 * fixed selector name. Every method follows the same path: reject null arguments, then convert
 * strings into temporary CFStrings, managed objects into their handles and delegates into block
 * literals. It then sends the message, converts any result back and frees only what it created. No
 * state is kept between calls, and plugin and policy objects are passed by handle without being
 * released here.
 */
using System;
using Foundation;
using ObjCRuntime;

namespace CyvaRio {
	/// <summary>
	/// Being a static extension class, its methods can be called on any IRaveAuthenticationManager,
	/// including RaveAuthenticationManagerWrapper instances.
	/// </summary>
	public static class RaveAuthenticationManager_Extensions {
		/// <summary>
		/// Looks up a plugin by key: the name becomes a temporary CFString, getConnectPlugin: is
		/// sent, and the returned handle is wrapped as IRaveConnectPlugin. Passing false tells the
		/// runtime the caller does not own the returned reference. A nil handle yields null.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static IRaveConnectPlugin? GetConnectPlugin (this IRaveAuthenticationManager This, string pluginKeyName)
		{
			// Null is rejected before anything native is allocated, so this early throw leaves
			// nothing to release.
			if (pluginKeyName is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (pluginKeyName));
			var nsstr_pluginKeyName = CoreFoundation.CFString.CreateNative (pluginKeyName);
			var retval = Runtime.GetINativeObject<IRaveConnectPlugin> (ApiDefinition.Messaging.NativeHandle_objc_msgSend_NativeHandle (This.Handle, Selector.GetHandle ("getConnectPlugin:"), nsstr_pluginKeyName), false);
			// The string is released only after the result has been wrapped, because native code
			// reads it during the send.
			CoreFoundation.CFString.ReleaseNative (nsstr_pluginKeyName);
			return retval;
		}

		/// <summary>
		/// Hands an existing plugin object to native code by its handle. Unlike the name-based
		/// methods, nothing is created here, so nothing is released afterwards.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void RegisterConnectPlugin (this IRaveAuthenticationManager This, RaveConnectPlugin plugin)
		{
			// GetNonNullHandle throws ArgumentNullException naming plugin when plugin is null,
			// which serves as this method's null check.
			var nsstr_plugin = plugin.GetNonNullHandle (nameof (plugin));
			ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (This.Handle, Selector.GetHandle ("registerConnectPlugin:"), nsstr_plugin);
		}

		/// <summary>
		/// Like RegisterConnectPlugin, but identifies the plugin by key name, so a temporary
		/// CFString is created before the send and released after it.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void RegisterConnectPluginByName (this IRaveAuthenticationManager This, string pluginKeyName)
		{
			if (pluginKeyName is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (pluginKeyName));
			var nsstr_pluginKeyName = CoreFoundation.CFString.CreateNative (pluginKeyName);
			ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (This.Handle, Selector.GetHandle ("registerConnectPluginByName:"), nsstr_pluginKeyName);
			CoreFoundation.CFString.ReleaseNative (nsstr_pluginKeyName);
		}

		/// <summary>
		/// Sends loginAsGuest: with the callback wrapped as an Objective-C block. The outcome
		/// arrives through RaveCompletionCallback, not as a return value.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		unsafe public static void LoginAsGuest (this IRaveAuthenticationManager This, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDRaveCompletionCallback))] RaveCompletionCallback callback)
		{
			if (callback is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (callback));
			// CreateBlock builds the block literal from the delegate using the
			// SDRaveCompletionCallback trampoline, which is how native code invokes the managed
			// delegate.
			var block_callback = ObjCRuntime.Trampolines.SDRaveCompletionCallback.CreateBlock (callback);
			try {
				// The literal is a local struct, so its address is valid only while this frame
				// runs. That address is passed to the send as an IntPtr argument.
				BlockLiteral *block_ptr_callback = &block_callback;
				ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (This.Handle, Selector.GetHandle ("loginAsGuest:"), (IntPtr) block_ptr_callback);
			} finally {
				// Dispose runs on both the normal and the exception path, releasing what
				// CreateBlock set up for this call.
				block_callback.Dispose ();
			}
		}

		/// <summary>
		/// Sends loginWith:callback: for the plugin named by pluginKeyName. Both arguments are
		/// checked in parameter order, so a call with both null reports pluginKeyName.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		unsafe public static void LoginWith (this IRaveAuthenticationManager This, string pluginKeyName, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDRaveCompletionCallback))] RaveCompletionCallback callback)
		{
			if (pluginKeyName is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (pluginKeyName));
			if (callback is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (callback));
			var nsstr_pluginKeyName = CoreFoundation.CFString.CreateNative (pluginKeyName);
			var block_callback = ObjCRuntime.Trampolines.SDRaveCompletionCallback.CreateBlock (callback);
			try {
				BlockLiteral *block_ptr_callback = &block_callback;
				// Two handles follow the selector, the CFString and then the block pointer,
				// matching the two colons in loginWith:callback:.
				ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_NativeHandle (This.Handle, Selector.GetHandle ("loginWith:callback:"), nsstr_pluginKeyName, (IntPtr) block_ptr_callback);
				CoreFoundation.CFString.ReleaseNative (nsstr_pluginKeyName);
			} finally {
				block_callback.Dispose ();
			}
		}

		/// <summary>
		/// Sends connectTo:callback: with the same string-and-block marshalling as LoginWith. Only
		/// the selector distinguishes the two.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		unsafe public static void ConnectTo (this IRaveAuthenticationManager This, string pluginKeyName, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDRaveCompletionCallback))] RaveCompletionCallback callback)
		{
			if (pluginKeyName is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (pluginKeyName));
			if (callback is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (callback));
			var nsstr_pluginKeyName = CoreFoundation.CFString.CreateNative (pluginKeyName);
			var block_callback = ObjCRuntime.Trampolines.SDRaveCompletionCallback.CreateBlock (callback);
			try {
				BlockLiteral *block_ptr_callback = &block_callback;
				ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_NativeHandle (This.Handle, Selector.GetHandle ("connectTo:callback:"), nsstr_pluginKeyName, (IntPtr) block_ptr_callback);
				CoreFoundation.CFString.ReleaseNative (nsstr_pluginKeyName);
			} finally {
				block_callback.Dispose ();
			}
		}

		/// <summary>
		/// This overload also passes a conflict resolution policy object by handle. The three
		/// handles after the selector match the three colons in
		/// connectTo:conflictResolutionPolicy:callback:.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		unsafe public static void ConnectTo (this IRaveAuthenticationManager This, string pluginKeyName, RaveConflictResolutionPolicy conflictResolutionPolicy, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDRaveCompletionCallback))] RaveCompletionCallback callback)
		{
			if (pluginKeyName is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (pluginKeyName));
			// The policy handle is fetched between the two null checks. So with pluginKeyName set
			// but both policy and callback null, the exception names conflictResolutionPolicy, not
			// callback.
			var nsstr_conflictResolutionPolicy = conflictResolutionPolicy.GetNonNullHandle (nameof (conflictResolutionPolicy));
			if (callback is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (callback));
			var nsstr_pluginKeyName = CoreFoundation.CFString.CreateNative (pluginKeyName);
			var block_callback = ObjCRuntime.Trampolines.SDRaveCompletionCallback.CreateBlock (callback);
			try {
				BlockLiteral *block_ptr_callback = &block_callback;
				// Argument order must follow the selector: key string, then policy handle, then
				// block pointer.
				ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_NativeHandle_NativeHandle (This.Handle, Selector.GetHandle ("connectTo:conflictResolutionPolicy:callback:"), nsstr_pluginKeyName, nsstr_conflictResolutionPolicy, (IntPtr) block_ptr_callback);
				CoreFoundation.CFString.ReleaseNative (nsstr_pluginKeyName);
			} finally {
				block_callback.Dispose ();
			}
		}

		/// <summary>
		/// Differs from the two-argument ConnectTo only in sending forceConnectTo:callback:. The
		/// argument checks and cleanup are identical.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		unsafe public static void ForceConnectTo (this IRaveAuthenticationManager This, string pluginKeyName, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDRaveCompletionCallback))] RaveCompletionCallback callback)
		{
			if (pluginKeyName is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (pluginKeyName));
			if (callback is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (callback));
			var nsstr_pluginKeyName = CoreFoundation.CFString.CreateNative (pluginKeyName);
			var block_callback = ObjCRuntime.Trampolines.SDRaveCompletionCallback.CreateBlock (callback);
			try {
				BlockLiteral *block_ptr_callback = &block_callback;
				ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_NativeHandle (This.Handle, Selector.GetHandle ("forceConnectTo:callback:"), nsstr_pluginKeyName, (IntPtr) block_ptr_callback);
				CoreFoundation.CFString.ReleaseNative (nsstr_pluginKeyName);
			} finally {
				block_callback.Dispose ();
			}
		}

		/// <summary>
		/// Sends disconnectFrom:callback: for the named plugin. Marshalling and cleanup match the
		/// two-argument ConnectTo.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		unsafe public static void DisconnectFrom (this IRaveAuthenticationManager This, string pluginKeyName, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDRaveCompletionCallback))] RaveCompletionCallback callback)
		{
			if (pluginKeyName is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (pluginKeyName));
			if (callback is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (callback));
			var nsstr_pluginKeyName = CoreFoundation.CFString.CreateNative (pluginKeyName);
			var block_callback = ObjCRuntime.Trampolines.SDRaveCompletionCallback.CreateBlock (callback);
			try {
				BlockLiteral *block_ptr_callback = &block_callback;
				ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_NativeHandle (This.Handle, Selector.GetHandle ("disconnectFrom:callback:"), nsstr_pluginKeyName, (IntPtr) block_ptr_callback);
				CoreFoundation.CFString.ReleaseNative (nsstr_pluginKeyName);
			} finally {
				block_callback.Dispose ();
			}
		}

		/// <summary>
		/// Unlike CheckReadinessOf, this returns its answer directly from the send rather than
		/// through a callback.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static bool LastKnownReadinessOf (this IRaveAuthenticationManager This, string pluginKeyName)
		{
			if (pluginKeyName is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (pluginKeyName));
			var nsstr_pluginKeyName = CoreFoundation.CFString.CreateNative (pluginKeyName);
			var retval = ApiDefinition.Messaging.bool_objc_msgSend_NativeHandle (This.Handle, Selector.GetHandle ("lastKnownReadinessOf:"), nsstr_pluginKeyName);
			CoreFoundation.CFString.ReleaseNative (nsstr_pluginKeyName);
			// The native result arrives as an integer: any nonzero value, for example 1, becomes
			// true, and 0 becomes false.
			return retval != 0;
		}

		/// <summary>
		/// Uses the RaveReadinessCallback trampolines rather than the completion ones, so the block
		/// carries the readiness callback's signature.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		unsafe public static void CheckReadinessOf (this IRaveAuthenticationManager This, string pluginKeyName, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDRaveReadinessCallback))] RaveReadinessCallback callback)
		{
			if (pluginKeyName is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (pluginKeyName));
			if (callback is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (callback));
			var nsstr_pluginKeyName = CoreFoundation.CFString.CreateNative (pluginKeyName);
			// The trampoline type here must match the delegate type, because CreateBlock builds
			// the block's invoke path from it.
			var block_callback = ObjCRuntime.Trampolines.SDRaveReadinessCallback.CreateBlock (callback);
			try {
				BlockLiteral *block_ptr_callback = &block_callback;
				ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_NativeHandle (This.Handle, Selector.GetHandle ("checkReadinessOf:callback:"), nsstr_pluginKeyName, (IntPtr) block_ptr_callback);
				CoreFoundation.CFString.ReleaseNative (nsstr_pluginKeyName);
			} finally {
				block_callback.Dispose ();
			}
		}

		/// <summary>
		/// Sends getCurrentTokenFrom: and converts the returned native string to a managed string
		/// with CFString.FromHandle. A nil result comes back as null.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static string? GetCurrentTokenFrom (this IRaveAuthenticationManager This, string pluginKeyName)
		{
			if (pluginKeyName is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (pluginKeyName));
			var nsstr_pluginKeyName = CoreFoundation.CFString.CreateNative (pluginKeyName);
			var retval = CoreFoundation.CFString.FromHandle (ApiDefinition.Messaging.NativeHandle_objc_msgSend_NativeHandle (This.Handle, Selector.GetHandle ("getCurrentTokenFrom:"), nsstr_pluginKeyName));
			CoreFoundation.CFString.ReleaseNative (nsstr_pluginKeyName);
			return retval;
		}

		/// <summary>
		/// This overload also selects a token type. The enum is cast to long and then to nint, so
		/// it travels as a pointer-sized integer. For example, an enum value of 2 is passed as the
		/// nint 2.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static string? GetCurrentTokenFrom (this IRaveAuthenticationManager This, string pluginKeyName, RaveConnectPluginTokenType tokenType)
		{
			if (pluginKeyName is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (pluginKeyName));
			var nsstr_pluginKeyName = CoreFoundation.CFString.CreateNative (pluginKeyName);
			// NativeHandle_IntPtr is chosen because the second argument is an integer, not an
			// object handle.
			var retval = CoreFoundation.CFString.FromHandle (ApiDefinition.Messaging.NativeHandle_objc_msgSend_NativeHandle_IntPtr (This.Handle, Selector.GetHandle ("getCurrentTokenFrom:tokenType:"), nsstr_pluginKeyName, (nint) (long) tokenType));
			CoreFoundation.CFString.ReleaseNative (nsstr_pluginKeyName);
			return retval;
		}

		/// <summary>
		/// Reports a plugin's connect state through RaveConnectStateCallback. FetchThirdPartyInfo
		/// uses the same callback type and trampoline.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		unsafe public static void FetchConnectStateOf (this IRaveAuthenticationManager This, string pluginKeyName, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDRaveConnectStateCallback))] RaveConnectStateCallback callback)
		{
			if (pluginKeyName is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (pluginKeyName));
			if (callback is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (callback));
			var nsstr_pluginKeyName = CoreFoundation.CFString.CreateNative (pluginKeyName);
			var block_callback = ObjCRuntime.Trampolines.SDRaveConnectStateCallback.CreateBlock (callback);
			try {
				BlockLiteral *block_ptr_callback = &block_callback;
				ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_NativeHandle (This.Handle, Selector.GetHandle ("fetchConnectStateOf:callback:"), nsstr_pluginKeyName, (IntPtr) block_ptr_callback);
				CoreFoundation.CFString.ReleaseNative (nsstr_pluginKeyName);
			} finally {
				block_callback.Dispose ();
			}
		}

		/// <summary>
		/// Takes no arguments, so the receiver handle and selector are all it sends, and there is
		/// nothing to convert or release.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void LogOut (this IRaveAuthenticationManager This)
		{
			ApiDefinition.Messaging.void_objc_msgSend (This.Handle, Selector.GetHandle ("logOut"));
		}

		/// <summary>
		/// Both strings are null-checked before either CFString is created, so a null token throws
		/// before there is anything to release. After the send, both are released in creation
		/// order.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void UseTokenForRaveUpgradeWith (this IRaveAuthenticationManager This, string pluginKeyName, string token)
		{
			if (pluginKeyName is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (pluginKeyName));
			if (token is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (token));
			var nsstr_pluginKeyName = CoreFoundation.CFString.CreateNative (pluginKeyName);
			var nsstr_token = CoreFoundation.CFString.CreateNative (token);
			ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_NativeHandle (This.Handle, Selector.GetHandle ("useTokenForRaveUpgradeWith:token:"), nsstr_pluginKeyName, nsstr_token);
			CoreFoundation.CFString.ReleaseNative (nsstr_pluginKeyName);
			CoreFoundation.CFString.ReleaseNative (nsstr_token);
		}

		/// <summary>
		/// Default setters pass only the policy's handle. GetNonNullHandle throws
		/// ArgumentNullException for a null policy, and nothing is released afterwards.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void SetDefaultDisconnectPolicy (this IRaveAuthenticationManager This, RaveDisconnectPolicy policy)
		{
			var nsstr_policy = policy.GetNonNullHandle (nameof (policy));
			ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (This.Handle, Selector.GetHandle ("setDefaultDisconnectPolicy:"), nsstr_policy);
		}

		/// <summary>
		/// Per-plugin setter: the policy handle is taken before the CFString is created, so a null
		/// policy throws before there is a string to release.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void SetDisconnectPolicyFor (this IRaveAuthenticationManager This, string pluginKeyName, RaveDisconnectPolicy policy)
		{
			if (pluginKeyName is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (pluginKeyName));
			var nsstr_policy = policy.GetNonNullHandle (nameof (policy));
			var nsstr_pluginKeyName = CoreFoundation.CFString.CreateNative (pluginKeyName);
			// The key string comes first and the policy handle second, matching
			// setDisconnectPolicyFor:policy:.
			ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_NativeHandle (This.Handle, Selector.GetHandle ("setDisconnectPolicyFor:policy:"), nsstr_pluginKeyName, nsstr_policy);
			CoreFoundation.CFString.ReleaseNative (nsstr_pluginKeyName);
		}

		/// <summary>
		/// Same shape as SetDefaultDisconnectPolicy, for a conflict resolution policy object.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void SetDefaultConflictResolutionPolicy (this IRaveAuthenticationManager This, RaveConflictResolutionPolicy policy)
		{
			var nsstr_policy = policy.GetNonNullHandle (nameof (policy));
			ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (This.Handle, Selector.GetHandle ("setDefaultConflictResolutionPolicy:"), nsstr_policy);
		}

		/// <summary>
		/// Same order of checks as SetDisconnectPolicyFor: key, then policy, then string creation.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void SetConflictResolutionPolicyFor (this IRaveAuthenticationManager This, string pluginKeyName, RaveConflictResolutionPolicy policy)
		{
			if (pluginKeyName is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (pluginKeyName));
			var nsstr_policy = policy.GetNonNullHandle (nameof (policy));
			var nsstr_pluginKeyName = CoreFoundation.CFString.CreateNative (pluginKeyName);
			ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_NativeHandle (This.Handle, Selector.GetHandle ("setConflictResolutionPolicyFor:policy:"), nsstr_pluginKeyName, nsstr_policy);
			CoreFoundation.CFString.ReleaseNative (nsstr_pluginKeyName);
		}

		/// <summary>
		/// Same shape as SetDefaultDisconnectPolicy, for an invalid token policy object.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void SetDefaultInvalidTokenPolicy (this IRaveAuthenticationManager This, RaveInvalidTokenPolicy policy)
		{
			var nsstr_policy = policy.GetNonNullHandle (nameof (policy));
			ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (This.Handle, Selector.GetHandle ("setDefaultInvalidTokenPolicy:"), nsstr_policy);
		}

		/// <summary>
		/// Per-plugin form of SetDefaultInvalidTokenPolicy, with the same check order as the other
		/// per-plugin setters.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void SetInvalidTokenPolicyFor (this IRaveAuthenticationManager This, string pluginKeyName, RaveInvalidTokenPolicy policy)
		{
			if (pluginKeyName is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (pluginKeyName));
			var nsstr_policy = policy.GetNonNullHandle (nameof (policy));
			var nsstr_pluginKeyName = CoreFoundation.CFString.CreateNative (pluginKeyName);
			ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_NativeHandle (This.Handle, Selector.GetHandle ("setInvalidTokenPolicyFor:policy:"), nsstr_pluginKeyName, nsstr_policy);
			CoreFoundation.CFString.ReleaseNative (nsstr_pluginKeyName);
		}

		/// <summary>
		/// Same shape as SetDefaultDisconnectPolicy, for a token import policy object.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void SetDefaultTokenImportPolicy (this IRaveAuthenticationManager This, RaveTokenImportPolicy policy)
		{
			var nsstr_policy = policy.GetNonNullHandle (nameof (policy));
			ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (This.Handle, Selector.GetHandle ("setDefaultTokenImportPolicy:"), nsstr_policy);
		}

		/// <summary>
		/// Per-plugin form of SetDefaultTokenImportPolicy. The policy handle is fetched before the
		/// CFString, as in the other per-plugin setters.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void SetTokenImportPolicyFor (this IRaveAuthenticationManager This, string pluginKeyName, RaveTokenImportPolicy policy)
		{
			if (pluginKeyName is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (pluginKeyName));
			var nsstr_policy = policy.GetNonNullHandle (nameof (policy));
			var nsstr_pluginKeyName = CoreFoundation.CFString.CreateNative (pluginKeyName);
			ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_NativeHandle (This.Handle, Selector.GetHandle ("setTokenImportPolicyFor:policy:"), nsstr_pluginKeyName, nsstr_policy);
			CoreFoundation.CFString.ReleaseNative (nsstr_pluginKeyName);
		}

		/// <summary>
		/// Takes a source string rather than a plugin key, but otherwise marshals like
		/// FetchConnectStateOf, including the connect state callback type.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		unsafe public static void FetchThirdPartyInfo (this IRaveAuthenticationManager This, string source, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDRaveConnectStateCallback))] RaveConnectStateCallback callback)
		{
			if (source is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (source));
			if (callback is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (callback));
			var nsstr_source = CoreFoundation.CFString.CreateNative (source);
			var block_callback = ObjCRuntime.Trampolines.SDRaveConnectStateCallback.CreateBlock (callback);
			try {
				BlockLiteral *block_ptr_callback = &block_callback;
				ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_NativeHandle (This.Handle, Selector.GetHandle ("fetchThirdPartyInfo:callback:"), nsstr_source, (IntPtr) block_ptr_callback);
				CoreFoundation.CFString.ReleaseNative (nsstr_source);
			} finally {
				block_callback.Dispose ();
			}
		}

		/// <summary>
		/// Sends connectPlugins with no arguments. ArrayFromHandle wraps each element typed only as
		/// NSObject, and a nil array yields null.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static NSObject? []? GetConnectPlugins (this IRaveAuthenticationManager This)
		{
			return CoreFoundation.CFArray.ArrayFromHandle<Foundation.NSObject> (ApiDefinition.Messaging.NativeHandle_objc_msgSend (This.Handle, Selector.GetHandle ("connectPlugins")));
		}
	}
}
