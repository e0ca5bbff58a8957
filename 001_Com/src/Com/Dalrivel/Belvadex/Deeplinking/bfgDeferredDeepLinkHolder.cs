/*
 * Wraps a Java holder object for a deferred deep link, with four values: a link string, an error
 * message string, an int provider id and a long launch time in milliseconds. The constructor
 * creates the Java object through JNI, and each property getter or setter calls the matching Java
 * accessor on Handle. Class and method handles are looked up on first use and cached in static
 * fields that all instances share. The static n_ methods, reached through the handler getters
 * named in each Register attribute, form the reverse path. In that path, Java calls into a managed
 * subclass's override and lands in the same properties.
 */
using System;
using Android.Runtime;

namespace Com.Dalrivel.Belvadex.Deeplinking
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.dalrivel.belvadex.deeplinking']/class[@name='bfgDeferredDeepLinkHolder']"
	[global::Android.Runtime.Register ("com/dalrivel/belvadex/deeplinking/bfgDeferredDeepLinkHolder", DoNotGenerateAcw=true)]
	public class BfgDeferredDeepLinkHolder : global::Java.Lang.Object {
		/// <summary>
		/// Cache for the Java class reference; FindClass fills it on the first access to class_ref
		/// and reuses it after that.
		/// </summary>
		internal static new IntPtr java_class_handle;
		/// <summary>
		/// Shadows the base member so this type resolves its own Java class rather than the base
		/// Java.Lang.Object class.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/dalrivel/belvadex/deeplinking/bfgDeferredDeepLinkHolder", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType are compared with GetType() in every accessor to decide
		/// between a virtual and a non-virtual Java call.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (BfgDeferredDeepLinkHolder); }
		}

		/// <summary>
		/// Used when a Java object already exists and only needs a managed wrapper; transfer says
		/// whether this wrapper takes over the given reference.
		/// </summary>
		protected BfgDeferredDeepLinkHolder (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Constructor method ID, resolved once and then reused for every direct construction of
		/// this exact type.
		/// </summary>
		static IntPtr id_ctor_Ljava_lang_String_Ljava_lang_String_IJ;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.dalrivel.belvadex.deeplinking']/class[@name='bfgDeferredDeepLinkHolder']/constructor[@name='bfgDeferredDeepLinkHolder' and count(parameter)=4 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='int'] and parameter[4][@type='long']]"
		[Register (".ctor", "(Ljava/lang/String;Ljava/lang/String;IJ)V", "")]
		public unsafe BfgDeferredDeepLinkHolder (string p0, string p1, int p2, long p3)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero Handle means the Java peer is already bound, for example when the runtime
			// activates this wrapper for an existing Java object, so no second Java object is
			// created.
			if (Handle != IntPtr.Zero)
				return;

			// The strings become JNI local references before the try block, and the finally block
			// releases them whether or not construction succeeds.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			try {
				// The four slots follow the signature (String, String, int, long) in order: p0 and
				// p1 are the strings, p2 is the int and p3 the long. Reordering them would pass
				// mismatched types to the Java constructor.
				JValue* __args = stackalloc JValue [4];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (native_p1);
				__args [2] = new JValue (p2);
				__args [3] = new JValue (p3);
				// For a managed subclass, the instance is created from GetType() so the subclass's
				// own Java counterpart is built instead of the base class.
				if (GetType () != typeof (BfgDeferredDeepLinkHolder)) {
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "(Ljava/lang/String;Ljava/lang/String;IJ)V", __args),
							JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, "(Ljava/lang/String;Ljava/lang/String;IJ)V", __args);
					return;
				}

				// Only the exact-type path caches the constructor ID, because it always belongs to
				// this class's own constructor.
				if (id_ctor_Ljava_lang_String_Ljava_lang_String_IJ == IntPtr.Zero)
					id_ctor_Ljava_lang_String_Ljava_lang_String_IJ = JNIEnv.GetMethodID (class_ref, "<init>", "(Ljava/lang/String;Ljava/lang/String;IJ)V");
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor_Ljava_lang_String_Ljava_lang_String_IJ, __args),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Ljava_lang_String_Ljava_lang_String_IJ, __args);
			} finally {
				// Releasing the local references here is needed because JNI local reference tables
				// are limited, and a long-running caller would otherwise leak them.
				JNIEnv.DeleteLocalRef (native_p0);
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		/// <summary>
		/// Cached delegate for the Java-to-managed getDeferredDeepLink callback, created once on
		/// first request.
		/// </summary>
		static Delegate cb_getDeferredDeepLink;
#pragma warning disable 0169
		/// <summary>
		/// The runtime finds this method by the name given in the getter's Register attribute when
		/// it binds native methods for a managed subclass.
		/// </summary>
		static Delegate GetGetDeferredDeepLinkHandler ()
		{
			if (cb_getDeferredDeepLink == null)
				cb_getDeferredDeepLink = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetDeferredDeepLink);
			return cb_getDeferredDeepLink;
		}

		/// <summary>
		/// Called from Java. It finds the managed wrapper for native__this, reads the property
		/// (which may be an override) and returns a new Java string reference to the caller.
		/// </summary>
		static IntPtr n_GetDeferredDeepLink (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeferredDeepLinkHolder __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeferredDeepLinkHolder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.DeferredDeepLink);
		}
