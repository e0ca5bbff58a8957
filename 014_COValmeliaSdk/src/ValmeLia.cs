/*
 * Exposes a Java SDK entry class to .NET as static properties and methods that look up a JNI field
 * or method ID on first use, keep it in a static IntPtr, and then call into the Java class through
 * class_ref. The manager properties read Java static fields on every access and wrap the result as
 * a .NET interface. The boolean, string, Locale, Manager and Progress properties call Java static
 * getters. Operations that take strings or streams turn them into JNI local references, pass them
 * in a stack-allocated argument array, and delete them in finally blocks. The Login event connects
 * .NET handlers to the static SetLoginListener through one weakly held implementor per instance.
 */
using System;
using Android.Runtime;
using Java.Interop;
using System.IO;
using Android.App;
using Android.Content;
using Java.Lang;
using CO.Valmelia.Sdk.Core;
using CO.Valmelia.Sdk.Login;
using CO.Valmelia.Sdk.UI;
using CO.Valmelia.Sdk.Internal;

namespace CO.Valmelia.Sdk {
	/// <summary>
	/// This binds an existing Java class (DoNotGenerateAcw), so no Java wrapper type is generated
	/// for ValmeLia. Nearly every member is static and forwards to the Java class's static fields
	/// and methods.
	/// </summary>
	[global::Android.Runtime.RegisterAttribute ("co/valmelia/sdk/ValmeLia", DoNotGenerateAcw=true)]
	public class ValmeLia : global::Java.Lang.Object {
		/// <summary>
		/// Field IDs for the Java static manager fields, each zero until its property is first
		/// read. Only the ID is kept, never the field's value, so every read sees whatever object
		/// the Java field holds at that moment.
		/// </summary>
		static IntPtr achievementsManager_jfieldId;
		static IntPtr appDataKeysManager_jfieldId;
		static IntPtr authenticationManager_jfieldId;
		static IntPtr contactsManager_jfieldId;
		static IntPtr giftsManager_jfieldId;
		static IntPtr leaderboardsManager_jfieldId;
		static IntPtr promotionsManager_jfieldId;
		static IntPtr sharingManager_jfieldId;
		static IntPtr usersManager_jfieldId;

		/// <summary>
		/// Like the other eight manager properties, this resolves the field ID lazily and then, on
		/// every get, reads the static field and wraps the returned local reference.
		/// TransferLocalRef lets GetObject take over and release that local reference, so the
		/// getter does not delete it.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("achievementsManager")]
		public static global::CO.Valmelia.Sdk.Core.IRaveAchievementsManager AchievementsManager {
			get {
				// The type descriptor must match the Java field's declared type exactly. A
				// mismatch makes the lookup fail on the first read of this property, not when the
				// class is first used.
				if (achievementsManager_jfieldId == IntPtr.Zero)
					achievementsManager_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "achievementsManager", "Lco/valmelia/sdk/core/RaveAchievementsManager;");
				// If the Java field holds null, the JNI read yields a zero handle and GetObject
				// returns null, so callers must check the result before using it.
				return global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveAchievementsManager> (JNIEnv.GetStaticObjectField (class_ref, achievementsManager_jfieldId), JniHandleOwnership.TransferLocalRef);
			}
		}

