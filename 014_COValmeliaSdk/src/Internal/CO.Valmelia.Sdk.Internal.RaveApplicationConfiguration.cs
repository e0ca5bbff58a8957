/*
 * Wraps a Java configuration class and its nested Java classes ConfigBundle and Control so managed
 * Android code can use them through JNI, with each member forwarding to the Java method named in
 * its Register attribute. The outer object carries one Control and one ConfigBundle. They are
 * supplied as two org.json JSONObject values at construction, or read and replaced later through
 * its getters and setters. All three types lazily cache their Java class and method IDs in static
 * fields and route Java calls back into managed overrides through static n_ callbacks. They choose
 * between a virtual and a nonvirtual JNI call by comparing GetType() with ThresholdType.
 */
using System;
using Android.Runtime;

namespace CO.Valmelia.Sdk.Internal {
	// Metadata.xml XPath class reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration']"
	[global::Android.Runtime.Register ("co/valmelia/sdk/internal/RaveApplicationConfiguration", DoNotGenerateAcw=true)]
	public class RaveApplicationConfiguration : global::Java.Lang.Object, global::Java.IO.IExternalizable {

		/// <summary>
		/// Cached JNI class reference for the outer Java class. It starts as IntPtr.Zero and is
		/// filled in by the first read of class_ref. The new modifier hides the field of the same
		/// name inherited from Java.Lang.Object, so this type keeps its own cache instead of
		/// sharing the base one.
		/// </summary>
		internal new static IntPtr java_class_handle;
		/// <summary>
		/// Resolves the Java class by its JNI name, with package parts separated by slashes. Every
		/// constructor and method ID lookup in the outer type is made against this class. The
		/// nested types declare their own class_ref, so lookups for the three classes never mix.
		/// </summary>
		internal new static IntPtr class_ref {
			get {
				// FindClass receives the cache field by ref. While the field is still zero the
				// class is looked up and stored there, and later calls return the stored reference
				// without another lookup.
				return JNIEnv.FindClass ("co/valmelia/sdk/internal/RaveApplicationConfiguration", ref java_class_handle);
			}
		}

		/// <summary>
		/// Reports which Java class holds the real implementations of this type's methods. The
		/// nonvirtual call paths below pass it to the CallNonvirtual methods so that a managed
		/// subclass reaches the Java method body rather than its own override.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Names the managed type that corresponds exactly to the Java class, and every method
		/// compares GetType() against it. If they are equal, the instance is a plain wrapper and a
		/// virtual JNI call is correct. If they differ, the instance is a managed subclass whose
		/// overrides are registered with Java, and a virtual call would land back in them.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (RaveApplicationConfiguration); }
		}

		/// <summary>
		/// Used by the runtime when it wraps an existing Java object, for example in the GetObject
		/// calls throughout this file. transfer states whether the wrapper takes over javaReference
		/// (TransferLocalRef) or leaves it with the caller (DoNotTransfer). This constructor
		/// creates no new Java object.
		/// </summary>
		protected RaveApplicationConfiguration (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// JNI method ID of the Java no-argument constructor. It is looked up once, on the first
		/// default construction of exactly this type; the subclass path never reads it.
		/// </summary>
		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration']/constructor[@name='RaveApplicationConfiguration' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public RaveApplicationConfiguration () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero Handle here means a Java peer is already attached. This happens when the
			// Java side created the object and the runtime is building its managed counterpart, so
			// a second Java instance must not be created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// A managed subclass needs a Java instance of its own Java class rather than of
				// the outer class, so creation goes by type and signature. Using class_ref here
				// would produce a Java object that has none of the subclass's overrides.
				if (GetType () != typeof (RaveApplicationConfiguration)) {
					// StartCreateInstance yields a local reference to a new Java object whose
					// constructor has not run yet. TransferLocalRef lets SetHandle take that
					// reference over and replace it with the one the wrapper keeps, so no local
					// reference is left behind.
					SetHandle (
						JNIEnv.StartCreateInstance (GetType (), "()V"),
						JniHandleOwnership.TransferLocalRef);
					// The Java constructor runs only after SetHandle. If that constructor calls a
					// method a managed subclass overrides, the runtime can already find this
					// managed instance as its peer.
					JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				// Lazy lookup: the ID stays zero until the first exact-type construction. Method
				// IDs stay valid while the class is loaded, so later constructions reuse the
				// stored value.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				// Follows the same two-step order as the subclass branch: the handle is attached
				// first, and then the cached constructor ID is invoked on it through class_ref.
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		/// <summary>
		/// Method ID of the Java constructor that takes two JSONObject arguments. Its JNI signature
		/// (Lorg/json/JSONObject;Lorg/json/JSONObject;)V means two object parameters and a void
		/// return.
		/// </summary>
		static IntPtr id_ctor_Lorg_json_JSONObject_Lorg_json_JSONObject_;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration']/constructor[@name='RaveApplicationConfiguration' and count(parameter)=2 and parameter[1][@type='org.json.JSONObject'] and parameter[2][@type='org.json.JSONObject']]"
		[Register (".ctor", "(Lorg/json/JSONObject;Lorg/json/JSONObject;)V", "")]
		public unsafe RaveApplicationConfiguration (global::Org.Json.JSONObject? controlObj, global::Org.Json.JSONObject? configObj) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Same guard as in the default constructor. A peer that already has a Java handle is
			// left untouched, and in that case the two JSONObject arguments are not forwarded
			// anywhere.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// Arguments are packed into a stack-allocated JValue array whose length must equal
				// the number of parameters in the signature, here 2. The array only has to live
				// for this constructor call, because JNI reads it during the call.
				JValue* __args = stackalloc JValue [2];
				// Slot order follows the Java parameter order: slot 0 carries controlObj and slot
				// 1 carries configObj. Both parameters are JSONObject, so swapping the slots would
				// hand the control JSON to the config parameter without any error from JNI.
				__args [0] = new JValue (controlObj);
				__args [1] = new JValue (configObj);
				// Subclass branch as in the default constructor. The argument array is passed to
				// both the start and the finish call, so the subclass's Java constructor receives
				// the two JSON objects.
				if (GetType () != typeof (RaveApplicationConfiguration)) {
					SetHandle (
						JNIEnv.StartCreateInstance (GetType (), "(Lorg/json/JSONObject;Lorg/json/JSONObject;)V", __args),
						JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, "(Lorg/json/JSONObject;Lorg/json/JSONObject;)V", __args);
					return;
				}

				// Cached separately from id_ctor because each constructor signature has its own
				// method ID.
				if (id_ctor_Lorg_json_JSONObject_Lorg_json_JSONObject_ == IntPtr.Zero)
					id_ctor_Lorg_json_JSONObject_Lorg_json_JSONObject_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Lorg/json/JSONObject;Lorg/json/JSONObject;)V");
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor_Lorg_json_JSONObject_Lorg_json_JSONObject_, __args),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Lorg_json_JSONObject_Lorg_json_JSONObject_, __args);
			} finally {
			}
		}

		/// <summary>
		/// Holds the delegate that Java calls reach when a managed subclass overrides
		/// GetConfigBundle. Keeping it in a static field keeps it reachable by the garbage
		/// collector for as long as native code may hold the function pointer made from it.
		/// </summary>
		static Delegate cb_getConfigBundle;
