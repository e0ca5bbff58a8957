/*
 * Wraps a Java object that implements the banner API interface, so managed code can create, load
 * and destroy banner layouts on it through JNI. It also holds the matching entry points that route
 * Java calls to a managed implementation. Validation, class references, method ID caching and
 * disposal follow the listener wrapper: a per-type class found once, a per-instance global class
 * reference and IDs looked up on first use. CreateBanner is the one call that returns an object;
 * the other two take a layout and return nothing.
 */
using System;
using Android.Runtime;

namespace Com.Lorvodor.Mediationsdk.Sdk
{
	/// <summary>
	/// <para>The Class BannerSmashApi.</para>
	/// </summary>
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.ironsource.mediationsdk.sdk']/interface[@name='BannerSmashApi']"
	[Register ("com/ironsource/mediationsdk/sdk/BannerSmashApi", DoNotGenerateAcw=true)]
	internal class IBannerSmashApiInvoker : Java.Lang.Object, global::Com.Lorvodor.Mediationsdk.Sdk.IBannerSmashApi {

		/// <summary>
		/// Global reference to the wrapped object's runtime class; all three method IDs are
		/// resolved against it, and Dispose deletes it.
		/// </summary>
		IntPtr class_ref;

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IBannerSmashApiInvoker); }
		}

		public static global::Com.Lorvodor.Mediationsdk.Sdk.IBannerSmashApi GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Sdk.IBannerSmashApi> (handle, transfer);
		}

		/// <summary>
		/// Rejects a handle whose object does not implement the banner API interface before the
		/// base constructor stores it.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.", 
						JNIEnv.GetClassNameFromInstance (handle), "com.ironsource.mediationsdk.sdk.BannerSmashApi"));
			return handle;
		}

		/// <summary>
		/// Releases the class reference and zeroes it, so a repeated Dispose skips the delete.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Promotes the runtime class from a local to a global reference, then frees the local one.
		/// </summary>
		public IBannerSmashApiInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Delegate for Java calls to createBanner; its Func type returns an IntPtr because the
		/// Java method returns an object.
		/// </summary>
		static Delegate cb_createBanner_Landroid_app_Activity_Lcom_ironsource_mediationsdk_EBannerSize_;
#pragma warning disable 0169
		static Delegate GetCreateBanner_Landroid_app_Activity_Lcom_ironsource_mediationsdk_EBannerSize_Handler ()
		{
			if (cb_createBanner_Landroid_app_Activity_Lcom_ironsource_mediationsdk_EBannerSize_ == null)
				cb_createBanner_Landroid_app_Activity_Lcom_ironsource_mediationsdk_EBannerSize_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_CreateBanner_Landroid_app_Activity_Lcom_ironsource_mediationsdk_EBannerSize_);
			return cb_createBanner_Landroid_app_Activity_Lcom_ironsource_mediationsdk_EBannerSize_;
		}

		/// <summary>
		/// Resolves the activity and the size without taking their references, calls the managed
		/// CreateBanner and hands the result back to Java.
		/// </summary>
		static IntPtr n_CreateBanner_Landroid_app_Activity_Lcom_ironsource_mediationsdk_EBannerSize_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Lorvodor.Mediationsdk.Sdk.IBannerSmashApi __this = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Sdk.IBannerSmashApi> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.App.Activity p0 = global::Java.Lang.Object.GetObject<global::Android.App.Activity> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Com.Lorvodor.Mediationsdk.EBannerSize p1 = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.EBannerSize> (native_p1, JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle gives Java a local reference to the returned layout, which belongs
			// to the current JNI frame.
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.CreateBanner (p0, p1));
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Per-instance cache for the createBanner method ID, zero until the first call.
		/// </summary>
		IntPtr id_createBanner_Landroid_app_Activity_Lcom_ironsource_mediationsdk_EBannerSize_;
		/// <param name="p0">The containing activity</param>
		/// <param name="p1">The size of the banner</param>
		/// <returns>the newly created banner object</returns>
		/// <java-name>
		/// createBanner
		/// </java-name>
		public unsafe global::Com.Lorvodor.Mediationsdk.IronSourceBannerLayout CreateBanner (global::Android.App.Activity p0, global::Com.Lorvodor.Mediationsdk.EBannerSize p1)
		{
			// The signature takes an activity and a banner size and returns the banner layout
			// class.
			if (id_createBanner_Landroid_app_Activity_Lcom_ironsource_mediationsdk_EBannerSize_ == IntPtr.Zero)
				id_createBanner_Landroid_app_Activity_Lcom_ironsource_mediationsdk_EBannerSize_ = JNIEnv.GetMethodID (class_ref, "createBanner", "(Landroid/app/Activity;Lcom/ironsource/mediationsdk/EBannerSize;)Lcom/ironsource/mediationsdk/IronSourceBannerLayout;");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			// CallObjectMethod returns a local reference; TransferLocalRef makes the managed
			// wrapper own and release it, so the reference is neither leaked nor freed twice.
			global::Com.Lorvodor.Mediationsdk.IronSourceBannerLayout __ret = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.IronSourceBannerLayout> (JNIEnv.CallObjectMethod (Handle, id_createBanner_Landroid_app_Activity_Lcom_ironsource_mediationsdk_EBannerSize_, __args), JniHandleOwnership.TransferLocalRef);
			return __ret;
		}


		/// <summary>
		/// Delegate cache for calls from Java to destroyBanner.
		/// </summary>
		static Delegate cb_destroyBanner_Lcom_ironsource_mediationsdk_IronSourceBannerLayout_;
