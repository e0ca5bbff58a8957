/*
 * Exposes the static API of a Java class to C# through JNI. Each static member looks up a JNI
 * method ID the first time it runs and caches it against the shared class handle. It then packs
 * its arguments into JValue slots, calls the static Java method and converts the result back to
 * managed types. Strings, arrays and maps become Java local references for the call and are
 * released in finally blocks, while object results are wrapped with ownership of the reference
 * handed over. Instance events create one listener implementor per listener kind and register it
 * through the matching static setter, passing null to unregister. The nested AD_UNIT class wraps a
 * Java enum whose constants are read through static field IDs on their own class handle.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Android.Runtime;

namespace Com.Lorvodor.Mediationsdk {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']"
	[global::Android.Runtime.Register ("com/ironsource/mediationsdk/IronSource", DoNotGenerateAcw=true)]
	public abstract class IronSource : global::Java.Lang.Object {

		/// <summary>
		/// Cache for the global Java class reference. It starts at zero and is filled by
		/// JNIEnv.FindClass on the first read of class_ref. The new modifier hides the inherited
		/// field of the same name, so this class keeps its own handle instead of sharing the base
		/// one.
		/// </summary>
		internal new static IntPtr java_class_handle;
		/// <summary>
		/// Every static call in this class passes this handle. JNIEnv.FindClass takes the cache
		/// field by ref, so the class search happens once and later reads return the stored handle.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/ironsource/mediationsdk/IronSource", ref java_class_handle);
			}
		}

		/// <summary>
		/// Reports the Java class this wrapper binds. The Android runtime reads it together with
		/// ThresholdType to tell where the bound Java type ends and a managed subclass begins.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get {
				return class_ref;
			}
		}

		/// <summary>
		/// Returns this exact type rather than GetType(). A managed subclass therefore still
		/// reports IronSource as the bound type.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get {
				return typeof (IronSource);
			}
		}

		/// <summary>
		/// Wraps a Java object that already exists. The JniHandleOwnership value tells the base
		/// class whether to take over the given reference, copy it or leave it alone. The runtime
		/// uses this form when it needs a managed peer for a Java instance.
		/// </summary>
		protected IronSource (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Method ID of the no-argument Java constructor. It is looked up only when a construction
		/// reaches the branch that creates the bound class directly.
		/// </summary>
		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/constructor[@name='IronSource' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public IronSource () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero Handle means this object is already bound to a Java instance, for example
			// when the runtime built it from an existing reference. In that case no new Java
			// object is created.
			if (Handle != IntPtr.Zero)
				return;

			// For a managed subclass, the Java object is created from the subclass's own Java peer
			// type rather than from class_ref, so Java-side calls can reach the subclass.
			if (GetType () != typeof (IronSource)) {
				// StartCreateInstance allocates the Java object and returns a local reference.
				// With TransferLocalRef, SetHandle takes that reference over and releases the
				// local one.
				SetHandle (
						JNIEnv.StartCreateInstance (GetType (), "()V"),
						JniHandleOwnership.TransferLocalRef);
				// Runs the ()V constructor on the object already allocated. Splitting allocation
				// from construction sets Handle before the Java constructor runs, so calls back
				// into managed code during construction find this object.
				JNIEnv.FinishCreateInstance (Handle, "()V");
				return;
			}

			// Same two-step creation as above, but against the bound class itself, using the
			// constructor ID cached in id_ctor.
			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
			SetHandle (
					JNIEnv.StartCreateInstance (class_ref, id_ctor),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
		}

		/// <summary>
		/// Cached JNI method ID, where zero means isInterstitialReady has not been looked up yet.
		/// Every Java method below follows the same lazy pattern, with one static field per
		/// overload.
		/// </summary>
		static IntPtr id_isInterstitialReady;

		/// <summary>
		/// Static, so it asks the Java class and not an instance. Each read makes a fresh JNI call,
		/// and nothing besides the method ID is kept on the managed side.
		/// </summary>
		public static bool IsInterstitialReady {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='isInterstitialReady' and count(parameter)=0]"
			[Register ("isInterstitialReady", "()Z", "GetIsInterstitialReadyHandler")]
			get {
				// GetStaticMethodID needs the exact JNI signature. ()Z means no parameters and a
				// Java boolean result, which CallStaticBooleanMethod maps to a C# bool.
				if (id_isInterstitialReady == IntPtr.Zero)
					id_isInterstitialReady = JNIEnv.GetStaticMethodID (class_ref, "isInterstitialReady", "()Z");
				try {
					return JNIEnv.CallStaticBooleanMethod  (class_ref, id_isInterstitialReady);
				} finally {
				}
			}
		}

		static IntPtr id_isOfferwallAvailable;

		public static bool IsOfferwallAvailable {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='isOfferwallAvailable' and count(parameter)=0]"
			[Register ("isOfferwallAvailable", "()Z", "GetIsOfferwallAvailableHandler")]
			get {
				// Same lookup-then-call shape as IsInterstitialReady. If the name or signature
				// here does not match the Java class, the lookup fails at run time, not at build
				// time.
				if (id_isOfferwallAvailable == IntPtr.Zero)
					id_isOfferwallAvailable = JNIEnv.GetStaticMethodID (class_ref, "isOfferwallAvailable", "()Z");
				try {
					return JNIEnv.CallStaticBooleanMethod  (class_ref, id_isOfferwallAvailable);
				} finally {
				}
			}
		}

		static IntPtr id_isRewardedVideoAvailable;

		public static bool IsRewardedVideoAvailable {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='isRewardedVideoAvailable' and count(parameter)=0]"
			[Register ("isRewardedVideoAvailable", "()Z", "GetIsRewardedVideoAvailableHandler")]
			get {
				// Like the other availability properties, the value is fetched from Java on each
				// read. Two reads in a row can therefore differ if the Java state changes between
				// them.
				if (id_isRewardedVideoAvailable == IntPtr.Zero)
					id_isRewardedVideoAvailable = JNIEnv.GetStaticMethodID (class_ref, "isRewardedVideoAvailable", "()Z");
				try {
					return JNIEnv.CallStaticBooleanMethod  (class_ref, id_isRewardedVideoAvailable);
				} finally {
				}
			}
		}

		static IntPtr id_clearRewardedVideoServerParameters;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='clearRewardedVideoServerParameters' and count(parameter)=0]"
		[Register ("clearRewardedVideoServerParameters", "()V", "")]
		public static void ClearRewardedVideoServerParameters ()
		{
			// Takes no arguments, so it uses the overload of CallStaticVoidMethod without a JValue
			// array. SetRewardedVideoServerParameters further down is the call that passes a map.
			if (id_clearRewardedVideoServerParameters == IntPtr.Zero)
				id_clearRewardedVideoServerParameters = JNIEnv.GetStaticMethodID (class_ref, "clearRewardedVideoServerParameters", "()V");
			try {
				JNIEnv.CallStaticVoidMethod (class_ref, id_clearRewardedVideoServerParameters);
			} finally {
			}
		}

		/// <summary>
		/// Field names encode the JNI parameter types so that overloads sharing one Java name keep
		/// separate cached IDs.
		/// </summary>
		static IntPtr id_createBanner_Landroid_app_Activity_Lcom_ironsource_mediationsdk_EBannerSize_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='createBanner' and count(parameter)=2 and parameter[1][@type='android.app.Activity'] and parameter[2][@type='com.ironsource.mediationsdk.EBannerSize']]"
		[Register ("createBanner", "(Landroid/app/Activity;Lcom/ironsource/mediationsdk/EBannerSize;)Lcom/ironsource/mediationsdk/IronSourceBannerLayout;", "")]
		public static unsafe global::Com.Lorvodor.Mediationsdk.IronSourceBannerLayout CreateBanner (global::Android.App.Activity activity, global::Com.Lorvodor.Mediationsdk.EBannerSize size)
		{
			if (id_createBanner_Landroid_app_Activity_Lcom_ironsource_mediationsdk_EBannerSize_ == IntPtr.Zero)
				id_createBanner_Landroid_app_Activity_Lcom_ironsource_mediationsdk_EBannerSize_ = JNIEnv.GetStaticMethodID (class_ref, "createBanner", "(Landroid/app/Activity;Lcom/ironsource/mediationsdk/EBannerSize;)Lcom/ironsource/mediationsdk/IronSourceBannerLayout;");
			try {
				// The JValue slots live on the stack and must follow the signature's parameter
				// order: slot 0 holds the Activity and slot 1 the size object. Both are
				// Java-backed wrappers, so JValue takes their handles directly and nothing needs
				// releasing afterwards.
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (activity);
				__args [1] = new JValue (size);
				// CallStaticObjectMethod returns a local reference. GetObject with
				// TransferLocalRef reuses or creates an IronSourceBannerLayout wrapper and takes
				// charge of that reference, which is why no DeleteLocalRef follows. A null Java
				// result gives a null return.
				global::Com.Lorvodor.Mediationsdk.IronSourceBannerLayout __ret = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.IronSourceBannerLayout> (JNIEnv.CallStaticObjectMethod  (class_ref, id_createBanner_Landroid_app_Activity_Lcom_ironsource_mediationsdk_EBannerSize_, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
			}
		}

		static IntPtr id_destroyBanner_Lcom_ironsource_mediationsdk_IronSourceBannerLayout_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='destroyBanner' and count(parameter)=1 and parameter[1][@type='com.ironsource.mediationsdk.IronSourceBannerLayout']]"
		[Register ("destroyBanner", "(Lcom/ironsource/mediationsdk/IronSourceBannerLayout;)V", "")]
		public static unsafe void DestroyBanner (global::Com.Lorvodor.Mediationsdk.IronSourceBannerLayout banner)
		{
			if (id_destroyBanner_Lcom_ironsource_mediationsdk_IronSourceBannerLayout_ == IntPtr.Zero)
				id_destroyBanner_Lcom_ironsource_mediationsdk_IronSourceBannerLayout_ = JNIEnv.GetStaticMethodID (class_ref, "destroyBanner", "(Lcom/ironsource/mediationsdk/IronSourceBannerLayout;)V");
			try {
				// A single slot carries the banner's handle. The managed wrapper still exists
				// after the call; whether the Java object is still usable is decided on the Java
				// side.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (banner);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_destroyBanner_Lcom_ironsource_mediationsdk_IronSourceBannerLayout_, __args);
			} finally {
			}
		}

		static IntPtr id_getAdvertiserId_Landroid_content_Context_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='getAdvertiserId' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[Register ("getAdvertiserId", "(Landroid/content/Context;)Ljava/lang/String;", "")]
		public static unsafe string GetAdvertiserId (global::Android.Content.Context context)
		{
			if (id_getAdvertiserId_Landroid_content_Context_ == IntPtr.Zero)
				id_getAdvertiserId_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "getAdvertiserId", "(Landroid/content/Context;)Ljava/lang/String;");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (context);
				// GetString turns the returned java.lang.String into a managed string and releases
				// the local reference because of TransferLocalRef. A null Java string becomes
				// null.
				string __ret = JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getAdvertiserId_Landroid_content_Context_, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
			}
		}

		static IntPtr id_getInterstitialPlacementInfo_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='getInterstitialPlacementInfo' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("getInterstitialPlacementInfo", "(Ljava/lang/String;)Lcom/ironsource/mediationsdk/model/InterstitialPlacement;", "")]
		public static unsafe global::Com.Lorvodor.Mediationsdk.Model.InterstitialPlacement GetInterstitialPlacementInfo (string placementName)
		{
			if (id_getInterstitialPlacementInfo_Ljava_lang_String_ == IntPtr.Zero)
				id_getInterstitialPlacementInfo_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "getInterstitialPlacementInfo", "(Ljava/lang/String;)Lcom/ironsource/mediationsdk/model/InterstitialPlacement;");
			// NewString creates a Java string as a local reference. It is made before the try
			// block, so the finally block can release it whether the call returns or throws.
			IntPtr native_placementName = JNIEnv.NewString (placementName);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_placementName);
				// The placement comes back through GetObject, like the other object results, so
				// the caller receives a managed wrapper that owns the reference.
				global::Com.Lorvodor.Mediationsdk.Model.InterstitialPlacement __ret = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Model.InterstitialPlacement> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getInterstitialPlacementInfo_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
				// Local references stay alive until the native frame returns. Releasing the string
				// here keeps repeated calls from a long-lived thread from filling the JNI local
				// reference table.
				JNIEnv.DeleteLocalRef (native_placementName);
			}
		}

		static IntPtr id_getOfferwallCredits;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='getOfferwallCredits' and count(parameter)=0]"
		[Register ("getOfferwallCredits", "()V", "")]
		public static void GetOfferwallCredits ()
		{
			// The ()V signature means nothing comes back from this call to the caller.
			if (id_getOfferwallCredits == IntPtr.Zero)
				id_getOfferwallCredits = JNIEnv.GetStaticMethodID (class_ref, "getOfferwallCredits", "()V");
			try {
				JNIEnv.CallStaticVoidMethod (class_ref, id_getOfferwallCredits);
			} finally {
			}
		}

		static IntPtr id_getRewardedVideoPlacementInfo_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='getRewardedVideoPlacementInfo' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("getRewardedVideoPlacementInfo", "(Ljava/lang/String;)Lcom/ironsource/mediationsdk/model/Placement;", "")]
		public static unsafe global::Com.Lorvodor.Mediationsdk.Model.Placement GetRewardedVideoPlacementInfo (string placementName)
		{
			if (id_getRewardedVideoPlacementInfo_Ljava_lang_String_ == IntPtr.Zero)
				id_getRewardedVideoPlacementInfo_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "getRewardedVideoPlacementInfo", "(Ljava/lang/String;)Lcom/ironsource/mediationsdk/model/Placement;");
			// Mirrors GetInterstitialPlacementInfo but maps the result to the Model.Placement
			// wrapper. The argument string is released in the finally block in both the normal and
			// the throwing case.
			IntPtr native_placementName = JNIEnv.NewString (placementName);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_placementName);
				global::Com.Lorvodor.Mediationsdk.Model.Placement __ret = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Model.Placement> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getRewardedVideoPlacementInfo_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_placementName);
			}
		}

		static IntPtr id_init_Landroid_app_Activity_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='init' and count(parameter)=2 and parameter[1][@type='android.app.Activity'] and parameter[2][@type='java.lang.String']]"
		[Register ("init", "(Landroid/app/Activity;Ljava/lang/String;)V", "")]
		public static unsafe void Init (global::Android.App.Activity activity, string appKey)
		{
			// This overload and the three-argument one share the Java name init. They are told
			// apart only by signature, and each keeps its own cached ID.
			if (id_init_Landroid_app_Activity_Ljava_lang_String_ == IntPtr.Zero)
				id_init_Landroid_app_Activity_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "init", "(Landroid/app/Activity;Ljava/lang/String;)V");
			// Only the app key needs conversion. The Activity already has a Java handle, so
			// native_appKey is the only reference released in finally.
			IntPtr native_appKey = JNIEnv.NewString (appKey);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (activity);
				__args [1] = new JValue (native_appKey);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_init_Landroid_app_Activity_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_appKey);
			}
		}

		static IntPtr id_init_Landroid_app_Activity_Ljava_lang_String_arrayLcom_ironsource_mediationsdk_IronSource_AD_UNIT_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='init' and count(parameter)=3 and parameter[1][@type='android.app.Activity'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='com.ironsource.mediationsdk.IronSource.AD_UNIT...']]"
		[Register ("init", "(Landroid/app/Activity;Ljava/lang/String;[Lcom/ironsource/mediationsdk/IronSource$AD_UNIT;)V", "")]
		public static unsafe void Init (global::Android.App.Activity activity, string appKey, params global::Com.Lorvodor.Mediationsdk.IronSource.AD_UNIT[] adUnits)
		{
			// The signature ends in an array of the nested AD_UNIT type, written with $ in JNI
			// form. That array is what separates this overload from the two-argument Init.
			if (id_init_Landroid_app_Activity_Ljava_lang_String_arrayLcom_ironsource_mediationsdk_IronSource_AD_UNIT_ == IntPtr.Zero)
				id_init_Landroid_app_Activity_Ljava_lang_String_arrayLcom_ironsource_mediationsdk_IronSource_AD_UNIT_ = JNIEnv.GetStaticMethodID (class_ref, "init", "(Landroid/app/Activity;Ljava/lang/String;[Lcom/ironsource/mediationsdk/IronSource$AD_UNIT;)V");
			IntPtr native_appKey = JNIEnv.NewString (appKey);
			// NewArray builds a Java AD_UNIT[] from the managed elements as a local reference.
			// Because of params, Init(activity, key) with no units binds to the two-argument
			// overload, while an explicit empty array reaches Java as a zero-length array.
			IntPtr native_adUnits = JNIEnv.NewArray (adUnits);
			try {
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (activity);
				__args [1] = new JValue (native_appKey);
				// Slot order follows the signature: Activity, then String, then AD_UNIT[].
				// Swapping slots would hand Java arguments of the wrong types.
				__args [2] = new JValue (native_adUnits);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_init_Landroid_app_Activity_Ljava_lang_String_arrayLcom_ironsource_mediationsdk_IronSource_AD_UNIT_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_appKey);
				// The copy-back and the release run only when a managed array was passed.
				// CopyArray writes the Java array's elements back into adUnits, so the caller's
				// array matches the Java array after the call.
				if (adUnits != null) {
					JNIEnv.CopyArray (native_adUnits, adUnits);
					JNIEnv.DeleteLocalRef (native_adUnits);
				}
			}
		}

		static IntPtr id_initISDemandOnly_Landroid_app_Activity_Ljava_lang_String_arrayLcom_ironsource_mediationsdk_IronSource_AD_UNIT_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='initISDemandOnly' and count(parameter)=3 and parameter[1][@type='android.app.Activity'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='com.ironsource.mediationsdk.IronSource.AD_UNIT...']]"
		[Register ("initISDemandOnly", "(Landroid/app/Activity;Ljava/lang/String;[Lcom/ironsource/mediationsdk/IronSource$AD_UNIT;)V", "")]
		public static unsafe void InitISDemandOnly (global::Android.App.Activity activity, string appKey, params global::Com.Lorvodor.Mediationsdk.IronSource.AD_UNIT[] adUnits)
		{
			if (id_initISDemandOnly_Landroid_app_Activity_Ljava_lang_String_arrayLcom_ironsource_mediationsdk_IronSource_AD_UNIT_ == IntPtr.Zero)
				id_initISDemandOnly_Landroid_app_Activity_Ljava_lang_String_arrayLcom_ironsource_mediationsdk_IronSource_AD_UNIT_ = JNIEnv.GetStaticMethodID (class_ref, "initISDemandOnly", "(Landroid/app/Activity;Ljava/lang/String;[Lcom/ironsource/mediationsdk/IronSource$AD_UNIT;)V");
			IntPtr native_appKey = JNIEnv.NewString (appKey);
			// Same argument handling as the three-argument Init, under its own cached ID for
			// initISDemandOnly.
			IntPtr native_adUnits = JNIEnv.NewArray (adUnits);
			try {
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (activity);
				__args [1] = new JValue (native_appKey);
				__args [2] = new JValue (native_adUnits);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_initISDemandOnly_Landroid_app_Activity_Ljava_lang_String_arrayLcom_ironsource_mediationsdk_IronSource_AD_UNIT_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_appKey);
				// As in Init, the key string is always released, but the unit array is copied back
				// and released only for a non-null adUnits.
				if (adUnits != null) {
					JNIEnv.CopyArray (native_adUnits, adUnits);
					JNIEnv.DeleteLocalRef (native_adUnits);
				}
			}
		}

		static IntPtr id_isBannerPlacementCapped_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='isBannerPlacementCapped' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("isBannerPlacementCapped", "(Ljava/lang/String;)Z", "")]
		public static unsafe bool IsBannerPlacementCapped (string placementName)
		{
			if (id_isBannerPlacementCapped_Ljava_lang_String_ == IntPtr.Zero)
				id_isBannerPlacementCapped_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "isBannerPlacementCapped", "(Ljava/lang/String;)Z");
			IntPtr native_placementName = JNIEnv.NewString (placementName);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_placementName);
				// The boolean is stored before the finally block runs. The placement string is
				// therefore released only after the value has been read from Java.
				bool __ret = JNIEnv.CallStaticBooleanMethod  (class_ref, id_isBannerPlacementCapped_Ljava_lang_String_, __args);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_placementName);
			}
		}

		static IntPtr id_isISDemandOnlyInterstitialReady_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='isISDemandOnlyInterstitialReady' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("isISDemandOnlyInterstitialReady", "(Ljava/lang/String;)Z", "")]
		public static unsafe bool IsISDemandOnlyInterstitialReady (string instanceId)
		{
			if (id_isISDemandOnlyInterstitialReady_Ljava_lang_String_ == IntPtr.Zero)
				id_isISDemandOnlyInterstitialReady_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "isISDemandOnlyInterstitialReady", "(Ljava/lang/String;)Z");
			// Keyed by an instance ID string instead of a placement name. The conversion and
			// release steps are the same as in the placement checks.
			IntPtr native_instanceId = JNIEnv.NewString (instanceId);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_instanceId);
				bool __ret = JNIEnv.CallStaticBooleanMethod  (class_ref, id_isISDemandOnlyInterstitialReady_Ljava_lang_String_, __args);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_instanceId);
			}
		}

		static IntPtr id_isISDemandOnlyRewardedVideoAvailable_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='isISDemandOnlyRewardedVideoAvailable' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("isISDemandOnlyRewardedVideoAvailable", "(Ljava/lang/String;)Z", "")]
		public static unsafe bool IsISDemandOnlyRewardedVideoAvailable (string instanceId)
		{
			if (id_isISDemandOnlyRewardedVideoAvailable_Ljava_lang_String_ == IntPtr.Zero)
				id_isISDemandOnlyRewardedVideoAvailable_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "isISDemandOnlyRewardedVideoAvailable", "(Ljava/lang/String;)Z");
			// Takes the same kind of instanceId string that ShowISDemandOnlyRewardedVideo passes
			// further down.
			IntPtr native_instanceId = JNIEnv.NewString (instanceId);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_instanceId);
				bool __ret = JNIEnv.CallStaticBooleanMethod  (class_ref, id_isISDemandOnlyRewardedVideoAvailable_Ljava_lang_String_, __args);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_instanceId);
			}
		}

		static IntPtr id_isInterstitialPlacementCapped_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='isInterstitialPlacementCapped' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("isInterstitialPlacementCapped", "(Ljava/lang/String;)Z", "")]
		public static unsafe bool IsInterstitialPlacementCapped (string placementName)
		{
			if (id_isInterstitialPlacementCapped_Ljava_lang_String_ == IntPtr.Zero)
				id_isInterstitialPlacementCapped_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "isInterstitialPlacementCapped", "(Ljava/lang/String;)Z");
			// Same string-in, boolean-out pattern as IsBannerPlacementCapped, against the
			// interstitial placement check.
			IntPtr native_placementName = JNIEnv.NewString (placementName);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_placementName);
				bool __ret = JNIEnv.CallStaticBooleanMethod  (class_ref, id_isInterstitialPlacementCapped_Ljava_lang_String_, __args);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_placementName);
			}
		}

		static IntPtr id_isRewardedVideoPlacementCapped_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='isRewardedVideoPlacementCapped' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("isRewardedVideoPlacementCapped", "(Ljava/lang/String;)Z", "")]
		public static unsafe bool IsRewardedVideoPlacementCapped (string placementName)
		{
			if (id_isRewardedVideoPlacementCapped_Ljava_lang_String_ == IntPtr.Zero)
				id_isRewardedVideoPlacementCapped_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "isRewardedVideoPlacementCapped", "(Ljava/lang/String;)Z");
			// Same string-in, boolean-out pattern, against the rewarded video placement check.
			IntPtr native_placementName = JNIEnv.NewString (placementName);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_placementName);
				bool __ret = JNIEnv.CallStaticBooleanMethod  (class_ref, id_isRewardedVideoPlacementCapped_Ljava_lang_String_, __args);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_placementName);
			}
		}

		static IntPtr id_loadBanner_Lcom_ironsource_mediationsdk_IronSourceBannerLayout_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='loadBanner' and count(parameter)=1 and parameter[1][@type='com.ironsource.mediationsdk.IronSourceBannerLayout']]"
		[Register ("loadBanner", "(Lcom/ironsource/mediationsdk/IronSourceBannerLayout;)V", "")]
		public static unsafe void LoadBanner (global::Com.Lorvodor.Mediationsdk.IronSourceBannerLayout banner)
		{
			if (id_loadBanner_Lcom_ironsource_mediationsdk_IronSourceBannerLayout_ == IntPtr.Zero)
				id_loadBanner_Lcom_ironsource_mediationsdk_IronSourceBannerLayout_ = JNIEnv.GetStaticMethodID (class_ref, "loadBanner", "(Lcom/ironsource/mediationsdk/IronSourceBannerLayout;)V");
			try {
				JValue* __args = stackalloc JValue [1];
				// The banner travels as its Java handle. A null banner becomes a null Java
				// reference, and how that is handled is left to Java.
				__args [0] = new JValue (banner);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_loadBanner_Lcom_ironsource_mediationsdk_IronSourceBannerLayout_, __args);
			} finally {
			}
		}

		static IntPtr id_loadBanner_Lcom_ironsource_mediationsdk_IronSourceBannerLayout_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='loadBanner' and count(parameter)=2 and parameter[1][@type='com.ironsource.mediationsdk.IronSourceBannerLayout'] and parameter[2][@type='java.lang.String']]"
		[Register ("loadBanner", "(Lcom/ironsource/mediationsdk/IronSourceBannerLayout;Ljava/lang/String;)V", "")]
		public static unsafe void LoadBanner (global::Com.Lorvodor.Mediationsdk.IronSourceBannerLayout banner, string placementName)
		{
			if (id_loadBanner_Lcom_ironsource_mediationsdk_IronSourceBannerLayout_Ljava_lang_String_ == IntPtr.Zero)
				id_loadBanner_Lcom_ironsource_mediationsdk_IronSourceBannerLayout_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "loadBanner", "(Lcom/ironsource/mediationsdk/IronSourceBannerLayout;Ljava/lang/String;)V");
			// Mixed arguments: the banner goes in as an existing handle and needs no cleanup,
			// while the placement name is a new local string released in finally.
			IntPtr native_placementName = JNIEnv.NewString (placementName);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (banner);
				__args [1] = new JValue (native_placementName);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_loadBanner_Lcom_ironsource_mediationsdk_IronSourceBannerLayout_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_placementName);
			}
		}

		static IntPtr id_loadISDemandOnlyInterstitial_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='loadISDemandOnlyInterstitial' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("loadISDemandOnlyInterstitial", "(Ljava/lang/String;)V", "")]
		public static unsafe void LoadISDemandOnlyInterstitial (string instanceId)
		{
			if (id_loadISDemandOnlyInterstitial_Ljava_lang_String_ == IntPtr.Zero)
				id_loadISDemandOnlyInterstitial_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "loadISDemandOnlyInterstitial", "(Ljava/lang/String;)V");
			// The instance ID is converted and released exactly as in the other ISDemandOnly
			// calls.
			IntPtr native_instanceId = JNIEnv.NewString (instanceId);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_instanceId);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_loadISDemandOnlyInterstitial_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_instanceId);
			}
		}

		static IntPtr id_loadInterstitial;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='loadInterstitial' and count(parameter)=0]"
		[Register ("loadInterstitial", "()V", "")]
		public static void LoadInterstitial ()
		{
			// No parameters, so no JValue buffer is needed. This is also why the method is not
			// marked unsafe, unlike the ones that use stackalloc.
			if (id_loadInterstitial == IntPtr.Zero)
				id_loadInterstitial = JNIEnv.GetStaticMethodID (class_ref, "loadInterstitial", "()V");
			try {
				JNIEnv.CallStaticVoidMethod (class_ref, id_loadInterstitial);
			} finally {
			}
		}

		static IntPtr id_onPause_Landroid_app_Activity_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='onPause' and count(parameter)=1 and parameter[1][@type='android.app.Activity']]"
		[Register ("onPause", "(Landroid/app/Activity;)V", "")]
		public static unsafe void OnPause (global::Android.App.Activity activity)
		{
			if (id_onPause_Landroid_app_Activity_ == IntPtr.Zero)
				id_onPause_Landroid_app_Activity_ = JNIEnv.GetStaticMethodID (class_ref, "onPause", "(Landroid/app/Activity;)V");
			try {
				JValue* __args = stackalloc JValue [1];
				// Forwards the activity to Java's onPause. The call is static, so it does not
				// depend on any IronSource instance having been constructed.
				__args [0] = new JValue (activity);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_onPause_Landroid_app_Activity_, __args);
			} finally {
			}
		}

		static IntPtr id_onResume_Landroid_app_Activity_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='onResume' and count(parameter)=1 and parameter[1][@type='android.app.Activity']]"
		[Register ("onResume", "(Landroid/app/Activity;)V", "")]
		public static unsafe void OnResume (global::Android.App.Activity activity)
		{
			if (id_onResume_Landroid_app_Activity_ == IntPtr.Zero)
				id_onResume_Landroid_app_Activity_ = JNIEnv.GetStaticMethodID (class_ref, "onResume", "(Landroid/app/Activity;)V");
			try {
				JValue* __args = stackalloc JValue [1];
				// Counterpart of OnPause, with the same single Activity slot.
				__args [0] = new JValue (activity);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_onResume_Landroid_app_Activity_, __args);
			} finally {
			}
		}

		static IntPtr id_removeInterstitialListener;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='removeInterstitialListener' and count(parameter)=0]"
		[Register ("removeInterstitialListener", "()V", "")]
		public static void RemoveInterstitialListener ()
		{
			// Clears the listener through a direct Java call. The event remove accessors below
			// unregister by calling SetInterstitialListener(null) instead, and this static method
			// cannot touch their per-instance weak implementor field.
			if (id_removeInterstitialListener == IntPtr.Zero)
				id_removeInterstitialListener = JNIEnv.GetStaticMethodID (class_ref, "removeInterstitialListener", "()V");
			try {
				JNIEnv.CallStaticVoidMethod (class_ref, id_removeInterstitialListener);
			} finally {
			}
		}

		static IntPtr id_removeOfferwallListener;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='removeOfferwallListener' and count(parameter)=0]"
		[Register ("removeOfferwallListener", "()V", "")]
		public static void RemoveOfferwallListener ()
		{
			// Direct Java-side removal, separate from the OfferwallClosed and other offerwall
			// event accessors, which pass null to SetOfferwallListener.
			if (id_removeOfferwallListener == IntPtr.Zero)
				id_removeOfferwallListener = JNIEnv.GetStaticMethodID (class_ref, "removeOfferwallListener", "()V");
			try {
				JNIEnv.CallStaticVoidMethod (class_ref, id_removeOfferwallListener);
			} finally {
			}
		}

		static IntPtr id_removeRewardedVideoListener;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='removeRewardedVideoListener' and count(parameter)=0]"
		[Register ("removeRewardedVideoListener", "()V", "")]
		public static void RemoveRewardedVideoListener ()
		{
			// Direct Java-side removal, separate from the rewarded video event accessors, which
			// pass null to SetRewardedVideoListener.
			if (id_removeRewardedVideoListener == IntPtr.Zero)
				id_removeRewardedVideoListener = JNIEnv.GetStaticMethodID (class_ref, "removeRewardedVideoListener", "()V");
			try {
				JNIEnv.CallStaticVoidMethod (class_ref, id_removeRewardedVideoListener);
			} finally {
			}
		}

		static IntPtr id_setAdaptersDebug_Z;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='setAdaptersDebug' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("setAdaptersDebug", "(Z)V", "")]
		public static unsafe void SetAdaptersDebug (bool enabled)
		{
			if (id_setAdaptersDebug_Z == IntPtr.Zero)
				id_setAdaptersDebug_Z = JNIEnv.GetStaticMethodID (class_ref, "setAdaptersDebug", "(Z)V");
			try {
				JValue* __args = stackalloc JValue [1];
				// JValue(bool) packs the flag as a Java boolean to match the (Z)V signature.
				__args [0] = new JValue (enabled);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_setAdaptersDebug_Z, __args);
			} finally {
			}
		}

		static IntPtr id_setAge_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='setAge' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setAge", "(I)V", "")]
		public static unsafe void SetAge (int age)
		{
			if (id_setAge_I == IntPtr.Zero)
				id_setAge_I = JNIEnv.GetStaticMethodID (class_ref, "setAge", "(I)V");
			try {
				JValue* __args = stackalloc JValue [1];
				// The int is passed unchanged as a Java int, matching (I)V. No range check is made
				// here, so any value, negatives included, reaches Java.
				__args [0] = new JValue (age);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_setAge_I, __args);
			} finally {
			}
		}

		static IntPtr id_setDynamicUserId_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='setDynamicUserId' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setDynamicUserId", "(Ljava/lang/String;)Z", "")]
		public static unsafe bool SetDynamicUserId (string dynamicUserId)
		{
			if (id_setDynamicUserId_Ljava_lang_String_ == IntPtr.Zero)
				id_setDynamicUserId_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "setDynamicUserId", "(Ljava/lang/String;)Z");
			IntPtr native_dynamicUserId = JNIEnv.NewString (dynamicUserId);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_dynamicUserId);
				// Unlike SetUserId, the Java method returns a boolean, per (Ljava/lang/String;)Z.
				// That value is handed back to the caller, and its meaning is set on the Java
				// side.
				bool __ret = JNIEnv.CallStaticBooleanMethod  (class_ref, id_setDynamicUserId_Ljava_lang_String_, __args);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_dynamicUserId);
			}
		}

		static IntPtr id_setGender_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='setGender' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setGender", "(Ljava/lang/String;)V", "")]
		public static unsafe void SetGender (string gender)
		{
			if (id_setGender_Ljava_lang_String_ == IntPtr.Zero)
				id_setGender_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "setGender", "(Ljava/lang/String;)V");
			// The gender string is passed as given; this wrapper does no normalization or
			// validation.
			IntPtr native_gender = JNIEnv.NewString (gender);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_gender);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_setGender_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_gender);
			}
		}

		static IntPtr id_setInterstitialListener_Lcom_ironsource_mediationsdk_sdk_InterstitialListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='setInterstitialListener' and count(parameter)=1 and parameter[1][@type='com.ironsource.mediationsdk.sdk.InterstitialListener']]"
		[Register ("setInterstitialListener", "(Lcom/ironsource/mediationsdk/sdk/InterstitialListener;)V", "")]
		public static unsafe void SetInterstitialListener (global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListener listener)
		{
			if (id_setInterstitialListener_Lcom_ironsource_mediationsdk_sdk_InterstitialListener_ == IntPtr.Zero)
				id_setInterstitialListener_Lcom_ironsource_mediationsdk_sdk_InterstitialListener_ = JNIEnv.GetStaticMethodID (class_ref, "setInterstitialListener", "(Lcom/ironsource/mediationsdk/sdk/InterstitialListener;)V");
			try {
				JValue* __args = stackalloc JValue [1];
				// The listener is passed by handle, so a managed implementation must be
				// Java-backed. Passing null sends a null reference, which is how the interstitial
				// event remove accessors clear the registration.
				__args [0] = new JValue (listener);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_setInterstitialListener_Lcom_ironsource_mediationsdk_sdk_InterstitialListener_, __args);
			} finally {
			}
		}

		static IntPtr id_setLogListener_Lcom_ironsource_mediationsdk_logger_LogListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='setLogListener' and count(parameter)=1 and parameter[1][@type='com.ironsource.mediationsdk.logger.LogListener']]"
		[Register ("setLogListener", "(Lcom/ironsource/mediationsdk/logger/LogListener;)V", "")]
		public static unsafe void SetLogListener (global::Com.Lorvodor.Mediationsdk.Logger.ILogListener listener)
		{
			if (id_setLogListener_Lcom_ironsource_mediationsdk_logger_LogListener_ == IntPtr.Zero)
				id_setLogListener_Lcom_ironsource_mediationsdk_logger_LogListener_ = JNIEnv.GetStaticMethodID (class_ref, "setLogListener", "(Lcom/ironsource/mediationsdk/logger/LogListener;)V");
			try {
				JValue* __args = stackalloc JValue [1];
				// Same handle passing as SetInterstitialListener. The Log event below registers
				// its implementor through this method and clears it with null.
				__args [0] = new JValue (listener);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_setLogListener_Lcom_ironsource_mediationsdk_logger_LogListener_, __args);
			} finally {
			}
		}

		static IntPtr id_setMediationSegment_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='setMediationSegment' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setMediationSegment", "(Ljava/lang/String;)V", "")]
		public static unsafe void SetMediationSegment (string segment)
		{
			if (id_setMediationSegment_Ljava_lang_String_ == IntPtr.Zero)
				id_setMediationSegment_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "setMediationSegment", "(Ljava/lang/String;)V");
			// Converted to a Java string and released in finally, like every other single-string
			// setter here.
			IntPtr native_segment = JNIEnv.NewString (segment);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_segment);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_setMediationSegment_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_segment);
			}
		}

		static IntPtr id_setMediationType_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='setMediationType' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setMediationType", "(Ljava/lang/String;)V", "")]
		public static unsafe void SetMediationType (string mediationType)
		{
			if (id_setMediationType_Ljava_lang_String_ == IntPtr.Zero)
				id_setMediationType_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "setMediationType", "(Ljava/lang/String;)V");
			// Same single-string conversion and release as SetMediationSegment.
			IntPtr native_mediationType = JNIEnv.NewString (mediationType);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_mediationType);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_setMediationType_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_mediationType);
			}
		}

		static IntPtr id_setOfferwallListener_Lcom_ironsource_mediationsdk_sdk_OfferwallListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='setOfferwallListener' and count(parameter)=1 and parameter[1][@type='com.ironsource.mediationsdk.sdk.OfferwallListener']]"
		[Register ("setOfferwallListener", "(Lcom/ironsource/mediationsdk/sdk/OfferwallListener;)V", "")]
		public static unsafe void SetOfferwallListener (global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener listener)
		{
			if (id_setOfferwallListener_Lcom_ironsource_mediationsdk_sdk_OfferwallListener_ == IntPtr.Zero)
				id_setOfferwallListener_Lcom_ironsource_mediationsdk_sdk_OfferwallListener_ = JNIEnv.GetStaticMethodID (class_ref, "setOfferwallListener", "(Lcom/ironsource/mediationsdk/sdk/OfferwallListener;)V");
			try {
				JValue* __args = stackalloc JValue [1];
				// Registration point used by the six offerwall events below; each add that creates
				// a new implementor ends up here.
				__args [0] = new JValue (listener);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_setOfferwallListener_Lcom_ironsource_mediationsdk_sdk_OfferwallListener_, __args);
			} finally {
			}
		}

		static IntPtr id_setRewardedInterstitialListener_Lcom_ironsource_mediationsdk_sdk_RewardedInterstitialListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='setRewardedInterstitialListener' and count(parameter)=1 and parameter[1][@type='com.ironsource.mediationsdk.sdk.RewardedInterstitialListener']]"
		[Register ("setRewardedInterstitialListener", "(Lcom/ironsource/mediationsdk/sdk/RewardedInterstitialListener;)V", "")]
		public static unsafe void SetRewardedInterstitialListener (global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedInterstitialListener listener)
		{
			if (id_setRewardedInterstitialListener_Lcom_ironsource_mediationsdk_sdk_RewardedInterstitialListener_ == IntPtr.Zero)
				id_setRewardedInterstitialListener_Lcom_ironsource_mediationsdk_sdk_RewardedInterstitialListener_ = JNIEnv.GetStaticMethodID (class_ref, "setRewardedInterstitialListener", "(Lcom/ironsource/mediationsdk/sdk/RewardedInterstitialListener;)V");
			try {
				JValue* __args = stackalloc JValue [1];
				// Registration point for the RewardedInterstitial event, which passes null here
				// once its implementor is empty.
				__args [0] = new JValue (listener);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_setRewardedInterstitialListener_Lcom_ironsource_mediationsdk_sdk_RewardedInterstitialListener_, __args);
			} finally {
			}
		}

		static IntPtr id_setRewardedVideoListener_Lcom_ironsource_mediationsdk_sdk_RewardedVideoListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='setRewardedVideoListener' and count(parameter)=1 and parameter[1][@type='com.ironsource.mediationsdk.sdk.RewardedVideoListener']]"
		[Register ("setRewardedVideoListener", "(Lcom/ironsource/mediationsdk/sdk/RewardedVideoListener;)V", "")]
		public static unsafe void SetRewardedVideoListener (global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListener listener)
		{
			if (id_setRewardedVideoListener_Lcom_ironsource_mediationsdk_sdk_RewardedVideoListener_ == IntPtr.Zero)
				id_setRewardedVideoListener_Lcom_ironsource_mediationsdk_sdk_RewardedVideoListener_ = JNIEnv.GetStaticMethodID (class_ref, "setRewardedVideoListener", "(Lcom/ironsource/mediationsdk/sdk/RewardedVideoListener;)V");
			try {
				JValue* __args = stackalloc JValue [1];
				// Registration point shared by the eight rewarded video events below.
				__args [0] = new JValue (listener);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_setRewardedVideoListener_Lcom_ironsource_mediationsdk_sdk_RewardedVideoListener_, __args);
			} finally {
			}
		}

		static IntPtr id_setRewardedVideoServerParameters_Ljava_util_Map_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='setRewardedVideoServerParameters' and count(parameter)=1 and parameter[1][@type='java.util.Map']]"
		[Register ("setRewardedVideoServerParameters", "(Ljava/util/Map;)V", "")]
		public static unsafe void SetRewardedVideoServerParameters (global::System.Collections.Generic.IDictionary<string, string> @params)
		{
			if (id_setRewardedVideoServerParameters_Ljava_util_Map_ == IntPtr.Zero)
				id_setRewardedVideoServerParameters_Ljava_util_Map_ = JNIEnv.GetStaticMethodID (class_ref, "setRewardedVideoServerParameters", "(Ljava/util/Map;)V");
			// JavaDictionary.ToLocalJniHandle builds a java.util.Map from the managed dictionary
			// and returns it as a local reference, which is released in finally. For example, a
			// dictionary with two string pairs reaches Java as a Map with the same two entries.
			IntPtr native_params = JavaDictionary<string, string>.ToLocalJniHandle (@params);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_params);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_setRewardedVideoServerParameters_Ljava_util_Map_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_params);
			}
		}

		static IntPtr id_setSegment_Lcom_ironsource_mediationsdk_IronSourceSegment_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='setSegment' and count(parameter)=1 and parameter[1][@type='com.ironsource.mediationsdk.IronSourceSegment']]"
		[Register ("setSegment", "(Lcom/ironsource/mediationsdk/IronSourceSegment;)V", "")]
		public static unsafe void SetSegment (global::Com.Lorvodor.Mediationsdk.IronSourceSegment segment)
		{
			if (id_setSegment_Lcom_ironsource_mediationsdk_IronSourceSegment_ == IntPtr.Zero)
				id_setSegment_Lcom_ironsource_mediationsdk_IronSourceSegment_ = JNIEnv.GetStaticMethodID (class_ref, "setSegment", "(Lcom/ironsource/mediationsdk/IronSourceSegment;)V");
			try {
				JValue* __args = stackalloc JValue [1];
				// The segment is already a Java-backed object passed by handle, so no conversion
				// or cleanup is needed.
				__args [0] = new JValue (segment);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_setSegment_Lcom_ironsource_mediationsdk_IronSourceSegment_, __args);
			} finally {
			}
		}

		static IntPtr id_setSegmentListener_Lcom_ironsource_mediationsdk_sdk_SegmentListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='setSegmentListener' and count(parameter)=1 and parameter[1][@type='com.ironsource.mediationsdk.sdk.SegmentListener']]"
		[Register ("setSegmentListener", "(Lcom/ironsource/mediationsdk/sdk/SegmentListener;)V", "")]
		public static unsafe void SetSegmentListener (global::Com.Lorvodor.Mediationsdk.Sdk.ISegmentListener listener)
		{
			if (id_setSegmentListener_Lcom_ironsource_mediationsdk_sdk_SegmentListener_ == IntPtr.Zero)
				id_setSegmentListener_Lcom_ironsource_mediationsdk_sdk_SegmentListener_ = JNIEnv.GetStaticMethodID (class_ref, "setSegmentListener", "(Lcom/ironsource/mediationsdk/sdk/SegmentListener;)V");
			try {
				JValue* __args = stackalloc JValue [1];
				// Registration point for the Segment event below.
				__args [0] = new JValue (listener);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_setSegmentListener_Lcom_ironsource_mediationsdk_sdk_SegmentListener_, __args);
			} finally {
			}
		}

		static IntPtr id_setUserId_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='setUserId' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setUserId", "(Ljava/lang/String;)V", "")]
		public static unsafe void SetUserId (string userId)
		{
			if (id_setUserId_Ljava_lang_String_ == IntPtr.Zero)
				id_setUserId_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "setUserId", "(Ljava/lang/String;)V");
			// Same string conversion and release as the other setters. SetDynamicUserId above is
			// the variant that returns a result.
			IntPtr native_userId = JNIEnv.NewString (userId);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_userId);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_setUserId_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_userId);
			}
		}

		static IntPtr id_shouldTrackNetworkState_Landroid_content_Context_Z;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='shouldTrackNetworkState' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='boolean']]"
		[Register ("shouldTrackNetworkState", "(Landroid/content/Context;Z)V", "")]
		public static unsafe void ShouldTrackNetworkState (global::Android.Content.Context context, bool track)
		{
			if (id_shouldTrackNetworkState_Landroid_content_Context_Z == IntPtr.Zero)
				id_shouldTrackNetworkState_Landroid_content_Context_Z = JNIEnv.GetStaticMethodID (class_ref, "shouldTrackNetworkState", "(Landroid/content/Context;Z)V");
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (context);
				// Two slots of different kinds: slot 0 holds the Context handle and slot 1 the
				// boolean, matching (Landroid/content/Context;Z)V.
				__args [1] = new JValue (track);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_shouldTrackNetworkState_Landroid_content_Context_Z, __args);
			} finally {
			}
		}

		static IntPtr id_showISDemandOnlyInterstitial_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='showISDemandOnlyInterstitial' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("showISDemandOnlyInterstitial", "(Ljava/lang/String;)V", "")]
		public static unsafe void ShowISDemandOnlyInterstitial (string instanceId)
		{
			if (id_showISDemandOnlyInterstitial_Ljava_lang_String_ == IntPtr.Zero)
				id_showISDemandOnlyInterstitial_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "showISDemandOnlyInterstitial", "(Ljava/lang/String;)V");
			// Single-string overload; the two-string overload below adds a placement name under
			// its own cached ID.
			IntPtr native_instanceId = JNIEnv.NewString (instanceId);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_instanceId);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_showISDemandOnlyInterstitial_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_instanceId);
			}
		}

		static IntPtr id_showISDemandOnlyInterstitial_Ljava_lang_String_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='showISDemandOnlyInterstitial' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[Register ("showISDemandOnlyInterstitial", "(Ljava/lang/String;Ljava/lang/String;)V", "")]
		public static unsafe void ShowISDemandOnlyInterstitial (string instanceId, string placementName)
		{
			if (id_showISDemandOnlyInterstitial_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_showISDemandOnlyInterstitial_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "showISDemandOnlyInterstitial", "(Ljava/lang/String;Ljava/lang/String;)V");
			IntPtr native_instanceId = JNIEnv.NewString (instanceId);
			// Both strings are created before the call and both are released in finally. Neither
			// reference depends on the other.
			IntPtr native_placementName = JNIEnv.NewString (placementName);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_instanceId);
				__args [1] = new JValue (native_placementName);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_showISDemandOnlyInterstitial_Ljava_lang_String_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_instanceId);
				JNIEnv.DeleteLocalRef (native_placementName);
			}
		}

		static IntPtr id_showISDemandOnlyRewardedVideo_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='showISDemandOnlyRewardedVideo' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("showISDemandOnlyRewardedVideo", "(Ljava/lang/String;)V", "")]
		public static unsafe void ShowISDemandOnlyRewardedVideo (string instanceId)
		{
			if (id_showISDemandOnlyRewardedVideo_Ljava_lang_String_ == IntPtr.Zero)
				id_showISDemandOnlyRewardedVideo_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "showISDemandOnlyRewardedVideo", "(Ljava/lang/String;)V");
			// Single-string overload keyed by instance ID, with the same conversion and release as
			// the interstitial version.
			IntPtr native_instanceId = JNIEnv.NewString (instanceId);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_instanceId);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_showISDemandOnlyRewardedVideo_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_instanceId);
			}
		}

		static IntPtr id_showISDemandOnlyRewardedVideo_Ljava_lang_String_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='showISDemandOnlyRewardedVideo' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[Register ("showISDemandOnlyRewardedVideo", "(Ljava/lang/String;Ljava/lang/String;)V", "")]
		public static unsafe void ShowISDemandOnlyRewardedVideo (string instanceId, string placementName)
		{
			if (id_showISDemandOnlyRewardedVideo_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_showISDemandOnlyRewardedVideo_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "showISDemandOnlyRewardedVideo", "(Ljava/lang/String;Ljava/lang/String;)V");
			IntPtr native_instanceId = JNIEnv.NewString (instanceId);
			// Two local strings, instance ID then placement name, fill slots 0 and 1 in signature
			// order and are both released afterwards.
			IntPtr native_placementName = JNIEnv.NewString (placementName);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_instanceId);
				__args [1] = new JValue (native_placementName);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_showISDemandOnlyRewardedVideo_Ljava_lang_String_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_instanceId);
				JNIEnv.DeleteLocalRef (native_placementName);
			}
		}

		static IntPtr id_showInterstitial;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='showInterstitial' and count(parameter)=0]"
		[Register ("showInterstitial", "()V", "")]
		public static void ShowInterstitial ()
		{
			// Parameterless overload; the next method passes a placement name to the same Java
			// method name with a different signature.
			if (id_showInterstitial == IntPtr.Zero)
				id_showInterstitial = JNIEnv.GetStaticMethodID (class_ref, "showInterstitial", "()V");
			try {
				JNIEnv.CallStaticVoidMethod (class_ref, id_showInterstitial);
			} finally {
			}
		}

		static IntPtr id_showInterstitial_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='showInterstitial' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("showInterstitial", "(Ljava/lang/String;)V", "")]
		public static unsafe void ShowInterstitial (string placementName)
		{
			if (id_showInterstitial_Ljava_lang_String_ == IntPtr.Zero)
				id_showInterstitial_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "showInterstitial", "(Ljava/lang/String;)V");
			// The placement name is converted and released just like in the other show calls.
			IntPtr native_placementName = JNIEnv.NewString (placementName);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_placementName);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_showInterstitial_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_placementName);
			}
		}

		static IntPtr id_showOfferwall;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='showOfferwall' and count(parameter)=0]"
		[Register ("showOfferwall", "()V", "")]
		public static void ShowOfferwall ()
		{
			// Parameterless overload of showOfferwall, with its own cached ID apart from the
			// string overload.
			if (id_showOfferwall == IntPtr.Zero)
				id_showOfferwall = JNIEnv.GetStaticMethodID (class_ref, "showOfferwall", "()V");
			try {
				JNIEnv.CallStaticVoidMethod (class_ref, id_showOfferwall);
			} finally {
			}
		}

		static IntPtr id_showOfferwall_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='showOfferwall' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("showOfferwall", "(Ljava/lang/String;)V", "")]
		public static unsafe void ShowOfferwall (string placementName)
		{
			if (id_showOfferwall_Ljava_lang_String_ == IntPtr.Zero)
				id_showOfferwall_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "showOfferwall", "(Ljava/lang/String;)V");
			// Same placement string handling as ShowInterstitial(string).
			IntPtr native_placementName = JNIEnv.NewString (placementName);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_placementName);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_showOfferwall_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_placementName);
			}
		}

		static IntPtr id_showRewardedVideo;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='showRewardedVideo' and count(parameter)=0]"
		[Register ("showRewardedVideo", "()V", "")]
		public static void ShowRewardedVideo ()
		{
			// Parameterless overload of showRewardedVideo.
			if (id_showRewardedVideo == IntPtr.Zero)
				id_showRewardedVideo = JNIEnv.GetStaticMethodID (class_ref, "showRewardedVideo", "()V");
			try {
				JNIEnv.CallStaticVoidMethod (class_ref, id_showRewardedVideo);
			} finally {
			}
		}

		static IntPtr id_showRewardedVideo_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='showRewardedVideo' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("showRewardedVideo", "(Ljava/lang/String;)V", "")]
		public static unsafe void ShowRewardedVideo (string placementName)
		{
			if (id_showRewardedVideo_Ljava_lang_String_ == IntPtr.Zero)
				id_showRewardedVideo_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "showRewardedVideo", "(Ljava/lang/String;)V");
			// Same placement string handling as the other show overloads.
			IntPtr native_placementName = JNIEnv.NewString (placementName);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_placementName);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_showRewardedVideo_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_placementName);
			}
		}

		/// <summary>
		/// Weakly holds the one implementor shared by all seven interstitial events of this
		/// instance. EventHelper fills it on the first add and reads it on every later add or
		/// remove; if it has been collected, the next add creates and registers a new one.
		/// </summary>
		WeakReference weak_implementor_SetInterstitialListener;

		public event global::System.EventHandler InterstitialAdClicked {
			add {
				// When no live implementor is held, AddEventHandler creates one with
				// __CreateIInterstitialListenerImplementor, registers it through
				// SetInterstitialListener and stores it in the weak field; otherwise it only
				// attaches the handler. Because the setter is static, the registration targets the
				// Java class, not this wrapper object.
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListener, global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListenerImplementor>(ref weak_implementor_SetInterstitialListener, __CreateIInterstitialListenerImplementor, SetInterstitialListener, __h => __h.OnInterstitialAdClickedHandler += value);
			}
			remove {
				// Detaches the handler. When __IsEmpty reports the implementor empty,
				// SetInterstitialListener(null) unregisters it from Java.
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListener, global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListenerImplementor>(ref weak_implementor_SetInterstitialListener, global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListenerImplementor.__IsEmpty, v => SetInterstitialListener (null), __h => __h.OnInterstitialAdClickedHandler -= value);
			}
		}

		public event global::System.EventHandler InterstitialAdClosed {
			add {
				// Shares the implementor and weak field with InterstitialAdClicked. Adding this
				// handler after a click handler reuses the same Java listener instead of
				// registering a second one.
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListener, global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListenerImplementor>(ref weak_implementor_SetInterstitialListener, __CreateIInterstitialListenerImplementor, SetInterstitialListener, __h => __h.OnInterstitialAdClosedHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListener, global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListenerImplementor>(ref weak_implementor_SetInterstitialListener, global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListenerImplementor.__IsEmpty, v => SetInterstitialListener (null), __h => __h.OnInterstitialAdClosedHandler -= value);
			}
		}

		public event global::System.EventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.InterstitialAdLoadFailedEventArgs> InterstitialAdLoadFailed {
			add {
				// Handlers receive InterstitialAdLoadFailedEventArgs rather than plain EventArgs;
				// the wiring is the same as for the other interstitial events.
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListener, global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListenerImplementor>(ref weak_implementor_SetInterstitialListener, __CreateIInterstitialListenerImplementor, SetInterstitialListener, __h => __h.OnInterstitialAdLoadFailedHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListener, global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListenerImplementor>(ref weak_implementor_SetInterstitialListener, global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListenerImplementor.__IsEmpty, v => SetInterstitialListener (null), __h => __h.OnInterstitialAdLoadFailedHandler -= value);
			}
		}

		public event global::System.EventHandler InterstitialAdOpened {
			add {
				// Same shared implementor; only the handler property it attaches to differs.
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListener, global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListenerImplementor>(ref weak_implementor_SetInterstitialListener, __CreateIInterstitialListenerImplementor, SetInterstitialListener, __h => __h.OnInterstitialAdOpenedHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListener, global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListenerImplementor>(ref weak_implementor_SetInterstitialListener, global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListenerImplementor.__IsEmpty, v => SetInterstitialListener (null), __h => __h.OnInterstitialAdOpenedHandler -= value);
			}
		}

		public event global::System.EventHandler InterstitialAdReady {
			add {
				// Same shared implementor, attached through OnInterstitialAdReadyHandler.
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListener, global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListenerImplementor>(ref weak_implementor_SetInterstitialListener, __CreateIInterstitialListenerImplementor, SetInterstitialListener, __h => __h.OnInterstitialAdReadyHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListener, global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListenerImplementor>(ref weak_implementor_SetInterstitialListener, global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListenerImplementor.__IsEmpty, v => SetInterstitialListener (null), __h => __h.OnInterstitialAdReadyHandler -= value);
			}
		}

		public event global::System.EventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.InterstitialAdShowFailedEventArgs> InterstitialAdShowFailed {
			add {
				// Carries InterstitialAdShowFailedEventArgs; registration and unregistration
				// follow the shared pattern.
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListener, global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListenerImplementor>(ref weak_implementor_SetInterstitialListener, __CreateIInterstitialListenerImplementor, SetInterstitialListener, __h => __h.OnInterstitialAdShowFailedHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListener, global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListenerImplementor>(ref weak_implementor_SetInterstitialListener, global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListenerImplementor.__IsEmpty, v => SetInterstitialListener (null), __h => __h.OnInterstitialAdShowFailedHandler -= value);
			}
		}

		public event global::System.EventHandler InterstitialAdShowSucceeded {
			add {
				// Last of the interstitial events; removing it clears the Java listener only if
				// __IsEmpty reports the implementor empty.
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListener, global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListenerImplementor>(ref weak_implementor_SetInterstitialListener, __CreateIInterstitialListenerImplementor, SetInterstitialListener, __h => __h.OnInterstitialAdShowSucceededHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListener, global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListenerImplementor>(ref weak_implementor_SetInterstitialListener, global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListenerImplementor.__IsEmpty, v => SetInterstitialListener (null), __h => __h.OnInterstitialAdShowSucceededHandler -= value);
			}
		}

		global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListenerImplementor __CreateIInterstitialListenerImplementor ()
		{
			// Factory passed to EventHelper. It hands this instance to the new implementor's
			// constructor.
			return new global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListenerImplementor (this);
		}

		/// <summary>
		/// Weak slot for the log listener implementor, kept apart from the other listener kinds.
		/// </summary>
		WeakReference weak_implementor_SetLogListener;

		public event global::System.EventHandler<global::Com.Lorvodor.Mediationsdk.Logger.LogEventArgs> Log {
			add {
				// The log listener has a single callback, so its implementor exposes one Handler
				// instead of per-callback handler names.
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Logger.ILogListener, global::Com.Lorvodor.Mediationsdk.Logger.ILogListenerImplementor>(ref weak_implementor_SetLogListener, __CreateILogListenerImplementor, SetLogListener, __h => __h.Handler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Logger.ILogListener, global::Com.Lorvodor.Mediationsdk.Logger.ILogListenerImplementor>(ref weak_implementor_SetLogListener, global::Com.Lorvodor.Mediationsdk.Logger.ILogListenerImplementor.__IsEmpty, v => SetLogListener (null), __h => __h.Handler -= value);
			}
		}

		global::Com.Lorvodor.Mediationsdk.Logger.ILogListenerImplementor __CreateILogListenerImplementor ()
		{
			// Factory for the log implementor, built with this instance.
			return new global::Com.Lorvodor.Mediationsdk.Logger.ILogListenerImplementor (this);
		}

		/// <summary>
		/// Weak slot shared by the six offerwall events below.
		/// </summary>
		WeakReference weak_implementor_SetOfferwallListener;

		public event global::System.EventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.GetOfferwallCreditsFailedEventArgs> GetOfferwallCreditsFailed {
			add {
				// The first offerwall handler added creates the implementor and registers it
				// through SetOfferwallListener; later ones attach to it.
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener, global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor>(ref weak_implementor_SetOfferwallListener, __CreateIOfferwallListenerImplementor, SetOfferwallListener, __h => __h.OnGetOfferwallCreditsFailedHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener, global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor>(ref weak_implementor_SetOfferwallListener, global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor.__IsEmpty, v => SetOfferwallListener (null), __h => __h.OnGetOfferwallCreditsFailedHandler -= value);
			}
		}

		public event global::System.EventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.OfferwallAdCreditedEventArgs> OfferwallAdCredited {
			add {
				// Same shared offerwall implementor; handlers receive
				// OfferwallAdCreditedEventArgs.
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener, global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor>(ref weak_implementor_SetOfferwallListener, __CreateIOfferwallListenerImplementor, SetOfferwallListener, __h => __h.OnOfferwallAdCreditedHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener, global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor>(ref weak_implementor_SetOfferwallListener, global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor.__IsEmpty, v => SetOfferwallListener (null), __h => __h.OnOfferwallAdCreditedHandler -= value);
			}
		}

		public event global::System.EventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.OfferwallAvailableEventArgs> OfferwallAvailable {
			add {
				// Same shared implementor, attached through OnOfferwallAvailableHandler, with
				// OfferwallAvailableEventArgs.
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener, global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor>(ref weak_implementor_SetOfferwallListener, __CreateIOfferwallListenerImplementor, SetOfferwallListener, __h => __h.OnOfferwallAvailableHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener, global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor>(ref weak_implementor_SetOfferwallListener, global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor.__IsEmpty, v => SetOfferwallListener (null), __h => __h.OnOfferwallAvailableHandler -= value);
			}
		}

		public event global::System.EventHandler OfferwallClosed {
			add {
				// Plain EventHandler on the shared offerwall implementor.
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener, global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor>(ref weak_implementor_SetOfferwallListener, __CreateIOfferwallListenerImplementor, SetOfferwallListener, __h => __h.OnOfferwallClosedHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener, global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor>(ref weak_implementor_SetOfferwallListener, global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor.__IsEmpty, v => SetOfferwallListener (null), __h => __h.OnOfferwallClosedHandler -= value);
			}
		}

		public event global::System.EventHandler OfferwallOpened {
			add {
				// Plain EventHandler on the shared offerwall implementor.
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener, global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor>(ref weak_implementor_SetOfferwallListener, __CreateIOfferwallListenerImplementor, SetOfferwallListener, __h => __h.OnOfferwallOpenedHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener, global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor>(ref weak_implementor_SetOfferwallListener, global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor.__IsEmpty, v => SetOfferwallListener (null), __h => __h.OnOfferwallOpenedHandler -= value);
			}
		}

		public event global::System.EventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.OfferwallShowFailedEventArgs> OfferwallShowFailed {
			add {
				// Removing the last offerwall handler from any of these six events is what
				// triggers SetOfferwallListener(null).
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener, global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor>(ref weak_implementor_SetOfferwallListener, __CreateIOfferwallListenerImplementor, SetOfferwallListener, __h => __h.OnOfferwallShowFailedHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener, global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor>(ref weak_implementor_SetOfferwallListener, global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor.__IsEmpty, v => SetOfferwallListener (null), __h => __h.OnOfferwallShowFailedHandler -= value);
			}
		}

		global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor __CreateIOfferwallListenerImplementor ()
		{
			// Factory for the offerwall implementor, built with this instance.
			return new global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor (this);
		}

		WeakReference weak_implementor_SetRewardedInterstitialListener;

		/// <summary>
		/// Single-callback listener, so the implementor exposes one Handler. Adding the first
		/// handler registers it through SetRewardedInterstitialListener.
		/// </summary>
		public event global::System.EventHandler RewardedInterstitial {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedInterstitialListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedInterstitialListenerImplementor>(ref weak_implementor_SetRewardedInterstitialListener, __CreateIRewardedInterstitialListenerImplementor, SetRewardedInterstitialListener, __h => __h.Handler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedInterstitialListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedInterstitialListenerImplementor>(ref weak_implementor_SetRewardedInterstitialListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedInterstitialListenerImplementor.__IsEmpty, v => SetRewardedInterstitialListener (null), __h => __h.Handler -= value);
			}
		}

		global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedInterstitialListenerImplementor __CreateIRewardedInterstitialListenerImplementor ()
		{
			// Factory for the rewarded interstitial implementor.
			return new global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedInterstitialListenerImplementor (this);
		}

		/// <summary>
		/// Weak slot shared by the eight rewarded video events below.
		/// </summary>
		WeakReference weak_implementor_SetRewardedVideoListener;

		public event global::System.EventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.RewardedVideoAdClickedEventArgs> RewardedVideoAdClicked {
			add {
				// First of eight rewarded video events that share one implementor and one Java
				// registration through SetRewardedVideoListener.
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor>(ref weak_implementor_SetRewardedVideoListener, __CreateIRewardedVideoListenerImplementor, SetRewardedVideoListener, __h => __h.OnRewardedVideoAdClickedHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor>(ref weak_implementor_SetRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor.__IsEmpty, v => SetRewardedVideoListener (null), __h => __h.OnRewardedVideoAdClickedHandler -= value);
			}
		}

		public event global::System.EventHandler RewardedVideoAdClosed {
			add {
				// Same shared rewarded video implementor, attached through
				// OnRewardedVideoAdClosedHandler.
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor>(ref weak_implementor_SetRewardedVideoListener, __CreateIRewardedVideoListenerImplementor, SetRewardedVideoListener, __h => __h.OnRewardedVideoAdClosedHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor>(ref weak_implementor_SetRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor.__IsEmpty, v => SetRewardedVideoListener (null), __h => __h.OnRewardedVideoAdClosedHandler -= value);
			}
		}

		public event global::System.EventHandler RewardedVideoAdEnded {
			add {
				// Same shared rewarded video implementor, attached through
				// OnRewardedVideoAdEndedHandler.
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor>(ref weak_implementor_SetRewardedVideoListener, __CreateIRewardedVideoListenerImplementor, SetRewardedVideoListener, __h => __h.OnRewardedVideoAdEndedHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor>(ref weak_implementor_SetRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor.__IsEmpty, v => SetRewardedVideoListener (null), __h => __h.OnRewardedVideoAdEndedHandler -= value);
			}
		}

		public event global::System.EventHandler RewardedVideoAdOpened {
			add {
				// Same shared rewarded video implementor, attached through
				// OnRewardedVideoAdOpenedHandler.
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor>(ref weak_implementor_SetRewardedVideoListener, __CreateIRewardedVideoListenerImplementor, SetRewardedVideoListener, __h => __h.OnRewardedVideoAdOpenedHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor>(ref weak_implementor_SetRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor.__IsEmpty, v => SetRewardedVideoListener (null), __h => __h.OnRewardedVideoAdOpenedHandler -= value);
			}
		}

		public event global::System.EventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.RewardedVideoAdRewardedEventArgs> RewardedVideoAdRewarded {
			add {
				// Handlers receive RewardedVideoAdRewardedEventArgs; the wiring is the shared
				// pattern.
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor>(ref weak_implementor_SetRewardedVideoListener, __CreateIRewardedVideoListenerImplementor, SetRewardedVideoListener, __h => __h.OnRewardedVideoAdRewardedHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor>(ref weak_implementor_SetRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor.__IsEmpty, v => SetRewardedVideoListener (null), __h => __h.OnRewardedVideoAdRewardedHandler -= value);
			}
		}

		public event global::System.EventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.RewardedVideoAdShowFailedEventArgs> RewardedVideoAdShowFailed {
			add {
				// Carries RewardedVideoAdShowFailedEventArgs on the shared implementor.
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor>(ref weak_implementor_SetRewardedVideoListener, __CreateIRewardedVideoListenerImplementor, SetRewardedVideoListener, __h => __h.OnRewardedVideoAdShowFailedHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor>(ref weak_implementor_SetRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor.__IsEmpty, v => SetRewardedVideoListener (null), __h => __h.OnRewardedVideoAdShowFailedHandler -= value);
			}
		}

		public event global::System.EventHandler RewardedVideoAdStarted {
			add {
				// Same shared rewarded video implementor, attached through
				// OnRewardedVideoAdStartedHandler.
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor>(ref weak_implementor_SetRewardedVideoListener, __CreateIRewardedVideoListenerImplementor, SetRewardedVideoListener, __h => __h.OnRewardedVideoAdStartedHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor>(ref weak_implementor_SetRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor.__IsEmpty, v => SetRewardedVideoListener (null), __h => __h.OnRewardedVideoAdStartedHandler -= value);
			}
		}

		public event global::System.EventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.RewardedVideoAvailabilityChangedEventArgs> RewardedVideoAvailabilityChanged {
			add {
				// Carries RewardedVideoAvailabilityChangedEventArgs. Removing the last handler
				// across the eight events unregisters the listener with null.
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor>(ref weak_implementor_SetRewardedVideoListener, __CreateIRewardedVideoListenerImplementor, SetRewardedVideoListener, __h => __h.OnRewardedVideoAvailabilityChangedHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor>(ref weak_implementor_SetRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor.__IsEmpty, v => SetRewardedVideoListener (null), __h => __h.OnRewardedVideoAvailabilityChangedHandler -= value);
			}
		}

		global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor __CreateIRewardedVideoListenerImplementor ()
		{
			// Factory for the rewarded video implementor, built with this instance.
			return new global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor (this);
		}

		WeakReference weak_implementor_SetSegmentListener;

		public event global::System.EventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.SegmentEventArgs> Segment {
			add {
				// Single-callback segment listener using one Handler. It registers through
				// SetSegmentListener and clears with null once empty.
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.ISegmentListener, global::Com.Lorvodor.Mediationsdk.Sdk.ISegmentListenerImplementor>(ref weak_implementor_SetSegmentListener, __CreateISegmentListenerImplementor, SetSegmentListener, __h => __h.Handler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.ISegmentListener, global::Com.Lorvodor.Mediationsdk.Sdk.ISegmentListenerImplementor>(ref weak_implementor_SetSegmentListener, global::Com.Lorvodor.Mediationsdk.Sdk.ISegmentListenerImplementor.__IsEmpty, v => SetSegmentListener (null), __h => __h.Handler -= value);
			}
		}

		global::Com.Lorvodor.Mediationsdk.Sdk.ISegmentListenerImplementor __CreateISegmentListenerImplementor ()
		{
			// Factory for the segment implementor.
			return new global::Com.Lorvodor.Mediationsdk.Sdk.ISegmentListenerImplementor (this);
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource.AD_UNIT']"
		[global::Android.Runtime.Register ("com/ironsource/mediationsdk/IronSource$AD_UNIT", DoNotGenerateAcw=true)]
		public sealed class AD_UNIT : global::Java.Lang.Enum {


			/// <summary>
			/// Cached static field ID for BANNER, looked up on the first read of Banner.
			/// </summary>
			static IntPtr BANNER_jfieldId;

			// Metadata.xml XPath field reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource.AD_UNIT']/field[@name='BANNER']"
			[Register ("BANNER")]
			public static global::Com.Lorvodor.Mediationsdk.IronSource.AD_UNIT Banner {
				get  {
					// Inside AD_UNIT, class_ref resolves to the nested class's own property
					// declared below. The field is therefore looked up on the $AD_UNIT Java class,
					// not the outer one.
					if (BANNER_jfieldId == IntPtr.Zero)
						BANNER_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "BANNER", "Lcom/ironsource/mediationsdk/IronSource$AD_UNIT;");
					// GetStaticObjectField returns a new local reference on each read. GetObject
					// with TransferLocalRef takes it over and returns the managed wrapper for that
					// enum constant.
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, BANNER_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.IronSource.AD_UNIT> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr INTERSTITIAL_jfieldId;

			// Metadata.xml XPath field reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource.AD_UNIT']/field[@name='INTERSTITIAL']"
			[Register ("INTERSTITIAL")]
			public static global::Com.Lorvodor.Mediationsdk.IronSource.AD_UNIT Interstitial {
				get  {
					// Same pattern as Banner. The JNI type string names the enum class itself,
					// because each constant is an instance of it.
					if (INTERSTITIAL_jfieldId == IntPtr.Zero)
						INTERSTITIAL_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "INTERSTITIAL", "Lcom/ironsource/mediationsdk/IronSource$AD_UNIT;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, INTERSTITIAL_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.IronSource.AD_UNIT> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr OFFERWALL_jfieldId;

			// Metadata.xml XPath field reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource.AD_UNIT']/field[@name='OFFERWALL']"
			[Register ("OFFERWALL")]
			public static global::Com.Lorvodor.Mediationsdk.IronSource.AD_UNIT Offerwall {
				get  {
					// Same lazy field ID lookup and wrapping as the other constants.
					if (OFFERWALL_jfieldId == IntPtr.Zero)
						OFFERWALL_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "OFFERWALL", "Lcom/ironsource/mediationsdk/IronSource$AD_UNIT;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, OFFERWALL_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.IronSource.AD_UNIT> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr REWARDED_VIDEO_jfieldId;

			// Metadata.xml XPath field reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource.AD_UNIT']/field[@name='REWARDED_VIDEO']"
			[Register ("REWARDED_VIDEO")]
			public static global::Com.Lorvodor.Mediationsdk.IronSource.AD_UNIT RewardedVideo {
				get  {
					// Same lazy field ID lookup and wrapping as the other constants.
					if (REWARDED_VIDEO_jfieldId == IntPtr.Zero)
						REWARDED_VIDEO_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "REWARDED_VIDEO", "Lcom/ironsource/mediationsdk/IronSource$AD_UNIT;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, REWARDED_VIDEO_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.IronSource.AD_UNIT> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// Separate class handle cache for the nested Java enum. The new modifier hides the
			/// inherited field; inside AD_UNIT this name also shadows the outer class's field.
			/// </summary>
			internal new static IntPtr java_class_handle;
			internal static IntPtr class_ref {
				get {
					// The $ is the JNI form of a nested class name. Every member of AD_UNIT,
					// including the field IDs above, resolves against this handle.
					return JNIEnv.FindClass ("com/ironsource/mediationsdk/IronSource$AD_UNIT", ref java_class_handle);
				}
			}

			protected override IntPtr ThresholdClass {
				// Reports the enum's own Java class, not the outer one, for the runtime's type
				// boundary.
				get {
					return class_ref;
				}
			}

			protected override global::System.Type ThresholdType {
				get {
					// Names AD_UNIT, pairing with the ThresholdClass above.
					return typeof (AD_UNIT);
				}
			}

			/// <summary>
			/// Outside this assembly, AD_UNIT values come from the static properties, ValueOf or
			/// Values, all of which wrap existing Java objects.
			/// </summary>
			internal AD_UNIT (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			static IntPtr id_valueOf_Ljava_lang_String_;
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource.AD_UNIT']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("valueOf", "(Ljava/lang/String;)Lcom/ironsource/mediationsdk/IronSource$AD_UNIT;", "")]
			public static unsafe global::Com.Lorvodor.Mediationsdk.IronSource.AD_UNIT ValueOf (string name)
			{
				if (id_valueOf_Ljava_lang_String_ == IntPtr.Zero)
					id_valueOf_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "valueOf", "(Ljava/lang/String;)Lcom/ironsource/mediationsdk/IronSource$AD_UNIT;");
				IntPtr native_name = JNIEnv.NewString (name);
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_name);
					// Java's Enum.valueOf matches the constant name exactly. ValueOf("BANNER")
					// returns the same constant as Banner, while an unknown or differently cased
					// name makes the Java call throw, and that exception comes out of this call.
					global::Com.Lorvodor.Mediationsdk.IronSource.AD_UNIT __ret = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.IronSource.AD_UNIT> (JNIEnv.CallStaticObjectMethod  (class_ref, id_valueOf_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
					return __ret;
				} finally {
					// The name string is released whether valueOf returned or threw.
					JNIEnv.DeleteLocalRef (native_name);
				}
			}

			static IntPtr id_values;
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource.AD_UNIT']/method[@name='values' and count(parameter)=0]"
			[Register ("values", "()[Lcom/ironsource/mediationsdk/IronSource$AD_UNIT;", "")]
			public static unsafe global::Com.Lorvodor.Mediationsdk.IronSource.AD_UNIT[] Values ()
			{
				if (id_values == IntPtr.Zero)
					id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/ironsource/mediationsdk/IronSource$AD_UNIT;");
				try {
					// values() returns a fresh Java array. GetArray copies its elements into a new
					// managed AD_UNIT[] in Java's declaration order and, through TransferLocalRef,
					// releases the Java array reference.
					return (global::Com.Lorvodor.Mediationsdk.IronSource.AD_UNIT[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (global::Com.Lorvodor.Mediationsdk.IronSource.AD_UNIT));
				} finally {
				}
			}
		}
	}
}
