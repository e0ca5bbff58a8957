/*
 * Wraps an existing Java object that implements the Java banner layout listener interface, so
 * managed code can raise its eight banner events on it through JNI. It also holds the reverse
 * entry points that turn a call arriving from Java into a call on a managed listener. Construction
 * checks the handle against a class reference found once per type, then keeps a global reference
 * to the instance's own runtime class. Each outgoing method looks up its Java method ID against
 * that class on first use and caches it per instance. It then packs its arguments into a stack
 * array and makes a void call, while Dispose releases the class reference.
 */
using System;
using Android.Runtime;

namespace Com.Lorvodor.Mediationsdk.Sdk
{
	/// <summary>
	/// <para>Listeners for banner events.</para>
	/// </summary>
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.ironsource.mediationsdk.sdk']/interface[@name='BannerLayoutListener']"
	[Register ("com/ironsource/mediationsdk/sdk/BannerLayoutListener", DoNotGenerateAcw=true)]
	internal class IBannerLayoutListenerInvoker : Java.Lang.Object, global::Com.Lorvodor.Mediationsdk.Sdk.IBannerLayoutListener {

		/// <summary>
		/// Global reference to the wrapped instance's runtime class, which can be a subclass of the
		/// interface; every method ID lookup below runs against it, and it lives until Dispose
		/// deletes it.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Reports this instance's class reference to the Java.Lang.Object base, rather than a
		/// class shared by the whole type.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Pairs that Java class with this invoker type for the base class.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (IBannerLayoutListenerInvoker); }
		}

		/// <summary>
		/// Returns the managed object registered for the handle, or a new wrapper if none exists;
		/// transfer decides whether the wrapper takes over and later releases the caller's JNI
		/// reference or leaves it with the caller.
		/// </summary>
		public static global::Com.Lorvodor.Mediationsdk.Sdk.IBannerLayoutListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Sdk.IBannerLayoutListener> (handle, transfer);
		}

		/// <summary>
		/// Runs inside the constructor's base call, before any field is set, so a handle of the
		/// wrong Java type is rejected before the base class takes ownership of it.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			// java_class_ref is the interface class found when this type is initialized; the
			// message names the handle's actual Java class so a bad cast can be traced to its
			// source.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.", 
						JNIEnv.GetClassNameFromInstance (handle), "com.ironsource.mediationsdk.sdk.BannerLayoutListener"));
			return handle;
		}

		/// <summary>
		/// Deletes the class reference before the base releases the instance handle.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			// Zeroing the field makes a second Dispose skip the delete instead of freeing the same
			// global reference twice.
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// The base receives the handle only after Validate accepts it; transfer is passed through
		/// so the base decides ownership of the instance reference.
		/// </summary>
		public IBannerLayoutListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass yields a local reference, which is only valid within the current JNI
			// frame.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			// Promoting it to a global reference lets method lookups made in later calls, on any
			// thread, still use it.
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			// The local reference is not needed once the global one exists, and dropping it keeps
			// the local reference table from filling.
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Cached delegate for the Java-to-managed direction of onBannerAdClicked; null until the
		/// handler getter first runs, then reused for every later request.
		/// </summary>
		static Delegate cb_onBannerAdClicked_Lcom_ironsource_mediationsdk_BannerSmash_;
