/*
 * Exposes a Java FrameLayout subclass to C# through JNI, so that each constructor, property and
 * method forwards to the Java code of the same name on the object's Handle. Calls into Java look
 * up a method ID once, cache it in a static field and pass the arguments packed as JValue. Calls
 * the other way go through the Get…Handler methods named in each Register attribute: they build
 * and cache a delegate to an n_ method, which wraps the Java receiver and calls the virtual
 * managed member, so C# overrides run when Java calls them. class_ref, ThresholdClass and
 * ThresholdType tie both directions together and choose between virtual and nonvirtual Java
 * dispatch.
 */
using System;
using Android.Runtime;

namespace CO.Valmelia.Sdk.UI
{
	/// <summary>
	/// Maps this type to the Java class of that name. DoNotGenerateAcw tells the build not to emit
	/// a Java wrapper class for this type, because the Java class already exists. C# subclasses
	/// still get their own Java class, and the constructors' GetType checks rely on that.
	/// </summary>
	[global::Android.Runtime.Register ("co/valmelia/sdk/ui/SceneContextView", DoNotGenerateAcw=true)]
	public class SceneContextView : global::Android.Widget.FrameLayout
	{
		/// <summary>
		/// The Java class this wrapper binds to directly. When the runtime type is a C# subclass,
		/// members make a nonvirtual call through it. That runs this class's Java body instead of
		/// re-entering a managed override through Java's virtual dispatch, which would recurse when
		/// an override calls base.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Every member compares this with GetType(). Equal means the object is exactly
		/// SceneContextView, so a plain virtual Java call is enough. Anything else is a C# subclass
		/// and takes the nonvirtual path through ThresholdClass.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (SceneContextView); }
		}
		// , Android.Runtime.JniHandleOwnership transfer will not be re-registered as users are likely to inherit this type
		protected SceneContextView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// JNI method ID of the one-argument Java constructor. It stays zero until an exact
		/// SceneContextView is first built, and later constructions reuse it. Subclass
		/// constructions never touch it.
		/// </summary>
		static IntPtr id_ctor_Landroid_content_Context_;
		// Metadata.xml XPath constructor reference: path="/package[@name='co.valmelia.sdk.ui']/class[@name='SceneContextView']/constructor[@name='SceneContextView' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[Register (".ctor", "(Landroid/content/Context;)V", "")]
		public unsafe SceneContextView (global::Android.Content.Context context)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The base call passes a null handle, so Handle is normally still zero here. It is
			// already set when Java created the object first and the runtime is building its
			// managed peer. In that case returning early keeps a second Java object from being
			// created.
			if (Handle != IntPtr.Zero)
				return;

