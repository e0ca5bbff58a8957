/*
 * Exposes a Java class to .NET through JNI. Static members look up a Java method or field ID once,
 * keep it in a static IntPtr, and call it on the class reference. Abstract members are implemented
 * by .NET subclasses, and Java reaches them through connector handlers that return cached
 * delegates to the n_ methods. Arguments going to Java travel either in a stackalloc JValue array
 * or as a temporary local reference that is deleted in a finally block. Handles coming from Java
 * are wrapped without taking ownership. Two .NET events share one policy listener, which is
 * registered and unregistered through the static add and remove methods.
 */
using System;
using Android.Runtime;

namespace Com.Dalrivel.Belvadex
{
	// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']"
	[global::Android.Runtime.RegisterAttribute ("com/dalrivel/belvadex/lorvozaManager", DoNotGenerateAcw=true)]
	public abstract class LorvozaManager : global::Java.Lang.Object {
		/// <summary>
		/// Cached field IDs, one per wrapped Java field. Each stays IntPtr.Zero until its property
		/// is first used and is then reused by both getter and setter. Instance IDs come from
		/// GetFieldID and static ones from GetStaticFieldID, so an ID of one kind must not be used
		/// with the other kind's accessors.
		/// </summary>
		static IntPtr mActivityStack_jfieldId;
		static IntPtr mActivityStates_jfieldId;
		static IntPtr mNoKeyboardClosingActivityTable_jfieldId;
		static IntPtr mPerfMonForInitialLaunchFinished_jfieldId;
		static IntPtr mRootController_jfieldId;
		/// <summary>
		/// ID of the static Java field read and written by SSharedInstance. It is separate from
		/// id_sharedInstance, which the SharedInstance() method uses to call a Java method instead
		/// of touching the field.
		/// </summary>
		static IntPtr sSharedInstance_jfieldId;
		static IntPtr sWorkingContext_jfieldId;

		/// <summary>
		/// Holds the Java class reference once FindClass has resolved it. Every static call and
		/// every ID lookup in this type then uses that same class object.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				// FindClass writes into java_class_handle through the ref parameter, so only the
				// first read does a class lookup and later reads return the stored reference.
				return JNIEnv.FindClass ("com/dalrivel/belvadex/lorvozaManager", ref java_class_handle);
			}
		}
		/// <summary>
		/// ThresholdClass and ThresholdType mark where the Java class sits in the hierarchy.
		/// SafeParentViewController compares GetType() with ThresholdType to choose between a
		/// virtual and a non-virtual Java call.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}
		protected override global::System.Type ThresholdType {
			get { return typeof (LorvozaManager); }
		}

		/// <summary>
		/// Called by the runtime when it wraps a Java object that already exists. The transfer
		/// value says whether this wrapper takes over the passed reference or leaves it with the
		/// caller.
		/// </summary>
		protected LorvozaManager (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		[global::Android.Runtime.RegisterAttribute (".ctor", "()V", "")]
		public LorvozaManager ()
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle that is already set means the Java object exists and this managed object is
			// being attached to it. Creating a second Java object here would leave the first one
			// without its peer.
			if (Handle != IntPtr.Zero)
				return;
			// For a .NET subclass, StartCreateInstance is given the managed type, so the Java
			// object created belongs to that subclass's Java counterpart. Java calls to the
			// abstract methods can then reach the subclass's overrides through the connector
			// handlers. The ()V signature selects the no-argument constructor.
			if (GetType () != typeof (LorvozaManager)) {
				// SetHandle comes between StartCreateInstance and FinishCreateInstance. Handle is
				// therefore already set when the Java constructor runs, so a callback made during
				// construction finds this object.
				SetHandle (
						JNIEnv.StartCreateInstance (GetType (), "()V"),
						JniHandleOwnership.TransferLocalRef);
				// Runs the Java no-argument constructor on the object just allocated, completing
				// the two-step creation.
				JNIEnv.FinishCreateInstance (Handle, "()V");
				return;
			}
			// This path is taken only when the runtime type is exactly this class. The constructor
			// ID is looked up on class_ref the first time and kept in id_ctor.
			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
			SetHandle (
					JNIEnv.StartCreateInstance (class_ref, id_ctor),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
		}

		/// <summary>
		/// Method ID of the Java no-argument constructor. Only the constructor path for the exact
		/// class type uses it.
		/// </summary>
		static IntPtr id_ctor;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/field[@name='mActivityStack']"
		[Register ("mActivityStack")]
		protected global::System.Collections.IList MActivityStack {
			get {
				// The field ID is resolved with the java.util.ArrayList signature. That type must
				// match the Java field exactly, or the lookup fails.
				if (mActivityStack_jfieldId == IntPtr.Zero)
					mActivityStack_jfieldId = JNIEnv.GetFieldID (class_ref, "mActivityStack", "Ljava/util/ArrayList;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, mActivityStack_jfieldId);
				// The local reference returned by GetObjectField is handed to the JavaList wrapper
				// through TransferLocalRef, so this getter must not delete it.
				return global::Android.Runtime.JavaList.FromJniHandle (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (mActivityStack_jfieldId == IntPtr.Zero)
					mActivityStack_jfieldId = JNIEnv.GetFieldID (class_ref, "mActivityStack", "Ljava/util/ArrayList;");
				// ToLocalJniHandle turns the IList into a new local JNI reference that this setter
				// owns and must release.
				IntPtr native_value = global::Android.Runtime.JavaList.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, mActivityStack_jfieldId, native_value);
				} finally {
					// The local reference is released in finally whether or not SetField throws.
					// The Java field holds its own reference to the stored object, so deleting the
					// local one does not affect the field.
					JNIEnv.DeleteLocalRef (native_value);
			}
		}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/field[@name='mActivityStates']"
		[Register ("mActivityStates")]
		protected global::Java.Util.Concurrent.ConcurrentHashMap MActivityStates {
			get {
				// Looks up a ConcurrentHashMap field with the same lazy caching as MActivityStack.
				// Its ID is kept apart from the other map field's ID.
				if (mActivityStates_jfieldId == IntPtr.Zero)
					mActivityStates_jfieldId = JNIEnv.GetFieldID (class_ref, "mActivityStates", "Ljava/util/concurrent/ConcurrentHashMap;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, mActivityStates_jfieldId);
				// GetObject maps the handle to a ConcurrentHashMap wrapper. TransferLocalRef gives
				// the runtime the local reference from the field read, so the getter does not
				// delete it.
				return global::Java.Lang.Object.GetObject<global::Java.Util.Concurrent.ConcurrentHashMap> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (mActivityStates_jfieldId == IntPtr.Zero)
					mActivityStates_jfieldId = JNIEnv.GetFieldID (class_ref, "mActivityStates", "Ljava/util/concurrent/ConcurrentHashMap;");
				// JNIEnv.ToLocalJniHandle returns IntPtr.Zero for a null value, which stores Java
				// null in the field.
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, mActivityStates_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
			}
		}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/field[@name='mNoKeyboardClosingActivityTable']"
		[Register ("mNoKeyboardClosingActivityTable")]
		protected global::Java.Util.Concurrent.ConcurrentHashMap MNoKeyboardClosingActivityTable {
			get {
				// A second ConcurrentHashMap field. It follows the same lookup, wrap and delete
				// steps as MActivityStates but has its own cached ID, so the two maps never share
				// a field reference.
				if (mNoKeyboardClosingActivityTable_jfieldId == IntPtr.Zero)
					mNoKeyboardClosingActivityTable_jfieldId = JNIEnv.GetFieldID (class_ref, "mNoKeyboardClosingActivityTable", "Ljava/util/concurrent/ConcurrentHashMap;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, mNoKeyboardClosingActivityTable_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Java.Util.Concurrent.ConcurrentHashMap> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (mNoKeyboardClosingActivityTable_jfieldId == IntPtr.Zero)
					mNoKeyboardClosingActivityTable_jfieldId = JNIEnv.GetFieldID (class_ref, "mNoKeyboardClosingActivityTable", "Ljava/util/concurrent/ConcurrentHashMap;");
				// The setter creates a local reference for the new map. The finally block releases
				// it once the field holds the object.
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, mNoKeyboardClosingActivityTable_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
			}
		}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/field[@name='mPerfMonForInitialLaunchFinished']"
		[Register ("mPerfMonForInitialLaunchFinished")]
		protected static bool MPerfMonForInitialLaunchFinished {
			get {
				// The field is static, so both accessors work through class_ref rather than Handle
				// and need no instance. "Z" is the JNI type code for boolean.
				if (mPerfMonForInitialLaunchFinished_jfieldId == IntPtr.Zero)
					mPerfMonForInitialLaunchFinished_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "mPerfMonForInitialLaunchFinished", "Z");
				return JNIEnv.GetStaticBooleanField (class_ref, mPerfMonForInitialLaunchFinished_jfieldId);
			}
			set {
				if (mPerfMonForInitialLaunchFinished_jfieldId == IntPtr.Zero)
					mPerfMonForInitialLaunchFinished_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "mPerfMonForInitialLaunchFinished", "Z");
				// Booleans pass by value and create no local reference, so unlike the object
				// setters this one has nothing to delete afterwards.
				JNIEnv.SetStaticField (class_ref, mPerfMonForInitialLaunchFinished_jfieldId, value);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/field[@name='mRootController']"
		[Register ("mRootController")]
		protected global::Android.App.Activity MRootController {
			get {
				// Instance field holding an android.app.Activity, read and written on this
				// object's Handle.
				if (mRootController_jfieldId == IntPtr.Zero)
					mRootController_jfieldId = JNIEnv.GetFieldID (class_ref, "mRootController", "Landroid/app/Activity;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, mRootController_jfieldId);
				// Returns the Activity wrapper for whatever object the field currently holds. Each
				// read fetches the field again, so a later write on the Java side is seen on the
				// next read.
				return global::Java.Lang.Object.GetObject<global::Android.App.Activity> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (mRootController_jfieldId == IntPtr.Zero)
					mRootController_jfieldId = JNIEnv.GetFieldID (class_ref, "mRootController", "Landroid/app/Activity;");
				// Converts the Activity to a local reference for the duration of SetField. A null
				// Activity stores Java null.
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, mRootController_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
			}
		}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/field[@name='sSharedInstance']"
		[Register ("sSharedInstance")]
		protected static global::Com.Dalrivel.Belvadex.LorvozaManager SSharedInstance {
			get {
				// Reads the static field directly and runs no Java code. SharedInstance() is
				// different, because it calls the Java sharedInstance() method.
				if (sSharedInstance_jfieldId == IntPtr.Zero)
					sSharedInstance_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "sSharedInstance", "Lcom/dalrivel/belvadex/lorvozaManager;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, sSharedInstance_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.LorvozaManager> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (sSharedInstance_jfieldId == IntPtr.Zero)
					sSharedInstance_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "sSharedInstance", "Lcom/dalrivel/belvadex/lorvozaManager;");
				// The value's handle goes in as a new local reference. It is dropped in finally
				// after SetStaticField has stored it on the class, so the class field keeps the
				// object.
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					JNIEnv.SetStaticField (class_ref, sSharedInstance_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
			}
		}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/field[@name='sWorkingContext']"
		[Register ("sWorkingContext")]
		protected static global::Android.Content.Context SWorkingContext {
			get {
				// Static Context field on the Java class. It shares one cached ID between getter
				// and setter like the other static fields.
				if (sWorkingContext_jfieldId == IntPtr.Zero)
					sWorkingContext_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "sWorkingContext", "Landroid/content/Context;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, sWorkingContext_jfieldId);
				// Wraps the static field's current value as a Context. The field read's local
				// reference passes to the runtime through TransferLocalRef.
				return global::Java.Lang.Object.GetObject<global::Android.Content.Context> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (sWorkingContext_jfieldId == IntPtr.Zero)
					sWorkingContext_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "sWorkingContext", "Landroid/content/Context;");
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					JNIEnv.SetStaticField (class_ref, sWorkingContext_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
			}
		}
		}

		/// <summary>
		/// Each read calls the Java static method getBaseContext(). Only the method ID is cached
		/// here; the Context it returns is not.
		/// </summary>
		public static global::Android.Content.Context BaseContext {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='getBaseContext' and count(parameter)=0]"
			[Register ("getBaseContext", "()Landroid/content/Context;", "GetGetBaseContextHandler")]
			get {
				if (id_getBaseContext == IntPtr.Zero)
					id_getBaseContext = JNIEnv.GetStaticMethodID (class_ref, "getBaseContext", "()Landroid/content/Context;");
				// The local reference returned by CallStaticObjectMethod goes straight into
				// GetObject, which takes ownership through TransferLocalRef.
				return global::Java.Lang.Object.GetObject<global::Android.Content.Context> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getBaseContext), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getBaseContext;

		/// <summary>
		/// Each read makes a fresh JNI call, so the result reflects the Java state at that moment
		/// and is not cached on the .NET side.
		/// </summary>
		public static bool IsInitialized {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='isInitialized' and count(parameter)=0]"
			[Register ("isInitialized", "()Z", "GetIsInitializedHandler")]
			get {
				if (id_isInitialized == IntPtr.Zero)
					id_isInitialized = JNIEnv.GetStaticMethodID (class_ref, "isInitialized", "()Z");
				return JNIEnv.CallStaticBooleanMethod  (class_ref, id_isInitialized);
			}
		}

		static IntPtr id_isInitialized;

		/// <summary>
		/// Same pattern as IsInitialized: a read-only static property backed by a Java boolean
		/// method, with a fresh call on every read.
		/// </summary>
		public static bool IsPaused {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='isPaused' and count(parameter)=0]"
			[Register ("isPaused", "()Z", "GetIsPausedHandler")]
			get {
				if (id_isPaused == IntPtr.Zero)
					id_isPaused = JNIEnv.GetStaticMethodID (class_ref, "isPaused", "()Z");
				return JNIEnv.CallStaticBooleanMethod  (class_ref, id_isPaused);
			}
		}

		static IntPtr id_isPaused;

		/// <summary>
		/// A .NET subclass must implement this getter. The connector name in Register is the
		/// handler the runtime asks for when it binds Java's isShowingCcsButton to the subclass.
		/// </summary>
		public abstract bool IsShowingCcsButton {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='isShowingCcsButton' and count(parameter)=0]"
			[Register ("isShowingCcsButton", "()Z", "GetIsShowingCcsButtonHandler")] get;
		}

		/// <summary>
		/// Holds the delegate for isShowingCcsButton once it is created, so every request for the
		/// handler returns the same instance.
		/// </summary>
		static Delegate cb_isShowingCcsButton;
#pragma warning disable 0169
		/// <summary>
		/// The runtime finds this method by the name given in the Register attribute; no code in
		/// this type calls it. It creates the delegate with JNINativeWrapper.CreateDelegate on
		/// first use and returns the stored one after that.
		/// </summary>
		static Delegate GetIsShowingCcsButtonHandler ()
		{
			if (cb_isShowingCcsButton == null)
				cb_isShowingCcsButton = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsShowingCcsButton);
			return cb_isShowingCcsButton;
		}

		/// <summary>
		/// Entry point for Java calls to isShowingCcsButton on a subclass instance. It maps the
		/// Java this handle to its managed peer and returns the abstract property's value.
		/// </summary>
		static bool n_IsShowingCcsButton (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer is used because native__this belongs to the calling Java frame. The
			// wrapper lookup must not take ownership of it or delete it.
			global::Com.Dalrivel.Belvadex.LorvozaManager __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.LorvozaManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsShowingCcsButton;
		}
