/*
 * Publishes the SDK's logging-behavior names as NSString properties, read from symbols exported by
 * the app's own statically linked native code. Each property keeps a private static cache field.
 * Its getter fills that cache on the first read by looking up the symbol with
 * Dlfcn.GetStringConstant against the __Internal library handle, then returns the cached object.
 * The properties do not depend on one another, so they can be read in any order, and none is
 * fetched until it is first read.
 */
using CoreFoundation;
using Foundation;
using Facebook.CoreKit;
using ObjCRuntime;

namespace Facebook.CoreKit {
	public static class LoggingBehavior {
		[BindingImpl (BindingImplOptions.Optimizable)]
		static NSString _FBSDKLoggingBehaviorAccessTokens;
		[Field ("FBSDKLoggingBehaviorAccessTokens", "__Internal")]
		public static NSString FBSDKLoggingBehaviorAccessTokens {
			get {
				// The lookup runs only while the cache is null, so a null lookup result is not
				// kept and the next read repeats the search.
				if (_FBSDKLoggingBehaviorAccessTokens == null)
					_FBSDKLoggingBehaviorAccessTokens = Dlfcn.GetStringConstant (Libraries.__Internal.Handle, "FBSDKLoggingBehaviorAccessTokens");
				return _FBSDKLoggingBehaviorAccessTokens;
			}
		}

		[BindingImpl (BindingImplOptions.Optimizable)]
		static NSString _FBSDKLoggingBehaviorAppEvents;
		[Field ("FBSDKLoggingBehaviorAppEvents", "__Internal")]
		public static NSString FBSDKLoggingBehaviorAppEvents {
			get {
				// The string argument is the exported symbol name, spelled the same as in the
				// Field attribute above.
				if (_FBSDKLoggingBehaviorAppEvents == null)
					_FBSDKLoggingBehaviorAppEvents = Dlfcn.GetStringConstant (Libraries.__Internal.Handle, "FBSDKLoggingBehaviorAppEvents");
				return _FBSDKLoggingBehaviorAppEvents;
			}
		}

		[BindingImpl (BindingImplOptions.Optimizable)]
		static NSString _FBSDKLoggingBehaviorCacheErrors;
		[Field ("FBSDKLoggingBehaviorCacheErrors", "__Internal")]
		public static NSString FBSDKLoggingBehaviorCacheErrors {
			get {
				// Only the first successful read pays for the symbol search; later reads return
				// the stored NSString.
				if (_FBSDKLoggingBehaviorCacheErrors == null)
					_FBSDKLoggingBehaviorCacheErrors = Dlfcn.GetStringConstant (Libraries.__Internal.Handle, "FBSDKLoggingBehaviorCacheErrors");
				return _FBSDKLoggingBehaviorCacheErrors;
			}
		}

		[BindingImpl (BindingImplOptions.Optimizable)]
		static NSString _FBSDKLoggingBehaviorDeveloperErrors;
		[Field ("FBSDKLoggingBehaviorDeveloperErrors", "__Internal")]
		public static NSString FBSDKLoggingBehaviorDeveloperErrors {
			get {
				// The developer-errors name is resolved on its own, independent of every other
				// property here.
				if (_FBSDKLoggingBehaviorDeveloperErrors == null)
					_FBSDKLoggingBehaviorDeveloperErrors = Dlfcn.GetStringConstant (Libraries.__Internal.Handle, "FBSDKLoggingBehaviorDeveloperErrors");
				return _FBSDKLoggingBehaviorDeveloperErrors;
			}
		}

		[BindingImpl (BindingImplOptions.Optimizable)]
		static NSString _FBSDKLoggingBehaviorGraphAPIDebugInfo;
		[Field ("FBSDKLoggingBehaviorGraphAPIDebugInfo", "__Internal")]
		public static NSString FBSDKLoggingBehaviorGraphAPIDebugInfo {
			get {
				// Once resolved, every read returns the same cached instance.
				if (_FBSDKLoggingBehaviorGraphAPIDebugInfo == null)
					_FBSDKLoggingBehaviorGraphAPIDebugInfo = Dlfcn.GetStringConstant (Libraries.__Internal.Handle, "FBSDKLoggingBehaviorGraphAPIDebugInfo");
				return _FBSDKLoggingBehaviorGraphAPIDebugInfo;
			}
		}