#pragma warning disable 0169
		/// <summary>
		/// Found by name through the third argument of the Register attribute on GetConfigBundle,
		/// and called when the runtime registers native methods for a managed subclass. The first
		/// call wraps n_GetConfigBundle in a _JniMarshal_PP_L delegate (environment, this, object
		/// result); later calls return that same instance.
		/// </summary>
		static Delegate GetGetConfigBundleHandler ()
		{
			if (cb_getConfigBundle == null)
				cb_getConfigBundle = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetConfigBundle);
			return cb_getConfigBundle;
		}

		/// <summary>
		/// Entry point for Java-side calls into a managed override. It resolves the Java this to
		/// its managed peer, calls the virtual GetConfigBundle, and hands the result back as a JNI
		/// handle.
		/// </summary>
		static IntPtr n_GetConfigBundle (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer is used because native__this belongs to the calling JNI frame and the
			// lookup must not free it. The null-forgiving operator asserts that a peer exists for
			// any object that reaches this callback.
			global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// ToLocalJniHandle turns the managed result into a local reference for Java to receive
			// as the return value of the native call.
			return JNIEnv.ToLocalJniHandle (__this.GetConfigBundle ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for the Java getter, cached on the first call. The signature declares no
		/// parameters and a nested-class return type, with $ separating the outer and nested Java
		/// class names.
		/// </summary>
		static IntPtr id_getConfigBundle;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration']/method[@name='getConfigBundle' and count(parameter)=0]"
		[Register ("getConfigBundle", "()Lco/valmelia/sdk/internal/RaveApplicationConfiguration$ConfigBundle;", "GetGetConfigBundleHandler")]
		public virtual unsafe global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle? GetConfigBundle ()
		{
			// Looked up on class_ref, the outer Java class. The subclass path below does not use
			// this cached ID and performs its own lookup on ThresholdClass instead.
			if (id_getConfigBundle == IntPtr.Zero)
				id_getConfigBundle = JNIEnv.GetMethodID (class_ref, "getConfigBundle", "()Lco/valmelia/sdk/internal/RaveApplicationConfiguration$ConfigBundle;");
			try {

				// For the exact type this is a virtual call through the cached ID. For a subclass
				// it is a nonvirtual call fixed to ThresholdClass, because a virtual call would
				// dispatch to the registered managed override, and an override that calls base
				// would then recurse without end. The nonvirtual method ID is looked up again on
				// every such call. GetObject takes over the returned local reference via
				// TransferLocalRef and returns a ConfigBundle wrapper.
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle> (JNIEnv.CallObjectMethod  (Handle, id_getConfigBundle), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getConfigBundle", "()Lco/valmelia/sdk/internal/RaveApplicationConfiguration$ConfigBundle;")), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// Delegate cache for the Control getter callback, kept reachable for the same reason as
		/// cb_getConfigBundle.
		/// </summary>
		static Delegate cb_getControl;
#pragma warning disable 0169
		/// <summary>
		/// Named in the Register attribute on GetControl. It builds the _JniMarshal_PP_L delegate
		/// on first use and returns the cached one afterwards.
		/// </summary>
		static Delegate GetGetControlHandler ()
		{
			if (cb_getControl == null)
				cb_getControl = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetControl);
			return cb_getControl;
		}

		/// <summary>
		/// Java-to-managed path for getControl. It finds the managed peer without taking ownership
		/// of native__this, calls the possibly overridden GetControl, and returns the result as a
		/// local reference.
		/// </summary>
		static IntPtr n_GetControl (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.GetControl ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached on the first GetControl call; the return type in its signature is the nested
		/// Control class.
		/// </summary>
		static IntPtr id_getControl;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration']/method[@name='getControl' and count(parameter)=0]"
		[Register ("getControl", "()Lco/valmelia/sdk/internal/RaveApplicationConfiguration$Control;", "GetGetControlHandler")]
		public virtual unsafe global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.Control? GetControl ()
		{
			if (id_getControl == IntPtr.Zero)
				id_getControl = JNIEnv.GetMethodID (class_ref, "getControl", "()Lco/valmelia/sdk/internal/RaveApplicationConfiguration$Control;");
			try {

				// Uses the same dispatch rule as GetConfigBundle. The call is virtual for the
				// exact type and nonvirtual on ThresholdClass for subclasses, so an override that
				// calls base reaches Java instead of itself. The returned local reference is taken
				// over by GetObject.
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.Control> (JNIEnv.CallObjectMethod  (Handle, id_getControl), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.Control> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getControl", "()Lco/valmelia/sdk/internal/RaveApplicationConfiguration$Control;")), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for readExternal. _JniMarshal_PPL_V is the shape of a Java method with
		/// one object argument and a void return.
		/// </summary>
		static Delegate cb_readExternal_Ljava_io_ObjectInput_;
#pragma warning disable 0169
		/// <summary>
		/// Resolved through the Register attribute on ReadExternal; it creates the delegate once
		/// and reuses it afterwards.
		/// </summary>
		static Delegate GetReadExternal_Ljava_io_ObjectInput_Handler ()
		{
			if (cb_readExternal_Ljava_io_ObjectInput_ == null)
				cb_readExternal_Ljava_io_ObjectInput_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_ReadExternal_Ljava_io_ObjectInput_);
			return cb_readExternal_Ljava_io_ObjectInput_;
		}

		/// <summary>
		/// Java calls readExternal on a subclass peer through this method, which forwards to the
		/// managed ReadExternal.
		/// </summary>
		static void n_ReadExternal_Ljava_io_ObjectInput_ (IntPtr jnienv, IntPtr native__this, IntPtr native_input)
		{
			global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The ObjectInput stream is wrapped without taking ownership, because the reference
			// belongs to the Java caller.
			global::Java.IO.IObjectInput? input = global::Java.Lang.Object.GetObject<global::Java.IO.IObjectInput> (native_input, JniHandleOwnership.DoNotTransfer)!;
			__this.ReadExternal (input);
		}
#pragma warning restore 0169

		static IntPtr id_readExternal_Ljava_io_ObjectInput_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration']/method[@name='readExternal' and count(parameter)=1 and parameter[1][@type='java.io.ObjectInput']]"
		[Register ("readExternal", "(Ljava/io/ObjectInput;)V", "GetReadExternal_Ljava_io_ObjectInput_Handler")]
		public virtual unsafe void ReadExternal (global::Java.IO.IObjectInput? input)
		{
			// This method only forwards the stream. What is read, and in what order, is decided by
			// the Java implementation.
			if (id_readExternal_Ljava_io_ObjectInput_ == IntPtr.Zero)
				id_readExternal_Ljava_io_ObjectInput_ = JNIEnv.GetMethodID (class_ref, "readExternal", "(Ljava/io/ObjectInput;)V");
			try {
				// One-element argument array holding the input stream's Java handle.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (input);

				// Virtual call for the exact type and nonvirtual call on ThresholdClass for
				// subclasses, following the rule described at ThresholdType.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_readExternal_Ljava_io_ObjectInput_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "readExternal", "(Ljava/io/ObjectInput;)V"), __args);
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for setConfigBundle, used when a managed subclass overrides
		/// SetConfigBundle.
		/// </summary>
		static Delegate cb_setConfigBundle_Lco_valmelia_sdk_internal_RaveApplicationConfiguration_ConfigBundle_;
#pragma warning disable 0169
		static Delegate GetSetConfigBundle_Lco_valmelia_sdk_internal_RaveApplicationConfiguration_ConfigBundle_Handler ()
		{
			if (cb_setConfigBundle_Lco_valmelia_sdk_internal_RaveApplicationConfiguration_ConfigBundle_ == null)
				cb_setConfigBundle_Lco_valmelia_sdk_internal_RaveApplicationConfiguration_ConfigBundle_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetConfigBundle_Lco_valmelia_sdk_internal_RaveApplicationConfiguration_ConfigBundle_);
			return cb_setConfigBundle_Lco_valmelia_sdk_internal_RaveApplicationConfiguration_ConfigBundle_;
		}

		/// <summary>
		/// Unwraps both the Java this and the incoming ConfigBundle without owning either
		/// reference, then calls the managed SetConfigBundle.
		/// </summary>
		static void n_SetConfigBundle_Lco_valmelia_sdk_internal_RaveApplicationConfiguration_ConfigBundle_ (IntPtr jnienv, IntPtr native__this, IntPtr native_configBundle)
		{
			global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// If the Java caller passes a ConfigBundle that has no managed wrapper yet, GetObject
			// creates one through the protected ConfigBundle(IntPtr, JniHandleOwnership)
			// constructor.
			global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle? configBundle = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle> (native_configBundle, JniHandleOwnership.DoNotTransfer)!;
			__this.SetConfigBundle (configBundle);
		}
#pragma warning restore 0169

		static IntPtr id_setConfigBundle_Lco_valmelia_sdk_internal_RaveApplicationConfiguration_ConfigBundle_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration']/method[@name='setConfigBundle' and count(parameter)=1 and parameter[1][@type='co.valmelia.sdk.internal.RaveApplicationConfiguration.ConfigBundle']]"
		[Register ("setConfigBundle", "(Lco/valmelia/sdk/internal/RaveApplicationConfiguration$ConfigBundle;)V", "GetSetConfigBundle_Lco_valmelia_sdk_internal_RaveApplicationConfiguration_ConfigBundle_Handler")]
		public virtual unsafe void SetConfigBundle (global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle? configBundle)
		{
			// Method ID for setConfigBundle, which takes one nested ConfigBundle argument and
			// returns void.
			if (id_setConfigBundle_Lco_valmelia_sdk_internal_RaveApplicationConfiguration_ConfigBundle_ == IntPtr.Zero)
				id_setConfigBundle_Lco_valmelia_sdk_internal_RaveApplicationConfiguration_ConfigBundle_ = JNIEnv.GetMethodID (class_ref, "setConfigBundle", "(Lco/valmelia/sdk/internal/RaveApplicationConfiguration$ConfigBundle;)V");
			try {
				JValue* __args = stackalloc JValue [1];
				// Only the wrapper's Java handle is placed in slot 0; no managed-only state of
				// configBundle crosses into Java.
				__args [0] = new JValue (configBundle);

				// Dispatch follows the same exact-type versus subclass rule as ReadExternal.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_setConfigBundle_Lco_valmelia_sdk_internal_RaveApplicationConfiguration_ConfigBundle_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setConfigBundle", "(Lco/valmelia/sdk/internal/RaveApplicationConfiguration$ConfigBundle;)V"), __args);
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for setControl, created lazily by the handler below.
		/// </summary>
		static Delegate cb_setControl_Lco_valmelia_sdk_internal_RaveApplicationConfiguration_Control_;
#pragma warning disable 0169
		static Delegate GetSetControl_Lco_valmelia_sdk_internal_RaveApplicationConfiguration_Control_Handler ()
		{
			if (cb_setControl_Lco_valmelia_sdk_internal_RaveApplicationConfiguration_Control_ == null)
				cb_setControl_Lco_valmelia_sdk_internal_RaveApplicationConfiguration_Control_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetControl_Lco_valmelia_sdk_internal_RaveApplicationConfiguration_Control_);
			return cb_setControl_Lco_valmelia_sdk_internal_RaveApplicationConfiguration_Control_;
		}

		/// <summary>
		/// Mirror of the ConfigBundle setter callback: both references come from the Java caller
		/// and are borrowed, not owned.
		/// </summary>
		static void n_SetControl_Lco_valmelia_sdk_internal_RaveApplicationConfiguration_Control_ (IntPtr jnienv, IntPtr native__this, IntPtr native_control)
		{
			global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.Control? control = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.Control> (native_control, JniHandleOwnership.DoNotTransfer)!;
			__this.SetControl (control);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached method ID for setControl; the single parameter in its signature is the nested
		/// Control class.
		/// </summary>
		static IntPtr id_setControl_Lco_valmelia_sdk_internal_RaveApplicationConfiguration_Control_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration']/method[@name='setControl' and count(parameter)=1 and parameter[1][@type='co.valmelia.sdk.internal.RaveApplicationConfiguration.Control']]"
		[Register ("setControl", "(Lco/valmelia/sdk/internal/RaveApplicationConfiguration$Control;)V", "GetSetControl_Lco_valmelia_sdk_internal_RaveApplicationConfiguration_Control_Handler")]
		public virtual unsafe void SetControl (global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.Control? control)
		{
			if (id_setControl_Lco_valmelia_sdk_internal_RaveApplicationConfiguration_Control_ == IntPtr.Zero)
				id_setControl_Lco_valmelia_sdk_internal_RaveApplicationConfiguration_Control_ = JNIEnv.GetMethodID (class_ref, "setControl", "(Lco/valmelia/sdk/internal/RaveApplicationConfiguration$Control;)V");
			try {
				JValue* __args = stackalloc JValue [1];
				// Slot 0 carries the Control's Java handle, the only argument in the setControl
				// signature.
				__args [0] = new JValue (control);

				// Subclass instances take the nonvirtual path, so Java's own setControl runs even
				// when SetControl is overridden.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_setControl_Lco_valmelia_sdk_internal_RaveApplicationConfiguration_Control_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setControl", "(Lco/valmelia/sdk/internal/RaveApplicationConfiguration$Control;)V"), __args);
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for writeExternal, paired with the readExternal delegate above; both
		/// use the one-object, void-return shape.
		/// </summary>
		static Delegate cb_writeExternal_Ljava_io_ObjectOutput_;
#pragma warning disable 0169
		static Delegate GetWriteExternal_Ljava_io_ObjectOutput_Handler ()
		{
			if (cb_writeExternal_Ljava_io_ObjectOutput_ == null)
				cb_writeExternal_Ljava_io_ObjectOutput_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_WriteExternal_Ljava_io_ObjectOutput_);
			return cb_writeExternal_Ljava_io_ObjectOutput_;
		}

		/// <summary>
		/// Java-to-managed path for writeExternal. The ObjectOutput handle is borrowed from the
		/// caller, wrapped, and passed to the managed WriteExternal.
		/// </summary>
		static void n_WriteExternal_Ljava_io_ObjectOutput_ (IntPtr jnienv, IntPtr native__this, IntPtr native_output)
		{
			global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Java.IO.IObjectOutput? output = global::Java.Lang.Object.GetObject<global::Java.IO.IObjectOutput> (native_output, JniHandleOwnership.DoNotTransfer)!;
			__this.WriteExternal (output);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for writeExternal, cached on first use.
		/// </summary>
		static IntPtr id_writeExternal_Ljava_io_ObjectOutput_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration']/method[@name='writeExternal' and count(parameter)=1 and parameter[1][@type='java.io.ObjectOutput']]"
		[Register ("writeExternal", "(Ljava/io/ObjectOutput;)V", "GetWriteExternal_Ljava_io_ObjectOutput_Handler")]
		public virtual unsafe void WriteExternal (global::Java.IO.IObjectOutput? output)
		{
			if (id_writeExternal_Ljava_io_ObjectOutput_ == IntPtr.Zero)
				id_writeExternal_Ljava_io_ObjectOutput_ = JNIEnv.GetMethodID (class_ref, "writeExternal", "(Ljava/io/ObjectOutput;)V");
			try {
				JValue* __args = stackalloc JValue [1];
				// Under the Java Externalizable contract, readExternal must read back what
				// writeExternal wrote, in the same order. Both bodies live in the same Java class,
				// and this method only forwards the stream to it.
				__args [0] = new JValue (output);

				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_writeExternal_Ljava_io_ObjectOutput_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "writeExternal", "(Ljava/io/ObjectOutput;)V"), __args);
			} finally {
			}
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.ConfigBundle']"
		[global::Android.Runtime.Register ("co/valmelia/sdk/internal/RaveApplicationConfiguration$ConfigBundle", DoNotGenerateAcw=true)]
		public class ConfigBundle : global::Java.Lang.Object, global::Java.IO.IExternalizable {

			/// <summary>
			/// ConfigBundle's own class cache, separate from the outer type's. The new modifier
			/// hides the inherited member, and inside ConfigBundle the name refers to this field
			/// rather than the outer type's.
			/// </summary>
			internal new static IntPtr java_class_handle;
			/// <summary>
			/// Resolves the nested Java class, whose JNI name joins the outer and nested names with
			/// $. Every ConfigBundle method ID is looked up on this class.
			/// </summary>
			internal new static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("co/valmelia/sdk/internal/RaveApplicationConfiguration$ConfigBundle", ref java_class_handle);
				}
			}

			/// <summary>
			/// Redefined so that dispatch decisions inside ConfigBundle pass ConfigBundle's Java
			/// class to the nonvirtual calls, not the outer class.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// A subclass of ConfigBundle differs from this type, so it takes the nonvirtual path
			/// in every member below.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (ConfigBundle); }
			}

			/// <summary>
			/// Wrapping constructor the runtime uses when, for example, GetConfigBundle or the
			/// setter callback meets a Java ConfigBundle that has no managed peer yet.
			/// </summary>
			protected ConfigBundle (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			/// <summary>
			/// Constructor ID for ConfigBundle's no-argument Java constructor, distinct from the
			/// outer type's id_ctor.
			/// </summary>
			static IntPtr id_ctor;
			// Metadata.xml XPath constructor reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.ConfigBundle']/constructor[@name='RaveApplicationConfiguration.ConfigBundle' and count(parameter)=0]"
			[Register (".ctor", "()V", "")]
			public ConfigBundle () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// Creation is skipped when a peer handle is already attached.
				if (Handle != IntPtr.Zero)
					return;

				try {
					// Subclasses of ConfigBundle are created from their own type, as in the outer
					// constructor.
					if (GetType () != typeof (ConfigBundle)) {
						SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
						JNIEnv.FinishCreateInstance (Handle, "()V");
						return;
					}

					// For an exact ConfigBundle, the constructor ID is looked up once, the new
					// handle is attached, and then the constructor runs.
					if (id_ctor == IntPtr.Zero)
						id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
					SetHandle (
							JNIEnv.StartCreateInstance (class_ref, id_ctor),
							JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
				} finally {
				}
			}

			/// <summary>
			/// Delegate for the getAppMaxVersion callback. The same layout of cb_ field, handler,
			/// n_ callback and id_ fields repeats for every string property below.
			/// </summary>
			static Delegate cb_getAppMaxVersion;
#pragma warning disable 0169
			/// <summary>
			/// Named by the Register attribute on the AppMaxVersion getter; it creates the delegate
			/// once and reuses it afterwards.
			/// </summary>
			static Delegate GetGetAppMaxVersionHandler ()
			{
				if (cb_getAppMaxVersion == null)
					cb_getAppMaxVersion = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetAppMaxVersion);
				return cb_getAppMaxVersion;
			}

			/// <summary>
			/// Called from Java when a subclass overrides AppMaxVersion; it reads the managed
			/// property and converts the string for Java.
			/// </summary>
			static IntPtr n_GetAppMaxVersion (IntPtr jnienv, IntPtr native__this)
			{
				global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				// NewString creates a Java string as a local reference, and that reference becomes
				// the return value to Java.
				return JNIEnv.NewString (__this.AppMaxVersion);
			}
#pragma warning restore 0169

			/// <summary>
			/// Setter callback delegate whose shape takes one object argument, the Java string.
			/// </summary>
			static Delegate cb_setAppMaxVersion_Ljava_lang_String_;
#pragma warning disable 0169
			static Delegate GetSetAppMaxVersion_Ljava_lang_String_Handler ()
			{
				if (cb_setAppMaxVersion_Ljava_lang_String_ == null)
					cb_setAppMaxVersion_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetAppMaxVersion_Ljava_lang_String_);
				return cb_setAppMaxVersion_Ljava_lang_String_;
			}

			/// <summary>
			/// Java passes the new value as a string handle, which is converted before the managed
			/// property is assigned.
			/// </summary>
			static void n_SetAppMaxVersion_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_appMaxVersion)
			{
				global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				// GetString copies the Java string into a managed string without owning the
				// handle, which the caller's frame still holds; the string? type leaves room for
				// null.
				string? appMaxVersion = JNIEnv.GetString (native_appMaxVersion, JniHandleOwnership.DoNotTransfer);
				__this.AppMaxVersion = appMaxVersion;
			}
#pragma warning restore 0169

			/// <summary>
			/// Getter and setter IDs are cached independently, so reading the property never looks
			/// up the setter and writing it never looks up the getter.
			/// </summary>
			static IntPtr id_getAppMaxVersion;
			static IntPtr id_setAppMaxVersion_Ljava_lang_String_;
			// Metadata.xml XPath property reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.ConfigBundle']/property[@name='AppMaxVersion']"
			public virtual unsafe string? AppMaxVersion {
				// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.ConfigBundle']/method[@name='getAppMaxVersion' and count(parameter)=0]"
				[Register ("getAppMaxVersion", "()Ljava/lang/String;", "GetGetAppMaxVersionHandler")]
				get {
					// Getter ID is looked up on ConfigBundle's class_ref on the first read.
					if (id_getAppMaxVersion == IntPtr.Zero)
						id_getAppMaxVersion = JNIEnv.GetMethodID (class_ref, "getAppMaxVersion", "()Ljava/lang/String;");
					try {

						// GetString with TransferLocalRef converts the returned Java string and
						// also takes over its local reference, so repeated reads do not pile up
						// references. An exact-type instance reads virtually; a subclass reads
						// Java's getter nonvirtually.
						if (GetType () == ThresholdType)
							return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getAppMaxVersion), JniHandleOwnership.TransferLocalRef);
						else
							return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getAppMaxVersion", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
					} finally {
					}
				}
				// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.ConfigBundle']/method[@name='setAppMaxVersion' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
				[Register ("setAppMaxVersion", "(Ljava/lang/String;)V", "GetSetAppMaxVersion_Ljava_lang_String_Handler")]
				set {
					// Setter ID, cached on the first write.
					if (id_setAppMaxVersion_Ljava_lang_String_ == IntPtr.Zero)
						id_setAppMaxVersion_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setAppMaxVersion", "(Ljava/lang/String;)V");
					// The managed value is turned into a Java string before the try block,
					// producing a local reference that this setter owns and must free.
					IntPtr native_value = JNIEnv.NewString (value);
					try {
						JValue* __args = stackalloc JValue [1];
						// Slot 0 holds the Java string handle, not the managed string, because JNI
						// passes objects as references.
						__args [0] = new JValue (native_value);
						// Dispatch by exact type versus subclass, as for every member.
						if (GetType () == ThresholdType)
							JNIEnv.CallVoidMethod  (Handle, id_setAppMaxVersion_Ljava_lang_String_, __args);
						else
							JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setAppMaxVersion", "(Ljava/lang/String;)V"), __args);
					} finally {
						// Freeing the local reference in finally releases it even if the Java
						// setter throws. Without this, many writes inside one native call would
						// use up the frame's limited local reference slots.
						JNIEnv.DeleteLocalRef (native_value);
					}
				}
			}

			/// <summary>
			/// AppMinVersion follows the same callback and caching pattern as AppMaxVersion; only
			/// the Java method names differ.
			/// </summary>
			static Delegate cb_getAppMinVersion;
#pragma warning disable 0169
			static Delegate GetGetAppMinVersionHandler ()
			{
				if (cb_getAppMinVersion == null)
					cb_getAppMinVersion = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetAppMinVersion);
				return cb_getAppMinVersion;
			}

			/// <summary>
			/// Returns the managed AppMinVersion to Java as a new string reference.
			/// </summary>
			static IntPtr n_GetAppMinVersion (IntPtr jnienv, IntPtr native__this)
			{
				global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				return JNIEnv.NewString (__this.AppMinVersion);
			}
#pragma warning restore 0169

			static Delegate cb_setAppMinVersion_Ljava_lang_String_;
#pragma warning disable 0169
			static Delegate GetSetAppMinVersion_Ljava_lang_String_Handler ()
			{
				if (cb_setAppMinVersion_Ljava_lang_String_ == null)
					cb_setAppMinVersion_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetAppMinVersion_Ljava_lang_String_);
				return cb_setAppMinVersion_Ljava_lang_String_;
			}

			/// <summary>
			/// Borrows the incoming Java string, copies it to a managed string, and assigns
			/// AppMinVersion, which a subclass may override.
			/// </summary>
			static void n_SetAppMinVersion_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_appMinVersion)
			{
				global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				string? appMinVersion = JNIEnv.GetString (native_appMinVersion, JniHandleOwnership.DoNotTransfer);
				__this.AppMinVersion = appMinVersion;
			}
#pragma warning restore 0169

			/// <summary>
			/// Lazily filled getter ID for getAppMinVersion, kept apart from the setter ID below
			/// it.
			/// </summary>
			static IntPtr id_getAppMinVersion;
			static IntPtr id_setAppMinVersion_Ljava_lang_String_;
			// Metadata.xml XPath property reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.ConfigBundle']/property[@name='AppMinVersion']"
			public virtual unsafe string? AppMinVersion {
				// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.ConfigBundle']/method[@name='getAppMinVersion' and count(parameter)=0]"
				[Register ("getAppMinVersion", "()Ljava/lang/String;", "GetGetAppMinVersionHandler")]
				get {
					if (id_getAppMinVersion == IntPtr.Zero)
						id_getAppMinVersion = JNIEnv.GetMethodID (class_ref, "getAppMinVersion", "()Ljava/lang/String;");
					try {

						// The owned local reference from the Java getter is converted and released
						// in one step.
						if (GetType () == ThresholdType)
							return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getAppMinVersion), JniHandleOwnership.TransferLocalRef);
						else
							return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getAppMinVersion", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
					} finally {
					}
				}
				// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.ConfigBundle']/method[@name='setAppMinVersion' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
				[Register ("setAppMinVersion", "(Ljava/lang/String;)V", "GetSetAppMinVersion_Ljava_lang_String_Handler")]
				set {
					if (id_setAppMinVersion_Ljava_lang_String_ == IntPtr.Zero)
						id_setAppMinVersion_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setAppMinVersion", "(Ljava/lang/String;)V");
					// This setter owns this Java copy of value, which is freed in the finally
					// block below.
					IntPtr native_value = JNIEnv.NewString (value);
					try {
						JValue* __args = stackalloc JValue [1];
						__args [0] = new JValue (native_value);
						if (GetType () == ThresholdType)
							JNIEnv.CallVoidMethod  (Handle, id_setAppMinVersion_Ljava_lang_String_, __args);
						else
							JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setAppMinVersion", "(Ljava/lang/String;)V"), __args);
					} finally {
						// The reference is released on every exit path, including when the Java
						// setter throws.
						JNIEnv.DeleteLocalRef (native_value);
					}
				}
			}

			/// <summary>
			/// Callback plumbing for the Md5 property, laid out the same way as the other string
			/// properties of ConfigBundle.
			/// </summary>
			static Delegate cb_getMd5;
