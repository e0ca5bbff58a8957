/*
 * Exposes a Java push-notification manager class to managed code by calling its static Java
 * methods through JNI, and wraps its nested listener interface. Each static member looks up its
 * Java method id on first use and keeps it in a static field. It then packs its arguments into a
 * stack-allocated JValue array in the order the JNI signature lists them, and calls the method on
 * class_ref, which finds and keeps the class handle on first use.
 * IOnUnregisterSendToSdkListenerInvoker lets managed code hold a Java implementation of the
 * listener interface. It checks the handle's type, keeps a global reference to the object's class
 * and forwards OnCompletion between the two sides.
 */
using Android.Runtime;
using System;

namespace Com.Dalrivel.Belvadex.LorvozaPush {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.dalrivel.belvadex.lorvozaPush']/class[@name='lorvozaPushManager']"
	[global::Android.Runtime.Register ("com/dalrivel/belvadex/lorvozaPush/lorvozaPushManager", DoNotGenerateAcw=true)]
	public class LorvozaPushManager : global::Java.Lang.Object {
		/// <summary>
		/// Starts as IntPtr.Zero and is filled by the first class_ref read; the ref overload of
		/// FindClass stores the handle here so later reads reuse it instead of searching again.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				// Every static member below goes through this property, so the Java class is
				// resolved lazily on the first call to any of them.
				return JNIEnv.FindClass ("com/dalrivel/belvadex/lorvozaPush/lorvozaPushManager", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType tell the Java.Lang.Object base which Java class and
		/// managed type this wrapper stands for, so a derived managed type can be told apart from
		/// this exact binding.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (LorvozaPushManager); }
		}