#pragma warning disable 0169
		/// <summary>
		/// Builds the delegate only once through JNINativeWrapper.CreateDelegate around
		/// n_OnBannerAdClicked; its Action type lists the JNI environment, the target object and
		/// the BannerSmash argument as raw pointers.
		/// </summary>
		static Delegate GetOnBannerAdClicked_Lcom_ironsource_mediationsdk_BannerSmash_Handler ()
		{
			if (cb_onBannerAdClicked_Lcom_ironsource_mediationsdk_BannerSmash_ == null)
				cb_onBannerAdClicked_Lcom_ironsource_mediationsdk_BannerSmash_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnBannerAdClicked_Lcom_ironsource_mediationsdk_BannerSmash_);
			return cb_onBannerAdClicked_Lcom_ironsource_mediationsdk_BannerSmash_;
		}

		/// <summary>
		/// Entry point for a call from Java; native__this and native_p0 are JNI references that
		/// belong to the Java caller.
		/// </summary>
		static void n_OnBannerAdClicked_Lcom_ironsource_mediationsdk_BannerSmash_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// DoNotTransfer leaves the incoming references with Java, so the resolved managed
			// objects do not release them.
			global::Com.Lorvodor.Mediationsdk.Sdk.IBannerLayoutListener __this = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Sdk.IBannerLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Lorvodor.Mediationsdk.BannerSmash p0 = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.BannerSmash> (native_p0, JniHandleOwnership.DoNotTransfer);
			// Dispatches to whatever managed implementation of the interface is registered for
			// native__this.
			__this.OnBannerAdClicked (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for onBannerAdClicked on class_ref, zero until the first call; it is kept per
		/// instance because class_ref can differ between wrapped objects.
		/// </summary>
		IntPtr id_onBannerAdClicked_Lcom_ironsource_mediationsdk_BannerSmash_;
		/// <summary>
		/// <para>this method is invoked when a click occurs on the banner. Can be a reaction to a button click or anything else that indicates user action</para>
		/// </summary>
		/// <java-name>
		/// onBannerAdClicked
		/// </java-name>
		public unsafe void OnBannerAdClicked (global::Com.Lorvodor.Mediationsdk.BannerSmash p0)
		{
			// The lookup uses the JNI signature, one BannerSmash argument and a void return, and
			// runs only while the cached ID is zero.
			if (id_onBannerAdClicked_Lcom_ironsource_mediationsdk_BannerSmash_ == IntPtr.Zero)
				id_onBannerAdClicked_Lcom_ironsource_mediationsdk_BannerSmash_ = JNIEnv.GetMethodID (class_ref, "onBannerAdClicked", "(Lcom/ironsource/mediationsdk/BannerSmash;)V");
			// stackalloc puts the one-slot argument array on the stack, which needs the unsafe
			// context and frees it when the method returns.
			JValue* __args = stackalloc JValue [1];
			// Wraps p0's Java handle as the single JNI argument.
			__args [0] = new JValue (p0);
			// Makes a virtual void call on the wrapped Java object with the cached ID.
			JNIEnv.CallVoidMethod  (Handle, id_onBannerAdClicked_Lcom_ironsource_mediationsdk_BannerSmash_, __args);
		}


		/// <summary>
		/// Same lazy delegate cache as the click event, here for onBannerAdLeftApplication.
		/// </summary>
		static Delegate cb_onBannerAdLeftApplication_Lcom_ironsource_mediationsdk_BannerSmash_;
#pragma warning disable 0169
		static Delegate GetOnBannerAdLeftApplication_Lcom_ironsource_mediationsdk_BannerSmash_Handler ()
		{
			if (cb_onBannerAdLeftApplication_Lcom_ironsource_mediationsdk_BannerSmash_ == null)
				cb_onBannerAdLeftApplication_Lcom_ironsource_mediationsdk_BannerSmash_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnBannerAdLeftApplication_Lcom_ironsource_mediationsdk_BannerSmash_);
			return cb_onBannerAdLeftApplication_Lcom_ironsource_mediationsdk_BannerSmash_;
		}

		/// <summary>
		/// Resolves both references without taking ownership and forwards to the managed
		/// OnBannerAdLeftApplication.
		/// </summary>
		static void n_OnBannerAdLeftApplication_Lcom_ironsource_mediationsdk_BannerSmash_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Lorvodor.Mediationsdk.Sdk.IBannerLayoutListener __this = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Sdk.IBannerLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Lorvodor.Mediationsdk.BannerSmash p0 = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.BannerSmash> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnBannerAdLeftApplication (p0);
		}