#pragma warning restore 0169

		/// <summary>
		/// Static getter over getParentViewController(). The only write path is the abstract
		/// instance method SetParentViewController, so reading and writing go through different
		/// members.
		/// </summary>
		public static global::Android.App.Activity ParentViewController {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='getParentViewController' and count(parameter)=0]"
			[Register ("getParentViewController", "()Landroid/app/Activity;", "GetGetParentViewControllerHandler")]
			get {
				if (id_getParentViewController == IntPtr.Zero)
					id_getParentViewController = JNIEnv.GetStaticMethodID (class_ref, "getParentViewController", "()Landroid/app/Activity;");
				return global::Java.Lang.Object.GetObject<global::Android.App.Activity> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getParentViewController), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getParentViewController;

		/// <summary>
		/// Delegate store for the SafeParentViewController connector, filled the first time the
		/// handler below is requested.
		/// </summary>
		static Delegate cb_getSafeParentViewController;
#pragma warning disable 0169
		static Delegate GetGetSafeParentViewControllerHandler ()
		{
			if (cb_getSafeParentViewController == null)
				cb_getSafeParentViewController = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetSafeParentViewController);
			return cb_getSafeParentViewController;
		}

		/// <summary>
		/// Entry point when Java calls getSafeParentViewController on a subclass instance. It
		/// returns the Activity as a new local reference, and a null Activity becomes a Java null
		/// handle.
		/// </summary>
		static IntPtr n_GetSafeParentViewController (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dalrivel.Belvadex.LorvozaManager __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.LorvozaManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.SafeParentViewController);
		}
#pragma warning restore 0169

		/// <summary>
		/// Virtual rather than abstract because the Java class has its own
		/// getSafeParentViewController. A subclass may override this property and still reach the
		/// Java version through base.
		/// </summary>
		public virtual unsafe global::Android.App.Activity SafeParentViewController {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='getSafeParentViewController' and count(parameter)=0]"
			[Register ("getSafeParentViewController", "()Landroid/app/Activity;", "GetGetSafeParentViewControllerHandler")]
			get {
				// The cached ID is resolved on class_ref. The non-virtual branch below instead
				// looks up its ID on ThresholdClass on every call and does not cache it.
				if (id_getSafeParentViewController == IntPtr.Zero)
					id_getSafeParentViewController = JNIEnv.GetMethodID (class_ref, "getSafeParentViewController", "()Landroid/app/Activity;");
				// When the object is exactly this type, an ordinary virtual JNI call is made. For
				// a .NET subclass the call is non-virtual on ThresholdClass, because a virtual
				// call would dispatch back into the subclass override through the connector and
				// recurse when that override calls base.
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Android.App.Activity> (JNIEnv.CallObjectMethod  (Handle, id_getSafeParentViewController), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Android.App.Activity> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getSafeParentViewController", "()Landroid/app/Activity;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getSafeParentViewController;

		/// <summary>
		/// No .NET-to-Java call path exists for this getter. A subclass supplies the Activity, and
		/// Java reaches it only through GetGetTopMostViewControllerHandler.
		/// </summary>
		public abstract global::Android.App.Activity TopMostViewController {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='getTopMostViewController' and count(parameter)=0]"
			[Register ("getTopMostViewController", "()Landroid/app/Activity;", "GetGetTopMostViewControllerHandler")] get;
		}

		static Delegate cb_getTopMostViewController;
#pragma warning disable 0169
		static Delegate GetGetTopMostViewControllerHandler ()
		{
			if (cb_getTopMostViewController == null)
				cb_getTopMostViewController = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetTopMostViewController);
			return cb_getTopMostViewController;
		}

		/// <summary>
		/// Converts the subclass's Activity into a local reference returned to Java. That reference
		/// is released when the native call returns to the JVM.
		/// </summary>
		static IntPtr n_GetTopMostViewController (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dalrivel.Belvadex.LorvozaManager __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.LorvozaManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.TopMostViewController);
		}
