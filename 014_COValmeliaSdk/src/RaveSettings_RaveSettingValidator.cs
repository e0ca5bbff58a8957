/*
 * Completes RaveSetting with its virtual accessors DefaultValue, IsRequired, Type and
 * GetValidators, and defines the RaveSettingValidator interface with its invoker. Each accessor
 * works in both directions. Managed callers reach the Java method through a cached method ID, and
 * Java callers reach a managed override through a handler delegate and a static n_ method named in
 * the Register attribute. For a managed subclass, the managed-to-Java path calls the Java base
 * method non-virtually, so a managed override that calls base is not dispatched back to itself.
 * The validator invoker checks the handle's type, keeps a global reference to the object's class,
 * and forwards validate calls.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace CO.Valmelia.Sdk
{
    public partial class RaveSettings
    {
        public partial class RaveSetting : global::Java.Lang.Object
        {
            /// <summary>
            /// Delegate for calls of getDefaultValue from Java into managed code, and the method ID
            /// for calls from managed code into Java; both are filled on first use.
            /// </summary>
            static global::System.Delegate cb_getDefaultValue;
            static IntPtr id_getDefaultValue;

            public virtual global::System.String DefaultValue
            {
                [global::Android.Runtime.Register("getDefaultValue", "()Ljava/lang/String;", "GetGetDefaultValueHandler")]
                get
                {
                    if (id_getDefaultValue == IntPtr.Zero)
                        id_getDefaultValue = JNIEnv.GetMethodID(class_ref, "getDefaultValue", "()Ljava/lang/String;");
                    // An exact RaveSetting uses a normal virtual call; a subclass calls
                    // RaveSetting's own getDefaultValue non-virtually through ThresholdClass so a
                    // managed override calling base does not loop, and that branch looks up its
                    // method ID on every call.
                    if (GetType() == ThresholdType)
                        return JNIEnv.GetString(JNIEnv.CallObjectMethod(Handle, id_getDefaultValue), JniHandleOwnership.TransferLocalRef);
                    else
                        return JNIEnv.GetString(JNIEnv.CallNonvirtualObjectMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "getDefaultValue", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
                }
            }

            // Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSettings.RaveSetting']/method[@name='getDefaultValue' and count(parameter)=0]"
            static global::System.Delegate GetGetDefaultValueHandler()
            {
                // Built once and shared; the Register attribute on the getter names this method as
                // the source of the callback delegate.
                if (cb_getDefaultValue == null)
                    cb_getDefaultValue = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_L)n_GetDefaultValue);
                return cb_getDefaultValue;
            }

            /// <summary>
            /// Called from Java: it reads DefaultValue on the managed object, running any managed
            /// override, and returns the string to Java as a new local reference.
            /// </summary>
            static IntPtr n_GetDefaultValue(IntPtr jnienv, IntPtr native__this)
            {
                global::CO.Valmelia.Sdk.RaveSettings.RaveSetting __this = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.RaveSettings.RaveSetting>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                return JNIEnv.NewString(__this.DefaultValue);
            }
            #pragma warning restore 0169
        }
    }

    public partial class RaveSettings
    {
        [global::Android.Runtime.Register("co/valmelia/sdk/RaveSettings$RaveSettingValidator", "", "CO.Valmelia.Sdk.RaveSettings/IRaveSettingValidatorInvoker")]
        public partial interface IRaveSettingValidator : global::Android.Runtime.IJavaObject, IDisposable
        {
            /// <summary>
            /// The Register attribute routes Java calls of validate to the handler on
            /// IRaveSettingValidatorInvoker when the implementation is managed.
            /// </summary>
            [global::Android.Runtime.Register("validate", "(Ljava/lang/String;Ljava/lang/String;)V", "GetValidate_Ljava_lang_String_Ljava_lang_String_Handler:CO.Valmelia.Sdk.RaveSettings/IRaveSettingValidatorInvoker, ValmeLia")]
            void Validate(string p0, string p1);
        }

        [global::Android.Runtime.Register("co/valmelia/sdk/RaveSettings$RaveSettingValidator", DoNotGenerateAcw = true)]
        internal partial class IRaveSettingValidatorInvoker : global::Java.Lang.Object, IRaveSettingValidator
        {
            /// <summary>
            /// Resolved once at type initialisation; only Validate(IntPtr) reads it.
            /// </summary>
            static IntPtr java_class_ref = JNIEnv.FindClass("co/valmelia/sdk/RaveSettings$RaveSettingValidator");

            IntPtr class_ref;

            protected override IntPtr ThresholdClass
            {
                get { return class_ref; }
            }

            protected override global::System.Type ThresholdType
            {
                get { return typeof(IRaveSettingValidatorInvoker); }
            }

            public static IRaveSettingValidator GetObject(IntPtr handle, JniHandleOwnership transfer)
            {
                return global::Java.Lang.Object.GetObject<IRaveSettingValidator>(handle, transfer);
            }

            /// <summary>
            /// Rejects a handle whose Java object is not a RaveSettingValidator before the base
            /// constructor stores it, throwing InvalidCastException with the actual class name.
            /// </summary>
            static IntPtr Validate(IntPtr handle)
            {
                if (!JNIEnv.IsInstanceOf(handle, java_class_ref))
                    throw new InvalidCastException(string.Format("Unable to convert instance of type '{0}' to type '{1}'.",
                        JNIEnv.GetClassNameFromInstance(handle), "co.valmelia.sdk.RaveSettings.RaveSettingValidator"));
                return handle;
            }

            /// <summary>
            /// Frees the per-instance global class reference once and clears it before the base
            /// class disposes the handle.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (class_ref != IntPtr.Zero)
                    JNIEnv.DeleteGlobalRef(class_ref);
                class_ref = IntPtr.Zero;
                base.Dispose(disposing);
            }

            /// <summary>
            /// Keeps a global reference to the object's runtime class; the local reference from
            /// GetObjectClass is freed at once.
            /// </summary>
            public IRaveSettingValidatorInvoker(IntPtr handle, JniHandleOwnership transfer) : base(Validate(handle), transfer)
            {
                IntPtr local_ref = JNIEnv.GetObjectClass(Handle);
                class_ref = JNIEnv.NewGlobalRef(local_ref);
                JNIEnv.DeleteLocalRef(local_ref);
            }

            static global::System.Delegate cb_validate_Ljava_lang_String_Ljava_lang_String_;

            static global::System.Delegate GetValidate_Ljava_lang_String_Ljava_lang_String_Handler()
            {
                if (cb_validate_Ljava_lang_String_Ljava_lang_String_ == null)
                    cb_validate_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPLL_V)n_Validate_Ljava_lang_String_Ljava_lang_String_);
                return cb_validate_Ljava_lang_String_Ljava_lang_String_;
            }

            /// <summary>
            /// Entry point from the Java side: both strings are read with DoNotTransfer because the
            /// references belong to the Java caller, and then the managed Validate runs.
            /// </summary>
            static void n_Validate_Ljava_lang_String_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
            {
                IRaveSettingValidator __this = global::Java.Lang.Object.GetObject<IRaveSettingValidator>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                string p0 = JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer);
                string p1 = JNIEnv.GetString(native_p1, JniHandleOwnership.DoNotTransfer);
                __this.Validate(p0, p1);
            }

            /// <summary>
            /// An instance field, because it is resolved against this object's own class_ref.
            /// </summary>
            IntPtr id_validate_Ljava_lang_String_Ljava_lang_String_;

            /// <summary>
            /// Calls validate on the wrapped Java object with two newly created string references,
            /// which are deleted after the call.
            /// </summary>
            public unsafe void Validate(string p0, string p1)
            {
                if (id_validate_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
                    id_validate_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID(class_ref, "validate", "(Ljava/lang/String;Ljava/lang/String;)V");
                IntPtr native_p0 = JNIEnv.NewString(p0);
                IntPtr native_p1 = JNIEnv.NewString(p1);
                JValue* __args = stackalloc JValue[2];
                __args[0] = new JValue(native_p0);
                __args[1] = new JValue(native_p1);
                JNIEnv.CallVoidMethod(Handle, id_validate_Ljava_lang_String_Ljava_lang_String_, __args);
                JNIEnv.DeleteLocalRef(native_p0);
                JNIEnv.DeleteLocalRef(native_p1);
            }
        }
    }

    public partial class RaveSettings
    {
        public partial class RaveSetting : global::Java.Lang.Object
        {
            /// <summary>
            /// The same pair as for DefaultValue: a callback delegate and a method ID for
            /// isRequired.
            /// </summary>
            static global::System.Delegate cb_isRequired;
            static IntPtr id_isRequired;

            public virtual bool IsRequired
            {
                [global::Android.Runtime.Register("isRequired", "()Z", "GetIsRequiredHandler")]
                get
                {
                    if (id_isRequired == IntPtr.Zero)
                        id_isRequired = JNIEnv.GetMethodID(class_ref, "isRequired", "()Z");
                    // Makes the same choice between a virtual and a non-virtual call as
                    // DefaultValue; the result is a JNI boolean, so no reference is released.
                    if (GetType() == ThresholdType)
                        return JNIEnv.CallBooleanMethod(Handle, id_isRequired);
                    else
                        return JNIEnv.CallNonvirtualBooleanMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "isRequired", "()Z"));
                }
            }

            // Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSettings.RaveSetting']/method[@name='isRequired' and count(parameter)=0]"
            static global::System.Delegate GetIsRequiredHandler()
            {
                if (cb_isRequired == null)
                    cb_isRequired = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_Z)n_IsRequired);
                return cb_isRequired;
            }

            /// <summary>
            /// Entry point from Java for isRequired: it returns the managed property value, running
            /// any override.
            /// </summary>
            static bool n_IsRequired(IntPtr jnienv, IntPtr native__this)
            {
                global::CO.Valmelia.Sdk.RaveSettings.RaveSetting __this = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.RaveSettings.RaveSetting>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                return __this.IsRequired;
            }
            #pragma warning restore 0169
        }
    }

    public partial class RaveSettings
    {
        public partial class RaveSetting : global::Java.Lang.Object
        {
            static global::System.Delegate cb_getType;
            static IntPtr id_getType;

            /// <summary>
            /// The Java enum object returned by getType is wrapped as SettingType, and
            /// TransferLocalRef lets the wrapper own the local reference.
            /// </summary>
            public virtual global::CO.Valmelia.Sdk.RaveSettings.SettingType Type
            {
                [global::Android.Runtime.Register("getType", "()Lco/valmelia/sdk/RaveSettings$SettingType;", "GetGetTypeHandler")]
                get
                {
                    if (id_getType == IntPtr.Zero)
                        id_getType = JNIEnv.GetMethodID(class_ref, "getType", "()Lco/valmelia/sdk/RaveSettings$SettingType;");
                    if (GetType() == ThresholdType)
                        return global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.RaveSettings.SettingType>(JNIEnv.CallObjectMethod(Handle, id_getType), JniHandleOwnership.TransferLocalRef);
                    else
                        return global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.RaveSettings.SettingType>(JNIEnv.CallNonvirtualObjectMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "getType", "()Lco/valmelia/sdk/RaveSettings$SettingType;")), JniHandleOwnership.TransferLocalRef);
                }
            }

            // Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSettings.RaveSetting']/method[@name='getType' and count(parameter)=0]"
            static global::System.Delegate GetGetTypeHandler()
            {
                if (cb_getType == null)
                    cb_getType = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_L)n_GetType);
                return cb_getType;
            }

            /// <summary>
            /// Returns the managed Type to the Java caller as a local JNI reference.
            /// </summary>
            static IntPtr n_GetType(IntPtr jnienv, IntPtr native__this)
            {
                global::CO.Valmelia.Sdk.RaveSettings.RaveSetting __this = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.RaveSettings.RaveSetting>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                return JNIEnv.ToLocalJniHandle(__this.Type);
            }
            #pragma warning restore 0169
        }
    }

    public partial class RaveSettings
    {
        public sealed partial class SettingType : global::Java.Lang.Enum
        {

        }
    }

    public partial class RaveSettings
    {
        public partial class RaveSetting : global::Java.Lang.Object
        {
            /// <summary>
            /// Callback delegate and method ID for getValidators, both filled on first use.
            /// </summary>
            static global::System.Delegate cb_getValidators;
            static IntPtr id_getValidators;

            [Register ("getValidators", "()[Lco/valmelia/sdk/RaveSettings$RaveSettingValidator;", "GetGetValidatorsHandler")]
			public virtual global::CO.Valmelia.Sdk.RaveSettings.IRaveSettingValidator[] GetValidators ()
			{
				if (id_getValidators == IntPtr.Zero)
					id_getValidators = JNIEnv.GetMethodID (class_ref, "getValidators", "()[Lco/valmelia/sdk/RaveSettings$RaveSettingValidator;");
				// GetArray converts the returned Java array into a managed array of
				// IRaveSettingValidator wrappers and frees the array reference.
				if (GetType () == ThresholdType)
					return (global::CO.Valmelia.Sdk.RaveSettings.IRaveSettingValidator[]) JNIEnv.GetArray (JNIEnv.CallObjectMethod (Handle, id_getValidators), JniHandleOwnership.TransferLocalRef, typeof (global::CO.Valmelia.Sdk.RaveSettings.IRaveSettingValidator));
				else
					return (global::CO.Valmelia.Sdk.RaveSettings.IRaveSettingValidator[]) JNIEnv.GetArray (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getValidators", "()[Lco/valmelia/sdk/RaveSettings$RaveSettingValidator;")), JniHandleOwnership.TransferLocalRef, typeof (global::CO.Valmelia.Sdk.RaveSettings.IRaveSettingValidator));
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSettings.RaveSetting']/method[@name='getValidators' and count(parameter)=0]"
			static global::System.Delegate GetGetValidatorsHandler ()
			{
				if (cb_getValidators == null)
					cb_getValidators = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetValidators);
				return cb_getValidators;
			}

			/// <summary>
			/// Entry point from the Java side: it builds a new Java array from the managed
			/// GetValidators result and returns it as a local reference.
			/// </summary>
			static IntPtr n_GetValidators (IntPtr jnienv, IntPtr native__this)
			{
				global::CO.Valmelia.Sdk.RaveSettings.RaveSetting __this = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.RaveSettings.RaveSetting> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.NewArray (__this.GetValidators ());
			}
			#pragma warning restore 0169
        }
    }
}
