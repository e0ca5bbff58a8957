/*
 * Exposes a group of Java logging and integration classes to managed code through JNI. Calls from
 * managed code into Java use cached class handles and method or field IDs. Each ID is looked up on
 * first use, kept in a static field and reused, and arguments are packed into stack-allocated
 * JValue arrays. Calls from Java into managed code go through static connector methods, which the
 * Register attributes name. Their delegates are created lazily, and they rebuild managed wrappers
 * from raw handles before dispatching to the abstract or virtual members. IronSourceLoggerInvoker
 * stands in for Java logger objects that have no managed subclass, and IronSourceTag reads the
 * constants of a Java enum through static field access.
 */
using Android.Runtime;
using Com.Lorvodor.Mediationsdk;
using Com.Lorvodor.Mediationsdk.Logger;
using Com.Lorvodor.Mediationsdk.Sdk;
using Java.Lang;
using System;

namespace Com.Lorvodor.Mediationsdk.Logger
{
	[global::Android.Runtime.Register ("com/ironsource/mediationsdk/logger/IronSourceLogger", DoNotGenerateAcw=true)]
	public abstract partial class IronSourceLogger : global::Java.Lang.Object
	{

		/// <summary>
		/// Holds the JNI class reference once it is found. class_ref passes it by ref, so the class
		/// lookup runs only on the first access.
		/// </summary>
		internal static new IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				// FindClass fills java_class_handle on the first call and returns the stored
				// handle after that. Every logger method ID in this class, including the
				// invoker's, is resolved against this handle.
				return JNIEnv.FindClass ("com/ironsource/mediationsdk/logger/IronSourceLogger", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType mark the Java class and managed type this binding
		/// belongs to. SetDebugLevel compares the runtime type with ThresholdType to choose between
		/// a virtual and a non-virtual Java call.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IronSourceLogger); }
		}

		/// <summary>
		/// Wraps an existing Java object. transfer says whether this wrapper takes over the JNI
		/// reference it is given or leaves it with the caller.
		/// </summary>
		protected IronSourceLogger (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}


		/// <summary>
		/// Cached connector delegate for Java calls to log. It stays null until the handler below
		/// first runs, and the same delegate is reused after that.
		/// </summary>
		static Delegate cb_log_Lcom_ironsource_mediationsdk_logger_IronSourceLogger_IronSourceTag_Ljava_lang_String_I;
#pragma warning disable 0169
		/// <summary>
		/// The runtime reaches this handler through the name written in the Register attribute on
		/// Log, not through a direct call from managed code.
		/// </summary>
		static Delegate GetLog_Lcom_ironsource_mediationsdk_logger_IronSourceLogger_IronSourceTag_Ljava_lang_String_IHandler ()
		{
			// CreateDelegate wraps n_Log in the runtime's handling for calls that arrive from
			// Java, so the connector is built once and shared by every instance.
			if (cb_log_Lcom_ironsource_mediationsdk_logger_IronSourceLogger_IronSourceTag_Ljava_lang_String_I == null)
				cb_log_Lcom_ironsource_mediationsdk_logger_IronSourceLogger_IronSourceTag_Ljava_lang_String_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, int>) n_Log_Lcom_ironsource_mediationsdk_logger_IronSourceLogger_IronSourceTag_Ljava_lang_String_I);
			return cb_log_Lcom_ironsource_mediationsdk_logger_IronSourceLogger_IronSourceTag_Ljava_lang_String_I;
		}

		/// <summary>
		/// Entry point when Java calls log on an object backed by a managed subclass. The raw
		/// handles for this, the tag and the message become managed objects again, while the int
		/// level passes through unchanged.
		/// </summary>
		static void n_Log_Lcom_ironsource_mediationsdk_logger_IronSourceLogger_IronSourceTag_Ljava_lang_String_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, int p2)
		{
			// DoNotTransfer is used because these references belong to the Java caller's frame, so
			// the wrapper must neither take them over nor release them.
			IronSourceLogger __this = global::Java.Lang.Object.GetObject<Com.Lorvodor.Mediationsdk.Logger.IronSourceLogger> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The tag is typed as nullable because a null Java reference yields null here. That
			// null then reaches Log even though the parameter is declared non-nullable.
			Com.Lorvodor.Mediationsdk.Logger.IronSourceLogger.IronSourceTag? p0 = global::Java.Lang.Object.GetObject<Com.Lorvodor.Mediationsdk.Logger.IronSourceLogger.IronSourceTag> (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer)!;
			// A virtual dispatch, so the subclass's override of the abstract Log is what runs.
			__this.Log (p0, p1, p2);
		}
