/*
 * Wraps a Java object of class co/valmelia/sdk/internal/dao/AddressTo so managed code can build it
 * and read or write its four fields (a boxed id, two strings and a boxed target address id)
 * through JNI. Each constructor and accessor resolves a JNI method ID on first use, keeps it in a
 * static field, and then either creates the Java instance or calls the matching Java getter or
 * setter on Handle. The static Get…Handler methods and n_… callbacks carry calls the other way:
 * when Java invokes an accessor on an object whose peer is a managed subclass, they find the
 * managed peer and forward to its virtual property. Strings cross the boundary as JNI local
 * references that each path frees once the call is done.
 */
using System;
using Android.Runtime;

namespace CO.Valmelia.Sdk.Internal.Dao
{
    /// <summary>
    /// DoNotGenerateAcw tells the build not to emit a Java callable wrapper for this type, because
    /// the named Java class is expected to exist already.
    /// </summary>
    [Register ("co/valmelia/sdk/internal/dao/AddressTo", DoNotGenerateAcw = true)]
    public class AddressTo : Java.Lang.Object, Java.IO.ISerializable
    {
        /// <summary>
        /// Class reference filled by class_ref on first use and reused afterwards; zero until then.
        /// </summary>
        internal static IntPtr java_class_handle;

        /// <summary>
        /// One constructor method ID per Java constructor signature, each resolved the first time
        /// that constructor runs on an exact AddressTo and then shared by all later instances.
        /// </summary>
        static IntPtr id_ctor;
        static IntPtr id_ctor_Ljava_lang_Long_;
        static IntPtr id_ctor_Ljava_lang_Long_Ljava_lang_String_Ljava_lang_String_Ljava_lang_Long_;

        /// <summary>
        /// For each property, cb_ holds the cached callback delegate used when Java calls into
        /// managed code, and id_ holds the cached method ID used when managed code calls into Java;
        /// the same pairing repeats for Id, ToAddressId and UserUuid.
        /// </summary>
        static Delegate cb_getAppUuid;
        static Delegate cb_setAppUuid_Ljava_lang_String_;
        static IntPtr id_getAppUuid;
        static IntPtr id_setAppUuid_Ljava_lang_String_;

        static Delegate cb_getId;
        static Delegate cb_setId_Ljava_lang_Long_;
        static IntPtr id_getId;
        static IntPtr id_setId_Ljava_lang_Long_;

        static Delegate cb_getToAddressId;
        static Delegate cb_setToAddressId_Ljava_lang_Long_;
        static IntPtr id_getToAddressId;
        static IntPtr id_setToAddressId_Ljava_lang_Long_;

        static Delegate cb_getUserUuid;
        static Delegate cb_setUserUuid_Ljava_lang_String_;
        static IntPtr id_getUserUuid;
        static IntPtr id_setUserUuid_Ljava_lang_String_;

        /// <summary>
        /// FindClass stores its result in java_class_handle on the first call, so later reads
        /// return the stored handle without another lookup.
        /// </summary>
        internal static IntPtr class_ref {
            get { return JNIEnv.FindClass ("co/valmelia/sdk/internal/dao/AddressTo", ref java_class_handle); }
        }

        /// <summary>
        /// ThresholdClass and ThresholdType name the Java and managed types this binding owns; the
        /// accessors compare GetType() with ThresholdType to tell an exact AddressTo from a managed
        /// subclass.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        protected override Type ThresholdType {
            get { return typeof (AddressTo); }
        }