			// The argument array lives on the stack for the rest of this constructor, which covers
			// both create calls on either branch.
			global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [1];
			__args [0] = new JValue (context);
			// For a C# subclass, the Java object must be an instance of the subclass's own Java
			// class, found from GetType(), so that Java-side overrides route back into managed
			// code. That class differs per subclass, which is why this branch passes the signature
			// string instead of the cached ID.
			if (GetType () != typeof (SceneContextView)) {
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(Landroid/content/Context;)V", __args),
						JniHandleOwnership.TransferLocalRef);
				// StartCreateInstance allocates the object, and SetHandle takes ownership of the
				// returned local reference. FinishCreateInstance then runs the Java constructor on
				// that object. Splitting the steps sets Handle before the Java constructor body
				// runs, so overrides it calls reach this instance.
				global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "(Landroid/content/Context;)V", __args);
				return;
			}

			// Exact type: "<init>" is resolved on class_ref only once, then shared by every later
			// instance.
			if (id_ctor_Landroid_content_Context_ == IntPtr.Zero)
				id_ctor_Landroid_content_Context_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Landroid/content/Context;)V");
			SetHandle (
					global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Landroid_content_Context_, __args),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Landroid_content_Context_, __args);
		}

		/// <summary>
		/// Cached ID of the two-argument Java constructor, filled on the first exact-type
		/// construction.
		/// </summary>
		static IntPtr id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_;
		// Metadata.xml XPath constructor reference: path="/package[@name='co.valmelia.sdk.ui']/class[@name='SceneContextView']/constructor[@name='SceneContextView' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.util.AttributeSet']]"
		[Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;)V", "")]
		public unsafe SceneContextView (global::Android.Content.Context context, global::Android.Util.IAttributeSet attrs)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Same early return as the one-argument constructor, for a peer whose Java object
			// already exists.
			if (Handle != IntPtr.Zero)
				return;

			// Context goes first and attrs second, matching the order in the signature string.
			// Swapping them would hand the Java constructor mismatched arguments.
			global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [2];
			__args [0] = new JValue (context);
			__args [1] = new JValue (attrs);
			// Subclass path, as in the one-argument constructor, but keyed by the two-argument
			// signature.
			if (GetType () != typeof (SceneContextView)) {
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(Landroid/content/Context;Landroid/util/AttributeSet;)V", __args),
						JniHandleOwnership.TransferLocalRef);
				global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "(Landroid/content/Context;Landroid/util/AttributeSet;)V", __args);
				return;
			}

			// The ID is looked up once per process for this signature and kept apart from the
			// other constructors' IDs.
			if (id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_ == IntPtr.Zero)
				id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Landroid/content/Context;Landroid/util/AttributeSet;)V");
			SetHandle (
					global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_, __args),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_, __args);
		}

		/// <summary>
		/// Cached ID of the three-argument Java constructor, which adds an int style value.
		/// </summary>
		static IntPtr id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_I;
		// Metadata.xml XPath constructor reference: path="/package[@name='co.valmelia.sdk.ui']/class[@name='SceneContextView']/constructor[@name='SceneContextView' and count(parameter)=3 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.util.AttributeSet'] and parameter[3][@type='int']]"
		[Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;I)V", "")]
		public unsafe SceneContextView (global::Android.Content.Context context, global::Android.Util.IAttributeSet attrs, int defStyle)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Already-bound peers skip creation here as well.
			if (Handle != IntPtr.Zero)
				return;

			// Three slots, one per parameter in the signature string (Context, AttributeSet, int).
			global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [3];
			__args [0] = new JValue (context);
			__args [1] = new JValue (attrs);
			// defStyle is passed as a JNI int with no range check. Java receives whatever value
			// the caller gives.
			__args [2] = new JValue (defStyle);
			// C# subclasses again create their own Java class by signature, not through the cached
			// ID.
			if (GetType () != typeof (SceneContextView)) {
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(Landroid/content/Context;Landroid/util/AttributeSet;I)V", __args),
						JniHandleOwnership.TransferLocalRef);
				global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "(Landroid/content/Context;Landroid/util/AttributeSet;I)V", __args);
				return;
			}

			// Resolved once, then reused for every exact-type instance built with a style value.
			if (id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_I == IntPtr.Zero)
				id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_I = JNIEnv.GetMethodID (class_ref, "<init>", "(Landroid/content/Context;Landroid/util/AttributeSet;I)V");
			SetHandle (
					global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_I, __args),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_I, __args);
		}

		/// <summary>
		/// Method ID of the Java isDialog getter, cached on first read. The setter's ID is
		/// id_setIsDialog_Z further down.
		/// </summary>
		static IntPtr id_isDialog;
		public virtual unsafe bool IsDialog {
			// Metadata.xml XPath method reference: path="/package[@name='co.valmelia.sdk.ui']/class[@name='SceneContextView']/method[@name='isDialog' and count(parameter)=0]"
			[Register ("isDialog", "()Z", "GetIsDialogHandler")]
			get {
				if (id_isDialog == IntPtr.Zero)
					id_isDialog = JNIEnv.GetMethodID (class_ref, "isDialog", "()Z");
				// Only the exact-type branch uses the cached ID. The subclass branch looks up the
				// ID on ThresholdClass on every call.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (Handle, id_isDialog);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "isDialog", "()Z"));
			}
			// Metadata.xml XPath method reference: path="/package[@name='co.valmelia.sdk.ui']/class[@name='SceneContextView']/method[@name='setIsDialog' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[Register ("setIsDialog", "(Z)V", "GetSetIsDialog_ZHandler")]
			set {
				// The setter keeps its own cached ID, so reading and writing IsDialog resolve
				// independently.
				if (id_setIsDialog_Z == IntPtr.Zero)
					id_setIsDialog_Z = JNIEnv.GetMethodID (class_ref, "setIsDialog", "(Z)V");
				global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [1];
				// The bool is wrapped as a JNI boolean to match the "(Z)V" signature.
				__args [0] = new JValue (value);
				// Same dispatch split as the getter: a virtual call for the exact type, a
				// nonvirtual call for subclasses.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_setIsDialog_Z, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setIsDialog", "(Z)V"), __args);
			}
		}

		/// <summary>
		/// Delegate handed to the runtime for Java-to-managed isDialog calls. It is built once, so
		/// every request returns the same instance.
		/// </summary>
		static Delegate cb_isDialog;
