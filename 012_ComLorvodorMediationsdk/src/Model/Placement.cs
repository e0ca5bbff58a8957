/*
 * Exposes a Java placement that carries a reward name and amount besides its id, name and
 * availability settings, wrapping it for managed code through JNI. The constructor turns both
 * strings into JNI local references, packs five arguments and creates the Java peer, either
 * directly for this class or through the managed subclass type, and releases the two string
 * references whatever happens. Each of the five getters caches its Java method ID in a static
 * field on first use. Each is paired with an n_ callback and a handler factory that let Java read
 * the value back from a managed subclass overriding the property.
 */
using System;
using Android.Runtime;

namespace Com.Lorvodor.Mediationsdk.Model
{
	[Register("com/lorvodor/mediationsdk/model/Placement", DoNotGenerateAcw = true)]
	public class Placement : Java.Lang.Object
	{
		/// <summary>
		/// Receives the class handle found by JNIEnv.FindClass the first time class_ref is read;
		/// later reads reuse it.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref
		{
			get
			{
				return JNIEnv.FindClass ("com/lorvodor/mediationsdk/model/Placement", ref java_class_handle);
			}
		}

		/// <summary>
		/// The getters compare GetType() with ThresholdType, and in the subclass case they call the
		/// implementation of this Java class directly through ThresholdClass.
		/// </summary>
		protected override IntPtr ThresholdClass
		{
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType
		{
			get { return typeof (Placement); }
		}

		/// <summary>
		/// Lets the runtime wrap a Java object that already exists; transfer decides who owns the
		/// incoming JNI reference.
		/// </summary>
		protected Placement(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}
		#region Computed properties
		#region Methods and Constructors
		/// <summary>
		/// Cached ID of the five-argument Java constructor, reused only when constructing exactly
		/// Placement.
		/// </summary>
		static IntPtr id_ctor_ILjava_lang_String_Ljava_lang_String_ILcom_lorvodor_mediationsdk_model_PlacementAvailabilitySettings_;
		/// <summary>
		///  Constructor
		/// </summary>
		/// <param name="placementId">The placement id.</param>
		/// <param name="placementName">The placement name.</param>
		/// <param name="rewardName">The reward name.</param>
		/// <param name="rewardAmount">The reward amount.</param>
		/// <param name="placementAvailabilitySettings">The placement availability settings.</param>
		/// <java-name>
		/// &lt;init&gt;
		/// </java-name>
		[Register(".ctor", "(ILjava/lang/String;Ljava/lang/String;ILcom/lorvodor/mediationsdk/model/PlacementAvailabilitySettings;)V", "")]
		public unsafe Placement(int placementId, string placementName, string rewardName, int rewardAmount, global::Com.Lorvodor.Mediationsdk.Model.PlacementAvailabilitySettings placementAvailabilitySettings) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Skips creating a Java object when a peer is already attached, as happens when Java
			// itself started the construction.
			if (Handle != IntPtr.Zero)
				return;
			// Both strings become JNI local references that must live until the Java constructor
			// has run; the finally block frees them.
			var native_placementName = JNIEnv.NewString (placementName);
			var native_rewardName = JNIEnv.NewString (rewardName);
			try
			{
				const string __id = "(ILjava/lang/String;Ljava/lang/String;ILcom/lorvodor/mediationsdk/model/PlacementAvailabilitySettings;)V";
				// Five slots match the five parameters of the signature in order: placementId at
				// 0, placementName at 1, rewardName at 2, rewardAmount at 3 and the settings at 4,
				// so the two ints and two strings cannot be swapped without changing the meaning.
				JValue[] __args = new JValue [5];
				__args [0] = new JValue (placementId);
				__args [1] = new JValue (native_placementName);
				__args [2] = new JValue (native_rewardName);
				__args [3] = new JValue (rewardAmount);
				__args [4] = new JValue (placementAvailabilitySettings);
				// A managed subclass is created through its own type, so its Java counterpart is
				// built instead of a plain Placement; the cached constructor ID is not used here.
				if (GetType () != typeof (Placement)) {
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), __id, __args),
							JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, __id, __args);
					return;
				}

