/*
 * Wraps the Java class com/renratec/sdk/RenratecDelegate so .NET code can call it and also receive
 * its callbacks. Going out, each public virtual method finds and caches a JNI method ID and turns
 * any string argument into a Java local reference. It then calls the Java method virtually or
 * nonvirtually, depending on whether the instance is a subclass. Coming in, each Register
 * attribute names a static getter that hands the runtime a cached delegate to an n_ method, which
 * rebuilds managed arguments and calls the virtual member. The class handle, method IDs and
 * delegates sit in static fields shared by every instance and are filled on first use.
 */
using System;
using Android.Runtime;

namespace Com.Renratec.Sdk {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.renratec.sdk']/class[@name='RenratecDelegate']"
	[global::Android.Runtime.Register ("com/renratec/sdk/RenratecDelegate", DoNotGenerateAcw=true)]
	public abstract class RenratecDelegate : global::Java.Lang.Object {
		/// <summary>
		/// RenratecDelegate's Java class reference. FindClass fills this field on first use through
		/// the ref argument. `new` hides the same-named member of Java.Lang.Object, so lookups made
		/// through this type go to RenratecDelegate's Java class.
		/// </summary>
		internal static new IntPtr java_class_handle;
		/// <summary>
		/// Resolves the Java class on demand. FindClass receives java_class_handle by reference:
		/// while it is zero the class is looked up and stored there, and later reads return the
		/// stored handle. Method ID lookups in this class all go through this property or through
		/// ThresholdClass, which reads it too.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/renratec/sdk/RenratecDelegate", ref java_class_handle);
			}
		}

		/// <summary>
		/// Always RenratecDelegate's own Java class, even for instances of a subclass. The
		/// nonvirtual calls below use it to reach the Java implementation defined here instead of
		/// any override.
		/// </summary>
		protected override IntPtr ThresholdClass {
			// Reading this goes through class_ref, so a nonvirtual call can itself trigger the
			// first class lookup.
			get { return class_ref; }
		}

		/// <summary>
		/// Every method below compares this with GetType(). If they are equal, the instance is
		/// exactly RenratecDelegate and an ordinary virtual Java call is made. If not, it is a
		/// subclass and the call goes nonvirtually to this class's Java body. A virtual call there
		/// would let a managed override that calls base bounce through Java back into itself and
		/// recurse without end.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (RenratecDelegate); }
		}

		/// <summary>
		/// Wraps a Java object that already exists instead of creating one. The runtime uses this
		/// constructor shape when a Java RenratecDelegate reaches managed code with no managed peer
		/// yet, as can happen in the GetObject calls of the n_ methods. transfer says whether the
		/// wrapper takes over the passed reference or leaves it to the caller.
		/// </summary>
		protected RenratecDelegate (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// JNI method ID of the Java no-argument constructor. It stays zero until the first
		/// instance whose runtime type is exactly RenratecDelegate is constructed.
		/// </summary>
		static IntPtr id_ctor;
		/// <summary>
		/// Fields come in pairs, one pair per Java method. Each cb_ field keeps the delegate built
		/// by a Get...Handler method, so the runtime gets the same delegate on every request and
		/// that delegate stays reachable while Java may call through it. Each id_ field keeps the
		/// JNI method ID used for virtual calls from .NET into Java. The suffixes mirror the JNI
		/// signature: _Ljava_lang_String_ stands for one String parameter.
		/// </summary>
		static Delegate cb_didCacheInPlay_Ljava_lang_String_;
		static IntPtr id_didCacheInPlay_Ljava_lang_String_;
		static Delegate cb_didCacheInterstitial_Ljava_lang_String_;
		static IntPtr id_didCacheInterstitial_Ljava_lang_String_;
		static Delegate cb_didCacheMoreApps_Ljava_lang_String_;
		static IntPtr id_didCacheMoreApps_Ljava_lang_String_;
		static Delegate cb_didCacheRewardedVideo_Ljava_lang_String_;
		static IntPtr id_didCacheRewardedVideo_Ljava_lang_String_;
		static Delegate cb_didClickInterstitial_Ljava_lang_String_;
		static IntPtr id_didClickInterstitial_Ljava_lang_String_;
		static Delegate cb_didClickMoreApps_Ljava_lang_String_;
		static IntPtr id_didClickMoreApps_Ljava_lang_String_;
		static Delegate cb_didClickRewardedVideo_Ljava_lang_String_;
		static IntPtr id_didClickRewardedVideo_Ljava_lang_String_;
		static Delegate cb_didCloseInterstitial_Ljava_lang_String_;
		static IntPtr id_didCloseInterstitial_Ljava_lang_String_;
		static Delegate cb_didCloseMoreApps_Ljava_lang_String_;
		static IntPtr id_didCloseMoreApps_Ljava_lang_String_;
		static Delegate cb_didCloseRewardedVideo_Ljava_lang_String_;
		static IntPtr id_didCloseRewardedVideo_Ljava_lang_String_;
		static Delegate cb_didCompleteRewardedVideo_Ljava_lang_String_I;
		static IntPtr id_didCompleteRewardedVideo_Ljava_lang_String_I;
		static Delegate cb_didDismissInterstitial_Ljava_lang_String_;
		static IntPtr id_didDismissInterstitial_Ljava_lang_String_;
		static Delegate cb_didDismissMoreApps_Ljava_lang_String_;
		static IntPtr id_didDismissMoreApps_Ljava_lang_String_;
		static Delegate cb_didDismissRewardedVideo_Ljava_lang_String_;
		static IntPtr id_didDismissRewardedVideo_Ljava_lang_String_;
		static Delegate cb_didDisplayInterstitial_Ljava_lang_String_;
		static IntPtr id_didDisplayInterstitial_Ljava_lang_String_;
		static Delegate cb_didDisplayMoreApps_Ljava_lang_String_;
		static IntPtr id_didDisplayMoreApps_Ljava_lang_String_;
		static Delegate cb_didDisplayRewardedVideo_Ljava_lang_String_;
		static IntPtr id_didDisplayRewardedVideo_Ljava_lang_String_;
		/// <summary>
		/// The four didFailToLoad pairs and the didFailToRecordClick pair carry a second, object
		/// parameter. It is an error type nested in Model.CBError, written with $ in the JNI
		/// signature because it is a nested class.
		/// </summary>
		static Delegate cb_didFailToLoadInPlay_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_;
		static IntPtr id_didFailToLoadInPlay_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_;
		static Delegate cb_didFailToLoadInterstitial_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_;
		static IntPtr id_didFailToLoadInterstitial_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_;
		static Delegate cb_didFailToLoadMoreApps_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_;
		static IntPtr id_didFailToLoadMoreApps_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_;
		static Delegate cb_didFailToLoadRewardedVideo_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_;
		static IntPtr id_didFailToLoadRewardedVideo_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_;
		static Delegate cb_didFailToRecordClick_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBClickError_;
		static IntPtr id_didFailToRecordClick_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBClickError_;
		/// <summary>
		/// didPauseClickForConfirmation has no parameters. Its names therefore have no signature
		/// suffix, and its handler delegate takes only the environment and receiver.
		/// </summary>
		static Delegate cb_didPauseClickForConfirmation;
		static IntPtr id_didPauseClickForConfirmation;
		/// <summary>
		/// The should... pairs belong to methods that return a Java boolean (Z in the signature).
		/// Their handler delegates are Func types returning bool instead of Action.
		/// </summary>
		static Delegate cb_shouldDisplayInterstitial_Ljava_lang_String_;
		static IntPtr id_shouldDisplayInterstitial_Ljava_lang_String_;
		static Delegate cb_shouldDisplayMoreApps_Ljava_lang_String_;
		static IntPtr id_shouldDisplayMoreApps_Ljava_lang_String_;
		static Delegate cb_shouldDisplayRewardedVideo_Ljava_lang_String_;
		static IntPtr id_shouldDisplayRewardedVideo_Ljava_lang_String_;
		static Delegate cb_shouldRequestInterstitial_Ljava_lang_String_;
		static IntPtr id_shouldRequestInterstitial_Ljava_lang_String_;
		static Delegate cb_shouldRequestMoreApps_Ljava_lang_String_;
		static IntPtr id_shouldRequestMoreApps_Ljava_lang_String_;
		static Delegate cb_willDisplayVideo_Ljava_lang_String_;
		static IntPtr id_willDisplayVideo_Ljava_lang_String_;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.renratec.sdk']/class[@name='RenratecDelegate']/constructor[@name='RenratecDelegate' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe RenratecDelegate ()
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The base constructor ran with IntPtr.Zero, so Handle is normally zero here. If a
			// handle is already present, this instance is already paired with a Java object, and
			// no second one is made.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// Take a managed subclass, for example class MyDelegate : RenratecDelegate. There
				// GetType() is MyDelegate, and the Java object must belong to the Java class the
				// runtime registered for MyDelegate, not to RenratecDelegate. Otherwise Java calls
				// would never reach MyDelegate's overrides, so StartCreateInstance is given the
				// managed type rather than class_ref.
				if (GetType () != typeof (RenratecDelegate)) {
					// TransferLocalRef hands the new local reference over to this wrapper, so no
					// DeleteLocalRef follows.
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					// FinishCreateInstance completes creation for the same ()V signature and takes
					// Handle, which SetHandle has just set, so these two steps must stay in this
					// order.
					JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				// Only reached when the runtime type is exactly RenratecDelegate. The constructor
				// ID is looked up once and reused by every later instance.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				// Same two-step creation as above, but against RenratecDelegate's own class and the
				// cached constructor ID.
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				// From here on Handle holds the reference this wrapper owns. Every instance method
				// below passes it as the Java receiver.
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		/// <summary>
		/// Named by the third argument of DidCacheInPlay's Register attribute; the runtime calls it
		/// when binding the Java native method for a subclass. The first call wraps
		/// n_DidCacheInPlay_Ljava_lang_String_ with JNINativeWrapper.CreateDelegate, which places
		/// the runtime's exception handling around it. Later calls return that same delegate.
		/// </summary>
		static Delegate GetDidCacheInPlay_Ljava_lang_String_Handler ()
		{
			if (cb_didCacheInPlay_Ljava_lang_String_ == null)
				cb_didCacheInPlay_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DidCacheInPlay_Ljava_lang_String_);
			return cb_didCacheInPlay_Ljava_lang_String_;
		}

		/// <summary>
		/// Runs when Java invokes didCacheInPlay on a Java object backed by a managed subclass. The
		/// parameters are raw JNI values: the environment pointer, the receiver and the String
		/// reference.
		/// </summary>
		static void n_DidCacheInPlay_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// GetObject returns the managed peer of native__this, making one through the (IntPtr,
			// JniHandleOwnership) constructor if none is known. DoNotTransfer leaves the reference
			// with the Java caller.
			global::Com.Renratec.Sdk.RenratecDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Renratec.Sdk.RenratecDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Copies the Java characters into a new .NET string. The Java reference itself is not
			// freed here.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// This is a virtual call, so a subclass override runs. If that override calls
			// base.DidCacheInPlay, the public method below goes nonvirtually to RenratecDelegate's
			// Java body, which ends the round trip.
			__this.DidCacheInPlay (p0);
		}