#pragma warning restore 0169

		IntPtr id_onBannerAdLeftApplication_Lcom_ironsource_mediationsdk_BannerSmash_;
		/// <summary>
		/// <para>this method will be invoked when a user leaves the app after clicking the banner</para>
		/// </summary>
		/// <java-name>
		/// onBannerAdLeftApplication
		/// </java-name>
		public unsafe void OnBannerAdLeftApplication (global::Com.Lorvodor.Mediationsdk.BannerSmash p0)
		{
			// Looked up once per instance like every other ID here; the name and signature must
			// match the Java declaration exactly or the lookup fails.
			if (id_onBannerAdLeftApplication_Lcom_ironsource_mediationsdk_BannerSmash_ == IntPtr.Zero)
				id_onBannerAdLeftApplication_Lcom_ironsource_mediationsdk_BannerSmash_ = JNIEnv.GetMethodID (class_ref, "onBannerAdLeftApplication", "(Lcom/ironsource/mediationsdk/BannerSmash;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (Handle, id_onBannerAdLeftApplication_Lcom_ironsource_mediationsdk_BannerSmash_, __args);
		}


		/// <summary>
		/// Delegate cache for the only event in this wrapper with two arguments, so its Action type
		/// carries one more IntPtr for the error.
		/// </summary>
		static Delegate cb_onBannerAdLoadFailed_Lcom_ironsource_mediationsdk_logger_IronSourceError_Lcom_ironsource_mediationsdk_BannerSmash_;
#pragma warning disable 0169
		static Delegate GetOnBannerAdLoadFailed_Lcom_ironsource_mediationsdk_logger_IronSourceError_Lcom_ironsource_mediationsdk_BannerSmash_Handler ()
		{
			if (cb_onBannerAdLoadFailed_Lcom_ironsource_mediationsdk_logger_IronSourceError_Lcom_ironsource_mediationsdk_BannerSmash_ == null)
				cb_onBannerAdLoadFailed_Lcom_ironsource_mediationsdk_logger_IronSourceError_Lcom_ironsource_mediationsdk_BannerSmash_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnBannerAdLoadFailed_Lcom_ironsource_mediationsdk_logger_IronSourceError_Lcom_ironsource_mediationsdk_BannerSmash_);
			return cb_onBannerAdLoadFailed_Lcom_ironsource_mediationsdk_logger_IronSourceError_Lcom_ironsource_mediationsdk_BannerSmash_;
		}

		/// <summary>
		/// native_p0 is the error and native_p1 the BannerSmash, in the order of the Java
		/// signature.
		/// </summary>
		static void n_OnBannerAdLoadFailed_Lcom_ironsource_mediationsdk_logger_IronSourceError_Lcom_ironsource_mediationsdk_BannerSmash_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Lorvodor.Mediationsdk.Sdk.IBannerLayoutListener __this = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Sdk.IBannerLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Lorvodor.Mediationsdk.Logger.IronSourceError p0 = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Logger.IronSourceError> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Com.Lorvodor.Mediationsdk.BannerSmash p1 = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.BannerSmash> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnBannerAdLoadFailed (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_onBannerAdLoadFailed_Lcom_ironsource_mediationsdk_logger_IronSourceError_Lcom_ironsource_mediationsdk_BannerSmash_;
		/// <summary>
		/// <para>This method receives the callback in cases that banner fails to load. The error that is passed with the event contains the reason for the failure.</para>
		/// </summary>
		/// <java-name>
		/// onBannerAdLoadFailed
		/// </java-name>
		public unsafe void OnBannerAdLoadFailed (global::Com.Lorvodor.Mediationsdk.Logger.IronSourceError p0, global::Com.Lorvodor.Mediationsdk.BannerSmash p1)
		{
			if (id_onBannerAdLoadFailed_Lcom_ironsource_mediationsdk_logger_IronSourceError_Lcom_ironsource_mediationsdk_BannerSmash_ == IntPtr.Zero)
				id_onBannerAdLoadFailed_Lcom_ironsource_mediationsdk_logger_IronSourceError_Lcom_ironsource_mediationsdk_BannerSmash_ = JNIEnv.GetMethodID (class_ref, "onBannerAdLoadFailed", "(Lcom/ironsource/mediationsdk/logger/IronSourceError;Lcom/ironsource/mediationsdk/BannerSmash;)V");
			// Two slots, filled in signature order with the error first; swapping them would hand
			// Java objects of the wrong types.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod  (Handle, id_onBannerAdLoadFailed_Lcom_ironsource_mediationsdk_logger_IronSourceError_Lcom_ironsource_mediationsdk_BannerSmash_, __args);
		}


		static Delegate cb_onBannerAdLoaded_Lcom_ironsource_mediationsdk_BannerSmash_;
#pragma warning disable 0169
		/// <summary>
		/// onBannerAdLoaded uses the same single-argument delegate pattern.
		/// </summary>
		static Delegate GetOnBannerAdLoaded_Lcom_ironsource_mediationsdk_BannerSmash_Handler ()
		{
			if (cb_onBannerAdLoaded_Lcom_ironsource_mediationsdk_BannerSmash_ == null)
				cb_onBannerAdLoaded_Lcom_ironsource_mediationsdk_BannerSmash_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnBannerAdLoaded_Lcom_ironsource_mediationsdk_BannerSmash_);
			return cb_onBannerAdLoaded_Lcom_ironsource_mediationsdk_BannerSmash_;
		}

		/// <summary>
		/// Forwards the loaded event with the resolved BannerSmash.
		/// </summary>
		static void n_OnBannerAdLoaded_Lcom_ironsource_mediationsdk_BannerSmash_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Lorvodor.Mediationsdk.Sdk.IBannerLayoutListener __this = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Sdk.IBannerLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Lorvodor.Mediationsdk.BannerSmash p0 = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.BannerSmash> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnBannerAdLoaded (p0);
		}