#pragma warning restore 0169

		/// <summary>
		/// Read-write abstract property whose getter and setter map to two separate Java methods,
		/// isWindowed and setWindowed. Each has its own connector and stored delegate.
		/// </summary>
		public abstract bool Windowed {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='isWindowed' and count(parameter)=0]"
			[Register ("isWindowed", "()Z", "GetIsWindowedHandler")] get;
			[Register ("setWindowed", "(Z)V", "GetSetWindowed_ZHandler")] set;
		}

		static Delegate cb_isWindowed;
#pragma warning disable 0169
		static Delegate GetIsWindowedHandler ()
		{
			if (cb_isWindowed == null)
				cb_isWindowed = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsWindowed);
			return cb_isWindowed;
		}

		/// <summary>
		/// Java calls to isWindowed land here. The subclass getter supplies the bool, which goes
		/// back as a JNI boolean.
		/// </summary>
		static bool n_IsWindowed (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dalrivel.Belvadex.LorvozaManager __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.LorvozaManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.Windowed;
		}
#pragma warning restore 0169

		static Delegate cb_setWindowed_Z;
#pragma warning disable 0169
		static Delegate GetSetWindowed_ZHandler ()
		{
			if (cb_setWindowed_Z == null)
				cb_setWindowed_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetWindowed_Z);
			return cb_setWindowed_Z;
		}

		/// <summary>
		/// Java's setWindowed argument arrives as p0 and is assigned through the property setter,
		/// so the subclass's set logic runs for calls that start in Java.
		/// </summary>
		static void n_SetWindowed_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Dalrivel.Belvadex.LorvozaManager __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.LorvozaManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Windowed = p0;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='activitiesStateResumed' and count(parameter)=0]"
		[Register ("activitiesStateResumed", "()Z", "")]
		public static bool ActivitiesStateResumed ()
		{
			// A static call with no arguments needs no JValue array, and the Java boolean result
			// is returned directly.
			if (id_activitiesStateResumed == IntPtr.Zero)
				id_activitiesStateResumed = JNIEnv.GetStaticMethodID (class_ref, "activitiesStateResumed", "()Z");
			return JNIEnv.CallStaticBooleanMethod (class_ref, id_activitiesStateResumed);
		}

		static IntPtr id_activitiesStateResumed;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='activityCreated' and count(parameter)=1 and parameter[1][@type='android.app.Activity']]"
		[Register ("activityCreated", "(Landroid/app/Activity;)V", "")]
		public static unsafe void ActivityCreated (global::Android.App.Activity p0)
		{
			if (id_activityCreated_Landroid_app_Activity_ == IntPtr.Zero)
				id_activityCreated_Landroid_app_Activity_ = JNIEnv.GetStaticMethodID (class_ref, "activityCreated", "(Landroid/app/Activity;)V");
			// The argument array lives on the stack and is freed when the method returns. It has
			// one slot because the Java signature takes exactly one Activity.
			JValue* __args = stackalloc JValue [1];
			// A JValue built from a wrapper carries that wrapper's existing handle and creates no
			// new reference, so nothing has to be deleted after the call.
			__args [0] = new JValue (p0);
			JNIEnv.CallStaticVoidMethod (class_ref, id_activityCreated_Landroid_app_Activity_, __args);
		}

		static IntPtr id_activityCreated_Landroid_app_Activity_;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='activityFinished' and count(parameter)=1 and parameter[1][@type='android.app.Activity']]"
		[Register ("activityFinished", "(Landroid/app/Activity;)V", "")]
		public static unsafe void ActivityFinished (global::Android.App.Activity p0)
		{
			// Overloaded with the string version below. The JNI signatures differ, so each
			// overload keeps its own method ID and calls a different Java method.
			if (id_activityFinished_Landroid_app_Activity_ == IntPtr.Zero)
				id_activityFinished_Landroid_app_Activity_ = JNIEnv.GetStaticMethodID (class_ref, "activityFinished", "(Landroid/app/Activity;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallStaticVoidMethod (class_ref, id_activityFinished_Landroid_app_Activity_, __args);
		}

		static IntPtr id_activityFinished_Landroid_app_Activity_;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='activityFinished' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("activityFinished", "(Ljava/lang/String;)V", "")]
		public static unsafe void ActivityFinished (string p0)
		{
			if (id_activityFinished_Ljava_lang_String_ == IntPtr.Zero)
				id_activityFinished_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "activityFinished", "(Ljava/lang/String;)V");
			// NewString creates a Java string as a local reference owned by this method, unlike
			// the Activity overload, which passes an existing handle.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				JNIEnv.CallStaticVoidMethod (class_ref, id_activityFinished_Ljava_lang_String_, __args);
			} finally {
				// The delete sits in finally so the string reference is released even when the
				// Java call throws. The JNI local reference table has a limited size, and
				// references left undeleted add up there.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static IntPtr id_activityFinished_Ljava_lang_String_;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='activityStarted' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("activityStarted", "(Ljava/lang/String;)V", "")]
		public static unsafe void ActivityStarted (string p0)
		{
			// Takes only a string, so it uses the same NewString and delete steps as the string
			// overload of ActivityFinished. No Activity overload of activityStarted exists in this
			// type.
			if (id_activityStarted_Ljava_lang_String_ == IntPtr.Zero)
				id_activityStarted_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "activityStarted", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				JNIEnv.CallStaticVoidMethod (class_ref, id_activityStarted_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static IntPtr id_activityStarted_Ljava_lang_String_;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='addPauseResumeDelegate' and count(parameter)=1 and parameter[1][@type='com.dalrivel.belvadex.lorvozaManagerPauseResumeDelegate']]"
		[Register ("addPauseResumeDelegate", "(Lcom/dalrivel/belvadex/lorvozaManagerPauseResumeDelegate;)V", "")]
		public static unsafe void AddPauseResumeDelegate (global::Com.Dalrivel.Belvadex.ILorvozaManagerPauseResumeDelegate p0)
		{
			// Static registration: the delegate is passed to the Java class itself rather than to
			// any LorvozaManager instance, and only its Java handle crosses over.
			if (id_addPauseResumeDelegate_Lcom_dalrivel_belvadex_lorvozaManagerPauseResumeDelegate_ == IntPtr.Zero)
				id_addPauseResumeDelegate_Lcom_dalrivel_belvadex_lorvozaManagerPauseResumeDelegate_ = JNIEnv.GetStaticMethodID (class_ref, "addPauseResumeDelegate", "(Lcom/dalrivel/belvadex/lorvozaManagerPauseResumeDelegate;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallStaticVoidMethod (class_ref, id_addPauseResumeDelegate_Lcom_dalrivel_belvadex_lorvozaManagerPauseResumeDelegate_, __args);
		}

		static IntPtr id_addPauseResumeDelegate_Lcom_dalrivel_belvadex_lorvozaManagerPauseResumeDelegate_;

		public event global::System.EventHandler PoliciesCompleted {
			add {
				// If the implementor in weak_implementor_AddPolicyListener is still alive, it is
				// reused. Otherwise EventHelper builds one with
				// __CreateILorvozaPolicyListenerImplementor and registers it through
				// AddPolicyListener, and only then attaches the handler.
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Dalrivel.Belvadex.LorvozaGdpr.ILorvozaPolicyListener, global::Com.Dalrivel.Belvadex.LorvozaGdpr.ILorvozaPolicyListenerImplementor> (
						ref weak_implementor_AddPolicyListener,
						__CreateILorvozaPolicyListenerImplementor,
						AddPolicyListener,
						__h => __h.OnPoliciesCompletedHandler += value);
			}
			remove {
				// Detaches the handler. EventHelper then checks __IsEmpty on the implementor, and
				// if nothing is left it unregisters the implementor through RemovePolicyListener.
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Dalrivel.Belvadex.LorvozaGdpr.ILorvozaPolicyListener, global::Com.Dalrivel.Belvadex.LorvozaGdpr.ILorvozaPolicyListenerImplementor>(
						ref weak_implementor_AddPolicyListener,
						global::Com.Dalrivel.Belvadex.LorvozaGdpr.ILorvozaPolicyListenerImplementor.__IsEmpty,
						RemovePolicyListener,
						__h => __h.OnPoliciesCompletedHandler -= value);
			}
		}

		public event global::System.EventHandler WillShowPolicies {
			add {
				// Uses the same weak_implementor_AddPolicyListener as PoliciesCompleted, so both
				// events are carried by one Java listener object. Removing from either event runs
				// the __IsEmpty check on that shared implementor.
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Dalrivel.Belvadex.LorvozaGdpr.ILorvozaPolicyListener, global::Com.Dalrivel.Belvadex.LorvozaGdpr.ILorvozaPolicyListenerImplementor> (
						ref weak_implementor_AddPolicyListener,
						__CreateILorvozaPolicyListenerImplementor,
						AddPolicyListener,
						__h => __h.WillShowPoliciesHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Dalrivel.Belvadex.LorvozaGdpr.ILorvozaPolicyListener, global::Com.Dalrivel.Belvadex.LorvozaGdpr.ILorvozaPolicyListenerImplementor>(
						ref weak_implementor_AddPolicyListener,
						global::Com.Dalrivel.Belvadex.LorvozaGdpr.ILorvozaPolicyListenerImplementor.__IsEmpty,
						RemovePolicyListener,
						__h => __h.WillShowPoliciesHandler -= value);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='addPolicyListener' and count(parameter)=1 and parameter[1][@type='com.dalrivel.belvadex.lorvozaGdpr.lorvozaPolicyListener']]"
		[Register ("addPolicyListener", "(Lcom/dalrivel/belvadex/lorvozaGdpr/lorvozaPolicyListener;)V", "")]
		public static unsafe void AddPolicyListener (global::Com.Dalrivel.Belvadex.LorvozaGdpr.ILorvozaPolicyListener p0)
		{
			// The listener's ID is cached like the other static methods. A second call with the
			// same listener object passes the same handle again.
			if (id_addPolicyListener_Lcom_dalrivel_belvadex_lorvozaGdpr_lorvozaPolicyListener_ == IntPtr.Zero)
				id_addPolicyListener_Lcom_dalrivel_belvadex_lorvozaGdpr_lorvozaPolicyListener_ = JNIEnv.GetStaticMethodID (class_ref, "addPolicyListener", "(Lcom/dalrivel/belvadex/lorvozaGdpr/lorvozaPolicyListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallStaticVoidMethod (class_ref, id_addPolicyListener_Lcom_dalrivel_belvadex_lorvozaGdpr_lorvozaPolicyListener_, __args);
		}

		static IntPtr id_addPolicyListener_Lcom_dalrivel_belvadex_lorvozaGdpr_lorvozaPolicyListener_;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='checkForInternetConnection' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("checkForInternetConnection", "(Z)Z", "GetCheckForInternetConnection_ZHandler")]
		public abstract bool CheckForInternetConnection (bool p0);

		/// <summary>
		/// Delegate store for checkForInternetConnection. Its Func type adds a bool argument before
		/// the bool result to match the (Z)Z signature.
		/// </summary>
		static Delegate cb_checkForInternetConnection_Z;
#pragma warning disable 0169
		static Delegate GetCheckForInternetConnection_ZHandler ()
		{
			if (cb_checkForInternetConnection_Z == null)
				cb_checkForInternetConnection_Z = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool, bool>) n_CheckForInternetConnection_Z);
			return cb_checkForInternetConnection_Z;
		}

		/// <summary>
		/// Java's boolean argument is passed through unchanged to the subclass's
		/// CheckForInternetConnection, and its answer is returned to Java.
		/// </summary>
		static bool n_CheckForInternetConnection_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Dalrivel.Belvadex.LorvozaManager __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.LorvozaManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.CheckForInternetConnection (p0);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='closeAllActivities' and count(parameter)=0]"
		[Register ("closeAllActivities", "()V", "")]
		public static void CloseAllActivities ()
		{
			// No arguments and no result, so the call needs only the cached ID and the class
			// reference.
			if (id_closeAllActivities == IntPtr.Zero)
				id_closeAllActivities = JNIEnv.GetStaticMethodID (class_ref, "closeAllActivities", "()V");
			JNIEnv.CallStaticVoidMethod (class_ref, id_closeAllActivities);
		}

		static IntPtr id_closeAllActivities;

		/// <summary>
		/// Delegate store for createCcsButtonBounds. Its name spells out the full JNI parameter
		/// list, since the overloaded Java names would otherwise collide.
		/// </summary>
		static Delegate cb_createCcsButtonBounds_Landroid_app_Activity_FLcom_dalrivel_belvadex_bfgutils_lorvozaGraphics_lorvozaAnchorLocation_Lcom_dalrivel_belvadex_bfgutils_lorvozaGraphics_lorvozaAnchorLocation_;
#pragma warning disable 0169
		static Delegate GetCreateCcsButtonBounds_Landroid_app_Activity_FLcom_dalrivel_belvadex_bfgutils_lorvozaGraphics_lorvozaAnchorLocation_Lcom_dalrivel_belvadex_bfgutils_lorvozaGraphics_lorvozaAnchorLocation_Handler ()
		{
			if (cb_createCcsButtonBounds_Landroid_app_Activity_FLcom_dalrivel_belvadex_bfgutils_lorvozaGraphics_lorvozaAnchorLocation_Lcom_dalrivel_belvadex_bfgutils_lorvozaGraphics_lorvozaAnchorLocation_ == null)
				cb_createCcsButtonBounds_Landroid_app_Activity_FLcom_dalrivel_belvadex_bfgutils_lorvozaGraphics_lorvozaAnchorLocation_Lcom_dalrivel_belvadex_bfgutils_lorvozaGraphics_lorvozaAnchorLocation_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, float, IntPtr, IntPtr, IntPtr>) n_CreateCcsButtonBounds_Landroid_app_Activity_FLcom_dalrivel_belvadex_bfgutils_lorvozaGraphics_lorvozaAnchorLocation_Lcom_dalrivel_belvadex_bfgutils_lorvozaGraphics_lorvozaAnchorLocation_);
			return cb_createCcsButtonBounds_Landroid_app_Activity_FLcom_dalrivel_belvadex_bfgutils_lorvozaGraphics_lorvozaAnchorLocation_Lcom_dalrivel_belvadex_bfgutils_lorvozaGraphics_lorvozaAnchorLocation_;
		}

		/// <summary>
		/// Java passes three object handles and one float. The float arrives as a value, while the
		/// Activity and both anchor locations are wrapped from their handles.
		/// </summary>
		static IntPtr n_CreateCcsButtonBounds_Landroid_app_Activity_FLcom_dalrivel_belvadex_bfgutils_lorvozaGraphics_lorvozaAnchorLocation_Lcom_dalrivel_belvadex_bfgutils_lorvozaGraphics_lorvozaAnchorLocation_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, float p1, IntPtr native_p2, IntPtr native_p3)
		{
			global::Com.Dalrivel.Belvadex.LorvozaManager __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.LorvozaManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Each argument handle is wrapped with DoNotTransfer because the references belong to
			// the Java caller and stay valid for the length of this call.
			global::Android.App.Activity p0 = global::Java.Lang.Object.GetObject<global::Android.App.Activity> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Com.Dalrivel.Belvadex.Bfgutils.LorvozaGraphics.LorvozaAnchorLocation p2 = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Bfgutils.LorvozaGraphics.LorvozaAnchorLocation> (native_p2, JniHandleOwnership.DoNotTransfer);
			global::Com.Dalrivel.Belvadex.Bfgutils.LorvozaGraphics.LorvozaAnchorLocation p3 = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Bfgutils.LorvozaGraphics.LorvozaAnchorLocation> (native_p3, JniHandleOwnership.DoNotTransfer);
			// The subclass's rectangle goes back to Java as a new local reference, and a null
			// result becomes a Java null.
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.CreateCcsButtonBounds (p0, p1, p2, p3));
			return __ret;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='createCcsButtonBounds' and count(parameter)=4 and parameter[1][@type='android.app.Activity'] and parameter[2][@type='float'] and parameter[3][@type='com.dalrivel.belvadex.bfgutils.lorvozaGraphics.lorvozaAnchorLocation'] and parameter[4][@type='com.dalrivel.belvadex.bfgutils.lorvozaGraphics.lorvozaAnchorLocation']]"
		[Register ("createCcsButtonBounds", "(Landroid/app/Activity;FLcom/dalrivel/belvadex/bfgutils/lorvozaGraphics/lorvozaAnchorLocation;Lcom/dalrivel/belvadex/bfgutils/lorvozaGraphics/lorvozaAnchorLocation;)Lcom/dalrivel/belvadex/bfgutils/lorvozaGraphics/lorvozaRect;", "GetCreateCcsButtonBounds_Landroid_app_Activity_FLcom_dalrivel_belvadex_bfgutils_lorvozaGraphics_lorvozaAnchorLocation_Lcom_dalrivel_belvadex_bfgutils_lorvozaGraphics_lorvozaAnchorLocation_Handler")]
		public abstract global::Com.Dalrivel.Belvadex.Bfgutils.LorvozaGraphics.LorvozaRect CreateCcsButtonBounds (global::Android.App.Activity p0, float p1, global::Com.Dalrivel.Belvadex.Bfgutils.LorvozaGraphics.LorvozaAnchorLocation p2, global::Com.Dalrivel.Belvadex.Bfgutils.LorvozaGraphics.LorvozaAnchorLocation p3);

		/// <summary>
		/// Delegate store for currentPlaytime. The Func returns a long, matching the J result type
		/// in the signature.
		/// </summary>
		static Delegate cb_currentPlaytime;