#pragma warning disable 0169
		static Delegate GetIsDialogHandler ()
		{
			if (cb_isDialog == null)
				cb_isDialog = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsDialog);
			return cb_isDialog;
		}

		/// <summary>
		/// Java-side entry point. It wraps native__this without taking ownership of the caller's
		/// reference, then reads the virtual IsDialog, so a C# override supplies the answer.
		/// </summary>
		static bool n_IsDialog (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.UI.SceneContextView __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.UI.SceneContextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsDialog;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for setIsDialog, filled by the IsDialog setter on first use.
		/// </summary>
		static IntPtr id_setIsDialog_Z;

		/// <summary>
		/// Delegate cache for Java calls to setIsDialog, filled on the first request.
		/// </summary>
		static Delegate cb_setIsDialog_Z;
#pragma warning disable 0169
		static Delegate GetSetIsDialog_ZHandler ()
		{
			if (cb_setIsDialog_Z == null)
				cb_setIsDialog_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_V) n_SetIsDialog_Z);
			return cb_setIsDialog_Z;
		}

		/// <summary>
		/// isDialog arrives already as a bool from the marshal delegate. Assigning it goes through
		/// the virtual setter, so an override receives it.
		/// </summary>
		static void n_SetIsDialog_Z (IntPtr jnienv, IntPtr native__this, bool isDialog)
		{
			global::CO.Valmelia.Sdk.UI.SceneContextView __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.UI.SceneContextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.IsDialog = isDialog;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for the Java isInWindow getter. The property has no setter, so neither side
		/// can assign it.
		/// </summary>
		static IntPtr id_isInWindow;
		// Metadata.xml XPath method reference: path="/package[@name='co.valmelia.sdk.ui']/class[@name='SceneContextView']/method[@name='isInWindow' and count(parameter)=0]"
		public virtual unsafe bool IsInWindow {
			[Register ("isInWindow", "()Z", "GetIsInWindowHandler")]
			get {
				if (id_isInWindow == IntPtr.Zero)
					id_isInWindow = JNIEnv.GetMethodID (class_ref, "isInWindow", "()Z");
				// As with IsDialog, subclass instances make the nonvirtual call and look up the ID
				// on ThresholdClass each time.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (Handle, id_isInWindow);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "isInWindow", "()Z"));
			}
		}

		/// <summary>
		/// Delegate cache for Java calls to isInWindow.
		/// </summary>
		static Delegate cb_isInWindow;
#pragma warning disable 0169
		static Delegate GetIsInWindowHandler ()
		{
			if (cb_isInWindow == null)
				cb_isInWindow = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsInWindow);
			return cb_isInWindow;
		}

		/// <summary>
		/// Lets Java read IsInWindow through a C# override. The receiver reference stays owned by
		/// the caller.
		/// </summary>
		static bool n_IsInWindow (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.UI.SceneContextView __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.UI.SceneContextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsInWindow;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for getSceneContext. Its return type in the signature is the Java class bound
		/// as RaveSceneContext.
		/// </summary>
		static IntPtr id_getSceneContext;
		public virtual unsafe global::CO.Valmelia.Sdk.RaveSceneContext SceneContext {
			// Metadata.xml XPath method reference: path="/package[@name='co.valmelia.sdk.ui']/class[@name='SceneContextView']/method[@name='getSceneContext' and count(parameter)=0]"
			[Register ("getSceneContext", "()Lco/valmelia/sdk/RaveSceneContext;", "GetGetSceneContextHandler")]
			get {
				if (id_getSceneContext == IntPtr.Zero)
					id_getSceneContext = JNIEnv.GetMethodID (class_ref, "getSceneContext", "()Lco/valmelia/sdk/RaveSceneContext;");
				// TransferLocalRef lets the wrapper take over the local reference CallObjectMethod
				// returns, so it is not leaked. If that Java object already has a managed peer,
				// GetObject returns that peer.
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (JNIEnv.CallObjectMethod (Handle, id_getSceneContext), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getSceneContext", "()Lco/valmelia/sdk/RaveSceneContext;")), JniHandleOwnership.TransferLocalRef);
			}
			// Metadata.xml XPath method reference: path="/package[@name='co.valmelia.sdk.ui']/class[@name='SceneContextView']/method[@name='setSceneContext' and count(parameter)=1 and parameter[1][@type='co.valmelia.sdk.RaveSceneContext']]"
			[Register ("setSceneContext", "(Lco/valmelia/sdk/RaveSceneContext;)V", "GetSetSceneContext_Lco_valmelia_sdk_RaveSceneContext_Handler")]
			set {
				// The setter resolves and caches its own ID, separate from the getter's.
				if (id_setSceneContext_Lco_valmelia_sdk_RaveSceneContext_ == IntPtr.Zero)
					id_setSceneContext_Lco_valmelia_sdk_RaveSceneContext_ = JNIEnv.GetMethodID (class_ref, "setSceneContext", "(Lco/valmelia/sdk/RaveSceneContext;)V");
				global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [1];
				// JValue wraps the wrapper's Java handle. The Java setter receives the same Java
				// object, not a copy.
				__args [0] = new JValue (value);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_setSceneContext_Lco_valmelia_sdk_RaveSceneContext_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setSceneContext", "(Lco/valmelia/sdk/RaveSceneContext;)V"), __args);
			}
		}

		/// <summary>
		/// Delegate cache for Java calls to getSceneContext.
		/// </summary>
		static Delegate cb_getSceneContext;
#pragma warning disable 0169
		static Delegate GetGetSceneContextHandler ()
		{
			if (cb_getSceneContext == null)
				cb_getSceneContext = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetSceneContext);
			return cb_getSceneContext;
		}

		/// <summary>
		/// Returns an IntPtr because Java expects an object reference, not a managed object.
		/// </summary>
		static IntPtr n_GetSceneContext (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.UI.SceneContextView __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.UI.SceneContextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle gives Java a new local reference to whatever the managed getter
			// returns, and the JNI caller then owns it.
			return JNIEnv.ToLocalJniHandle (__this.SceneContext);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for setSceneContext, filled by the SceneContext setter.
		/// </summary>
		static IntPtr id_setSceneContext_Lco_valmelia_sdk_RaveSceneContext_;

		/// <summary>
		/// Delegate cache for Java calls to setSceneContext.
		/// </summary>
		static Delegate cb_setSceneContext_Lco_valmelia_sdk_RaveSceneContext_;
#pragma warning disable 0169
		static Delegate GetSetSceneContext_Lco_valmelia_sdk_RaveSceneContext_Handler ()
		{
			if (cb_setSceneContext_Lco_valmelia_sdk_RaveSceneContext_ == null)
				cb_setSceneContext_Lco_valmelia_sdk_RaveSceneContext_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetSceneContext_Lco_valmelia_sdk_RaveSceneContext_);
			return cb_setSceneContext_Lco_valmelia_sdk_RaveSceneContext_;
		}

		/// <summary>
		/// native_sceneContext is a raw Java reference that must be wrapped before the managed
		/// setter can take it.
		/// </summary>
		static void n_SetSceneContext_Lco_valmelia_sdk_RaveSceneContext_ (IntPtr jnienv, IntPtr native__this, IntPtr native_sceneContext)
		{
			global::CO.Valmelia.Sdk.UI.SceneContextView __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.UI.SceneContextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The argument reference belongs to the Java caller, so DoNotTransfer wraps it without
			// releasing it.
			global::CO.Valmelia.Sdk.RaveSceneContext sceneContext = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (native_sceneContext, JniHandleOwnership.DoNotTransfer);
			__this.SceneContext = sceneContext;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for the Java addToWindow method, which takes no arguments and returns nothing.
		/// </summary>
		static IntPtr id_addToWindow;
		// Metadata.xml XPath method reference: path="/package[@name='co.valmelia.sdk.ui']/class[@name='SceneContextView']/method[@name='addToWindow' and count(parameter)=0]"
		[Register ("addToWindow", "()V", "GetAddToWindowHandler")]
		public virtual unsafe void AddToWindow ()
		{
			if (id_addToWindow == IntPtr.Zero)
				id_addToWindow = JNIEnv.GetMethodID (class_ref, "addToWindow", "()V");
			// No arguments, so this makes the no-array variants of the call.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_addToWindow);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "addToWindow", "()V"));
		}

		/// <summary>
		/// Delegate cache for Java calls to addToWindow.
		/// </summary>
		static Delegate cb_addToWindow;
#pragma warning disable 0169
		static Delegate GetAddToWindowHandler ()
		{
			if (cb_addToWindow == null)
				cb_addToWindow = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_AddToWindow);
			return cb_addToWindow;
		}

		/// <summary>
		/// Routes a Java call to addToWindow into the virtual AddToWindow, so a C# override runs.
		/// </summary>
		static void n_AddToWindow (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.UI.SceneContextView __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.UI.SceneContextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.AddToWindow ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for createNewView. The return type in the signature is this same Java view
		/// class.
		/// </summary>
		static IntPtr id_createNewView_Landroid_content_Context_;
		// Metadata.xml XPath method reference: path="/package[@name='co.valmelia.sdk.ui']/class[@name='SceneContextView']/method[@name='createNewView' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[Register ("createNewView", "(Landroid/content/Context;)Lco/valmelia/sdk/ui/SceneContextView;", "GetCreateNewView_Landroid_content_Context_Handler")]
		public virtual unsafe global::CO.Valmelia.Sdk.UI.SceneContextView CreateNewView (global::Android.Content.Context context)
		{
			if (id_createNewView_Landroid_content_Context_ == IntPtr.Zero)
				id_createNewView_Landroid_content_Context_ = JNIEnv.GetMethodID (class_ref, "createNewView", "(Landroid/content/Context;)Lco/valmelia/sdk/ui/SceneContextView;");
			// The context is the only argument and goes into a single stack slot.
			global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [1];
			__args [0] = new JValue (context);
			global::CO.Valmelia.Sdk.UI.SceneContextView __rm;
			// Either branch wraps the returned Java object with TransferLocalRef, so the wrapper
			// owns the local reference from then on.
			if (GetType () == ThresholdType)
				__rm = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.UI.SceneContextView> (JNIEnv.CallObjectMethod (Handle, id_createNewView_Landroid_content_Context_, __args), JniHandleOwnership.TransferLocalRef);
			else
				__rm = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.UI.SceneContextView> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "createNewView", "(Landroid/content/Context;)Lco/valmelia/sdk/ui/SceneContextView;"), __args), JniHandleOwnership.TransferLocalRef);
			return __rm;
		}

		/// <summary>
		/// Delegate cache for Java calls to createNewView.
		/// </summary>
		static Delegate cb_createNewView_Landroid_content_Context_;