				if (id_ctor_ILjava_lang_String_Ljava_lang_String_ILcom_lorvodor_mediationsdk_model_PlacementAvailabilitySettings_ == IntPtr.Zero)
					id_ctor_ILjava_lang_String_Ljava_lang_String_ILcom_lorvodor_mediationsdk_model_PlacementAvailabilitySettings_ = JNIEnv.GetMethodID (class_ref, "<init>", __id);
				// The object is allocated and attached to this wrapper first, then the Java
				// constructor runs on it, so callbacks from inside the constructor can already
				// find the managed peer.
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor_ILjava_lang_String_Ljava_lang_String_ILcom_lorvodor_mediationsdk_model_PlacementAvailabilitySettings_, __args),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_ILjava_lang_String_Ljava_lang_String_ILcom_lorvodor_mediationsdk_model_PlacementAvailabilitySettings_, __args);
			}
			finally
			{
				// Both deletions run on every exit, including the subclass path and exceptions, so
				// neither string reference leaks.
				JNIEnv.DeleteLocalRef (native_placementName);
				JNIEnv.DeleteLocalRef (native_rewardName);
			}
		}
		#endregion
		#region Methods
		static Delegate cb_getPlacementAvailabilitySettings;
		#pragma warning disable 0169
		/// <summary>
		/// Created at most once and cached; the Register attribute on the getter names this
		/// factory, and the runtime uses it to bind n_GetPlacementAvailabilitySettings for managed
		/// subclasses.
		/// </summary>
		static Delegate GetGetPlacementAvailabilitySettingsHandler ()
		{
			if (cb_getPlacementAvailabilitySettings == null)
				cb_getPlacementAvailabilitySettings = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetPlacementAvailabilitySettings);
			return cb_getPlacementAvailabilitySettings;
		}

		/// <summary>
		/// Called from Java on a managed subclass: looks up the managed object without owning
		/// native__this, reads the property, and returns a fresh local JNI reference to the value.
		/// </summary>
		static IntPtr n_GetPlacementAvailabilitySettings (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lorvodor.Mediationsdk.Model.Placement __this = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Model.Placement> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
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

				// A virtual call is used only when the object is exactly Placement; otherwise the
				// nonvirtual call on ThresholdClass keeps a managed override that calls base from
				// recursing into itself through Java.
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
		/// Reads the possibly overridden managed property for Java; the int needs no reference
		/// handling.
		/// </summary>
		static int n_GetPlacementId (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lorvodor.Mediationsdk.Model.Placement __this = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Model.Placement> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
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

		/// <summary>
		/// Builds a new Java string from the managed value and returns its local reference to the
		/// Java caller.
		/// </summary>
		static IntPtr n_GetPlacementName (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lorvodor.Mediationsdk.Model.Placement __this = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Model.Placement> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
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

				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getPlacementName), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getPlacementName", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}
		static Delegate cb_getRewardAmount;
		#pragma warning disable 0169
		/// <summary>
		/// Caches the delegate for n_GetRewardAmount so Java can be bound to a managed override of
		/// RewardAmount.
		/// </summary>
		static Delegate GetGetRewardAmountHandler ()
		{
			if (cb_getRewardAmount == null)
				cb_getRewardAmount = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, Int32>) n_GetRewardAmount);
			return cb_getRewardAmount;
		}

		/// <summary>
		/// Returns the managed RewardAmount to Java by value.
		/// </summary>
		static int n_GetRewardAmount (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lorvodor.Mediationsdk.Model.Placement __this = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Model.Placement> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.RewardAmount;
		}
		#pragma warning restore 0169

		#endregion
		#region Methods
		static IntPtr id_getRewardAmount;
		public virtual unsafe int RewardAmount
		{
			[Register("getRewardAmount", "()I", "GetGetRewardAmountHandler")]
			get
			{
				if (id_getRewardAmount == IntPtr.Zero)
					id_getRewardAmount = JNIEnv.GetMethodID (class_ref, "getRewardAmount", "()I");

				// Same dispatch as the other getters: virtual for exactly Placement, nonvirtual on
				// ThresholdClass for a subclass so base calls reach Java.
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod (Handle, id_getRewardAmount);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getRewardAmount", "()I"));
			}
		}
		static Delegate cb_getRewardName;
		#pragma warning disable 0169
		static Delegate GetGetRewardNameHandler ()
		{
			if (cb_getRewardName == null)
				cb_getRewardName = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetRewardName);
			return cb_getRewardName;
		}

		/// <summary>
		/// Java receives the reward name as a newly created Java string built from the managed
		/// property.
		/// </summary>
		static IntPtr n_GetRewardName (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lorvodor.Mediationsdk.Model.Placement __this = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Model.Placement> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.RewardName);
		}
		#pragma warning restore 0169

		#endregion
		#region Methods
		static IntPtr id_getRewardName;
		public virtual unsafe string RewardName
		{
			[Register("getRewardName", "()Ljava/lang/String;", "GetGetRewardNameHandler")]
			get
			{
				if (id_getRewardName == IntPtr.Zero)
					id_getRewardName = JNIEnv.GetMethodID (class_ref, "getRewardName", "()Ljava/lang/String;");

				// The returned Java string is copied into a managed string and its local reference
				// released, since TransferLocalRef hands ownership to GetString.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getRewardName), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getRewardName", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}
		#endregion
		#endregion
	}
}
