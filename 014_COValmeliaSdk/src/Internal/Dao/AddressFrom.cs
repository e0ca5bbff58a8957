/*
 * Wraps a Java data object that holds four values: a Long id, two strings (appUuid and userUuid)
 * and a Long fromAddressId. Managed code creates the Java instance through one of three
 * constructors. It then reads and writes each value through JNI calls to the matching Java getter
 * and setter. All calls share the class reference from class_ref and lazily cached method IDs, so
 * class_ref has to resolve before any method ID lookup. The static n_* callbacks run the other
 * way: when a managed subclass is registered, Java calls to an accessor land in the managed
 * property, which may be overridden.
 */
using System;
using Android.Runtime;

namespace CO.Valmelia.Sdk.Internal.Dao
{
	[global::Android.Runtime.RegisterAttribute("co/valmelia/sdk/internal/dao/AddressFrom", DoNotGenerateAcw=true)]
	public partial class AddressFrom : global::Java.Lang.Object, global::Java.IO.ISerializable
	{
		/// <summary>
		/// Wrapper for the Java class co/valmelia/sdk/internal/dao/AddressFrom. Every property
		/// reads or writes the Java object, and no value is kept on the managed side. The class
		/// reference is looked up on first use and then reused from java_class_handle.
		/// </summary>
		internal static new IntPtr java_class_handle;
		/// <summary>
		/// JNIEnv.FindClass with a ref argument stores the class reference in java_class_handle on
		/// first use. Every GetMethodID in this class passes class_ref, so all later lookups depend
		/// on this one resolving.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("co/valmelia/sdk/internal/dao/AddressFrom", ref java_class_handle);
			}
		}

		/// <summary>
		/// The base type compares against this class when deciding whether a call must bypass Java
		/// virtual dispatch, as each accessor below does.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Each accessor compares this type with GetType(), so an instance whose runtime type is
		/// exactly AddressFrom takes the direct virtual-call path.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (AddressFrom); }
		}

		/// <summary>
		/// The runtime uses this to wrap a Java object that already exists, and transfer says
		/// whether the wrapper takes over that JNI reference.
		/// </summary>
		protected AddressFrom (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Holds the method ID of the no-argument Java constructor; it stays zero until the first
		/// AddressFrom is created in managed code.
		/// </summary>
		static IntPtr id_ctor;
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe AddressFrom () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero Handle means a Java peer is already bound, for example when Java itself
			// created the object, so creating a second Java object is skipped.
			if (Handle != IntPtr.Zero)
				return;

			try {

				// For a managed subclass, the Java object is created from the subclass's own Java
				// type by its signature, so Java calls reach the subclass's overrides.
				if (GetType () != typeof (AddressFrom)) {
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				// TransferLocalRef hands the new local reference to the wrapper, which then owns
				// it, so it isn't deleted here.
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				// Creation has two steps: StartCreateInstance allocates the object and
				// FinishCreateInstance runs the constructor with the same method ID and arguments.
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		/// <summary>
		/// Cached method ID for the constructor that takes only the id; it is filled in on first
		/// use, like id_ctor.
		/// </summary>
		static IntPtr id_ctor_Ljava_lang_Long_;
		[global::Android.Runtime.Register (".ctor", "(Ljava/lang/Long;)V", "")]
		public unsafe AddressFrom (Java.Lang.Long id) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			try {
				// The argument block lives on the stack and is used only by the calls in this
				// constructor.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (id);
				// Same subclass rule as the no-argument constructor, with the id argument passed
				// through to the subclass's Java constructor.
				if (GetType () != typeof (AddressFrom)) {
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "(Ljava/lang/Long;)V", __args),
							JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, "(Ljava/lang/Long;)V", __args);
					return;
				}

				if (id_ctor_Ljava_lang_Long_ == IntPtr.Zero)
					id_ctor_Ljava_lang_Long_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Ljava/lang/Long;)V");
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor_Ljava_lang_Long_, __args),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Ljava_lang_Long_, __args);
			} finally {
			}
		}

		static IntPtr id_ctor_Ljava_lang_Long_Ljava_lang_String_Ljava_lang_String_Ljava_lang_Long_;
		[global::Android.Runtime.Register (".ctor", "(Ljava/lang/Long;Ljava/lang/String;Ljava/lang/String;Ljava/lang/Long;)V", "")]
		public unsafe AddressFrom (Java.Lang.Long id, string appUuid, string userUuid, Java.Lang.Long fromAddressId) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			// Both strings become Java local references before the try, so the finally block can
			// release them whichever branch returns.
			IntPtr native_appUuid = JNIEnv.NewString (appUuid);
			IntPtr native_userUuid = JNIEnv.NewString (userUuid);
			try {
				// Slots must follow the JNI signature order: id, appUuid, userUuid, fromAddressId.
				// Swapping the two strings would store each in the other's field with no error.
				JValue* __args = stackalloc JValue [4];
				__args [0] = new JValue (id);
				__args [1] = new JValue (native_appUuid);
				__args [2] = new JValue (native_userUuid);
				__args [3] = new JValue (fromAddressId);
				if (GetType () != typeof (AddressFrom)) {
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "(Ljava/lang/Long;Ljava/lang/String;Ljava/lang/String;Ljava/lang/Long;)V", __args),
							JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, "(Ljava/lang/Long;Ljava/lang/String;Ljava/lang/String;Ljava/lang/Long;)V", __args);
					return;
				}

				if (id_ctor_Ljava_lang_Long_Ljava_lang_String_Ljava_lang_String_Ljava_lang_Long_ == IntPtr.Zero)
					id_ctor_Ljava_lang_Long_Ljava_lang_String_Ljava_lang_String_Ljava_lang_Long_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Ljava/lang/Long;Ljava/lang/String;Ljava/lang/String;Ljava/lang/Long;)V");
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor_Ljava_lang_Long_Ljava_lang_String_Ljava_lang_String_Ljava_lang_Long_, __args),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Ljava_lang_Long_Ljava_lang_String_Ljava_lang_String_Ljava_lang_Long_, __args);
			} finally {
				// Only the JNI handles are released here; any reference the Java constructor kept
				// to the strings stays valid.
				JNIEnv.DeleteLocalRef (native_appUuid);
				JNIEnv.DeleteLocalRef (native_userUuid);
			}
		}

		/// <summary>
		/// The delegate is created once and reused for each registration of getAppUuid.
		/// </summary>
		static Delegate cb_getAppUuid;