		[BindingImpl (BindingImplOptions.Optimizable)]
		static NSString _FBSDKLoggingBehaviorGraphAPIDebugWarning;
		[Field ("FBSDKLoggingBehaviorGraphAPIDebugWarning", "__Internal")]
		public static NSString FBSDKLoggingBehaviorGraphAPIDebugWarning {
			get {
				// The warning-level name has its own cache field, separate from the debug-info one
				// above.
				if (_FBSDKLoggingBehaviorGraphAPIDebugWarning == null)
					_FBSDKLoggingBehaviorGraphAPIDebugWarning = Dlfcn.GetStringConstant (Libraries.__Internal.Handle, "FBSDKLoggingBehaviorGraphAPIDebugWarning");
				return _FBSDKLoggingBehaviorGraphAPIDebugWarning;
			}
		}

		[BindingImpl (BindingImplOptions.Optimizable)]
		static NSString _FBSDKLoggingBehaviorInformational;
		[Field ("FBSDKLoggingBehaviorInformational", "__Internal")]
		public static NSString FBSDKLoggingBehaviorInformational {
			get {
				// The lookup uses the same __Internal handle as the other properties, so the
				// symbol must be linked into the app binary itself.
				if (_FBSDKLoggingBehaviorInformational == null)
					_FBSDKLoggingBehaviorInformational = Dlfcn.GetStringConstant (Libraries.__Internal.Handle, "FBSDKLoggingBehaviorInformational");
				return _FBSDKLoggingBehaviorInformational;
			}
		}

		[BindingImpl (BindingImplOptions.Optimizable)]
		static NSString _FBSDKLoggingBehaviorNetworkRequests;
		[Field ("FBSDKLoggingBehaviorNetworkRequests", "__Internal")]
		public static NSString FBSDKLoggingBehaviorNetworkRequests {
			get {
				// A cached value is never cleared, so a lookup that succeeds once is not repeated
				// for the life of the process.
				if (_FBSDKLoggingBehaviorNetworkRequests == null)
					_FBSDKLoggingBehaviorNetworkRequests = Dlfcn.GetStringConstant (Libraries.__Internal.Handle, "FBSDKLoggingBehaviorNetworkRequests");
				return _FBSDKLoggingBehaviorNetworkRequests;
			}
		}

		[BindingImpl (BindingImplOptions.Optimizable)]
		static NSString _FBSDKLoggingBehaviorPerformanceCharacteristics;
		[Field ("FBSDKLoggingBehaviorPerformanceCharacteristics", "__Internal")]
		public static NSString FBSDKLoggingBehaviorPerformanceCharacteristics {
			get {
				// The getter follows the same check, fill and return order, with no other side
				// effects.
				if (_FBSDKLoggingBehaviorPerformanceCharacteristics == null)
					_FBSDKLoggingBehaviorPerformanceCharacteristics = Dlfcn.GetStringConstant (Libraries.__Internal.Handle, "FBSDKLoggingBehaviorPerformanceCharacteristics");
				return _FBSDKLoggingBehaviorPerformanceCharacteristics;
			}
		}

		[BindingImpl (BindingImplOptions.Optimizable)]
		static NSString _FBSDKLoggingBehaviorUIControlErrors;
		[Field ("FBSDKLoggingBehaviorUIControlErrors", "__Internal")]
		public static NSString FBSDKLoggingBehaviorUIControlErrors {
			get {
				// Last of the ten names; like the others it has no setter, so callers can only
				// read the value resolved from the native symbol.
				if (_FBSDKLoggingBehaviorUIControlErrors == null)
					_FBSDKLoggingBehaviorUIControlErrors = Dlfcn.GetStringConstant (Libraries.__Internal.Handle, "FBSDKLoggingBehaviorUIControlErrors");
				return _FBSDKLoggingBehaviorUIControlErrors;
			}
		}
	}
}