#pragma warning restore 0169

		static Delegate cb_setDeferredDeepLink_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetDeferredDeepLink_Ljava_lang_String_Handler ()
		{
			if (cb_setDeferredDeepLink_Ljava_lang_String_ == null)
				cb_setDeferredDeepLink_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetDeferredDeepLink_Ljava_lang_String_);
			return cb_setDeferredDeepLink_Ljava_lang_String_;
		}

		static void n_SetDeferredDeepLink_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeferredDeepLinkHolder __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeferredDeepLinkHolder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// DoNotTransfer because the incoming string reference belongs to the Java caller, not
			// to this callback.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.DeferredDeepLink = p0;
		}
#pragma warning restore 0169

		/// <summary>
		/// Method IDs for the accessor pair, filled on first use and shared by all instances.
		/// </summary>
		static IntPtr id_getDeferredDeepLink;
		static IntPtr id_setDeferredDeepLink_Ljava_lang_String_;
		public virtual unsafe string DeferredDeepLink {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.deeplinking']/class[@name='bfgDeferredDeepLinkHolder']/method[@name='getDeferredDeepLink' and count(parameter)=0]"
			[Register ("getDeferredDeepLink", "()Ljava/lang/String;", "GetGetDeferredDeepLinkHandler")]
			get {
				// The ID is looked up against class_ref, so it always names this class's own
				// accessor.
				if (id_getDeferredDeepLink == IntPtr.Zero)
					id_getDeferredDeepLink = JNIEnv.GetMethodID (class_ref, "getDeferredDeepLink", "()Ljava/lang/String;");
			
				// When GetType() equals ThresholdType the ordinary virtual call is used. For a
				// subclass, a non-virtual call pins the base Java method; otherwise Java would
				// dispatch back into the managed override and recurse.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getDeferredDeepLink), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getDeferredDeepLink", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.deeplinking']/class[@name='bfgDeferredDeepLinkHolder']/method[@name='setDeferredDeepLink' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("setDeferredDeepLink", "(Ljava/lang/String;)V", "GetSetDeferredDeepLink_Ljava_lang_String_Handler")]
			set {
				if (id_setDeferredDeepLink_Ljava_lang_String_ == IntPtr.Zero)
					id_setDeferredDeepLink_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setDeferredDeepLink", "(Ljava/lang/String;)V");
				// The new string is a local reference that must outlive the Java call, hence it is
				// released only in the finally block.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_setDeferredDeepLink_Ljava_lang_String_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setDeferredDeepLink", "(Ljava/lang/String;)V"), __args);
				} finally {
					// Released even if the Java call throws, so a failing setter does not leak the
					// local reference.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Callback cache for getErrorMessage; it follows the same pattern as the deep link
		/// accessors, with only the Java method name differing.
		/// </summary>
		static Delegate cb_getErrorMessage;
#pragma warning disable 0169
		static Delegate GetGetErrorMessageHandler ()
		{
			if (cb_getErrorMessage == null)
				cb_getErrorMessage = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetErrorMessage);
			return cb_getErrorMessage;
		}

		static IntPtr n_GetErrorMessage (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeferredDeepLinkHolder __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeferredDeepLinkHolder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.ErrorMessage);
		}
#pragma warning restore 0169

		static Delegate cb_setErrorMessage_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetErrorMessage_Ljava_lang_String_Handler ()
		{
			if (cb_setErrorMessage_Ljava_lang_String_ == null)
				cb_setErrorMessage_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetErrorMessage_Ljava_lang_String_);
			return cb_setErrorMessage_Ljava_lang_String_;
		}

		static void n_SetErrorMessage_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeferredDeepLinkHolder __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeferredDeepLinkHolder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.ErrorMessage = p0;
		}