#pragma warning disable 0169
		/// <summary>
		/// This method is named as the connector in the getter's Register attribute. The runtime
		/// calls it when binding a Java subclass's native getAppUuid to managed code.
		/// </summary>
		static Delegate GetGetAppUuidHandler ()
		{
			if (cb_getAppUuid == null)
				cb_getAppUuid = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetAppUuid);
			return cb_getAppUuid;
		}

		/// <summary>
		/// Finds the managed wrapper for the Java this, reads AppUuid (so a managed override runs)
		/// and returns the result as a new Java string local reference.
		/// </summary>
		static IntPtr n_GetAppUuid (IntPtr jnienv, IntPtr native__this)
		{
			return JNIEnv.NewString (Java.Lang.Object.GetObject<CO.Valmelia.Sdk.Internal.Dao.AddressFrom> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).AppUuid);
		}
#pragma warning restore 0169

		static Delegate cb_setAppUuid_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetAppUuid_Ljava_lang_String_Handler ()
		{
			if (cb_setAppUuid_Ljava_lang_String_ == null)
				cb_setAppUuid_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetAppUuid_Ljava_lang_String_);
			return cb_setAppUuid_Ljava_lang_String_;
		}

		/// <summary>
		/// Java calls this when a managed subclass is the target of setAppUuid; it turns the
		/// arguments into managed values and runs the managed setter.
		/// </summary>
		static void n_SetAppUuid_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_appUuid)
		{
			CO.Valmelia.Sdk.Internal.Dao.AddressFrom __this = Java.Lang.Object.GetObject<CO.Valmelia.Sdk.Internal.Dao.AddressFrom> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// DoNotTransfer leaves the incoming string reference with the Java caller, which still
			// owns it.
			string appUuid = JNIEnv.GetString (native_appUuid, JniHandleOwnership.DoNotTransfer);
			__this.AppUuid = appUuid;
		}
