/*
 * Wraps an existing Java data-access object so managed code can construct it, read and write its
 * fields, and ask it to delete, refresh or update itself. Constructors build the Java object
 * through CreateInstance, while property accessors go through CallObject and CallVoid, which
 * resolve JNI method IDs on first use and keep them in static fields shared by every instance.
 * Each registered member also has a static n_ callback and a lazily built delegate, so that when a
 * managed subclass overrides a member, Java calls on that object are routed back into the managed
 * override. Strings cross the boundary as JNI local references that are created just before a call
 * and deleted right after it.
 */
using Android.Runtime;
using System;

namespace CO.Valmelia.Sdk.Internal.Dao
{
    /// <summary>
    /// DoNotGenerateAcw stops the build from emitting a Java wrapper class for this type, because
    /// the Java class named here already exists and is only being bound.
    /// </summary>
    [Register(JavaClassName, DoNotGenerateAcw = true)]
    public class Application : Java.Lang.Object, Java.IO.ISerializable
    {
        /// <summary>
        /// Slash-separated JNI class name, used both by the Register attribute and by the FindClass
        /// lookup in class_ref.
        /// </summary>
        const string JavaClassName = "co/valmelia/sdk/internal/dao/Application";
        /// <summary>
        /// JNI descriptor of the eleven-argument Java constructor; the order of the types here must
        /// match the order of the JValue array in the full constructor, or each value lands in the
        /// wrong Java parameter.
        /// </summary>
        const string FullConstructorSignature = "(Ljava/lang/Long;Ljava/lang/String;Ljava/util/Date;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/Integer;Ljava/lang/String;Ljava/lang/Long;)V";
        /// <summary>
        /// Descriptor shared by all string getters: no arguments, returns a java.lang.String.
        /// </summary>
        const string StringGetterSignature = "()Ljava/lang/String;";
        /// <summary>
        /// Descriptor shared by all string setters: one String argument, void result.
        /// </summary>
        const string StringSetterSignature = "(Ljava/lang/String;)V";

        /// <summary>
        /// Cached reference to the Java class, filled on the first read of class_ref and reused
        /// after that.
        /// </summary>
        internal static IntPtr java_class_handle;

        /// <summary>
        /// Constructor method IDs, one per Java constructor signature, resolved by CreateInstance
        /// on first use; they are read only when the instance is exactly Application, not a
        /// subclass.
        /// </summary>
        static IntPtr id_ctor;
        static IntPtr id_ctor_id;
        static IntPtr id_ctor_full;

        internal static IntPtr class_ref
        {
            // Passing java_class_handle by ref lets FindClass store the class on the first call,
            // so later reads return the cached value without another lookup.
            get { return JNIEnv.FindClass(JavaClassName, ref java_class_handle); }
        }

        protected override IntPtr ThresholdClass
        {
            // CallObject and CallVoid call methods nonvirtually on this class when the instance is
            // a managed subclass.
            get { return class_ref; }
        }

        protected override Type ThresholdType
        {
            // Compared against GetType() in CallObject and CallVoid to tell a plain Application
            // from a managed subclass.
            get { return typeof(Application); }
        }

        /// <summary>
        /// Used by the runtime to wrap a Java object that already exists; the handle and its
        /// ownership go straight to the base and no new Java object is created.
        /// </summary>
        protected Application(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        [Register(".ctor", "()V", "")]
        public Application()
            : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // The base was given a zero handle, so this is normally zero; if a handle is already
            // bound, creation is skipped so only one Java object backs this wrapper.
            if (Handle != IntPtr.Zero)
                return;

            // Empty argument array matches the no-argument "()V" constructor.
            CreateInstance(ref id_ctor, "()V", new JValue[0]);
        }

        [Register(".ctor", "(Ljava/lang/Long;)V", "")]
        public Application(Java.Lang.Long id)
            : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            if (Handle != IntPtr.Zero)
                return;

            // The boxed Long is passed as an object reference, matching the Java constructor's
            // Ljava/lang/Long; parameter.
            CreateInstance(ref id_ctor_id, "(Ljava/lang/Long;)V", new JValue[] { new JValue((IJavaObject)id) });
        }

        [Register(".ctor", FullConstructorSignature, "")]
        public Application(Java.Lang.Long id, string name, Java.Util.Date createdAt, string defaultLeaderboardKey, string description, string imageUrl, string facebookObjectId, string twitterHandle, Java.Lang.Integer syncStatus, string uuid, Java.Lang.Long resId)
            : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            if (Handle != IntPtr.Zero)
                return;