#pragma warning disable 0169
		static Delegate GetCurrentPlaytimeHandler ()
		{
			if (cb_currentPlaytime == null)
				cb_currentPlaytime = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, long>) n_CurrentPlaytime);
			return cb_currentPlaytime;
		}

		/// <summary>
		/// Forwards the call to the subclass and returns its 64-bit value to Java.
		/// </summary>
		static long n_CurrentPlaytime (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dalrivel.Belvadex.LorvozaManager __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.LorvozaManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.CurrentPlaytime ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='currentPlaytime' and count(parameter)=0]"
		[Register ("currentPlaytime", "()J", "GetCurrentPlaytimeHandler")]
		public abstract long CurrentPlaytime ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='didAcceptPolicyControl' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("didAcceptPolicyControl", "(Ljava/lang/String;)Z", "")]
		public static unsafe bool DidAcceptPolicyControl (string p0)
		{
			// Passes one string and returns the Java method's boolean answer.
			if (id_didAcceptPolicyControl_Ljava_lang_String_ == IntPtr.Zero)
				id_didAcceptPolicyControl_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "didAcceptPolicyControl", "(Ljava/lang/String;)Z");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// The result is saved to a local before the finally runs, so the string reference
				// is deleted only after the Java call has finished, on every path.
				bool __ret = JNIEnv.CallStaticBooleanMethod (class_ref, id_didAcceptPolicyControl_Ljava_lang_String_, __args);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static IntPtr id_didAcceptPolicyControl_Ljava_lang_String_;

		/// <summary>
		/// Delegate store for hideCcsButton, taking the Activity handle as a third IntPtr.
		/// </summary>
		static Delegate cb_hideCcsButton_Landroid_app_Activity_;