#pragma warning restore 0169

		/// <summary>
		/// The getter and setter each cache their own method ID, looked up on first access.
		/// </summary>
		static IntPtr id_getAppUuid;
		static IntPtr id_setAppUuid_Ljava_lang_String_;
		public virtual unsafe string AppUuid {
			[global::Android.Runtime.Register ("getAppUuid", "()Ljava/lang/String;", "GetGetAppUuidHandler")] get {
				if (id_getAppUuid == IntPtr.Zero)
					id_getAppUuid = JNIEnv.GetMethodID (class_ref, "getAppUuid", "()Ljava/lang/String;");
				try {
					// If the runtime type is a subclass, the call goes nonvirtually to the Java
					// getAppUuid of the class from ThresholdClass. A virtual call would come back
					// through n_GetAppUuid into the override, so base.AppUuid would recurse. The
					// method ID on that path is looked up on every call and isn't cached.
					if (GetType () == ThresholdType)
						return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getAppUuid), JniHandleOwnership.TransferLocalRef);
					else
						return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getAppUuid", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			[global::Android.Runtime.Register ("setAppUuid", "(Ljava/lang/String;)V", "GetSetAppUuid_Ljava_lang_String_Handler")] set {
				if (id_setAppUuid_Ljava_lang_String_ == IntPtr.Zero)
					id_setAppUuid_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setAppUuid", "(Ljava/lang/String;)V");
				// The new value becomes a Java local reference, which the finally block deletes
				// after the call.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (Handle,  id_setAppUuid_Ljava_lang_String_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setAppUuid", "(Ljava/lang/String;)V"), __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Delegate cache for getFromAddressId, built on the first registration request.
		/// </summary>
		static Delegate cb_getFromAddressId;
#pragma warning disable 0169
		static Delegate GetGetFromAddressIdHandler ()
		{
			if (cb_getFromAddressId == null)
				cb_getFromAddressId = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetFromAddressId);
			return cb_getFromAddressId;
		}

		static IntPtr n_GetFromAddressId (IntPtr jnienv, IntPtr native__this)
		{
			// ToLocalJniHandle gives Java a new local reference to the Long that the managed
			// property returns.
			return JNIEnv.ToLocalJniHandle (Java.Lang.Object.GetObject<CO.Valmelia.Sdk.Internal.Dao.AddressFrom> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).FromAddressId);
		}
#pragma warning restore 0169

		static Delegate cb_setFromAddressId_Ljava_lang_Long_;
#pragma warning disable 0169
		static Delegate GetSetFromAddressId_Ljava_lang_Long_Handler ()
		{
			if (cb_setFromAddressId_Ljava_lang_Long_ == null)
				cb_setFromAddressId_Ljava_lang_Long_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetFromAddressId_Ljava_lang_Long_);
			return cb_setFromAddressId_Ljava_lang_Long_;
		}

		/// <summary>
		/// Callback for a Java setFromAddressId aimed at a managed subclass.
		/// </summary>
		static void n_SetFromAddressId_Ljava_lang_Long_ (IntPtr jnienv, IntPtr native__this, IntPtr native_fromAddressId)
		{
			CO.Valmelia.Sdk.Internal.Dao.AddressFrom __this = Java.Lang.Object.GetObject<CO.Valmelia.Sdk.Internal.Dao.AddressFrom> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The Long is wrapped without taking its reference, since the Java caller still owns
			// it.
			Java.Lang.Long fromAddressId = Java.Lang.Object.GetObject<Java.Lang.Long> (native_fromAddressId, JniHandleOwnership.DoNotTransfer);
			__this.FromAddressId = fromAddressId;
		}