		[global::Android.Runtime.RegisterAttribute ("appDataKeysManager")]
		public static global::CO.Valmelia.Sdk.Core.IRaveAppDataKeysManager AppDataKeysManager {
			get {
				if (appDataKeysManager_jfieldId == IntPtr.Zero)
					appDataKeysManager_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "appDataKeysManager", "Lco/valmelia/sdk/core/RaveAppDataKeysManager;");
				return global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveAppDataKeysManager> (JNIEnv.GetStaticObjectField (class_ref, appDataKeysManager_jfieldId), JniHandleOwnership.TransferLocalRef);
			}
		}

		[global::Android.Runtime.RegisterAttribute ("authenticationManager")]
		public static global::CO.Valmelia.Sdk.Core.IRaveAuthenticationManager AuthenticationManager {
			get {
				if (authenticationManager_jfieldId == IntPtr.Zero)
					authenticationManager_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "authenticationManager", "Lco/valmelia/sdk/core/RaveAuthenticationManager;");
				return global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveAuthenticationManager> (JNIEnv.GetStaticObjectField (class_ref, authenticationManager_jfieldId), JniHandleOwnership.TransferLocalRef);
			}
		}

		[global::Android.Runtime.RegisterAttribute ("contactsManager")]
		public static global::CO.Valmelia.Sdk.Core.IRaveContactsManager ContactsManager {
			get {
				if (contactsManager_jfieldId == IntPtr.Zero)
					contactsManager_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "contactsManager", "Lco/valmelia/sdk/core/RaveContactsManager;");
				return global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveContactsManager> (JNIEnv.GetStaticObjectField (class_ref, contactsManager_jfieldId), JniHandleOwnership.TransferLocalRef);
			}
		}

		[global::Android.Runtime.RegisterAttribute ("giftsManager")]
		public static global::CO.Valmelia.Sdk.Core.IRaveGiftsManager GiftsManager {
			get {
				if (giftsManager_jfieldId == IntPtr.Zero)
					giftsManager_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "giftsManager", "Lco/valmelia/sdk/core/RaveGiftsManager;");
				return global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveGiftsManager> (JNIEnv.GetStaticObjectField (class_ref, giftsManager_jfieldId), JniHandleOwnership.TransferLocalRef);
			}
		}

		[global::Android.Runtime.RegisterAttribute ("leaderboardsManager")]
		public static global::CO.Valmelia.Sdk.Core.IRaveLeaderboardsManager LeaderboardsManager {
			get {
				if (leaderboardsManager_jfieldId == IntPtr.Zero)
					leaderboardsManager_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "leaderboardsManager", "Lco/valmelia/sdk/core/RaveLeaderboardsManager;");
				return global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveLeaderboardsManager> (JNIEnv.GetStaticObjectField (class_ref, leaderboardsManager_jfieldId), JniHandleOwnership.TransferLocalRef);
			}
		}

		[global::Android.Runtime.RegisterAttribute ("promotionsManager")]
		public static global::CO.Valmelia.Sdk.Core.IRavePromotionsManager PromotionsManager {
			get {
				if (promotionsManager_jfieldId == IntPtr.Zero)
					promotionsManager_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "promotionsManager", "Lco/valmelia/sdk/core/RavePromotionsManager;");
				return global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRavePromotionsManager> (JNIEnv.GetStaticObjectField (class_ref, promotionsManager_jfieldId), JniHandleOwnership.TransferLocalRef);
			}
		}

		[global::Android.Runtime.RegisterAttribute ("sharingManager")]
		public static global::CO.Valmelia.Sdk.Core.IRaveSharingManager SharingManager {
			get {
				if (sharingManager_jfieldId == IntPtr.Zero)
					sharingManager_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "sharingManager", "Lco/valmelia/sdk/core/RaveSharingManager;");
				return global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveSharingManager> (JNIEnv.GetStaticObjectField (class_ref, sharingManager_jfieldId), JniHandleOwnership.TransferLocalRef);
			}
		}

		[global::Android.Runtime.RegisterAttribute ("usersManager")]
		public static global::CO.Valmelia.Sdk.Core.IRaveUsersManager UsersManager {
			get {
				if (usersManager_jfieldId == IntPtr.Zero)
					usersManager_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "usersManager", "Lco/valmelia/sdk/core/RaveUsersManager;");
				return global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveUsersManager> (JNIEnv.GetStaticObjectField (class_ref, usersManager_jfieldId), JniHandleOwnership.TransferLocalRef);
			}
		}
		
		/// <summary>
		/// Holds the global class reference that JNIEnv.FindClass fills on the first use of
		/// class_ref and returns on later calls. Every member of this type shares it.
		/// </summary>
		internal static IntPtr java_class_handle;
		/// <summary>
		/// Every lookup and call in this type goes through class_ref, so whichever member is
		/// touched first triggers the class lookup. If the Java class is missing, that member is
		/// the one that raises the error.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("co/valmelia/sdk/ValmeLia", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType report the Java class and managed type this binding
		/// stands for. Java.Lang.Object uses them to tell an exact ValmeLia apart from a managed
		/// subclass.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (ValmeLia); }
		}

		/// <summary>
		/// Used when an existing Java object is wrapped, for instance when GetObject produces a
		/// ValmeLia from a handle. transfer tells the base class whether to take over, copy or
		/// leave the incoming reference.
		/// </summary>
		protected ValmeLia (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_ctor;
		[global::Android.Runtime.RegisterAttribute (".ctor", "()V", "")]
		public ValmeLia () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The base constructor ran with a zero handle. A nonzero Handle here means this peer
			// was already bound to a Java object before the body ran, so creating a second Java
			// instance is skipped.
			if (Handle != IntPtr.Zero)
				return;

			const string __id = "()V";
			
			// For a managed subclass, the Java instance is created from the Java type registered
			// for GetType(). Java then sees the subclass's own class and overrides instead of
			// plain ValmeLia.
			if (GetType () != typeof (ValmeLia)) {
				SetHandle (
						JNIEnv.StartCreateInstance (GetType (), __id),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, __id);
				return;
			}

			// The constructor ID is cached only for the exact ValmeLia path. Subclasses resolve
			// their constructor through their own type instead.
			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
			// SetHandle binds this peer to the newly allocated Java object before
			// FinishCreateInstance runs the Java constructor. A callback made during construction
			// therefore already finds the managed peer.
			SetHandle (
					JNIEnv.StartCreateInstance (class_ref, id_ctor),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
		}

		/// <summary>
		/// DeviceId, SDKVersion and VolatileRaveId each call a Java static getter that returns
		/// String. JNIEnv.GetString converts the result to a .NET string and releases the local
		/// reference, and a Java null comes back as a .NET null.
		/// </summary>
		static IntPtr id_getDeviceId;
		public static unsafe string DeviceId {
			[global::Android.Runtime.RegisterAttribute ("getDeviceId", "()Ljava/lang/String;", "")]
			get {
				if (id_getDeviceId == IntPtr.Zero)
					id_getDeviceId = JNIEnv.GetStaticMethodID (class_ref, "getDeviceId", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getDeviceId), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// The boolean properties from IsAnonymous to IsPersonalized share one shape: resolve the
		/// method ID once, then call the Java getter on every read. No value is stored on the .NET
		/// side, so two reads in a row can differ.
		/// </summary>
		static IntPtr id_isAnonymous;
		public static unsafe bool IsAnonymous {
			[global::Android.Runtime.RegisterAttribute ("isAnonymous", "()Z", "")]
			get {
				if (id_isAnonymous == IntPtr.Zero)
					id_isAnonymous = JNIEnv.GetStaticMethodID (class_ref, "isAnonymous", "()Z");
				return JNIEnv.CallStaticBooleanMethod (class_ref, id_isAnonymous);
			}
		}

		static IntPtr id_isAuthenticated;
		public static unsafe bool IsAuthenticated {
			[global::Android.Runtime.RegisterAttribute ("isAuthenticated", "()Z", "")]
			get {
				if (id_isAuthenticated == IntPtr.Zero)
					id_isAuthenticated = JNIEnv.GetStaticMethodID (class_ref, "isAuthenticated", "()Z");
				return JNIEnv.CallStaticBooleanMethod (class_ref, id_isAuthenticated);
			}
		}

		static IntPtr id_isDebugMode;
		public static unsafe bool IsDebugMode {
			[global::Android.Runtime.RegisterAttribute ("isDebugMode", "()Z", "")]
			get {
				if (id_isDebugMode == IntPtr.Zero)
					id_isDebugMode = JNIEnv.GetStaticMethodID (class_ref, "isDebugMode", "()Z");
				return JNIEnv.CallStaticBooleanMethod (class_ref, id_isDebugMode);
			}
		}

		/// <summary>
		/// Nothing in this type records calls to InitializeRave. This property is the only view it
		/// offers of initialization state, and it asks the Java class each time.
		/// </summary>
		static IntPtr id_isInitialized;
		public static unsafe bool IsInitialized {
			[global::Android.Runtime.RegisterAttribute ("isInitialized", "()Z", "")]
			get {
				if (id_isInitialized == IntPtr.Zero)
					id_isInitialized = JNIEnv.GetStaticMethodID (class_ref, "isInitialized", "()Z");
				return JNIEnv.CallStaticBooleanMethod (class_ref, id_isInitialized);
			}
		}

		static IntPtr id_isLoggedIn;
		public static unsafe bool IsLoggedIn {
			[global::Android.Runtime.RegisterAttribute ("isLoggedIn", "()Z", "")]
			get {
				if (id_isLoggedIn == IntPtr.Zero)
					id_isLoggedIn = JNIEnv.GetStaticMethodID (class_ref, "isLoggedIn", "()Z");
				return JNIEnv.CallStaticBooleanMethod (class_ref, id_isLoggedIn);
			}
		}

		static IntPtr id_isLoggedInAsGuest;
		public static unsafe bool IsLoggedInAsGuest {
			[global::Android.Runtime.RegisterAttribute ("isLoggedInAsGuest", "()Z", "")]
			get {
				if (id_isLoggedInAsGuest == IntPtr.Zero)
					id_isLoggedInAsGuest = JNIEnv.GetStaticMethodID (class_ref, "isLoggedInAsGuest", "()Z");
				return JNIEnv.CallStaticBooleanMethod (class_ref, id_isLoggedInAsGuest);
			}
		}

		static IntPtr id_isNetworkAvailable;
		public static unsafe bool IsNetworkAvailable {
			[global::Android.Runtime.RegisterAttribute ("isNetworkAvailable", "()Z", "")]
			get {
				if (id_isNetworkAvailable == IntPtr.Zero)
					id_isNetworkAvailable = JNIEnv.GetStaticMethodID (class_ref, "isNetworkAvailable", "()Z");
				return JNIEnv.CallStaticBooleanMethod (class_ref, id_isNetworkAvailable);
			}
		}

		static IntPtr id_isOfflineMode;
		public static unsafe bool IsOfflineMode {
			[global::Android.Runtime.RegisterAttribute ("isOfflineMode", "()Z", "")]
			get {
				if (id_isOfflineMode == IntPtr.Zero)
					id_isOfflineMode = JNIEnv.GetStaticMethodID (class_ref, "isOfflineMode", "()Z");
				return JNIEnv.CallStaticBooleanMethod (class_ref, id_isOfflineMode);
			}
		}

		static IntPtr id_isPersonalized;
		public static unsafe bool IsPersonalized {
			[global::Android.Runtime.RegisterAttribute ("isPersonalized", "()Z", "")]
			get {
				if (id_isPersonalized == IntPtr.Zero)
					id_isPersonalized = JNIEnv.GetStaticMethodID (class_ref, "isPersonalized", "()Z");
				return JNIEnv.CallStaticBooleanMethod (class_ref, id_isPersonalized);
			}
		}

		static IntPtr id_getLocale;
		/// <summary>
		/// Locale, Manager and Progress wrap the returned local reference with GetObject. A Java
		/// null yields a .NET null, and GetObject may hand back an already-known peer instead of a
		/// new wrapper.
		/// </summary>
		public static unsafe global::CO.Valmelia.Sdk.Core.IRaveLocale Locale {
			[global::Android.Runtime.RegisterAttribute ("getLocale", "()Lco/valmelia/sdk/core/RaveLocale;", "")]
			get {
				if (id_getLocale == IntPtr.Zero)
					id_getLocale = JNIEnv.GetStaticMethodID (class_ref, "getLocale", "()Lco/valmelia/sdk/core/RaveLocale;");
				return global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveLocale> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getLocale), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getManager;
		public static unsafe global::CO.Valmelia.Sdk.Internal.RaveSystemManager Manager {
			[global::Android.Runtime.RegisterAttribute ("getManager", "()Lco/valmelia/sdk/internal/RaveSystemManager;", "")]
			get {
				if (id_getManager == IntPtr.Zero)
					id_getManager = JNIEnv.GetStaticMethodID (class_ref, "getManager", "()Lco/valmelia/sdk/internal/RaveSystemManager;");
				return global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveSystemManager> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getManager), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getProgress;
		public static unsafe global::CO.Valmelia.Sdk.UI.IRaveProgressDisplay Progress {
			[global::Android.Runtime.RegisterAttribute ("getProgress", "()Lco/valmelia/sdk/ui/RaveProgressDisplay;", "")]
			get {
				if (id_getProgress == IntPtr.Zero)
					id_getProgress = JNIEnv.GetStaticMethodID (class_ref, "getProgress", "()Lco/valmelia/sdk/ui/RaveProgressDisplay;");
				return global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.UI.IRaveProgressDisplay> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getProgress), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// The version string is fetched again on each access; only the method ID is kept between
		/// calls.
		/// </summary>
		static IntPtr id_getSDKVersion;
		public static unsafe string SDKVersion {
			[global::Android.Runtime.RegisterAttribute ("getSDKVersion", "()Ljava/lang/String;", "")]
			get {
				if (id_getSDKVersion == IntPtr.Zero)
					id_getSDKVersion = JNIEnv.GetStaticMethodID (class_ref, "getSDKVersion", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getSDKVersion), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getVolatileRaveId;
		public static unsafe string VolatileRaveId {
			[global::Android.Runtime.RegisterAttribute ("getVolatileRaveId", "()Ljava/lang/String;", "")]
			get {
				if (id_getVolatileRaveId == IntPtr.Zero)
					id_getVolatileRaveId = JNIEnv.GetStaticMethodID (class_ref, "getVolatileRaveId", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getVolatileRaveId), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// CheckReadinessOf, ConnectTo, DisconnectFrom and LoginWith each take a plugin key name
		/// and a listener, and their Java methods return void. The .NET call therefore gets no
		/// result back, and the listener is the only channel the signature offers for one.
		/// </summary>
		static IntPtr id_checkReadinessOf_Ljava_lang_String_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveReadinessListener_;
		[global::Android.Runtime.RegisterAttribute ("checkReadinessOf", "(Ljava/lang/String;Lco/valmelia/sdk/core/RaveAuthenticationManager$RaveReadinessListener;)V", "")]
		public static unsafe void CheckReadinessOf (string pluginKeyName, global::CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerRaveReadinessListener listener)
		{
			if (id_checkReadinessOf_Ljava_lang_String_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveReadinessListener_ == IntPtr.Zero)
				id_checkReadinessOf_Ljava_lang_String_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveReadinessListener_ = JNIEnv.GetStaticMethodID (class_ref, "checkReadinessOf", "(Ljava/lang/String;Lco/valmelia/sdk/core/RaveAuthenticationManager$RaveReadinessListener;)V");
			// NewString creates a JNI local reference for the key. A null key gives a zero handle,
			// which Java receives as null.
			IntPtr native_pluginKeyName = JNIEnv.NewString (pluginKeyName);
			try {
				// The argument array lives on the stack and is valid only for this call. Its order
				// must match the descriptor: string first, listener second.
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_pluginKeyName);
				// The listener is passed by its JNI handle, so a null listener arrives in Java as
				// null. It is not released here because that reference belongs to the listener's
				// peer, not to this method.
				__args [1] = new JValue (listener);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_checkReadinessOf_Ljava_lang_String_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveReadinessListener_, __args);
			} finally {
				// Deleting the local reference in finally frees it even when the Java call throws.
				// This keeps repeated calls on a long-lived thread from filling the JNI local
				// reference table.
				JNIEnv.DeleteLocalRef (native_pluginKeyName);
			}
		}

		static IntPtr id_connectTo_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_;
		[global::Android.Runtime.RegisterAttribute ("connectTo", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V", "")]
		public static unsafe void ConnectTo (string pluginKeyName, global::CO.Valmelia.Sdk.IRaveCompletionListener listener)
		{
			if (id_connectTo_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_connectTo_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ = JNIEnv.GetStaticMethodID (class_ref, "connectTo", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V");
			IntPtr native_pluginKeyName = JNIEnv.NewString (pluginKeyName);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_pluginKeyName);
				__args [1] = new JValue (listener);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_connectTo_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_pluginKeyName);
			}
		}

		static IntPtr id_disconnectFrom_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_;
		[global::Android.Runtime.RegisterAttribute ("disconnectFrom", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V", "")]
		public static unsafe void DisconnectFrom (string pluginKeyName, global::CO.Valmelia.Sdk.IRaveCompletionListener listener)
		{
			if (id_disconnectFrom_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_disconnectFrom_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ = JNIEnv.GetStaticMethodID (class_ref, "disconnectFrom", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V");
			IntPtr native_pluginKeyName = JNIEnv.NewString (pluginKeyName);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_pluginKeyName);
				__args [1] = new JValue (listener);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_disconnectFrom_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_pluginKeyName);
			}
		}

		static IntPtr id_initializeRave_Landroid_content_Context_;
		[global::Android.Runtime.RegisterAttribute ("initializeRave", "(Landroid/content/Context;)V", "")]
		public static unsafe void InitializeRave (global::Android.Content.Context context)
		{
			if (id_initializeRave_Landroid_content_Context_ == IntPtr.Zero)
				id_initializeRave_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "initializeRave", "(Landroid/content/Context;)V");
			// The Context goes in by its handle and is not released here, since this method
			// created no local reference for it; that is why there is no try/finally.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (context);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_initializeRave_Landroid_content_Context_, __args);
		}

		/// <summary>
		/// This overload has the same Java name as the one above but a different descriptor, so it
		/// needs its own cached ID; the two overloads never share one.
		/// </summary>
		static IntPtr id_initializeRave_Landroid_content_Context_Lco_valmelia_sdk_RaveCompletionListener_;
		[global::Android.Runtime.RegisterAttribute ("initializeRave", "(Landroid/content/Context;Lco/valmelia/sdk/RaveCompletionListener;)V", "")]
		public static unsafe void InitializeRave (global::Android.Content.Context context, global::CO.Valmelia.Sdk.IRaveCompletionListener listener)
		{
			if (id_initializeRave_Landroid_content_Context_Lco_valmelia_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_initializeRave_Landroid_content_Context_Lco_valmelia_sdk_RaveCompletionListener_ = JNIEnv.GetStaticMethodID (class_ref, "initializeRave", "(Landroid/content/Context;Lco/valmelia/sdk/RaveCompletionListener;)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (context);
			__args [1] = new JValue (listener);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_initializeRave_Landroid_content_Context_Lco_valmelia_sdk_RaveCompletionListener_, __args);
		}

		static IntPtr id_initializeRaveWithConfig_Landroid_content_Context_Ljava_io_InputStream_;
		[global::Android.Runtime.RegisterAttribute ("initializeRaveWithConfig", "(Landroid/content/Context;Ljava/io/InputStream;)V", "")]
		public static unsafe void InitializeRaveWithConfig (global::Android.Content.Context context, global::System.IO.Stream configStream)
		{
			if (id_initializeRaveWithConfig_Landroid_content_Context_Ljava_io_InputStream_ == IntPtr.Zero)
				id_initializeRaveWithConfig_Landroid_content_Context_Ljava_io_InputStream_ = JNIEnv.GetStaticMethodID (class_ref, "initializeRaveWithConfig", "(Landroid/content/Context;Ljava/io/InputStream;)V");
			// ToLocalJniHandle wraps the .NET Stream in a Java InputStream adapter and returns a
			// local reference to it. Java then reads the configuration through that adapter, which
			// pulls bytes from configStream.
			IntPtr native_configStream = global::Android.Runtime.InputStreamAdapter.ToLocalJniHandle (configStream);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (context);
				__args [1] = new JValue (native_configStream);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_initializeRaveWithConfig_Landroid_content_Context_Ljava_io_InputStream_, __args);
			} finally {
				// Only the adapter's local reference is freed, even if the Java call throws. This
				// method itself never disposes configStream.
				JNIEnv.DeleteLocalRef (native_configStream);
			}
		}

		/// <summary>
		/// This is the same call as the two-argument form with a listener appended. The array has
		/// three slots to match the three-parameter descriptor.
		/// </summary>
		static IntPtr id_initializeRaveWithConfig_Landroid_content_Context_Ljava_io_InputStream_Lco_valmelia_sdk_RaveCompletionListener_;
		[global::Android.Runtime.RegisterAttribute ("initializeRaveWithConfig", "(Landroid/content/Context;Ljava/io/InputStream;Lco/valmelia/sdk/RaveCompletionListener;)V", "")]
		public static unsafe void InitializeRaveWithConfig (global::Android.Content.Context context, global::System.IO.Stream configStream, global::CO.Valmelia.Sdk.IRaveCompletionListener listener)
		{
			if (id_initializeRaveWithConfig_Landroid_content_Context_Ljava_io_InputStream_Lco_valmelia_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_initializeRaveWithConfig_Landroid_content_Context_Ljava_io_InputStream_Lco_valmelia_sdk_RaveCompletionListener_ = JNIEnv.GetStaticMethodID (class_ref, "initializeRaveWithConfig", "(Landroid/content/Context;Ljava/io/InputStream;Lco/valmelia/sdk/RaveCompletionListener;)V");
			IntPtr native_configStream = global::Android.Runtime.InputStreamAdapter.ToLocalJniHandle (configStream);
			try {
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (context);
				__args [1] = new JValue (native_configStream);
				__args [2] = new JValue (listener);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_initializeRaveWithConfig_Landroid_content_Context_Ljava_io_InputStream_Lco_valmelia_sdk_RaveCompletionListener_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_configStream);
			}
		}

		/// <summary>
		/// IsPluginReady and IsProviderReady store the Java result in __ret before the finally
		/// block runs. The key's local reference is deleted after the call, and the value is still
		/// returned.
		/// </summary>
		static IntPtr id_isPluginReady_Ljava_lang_String_;
		[global::Android.Runtime.RegisterAttribute ("isPluginReady", "(Ljava/lang/String;)Z", "")]
		public static unsafe bool IsPluginReady (string pluginKeyName)
		{
			if (id_isPluginReady_Ljava_lang_String_ == IntPtr.Zero)
				id_isPluginReady_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "isPluginReady", "(Ljava/lang/String;)Z");
			IntPtr native_pluginKeyName = JNIEnv.NewString (pluginKeyName);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_pluginKeyName);
				bool __ret = JNIEnv.CallStaticBooleanMethod  (class_ref, id_isPluginReady_Ljava_lang_String_, __args);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_pluginKeyName);
			}
		}

		static IntPtr id_isProviderReady_Ljava_lang_String_;
		[global::Android.Runtime.RegisterAttribute ("isProviderReady", "(Ljava/lang/String;)Z", "")]
		public static unsafe bool IsProviderReady (string pluginKeyName)
		{
			if (id_isProviderReady_Ljava_lang_String_ == IntPtr.Zero)
				id_isProviderReady_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "isProviderReady", "(Ljava/lang/String;)Z");
			IntPtr native_pluginKeyName = JNIEnv.NewString (pluginKeyName);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_pluginKeyName);
				bool __ret = JNIEnv.CallStaticBooleanMethod  (class_ref, id_isProviderReady_Ljava_lang_String_, __args);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_pluginKeyName);
			}
		}

		/// <summary>
		/// Both LogOut overloads map to one Java name. The parameterless one passes no argument
		/// array, which matches the ()V descriptor.
		/// </summary>
		static IntPtr id_logOut;
		[global::Android.Runtime.RegisterAttribute ("logOut", "()V", "")]
		public static unsafe void LogOut ()
		{
			if (id_logOut == IntPtr.Zero)
				id_logOut = JNIEnv.GetStaticMethodID (class_ref, "logOut", "()V");
			JNIEnv.CallStaticVoidMethod  (class_ref, id_logOut);
		}

		static IntPtr id_logOut_Lco_valmelia_sdk_RaveCompletionListener_;
		[global::Android.Runtime.RegisterAttribute ("logOut", "(Lco/valmelia/sdk/RaveCompletionListener;)V", "")]
		public static unsafe void LogOut (global::CO.Valmelia.Sdk.IRaveCompletionListener listener)
		{
			if (id_logOut_Lco_valmelia_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_logOut_Lco_valmelia_sdk_RaveCompletionListener_ = JNIEnv.GetStaticMethodID (class_ref, "logOut", "(Lco/valmelia/sdk/RaveCompletionListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (listener);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_logOut_Lco_valmelia_sdk_RaveCompletionListener_, __args);
		}

		/// <summary>
		/// LoginAsGuest takes only a listener and no key string. It creates no local reference, so
		/// it needs no try/finally, unlike LoginWith.
		/// </summary>
		static IntPtr id_loginAsGuest_Lco_valmelia_sdk_RaveCompletionListener_;
		[global::Android.Runtime.RegisterAttribute ("loginAsGuest", "(Lco/valmelia/sdk/RaveCompletionListener;)V", "")]
		public static unsafe void LoginAsGuest (global::CO.Valmelia.Sdk.IRaveCompletionListener listener)
		{
			if (id_loginAsGuest_Lco_valmelia_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_loginAsGuest_Lco_valmelia_sdk_RaveCompletionListener_ = JNIEnv.GetStaticMethodID (class_ref, "loginAsGuest", "(Lco/valmelia/sdk/RaveCompletionListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (listener);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_loginAsGuest_Lco_valmelia_sdk_RaveCompletionListener_, __args);
		}

		/// <summary>
		/// LoginWith uses the same string-plus-listener pattern as ConnectTo. The pluginKeyName
		/// reference is freed whether or not Java throws.
		/// </summary>
		static IntPtr id_loginWith_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_;
		[global::Android.Runtime.RegisterAttribute ("loginWith", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V", "")]
		public static unsafe void LoginWith (string pluginKeyName, global::CO.Valmelia.Sdk.IRaveCompletionListener listener)
		{
			if (id_loginWith_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_loginWith_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ = JNIEnv.GetStaticMethodID (class_ref, "loginWith", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V");
			IntPtr native_pluginKeyName = JNIEnv.NewString (pluginKeyName);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_pluginKeyName);
				__args [1] = new JValue (listener);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_loginWith_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_pluginKeyName);
			}
		}

		/// <summary>
		/// OnStart and the OnStop overloads only forward to Java; nothing here hooks them to an
		/// activity. Java hears about lifecycle changes only when the app calls them itself.
		/// </summary>
		static IntPtr id_onStart_Landroid_app_Activity_;
		[global::Android.Runtime.RegisterAttribute ("onStart", "(Landroid/app/Activity;)V", "")]
		public static unsafe void OnStart (global::Android.App.Activity activity)
		{
			if (id_onStart_Landroid_app_Activity_ == IntPtr.Zero)
				id_onStart_Landroid_app_Activity_ = JNIEnv.GetStaticMethodID (class_ref, "onStart", "(Landroid/app/Activity;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (activity);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_onStart_Landroid_app_Activity_, __args);
		}

		/// <summary>
		/// The parameterless OnStop and the Activity overload are separate Java methods with
		/// separate cached IDs. Which one runs depends only on the overload the caller picks.
		/// </summary>
		static IntPtr id_onStop;
		[global::Android.Runtime.RegisterAttribute ("onStop", "()V", "")]
		public static unsafe void OnStop ()
		{
			if (id_onStop == IntPtr.Zero)
				id_onStop = JNIEnv.GetStaticMethodID (class_ref, "onStop", "()V");
			JNIEnv.CallStaticVoidMethod  (class_ref, id_onStop);
		}

		static IntPtr id_onStop_Landroid_app_Activity_;
		[global::Android.Runtime.RegisterAttribute ("onStop", "(Landroid/app/Activity;)V", "")]
		public static unsafe void OnStop (global::Android.App.Activity activity)
		{
			if (id_onStop_Landroid_app_Activity_ == IntPtr.Zero)
				id_onStop_Landroid_app_Activity_ = JNIEnv.GetStaticMethodID (class_ref, "onStop", "(Landroid/app/Activity;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (activity);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_onStop_Landroid_app_Activity_, __args);
		}

		/// <summary>
		/// The Login event calls this as well: it passes an implementor on the first add and null
		/// once its handlers are empty. Direct calls and the event therefore act on the same
		/// Java-side setting.
		/// </summary>
		static IntPtr id_setLoginListener_Lco_valmelia_sdk_login_RaveLoginStatusListener_;
		[global::Android.Runtime.RegisterAttribute ("setLoginListener", "(Lco/valmelia/sdk/login/RaveLoginStatusListener;)V", "")]
		public static unsafe void SetLoginListener (global::CO.Valmelia.Sdk.Login.IRaveLoginStatusListener loginListener)
		{
			if (id_setLoginListener_Lco_valmelia_sdk_login_RaveLoginStatusListener_ == IntPtr.Zero)
				id_setLoginListener_Lco_valmelia_sdk_login_RaveLoginStatusListener_ = JNIEnv.GetStaticMethodID (class_ref, "setLoginListener", "(Lco/valmelia/sdk/login/RaveLoginStatusListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (loginListener);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_setLoginListener_Lco_valmelia_sdk_login_RaveLoginStatusListener_, __args);
		}

		/// <summary>
		/// Holds the implementor weakly, so this instance does not keep it alive. The add path
		/// reuses it while it is still reachable and otherwise creates and registers a new one.
		/// </summary>
		WeakReference weak_implementor_SetLoginListener;

		/// <summary>
		/// Although this is an instance event, every add and remove goes through the static
		/// SetLoginListener. All ValmeLia instances therefore feed one Java-side registration, and
		/// the last listener passed there is the one the Java class holds. Handlers from one
		/// instance share that slot with handlers from any other instance and with direct
		/// SetLoginListener calls.
		/// </summary>
		public event EventHandler<CO.Valmelia.Sdk.Login.RaveLoginStatusEventArgs> Login {
			// If the weak reference still resolves, AddEventHandler subscribes value to that
			// implementor. Otherwise it creates one through the factory, passes it to
			// SetLoginListener and stores it in the weak reference. For example, two adds in a row
			// register once, and the single implementor then carries both handlers.
			add {
				Java.Interop.EventHelper.AddEventHandler<CO.Valmelia.Sdk.Login.IRaveLoginStatusListener, CO.Valmelia.Sdk.Login.IRaveLoginStatusListenerImplementor>(
						ref weak_implementor_SetLoginListener,
						__CreateIRaveLoginStatusListenerImplementor,
						SetLoginListener,
						(CO.Valmelia.Sdk.Login.IRaveLoginStatusListenerImplementor __h) => __h.Handler += value);
			}
			// RemoveEventHandler unsubscribes value. If __IsEmpty then reports no handlers left,
			// it calls SetLoginListener(null). For example, after two adds and one remove the Java
			// listener stays set, and the second remove clears it.
			remove {
				Java.Interop.EventHelper.RemoveEventHandler<CO.Valmelia.Sdk.Login.IRaveLoginStatusListener, CO.Valmelia.Sdk.Login.IRaveLoginStatusListenerImplementor>(
						ref weak_implementor_SetLoginListener,
						CO.Valmelia.Sdk.Login.IRaveLoginStatusListenerImplementor.__IsEmpty,
						__v => SetLoginListener (null),
						(CO.Valmelia.Sdk.Login.IRaveLoginStatusListenerImplementor __h) => __h.Handler -= value);
			}
		}

		/// <summary>
		/// The implementor is built with this instance as its sender. The handler therefore sees
		/// the ValmeLia instance whose Login event was used, even though the Java registration is
		/// static.
		/// </summary>
		CO.Valmelia.Sdk.Login.IRaveLoginStatusListenerImplementor __CreateIRaveLoginStatusListenerImplementor ()
		{
			return new CO.Valmelia.Sdk.Login.IRaveLoginStatusListenerImplementor (this);
		}

		/// <summary>
		/// SetMergePolicy and SetRootViewSource pass their object by handle with no try/finally,
		/// since they create no local reference. A null argument is forwarded to Java as null.
		/// </summary>
		static IntPtr id_setMergePolicy_Lco_valmelia_sdk_core_RaveMergePolicy_;
		[global::Android.Runtime.RegisterAttribute ("setMergePolicy", "(Lco/valmelia/sdk/core/RaveMergePolicy;)V", "")]
		public static unsafe void SetMergePolicy (global::CO.Valmelia.Sdk.Core.IRaveMergePolicy mergePolicy)
		{
			if (id_setMergePolicy_Lco_valmelia_sdk_core_RaveMergePolicy_ == IntPtr.Zero)
				id_setMergePolicy_Lco_valmelia_sdk_core_RaveMergePolicy_ = JNIEnv.GetStaticMethodID (class_ref, "setMergePolicy", "(Lco/valmelia/sdk/core/RaveMergePolicy;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (mergePolicy);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_setMergePolicy_Lco_valmelia_sdk_core_RaveMergePolicy_, __args);
		}

		static IntPtr id_setRootViewSource_Lco_valmelia_sdk_RaveRootViewSource_;
		[global::Android.Runtime.RegisterAttribute ("setRootViewSource", "(Lco/valmelia/sdk/RaveRootViewSource;)V", "")]
		public static unsafe void SetRootViewSource (global::CO.Valmelia.Sdk.IRaveRootViewSource source)
		{
			if (id_setRootViewSource_Lco_valmelia_sdk_RaveRootViewSource_ == IntPtr.Zero)
				id_setRootViewSource_Lco_valmelia_sdk_RaveRootViewSource_ = JNIEnv.GetStaticMethodID (class_ref, "setRootViewSource", "(Lco/valmelia/sdk/RaveRootViewSource;)V");
			// The source's handle goes into a one-slot array, matching the single-parameter
			// descriptor resolved above.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (source);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_setRootViewSource_Lco_valmelia_sdk_RaveRootViewSource_, __args);
		}
	}

}