#pragma warning restore 0169

		IntPtr id_onBannerAdLoaded_Lcom_ironsource_mediationsdk_BannerSmash_;
		/// <summary>
		/// <para>This method indicates that the banner has loaded successfully. After this method has been invoked, the banner can be added to your app.</para>
		///   <para /></summary>
		/// <java-name>
		/// onBannerAdLoaded
		/// </java-name>
		public unsafe void OnBannerAdLoaded (global::Com.Lorvodor.Mediationsdk.BannerSmash p0)
		{
			// The signature string has the same shape as the other single-argument events; only
			// the method name differs.
			if (id_onBannerAdLoaded_Lcom_ironsource_mediationsdk_BannerSmash_ == IntPtr.Zero)
				id_onBannerAdLoaded_Lcom_ironsource_mediationsdk_BannerSmash_ = JNIEnv.GetMethodID (class_ref, "onBannerAdLoaded", "(Lcom/ironsource/mediationsdk/BannerSmash;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (Handle, id_onBannerAdLoaded_Lcom_ironsource_mediationsdk_BannerSmash_, __args);
		}


		static Delegate cb_onBannerAdReloadFailed_Lcom_ironsource_mediationsdk_BannerSmash_;
#pragma warning disable 0169
		/// <summary>
		/// Lazily creates the delegate for onBannerAdReloadFailed.
		/// </summary>
		static Delegate GetOnBannerAdReloadFailed_Lcom_ironsource_mediationsdk_BannerSmash_Handler ()
		{
			if (cb_onBannerAdReloadFailed_Lcom_ironsource_mediationsdk_BannerSmash_ == null)
				cb_onBannerAdReloadFailed_Lcom_ironsource_mediationsdk_BannerSmash_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnBannerAdReloadFailed_Lcom_ironsource_mediationsdk_BannerSmash_);
			return cb_onBannerAdReloadFailed_Lcom_ironsource_mediationsdk_BannerSmash_;
		}

		/// <summary>
		/// Unlike the load failure, a reload failure carries no error object, only the BannerSmash.
		/// </summary>
		static void n_OnBannerAdReloadFailed_Lcom_ironsource_mediationsdk_BannerSmash_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Lorvodor.Mediationsdk.Sdk.IBannerLayoutListener __this = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Sdk.IBannerLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Lorvodor.Mediationsdk.BannerSmash p0 = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.BannerSmash> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnBannerAdReloadFailed (p0);
		}