#pragma warning disable 0169
		static Delegate GetCreateNewView_Landroid_content_Context_Handler ()
		{
			if (cb_createNewView_Landroid_content_Context_ == null)
				cb_createNewView_Landroid_content_Context_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_CreateNewView_Landroid_content_Context_);
			return cb_createNewView_Landroid_content_Context_;
		}

		/// <summary>
		/// Both the receiver and the context come in as caller-owned references. The view the
		/// managed method returns goes back to Java as a new local reference.
		/// </summary>
		static IntPtr n_CreateNewView_Landroid_content_Context_ (IntPtr jnienv, IntPtr native__this, IntPtr native_context)
		{
			global::CO.Valmelia.Sdk.UI.SceneContextView __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.UI.SceneContextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.CreateNewView (context));
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for the Java finish method.
		/// </summary>
		static IntPtr id_finish;
		// Metadata.xml XPath method reference: path="/package[@name='co.valmelia.sdk.ui']/class[@name='SceneContextView']/method[@name='finish' and count(parameter)=0]"
		[Register ("finish", "()V", "GetFinishHandler")]
		public virtual unsafe void Finish ()
		{
			if (id_finish == IntPtr.Zero)
				id_finish = JNIEnv.GetMethodID (class_ref, "finish", "()V");
			// Same exact-type versus subclass dispatch as every other member.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_finish);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "finish", "()V"));
		}

		/// <summary>
		/// Delegate cache for Java calls to finish.
		/// </summary>
		static Delegate cb_finish;