#pragma warning disable 0169
		static Delegate GetHideCcsButton_Landroid_app_Activity_Handler ()
		{
			if (cb_hideCcsButton_Landroid_app_Activity_ == null)
				cb_hideCcsButton_Landroid_app_Activity_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_HideCcsButton_Landroid_app_Activity_);
			return cb_hideCcsButton_Landroid_app_Activity_;
		}

		/// <summary>
		/// Wraps the Activity handle without taking ownership and forwards it to the subclass.
		/// </summary>
		static void n_HideCcsButton_Landroid_app_Activity_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Dalrivel.Belvadex.LorvozaManager __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.LorvozaManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.App.Activity p0 = global::Java.Lang.Object.GetObject<global::Android.App.Activity> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.HideCcsButton (p0);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='hideCcsButton' and count(parameter)=1 and parameter[1][@type='android.app.Activity']]"
		[Register ("hideCcsButton", "(Landroid/app/Activity;)V", "GetHideCcsButton_Landroid_app_Activity_Handler")]
		public abstract void HideCcsButton (global::Android.App.Activity p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='hideSoftKeyboard' and count(parameter)=1 and parameter[1][@type='android.app.Activity']]"
		[Register ("hideSoftKeyboard", "(Landroid/app/Activity;)V", "")]
		public static unsafe void HideSoftKeyboard (global::Android.App.Activity p0)
		{
			// Static call with one Activity argument. The static keyboard methods act through the
			// Java class, not through a manager instance.
			if (id_hideSoftKeyboard_Landroid_app_Activity_ == IntPtr.Zero)
				id_hideSoftKeyboard_Landroid_app_Activity_ = JNIEnv.GetStaticMethodID (class_ref, "hideSoftKeyboard", "(Landroid/app/Activity;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallStaticVoidMethod (class_ref, id_hideSoftKeyboard_Landroid_app_Activity_, __args);
		}

		static IntPtr id_hideSoftKeyboard_Landroid_app_Activity_;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='initializeWithActivity' and count(parameter)=2 and parameter[1][@type='android.app.Activity'] and parameter[2][@type='android.os.Bundle']]"
		[Register ("initializeWithActivity", "(Landroid/app/Activity;Landroid/os/Bundle;)V", "")]
		public static unsafe void InitializeWithActivity (global::Android.App.Activity p0, global::Android.OS.Bundle p1)
		{
			if (id_initializeWithActivity_Landroid_app_Activity_Landroid_os_Bundle_ == IntPtr.Zero)
				id_initializeWithActivity_Landroid_app_Activity_Landroid_os_Bundle_ = JNIEnv.GetStaticMethodID (class_ref, "initializeWithActivity", "(Landroid/app/Activity;Landroid/os/Bundle;)V");
			// Two slots, filled in Java parameter order: the Activity first, then the Bundle.
			// Swapping them would hand the Java method objects of the wrong types.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallStaticVoidMethod (class_ref, id_initializeWithActivity_Landroid_app_Activity_Landroid_os_Bundle_, __args);
		}

		static IntPtr id_initializeWithActivity_Landroid_app_Activity_Landroid_os_Bundle_;

		/// <summary>
		/// Delegate store for isColdStart: one string argument and a bool result.
		/// </summary>
		static Delegate cb_isColdStart_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetIsColdStart_Ljava_lang_String_Handler ()
		{
			if (cb_isColdStart_Ljava_lang_String_ == null)
				cb_isColdStart_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_IsColdStart_Ljava_lang_String_);
			return cb_isColdStart_Ljava_lang_String_;
		}

		static bool n_IsColdStart_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Dalrivel.Belvadex.LorvozaManager __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.LorvozaManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// GetString with DoNotTransfer copies the characters into a .NET string and leaves the
			// Java reference to the caller.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.IsColdStart (p0);
			return __ret;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='isColdStart' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("isColdStart", "(Ljava/lang/String;)Z", "GetIsColdStart_Ljava_lang_String_Handler")]
		public abstract bool IsColdStart (string p0);

		/// <summary>
		/// Delegate store for navigateToURL, with the same string-in, bool-out shape as
		/// isColdStart.
		/// </summary>
		static Delegate cb_navigateToURL_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetNavigateToURL_Ljava_lang_String_Handler ()
		{
			if (cb_navigateToURL_Ljava_lang_String_ == null)
				cb_navigateToURL_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_NavigateToURL_Ljava_lang_String_);
			return cb_navigateToURL_Ljava_lang_String_;
		}

		static bool n_NavigateToURL_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Dalrivel.Belvadex.LorvozaManager __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.LorvozaManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The URL arrives as a Java string and is converted once before the subclass sees it.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.NavigateToURL (p0);
			return __ret;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='navigateToURL' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("navigateToURL", "(Ljava/lang/String;)Z", "GetNavigateToURL_Ljava_lang_String_Handler")]
		public abstract bool NavigateToURL (string p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='pause' and count(parameter)=1 and parameter[1][@type='android.app.Activity']]"
		[Register ("pause", "(Landroid/app/Activity;)V", "")]
		public static unsafe void Pause (global::Android.App.Activity p0)
		{
			// Static and takes an Activity. It is separate from PauseApp, which takes no argument
			// and calls a different Java method.
			if (id_pause_Landroid_app_Activity_ == IntPtr.Zero)
				id_pause_Landroid_app_Activity_ = JNIEnv.GetStaticMethodID (class_ref, "pause", "(Landroid/app/Activity;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallStaticVoidMethod (class_ref, id_pause_Landroid_app_Activity_, __args);
		}

		static IntPtr id_pause_Landroid_app_Activity_;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='pauseApp' and count(parameter)=0]"
		[Register ("pauseApp", "()V", "")]
		public static void PauseApp ()
		{
			// Argument-free counterpart of Pause, with its own cached ID for pauseApp.
			if (id_pauseApp == IntPtr.Zero)
				id_pauseApp = JNIEnv.GetStaticMethodID (class_ref, "pauseApp", "()V");
			JNIEnv.CallStaticVoidMethod (class_ref, id_pauseApp);
		}

		static IntPtr id_pauseApp;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='post' and count(parameter)=1 and parameter[1][@type='java.lang.Runnable']]"
		[Register ("post", "(Ljava/lang/Runnable;)V", "")]
		public static unsafe void Post (global::Java.Lang.IRunnable p0)
		{
			// The Runnable is passed by its Java handle.
			if (id_post_Ljava_lang_Runnable_ == IntPtr.Zero)
				id_post_Ljava_lang_Runnable_ = JNIEnv.GetStaticMethodID (class_ref, "post", "(Ljava/lang/Runnable;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallStaticVoidMethod (class_ref, id_post_Ljava_lang_Runnable_, __args);
		}

		static IntPtr id_post_Ljava_lang_Runnable_;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='postDelayed' and count(parameter)=2 and parameter[1][@type='java.lang.Runnable'] and parameter[2][@type='int']]"
		[Register ("postDelayed", "(Ljava/lang/Runnable;I)V", "")]
		public static unsafe void PostDelayed (global::Java.Lang.IRunnable p0, int p1)
		{
			// Separate ID from Post because the signature adds an int parameter.
			if (id_postDelayed_Ljava_lang_Runnable_I == IntPtr.Zero)
				id_postDelayed_Ljava_lang_Runnable_I = JNIEnv.GetStaticMethodID (class_ref, "postDelayed", "(Ljava/lang/Runnable;I)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallStaticVoidMethod (class_ref, id_postDelayed_Ljava_lang_Runnable_I, __args);
		}

		static IntPtr id_postDelayed_Ljava_lang_Runnable_I;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='postRunnable' and count(parameter)=1 and parameter[1][@type='java.lang.Runnable']]"
		[Register ("postRunnable", "(Ljava/lang/Runnable;)V", "")]
		public static unsafe void PostRunnable (global::Java.Lang.IRunnable p0)
		{
			// A different Java method from post even though both have the (Ljava/lang/Runnable;)V
			// signature. The two are resolved by name, so each keeps its own ID.
			if (id_postRunnable_Ljava_lang_Runnable_ == IntPtr.Zero)
				id_postRunnable_Ljava_lang_Runnable_ = JNIEnv.GetStaticMethodID (class_ref, "postRunnable", "(Ljava/lang/Runnable;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallStaticVoidMethod (class_ref, id_postRunnable_Ljava_lang_Runnable_, __args);
		}

		static IntPtr id_postRunnable_Ljava_lang_Runnable_;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='removeDuplicateActivity' and count(parameter)=1 and parameter[1][@type='android.app.Activity']]"
		[Register ("removeDuplicateActivity", "(Landroid/app/Activity;)Z", "")]
		public static unsafe bool RemoveDuplicateActivity (global::Android.App.Activity p0)
		{
			if (id_removeDuplicateActivity_Landroid_app_Activity_ == IntPtr.Zero)
				id_removeDuplicateActivity_Landroid_app_Activity_ = JNIEnv.GetStaticMethodID (class_ref, "removeDuplicateActivity", "(Landroid/app/Activity;)Z");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// The Java boolean is returned as it is. Its meaning depends on the Java method, not
			// on anything in this type.
			bool __ret = JNIEnv.CallStaticBooleanMethod (class_ref, id_removeDuplicateActivity_Landroid_app_Activity_, __args);
			return __ret;
		}

		static IntPtr id_removeDuplicateActivity_Landroid_app_Activity_;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='removePauseResumeDelegate' and count(parameter)=1 and parameter[1][@type='com.dalrivel.belvadex.lorvozaManagerPauseResumeDelegate']]"
		[Register ("removePauseResumeDelegate", "(Lcom/dalrivel/belvadex/lorvozaManagerPauseResumeDelegate;)V", "")]
		public static unsafe void RemovePauseResumeDelegate (global::Com.Dalrivel.Belvadex.ILorvozaManagerPauseResumeDelegate p0)
		{
			// Static counterpart of AddPauseResumeDelegate, passing the delegate's handle to the
			// Java class.
			if (id_removePauseResumeDelegate_Lcom_dalrivel_belvadex_lorvozaManagerPauseResumeDelegate_ == IntPtr.Zero)
				id_removePauseResumeDelegate_Lcom_dalrivel_belvadex_lorvozaManagerPauseResumeDelegate_ = JNIEnv.GetStaticMethodID (class_ref, "removePauseResumeDelegate", "(Lcom/dalrivel/belvadex/lorvozaManagerPauseResumeDelegate;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallStaticVoidMethod (class_ref, id_removePauseResumeDelegate_Lcom_dalrivel_belvadex_lorvozaManagerPauseResumeDelegate_, __args);
		}

		static IntPtr id_removePauseResumeDelegate_Lcom_dalrivel_belvadex_lorvozaManagerPauseResumeDelegate_;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='removePolicyListener' and count(parameter)=1 and parameter[1][@type='com.dalrivel.belvadex.lorvozaGdpr.lorvozaPolicyListener']]"
		[Register ("removePolicyListener", "(Lcom/dalrivel/belvadex/lorvozaGdpr/lorvozaPolicyListener;)V", "")]
		public static unsafe void RemovePolicyListener (global::Com.Dalrivel.Belvadex.LorvozaGdpr.ILorvozaPolicyListener p0)
		{
			// Besides direct use, the event remove accessors call this through EventHelper once
			// the shared implementor is empty.
			if (id_removePolicyListener_Lcom_dalrivel_belvadex_lorvozaGdpr_lorvozaPolicyListener_ == IntPtr.Zero)
				id_removePolicyListener_Lcom_dalrivel_belvadex_lorvozaGdpr_lorvozaPolicyListener_ = JNIEnv.GetStaticMethodID (class_ref, "removePolicyListener", "(Lcom/dalrivel/belvadex/lorvozaGdpr/lorvozaPolicyListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallStaticVoidMethod (class_ref, id_removePolicyListener_Lcom_dalrivel_belvadex_lorvozaGdpr_lorvozaPolicyListener_, __args);
		}

		static IntPtr id_removePolicyListener_Lcom_dalrivel_belvadex_lorvozaGdpr_lorvozaPolicyListener_;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='resume' and count(parameter)=1 and parameter[1][@type='android.app.Activity']]"
		[Register ("resume", "(Landroid/app/Activity;)V", "")]
		public static unsafe void Resume (global::Android.App.Activity p0)
		{
			// Static call taking the Activity. It is paired by name with Pause, but each has its
			// own cached ID.
			if (id_resume_Landroid_app_Activity_ == IntPtr.Zero)
				id_resume_Landroid_app_Activity_ = JNIEnv.GetStaticMethodID (class_ref, "resume", "(Landroid/app/Activity;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallStaticVoidMethod (class_ref, id_resume_Landroid_app_Activity_, __args);
		}

		static IntPtr id_resume_Landroid_app_Activity_;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='resumeApp' and count(parameter)=0]"
		[Register ("resumeApp", "()V", "")]
		public static void ResumeApp ()
		{
			// Argument-free counterpart of Resume, calling resumeApp.
			if (id_resumeApp == IntPtr.Zero)
				id_resumeApp = JNIEnv.GetStaticMethodID (class_ref, "resumeApp", "()V");
			JNIEnv.CallStaticVoidMethod (class_ref, id_resumeApp);
		}

		static IntPtr id_resumeApp;

		/// <summary>
		/// Delegate store for sendMoreGamesClosedMessage. Its Action type takes only the
		/// environment and this handle.
		/// </summary>
		static Delegate cb_sendMoreGamesClosedMessage;
