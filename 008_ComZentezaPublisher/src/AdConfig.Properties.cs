/*
 * Exposes the Java AdConfig object's settings as managed properties by forwarding each get and set
 * through JNI, and lets Java call back into managed overrides of those same properties. The
 * properties share one pattern. The method ID is looked up lazily and cached. When the instance is
 * exactly AdConfig, the call is an ordinary virtual JNI call; when it is a managed subclass, the
 * call is nonvirtual against the Java class. Each Java-to-managed path has a static n_ method that
 * unwraps the raw JNI pointers, plus a Get...Handler method that builds and caches its delegate on
 * first request; the Register attributes name those handlers. String arguments become Java strings
 * whose local references are released after the call, while returned references are handed to the
 * converter that reads them.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;


namespace Com.Zenteza.Publisher {
	public partial class AdConfig : global::Java.Lang.Object {

		/// <summary>
		/// Cached delegate for the Java-to-managed isBackButtonImmediatelyEnabled callback; it
		/// stays null until GetIsBackButtonImmediatelyEnabledHandler is first called.
		/// </summary>
		static Delegate cb_isBackButtonImmediatelyEnabled;
		/// <summary>
		/// Named by the getter's Register attribute, so this is where the delegate comes from when
		/// Java needs to call a managed subclass's override. It wraps
		/// n_IsBackButtonImmediatelyEnabled with JNINativeWrapper once and returns that same
		/// instance on later calls, and the static field keeps it referenced.
		/// </summary>
		static Delegate GetIsBackButtonImmediatelyEnabledHandler ()
		{
			if (cb_isBackButtonImmediatelyEnabled == null)
				cb_isBackButtonImmediatelyEnabled = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsBackButtonImmediatelyEnabled);
			return cb_isBackButtonImmediatelyEnabled;
		}

		/// <summary>
		/// Entry point Java uses for isBackButtonImmediatelyEnabled on a managed subclass: jnienv
		/// is the calling thread's JNI environment and native__this the Java object. GetObject with
		/// DoNotTransfer finds or creates the managed peer without taking over the caller's
		/// reference.
		/// </summary>
		static bool n_IsBackButtonImmediatelyEnabled (IntPtr jnienv, IntPtr native__this)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Reads through the virtual property, so an override in the subclass supplies the
			// value Java receives.
			return __this.BackButtonImmediatelyEnabled;
		}

		static Delegate cb_setBackButtonImmediatelyEnabled_Z;
		static Delegate GetSetBackButtonImmediatelyEnabled_ZHandler ()
		{
			if (cb_setBackButtonImmediatelyEnabled_Z == null)
				cb_setBackButtonImmediatelyEnabled_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetBackButtonImmediatelyEnabled_Z);
			return cb_setBackButtonImmediatelyEnabled_Z;
		}

		/// <summary>
		/// Reverse path for the setter: the jboolean arrives already marshalled as a C# bool and is
		/// assigned through the managed property, so an overriding setter sees it.
		/// </summary>
		static void n_SetBackButtonImmediatelyEnabled_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.BackButtonImmediatelyEnabled = p0;
		}

		/// <summary>
		/// JNI method IDs for the Java getter and setter, resolved against class_ref the first time
		/// each accessor runs and reused afterwards; IntPtr.Zero means not yet resolved.
		/// </summary>
		static IntPtr id_isBackButtonImmediatelyEnabled;
		static IntPtr id_setBackButtonImmediatelyEnabled_Z;
		public virtual unsafe bool BackButtonImmediatelyEnabled {
			// Binds this getter to Java's isBackButtonImmediatelyEnabled with signature ()Z,
			// meaning no arguments and a boolean result, and names the handler method above as the
			// delegate source.
			[Register ("isBackButtonImmediatelyEnabled", "()Z", "GetIsBackButtonImmediatelyEnabledHandler")]
			get {
				if (id_isBackButtonImmediatelyEnabled == IntPtr.Zero)
					id_isBackButtonImmediatelyEnabled = JNIEnv.GetMethodID (class_ref, "isBackButtonImmediatelyEnabled", "()Z");
				// ThresholdType is AdConfig itself, so this branch runs only for plain AdConfig
				// instances and makes a normal virtual Java call. For a managed subclass the else
				// branch calls the Java implementation nonvirtually on ThresholdClass; a virtual
				// call there would dispatch back into the subclass's managed override through the
				// registered callback and could loop. That branch looks the method ID up against
				// ThresholdClass on each call rather than using the cached field.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (Handle, id_isBackButtonImmediatelyEnabled);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "isBackButtonImmediatelyEnabled", "()Z"));
			}
			// (Z)V: a single boolean argument and no return value.
			[Register ("setBackButtonImmediatelyEnabled", "(Z)V", "GetSetBackButtonImmediatelyEnabled_ZHandler")]
			set {
				if (id_setBackButtonImmediatelyEnabled_Z == IntPtr.Zero)
					id_setBackButtonImmediatelyEnabled_Z = JNIEnv.GetMethodID (class_ref, "setBackButtonImmediatelyEnabled", "(Z)V");
				// JNI takes arguments as a JValue array; one stack slot holds the single boolean
				// and needs no freeing, which is why the accessor is marked unsafe.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (value);
				// Same exact-type test as the getter: plain AdConfig calls
				// setBackButtonImmediatelyEnabled virtually, a managed subclass calls the Java
				// method nonvirtually so its own override is not re-entered.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_setBackButtonImmediatelyEnabled_Z, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setBackButtonImmediatelyEnabled", "(Z)V"), __args);
			}
		}

		/// <summary>
		/// Delegate cache for Java's getExtra1 callback; the Extra2 through Extra8 blocks below
		/// repeat this shape with their own fields and Java method names.
		/// </summary>
		static Delegate cb_getExtra1;
		static Delegate GetGetExtra1Handler ()
		{
			if (cb_getExtra1 == null)
				cb_getExtra1 = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetExtra1);
			return cb_getExtra1;
		}

		/// <summary>
		/// Supplies the result of Java's getExtra1 for a managed subclass. JNIEnv.NewString builds
		/// a new local jstring reference from the managed Extra1 value, and that reference is what
		/// Java receives as the return value.
		/// </summary>
		static IntPtr n_GetExtra1 (IntPtr jnienv, IntPtr native__this)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Extra1);
		}

		static Delegate cb_setExtra1_Ljava_lang_String_;
		static Delegate GetSetExtra1_Ljava_lang_String_Handler ()
		{
			if (cb_setExtra1_Ljava_lang_String_ == null)
				cb_setExtra1_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetExtra1_Ljava_lang_String_);
			return cb_setExtra1_Ljava_lang_String_;
		}

		/// <summary>
		/// native_p0 is a jstring owned by the Java caller, so GetString reads it with
		/// DoNotTransfer and leaves the reference for Java to release; the resulting managed string
		/// is then assigned through the virtual Extra1 property.
		/// </summary>
		static void n_SetExtra1_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.Extra1 = p0;
		}

		/// <summary>
		/// Lazily resolved IDs for getExtra1 and setExtra1; each is looked up from class_ref only
		/// while it is still IntPtr.Zero.
		/// </summary>
		static IntPtr id_getExtra1;
		static IntPtr id_setExtra1_Ljava_lang_String_;
		public virtual unsafe string Extra1 {
			// ()Ljava/lang/String; means no arguments and a java.lang.String result.
			[Register ("getExtra1", "()Ljava/lang/String;", "GetGetExtra1Handler")]
			get {
				if (id_getExtra1 == IntPtr.Zero)
					id_getExtra1 = JNIEnv.GetMethodID (class_ref, "getExtra1", "()Ljava/lang/String;");
				// CallObjectMethod returns a local reference, and TransferLocalRef makes GetString
				// responsible for deleting it after reading the text, so repeated reads do not
				// pile up local references on the thread. Subclass instances take the nonvirtual
				// branch for the same reason as the boolean properties.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getExtra1), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getExtra1", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
			// (Ljava/lang/String;)V: one String argument, no return value.
			[Register ("setExtra1", "(Ljava/lang/String;)V", "GetSetExtra1_Ljava_lang_String_Handler")]
			set {
				if (id_setExtra1_Ljava_lang_String_ == IntPtr.Zero)
					id_setExtra1_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setExtra1", "(Ljava/lang/String;)V");
				// The managed value is turned into a local jstring reference before the try, so
				// the finally below only runs once there is a reference to delete.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JValue* __args = stackalloc JValue [1];
					// JValue(IntPtr) carries the jstring handle as the method's single object
					// argument.
					__args [0] = new JValue (native_value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (Handle, id_setExtra1_Ljava_lang_String_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setExtra1", "(Ljava/lang/String;)V"), __args);
				} finally {
					// Releases the local reference from NewString whether or not the Java call
					// throws; without it, each assignment on a long-lived thread would leave one
					// more local reference behind.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Callback delegate cache for getExtra2, built the same way as the Extra1 handler.
		/// </summary>
		static Delegate cb_getExtra2;
		static Delegate GetGetExtra2Handler ()
		{
			if (cb_getExtra2 == null)
				cb_getExtra2 = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetExtra2);
			return cb_getExtra2;
		}

		/// <summary>
		/// Java's getExtra2 on a managed subclass lands here; the managed value becomes a fresh
		/// local jstring that is returned to Java.
		/// </summary>
		static IntPtr n_GetExtra2 (IntPtr jnienv, IntPtr native__this)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Extra2);
		}

		static Delegate cb_setExtra2_Ljava_lang_String_;
		static Delegate GetSetExtra2_Ljava_lang_String_Handler ()
		{
			if (cb_setExtra2_Ljava_lang_String_ == null)
				cb_setExtra2_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetExtra2_Ljava_lang_String_);
			return cb_setExtra2_Ljava_lang_String_;
		}

		/// <summary>
		/// Reads the caller-owned jstring without taking ownership, then stores it through Extra2
		/// so an overriding setter runs.
		/// </summary>
		static void n_SetExtra2_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.Extra2 = p0;
		}

		/// <summary>
		/// Getter and setter IDs for Extra2, resolved on first use.
		/// </summary>
		static IntPtr id_getExtra2;
		static IntPtr id_setExtra2_Ljava_lang_String_;
		public virtual unsafe string Extra2 {
			[Register ("getExtra2", "()Ljava/lang/String;", "GetGetExtra2Handler")]
			get {
				if (id_getExtra2 == IntPtr.Zero)
					id_getExtra2 = JNIEnv.GetMethodID (class_ref, "getExtra2", "()Ljava/lang/String;");
				// Exact AdConfig instances call virtually, subclasses call nonvirtually on
				// ThresholdClass; in both cases the returned local reference is handed to
				// GetString to release.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getExtra2), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getExtra2", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setExtra2", "(Ljava/lang/String;)V", "GetSetExtra2_Ljava_lang_String_Handler")]
			set {
				if (id_setExtra2_Ljava_lang_String_ == IntPtr.Zero)
					id_setExtra2_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setExtra2", "(Ljava/lang/String;)V");
				// Local jstring for the argument, deleted in the finally once setExtra2 returns or
				// throws.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (Handle, id_setExtra2_Ljava_lang_String_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setExtra2", "(Ljava/lang/String;)V"), __args);
				} finally {
					// Frees the argument reference created by NewString even when the Java setter
					// throws.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Lazily built delegate for the getExtra3 callback into managed code.
		/// </summary>
		static Delegate cb_getExtra3;
		static Delegate GetGetExtra3Handler ()
		{
			if (cb_getExtra3 == null)
				cb_getExtra3 = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetExtra3);
			return cb_getExtra3;
		}

		/// <summary>
		/// Converts the managed Extra3 value into a new local jstring that becomes the Java
		/// method's return value.
		/// </summary>
		static IntPtr n_GetExtra3 (IntPtr jnienv, IntPtr native__this)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Extra3);
		}

		static Delegate cb_setExtra3_Ljava_lang_String_;
		static Delegate GetSetExtra3_Ljava_lang_String_Handler ()
		{
			if (cb_setExtra3_Ljava_lang_String_ == null)
				cb_setExtra3_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetExtra3_Ljava_lang_String_);
			return cb_setExtra3_Ljava_lang_String_;
		}

		/// <summary>
		/// The incoming jstring stays owned by Java (DoNotTransfer); only the converted managed
		/// string is passed on to the Extra3 setter.
		/// </summary>
		static void n_SetExtra3_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.Extra3 = p0;
		}

		/// <summary>
		/// Cached JNI IDs for getExtra3 and setExtra3.
		/// </summary>
		static IntPtr id_getExtra3;
		static IntPtr id_setExtra3_Ljava_lang_String_;
		public virtual unsafe string Extra3 {
			[Register ("getExtra3", "()Ljava/lang/String;", "GetGetExtra3Handler")]
			get {
				if (id_getExtra3 == IntPtr.Zero)
					id_getExtra3 = JNIEnv.GetMethodID (class_ref, "getExtra3", "()Ljava/lang/String;");
				// Virtual JNI call for plain AdConfig, nonvirtual call through ThresholdClass for
				// a managed subclass to avoid re-entering its override; TransferLocalRef lets
				// GetString dispose of the result reference.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getExtra3), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getExtra3", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setExtra3", "(Ljava/lang/String;)V", "GetSetExtra3_Ljava_lang_String_Handler")]
			set {
				if (id_setExtra3_Ljava_lang_String_ == IntPtr.Zero)
					id_setExtra3_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setExtra3", "(Ljava/lang/String;)V");
				// NewString produces the local reference that is passed as the one argument and
				// released below.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (Handle, id_setExtra3_Ljava_lang_String_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setExtra3", "(Ljava/lang/String;)V"), __args);
				} finally {
					// Local reference cleanup that runs on both normal return and exception.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Delegate cache for the getExtra4 callback; null until the handler is first requested.
		/// </summary>
		static Delegate cb_getExtra4;
		static Delegate GetGetExtra4Handler ()
		{
			if (cb_getExtra4 == null)
				cb_getExtra4 = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetExtra4);
			return cb_getExtra4;
		}

		/// <summary>
		/// Returns the managed Extra4 to Java as a newly created local jstring.
		/// </summary>
		static IntPtr n_GetExtra4 (IntPtr jnienv, IntPtr native__this)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Extra4);
		}

		static Delegate cb_setExtra4_Ljava_lang_String_;
		static Delegate GetSetExtra4_Ljava_lang_String_Handler ()
		{
			if (cb_setExtra4_Ljava_lang_String_ == null)
				cb_setExtra4_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetExtra4_Ljava_lang_String_);
			return cb_setExtra4_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-to-managed setter path for Extra4: converts the jstring without transferring
		/// ownership, then assigns it through the property.
		/// </summary>
		static void n_SetExtra4_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.Extra4 = p0;
		}

		/// <summary>
		/// Method IDs for the Extra4 accessors, filled in on first access.
		/// </summary>
		static IntPtr id_getExtra4;
		static IntPtr id_setExtra4_Ljava_lang_String_;
		public virtual unsafe string Extra4 {
			[Register ("getExtra4", "()Ljava/lang/String;", "GetGetExtra4Handler")]
			get {
				if (id_getExtra4 == IntPtr.Zero)
					id_getExtra4 = JNIEnv.GetMethodID (class_ref, "getExtra4", "()Ljava/lang/String;");
				// The exact-type test chooses a virtual call for plain AdConfig and a nonvirtual
				// call on ThresholdClass for subclasses; the string result's local reference is
				// consumed by GetString.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getExtra4), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getExtra4", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setExtra4", "(Ljava/lang/String;)V", "GetSetExtra4_Ljava_lang_String_Handler")]
			set {
				if (id_setExtra4_Ljava_lang_String_ == IntPtr.Zero)
					id_setExtra4_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setExtra4", "(Ljava/lang/String;)V");
				// Creates the argument jstring; the try/finally that follows guarantees it is
				// deleted.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (Handle, id_setExtra4_Ljava_lang_String_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setExtra4", "(Ljava/lang/String;)V"), __args);
				} finally {
					// Drops the argument's local reference whether setExtra4 completes or throws.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Caches the wrapper delegate for Java's getExtra5 callback.
		/// </summary>
		static Delegate cb_getExtra5;
		static Delegate GetGetExtra5Handler ()
		{
			if (cb_getExtra5 == null)
				cb_getExtra5 = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetExtra5);
			return cb_getExtra5;
		}

		/// <summary>
		/// Produces a new local jstring from the managed Extra5 for Java's caller.
		/// </summary>
		static IntPtr n_GetExtra5 (IntPtr jnienv, IntPtr native__this)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Extra5);
		}

		static Delegate cb_setExtra5_Ljava_lang_String_;
		static Delegate GetSetExtra5_Ljava_lang_String_Handler ()
		{
			if (cb_setExtra5_Ljava_lang_String_ == null)
				cb_setExtra5_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetExtra5_Ljava_lang_String_);
			return cb_setExtra5_Ljava_lang_String_;
		}

		/// <summary>
		/// Reads the Java string argument while leaving its ownership with the caller, then sets
		/// Extra5 through the virtual property.
		/// </summary>
		static void n_SetExtra5_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.Extra5 = p0;
		}

		/// <summary>
		/// Cached IDs for getExtra5 and setExtra5, zero until first lookup.
		/// </summary>
		static IntPtr id_getExtra5;
		static IntPtr id_setExtra5_Ljava_lang_String_;
		public virtual unsafe string Extra5 {
			[Register ("getExtra5", "()Ljava/lang/String;", "GetGetExtra5Handler")]
			get {
				if (id_getExtra5 == IntPtr.Zero)
					id_getExtra5 = JNIEnv.GetMethodID (class_ref, "getExtra5", "()Ljava/lang/String;");
				// Same dispatch rule as the other getters: virtual for exact AdConfig, nonvirtual
				// on ThresholdClass for subclasses, with the result reference transferred to
				// GetString.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getExtra5), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getExtra5", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setExtra5", "(Ljava/lang/String;)V", "GetSetExtra5_Ljava_lang_String_Handler")]
			set {
				if (id_setExtra5_Ljava_lang_String_ == IntPtr.Zero)
					id_setExtra5_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setExtra5", "(Ljava/lang/String;)V");
				// Argument jstring created from the managed value; the finally below releases it.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (Handle, id_setExtra5_Ljava_lang_String_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setExtra5", "(Ljava/lang/String;)V"), __args);
				} finally {
					// Releases the argument reference even if the Java call throws.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Delegate cache for the getExtra6 callback, created on the first handler request.
		/// </summary>
		static Delegate cb_getExtra6;
		static Delegate GetGetExtra6Handler ()
		{
			if (cb_getExtra6 == null)
				cb_getExtra6 = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetExtra6);
			return cb_getExtra6;
		}

		/// <summary>
		/// Java's getExtra6 on a managed subclass returns this newly created local jstring.
		/// </summary>
		static IntPtr n_GetExtra6 (IntPtr jnienv, IntPtr native__this)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Extra6);
		}

		static Delegate cb_setExtra6_Ljava_lang_String_;
		static Delegate GetSetExtra6_Ljava_lang_String_Handler ()
		{
			if (cb_setExtra6_Ljava_lang_String_ == null)
				cb_setExtra6_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetExtra6_Ljava_lang_String_);
			return cb_setExtra6_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the caller-owned jstring and routes it through the Extra6 setter so any
		/// override applies.
		/// </summary>
		static void n_SetExtra6_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.Extra6 = p0;
		}

		/// <summary>
		/// Lazily resolved IDs for the Extra6 accessors.
		/// </summary>
		static IntPtr id_getExtra6;
		static IntPtr id_setExtra6_Ljava_lang_String_;
		public virtual unsafe string Extra6 {
			[Register ("getExtra6", "()Ljava/lang/String;", "GetGetExtra6Handler")]
			get {
				if (id_getExtra6 == IntPtr.Zero)
					id_getExtra6 = JNIEnv.GetMethodID (class_ref, "getExtra6", "()Ljava/lang/String;");
				// Virtual or nonvirtual JNI call chosen by exact type; GetString takes and
				// releases the returned local reference.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getExtra6), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getExtra6", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setExtra6", "(Ljava/lang/String;)V", "GetSetExtra6_Ljava_lang_String_Handler")]
			set {
				if (id_setExtra6_Ljava_lang_String_ == IntPtr.Zero)
					id_setExtra6_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setExtra6", "(Ljava/lang/String;)V");
				// Builds the local jstring argument that the finally clause deletes.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (Handle, id_setExtra6_Ljava_lang_String_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setExtra6", "(Ljava/lang/String;)V"), __args);
				} finally {
					// Guarantees the NewString reference is freed after setExtra6, including on
					// exceptions.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Delegate cache for Java's getExtra7 callback.
		/// </summary>
		static Delegate cb_getExtra7;
		static Delegate GetGetExtra7Handler ()
		{
			if (cb_getExtra7 == null)
				cb_getExtra7 = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetExtra7);
			return cb_getExtra7;
		}

		/// <summary>
		/// Hands Java a new local jstring holding the managed Extra7 value.
		/// </summary>
		static IntPtr n_GetExtra7 (IntPtr jnienv, IntPtr native__this)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Extra7);
		}

		static Delegate cb_setExtra7_Ljava_lang_String_;
		static Delegate GetSetExtra7_Ljava_lang_String_Handler ()
		{
			if (cb_setExtra7_Ljava_lang_String_ == null)
				cb_setExtra7_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetExtra7_Ljava_lang_String_);
			return cb_setExtra7_Ljava_lang_String_;
		}

		/// <summary>
		/// DoNotTransfer keeps the jstring owned by Java while its text is read; the managed string
		/// then goes through the Extra7 setter.
		/// </summary>
		static void n_SetExtra7_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.Extra7 = p0;
		}

		/// <summary>
		/// IDs for getExtra7 and setExtra7, looked up once against class_ref.
		/// </summary>
		static IntPtr id_getExtra7;
		static IntPtr id_setExtra7_Ljava_lang_String_;
		public virtual unsafe string Extra7 {
			[Register ("getExtra7", "()Ljava/lang/String;", "GetGetExtra7Handler")]
			get {
				if (id_getExtra7 == IntPtr.Zero)
					id_getExtra7 = JNIEnv.GetMethodID (class_ref, "getExtra7", "()Ljava/lang/String;");
				// Plain AdConfig dispatches virtually; a managed subclass calls the Java method
				// nonvirtually so its own override is not re-entered. The result reference is
				// released by GetString.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getExtra7), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getExtra7", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setExtra7", "(Ljava/lang/String;)V", "GetSetExtra7_Ljava_lang_String_Handler")]
			set {
				if (id_setExtra7_Ljava_lang_String_ == IntPtr.Zero)
					id_setExtra7_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setExtra7", "(Ljava/lang/String;)V");
				// Argument reference created before the try so only a real reference reaches the
				// finally.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (Handle, id_setExtra7_Ljava_lang_String_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setExtra7", "(Ljava/lang/String;)V"), __args);
				} finally {
					// Deletes the argument's local reference after setExtra7, whether it returns
					// or throws.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Cached delegate for the getExtra8 callback into managed code.
		/// </summary>
		static Delegate cb_getExtra8;
		static Delegate GetGetExtra8Handler ()
		{
			if (cb_getExtra8 == null)
				cb_getExtra8 = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetExtra8);
			return cb_getExtra8;
		}

		/// <summary>
		/// Returns the managed Extra8 to Java as a newly created local jstring.
		/// </summary>
		static IntPtr n_GetExtra8 (IntPtr jnienv, IntPtr native__this)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Extra8);
		}

		static Delegate cb_setExtra8_Ljava_lang_String_;
		static Delegate GetSetExtra8_Ljava_lang_String_Handler ()
		{
			if (cb_setExtra8_Ljava_lang_String_ == null)
				cb_setExtra8_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetExtra8_Ljava_lang_String_);
			return cb_setExtra8_Ljava_lang_String_;
		}

		/// <summary>
		/// Reads Java's string argument without taking its reference, then assigns it through the
		/// Extra8 property.
		/// </summary>
		static void n_SetExtra8_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.Extra8 = p0;
		}

		/// <summary>
		/// Getter and setter IDs for Extra8, resolved on first use.
		/// </summary>
		static IntPtr id_getExtra8;
		static IntPtr id_setExtra8_Ljava_lang_String_;
		public virtual unsafe string Extra8 {
			[Register ("getExtra8", "()Ljava/lang/String;", "GetGetExtra8Handler")]
			get {
				if (id_getExtra8 == IntPtr.Zero)
					id_getExtra8 = JNIEnv.GetMethodID (class_ref, "getExtra8", "()Ljava/lang/String;");
				// Exact-type test picks virtual versus nonvirtual dispatch; TransferLocalRef lets
				// GetString release the returned reference.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getExtra8), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getExtra8", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setExtra8", "(Ljava/lang/String;)V", "GetSetExtra8_Ljava_lang_String_Handler")]
			set {
				if (id_setExtra8_Ljava_lang_String_ == IntPtr.Zero)
					id_setExtra8_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setExtra8", "(Ljava/lang/String;)V");
				// Creates the jstring argument released in the finally below.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (Handle, id_setExtra8_Ljava_lang_String_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setExtra8", "(Ljava/lang/String;)V"), __args);
				} finally {
					// Frees the argument reference regardless of how setExtra8 ends.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Delegate cache for Java's getExtras callback; Extras has no setter, so there is no
		/// matching setter delegate.
		/// </summary>
		static Delegate cb_getExtras;
		static Delegate GetGetExtrasHandler ()
		{
			if (cb_getExtras == null)
				cb_getExtras = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetExtras);
			return cb_getExtras;
		}

		/// <summary>
		/// JavaDictionary.ToLocalJniHandle turns the managed dictionary from the Extras property
		/// into a local reference to a java.util.Map, which Java receives as the return value.
		/// </summary>
		static IntPtr n_GetExtras (IntPtr jnienv, IntPtr native__this)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JavaDictionary<string, string>.ToLocalJniHandle (__this.Extras);
		}

		/// <summary>
		/// Only getExtras needs an ID, since the property is read-only.
		/// </summary>
		static IntPtr id_getExtras;
		public virtual IDictionary<string, string> Extras {
			// ()Ljava/util/Map; returns a Java Map, surfaced here as IDictionary<string, string>.
			[Register ("getExtras", "()Ljava/util/Map;", "GetGetExtrasHandler")]
			get {
				if (id_getExtras == IntPtr.Zero)
					id_getExtras = JNIEnv.GetMethodID (class_ref, "getExtras", "()Ljava/util/Map;");
				// The Map local reference from Java is passed with TransferLocalRef, so
				// JavaDictionary.FromJniHandle takes over that reference while building the
				// returned IDictionary; managed subclasses use the nonvirtual call on
				// ThresholdClass.
				if (GetType () == ThresholdType)
					return JavaDictionary<string, string>.FromJniHandle (JNIEnv.CallObjectMethod (Handle, id_getExtras), JniHandleOwnership.TransferLocalRef);
				else
					return JavaDictionary<string, string>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getExtras", "()Ljava/util/Map;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Callback delegate cache for isImmersiveMode, following the boolean pattern of
		/// BackButtonImmediatelyEnabled.
		/// </summary>
		static Delegate cb_isImmersiveMode;
		static Delegate GetIsImmersiveModeHandler ()
		{
			if (cb_isImmersiveMode == null)
				cb_isImmersiveMode = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsImmersiveMode);
			return cb_isImmersiveMode;
		}

		/// <summary>
		/// Answers Java's isImmersiveMode for a managed subclass by reading the possibly overridden
		/// ImmersiveMode property.
		/// </summary>
		static bool n_IsImmersiveMode (IntPtr jnienv, IntPtr native__this)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.ImmersiveMode;
		}

		static Delegate cb_setImmersiveMode_Z;
		static Delegate GetSetImmersiveMode_ZHandler ()
		{
			if (cb_setImmersiveMode_Z == null)
				cb_setImmersiveMode_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetImmersiveMode_Z);
			return cb_setImmersiveMode_Z;
		}

		/// <summary>
		/// Stores the boolean Java passed to setImmersiveMode through the managed property.
		/// </summary>
		static void n_SetImmersiveMode_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ImmersiveMode = p0;
		}

		/// <summary>
		/// IDs for isImmersiveMode and setImmersiveMode, resolved lazily.
		/// </summary>
		static IntPtr id_isImmersiveMode;
		static IntPtr id_setImmersiveMode_Z;
		public virtual unsafe bool ImmersiveMode {
			[Register ("isImmersiveMode", "()Z", "GetIsImmersiveModeHandler")]
			get {
				if (id_isImmersiveMode == IntPtr.Zero)
					id_isImmersiveMode = JNIEnv.GetMethodID (class_ref, "isImmersiveMode", "()Z");
				// Virtual call for exact AdConfig, nonvirtual call on ThresholdClass for
				// subclasses; the jboolean result comes back as a C# bool.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (Handle, id_isImmersiveMode);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "isImmersiveMode", "()Z"));
			}
			[Register ("setImmersiveMode", "(Z)V", "GetSetImmersiveMode_ZHandler")]
			set {
				if (id_setImmersiveMode_Z == IntPtr.Zero)
					id_setImmersiveMode_Z = JNIEnv.GetMethodID (class_ref, "setImmersiveMode", "(Z)V");
				// One stack-allocated argument slot holding the boolean; it needs no cleanup.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (value);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_setImmersiveMode_Z, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setImmersiveMode", "(Z)V"), __args);
			}
		}

		/// <summary>
		/// Delegate cache for the isIncentivized callback from Java.
		/// </summary>
		static Delegate cb_isIncentivized;
		static Delegate GetIsIncentivizedHandler ()
		{
			if (cb_isIncentivized == null)
				cb_isIncentivized = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsIncentivized);
			return cb_isIncentivized;
		}

		/// <summary>
		/// Returns the managed Incentivized value when Java calls isIncentivized on a managed
		/// subclass.
		/// </summary>
		static bool n_IsIncentivized (IntPtr jnienv, IntPtr native__this)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.Incentivized;
		}

		static Delegate cb_setIncentivized_Z;
		static Delegate GetSetIncentivized_ZHandler ()
		{
			if (cb_setIncentivized_Z == null)
				cb_setIncentivized_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetIncentivized_Z);
			return cb_setIncentivized_Z;
		}

		/// <summary>
		/// Java-to-managed path for setIncentivized; the marshalled bool is assigned through the
		/// virtual property.
		/// </summary>
		static void n_SetIncentivized_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Incentivized = p0;
		}

		/// <summary>
		/// Cached IDs for the Incentivized accessors.
		/// </summary>
		static IntPtr id_isIncentivized;
		static IntPtr id_setIncentivized_Z;
		public virtual unsafe bool Incentivized {
			[Register ("isIncentivized", "()Z", "GetIsIncentivizedHandler")]
			get {
				if (id_isIncentivized == IntPtr.Zero)
					id_isIncentivized = JNIEnv.GetMethodID (class_ref, "isIncentivized", "()Z");
				// Exact AdConfig calls isIncentivized virtually; a subclass calls the Java method
				// nonvirtually so the call does not bounce back into its own override.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (Handle, id_isIncentivized);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "isIncentivized", "()Z"));
			}
			[Register ("setIncentivized", "(Z)V", "GetSetIncentivized_ZHandler")]
			set {
				if (id_setIncentivized_Z == IntPtr.Zero)
					id_setIncentivized_Z = JNIEnv.GetMethodID (class_ref, "setIncentivized", "(Z)V");
				// Single boolean argument placed in a one-element stack array for the JNI call.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (value);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_setIncentivized_Z, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setIncentivized", "(Z)V"), __args);
			}
		}

		/// <summary>
		/// Delegate cache for the getIncentivizedCancelDialogBodyText callback.
		/// </summary>
		static Delegate cb_getIncentivizedCancelDialogBodyText;
		static Delegate GetGetIncentivizedCancelDialogBodyTextHandler ()
		{
			if (cb_getIncentivizedCancelDialogBodyText == null)
				cb_getIncentivizedCancelDialogBodyText = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetIncentivizedCancelDialogBodyText);
			return cb_getIncentivizedCancelDialogBodyText;
		}

		/// <summary>
		/// Returns the managed body text to Java as a new local jstring.
		/// </summary>
		static IntPtr n_GetIncentivizedCancelDialogBodyText (IntPtr jnienv, IntPtr native__this)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.IncentivizedCancelDialogBodyText);
		}

		static Delegate cb_setIncentivizedCancelDialogBodyText_Ljava_lang_String_;
		static Delegate GetSetIncentivizedCancelDialogBodyText_Ljava_lang_String_Handler ()
		{
			if (cb_setIncentivizedCancelDialogBodyText_Ljava_lang_String_ == null)
				cb_setIncentivizedCancelDialogBodyText_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetIncentivizedCancelDialogBodyText_Ljava_lang_String_);
			return cb_setIncentivizedCancelDialogBodyText_Ljava_lang_String_;
		}

		/// <summary>
		/// Reads the jstring without taking Java's reference and assigns the text through the
		/// managed property.
		/// </summary>
		static void n_SetIncentivizedCancelDialogBodyText_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.IncentivizedCancelDialogBodyText = p0;
		}

		/// <summary>
		/// IDs for the body-text getter and setter, resolved on first use.
		/// </summary>
		static IntPtr id_getIncentivizedCancelDialogBodyText;
		static IntPtr id_setIncentivizedCancelDialogBodyText_Ljava_lang_String_;
		public virtual unsafe string IncentivizedCancelDialogBodyText {
			[Register ("getIncentivizedCancelDialogBodyText", "()Ljava/lang/String;", "GetGetIncentivizedCancelDialogBodyTextHandler")]
			get {
				if (id_getIncentivizedCancelDialogBodyText == IntPtr.Zero)
					id_getIncentivizedCancelDialogBodyText = JNIEnv.GetMethodID (class_ref, "getIncentivizedCancelDialogBodyText", "()Ljava/lang/String;");
				// Virtual or nonvirtual call by exact type; TransferLocalRef hands the result
				// reference to GetString to release.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getIncentivizedCancelDialogBodyText), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getIncentivizedCancelDialogBodyText", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setIncentivizedCancelDialogBodyText", "(Ljava/lang/String;)V", "GetSetIncentivizedCancelDialogBodyText_Ljava_lang_String_Handler")]
			set {
				if (id_setIncentivizedCancelDialogBodyText_Ljava_lang_String_ == IntPtr.Zero)
					id_setIncentivizedCancelDialogBodyText_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setIncentivizedCancelDialogBodyText", "(Ljava/lang/String;)V");
				// Local jstring for the argument, released in the finally below.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (Handle, id_setIncentivizedCancelDialogBodyText_Ljava_lang_String_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setIncentivizedCancelDialogBodyText", "(Ljava/lang/String;)V"), __args);
				} finally {
					// Deletes the argument reference even if the Java setter throws.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Delegate cache for the getIncentivizedCancelDialogCloseButtonText callback.
		/// </summary>
		static Delegate cb_getIncentivizedCancelDialogCloseButtonText;
		static Delegate GetGetIncentivizedCancelDialogCloseButtonTextHandler ()
		{
			if (cb_getIncentivizedCancelDialogCloseButtonText == null)
				cb_getIncentivizedCancelDialogCloseButtonText = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetIncentivizedCancelDialogCloseButtonText);
			return cb_getIncentivizedCancelDialogCloseButtonText;
		}

		/// <summary>
		/// Converts the managed close-button text into a local jstring that Java receives.
		/// </summary>
		static IntPtr n_GetIncentivizedCancelDialogCloseButtonText (IntPtr jnienv, IntPtr native__this)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.IncentivizedCancelDialogCloseButtonText);
		}

		static Delegate cb_setIncentivizedCancelDialogCloseButtonText_Ljava_lang_String_;
		static Delegate GetSetIncentivizedCancelDialogCloseButtonText_Ljava_lang_String_Handler ()
		{
			if (cb_setIncentivizedCancelDialogCloseButtonText_Ljava_lang_String_ == null)
				cb_setIncentivizedCancelDialogCloseButtonText_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetIncentivizedCancelDialogCloseButtonText_Ljava_lang_String_);
			return cb_setIncentivizedCancelDialogCloseButtonText_Ljava_lang_String_;
		}

		/// <summary>
		/// Leaves the incoming jstring owned by Java and passes its managed text to the property
		/// setter.
		/// </summary>
		static void n_SetIncentivizedCancelDialogCloseButtonText_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.IncentivizedCancelDialogCloseButtonText = p0;
		}

		/// <summary>
		/// Lazily resolved IDs for the close-button text accessors.
		/// </summary>
		static IntPtr id_getIncentivizedCancelDialogCloseButtonText;
		static IntPtr id_setIncentivizedCancelDialogCloseButtonText_Ljava_lang_String_;
		public virtual unsafe string IncentivizedCancelDialogCloseButtonText {
			[Register ("getIncentivizedCancelDialogCloseButtonText", "()Ljava/lang/String;", "GetGetIncentivizedCancelDialogCloseButtonTextHandler")]
			get {
				if (id_getIncentivizedCancelDialogCloseButtonText == IntPtr.Zero)
					id_getIncentivizedCancelDialogCloseButtonText = JNIEnv.GetMethodID (class_ref, "getIncentivizedCancelDialogCloseButtonText", "()Ljava/lang/String;");
				// The exact-type test selects the dispatch; the returned string reference is
				// consumed by GetString.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getIncentivizedCancelDialogCloseButtonText), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getIncentivizedCancelDialogCloseButtonText", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setIncentivizedCancelDialogCloseButtonText", "(Ljava/lang/String;)V", "GetSetIncentivizedCancelDialogCloseButtonText_Ljava_lang_String_Handler")]
			set {
				if (id_setIncentivizedCancelDialogCloseButtonText_Ljava_lang_String_ == IntPtr.Zero)
					id_setIncentivizedCancelDialogCloseButtonText_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setIncentivizedCancelDialogCloseButtonText", "(Ljava/lang/String;)V");
				// Argument jstring created before the try so the finally only deletes a reference
				// that exists.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (Handle, id_setIncentivizedCancelDialogCloseButtonText_Ljava_lang_String_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setIncentivizedCancelDialogCloseButtonText", "(Ljava/lang/String;)V"), __args);
				} finally {
					// Releases the argument reference after the setter call, including when it
					// throws.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Delegate cache for the keep-watching button text getter callback.
		/// </summary>
		static Delegate cb_getIncentivizedCancelDialogKeepWatchingButtonText;
		static Delegate GetGetIncentivizedCancelDialogKeepWatchingButtonTextHandler ()
		{
			if (cb_getIncentivizedCancelDialogKeepWatchingButtonText == null)
				cb_getIncentivizedCancelDialogKeepWatchingButtonText = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetIncentivizedCancelDialogKeepWatchingButtonText);
			return cb_getIncentivizedCancelDialogKeepWatchingButtonText;
		}

		/// <summary>
		/// Java's getter on a managed subclass receives this newly created local jstring.
		/// </summary>
		static IntPtr n_GetIncentivizedCancelDialogKeepWatchingButtonText (IntPtr jnienv, IntPtr native__this)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.IncentivizedCancelDialogKeepWatchingButtonText);
		}

		static Delegate cb_setIncentivizedCancelDialogKeepWatchingButtonText_Ljava_lang_String_;
		static Delegate GetSetIncentivizedCancelDialogKeepWatchingButtonText_Ljava_lang_String_Handler ()
		{
			if (cb_setIncentivizedCancelDialogKeepWatchingButtonText_Ljava_lang_String_ == null)
				cb_setIncentivizedCancelDialogKeepWatchingButtonText_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetIncentivizedCancelDialogKeepWatchingButtonText_Ljava_lang_String_);
			return cb_setIncentivizedCancelDialogKeepWatchingButtonText_Ljava_lang_String_;
		}

		/// <summary>
		/// DoNotTransfer leaves the jstring with its Java owner; the managed string is assigned
		/// through the virtual property.
		/// </summary>
		static void n_SetIncentivizedCancelDialogKeepWatchingButtonText_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.IncentivizedCancelDialogKeepWatchingButtonText = p0;
		}

		/// <summary>
		/// IDs for the keep-watching text accessors, filled on first access.
		/// </summary>
		static IntPtr id_getIncentivizedCancelDialogKeepWatchingButtonText;
		static IntPtr id_setIncentivizedCancelDialogKeepWatchingButtonText_Ljava_lang_String_;
		public virtual unsafe string IncentivizedCancelDialogKeepWatchingButtonText {
			[Register ("getIncentivizedCancelDialogKeepWatchingButtonText", "()Ljava/lang/String;", "GetGetIncentivizedCancelDialogKeepWatchingButtonTextHandler")]
			get {
				if (id_getIncentivizedCancelDialogKeepWatchingButtonText == IntPtr.Zero)
					id_getIncentivizedCancelDialogKeepWatchingButtonText = JNIEnv.GetMethodID (class_ref, "getIncentivizedCancelDialogKeepWatchingButtonText", "()Ljava/lang/String;");
				// Plain AdConfig calls the getter virtually; a subclass calls it nonvirtually on
				// ThresholdClass. GetString frees the returned local reference.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getIncentivizedCancelDialogKeepWatchingButtonText), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getIncentivizedCancelDialogKeepWatchingButtonText", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setIncentivizedCancelDialogKeepWatchingButtonText", "(Ljava/lang/String;)V", "GetSetIncentivizedCancelDialogKeepWatchingButtonText_Ljava_lang_String_Handler")]
			set {
				if (id_setIncentivizedCancelDialogKeepWatchingButtonText_Ljava_lang_String_ == IntPtr.Zero)
					id_setIncentivizedCancelDialogKeepWatchingButtonText_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setIncentivizedCancelDialogKeepWatchingButtonText", "(Ljava/lang/String;)V");
				// Builds the argument jstring that the finally clause deletes.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (Handle, id_setIncentivizedCancelDialogKeepWatchingButtonText_Ljava_lang_String_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setIncentivizedCancelDialogKeepWatchingButtonText", "(Ljava/lang/String;)V"), __args);
				} finally {
					// Frees the argument's local reference whether or not the Java call succeeds.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Delegate cache for the getIncentivizedCancelDialogTitle callback.
		/// </summary>
		static Delegate cb_getIncentivizedCancelDialogTitle;
		static Delegate GetGetIncentivizedCancelDialogTitleHandler ()
		{
			if (cb_getIncentivizedCancelDialogTitle == null)
				cb_getIncentivizedCancelDialogTitle = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetIncentivizedCancelDialogTitle);
			return cb_getIncentivizedCancelDialogTitle;
		}

		/// <summary>
		/// Returns the managed dialog title to Java as a fresh local jstring.
		/// </summary>
		static IntPtr n_GetIncentivizedCancelDialogTitle (IntPtr jnienv, IntPtr native__this)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.IncentivizedCancelDialogTitle);
		}

		static Delegate cb_setIncentivizedCancelDialogTitle_Ljava_lang_String_;
		static Delegate GetSetIncentivizedCancelDialogTitle_Ljava_lang_String_Handler ()
		{
			if (cb_setIncentivizedCancelDialogTitle_Ljava_lang_String_ == null)
				cb_setIncentivizedCancelDialogTitle_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetIncentivizedCancelDialogTitle_Ljava_lang_String_);
			return cb_setIncentivizedCancelDialogTitle_Ljava_lang_String_;
		}

		/// <summary>
		/// Reads Java's title argument without owning its reference, then sets it through
		/// IncentivizedCancelDialogTitle.
		/// </summary>
		static void n_SetIncentivizedCancelDialogTitle_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.IncentivizedCancelDialogTitle = p0;
		}

		/// <summary>
		/// Cached IDs for the title getter and setter.
		/// </summary>
		static IntPtr id_getIncentivizedCancelDialogTitle;
		static IntPtr id_setIncentivizedCancelDialogTitle_Ljava_lang_String_;
		public virtual unsafe string IncentivizedCancelDialogTitle {
			[Register ("getIncentivizedCancelDialogTitle", "()Ljava/lang/String;", "GetGetIncentivizedCancelDialogTitleHandler")]
			get {
				if (id_getIncentivizedCancelDialogTitle == IntPtr.Zero)
					id_getIncentivizedCancelDialogTitle = JNIEnv.GetMethodID (class_ref, "getIncentivizedCancelDialogTitle", "()Ljava/lang/String;");
				// Virtual call for exact AdConfig, nonvirtual for managed subclasses; the result
				// reference is transferred to GetString.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getIncentivizedCancelDialogTitle), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getIncentivizedCancelDialogTitle", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setIncentivizedCancelDialogTitle", "(Ljava/lang/String;)V", "GetSetIncentivizedCancelDialogTitle_Ljava_lang_String_Handler")]
			set {
				if (id_setIncentivizedCancelDialogTitle_Ljava_lang_String_ == IntPtr.Zero)
					id_setIncentivizedCancelDialogTitle_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setIncentivizedCancelDialogTitle", "(Ljava/lang/String;)V");
				// Local jstring argument, released once the setter returns or throws.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (Handle, id_setIncentivizedCancelDialogTitle_Ljava_lang_String_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setIncentivizedCancelDialogTitle", "(Ljava/lang/String;)V"), __args);
				} finally {
					// Cleanup of the NewString reference on every exit path from the try.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Delegate cache for the getIncentivizedUserId callback.
		/// </summary>
		static Delegate cb_getIncentivizedUserId;
		static Delegate GetGetIncentivizedUserIdHandler ()
		{
			if (cb_getIncentivizedUserId == null)
				cb_getIncentivizedUserId = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetIncentivizedUserId);
			return cb_getIncentivizedUserId;
		}

		/// <summary>
		/// Hands Java a new local jstring built from the managed IncentivizedUserId.
		/// </summary>
		static IntPtr n_GetIncentivizedUserId (IntPtr jnienv, IntPtr native__this)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.IncentivizedUserId);
		}

		static Delegate cb_setIncentivizedUserId_Ljava_lang_String_;
		static Delegate GetSetIncentivizedUserId_Ljava_lang_String_Handler ()
		{
			if (cb_setIncentivizedUserId_Ljava_lang_String_ == null)
				cb_setIncentivizedUserId_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetIncentivizedUserId_Ljava_lang_String_);
			return cb_setIncentivizedUserId_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the caller-owned jstring and stores it through the IncentivizedUserId property
		/// so overrides run.
		/// </summary>
		static void n_SetIncentivizedUserId_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.IncentivizedUserId = p0;
		}

		/// <summary>
		/// IDs for the user-id accessors, looked up once against class_ref.
		/// </summary>
		static IntPtr id_getIncentivizedUserId;
		static IntPtr id_setIncentivizedUserId_Ljava_lang_String_;
		public virtual unsafe string IncentivizedUserId {
			[Register ("getIncentivizedUserId", "()Ljava/lang/String;", "GetGetIncentivizedUserIdHandler")]
			get {
				if (id_getIncentivizedUserId == IntPtr.Zero)
					id_getIncentivizedUserId = JNIEnv.GetMethodID (class_ref, "getIncentivizedUserId", "()Ljava/lang/String;");
				// Dispatch chosen by exact type; GetString takes ownership of the returned local
				// reference and releases it.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getIncentivizedUserId), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getIncentivizedUserId", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setIncentivizedUserId", "(Ljava/lang/String;)V", "GetSetIncentivizedUserId_Ljava_lang_String_Handler")]
			set {
				if (id_setIncentivizedUserId_Ljava_lang_String_ == IntPtr.Zero)
					id_setIncentivizedUserId_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setIncentivizedUserId", "(Ljava/lang/String;)V");
				// The argument jstring created here is deleted in the finally below.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (Handle, id_setIncentivizedUserId_Ljava_lang_String_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setIncentivizedUserId", "(Ljava/lang/String;)V"), __args);
				} finally {
					// Releases the argument reference regardless of how setIncentivizedUserId
					// ends.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Delegate cache for getOrientation, whose value is a Java object rather than a string or
		/// a boolean.
		/// </summary>
		static Delegate cb_getOrientation;
		static Delegate GetGetOrientationHandler ()
		{
			if (cb_getOrientation == null)
				cb_getOrientation = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetOrientation);
			return cb_getOrientation;
		}

		/// <summary>
		/// JNIEnv.ToLocalJniHandle turns the managed Orientation wrapper into a local reference
		/// that Java receives as the return value.
		/// </summary>
		static IntPtr n_GetOrientation (IntPtr jnienv, IntPtr native__this)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Orientation);
		}

		static Delegate cb_setOrientation_Lcom_zenteza_publisher_Orientation_;
		static Delegate GetSetOrientation_Lcom_zenteza_publisher_Orientation_Handler ()
		{
			if (cb_setOrientation_Lcom_zenteza_publisher_Orientation_ == null)
				cb_setOrientation_Lcom_zenteza_publisher_Orientation_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetOrientation_Lcom_zenteza_publisher_Orientation_);
			return cb_setOrientation_Lcom_zenteza_publisher_Orientation_;
		}

		/// <summary>
		/// The Orientation reference belongs to the Java caller; GetObject with DoNotTransfer
		/// resolves the managed wrapper for it without taking ownership, and the property setter
		/// then receives that wrapper.
		/// </summary>
		static void n_SetOrientation_Lcom_zenteza_publisher_Orientation_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			Orientation p0 = global::Java.Lang.Object.GetObject<Orientation> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.Orientation = p0;
		}

		/// <summary>
		/// IDs for getOrientation and setOrientation, resolved on first use.
		/// </summary>
		static IntPtr id_getOrientation;
		static IntPtr id_setOrientation_Lcom_zenteza_publisher_Orientation_;
		public virtual unsafe Orientation Orientation {
			// The lookup by name and signature only finds the Java method if this descriptor,
			// including the Orientation class path, matches the Java declaration exactly.
			[Register ("getOrientation", "()Lcom/zenteza/publisher/Orientation;", "GetGetOrientationHandler")]
			get {
				if (id_getOrientation == IntPtr.Zero)
					id_getOrientation = JNIEnv.GetMethodID (class_ref, "getOrientation", "()Lcom/zenteza/publisher/Orientation;");
				// GetObject<Orientation> takes the returned local reference with TransferLocalRef
				// and yields the managed wrapper for that Java object; subclasses use the
				// nonvirtual call as elsewhere.
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<Orientation> (JNIEnv.CallObjectMethod (Handle, id_getOrientation), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<Orientation> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getOrientation", "()Lcom/zenteza/publisher/Orientation;")), JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setOrientation", "(Lcom/zenteza/publisher/Orientation;)V", "GetSetOrientation_Lcom_zenteza_publisher_Orientation_Handler")]
			set {
				if (id_setOrientation_Lcom_zenteza_publisher_Orientation_ == IntPtr.Zero)
					id_setOrientation_Lcom_zenteza_publisher_Orientation_ = JNIEnv.GetMethodID (class_ref, "setOrientation", "(Lcom/zenteza/publisher/Orientation;)V");
				JValue* __args = stackalloc JValue [1];
				// Casting to IJavaObject makes JValue carry the wrapper's own handle; no new local
				// reference is created here, so unlike the string setters there is nothing to
				// delete afterwards.
				__args [0] = new JValue ((IJavaObject) value);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_setOrientation_Lcom_zenteza_publisher_Orientation_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setOrientation", "(Lcom/zenteza/publisher/Orientation;)V"), __args);
			}
		}

		/// <summary>
		/// Delegate cache for the getPlacement callback.
		/// </summary>
		static Delegate cb_getPlacement;
		static Delegate GetGetPlacementHandler ()
		{
			if (cb_getPlacement == null)
				cb_getPlacement = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetPlacement);
			return cb_getPlacement;
		}

		/// <summary>
		/// Returns the managed Placement to Java as a newly created local jstring.
		/// </summary>
		static IntPtr n_GetPlacement (IntPtr jnienv, IntPtr native__this)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Placement);
		}

		static Delegate cb_setPlacement_Ljava_lang_String_;
		static Delegate GetSetPlacement_Ljava_lang_String_Handler ()
		{
			if (cb_setPlacement_Ljava_lang_String_ == null)
				cb_setPlacement_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetPlacement_Ljava_lang_String_);
			return cb_setPlacement_Ljava_lang_String_;
		}

		/// <summary>
		/// Reads the placement jstring without taking Java's reference and assigns it through the
		/// virtual property.
		/// </summary>
		static void n_SetPlacement_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.Placement = p0;
		}

		/// <summary>
		/// IDs for the Placement accessors, filled lazily.
		/// </summary>
		static IntPtr id_getPlacement;
		static IntPtr id_setPlacement_Ljava_lang_String_;
		public virtual unsafe string Placement {
			[Register ("getPlacement", "()Ljava/lang/String;", "GetGetPlacementHandler")]
			get {
				if (id_getPlacement == IntPtr.Zero)
					id_getPlacement = JNIEnv.GetMethodID (class_ref, "getPlacement", "()Ljava/lang/String;");
				// Virtual call for exact AdConfig, nonvirtual call on ThresholdClass for
				// subclasses; GetString releases the result reference.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getPlacement), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getPlacement", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setPlacement", "(Ljava/lang/String;)V", "GetSetPlacement_Ljava_lang_String_Handler")]
			set {
				if (id_setPlacement_Ljava_lang_String_ == IntPtr.Zero)
					id_setPlacement_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setPlacement", "(Ljava/lang/String;)V");
				// Argument jstring built from the managed value and freed in the finally below.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (Handle, id_setPlacement_Ljava_lang_String_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setPlacement", "(Ljava/lang/String;)V"), __args);
				} finally {
					// Deletes the argument reference whether setPlacement returns or throws.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Delegate cache for the isSoundEnabled callback.
		/// </summary>
		static Delegate cb_isSoundEnabled;
		static Delegate GetIsSoundEnabledHandler ()
		{
			if (cb_isSoundEnabled == null)
				cb_isSoundEnabled = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsSoundEnabled);
			return cb_isSoundEnabled;
		}

		/// <summary>
		/// Answers Java's isSoundEnabled for a managed subclass by reading the SoundEnabled
		/// property.
		/// </summary>
		static bool n_IsSoundEnabled (IntPtr jnienv, IntPtr native__this)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.SoundEnabled;
		}

		static Delegate cb_setSoundEnabled_Z;
		static Delegate GetSetSoundEnabled_ZHandler ()
		{
			if (cb_setSoundEnabled_Z == null)
				cb_setSoundEnabled_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetSoundEnabled_Z);
			return cb_setSoundEnabled_Z;
		}

		/// <summary>
		/// Assigns the boolean from Java's setSoundEnabled through the managed property.
		/// </summary>
		static void n_SetSoundEnabled_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SoundEnabled = p0;
		}

		/// <summary>
		/// IDs for the SoundEnabled accessors, resolved on first access.
		/// </summary>
		static IntPtr id_isSoundEnabled;
		static IntPtr id_setSoundEnabled_Z;
		public virtual unsafe bool SoundEnabled {
			[Register ("isSoundEnabled", "()Z", "GetIsSoundEnabledHandler")]
			get {
				if (id_isSoundEnabled == IntPtr.Zero)
					id_isSoundEnabled = JNIEnv.GetMethodID (class_ref, "isSoundEnabled", "()Z");
				// Exact AdConfig calls virtually; a subclass calls the Java method nonvirtually so
				// its override is not re-entered.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (Handle, id_isSoundEnabled);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "isSoundEnabled", "()Z"));
			}
			[Register ("setSoundEnabled", "(Z)V", "GetSetSoundEnabled_ZHandler")]
			set {
				if (id_setSoundEnabled_Z == IntPtr.Zero)
					id_setSoundEnabled_Z = JNIEnv.GetMethodID (class_ref, "setSoundEnabled", "(Z)V");
				// The boolean travels in a one-slot stack argument array.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (value);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_setSoundEnabled_Z, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setSoundEnabled", "(Z)V"), __args);
			}
		}

		/// <summary>
		/// Delegate cache for the isTransitionAnimationEnabled callback.
		/// </summary>
		static Delegate cb_isTransitionAnimationEnabled;
		static Delegate GetIsTransitionAnimationEnabledHandler ()
		{
			if (cb_isTransitionAnimationEnabled == null)
				cb_isTransitionAnimationEnabled = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsTransitionAnimationEnabled);
			return cb_isTransitionAnimationEnabled;
		}

		/// <summary>
		/// Returns the managed TransitionAnimationEnabled value when Java asks a managed subclass.
		/// </summary>
		static bool n_IsTransitionAnimationEnabled (IntPtr jnienv, IntPtr native__this)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.TransitionAnimationEnabled;
		}

		static Delegate cb_setTransitionAnimationEnabled_Z;
		static Delegate GetSetTransitionAnimationEnabled_ZHandler ()
		{
			if (cb_setTransitionAnimationEnabled_Z == null)
				cb_setTransitionAnimationEnabled_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetTransitionAnimationEnabled_Z);
			return cb_setTransitionAnimationEnabled_Z;
		}

		/// <summary>
		/// Java-to-managed setter path; the marshalled bool is assigned through the virtual
		/// property.
		/// </summary>
		static void n_SetTransitionAnimationEnabled_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			AdConfig __this = global::Java.Lang.Object.GetObject<AdConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.TransitionAnimationEnabled = p0;
		}

		/// <summary>
		/// Cached IDs for the transition-animation accessors.
		/// </summary>
		static IntPtr id_isTransitionAnimationEnabled;
		static IntPtr id_setTransitionAnimationEnabled_Z;
		public virtual unsafe bool TransitionAnimationEnabled {
			[Register ("isTransitionAnimationEnabled", "()Z", "GetIsTransitionAnimationEnabledHandler")]
			get {
				if (id_isTransitionAnimationEnabled == IntPtr.Zero)
					id_isTransitionAnimationEnabled = JNIEnv.GetMethodID (class_ref, "isTransitionAnimationEnabled", "()Z");
				// Virtual or nonvirtual JNI call chosen by whether the instance is exactly
				// AdConfig.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (Handle, id_isTransitionAnimationEnabled);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "isTransitionAnimationEnabled", "()Z"));
			}
			[Register ("setTransitionAnimationEnabled", "(Z)V", "GetSetTransitionAnimationEnabled_ZHandler")]
			set {
				if (id_setTransitionAnimationEnabled_Z == IntPtr.Zero)
					id_setTransitionAnimationEnabled_Z = JNIEnv.GetMethodID (class_ref, "setTransitionAnimationEnabled", "(Z)V");
				// Single stack-allocated boolean argument for setTransitionAnimationEnabled.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (value);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_setTransitionAnimationEnabled_Z, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setTransitionAnimationEnabled", "(Z)V"), __args);
			}
		}
	}
}