#pragma warning disable 0169
			static Delegate GetGetMd5Handler ()
			{
				if (cb_getMd5 == null)
					cb_getMd5 = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetMd5);
				return cb_getMd5;
			}

			/// <summary>
			/// Converts the managed Md5 value into a new Java string for the caller.
			/// </summary>
			static IntPtr n_GetMd5 (IntPtr jnienv, IntPtr native__this)
			{
				global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				return JNIEnv.NewString (__this.Md5);
			}
#pragma warning restore 0169

			static Delegate cb_setMd5_Ljava_lang_String_;
#pragma warning disable 0169
			static Delegate GetSetMd5_Ljava_lang_String_Handler ()
			{
				if (cb_setMd5_Ljava_lang_String_ == null)
					cb_setMd5_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetMd5_Ljava_lang_String_);
				return cb_setMd5_Ljava_lang_String_;
			}

			static void n_SetMd5_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_md5)
			{
				global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				// The borrowed Java string is copied into a managed string before assignment.
				string? md5 = JNIEnv.GetString (native_md5, JniHandleOwnership.DoNotTransfer);
				__this.Md5 = md5;
			}
#pragma warning restore 0169

			/// <summary>
			/// Independent, lazily cached IDs for getMd5 and setMd5.
			/// </summary>
			static IntPtr id_getMd5;
			static IntPtr id_setMd5_Ljava_lang_String_;
			// Metadata.xml XPath property reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.ConfigBundle']/property[@name='Md5']"
			public virtual unsafe string? Md5 {
				// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.ConfigBundle']/method[@name='getMd5' and count(parameter)=0]"
				[Register ("getMd5", "()Ljava/lang/String;", "GetGetMd5Handler")]
				get {
					if (id_getMd5 == IntPtr.Zero)
						id_getMd5 = JNIEnv.GetMethodID (class_ref, "getMd5", "()Ljava/lang/String;");
					try {

						// Virtual read for the exact type and nonvirtual read on ThresholdClass
						// otherwise; the returned string reference is taken over by GetString.
						if (GetType () == ThresholdType)
							return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getMd5), JniHandleOwnership.TransferLocalRef);
						else
							return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getMd5", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
					} finally {
					}
				}
				// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.ConfigBundle']/method[@name='setMd5' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
				[Register ("setMd5", "(Ljava/lang/String;)V", "GetSetMd5_Ljava_lang_String_Handler")]
				set {
					if (id_setMd5_Ljava_lang_String_ == IntPtr.Zero)
						id_setMd5_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setMd5", "(Ljava/lang/String;)V");
					// Creates the Java string that this setter owns.
					IntPtr native_value = JNIEnv.NewString (value);
					try {
						JValue* __args = stackalloc JValue [1];
						__args [0] = new JValue (native_value);
						if (GetType () == ThresholdType)
							JNIEnv.CallVoidMethod  (Handle, id_setMd5_Ljava_lang_String_, __args);
						else
							JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setMd5", "(Ljava/lang/String;)V"), __args);
					} finally {
						// Frees the Java string created above, whether or not the call succeeded.
						JNIEnv.DeleteLocalRef (native_value);
					}
				}
			}

			/// <summary>
			/// Callback plumbing for Name, identical in shape to the other string properties.
			/// </summary>
			static Delegate cb_getName;