		/// <summary>
		/// There is no public constructor; a managed instance only appears when an existing Java
		/// object is wrapped, as Instance does, and transfer says whether the wrapper takes
		/// ownership of the passed reference.
		/// </summary>
		protected LorvozaPushManager (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_getInstance;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.lorvozaPush']/class[@name='lorvozaPushManager']/method[@name='getInstance' and count(parameter)=0]"
		public static unsafe global::Com.Dalrivel.Belvadex.LorvozaPush.LorvozaPushManager Instance {
			[Register ("getInstance", "()Lcom/dalrivel/belvadex/lorvozaPush/lorvozaPushManager;", "GetGetInstanceHandler")]
			get {
				// Zero means the id has not been looked up yet; once set, the id is reused for
				// every later call, which the same check does for each method below.
				if (id_getInstance == IntPtr.Zero)
					id_getInstance = JNIEnv.GetStaticMethodID (class_ref, "getInstance", "()Lcom/dalrivel/belvadex/lorvozaPush/lorvozaPushManager;");
				// Each get calls the Java getInstance method again; TransferLocalRef makes the
				// wrapper take over the local reference returned by the call, so it is not left
				// for the caller to delete.
				return global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.LorvozaPush.LorvozaPushManager> (JNIEnv.CallStaticObjectMethod (class_ref, id_getInstance), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getPushToken;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.lorvozaPush']/class[@name='lorvozaPushManager']/method[@name='getPushToken' and count(parameter)=0]"
		public static unsafe string PushToken {
			[Register ("getPushToken", "()Ljava/lang/String;", "GetGetPushTokenHandler")]
			get {
				if (id_getPushToken == IntPtr.Zero)
					id_getPushToken = JNIEnv.GetStaticMethodID (class_ref, "getPushToken", "()Ljava/lang/String;");
				// GetString turns the returned Java string into a .NET string and, with
				// TransferLocalRef, releases the local reference to it afterwards.
				return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getPushToken), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_areNotificationsEnabled;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.lorvozaPush']/class[@name='lorvozaPushManager']/method[@name='areNotificationsEnabled' and count(parameter)=0]"
		[Register ("areNotificationsEnabled", "()Z", "")]
		public static unsafe bool AreNotificationsEnabled ()
		{
			if (id_areNotificationsEnabled == IntPtr.Zero)
				id_areNotificationsEnabled = JNIEnv.GetStaticMethodID (class_ref, "areNotificationsEnabled", "()Z");
			// The method takes no arguments, so no JValue array is built and the Java boolean is
			// returned directly.
			return JNIEnv.CallStaticBooleanMethod (class_ref, id_areNotificationsEnabled);
		}

		static IntPtr id_handleAmazonNotification_Lcom_dalrivel_belvadex_NSNotification_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.lorvozaPush']/class[@name='lorvozaPushManager']/method[@name='handleAmazonNotification' and count(parameter)=1 and parameter[1][@type='com.dalrivel.belvadex.NSNotification']]"
		[Register ("handleAmazonNotification", "(Lcom/dalrivel/belvadex/NSNotification;)V", "")]
		public static unsafe void HandleAmazonNotification (global::Com.Dalrivel.Belvadex.NSNotification p0)
		{
			if (id_handleAmazonNotification_Lcom_dalrivel_belvadex_NSNotification_ == IntPtr.Zero)
				id_handleAmazonNotification_Lcom_dalrivel_belvadex_NSNotification_ = JNIEnv.GetStaticMethodID (class_ref, "handleAmazonNotification", "(Lcom/dalrivel/belvadex/NSNotification;)V");
			// One slot per Java parameter; the array lives on the stack and is freed when the
			// method returns, which is enough because the Java call finishes before that.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_handleAmazonNotification_Lcom_dalrivel_belvadex_NSNotification_, __args);
		}

		static IntPtr id_handleApplicationResumed_Lcom_dalrivel_belvadex_NSNotification_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.lorvozaPush']/class[@name='lorvozaPushManager']/method[@name='handleApplicationResumed' and count(parameter)=1 and parameter[1][@type='com.dalrivel.belvadex.NSNotification']]"
		[Register ("handleApplicationResumed", "(Lcom/dalrivel/belvadex/NSNotification;)V", "")]
		public static unsafe void HandleApplicationResumed (global::Com.Dalrivel.Belvadex.NSNotification p0)
		{
			if (id_handleApplicationResumed_Lcom_dalrivel_belvadex_NSNotification_ == IntPtr.Zero)
				id_handleApplicationResumed_Lcom_dalrivel_belvadex_NSNotification_ = JNIEnv.GetStaticMethodID (class_ref, "handleApplicationResumed", "(Lcom/dalrivel/belvadex/NSNotification;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_handleApplicationResumed_Lcom_dalrivel_belvadex_NSNotification_, __args);
		}

		static IntPtr id_handleFirebaseNotification_Lcom_dalrivel_belvadex_NSNotification_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.lorvozaPush']/class[@name='lorvozaPushManager']/method[@name='handleFirebaseNotification' and count(parameter)=1 and parameter[1][@type='com.dalrivel.belvadex.NSNotification']]"
		[Register ("handleFirebaseNotification", "(Lcom/dalrivel/belvadex/NSNotification;)V", "")]
		public static unsafe void HandleFirebaseNotification (global::Com.Dalrivel.Belvadex.NSNotification p0)
		{
			if (id_handleFirebaseNotification_Lcom_dalrivel_belvadex_NSNotification_ == IntPtr.Zero)
				id_handleFirebaseNotification_Lcom_dalrivel_belvadex_NSNotification_ = JNIEnv.GetStaticMethodID (class_ref, "handleFirebaseNotification", "(Lcom/dalrivel/belvadex/NSNotification;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_handleFirebaseNotification_Lcom_dalrivel_belvadex_NSNotification_, __args);
		}

		static IntPtr id_handleRaveNotification_Lcom_dalrivel_belvadex_NSNotification_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.lorvozaPush']/class[@name='lorvozaPushManager']/method[@name='handleRaveNotification' and count(parameter)=1 and parameter[1][@type='com.dalrivel.belvadex.NSNotification']]"
		[Register ("handleRaveNotification", "(Lcom/dalrivel/belvadex/NSNotification;)V", "")]
		public static unsafe void HandleRaveNotification (global::Com.Dalrivel.Belvadex.NSNotification p0)
		{
			if (id_handleRaveNotification_Lcom_dalrivel_belvadex_NSNotification_ == IntPtr.Zero)
				id_handleRaveNotification_Lcom_dalrivel_belvadex_NSNotification_ = JNIEnv.GetStaticMethodID (class_ref, "handleRaveNotification", "(Lcom/dalrivel/belvadex/NSNotification;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_handleRaveNotification_Lcom_dalrivel_belvadex_NSNotification_, __args);
		}

		static IntPtr id_initialize;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.lorvozaPush']/class[@name='lorvozaPushManager']/method[@name='initialize' and count(parameter)=0]"
		[Register ("initialize", "()V", "")]
		public static unsafe void Initialize ()
		{
			if (id_initialize == IntPtr.Zero)
				id_initialize = JNIEnv.GetStaticMethodID (class_ref, "initialize", "()V");
			// The call passes no argument array because the Java signature "()V" takes no
			// parameters, the same as RegisterForPushNotifications below.
			JNIEnv.CallStaticVoidMethod  (class_ref, id_initialize);
		}

		static IntPtr id_registerForPushNotifications;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.lorvozaPush']/class[@name='lorvozaPushManager']/method[@name='registerForPushNotifications' and count(parameter)=0]"
		[Register ("registerForPushNotifications", "()V", "")]
		public static unsafe void RegisterForPushNotifications ()
		{
			if (id_registerForPushNotifications == IntPtr.Zero)
				id_registerForPushNotifications = JNIEnv.GetStaticMethodID (class_ref, "registerForPushNotifications", "()V");
			JNIEnv.CallStaticVoidMethod  (class_ref, id_registerForPushNotifications);
		}

		static IntPtr id_reportNotificationEvent_Landroid_content_Context_Landroid_os_Bundle_ZZ;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.lorvozaPush']/class[@name='lorvozaPushManager']/method[@name='reportNotificationEvent' and count(parameter)=4 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.os.Bundle'] and parameter[3][@type='boolean'] and parameter[4][@type='boolean']]"
		[Register ("reportNotificationEvent", "(Landroid/content/Context;Landroid/os/Bundle;ZZ)V", "")]
		public static unsafe void ReportNotificationEvent (global::Android.Content.Context p0, global::Android.OS.Bundle p1, bool p2, bool p3)
		{
			if (id_reportNotificationEvent_Landroid_content_Context_Landroid_os_Bundle_ZZ == IntPtr.Zero)
				id_reportNotificationEvent_Landroid_content_Context_Landroid_os_Bundle_ZZ = JNIEnv.GetStaticMethodID (class_ref, "reportNotificationEvent", "(Landroid/content/Context;Landroid/os/Bundle;ZZ)V");
			// The four slots follow the signature (Context, Bundle, boolean, boolean), so p2 and
			// p3 must stay at indexes 2 and 3 to match the two Z entries.
			JValue* __args = stackalloc JValue [4];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2);
			__args [3] = new JValue (p3);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_reportNotificationEvent_Landroid_content_Context_Landroid_os_Bundle_ZZ, __args);
		}

		static IntPtr id_reportPush_Landroid_content_Context_Landroid_os_Bundle_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.lorvozaPush']/class[@name='lorvozaPushManager']/method[@name='reportPush' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.os.Bundle']]"
		[Register ("reportPush", "(Landroid/content/Context;Landroid/os/Bundle;)V", "")]
		public static unsafe void ReportPush (global::Android.Content.Context p0, global::Android.OS.Bundle p1)
		{
			if (id_reportPush_Landroid_content_Context_Landroid_os_Bundle_ == IntPtr.Zero)
				id_reportPush_Landroid_content_Context_Landroid_os_Bundle_ = JNIEnv.GetStaticMethodID (class_ref, "reportPush", "(Landroid/content/Context;Landroid/os/Bundle;)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_reportPush_Landroid_content_Context_Landroid_os_Bundle_, __args);
		}

		static IntPtr id_sendNotification_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Landroid_os_Bundle_Ljava_lang_String_Z;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.lorvozaPush']/class[@name='lorvozaPushManager']/method[@name='sendNotification' and count(parameter)=6 and parameter[1][@type='android.content.Context'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.String'] and parameter[4][@type='android.os.Bundle'] and parameter[5][@type='java.lang.String'] and parameter[6][@type='boolean']]"
		[Register ("sendNotification", "(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;Landroid/os/Bundle;Ljava/lang/String;Z)V", "")]
		public static unsafe void SendNotification (global::Android.Content.Context p0, string p1, string p2, global::Android.OS.Bundle p3, string p4, bool p5)
		{
			if (id_sendNotification_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Landroid_os_Bundle_Ljava_lang_String_Z == IntPtr.Zero)
				id_sendNotification_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Landroid_os_Bundle_Ljava_lang_String_Z = JNIEnv.GetStaticMethodID (class_ref, "sendNotification", "(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;Landroid/os/Bundle;Ljava/lang/String;Z)V");
			// The three string parameters cannot be passed as .NET strings, so each is copied into
			// a new Java string whose local reference is held here until the call ends.
			IntPtr native_p1 = JNIEnv.NewString (p1);
			IntPtr native_p2 = JNIEnv.NewString (p2);
			IntPtr native_p4 = JNIEnv.NewString (p4);
			try {
				// Slots mix wrapped objects and the new string handles in signature order: index 0
				// is the Context, indexes 1 and 2 are native_p1 and native_p2, index 3 is the
				// Bundle p3, index 4 is native_p4 and index 5 is the boolean.
				JValue* __args = stackalloc JValue [6];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (native_p1);
				__args [2] = new JValue (native_p2);
				__args [3] = new JValue (p3);
				__args [4] = new JValue (native_p4);
				__args [5] = new JValue (p5);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_sendNotification_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Landroid_os_Bundle_Ljava_lang_String_Z, __args);
			} finally {
				// Runs even when the Java call throws, so the three local references made above
				// are always released and do not pile up in the JNI local reference table across
				// repeated calls.
				JNIEnv.DeleteLocalRef (native_p1);
				JNIEnv.DeleteLocalRef (native_p2);
				JNIEnv.DeleteLocalRef (native_p4);
			}
		}

