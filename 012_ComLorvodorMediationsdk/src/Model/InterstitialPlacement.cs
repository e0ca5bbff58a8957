/*
 * Wraps a Java placement object for interstitial use so managed code can construct it and read its
 * id, name and availability settings through JNI. Each getter looks up its JNI method ID once,
 * caches it in a static field, then calls into Java. The n_ static callbacks run the other way,
 * letting Java read these values from a managed subclass that overrides the properties. The class
 * handle from class_ref is shared by the constructor and every getter, and the Java peer must
 * exist before any getter uses Handle.
 */
using System;
using Android.Runtime;

namespace Com.Lorvodor.Mediationsdk.Model
{
	[Register("com/lorvodor/mediationsdk/model/InterstitialPlacement", DoNotGenerateAcw = true)]
	public class InterstitialPlacement : Java.Lang.Object
	{
		/// <summary>
		/// Filled by JNIEnv.FindClass on the first read of class_ref, so the lookup of the class by
		/// name happens once rather than on every call.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref
		{
			get
			{
				return JNIEnv.FindClass ("com/lorvodor/mediationsdk/model/InterstitialPlacement", ref java_class_handle);
			}
		}

		/// <summary>
		/// With ThresholdType, this lets each getter tell whether the object is exactly this class
		/// or a managed subclass, and it names the Java class whose own implementation is called in
		/// the subclass case.
		/// </summary>
		protected override IntPtr ThresholdClass
		{
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType
		{
			get { return typeof (InterstitialPlacement); }
		}

		/// <summary>
		/// Used by the runtime to wrap an existing Java object; transfer says whether this wrapper
		/// takes over the given JNI reference or leaves it with the caller.
		/// </summary>
		protected InterstitialPlacement(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}
		#region Computed properties
		#region Methods and Constructors
		/// <summary>
		/// Cached ID of the three-argument Java constructor, used only when the object being built
		/// is exactly this class.
		/// </summary>
		static IntPtr id_ctor_ILjava_lang_String_Lcom_lorvodor_mediationsdk_model_PlacementAvailabilitySettings_;
		/// <summary>
		///  Constructor
		/// </summary>
		/// <param name="placementId">The placement id.</param>
		/// <param name="placementName">The placement name.</param>
		/// <param name="placementAvailabilitySettings">The placement availability configurations.</param>
		/// <java-name>
		/// &lt;init&gt;
		/// </java-name>
		[Register(".ctor", "(ILjava/lang/String;Lcom/lorvodor/mediationsdk/model/PlacementAvailabilitySettings;)V", "")]
		public unsafe InterstitialPlacement(int placementId, string placementName, global::Com.Lorvodor.Mediationsdk.Model.PlacementAvailabilitySettings placementAvailabilitySettings) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero Handle means the Java peer already exists, for example when Java created
			// the object and the runtime is building its managed side, so a second Java instance
			// must not be made.
			if (Handle != IntPtr.Zero)
				return;
			// The string becomes a JNI local reference that has to stay alive until the Java
			// constructor returns; the finally block releases it.
			var native_placementName = JNIEnv.NewString (placementName);
			try
			{
				const string __id = "(ILjava/lang/String;Lcom/lorvodor/mediationsdk/model/PlacementAvailabilitySettings;)V";
				JValue[] __args = new JValue [3];
				__args [0] = new JValue (placementId);
				__args [1] = new JValue (native_placementName);
				__args [2] = new JValue (placementAvailabilitySettings);
				// For a managed subclass the Java object is created through the subclass type, so
				// its own Java counterpart is built and its overrides are reachable from Java; the
				// cached constructor ID is skipped on this path.
				if (GetType () != typeof (InterstitialPlacement)) {
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), __id, __args),
							JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, __id, __args);
					return;
				}