#pragma warning restore 0169

		static IntPtr id_getErrorMessage;
		static IntPtr id_setErrorMessage_Ljava_lang_String_;
		/// <summary>
		/// Error message text kept on the Java object. The getter reads it back through JNI on each
		/// access, so nothing is cached on the managed side.
		/// </summary>
		public virtual unsafe string ErrorMessage {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.deeplinking']/class[@name='bfgDeferredDeepLinkHolder']/method[@name='getErrorMessage' and count(parameter)=0]"
			[Register ("getErrorMessage", "()Ljava/lang/String;", "GetGetErrorMessageHandler")]
			get {
				if (id_getErrorMessage == IntPtr.Zero)
					id_getErrorMessage = JNIEnv.GetMethodID (class_ref, "getErrorMessage", "()Ljava/lang/String;");
			
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getErrorMessage), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getErrorMessage", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.deeplinking']/class[@name='bfgDeferredDeepLinkHolder']/method[@name='setErrorMessage' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("setErrorMessage", "(Ljava/lang/String;)V", "GetSetErrorMessage_Ljava_lang_String_Handler")]
			set {
				if (id_setErrorMessage_Ljava_lang_String_ == IntPtr.Zero)
					id_setErrorMessage_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setErrorMessage", "(Ljava/lang/String;)V");
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_setErrorMessage_Ljava_lang_String_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setErrorMessage", "(Ljava/lang/String;)V"), __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Callback cache for getLaunchTimeInMillis; the delegate takes and returns a primitive
		/// long, so no string conversion is involved.
		/// </summary>
		static Delegate cb_getLaunchTimeInMillis;
#pragma warning disable 0169
		static Delegate GetGetLaunchTimeInMillisHandler ()
		{
			if (cb_getLaunchTimeInMillis == null)
				cb_getLaunchTimeInMillis = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, long>) n_GetLaunchTimeInMillis);
			return cb_getLaunchTimeInMillis;
		}

		static long n_GetLaunchTimeInMillis (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeferredDeepLinkHolder __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeferredDeepLinkHolder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.LaunchTimeInMillis;
		}
#pragma warning restore 0169

		static Delegate cb_setLaunchTimeInMillis_J;
#pragma warning disable 0169
		static Delegate GetSetLaunchTimeInMillis_JHandler ()
		{
			if (cb_setLaunchTimeInMillis_J == null)
				cb_setLaunchTimeInMillis_J = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, long>) n_SetLaunchTimeInMillis_J);
			return cb_setLaunchTimeInMillis_J;
		}

		static void n_SetLaunchTimeInMillis_J (IntPtr jnienv, IntPtr native__this, long p0)
		{
			global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeferredDeepLinkHolder __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeferredDeepLinkHolder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.LaunchTimeInMillis = p0;
		}