#pragma warning disable 0169
			static Delegate GetGetNameHandler ()
			{
				if (cb_getName == null)
					cb_getName = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetName);
				return cb_getName;
			}

			/// <summary>
			/// Reads the possibly overridden Name and returns it to Java as a new string reference.
			/// </summary>
			static IntPtr n_GetName (IntPtr jnienv, IntPtr native__this)
			{
				global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				return JNIEnv.NewString (__this.Name);
			}
#pragma warning restore 0169

			static Delegate cb_setName_Ljava_lang_String_;
#pragma warning disable 0169
			static Delegate GetSetName_Ljava_lang_String_Handler ()
			{
				if (cb_setName_Ljava_lang_String_ == null)
					cb_setName_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetName_Ljava_lang_String_);
				return cb_setName_Ljava_lang_String_;
			}

			static void n_SetName_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_name)
			{
				global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				// The incoming string handle is borrowed and copied, not taken over.
				string? name = JNIEnv.GetString (native_name, JniHandleOwnership.DoNotTransfer);
				__this.Name = name;
			}
#pragma warning restore 0169

			/// <summary>
			/// Cached IDs for getName and setName, looked up on ConfigBundle's class.
			/// </summary>
			static IntPtr id_getName;
			static IntPtr id_setName_Ljava_lang_String_;
			// Metadata.xml XPath property reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.ConfigBundle']/property[@name='Name']"
			public virtual unsafe string? Name {
				// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.ConfigBundle']/method[@name='getName' and count(parameter)=0]"
				[Register ("getName", "()Ljava/lang/String;", "GetGetNameHandler")]
				get {
					if (id_getName == IntPtr.Zero)
						id_getName = JNIEnv.GetMethodID (class_ref, "getName", "()Ljava/lang/String;");
					try {

						// Same exact-type versus subclass choice as every getter here, with the
						// string reference released by GetString.
						if (GetType () == ThresholdType)
							return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getName), JniHandleOwnership.TransferLocalRef);
						else
							return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getName", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
					} finally {
					}
				}
				// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.ConfigBundle']/method[@name='setName' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
				[Register ("setName", "(Ljava/lang/String;)V", "GetSetName_Ljava_lang_String_Handler")]
				set {
					if (id_setName_Ljava_lang_String_ == IntPtr.Zero)
						id_setName_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setName", "(Ljava/lang/String;)V");
					// Owned Java string for the new Name, freed in the finally block below.
					IntPtr native_value = JNIEnv.NewString (value);
					try {
						JValue* __args = stackalloc JValue [1];
						__args [0] = new JValue (native_value);
						if (GetType () == ThresholdType)
							JNIEnv.CallVoidMethod  (Handle, id_setName_Ljava_lang_String_, __args);
						else
							JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setName", "(Ljava/lang/String;)V"), __args);
					} finally {
						// Releases the setter's Java string on every path.
						JNIEnv.DeleteLocalRef (native_value);
					}
				}
			}

			/// <summary>
			/// Callback plumbing for Size. The Java signatures return and accept java.lang.String,
			/// so Size is a string on both sides and no numeric conversion happens here.
			/// </summary>
			static Delegate cb_getSize;