#pragma warning disable 0169
		// Metadata.xml XPath method reference: path="/api/package[@name='com.renratec.sdk']/class[@name='RenratecDelegate']/method[@name='didCacheInPlay' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("didCacheInPlay", "(Ljava/lang/String;)V", "GetDidCacheInPlay_Ljava_lang_String_Handler")]
		public virtual unsafe void DidCacheInPlay (string p0)
		{
			// The ID comes from class_ref, RenratecDelegate's own class, so it names the base Java
			// method. JNI virtual dispatch on Handle still picks the most derived Java
			// implementation.
			if (id_didCacheInPlay_Ljava_lang_String_ == IntPtr.Zero)
				id_didCacheInPlay_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "didCacheInPlay", "(Ljava/lang/String;)V");
			// NewString creates a Java local reference holding a copy of p0. It is made before the
			// try, so the finally only ever deletes a reference that was actually created.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				// stackalloc places the one-element argument array on this call's stack, so it is
				// released on return and needs no cleanup. The unsafe modifier on the method is
				// what allows it.
				JValue *__args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// Exact type: virtual call with the cached ID. Subclass: nonvirtual call into
				// RenratecDelegate's Java body. That branch looks up its method ID again on every
				// call.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_didCacheInPlay_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didCacheInPlay", "(Ljava/lang/String;)V"), __args);
			} finally {
				// The local reference is deleted after every call, including one that throws. This
				// keeps repeated .NET-to-Java calls from filling the JNI local reference table,
				// which is otherwise cleared only when the native frame ends.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
#pragma warning restore 0169

		/// <summary>
		/// Handler getter for didCacheInterstitial. Its name must match the third Register argument
		/// exactly, or the runtime cannot find it when binding native methods for a subclass.
		/// </summary>
		static Delegate GetDidCacheInterstitial_Ljava_lang_String_Handler ()
		{
			if (cb_didCacheInterstitial_Ljava_lang_String_ == null)
				cb_didCacheInterstitial_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DidCacheInterstitial_Ljava_lang_String_);
			return cb_didCacheInterstitial_Ljava_lang_String_;
		}

		/// <summary>
		/// Receives didCacheInterstitial from Java. native_p0 is only read and converted here,
		/// never kept beyond this call.
		/// </summary>
		static void n_DidCacheInterstitial_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Renratec.Sdk.RenratecDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Renratec.Sdk.RenratecDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// Dispatches virtually, so a subclass override, rather than the base wrapper, handles
			// the Java callback first.
			__this.DidCacheInterstitial (p0);
		}

#pragma warning disable 0169
		// Metadata.xml XPath method reference: path="/api/package[@name='com.renratec.sdk']/class[@name='RenratecDelegate']/method[@name='didCacheInterstitial' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("didCacheInterstitial", "(Ljava/lang/String;)V", "GetDidCacheInterstitial_Ljava_lang_String_Handler")]
		public virtual unsafe void DidCacheInterstitial (string p0)
		{
			// The signature (Ljava/lang/String;)V means one String and a void return. It must
			// match the Java declaration exactly for GetMethodID to find the method.
			if (id_didCacheInterstitial_Ljava_lang_String_ == IntPtr.Zero)
				id_didCacheInterstitial_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "didCacheInterstitial", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue *__args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// Example: new RenratecDelegate().DidCacheInterstitial("x") takes the first branch
				// with the cached ID. The same call on a subclass instance takes the second
				// branch, into the base Java body.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_didCacheInterstitial_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didCacheInterstitial", "(Ljava/lang/String;)V"), __args);
			} finally {
				// Runs even when the Java method throws, so the String reference is freed on both
				// the normal and the exceptional path.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
#pragma warning restore 0169

		/// <summary>
		/// Same lazy caching as the other handler getters, here for didCacheMoreApps: the field is
		/// null on the first request and holds the wrapped n_ method afterwards.
		/// </summary>
		static Delegate GetDidCacheMoreApps_Ljava_lang_String_Handler ()
		{
			if (cb_didCacheMoreApps_Ljava_lang_String_ == null)
				cb_didCacheMoreApps_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DidCacheMoreApps_Ljava_lang_String_);
			return cb_didCacheMoreApps_Ljava_lang_String_;
		}

		/// <summary>
		/// JNI entry for didCacheMoreApps. jnienv is passed on to GetObject, so the peer lookup
		/// uses the environment of the thread Java called on.
		/// </summary>
		static void n_DidCacheMoreApps_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Renratec.Sdk.RenratecDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Renratec.Sdk.RenratecDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.DidCacheMoreApps (p0);
		}

#pragma warning disable 0169
		// Metadata.xml XPath method reference: path="/api/package[@name='com.renratec.sdk']/class[@name='RenratecDelegate']/method[@name='didCacheMoreApps' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("didCacheMoreApps", "(Ljava/lang/String;)V", "GetDidCacheMoreApps_Ljava_lang_String_Handler")]
		public virtual unsafe void DidCacheMoreApps (string p0)
		{
			if (id_didCacheMoreApps_Ljava_lang_String_ == IntPtr.Zero)
				id_didCacheMoreApps_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "didCacheMoreApps", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue *__args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// Both branches pass the same __args; only the method ID and the receiver class
				// differ between them.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_didCacheMoreApps_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didCacheMoreApps", "(Ljava/lang/String;)V"), __args);
			} finally {
				// Each call creates one local reference and deletes exactly one here, keeping the
				// count balanced.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
#pragma warning restore 0169

		/// <summary>
		/// Handler getter for didCacheRewardedVideo. Action&lt;IntPtr, IntPtr, IntPtr&gt; matches
		/// the native shape: environment, receiver, String reference and no return value.
		/// </summary>
		static Delegate GetDidCacheRewardedVideo_Ljava_lang_String_Handler ()
		{
			if (cb_didCacheRewardedVideo_Ljava_lang_String_ == null)
				cb_didCacheRewardedVideo_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DidCacheRewardedVideo_Ljava_lang_String_);
			return cb_didCacheRewardedVideo_Ljava_lang_String_;
		}

		static void n_DidCacheRewardedVideo_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// __this is the managed object paired with the Java receiver, whatever subclass it is,
			// so state kept in that subclass is visible to the callback.
			global::Com.Renratec.Sdk.RenratecDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Renratec.Sdk.RenratecDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.DidCacheRewardedVideo (p0);
		}