            // Each managed string becomes a new JNI local reference, because JNI constructors take
            // Java String objects, not managed strings.
            IntPtr nativeName = JNIEnv.NewString(name);
            IntPtr nativeDefaultLeaderboardKey = JNIEnv.NewString(defaultLeaderboardKey);
            IntPtr nativeDescription = JNIEnv.NewString(description);
            IntPtr nativeImageUrl = JNIEnv.NewString(imageUrl);
            IntPtr nativeFacebookObjectId = JNIEnv.NewString(facebookObjectId);
            IntPtr nativeTwitterHandle = JNIEnv.NewString(twitterHandle);
            IntPtr nativeUuid = JNIEnv.NewString(uuid);
            try
            {
                // Element order follows FullConstructorSignature exactly: id, name, createdAt,
                // defaultLeaderboardKey, description, imageUrl, facebookObjectId, twitterHandle,
                // syncStatus, uuid, resId. Boxed values go in as object references and strings as
                // the local references made above.
                var args = new JValue[]
                {
                    new JValue((IJavaObject)id),
                    new JValue(nativeName),
                    new JValue((IJavaObject)createdAt),
                    new JValue(nativeDefaultLeaderboardKey),
                    new JValue(nativeDescription),
                    new JValue(nativeImageUrl),
                    new JValue(nativeFacebookObjectId),
                    new JValue(nativeTwitterHandle),
                    new JValue((IJavaObject)syncStatus),
                    new JValue(nativeUuid),
                    new JValue((IJavaObject)resId),
                };
                CreateInstance(ref id_ctor_full, FullConstructorSignature, args);
            }
            finally
            {
                // The string local references are released after the constructor runs, whether it
                // returned or threw, so repeated construction does not fill the JNI local
                // reference table.
                JNIEnv.DeleteLocalRef(nativeName);
                JNIEnv.DeleteLocalRef(nativeDefaultLeaderboardKey);
                JNIEnv.DeleteLocalRef(nativeDescription);
                JNIEnv.DeleteLocalRef(nativeImageUrl);
                JNIEnv.DeleteLocalRef(nativeFacebookObjectId);
                JNIEnv.DeleteLocalRef(nativeTwitterHandle);
                JNIEnv.DeleteLocalRef(nativeUuid);
            }
        }

        /// <summary>
        /// Shared by all three constructors: allocates the Java object, binds its handle to this
        /// wrapper, then runs the Java constructor named by the signature.
        /// </summary>
        void CreateInstance(ref IntPtr constructorId, string signature, JValue[] args)
        {
            // A managed subclass must be created from its own type, so the runtime builds an
            // instance of the subclass's Java wrapper and Java calls to overridden members reach
            // the subclass; the cached base constructor ID would build a plain base object
            // instead.
            if (GetType() != typeof(Application))
            {
                SetHandle(JNIEnv.StartCreateInstance(GetType(), signature, args), JniHandleOwnership.TransferLocalRef);
                JNIEnv.FinishCreateInstance(Handle, signature, args);
                return;
            }

            // The ref parameter writes the resolved ID back into the caller's static field, so
            // each constructor signature is looked up once per process.
            if (constructorId == IntPtr.Zero)
                constructorId = JNIEnv.GetMethodID(class_ref, "<init>", signature);

            // The new object's local reference is handed to SetHandle with TransferLocalRef, so
            // the wrapper owns it; FinishCreateInstance then runs the constructor on that
            // allocated object.
            SetHandle(JNIEnv.StartCreateInstance(class_ref, constructorId, args), JniHandleOwnership.TransferLocalRef);
            JNIEnv.FinishCreateInstance(Handle, class_ref, constructorId, args);
        }

        static Application Self(IntPtr jnienv, IntPtr native__this)
        {
            // DoNotTransfer because the this reference belongs to the JNI caller and stays valid
            // only for the callback, so the wrapper must not free it.
            return GetObject<Application>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
        }

        /// <summary>
        /// Calls a no-argument Java method that returns an object and hands back the raw local
        /// reference; callers take ownership of it, as GetJavaObject and GetJavaString do with
        /// TransferLocalRef.
        /// </summary>
        IntPtr CallObject(ref IntPtr methodId, string name, string signature)
        {
            if (methodId == IntPtr.Zero)
                methodId = JNIEnv.GetMethodID(class_ref, name, signature);

            // Exact type: an ordinary virtual call using the cached method ID.
            if (GetType() == ThresholdType)
                return JNIEnv.CallObjectMethod(Handle, methodId);

            // Subclass: a nonvirtual call runs this class's Java implementation instead of
            // dispatching to the Java wrapper's override, which would call back into the managed
            // override and loop. The method ID on this path is looked up on every call, not
            // cached.
            return JNIEnv.CallNonvirtualObjectMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, name, signature));
        }

        /// <summary>
        /// Same dispatch rule as CallObject for void methods; args is a params array, so
        /// zero-argument methods such as delete pass nothing.
        /// </summary>
        void CallVoid(ref IntPtr methodId, string name, string signature, params JValue[] args)
        {
            if (methodId == IntPtr.Zero)
                methodId = JNIEnv.GetMethodID(class_ref, name, signature);

            if (GetType() == ThresholdType)
            {
                JNIEnv.CallVoidMethod(Handle, methodId, args);
                return;
            }

            JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, name, signature), args);
        }

        T GetJavaObject<T>(ref IntPtr methodId, string name, string signature) where T : class, IJavaObject
        {
            // TransferLocalRef lets the returned wrapper take over the local reference from
            // CallObject, so it is not deleted separately.
            return GetObject<T>(CallObject(ref methodId, name, signature), JniHandleOwnership.TransferLocalRef);
        }

        string GetJavaString(ref IntPtr methodId, string name)
        {
            // Converts the returned Java string into a managed string, and TransferLocalRef
            // releases the local reference as part of that conversion.
            return JNIEnv.GetString(CallObject(ref methodId, name, StringGetterSignature), JniHandleOwnership.TransferLocalRef);
        }

        void SetJavaString(ref IntPtr methodId, string name, string value)
        {
            // The local string reference exists only for this one call and is deleted in finally,
            // even if the Java setter throws.
            IntPtr nativeValue = JNIEnv.NewString(value);
            try
            {
                CallVoid(ref methodId, name, StringSetterSignature, new JValue(nativeValue));
            }
            finally
            {
                JNIEnv.DeleteLocalRef(nativeValue);
            }
        }

        // CreatedAt

        static Delegate cb_getCreatedAt;
        /// <summary>
        /// Each property keeps two cached delegates, built by its handler methods, and two cached
        /// method IDs, filled by CallObject or CallVoid.
        /// </summary>
        static Delegate cb_setCreatedAt;
        static IntPtr id_getCreatedAt;
        static IntPtr id_setCreatedAt;

        static Delegate GetGetCreatedAtHandler()
        {
            // The Register attribute on the getter names this method; the runtime calls it to get
            // a callback when Java invokes getCreatedAt on an object backed by a managed subclass,
            // and caching keeps a single delegate.
            if (cb_getCreatedAt == null)
                cb_getCreatedAt = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetCreatedAt));
            return cb_getCreatedAt;
        }

        static IntPtr n_GetCreatedAt(IntPtr jnienv, IntPtr native__this)
        {
            // Reads the managed property, which a subclass may override, and returns a local
            // reference to the Date for the Java caller to own.
            return JNIEnv.ToLocalJniHandle(Self(jnienv, native__this).CreatedAt);
        }

        static Delegate GetSetCreatedAt_Ljava_util_Date_Handler()
        {
            if (cb_setCreatedAt == null)
                cb_setCreatedAt = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetCreatedAt));
            return cb_setCreatedAt;
        }

        static void n_SetCreatedAt(IntPtr jnienv, IntPtr native__this, IntPtr native_createdAt)
        {
            // Wraps the incoming Date without taking ownership, since the argument reference
            // belongs to the Java caller, then assigns it through the managed setter.
            Self(jnienv, native__this).CreatedAt = GetObject<Java.Util.Date>(native_createdAt, JniHandleOwnership.DoNotTransfer);
        }

        public virtual Java.Util.Date CreatedAt
        {
            [Register("getCreatedAt", "()Ljava/util/Date;", "GetGetCreatedAtHandler")]
            get { return GetJavaObject<Java.Util.Date>(ref id_getCreatedAt, "getCreatedAt", "()Ljava/util/Date;"); }
            [Register("setCreatedAt", "(Ljava/util/Date;)V", "GetSetCreatedAt_Ljava_util_Date_Handler")]
            set { CallVoid(ref id_setCreatedAt, "setCreatedAt", "(Ljava/util/Date;)V", new JValue((IJavaObject)value)); }
        }

        // DefaultLeaderboardKey

        static Delegate cb_getDefaultLeaderboardKey;
        /// <summary>
        /// Cached callbacks and IDs for the string property; it uses the shared string helpers and
        /// descriptors.
        /// </summary>
        static Delegate cb_setDefaultLeaderboardKey;
        static IntPtr id_getDefaultLeaderboardKey;
        static IntPtr id_setDefaultLeaderboardKey;

        static Delegate GetGetDefaultLeaderboardKeyHandler()
        {
            if (cb_getDefaultLeaderboardKey == null)
                cb_getDefaultLeaderboardKey = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetDefaultLeaderboardKey));
            return cb_getDefaultLeaderboardKey;
        }

        static IntPtr n_GetDefaultLeaderboardKey(IntPtr jnienv, IntPtr native__this)
        {
            // String callbacks build a new Java string from the managed value, where object-typed
            // properties such as CreatedAt use ToLocalJniHandle instead.
            return JNIEnv.NewString(Self(jnienv, native__this).DefaultLeaderboardKey);
        }

        static Delegate GetSetDefaultLeaderboardKey_Ljava_lang_String_Handler()
        {
            if (cb_setDefaultLeaderboardKey == null)
                cb_setDefaultLeaderboardKey = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetDefaultLeaderboardKey));
            return cb_setDefaultLeaderboardKey;
        }

        static void n_SetDefaultLeaderboardKey(IntPtr jnienv, IntPtr native__this, IntPtr native_defaultLeaderboardKey)
        {
            // The Java string is copied into a managed string; DoNotTransfer leaves the caller's
            // reference alone.
            Self(jnienv, native__this).DefaultLeaderboardKey = JNIEnv.GetString(native_defaultLeaderboardKey, JniHandleOwnership.DoNotTransfer);
        }

        public virtual string DefaultLeaderboardKey
        {
            [Register("getDefaultLeaderboardKey", StringGetterSignature, "GetGetDefaultLeaderboardKeyHandler")]
            get { return GetJavaString(ref id_getDefaultLeaderboardKey, "getDefaultLeaderboardKey"); }
            [Register("setDefaultLeaderboardKey", StringSetterSignature, "GetSetDefaultLeaderboardKey_Ljava_lang_String_Handler")]
            set { SetJavaString(ref id_setDefaultLeaderboardKey, "setDefaultLeaderboardKey", value); }
        }

        // Description

        static Delegate cb_getDescription;
        static Delegate cb_setDescription;
        static IntPtr id_getDescription;
        static IntPtr id_setDescription;

        static Delegate GetGetDescriptionHandler()
        {
            if (cb_getDescription == null)
                cb_getDescription = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetDescription));
            return cb_getDescription;
        }

        static IntPtr n_GetDescription(IntPtr jnienv, IntPtr native__this)
        {
            // Same pattern as the other string getters: the managed value, possibly overridden,
            // becomes a new local Java string.
            return JNIEnv.NewString(Self(jnienv, native__this).Description);
        }

        static Delegate GetSetDescription_Ljava_lang_String_Handler()
        {
            if (cb_setDescription == null)
                cb_setDescription = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetDescription));
            return cb_setDescription;
        }

        static void n_SetDescription(IntPtr jnienv, IntPtr native__this, IntPtr native_description)
        {
            // Assigning through the managed property means an override of Description in a
            // subclass receives the value.
            Self(jnienv, native__this).Description = JNIEnv.GetString(native_description, JniHandleOwnership.DoNotTransfer);
        }

        public virtual string Description
        {
            [Register("getDescription", StringGetterSignature, "GetGetDescriptionHandler")]
            get { return GetJavaString(ref id_getDescription, "getDescription"); }
            [Register("setDescription", StringSetterSignature, "GetSetDescription_Ljava_lang_String_Handler")]
            set { SetJavaString(ref id_setDescription, "setDescription", value); }
        }

        // FacebookObjectId

        static Delegate cb_getFacebookObjectId;
        static Delegate cb_setFacebookObjectId;
        static IntPtr id_getFacebookObjectId;
        static IntPtr id_setFacebookObjectId;

        static Delegate GetGetFacebookObjectIdHandler()
        {
            if (cb_getFacebookObjectId == null)
                cb_getFacebookObjectId = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetFacebookObjectId));
            return cb_getFacebookObjectId;
        }

        static IntPtr n_GetFacebookObjectId(IntPtr jnienv, IntPtr native__this)
        {
            // Returns a fresh Java string for each call from Java.
            return JNIEnv.NewString(Self(jnienv, native__this).FacebookObjectId);
        }

        static Delegate GetSetFacebookObjectId_Ljava_lang_String_Handler()
        {
            if (cb_setFacebookObjectId == null)
                cb_setFacebookObjectId = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetFacebookObjectId));
            return cb_setFacebookObjectId;
        }

        static void n_SetFacebookObjectId(IntPtr jnienv, IntPtr native__this, IntPtr native_facebookObjectId)
        {
            // Copies the argument into managed memory before assigning, so the value stays usable
            // after the callback returns.
            Self(jnienv, native__this).FacebookObjectId = JNIEnv.GetString(native_facebookObjectId, JniHandleOwnership.DoNotTransfer);
        }

        public virtual string FacebookObjectId
        {
            [Register("getFacebookObjectId", StringGetterSignature, "GetGetFacebookObjectIdHandler")]
            get { return GetJavaString(ref id_getFacebookObjectId, "getFacebookObjectId"); }
            [Register("setFacebookObjectId", StringSetterSignature, "GetSetFacebookObjectId_Ljava_lang_String_Handler")]
            set { SetJavaString(ref id_setFacebookObjectId, "setFacebookObjectId", value); }
        }

        // Id

        static Delegate cb_getId;
        /// <summary>
        /// Id is a boxed Long, so it uses the object-reference path rather than the string helpers.
        /// </summary>
        static Delegate cb_setId;
        static IntPtr id_getId;
        static IntPtr id_setId;

        static Delegate GetGetIdHandler()
        {
            if (cb_getId == null)
                cb_getId = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetId));
            return cb_getId;
        }

        static IntPtr n_GetId(IntPtr jnienv, IntPtr native__this)
        {
            // Returns a local reference to the boxed Long from the possibly overridden managed
            // getter.
            return JNIEnv.ToLocalJniHandle(Self(jnienv, native__this).Id);
        }

        static Delegate GetSetId_Ljava_lang_Long_Handler()
        {
            if (cb_setId == null)
                cb_setId = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetId));
            return cb_setId;
        }

        static void n_SetId(IntPtr jnienv, IntPtr native__this, IntPtr native_id)
        {
            // Wraps the incoming Long without owning its reference, then routes it through the
            // managed setter.
            Self(jnienv, native__this).Id = GetObject<Java.Lang.Long>(native_id, JniHandleOwnership.DoNotTransfer);
        }

        public virtual Java.Lang.Long Id
        {
            [Register("getId", "()Ljava/lang/Long;", "GetGetIdHandler")]
            get { return GetJavaObject<Java.Lang.Long>(ref id_getId, "getId", "()Ljava/lang/Long;"); }
            [Register("setId", "(Ljava/lang/Long;)V", "GetSetId_Ljava_lang_Long_Handler")]
            set { CallVoid(ref id_setId, "setId", "(Ljava/lang/Long;)V", new JValue((IJavaObject)value)); }
        }

        // ImageUrl

        static Delegate cb_getImageUrl;
        /// <summary>
        /// ResId follows the same boxed-Long pattern as Id with its own cached IDs and delegates.
        /// </summary>
        static Delegate cb_setImageUrl;
        static IntPtr id_getImageUrl;
        static IntPtr id_setImageUrl;

        static Delegate GetGetImageUrlHandler()
        {
            if (cb_getImageUrl == null)
                cb_getImageUrl = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetImageUrl));
            return cb_getImageUrl;
        }

        static IntPtr n_GetImageUrl(IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.NewString(Self(jnienv, native__this).ImageUrl);
        }

        static Delegate GetSetImageUrl_Ljava_lang_String_Handler()
        {
            if (cb_setImageUrl == null)
                cb_setImageUrl = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetImageUrl));
            return cb_setImageUrl;
        }

        static void n_SetImageUrl(IntPtr jnienv, IntPtr native__this, IntPtr native_imageUrl)
        {
            Self(jnienv, native__this).ImageUrl = JNIEnv.GetString(native_imageUrl, JniHandleOwnership.DoNotTransfer);
        }

        public virtual string ImageUrl
        {
            [Register("getImageUrl", StringGetterSignature, "GetGetImageUrlHandler")]
            get { return GetJavaString(ref id_getImageUrl, "getImageUrl"); }
            [Register("setImageUrl", StringSetterSignature, "GetSetImageUrl_Ljava_lang_String_Handler")]
            set { SetJavaString(ref id_setImageUrl, "setImageUrl", value); }
        }

        // Name

        static Delegate cb_getName;
        static Delegate cb_setName;
        static IntPtr id_getName;
        static IntPtr id_setName;

        static Delegate GetGetNameHandler()
        {
            if (cb_getName == null)
                cb_getName = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetName));
            return cb_getName;
        }

        static IntPtr n_GetName(IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.NewString(Self(jnienv, native__this).Name);
        }

        static Delegate GetSetName_Ljava_lang_String_Handler()
        {
            if (cb_setName == null)
                cb_setName = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetName));
            return cb_setName;
        }

        static void n_SetName(IntPtr jnienv, IntPtr native__this, IntPtr native_name)
        {
            Self(jnienv, native__this).Name = JNIEnv.GetString(native_name, JniHandleOwnership.DoNotTransfer);
        }

        public virtual string Name
        {
            [Register("getName", StringGetterSignature, "GetGetNameHandler")]
            get { return GetJavaString(ref id_getName, "getName"); }
            [Register("setName", StringSetterSignature, "GetSetName_Ljava_lang_String_Handler")]
            set { SetJavaString(ref id_setName, "setName", value); }
        }

        // ResId

        static Delegate cb_getResId;
        static Delegate cb_setResId;
        static IntPtr id_getResId;
        static IntPtr id_setResId;

        static Delegate GetGetResIdHandler()
        {
            if (cb_getResId == null)
                cb_getResId = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetResId));
            return cb_getResId;
        }

        static IntPtr n_GetResId(IntPtr jnienv, IntPtr native__this)
        {
            // Hands Java a local reference to the boxed Long held by the managed property.
            return JNIEnv.ToLocalJniHandle(Self(jnienv, native__this).ResId);
        }

        static Delegate GetSetResId_Ljava_lang_Long_Handler()
        {
            if (cb_setResId == null)
                cb_setResId = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetResId));
            return cb_setResId;
        }

        static void n_SetResId(IntPtr jnienv, IntPtr native__this, IntPtr native_resId)
        {
            // The argument is wrapped as Java.Lang.Long without taking ownership before
            // assignment.
            Self(jnienv, native__this).ResId = GetObject<Java.Lang.Long>(native_resId, JniHandleOwnership.DoNotTransfer);
        }

        public virtual Java.Lang.Long ResId
        {
            [Register("getResId", "()Ljava/lang/Long;", "GetGetResIdHandler")]
            get { return GetJavaObject<Java.Lang.Long>(ref id_getResId, "getResId", "()Ljava/lang/Long;"); }
            [Register("setResId", "(Ljava/lang/Long;)V", "GetSetResId_Ljava_lang_Long_Handler")]
            set { CallVoid(ref id_setResId, "setResId", "(Ljava/lang/Long;)V", new JValue((IJavaObject)value)); }
        }

        // Resources

        static Delegate cb_getResources;
        /// <summary>
        /// Resources is an object-typed property whose Java type is the Resources class in the same
        /// package.
        /// </summary>
        static Delegate cb_setResources;
        static IntPtr id_getResources;
        static IntPtr id_setResources;

        static Delegate GetGetResourcesHandler()
        {
            if (cb_getResources == null)
                cb_getResources = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetResources));
            return cb_getResources;
        }

        static IntPtr n_GetResources(IntPtr jnienv, IntPtr native__this)
        {
            // Converts the managed Resources wrapper back to a local reference for the Java
            // caller.
            return JNIEnv.ToLocalJniHandle(Self(jnienv, native__this).Resources);
        }

        static Delegate GetSetResources_Lco_valmelia_sdk_internal_dao_Resources_Handler()
        {
            if (cb_setResources == null)
                cb_setResources = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetResources));
            return cb_setResources;
        }

        static void n_SetResources(IntPtr jnienv, IntPtr native__this, IntPtr native_resources)
        {
            // Wraps the incoming reference as the Resources binding type; DoNotTransfer leaves the
            // reference with Java.
            Self(jnienv, native__this).Resources = GetObject<Resources>(native_resources, JniHandleOwnership.DoNotTransfer);
        }

        public virtual Resources Resources
        {
            [Register("getResources", "()Lco/valmelia/sdk/internal/dao/Resources;", "GetGetResourcesHandler")]
            get { return GetJavaObject<Resources>(ref id_getResources, "getResources", "()Lco/valmelia/sdk/internal/dao/Resources;"); }
            [Register("setResources", "(Lco/valmelia/sdk/internal/dao/Resources;)V", "GetSetResources_Lco_valmelia_sdk_internal_dao_Resources_Handler")]
            set { CallVoid(ref id_setResources, "setResources", "(Lco/valmelia/sdk/internal/dao/Resources;)V", new JValue((IJavaObject)value)); }
        }

        // SyncStatus

        static Delegate cb_getSyncStatus;
        /// <summary>
        /// SyncStatus is a boxed Integer, handled like the Long properties but with Integer
        /// descriptors.
        /// </summary>
        static Delegate cb_setSyncStatus;
        static IntPtr id_getSyncStatus;
        static IntPtr id_setSyncStatus;

        static Delegate GetGetSyncStatusHandler()
        {
            if (cb_getSyncStatus == null)
                cb_getSyncStatus = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetSyncStatus));
            return cb_getSyncStatus;
        }

        static IntPtr n_GetSyncStatus(IntPtr jnienv, IntPtr native__this)
        {
            // Returns a local reference to the boxed Integer from the managed getter.
            return JNIEnv.ToLocalJniHandle(Self(jnienv, native__this).SyncStatus);
        }

        static Delegate GetSetSyncStatus_Ljava_lang_Integer_Handler()
        {
            if (cb_setSyncStatus == null)
                cb_setSyncStatus = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetSyncStatus));
            return cb_setSyncStatus;
        }

        static void n_SetSyncStatus(IntPtr jnienv, IntPtr native__this, IntPtr native_syncStatus)
        {
            // Wraps the Integer argument without owning it and assigns through the managed setter.
            Self(jnienv, native__this).SyncStatus = GetObject<Java.Lang.Integer>(native_syncStatus, JniHandleOwnership.DoNotTransfer);
        }

        public virtual Java.Lang.Integer SyncStatus
        {
            [Register("getSyncStatus", "()Ljava/lang/Integer;", "GetGetSyncStatusHandler")]
            get { return GetJavaObject<Java.Lang.Integer>(ref id_getSyncStatus, "getSyncStatus", "()Ljava/lang/Integer;"); }
            [Register("setSyncStatus", "(Ljava/lang/Integer;)V", "GetSetSyncStatus_Ljava_lang_Integer_Handler")]
            set { CallVoid(ref id_setSyncStatus, "setSyncStatus", "(Ljava/lang/Integer;)V", new JValue((IJavaObject)value)); }
        }

        // TwitterHandle

        static Delegate cb_getTwitterHandle;
        /// <summary>
        /// TwitterHandle follows the string pattern with its own cached IDs and delegates.
        /// </summary>
        static Delegate cb_setTwitterHandle;
        static IntPtr id_getTwitterHandle;
        static IntPtr id_setTwitterHandle;

        static Delegate GetGetTwitterHandleHandler()
        {
            if (cb_getTwitterHandle == null)
                cb_getTwitterHandle = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetTwitterHandle));
            return cb_getTwitterHandle;
        }

        static IntPtr n_GetTwitterHandle(IntPtr jnienv, IntPtr native__this)
        {
            // Returns a new local Java string made from the managed value.
            return JNIEnv.NewString(Self(jnienv, native__this).TwitterHandle);
        }

        static Delegate GetSetTwitterHandle_Ljava_lang_String_Handler()
        {
            if (cb_setTwitterHandle == null)
                cb_setTwitterHandle = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetTwitterHandle));
            return cb_setTwitterHandle;
        }

        static void n_SetTwitterHandle(IntPtr jnienv, IntPtr native__this, IntPtr native_twitterHandle)
        {
            // Copies the argument string and leaves the caller's reference in place.
            Self(jnienv, native__this).TwitterHandle = JNIEnv.GetString(native_twitterHandle, JniHandleOwnership.DoNotTransfer);
        }

        public virtual string TwitterHandle
        {
            [Register("getTwitterHandle", StringGetterSignature, "GetGetTwitterHandleHandler")]
            get { return GetJavaString(ref id_getTwitterHandle, "getTwitterHandle"); }
            [Register("setTwitterHandle", StringSetterSignature, "GetSetTwitterHandle_Ljava_lang_String_Handler")]
            set { SetJavaString(ref id_setTwitterHandle, "setTwitterHandle", value); }
        }

        // Uuid

        static Delegate cb_getUuid;
        /// <summary>
        /// Uuid follows the same string pattern; its callbacks and method IDs are separate from the
        /// other properties.
        /// </summary>
        static Delegate cb_setUuid;
        static IntPtr id_getUuid;
        static IntPtr id_setUuid;

        static Delegate GetGetUuidHandler()
        {
            if (cb_getUuid == null)
                cb_getUuid = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetUuid));
            return cb_getUuid;
        }

        static IntPtr n_GetUuid(IntPtr jnienv, IntPtr native__this)
        {
            // Builds a new Java string from the managed Uuid for the Java caller.
            return JNIEnv.NewString(Self(jnienv, native__this).Uuid);
        }

        static Delegate GetSetUuid_Ljava_lang_String_Handler()
        {
            if (cb_setUuid == null)
                cb_setUuid = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetUuid));
            return cb_setUuid;
        }

        static void n_SetUuid(IntPtr jnienv, IntPtr native__this, IntPtr native_uuid)
        {
            // The incoming string is copied before assignment; DoNotTransfer keeps the reference
            // with Java.
            Self(jnienv, native__this).Uuid = JNIEnv.GetString(native_uuid, JniHandleOwnership.DoNotTransfer);
        }

        public virtual string Uuid
        {
            [Register("getUuid", StringGetterSignature, "GetGetUuidHandler")]
            get { return GetJavaString(ref id_getUuid, "getUuid"); }
            [Register("setUuid", StringSetterSignature, "GetSetUuid_Ljava_lang_String_Handler")]
            set { SetJavaString(ref id_setUuid, "setUuid", value); }
        }

        // Delete

        static Delegate cb_delete;
        /// <summary>
        /// Cached callback and method ID for the no-argument delete method.
        /// </summary>
        static IntPtr id_delete;

        static Delegate GetDeleteHandler()
        {
            // Delete takes only the environment and this and returns nothing, so its callback has
            // no argument or result to marshal.
            if (cb_delete == null)
                cb_delete = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_V(n_Delete));
            return cb_delete;
        }

        static void n_Delete(IntPtr jnienv, IntPtr native__this)
        {
            // Calls the virtual Delete, so a subclass override runs when Java calls delete on that
            // object.
            Self(jnienv, native__this).Delete();
        }

        [Register("delete", "()V", "GetDeleteHandler")]
        public virtual void Delete()
        {
            // No arguments; CallVoid chooses a virtual or nonvirtual call depending on the runtime
            // type.
            CallVoid(ref id_delete, "delete", "()V");
        }

        // Refresh

        static Delegate cb_refresh;
        /// <summary>
        /// Cached callback and method ID for refresh, resolved on first use.
        /// </summary>
        static IntPtr id_refresh;

        static Delegate GetRefreshHandler()
        {
            if (cb_refresh == null)
                cb_refresh = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_V(n_Refresh));
            return cb_refresh;
        }

        static void n_Refresh(IntPtr jnienv, IntPtr native__this)
        {
            // Routes Java's refresh call to the managed Refresh, which a subclass may override.
            Self(jnienv, native__this).Refresh();
        }

        [Register("refresh", "()V", "GetRefreshHandler")]
        public virtual void Refresh()
        {
            // Invokes the Java refresh method with no arguments through the shared dispatch.
            CallVoid(ref id_refresh, "refresh", "()V");
        }

        // Update

        static Delegate cb_update;
        /// <summary>
        /// Cached callback and method ID for update, resolved on first use.
        /// </summary>
        static IntPtr id_update;

        static Delegate GetUpdateHandler()
        {
            if (cb_update == null)
                cb_update = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_V(n_Update));
            return cb_update;
        }

        static void n_Update(IntPtr jnienv, IntPtr native__this)
        {
            // Routes Java's update call to the managed Update, so an override takes effect.
            Self(jnienv, native__this).Update();
        }

        [Register("update", "()V", "GetUpdateHandler")]
        public virtual void Update()
        {
            // Invokes the Java update method with no arguments; like the other void calls, the
            // method ID is cached after the first call on a plain instance.
            CallVoid(ref id_update, "update", "()V");
        }
    }
}