        /// <summary>
        /// Used by the runtime to wrap an existing Java object; transfer says whether this wrapper
        /// takes over javaReference or only borrows it.
        /// </summary>
        protected AddressTo (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        [Register (".ctor", "()V", "")]
        public AddressTo () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A non-zero Handle means a Java object is already attached to this peer, so no second
            // one is created.
            if (Handle != IntPtr.Zero)
                return;

            // For a managed subclass the object is created from the subclass's own Java type by
            // signature string, so the cached id_ctor, which belongs to AddressTo alone, is not
            // used on this path.
            if (GetType () != typeof (AddressTo)) {
                SetHandle (JNIEnv.StartCreateInstance (GetType (), "()V", Array.Empty<JValue> ()), JniHandleOwnership.TransferLocalRef);
                JNIEnv.FinishCreateInstance (Handle, "()V", Array.Empty<JValue> ());
                return;
            }

            // Exact AddressTo: the ()V constructor ID is resolved once, then StartCreateInstance
            // allocates the object and FinishCreateInstance runs its constructor, and
            // TransferLocalRef lets SetHandle take over the returned local reference.
            if (id_ctor == IntPtr.Zero)
                id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
            SetHandle (JNIEnv.StartCreateInstance (class_ref, id_ctor, Array.Empty<JValue> ()), JniHandleOwnership.TransferLocalRef);
            JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor, Array.Empty<JValue> ());
        }

        [Register (".ctor", "(Ljava/lang/Long;)V", "")]
        public unsafe AddressTo (Java.Lang.Long id) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            if (Handle != IntPtr.Zero)
                return;

            // id travels as an object reference, so the Java constructor receives a java.lang.Long
            // rather than a primitive; the stackalloc buffer lives only for this call.
            JValue* args = stackalloc JValue [1];
            args [0] = new JValue ((IJavaObject) id);

            if (GetType () != typeof (AddressTo)) {
                SetHandle (JNIEnv.StartCreateInstance (GetType (), "(Ljava/lang/Long;)V", args), JniHandleOwnership.TransferLocalRef);
                JNIEnv.FinishCreateInstance (Handle, "(Ljava/lang/Long;)V", args);
                return;
            }

            if (id_ctor_Ljava_lang_Long_ == IntPtr.Zero)
                id_ctor_Ljava_lang_Long_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Ljava/lang/Long;)V");
            SetHandle (JNIEnv.StartCreateInstance (class_ref, id_ctor_Ljava_lang_Long_, args), JniHandleOwnership.TransferLocalRef);
            JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Ljava_lang_Long_, args);
        }

        [Register (".ctor", "(Ljava/lang/Long;Ljava/lang/String;Ljava/lang/String;Ljava/lang/Long;)V", "")]
        public unsafe AddressTo (Java.Lang.Long id, string appUuid, string userUuid, Java.Lang.Long toAddressId) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            if (Handle != IntPtr.Zero)
                return;

            const string signature = "(Ljava/lang/Long;Ljava/lang/String;Ljava/lang/String;Ljava/lang/Long;)V";
            // Both strings become local references before the try, so the finally releases them on
            // every exit, including the subclass early return and any exception from the create
            // calls.
            IntPtr nativeAppUuid = JNIEnv.NewString (appUuid);
            IntPtr nativeUserUuid = JNIEnv.NewString (userUuid);
            try {
                JValue* args = stackalloc JValue [4];
                args [0] = new JValue ((IJavaObject) id);
                args [1] = new JValue (nativeAppUuid);
                args [2] = new JValue (nativeUserUuid);
                args [3] = new JValue ((IJavaObject) toAddressId);

                if (GetType () != typeof (AddressTo)) {
                    SetHandle (JNIEnv.StartCreateInstance (GetType (), signature, args), JniHandleOwnership.TransferLocalRef);
                    JNIEnv.FinishCreateInstance (Handle, signature, args);
                    return;
                }

                // Same exact-type path as the other constructors, keyed on the four-argument
                // signature.
                if (id_ctor_Ljava_lang_Long_Ljava_lang_String_Ljava_lang_String_Ljava_lang_Long_ == IntPtr.Zero)
                    id_ctor_Ljava_lang_Long_Ljava_lang_String_Ljava_lang_String_Ljava_lang_Long_ = JNIEnv.GetMethodID (class_ref, "<init>", signature);
                SetHandle (JNIEnv.StartCreateInstance (class_ref, id_ctor_Ljava_lang_Long_Ljava_lang_String_Ljava_lang_String_Ljava_lang_Long_, args), JniHandleOwnership.TransferLocalRef);
                JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Ljava_lang_Long_Ljava_lang_String_Ljava_lang_String_Ljava_lang_Long_, args);
            } finally {
                JNIEnv.DeleteLocalRef (nativeAppUuid);
                JNIEnv.DeleteLocalRef (nativeUserUuid);
            }
        }

        /// <summary>
        /// Builds the delegate named in the getter's Register attribute once and keeps it;
        /// JNINativeWrapper wraps n_GetAppUuid so that managed exceptions are raised in Java
        /// instead of crossing the JNI boundary unhandled.
        /// </summary>
        static Delegate GetGetAppUuidHandler ()
        {
            if (cb_getAppUuid == null)
                cb_getAppUuid = JNINativeWrapper.CreateDelegate ((Delegate) new _JniMarshal_PP_L (n_GetAppUuid));
            return cb_getAppUuid;
        }

        /// <summary>
        /// Runs when Java calls getAppUuid on an object with a managed peer; DoNotTransfer because
        /// native__this belongs to the caller, and the returned string is a new local reference
        /// handed to Java.
        /// </summary>
        static IntPtr n_GetAppUuid (IntPtr jnienv, IntPtr native__this)
        {
            var self = Java.Lang.Object.GetObject<AddressTo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (self.AppUuid);
        }

        static Delegate GetSetAppUuid_Ljava_lang_String_Handler ()
        {
            if (cb_setAppUuid_Ljava_lang_String_ == null)
                cb_setAppUuid_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Delegate) new _JniMarshal_PPL_V (n_SetAppUuid_Ljava_lang_String_));
            return cb_setAppUuid_Ljava_lang_String_;
        }

        /// <summary>
        /// The incoming Java string is read without taking ownership of native_appUuid, then
        /// assigned through the virtual property so a managed override receives it.
        /// </summary>
        static void n_SetAppUuid_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_appUuid)
        {
            var self = Java.Lang.Object.GetObject<AddressTo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var appUuid = JNIEnv.GetString (native_appUuid, JniHandleOwnership.DoNotTransfer);
            self.AppUuid = appUuid;
        }

        /// <summary>
        /// Virtual so a subclass can override it; Java calls reach such an override through the
        /// handler named in each accessor's Register attribute.
        /// </summary>
        public virtual unsafe string AppUuid {
            [Register ("getAppUuid", "()Ljava/lang/String;", "GetGetAppUuidHandler")]
            get {
                if (id_getAppUuid == IntPtr.Zero)
                    id_getAppUuid = JNIEnv.GetMethodID (class_ref, "getAppUuid", "()Ljava/lang/String;");

                // Exact type: a normal virtual Java call through the cached ID. For a managed
                // subclass, a nonvirtual call targets the AddressTo method itself, so base.AppUuid
                // inside an override does not dispatch back into the override; that path resolves
                // its method ID on every call.
                if (GetType () == ThresholdType)
                    return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getAppUuid), JniHandleOwnership.TransferLocalRef);
                return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getAppUuid", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
            }
            [Register ("setAppUuid", "(Ljava/lang/String;)V", "GetSetAppUuid_Ljava_lang_String_Handler")]
            set {
                if (id_setAppUuid_Ljava_lang_String_ == IntPtr.Zero)
                    id_setAppUuid_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setAppUuid", "(Ljava/lang/String;)V");

                // The local string is deleted in finally whichever of the two call branches runs.
                IntPtr nativeValue = JNIEnv.NewString (value);
                try {
                    JValue* args = stackalloc JValue [1];
                    args [0] = new JValue (nativeValue);

                    if (GetType () == ThresholdType) {
                        JNIEnv.CallVoidMethod (Handle, id_setAppUuid_Ljava_lang_String_, args);
                        return;
                    }
                    JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setAppUuid", "(Ljava/lang/String;)V"), args);
                } finally {
                    JNIEnv.DeleteLocalRef (nativeValue);
                }
            }
        }

        static Delegate GetGetIdHandler ()
        {
            if (cb_getId == null)
                cb_getId = JNINativeWrapper.CreateDelegate ((Delegate) new _JniMarshal_PP_L (n_GetId));
            return cb_getId;
        }

        /// <summary>
        /// ToLocalJniHandle gives Java a fresh local reference to the Long rather than the
        /// wrapper's own handle, since the returned reference becomes the caller's to manage.
        /// </summary>
        static IntPtr n_GetId (IntPtr jnienv, IntPtr native__this)
        {
            var self = Java.Lang.Object.GetObject<AddressTo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle ((IJavaObject) self.Id);
        }

        static Delegate GetSetId_Ljava_lang_Long_Handler ()
        {
            if (cb_setId_Ljava_lang_Long_ == null)
                cb_setId_Ljava_lang_Long_ = JNINativeWrapper.CreateDelegate ((Delegate) new _JniMarshal_PPL_V (n_SetId_Ljava_lang_Long_));
            return cb_setId_Ljava_lang_Long_;
        }

        static void n_SetId_Ljava_lang_Long_ (IntPtr jnienv, IntPtr native__this, IntPtr native_id)
        {
            var self = Java.Lang.Object.GetObject<AddressTo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // GetObject returns a managed wrapper for the boxed Long without taking ownership of
            // the caller's reference.
            var id = Java.Lang.Object.GetObject<Java.Lang.Long> (native_id, JniHandleOwnership.DoNotTransfer);
            self.Id = id;
        }

        public virtual unsafe Java.Lang.Long Id {
            [Register ("getId", "()Ljava/lang/Long;", "GetGetIdHandler")]
            get {
                if (id_getId == IntPtr.Zero)
                    id_getId = JNIEnv.GetMethodID (class_ref, "getId", "()Ljava/lang/Long;");

                // Same virtual or nonvirtual split as AppUuid; TransferLocalRef lets the returned
                // Long wrapper take over the local reference the call produced.
                if (GetType () == ThresholdType)
                    return Java.Lang.Object.GetObject<Java.Lang.Long> (JNIEnv.CallObjectMethod (Handle, id_getId), JniHandleOwnership.TransferLocalRef);
                return Java.Lang.Object.GetObject<Java.Lang.Long> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getId", "()Ljava/lang/Long;")), JniHandleOwnership.TransferLocalRef);
            }
            [Register ("setId", "(Ljava/lang/Long;)V", "GetSetId_Ljava_lang_Long_Handler")]
            set {
                if (id_setId_Ljava_lang_Long_ == IntPtr.Zero)
                    id_setId_Ljava_lang_Long_ = JNIEnv.GetMethodID (class_ref, "setId", "(Ljava/lang/Long;)V");

                // Unlike the string setters, no new local reference is made: the Long's existing
                // handle is passed, so nothing is freed afterwards.
                JValue* args = stackalloc JValue [1];
                args [0] = new JValue ((IJavaObject) value);

                if (GetType () == ThresholdType) {
                    JNIEnv.CallVoidMethod (Handle, id_setId_Ljava_lang_Long_, args);
                    return;
                }
                JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setId", "(Ljava/lang/Long;)V"), args);
            }
        }

        static Delegate GetGetToAddressIdHandler ()
        {
            if (cb_getToAddressId == null)
                cb_getToAddressId = JNINativeWrapper.CreateDelegate ((Delegate) new _JniMarshal_PP_L (n_GetToAddressId));
            return cb_getToAddressId;
        }

        /// <summary>
        /// Mirrors n_GetId, returning a new local reference to the target address id.
        /// </summary>
        static IntPtr n_GetToAddressId (IntPtr jnienv, IntPtr native__this)
        {
            var self = Java.Lang.Object.GetObject<AddressTo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle ((IJavaObject) self.ToAddressId);
        }

        static Delegate GetSetToAddressId_Ljava_lang_Long_Handler ()
        {
            if (cb_setToAddressId_Ljava_lang_Long_ == null)
                cb_setToAddressId_Ljava_lang_Long_ = JNINativeWrapper.CreateDelegate ((Delegate) new _JniMarshal_PPL_V (n_SetToAddressId_Ljava_lang_Long_));
            return cb_setToAddressId_Ljava_lang_Long_;
        }

        static void n_SetToAddressId_Ljava_lang_Long_ (IntPtr jnienv, IntPtr native__this, IntPtr native_toAddressId)
        {
            var self = Java.Lang.Object.GetObject<AddressTo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // The boxed value is wrapped without ownership and assigned through the virtual
            // property, as in n_SetId_Ljava_lang_Long_.
            var toAddressId = Java.Lang.Object.GetObject<Java.Lang.Long> (native_toAddressId, JniHandleOwnership.DoNotTransfer);
            self.ToAddressId = toAddressId;
        }

        public virtual unsafe Java.Lang.Long ToAddressId {
            [Register ("getToAddressId", "()Ljava/lang/Long;", "GetGetToAddressIdHandler")]
            get {
                if (id_getToAddressId == IntPtr.Zero)
                    id_getToAddressId = JNIEnv.GetMethodID (class_ref, "getToAddressId", "()Ljava/lang/Long;");

                // Exact AddressTo uses the cached ID; a subclass takes the nonvirtual path with a
                // fresh method lookup.
                if (GetType () == ThresholdType)
                    return Java.Lang.Object.GetObject<Java.Lang.Long> (JNIEnv.CallObjectMethod (Handle, id_getToAddressId), JniHandleOwnership.TransferLocalRef);
                return Java.Lang.Object.GetObject<Java.Lang.Long> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getToAddressId", "()Ljava/lang/Long;")), JniHandleOwnership.TransferLocalRef);
            }
            [Register ("setToAddressId", "(Ljava/lang/Long;)V", "GetSetToAddressId_Ljava_lang_Long_Handler")]
            set {
                if (id_setToAddressId_Ljava_lang_Long_ == IntPtr.Zero)
                    id_setToAddressId_Ljava_lang_Long_ = JNIEnv.GetMethodID (class_ref, "setToAddressId", "(Ljava/lang/Long;)V");

                // The Long handle is passed as is, so this setter needs no finally block.
                JValue* args = stackalloc JValue [1];
                args [0] = new JValue ((IJavaObject) value);

                if (GetType () == ThresholdType) {
                    JNIEnv.CallVoidMethod (Handle, id_setToAddressId_Ljava_lang_Long_, args);
                    return;
                }
                JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setToAddressId", "(Ljava/lang/Long;)V"), args);
            }
        }

        static Delegate GetGetUserUuidHandler ()
        {
            if (cb_getUserUuid == null)
                cb_getUserUuid = JNINativeWrapper.CreateDelegate ((Delegate) new _JniMarshal_PP_L (n_GetUserUuid));
            return cb_getUserUuid;
        }

        /// <summary>
        /// Converts the managed string to a new Java local reference that the Java caller receives
        /// as its result.
        /// </summary>
        static IntPtr n_GetUserUuid (IntPtr jnienv, IntPtr native__this)
        {
            var self = Java.Lang.Object.GetObject<AddressTo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (self.UserUuid);
        }

        static Delegate GetSetUserUuid_Ljava_lang_String_Handler ()
        {
            if (cb_setUserUuid_Ljava_lang_String_ == null)
                cb_setUserUuid_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Delegate) new _JniMarshal_PPL_V (n_SetUserUuid_Ljava_lang_String_));
            return cb_setUserUuid_Ljava_lang_String_;
        }

        /// <summary>
        /// Reads the Java string without taking ownership and forwards it to the virtual UserUuid
        /// setter.
        /// </summary>
        static void n_SetUserUuid_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_userUuid)
        {
            var self = Java.Lang.Object.GetObject<AddressTo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var userUuid = JNIEnv.GetString (native_userUuid, JniHandleOwnership.DoNotTransfer);
            self.UserUuid = userUuid;
        }

        public virtual unsafe string UserUuid {
            [Register ("getUserUuid", "()Ljava/lang/String;", "GetGetUserUuidHandler")]
            get {
                if (id_getUserUuid == IntPtr.Zero)
                    id_getUserUuid = JNIEnv.GetMethodID (class_ref, "getUserUuid", "()Ljava/lang/String;");

                // Same dispatch split as the other getters; GetString with TransferLocalRef
                // releases the returned local reference after copying it.
                if (GetType () == ThresholdType)
                    return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getUserUuid), JniHandleOwnership.TransferLocalRef);
                return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getUserUuid", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
            }
            [Register ("setUserUuid", "(Ljava/lang/String;)V", "GetSetUserUuid_Ljava_lang_String_Handler")]
            set {
                if (id_setUserUuid_Ljava_lang_String_ == IntPtr.Zero)
                    id_setUserUuid_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setUserUuid", "(Ljava/lang/String;)V");

                // Created before the try so the finally below frees it on both branches and on any
                // exception.
                IntPtr nativeValue = JNIEnv.NewString (value);
                try {
                    JValue* args = stackalloc JValue [1];
                    args [0] = new JValue (nativeValue);

                    if (GetType () == ThresholdType) {
                        JNIEnv.CallVoidMethod (Handle, id_setUserUuid_Ljava_lang_String_, args);
                        return;
                    }
                    JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setUserUuid", "(Ljava/lang/String;)V"), args);
                } finally {
                    JNIEnv.DeleteLocalRef (nativeValue);
                }
            }
        }
    }
}