#pragma warning disable 0169
		// Metadata.xml XPath method reference: path="/api/package[@name='com.renratec.sdk']/class[@name='RenratecDelegate']/method[@name='didCacheRewardedVideo' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("didCacheRewardedVideo", "(Ljava/lang/String;)V", "GetDidCacheRewardedVideo_Ljava_lang_String_Handler")]
		public virtual unsafe void DidCacheRewardedVideo (string p0)
		{
			// The id_ field is static, so the first call from an instance of any type fills it for
			// all later virtual-branch calls.
			if (id_didCacheRewardedVideo_Ljava_lang_String_ == IntPtr.Zero)
				id_didCacheRewardedVideo_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "didCacheRewardedVideo", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue *__args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_didCacheRewardedVideo_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didCacheRewardedVideo", "(Ljava/lang/String;)V"), __args);
			} finally {
				// Frees the String reference created above once the Java call has returned or
				// thrown.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
#pragma warning restore 0169

		/// <summary>
		/// Handler getter for didClickInterstitial. The delegate is created once and reused for
		/// every binding request.
		/// </summary>
		static Delegate GetDidClickInterstitial_Ljava_lang_String_Handler ()
		{
			if (cb_didClickInterstitial_Ljava_lang_String_ == null)
				cb_didClickInterstitial_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DidClickInterstitial_Ljava_lang_String_);
			return cb_didClickInterstitial_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-to-.NET entry for didClickInterstitial: it finds the peer, converts the String,
		/// then forwards the call.
		/// </summary>
		static void n_DidClickInterstitial_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Renratec.Sdk.RenratecDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Renratec.Sdk.RenratecDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// A subclass that does not override DidClickInterstitial reaches the base method
			// below, which calls back into Java nonvirtually.
			__this.DidClickInterstitial (p0);
		}

#pragma warning disable 0169
		// Metadata.xml XPath method reference: path="/api/package[@name='com.renratec.sdk']/class[@name='RenratecDelegate']/method[@name='didClickInterstitial' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("didClickInterstitial", "(Ljava/lang/String;)V", "GetDidClickInterstitial_Ljava_lang_String_Handler")]
		public virtual unsafe void DidClickInterstitial (string p0)
		{
			// Lazily resolves didClickInterstitial against RenratecDelegate's Java class; the ID
			// stays valid for the life of that class.
			if (id_didClickInterstitial_Ljava_lang_String_ == IntPtr.Zero)
				id_didClickInterstitial_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "didClickInterstitial", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue *__args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// The exact-type branch uses the cached ID. The subclass branch resolves the ID
				// against ThresholdClass, which is the same class here.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_didClickInterstitial_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didClickInterstitial", "(Ljava/lang/String;)V"), __args);
			} finally {
				// Deletes only the reference made by NewString; Handle is untouched.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
#pragma warning restore 0169

		/// <summary>
		/// Handler getter for didClickMoreApps. It returns a cb_ delegate that is only ever
		/// assigned once it is non-null.
		/// </summary>
		static Delegate GetDidClickMoreApps_Ljava_lang_String_Handler ()
		{
			if (cb_didClickMoreApps_Ljava_lang_String_ == null)
				cb_didClickMoreApps_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DidClickMoreApps_Ljava_lang_String_);
			return cb_didClickMoreApps_Ljava_lang_String_;
		}

		/// <summary>
		/// Entry point Java reaches through the native method registered for didClickMoreApps.
		/// </summary>
		static void n_DidClickMoreApps_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Renratec.Sdk.RenratecDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Renratec.Sdk.RenratecDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// Passes the converted String on; the managed override sees a .NET string, not a JNI
			// handle.
			__this.DidClickMoreApps (p0);
		}

#pragma warning disable 0169
		// Metadata.xml XPath method reference: path="/api/package[@name='com.renratec.sdk']/class[@name='RenratecDelegate']/method[@name='didClickMoreApps' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("didClickMoreApps", "(Ljava/lang/String;)V", "GetDidClickMoreApps_Ljava_lang_String_Handler")]
		public virtual unsafe void DidClickMoreApps (string p0)
		{
			// The descriptor is the same as for the other String callbacks; only the method name
			// tells them apart in GetMethodID.
			if (id_didClickMoreApps_Ljava_lang_String_ == IntPtr.Zero)
				id_didClickMoreApps_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "didClickMoreApps", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue *__args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// The GetType() check runs on every call rather than being cached, because
				// instances of different types share the static ID.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_didClickMoreApps_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didClickMoreApps", "(Ljava/lang/String;)V"), __args);
			} finally {
				// Releases the local reference for p0 after the Java call completes.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
#pragma warning restore 0169

		/// <summary>
		/// Handler getter for didClickRewardedVideo. It keeps the delegate in a static field so one
		/// wrapper serves all instances.
		/// </summary>
		static Delegate GetDidClickRewardedVideo_Ljava_lang_String_Handler ()
		{
			if (cb_didClickRewardedVideo_Ljava_lang_String_ == null)
				cb_didClickRewardedVideo_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DidClickRewardedVideo_Ljava_lang_String_);
			return cb_didClickRewardedVideo_Ljava_lang_String_;
		}

		/// <summary>
		/// Called from Java for didClickRewardedVideo; it works for every managed subclass because
		/// it resolves the peer from the receiver handle.
		/// </summary>
		static void n_DidClickRewardedVideo_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Renratec.Sdk.RenratecDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Renratec.Sdk.RenratecDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// The virtual call on the peer selects the override of its runtime type.
			__this.DidClickRewardedVideo (p0);
		}

#pragma warning disable 0169
		// Metadata.xml XPath method reference: path="/api/package[@name='com.renratec.sdk']/class[@name='RenratecDelegate']/method[@name='didClickRewardedVideo' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("didClickRewardedVideo", "(Ljava/lang/String;)V", "GetDidClickRewardedVideo_Ljava_lang_String_Handler")]
		public virtual unsafe void DidClickRewardedVideo (string p0)
		{
			// The first use fills id_didClickRewardedVideo_Ljava_lang_String_; until then it is
			// zero, and that zero is what the check relies on.
			if (id_didClickRewardedVideo_Ljava_lang_String_ == IntPtr.Zero)
				id_didClickRewardedVideo_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "didClickRewardedVideo", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue *__args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// Same two-way choice as before: a virtual call when the type is exactly
				// RenratecDelegate, a nonvirtual one into the base Java body otherwise.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_didClickRewardedVideo_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didClickRewardedVideo", "(Ljava/lang/String;)V"), __args);
			} finally {
				// The finally keeps reference cleanup independent of which branch ran.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
#pragma warning restore 0169

		/// <summary>
		/// Handler getter for didCloseInterstitial. The runtime asks for it by the name given in
		/// the Register attribute.
		/// </summary>
		static Delegate GetDidCloseInterstitial_Ljava_lang_String_Handler ()
		{
			if (cb_didCloseInterstitial_Ljava_lang_String_ == null)
				cb_didCloseInterstitial_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DidCloseInterstitial_Ljava_lang_String_);
			return cb_didCloseInterstitial_Ljava_lang_String_;
		}

		/// <summary>
		/// Java callback for didCloseInterstitial, converted into a managed call on the paired
		/// object.
		/// </summary>
		static void n_DidCloseInterstitial_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Renratec.Sdk.RenratecDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Renratec.Sdk.RenratecDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// Hands the String to the virtual method; an override decides what happens on the
			// managed side.
			__this.DidCloseInterstitial (p0);
		}

#pragma warning disable 0169
		// Metadata.xml XPath method reference: path="/api/package[@name='com.renratec.sdk']/class[@name='RenratecDelegate']/method[@name='didCloseInterstitial' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("didCloseInterstitial", "(Ljava/lang/String;)V", "GetDidCloseInterstitial_Ljava_lang_String_Handler")]
		public virtual unsafe void DidCloseInterstitial (string p0)
		{
			// Looks up didCloseInterstitial once per process, then reuses the ID on every
			// exact-type call.
			if (id_didCloseInterstitial_Ljava_lang_String_ == IntPtr.Zero)
				id_didCloseInterstitial_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "didCloseInterstitial", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue *__args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// Calling the virtual branch from a subclass would resolve back to the managed
				// override; the type check sends subclasses the nonvirtual way instead.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_didCloseInterstitial_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didCloseInterstitial", "(Ljava/lang/String;)V"), __args);
			} finally {
				// Frees the String reference regardless of how the Java call ended.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
#pragma warning restore 0169

		/// <summary>
		/// Handler getter for didCloseMoreApps, following the same null-check-then-create pattern
		/// as the others.
		/// </summary>
		static Delegate GetDidCloseMoreApps_Ljava_lang_String_Handler ()
		{
			if (cb_didCloseMoreApps_Ljava_lang_String_ == null)
				cb_didCloseMoreApps_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DidCloseMoreApps_Ljava_lang_String_);
			return cb_didCloseMoreApps_Ljava_lang_String_;
		}

		/// <summary>
		/// Native entry for didCloseMoreApps; the three IntPtr parameters mirror the JNI calling
		/// shape.
		/// </summary>
		static void n_DidCloseMoreApps_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Renratec.Sdk.RenratecDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Renratec.Sdk.RenratecDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// Forwards to the overridable managed method with the converted String.
			__this.DidCloseMoreApps (p0);
		}