#pragma warning disable 0169
		static Delegate GetFinishHandler ()
		{
			if (cb_finish == null)
				cb_finish = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_Finish);
			return cb_finish;
		}

		/// <summary>
		/// Forwards Java's finish call to the virtual Finish.
		/// </summary>
		static void n_Finish (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.UI.SceneContextView __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.UI.SceneContextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Finish ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for onFrontChanged, which takes one boolean.
		/// </summary>
		static IntPtr id_onFrontChanged_Z;
		// Metadata.xml XPath method reference: path="/package[@name='co.valmelia.sdk.ui']/class[@name='SceneContextView']/method[@name='onFrontChanged' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("onFrontChanged", "(Z)V", "GetOnFrontChanged_ZHandler")]
		public virtual unsafe void OnFrontChanged (bool isFront)
		{
			if (id_onFrontChanged_Z == IntPtr.Zero)
				id_onFrontChanged_Z = JNIEnv.GetMethodID (class_ref, "onFrontChanged", "(Z)V");
			global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [1];
			// isFront is passed as a JNI boolean to match "(Z)V".
			__args [0] = new JValue (isFront);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_onFrontChanged_Z, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onFrontChanged", "(Z)V"), __args);
		}

		/// <summary>
		/// Delegate cache for Java calls to onFrontChanged.
		/// </summary>
		static Delegate cb_onFrontChanged_Z;
#pragma warning disable 0169
		static Delegate GetOnFrontChanged_ZHandler ()
		{
			if (cb_onFrontChanged_Z == null)
				cb_onFrontChanged_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_V) n_OnFrontChanged_Z);
			return cb_onFrontChanged_Z;
		}

		/// <summary>
		/// Java passes isFront, and it reaches the managed override unchanged.
		/// </summary>
		static void n_OnFrontChanged_Z (IntPtr jnienv, IntPtr native__this, bool isFront)
		{
			global::CO.Valmelia.Sdk.UI.SceneContextView __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.UI.SceneContextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnFrontChanged (isFront);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for the Java removeFromWindow method.
		/// </summary>
		static IntPtr id_removeFromWindow;
		// Metadata.xml XPath method reference: path="/package[@name='co.valmelia.sdk.ui']/class[@name='SceneContextView']/method[@name='removeFromWindow' and count(parameter)=0]"
		[Register ("removeFromWindow", "()V", "GetRemoveFromWindowHandler")]
		public virtual unsafe void RemoveFromWindow ()
		{
			if (id_removeFromWindow == IntPtr.Zero)
				id_removeFromWindow = JNIEnv.GetMethodID (class_ref, "removeFromWindow", "()V");
			// Subclasses reach this class's Java body through the nonvirtual call.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_removeFromWindow);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "removeFromWindow", "()V"));
		}

		/// <summary>
		/// Delegate cache for Java calls to removeFromWindow.
		/// </summary>
		static Delegate cb_removeFromWindow;
#pragma warning disable 0169
		static Delegate GetRemoveFromWindowHandler ()
		{
			if (cb_removeFromWindow == null)
				cb_removeFromWindow = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_RemoveFromWindow);
			return cb_removeFromWindow;
		}

		/// <summary>
		/// Forwards Java's removeFromWindow call to the virtual managed method.
		/// </summary>
		static void n_RemoveFromWindow (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.UI.SceneContextView __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.UI.SceneContextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.RemoveFromWindow ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for the Java saveState method.
		/// </summary>
		static IntPtr id_saveState;
		// Metadata.xml XPath method reference: path="/package[@name='co.valmelia.sdk.ui']/class[@name='SceneContextView']/method[@name='saveState' and count(parameter)=0]"
		[Register ("saveState", "()V", "GetSaveStateHandler")]
		public virtual unsafe void SaveState ()
		{
			if (id_saveState == IntPtr.Zero)
				id_saveState = JNIEnv.GetMethodID (class_ref, "saveState", "()V");
			// Exact type makes a virtual call, subclasses a nonvirtual call on ThresholdClass.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_saveState);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "saveState", "()V"));
		}

		/// <summary>
		/// Delegate cache for Java calls to saveState.
		/// </summary>
		static Delegate cb_saveState;
#pragma warning disable 0169
		static Delegate GetSaveStateHandler ()
		{
			if (cb_saveState == null)
				cb_saveState = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_SaveState);
			return cb_saveState;
		}

		/// <summary>
		/// Forwards Java's saveState call to the virtual SaveState.
		/// </summary>
		static void n_SaveState (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.UI.SceneContextView __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.UI.SceneContextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SaveState ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for setSceneLayoutParams. In the signature, "$" is JNI's notation for the
		/// nested LayoutParams class inside FrameLayout.
		/// </summary>
		static IntPtr id_setSceneLayoutParams_Landroid_widget_FrameLayout_LayoutParams_;
		// Metadata.xml XPath method reference: path="/package[@name='co.valmelia.sdk.ui']/class[@name='SceneContextView']/method[@name='setSceneLayoutParams' and count(parameter)=1 and parameter[1][@type='android.widget.FrameLayout.LayoutParams']]"
		[Register ("setSceneLayoutParams", "(Landroid/widget/FrameLayout$LayoutParams;)V", "GetSetSceneLayoutParams_Landroid_widget_FrameLayout_LayoutParams_Handler")]
		public virtual unsafe void SetSceneLayoutParams (global::Android.Widget.FrameLayout.LayoutParams layoutParams)
		{
			if (id_setSceneLayoutParams_Landroid_widget_FrameLayout_LayoutParams_ == IntPtr.Zero)
				id_setSceneLayoutParams_Landroid_widget_FrameLayout_LayoutParams_ = JNIEnv.GetMethodID (class_ref, "setSceneLayoutParams", "(Landroid/widget/FrameLayout$LayoutParams;)V");
			global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [1];
			// The layout params object is passed by its Java handle, so Java receives that same
			// object.
			__args [0] = new JValue (layoutParams);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_setSceneLayoutParams_Landroid_widget_FrameLayout_LayoutParams_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setSceneLayoutParams", "(Landroid/widget/FrameLayout$LayoutParams;)V"), __args);
		}

		/// <summary>
		/// Delegate cache for Java calls to setSceneLayoutParams.
		/// </summary>
		static Delegate cb_setSceneLayoutParams_Landroid_widget_FrameLayout_LayoutParams_;
#pragma warning disable 0169
		static Delegate GetSetSceneLayoutParams_Landroid_widget_FrameLayout_LayoutParams_Handler ()
		{
			if (cb_setSceneLayoutParams_Landroid_widget_FrameLayout_LayoutParams_ == null)
				cb_setSceneLayoutParams_Landroid_widget_FrameLayout_LayoutParams_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetSceneLayoutParams_Landroid_widget_FrameLayout_LayoutParams_);
			return cb_setSceneLayoutParams_Landroid_widget_FrameLayout_LayoutParams_;
		}

		/// <summary>
		/// The incoming layout params reference is caller-owned, so it is wrapped with
		/// DoNotTransfer before the managed call.
		/// </summary>
		static void n_SetSceneLayoutParams_Landroid_widget_FrameLayout_LayoutParams_ (IntPtr jnienv, IntPtr native__this, IntPtr native_layoutParams)
		{
			global::CO.Valmelia.Sdk.UI.SceneContextView __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.UI.SceneContextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Widget.FrameLayout.LayoutParams layoutParams = global::Java.Lang.Object.GetObject<global::Android.Widget.FrameLayout.LayoutParams> (native_layoutParams, JniHandleOwnership.DoNotTransfer);
			__this.SetSceneLayoutParams (layoutParams);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for the Java show method.
		/// </summary>
		static IntPtr id_show;
		// Metadata.xml XPath method reference: path="/package[@name='co.valmelia.sdk.ui']/class[@name='SceneContextView']/method[@name='show' and count(parameter)=0]"
		[Register ("show", "()V", "GetShowHandler")]
		public virtual unsafe void Show ()
		{
			if (id_show == IntPtr.Zero)
				id_show = JNIEnv.GetMethodID (class_ref, "show", "()V");
			// Same dispatch rule as the other void members.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_show);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "show", "()V"));
		}

		/// <summary>
		/// Delegate cache for Java calls to show.
		/// </summary>
		static Delegate cb_show;
#pragma warning disable 0169
		static Delegate GetShowHandler ()
		{
			if (cb_show == null)
				cb_show = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_Show);
			return cb_show;
		}

		/// <summary>
		/// Forwards Java's show call to the virtual Show, so a C# override runs.
		/// </summary>
		static void n_Show (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.UI.SceneContextView __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.UI.SceneContextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Show ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Storage for the class reference that FindClass caches. It stays zero until class_ref is
		/// first read.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				// On the first read, FindClass looks up the class and stores it in
				// java_class_handle. Later reads return the stored value, so all constructors and
				// members share one lookup.
				return JNIEnv.FindClass ("co/valmelia/sdk/ui/SceneContextView", ref java_class_handle);
			}
		}
	}
}