#pragma warning disable 0169
			static Delegate GetGetSizeHandler ()
			{
				if (cb_getSize == null)
					cb_getSize = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetSize);
				return cb_getSize;
			}

			/// <summary>
			/// Returns the managed Size text to Java unchanged, as a new string reference.
			/// </summary>
			static IntPtr n_GetSize (IntPtr jnienv, IntPtr native__this)
			{
				global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				return JNIEnv.NewString (__this.Size);
			}
#pragma warning restore 0169

			static Delegate cb_setSize_Ljava_lang_String_;
#pragma warning disable 0169
			static Delegate GetSetSize_Ljava_lang_String_Handler ()
			{
				if (cb_setSize_Ljava_lang_String_ == null)
					cb_setSize_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetSize_Ljava_lang_String_);
				return cb_setSize_Ljava_lang_String_;
			}

			static void n_SetSize_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_mSize)
			{
				global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				// Copies the borrowed Java string into mSize before assigning the managed
				// property.
				string? mSize = JNIEnv.GetString (native_mSize, JniHandleOwnership.DoNotTransfer);
				__this.Size = mSize;
			}
#pragma warning restore 0169

			/// <summary>
			/// Cached IDs for getSize and setSize; both signatures use String, not a numeric type.
			/// </summary>
			static IntPtr id_getSize;
			static IntPtr id_setSize_Ljava_lang_String_;
			// Metadata.xml XPath property reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.ConfigBundle']/property[@name='Size']"
			public virtual unsafe string? Size {
				// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.ConfigBundle']/method[@name='getSize' and count(parameter)=0]"
				[Register ("getSize", "()Ljava/lang/String;", "GetGetSizeHandler")]
				get {
					if (id_getSize == IntPtr.Zero)
						id_getSize = JNIEnv.GetMethodID (class_ref, "getSize", "()Ljava/lang/String;");
					try {

						// Reads Java's string value; any numeric meaning is left to the caller.
						if (GetType () == ThresholdType)
							return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getSize), JniHandleOwnership.TransferLocalRef);
						else
							return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getSize", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
					} finally {
					}
				}
				// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.ConfigBundle']/method[@name='setSize' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
				[Register ("setSize", "(Ljava/lang/String;)V", "GetSetSize_Ljava_lang_String_Handler")]
				set {
					if (id_setSize_Ljava_lang_String_ == IntPtr.Zero)
						id_setSize_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setSize", "(Ljava/lang/String;)V");
					// Owned Java string holding the new Size text.
					IntPtr native_value = JNIEnv.NewString (value);
					try {
						JValue* __args = stackalloc JValue [1];
						__args [0] = new JValue (native_value);
						if (GetType () == ThresholdType)
							JNIEnv.CallVoidMethod  (Handle, id_setSize_Ljava_lang_String_, __args);
						else
							JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setSize", "(Ljava/lang/String;)V"), __args);
					} finally {
						// Frees the Java string created for the Size setter.
						JNIEnv.DeleteLocalRef (native_value);
					}
				}
			}

			/// <summary>
			/// Callback plumbing for UplodadAt. The Java method names in the Register strings, not
			/// the property name, decide which Java methods are bound.
			/// </summary>
			static Delegate cb_getUplodadAt;
#pragma warning disable 0169
			static Delegate GetGetUplodadAtHandler ()
			{
				if (cb_getUplodadAt == null)
					cb_getUplodadAt = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetUplodadAt);
				return cb_getUplodadAt;
			}

			/// <summary>
			/// Returns the managed UplodadAt string to Java as a new reference.
			/// </summary>
			static IntPtr n_GetUplodadAt (IntPtr jnienv, IntPtr native__this)
			{
				global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				return JNIEnv.NewString (__this.UplodadAt);
			}
#pragma warning restore 0169

			static Delegate cb_setUplodadAt_Ljava_lang_String_;
#pragma warning disable 0169
			static Delegate GetSetUplodadAt_Ljava_lang_String_Handler ()
			{
				if (cb_setUplodadAt_Ljava_lang_String_ == null)
					cb_setUplodadAt_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetUplodadAt_Ljava_lang_String_);
				return cb_setUplodadAt_Ljava_lang_String_;
			}

			static void n_SetUplodadAt_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_uplodadAt)
			{
				global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				// Borrowed Java string copied into a managed value before assignment.
				string? uplodadAt = JNIEnv.GetString (native_uplodadAt, JniHandleOwnership.DoNotTransfer);
				__this.UplodadAt = uplodadAt;
			}
#pragma warning restore 0169

			/// <summary>
			/// Cached IDs for getUplodadAt and setUplodadAt; the lookups use exactly these
			/// spellings.
			/// </summary>
			static IntPtr id_getUplodadAt;
			static IntPtr id_setUplodadAt_Ljava_lang_String_;
			// Metadata.xml XPath property reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.ConfigBundle']/property[@name='UplodadAt']"
			public virtual unsafe string? UplodadAt {
				// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.ConfigBundle']/method[@name='getUplodadAt' and count(parameter)=0]"
				[Register ("getUplodadAt", "()Ljava/lang/String;", "GetGetUplodadAtHandler")]
				get {
					if (id_getUplodadAt == IntPtr.Zero)
						id_getUplodadAt = JNIEnv.GetMethodID (class_ref, "getUplodadAt", "()Ljava/lang/String;");
					try {

						// Standard dispatch, with the returned string's local reference released
						// by GetString.
						if (GetType () == ThresholdType)
							return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getUplodadAt), JniHandleOwnership.TransferLocalRef);
						else
							return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getUplodadAt", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
					} finally {
					}
				}
				// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.ConfigBundle']/method[@name='setUplodadAt' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
				[Register ("setUplodadAt", "(Ljava/lang/String;)V", "GetSetUplodadAt_Ljava_lang_String_Handler")]
				set {
					if (id_setUplodadAt_Ljava_lang_String_ == IntPtr.Zero)
						id_setUplodadAt_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setUplodadAt", "(Ljava/lang/String;)V");
					// Owned Java string for the new UplodadAt value.
					IntPtr native_value = JNIEnv.NewString (value);
					try {
						JValue* __args = stackalloc JValue [1];
						__args [0] = new JValue (native_value);
						if (GetType () == ThresholdType)
							JNIEnv.CallVoidMethod  (Handle, id_setUplodadAt_Ljava_lang_String_, __args);
						else
							JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setUplodadAt", "(Ljava/lang/String;)V"), __args);
					} finally {
						// Releases the Java string on every path out of the setter.
						JNIEnv.DeleteLocalRef (native_value);
					}
				}
			}

			/// <summary>
			/// Callback plumbing for Url, laid out like the other string properties.
			/// </summary>
			static Delegate cb_getUrl;
