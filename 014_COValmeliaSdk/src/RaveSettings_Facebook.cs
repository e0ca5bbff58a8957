/*
 * Exposes the static String fields of the Java class RaveSettings$Facebook as read-only managed
 * properties, along with its constructor and the protected static keyPath helper. Each property
 * getter looks up its JNI field ID once and caches it in a static field. It then reads the Java
 * field again on every access and converts the returned Java string into a managed string. The
 * class reference is resolved lazily through class_ref, which every getter and method depends on.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace CO.Valmelia.Sdk
{
    public partial class RaveSettings
    {
        [global::Android.Runtime.Register("co/valmelia/sdk/RaveSettings$Facebook", DoNotGenerateAcw = true)]
        public sealed partial class Facebook : global::Java.Lang.Object
        {
            /// <summary>
            /// JNI field ID for AlwaysUseLiveContacts; it stays zero until the property is first
            /// read.
            /// </summary>
            static IntPtr AlwaysUseLiveContacts_jfieldId;

            [global::Android.Runtime.Register("AlwaysUseLiveContacts")]
            public static global::System.String AlwaysUseLiveContacts
            {
                get
                {
                    if (AlwaysUseLiveContacts_jfieldId == IntPtr.Zero)
                        AlwaysUseLiveContacts_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "AlwaysUseLiveContacts", "Ljava/lang/String;");
                    // GetStaticObjectField returns a local reference; TransferLocalRef lets
                    // GetString release it after copying the text, so no reference is left behind
                    // on each read.
                    return JNIEnv.GetString(JNIEnv.GetStaticObjectField(class_ref, AlwaysUseLiveContacts_jfieldId), JniHandleOwnership.TransferLocalRef);
                }
            }

            /// <summary>
            /// Same lookup-and-cache pattern as above; the descriptor Ljava/lang/String; must match
            /// the Java field's declared type for the lookup to find it.
            /// </summary>
            static IntPtr AppEventsEnabled_jfieldId;

            [global::Android.Runtime.Register("AppEventsEnabled")]
            public static global::System.String AppEventsEnabled
            {
                get
                {
                    if (AppEventsEnabled_jfieldId == IntPtr.Zero)
                        AppEventsEnabled_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "AppEventsEnabled", "Ljava/lang/String;");
                    return JNIEnv.GetString(JNIEnv.GetStaticObjectField(class_ref, AppEventsEnabled_jfieldId), JniHandleOwnership.TransferLocalRef);
                }
            }

            static IntPtr AppInviteURL_jfieldId;

            [global::Android.Runtime.Register("AppInviteURL")]
            public static global::System.String AppInviteURL
            {
                get
                {
                    if (AppInviteURL_jfieldId == IntPtr.Zero)
                        AppInviteURL_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "AppInviteURL", "Ljava/lang/String;");
                    return JNIEnv.GetString(JNIEnv.GetStaticObjectField(class_ref, AppInviteURL_jfieldId), JniHandleOwnership.TransferLocalRef);
                }
            }

            static IntPtr ApplicationId_jfieldId;

            [global::Android.Runtime.Register("ApplicationId")]
            public static global::System.String ApplicationId
            {
                get
                {
                    if (ApplicationId_jfieldId == IntPtr.Zero)
                        ApplicationId_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "ApplicationId", "Ljava/lang/String;");
                    return JNIEnv.GetString(JNIEnv.GetStaticObjectField(class_ref, ApplicationId_jfieldId), JniHandleOwnership.TransferLocalRef);
                }
            }

            static IntPtr ContactsUpdateInterval_jfieldId;

            [global::Android.Runtime.Register("ContactsUpdateInterval")]
            public static global::System.String ContactsUpdateInterval
            {
                get
                {
                    if (ContactsUpdateInterval_jfieldId == IntPtr.Zero)
                        ContactsUpdateInterval_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "ContactsUpdateInterval", "Ljava/lang/String;");
                    return JNIEnv.GetString(JNIEnv.GetStaticObjectField(class_ref, ContactsUpdateInterval_jfieldId), JniHandleOwnership.TransferLocalRef);
                }
            }

            static IntPtr ReadPermissions_jfieldId;

            [global::Android.Runtime.Register("ReadPermissions")]
            public static global::System.String ReadPermissions
            {
                get
                {
                    if (ReadPermissions_jfieldId == IntPtr.Zero)
                        ReadPermissions_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "ReadPermissions", "Ljava/lang/String;");
                    return JNIEnv.GetString(JNIEnv.GetStaticObjectField(class_ref, ReadPermissions_jfieldId), JniHandleOwnership.TransferLocalRef);
                }
            }

            /// <summary>
            /// As with the other fields, the value itself is not cached on the managed side, so
            /// every read goes back to the Java field.
            /// </summary>
            static IntPtr UseGraphAPIv1_jfieldId;

            [global::Android.Runtime.Register("UseGraphAPIv1")]
            public static global::System.String UseGraphAPIv1
            {
                get
                {
                    if (UseGraphAPIv1_jfieldId == IntPtr.Zero)
                        UseGraphAPIv1_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "UseGraphAPIv1", "Ljava/lang/String;");
                    return JNIEnv.GetString(JNIEnv.GetStaticObjectField(class_ref, UseGraphAPIv1_jfieldId), JniHandleOwnership.TransferLocalRef);
                }
            }
        }
    }

    public partial class RaveSettings
    {
        public sealed partial class Facebook : global::Java.Lang.Object
        {
            /// <summary>
            /// Cached handle for RaveSettings$Facebook, filled on the first read of class_ref.
            /// </summary>
            internal static IntPtr java_class_handle;

            internal static IntPtr class_ref
            {
                get
                {
                    return JNIEnv.FindClass("co/valmelia/sdk/RaveSettings$Facebook", ref java_class_handle);
                }
            }

            protected override IntPtr ThresholdClass
            {
                get { return class_ref; }
            }

            /// <summary>
            /// ThresholdType names Facebook itself; the runtime compares it with GetType() when
            /// this wrapper is used.
            /// </summary>
            protected override global::System.Type ThresholdType
            {
                get { return typeof(Facebook); }
            }

            /// <summary>
            /// Wraps an existing Java object for the runtime; being internal, it cannot be called
            /// from outside the assembly.
            /// </summary>
            internal Facebook(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            /// <summary>
            /// Method ID of the no-argument Java constructor "()V", resolved on the first direct
            /// construction.
            /// </summary>
            static IntPtr id_ctor;

            [global::Android.Runtime.Register(".ctor", "()V", "")]
            public Facebook() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
            {
                // An already attached handle means the Java object exists, so the constructor does
                // nothing more.
                if (Handle != IntPtr.Zero)
                    return;

                // A type whose runtime type differs from Facebook creates its instance through its
                // own Java peer type with the same "()V" signature.
                if (GetType() != typeof(Facebook))
                {
                    SetHandle(
                        global::Android.Runtime.JNIEnv.StartCreateInstance(GetType(), "()V"),
                        JniHandleOwnership.TransferLocalRef);
                    global::Android.Runtime.JNIEnv.FinishCreateInstance(Handle, "()V");
                    return;
                }

                if (id_ctor == IntPtr.Zero)
                    id_ctor = JNIEnv.GetMethodID(class_ref, "<init>", "()V");
                // Allocation and the constructor call are split so the handle is set before the
                // Java constructor runs.
                SetHandle(
                    global::Android.Runtime.JNIEnv.StartCreateInstance(class_ref, id_ctor),
                    JniHandleOwnership.TransferLocalRef);
                JNIEnv.FinishCreateInstance(Handle, class_ref, id_ctor);

            }

            /// <summary>
            /// Method ID of the static keyPath(String) method, resolved once and reused.
            /// </summary>
            static IntPtr id_keyPath_Ljava_lang_String_;

            [global::Android.Runtime.Register("keyPath", "(Ljava/lang/String;)Ljava/lang/String;", "")]
            protected static unsafe global::System.String KeyPath(global::System.String key)
            {
                if (id_keyPath_Ljava_lang_String_ == IntPtr.Zero)
                    id_keyPath_Ljava_lang_String_ = JNIEnv.GetStaticMethodID(class_ref, "keyPath", "(Ljava/lang/String;)Ljava/lang/String;");
                // The key becomes a JNI local reference, which the finally block releases even
                // when the call throws.
                IntPtr native_key = JNIEnv.NewString(key);
                try
                {
                    JValue* __args = stackalloc JValue[1];
                    __args[0] = new JValue(native_key);
                    IntPtr __ret = JNIEnv.CallStaticObjectMethod(class_ref, id_keyPath_Ljava_lang_String_, __args);
                    // The result arrives as a local reference; TransferLocalRef lets GetString
                    // free it after conversion.
                    return JNIEnv.GetString(__ret, JniHandleOwnership.TransferLocalRef);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_key);
                }
            }
        }
    }
}