#pragma warning restore 0169

		static IntPtr id_getFromAddressId;
		static IntPtr id_setFromAddressId_Ljava_lang_Long_;
		/// <summary>
		/// The value is a Java Long object, not a string, so its existing handle is passed as is
		/// and no temporary reference needs freeing.
		/// </summary>
		public virtual unsafe Java.Lang.Long FromAddressId {
			[global::Android.Runtime.Register ("getFromAddressId", "()Ljava/lang/Long;", "GetGetFromAddressIdHandler")] get {
				if (id_getFromAddressId == IntPtr.Zero)
					id_getFromAddressId = JNIEnv.GetMethodID (class_ref, "getFromAddressId", "()Ljava/lang/Long;");
				try {
					// TransferLocalRef makes the returned Long wrapper the owner of the local
					// reference that the call returned.
					if (GetType () == ThresholdType)
						return Java.Lang.Object.GetObject<Java.Lang.Long> (JNIEnv.CallObjectMethod (Handle, id_getFromAddressId), JniHandleOwnership.TransferLocalRef);
					else
						return Java.Lang.Object.GetObject<Java.Lang.Long> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getFromAddressId", "()Ljava/lang/Long;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			[global::Android.Runtime.Register ("setFromAddressId", "(Ljava/lang/Long;)V", "GetSetFromAddressId_Ljava_lang_Long_Handler")] set {
				if (id_setFromAddressId_Ljava_lang_Long_ == IntPtr.Zero)
					id_setFromAddressId_Ljava_lang_Long_ = JNIEnv.GetMethodID (class_ref, "setFromAddressId", "(Ljava/lang/Long;)V");
				try {
					JValue* __args = stackalloc JValue [1];
					// JValue wraps the Long's own handle, so the Java setter gets the same object,
					// not a copy.
					__args [0] = new JValue (value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (Handle,  id_setFromAddressId_Ljava_lang_Long_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setFromAddressId", "(Ljava/lang/Long;)V"), __args);
				} finally {
				}
			}
		}

		/// <summary>
		/// Delegate cache for getId; same lazy pattern as the other accessors.
		/// </summary>
		static Delegate cb_getId;
#pragma warning disable 0169
		static Delegate GetGetIdHandler ()
		{
			if (cb_getId == null)
				cb_getId = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetId);
			return cb_getId;
		}

		/// <summary>
		/// Returns the managed Id to Java as a new local reference.
		/// </summary>
		static IntPtr n_GetId (IntPtr jnienv, IntPtr native__this)
		{
			return JNIEnv.ToLocalJniHandle (Java.Lang.Object.GetObject<CO.Valmelia.Sdk.Internal.Dao.AddressFrom> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).Id);
		}
#pragma warning restore 0169

		static Delegate cb_setId_Ljava_lang_Long_;
#pragma warning disable 0169
		static Delegate GetSetId_Ljava_lang_Long_Handler ()
		{
			if (cb_setId_Ljava_lang_Long_ == null)
				cb_setId_Ljava_lang_Long_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetId_Ljava_lang_Long_);
			return cb_setId_Ljava_lang_Long_;
		}

		/// <summary>
		/// Runs the managed Id setter when Java calls setId on a managed subclass.
		/// </summary>
		static void n_SetId_Ljava_lang_Long_ (IntPtr jnienv, IntPtr native__this, IntPtr native_id)
		{
			CO.Valmelia.Sdk.Internal.Dao.AddressFrom __this = Java.Lang.Object.GetObject<CO.Valmelia.Sdk.Internal.Dao.AddressFrom> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			Java.Lang.Long id = Java.Lang.Object.GetObject<Java.Lang.Long> (native_id, JniHandleOwnership.DoNotTransfer);
			__this.Id = id;
		}
#pragma warning restore 0169

		static IntPtr id_getId;
		static IntPtr id_setId_Ljava_lang_Long_;
		/// <summary>
		/// Id follows the same plan as FromAddressId: cached method IDs and a nonvirtual call for
		/// subclasses.
		/// </summary>
		public virtual unsafe Java.Lang.Long Id {
			[global::Android.Runtime.Register ("getId", "()Ljava/lang/Long;", "GetGetIdHandler")] get {
				if (id_getId == IntPtr.Zero)
					id_getId = JNIEnv.GetMethodID (class_ref, "getId", "()Ljava/lang/Long;");
				try {
					// A subclass instance goes through the nonvirtual path so that base.Id doesn't
					// loop back through n_GetId.
					if (GetType () == ThresholdType)
						return Java.Lang.Object.GetObject<Java.Lang.Long> (JNIEnv.CallObjectMethod (Handle, id_getId), JniHandleOwnership.TransferLocalRef);
					else
						return Java.Lang.Object.GetObject<Java.Lang.Long> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getId", "()Ljava/lang/Long;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Passes the Long's handle directly; there is no temporary reference to release.
			[global::Android.Runtime.Register ("setId", "(Ljava/lang/Long;)V", "GetSetId_Ljava_lang_Long_Handler")] set {
				if (id_setId_Ljava_lang_Long_ == IntPtr.Zero)
					id_setId_Ljava_lang_Long_ = JNIEnv.GetMethodID (class_ref, "setId", "(Ljava/lang/Long;)V");
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (Handle,  id_setId_Ljava_lang_Long_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setId", "(Ljava/lang/Long;)V"), __args);
				} finally {
				}
			}
		}

		/// <summary>
		/// Delegate cache for getUserUuid.
		/// </summary>
		static Delegate cb_getUserUuid;
#pragma warning disable 0169
		static Delegate GetGetUserUuidHandler ()
		{
			if (cb_getUserUuid == null)
				cb_getUserUuid = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetUserUuid);
			return cb_getUserUuid;
		}

		static IntPtr n_GetUserUuid (IntPtr jnienv, IntPtr native__this)
		{
			// Converts the managed UserUuid into a new Java string local reference for the Java
			// caller.
			return JNIEnv.NewString (Java.Lang.Object.GetObject<CO.Valmelia.Sdk.Internal.Dao.AddressFrom> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).UserUuid);
		}
#pragma warning restore 0169

		static Delegate cb_setUserUuid_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetUserUuid_Ljava_lang_String_Handler ()
		{
			if (cb_setUserUuid_Ljava_lang_String_ == null)
				cb_setUserUuid_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetUserUuid_Ljava_lang_String_);
			return cb_setUserUuid_Ljava_lang_String_;
		}

		/// <summary>
		/// Callback for setUserUuid on a managed subclass; the incoming string reference stays
		/// owned by Java.
		/// </summary>
		static void n_SetUserUuid_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_userUuid)
		{
			CO.Valmelia.Sdk.Internal.Dao.AddressFrom __this = Java.Lang.Object.GetObject<CO.Valmelia.Sdk.Internal.Dao.AddressFrom> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string userUuid = JNIEnv.GetString (native_userUuid, JniHandleOwnership.DoNotTransfer);
			__this.UserUuid = userUuid;
		}