#pragma warning restore 0169

		/// <summary>
		/// The JNI signature must match the Java method exactly: a tag, a String and an int,
		/// returning void. The third argument names the connector handler above.
		/// </summary>
		[Register ("log", "(Lcom/ironsource/mediationsdk/logger/IronSourceLogger$IronSourceTag;Ljava/lang/String;I)V", "GetLog_Lcom_ironsource_mediationsdk_logger_IronSourceLogger_IronSourceTag_Ljava_lang_String_IHandler")]
		public abstract void Log (global::Com.Lorvodor.Mediationsdk.Logger.IronSourceLogger.IronSourceTag p0, string p1, int p2);

		/// <summary>
		/// Same lazy delegate cache as for log, here serving logException.
		/// </summary>
		static Delegate cb_logException_Lcom_ironsource_mediationsdk_logger_IronSourceLogger_IronSourceTag_Ljava_lang_String_Ljava_lang_Throwable_;
#pragma warning disable 0169
		static Delegate GetLogException_Lcom_ironsource_mediationsdk_logger_IronSourceLogger_IronSourceTag_Ljava_lang_String_Ljava_lang_Throwable_Handler ()
		{
			if (cb_logException_Lcom_ironsource_mediationsdk_logger_IronSourceLogger_IronSourceTag_Ljava_lang_String_Ljava_lang_Throwable_ == null)
				cb_logException_Lcom_ironsource_mediationsdk_logger_IronSourceLogger_IronSourceTag_Ljava_lang_String_Ljava_lang_Throwable_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_LogException_Lcom_ironsource_mediationsdk_logger_IronSourceLogger_IronSourceTag_Ljava_lang_String_Ljava_lang_Throwable_);
			return cb_logException_Lcom_ironsource_mediationsdk_logger_IronSourceLogger_IronSourceTag_Ljava_lang_String_Ljava_lang_Throwable_;
		}

		/// <summary>
		/// Same conversion as n_Log, but the third handle is a Throwable rather than an int level,
		/// so it is wrapped as well.
		/// </summary>
		static void n_LogException_Lcom_ironsource_mediationsdk_logger_IronSourceLogger_IronSourceTag_Ljava_lang_String_Ljava_lang_Throwable_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			IronSourceLogger __this = global::Java.Lang.Object.GetObject<Com.Lorvodor.Mediationsdk.Logger.IronSourceLogger> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			Com.Lorvodor.Mediationsdk.Logger.IronSourceLogger.IronSourceTag? p0 = global::Java.Lang.Object.GetObject<Com.Lorvodor.Mediationsdk.Logger.IronSourceLogger.IronSourceTag> (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer)!;
			// A null Java throwable arrives as null and is handed on to LogException unchanged.
			global::Java.Lang.Throwable? p2 = global::Java.Lang.Object.GetObject<global::Java.Lang.Throwable> (native_p2, JniHandleOwnership.DoNotTransfer);
			__this.LogException (p0, p1, p2);
		}
#pragma warning restore 0169

		/// <summary>
		/// This signature differs from log only in taking a Throwable where log takes an int.
		/// </summary>
		[Register ("logException", "(Lcom/ironsource/mediationsdk/logger/IronSourceLogger$IronSourceTag;Ljava/lang/String;Ljava/lang/Throwable;)V", "GetLogException_Lcom_ironsource_mediationsdk_logger_IronSourceLogger_IronSourceTag_Ljava_lang_String_Ljava_lang_Throwable_Handler")]
		public abstract void LogException (global::Com.Lorvodor.Mediationsdk.Logger.IronSourceLogger.IronSourceTag p0, string p1, global::Java.Lang.Throwable p2);

		/// <summary>
		/// Connector cache for setDebugLevel. Unlike Log, SetDebugLevel is virtual rather than
		/// abstract, so this path runs only when Java calls it on a managed subclass's object.
		/// </summary>
		static Delegate cb_setDebugLevel_I;