#pragma warning disable 0169
			static Delegate GetGetUrlHandler ()
			{
				if (cb_getUrl == null)
					cb_getUrl = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetUrl);
				return cb_getUrl;
			}

			/// <summary>
			/// Returns the possibly overridden Url as a new Java string.
			/// </summary>
			static IntPtr n_GetUrl (IntPtr jnienv, IntPtr native__this)
			{
				global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				return JNIEnv.NewString (__this.Url);
			}
#pragma warning restore 0169

			static Delegate cb_setUrl_Ljava_lang_String_;
#pragma warning disable 0169
			static Delegate GetSetUrl_Ljava_lang_String_Handler ()
			{
				if (cb_setUrl_Ljava_lang_String_ == null)
					cb_setUrl_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetUrl_Ljava_lang_String_);
				return cb_setUrl_Ljava_lang_String_;
			}

			static void n_SetUrl_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_url)
			{
				global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				// Copies the borrowed Java string before assigning Url.
				string? url = JNIEnv.GetString (native_url, JniHandleOwnership.DoNotTransfer);
				__this.Url = url;
			}
#pragma warning restore 0169

			/// <summary>
			/// Lazily filled IDs for getUrl and setUrl.
			/// </summary>
			static IntPtr id_getUrl;
			static IntPtr id_setUrl_Ljava_lang_String_;
			// Metadata.xml XPath property reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.ConfigBundle']/property[@name='Url']"
			public virtual unsafe string? Url {
				// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.ConfigBundle']/method[@name='getUrl' and count(parameter)=0]"
				[Register ("getUrl", "()Ljava/lang/String;", "GetGetUrlHandler")]
				get {
					if (id_getUrl == IntPtr.Zero)
						id_getUrl = JNIEnv.GetMethodID (class_ref, "getUrl", "()Ljava/lang/String;");
					try {

						// Virtual or nonvirtual read of Java's getUrl, depending on whether this
						// is exactly ConfigBundle.
						if (GetType () == ThresholdType)
							return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getUrl), JniHandleOwnership.TransferLocalRef);
						else
							return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getUrl", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
					} finally {
					}
				}
				// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.ConfigBundle']/method[@name='setUrl' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
				[Register ("setUrl", "(Ljava/lang/String;)V", "GetSetUrl_Ljava_lang_String_Handler")]
				set {
					if (id_setUrl_Ljava_lang_String_ == IntPtr.Zero)
						id_setUrl_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setUrl", "(Ljava/lang/String;)V");
					// Owned Java string for the new Url.
					IntPtr native_value = JNIEnv.NewString (value);
					try {
						JValue* __args = stackalloc JValue [1];
						__args [0] = new JValue (native_value);
						if (GetType () == ThresholdType)
							JNIEnv.CallVoidMethod  (Handle, id_setUrl_Ljava_lang_String_, __args);
						else
							JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setUrl", "(Ljava/lang/String;)V"), __args);
					} finally {
						// Frees the Url setter's Java string.
						JNIEnv.DeleteLocalRef (native_value);
					}
				}
			}

			/// <summary>
			/// Callback plumbing for Uuid, same shape as the other string properties.
			/// </summary>
			static Delegate cb_getUuid;
#pragma warning disable 0169
			static Delegate GetGetUuidHandler ()
			{
				if (cb_getUuid == null)
					cb_getUuid = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetUuid);
				return cb_getUuid;
			}

			/// <summary>
			/// Returns the managed Uuid string to Java as a new reference.
			/// </summary>
			static IntPtr n_GetUuid (IntPtr jnienv, IntPtr native__this)
			{
				global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				return JNIEnv.NewString (__this.Uuid);
			}
#pragma warning restore 0169

			static Delegate cb_setUuid_Ljava_lang_String_;
#pragma warning disable 0169
			static Delegate GetSetUuid_Ljava_lang_String_Handler ()
			{
				if (cb_setUuid_Ljava_lang_String_ == null)
					cb_setUuid_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetUuid_Ljava_lang_String_);
				return cb_setUuid_Ljava_lang_String_;
			}

			static void n_SetUuid_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_uuid)
			{
				global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				// The borrowed Java string is copied into a managed value; no format check is
				// applied on the managed side.
				string? uuid = JNIEnv.GetString (native_uuid, JniHandleOwnership.DoNotTransfer);
				__this.Uuid = uuid;
			}
#pragma warning restore 0169

			/// <summary>
			/// Cached IDs for getUuid and setUuid.
			/// </summary>
			static IntPtr id_getUuid;
			static IntPtr id_setUuid_Ljava_lang_String_;
			// Metadata.xml XPath property reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.ConfigBundle']/property[@name='Uuid']"
			public virtual unsafe string? Uuid {
				// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.ConfigBundle']/method[@name='getUuid' and count(parameter)=0]"
				[Register ("getUuid", "()Ljava/lang/String;", "GetGetUuidHandler")]
				get {
					if (id_getUuid == IntPtr.Zero)
						id_getUuid = JNIEnv.GetMethodID (class_ref, "getUuid", "()Ljava/lang/String;");
					try {

						// Standard exact-type versus subclass dispatch for the Uuid getter.
						if (GetType () == ThresholdType)
							return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getUuid), JniHandleOwnership.TransferLocalRef);
						else
							return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getUuid", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
					} finally {
					}
				}
				// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.ConfigBundle']/method[@name='setUuid' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
				[Register ("setUuid", "(Ljava/lang/String;)V", "GetSetUuid_Ljava_lang_String_Handler")]
				set {
					if (id_setUuid_Ljava_lang_String_ == IntPtr.Zero)
						id_setUuid_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setUuid", "(Ljava/lang/String;)V");
					// Owned Java string for the new Uuid.
					IntPtr native_value = JNIEnv.NewString (value);
					try {
						JValue* __args = stackalloc JValue [1];
						__args [0] = new JValue (native_value);
						if (GetType () == ThresholdType)
							JNIEnv.CallVoidMethod  (Handle, id_setUuid_Ljava_lang_String_, __args);
						else
							JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setUuid", "(Ljava/lang/String;)V"), __args);
					} finally {
						// Frees the Uuid setter's Java string.
						JNIEnv.DeleteLocalRef (native_value);
					}
				}
			}

			/// <summary>
			/// Callback plumbing for Version, the last of ConfigBundle's string properties.
			/// </summary>
			static Delegate cb_getVersion;
#pragma warning disable 0169
			static Delegate GetGetVersionHandler ()
			{
				if (cb_getVersion == null)
					cb_getVersion = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetVersion);
				return cb_getVersion;
			}

			/// <summary>
			/// Returns the managed Version to Java as a new string reference.
			/// </summary>
			static IntPtr n_GetVersion (IntPtr jnienv, IntPtr native__this)
			{
				global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				return JNIEnv.NewString (__this.Version);
			}
#pragma warning restore 0169

			static Delegate cb_setVersion_Ljava_lang_String_;
#pragma warning disable 0169
			static Delegate GetSetVersion_Ljava_lang_String_Handler ()
			{
				if (cb_setVersion_Ljava_lang_String_ == null)
					cb_setVersion_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetVersion_Ljava_lang_String_);
				return cb_setVersion_Ljava_lang_String_;
			}

			static void n_SetVersion_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_version)
			{
				global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				// Copies the borrowed Java string before assigning Version.
				string? version = JNIEnv.GetString (native_version, JniHandleOwnership.DoNotTransfer);
				__this.Version = version;
			}
#pragma warning restore 0169

			/// <summary>
			/// Cached IDs for getVersion and setVersion.
			/// </summary>
			static IntPtr id_getVersion;
			static IntPtr id_setVersion_Ljava_lang_String_;
			// Metadata.xml XPath property reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.ConfigBundle']/property[@name='Version']"
			public virtual unsafe string? Version {
				// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.ConfigBundle']/method[@name='getVersion' and count(parameter)=0]"
				[Register ("getVersion", "()Ljava/lang/String;", "GetGetVersionHandler")]
				get {
					if (id_getVersion == IntPtr.Zero)
						id_getVersion = JNIEnv.GetMethodID (class_ref, "getVersion", "()Ljava/lang/String;");
					try {

						// Standard dispatch, with the returned string reference released by
						// GetString.
						if (GetType () == ThresholdType)
							return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getVersion), JniHandleOwnership.TransferLocalRef);
						else
							return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getVersion", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
					} finally {
					}
				}
				// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.ConfigBundle']/method[@name='setVersion' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
				[Register ("setVersion", "(Ljava/lang/String;)V", "GetSetVersion_Ljava_lang_String_Handler")]
				set {
					if (id_setVersion_Ljava_lang_String_ == IntPtr.Zero)
						id_setVersion_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setVersion", "(Ljava/lang/String;)V");
					// Owned Java string for the new Version.
					IntPtr native_value = JNIEnv.NewString (value);
					try {
						JValue* __args = stackalloc JValue [1];
						__args [0] = new JValue (native_value);
						if (GetType () == ThresholdType)
							JNIEnv.CallVoidMethod  (Handle, id_setVersion_Ljava_lang_String_, __args);
						else
							JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setVersion", "(Ljava/lang/String;)V"), __args);
					} finally {
						// Frees the Version setter's Java string on every path.
						JNIEnv.DeleteLocalRef (native_value);
					}
				}
			}

			/// <summary>
			/// ConfigBundle's own readExternal callback cache, separate from the outer type's field
			/// of the same name, because each class declares its own Register attributes and
			/// handlers.
			/// </summary>
			static Delegate cb_readExternal_Ljava_io_ObjectInput_;