#pragma warning restore 0169

		IntPtr id_onBannerAdReloadFailed_Lcom_ironsource_mediationsdk_BannerSmash_;
		/// <summary>
		/// <para>This method receives a callback indicating that the banner has failed to reload.</para>
		/// </summary>
		/// <java-name>
		/// onBannerAdReloadFailed
		/// </java-name>
		public unsafe void OnBannerAdReloadFailed (global::Com.Lorvodor.Mediationsdk.BannerSmash p0)
		{
			// Cached per instance on first call, against class_ref.
			if (id_onBannerAdReloadFailed_Lcom_ironsource_mediationsdk_BannerSmash_ == IntPtr.Zero)
				id_onBannerAdReloadFailed_Lcom_ironsource_mediationsdk_BannerSmash_ = JNIEnv.GetMethodID (class_ref, "onBannerAdReloadFailed", "(Lcom/ironsource/mediationsdk/BannerSmash;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (Handle, id_onBannerAdReloadFailed_Lcom_ironsource_mediationsdk_BannerSmash_, __args);
		}


		static Delegate cb_onBannerAdReloaded_Lcom_ironsource_mediationsdk_BannerSmash_;
#pragma warning disable 0169
		/// <summary>
		/// Lazily creates the delegate for onBannerAdReloaded.
		/// </summary>
		static Delegate GetOnBannerAdReloaded_Lcom_ironsource_mediationsdk_BannerSmash_Handler ()
		{
			if (cb_onBannerAdReloaded_Lcom_ironsource_mediationsdk_BannerSmash_ == null)
				cb_onBannerAdReloaded_Lcom_ironsource_mediationsdk_BannerSmash_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnBannerAdReloaded_Lcom_ironsource_mediationsdk_BannerSmash_);
			return cb_onBannerAdReloaded_Lcom_ironsource_mediationsdk_BannerSmash_;
		}

		/// <summary>
		/// Forwards the reloaded event without taking ownership of either reference.
		/// </summary>
		static void n_OnBannerAdReloaded_Lcom_ironsource_mediationsdk_BannerSmash_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Lorvodor.Mediationsdk.Sdk.IBannerLayoutListener __this = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Sdk.IBannerLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Lorvodor.Mediationsdk.BannerSmash p0 = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.BannerSmash> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnBannerAdReloaded (p0);
		}
#pragma warning restore 0169

		IntPtr id_onBannerAdReloaded_Lcom_ironsource_mediationsdk_BannerSmash_;
		/// <summary>
		/// <para>This method receives a callback indicating that the banner has reloaded successfully.</para>
		///   <para /></summary>
		/// <java-name>
		/// onBannerAdReloaded
		/// </java-name>
		public unsafe void OnBannerAdReloaded (global::Com.Lorvodor.Mediationsdk.BannerSmash p0)
		{
			// Resolved once, then reused by every later call on this wrapper.
			if (id_onBannerAdReloaded_Lcom_ironsource_mediationsdk_BannerSmash_ == IntPtr.Zero)
				id_onBannerAdReloaded_Lcom_ironsource_mediationsdk_BannerSmash_ = JNIEnv.GetMethodID (class_ref, "onBannerAdReloaded", "(Lcom/ironsource/mediationsdk/BannerSmash;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (Handle, id_onBannerAdReloaded_Lcom_ironsource_mediationsdk_BannerSmash_, __args);
		}


		static Delegate cb_onBannerAdScreenDismissed_Lcom_ironsource_mediationsdk_BannerSmash_;
#pragma warning disable 0169
		/// <summary>
		/// Lazily creates the delegate for onBannerAdScreenDismissed.
		/// </summary>
		static Delegate GetOnBannerAdScreenDismissed_Lcom_ironsource_mediationsdk_BannerSmash_Handler ()
		{
			if (cb_onBannerAdScreenDismissed_Lcom_ironsource_mediationsdk_BannerSmash_ == null)
				cb_onBannerAdScreenDismissed_Lcom_ironsource_mediationsdk_BannerSmash_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnBannerAdScreenDismissed_Lcom_ironsource_mediationsdk_BannerSmash_);
			return cb_onBannerAdScreenDismissed_Lcom_ironsource_mediationsdk_BannerSmash_;
		}

		/// <summary>
		/// Forwards the dismissal event to the managed listener.
		/// </summary>
		static void n_OnBannerAdScreenDismissed_Lcom_ironsource_mediationsdk_BannerSmash_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Lorvodor.Mediationsdk.Sdk.IBannerLayoutListener __this = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Sdk.IBannerLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Lorvodor.Mediationsdk.BannerSmash p0 = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.BannerSmash> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnBannerAdScreenDismissed (p0);
		}
