/*
 * Exposes a Java reporting object to C# through JNI. Each managed member looks up and caches the
 * matching Java method ID, turns its arguments into JNI values, and invokes the Java method on the
 * wrapped handle. For managed subclasses that override a virtual member, control runs the other
 * way: Java calls a registered native callback (the n_ methods), which wraps the Java receiver and
 * arguments as managed objects and calls the override. The shared state is a set of static caches
 * (the class reference, the method IDs and the callback delegates), each filled lazily on first
 * use and reused after. Instances come from SharedInstance or from the runtime wrapping an
 * existing Java handle, since the only constructor takes a raw handle.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;

namespace Com.Dalrivel.Belvadex.Bfgreporting
{
  // Metadata.xml XPath class reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/class[@name='bfgGameReporting']"
  [global::Android.Runtime.Register ("com/dalrivel/belvadex/bfgreporting/bfgGameReporting", DoNotGenerateAcw=true)]
  public class BfgGameReporting : global::Java.Lang.Object
  {
    /// <summary>
    /// Holds the JNI class reference that FindClass fills on the first lookup. It starts as zero,
    /// and once it is set, later class_ref reads skip the lookup.
    /// </summary>
    internal static IntPtr java_class_handle;
    /// <summary>
    /// Every method-ID lookup and every static call in this class goes through this reference. The
    /// Java class must therefore be loadable by the time any member is first used.
    /// </summary>
    internal static IntPtr class_ref {
      get {
        return JNIEnv.FindClass ("com/dalrivel/belvadex/bfgreporting/bfgGameReporting", ref java_class_handle);
      }
    }

    /// <summary>
    /// The class that non-virtual calls target when the managed object is a subclass. Each call
    /// compares the instance against ThresholdType to decide whether it needs that path.
    /// </summary>
    protected override IntPtr ThresholdClass {
      get { return class_ref; }
    }

    /// <summary>
    /// When the runtime type equals this, the object is a plain wrapper and calls may dispatch
    /// virtually in Java. Any managed subclass fails the equality test and takes the non-virtual
    /// path instead.
    /// </summary>
    protected override global::System.Type ThresholdType {
      get { return typeof (BfgGameReporting); }
    }

    /// <summary>
    /// Used by the runtime to wrap a Java object that already exists. The transfer argument says
    /// whether this wrapper takes over the passed reference or leaves it with the caller. Being
    /// protected, it is reached by subclasses and by the runtime, not by ordinary callers.
    /// </summary>
    protected BfgGameReporting (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)  {}

    /// <summary>
    /// Cached delegate for the Java-to-managed getter callback. It stays null until its handler
    /// method first runs.
    /// </summary>
    static Delegate cb_getLastLevelPlayed;
#pragma warning disable 0169
    /// <summary>
    /// Named as the connector in the Register attribute on the LastLevelPlayed getter. The runtime
    /// calls it when a managed subclass overriding that getter is registered with Java. The
    /// delegate is built once and the same instance is returned afterward, and the static field
    /// keeps it reachable while native code may call it.
    /// </summary>
    static Delegate GetGetLastLevelPlayedHandler ()
    {
      if (cb_getLastLevelPlayed == null)
        cb_getLastLevelPlayed = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetLastLevelPlayed);
      return cb_getLastLevelPlayed;
    }

    /// <summary>
    /// Runs when Java calls getLastLevelPlayed on an object whose managed type overrides
    /// LastLevelPlayed. The jnienv and native__this arguments are the JNI environment and the Java
    /// receiver for that call.
    /// </summary>
    static IntPtr n_GetLastLevelPlayed (IntPtr jnienv, IntPtr native__this)
    {
      // Uses DoNotTransfer because the receiver reference belongs to the JNI call frame, so the
      // wrapper must not release it. GetObject yields the managed peer of that Java object.
      Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting __this = global::Java.Lang.Object.GetObject<Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
      // The managed string becomes a new Java string, handed back as the return value of the Java
      // call.
      return JNIEnv.NewString (__this.LastLevelPlayed);
    }
#pragma warning restore 0169

    /// <summary>
    /// Delegate cache for the setter callback, filled by the handler below on the first request.
    /// </summary>
    static Delegate cb_setLastLevelPlayed_Ljava_lang_String_;
#pragma warning disable 0169
    /// <summary>
    /// Connector for the LastLevelPlayed setter. The Action takes the environment, the receiver and
    /// the string argument and returns nothing, which matches the (Ljava/lang/String;)V signature.
    /// </summary>
    static Delegate GetSetLastLevelPlayed_Ljava_lang_String_Handler ()
    {
      if (cb_setLastLevelPlayed_Ljava_lang_String_ == null)
        cb_setLastLevelPlayed_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetLastLevelPlayed_Ljava_lang_String_);
      return cb_setLastLevelPlayed_Ljava_lang_String_;
    }

    /// <summary>
    /// Reverse path for setLastLevelPlayed: the Java call lands here and is forwarded to the
    /// managed setter, which for a subclass is its override.
    /// </summary>
    static void n_SetLastLevelPlayed_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
    {
      Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting __this = global::Java.Lang.Object.GetObject<Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
      // Converts the incoming Java string to a managed string without taking ownership of
      // native_p0, which the caller's frame still owns.
      string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
      // Assigning the property goes through the virtual setter, so an override sees the value Java
      // passed.
      __this.LastLevelPlayed = p0;
    }
#pragma warning restore 0169

    /// <summary>
    /// Method ID for getLastLevelPlayed. It is looked up against class_ref on the first get and is
    /// zero until then.
    /// </summary>
    static IntPtr id_getLastLevelPlayed;
    /// <summary>
    /// Setter method ID, cached in a separate field because its signature (Ljava/lang/String;)V
    /// differs from the getter's.
    /// </summary>
    static IntPtr id_setLastLevelPlayed_Ljava_lang_String_;
    /// <summary>
    /// Virtual, so a subclass may override either accessor. The Register attribute on each accessor
    /// ties it to its Java method name, its JNI signature and its connector.
    /// </summary>
    public virtual unsafe string LastLevelPlayed {
      // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/class[@name='bfgGameReporting']/method[@name='getLastLevelPlayed' and count(parameter)=0]"
      [Register ("getLastLevelPlayed", "()Ljava/lang/String;", "GetGetLastLevelPlayedHandler")]
      get {
        // Lazy lookup: only the first call pays for GetMethodID. Later calls reuse the cached ID.
        if (id_getLastLevelPlayed == IntPtr.Zero)
          id_getLastLevelPlayed = JNIEnv.GetMethodID (class_ref, "getLastLevelPlayed", "()Ljava/lang/String;");

        // A plain wrapper dispatches virtually, so the Java object's own implementation of
        // getLastLevelPlayed runs. A managed subclass instead calls the base Java implementation
        // non-virtually. A virtual call there would reach the managed override through the
        // callback, and an override that calls base would loop back into itself. TransferLocalRef
        // lets GetString free the returned local reference after it copies the text.
        if (GetType () == ThresholdType)
          return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getLastLevelPlayed), JniHandleOwnership.TransferLocalRef);
        else
          return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getLastLevelPlayed", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
      }
      // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/class[@name='bfgGameReporting']/method[@name='setLastLevelPlayed' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
      [Register ("setLastLevelPlayed", "(Ljava/lang/String;)V", "GetSetLastLevelPlayed_Ljava_lang_String_Handler")]
      set {
        // Uses the same lazy caching as the getter, but into its own field. The non-virtual branch
        // below looks up its ID afresh on every call instead of caching it.
        if (id_setLastLevelPlayed_Ljava_lang_String_ == IntPtr.Zero)
          id_setLastLevelPlayed_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setLastLevelPlayed", "(Ljava/lang/String;)V");
        // Creates a Java string as a local reference that must be freed. The try/finally below
        // frees it even when the Java call throws.
        IntPtr native_value = JNIEnv.NewString (value);
        try {
          // One JValue per Java parameter. The stackalloc keeps the array on the stack, so nothing
          // needs pinning and the array is gone when the setter returns.
          JValue* __args = stackalloc JValue [1];
          __args [0] = new JValue (native_value);
          // Makes the same virtual or non-virtual choice as the getter, based on whether the
          // object's managed type is exactly BfgGameReporting.
          if (GetType () == ThresholdType)
            JNIEnv.CallVoidMethod  (Handle, id_setLastLevelPlayed_Ljava_lang_String_, __args);
          else
            JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setLastLevelPlayed", "(Ljava/lang/String;)V"), __args);
        } finally {
          // Frees the argument string. Without this delete, each call would leave one more local
          // reference alive on the current thread.
          JNIEnv.DeleteLocalRef (native_value);
        }
      }
    }

    /// <summary>
    /// Delegate cache for the getPlayerSpend callback.
    /// </summary>
    static Delegate cb_getPlayerSpend;
#pragma warning disable 0169
    /// <summary>
    /// Connector for PlayerSpend. The Func returns IntPtr because the Java method returns an object
    /// reference (a boxed Float), not a primitive.
    /// </summary>
    static Delegate GetGetPlayerSpendHandler ()
    {
      if (cb_getPlayerSpend == null)
        cb_getPlayerSpend = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetPlayerSpend);
      return cb_getPlayerSpend;
    }

    /// <summary>
    /// Called from Java when a managed subclass overrides PlayerSpend. It hands back the override's
    /// Float as a Java reference.
    /// </summary>
    static IntPtr n_GetPlayerSpend (IntPtr jnienv, IntPtr native__this)
    {
      Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting __this = global::Java.Lang.Object.GetObject<Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
      // ToLocalJniHandle makes a local reference to the Float's Java object so it can be returned
      // across JNI.
      return JNIEnv.ToLocalJniHandle (__this.PlayerSpend);
    }
#pragma warning restore 0169

    /// <summary>
    /// Getter ID only: PlayerSpend has no property setter here, and the value is written through
    /// SetPlayerSpend, which takes a primitive float.
    /// </summary>
    static IntPtr id_getPlayerSpend;
    /// <summary>
    /// Returns the Java Float wrapper type rather than a C# float, so callers unwrap it themselves,
    /// for example with FloatValue().
    /// </summary>
    public virtual global::Java.Lang.Float PlayerSpend {
      // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/class[@name='bfgGameReporting']/method[@name='getPlayerSpend' and count(parameter)=0]"
      [Register ("getPlayerSpend", "()Ljava/lang/Float;", "GetGetPlayerSpendHandler")]
      get {
        // The first use fills the cached ID. The signature ()Ljava/lang/Float; means no arguments
        // and an object return.
        if (id_getPlayerSpend == IntPtr.Zero)
          id_getPlayerSpend = JNIEnv.GetMethodID (class_ref, "getPlayerSpend", "()Ljava/lang/Float;");

        // GetObject wraps the returned reference as a managed Float. With TransferLocalRef it
        // takes ownership of that reference, so no explicit DeleteLocalRef follows.
        if (GetType () == ThresholdType)
          return global::Java.Lang.Object.GetObject<global::Java.Lang.Float> (JNIEnv.CallObjectMethod  (Handle, id_getPlayerSpend), JniHandleOwnership.TransferLocalRef);
        else
          return global::Java.Lang.Object.GetObject<global::Java.Lang.Float> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getPlayerSpend", "()Ljava/lang/Float;")), JniHandleOwnership.TransferLocalRef);
      }
    }

    /// <summary>
    /// Cached method ID for getPurchaseLocation.
    /// </summary>
    static IntPtr id_getPurchaseLocation;
    /// <summary>
    /// Not virtual, so no subclass can override it and no GetType check is needed. The call always
    /// dispatches virtually on the Java object.
    /// </summary>
    public string PurchaseLocation {
      // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/class[@name='bfgGameReporting']/method[@name='getPurchaseLocation' and count(parameter)=0]"
      [Register ("getPurchaseLocation", "()Ljava/lang/String;", "GetGetPurchaseLocationHandler")]
      get {
        if (id_getPurchaseLocation == IntPtr.Zero)
          id_getPurchaseLocation = JNIEnv.GetMethodID (class_ref, "getPurchaseLocation", "()Ljava/lang/String;");

        // Single path: invoke the method, copy the returned Java string, then release its local
        // reference through TransferLocalRef.
        return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getPurchaseLocation), JniHandleOwnership.TransferLocalRef);
      }
    }

    /// <summary>
    /// Delegate cache for the logAchievementEarned callback, used by subclasses that override
    /// LogAchievementEarned.
    /// </summary>
    static Delegate cb_logAchievementEarned_Ljava_lang_String_;
#pragma warning disable 0169
    /// <summary>
    /// Connector named in the Register attribute below. It follows the same build-once pattern as
    /// the other handlers.
    /// </summary>
    static Delegate GetLogAchievementEarned_Ljava_lang_String_Handler ()
    {
      if (cb_logAchievementEarned_Ljava_lang_String_ == null)
        cb_logAchievementEarned_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_LogAchievementEarned_Ljava_lang_String_);
      return cb_logAchievementEarned_Ljava_lang_String_;
    }

    /// <summary>
    /// Forwards Java's logAchievementEarned call to the managed virtual, converting the Java string
    /// to a managed one first.
    /// </summary>
    static void n_LogAchievementEarned_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
    {
      Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting __this = global::Java.Lang.Object.GetObject<Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
      string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
      __this.LogAchievementEarned (p0);
    }
#pragma warning restore 0169

    /// <summary>
    /// Method ID for logAchievementEarned, zero until the first call.
    /// </summary>
    static IntPtr id_logAchievementEarned_Ljava_lang_String_;
    // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/class[@name='bfgGameReporting']/method[@name='logAchievementEarned' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
    [Register ("logAchievementEarned", "(Ljava/lang/String;)V", "GetLogAchievementEarned_Ljava_lang_String_Handler")]
    public virtual unsafe void LogAchievementEarned (string p0)
    {
      // The ID is resolved against class_ref, the Java class itself, so it names the base method
      // whatever subclass the instance belongs to.
      if (id_logAchievementEarned_Ljava_lang_String_ == IntPtr.Zero)
        id_logAchievementEarned_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "logAchievementEarned", "(Ljava/lang/String;)V");
      // Local reference for the argument string, freed in the finally block.
      IntPtr native_p0 = JNIEnv.NewString (p0);
      try {
        JValue* __args = stackalloc JValue [1];
        __args [0] = new JValue (native_p0);
        // A managed subclass takes the non-virtual path, so the Java base method runs instead of
        // bouncing back through the n_ callback.
        if (GetType () == ThresholdType)
          JNIEnv.CallVoidMethod  (Handle, id_logAchievementEarned_Ljava_lang_String_, __args);
        else
          JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "logAchievementEarned", "(Ljava/lang/String;)V"), __args);
      } finally {
        // Runs whether or not the Java call throws, so the local reference never outlives this
        // call.
        JNIEnv.DeleteLocalRef (native_p0);
      }
    }

    /// <summary>
    /// Delegate cache for the seven-argument logCustomEvent callback. The long name spells out the
    /// full Java signature, which keeps overloads from sharing a field.
    /// </summary>
    static Delegate cb_logCustomEvent_Ljava_lang_String_Ljava_lang_Integer_Ljava_lang_Integer_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_util_Hashtable_;
#pragma warning disable 0169
    /// <summary>
    /// The Func takes nine IntPtr inputs (the environment, the receiver and the seven arguments)
    /// and returns a bool, which becomes the Java boolean result.
    /// </summary>
    static Delegate GetLogCustomEvent_Ljava_lang_String_Ljava_lang_Integer_Ljava_lang_Integer_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_util_Hashtable_Handler ()
    {
      if (cb_logCustomEvent_Ljava_lang_String_Ljava_lang_Integer_Ljava_lang_Integer_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_util_Hashtable_ == null)
        cb_logCustomEvent_Ljava_lang_String_Ljava_lang_Integer_Ljava_lang_Integer_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_util_Hashtable_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, bool>) n_LogCustomEvent_Ljava_lang_String_Ljava_lang_Integer_Ljava_lang_Integer_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_util_Hashtable_);
      return cb_logCustomEvent_Ljava_lang_String_Ljava_lang_Integer_Ljava_lang_Integer_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_util_Hashtable_;
    }

    /// <summary>
    /// Java's logCustomEvent call arrives here with all seven arguments as raw references. Each one
    /// is wrapped or converted without taking ownership before the managed virtual runs.
    /// </summary>
    static bool n_LogCustomEvent_Ljava_lang_String_Ljava_lang_Integer_Ljava_lang_Integer_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_util_Hashtable_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2, IntPtr native_p3, IntPtr native_p4, IntPtr native_p5, IntPtr native_p6)
    {
      Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting __this = global::Java.Lang.Object.GetObject<Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
      string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
      // The two Integer arguments become managed Java.Lang.Integer wrappers rather than C# ints,
      // so they keep their Java object form.
      global::Java.Lang.Integer p1 = global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (native_p1, JniHandleOwnership.DoNotTransfer);
      global::Java.Lang.Integer p2 = global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (native_p2, JniHandleOwnership.DoNotTransfer);
      string p3 = JNIEnv.GetString (native_p3, JniHandleOwnership.DoNotTransfer);
      string p4 = JNIEnv.GetString (native_p4, JniHandleOwnership.DoNotTransfer);
      string p5 = JNIEnv.GetString (native_p5, JniHandleOwnership.DoNotTransfer);
      // The Hashtable argument is wrapped as a managed Java.Util.Hashtable peer of the Java object
      // that was passed.
      global::Java.Util.Hashtable p6 = global::Java.Lang.Object.GetObject<global::Java.Util.Hashtable> (native_p6, JniHandleOwnership.DoNotTransfer);
      // The override's bool result goes straight back to Java as the method's Z result.
      bool __ret = __this.LogCustomEvent (p0, p1, p2, p3, p4, p5, p6);
      return __ret;
    }
#pragma warning restore 0169

    /// <summary>
    /// Method ID for the seven-parameter logCustomEvent. Its signature ends in Z, a Java boolean.
    /// </summary>
    static IntPtr id_logCustomEvent_Ljava_lang_String_Ljava_lang_Integer_Ljava_lang_Integer_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_util_Hashtable_;
    // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/class[@name='bfgGameReporting']/method[@name='logCustomEvent' and count(parameter)=7 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.Integer'] and parameter[3][@type='java.lang.Integer'] and parameter[4][@type='java.lang.String'] and parameter[5][@type='java.lang.String'] and parameter[6][@type='java.lang.String'] and parameter[7][@type='java.util.Hashtable']]"
    [Register ("logCustomEvent", "(Ljava/lang/String;Ljava/lang/Integer;Ljava/lang/Integer;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/util/Hashtable;)Z", "GetLogCustomEvent_Ljava_lang_String_Ljava_lang_Integer_Ljava_lang_Integer_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_util_Hashtable_Handler")]
    public virtual unsafe bool LogCustomEvent (string p0, global::Java.Lang.Integer p1, global::Java.Lang.Integer p2, string p3, string p4, string p5, global::Java.Util.Hashtable p6)
    {
      // Lazy lookup with the full signature: String, Integer, Integer, String, String, String and
      // Hashtable, returning a boolean.
      if (id_logCustomEvent_Ljava_lang_String_Ljava_lang_Integer_Ljava_lang_Integer_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_util_Hashtable_ == IntPtr.Zero)
        id_logCustomEvent_Ljava_lang_String_Ljava_lang_Integer_Ljava_lang_Integer_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_util_Hashtable_ = JNIEnv.GetMethodID (class_ref, "logCustomEvent", "(Ljava/lang/String;Ljava/lang/Integer;Ljava/lang/Integer;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/util/Hashtable;)Z");
      // Only the four string arguments (p0, p3, p4 and p5) need new local references. The Integer
      // and Hashtable arguments are already Java objects and pass their existing handles.
      IntPtr native_p0 = JNIEnv.NewString (p0);
      IntPtr native_p3 = JNIEnv.NewString (p3);
      IntPtr native_p4 = JNIEnv.NewString (p4);
      IntPtr native_p5 = JNIEnv.NewString (p5);
      try {
        // Seven slots, one per Java parameter in declaration order. Slot 0 holds p0, slots 1 and 2
        // the two Integers, slots 3 to 5 the later strings, and slot 6 the Hashtable.
        JValue* __args = stackalloc JValue [7];
        __args [0] = new JValue (native_p0);
        // A JValue built from a Java object stores that object's handle, so no new reference is
        // created for p1 and nothing needs releasing for it.
        __args [1] = new JValue (p1);
        __args [2] = new JValue (p2);
        __args [3] = new JValue (native_p3);
        __args [4] = new JValue (native_p4);
        __args [5] = new JValue (native_p5);
        // Last slot, the Hashtable. The slot order must follow the signature, or values would
        // reach the wrong Java parameters.
        __args [6] = new JValue (p6);
        bool __ret;
        // Declared before the branch so that both dispatch paths assign the same result variable.
        if (GetType () == ThresholdType)
          __ret = JNIEnv.CallBooleanMethod  (Handle, id_logCustomEvent_Ljava_lang_String_Ljava_lang_Integer_Ljava_lang_Integer_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_util_Hashtable_, __args);
        else
          __ret = JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "logCustomEvent", "(Ljava/lang/String;Ljava/lang/Integer;Ljava/lang/Integer;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/util/Hashtable;)Z"), __args);
        // Returned from inside the try, so the finally still runs and frees all four string
        // references before control leaves.
        return __ret;
      } finally {
        // Four deletions matching the four NewString calls above, so each string reference is
        // freed exactly once.
        JNIEnv.DeleteLocalRef (native_p0);
        JNIEnv.DeleteLocalRef (native_p3);
        JNIEnv.DeleteLocalRef (native_p4);
        JNIEnv.DeleteLocalRef (native_p5);
      }
    }

    /// <summary>
    /// Delegate cache for the logCustomPlacement callback.
    /// </summary>
    static Delegate cb_logCustomPlacement_Ljava_lang_String_;
#pragma warning disable 0169
    static Delegate GetLogCustomPlacement_Ljava_lang_String_Handler ()
    {
      if (cb_logCustomPlacement_Ljava_lang_String_ == null)
        cb_logCustomPlacement_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_LogCustomPlacement_Ljava_lang_String_);
      return cb_logCustomPlacement_Ljava_lang_String_;
    }

    /// <summary>
    /// Java-side entry for logCustomPlacement in managed subclasses. It converts the string and
    /// calls the override.
    /// </summary>
    static void n_LogCustomPlacement_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
    {
      Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting __this = global::Java.Lang.Object.GetObject<Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
      string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
      __this.LogCustomPlacement (p0);
    }
#pragma warning restore 0169

    /// <summary>
    /// Method ID for logCustomPlacement, whose signature is (Ljava/lang/String;)V.
    /// </summary>
    static IntPtr id_logCustomPlacement_Ljava_lang_String_;
    // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/class[@name='bfgGameReporting']/method[@name='logCustomPlacement' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
    [Register ("logCustomPlacement", "(Ljava/lang/String;)V", "GetLogCustomPlacement_Ljava_lang_String_Handler")]
    public virtual unsafe void LogCustomPlacement (string p0)
    {
      // Resolved once against class_ref and then reused by every call on every instance.
      if (id_logCustomPlacement_Ljava_lang_String_ == IntPtr.Zero)
        id_logCustomPlacement_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "logCustomPlacement", "(Ljava/lang/String;)V");
      IntPtr native_p0 = JNIEnv.NewString (p0);
      try {
        JValue* __args = stackalloc JValue [1];
        __args [0] = new JValue (native_p0);
        // The exact-type check again picks virtual dispatch for plain wrappers and non-virtual
        // dispatch for managed subclasses.
        if (GetType () == ThresholdType)
          JNIEnv.CallVoidMethod  (Handle, id_logCustomPlacement_Ljava_lang_String_, __args);
        else
          JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "logCustomPlacement", "(Ljava/lang/String;)V"), __args);
      } finally {
        // Frees the argument string created before the try.
        JNIEnv.DeleteLocalRef (native_p0);
      }
    }

    /// <summary>
    /// Delegate cache for logGameCompleted. Its callback takes only the environment and the
    /// receiver.
    /// </summary>
    static Delegate cb_logGameCompleted;
#pragma warning disable 0169
    static Delegate GetLogGameCompletedHandler ()
    {
      if (cb_logGameCompleted == null)
        cb_logGameCompleted = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_LogGameCompleted);
      return cb_logGameCompleted;
    }

    /// <summary>
    /// Receives the no-argument Java call and runs the managed LogGameCompleted, which for a
    /// subclass is its override.
    /// </summary>
    static void n_LogGameCompleted (IntPtr jnienv, IntPtr native__this)
    {
      Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting __this = global::Java.Lang.Object.GetObject<Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
      __this.LogGameCompleted ();
    }
#pragma warning restore 0169

    /// <summary>
    /// Method ID for the no-argument logGameCompleted, whose signature is ()V.
    /// </summary>
    static IntPtr id_logGameCompleted;
    // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/class[@name='bfgGameReporting']/method[@name='logGameCompleted' and count(parameter)=0]"
    [Register ("logGameCompleted", "()V", "GetLogGameCompletedHandler")]
    public virtual void LogGameCompleted ()
    {
      // With no arguments, this method needs no JValue array, no local references and no
      // try/finally.
      if (id_logGameCompleted == IntPtr.Zero)
        id_logGameCompleted = JNIEnv.GetMethodID (class_ref, "logGameCompleted", "()V");
      // Uses the argument-less overloads of the call methods, matching the ()V signature.
      if (GetType () == ThresholdType)
        JNIEnv.CallVoidMethod  (Handle, id_logGameCompleted);
      else
        JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "logGameCompleted", "()V"));
    }

    /// <summary>
    /// Delegate cache for logGameHintRequested.
    /// </summary>
    static Delegate cb_logGameHintRequested;
#pragma warning disable 0169
    static Delegate GetLogGameHintRequestedHandler ()
    {
      if (cb_logGameHintRequested == null)
        cb_logGameHintRequested = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_LogGameHintRequested);
      return cb_logGameHintRequested;
    }

    /// <summary>
    /// Forwards Java's logGameHintRequested call into the managed virtual.
    /// </summary>
    static void n_LogGameHintRequested (IntPtr jnienv, IntPtr native__this)
    {
      Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting __this = global::Java.Lang.Object.GetObject<Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
      __this.LogGameHintRequested ();
    }
#pragma warning restore 0169

    /// <summary>
    /// Method ID for logGameHintRequested, whose signature is ()V.
    /// </summary>
    static IntPtr id_logGameHintRequested;
    // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/class[@name='bfgGameReporting']/method[@name='logGameHintRequested' and count(parameter)=0]"
    [Register ("logGameHintRequested", "()V", "GetLogGameHintRequestedHandler")]
    public virtual void LogGameHintRequested ()
    {
      // The ID is looked up once, then the call dispatches by the same exact-type rule, with
      // nothing to allocate or release.
      if (id_logGameHintRequested == IntPtr.Zero)
        id_logGameHintRequested = JNIEnv.GetMethodID (class_ref, "logGameHintRequested", "()V");
      if (GetType () == ThresholdType)
        JNIEnv.CallVoidMethod  (Handle, id_logGameHintRequested);
      else
        JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "logGameHintRequested", "()V"));
    }

    /// <summary>
    /// Delegate cache for logIAPButtonTapped, whose Java parameter is a primitive int.
    /// </summary>
    static Delegate cb_logIAPButtonTapped_I;
#pragma warning disable 0169
    /// <summary>
    /// The Action takes an int directly as its third parameter because JNI passes primitive ints by
    /// value, not as references.
    /// </summary>
    static Delegate GetLogIAPButtonTapped_IHandler ()
    {
      if (cb_logIAPButtonTapped_I == null)
        cb_logIAPButtonTapped_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_LogIAPButtonTapped_I);
      return cb_logIAPButtonTapped_I;
    }

    /// <summary>
    /// The int arrives as a plain value, so only the receiver needs wrapping before the managed
    /// call.
    /// </summary>
    static void n_LogIAPButtonTapped_I (IntPtr jnienv, IntPtr native__this, int p0)
    {
      Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting __this = global::Java.Lang.Object.GetObject<Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
      __this.LogIAPButtonTapped (p0);
    }
#pragma warning restore 0169

    /// <summary>
    /// Method ID for logIAPButtonTapped. Its signature (I)V means one int argument and a void
    /// return.
    /// </summary>
    static IntPtr id_logIAPButtonTapped_I;
    // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/class[@name='bfgGameReporting']/method[@name='logIAPButtonTapped' and count(parameter)=1 and parameter[1][@type='int']]"
    [Register ("logIAPButtonTapped", "(I)V", "GetLogIAPButtonTapped_IHandler")]
    public virtual unsafe void LogIAPButtonTapped (int p0)
    {
      // Same lazy lookup as in the other members.
      if (id_logIAPButtonTapped_I == IntPtr.Zero)
        id_logIAPButtonTapped_I = JNIEnv.GetMethodID (class_ref, "logIAPButtonTapped", "(I)V");
      // A primitive argument needs no local reference, so unlike the string methods there is no
      // try/finally here.
      JValue* __args = stackalloc JValue [1];
      // The int is stored in the JValue by value; for example, 3 reaches Java as the int 3.
      __args [0] = new JValue (p0);
      if (GetType () == ThresholdType)
        JNIEnv.CallVoidMethod  (Handle, id_logIAPButtonTapped_I, __args);
      else
        JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "logIAPButtonTapped", "(I)V"), __args);
    }

    /// <summary>
    /// Delegate cache for logLevelFinished.
    /// </summary>
    static Delegate cb_logLevelFinished_Ljava_lang_String_;
#pragma warning disable 0169
    static Delegate GetLogLevelFinished_Ljava_lang_String_Handler ()
    {
      if (cb_logLevelFinished_Ljava_lang_String_ == null)
        cb_logLevelFinished_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_LogLevelFinished_Ljava_lang_String_);
      return cb_logLevelFinished_Ljava_lang_String_;
    }

    /// <summary>
    /// Java's logLevelFinished call arrives here for managed subclasses and is passed on with a
    /// managed string.
    /// </summary>
    static void n_LogLevelFinished_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
    {
      Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting __this = global::Java.Lang.Object.GetObject<Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
      string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
      __this.LogLevelFinished (p0);
    }
#pragma warning restore 0169

    /// <summary>
    /// Method ID for logLevelFinished.
    /// </summary>
    static IntPtr id_logLevelFinished_Ljava_lang_String_;
    // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/class[@name='bfgGameReporting']/method[@name='logLevelFinished' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
    [Register ("logLevelFinished", "(Ljava/lang/String;)V", "GetLogLevelFinished_Ljava_lang_String_Handler")]
    public virtual unsafe void LogLevelFinished (string p0)
    {
      // The first call resolves and caches the ID, and later calls go straight to argument setup.
      if (id_logLevelFinished_Ljava_lang_String_ == IntPtr.Zero)
        id_logLevelFinished_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "logLevelFinished", "(Ljava/lang/String;)V");
      // The level string becomes a Java local reference, released in the finally.
      IntPtr native_p0 = JNIEnv.NewString (p0);
      try {
        JValue* __args = stackalloc JValue [1];
        __args [0] = new JValue (native_p0);
        if (GetType () == ThresholdType)
          JNIEnv.CallVoidMethod  (Handle, id_logLevelFinished_Ljava_lang_String_, __args);
        else
          JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "logLevelFinished", "(Ljava/lang/String;)V"), __args);
      } finally {
        JNIEnv.DeleteLocalRef (native_p0);
      }
    }

    /// <summary>
    /// Delegate cache for logLevelStart.
    /// </summary>
    static Delegate cb_logLevelStart_Ljava_lang_String_;
#pragma warning disable 0169
    static Delegate GetLogLevelStart_Ljava_lang_String_Handler ()
    {
      if (cb_logLevelStart_Ljava_lang_String_ == null)
        cb_logLevelStart_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_LogLevelStart_Ljava_lang_String_);
      return cb_logLevelStart_Ljava_lang_String_;
    }

    /// <summary>
    /// Callback for logLevelStart. The receiver and argument references stay owned by the Java
    /// frame.
    /// </summary>
    static void n_LogLevelStart_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
    {
      Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting __this = global::Java.Lang.Object.GetObject<Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
      string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
      __this.LogLevelStart (p0);
    }
#pragma warning restore 0169

    /// <summary>
    /// Method ID for logLevelStart.
    /// </summary>
    static IntPtr id_logLevelStart_Ljava_lang_String_;
    // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/class[@name='bfgGameReporting']/method[@name='logLevelStart' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
    [Register ("logLevelStart", "(Ljava/lang/String;)V", "GetLogLevelStart_Ljava_lang_String_Handler")]
    public virtual unsafe void LogLevelStart (string p0)
    {
      // Same one-string pattern as LogLevelFinished: cache the ID, create the string, dispatch,
      // then free the string.
      if (id_logLevelStart_Ljava_lang_String_ == IntPtr.Zero)
        id_logLevelStart_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "logLevelStart", "(Ljava/lang/String;)V");
      IntPtr native_p0 = JNIEnv.NewString (p0);
      try {
        JValue* __args = stackalloc JValue [1];
        __args [0] = new JValue (native_p0);
        if (GetType () == ThresholdType)
          JNIEnv.CallVoidMethod  (Handle, id_logLevelStart_Ljava_lang_String_, __args);
        else
          JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "logLevelStart", "(Ljava/lang/String;)V"), __args);
      } finally {
        JNIEnv.DeleteLocalRef (native_p0);
      }
    }

    /// <summary>
    /// Delegate cache for logMainMenuShown.
    /// </summary>
    static Delegate cb_logMainMenuShown;
#pragma warning disable 0169
    static Delegate GetLogMainMenuShownHandler ()
    {
      if (cb_logMainMenuShown == null)
        cb_logMainMenuShown = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_LogMainMenuShown);
      return cb_logMainMenuShown;
    }

    /// <summary>
    /// Runs the managed LogMainMenuShown when Java calls it on an overriding subclass.
    /// </summary>
    static void n_LogMainMenuShown (IntPtr jnienv, IntPtr native__this)
    {
      Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting __this = global::Java.Lang.Object.GetObject<Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
      __this.LogMainMenuShown ();
    }
#pragma warning restore 0169

    /// <summary>
    /// Method ID for logMainMenuShown, whose signature is ()V.
    /// </summary>
    static IntPtr id_logMainMenuShown;
    // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/class[@name='bfgGameReporting']/method[@name='logMainMenuShown' and count(parameter)=0]"
    [Register ("logMainMenuShown", "()V", "GetLogMainMenuShownHandler")]
    public virtual void LogMainMenuShown ()
    {
      // With no arguments, the call is only an ID lookup followed by dispatch.
      if (id_logMainMenuShown == IntPtr.Zero)
        id_logMainMenuShown = JNIEnv.GetMethodID (class_ref, "logMainMenuShown", "()V");
      if (GetType () == ThresholdType)
        JNIEnv.CallVoidMethod  (Handle, id_logMainMenuShown);
      else
        JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "logMainMenuShown", "()V"));
    }

    /// <summary>
    /// Delegate cache for logMiniGameFinished.
    /// </summary>
    static Delegate cb_logMiniGameFinished_Ljava_lang_String_;
#pragma warning disable 0169
    static Delegate GetLogMiniGameFinished_Ljava_lang_String_Handler ()
    {
      if (cb_logMiniGameFinished_Ljava_lang_String_ == null)
        cb_logMiniGameFinished_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_LogMiniGameFinished_Ljava_lang_String_);
      return cb_logMiniGameFinished_Ljava_lang_String_;
    }

    /// <summary>
    /// Callback for logMiniGameFinished. It wraps the receiver, converts the string, then calls the
    /// managed virtual.
    /// </summary>
    static void n_LogMiniGameFinished_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
    {
      Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting __this = global::Java.Lang.Object.GetObject<Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
      string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
      __this.LogMiniGameFinished (p0);
    }
#pragma warning restore 0169

    /// <summary>
    /// Method ID for logMiniGameFinished.
    /// </summary>
    static IntPtr id_logMiniGameFinished_Ljava_lang_String_;
    // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/class[@name='bfgGameReporting']/method[@name='logMiniGameFinished' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
    [Register ("logMiniGameFinished", "(Ljava/lang/String;)V", "GetLogMiniGameFinished_Ljava_lang_String_Handler")]
    public virtual unsafe void LogMiniGameFinished (string p0)
    {
      // Cache, convert, dispatch and free: the sequence every one-string method here follows.
      if (id_logMiniGameFinished_Ljava_lang_String_ == IntPtr.Zero)
        id_logMiniGameFinished_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "logMiniGameFinished", "(Ljava/lang/String;)V");
      IntPtr native_p0 = JNIEnv.NewString (p0);
      try {
        JValue* __args = stackalloc JValue [1];
        __args [0] = new JValue (native_p0);
        if (GetType () == ThresholdType)
          JNIEnv.CallVoidMethod  (Handle, id_logMiniGameFinished_Ljava_lang_String_, __args);
        else
          JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "logMiniGameFinished", "(Ljava/lang/String;)V"), __args);
      } finally {
        JNIEnv.DeleteLocalRef (native_p0);
      }
    }

    /// <summary>
    /// Delegate cache for logMiniGameSkipped.
    /// </summary>
    static Delegate cb_logMiniGameSkipped_Ljava_lang_String_;
#pragma warning disable 0169
    static Delegate GetLogMiniGameSkipped_Ljava_lang_String_Handler ()
    {
      if (cb_logMiniGameSkipped_Ljava_lang_String_ == null)
        cb_logMiniGameSkipped_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_LogMiniGameSkipped_Ljava_lang_String_);
      return cb_logMiniGameSkipped_Ljava_lang_String_;
    }

    /// <summary>
    /// Callback for logMiniGameSkipped, with the same shape as the other one-string callbacks.
    /// </summary>
    static void n_LogMiniGameSkipped_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
    {
      Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting __this = global::Java.Lang.Object.GetObject<Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
      string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
      __this.LogMiniGameSkipped (p0);
    }
#pragma warning restore 0169

    /// <summary>
    /// Method ID for logMiniGameSkipped.
    /// </summary>
    static IntPtr id_logMiniGameSkipped_Ljava_lang_String_;
    // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/class[@name='bfgGameReporting']/method[@name='logMiniGameSkipped' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
    [Register ("logMiniGameSkipped", "(Ljava/lang/String;)V", "GetLogMiniGameSkipped_Ljava_lang_String_Handler")]
    public virtual unsafe void LogMiniGameSkipped (string p0)
    {
      // Lazy ID lookup against the Java class.
      if (id_logMiniGameSkipped_Ljava_lang_String_ == IntPtr.Zero)
        id_logMiniGameSkipped_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "logMiniGameSkipped", "(Ljava/lang/String;)V");
      IntPtr native_p0 = JNIEnv.NewString (p0);
      try {
        JValue* __args = stackalloc JValue [1];
        __args [0] = new JValue (native_p0);
        if (GetType () == ThresholdType)
          JNIEnv.CallVoidMethod  (Handle, id_logMiniGameSkipped_Ljava_lang_String_, __args);
        else
          JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "logMiniGameSkipped", "(Ljava/lang/String;)V"), __args);
      } finally {
        JNIEnv.DeleteLocalRef (native_p0);
      }
    }

    /// <summary>
    /// Delegate cache for logMiniGameStart.
    /// </summary>
    static Delegate cb_logMiniGameStart_Ljava_lang_String_;
#pragma warning disable 0169
    static Delegate GetLogMiniGameStart_Ljava_lang_String_Handler ()
    {
      if (cb_logMiniGameStart_Ljava_lang_String_ == null)
        cb_logMiniGameStart_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_LogMiniGameStart_Ljava_lang_String_);
      return cb_logMiniGameStart_Ljava_lang_String_;
    }

    /// <summary>
    /// Callback for logMiniGameStart, forwarding the converted string.
    /// </summary>
    static void n_LogMiniGameStart_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
    {
      Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting __this = global::Java.Lang.Object.GetObject<Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
      string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
      __this.LogMiniGameStart (p0);
    }
#pragma warning restore 0169

    /// <summary>
    /// Method ID for logMiniGameStart.
    /// </summary>
    static IntPtr id_logMiniGameStart_Ljava_lang_String_;
    // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/class[@name='bfgGameReporting']/method[@name='logMiniGameStart' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
    [Register ("logMiniGameStart", "(Ljava/lang/String;)V", "GetLogMiniGameStart_Ljava_lang_String_Handler")]
    public virtual unsafe void LogMiniGameStart (string p0)
    {
      // The first call fills the ID. The string argument below is then created and freed around
      // the Java call.
      if (id_logMiniGameStart_Ljava_lang_String_ == IntPtr.Zero)
        id_logMiniGameStart_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "logMiniGameStart", "(Ljava/lang/String;)V");
      IntPtr native_p0 = JNIEnv.NewString (p0);
      try {
        JValue* __args = stackalloc JValue [1];
        __args [0] = new JValue (native_p0);
        if (GetType () == ThresholdType)
          JNIEnv.CallVoidMethod  (Handle, id_logMiniGameStart_Ljava_lang_String_, __args);
        else
          JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "logMiniGameStart", "(Ljava/lang/String;)V"), __args);
      } finally {
        JNIEnv.DeleteLocalRef (native_p0);
      }
    }

    /// <summary>
    /// Delegate cache for logOptionsShown.
    /// </summary>
    static Delegate cb_logOptionsShown;
#pragma warning disable 0169
    static Delegate GetLogOptionsShownHandler ()
    {
      if (cb_logOptionsShown == null)
        cb_logOptionsShown = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_LogOptionsShown);
      return cb_logOptionsShown;
    }

    /// <summary>
    /// Forwards Java's logOptionsShown call to the managed virtual.
    /// </summary>
    static void n_LogOptionsShown (IntPtr jnienv, IntPtr native__this)
    {
      Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting __this = global::Java.Lang.Object.GetObject<Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
      __this.LogOptionsShown ();
    }
#pragma warning restore 0169

    /// <summary>
    /// Method ID for logOptionsShown, whose signature is ()V.
    /// </summary>
    static IntPtr id_logOptionsShown;
    // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/class[@name='bfgGameReporting']/method[@name='logOptionsShown' and count(parameter)=0]"
    [Register ("logOptionsShown", "()V", "GetLogOptionsShownHandler")]
    public virtual void LogOptionsShown ()
    {
      // The ID is looked up once, then the call dispatches by exact type with no arguments.
      if (id_logOptionsShown == IntPtr.Zero)
        id_logOptionsShown = JNIEnv.GetMethodID (class_ref, "logOptionsShown", "()V");
      if (GetType () == ThresholdType)
        JNIEnv.CallVoidMethod  (Handle, id_logOptionsShown);
      else
        JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "logOptionsShown", "()V"));
    }

    /// <summary>
    /// Delegate cache for logPurchaseMainMenuClosed.
    /// </summary>
    static Delegate cb_logPurchaseMainMenuClosed;
#pragma warning disable 0169
    static Delegate GetLogPurchaseMainMenuClosedHandler ()
    {
      if (cb_logPurchaseMainMenuClosed == null)
        cb_logPurchaseMainMenuClosed = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_LogPurchaseMainMenuClosed);
      return cb_logPurchaseMainMenuClosed;
    }

    /// <summary>
    /// Callback for logPurchaseMainMenuClosed in overriding subclasses.
    /// </summary>
    static void n_LogPurchaseMainMenuClosed (IntPtr jnienv, IntPtr native__this)
    {
      Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting __this = global::Java.Lang.Object.GetObject<Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
      __this.LogPurchaseMainMenuClosed ();
    }
#pragma warning restore 0169

    /// <summary>
    /// Method ID for logPurchaseMainMenuClosed.
    /// </summary>
    static IntPtr id_logPurchaseMainMenuClosed;
    // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/class[@name='bfgGameReporting']/method[@name='logPurchaseMainMenuClosed' and count(parameter)=0]"
    [Register ("logPurchaseMainMenuClosed", "()V", "GetLogPurchaseMainMenuClosedHandler")]
    public virtual void LogPurchaseMainMenuClosed ()
    {
      // No-argument call: ID lookup, then virtual or non-virtual dispatch.
      if (id_logPurchaseMainMenuClosed == IntPtr.Zero)
        id_logPurchaseMainMenuClosed = JNIEnv.GetMethodID (class_ref, "logPurchaseMainMenuClosed", "()V");
      if (GetType () == ThresholdType)
        JNIEnv.CallVoidMethod  (Handle, id_logPurchaseMainMenuClosed);
      else
        JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "logPurchaseMainMenuClosed", "()V"));
    }

    /// <summary>
    /// Delegate cache for logPurchaseMainMenuShown.
    /// </summary>
    static Delegate cb_logPurchaseMainMenuShown;
#pragma warning disable 0169
    static Delegate GetLogPurchaseMainMenuShownHandler ()
    {
      if (cb_logPurchaseMainMenuShown == null)
        cb_logPurchaseMainMenuShown = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_LogPurchaseMainMenuShown);
      return cb_logPurchaseMainMenuShown;
    }

    /// <summary>
    /// Callback for logPurchaseMainMenuShown in overriding subclasses.
    /// </summary>
    static void n_LogPurchaseMainMenuShown (IntPtr jnienv, IntPtr native__this)
    {
      Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting __this = global::Java.Lang.Object.GetObject<Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
      __this.LogPurchaseMainMenuShown ();
    }
#pragma warning restore 0169

    /// <summary>
    /// Method ID for logPurchaseMainMenuShown.
    /// </summary>
    static IntPtr id_logPurchaseMainMenuShown;
    // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/class[@name='bfgGameReporting']/method[@name='logPurchaseMainMenuShown' and count(parameter)=0]"
    [Register ("logPurchaseMainMenuShown", "()V", "GetLogPurchaseMainMenuShownHandler")]
    public virtual void LogPurchaseMainMenuShown ()
    {
      // Same no-argument flow as LogPurchaseMainMenuClosed.
      if (id_logPurchaseMainMenuShown == IntPtr.Zero)
        id_logPurchaseMainMenuShown = JNIEnv.GetMethodID (class_ref, "logPurchaseMainMenuShown", "()V");
      if (GetType () == ThresholdType)
        JNIEnv.CallVoidMethod  (Handle, id_logPurchaseMainMenuShown);
      else
        JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "logPurchaseMainMenuShown", "()V"));
    }

    /// <summary>
    /// Delegate cache for logPurchasePayWallClosed.
    /// </summary>
    static Delegate cb_logPurchasePayWallClosed_Ljava_lang_String_;
#pragma warning disable 0169
    static Delegate GetLogPurchasePayWallClosed_Ljava_lang_String_Handler ()
    {
      if (cb_logPurchasePayWallClosed_Ljava_lang_String_ == null)
        cb_logPurchasePayWallClosed_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_LogPurchasePayWallClosed_Ljava_lang_String_);
      return cb_logPurchasePayWallClosed_Ljava_lang_String_;
    }

    /// <summary>
    /// Callback for logPurchasePayWallClosed, converting its string argument before the managed
    /// call.
    /// </summary>
    static void n_LogPurchasePayWallClosed_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
    {
      Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting __this = global::Java.Lang.Object.GetObject<Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
      string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
      __this.LogPurchasePayWallClosed (p0);
    }
#pragma warning restore 0169

    /// <summary>
    /// Method ID for logPurchasePayWallClosed.
    /// </summary>
    static IntPtr id_logPurchasePayWallClosed_Ljava_lang_String_;
    // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/class[@name='bfgGameReporting']/method[@name='logPurchasePayWallClosed' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
    [Register ("logPurchasePayWallClosed", "(Ljava/lang/String;)V", "GetLogPurchasePayWallClosed_Ljava_lang_String_Handler")]
    public virtual unsafe void LogPurchasePayWallClosed (string p0)
    {
      // Lazy lookup, then one string argument held as a local reference and freed in the finally.
      if (id_logPurchasePayWallClosed_Ljava_lang_String_ == IntPtr.Zero)
        id_logPurchasePayWallClosed_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "logPurchasePayWallClosed", "(Ljava/lang/String;)V");
      IntPtr native_p0 = JNIEnv.NewString (p0);
      try {
        JValue* __args = stackalloc JValue [1];
        __args [0] = new JValue (native_p0);
        if (GetType () == ThresholdType)
          JNIEnv.CallVoidMethod  (Handle, id_logPurchasePayWallClosed_Ljava_lang_String_, __args);
        else
          JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "logPurchasePayWallClosed", "(Ljava/lang/String;)V"), __args);
      } finally {
        JNIEnv.DeleteLocalRef (native_p0);
      }
    }

    /// <summary>
    /// Delegate cache for logPurchasePayWallShown.
    /// </summary>
    static Delegate cb_logPurchasePayWallShown_Ljava_lang_String_;
#pragma warning disable 0169
    static Delegate GetLogPurchasePayWallShown_Ljava_lang_String_Handler ()
    {
      if (cb_logPurchasePayWallShown_Ljava_lang_String_ == null)
        cb_logPurchasePayWallShown_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_LogPurchasePayWallShown_Ljava_lang_String_);
      return cb_logPurchasePayWallShown_Ljava_lang_String_;
    }

    /// <summary>
    /// Callback for logPurchasePayWallShown, converting its string argument before the managed
    /// call.
    /// </summary>
    static void n_LogPurchasePayWallShown_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
    {
      Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting __this = global::Java.Lang.Object.GetObject<Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
      string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
      __this.LogPurchasePayWallShown (p0);
    }
#pragma warning restore 0169

    /// <summary>
    /// Method ID for logPurchasePayWallShown.
    /// </summary>
    static IntPtr id_logPurchasePayWallShown_Ljava_lang_String_;
    // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/class[@name='bfgGameReporting']/method[@name='logPurchasePayWallShown' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
    [Register ("logPurchasePayWallShown", "(Ljava/lang/String;)V", "GetLogPurchasePayWallShown_Ljava_lang_String_Handler")]
    public virtual unsafe void LogPurchasePayWallShown (string p0)
    {
      // Same flow as LogPurchasePayWallClosed, against its own cached ID.
      if (id_logPurchasePayWallShown_Ljava_lang_String_ == IntPtr.Zero)
        id_logPurchasePayWallShown_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "logPurchasePayWallShown", "(Ljava/lang/String;)V");
      IntPtr native_p0 = JNIEnv.NewString (p0);
      try {
        JValue* __args = stackalloc JValue [1];
        __args [0] = new JValue (native_p0);
        if (GetType () == ThresholdType)
          JNIEnv.CallVoidMethod  (Handle, id_logPurchasePayWallShown_Ljava_lang_String_, __args);
        else
          JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "logPurchasePayWallShown", "(Ljava/lang/String;)V"), __args);
      } finally {
        JNIEnv.DeleteLocalRef (native_p0);
      }
    }

    /// <summary>
    /// Delegate cache for the one-string overload of logRewardedVideoSeenWithProvider. The
    /// two-string overload keeps its own cache below.
    /// </summary>
    static Delegate cb_logRewardedVideoSeenWithProvider_Ljava_lang_String_;
#pragma warning disable 0169
    static Delegate GetLogRewardedVideoSeenWithProvider_Ljava_lang_String_Handler ()
    {
      if (cb_logRewardedVideoSeenWithProvider_Ljava_lang_String_ == null)
        cb_logRewardedVideoSeenWithProvider_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_LogRewardedVideoSeenWithProvider_Ljava_lang_String_);
      return cb_logRewardedVideoSeenWithProvider_Ljava_lang_String_;
    }

    /// <summary>
    /// Callback for the one-argument overload. Java selects it by signature, so it never receives
    /// the two-argument call.
    /// </summary>
    static void n_LogRewardedVideoSeenWithProvider_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
    {
      Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting __this = global::Java.Lang.Object.GetObject<Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
      string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
      __this.LogRewardedVideoSeenWithProvider (p0);
    }
#pragma warning restore 0169

    /// <summary>
    /// Method ID for the one-string overload, whose signature is (Ljava/lang/String;)V.
    /// </summary>
    static IntPtr id_logRewardedVideoSeenWithProvider_Ljava_lang_String_;
    // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/class[@name='bfgGameReporting']/method[@name='logRewardedVideoSeenWithProvider' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
    [Register ("logRewardedVideoSeenWithProvider", "(Ljava/lang/String;)V", "GetLogRewardedVideoSeenWithProvider_Ljava_lang_String_Handler")]
    public virtual unsafe void LogRewardedVideoSeenWithProvider (string p0)
    {
      // Looked up by both name and signature, because the name alone would match either overload.
      if (id_logRewardedVideoSeenWithProvider_Ljava_lang_String_ == IntPtr.Zero)
        id_logRewardedVideoSeenWithProvider_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "logRewardedVideoSeenWithProvider", "(Ljava/lang/String;)V");
      IntPtr native_p0 = JNIEnv.NewString (p0);
      try {
        JValue* __args = stackalloc JValue [1];
        __args [0] = new JValue (native_p0);
        if (GetType () == ThresholdType)
          JNIEnv.CallVoidMethod  (Handle, id_logRewardedVideoSeenWithProvider_Ljava_lang_String_, __args);
        else
          JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "logRewardedVideoSeenWithProvider", "(Ljava/lang/String;)V"), __args);
      } finally {
        JNIEnv.DeleteLocalRef (native_p0);
      }
    }

    /// <summary>
    /// Delegate cache for the two-string overload.
    /// </summary>
    static Delegate cb_logRewardedVideoSeenWithProvider_Ljava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
    static Delegate GetLogRewardedVideoSeenWithProvider_Ljava_lang_String_Ljava_lang_String_Handler ()
    {
      if (cb_logRewardedVideoSeenWithProvider_Ljava_lang_String_Ljava_lang_String_ == null)
        cb_logRewardedVideoSeenWithProvider_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_LogRewardedVideoSeenWithProvider_Ljava_lang_String_Ljava_lang_String_);
      return cb_logRewardedVideoSeenWithProvider_Ljava_lang_String_Ljava_lang_String_;
    }

    /// <summary>
    /// Callback for the two-argument overload. Both strings are converted without taking ownership.
    /// </summary>
    static void n_LogRewardedVideoSeenWithProvider_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
    {
      Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting __this = global::Java.Lang.Object.GetObject<Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
      string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
      string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
      __this.LogRewardedVideoSeenWithProvider (p0, p1);
    }
#pragma warning restore 0169

    /// <summary>
    /// Method ID for the two-string overload, (Ljava/lang/String;Ljava/lang/String;)V, kept apart
    /// from the one-string ID.
    /// </summary>
    static IntPtr id_logRewardedVideoSeenWithProvider_Ljava_lang_String_Ljava_lang_String_;
    // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/class[@name='bfgGameReporting']/method[@name='logRewardedVideoSeenWithProvider' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
    [Register ("logRewardedVideoSeenWithProvider", "(Ljava/lang/String;Ljava/lang/String;)V", "GetLogRewardedVideoSeenWithProvider_Ljava_lang_String_Ljava_lang_String_Handler")]
    public virtual unsafe void LogRewardedVideoSeenWithProvider (string p0, string p1)
    {
      // Lazy lookup using the two-parameter signature.
      if (id_logRewardedVideoSeenWithProvider_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
        id_logRewardedVideoSeenWithProvider_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "logRewardedVideoSeenWithProvider", "(Ljava/lang/String;Ljava/lang/String;)V");
      // Two local string references, p0 then p1, both freed in the finally.
      IntPtr native_p0 = JNIEnv.NewString (p0);
      IntPtr native_p1 = JNIEnv.NewString (p1);
      try {
        // Two slots in parameter order: slot 0 holds p0 and slot 1 holds p1.
        JValue* __args = stackalloc JValue [2];
        __args [0] = new JValue (native_p0);
        __args [1] = new JValue (native_p1);
        if (GetType () == ThresholdType)
          JNIEnv.CallVoidMethod  (Handle, id_logRewardedVideoSeenWithProvider_Ljava_lang_String_Ljava_lang_String_, __args);
        else
          JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "logRewardedVideoSeenWithProvider", "(Ljava/lang/String;Ljava/lang/String;)V"), __args);
      } finally {
        // Both references are released even if the Java call throws. Dropping either delete would
        // leave that string referenced.
        JNIEnv.DeleteLocalRef (native_p0);
        JNIEnv.DeleteLocalRef (native_p1);
      }
    }

    /// <summary>
    /// Delegate cache for setPlayerSpend, whose parameter is a primitive float.
    /// </summary>
    static Delegate cb_setPlayerSpend_F;
#pragma warning disable 0169
    /// <summary>
    /// Connector for SetPlayerSpend. The Action takes a float directly because JNI passes primitive
    /// floats by value.
    /// </summary>
    static Delegate GetSetPlayerSpend_FHandler ()
    {
      if (cb_setPlayerSpend_F == null)
        cb_setPlayerSpend_F = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, float>) n_SetPlayerSpend_F);
      return cb_setPlayerSpend_F;
    }

    /// <summary>
    /// Java's setPlayerSpend call arrives with the float as a plain value, so only the receiver is
    /// wrapped.
    /// </summary>
    static void n_SetPlayerSpend_F (IntPtr jnienv, IntPtr native__this, float p0)
    {
      Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting __this = global::Java.Lang.Object.GetObject<Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
      // Calls a method rather than a property setter, because the PlayerSpend getter returns a
      // boxed Float while this method takes a primitive.
      __this.SetPlayerSpend (p0);
    }
#pragma warning restore 0169

    /// <summary>
    /// Method ID for setPlayerSpend. Its signature (F)V means one float argument and a void return.
    /// </summary>
    static IntPtr id_setPlayerSpend_F;
    // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/class[@name='bfgGameReporting']/method[@name='setPlayerSpend' and count(parameter)=1 and parameter[1][@type='float']]"
    [Register ("setPlayerSpend", "(F)V", "GetSetPlayerSpend_FHandler")]
    public virtual unsafe void SetPlayerSpend (float p0)
    {
      // Lazy lookup on the first call.
      if (id_setPlayerSpend_F == IntPtr.Zero)
        id_setPlayerSpend_F = JNIEnv.GetMethodID (class_ref, "setPlayerSpend", "(F)V");
      // No reference is created for a float, so no cleanup follows.
      JValue* __args = stackalloc JValue [1];
      // The float is stored by value; 2.5f, for instance, reaches Java as 2.5.
      __args [0] = new JValue (p0);
      if (GetType () == ThresholdType)
        JNIEnv.CallVoidMethod  (Handle, id_setPlayerSpend_F, __args);
      else
        JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setPlayerSpend", "(F)V"), __args);
    }

    /// <summary>
    /// Static method ID for sharedInstance. Its Register attribute names no connector, since a
    /// static method has no override to call back into.
    /// </summary>
    static IntPtr id_sharedInstance;
    // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/class[@name='bfgGameReporting']/method[@name='sharedInstance' and count(parameter)=0]"
    [Register ("sharedInstance", "()Lcom/dalrivel/belvadex/bfgreporting/bfgGameReporting;", "")]
    public static unsafe global::Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting SharedInstance ()
    {
      // Uses GetStaticMethodID rather than GetMethodID because sharedInstance is static. The
      // signature returns this same Java class.
      if (id_sharedInstance == IntPtr.Zero)
        id_sharedInstance = JNIEnv.GetStaticMethodID (class_ref, "sharedInstance", "()Lcom/dalrivel/belvadex/bfgreporting/bfgGameReporting;");
      // A static call on the class, with no instance and no dispatch check. GetObject with
      // TransferLocalRef takes ownership of the returned local reference and yields the managed
      // BfgGameReporting wrapper for that Java object.
      return global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Bfgreporting.BfgGameReporting> (JNIEnv.CallStaticObjectMethod  (class_ref, id_sharedInstance), JniHandleOwnership.TransferLocalRef);
    }
  }
}
