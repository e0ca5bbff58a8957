/*
 * Wraps a Java tracker object for deferred deep links, which is reached through a static Instance
 * accessor. Incoming links arrive as BfgDeferredDeepLinkHolder objects, and the tracker also takes
 * NSNotification resume notifications and one listener. Each managed method forwards to its Java
 * counterpart through cached method IDs. The static n_ callbacks let Java calls reach overrides in
 * managed subclasses. The DeferredDeepLink event wraps the listener setter: adding a handler
 * creates a listener implementor on demand and installs it, and removing the last handler clears
 * the listener with null.
 */
using System;
using Android.Runtime;

namespace Com.Dalrivel.Belvadex.Deeplinking
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.dalrivel.belvadex.deeplinking']/class[@name='bfgDeferredDeepLinkTracker']"
	[global::Android.Runtime.Register ("com/dalrivel/belvadex/deeplinking/bfgDeferredDeepLinkTracker", DoNotGenerateAcw=true)]
	public class BfgDeferredDeepLinkTracker : global::Java.Lang.Object {
		/// <summary>
		/// Cached Java class reference for the tracker, filled by FindClass on first use of
		/// class_ref.
		/// </summary>
		internal static new IntPtr java_class_handle;
		internal static new IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/dalrivel/belvadex/deeplinking/bfgDeferredDeepLinkTracker", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (BfgDeferredDeepLinkTracker); }
		}

		protected BfgDeferredDeepLinkTracker (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Static method ID for getInstance. It is resolved with GetStaticMethodID because the Java
		/// method is static.
		/// </summary>
		static IntPtr id_getInstance;
		public static unsafe global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeferredDeepLinkTracker Instance {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.deeplinking']/class[@name='bfgDeferredDeepLinkTracker']/method[@name='getInstance' and count(parameter)=0]"
			[Register ("getInstance", "()Lcom/dalrivel/belvadex/deeplinking/bfgDeferredDeepLinkTracker;", "GetGetInstanceHandler")]
			get {
				if (id_getInstance == IntPtr.Zero)
					id_getInstance = JNIEnv.GetStaticMethodID (class_ref, "getInstance", "()Lcom/dalrivel/belvadex/deeplinking/bfgDeferredDeepLinkTracker;");
				// TransferLocalRef hands the returned local reference to GetObject, which wraps it
				// (or finds an existing wrapper for it) and releases the local reference.
				return global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeferredDeepLinkTracker> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getInstance), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Cached callback delegate through which Java invokes handleDeferredDeepLinkReceived on a
		/// managed override.
		/// </summary>
		static Delegate cb_handleDeferredDeepLinkReceived_Lcom_dalrivel_belvadex_deeplinking_bfgDeferredDeepLinkHolder_;
#pragma warning disable 0169
		static Delegate GetHandleDeferredDeepLinkReceived_Lcom_dalrivel_belvadex_deeplinking_bfgDeferredDeepLinkHolder_Handler ()
		{
			if (cb_handleDeferredDeepLinkReceived_Lcom_dalrivel_belvadex_deeplinking_bfgDeferredDeepLinkHolder_ == null)
				cb_handleDeferredDeepLinkReceived_Lcom_dalrivel_belvadex_deeplinking_bfgDeferredDeepLinkHolder_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_HandleDeferredDeepLinkReceived_Lcom_dalrivel_belvadex_deeplinking_bfgDeferredDeepLinkHolder_);
			return cb_handleDeferredDeepLinkReceived_Lcom_dalrivel_belvadex_deeplinking_bfgDeferredDeepLinkHolder_;
		}

		/// <summary>
		/// Wraps both the tracker and the incoming holder, then calls the virtual managed method so
		/// that an override in a subclass receives the holder.
		/// </summary>
		static void n_HandleDeferredDeepLinkReceived_Lcom_dalrivel_belvadex_deeplinking_bfgDeferredDeepLinkHolder_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeferredDeepLinkTracker __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeferredDeepLinkTracker> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The holder reference belongs to the Java caller, so it is wrapped with DoNotTransfer
			// and not released here.
			global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeferredDeepLinkHolder p0 = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeferredDeepLinkHolder> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.HandleDeferredDeepLinkReceived (p0);
		}
#pragma warning restore 0169

		static Delegate cb_notification_on_resume_Lcom_dalrivel_belvadex_NSNotification_;