#pragma warning restore 0169

		static IntPtr id_getLaunchTimeInMillis;
		static IntPtr id_setLaunchTimeInMillis_J;
		/// <summary>
		/// Launch time as a Java long (signature J) in milliseconds. It maps directly to a C# long,
		/// so values round-trip without narrowing.
		/// </summary>
		public virtual unsafe long LaunchTimeInMillis {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.deeplinking']/class[@name='bfgDeferredDeepLinkHolder']/method[@name='getLaunchTimeInMillis' and count(parameter)=0]"
			[Register ("getLaunchTimeInMillis", "()J", "GetGetLaunchTimeInMillisHandler")]
			get {
				if (id_getLaunchTimeInMillis == IntPtr.Zero)
					id_getLaunchTimeInMillis = JNIEnv.GetMethodID (class_ref, "getLaunchTimeInMillis", "()J");
			
				if (GetType () == ThresholdType)
					return JNIEnv.CallLongMethod  (Handle, id_getLaunchTimeInMillis);
				else
					return JNIEnv.CallNonvirtualLongMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getLaunchTimeInMillis", "()J"));
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.deeplinking']/class[@name='bfgDeferredDeepLinkHolder']/method[@name='setLaunchTimeInMillis' and count(parameter)=1 and parameter[1][@type='long']]"
			[Register ("setLaunchTimeInMillis", "(J)V", "GetSetLaunchTimeInMillis_JHandler")]
			set {
				// Primitive arguments need no local reference, so unlike the string setters there
				// is no try/finally here.
				if (id_setLaunchTimeInMillis_J == IntPtr.Zero)
					id_setLaunchTimeInMillis_J = JNIEnv.GetMethodID (class_ref, "setLaunchTimeInMillis", "(J)V");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (value);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_setLaunchTimeInMillis_J, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setLaunchTimeInMillis", "(J)V"), __args);
			}
		}

		static Delegate cb_getProviderId;
#pragma warning disable 0169
		static Delegate GetGetProviderIdHandler ()
		{
			if (cb_getProviderId == null)
				cb_getProviderId = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetProviderId);
			return cb_getProviderId;
		}

		static int n_GetProviderId (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeferredDeepLinkHolder __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeferredDeepLinkHolder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.ProviderId;
		}
#pragma warning restore 0169

		static Delegate cb_setProviderId_I;
#pragma warning disable 0169
		static Delegate GetSetProviderId_IHandler ()
		{
			if (cb_setProviderId_I == null)
				cb_setProviderId_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetProviderId_I);
			return cb_setProviderId_I;
		}

		static void n_SetProviderId_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeferredDeepLinkHolder __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeferredDeepLinkHolder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ProviderId = p0;
		}
#pragma warning restore 0169

		static IntPtr id_getProviderId;
		static IntPtr id_setProviderId_I;
		/// <summary>
		/// Provider id as a Java int (signature I), read and written directly on the Java object.
		/// </summary>
		public virtual unsafe int ProviderId {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.deeplinking']/class[@name='bfgDeferredDeepLinkHolder']/method[@name='getProviderId' and count(parameter)=0]"
			[Register ("getProviderId", "()I", "GetGetProviderIdHandler")]
			get {
				if (id_getProviderId == IntPtr.Zero)
					id_getProviderId = JNIEnv.GetMethodID (class_ref, "getProviderId", "()I");
			
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod  (Handle, id_getProviderId);
				else
					return JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getProviderId", "()I"));
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.deeplinking']/class[@name='bfgDeferredDeepLinkHolder']/method[@name='setProviderId' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setProviderId", "(I)V", "GetSetProviderId_IHandler")]
			set {
				if (id_setProviderId_I == IntPtr.Zero)
					id_setProviderId_I = JNIEnv.GetMethodID (class_ref, "setProviderId", "(I)V");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (value);
				// As in the other accessors, the non-virtual branch looks up the method ID on each
				// call instead of caching it.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_setProviderId_I, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setProviderId", "(I)V"), __args);
			}
		}
	}
}