#pragma warning disable 0169
		static Delegate GetDestroyBanner_Lcom_ironsource_mediationsdk_IronSourceBannerLayout_Handler ()
		{
			if (cb_destroyBanner_Lcom_ironsource_mediationsdk_IronSourceBannerLayout_ == null)
				cb_destroyBanner_Lcom_ironsource_mediationsdk_IronSourceBannerLayout_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DestroyBanner_Lcom_ironsource_mediationsdk_IronSourceBannerLayout_);
			return cb_destroyBanner_Lcom_ironsource_mediationsdk_IronSourceBannerLayout_;
		}

		/// <summary>
		/// Forwards the layout to the managed DestroyBanner without taking its reference.
		/// </summary>
		static void n_DestroyBanner_Lcom_ironsource_mediationsdk_IronSourceBannerLayout_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Lorvodor.Mediationsdk.Sdk.IBannerSmashApi __this = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Sdk.IBannerSmashApi> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Lorvodor.Mediationsdk.IronSourceBannerLayout p0 = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.IronSourceBannerLayout> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.DestroyBanner (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for destroyBanner, resolved on first use.
		/// </summary>
		IntPtr id_destroyBanner_Lcom_ironsource_mediationsdk_IronSourceBannerLayout_;
		/// <summary>
		/// Asks the wrapped Java object to destroy the given layout; nothing is returned, so the
		/// caller gets no sign of the outcome.
		/// </summary>
		public unsafe void DestroyBanner (global::Com.Lorvodor.Mediationsdk.IronSourceBannerLayout p0)
		{
			if (id_destroyBanner_Lcom_ironsource_mediationsdk_IronSourceBannerLayout_ == IntPtr.Zero)
				id_destroyBanner_Lcom_ironsource_mediationsdk_IronSourceBannerLayout_ = JNIEnv.GetMethodID (class_ref, "destroyBanner", "(Lcom/ironsource/mediationsdk/IronSourceBannerLayout;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (Handle, id_destroyBanner_Lcom_ironsource_mediationsdk_IronSourceBannerLayout_, __args);
		}


		static Delegate cb_loadBanner_Lcom_ironsource_mediationsdk_IronSourceBannerLayout_;
#pragma warning disable 0169
		static Delegate GetLoadBanner_Lcom_ironsource_mediationsdk_IronSourceBannerLayout_Handler ()
		{
			if (cb_loadBanner_Lcom_ironsource_mediationsdk_IronSourceBannerLayout_ == null)
				cb_loadBanner_Lcom_ironsource_mediationsdk_IronSourceBannerLayout_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_LoadBanner_Lcom_ironsource_mediationsdk_IronSourceBannerLayout_);
			return cb_loadBanner_Lcom_ironsource_mediationsdk_IronSourceBannerLayout_;
		}

		/// <summary>
		/// Forwards the layout to the managed LoadBanner without taking its reference.
		/// </summary>
		static void n_LoadBanner_Lcom_ironsource_mediationsdk_IronSourceBannerLayout_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Lorvodor.Mediationsdk.Sdk.IBannerSmashApi __this = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Sdk.IBannerSmashApi> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Lorvodor.Mediationsdk.IronSourceBannerLayout p0 = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.IronSourceBannerLayout> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.LoadBanner (p0);
		}
#pragma warning restore 0169

		IntPtr id_loadBanner_Lcom_ironsource_mediationsdk_IronSourceBannerLayout_;
		/// <summary>
		/// <para>Loads a banner</para>
		/// </summary>
		/// <java-name>
		/// loadBanner
		/// </java-name>
		public unsafe void LoadBanner (global::Com.Lorvodor.Mediationsdk.IronSourceBannerLayout p0)
		{
			// Resolved once per instance against class_ref.
			if (id_loadBanner_Lcom_ironsource_mediationsdk_IronSourceBannerLayout_ == IntPtr.Zero)
				id_loadBanner_Lcom_ironsource_mediationsdk_IronSourceBannerLayout_ = JNIEnv.GetMethodID (class_ref, "loadBanner", "(Lcom/ironsource/mediationsdk/IronSourceBannerLayout;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (Handle, id_loadBanner_Lcom_ironsource_mediationsdk_IronSourceBannerLayout_, __args);
		}

		/// <summary>
		/// Found once for the type and read only by Validate.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/ironsource/mediationsdk/sdk/BannerSmashApi");
	}
}