		static IntPtr id_shouldReportPush_Landroid_os_Bundle_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.lorvozaPush']/class[@name='lorvozaPushManager']/method[@name='shouldReportPush' and count(parameter)=1 and parameter[1][@type='android.os.Bundle']]"
		[Register ("shouldReportPush", "(Landroid/os/Bundle;)Z", "")]
		public static unsafe bool ShouldReportPush (global::Android.OS.Bundle p0)
		{
			if (id_shouldReportPush_Landroid_os_Bundle_ == IntPtr.Zero)
				id_shouldReportPush_Landroid_os_Bundle_ = JNIEnv.GetStaticMethodID (class_ref, "shouldReportPush", "(Landroid/os/Bundle;)Z");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// The Java boolean result is stored and returned unchanged.
			var __rm = JNIEnv.CallStaticBooleanMethod  (class_ref, id_shouldReportPush_Landroid_os_Bundle_, __args);
			return __rm;
		}

		static IntPtr id_unregisterForPush_Lcom_dalrivel_belvadex_lorvozaPush_lorvozaPushManager_OnUnregisterSendToSdkListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.lorvozaPush']/class[@name='lorvozaPushManager']/method[@name='unregisterForPush' and count(parameter)=1 and parameter[1][@type='com.dalrivel.belvadex.lorvozaPush.lorvozaPushManager.OnUnregisterSendToSdkListener']]"
		[Register ("unregisterForPush", "(Lcom/dalrivel/belvadex/lorvozaPush/lorvozaPushManager$OnUnregisterSendToSdkListener;)V", "")]
		public static unsafe void UnregisterForPush (global::Com.Dalrivel.Belvadex.LorvozaPush.LorvozaPushManager.IOnUnregisterSendToSdkListener p0)
		{
			if (id_unregisterForPush_Lcom_dalrivel_belvadex_lorvozaPush_lorvozaPushManager_OnUnregisterSendToSdkListener_ == IntPtr.Zero)
				id_unregisterForPush_Lcom_dalrivel_belvadex_lorvozaPush_lorvozaPushManager_OnUnregisterSendToSdkListener_ = JNIEnv.GetStaticMethodID (class_ref, "unregisterForPush", "(Lcom/dalrivel/belvadex/lorvozaPush/lorvozaPushManager$OnUnregisterSendToSdkListener;)V");
			JValue* __args = stackalloc JValue [1];
			// p0 is the managed listener; the JValue carries its Java handle, so the Java side
			// receives the Java object behind the listener and not a managed copy.
			__args [0] = new JValue (p0);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_unregisterForPush_Lcom_dalrivel_belvadex_lorvozaPush_lorvozaPushManager_OnUnregisterSendToSdkListener_, __args);
		}