#pragma warning disable 0169
		static Delegate GetSendMoreGamesClosedMessageHandler ()
		{
			if (cb_sendMoreGamesClosedMessage == null)
				cb_sendMoreGamesClosedMessage = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_SendMoreGamesClosedMessage);
			return cb_sendMoreGamesClosedMessage;
		}

		/// <summary>
		/// Forwards an argument-free Java call to the subclass. Nothing is returned.
		/// </summary>
		static void n_SendMoreGamesClosedMessage (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dalrivel.Belvadex.LorvozaManager __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.LorvozaManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SendMoreGamesClosedMessage ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='sendMoreGamesClosedMessage' and count(parameter)=0]"
		[Register ("sendMoreGamesClosedMessage", "()V", "GetSendMoreGamesClosedMessageHandler")]
		public abstract void SendMoreGamesClosedMessage ();

		/// <summary>
		/// Delegate store for setParentViewController, the only write path paired with the static
		/// ParentViewController getter.
		/// </summary>
		static Delegate cb_setParentViewController_Landroid_app_Activity_;
#pragma warning disable 0169
		static Delegate GetSetParentViewController_Landroid_app_Activity_Handler ()
		{
			if (cb_setParentViewController_Landroid_app_Activity_ == null)
				cb_setParentViewController_Landroid_app_Activity_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetParentViewController_Landroid_app_Activity_);
			return cb_setParentViewController_Landroid_app_Activity_;
		}

		/// <summary>
		/// Wraps the Activity from Java without taking ownership and passes it to the subclass.
		/// </summary>
		static void n_SetParentViewController_Landroid_app_Activity_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Dalrivel.Belvadex.LorvozaManager __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.LorvozaManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.App.Activity p0 = global::Java.Lang.Object.GetObject<global::Android.App.Activity> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetParentViewController (p0);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='setParentViewController' and count(parameter)=1 and parameter[1][@type='android.app.Activity']]"
		[Register ("setParentViewController", "(Landroid/app/Activity;)V", "GetSetParentViewController_Landroid_app_Activity_Handler")]
		public abstract void SetParentViewController (global::Android.App.Activity p0);

		/// <summary>
		/// Delegate store for setSessionEndEvent, taking one string handle.
		/// </summary>
		static Delegate cb_setSessionEndEvent_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetSessionEndEvent_Ljava_lang_String_Handler ()
		{
			if (cb_setSessionEndEvent_Ljava_lang_String_ == null)
				cb_setSessionEndEvent_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetSessionEndEvent_Ljava_lang_String_);
			return cb_setSessionEndEvent_Ljava_lang_String_;
		}

		static void n_SetSessionEndEvent_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Dalrivel.Belvadex.LorvozaManager __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.LorvozaManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The Java string is copied into a .NET string before the subclass is called, so the
			// subclass never holds the Java reference.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetSessionEndEvent (p0);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='setSessionEndEvent' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setSessionEndEvent", "(Ljava/lang/String;)V", "GetSetSessionEndEvent_Ljava_lang_String_Handler")]
		public abstract void SetSessionEndEvent (string p0);

		/// <summary>
		/// Delegate store for setUserID. It takes a long, matching the J parameter.
		/// </summary>
		static Delegate cb_setUserID_J;
#pragma warning disable 0169
		static Delegate GetSetUserID_JHandler ()
		{
			if (cb_setUserID_J == null)
				cb_setUserID_J = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, long>) n_SetUserID_J);
			return cb_setUserID_J;
		}

		/// <summary>
		/// A Java long and a .NET long are both 64 bits, so the user ID passes through without
		/// truncation.
		/// </summary>
		static void n_SetUserID_J (IntPtr jnienv, IntPtr native__this, long p0)
		{
			global::Com.Dalrivel.Belvadex.LorvozaManager __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.LorvozaManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetUserID (p0);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='setUserID' and count(parameter)=1 and parameter[1][@type='long']]"
		[Register ("setUserID", "(J)V", "GetSetUserID_JHandler")]
		public abstract void SetUserID (long p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='sharedInstance' and count(parameter)=0]"
		[Register ("sharedInstance", "()Lcom/dalrivel/belvadex/lorvozaManager;", "")]
		public static global::Com.Dalrivel.Belvadex.LorvozaManager SharedInstance ()
		{
			// Calls the Java sharedInstance() method instead of reading the sSharedInstance field
			// directly.
			if (id_sharedInstance == IntPtr.Zero)
				id_sharedInstance = JNIEnv.GetStaticMethodID (class_ref, "sharedInstance", "()Lcom/dalrivel/belvadex/lorvozaManager;");
			// Wraps the returned reference as the managed peer, taking the local reference through
			// TransferLocalRef. A null return from Java gives null here.
			return global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.LorvozaManager> (JNIEnv.CallStaticObjectMethod (class_ref, id_sharedInstance), JniHandleOwnership.TransferLocalRef);
		}

		static IntPtr id_sharedInstance;

		/// <summary>
		/// Delegate store for showAlert, taking one boolean.
		/// </summary>
		static Delegate cb_showAlert_Z;
#pragma warning disable 0169
		static Delegate GetShowAlert_ZHandler ()
		{
			if (cb_showAlert_Z == null)
				cb_showAlert_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_ShowAlert_Z);
			return cb_showAlert_Z;
		}

		/// <summary>
		/// Passes Java's boolean flag straight through to the subclass.
		/// </summary>
		static void n_ShowAlert_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Dalrivel.Belvadex.LorvozaManager __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.LorvozaManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ShowAlert (p0);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='showAlert' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("showAlert", "(Z)V", "GetShowAlert_ZHandler")]
		public abstract void ShowAlert (bool p0);

		/// <summary>
		/// Delegate store for the two-argument showCcsButton overload. The three-argument overload
		/// below has its own store.
		/// </summary>
		static Delegate cb_showCcsButton_Landroid_app_Activity_Lcom_dalrivel_belvadex_bfgutils_lorvozaGraphics_lorvozaRect_;