#pragma warning disable 0169
		// Metadata.xml XPath method reference: path="/api/package[@name='com.renratec.sdk']/class[@name='RenratecDelegate']/method[@name='didCloseMoreApps' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("didCloseMoreApps", "(Ljava/lang/String;)V", "GetDidCloseMoreApps_Ljava_lang_String_Handler")]
		public virtual unsafe void DidCloseMoreApps (string p0)
		{
			// One String in, void out; the ID is fetched from class_ref on first use.
			if (id_didCloseMoreApps_Ljava_lang_String_ == IntPtr.Zero)
				id_didCloseMoreApps_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "didCloseMoreApps", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue *__args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// Chooses between the cached virtual ID and a freshly looked-up nonvirtual one.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_didCloseMoreApps_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didCloseMoreApps", "(Ljava/lang/String;)V"), __args);
			} finally {
				// Balances the NewString above.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
#pragma warning restore 0169

		/// <summary>
		/// Handler getter for didCloseRewardedVideo. The returned delegate wraps
		/// n_DidCloseRewardedVideo_Ljava_lang_String_.
		/// </summary>
		static Delegate GetDidCloseRewardedVideo_Ljava_lang_String_Handler ()
		{
			if (cb_didCloseRewardedVideo_Ljava_lang_String_ == null)
				cb_didCloseRewardedVideo_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DidCloseRewardedVideo_Ljava_lang_String_);
			return cb_didCloseRewardedVideo_Ljava_lang_String_;
		}

		/// <summary>
		/// Receives didCloseRewardedVideo from Java and routes it to the managed peer.
		/// </summary>
		static void n_DidCloseRewardedVideo_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Renratec.Sdk.RenratecDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Renratec.Sdk.RenratecDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// Subclass code runs here; an exception from it is handled by the wrapper
			// CreateDelegate placed around this method.
			__this.DidCloseRewardedVideo (p0);
		}

#pragma warning disable 0169
		// Metadata.xml XPath method reference: path="/api/package[@name='com.renratec.sdk']/class[@name='RenratecDelegate']/method[@name='didCloseRewardedVideo' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("didCloseRewardedVideo", "(Ljava/lang/String;)V", "GetDidCloseRewardedVideo_Ljava_lang_String_Handler")]
		public virtual unsafe void DidCloseRewardedVideo (string p0)
		{
			// Resolves the Java method by name and signature the first time any instance calls it.
			if (id_didCloseRewardedVideo_Ljava_lang_String_ == IntPtr.Zero)
				id_didCloseRewardedVideo_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "didCloseRewardedVideo", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue *__args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// With an exact RenratecDelegate instance the call dispatches in Java; with a
				// subclass it targets the base Java implementation directly.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_didCloseRewardedVideo_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didCloseRewardedVideo", "(Ljava/lang/String;)V"), __args);
			} finally {
				// Frees the Java copy of p0 after the call.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
#pragma warning restore 0169

		/// <summary>
		/// Handler getter for didCompleteRewardedVideo. Its delegate has a fourth, int parameter
		/// because the Java int arrives as a plain value, not a reference.
		/// </summary>
		static Delegate GetDidCompleteRewardedVideo_Ljava_lang_String_IHandler ()
		{
			if (cb_didCompleteRewardedVideo_Ljava_lang_String_I == null)
				cb_didCompleteRewardedVideo_Ljava_lang_String_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int>) n_DidCompleteRewardedVideo_Ljava_lang_String_I);
			return cb_didCompleteRewardedVideo_Ljava_lang_String_I;
		}

		/// <summary>
		/// p1 comes straight from Java as a 32-bit int and needs no conversion; only the String
		/// needs GetString.
		/// </summary>
		static void n_DidCompleteRewardedVideo_Ljava_lang_String_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
		{
			global::Com.Renratec.Sdk.RenratecDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Renratec.Sdk.RenratecDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// Both values reach the virtual method in their Java order: the String first, then the
			// int.
			__this.DidCompleteRewardedVideo (p0, p1);
		}

#pragma warning disable 0169
		// Metadata.xml XPath method reference: path="/api/package[@name='com.renratec.sdk']/class[@name='RenratecDelegate']/method[@name='didCompleteRewardedVideo' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int']]"
		[Register ("didCompleteRewardedVideo", "(Ljava/lang/String;I)V", "GetDidCompleteRewardedVideo_Ljava_lang_String_IHandler")]
		public virtual unsafe void DidCompleteRewardedVideo (string p0, int p1)
		{
			if (id_didCompleteRewardedVideo_Ljava_lang_String_I == IntPtr.Zero)
				id_didCompleteRewardedVideo_Ljava_lang_String_I = JNIEnv.GetMethodID (class_ref, "didCompleteRewardedVideo", "(Ljava/lang/String;I)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				// Two slots: the String reference and the int. For example,
				// DidCompleteRewardedVideo("a", 10) puts the reference to a Java copy of "a" in
				// __args[0] and 10 in __args[1].
				JValue *__args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (p1);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_didCompleteRewardedVideo_Ljava_lang_String_I, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didCompleteRewardedVideo", "(Ljava/lang/String;I)V"), __args);
			} finally {
				// Only native_p0 is freed; the int in __args[1] holds no reference.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
#pragma warning restore 0169

		/// <summary>
		/// Handler getter for didDismissInterstitial. It is requested by the runtime through the
		/// name in the Register attribute.
		/// </summary>
		static Delegate GetDidDismissInterstitial_Ljava_lang_String_Handler ()
		{
			if (cb_didDismissInterstitial_Ljava_lang_String_ == null)
				cb_didDismissInterstitial_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DidDismissInterstitial_Ljava_lang_String_);
			return cb_didDismissInterstitial_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-side call of didDismissInterstitial arriving in managed code.
		/// </summary>
		static void n_DidDismissInterstitial_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Renratec.Sdk.RenratecDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Renratec.Sdk.RenratecDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// Virtual dispatch lets a subclass react; the base version calls back into the Java
			// body.
			__this.DidDismissInterstitial (p0);
		}

#pragma warning disable 0169
		// Metadata.xml XPath method reference: path="/api/package[@name='com.renratec.sdk']/class[@name='RenratecDelegate']/method[@name='didDismissInterstitial' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("didDismissInterstitial", "(Ljava/lang/String;)V", "GetDidDismissInterstitial_Ljava_lang_String_Handler")]
		public virtual unsafe void DidDismissInterstitial (string p0)
		{
			// The ID is cached in a static field shared by every instance.
			if (id_didDismissInterstitial_Ljava_lang_String_ == IntPtr.Zero)
				id_didDismissInterstitial_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "didDismissInterstitial", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue *__args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// For a subclass this branch also resolves the method ID again, against
				// ThresholdClass.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_didDismissInterstitial_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didDismissInterstitial", "(Ljava/lang/String;)V"), __args);
			} finally {
				// Frees the local String reference.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
#pragma warning restore 0169

		/// <summary>
		/// Handler getter for didDismissMoreApps, built on first request and cached.
		/// </summary>
		static Delegate GetDidDismissMoreApps_Ljava_lang_String_Handler ()
		{
			if (cb_didDismissMoreApps_Ljava_lang_String_ == null)
				cb_didDismissMoreApps_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DidDismissMoreApps_Ljava_lang_String_);
			return cb_didDismissMoreApps_Ljava_lang_String_;
		}

		/// <summary>
		/// Native entry for didDismissMoreApps; it converts the receiver and the String before
		/// calling managed code.
		/// </summary>
		static void n_DidDismissMoreApps_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Renratec.Sdk.RenratecDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Renratec.Sdk.RenratecDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// Calls the overridable DidDismissMoreApps with the managed string.
			__this.DidDismissMoreApps (p0);
		}