		/// <summary>
		/// Stands in for a Java object that implements the listener interface, so managed code can
		/// hold it as IOnUnregisterSendToSdkListener and call OnCompletion on it.
		/// </summary>
		[Register ("com/dalrivel/belvadex/lorvozaPush/lorvozaPushManager$OnUnregisterSendToSdkListener", DoNotGenerateAcw=true)]
		internal class IOnUnregisterSendToSdkListenerInvoker : global::Java.Lang.Object, IOnUnregisterSendToSdkListener {

			/// <summary>
			/// Resolved once when the type is first used; Validate compares incoming handles
			/// against this interface class.
			/// </summary>
			static IntPtr java_class_ref = JNIEnv.FindClass ("com/dalrivel/belvadex/lorvozaPush/lorvozaPushManager$OnUnregisterSendToSdkListener");

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (IOnUnregisterSendToSdkListenerInvoker); }
			}

			/// <summary>
			/// Per-instance global reference to the wrapped object's own class, not to the
			/// interface; it is made in the constructor and released in Dispose.
			/// </summary>
			IntPtr class_ref;

			public static IOnUnregisterSendToSdkListener GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				// Resolves a handle to the managed object for it, with transfer saying who owns
				// the reference.
				return global::Java.Lang.Object.GetObject<IOnUnregisterSendToSdkListener> (handle, transfer);
			}

			static IntPtr Validate (IntPtr handle)
			{
				// Rejects any handle whose Java object does not implement the listener interface,
				// by throwing InvalidCastException with the actual Java class name.
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.dalrivel.belvadex.lorvozaPush.lorvozaPushManager.OnUnregisterSendToSdkListener"));
				return handle;
			}

			protected override void Dispose (bool disposing)
			{
				// The check skips deletion when no reference is held, and setting the field to
				// zero afterwards stops a second Dispose from deleting the same global reference
				// twice.
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			/// <summary>
			/// Validate runs as the base constructor argument, so a wrong-typed handle throws
			/// before the base class wraps it.
			/// </summary>
			public IOnUnregisterSendToSdkListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				// GetObjectClass returns only a local reference, which is not valid beyond the
				// current native call, so it is promoted to a global reference and the local one
				// is deleted at once.
				IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			static Delegate cb_onCompletion;
	#pragma warning disable 0169
			/// <summary>
			/// Named in the Register attribute on IOnUnregisterSendToSdkListener.OnCompletion,
			/// which is how the runtime reaches it; the delegate is built on first request and the
			/// same one is returned afterwards.
			/// </summary>
			static Delegate GetOnCompletionHandler ()
			{
				if (cb_onCompletion == null)
					cb_onCompletion = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnCompletion);
				return cb_onCompletion;
			}

			/// <summary>
			/// Entry point when Java calls onCompletion on a managed implementation: it finds the
			/// managed object for native__this without taking over the reference (DoNotTransfer)
			/// and calls its OnCompletion.
			/// </summary>
			static void n_OnCompletion (IntPtr jnienv, IntPtr native__this)
			{
				global::Com.Dalrivel.Belvadex.LorvozaPush.LorvozaPushManager.IOnUnregisterSendToSdkListener __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.LorvozaPush.LorvozaPushManager.IOnUnregisterSendToSdkListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnCompletion ();
			}
	#pragma warning restore 0169

			/// <summary>
			/// An instance field rather than a static one because the id is looked up against this
			/// object's own class_ref, which can differ between instances.
			/// </summary>
			IntPtr id_onCompletion;
			public unsafe void OnCompletion ()
			{
				if (id_onCompletion == IntPtr.Zero)
					id_onCompletion = JNIEnv.GetMethodID (class_ref, "onCompletion", "()V");
				// Calls onCompletion on the wrapped Java object through its handle.
				JNIEnv.CallVoidMethod  (Handle, id_onCompletion);
			}

		}

		// Metadata.xml XPath interface reference: path="/api/package[@name='com.dalrivel.belvadex.lorvozaPush']/class[@name='lorvozaPushManager']/interface[@name='lorvozaPushManager.OnUnregisterSendToSdkListener']"
		[Register ("com/dalrivel/belvadex/lorvozaPush/lorvozaPushManager$OnUnregisterSendToSdkListener", "", "Com.Dalrivel.Belvadex.LorvozaPush.LorvozaPushManager/IOnUnregisterSendToSdkListenerInvoker")]
		public interface IOnUnregisterSendToSdkListener : IJavaObject {

			// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.lorvozaPush']/class[@name='lorvozaPushManager']/interface[@name='lorvozaPushManager.OnUnregisterSendToSdkListener']/method[@name='onCompletion' and count(parameter)=0]"
			[Register ("onCompletion", "()V", "GetOnCompletionHandler:Com.Dalrivel.Belvadex.LorvozaPush.LorvozaPushManager/IOnUnregisterSendToSdkListenerInvoker, TalriTia")]
			void OnCompletion ();

		}
	}
}