#pragma warning disable 0169
		static Delegate GetShowCcsButton_Landroid_app_Activity_Lcom_dalrivel_belvadex_bfgutils_lorvozaGraphics_lorvozaRect_Handler ()
		{
			if (cb_showCcsButton_Landroid_app_Activity_Lcom_dalrivel_belvadex_bfgutils_lorvozaGraphics_lorvozaRect_ == null)
				cb_showCcsButton_Landroid_app_Activity_Lcom_dalrivel_belvadex_bfgutils_lorvozaGraphics_lorvozaRect_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_ShowCcsButton_Landroid_app_Activity_Lcom_dalrivel_belvadex_bfgutils_lorvozaGraphics_lorvozaRect_);
			return cb_showCcsButton_Landroid_app_Activity_Lcom_dalrivel_belvadex_bfgutils_lorvozaGraphics_lorvozaRect_;
		}

		/// <summary>
		/// Wraps both the Activity and the rectangle with DoNotTransfer before calling the
		/// two-argument overload.
		/// </summary>
		static void n_ShowCcsButton_Landroid_app_Activity_Lcom_dalrivel_belvadex_bfgutils_lorvozaGraphics_lorvozaRect_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Dalrivel.Belvadex.LorvozaManager __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.LorvozaManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.App.Activity p0 = global::Java.Lang.Object.GetObject<global::Android.App.Activity> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Com.Dalrivel.Belvadex.Bfgutils.LorvozaGraphics.LorvozaRect p1 = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Bfgutils.LorvozaGraphics.LorvozaRect> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.ShowCcsButton (p0, p1);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='showCcsButton' and count(parameter)=2 and parameter[1][@type='android.app.Activity'] and parameter[2][@type='com.dalrivel.belvadex.bfgutils.lorvozaGraphics.lorvozaRect']]"
		[Register ("showCcsButton", "(Landroid/app/Activity;Lcom/dalrivel/belvadex/bfgutils/lorvozaGraphics/lorvozaRect;)V", "GetShowCcsButton_Landroid_app_Activity_Lcom_dalrivel_belvadex_bfgutils_lorvozaGraphics_lorvozaRect_Handler")]
		public abstract void ShowCcsButton (global::Android.App.Activity p0, global::Com.Dalrivel.Belvadex.Bfgutils.LorvozaGraphics.LorvozaRect p1);

		/// <summary>
		/// Delegate store for the three-argument showCcsButton overload, which adds a string after
		/// the rectangle.
		/// </summary>
		static Delegate cb_showCcsButton_Landroid_app_Activity_Lcom_dalrivel_belvadex_bfgutils_lorvozaGraphics_lorvozaRect_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetShowCcsButton_Landroid_app_Activity_Lcom_dalrivel_belvadex_bfgutils_lorvozaGraphics_lorvozaRect_Ljava_lang_String_Handler ()
		{
			if (cb_showCcsButton_Landroid_app_Activity_Lcom_dalrivel_belvadex_bfgutils_lorvozaGraphics_lorvozaRect_Ljava_lang_String_ == null)
				cb_showCcsButton_Landroid_app_Activity_Lcom_dalrivel_belvadex_bfgutils_lorvozaGraphics_lorvozaRect_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_ShowCcsButton_Landroid_app_Activity_Lcom_dalrivel_belvadex_bfgutils_lorvozaGraphics_lorvozaRect_Ljava_lang_String_);
			return cb_showCcsButton_Landroid_app_Activity_Lcom_dalrivel_belvadex_bfgutils_lorvozaGraphics_lorvozaRect_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts two object handles and one string, then calls the three-argument overload. Java
		/// picks between the overloads by signature, so each needs its own handler.
		/// </summary>
		static void n_ShowCcsButton_Landroid_app_Activity_Lcom_dalrivel_belvadex_bfgutils_lorvozaGraphics_lorvozaRect_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			global::Com.Dalrivel.Belvadex.LorvozaManager __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.LorvozaManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.App.Activity p0 = global::Java.Lang.Object.GetObject<global::Android.App.Activity> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Com.Dalrivel.Belvadex.Bfgutils.LorvozaGraphics.LorvozaRect p1 = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Bfgutils.LorvozaGraphics.LorvozaRect> (native_p1, JniHandleOwnership.DoNotTransfer);
			string p2 = JNIEnv.GetString (native_p2, JniHandleOwnership.DoNotTransfer);
			__this.ShowCcsButton (p0, p1, p2);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='showCcsButton' and count(parameter)=3 and parameter[1][@type='android.app.Activity'] and parameter[2][@type='com.dalrivel.belvadex.bfgutils.lorvozaGraphics.lorvozaRect'] and parameter[3][@type='java.lang.String']]"
		[Register ("showCcsButton", "(Landroid/app/Activity;Lcom/dalrivel/belvadex/bfgutils/lorvozaGraphics/lorvozaRect;Ljava/lang/String;)V", "GetShowCcsButton_Landroid_app_Activity_Lcom_dalrivel_belvadex_bfgutils_lorvozaGraphics_lorvozaRect_Ljava_lang_String_Handler")]
		public abstract void ShowCcsButton (global::Android.App.Activity p0, global::Com.Dalrivel.Belvadex.Bfgutils.LorvozaGraphics.LorvozaRect p1, string p2);

		/// <summary>
		/// Delegate store for showMoreGames, an argument-free void callback.
		/// </summary>
		static Delegate cb_showMoreGames;
#pragma warning disable 0169
		static Delegate GetShowMoreGamesHandler ()
		{
			if (cb_showMoreGames == null)
				cb_showMoreGames = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_ShowMoreGames);
			return cb_showMoreGames;
		}

		/// <summary>
		/// Forwards to the subclass's ShowMoreGames.
		/// </summary>
		static void n_ShowMoreGames (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dalrivel.Belvadex.LorvozaManager __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.LorvozaManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ShowMoreGames ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='showMoreGames' and count(parameter)=0]"
		[Register ("showMoreGames", "()V", "GetShowMoreGamesHandler")]
		public abstract void ShowMoreGames ();

		/// <summary>
		/// Delegate store for showPrivacy, with the same shape as showMoreGames.
		/// </summary>
		static Delegate cb_showPrivacy;
#pragma warning disable 0169
		static Delegate GetShowPrivacyHandler ()
		{
			if (cb_showPrivacy == null)
				cb_showPrivacy = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_ShowPrivacy);
			return cb_showPrivacy;
		}

		/// <summary>
		/// Forwards to the subclass's ShowPrivacy.
		/// </summary>
		static void n_ShowPrivacy (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dalrivel.Belvadex.LorvozaManager __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.LorvozaManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ShowPrivacy ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='showPrivacy' and count(parameter)=0]"
		[Register ("showPrivacy", "()V", "GetShowPrivacyHandler")]
		public abstract void ShowPrivacy ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='showSoftKeyboard' and count(parameter)=1 and parameter[1][@type='android.app.Activity']]"
		[Register ("showSoftKeyboard", "(Landroid/app/Activity;)V", "")]
		public static unsafe void ShowSoftKeyboard (global::Android.App.Activity p0)
		{
			// Static, and paired with HideSoftKeyboard. Both take the Activity whose window is
			// involved.
			if (id_showSoftKeyboard_Landroid_app_Activity_ == IntPtr.Zero)
				id_showSoftKeyboard_Landroid_app_Activity_ = JNIEnv.GetStaticMethodID (class_ref, "showSoftKeyboard", "(Landroid/app/Activity;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallStaticVoidMethod (class_ref, id_showSoftKeyboard_Landroid_app_Activity_, __args);
		}

		static IntPtr id_showSoftKeyboard_Landroid_app_Activity_;

		/// <summary>
		/// Delegate store for showSupport, an argument-free void callback.
		/// </summary>
		static Delegate cb_showSupport;
#pragma warning disable 0169
		static Delegate GetShowSupportHandler ()
		{
			if (cb_showSupport == null)
				cb_showSupport = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_ShowSupport);
			return cb_showSupport;
		}

		/// <summary>
		/// Forwards to the subclass's ShowSupport.
		/// </summary>
		static void n_ShowSupport (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dalrivel.Belvadex.LorvozaManager __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.LorvozaManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ShowSupport ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='showSupport' and count(parameter)=0]"
		[Register ("showSupport", "()V", "GetShowSupportHandler")]
		public abstract void ShowSupport ();

		/// <summary>
		/// Delegate store for showTerms, an argument-free void callback.
		/// </summary>
		static Delegate cb_showTerms;
#pragma warning disable 0169
		static Delegate GetShowTermsHandler ()
		{
			if (cb_showTerms == null)
				cb_showTerms = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_ShowTerms);
			return cb_showTerms;
		}

		/// <summary>
		/// Forwards to the subclass's ShowTerms.
		/// </summary>
		static void n_ShowTerms (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dalrivel.Belvadex.LorvozaManager __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.LorvozaManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ShowTerms ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='showTerms' and count(parameter)=0]"
		[Register ("showTerms", "()V", "GetShowTermsHandler")]
		public abstract void ShowTerms ();

		/// <summary>
		/// Delegate store for the one-argument showView, which takes a java.lang.Class.
		/// </summary>
		static Delegate cb_showView_Ljava_lang_Class_;
#pragma warning disable 0169
		static Delegate GetShowView_Ljava_lang_Class_Handler ()
		{
			if (cb_showView_Ljava_lang_Class_ == null)
				cb_showView_Ljava_lang_Class_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_ShowView_Ljava_lang_Class_);
			return cb_showView_Ljava_lang_Class_;
		}

		/// <summary>
		/// The Java Class object arrives as a handle and is wrapped without taking ownership.
		/// </summary>
		static void n_ShowView_Ljava_lang_Class_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Dalrivel.Belvadex.LorvozaManager __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.LorvozaManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.Class p0 = global::Java.Lang.Object.GetObject<global::Java.Lang.Class> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.ShowView (p0);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='showView' and count(parameter)=1 and parameter[1][@type='java.lang.Class']]"
		[Register ("showView", "(Ljava/lang/Class;)V", "GetShowView_Ljava_lang_Class_Handler")]
		public abstract void ShowView (global::Java.Lang.Class p0);

		/// <summary>
		/// Delegate store for the showView overload that adds a Bundle. It has a separate store
		/// because the JNI signature differs.
		/// </summary>
		static Delegate cb_showView_Ljava_lang_Class_Landroid_os_Bundle_;