				if (id_ctor_ILjava_lang_String_Lcom_lorvodor_mediationsdk_model_PlacementAvailabilitySettings_ == IntPtr.Zero)
					id_ctor_ILjava_lang_String_Lcom_lorvodor_mediationsdk_model_PlacementAvailabilitySettings_ = JNIEnv.GetMethodID (class_ref, "<init>", __id);
				// StartCreateInstance allocates the Java object and SetHandle takes over its local
				// reference before FinishCreateInstance runs the Java constructor, so the managed
				// peer is already attached if Java calls back during construction.
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor_ILjava_lang_String_Lcom_lorvodor_mediationsdk_model_PlacementAvailabilitySettings_, __args),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_ILjava_lang_String_Lcom_lorvodor_mediationsdk_model_PlacementAvailabilitySettings_, __args);
			}
			finally
			{
				// Runs on every exit, including the subclass return and any exception, so the
				// string's local reference does not outlive the constructor.
				JNIEnv.DeleteLocalRef (native_placementName);
			}
		}
		#endregion
		#region Methods
		static Delegate cb_getPlacementAvailabilitySettings;
		#pragma warning disable 0169
		/// <summary>
		/// Built once and reused; the property's Register attribute names this method so the
		/// runtime can bind n_GetPlacementAvailabilitySettings as the native body of
		/// getPlacementAvailabilitySettings for managed subclasses.
		/// </summary>
		static Delegate GetGetPlacementAvailabilitySettingsHandler ()
		{
			if (cb_getPlacementAvailabilitySettings == null)
				cb_getPlacementAvailabilitySettings = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetPlacementAvailabilitySettings);
			return cb_getPlacementAvailabilitySettings;
		}

		/// <summary>
		/// Finds the managed object behind native__this without taking ownership of that reference,
		/// reads the possibly overridden property, and returns a new local JNI reference to the
		/// result for Java.
		/// </summary>
		static IntPtr n_GetPlacementAvailabilitySettings (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lorvodor.Mediationsdk.Model.InterstitialPlacement __this = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Model.InterstitialPlacement> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.PlacementAvailabilitySettings);
		}
		#pragma warning restore 0169

		#endregion
		#region Methods
		static IntPtr id_getPlacementAvailabilitySettings;
		public virtual unsafe global::Com.Lorvodor.Mediationsdk.Model.PlacementAvailabilitySettings PlacementAvailabilitySettings
		{
			[Register("getPlacementAvailabilitySettings", "()Lcom/lorvodor/mediationsdk/model/PlacementAvailabilitySettings;", "GetGetPlacementAvailabilitySettingsHandler")]
			get
			{
				if (id_getPlacementAvailabilitySettings == IntPtr.Zero)
					id_getPlacementAvailabilitySettings = JNIEnv.GetMethodID (class_ref, "getPlacementAvailabilitySettings", "()Lcom/lorvodor/mediationsdk/model/PlacementAvailabilitySettings;");

				// Exactly this class gets a normal virtual call; a subclass gets a nonvirtual call
				// on ThresholdClass, so a managed override that calls base reaches the Java
				// implementation instead of looping back through the n_ callback. TransferLocalRef
				// lets the returned wrapper own the result reference.
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Model.PlacementAvailabilitySettings> (JNIEnv.CallObjectMethod (Handle, id_getPlacementAvailabilitySettings), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Model.PlacementAvailabilitySettings> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getPlacementAvailabilitySettings", "()Lcom/lorvodor/mediationsdk/model/PlacementAvailabilitySettings;")), JniHandleOwnership.TransferLocalRef);
			}
		}
		static Delegate cb_getPlacementId;
		#pragma warning disable 0169
		static Delegate GetGetPlacementIdHandler ()
		{
			if (cb_getPlacementId == null)
				cb_getPlacementId = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, Int32>) n_GetPlacementId);
			return cb_getPlacementId;
		}

		/// <summary>
		/// An int crosses JNI by value, so the property is returned directly with no reference
		/// conversion.
		/// </summary>
		static int n_GetPlacementId (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lorvodor.Mediationsdk.Model.InterstitialPlacement __this = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Model.InterstitialPlacement> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.PlacementId;
		}
		#pragma warning restore 0169

		#endregion
		#region Methods
		static IntPtr id_getPlacementId;
		public virtual unsafe int PlacementId
		{
			[Register("getPlacementId", "()I", "GetGetPlacementIdHandler")]
			get
			{
				if (id_getPlacementId == IntPtr.Zero)
					id_getPlacementId = JNIEnv.GetMethodID (class_ref, "getPlacementId", "()I");

				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod (Handle, id_getPlacementId);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getPlacementId", "()I"));
			}
		}
		static Delegate cb_getPlacementName;
		#pragma warning disable 0169
		static Delegate GetGetPlacementNameHandler ()
		{
			if (cb_getPlacementName == null)
				cb_getPlacementName = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetPlacementName);
			return cb_getPlacementName;
		}

		static IntPtr n_GetPlacementName (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lorvodor.Mediationsdk.Model.InterstitialPlacement __this = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Model.InterstitialPlacement> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed string is turned into a new Java string whose local reference is handed
			// to Java as the return value.
			return JNIEnv.NewString (__this.PlacementName);
		}
		#pragma warning restore 0169

		#endregion
		#region Methods
		static IntPtr id_getPlacementName;
		public virtual unsafe string PlacementName
		{
			[Register("getPlacementName", "()Ljava/lang/String;", "GetGetPlacementNameHandler")]
			get
			{
				if (id_getPlacementName == IntPtr.Zero)
					id_getPlacementName = JNIEnv.GetMethodID (class_ref, "getPlacementName", "()Ljava/lang/String;");

				// GetString reads the Java string into a managed one and, because of
				// TransferLocalRef, releases the local reference the call returned.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getPlacementName), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getPlacementName", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}
		#endregion
		#endregion
	}
}