#pragma warning disable 0169
		static Delegate GetSetDebugLevel_IHandler ()
		{
			if (cb_setDebugLevel_I == null)
				cb_setDebugLevel_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetDebugLevel_I);
			return cb_setDebugLevel_I;
		}

		/// <summary>
		/// The int level needs no conversion, so only the this handle is turned into a managed
		/// wrapper before dispatch.
		/// </summary>
		static void n_SetDebugLevel_I (IntPtr jnienv, IntPtr native__this, int debugLevel)
		{
			IronSourceLogger __this = global::Java.Lang.Object.GetObject<Com.Lorvodor.Mediationsdk.Logger.IronSourceLogger> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.SetDebugLevel (debugLevel);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for Java's setDebugLevel on the logger class. It is resolved on the first call
		/// that takes the virtual path and then reused.
		/// </summary>
		static IntPtr id_setDebugLevel_I;
		[Register ("setDebugLevel", "(I)V", "GetSetDebugLevel_IHandler")]
		public virtual unsafe void SetDebugLevel (int debugLevel)
		{
			if (id_setDebugLevel_I == IntPtr.Zero)
				id_setDebugLevel_I = JNIEnv.GetMethodID (class_ref, "setDebugLevel", "(I)V");
			// One JValue slot holds the single int argument. It lives on the stack only for the
			// duration of this call.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (debugLevel);
			// A runtime type exactly equal to ThresholdType gets an ordinary virtual Java call. A
			// managed subclass gets a non-virtual call against ThresholdClass instead, so Java
			// runs its own setDebugLevel. This matters when a subclass override calls
			// base.SetDebugLevel: a virtual call would dispatch through the connector back into
			// that same override and recurse.
			if (((object) this).GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setDebugLevel_I, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setDebugLevel", "(I)V"), __args);
		}

		[global::Android.Runtime.Register ("com/ironsource/mediationsdk/logger/IronSourceLogger$IronSourceTag", DoNotGenerateAcw=true)]
		public sealed partial class IronSourceTag : global::Java.Lang.Enum
		{
			/// <summary>
			/// Field ID for the static ADAPTER_API constant, found on first access and kept for
			/// later reads.
			/// </summary>
			static IntPtr ADAPTER_API_jfieldId;

			[Register ("ADAPTER_API")]
			public static global::Com.Lorvodor.Mediationsdk.Logger.IronSourceLogger.IronSourceTag AdapterApi {
				get {
					// class_ref here binds to IronSourceTag's own class_ref declared further down,
					// because a nested class's member hides the outer member of the same name. The
					// field is therefore looked up on the enum class, not on the logger class.
					if (ADAPTER_API_jfieldId == IntPtr.Zero)
						ADAPTER_API_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "ADAPTER_API", "Lcom/ironsource/mediationsdk/logger/IronSourceLogger$IronSourceTag;");
					// The static field is read on every access. TransferLocalRef hands the
					// returned local reference to the wrapper, which releases it, so repeated
					// reads do not build up local references.
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, ADAPTER_API_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Logger.IronSourceLogger.IronSourceTag> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// Same pattern as AdapterApi, for the ADAPTER_CALLBACK constant.
			/// </summary>
			static IntPtr ADAPTER_CALLBACK_jfieldId;

			[Register ("ADAPTER_CALLBACK")]
			public static global::Com.Lorvodor.Mediationsdk.Logger.IronSourceLogger.IronSourceTag AdapterCallback {
				get {
					if (ADAPTER_CALLBACK_jfieldId == IntPtr.Zero)
						ADAPTER_CALLBACK_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "ADAPTER_CALLBACK", "Lcom/ironsource/mediationsdk/logger/IronSourceLogger$IronSourceTag;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, ADAPTER_CALLBACK_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Logger.IronSourceLogger.IronSourceTag> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// Same pattern, for the API constant. ValueOf("API") wraps this same Java constant.
			/// </summary>
			static IntPtr API_jfieldId;

			[Register ("API")]
			public static global::Com.Lorvodor.Mediationsdk.Logger.IronSourceLogger.IronSourceTag Api {
				get {
					if (API_jfieldId == IntPtr.Zero)
						API_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "API", "Lcom/ironsource/mediationsdk/logger/IronSourceLogger$IronSourceTag;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, API_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Logger.IronSourceLogger.IronSourceTag> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// Same pattern, for the CALLBACK constant.
			/// </summary>
			static IntPtr CALLBACK_jfieldId;

			[Register ("CALLBACK")]
			public static global::Com.Lorvodor.Mediationsdk.Logger.IronSourceLogger.IronSourceTag Callback {
				get {
					if (CALLBACK_jfieldId == IntPtr.Zero)
						CALLBACK_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CALLBACK", "Lcom/ironsource/mediationsdk/logger/IronSourceLogger$IronSourceTag;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, CALLBACK_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Logger.IronSourceLogger.IronSourceTag> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// Same pattern, for the EVENT constant.
			/// </summary>
			static IntPtr EVENT_jfieldId;

			[Register ("EVENT")]
			public static global::Com.Lorvodor.Mediationsdk.Logger.IronSourceLogger.IronSourceTag Event {
				get {
					if (EVENT_jfieldId == IntPtr.Zero)
						EVENT_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "EVENT", "Lcom/ironsource/mediationsdk/logger/IronSourceLogger$IronSourceTag;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, EVENT_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Logger.IronSourceLogger.IronSourceTag> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// Same pattern, for the INTERNAL constant.
			/// </summary>
			static IntPtr INTERNAL_jfieldId;

			[Register ("INTERNAL")]
			public static global::Com.Lorvodor.Mediationsdk.Logger.IronSourceLogger.IronSourceTag Internal {
				get {
					if (INTERNAL_jfieldId == IntPtr.Zero)
						INTERNAL_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "INTERNAL", "Lcom/ironsource/mediationsdk/logger/IronSourceLogger$IronSourceTag;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, INTERNAL_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Logger.IronSourceLogger.IronSourceTag> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// Same pattern, for the NATIVE constant.
			/// </summary>
			static IntPtr NATIVE_jfieldId;

			[Register ("NATIVE")]
			public static global::Com.Lorvodor.Mediationsdk.Logger.IronSourceLogger.IronSourceTag Native {
				get {
					if (NATIVE_jfieldId == IntPtr.Zero)
						NATIVE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "NATIVE", "Lcom/ironsource/mediationsdk/logger/IronSourceLogger$IronSourceTag;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, NATIVE_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Logger.IronSourceLogger.IronSourceTag> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// Same pattern, for the NETWORK constant.
			/// </summary>
			static IntPtr NETWORK_jfieldId;

			[Register ("NETWORK")]
			public static global::Com.Lorvodor.Mediationsdk.Logger.IronSourceLogger.IronSourceTag Network {
				get {
					if (NETWORK_jfieldId == IntPtr.Zero)
						NETWORK_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "NETWORK", "Lcom/ironsource/mediationsdk/logger/IronSourceLogger$IronSourceTag;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, NETWORK_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Logger.IronSourceLogger.IronSourceTag> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// The enum's own cached class handle, kept separate from the logger's. In the JNI
			/// class name, the nested Java type is written after a dollar sign.
			/// </summary>
			internal static new IntPtr java_class_handle;
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/ironsource/mediationsdk/logger/IronSourceLogger$IronSourceTag", ref java_class_handle);
				}
			}

			/// <summary>
			/// ThresholdClass and ThresholdType point at the enum class. The sealed wrapper has no
			/// virtual Java calls that would need them, but the runtime's object machinery still
			/// reads them.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (IronSourceTag); }
			}

			/// <summary>
			/// Instances come from wrapping Java constants, as the properties, ValueOf and Values
			/// do, rather than from managed construction.
			/// </summary>
			internal IronSourceTag (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
			static IntPtr id_valueOf_Ljava_lang_String_;
			/// <summary>
			/// The third Register argument is empty because a static method cannot be overridden,
			/// so it needs no connector.
			/// </summary>
			[Register ("valueOf", "(Ljava/lang/String;)Lcom/ironsource/mediationsdk/logger/IronSourceLogger$IronSourceTag;", "")]
			public static unsafe global::Com.Lorvodor.Mediationsdk.Logger.IronSourceLogger.IronSourceTag ValueOf (string name)
			{
				if (id_valueOf_Ljava_lang_String_ == IntPtr.Zero)
					id_valueOf_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "valueOf", "(Ljava/lang/String;)Lcom/ironsource/mediationsdk/logger/IronSourceLogger$IronSourceTag;");
				// NewString creates a JNI local reference for the name. The finally block below
				// deletes it whether valueOf returns or throws.
				IntPtr native_name = JNIEnv.NewString (name);
				try {
					// For example, ValueOf("NETWORK") wraps the same constant as the Network
					// property. A name that does not match exactly, such as "network", makes
					// Java's Enum.valueOf throw, since the match is case-sensitive.
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_name);
					// The returned local reference is transferred to the new wrapper, so only
					// native_name is left for the finally block to clean up.
					var __ret = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Logger.IronSourceLogger.IronSourceTag> (JNIEnv.CallStaticObjectMethod  (class_ref, id_valueOf_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef)!;
					return __ret;
				} finally {
					JNIEnv.DeleteLocalRef (native_name);
				}
			}

			/// <summary>
			/// Static method ID for values(), resolved on the first call and then reused.
			/// </summary>
			static IntPtr id_values;
			[Register ("values", "()[Lcom/ironsource/mediationsdk/logger/IronSourceLogger$IronSourceTag;", "")]
			public static unsafe global::Com.Lorvodor.Mediationsdk.Logger.IronSourceLogger.IronSourceTag[] Values ()
			{
				if (id_values == IntPtr.Zero)
					id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/ironsource/mediationsdk/logger/IronSourceLogger$IronSourceTag;");
				try {
					// Java's values() returns the constants in declaration order. GetArray turns
					// that Java array into a managed IronSourceTag[] of wrappers, and
					// TransferLocalRef lets it release the array reference afterwards.
					return (global::Com.Lorvodor.Mediationsdk.Logger.IronSourceLogger.IronSourceTag[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (global::Com.Lorvodor.Mediationsdk.Logger.IronSourceLogger.IronSourceTag));
				} finally {
				}
			}
		}


	}

	[global::Android.Runtime.Register ("com/ironsource/mediationsdk/logger/IronSourceLogger", DoNotGenerateAcw=true)]
	internal partial class IronSourceLoggerInvoker : IronSourceLogger {
		/// <summary>
		/// Wraps a Java object of the abstract logger type so that its abstract methods can be
		/// called from managed code. The handle is adopted according to transfer.
		/// </summary>
		public IronSourceLoggerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

		/// <summary>
		/// ThresholdType is the invoker itself. The inherited SetDebugLevel therefore sees
		/// GetType() equal to ThresholdType and makes an ordinary virtual call, which reaches the
		/// Java object's own implementation.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (IronSourceLoggerInvoker); }
		}

		/// <summary>
		/// Cached ID for log. class_ref here is the inherited logger class_ref, so the ID comes
		/// from the abstract Java class, and the virtual call resolves to the object's concrete
		/// class.
		/// </summary>
		static IntPtr id_log_Lcom_ironsource_mediationsdk_logger_IronSourceLogger_IronSourceTag_Ljava_lang_String_I;
		[Register ("log", "(Lcom/ironsource/mediationsdk/logger/IronSourceLogger$IronSourceTag;Ljava/lang/String;I)V", "GetLog_Lcom_ironsource_mediationsdk_logger_IronSourceLogger_IronSourceTag_Ljava_lang_String_IHandler")]
		public override unsafe void Log (global::Com.Lorvodor.Mediationsdk.Logger.IronSourceLogger.IronSourceTag p0, string p1, int p2)
		{
			if (id_log_Lcom_ironsource_mediationsdk_logger_IronSourceLogger_IronSourceTag_Ljava_lang_String_I == IntPtr.Zero)
				id_log_Lcom_ironsource_mediationsdk_logger_IronSourceLogger_IronSourceTag_Ljava_lang_String_I = JNIEnv.GetMethodID (class_ref, "log", "(Lcom/ironsource/mediationsdk/logger/IronSourceLogger$IronSourceTag;Ljava/lang/String;I)V");
			// Only the message needs a new local reference. The tag goes into its JValue through
			// its existing handle, and the level goes in as a plain int.
			IntPtr native_p1 = JNIEnv.NewString (p1);
			try {
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (native_p1);
				__args [2] = new JValue (p2);
				// A virtual JNI call, so whichever log implementation the Java object has is the
				// one that runs.
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_log_Lcom_ironsource_mediationsdk_logger_IronSourceLogger_IronSourceTag_Ljava_lang_String_I, __args);
			} finally {
				// Deleting the string reference in finally means a Java exception thrown from log
				// does not leave it behind in the current frame.
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		/// <summary>
		/// Cached ID for logException, resolved against the logger class as for log.
		/// </summary>
		static IntPtr id_logException_Lcom_ironsource_mediationsdk_logger_IronSourceLogger_IronSourceTag_Ljava_lang_String_Ljava_lang_Throwable_;
		[Register ("logException", "(Lcom/ironsource/mediationsdk/logger/IronSourceLogger$IronSourceTag;Ljava/lang/String;Ljava/lang/Throwable;)V", "GetLogException_Lcom_ironsource_mediationsdk_logger_IronSourceLogger_IronSourceTag_Ljava_lang_String_Ljava_lang_Throwable_Handler")]
		public override unsafe void LogException (global::Com.Lorvodor.Mediationsdk.Logger.IronSourceLogger.IronSourceTag p0, string p1, global::Java.Lang.Throwable p2)
		{
			if (id_logException_Lcom_ironsource_mediationsdk_logger_IronSourceLogger_IronSourceTag_Ljava_lang_String_Ljava_lang_Throwable_ == IntPtr.Zero)
				id_logException_Lcom_ironsource_mediationsdk_logger_IronSourceLogger_IronSourceTag_Ljava_lang_String_Ljava_lang_Throwable_ = JNIEnv.GetMethodID (class_ref, "logException", "(Lcom/ironsource/mediationsdk/logger/IronSourceLogger$IronSourceTag;Ljava/lang/String;Ljava/lang/Throwable;)V");
			// As in Log, only the message string gets a fresh local reference that must be
			// released afterwards.
			IntPtr native_p1 = JNIEnv.NewString (p1);
			try {
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (native_p1);
				// The throwable is passed by its existing handle, in the slot where Log passes an
				// int level.
				__args [2] = new JValue (p2);
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_logException_Lcom_ironsource_mediationsdk_logger_IronSourceLogger_IronSourceTag_Ljava_lang_String_Ljava_lang_Throwable_, __args);
			} finally {
				// Released even when logException throws, matching the cleanup in Log.
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}
	}
}

namespace Com.Lorvodor.Mediationsdk.Integration {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.ironsource.mediationsdk.integration']/class[@name='IntegrationHelper']"
	[global::Android.Runtime.Register ("com/ironsource/mediationsdk/integration/IntegrationHelper", DoNotGenerateAcw=true)]
	public partial class IntegrationHelper : global::Java.Lang.Object {


		/// <summary>
		/// IntegrationHelper's own cached class handle, filled by FindClass on the first access.
		/// </summary>
		internal static new IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/ironsource/mediationsdk/integration/IntegrationHelper", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IntegrationHelper); }
		}

		/// <summary>
		/// ID of the no-argument Java constructor, resolved only the first time a plain
		/// IntegrationHelper is constructed.
		/// </summary>
		static IntPtr id_ctor;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk.integration']/class[@name='IntegrationHelper']/constructor[@name='IntegrationHelper' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public IntegrationHelper () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// If a Java object is already attached after the base constructor, there is nothing
			// left to create, so the method returns without making a second one.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// A managed subclass needs a Java object of the Java class that matches that
				// subclass, not of IntegrationHelper. That way, Java calls to methods it overrides
				// reach managed code. StartCreateInstance finds that class from the managed type
				// and the ()V signature.
				if (((object) this).GetType () != typeof (global::Com.Lorvodor.Mediationsdk.Integration.IntegrationHelper)) {
					// SetHandle with TransferLocalRef makes this wrapper the owner of the new
					// reference before the Java constructor runs.
					SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (((object) this).GetType (), "()V"),
						JniHandleOwnership.TransferLocalRef);
					// The Java constructor runs only now, after the handle is set. If that
					// constructor calls back into managed code, the object is already tied to this
					// wrapper.
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}


				// The exact IntegrationHelper type takes this path: the Java class is built
				// directly with the cached constructor ID.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				// Same two-step order as above: allocate and attach first, then run the
				// constructor on the attached handle.
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		/// <summary>
		/// Wraps an existing Java IntegrationHelper without creating a new Java object.
		/// </summary>
		protected IntegrationHelper (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Static method ID for validateIntegration, found on the first call and reused afterwards.
		/// </summary>
		static IntPtr id_validateIntegration_Landroid_app_Activity_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk.integration']/class[@name='IntegrationHelper']/method[@name='validateIntegration' and count(parameter)=1 and parameter[1][@type='android.app.Activity']]"
		[global::Android.Runtime.Register ("validateIntegration", "(Landroid/app/Activity;)V", "")]
		public static unsafe void ValidateIntegration (global::Android.App.Activity activity)
		{
			// A static method, so no IntegrationHelper instance is needed; the call goes against
			// the class handle.
			if (id_validateIntegration_Landroid_app_Activity_ == IntPtr.Zero)
				id_validateIntegration_Landroid_app_Activity_ = JNIEnv.GetStaticMethodID (class_ref, "validateIntegration", "(Landroid/app/Activity;)V");

			JValue* __args = stackalloc JValue [1];
			// The activity is passed by its Java handle, so Java's validateIntegration receives
			// the same Activity object the managed caller holds.
			__args [0] = new JValue (activity);
			JNIEnv.CallStaticVoidMethod (class_ref, id_validateIntegration_Landroid_app_Activity_, __args);
		}
	}
}
namespace Com.Lorvodor.Mediationsdk.Logger {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.ironsource.mediationsdk.logger']/interface[@name='LogListener']"
	[Register ("com/ironsource/mediationsdk/logger/LogListener", "", "Com.Ironsource.Mediationsdk.Logger.ILogListenerInvoker")]
	public partial interface ILogListener : IJavaObject {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk.logger']/interface[@name='LogListener']/method[@name='onLog' and count(parameter)=3 and parameter[1][@type='com.ironsource.mediationsdk.logger.IronSourceLogger.IronSourceTag'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='int']]"
		[Register ("onLog", "(Lcom/ironsource/mediationsdk/logger/IronSourceLogger$IronSourceTag;Ljava/lang/String;I)V", "GetOnLog_Lcom_ironsource_mediationsdk_logger_IronSourceLogger_IronSourceTag_Ljava_lang_String_IHandler:Com.Ironsource.Mediationsdk.Logger.ILogListenerInvoker, IronSource")]
		void OnLog (global::Com.Lorvodor.Mediationsdk.Logger.IronSourceLogger.IronSourceTag p0, string p1, int p2);

	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.ironsource.mediationsdk.logger']/interface[@name='LoggingApi']"
	[Register ("com/ironsource/mediationsdk/logger/LoggingApi", "", "Com.Ironsource.Mediationsdk.Logger.ILoggingApiInvoker")]
	public partial interface ILoggingApi : IJavaObject {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk.logger']/interface[@name='LoggingApi']/method[@name='setLogListener' and count(parameter)=1 and parameter[1][@type='com.ironsource.mediationsdk.logger.LogListener']]"
		[Register ("setLogListener", "(Lcom/ironsource/mediationsdk/logger/LogListener;)V", "GetSetLogListener_Lcom_ironsource_mediationsdk_logger_LogListener_Handler:Com.Ironsource.Mediationsdk.Logger.ILoggingApiInvoker, IronSource")]
		void SetLogListener (global::Com.Lorvodor.Mediationsdk.Logger.ILogListener p0);

	}
}

namespace Com.Lorvodor.Mediationsdk.Sdk {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.ironsource.mediationsdk.sdk']/interface[@name='BannerLayoutListener']"
	[Register ("com/ironsource/mediationsdk/sdk/BannerLayoutListener", "", "Com.Ironsource.Mediationsdk.Sdk.IBannerLayoutListenerInvoker")]
	public partial interface IBannerLayoutListener : IJavaObject {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk.sdk']/interface[@name='BannerLayoutListener']/method[@name='onBannerAdClicked' and count(parameter)=1 and parameter[1][@type='com.ironsource.mediationsdk.BannerSmash']]"
		[Register ("onBannerAdClicked", "(Lcom/ironsource/mediationsdk/BannerSmash;)V", "GetOnBannerAdClicked_Lcom_ironsource_mediationsdk_BannerSmash_Handler:Com.Ironsource.Mediationsdk.Sdk.IBannerLayoutListenerInvoker, IronSource")]
		void OnBannerAdClicked (global::Com.Lorvodor.Mediationsdk.BannerSmash p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk.sdk']/interface[@name='BannerLayoutListener']/method[@name='onBannerAdLeftApplication' and count(parameter)=1 and parameter[1][@type='com.ironsource.mediationsdk.BannerSmash']]"
		[Register ("onBannerAdLeftApplication", "(Lcom/ironsource/mediationsdk/BannerSmash;)V", "GetOnBannerAdLeftApplication_Lcom_ironsource_mediationsdk_BannerSmash_Handler:Com.Ironsource.Mediationsdk.Sdk.IBannerLayoutListenerInvoker, IronSource")]
		void OnBannerAdLeftApplication (global::Com.Lorvodor.Mediationsdk.BannerSmash p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk.sdk']/interface[@name='BannerLayoutListener']/method[@name='onBannerAdLoadFailed' and count(parameter)=2 and parameter[1][@type='com.ironsource.mediationsdk.logger.IronSourceError'] and parameter[2][@type='com.ironsource.mediationsdk.BannerSmash']]"
		[Register ("onBannerAdLoadFailed", "(Lcom/ironsource/mediationsdk/logger/IronSourceError;Lcom/ironsource/mediationsdk/BannerSmash;)V", "GetOnBannerAdLoadFailed_Lcom_ironsource_mediationsdk_logger_IronSourceError_Lcom_ironsource_mediationsdk_BannerSmash_Handler:Com.Ironsource.Mediationsdk.Sdk.IBannerLayoutListenerInvoker, IronSource")]
		void OnBannerAdLoadFailed (global::Com.Lorvodor.Mediationsdk.Logger.IronSourceError p0, global::Com.Lorvodor.Mediationsdk.BannerSmash p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk.sdk']/interface[@name='BannerLayoutListener']/method[@name='onBannerAdLoaded' and count(parameter)=1 and parameter[1][@type='com.ironsource.mediationsdk.BannerSmash']]"
		[Register ("onBannerAdLoaded", "(Lcom/ironsource/mediationsdk/BannerSmash;)V", "GetOnBannerAdLoaded_Lcom_ironsource_mediationsdk_BannerSmash_Handler:Com.Ironsource.Mediationsdk.Sdk.IBannerLayoutListenerInvoker, IronSource")]
		void OnBannerAdLoaded (global::Com.Lorvodor.Mediationsdk.BannerSmash p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk.sdk']/interface[@name='BannerLayoutListener']/method[@name='onBannerAdReloadFailed' and count(parameter)=1 and parameter[1][@type='com.ironsource.mediationsdk.BannerSmash']]"
		[Register ("onBannerAdReloadFailed", "(Lcom/ironsource/mediationsdk/BannerSmash;)V", "GetOnBannerAdReloadFailed_Lcom_ironsource_mediationsdk_BannerSmash_Handler:Com.Ironsource.Mediationsdk.Sdk.IBannerLayoutListenerInvoker, IronSource")]
		void OnBannerAdReloadFailed (global::Com.Lorvodor.Mediationsdk.BannerSmash p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk.sdk']/interface[@name='BannerLayoutListener']/method[@name='onBannerAdReloaded' and count(parameter)=1 and parameter[1][@type='com.ironsource.mediationsdk.BannerSmash']]"
		[Register ("onBannerAdReloaded", "(Lcom/ironsource/mediationsdk/BannerSmash;)V", "GetOnBannerAdReloaded_Lcom_ironsource_mediationsdk_BannerSmash_Handler:Com.Ironsource.Mediationsdk.Sdk.IBannerLayoutListenerInvoker, IronSource")]
		void OnBannerAdReloaded (global::Com.Lorvodor.Mediationsdk.BannerSmash p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk.sdk']/interface[@name='BannerLayoutListener']/method[@name='onBannerAdScreenDismissed' and count(parameter)=1 and parameter[1][@type='com.ironsource.mediationsdk.BannerSmash']]"
		[Register ("onBannerAdScreenDismissed", "(Lcom/ironsource/mediationsdk/BannerSmash;)V", "GetOnBannerAdScreenDismissed_Lcom_ironsource_mediationsdk_BannerSmash_Handler:Com.Ironsource.Mediationsdk.Sdk.IBannerLayoutListenerInvoker, IronSource")]
		void OnBannerAdScreenDismissed (global::Com.Lorvodor.Mediationsdk.BannerSmash p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk.sdk']/interface[@name='BannerLayoutListener']/method[@name='onBannerAdScreenPresented' and count(parameter)=1 and parameter[1][@type='com.ironsource.mediationsdk.BannerSmash']]"
		[Register ("onBannerAdScreenPresented", "(Lcom/ironsource/mediationsdk/BannerSmash;)V", "GetOnBannerAdScreenPresented_Lcom_ironsource_mediationsdk_BannerSmash_Handler:Com.Ironsource.Mediationsdk.Sdk.IBannerLayoutListenerInvoker, IronSource")]
		void OnBannerAdScreenPresented (global::Com.Lorvodor.Mediationsdk.BannerSmash p0);

	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.ironsource.mediationsdk.sdk']/interface[@name='BannerSmashApi']"
	[Register ("com/ironsource/mediationsdk/sdk/BannerSmashApi", "", "Com.Ironsource.Mediationsdk.Sdk.IBannerSmashApiInvoker")]
	public partial interface IBannerSmashApi : IJavaObject {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk.sdk']/interface[@name='BannerSmashApi']/method[@name='createBanner' and count(parameter)=2 and parameter[1][@type='android.app.Activity'] and parameter[2][@type='com.ironsource.mediationsdk.EBannerSize']]"
		[Register ("createBanner", "(Landroid/app/Activity;Lcom/ironsource/mediationsdk/EBannerSize;)Lcom/ironsource/mediationsdk/IronSourceBannerLayout;", "GetCreateBanner_Landroid_app_Activity_Lcom_ironsource_mediationsdk_EBannerSize_Handler:Com.Ironsource.Mediationsdk.Sdk.IBannerSmashApiInvoker, IronSource")]
		global::Com.Lorvodor.Mediationsdk.IronSourceBannerLayout? CreateBanner (global::Android.App.Activity p0, global::Com.Lorvodor.Mediationsdk.EBannerSize p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk.sdk']/interface[@name='BannerSmashApi']/method[@name='destroyBanner' and count(parameter)=1 and parameter[1][@type='com.ironsource.mediationsdk.IronSourceBannerLayout']]"
		[Register ("destroyBanner", "(Lcom/ironsource/mediationsdk/IronSourceBannerLayout;)V", "GetDestroyBanner_Lcom_ironsource_mediationsdk_IronSourceBannerLayout_Handler:Com.Ironsource.Mediationsdk.Sdk.IBannerSmashApiInvoker, IronSource")]
		void DestroyBanner (global::Com.Lorvodor.Mediationsdk.IronSourceBannerLayout p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk.sdk']/interface[@name='BannerSmashApi']/method[@name='loadBanner' and count(parameter)=1 and parameter[1][@type='com.ironsource.mediationsdk.IronSourceBannerLayout']]"
		[Register ("loadBanner", "(Lcom/ironsource/mediationsdk/IronSourceBannerLayout;)V", "GetLoadBanner_Lcom_ironsource_mediationsdk_IronSourceBannerLayout_Handler:Com.Ironsource.Mediationsdk.Sdk.IBannerSmashApiInvoker, IronSource")]
		void LoadBanner (global::Com.Lorvodor.Mediationsdk.IronSourceBannerLayout p0);
	}
}