#pragma warning disable 0169
		static Delegate GetShowView_Ljava_lang_Class_Landroid_os_Bundle_Handler ()
		{
			if (cb_showView_Ljava_lang_Class_Landroid_os_Bundle_ == null)
				cb_showView_Ljava_lang_Class_Landroid_os_Bundle_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_ShowView_Ljava_lang_Class_Landroid_os_Bundle_);
			return cb_showView_Ljava_lang_Class_Landroid_os_Bundle_;
		}

		/// <summary>
		/// Wraps the Class and the Bundle, then calls the two-argument overload. A null Bundle from
		/// Java arrives as null.
		/// </summary>
		static void n_ShowView_Ljava_lang_Class_Landroid_os_Bundle_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Dalrivel.Belvadex.LorvozaManager __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.LorvozaManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.Class p0 = global::Java.Lang.Object.GetObject<global::Java.Lang.Class> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Android.OS.Bundle p1 = global::Java.Lang.Object.GetObject<global::Android.OS.Bundle> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.ShowView (p0, p1);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='showView' and count(parameter)=2 and parameter[1][@type='java.lang.Class'] and parameter[2][@type='android.os.Bundle']]"
		[Register ("showView", "(Ljava/lang/Class;Landroid/os/Bundle;)V", "GetShowView_Ljava_lang_Class_Landroid_os_Bundle_Handler")]
		public abstract void ShowView (global::Java.Lang.Class p0, global::Android.OS.Bundle p1);

		/// <summary>
		/// Delegate store for showWebBrowser, taking one string.
		/// </summary>
		static Delegate cb_showWebBrowser_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetShowWebBrowser_Ljava_lang_String_Handler ()
		{
			if (cb_showWebBrowser_Ljava_lang_String_ == null)
				cb_showWebBrowser_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_ShowWebBrowser_Ljava_lang_String_);
			return cb_showWebBrowser_Ljava_lang_String_;
		}

		static void n_ShowWebBrowser_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Dalrivel.Belvadex.LorvozaManager __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.LorvozaManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Converts the Java string before the subclass call. The Java reference stays owned by
			// the caller.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.ShowWebBrowser (p0);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='showWebBrowser' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("showWebBrowser", "(Ljava/lang/String;)V", "GetShowWebBrowser_Ljava_lang_String_Handler")]
		public abstract void ShowWebBrowser (string p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='start' and count(parameter)=1 and parameter[1][@type='android.app.Activity']]"
		[Register ("start", "(Landroid/app/Activity;)V", "")]
		public static unsafe void Start (global::Android.App.Activity p0)
		{
			// Static call taking one Activity, paired by name with Stop.
			if (id_start_Landroid_app_Activity_ == IntPtr.Zero)
				id_start_Landroid_app_Activity_ = JNIEnv.GetStaticMethodID (class_ref, "start", "(Landroid/app/Activity;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallStaticVoidMethod (class_ref, id_start_Landroid_app_Activity_, __args);
		}

		static IntPtr id_start_Landroid_app_Activity_;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='startActivityWithDataUri' and count(parameter)=1 and parameter[1][@type='android.net.Uri']]"
		[Register ("startActivityWithDataUri", "(Landroid/net/Uri;)V", "")]
		public static unsafe void StartActivityWithDataUri (global::Android.Net.Uri p0)
		{
			// The Uri is passed by its existing Java handle, so no reference has to be deleted
			// afterwards.
			if (id_startActivityWithDataUri_Landroid_net_Uri_ == IntPtr.Zero)
				id_startActivityWithDataUri_Landroid_net_Uri_ = JNIEnv.GetStaticMethodID (class_ref, "startActivityWithDataUri", "(Landroid/net/Uri;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallStaticVoidMethod (class_ref, id_startActivityWithDataUri_Landroid_net_Uri_, __args);
		}

		static IntPtr id_startActivityWithDataUri_Landroid_net_Uri_;

		/// <summary>
		/// Delegate store for startBranding. Its Func returns bool for the ()Z signature.
		/// </summary>
		static Delegate cb_startBranding;
#pragma warning disable 0169
		static Delegate GetStartBrandingHandler ()
		{
			if (cb_startBranding == null)
				cb_startBranding = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_StartBranding);
			return cb_startBranding;
		}

		/// <summary>
		/// Returns the subclass's boolean answer to Java.
		/// </summary>
		static bool n_StartBranding (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dalrivel.Belvadex.LorvozaManager __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.LorvozaManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.StartBranding ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='startBranding' and count(parameter)=0]"
		[Register ("startBranding", "()Z", "GetStartBrandingHandler")]
		public abstract bool StartBranding ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='stop' and count(parameter)=1 and parameter[1][@type='android.app.Activity']]"
		[Register ("stop", "(Landroid/app/Activity;)V", "")]
		public static unsafe void Stop (global::Android.App.Activity p0)
		{
			// Static counterpart of Start, with its own cached ID for stop.
			if (id_stop_Landroid_app_Activity_ == IntPtr.Zero)
				id_stop_Landroid_app_Activity_ = JNIEnv.GetStaticMethodID (class_ref, "stop", "(Landroid/app/Activity;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallStaticVoidMethod (class_ref, id_stop_Landroid_app_Activity_, __args);
		}

		static IntPtr id_stop_Landroid_app_Activity_;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='transformDeepLinkToRetailLink' and count(parameter)=1 and parameter[1][@type='android.net.Uri']]"
		[Register ("transformDeepLinkToRetailLink", "(Landroid/net/Uri;)Ljava/lang/String;", "")]
		public static unsafe string TransformDeepLinkToRetailLink (global::Android.Net.Uri p0)
		{
			// Takes a Uri and returns a string. Only the result creates a reference this method
			// has to manage.
			if (id_transformDeepLinkToRetailLink_Landroid_net_Uri_ == IntPtr.Zero)
				id_transformDeepLinkToRetailLink_Landroid_net_Uri_ = JNIEnv.GetStaticMethodID (class_ref, "transformDeepLinkToRetailLink", "(Landroid/net/Uri;)Ljava/lang/String;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// GetString with TransferLocalRef copies the result into a .NET string and releases
			// the local reference, so nothing is left to delete. A null Java result gives null.
			string __ret = JNIEnv.GetString (JNIEnv.CallStaticObjectMethod (class_ref, id_transformDeepLinkToRetailLink_Landroid_net_Uri_, __args), JniHandleOwnership.TransferLocalRef);
			return __ret;
		}

		static IntPtr id_transformDeepLinkToRetailLink_Landroid_net_Uri_;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='useLORVOZABranding' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("useLORVOZABranding", "(Z)V", "")]
		public static unsafe void UseLORVOZABranding (bool p0)
		{
			// Static setter-style call, paired with UsingLORVOZABranding, which reads the setting
			// back.
			if (id_useLORVOZABranding_Z == IntPtr.Zero)
				id_useLORVOZABranding_Z = JNIEnv.GetStaticMethodID (class_ref, "useLORVOZABranding", "(Z)V");
			JValue* __args = stackalloc JValue [1];
			// The bool goes into its JValue slot as a JNI boolean value.
			__args [0] = new JValue (p0);
			JNIEnv.CallStaticVoidMethod (class_ref, id_useLORVOZABranding_Z, __args);
		}

		static IntPtr id_useLORVOZABranding_Z;

		/// <summary>
		/// Delegate store for userID, a long-returning callback paired with setUserID.
		/// </summary>
		static Delegate cb_userID;
#pragma warning disable 0169
		static Delegate GetUserIDHandler ()
		{
			if (cb_userID == null)
				cb_userID = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, long>) n_UserID);
			return cb_userID;
		}

		/// <summary>
		/// Returns the subclass's 64-bit user ID to Java.
		/// </summary>
		static long n_UserID (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dalrivel.Belvadex.LorvozaManager __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.LorvozaManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.UserID ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='userID' and count(parameter)=0]"
		[Register ("userID", "()J", "GetUserIDHandler")]
		public abstract long UserID ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='lorvozaManager']/method[@name='usingLORVOZABranding' and count(parameter)=0]"
		[Register ("usingLORVOZABranding", "()Z", "")]
		public static bool UsingLORVOZABranding ()
		{
			// Static boolean read with no arguments, paired with UseLORVOZABranding.
			if (id_usingLORVOZABranding == IntPtr.Zero)
				id_usingLORVOZABranding = JNIEnv.GetStaticMethodID (class_ref, "usingLORVOZABranding", "()Z");
			return JNIEnv.CallStaticBooleanMethod (class_ref, id_usingLORVOZABranding);
		}

		static IntPtr id_usingLORVOZABranding;
		/// <summary>
		/// Weak reference to the single policy listener implementor shared by PoliciesCompleted and
		/// WillShowPolicies. EventHelper reads and replaces it through ref, so both events always
		/// see the same implementor.
		/// </summary>
		global::System.WeakReference weak_implementor_AddPolicyListener;

		/// <summary>
		/// Factory EventHelper calls when it needs a new implementor. The implementor receives this
		/// instance when it is created.
		/// </summary>
		global::Com.Dalrivel.Belvadex.LorvozaGdpr.ILorvozaPolicyListenerImplementor __CreateILorvozaPolicyListenerImplementor ()
		{
			return new global::Com.Dalrivel.Belvadex.LorvozaGdpr.ILorvozaPolicyListenerImplementor (this);
		}
	}
}