#pragma warning disable 0169
			static Delegate GetReadExternal_Ljava_io_ObjectInput_Handler ()
			{
				if (cb_readExternal_Ljava_io_ObjectInput_ == null)
					cb_readExternal_Ljava_io_ObjectInput_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_ReadExternal_Ljava_io_ObjectInput_);
				return cb_readExternal_Ljava_io_ObjectInput_;
			}

			/// <summary>
			/// Java-to-managed path for ConfigBundle.readExternal; both references are borrowed.
			/// </summary>
			static void n_ReadExternal_Ljava_io_ObjectInput_ (IntPtr jnienv, IntPtr native__this, IntPtr native_input)
			{
				global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				global::Java.IO.IObjectInput? input = global::Java.Lang.Object.GetObject<global::Java.IO.IObjectInput> (native_input, JniHandleOwnership.DoNotTransfer)!;
				__this.ReadExternal (input);
			}
#pragma warning restore 0169

			static IntPtr id_readExternal_Ljava_io_ObjectInput_;
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.ConfigBundle']/method[@name='readExternal' and count(parameter)=1 and parameter[1][@type='java.io.ObjectInput']]"
			[Register ("readExternal", "(Ljava/io/ObjectInput;)V", "GetReadExternal_Ljava_io_ObjectInput_Handler")]
			public virtual unsafe void ReadExternal (global::Java.IO.IObjectInput? input)
			{
				// Looked up on ConfigBundle's class, so the ID belongs to the nested class's
				// readExternal and not the outer one.
				if (id_readExternal_Ljava_io_ObjectInput_ == IntPtr.Zero)
					id_readExternal_Ljava_io_ObjectInput_ = JNIEnv.GetMethodID (class_ref, "readExternal", "(Ljava/io/ObjectInput;)V");
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (input);

					// Exact ConfigBundle uses a virtual call; subclasses call ConfigBundle's Java
					// body nonvirtually.
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_readExternal_Ljava_io_ObjectInput_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "readExternal", "(Ljava/io/ObjectInput;)V"), __args);
				} finally {
				}
			}

			/// <summary>
			/// ConfigBundle's writeExternal callback cache, paired with its readExternal above.
			/// </summary>
			static Delegate cb_writeExternal_Ljava_io_ObjectOutput_;
#pragma warning disable 0169
			static Delegate GetWriteExternal_Ljava_io_ObjectOutput_Handler ()
			{
				if (cb_writeExternal_Ljava_io_ObjectOutput_ == null)
					cb_writeExternal_Ljava_io_ObjectOutput_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_WriteExternal_Ljava_io_ObjectOutput_);
				return cb_writeExternal_Ljava_io_ObjectOutput_;
			}

			/// <summary>
			/// Java-to-managed path for ConfigBundle.writeExternal; the output stream is borrowed
			/// from the Java caller.
			/// </summary>
			static void n_WriteExternal_Ljava_io_ObjectOutput_ (IntPtr jnienv, IntPtr native__this, IntPtr native_output)
			{
				global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.ConfigBundle> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				global::Java.IO.IObjectOutput? output = global::Java.Lang.Object.GetObject<global::Java.IO.IObjectOutput> (native_output, JniHandleOwnership.DoNotTransfer)!;
				__this.WriteExternal (output);
			}
#pragma warning restore 0169

			static IntPtr id_writeExternal_Ljava_io_ObjectOutput_;
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.ConfigBundle']/method[@name='writeExternal' and count(parameter)=1 and parameter[1][@type='java.io.ObjectOutput']]"
			[Register ("writeExternal", "(Ljava/io/ObjectOutput;)V", "GetWriteExternal_Ljava_io_ObjectOutput_Handler")]
			public virtual unsafe void WriteExternal (global::Java.IO.IObjectOutput? output)
			{
				// Cached on the first WriteExternal call for ConfigBundle.
				if (id_writeExternal_Ljava_io_ObjectOutput_ == IntPtr.Zero)
					id_writeExternal_Ljava_io_ObjectOutput_ = JNIEnv.GetMethodID (class_ref, "writeExternal", "(Ljava/io/ObjectOutput;)V");
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (output);

					// Forwards the stream to ConfigBundle's Java writeExternal, which defines what
					// is written and in what order.
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_writeExternal_Ljava_io_ObjectOutput_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "writeExternal", "(Ljava/io/ObjectOutput;)V"), __args);
				} finally {
				}
			}

		}

		// Metadata.xml XPath class reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.Control']"
		[global::Android.Runtime.Register ("co/valmelia/sdk/internal/RaveApplicationConfiguration$Control", DoNotGenerateAcw=true)]
		public class Control : global::Java.Lang.Object, global::Java.IO.IExternalizable {

			/// <summary>
			/// Control's own class cache, hidden from the inherited and outer members of the same
			/// name.
			/// </summary>
			internal new static IntPtr java_class_handle;
			internal new static IntPtr class_ref {
				get {
					// The nested JNI name uses $ between the outer and nested Java class names;
					// every Control method ID is looked up on this class.
					return JNIEnv.FindClass ("co/valmelia/sdk/internal/RaveApplicationConfiguration$Control", ref java_class_handle);
				}
			}

			/// <summary>
			/// Makes the nonvirtual paths in Control target Control's Java class.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// Subclasses of Control differ from this type and so take the nonvirtual path.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (Control); }
			}

			/// <summary>
			/// Wrapping constructor used when GetControl or the setControl callback meets a Java
			/// Control that has no managed peer yet.
			/// </summary>
			protected Control (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			/// <summary>
			/// ID of Control's no-argument Java constructor, kept apart from the outer and
			/// ConfigBundle constructor IDs.
			/// </summary>
			static IntPtr id_ctor;
			// Metadata.xml XPath constructor reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.Control']/constructor[@name='RaveApplicationConfiguration.Control' and count(parameter)=0]"
			[Register (".ctor", "()V", "")]
			public Control () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// Creation is skipped when a Java peer is already attached.
				if (Handle != IntPtr.Zero)
					return;

				try {
					// A subclass of Control is created from its own type so that its overrides
					// exist on the Java side.
					if (GetType () != typeof (Control)) {
						SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
						JNIEnv.FinishCreateInstance (Handle, "()V");
						return;
					}

					// For an exact Control: look up the constructor once, attach the handle, then
					// run the constructor.
					if (id_ctor == IntPtr.Zero)
						id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
					SetHandle (
							JNIEnv.StartCreateInstance (class_ref, id_ctor),
							JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
				} finally {
				}
			}

			/// <summary>
			/// Callback delegate for the boolean getter isEnabled; _JniMarshal_PP_Z is the shape
			/// with a boolean result.
			/// </summary>
			static Delegate cb_isEnabled;
#pragma warning disable 0169
			static Delegate GetIsEnabledHandler ()
			{
				if (cb_isEnabled == null)
					cb_isEnabled = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsEnabled);
				return cb_isEnabled;
			}

			/// <summary>
			/// Returns the managed Enabled value directly. Booleans pass through JNI by value, so
			/// no reference is created or freed.
			/// </summary>
			static bool n_IsEnabled (IntPtr jnienv, IntPtr native__this)
			{
				global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.Control __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.Control> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				return __this.Enabled;
			}
#pragma warning restore 0169

			static Delegate cb_setEnabled_Z;
#pragma warning disable 0169
			static Delegate GetSetEnabled_ZHandler ()
			{
				if (cb_setEnabled_Z == null)
					cb_setEnabled_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_V) n_SetEnabled_Z);
				return cb_setEnabled_Z;
			}

			/// <summary>
			/// The new value arrives as a plain bool rather than a handle.
			/// </summary>
			static void n_SetEnabled_Z (IntPtr jnienv, IntPtr native__this, bool isEnabled)
			{
				global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.Control __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.Control> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				__this.Enabled = isEnabled;
			}