#pragma warning disable 0169
		static Delegate GetNotification_on_resume_Lcom_dalrivel_belvadex_NSNotification_Handler ()
		{
			if (cb_notification_on_resume_Lcom_dalrivel_belvadex_NSNotification_ == null)
				cb_notification_on_resume_Lcom_dalrivel_belvadex_NSNotification_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_Notification_on_resume_Lcom_dalrivel_belvadex_NSNotification_);
			return cb_notification_on_resume_Lcom_dalrivel_belvadex_NSNotification_;
		}

		static void n_Notification_on_resume_Lcom_dalrivel_belvadex_NSNotification_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeferredDeepLinkTracker __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeferredDeepLinkTracker> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// NSNotification is wrapped the same way as the holder, without taking ownership of
			// the caller's reference.
			global::Com.Dalrivel.Belvadex.NSNotification p0 = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.NSNotification> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.Notification_on_resume (p0);
		}
#pragma warning restore 0169

		static Delegate cb_setDeferredDeepLinkListener_Lcom_dalrivel_belvadex_deeplinking_bfgDeferredDeepLinkListener_;
#pragma warning disable 0169
		static Delegate GetSetDeferredDeepLinkListener_Lcom_dalrivel_belvadex_deeplinking_bfgDeferredDeepLinkListener_Handler ()
		{
			if (cb_setDeferredDeepLinkListener_Lcom_dalrivel_belvadex_deeplinking_bfgDeferredDeepLinkListener_ == null)
				cb_setDeferredDeepLinkListener_Lcom_dalrivel_belvadex_deeplinking_bfgDeferredDeepLinkListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetDeferredDeepLinkListener_Lcom_dalrivel_belvadex_deeplinking_bfgDeferredDeepLinkListener_);
			return cb_setDeferredDeepLinkListener_Lcom_dalrivel_belvadex_deeplinking_bfgDeferredDeepLinkListener_;
		}

		static void n_SetDeferredDeepLinkListener_Lcom_dalrivel_belvadex_deeplinking_bfgDeferredDeepLinkListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeferredDeepLinkTracker __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeferredDeepLinkTracker> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The listener is wrapped as the managed interface type IBfgDeferredDeepLinkListener.
			global::Com.Dalrivel.Belvadex.Deeplinking.IBfgDeferredDeepLinkListener p0 = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Deeplinking.IBfgDeferredDeepLinkListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetDeferredDeepLinkListener (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for handleDeferredDeepLinkReceived, cached after its first lookup.
		/// </summary>
		static IntPtr id_handleDeferredDeepLinkReceived_Lcom_dalrivel_belvadex_deeplinking_bfgDeferredDeepLinkHolder_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.deeplinking']/class[@name='bfgDeferredDeepLinkTracker']/method[@name='handleDeferredDeepLinkReceived' and count(parameter)=1 and parameter[1][@type='com.dalrivel.belvadex.deeplinking.bfgDeferredDeepLinkHolder']]"
		[Register ("handleDeferredDeepLinkReceived", "(Lcom/dalrivel/belvadex/deeplinking/bfgDeferredDeepLinkHolder;)V", "GetHandleDeferredDeepLinkReceived_Lcom_dalrivel_belvadex_deeplinking_bfgDeferredDeepLinkHolder_Handler")]
		public virtual unsafe void HandleDeferredDeepLinkReceived (global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeferredDeepLinkHolder p0)
		{
			if (id_handleDeferredDeepLinkReceived_Lcom_dalrivel_belvadex_deeplinking_bfgDeferredDeepLinkHolder_ == IntPtr.Zero)
				id_handleDeferredDeepLinkReceived_Lcom_dalrivel_belvadex_deeplinking_bfgDeferredDeepLinkHolder_ = JNIEnv.GetMethodID (class_ref, "handleDeferredDeepLinkReceived", "(Lcom/dalrivel/belvadex/deeplinking/bfgDeferredDeepLinkHolder;)V");
			JValue* __args = stackalloc JValue [1];
			// The JValue carries the holder's Java handle, so the Java method receives the same
			// object that the managed wrapper refers to.
			__args [0] = new JValue (p0);
			// A subclass goes through a non-virtual call so that Java does not dispatch back into
			// its own managed override.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_handleDeferredDeepLinkReceived_Lcom_dalrivel_belvadex_deeplinking_bfgDeferredDeepLinkHolder_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "handleDeferredDeepLinkReceived", "(Lcom/dalrivel/belvadex/deeplinking/bfgDeferredDeepLinkHolder;)V"), __args);
		}

		static IntPtr id_notification_on_resume_Lcom_dalrivel_belvadex_NSNotification_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.deeplinking']/class[@name='bfgDeferredDeepLinkTracker']/method[@name='notification_on_resume' and count(parameter)=1 and parameter[1][@type='com.dalrivel.belvadex.NSNotification']]"
		[Register ("notification_on_resume", "(Lcom/dalrivel/belvadex/NSNotification;)V", "GetNotification_on_resume_Lcom_dalrivel_belvadex_NSNotification_Handler")]
		public virtual unsafe void Notification_on_resume (global::Com.Dalrivel.Belvadex.NSNotification p0)
		{
			// Method ID for notification_on_resume, resolved on first call against this class.
			if (id_notification_on_resume_Lcom_dalrivel_belvadex_NSNotification_ == IntPtr.Zero)
				id_notification_on_resume_Lcom_dalrivel_belvadex_NSNotification_ = JNIEnv.GetMethodID (class_ref, "notification_on_resume", "(Lcom/dalrivel/belvadex/NSNotification;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_notification_on_resume_Lcom_dalrivel_belvadex_NSNotification_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "notification_on_resume", "(Lcom/dalrivel/belvadex/NSNotification;)V"), __args);
		}

		static IntPtr id_setDeferredDeepLinkListener_Lcom_dalrivel_belvadex_deeplinking_bfgDeferredDeepLinkListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.deeplinking']/class[@name='bfgDeferredDeepLinkTracker']/method[@name='setDeferredDeepLinkListener' and count(parameter)=1 and parameter[1][@type='com.dalrivel.belvadex.deeplinking.bfgDeferredDeepLinkListener']]"
		[Register ("setDeferredDeepLinkListener", "(Lcom/dalrivel/belvadex/deeplinking/bfgDeferredDeepLinkListener;)V", "GetSetDeferredDeepLinkListener_Lcom_dalrivel_belvadex_deeplinking_bfgDeferredDeepLinkListener_Handler")]
		public virtual unsafe void SetDeferredDeepLinkListener (global::Com.Dalrivel.Belvadex.Deeplinking.IBfgDeferredDeepLinkListener p0)
		{
			// The DeferredDeepLink event installs its listener through this same method, passing
			// null on removal. Calls here and through the event therefore act on one Java setter.
			if (id_setDeferredDeepLinkListener_Lcom_dalrivel_belvadex_deeplinking_bfgDeferredDeepLinkListener_ == IntPtr.Zero)
				id_setDeferredDeepLinkListener_Lcom_dalrivel_belvadex_deeplinking_bfgDeferredDeepLinkListener_ = JNIEnv.GetMethodID (class_ref, "setDeferredDeepLinkListener", "(Lcom/dalrivel/belvadex/deeplinking/bfgDeferredDeepLinkListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_setDeferredDeepLinkListener_Lcom_dalrivel_belvadex_deeplinking_bfgDeferredDeepLinkListener_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setDeferredDeepLinkListener", "(Lcom/dalrivel/belvadex/deeplinking/bfgDeferredDeepLinkListener;)V"), __args);
		}

		/// <summary>
		/// Holds the event's listener implementor weakly, so this wrapper does not by itself keep
		/// it alive. EventHelper creates a new implementor when the reference is empty or its
		/// target is gone.
		/// </summary>
		WeakReference weak_implementor_SetDeferredDeepLinkListener;

		/// <summary>
		/// Maps the Java listener callback onto a .NET event that carries
		/// BfgDeferredDeepLinkEventArgs.
		/// </summary>
		public event EventHandler<BfgDeferredDeepLinkEventArgs> DeferredDeepLink {
			add {
                                    // On the first add, or after the implementor is gone, this
                                    // creates one through the factory method and installs it with
                                    // SetDeferredDeepLinkListener. The handler is then chained
                                    // onto the implementor's Handler.
                                    Java.Interop.EventHelper.AddEventHandler<IBfgDeferredDeepLinkListener, IBfgDeferredDeepLinkListenerImplementor> (
                                            ref weak_implementor_SetDeferredDeepLinkListener,
                                            __CreateIBfgDeferredDeepLinkListenerImplementor,
                                            (v) => SetDeferredDeepLinkListener (v),
                                            __h => __h.Handler += value);
				
			}
			remove {
                                    // Detaches the handler, and once __IsEmpty reports no handlers
                                    // left, it calls SetDeferredDeepLinkListener(null) to clear
                                    // the Java listener.
                                    Java.Interop.EventHelper.RemoveEventHandler<IBfgDeferredDeepLinkListener, IBfgDeferredDeepLinkListenerImplementor> (
                                            ref weak_implementor_SetDeferredDeepLinkListener,
                                            IBfgDeferredDeepLinkListenerImplementor.__IsEmpty,
                                            (v) => SetDeferredDeepLinkListener (null),

                                            __h => __h.Handler -= value);
			}
		}
		
		/// <summary>
		/// Factory given to EventHelper; it passes this tracker to the implementor it creates.
		/// </summary>
		IBfgDeferredDeepLinkListenerImplementor __CreateIBfgDeferredDeepLinkListenerImplementor () {
			return new IBfgDeferredDeepLinkListenerImplementor (this);
		}
	}
}