#pragma warning disable 0169
		// Metadata.xml XPath method reference: path="/api/package[@name='com.renratec.sdk']/class[@name='RenratecDelegate']/method[@name='didDismissMoreApps' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("didDismissMoreApps", "(Ljava/lang/String;)V", "GetDidDismissMoreApps_Ljava_lang_String_Handler")]
		public virtual unsafe void DidDismissMoreApps (string p0)
		{
			// Resolved against class_ref, so the ID belongs to RenratecDelegate's Java class even
			// when called on a subclass instance.
			if (id_didDismissMoreApps_Ljava_lang_String_ == IntPtr.Zero)
				id_didDismissMoreApps_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "didDismissMoreApps", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue *__args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// The receiver class in the nonvirtual branch is always RenratecDelegate's class,
				// whatever the managed subclass is.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_didDismissMoreApps_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didDismissMoreApps", "(Ljava/lang/String;)V"), __args);
			} finally {
				// Deletes the reference from NewString after the call.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
#pragma warning restore 0169

		/// <summary>
		/// Handler getter for didDismissRewardedVideo; the cast to Action fixes which n_ overload
		/// the delegate targets.
		/// </summary>
		static Delegate GetDidDismissRewardedVideo_Ljava_lang_String_Handler ()
		{
			if (cb_didDismissRewardedVideo_Ljava_lang_String_ == null)
				cb_didDismissRewardedVideo_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DidDismissRewardedVideo_Ljava_lang_String_);
			return cb_didDismissRewardedVideo_Ljava_lang_String_;
		}

		/// <summary>
		/// Runs when Java calls didDismissRewardedVideo on a managed-backed object.
		/// </summary>
		static void n_DidDismissRewardedVideo_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Renratec.Sdk.RenratecDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Renratec.Sdk.RenratecDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// Passes the String to the virtual member; overrides receive the callback here.
			__this.DidDismissRewardedVideo (p0);
		}

#pragma warning disable 0169
		// Metadata.xml XPath method reference: path="/api/package[@name='com.renratec.sdk']/class[@name='RenratecDelegate']/method[@name='didDismissRewardedVideo' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("didDismissRewardedVideo", "(Ljava/lang/String;)V", "GetDidDismissRewardedVideo_Ljava_lang_String_Handler")]
		public virtual unsafe void DidDismissRewardedVideo (string p0)
		{
			// First call looks the method up; later calls reuse the stored ID.
			if (id_didDismissRewardedVideo_Ljava_lang_String_ == IntPtr.Zero)
				id_didDismissRewardedVideo_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "didDismissRewardedVideo", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue *__args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// The exact-type check guards against calling the managed override again through
				// Java.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_didDismissRewardedVideo_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didDismissRewardedVideo", "(Ljava/lang/String;)V"), __args);
			} finally {
				// Cleans up the String reference whether the call succeeded or threw.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
#pragma warning restore 0169

		/// <summary>
		/// Handler getter for didDisplayInterstitial. It returns the same delegate object on every
		/// call after the first.
		/// </summary>
		static Delegate GetDidDisplayInterstitial_Ljava_lang_String_Handler ()
		{
			if (cb_didDisplayInterstitial_Ljava_lang_String_ == null)
				cb_didDisplayInterstitial_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DidDisplayInterstitial_Ljava_lang_String_);
			return cb_didDisplayInterstitial_Ljava_lang_String_;
		}

		/// <summary>
		/// Bridge from Java's didDisplayInterstitial into the managed object.
		/// </summary>
		static void n_DidDisplayInterstitial_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Renratec.Sdk.RenratecDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Renratec.Sdk.RenratecDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// The peer's runtime type decides which implementation runs.
			__this.DidDisplayInterstitial (p0);
		}

#pragma warning disable 0169
		// Metadata.xml XPath method reference: path="/api/package[@name='com.renratec.sdk']/class[@name='RenratecDelegate']/method[@name='didDisplayInterstitial' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("didDisplayInterstitial", "(Ljava/lang/String;)V", "GetDidDisplayInterstitial_Ljava_lang_String_Handler")]
		public virtual unsafe void DidDisplayInterstitial (string p0)
		{
			// The method ID lookup takes the Java name in its Java spelling,
			// didDisplayInterstitial, not the .NET name.
			if (id_didDisplayInterstitial_Ljava_lang_String_ == IntPtr.Zero)
				id_didDisplayInterstitial_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "didDisplayInterstitial", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue *__args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// Both branches call a void Java method, so nothing is returned to the caller.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_didDisplayInterstitial_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didDisplayInterstitial", "(Ljava/lang/String;)V"), __args);
			} finally {
				// Frees the String reference made for this call.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
#pragma warning restore 0169

		/// <summary>
		/// Handler getter for didDisplayMoreApps, cached in its cb_ field after the first call.
		/// </summary>
		static Delegate GetDidDisplayMoreApps_Ljava_lang_String_Handler ()
		{
			if (cb_didDisplayMoreApps_Ljava_lang_String_ == null)
				cb_didDisplayMoreApps_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DidDisplayMoreApps_Ljava_lang_String_);
			return cb_didDisplayMoreApps_Ljava_lang_String_;
		}

		/// <summary>
		/// Java entry for didDisplayMoreApps; the managed peer is looked up, not created anew, when
		/// it already exists.
		/// </summary>
		static void n_DidDisplayMoreApps_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Renratec.Sdk.RenratecDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Renratec.Sdk.RenratecDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// Forwards to the managed virtual method.
			__this.DidDisplayMoreApps (p0);
		}

#pragma warning disable 0169
		// Metadata.xml XPath method reference: path="/api/package[@name='com.renratec.sdk']/class[@name='RenratecDelegate']/method[@name='didDisplayMoreApps' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("didDisplayMoreApps", "(Ljava/lang/String;)V", "GetDidDisplayMoreApps_Ljava_lang_String_Handler")]
		public virtual unsafe void DidDisplayMoreApps (string p0)
		{
			// Caches the Java method ID for didDisplayMoreApps on first use.
			if (id_didDisplayMoreApps_Ljava_lang_String_ == IntPtr.Zero)
				id_didDisplayMoreApps_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "didDisplayMoreApps", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue *__args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// A subclass instance goes through CallNonvirtualVoidMethod; an exact
				// RenratecDelegate goes through CallVoidMethod.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_didDisplayMoreApps_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didDisplayMoreApps", "(Ljava/lang/String;)V"), __args);
			} finally {
				// Releases the local reference holding p0's Java copy.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
#pragma warning restore 0169

		/// <summary>
		/// Handler getter for didDisplayRewardedVideo; its delegate shape is the same as the other
		/// String-only void callbacks.
		/// </summary>
		static Delegate GetDidDisplayRewardedVideo_Ljava_lang_String_Handler ()
		{
			if (cb_didDisplayRewardedVideo_Ljava_lang_String_ == null)
				cb_didDisplayRewardedVideo_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DidDisplayRewardedVideo_Ljava_lang_String_);
			return cb_didDisplayRewardedVideo_Ljava_lang_String_;
		}

		/// <summary>
		/// Managed landing point for didDisplayRewardedVideo coming from Java.
		/// </summary>
		static void n_DidDisplayRewardedVideo_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Renratec.Sdk.RenratecDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Renratec.Sdk.RenratecDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// An override in a subclass handles the event; without one, the base method calls
			// Java's own body.
			__this.DidDisplayRewardedVideo (p0);
		}

#pragma warning disable 0169
		// Metadata.xml XPath method reference: path="/api/package[@name='com.renratec.sdk']/class[@name='RenratecDelegate']/method[@name='didDisplayRewardedVideo' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("didDisplayRewardedVideo", "(Ljava/lang/String;)V", "GetDidDisplayRewardedVideo_Ljava_lang_String_Handler")]
		public virtual unsafe void DidDisplayRewardedVideo (string p0)
		{
			// Looks up didDisplayRewardedVideo with descriptor (Ljava/lang/String;)V once and
			// stores the ID.
			if (id_didDisplayRewardedVideo_Ljava_lang_String_ == IntPtr.Zero)
				id_didDisplayRewardedVideo_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "didDisplayRewardedVideo", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue *__args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// The branch choice follows the same rule as every other method in this class.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_didDisplayRewardedVideo_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didDisplayRewardedVideo", "(Ljava/lang/String;)V"), __args);
			} finally {
				// Frees the String reference after the Java call.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
#pragma warning restore 0169

		/// <summary>
		/// Handler getter for didFailToLoadInPlay. Its delegate takes two IntPtr arguments after
		/// the receiver, because both the String and the error object arrive as references.
		/// </summary>
		static Delegate GetDidFailToLoadInPlay_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_Handler ()
		{
			if (cb_didFailToLoadInPlay_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_ == null)
				cb_didFailToLoadInPlay_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_DidFailToLoadInPlay_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_);
			return cb_didFailToLoadInPlay_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_;
		}

		/// <summary>
		/// Java entry for didFailToLoadInPlay: native_p0 is the String, native_p1 the error object.
		/// </summary>
		static void n_DidFailToLoadInPlay_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Renratec.Sdk.RenratecDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Renratec.Sdk.RenratecDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// GetObject finds or creates the managed wrapper of the error object, typed as
			// CBError.CBImpressionError; DoNotTransfer leaves the caller's reference alone.
			global::Com.Renratec.Sdk.Model.CBError.CBImpressionError p1 = global::Java.Lang.Object.GetObject<global::Com.Renratec.Sdk.Model.CBError.CBImpressionError> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.DidFailToLoadInPlay (p0, p1);
		}