#pragma warning restore 0169

			/// <summary>
			/// The Java getter is named isEnabled, not getEnabled, and the IDs use those exact
			/// names. Signature ()Z means no arguments and a boolean result; (Z)V means one boolean
			/// argument and no result.
			/// </summary>
			static IntPtr id_isEnabled;
			static IntPtr id_setEnabled_Z;
			// Metadata.xml XPath property reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.Control']/property[@name='Enabled']"
			public virtual unsafe bool Enabled {
				// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.Control']/method[@name='isEnabled' and count(parameter)=0]"
				[Register ("isEnabled", "()Z", "GetIsEnabledHandler")]
				get {
					if (id_isEnabled == IntPtr.Zero)
						id_isEnabled = JNIEnv.GetMethodID (class_ref, "isEnabled", "()Z");
					try {

						// CallBooleanMethod is used for the exact type and
						// CallNonvirtualBooleanMethod on ThresholdClass for subclasses.
						if (GetType () == ThresholdType)
							return JNIEnv.CallBooleanMethod  (Handle, id_isEnabled);
						else
							return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "isEnabled", "()Z"));
					} finally {
					}
				}
				// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.Control']/method[@name='setEnabled' and count(parameter)=1 and parameter[1][@type='boolean']]"
				[Register ("setEnabled", "(Z)V", "GetSetEnabled_ZHandler")]
				set {
					if (id_setEnabled_Z == IntPtr.Zero)
						id_setEnabled_Z = JNIEnv.GetMethodID (class_ref, "setEnabled", "(Z)V");
					try {
						JValue* __args = stackalloc JValue [1];
						// A bool goes into the JValue slot directly; no reference is created, so
						// the finally block has nothing to free.
						__args [0] = new JValue (value);
						if (GetType () == ThresholdType)
							JNIEnv.CallVoidMethod  (Handle, id_setEnabled_Z, __args);
						else
							JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setEnabled", "(Z)V"), __args);
					} finally {
					}
				}
			}

			/// <summary>
			/// Callback delegate for getSuspendChecks, whose result is a Java long
			/// (_JniMarshal_PP_J).
			/// </summary>
			static Delegate cb_getSuspendChecks;
#pragma warning disable 0169
			static Delegate GetGetSuspendChecksHandler ()
			{
				if (cb_getSuspendChecks == null)
					cb_getSuspendChecks = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_J) n_GetSuspendChecks);
				return cb_getSuspendChecks;
			}

			/// <summary>
			/// Returns the managed SuspendChecks as a 64-bit value. Java long and C# long have the
			/// same range, so nothing is narrowed or widened.
			/// </summary>
			static long n_GetSuspendChecks (IntPtr jnienv, IntPtr native__this)
			{
				global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.Control __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.Control> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				return __this.SuspendChecks;
			}
#pragma warning restore 0169

			static Delegate cb_setSuspendChecks_J;
#pragma warning disable 0169
			static Delegate GetSetSuspendChecks_JHandler ()
			{
				if (cb_setSuspendChecks_J == null)
					cb_setSuspendChecks_J = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPJ_V) n_SetSuspendChecks_J);
				return cb_setSuspendChecks_J;
			}

			/// <summary>
			/// The long argument arrives by value and is assigned to the possibly overridden
			/// property.
			/// </summary>
			static void n_SetSuspendChecks_J (IntPtr jnienv, IntPtr native__this, long suspendChecks)
			{
				global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.Control __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.Control> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				__this.SuspendChecks = suspendChecks;
			}
#pragma warning restore 0169

			/// <summary>
			/// ID caches for getSuspendChecks, with signature ()J, and for setSuspendChecks, with
			/// signature (J)V.
			/// </summary>
			static IntPtr id_getSuspendChecks;
			static IntPtr id_setSuspendChecks_J;
			// Metadata.xml XPath property reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.Control']/property[@name='SuspendChecks']"
			public virtual unsafe long SuspendChecks {
				// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.Control']/method[@name='getSuspendChecks' and count(parameter)=0]"
				[Register ("getSuspendChecks", "()J", "GetGetSuspendChecksHandler")]
				get {
					if (id_getSuspendChecks == IntPtr.Zero)
						id_getSuspendChecks = JNIEnv.GetMethodID (class_ref, "getSuspendChecks", "()J");
					try {

						// CallLongMethod for the exact type; CallNonvirtualLongMethod on Control's
						// class for subclasses.
						if (GetType () == ThresholdType)
							return JNIEnv.CallLongMethod  (Handle, id_getSuspendChecks);
						else
							return JNIEnv.CallNonvirtualLongMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getSuspendChecks", "()J"));
					} finally {
					}
				}
				// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.Control']/method[@name='setSuspendChecks' and count(parameter)=1 and parameter[1][@type='long']]"
				[Register ("setSuspendChecks", "(J)V", "GetSetSuspendChecks_JHandler")]
				set {
					if (id_setSuspendChecks_J == IntPtr.Zero)
						id_setSuspendChecks_J = JNIEnv.GetMethodID (class_ref, "setSuspendChecks", "(J)V");
					try {
						JValue* __args = stackalloc JValue [1];
						// A long fills one JValue slot by value; no JNI reference is involved, so
						// nothing needs releasing.
						__args [0] = new JValue (value);
						if (GetType () == ThresholdType)
							JNIEnv.CallVoidMethod  (Handle, id_setSuspendChecks_J, __args);
						else
							JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setSuspendChecks", "(J)V"), __args);
					} finally {
					}
				}
			}

			/// <summary>
			/// Control's readExternal callback cache, separate from those of the outer type and
			/// ConfigBundle.
			/// </summary>
			static Delegate cb_readExternal_Ljava_io_ObjectInput_;
#pragma warning disable 0169
			static Delegate GetReadExternal_Ljava_io_ObjectInput_Handler ()
			{
				if (cb_readExternal_Ljava_io_ObjectInput_ == null)
					cb_readExternal_Ljava_io_ObjectInput_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_ReadExternal_Ljava_io_ObjectInput_);
				return cb_readExternal_Ljava_io_ObjectInput_;
			}

			/// <summary>
			/// Java-to-managed path for Control.readExternal; the input stream is borrowed from the
			/// caller.
			/// </summary>
			static void n_ReadExternal_Ljava_io_ObjectInput_ (IntPtr jnienv, IntPtr native__this, IntPtr native_input)
			{
				global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.Control __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.Control> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				global::Java.IO.IObjectInput? input = global::Java.Lang.Object.GetObject<global::Java.IO.IObjectInput> (native_input, JniHandleOwnership.DoNotTransfer)!;
				__this.ReadExternal (input);
			}
#pragma warning restore 0169

			static IntPtr id_readExternal_Ljava_io_ObjectInput_;
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.Control']/method[@name='readExternal' and count(parameter)=1 and parameter[1][@type='java.io.ObjectInput']]"
			[Register ("readExternal", "(Ljava/io/ObjectInput;)V", "GetReadExternal_Ljava_io_ObjectInput_Handler")]
			public virtual unsafe void ReadExternal (global::Java.IO.IObjectInput? input)
			{
				// Looked up on Control's class, so it binds Control's own readExternal.
				if (id_readExternal_Ljava_io_ObjectInput_ == IntPtr.Zero)
					id_readExternal_Ljava_io_ObjectInput_ = JNIEnv.GetMethodID (class_ref, "readExternal", "(Ljava/io/ObjectInput;)V");
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (input);

					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_readExternal_Ljava_io_ObjectInput_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "readExternal", "(Ljava/io/ObjectInput;)V"), __args);
				} finally {
				}
			}

			/// <summary>
			/// Control's writeExternal callback cache, paired with its readExternal above.
			/// </summary>
			static Delegate cb_writeExternal_Ljava_io_ObjectOutput_;
#pragma warning disable 0169
			static Delegate GetWriteExternal_Ljava_io_ObjectOutput_Handler ()
			{
				if (cb_writeExternal_Ljava_io_ObjectOutput_ == null)
					cb_writeExternal_Ljava_io_ObjectOutput_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_WriteExternal_Ljava_io_ObjectOutput_);
				return cb_writeExternal_Ljava_io_ObjectOutput_;
			}

			/// <summary>
			/// Java-to-managed path for Control.writeExternal; the output stream is borrowed from
			/// the caller.
			/// </summary>
			static void n_WriteExternal_Ljava_io_ObjectOutput_ (IntPtr jnienv, IntPtr native__this, IntPtr native_output)
			{
				global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.Control __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.RaveApplicationConfiguration.Control> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				global::Java.IO.IObjectOutput? output = global::Java.Lang.Object.GetObject<global::Java.IO.IObjectOutput> (native_output, JniHandleOwnership.DoNotTransfer)!;
				__this.WriteExternal (output);
			}
#pragma warning restore 0169

			static IntPtr id_writeExternal_Ljava_io_ObjectOutput_;
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal']/class[@name='RaveApplicationConfiguration.Control']/method[@name='writeExternal' and count(parameter)=1 and parameter[1][@type='java.io.ObjectOutput']]"
			[Register ("writeExternal", "(Ljava/io/ObjectOutput;)V", "GetWriteExternal_Ljava_io_ObjectOutput_Handler")]
			public virtual unsafe void WriteExternal (global::Java.IO.IObjectOutput? output)
			{
				// Cached on the first WriteExternal call for Control.
				if (id_writeExternal_Ljava_io_ObjectOutput_ == IntPtr.Zero)
					id_writeExternal_Ljava_io_ObjectOutput_ = JNIEnv.GetMethodID (class_ref, "writeExternal", "(Ljava/io/ObjectOutput;)V");
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (output);

					// Virtual call for an exact Control and nonvirtual call on Control's class for
					// subclasses. The outer object's WriteExternal and Control's are separate Java
					// methods on separate classes.
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_writeExternal_Ljava_io_ObjectOutput_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "writeExternal", "(Ljava/io/ObjectOutput;)V"), __args);
				} finally {
				}
			}

		}

	}
}
