/*
 * Exposes the native FBSDKSettings class-level configuration to managed code as static methods and
 * static properties. Every static member sends its message to class_ptr, the class object itself,
 * so those members never check IsDirectBinding and need no instance. Strings cross as native
 * strings created just before the send and released just after it. String arrays become NSArray
 * objects that are disposed after the call, and booleans travel as a byte. Getters ask the native
 * side on each access; nothing is cached on the managed side.
 */
using CoreFoundation;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Foundation;
using ObjCRuntime;
using UIKit;
using CoreGraphics;
using Photos; 

namespace Facebook.CoreKit {
	[global::Foundation.Register ("FBSDKSettings", true)]
	public unsafe class FBSDKSettings : NSObject {
		/// <summary>
		/// Looked up once by Objective-C class name; every static member sends to it, and
		/// ClassHandle returns it.
		/// </summary>
		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		static readonly global::ObjCRuntime.NativeHandle class_ptr = global::ObjCRuntime.Class.GetHandle ("FBSDKSettings");

		public override global::ObjCRuntime.NativeHandle ClassHandle { get { return class_ptr; } }

		/// <summary>
		/// Neither constructor sends an init. Each one only wraps, and sets IsDirectBinding from
		/// whether the runtime type shares the messaging helpers' assembly.
		/// </summary>
		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)][global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected FBSDKSettings (global::Foundation.NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
		}

		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected internal FBSDKSettings (global::ObjCRuntime.NativeHandle handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
		}

		[global::Foundation.Export ("disableLoggingBehavior:")]
		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public static void DisableLoggingBehavior (string loggingBehavior)
		{
			// Null is rejected before a native string is created. The string is then created,
			// passed as the single argument and released, so the native side must keep its own
			// reference if it needs the value later.
			if (loggingBehavior == null)
				throw new ArgumentNullException (nameof (loggingBehavior));
			var arg_ptr_loggingBehavior = CFString.CreateNative (loggingBehavior);
			global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (class_ptr, global::ObjCRuntime.Selector.GetHandle ("disableLoggingBehavior:"), arg_ptr_loggingBehavior);
			CFString.ReleaseNative (arg_ptr_loggingBehavior);
		}

		[global::Foundation.Export ("enableLoggingBehavior:")]
		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public static void EnableLoggingBehavior (string loggingBehavior)
		{
			// Mirrors DisableLoggingBehavior with the enable selector: the same null check and the
			// same create, send and release order.
			if (loggingBehavior == null)
				throw new ArgumentNullException (nameof (loggingBehavior));
			var arg_ptr_loggingBehavior = CFString.CreateNative (loggingBehavior);
			global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (class_ptr, global::ObjCRuntime.Selector.GetHandle ("enableLoggingBehavior:"), arg_ptr_loggingBehavior);
			CFString.ReleaseNative (arg_ptr_loggingBehavior);
		}

		[global::Foundation.Export ("isAdvertiserTrackingEnabled")]
		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public static bool IsAdvertiserTrackingEnabled ()
		{
			// The native BOOL comes back as a byte, and any non-zero value reads as true.
			return global::ApiDefinition.Messaging.bool_objc_msgSend (class_ptr, global::ObjCRuntime.Selector.GetHandle ("isAdvertiserTrackingEnabled")) != 0;
		}

		[global::Foundation.Export ("setDataProcessingOptions:")]
		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public static void SetDataProcessingOptions (string[] options)
		{
			// A null array is allowed: nsa_options stays null, its GetHandle extension yields a
			// zero handle, and the native method gets nil. Otherwise each string becomes one
			// element, so a two-string array becomes a two-element NSArray.
			var nsa_options = options is null ? null : NSArray.FromStrings (options);
			global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (class_ptr, global::ObjCRuntime.Selector.GetHandle ("setDataProcessingOptions:"), nsa_options.GetHandle ());
			// Disposed only when this method created it, and only after the native call has
			// returned, so the array stays valid during the send.
			if (nsa_options is not null)
				nsa_options.Dispose ();
		}

		[global::Foundation.Export ("setDataProcessingOptions:country:state:")]
		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public static void SetDataProcessingOptions (string[] options, int country, int state)
		{
			// Builds the array the same way as the one-argument overload. country and state are
			// passed unchanged as 32-bit integers, with no range check here.
			var nsa_options = options is null ? null : NSArray.FromStrings (options);
			global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_int_int (class_ptr, global::ObjCRuntime.Selector.GetHandle ("setDataProcessingOptions:country:state:"), nsa_options.GetHandle (), country, state);
			if (nsa_options is not null)
				nsa_options.Dispose ();
		}

		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public static bool AdvertiserIDCollectionEnabled {
			[global::Foundation.Export ("isAdvertiserIDCollectionEnabled")]
			get {
				return global::ApiDefinition.Messaging.bool_objc_msgSend (class_ptr, global::ObjCRuntime.Selector.GetHandle ("isAdvertiserIDCollectionEnabled")) != 0;
			}
			[global::Foundation.Export ("setAdvertiserIDCollectionEnabled:")]
			set {
				// Sends true as 1 and false as 0, matching the getter, which treats any non-zero
				// byte as true.
				global::ApiDefinition.Messaging.void_objc_msgSend_bool (class_ptr, global::ObjCRuntime.Selector.GetHandle ("setAdvertiserIDCollectionEnabled:"), value ? (byte) 1 : (byte) 0);
			}
		}

		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public static string AppID {
			[global::Foundation.Export ("appID")]
			get {
				return CFString.FromHandle (global::ApiDefinition.Messaging.NativeHandle_objc_msgSend (class_ptr, global::ObjCRuntime.Selector.GetHandle ("appID")));
			}
			[global::Foundation.Export ("setAppID:")]
			set {
				// Unlike the logging methods, this setter has no managed null check: value goes
				// straight to CreateNative, and the native string is released once the send
				// returns.
				var arg_ptr_value = CFString.CreateNative (value);
				global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (class_ptr, global::ObjCRuntime.Selector.GetHandle ("setAppID:"), arg_ptr_value);
				CFString.ReleaseNative (arg_ptr_value);
			}
		}

		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public static string AppURLSchemeSuffix {
			[global::Foundation.Export ("appURLSchemeSuffix")]
			get {
				return CFString.FromHandle (global::ApiDefinition.Messaging.NativeHandle_objc_msgSend (class_ptr, global::ObjCRuntime.Selector.GetHandle ("appURLSchemeSuffix")));
			}
			[global::Foundation.Export ("setAppURLSchemeSuffix:")]
			set {
				// Uses the same create, send and release order as the AppID setter.
				var arg_ptr_value = CFString.CreateNative (value);
				global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (class_ptr, global::ObjCRuntime.Selector.GetHandle ("setAppURLSchemeSuffix:"), arg_ptr_value);
				CFString.ReleaseNative (arg_ptr_value);
			}
		}

		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public static bool AutoLogAppEventsEnabled {
			[global::Foundation.Export ("isAutoLogAppEventsEnabled")]
			get {
				// This and the other boolean settings below use the same byte conversion as
				// AdvertiserIDCollectionEnabled.
				return global::ApiDefinition.Messaging.bool_objc_msgSend (class_ptr, global::ObjCRuntime.Selector.GetHandle ("isAutoLogAppEventsEnabled")) != 0;
			}
			[global::Foundation.Export ("setAutoLogAppEventsEnabled:")]
			set {
				global::ApiDefinition.Messaging.void_objc_msgSend_bool (class_ptr, global::ObjCRuntime.Selector.GetHandle ("setAutoLogAppEventsEnabled:"), value ? (byte) 1 : (byte) 0);
			}
		}

		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public static string ClientToken {
			[global::Foundation.Export ("clientToken")]
			get {
				// Each read converts the returned native string into a new managed string; the
				// setter uses a temporary native string, as AppID does.
				return CFString.FromHandle (global::ApiDefinition.Messaging.NativeHandle_objc_msgSend (class_ptr, global::ObjCRuntime.Selector.GetHandle ("clientToken")));
			}
			[global::Foundation.Export ("setClientToken:")]
			set {
				var arg_ptr_value = CFString.CreateNative (value);
				global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (class_ptr, global::ObjCRuntime.Selector.GetHandle ("setClientToken:"), arg_ptr_value);
				CFString.ReleaseNative (arg_ptr_value);
			}
		}

		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public static bool CodelessDebugLogEnabled {
			[global::Foundation.Export ("isCodelessDebugLogEnabled")]
			get {
				// Both directions go through the byte conversion; the getter returns the native
				// value at the moment of the call.
				return global::ApiDefinition.Messaging.bool_objc_msgSend (class_ptr, global::ObjCRuntime.Selector.GetHandle ("isCodelessDebugLogEnabled")) != 0;
			}
			[global::Foundation.Export ("setCodelessDebugLogEnabled:")]
			set {
				global::ApiDefinition.Messaging.void_objc_msgSend_bool (class_ptr, global::ObjCRuntime.Selector.GetHandle ("setCodelessDebugLogEnabled:"), value ? (byte) 1 : (byte) 0);
			}
		}

		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public static string DefaultGraphAPIVersion {
			[global::Foundation.Export ("defaultGraphAPIVersion")]
			get {
				// Read-only: no setter is bound, so this value can only be read. It is separate
				// from GraphAPIVersion below, which uses the graphAPIVersion selectors.
				return CFString.FromHandle (global::ApiDefinition.Messaging.NativeHandle_objc_msgSend (class_ptr, global::ObjCRuntime.Selector.GetHandle ("defaultGraphAPIVersion")));
			}
		}

		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public static string DisplayName {
			[global::Foundation.Export ("displayName")]
			get {
				// The getter converts the returned native string; the setter creates and releases
				// a native string around the send, with no null check.
				return CFString.FromHandle (global::ApiDefinition.Messaging.NativeHandle_objc_msgSend (class_ptr, global::ObjCRuntime.Selector.GetHandle ("displayName")));
			}
			[global::Foundation.Export ("setDisplayName:")]
			set {
				var arg_ptr_value = CFString.CreateNative (value);
				global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (class_ptr, global::ObjCRuntime.Selector.GetHandle ("setDisplayName:"), arg_ptr_value);
				CFString.ReleaseNative (arg_ptr_value);
			}
		}

		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public static string FacebookDomainPart {
			[global::Foundation.Export ("facebookDomainPart")]
			get {
				// Uses the same string round trip as DisplayName: read on every access, written
				// through a temporary native string.
				return CFString.FromHandle (global::ApiDefinition.Messaging.NativeHandle_objc_msgSend (class_ptr, global::ObjCRuntime.Selector.GetHandle ("facebookDomainPart")));
			}
			[global::Foundation.Export ("setFacebookDomainPart:")]
			set {
				var arg_ptr_value = CFString.CreateNative (value);
				global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (class_ptr, global::ObjCRuntime.Selector.GetHandle ("setFacebookDomainPart:"), arg_ptr_value);
				CFString.ReleaseNative (arg_ptr_value);
			}
		}

		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public static string GraphAPIVersion {
			[global::Foundation.Export ("graphAPIVersion")]
			get {
				// Reads and writes graphAPIVersion, which is separate from the read-only
				// defaultGraphAPIVersion above.
				return CFString.FromHandle (global::ApiDefinition.Messaging.NativeHandle_objc_msgSend (class_ptr, global::ObjCRuntime.Selector.GetHandle ("graphAPIVersion")));
			}
			[global::Foundation.Export ("setGraphAPIVersion:")]
			set {
				var arg_ptr_value = CFString.CreateNative (value);
				global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (class_ptr, global::ObjCRuntime.Selector.GetHandle ("setGraphAPIVersion:"), arg_ptr_value);
				CFString.ReleaseNative (arg_ptr_value);
			}
		}

		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public static bool GraphErrorRecoveryEnabled {
			[global::Foundation.Export ("isGraphErrorRecoveryEnabled")]
			get {
				// Uses the same byte conversion as the other boolean settings.
				return global::ApiDefinition.Messaging.bool_objc_msgSend (class_ptr, global::ObjCRuntime.Selector.GetHandle ("isGraphErrorRecoveryEnabled")) != 0;
			}
			[global::Foundation.Export ("setGraphErrorRecoveryEnabled:")]
			set {
				global::ApiDefinition.Messaging.void_objc_msgSend_bool (class_ptr, global::ObjCRuntime.Selector.GetHandle ("setGraphErrorRecoveryEnabled:"), value ? (byte) 1 : (byte) 0);
			}
		}

		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public static NFloat JPEGCompressionQuality {
			[global::Foundation.Export ("JPEGCompressionQuality")]
			get {
				// NFloat has the width of the native CGFloat, so the value passes without
				// conversion; no range is checked on the managed side.
				return global::ApiDefinition.Messaging.nfloat_objc_msgSend (class_ptr, global::ObjCRuntime.Selector.GetHandle ("JPEGCompressionQuality"));
			}
			[global::Foundation.Export ("setJPEGCompressionQuality:")]
			set {
				global::ApiDefinition.Messaging.void_objc_msgSend_nfloat (class_ptr, global::ObjCRuntime.Selector.GetHandle ("setJPEGCompressionQuality:"), value);
			}
		}

		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public static NSSet<NSString> LoggingBehaviors {
			[global::Foundation.Export ("loggingBehaviors", ArgumentSemantic.Copy)]
			get {
				// Wraps the returned handle as a typed NSSet<NSString>; a nil result comes back as
				// null.
				return global::ObjCRuntime.Runtime.GetNSObject<NSSet<NSString>> (global::ApiDefinition.Messaging.NativeHandle_objc_msgSend (class_ptr, global::ObjCRuntime.Selector.GetHandle ("loggingBehaviors")));
			}
			[global::Foundation.Export ("setLoggingBehaviors:", ArgumentSemantic.Copy)]
			set {
				// GetNonNullHandle throws ArgumentNullException for null, so callers must pass a
				// set, though it may be empty. The handle is not released here, because the
				// managed NSSet still owns it.
				var arg_ptr_value = value.GetNonNullHandle (nameof (value));
				global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (class_ptr, global::ObjCRuntime.Selector.GetHandle ("setLoggingBehaviors:"), arg_ptr_value);
			}
		}

		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public static bool SKAdNetworkReportEnabled {
			[global::Foundation.Export ("isSKAdNetworkReportEnabled")]
			get {
				// Any non-zero byte from the native getter reads as true.
				return global::ApiDefinition.Messaging.bool_objc_msgSend (class_ptr, global::ObjCRuntime.Selector.GetHandle ("isSKAdNetworkReportEnabled")) != 0;
			}
			[global::Foundation.Export ("setSKAdNetworkReportEnabled:")]
			set {
				global::ApiDefinition.Messaging.void_objc_msgSend_bool (class_ptr, global::ObjCRuntime.Selector.GetHandle ("setSKAdNetworkReportEnabled:"), value ? (byte) 1 : (byte) 0);
			}
		}

		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public static string SdkVersion {
			[global::Foundation.Export ("sdkVersion")]
			get {
				// Read-only, like DefaultGraphAPIVersion; each access converts the native string
				// into a new managed string.
				return CFString.FromHandle (global::ApiDefinition.Messaging.NativeHandle_objc_msgSend (class_ptr, global::ObjCRuntime.Selector.GetHandle ("sdkVersion")));
			}
		}

		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public static bool ShouldUseCachedValuesForExpensiveMetadata {
			[global::Foundation.Export ("shouldUseCachedValuesForExpensiveMetadata")]
			get {
				return global::ApiDefinition.Messaging.bool_objc_msgSend (class_ptr, global::ObjCRuntime.Selector.GetHandle ("shouldUseCachedValuesForExpensiveMetadata")) != 0;
			}
			[global::Foundation.Export ("setShouldUseCachedValuesForExpensiveMetadata:")]
			set {
				// Sends true as 1 and false as 0, like every other boolean setter in this class.
				global::ApiDefinition.Messaging.void_objc_msgSend_bool (class_ptr, global::ObjCRuntime.Selector.GetHandle ("setShouldUseCachedValuesForExpensiveMetadata:"), value ? (byte) 1 : (byte) 0);
			}
		}
	}
}