#pragma warning disable 0169
		// Metadata.xml XPath method reference: path="/api/package[@name='com.renratec.sdk']/class[@name='RenratecDelegate']/method[@name='didFailToLoadInPlay' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='com.renratec.sdk.Model.CBError.CBImpressionError']]"
		[Register ("didFailToLoadInPlay", "(Ljava/lang/String;Lcom/renratec/sdk/Model/CBError$CBImpressionError;)V", "GetDidFailToLoadInPlay_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_Handler")]
		public virtual unsafe void DidFailToLoadInPlay (string p0, global::Com.Renratec.Sdk.Model.CBError.CBImpressionError p1)
		{
			// The signature names the error class as
			// com/renratec/sdk/Model/CBError$CBImpressionError: slashes separate packages and $
			// marks a nested class.
			if (id_didFailToLoadInPlay_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_ == IntPtr.Zero)
				id_didFailToLoadInPlay_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_ = JNIEnv.GetMethodID (class_ref, "didFailToLoadInPlay", "(Ljava/lang/String;Lcom/renratec/sdk/Model/CBError$CBImpressionError;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue *__args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				// new JValue(p1) carries the handle p1's wrapper already holds rather than
				// creating a new reference, so unlike native_p0 it has nothing to delete in the
				// finally.
				__args [1] = new JValue (p1);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_didFailToLoadInPlay_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didFailToLoadInPlay", "(Ljava/lang/String;Lcom/renratec/sdk/Model/CBError$CBImpressionError;)V"), __args);
			} finally {
				// Only the String reference made above is deleted; p1's reference stays with p1.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
#pragma warning restore 0169

		/// <summary>
		/// Handler getter for didFailToLoadInterstitial, using a four-IntPtr Action for
		/// environment, receiver, String and error object.
		/// </summary>
		static Delegate GetDidFailToLoadInterstitial_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_Handler ()
		{
			if (cb_didFailToLoadInterstitial_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_ == null)
				cb_didFailToLoadInterstitial_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_DidFailToLoadInterstitial_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_);
			return cb_didFailToLoadInterstitial_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_;
		}

		/// <summary>
		/// Converts both Java arguments before calling the managed method.
		/// </summary>
		static void n_DidFailToLoadInterstitial_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Renratec.Sdk.RenratecDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Renratec.Sdk.RenratecDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// The error object is wrapped as CBError.CBImpressionError so the override receives a
			// typed object rather than a raw handle.
			global::Com.Renratec.Sdk.Model.CBError.CBImpressionError p1 = global::Java.Lang.Object.GetObject<global::Com.Renratec.Sdk.Model.CBError.CBImpressionError> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.DidFailToLoadInterstitial (p0, p1);
		}

#pragma warning disable 0169
		// Metadata.xml XPath method reference: path="/api/package[@name='com.renratec.sdk']/class[@name='RenratecDelegate']/method[@name='didFailToLoadInterstitial' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='com.renratec.sdk.Model.CBError.CBImpressionError']]"
		[Register ("didFailToLoadInterstitial", "(Ljava/lang/String;Lcom/renratec/sdk/Model/CBError$CBImpressionError;)V", "GetDidFailToLoadInterstitial_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_Handler")]
		public virtual unsafe void DidFailToLoadInterstitial (string p0, global::Com.Renratec.Sdk.Model.CBError.CBImpressionError p1)
		{
			// Same error-type descriptor as the other didFailToLoad methods; only the method name
			// differs.
			if (id_didFailToLoadInterstitial_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_ == IntPtr.Zero)
				id_didFailToLoadInterstitial_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_ = JNIEnv.GetMethodID (class_ref, "didFailToLoadInterstitial", "(Ljava/lang/String;Lcom/renratec/sdk/Model/CBError$CBImpressionError;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue *__args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				// The second slot holds p1's existing handle, passed to Java as an object
				// argument.
				__args [1] = new JValue (p1);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_didFailToLoadInterstitial_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didFailToLoadInterstitial", "(Ljava/lang/String;Lcom/renratec/sdk/Model/CBError$CBImpressionError;)V"), __args);
			} finally {
				// Deletes the String reference; the error object is not released here.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
#pragma warning restore 0169

		/// <summary>
		/// Handler getter for didFailToLoadMoreApps, cached like the rest.
		/// </summary>
		static Delegate GetDidFailToLoadMoreApps_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_Handler ()
		{
			if (cb_didFailToLoadMoreApps_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_ == null)
				cb_didFailToLoadMoreApps_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_DidFailToLoadMoreApps_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_);
			return cb_didFailToLoadMoreApps_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_;
		}

		/// <summary>
		/// Receives didFailToLoadMoreApps from Java with a String and an impression error.
		/// </summary>
		static void n_DidFailToLoadMoreApps_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Renratec.Sdk.RenratecDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Renratec.Sdk.RenratecDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Com.Renratec.Sdk.Model.CBError.CBImpressionError p1 = global::Java.Lang.Object.GetObject<global::Com.Renratec.Sdk.Model.CBError.CBImpressionError> (native_p1, JniHandleOwnership.DoNotTransfer);
			// Calls the overridable managed method with both converted arguments.
			__this.DidFailToLoadMoreApps (p0, p1);
		}

#pragma warning disable 0169
		// Metadata.xml XPath method reference: path="/api/package[@name='com.renratec.sdk']/class[@name='RenratecDelegate']/method[@name='didFailToLoadMoreApps' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='com.renratec.sdk.Model.CBError.CBImpressionError']]"
		[Register ("didFailToLoadMoreApps", "(Ljava/lang/String;Lcom/renratec/sdk/Model/CBError$CBImpressionError;)V", "GetDidFailToLoadMoreApps_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_Handler")]
		public virtual unsafe void DidFailToLoadMoreApps (string p0, global::Com.Renratec.Sdk.Model.CBError.CBImpressionError p1)
		{
			// Resolved once per process against RenratecDelegate's Java class.
			if (id_didFailToLoadMoreApps_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_ == IntPtr.Zero)
				id_didFailToLoadMoreApps_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_ = JNIEnv.GetMethodID (class_ref, "didFailToLoadMoreApps", "(Ljava/lang/String;Lcom/renratec/sdk/Model/CBError$CBImpressionError;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue *__args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				// Passes p1 by its handle; the String goes in the first slot.
				__args [1] = new JValue (p1);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_didFailToLoadMoreApps_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didFailToLoadMoreApps", "(Ljava/lang/String;Lcom/renratec/sdk/Model/CBError$CBImpressionError;)V"), __args);
			} finally {
				// Frees only native_p0.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
#pragma warning restore 0169

		/// <summary>
		/// Handler getter for didFailToLoadRewardedVideo; it wraps the n_ method that converts two
		/// reference arguments.
		/// </summary>
		static Delegate GetDidFailToLoadRewardedVideo_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_Handler ()
		{
			if (cb_didFailToLoadRewardedVideo_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_ == null)
				cb_didFailToLoadRewardedVideo_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_DidFailToLoadRewardedVideo_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_);
			return cb_didFailToLoadRewardedVideo_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_;
		}

		/// <summary>
		/// Java entry for didFailToLoadRewardedVideo.
		/// </summary>
		static void n_DidFailToLoadRewardedVideo_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Renratec.Sdk.RenratecDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Renratec.Sdk.RenratecDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// Finds the managed wrapper for the impression error object Java passed.
			global::Com.Renratec.Sdk.Model.CBError.CBImpressionError p1 = global::Java.Lang.Object.GetObject<global::Com.Renratec.Sdk.Model.CBError.CBImpressionError> (native_p1, JniHandleOwnership.DoNotTransfer);
			// Dispatches to the managed override with the String and the error.
			__this.DidFailToLoadRewardedVideo (p0, p1);
		}