#pragma warning restore 0169

		IntPtr id_onBannerAdScreenDismissed_Lcom_ironsource_mediationsdk_BannerSmash_;
		/// <summary>
		/// <para>this method will be invoked if a user taps away from the application after clicking on the banner, or if the user returns to the app from the click screen. </para>
		/// </summary>
		/// <java-name>
		/// onBannerAdScreenDismissed
		/// </java-name>
		public unsafe void OnBannerAdScreenDismissed (global::Com.Lorvodor.Mediationsdk.BannerSmash p0)
		{
			// First call performs the lookup, later calls reuse the ID.
			if (id_onBannerAdScreenDismissed_Lcom_ironsource_mediationsdk_BannerSmash_ == IntPtr.Zero)
				id_onBannerAdScreenDismissed_Lcom_ironsource_mediationsdk_BannerSmash_ = JNIEnv.GetMethodID (class_ref, "onBannerAdScreenDismissed", "(Lcom/ironsource/mediationsdk/BannerSmash;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (Handle, id_onBannerAdScreenDismissed_Lcom_ironsource_mediationsdk_BannerSmash_, __args);
		}


		static Delegate cb_onBannerAdScreenPresented_Lcom_ironsource_mediationsdk_BannerSmash_;
#pragma warning disable 0169
		/// <summary>
		/// Lazily creates the delegate for onBannerAdScreenPresented.
		/// </summary>
		static Delegate GetOnBannerAdScreenPresented_Lcom_ironsource_mediationsdk_BannerSmash_Handler ()
		{
			if (cb_onBannerAdScreenPresented_Lcom_ironsource_mediationsdk_BannerSmash_ == null)
				cb_onBannerAdScreenPresented_Lcom_ironsource_mediationsdk_BannerSmash_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnBannerAdScreenPresented_Lcom_ironsource_mediationsdk_BannerSmash_);
			return cb_onBannerAdScreenPresented_Lcom_ironsource_mediationsdk_BannerSmash_;
		}

		/// <summary>
		/// Forwards the presentation event to the managed listener.
		/// </summary>
		static void n_OnBannerAdScreenPresented_Lcom_ironsource_mediationsdk_BannerSmash_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Lorvodor.Mediationsdk.Sdk.IBannerLayoutListener __this = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Sdk.IBannerLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Lorvodor.Mediationsdk.BannerSmash p0 = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.BannerSmash> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnBannerAdScreenPresented (p0);
		}
#pragma warning restore 0169

		IntPtr id_onBannerAdScreenPresented_Lcom_ironsource_mediationsdk_BannerSmash_;
		/// <summary>
		/// <para>this method will be invoked when the banner's click screen is presented</para>
		/// </summary>
		/// <java-name>
		/// onBannerAdScreenPresented
		/// </java-name>
		public unsafe void OnBannerAdScreenPresented (global::Com.Lorvodor.Mediationsdk.BannerSmash p0)
		{
			// Last of the eight outgoing events, cached like the rest.
			if (id_onBannerAdScreenPresented_Lcom_ironsource_mediationsdk_BannerSmash_ == IntPtr.Zero)
				id_onBannerAdScreenPresented_Lcom_ironsource_mediationsdk_BannerSmash_ = JNIEnv.GetMethodID (class_ref, "onBannerAdScreenPresented", "(Lcom/ironsource/mediationsdk/BannerSmash;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (Handle, id_onBannerAdScreenPresented_Lcom_ironsource_mediationsdk_BannerSmash_, __args);
		}

		/// <summary>
		/// Found when the type is initialized and read only by Validate; nothing here deletes it,
		/// so it stays in place for the life of the type.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/ironsource/mediationsdk/sdk/BannerLayoutListener");
	}
}
