/*
 * Binds a Java tracker object, reached through the static Instance getter, together with the
 * listener interface it reports deep links to. HandleDeepLinkReceived, Notification_on_resume and
 * SetDeepLinkListener pass their single object argument to the Java methods by handle. The n_
 * methods carry calls from Java back into managed overrides. The DeepLink event builds on
 * SetDeepLinkListener: adding a handler installs a listener implementor when none is live, and
 * removing the last handler clears the Java listener. IBfgDeepLinkListenerInvoker wraps a
 * Java-side listener so managed code can call OnDeepLinkReceived on it. BfgDeepLinkEventArgs holds
 * a string, a map and a string, the same shape as that callback's arguments.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.Runtime;
using Java.Interop;

namespace Com.Dalrivel.Belvadex.Deeplinking {
	/// <java-name>com/dalrivel/belvadex/deeplinking/bfgDeepLinkTracker</java-name>
	[global::Android.Runtime.Register ("com/dalrivel/belvadex/deeplinking/bfgDeepLinkTracker", DoNotGenerateAcw=true)]
	public class BfgDeepLinkTracker : global::Java.Lang.Object {

		/// <summary>
		/// JNI class handle for the tracker, resolved through the _members table declared at the
		/// end of the class.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// With ThresholdType, this decides when calls go non-virtually to the Java implementation
		/// for managed subclasses, so overrides that call base do not recurse.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used when the runtime wraps an existing Java tracker, for example the object that
		/// getInstance returns.
		/// </summary>
		protected BfgDeepLinkTracker (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Calls the Java static getInstance on every read, and no managed field caches the result.
		/// Whether repeated reads give the same wrapper depends on the peer lookup, which reuses a
		/// registered wrapper for the same Java object.
		/// </summary>
		public static unsafe global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeepLinkTracker Instance {
			// Metadata.xml XPath method reference: path="/android-manifest/type[@managed-name='com.dalrivel.belvadex.deeplinking.bfgDeepLinkTracker']/method[@name='getInstance' and count(parameter)=0]"
			[Register ("getInstance", "()Lcom/dalrivel/belvadex/deeplinking/bfgDeepLinkTracker;", "GetGetInstanceHandler")]
			get {
				try {
					JniArgumentValue* __args = null;
					var __rm = _members.StaticMethods.InvokeObjectMethod ("getInstance.()Lcom/dalrivel/belvadex/deeplinking/bfgDeepLinkTracker;", __args);
					// TransferLocalRef hands the returned local reference to the wrapper, so it is
					// not leaked.
					return global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeepLinkTracker> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

#pragma warning disable 0169
		static Delegate cb_handleDeepLinkReceived_Lcom_dalrivel_belvadex_deeplinking_bfgDeepLinkHolder_;
		static Delegate GetHandleDeepLinkReceived_Lcom_dalrivel_belvadex_deeplinking_bfgDeepLinkHolder_Handler ()
		{
			if (cb_handleDeepLinkReceived_Lcom_dalrivel_belvadex_deeplinking_bfgDeepLinkHolder_ == null)
				cb_handleDeepLinkReceived_Lcom_dalrivel_belvadex_deeplinking_bfgDeepLinkHolder_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_HandleDeepLinkReceived_Lcom_dalrivel_belvadex_deeplinking_bfgDeepLinkHolder_);
			return cb_handleDeepLinkReceived_Lcom_dalrivel_belvadex_deeplinking_bfgDeepLinkHolder_;
		}

		/// <summary>
		/// The tracker and the holder are both looked up without taking ownership, since these
		/// references belong to the calling Java frame.
		/// </summary>
		static void n_HandleDeepLinkReceived_Lcom_dalrivel_belvadex_deeplinking_bfgDeepLinkHolder_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeepLinkTracker __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeepLinkTracker> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeepLinkHolder p0 = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeepLinkHolder> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.HandleDeepLinkReceived (p0);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/android-manifest/type[@managed-name='com.dalrivel.belvadex.deeplinking.bfgDeepLinkTracker']/method[@jni-signature='(Lcom/dalrivel/belvadex/deeplinking/bfgDeepLinkHolder;)V' and @name='handleDeepLinkReceived']"
		[Register ("handleDeepLinkReceived", "(Lcom/dalrivel/belvadex/deeplinking/bfgDeepLinkHolder;)V", "GetHandleDeepLinkReceived_Lcom_dalrivel_belvadex_deeplinking_bfgDeepLinkHolder_Handler")]
		public virtual unsafe void HandleDeepLinkReceived (global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeepLinkHolder p0)
		{
			const string __id = "handleDeepLinkReceived.(Lcom/dalrivel/belvadex/deeplinking/bfgDeepLinkHolder;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null holder is sent as a Java null. Otherwise the holder's own handle is
				// passed without a new reference, so the holder must stay undisposed until the
				// call returns.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
			}
		}

#pragma warning disable 0169
		static Delegate cb_notification_on_resume_Lcom_dalrivel_belvadex_NSNotification_;
		static Delegate GetNotification_on_resume_Lcom_dalrivel_belvadex_NSNotification_Handler ()
		{
			if (cb_notification_on_resume_Lcom_dalrivel_belvadex_NSNotification_ == null)
				cb_notification_on_resume_Lcom_dalrivel_belvadex_NSNotification_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_Notification_on_resume_Lcom_dalrivel_belvadex_NSNotification_);
			return cb_notification_on_resume_Lcom_dalrivel_belvadex_NSNotification_;
		}

		static void n_Notification_on_resume_Lcom_dalrivel_belvadex_NSNotification_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeepLinkTracker __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeepLinkTracker> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The argument is wrapped as an NSNotification peer from the parent namespace before
			// the virtual method is called.
			global::Com.Dalrivel.Belvadex.NSNotification p0 = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.NSNotification> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.Notification_on_resume (p0);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/android-manifest/type[@managed-name='com.dalrivel.belvadex.deeplinking.bfgDeepLinkTracker']/method[@jni-signature='(Lcom/dalrivel/belvadex/NSNotification;)V' and @name='notification_on_resume']"
		[Register ("notification_on_resume", "(Lcom/dalrivel/belvadex/NSNotification;)V", "GetNotification_on_resume_Lcom_dalrivel_belvadex_NSNotification_Handler")]
		public virtual unsafe void Notification_on_resume (global::Com.Dalrivel.Belvadex.NSNotification p0)
		{
			const string __id = "notification_on_resume.(Lcom/dalrivel/belvadex/NSNotification;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// Same null-to-IntPtr.Zero handling as HandleDeepLinkReceived; no reference is
				// created, so there is nothing to free.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
			}
		}

#pragma warning disable 0169
		static Delegate cb_setDeepLinkListener_Lcom_dalrivel_belvadex_deeplinking_bfgDeepLinkListener_;
		static Delegate GetSetDeepLinkListener_Lcom_dalrivel_belvadex_deeplinking_bfgDeepLinkListener_Handler ()
		{
			if (cb_setDeepLinkListener_Lcom_dalrivel_belvadex_deeplinking_bfgDeepLinkListener_ == null)
				cb_setDeepLinkListener_Lcom_dalrivel_belvadex_deeplinking_bfgDeepLinkListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetDeepLinkListener_Lcom_dalrivel_belvadex_deeplinking_bfgDeepLinkListener_);
			return cb_setDeepLinkListener_Lcom_dalrivel_belvadex_deeplinking_bfgDeepLinkListener_;
		}

		static void n_SetDeepLinkListener_Lcom_dalrivel_belvadex_deeplinking_bfgDeepLinkListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeepLinkTracker __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeepLinkTracker> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The Java object is wrapped as IBfgDeepLinkListener. When it has no managed peer, the
			// invoker class further down supplies the wrapper through the interface's
			// registration.
			global::Com.Dalrivel.Belvadex.Deeplinking.IBfgDeepLinkListener p0 = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Deeplinking.IBfgDeepLinkListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetDeepLinkListener (p0);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/android-manifest/type[@managed-name='com.dalrivel.belvadex.deeplinking.bfgDeepLinkTracker']/method[@jni-signature='(Lcom/dalrivel/belvadex/deeplinking/bfgDeepLinkListener;)V' and @name='setDeepLinkListener']"
		[Register ("setDeepLinkListener", "(Lcom/dalrivel/belvadex/deeplinking/bfgDeepLinkListener;)V", "GetSetDeepLinkListener_Lcom_dalrivel_belvadex_deeplinking_bfgDeepLinkListener_Handler")]
		public virtual unsafe void SetDeepLinkListener (global::Com.Dalrivel.Belvadex.Deeplinking.IBfgDeepLinkListener p0)
		{
			const string __id = "setDeepLinkListener.(Lcom/dalrivel/belvadex/deeplinking/bfgDeepLinkListener;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// Passing null sends a Java null. The remove accessor of DeepLink relies on this
				// to detach its implementor.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
			}
		}

		/// <summary>
		/// Weak link to the implementor installed by the DeepLink event, so this tracker does not
		/// keep it alive by itself. Once it is gone, the next add creates and installs a new one.
		/// </summary>
		WeakReference weak_implementor_SetDeepLinkListener;

		/// <summary>
		/// The event and direct SetDeepLinkListener calls reach the same Java method. Calling
		/// SetDeepLinkListener directly therefore changes what Java holds, independently of this
		/// event's handlers.
		/// </summary>
		public event EventHandler<global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeepLinkEventArgs> DeepLink {
			add {
				// EventHelper reuses the live implementor if there is one. Otherwise it calls
				// __CreateIBfgDeepLinkListenerImplementor and passes the new implementor to
				// SetDeepLinkListener, then adds the handler to its Handler delegate.
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Dalrivel.Belvadex.Deeplinking.IBfgDeepLinkListener, global::Com.Dalrivel.Belvadex.Deeplinking.IBfgDeepLinkListenerImplementor>(
						ref weak_implementor_SetDeepLinkListener,
						__CreateIBfgDeepLinkListenerImplementor,
						SetDeepLinkListener,
						__h => __h.Handler += value);
			}
			remove {
				// The handler is removed first. If the implementor then reports __IsEmpty,
				// SetDeepLinkListener(null) detaches it on the Java side and the weak reference is
				// cleared.
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Dalrivel.Belvadex.Deeplinking.IBfgDeepLinkListener, global::Com.Dalrivel.Belvadex.Deeplinking.IBfgDeepLinkListenerImplementor> (
						ref weak_implementor_SetDeepLinkListener,
						global::Com.Dalrivel.Belvadex.Deeplinking.IBfgDeepLinkListenerImplementor.__IsEmpty,
						__v => SetDeepLinkListener (null),
						__h => __h.Handler -= value);
			}
		}

		/// <summary>
		/// Factory passed to EventHelper; the implementor receives this tracker when it is
		/// constructed.
		/// </summary>
		global::Com.Dalrivel.Belvadex.Deeplinking.IBfgDeepLinkListenerImplementor __CreateIBfgDeepLinkListenerImplementor ()
		{
			return new global::Com.Dalrivel.Belvadex.Deeplinking.IBfgDeepLinkListenerImplementor (this);
		}

		/// <summary>
		/// Member table for the tracker, shared by all instances and by the static Instance getter.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/dalrivel/belvadex/deeplinking/bfgDeepLinkTracker", typeof (BfgDeepLinkTracker));
	}
}
namespace Com.Dalrivel.Belvadex.Deeplinking
{
	/// <summary>
	/// Managed wrapper for a Java object that implements the listener interface but has no managed
	/// peer. It calls the Java method through raw JNI, using IDs looked up on the object's own
	/// class.
	/// </summary>
	[global::Android.Runtime.Register ("com/dalrivel/belvadex/deeplinking/bfgDeepLinkListener", DoNotGenerateAcw=true)]
	internal class IBfgDeepLinkListenerInvoker : global::Java.Lang.Object, global::Com.Dalrivel.Belvadex.Deeplinking.IBfgDeepLinkListener {
		/// <summary>
		/// Keyed to the interface's JNI name. The class handle it yields is the interface type that
		/// Validate checks against.
		/// </summary>
		internal static readonly global::Java.Interop.JniPeerMembers _members = new global::Java.Interop.JniPeerMembers ("com/dalrivel/belvadex/deeplinking/bfgDeepLinkListener", typeof (IBfgDeepLinkListenerInvoker));

		/// <summary>
		/// Per-instance global reference to the wrapped object's concrete class, not the interface.
		/// Method IDs are found on it, and Dispose frees it.
		/// </summary>
		IntPtr class_ref;

		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Hides the base GetObject so that lookups through this type return the interface.
		/// </summary>
		public static new IBfgDeepLinkListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IBfgDeepLinkListener> (handle, transfer);
		}

		/// <summary>
		/// Runs before the base constructor stores the handle. A Java object that does not
		/// implement the interface is rejected with an InvalidCastException that names its actual
		/// class.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.dalrivel.belvadex.deeplinking.bfgDeepLinkListener"));
			return handle;
		}

		/// <summary>
		/// The global class reference is deleted and then zeroed before base disposal. The zero
		/// check stops a second Dispose from deleting it twice.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IBfgDeepLinkListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass gives a local reference. It is promoted to a global one so it
			// outlives this JNI frame, and the local copy is then dropped.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

#pragma warning disable 0169
		static Delegate cb_onDeepLinkReceived_Ljava_lang_String_Ljava_util_Map_Ljava_lang_String_;
		static Delegate GetOnDeepLinkReceived_Ljava_lang_String_Ljava_util_Map_Ljava_lang_String_Handler ()
		{
			if (cb_onDeepLinkReceived_Ljava_lang_String_Ljava_util_Map_Ljava_lang_String_ == null)
				cb_onDeepLinkReceived_Ljava_lang_String_Ljava_util_Map_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_OnDeepLinkReceived_Ljava_lang_String_Ljava_util_Map_Ljava_lang_String_);
			return cb_onDeepLinkReceived_Ljava_lang_String_Ljava_util_Map_Ljava_lang_String_;
		}

		/// <summary>
		/// Entry point when Java calls onDeepLinkReceived on an object implemented in managed code.
		/// The three arguments are converted without taking ownership and passed on in the same
		/// order.
		/// </summary>
		static void n_OnDeepLinkReceived_Ljava_lang_String_Ljava_util_Map_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			global::Com.Dalrivel.Belvadex.Deeplinking.IBfgDeepLinkListener __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Deeplinking.IBfgDeepLinkListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			global::System.Collections.Generic.IDictionary<string, string> p1 = JavaDictionary<string, string>.FromJniHandle (native_p1, JniHandleOwnership.DoNotTransfer);
			string p2 = JNIEnv.GetString (native_p2, JniHandleOwnership.DoNotTransfer);
			__this.OnDeepLinkReceived (p0, p1, p2);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cached per instance on the first call, where zero means not yet looked up. It
		/// is resolved on class_ref, the concrete class.
		/// </summary>
		IntPtr id_onDeepLinkReceived_Ljava_lang_String_Ljava_util_Map_Ljava_lang_String_;
		public unsafe void OnDeepLinkReceived (string p0, global::System.Collections.Generic.IDictionary<string, string> p1, string p2)
		{
			if (id_onDeepLinkReceived_Ljava_lang_String_Ljava_util_Map_Ljava_lang_String_ == IntPtr.Zero)
				id_onDeepLinkReceived_Ljava_lang_String_Ljava_util_Map_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onDeepLinkReceived", "(Ljava/lang/String;Ljava/util/Map;Ljava/lang/String;)V");
			// Each argument becomes a local reference for the call. All three are deleted after
			// CallVoidMethod returns.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JavaDictionary<string, string>.ToLocalJniHandle (p1);
			IntPtr native_p2 = JNIEnv.NewString (p2);
			// Slot order must match the Java signature: string, map, string.
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (native_p1);
			__args [2] = new JValue (native_p2);
			JNIEnv.CallVoidMethod (Handle, id_onDeepLinkReceived_Ljava_lang_String_Ljava_util_Map_Ljava_lang_String_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
			JNIEnv.DeleteLocalRef (native_p2);
		}

	}
}
namespace Com.Dalrivel.Belvadex.Deeplinking
{
	/// <summary>
	/// Keeps a string, a string-to-string map and a string in the order the constructor receives
	/// them; the types mirror OnDeepLinkReceived's three parameters.
	/// </summary>
	public class BfgDeepLinkEventArgs : global::System.EventArgs
	{
		string p0;
		global::System.Collections.Generic.IDictionary<String,String> p1;
		string p2;

		public BfgDeepLinkEventArgs (string p0, global::System.Collections.Generic.IDictionary<String,String> p1, string p2)
		{
			this.p0 = p0;
			this.p1 = p1;
			this.p2 = p2;
		}
	}
}