#pragma warning disable 0169
		// Metadata.xml XPath method reference: path="/api/package[@name='com.renratec.sdk']/class[@name='RenratecDelegate']/method[@name='didFailToLoadRewardedVideo' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='com.renratec.sdk.Model.CBError.CBImpressionError']]"
		[Register ("didFailToLoadRewardedVideo", "(Ljava/lang/String;Lcom/renratec/sdk/Model/CBError$CBImpressionError;)V", "GetDidFailToLoadRewardedVideo_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_Handler")]
		public virtual unsafe void DidFailToLoadRewardedVideo (string p0, global::Com.Renratec.Sdk.Model.CBError.CBImpressionError p1)
		{
			// Caches the method ID on its first use by any instance.
			if (id_didFailToLoadRewardedVideo_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_ == IntPtr.Zero)
				id_didFailToLoadRewardedVideo_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_ = JNIEnv.GetMethodID (class_ref, "didFailToLoadRewardedVideo", "(Ljava/lang/String;Lcom/renratec/sdk/Model/CBError$CBImpressionError;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue *__args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				// The error argument goes to Java by handle; no new Java reference is created for
				// it.
				__args [1] = new JValue (p1);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_didFailToLoadRewardedVideo_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBImpressionError_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didFailToLoadRewardedVideo", "(Ljava/lang/String;Lcom/renratec/sdk/Model/CBError$CBImpressionError;)V"), __args);
			} finally {
				// Releases the String reference in every case.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
#pragma warning restore 0169

		/// <summary>
		/// Handler getter for didFailToRecordClick. Its error parameter is CBError.CBClickError,
		/// not the impression error type used by the didFailToLoad methods.
		/// </summary>
		static Delegate GetDidFailToRecordClick_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBClickError_Handler ()
		{
			if (cb_didFailToRecordClick_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBClickError_ == null)
				cb_didFailToRecordClick_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBClickError_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_DidFailToRecordClick_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBClickError_);
			return cb_didFailToRecordClick_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBClickError_;
		}

		/// <summary>
		/// Java entry for didFailToRecordClick: a String and a click error object.
		/// </summary>
		static void n_DidFailToRecordClick_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBClickError_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Renratec.Sdk.RenratecDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Renratec.Sdk.RenratecDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// Wraps the click error reference as CBError.CBClickError for managed code.
			global::Com.Renratec.Sdk.Model.CBError.CBClickError p1 = global::Java.Lang.Object.GetObject<global::Com.Renratec.Sdk.Model.CBError.CBClickError> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.DidFailToRecordClick (p0, p1);
		}

#pragma warning disable 0169
		// Metadata.xml XPath method reference: path="/api/package[@name='com.renratec.sdk']/class[@name='RenratecDelegate']/method[@name='didFailToRecordClick' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='com.renratec.sdk.Model.CBError.CBClickError']]"
		[Register ("didFailToRecordClick", "(Ljava/lang/String;Lcom/renratec/sdk/Model/CBError$CBClickError;)V", "GetDidFailToRecordClick_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBClickError_Handler")]
		public virtual unsafe void DidFailToRecordClick (string p0, global::Com.Renratec.Sdk.Model.CBError.CBClickError p1)
		{
			// Descriptor ends with CBError$CBClickError; a mismatch with the Java declaration
			// would make the lookup fail.
			if (id_didFailToRecordClick_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBClickError_ == IntPtr.Zero)
				id_didFailToRecordClick_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBClickError_ = JNIEnv.GetMethodID (class_ref, "didFailToRecordClick", "(Ljava/lang/String;Lcom/renratec/sdk/Model/CBError$CBClickError;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue *__args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				// The click error goes by its existing handle, like the impression errors above.
				__args [1] = new JValue (p1);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_didFailToRecordClick_Ljava_lang_String_Lcom_renratec_sdk_Model_CBError_CBClickError_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didFailToRecordClick", "(Ljava/lang/String;Lcom/renratec/sdk/Model/CBError$CBClickError;)V"), __args);
			} finally {
				// Frees the String reference after the call.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
#pragma warning restore 0169

		/// <summary>
		/// Handler getter for didPauseClickForConfirmation. Action&lt;IntPtr, IntPtr&gt; has only
		/// the environment and receiver, matching the ()V signature.
		/// </summary>
		static Delegate GetDidPauseClickForConfirmationHandler ()
		{
			if (cb_didPauseClickForConfirmation == null)
				cb_didPauseClickForConfirmation = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_DidPauseClickForConfirmation);
			return cb_didPauseClickForConfirmation;
		}

		/// <summary>
		/// With no arguments to convert, the Java call becomes a single virtual call once the
		/// managed peer is found.
		/// </summary>
		static void n_DidPauseClickForConfirmation (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Renratec.Sdk.RenratecDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Renratec.Sdk.RenratecDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.DidPauseClickForConfirmation ();
		}

#pragma warning disable 0169
		// Metadata.xml XPath method reference: path="/api/package[@name='com.renratec.sdk']/class[@name='RenratecDelegate']/method[@name='didPauseClickForConfirmation' and count(parameter)=0]"
		[Register ("didPauseClickForConfirmation", "()V", "GetDidPauseClickForConfirmationHandler")]
		public virtual unsafe void DidPauseClickForConfirmation ()
		{
			// With no arguments there is no JValue array and no local reference, so no try/finally
			// is needed and the call overloads without an argument pointer are used.
			if (id_didPauseClickForConfirmation == IntPtr.Zero)
				id_didPauseClickForConfirmation = JNIEnv.GetMethodID (class_ref, "didPauseClickForConfirmation", "()V");
			// Same exact-type versus subclass choice as the other methods, with nothing to clean
			// up on either branch.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_didPauseClickForConfirmation);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didPauseClickForConfirmation", "()V"));
		}
#pragma warning restore 0169

		/// <summary>
		/// Handler getter for shouldDisplayInterstitial. It uses Func&lt;IntPtr, IntPtr, IntPtr,
		/// bool&gt; because Java expects a boolean back from the native method.
		/// </summary>
		static Delegate GetShouldDisplayInterstitial_Ljava_lang_String_Handler ()
		{
			if (cb_shouldDisplayInterstitial_Ljava_lang_String_ == null)
				cb_shouldDisplayInterstitial_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_ShouldDisplayInterstitial_Ljava_lang_String_);
			return cb_shouldDisplayInterstitial_Ljava_lang_String_;
		}

		/// <summary>
		/// Returns the managed answer to Java as the native method's result.
		/// </summary>
		static bool n_ShouldDisplayInterstitial_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Renratec.Sdk.RenratecDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Renratec.Sdk.RenratecDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// The override's result is what Java receives. For example, a subclass returning false
			// makes this native method return false to the Java caller.
			bool __ret = __this.ShouldDisplayInterstitial (p0);
			return __ret;
		}

#pragma warning disable 0169
		// Metadata.xml XPath method reference: path="/api/package[@name='com.renratec.sdk']/class[@name='RenratecDelegate']/method[@name='shouldDisplayInterstitial' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("shouldDisplayInterstitial", "(Ljava/lang/String;)Z", "GetShouldDisplayInterstitial_Ljava_lang_String_Handler")]
		public virtual unsafe bool ShouldDisplayInterstitial (string p0)
		{
			// The signature ends in Z, the JNI code for boolean, so the calls below are
			// CallBooleanMethod variants rather than CallVoidMethod.
			if (id_shouldDisplayInterstitial_Ljava_lang_String_ == IntPtr.Zero)
				id_shouldDisplayInterstitial_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "shouldDisplayInterstitial", "(Ljava/lang/String;)Z");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue *__args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// Each branch returns the Java result directly. The finally still runs after that
				// value is computed, so the String reference is deleted before the caller gets it.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod  (Handle, id_shouldDisplayInterstitial_Ljava_lang_String_, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "shouldDisplayInterstitial", "(Ljava/lang/String;)Z"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
#pragma warning restore 0169

		/// <summary>
		/// Handler getter for shouldDisplayMoreApps, using a bool-returning Func delegate.
		/// </summary>
		static Delegate GetShouldDisplayMoreApps_Ljava_lang_String_Handler ()
		{
			if (cb_shouldDisplayMoreApps_Ljava_lang_String_ == null)
				cb_shouldDisplayMoreApps_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_ShouldDisplayMoreApps_Ljava_lang_String_);
			return cb_shouldDisplayMoreApps_Ljava_lang_String_;
		}

		/// <summary>
		/// Java asks managed code for a yes or no answer here; the result flows back as the native
		/// method's return value.
		/// </summary>
		static bool n_ShouldDisplayMoreApps_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Renratec.Sdk.RenratecDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Renratec.Sdk.RenratecDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// Whatever the virtual method returns is passed back unchanged.
			bool __ret = __this.ShouldDisplayMoreApps (p0);
			return __ret;
		}