#pragma warning restore 0169

		static IntPtr id_getUserUuid;
		static IntPtr id_setUserUuid_Ljava_lang_String_;
		/// <summary>
		/// UserUuid mirrors AppUuid: each string is converted on every access and the setter frees
		/// its temporary reference.
		/// </summary>
		public virtual unsafe string UserUuid {
			[global::Android.Runtime.Register ("getUserUuid", "()Ljava/lang/String;", "GetGetUserUuidHandler")] get {
				if (id_getUserUuid == IntPtr.Zero)
					id_getUserUuid = JNIEnv.GetMethodID (class_ref, "getUserUuid", "()Ljava/lang/String;");
				try {
					// A subclass goes through the nonvirtual call, so overriding UserUuid and
					// calling the base getter doesn't recurse.
					if (GetType () == ThresholdType)
						return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getUserUuid), JniHandleOwnership.TransferLocalRef);
					else
						return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getUserUuid", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			[global::Android.Runtime.Register ("setUserUuid", "(Ljava/lang/String;)V", "GetSetUserUuid_Ljava_lang_String_Handler")] set {
				if (id_setUserUuid_Ljava_lang_String_ == IntPtr.Zero)
					id_setUserUuid_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setUserUuid", "(Ljava/lang/String;)V");
				// The value gets a Java local reference for the call only.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (Handle,  id_setUserUuid_Ljava_lang_String_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setUserUuid", "(Ljava/lang/String;)V"), __args);
				} finally {
					// The reference is released even if the Java setter throws, so repeated sets
					// don't add up local references.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
	}
}