#pragma warning disable 0169
		// Metadata.xml XPath method reference: path="/api/package[@name='com.renratec.sdk']/class[@name='RenratecDelegate']/method[@name='shouldDisplayMoreApps' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("shouldDisplayMoreApps", "(Ljava/lang/String;)Z", "GetShouldDisplayMoreApps_Ljava_lang_String_Handler")]
		public virtual unsafe bool ShouldDisplayMoreApps (string p0)
		{
			// Looks up shouldDisplayMoreApps with descriptor (Ljava/lang/String;)Z on first use.
			if (id_shouldDisplayMoreApps_Ljava_lang_String_ == IntPtr.Zero)
				id_shouldDisplayMoreApps_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "shouldDisplayMoreApps", "(Ljava/lang/String;)Z");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue *__args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// The nonvirtual branch returns the base Java method's answer, which is what
				// base.ShouldDisplayMoreApps in a subclass yields.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod  (Handle, id_shouldDisplayMoreApps_Ljava_lang_String_, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "shouldDisplayMoreApps", "(Ljava/lang/String;)Z"), __args);
			} finally {
				// Runs after the boolean is obtained and before it is returned, freeing the String
				// reference.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
#pragma warning restore 0169

		/// <summary>
		/// Handler getter for shouldDisplayRewardedVideo; its delegate returns bool to Java.
		/// </summary>
		static Delegate GetShouldDisplayRewardedVideo_Ljava_lang_String_Handler ()
		{
			if (cb_shouldDisplayRewardedVideo_Ljava_lang_String_ == null)
				cb_shouldDisplayRewardedVideo_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_ShouldDisplayRewardedVideo_Ljava_lang_String_);
			return cb_shouldDisplayRewardedVideo_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the receiver and the String, then asks the managed object.
		/// </summary>
		static bool n_ShouldDisplayRewardedVideo_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Renratec.Sdk.RenratecDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Renratec.Sdk.RenratecDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// The managed decision becomes Java's return value.
			bool __ret = __this.ShouldDisplayRewardedVideo (p0);
			return __ret;
		}

#pragma warning disable 0169
		// Metadata.xml XPath method reference: path="/api/package[@name='com.renratec.sdk']/class[@name='RenratecDelegate']/method[@name='shouldDisplayRewardedVideo' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("shouldDisplayRewardedVideo", "(Ljava/lang/String;)Z", "GetShouldDisplayRewardedVideo_Ljava_lang_String_Handler")]
		public virtual unsafe bool ShouldDisplayRewardedVideo (string p0)
		{
			// Caches the boolean-returning method's ID.
			if (id_shouldDisplayRewardedVideo_Ljava_lang_String_ == IntPtr.Zero)
				id_shouldDisplayRewardedVideo_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "shouldDisplayRewardedVideo", "(Ljava/lang/String;)Z");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue *__args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// Both branches return straight from the JNI call, so the finally handles cleanup
				// for each.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod  (Handle, id_shouldDisplayRewardedVideo_Ljava_lang_String_, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "shouldDisplayRewardedVideo", "(Ljava/lang/String;)Z"), __args);
			} finally {
				// Frees the String reference after the Java call.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
#pragma warning restore 0169

		/// <summary>
		/// Handler getter for shouldRequestInterstitial; its delegate returns bool, like the other
		/// should... handlers.
		/// </summary>
		static Delegate GetShouldRequestInterstitial_Ljava_lang_String_Handler ()
		{
			if (cb_shouldRequestInterstitial_Ljava_lang_String_ == null)
				cb_shouldRequestInterstitial_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_ShouldRequestInterstitial_Ljava_lang_String_);
			return cb_shouldRequestInterstitial_Ljava_lang_String_;
		}

		/// <summary>
		/// Java calls this to get shouldRequestInterstitial's answer from the managed peer.
		/// </summary>
		static bool n_ShouldRequestInterstitial_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Renratec.Sdk.RenratecDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Renratec.Sdk.RenratecDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// The override decides the returned value; the base implementation defers to Java's
			// body.
			bool __ret = __this.ShouldRequestInterstitial (p0);
			return __ret;
		}

#pragma warning disable 0169
		// Metadata.xml XPath method reference: path="/api/package[@name='com.renratec.sdk']/class[@name='RenratecDelegate']/method[@name='shouldRequestInterstitial' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("shouldRequestInterstitial", "(Ljava/lang/String;)Z", "GetShouldRequestInterstitial_Ljava_lang_String_Handler")]
		public virtual unsafe bool ShouldRequestInterstitial (string p0)
		{
			// Looks up shouldRequestInterstitial once and reuses the ID.
			if (id_shouldRequestInterstitial_Ljava_lang_String_ == IntPtr.Zero)
				id_shouldRequestInterstitial_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "shouldRequestInterstitial", "(Ljava/lang/String;)Z");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue *__args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// Returns Java's boolean through the virtual or the nonvirtual path.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod  (Handle, id_shouldRequestInterstitial_Ljava_lang_String_, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "shouldRequestInterstitial", "(Ljava/lang/String;)Z"), __args);
			} finally {
				// Deletes the local String reference.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
#pragma warning restore 0169

		/// <summary>
		/// Handler getter for shouldRequestMoreApps, cached after the first request.
		/// </summary>
		static Delegate GetShouldRequestMoreApps_Ljava_lang_String_Handler ()
		{
			if (cb_shouldRequestMoreApps_Ljava_lang_String_ == null)
				cb_shouldRequestMoreApps_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_ShouldRequestMoreApps_Ljava_lang_String_);
			return cb_shouldRequestMoreApps_Ljava_lang_String_;
		}

		/// <summary>
		/// Native entry for shouldRequestMoreApps; it returns the managed result to Java.
		/// </summary>
		static bool n_ShouldRequestMoreApps_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Renratec.Sdk.RenratecDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Renratec.Sdk.RenratecDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// The managed method's return value is handed back unchanged.
			bool __ret = __this.ShouldRequestMoreApps (p0);
			return __ret;
		}

#pragma warning disable 0169
		// Metadata.xml XPath method reference: path="/api/package[@name='com.renratec.sdk']/class[@name='RenratecDelegate']/method[@name='shouldRequestMoreApps' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("shouldRequestMoreApps", "(Ljava/lang/String;)Z", "GetShouldRequestMoreApps_Ljava_lang_String_Handler")]
		public virtual unsafe bool ShouldRequestMoreApps (string p0)
		{
			// The signature (Ljava/lang/String;)Z means one String in and a boolean out.
			if (id_shouldRequestMoreApps_Ljava_lang_String_ == IntPtr.Zero)
				id_shouldRequestMoreApps_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "shouldRequestMoreApps", "(Ljava/lang/String;)Z");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue *__args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// A subclass that calls base gets Java's own answer through this nonvirtual
				// branch.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod  (Handle, id_shouldRequestMoreApps_Ljava_lang_String_, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "shouldRequestMoreApps", "(Ljava/lang/String;)Z"), __args);
			} finally {
				// Frees p0's Java copy once the boolean is available.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
#pragma warning restore 0169

		/// <summary>
		/// Handler getter for willDisplayVideo. Like the other String-only void callbacks, it uses
		/// Action&lt;IntPtr, IntPtr, IntPtr&gt;.
		/// </summary>
		static Delegate GetWillDisplayVideo_Ljava_lang_String_Handler ()
		{
			if (cb_willDisplayVideo_Ljava_lang_String_ == null)
				cb_willDisplayVideo_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_WillDisplayVideo_Ljava_lang_String_);
			return cb_willDisplayVideo_Ljava_lang_String_;
		}

		/// <summary>
		/// Java entry for willDisplayVideo; it finds the peer and converts the String.
		/// </summary>
		static void n_WillDisplayVideo_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Renratec.Sdk.RenratecDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Renratec.Sdk.RenratecDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// Virtual call, so a subclass override runs.
			__this.WillDisplayVideo (p0);
		}

#pragma warning disable 0169
		// Metadata.xml XPath method reference: path="/api/package[@name='com.renratec.sdk']/class[@name='RenratecDelegate']/method[@name='willDisplayVideo' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("willDisplayVideo", "(Ljava/lang/String;)V", "GetWillDisplayVideo_Ljava_lang_String_Handler")]
		public virtual unsafe void WillDisplayVideo (string p0)
		{
			// Caches the willDisplayVideo method ID on its first use by any instance.
			if (id_willDisplayVideo_Ljava_lang_String_ == IntPtr.Zero)
				id_willDisplayVideo_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "willDisplayVideo", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue *__args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// Same dispatch rule as the rest of the class: virtual for the exact type,
				// nonvirtual into the base Java body for subclasses.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_willDisplayVideo_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "willDisplayVideo", "(Ljava/lang/String;)V"), __args);
			} finally {
				// Frees the String reference created for this call, on success or failure.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
#pragma warning restore 0169

	}
}
