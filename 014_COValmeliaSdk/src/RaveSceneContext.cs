/*
 * Exposes a Java scene-context class to C# as a peer object. Each instance holds a JNI handle to a
 * Java object, and each member forwards to the Java method or field of the same name. Managed
 * callers go through the public and protected members, which resolve a JNI method ID once, cache
 * it in a static field, and then call Java either virtually or, for managed subclasses,
 * non-virtually on the Java base class. Java reaches managed overrides through the static n_
 * methods, which the runtime locates by the handler names given in the Register attributes. Static
 * members call the Java class directly and have no callback path, and the ProxyResult event adapts
 * the static listener registration to C# event syntax.
 */
using Android.Runtime;
using CO.Valmelia.Sdk;
using CO.Valmelia.Sdk.UI;
using System;
using Java.Interop;

namespace CO.Valmelia.Sdk {
	/// <java-name>
	/// co/valmelia/sdk/RaveSceneContext
	/// </java-name>
	[global::Android.Runtime.Register ("co/valmelia/sdk/RaveSceneContext", DoNotGenerateAcw=true)]
	public class RaveSceneContext : global::Java.Lang.Object {

		/// <summary>
		/// Managed wrapper over the Java class co/valmelia/sdk/RaveSceneContext. The Java class
		/// already exists, so DoNotGenerateAcw stops a second Java type being made for it. Every
		/// member forwards through JNI, and Java calls managed overrides back through the n_
		/// methods.
		/// </summary>
		static IntPtr completionCallbackDone_jfieldId;
		/// <summary>
		/// Both field IDs start as IntPtr.Zero, and zero is the only sign that a lookup has not
		/// happened yet. That is why the getter and the setter each repeat the check. The IDs are
		/// static, so one lookup serves every instance.
		/// </summary>
		static IntPtr isCanceled_jfieldId;

		// This field is not static in C#
		[global::Android.Runtime.Register ("completionCallbackDone")]
		protected bool CompletionCallbackDone {
			// Reads the Java instance field directly from the object behind Handle. No managed
			// copy exists, so the value always reflects the latest Java-side write and no Java
			// method runs.
			get {
				// The "Z" descriptor is JNI notation for boolean. It must match the Java field's
				// declared type, or the field lookup fails.
				if (completionCallbackDone_jfieldId == IntPtr.Zero)
					completionCallbackDone_jfieldId = JNIEnv.GetFieldID (class_ref, "completionCallbackDone", "Z");
				// The field ID is shared by all instances, but GetBooleanField reads the value
				// stored on this particular Java object.
				return JNIEnv.GetBooleanField (base.Handle, completionCallbackDone_jfieldId);
			}
			// The setter resolves the same cached field ID as the getter, so whichever accessor
			// runs first pays for the lookup.
			set {
				if (completionCallbackDone_jfieldId == IntPtr.Zero)
					completionCallbackDone_jfieldId = JNIEnv.GetFieldID (class_ref, "completionCallbackDone", "Z");
				try {
					// Writes straight into the Java field through JNI. Java code that later reads
					// completionCallbackDone sees the new value, but no Java setter or other logic
					// runs as a result.
					JNIEnv.SetField (base.Handle, completionCallbackDone_jfieldId, value);
				} finally {
				}
			}
		}

		// This field is not static in C#
		[global::Android.Runtime.Register ("isCanceled")]
		protected bool IsCanceled {
			// Follows the same lazy field-ID pattern as CompletionCallbackDone, but for the Java
			// boolean isCanceled. The two IDs are cached independently, so reading one does not
			// resolve the other.
			get {
				if (isCanceled_jfieldId == IntPtr.Zero)
					isCanceled_jfieldId = JNIEnv.GetFieldID (class_ref, "isCanceled", "Z");
				// Each read fetches the live value from the Java object; the value is not
				// remembered between reads.
				return JNIEnv.GetBooleanField (base.Handle, isCanceled_jfieldId);
			}
			// The setter performs its own zero check because it may be the first accessor used on
			// this field.
			set {
				if (isCanceled_jfieldId == IntPtr.Zero)
					isCanceled_jfieldId = JNIEnv.GetFieldID (class_ref, "isCanceled", "Z");
				try {
					// Only the Java object's field changes. No Java method is invoked, so any Java
					// logic that normally accompanies a change to this flag is not triggered from
					// here.
					JNIEnv.SetField (base.Handle, isCanceled_jfieldId, value);
				} finally {
				}
			}
		}
		/// <summary>
		/// Cache for the Java class reference. The new modifier hides the inherited field of the
		/// same name, so this binding keeps its own class cache. The field starts at IntPtr.Zero
		/// and is filled on the first class_ref read.
		/// </summary>
		internal new static IntPtr java_class_handle;
		/// <summary>
		/// Every method ID, field ID and static call in this class is resolved against class_ref,
		/// so the class lookup happens at most once per process.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				// FindClass takes java_class_handle by ref. While the field is zero, it looks the
				// class up and stores the handle there. Later calls return the stored handle
				// without another lookup.
				return JNIEnv.FindClass ("co/valmelia/sdk/RaveSceneContext", ref java_class_handle);
			}
		}

		/// <summary>
		/// This is the Java class whose implementation the non-virtual branches call. Each instance
		/// member compares GetType() with ThresholdType to decide whether that branch is needed.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// ThresholdType is exactly RaveSceneContext. For a plain RaveSceneContext, members call
		/// Java virtually. For a managed subclass, a virtual call would re-enter the managed
		/// override through the n_ callback and recurse, so the Java base method is called
		/// non-virtually instead.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (RaveSceneContext); }
		}

		/// <summary>
		/// The runtime uses this constructor to wrap an existing Java object. The transfer argument
		/// says whether the wrapper takes over the given reference or leaves it with the caller.
		/// </summary>
		protected RaveSceneContext (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Method ID for the Java constructor that takes a Context. It is used only when a plain
		/// RaveSceneContext is built from C#; subclass construction goes through GetType() instead.
		/// </summary>
		static IntPtr id_ctor_Landroid_content_Context_;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/constructor[@name='RaveSceneContext' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[global::Android.Runtime.Register (".ctor", "(Landroid/content/Context;)V", "")]
		public unsafe RaveSceneContext (global::Android.Content.Context context)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The base call passes IntPtr.Zero, so Handle is only non-zero here if the runtime has
			// already bound this object to a Java instance. In that case no second Java object is
			// created and the existing binding is kept.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// The one constructor argument is stored in a stack-allocated JValue. The buffer
				// lives only until this constructor returns, which is enough because the JNI calls
				// below use it synchronously.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (context);
				// A managed subclass has its own Java type, so the Java instance is created from
				// GetType() rather than from class_ref. The signature string picks the
				// Context-taking constructor on that type.
				if (GetType () != typeof (RaveSceneContext)) {
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "(Landroid/content/Context;)V", __args),
							JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, "(Landroid/content/Context;)V", __args);
					// Returning here skips the path below, which would construct a plain
					// co/valmelia/sdk/RaveSceneContext instead of the subclass's peer.
					return;
				}

				// Resolved against class_ref once and then reused by every later plain
				// construction.
				if (id_ctor_Landroid_content_Context_ == IntPtr.Zero)
					id_ctor_Landroid_content_Context_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Landroid/content/Context;)V");
				// Construction happens in two steps. StartCreateInstance allocates the Java object
				// without running its constructor, and SetHandle binds it to this peer with
				// TransferLocalRef, so the peer takes over the local reference. Only then does
				// FinishCreateInstance run the constructor, so any callback from the Java
				// constructor into an n_ method already finds this managed object.
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor_Landroid_content_Context_, __args),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Landroid_content_Context_, __args);
			} finally {
			}
		}

		/// <summary>
		/// Cached delegate for Java-to-managed calls of getContext. It is built on first request
		/// and held in a static field, so it stays alive for as long as Java might call through it.
		/// </summary>
		static Delegate cb_getContext;
#pragma warning disable 0169
		static Delegate GetGetContextHandler ()
		{
			// JNINativeWrapper.CreateDelegate wraps n_GetContext so that a managed exception
			// becomes a Java exception instead of unwinding across JNI. _JniMarshal_PP_L describes
			// the native shape: the JNIEnv pointer, the this reference, and an object-reference
			// return.
			if (cb_getContext == null)
				cb_getContext = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetContext);
			return cb_getContext;
		}

		/// <summary>
		/// Entry point when Java calls getContext on an object whose managed type may override
		/// Context. It dispatches to the managed property, which picks the override if there is
		/// one.
		/// </summary>
		static IntPtr n_GetContext (IntPtr jnienv, IntPtr native__this)
		{
			// GetObject finds or creates the managed peer for the incoming this reference.
			// DoNotTransfer leaves that local reference with the JNI call frame, which owns it.
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle hands Java a fresh local reference to the returned Context, or a
			// null reference if the property returned null.
			return JNIEnv.ToLocalJniHandle (__this.Context);
		}
#pragma warning restore 0169

		/// <summary>
		/// Callback delegate for setContext. It is kept separate from cb_getContext because the two
		/// Java methods have different native shapes: one object argument and no return value.
		/// </summary>
		static Delegate cb_setContext_Landroid_content_Context_;
#pragma warning disable 0169
		static Delegate GetSetContext_Landroid_content_Context_Handler ()
		{
			if (cb_setContext_Landroid_content_Context_ == null)
				cb_setContext_Landroid_content_Context_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetContext_Landroid_content_Context_);
			return cb_setContext_Landroid_content_Context_;
		}

		/// <summary>
		/// Runs when Java calls setContext on a managed-subclass instance. Both the target object
		/// and the argument are wrapped without taking ownership of their references.
		/// </summary>
		static void n_SetContext_Landroid_content_Context_ (IntPtr jnienv, IntPtr native__this, IntPtr native_context)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// A null jobject yields a null managed Context, which is then assigned as-is.
			global::Android.Content.Context context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			// Assigning the virtual Context property means an override in a subclass handles the
			// call, not the base wrapper.
			__this.Context = context;
		}
#pragma warning restore 0169

		/// <summary>
		/// Method IDs for getContext and setContext are cached separately because they are distinct
		/// Java methods with different signatures.
		/// </summary>
		static IntPtr id_getContext;
		static IntPtr id_setContext_Landroid_content_Context_;
		/// <summary>
		/// Every read and write of Context goes through the Java getContext and setContext methods.
		/// No managed field holds the value, so a change made in Java is visible on the next read.
		/// </summary>
		public virtual unsafe global::Android.Content.Context Context {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='getContext' and count(parameter)=0]"
			[Register ("getContext", "()Landroid/content/Context;", "GetGetContextHandler")]
			get {
				// Resolved against class_ref once; only the virtual branch below uses this cached
				// ID.
				if (id_getContext == IntPtr.Zero)
					id_getContext = JNIEnv.GetMethodID (class_ref, "getContext", "()Landroid/content/Context;");
				try {

					// In the subclass branch the method ID is looked up against ThresholdClass on
					// every call rather than taken from the cache. TransferLocalRef lets the
					// returned wrapper own and release the local reference that the call produced.
					if (GetType () == ThresholdType)
						return global::Java.Lang.Object.GetObject<global::Android.Content.Context> (JNIEnv.CallObjectMethod  (Handle, id_getContext), JniHandleOwnership.TransferLocalRef);
					else
						return global::Java.Lang.Object.GetObject<global::Android.Content.Context> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getContext", "()Landroid/content/Context;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='setContext' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
			[Register ("setContext", "(Landroid/content/Context;)V", "GetSetContext_Landroid_content_Context_Handler")]
			set {
				// The setter's ID is resolved independently of the getter's, so setting Context
				// first does not resolve getContext.
				if (id_setContext_Landroid_content_Context_ == IntPtr.Zero)
					id_setContext_Landroid_content_Context_ = JNIEnv.GetMethodID (class_ref, "setContext", "(Landroid/content/Context;)V");
				try {
					// One argument slot holds the new Context. A null value becomes a null jobject
					// on the Java side.
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (value);
					// Uses the same split as the getter: a virtual call for the exact type, and a
					// non-virtual call on the Java base for subclasses, so an override that calls
					// base.Context = x does not loop back into itself.
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_setContext_Landroid_content_Context_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setContext", "(Landroid/content/Context;)V"), __args);
				} finally {
				}
			}
		}

		/// <summary>
		/// Callback delegate for isFinished. Its native shape, _JniMarshal_PP_Z, takes the
		/// environment and this and returns a boolean.
		/// </summary>
		static Delegate cb_isFinished;
#pragma warning disable 0169
		static Delegate GetIsFinishedHandler ()
		{
			if (cb_isFinished == null)
				cb_isFinished = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsFinished);
			return cb_isFinished;
		}

		/// <summary>
		/// Lets a subclass override IsFinished and have Java's isFinished calls answer with the
		/// managed value.
		/// </summary>
		static bool n_IsFinished (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsFinished;
		}
#pragma warning restore 0169

		static IntPtr id_isFinished;
		/// <summary>
		/// Always asks Java. Nothing is cached, so repeated reads can change as the Java state
		/// changes.
		/// </summary>
		public virtual bool IsFinished {
			[Register ("isFinished", "()Z", "GetIsFinishedHandler")]
			get {
				if (id_isFinished == IntPtr.Zero)
					id_isFinished = JNIEnv.GetMethodID (class_ref, "isFinished", "()Z");
				try {

					// CallBooleanMethod yields a C# bool directly, so there is no reference to
					// wrap or release on this path.
					if (GetType () == ThresholdType)
						return JNIEnv.CallBooleanMethod  (Handle, id_isFinished);
					else
						return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "isFinished", "()Z"));
				} finally {
				}
			}
		}

		/// <summary>
		/// Callback delegate for isViewOverlay, built lazily like the others and kept for the life
		/// of the process.
		/// </summary>
		static Delegate cb_isViewOverlay;
#pragma warning disable 0169
		static Delegate GetIsViewOverlayHandler ()
		{
			if (cb_isViewOverlay == null)
				cb_isViewOverlay = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsViewOverlay);
			return cb_isViewOverlay;
		}

		/// <summary>
		/// The managed IsViewOverlay value, including an override's, is returned to Java as its
		/// boolean result.
		/// </summary>
		static bool n_IsViewOverlay (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsViewOverlay;
		}
#pragma warning restore 0169

		static IntPtr id_isViewOverlay;
		/// <summary>
		/// Like IsFinished, the value is fetched from Java on every read; the only state in the
		/// wrapper is the cached method ID.
		/// </summary>
		public virtual bool IsViewOverlay {
			[Register ("isViewOverlay", "()Z", "GetIsViewOverlayHandler")]
			get {
				if (id_isViewOverlay == IntPtr.Zero)
					id_isViewOverlay = JNIEnv.GetMethodID (class_ref, "isViewOverlay", "()Z");
				try {

					if (GetType () == ThresholdType)
						return JNIEnv.CallBooleanMethod  (Handle, id_isViewOverlay);
					else
						return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "isViewOverlay", "()Z"));
				} finally {
				}
			}
		}

		/// <summary>
		/// Callback delegate for getLayoutListener. Its shape, _JniMarshal_PP_L, returns an object
		/// reference to Java.
		/// </summary>
		static Delegate cb_getLayoutListener;
#pragma warning disable 0169
		static Delegate GetGetLayoutListenerHandler ()
		{
			if (cb_getLayoutListener == null)
				cb_getLayoutListener = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetLayoutListener);
			return cb_getLayoutListener;
		}

		/// <summary>
		/// Lets a subclass supply its own layout-change listener when Java asks for one.
		/// </summary>
		static IntPtr n_GetLayoutListener (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Converts the managed listener back to a Java local reference for the caller; a null
			// listener becomes a null reference.
			return JNIEnv.ToLocalJniHandle (__this.LayoutListener);
		}
#pragma warning restore 0169

		static IntPtr id_getLayoutListener;
		/// <summary>
		/// The Java object is exposed as the IOnLayoutChangeListener interface. If that object is
		/// not itself a managed peer, GetObject produces a wrapper that forwards interface calls to
		/// it.
		/// </summary>
		public virtual global::Android.Views.View.IOnLayoutChangeListener LayoutListener {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='getLayoutListener' and count(parameter)=0]"
			[Register ("getLayoutListener", "()Landroid/view/View$OnLayoutChangeListener;", "GetGetLayoutListenerHandler")]
			get {
				if (id_getLayoutListener == IntPtr.Zero)
					id_getLayoutListener = JNIEnv.GetMethodID (class_ref, "getLayoutListener", "()Landroid/view/View$OnLayoutChangeListener;");
				try {

					// TransferLocalRef puts the wrapper in charge of the local reference that the
					// JNI call returned.
					if (GetType () == ThresholdType)
						return global::Java.Lang.Object.GetObject<global::Android.Views.View.IOnLayoutChangeListener> (JNIEnv.CallObjectMethod  (Handle, id_getLayoutListener), JniHandleOwnership.TransferLocalRef);
					else
						return global::Java.Lang.Object.GetObject<global::Android.Views.View.IOnLayoutChangeListener> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getLayoutListener", "()Landroid/view/View$OnLayoutChangeListener;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Method ID for a static Java method. It comes from GetStaticMethodID, because an
		/// instance-method ID cannot be used with CallStaticIntMethod.
		/// </summary>
		static IntPtr id_getSceneFragmentContentViewId;
		/// <summary>
		/// Static property, so there is no instance, no virtual or non-virtual split, and no
		/// callback handler: Java static methods cannot be overridden. Each read calls Java again
		/// and the int is not cached.
		/// </summary>
		public static int SceneFragmentContentViewId {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='getSceneFragmentContentViewId' and count(parameter)=0]"
			[Register ("getSceneFragmentContentViewId", "()I", "")]
			get {
				if (id_getSceneFragmentContentViewId == IntPtr.Zero)
					id_getSceneFragmentContentViewId = JNIEnv.GetStaticMethodID (class_ref, "getSceneFragmentContentViewId", "()I");
				try {
					// Calls the static method on class_ref itself and returns the Java int
					// unchanged as a C# int.
					return JNIEnv.CallStaticIntMethod  (class_ref, id_getSceneFragmentContentViewId);
				} finally {
				}
			}
		}

		/// <summary>
		/// Callback delegate for getView. It lets a subclass override View and have Java's getView
		/// return the managed choice.
		/// </summary>
		static Delegate cb_getView;
#pragma warning disable 0169
		static Delegate GetGetViewHandler ()
		{
			if (cb_getView == null)
				cb_getView = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetView);
			return cb_getView;
		}

		/// <summary>
		/// Returns the managed View property to Java as a local reference; a null view is passed
		/// back as a null reference.
		/// </summary>
		static IntPtr n_GetView (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.View);
		}
#pragma warning restore 0169

		static IntPtr id_getView;
		/// <summary>
		/// Exposes the scene's SceneContextView through the Java getView method. A null Java result
		/// becomes a null managed value.
		/// </summary>
		public virtual global::CO.Valmelia.Sdk.UI.SceneContextView View {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='getView' and count(parameter)=0]"
			[Register ("getView", "()Lco/valmelia/sdk/ui/SceneContextView;", "GetGetViewHandler")]
			get {
				if (id_getView == IntPtr.Zero)
					id_getView = JNIEnv.GetMethodID (class_ref, "getView", "()Lco/valmelia/sdk/ui/SceneContextView;");
				try {

					// Both branches wrap the result with TransferLocalRef, so the new wrapper owns
					// the returned local reference in either case.
					if (GetType () == ThresholdType)
						return global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.UI.SceneContextView> (JNIEnv.CallObjectMethod  (Handle, id_getView), JniHandleOwnership.TransferLocalRef);
					else
						return global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.UI.SceneContextView> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getView", "()Lco/valmelia/sdk/ui/SceneContextView;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Callback delegate for addClickProtectedView. Its native shape, _JniMarshal_PPL_V, takes
		/// one object argument and returns nothing.
		/// </summary>
		static Delegate cb_addClickProtectedView_Landroid_view_View_;
#pragma warning disable 0169
		static Delegate GetAddClickProtectedView_Landroid_view_View_Handler ()
		{
			if (cb_addClickProtectedView_Landroid_view_View_ == null)
				cb_addClickProtectedView_Landroid_view_View_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_AddClickProtectedView_Landroid_view_View_);
			return cb_addClickProtectedView_Landroid_view_View_;
		}

		/// <summary>
		/// Receives a View reference from Java and hands it to the managed method, so an override
		/// sees each view Java registers.
		/// </summary>
		static void n_AddClickProtectedView_Landroid_view_View_ (IntPtr jnienv, IntPtr native__this, IntPtr native_v)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The argument is wrapped without taking ownership, because the local reference
			// belongs to the calling Java frame.
			global::Android.Views.View v = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_v, JniHandleOwnership.DoNotTransfer);
			__this.AddClickProtectedView (v);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for the Java addClickProtectedView(View) method, resolved on the first call
		/// from C#.
		/// </summary>
		static IntPtr id_addClickProtectedView_Landroid_view_View_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='addClickProtectedView' and count(parameter)=1 and parameter[1][@type='android.view.View']]"
		[Register ("addClickProtectedView", "(Landroid/view/View;)V", "GetAddClickProtectedView_Landroid_view_View_Handler")]
		public virtual unsafe void AddClickProtectedView (global::Android.Views.View v)
		{
			if (id_addClickProtectedView_Landroid_view_View_ == IntPtr.Zero)
				id_addClickProtectedView_Landroid_view_View_ = JNIEnv.GetMethodID (class_ref, "addClickProtectedView", "(Landroid/view/View;)V");
			try {
				JValue* __args = stackalloc JValue [1];
				// The view is passed by its Java handle. This method keeps no managed reference of
				// its own to it.
				__args [0] = new JValue (v);
				// The split keeps a subclass's base.AddClickProtectedView call from bouncing back
				// into the override through n_AddClickProtectedView_Landroid_view_View_.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_addClickProtectedView_Landroid_view_View_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "addClickProtectedView", "(Landroid/view/View;)V"), __args);
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for addOnTapListener. _JniMarshal_PPLL_V carries two object arguments:
		/// the action name and the listener.
		/// </summary>
		static Delegate cb_addOnTapListener_Ljava_lang_String_Landroid_view_View_OnClickListener_;
#pragma warning disable 0169
		static Delegate GetAddOnTapListener_Ljava_lang_String_Landroid_view_View_OnClickListener_Handler ()
		{
			if (cb_addOnTapListener_Ljava_lang_String_Landroid_view_View_OnClickListener_ == null)
				cb_addOnTapListener_Ljava_lang_String_Landroid_view_View_OnClickListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_AddOnTapListener_Ljava_lang_String_Landroid_view_View_OnClickListener_);
			return cb_addOnTapListener_Ljava_lang_String_Landroid_view_View_OnClickListener_;
		}

		/// <summary>
		/// Unpacks both Java arguments and forwards them to the managed AddOnTapListener, where an
		/// override can intercept the registration.
		/// </summary>
		static void n_AddOnTapListener_Ljava_lang_String_Landroid_view_View_OnClickListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_actionName, IntPtr native_listener)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// GetString copies the Java string into a new managed string. DoNotTransfer leaves the
			// caller's reference untouched.
			string actionName = JNIEnv.GetString (native_actionName, JniHandleOwnership.DoNotTransfer);
			// The listener is exposed as the IOnClickListener interface. A Java-only
			// implementation is reached through a forwarding wrapper.
			global::Android.Views.View.IOnClickListener listener = global::Java.Lang.Object.GetObject<global::Android.Views.View.IOnClickListener> (native_listener, JniHandleOwnership.DoNotTransfer);
			__this.AddOnTapListener (actionName, listener);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for addOnTapListener with the (String, OnClickListener) signature.
		/// </summary>
		static IntPtr id_addOnTapListener_Ljava_lang_String_Landroid_view_View_OnClickListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='addOnTapListener' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='android.view.View.OnClickListener']]"
		[Register ("addOnTapListener", "(Ljava/lang/String;Landroid/view/View$OnClickListener;)V", "GetAddOnTapListener_Ljava_lang_String_Landroid_view_View_OnClickListener_Handler")]
		public virtual unsafe void AddOnTapListener (string actionName, global::Android.Views.View.IOnClickListener listener)
		{
			if (id_addOnTapListener_Ljava_lang_String_Landroid_view_View_OnClickListener_ == IntPtr.Zero)
				id_addOnTapListener_Ljava_lang_String_Landroid_view_View_OnClickListener_ = JNIEnv.GetMethodID (class_ref, "addOnTapListener", "(Ljava/lang/String;Landroid/view/View$OnClickListener;)V");
			// NewString creates a Java string local reference from actionName; a null string gives
			// a null reference. The reference has to be released explicitly, which the finally
			// block does.
			IntPtr native_actionName = JNIEnv.NewString (actionName);
			try {
				JValue* __args = stackalloc JValue [2];
				// The argument order, name then listener, must match the Java signature, because
				// JNI matches arguments by position only.
				__args [0] = new JValue (native_actionName);
				__args [1] = new JValue (listener);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_addOnTapListener_Ljava_lang_String_Landroid_view_View_OnClickListener_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "addOnTapListener", "(Ljava/lang/String;Landroid/view/View$OnClickListener;)V"), __args);
			} finally {
				// Runs even if the Java call throws, so the string's local reference is always
				// deleted and repeated calls do not pile up local references.
				JNIEnv.DeleteLocalRef (native_actionName);
			}
		}

		/// <summary>
		/// Callback delegate for addProtectedClickListener. It takes one object argument, typed as
		/// the ProtectedClickListener class rather than an interface.
		/// </summary>
		static Delegate cb_addProtectedClickListener_Lco_valmelia_sdk_ui_ProtectedClickListener_;
#pragma warning disable 0169
		static Delegate GetAddProtectedClickListener_Lco_valmelia_sdk_ui_ProtectedClickListener_Handler ()
		{
			if (cb_addProtectedClickListener_Lco_valmelia_sdk_ui_ProtectedClickListener_ == null)
				cb_addProtectedClickListener_Lco_valmelia_sdk_ui_ProtectedClickListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_AddProtectedClickListener_Lco_valmelia_sdk_ui_ProtectedClickListener_);
			return cb_addProtectedClickListener_Lco_valmelia_sdk_ui_ProtectedClickListener_;
		}

		/// <summary>
		/// Forwards Java's addProtectedClickListener call to the managed method so a subclass can
		/// observe or replace the registration.
		/// </summary>
		static void n_AddProtectedClickListener_Lco_valmelia_sdk_ui_ProtectedClickListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_protectedClickListener)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The listener is typed as a class, so GetObject produces a ProtectedClickListener
			// wrapper for the Java reference.
			global::CO.Valmelia.Sdk.UI.ProtectedClickListener protectedClickListener = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.UI.ProtectedClickListener> (native_protectedClickListener, JniHandleOwnership.DoNotTransfer);
			__this.AddProtectedClickListener (protectedClickListener);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for the instance method addProtectedClickListener.
		/// </summary>
		static IntPtr id_addProtectedClickListener_Lco_valmelia_sdk_ui_ProtectedClickListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='addProtectedClickListener' and count(parameter)=1 and parameter[1][@type='co.valmelia.sdk.ui.ProtectedClickListener']]"
		[Register ("addProtectedClickListener", "(Lco/valmelia/sdk/ui/ProtectedClickListener;)V", "GetAddProtectedClickListener_Lco_valmelia_sdk_ui_ProtectedClickListener_Handler")]
		public virtual unsafe void AddProtectedClickListener (global::CO.Valmelia.Sdk.UI.ProtectedClickListener protectedClickListener)
		{
			if (id_addProtectedClickListener_Lco_valmelia_sdk_ui_ProtectedClickListener_ == IntPtr.Zero)
				id_addProtectedClickListener_Lco_valmelia_sdk_ui_ProtectedClickListener_ = JNIEnv.GetMethodID (class_ref, "addProtectedClickListener", "(Lco/valmelia/sdk/ui/ProtectedClickListener;)V");
			try {
				JValue* __args = stackalloc JValue [1];
				// The listener is marshalled by handle into the single argument slot.
				__args [0] = new JValue (protectedClickListener);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_addProtectedClickListener_Lco_valmelia_sdk_ui_ProtectedClickListener_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "addProtectedClickListener", "(Lco/valmelia/sdk/ui/ProtectedClickListener;)V"), __args);
			} finally {
			}
		}

		/// <summary>
		/// Static method, so the Register attribute names no connector and no n_ callback exists.
		/// The ProxyResult event's add accessor calls this method as well as any direct callers.
		/// </summary>
		static IntPtr id_addProxyResultListener_Lco_valmelia_sdk_ui_ProxyResultListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='addProxyResultListener' and count(parameter)=1 and parameter[1][@type='co.valmelia.sdk.ui.ProxyResultListener']]"
		[Register ("addProxyResultListener", "(Lco/valmelia/sdk/ui/ProxyResultListener;)V", "")]
		public static unsafe void AddProxyResultListener (global::CO.Valmelia.Sdk.UI.IProxyResultListener listener)
		{
			// Looked up with GetStaticMethodID on class_ref, because the registration belongs to
			// the Java class and not to an instance.
			if (id_addProxyResultListener_Lco_valmelia_sdk_ui_ProxyResultListener_ == IntPtr.Zero)
				id_addProxyResultListener_Lco_valmelia_sdk_ui_ProxyResultListener_ = JNIEnv.GetStaticMethodID (class_ref, "addProxyResultListener", "(Lco/valmelia/sdk/ui/ProxyResultListener;)V");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (listener);
				// The listener is registered with the Java class as a whole, not with this or any
				// other instance.
				JNIEnv.CallStaticVoidMethod  (class_ref, id_addProxyResultListener_Lco_valmelia_sdk_ui_ProxyResultListener_, __args);
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for allowClicks. Its shape has no arguments and no return value.
		/// </summary>
		static Delegate cb_allowClicks;
#pragma warning disable 0169
		static Delegate GetAllowClicksHandler ()
		{
			if (cb_allowClicks == null)
				cb_allowClicks = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_AllowClicks);
			return cb_allowClicks;
		}

		/// <summary>
		/// Lets a subclass override AllowClicks and have Java's allowClicks run the override.
		/// </summary>
		static void n_AllowClicks (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.AllowClicks ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for allowClicks. The C# member is protected, so only subclasses can call or
		/// override it.
		/// </summary>
		static IntPtr id_allowClicks;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='allowClicks' and count(parameter)=0]"
		[Register ("allowClicks", "()V", "GetAllowClicksHandler")]
		protected virtual void AllowClicks ()
		{
			if (id_allowClicks == IntPtr.Zero)
				id_allowClicks = JNIEnv.GetMethodID (class_ref, "allowClicks", "()V");
			try {

				// No arguments are needed, so no JValue buffer is allocated and the ID-only
				// overload of CallVoidMethod is used.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_allowClicks);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "allowClicks", "()V"));
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for the one-argument applyCSS overload. Overloads are told apart by
		/// JNI signature, so each overload has its own delegate and method ID.
		/// </summary>
		static Delegate cb_applyCSS_Landroid_view_View_;
#pragma warning disable 0169
		static Delegate GetApplyCSS_Landroid_view_View_Handler ()
		{
			if (cb_applyCSS_Landroid_view_View_ == null)
				cb_applyCSS_Landroid_view_View_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_ApplyCSS_Landroid_view_View_);
			return cb_applyCSS_Landroid_view_View_;
		}

		/// <summary>
		/// Routes Java's applyCSS(View) to the managed single-argument ApplyCSS, so an override of
		/// that overload alone sees it.
		/// </summary>
		static void n_ApplyCSS_Landroid_view_View_ (IntPtr jnienv, IntPtr native__this, IntPtr native_rootView)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Views.View rootView = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_rootView, JniHandleOwnership.DoNotTransfer);
			__this.ApplyCSS (rootView);
		}
#pragma warning restore 0169

		/// <summary>
		/// ID for applyCSS(View), kept apart from the two-argument overload's ID because the
		/// signatures differ.
		/// </summary>
		static IntPtr id_applyCSS_Landroid_view_View_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='applyCSS' and count(parameter)=1 and parameter[1][@type='android.view.View']]"
		[Register ("applyCSS", "(Landroid/view/View;)V", "GetApplyCSS_Landroid_view_View_Handler")]
		public virtual unsafe void ApplyCSS (global::Android.Views.View rootView)
		{
			if (id_applyCSS_Landroid_view_View_ == IntPtr.Zero)
				id_applyCSS_Landroid_view_View_ = JNIEnv.GetMethodID (class_ref, "applyCSS", "(Landroid/view/View;)V");
			try {
				JValue* __args = stackalloc JValue [1];
				// The root view is passed by handle; a null view becomes a null jobject.
				__args [0] = new JValue (rootView);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_applyCSS_Landroid_view_View_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "applyCSS", "(Landroid/view/View;)V"), __args);
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for the applyCSS overload that also takes a file name. It needs
		/// _JniMarshal_PPLL_V for its two object arguments.
		/// </summary>
		static Delegate cb_applyCSS_Ljava_lang_String_Landroid_view_View_;
#pragma warning disable 0169
		static Delegate GetApplyCSS_Ljava_lang_String_Landroid_view_View_Handler ()
		{
			if (cb_applyCSS_Ljava_lang_String_Landroid_view_View_ == null)
				cb_applyCSS_Ljava_lang_String_Landroid_view_View_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_ApplyCSS_Ljava_lang_String_Landroid_view_View_);
			return cb_applyCSS_Ljava_lang_String_Landroid_view_View_;
		}

		/// <summary>
		/// Converts the Java file-name string and the view, then calls the two-argument managed
		/// overload.
		/// </summary>
		static void n_ApplyCSS_Ljava_lang_String_Landroid_view_View_ (IntPtr jnienv, IntPtr native__this, IntPtr native_cssFileName, IntPtr native_rootView)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The file name is copied into a managed string before the call, so the managed side
			// never holds the Java string reference.
			string cssFileName = JNIEnv.GetString (native_cssFileName, JniHandleOwnership.DoNotTransfer);
			global::Android.Views.View rootView = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_rootView, JniHandleOwnership.DoNotTransfer);
			__this.ApplyCSS (cssFileName, rootView);
		}
#pragma warning restore 0169

		/// <summary>
		/// ID for the (String, View) applyCSS overload.
		/// </summary>
		static IntPtr id_applyCSS_Ljava_lang_String_Landroid_view_View_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='applyCSS' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='android.view.View']]"
		[Register ("applyCSS", "(Ljava/lang/String;Landroid/view/View;)V", "GetApplyCSS_Ljava_lang_String_Landroid_view_View_Handler")]
		public virtual unsafe void ApplyCSS (string cssFileName, global::Android.Views.View rootView)
		{
			if (id_applyCSS_Ljava_lang_String_Landroid_view_View_ == IntPtr.Zero)
				id_applyCSS_Ljava_lang_String_Landroid_view_View_ = JNIEnv.GetMethodID (class_ref, "applyCSS", "(Ljava/lang/String;Landroid/view/View;)V");
			// The Java copy of cssFileName exists only for this call and is deleted in the finally
			// block.
			IntPtr native_cssFileName = JNIEnv.NewString (cssFileName);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_cssFileName);
				// The slot order is string first, then view, matching
				// "(Ljava/lang/String;Landroid/view/View;)V".
				__args [1] = new JValue (rootView);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_applyCSS_Ljava_lang_String_Landroid_view_View_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "applyCSS", "(Ljava/lang/String;Landroid/view/View;)V"), __args);
			} finally {
				// Deletes the temporary Java string whether the call succeeds or throws.
				JNIEnv.DeleteLocalRef (native_cssFileName);
			}
		}

		/// <summary>
		/// Callback delegate for applyNewLayoutListener. _JniMarshal_PPL_Z takes one object
		/// argument and returns a boolean.
		/// </summary>
		static Delegate cb_applyNewLayoutListener_Landroid_view_View_;
#pragma warning disable 0169
		static Delegate GetApplyNewLayoutListener_Landroid_view_View_Handler ()
		{
			if (cb_applyNewLayoutListener_Landroid_view_View_ == null)
				cb_applyNewLayoutListener_Landroid_view_View_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_Z) n_ApplyNewLayoutListener_Landroid_view_View_);
			return cb_applyNewLayoutListener_Landroid_view_View_;
		}

		/// <summary>
		/// Forwards Java's call to the managed method and sends its bool back as Java's return
		/// value.
		/// </summary>
		static bool n_ApplyNewLayoutListener_Landroid_view_View_ (IntPtr jnienv, IntPtr native__this, IntPtr native_v)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Views.View v = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_v, JniHandleOwnership.DoNotTransfer);
			// Whatever the override returns, including false, reaches Java unchanged.
			bool __ret = __this.ApplyNewLayoutListener (v);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// ID for applyNewLayoutListener(View), whose Java return type is boolean.
		/// </summary>
		static IntPtr id_applyNewLayoutListener_Landroid_view_View_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='applyNewLayoutListener' and count(parameter)=1 and parameter[1][@type='android.view.View']]"
		[Register ("applyNewLayoutListener", "(Landroid/view/View;)Z", "GetApplyNewLayoutListener_Landroid_view_View_Handler")]
		public virtual unsafe bool ApplyNewLayoutListener (global::Android.Views.View v)
		{
			if (id_applyNewLayoutListener_Landroid_view_View_ == IntPtr.Zero)
				id_applyNewLayoutListener_Landroid_view_View_ = JNIEnv.GetMethodID (class_ref, "applyNewLayoutListener", "(Landroid/view/View;)Z");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (v);
				// __ret is declared once so both branches feed a single return.
				bool __ret;
				if (GetType () == ThresholdType)
					__ret = JNIEnv.CallBooleanMethod  (Handle, id_applyNewLayoutListener_Landroid_view_View_, __args);
				else
					__ret = JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "applyNewLayoutListener", "(Landroid/view/View;)Z"), __args);
				// The bool comes straight from CallBooleanMethod or CallNonvirtualBooleanMethod,
				// with no conversion step.
				return __ret;
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for callbackSceneComplete. The trailing Z in its name and in
		/// _JniMarshal_PPZ_V marks a boolean argument passed by value.
		/// </summary>
		static Delegate cb_callbackSceneComplete_Z;
#pragma warning disable 0169
		static Delegate GetCallbackSceneComplete_ZHandler ()
		{
			if (cb_callbackSceneComplete_Z == null)
				cb_callbackSceneComplete_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_V) n_CallbackSceneComplete_Z);
			return cb_callbackSceneComplete_Z;
		}

		/// <summary>
		/// canceled arrives as a plain bool, so only the this reference needs wrapping.
		/// </summary>
		static void n_CallbackSceneComplete_Z (IntPtr jnienv, IntPtr native__this, bool canceled)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.CallbackSceneComplete (canceled);
		}
#pragma warning restore 0169

		/// <summary>
		/// ID for the protected callbackSceneComplete(boolean) method.
		/// </summary>
		static IntPtr id_callbackSceneComplete_Z;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='callbackSceneComplete' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("callbackSceneComplete", "(Z)V", "GetCallbackSceneComplete_ZHandler")]
		protected virtual unsafe void CallbackSceneComplete (bool canceled)
		{
			if (id_callbackSceneComplete_Z == IntPtr.Zero)
				id_callbackSceneComplete_Z = JNIEnv.GetMethodID (class_ref, "callbackSceneComplete", "(Z)V");
			try {
				JValue* __args = stackalloc JValue [1];
				// JValue(bool) carries canceled. A value type needs no local-reference cleanup
				// afterwards.
				__args [0] = new JValue (canceled);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_callbackSceneComplete_Z, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "callbackSceneComplete", "(Z)V"), __args);
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for clearFocus, with no arguments and no return value.
		/// </summary>
		static Delegate cb_clearFocus;
#pragma warning disable 0169
		static Delegate GetClearFocusHandler ()
		{
			if (cb_clearFocus == null)
				cb_clearFocus = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_ClearFocus);
			return cb_clearFocus;
		}

		/// <summary>
		/// Lets Java's clearFocus reach a managed override of ClearFocus.
		/// </summary>
		static void n_ClearFocus (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ClearFocus ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for clearFocus, resolved on the first managed call.
		/// </summary>
		static IntPtr id_clearFocus;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='clearFocus' and count(parameter)=0]"
		[Register ("clearFocus", "()V", "GetClearFocusHandler")]
		public virtual void ClearFocus ()
		{
			if (id_clearFocus == IntPtr.Zero)
				id_clearFocus = JNIEnv.GetMethodID (class_ref, "clearFocus", "()V");
			try {

				// A subclass override that calls base.ClearFocus() lands in the non-virtual
				// branch, which runs Java's own clearFocus.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_clearFocus);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "clearFocus", "()V"));
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for clearProtectedClickListeners.
		/// </summary>
		static Delegate cb_clearProtectedClickListeners;
#pragma warning disable 0169
		static Delegate GetClearProtectedClickListenersHandler ()
		{
			if (cb_clearProtectedClickListeners == null)
				cb_clearProtectedClickListeners = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_ClearProtectedClickListeners);
			return cb_clearProtectedClickListeners;
		}

		/// <summary>
		/// Forwards Java's clearProtectedClickListeners to the managed method, so an override sees
		/// the clearing.
		/// </summary>
		static void n_ClearProtectedClickListeners (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ClearProtectedClickListeners ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for clearProtectedClickListeners; the method takes no arguments.
		/// </summary>
		static IntPtr id_clearProtectedClickListeners;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='clearProtectedClickListeners' and count(parameter)=0]"
		[Register ("clearProtectedClickListeners", "()V", "GetClearProtectedClickListenersHandler")]
		public virtual void ClearProtectedClickListeners ()
		{
			if (id_clearProtectedClickListeners == IntPtr.Zero)
				id_clearProtectedClickListeners = JNIEnv.GetMethodID (class_ref, "clearProtectedClickListeners", "()V");
			try {

				// Both branches call the same Java method; they differ only in whether Java may
				// dispatch back to a managed override.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_clearProtectedClickListeners);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "clearProtectedClickListeners", "()V"));
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for closeSoftKeyboard.
		/// </summary>
		static Delegate cb_closeSoftKeyboard;
#pragma warning disable 0169
		static Delegate GetCloseSoftKeyboardHandler ()
		{
			if (cb_closeSoftKeyboard == null)
				cb_closeSoftKeyboard = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_CloseSoftKeyboard);
			return cb_closeSoftKeyboard;
		}

		/// <summary>
		/// Routes Java's closeSoftKeyboard through the managed CloseSoftKeyboard.
		/// </summary>
		static void n_CloseSoftKeyboard (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.CloseSoftKeyboard ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for closeSoftKeyboard.
		/// </summary>
		static IntPtr id_closeSoftKeyboard;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='closeSoftKeyboard' and count(parameter)=0]"
		[Register ("closeSoftKeyboard", "()V", "GetCloseSoftKeyboardHandler")]
		public virtual void CloseSoftKeyboard ()
		{
			if (id_closeSoftKeyboard == IntPtr.Zero)
				id_closeSoftKeyboard = JNIEnv.GetMethodID (class_ref, "closeSoftKeyboard", "()V");
			try {

				// No argument buffer is needed; the call passes only the handle and the method ID.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_closeSoftKeyboard);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "closeSoftKeyboard", "()V"));
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for createDefaultRootView. Its native shape returns an object
		/// reference.
		/// </summary>
		static Delegate cb_createDefaultRootView;
#pragma warning disable 0169
		static Delegate GetCreateDefaultRootViewHandler ()
		{
			if (cb_createDefaultRootView == null)
				cb_createDefaultRootView = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_CreateDefaultRootView);
			return cb_createDefaultRootView;
		}

		/// <summary>
		/// Lets a subclass build the root ViewGroup that Java receives from createDefaultRootView.
		/// </summary>
		static IntPtr n_CreateDefaultRootView (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The override's ViewGroup goes back to Java as a new local reference; a null result
			// becomes a null reference.
			return JNIEnv.ToLocalJniHandle (__this.CreateDefaultRootView ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for createDefaultRootView, whose Java return type is ViewGroup.
		/// </summary>
		static IntPtr id_createDefaultRootView;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='createDefaultRootView' and count(parameter)=0]"
		[Register ("createDefaultRootView", "()Landroid/view/ViewGroup;", "GetCreateDefaultRootViewHandler")]
		public virtual global::Android.Views.ViewGroup CreateDefaultRootView ()
		{
			if (id_createDefaultRootView == IntPtr.Zero)
				id_createDefaultRootView = JNIEnv.GetMethodID (class_ref, "createDefaultRootView", "()Landroid/view/ViewGroup;");
			try {

				// The returned ViewGroup is wrapped with TransferLocalRef, so the wrapper takes
				// over the JNI local reference.
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Android.Views.ViewGroup> (JNIEnv.CallObjectMethod  (Handle, id_createDefaultRootView), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Android.Views.ViewGroup> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "createDefaultRootView", "()Landroid/view/ViewGroup;")), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for disableHwAccel, taking one View argument.
		/// </summary>
		static Delegate cb_disableHwAccel_Landroid_view_View_;
#pragma warning disable 0169
		static Delegate GetDisableHwAccel_Landroid_view_View_Handler ()
		{
			if (cb_disableHwAccel_Landroid_view_View_ == null)
				cb_disableHwAccel_Landroid_view_View_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_DisableHwAccel_Landroid_view_View_);
			return cb_disableHwAccel_Landroid_view_View_;
		}

		/// <summary>
		/// Unwraps the View and forwards it to the managed DisableHwAccel.
		/// </summary>
		static void n_DisableHwAccel_Landroid_view_View_ (IntPtr jnienv, IntPtr native__this, IntPtr native_v)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Views.View v = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_v, JniHandleOwnership.DoNotTransfer);
			__this.DisableHwAccel (v);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for disableHwAccel(View).
		/// </summary>
		static IntPtr id_disableHwAccel_Landroid_view_View_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='disableHwAccel' and count(parameter)=1 and parameter[1][@type='android.view.View']]"
		[Register ("disableHwAccel", "(Landroid/view/View;)V", "GetDisableHwAccel_Landroid_view_View_Handler")]
		public virtual unsafe void DisableHwAccel (global::Android.Views.View v)
		{
			if (id_disableHwAccel_Landroid_view_View_ == IntPtr.Zero)
				id_disableHwAccel_Landroid_view_View_ = JNIEnv.GetMethodID (class_ref, "disableHwAccel", "(Landroid/view/View;)V");
			try {
				JValue* __args = stackalloc JValue [1];
				// The view's handle fills the single argument slot; the call leaves this wrapper
				// holding no reference to it.
				__args [0] = new JValue (v);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_disableHwAccel_Landroid_view_View_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "disableHwAccel", "(Landroid/view/View;)V"), __args);
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for dismissAll.
		/// </summary>
		static Delegate cb_dismissAll;
#pragma warning disable 0169
		static Delegate GetDismissAllHandler ()
		{
			if (cb_dismissAll == null)
				cb_dismissAll = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_DismissAll);
			return cb_dismissAll;
		}

		/// <summary>
		/// Lets Java's dismissAll run a managed override of DismissAll.
		/// </summary>
		static void n_DismissAll (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.DismissAll ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for dismissAll.
		/// </summary>
		static IntPtr id_dismissAll;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='dismissAll' and count(parameter)=0]"
		[Register ("dismissAll", "()V", "GetDismissAllHandler")]
		public virtual void DismissAll ()
		{
			if (id_dismissAll == IntPtr.Zero)
				id_dismissAll = JNIEnv.GetMethodID (class_ref, "dismissAll", "()V");
			try {

				// A virtual call for the exact type; a non-virtual call on the Java base for
				// subclasses.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_dismissAll);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "dismissAll", "()V"));
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for dismissProgressDialog.
		/// </summary>
		static Delegate cb_dismissProgressDialog;
#pragma warning disable 0169
		static Delegate GetDismissProgressDialogHandler ()
		{
			if (cb_dismissProgressDialog == null)
				cb_dismissProgressDialog = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_DismissProgressDialog);
			return cb_dismissProgressDialog;
		}

		/// <summary>
		/// Routes Java's dismissProgressDialog to the managed method.
		/// </summary>
		static void n_DismissProgressDialog (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.DismissProgressDialog ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for dismissProgressDialog.
		/// </summary>
		static IntPtr id_dismissProgressDialog;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='dismissProgressDialog' and count(parameter)=0]"
		[Register ("dismissProgressDialog", "()V", "GetDismissProgressDialogHandler")]
		public virtual void DismissProgressDialog ()
		{
			if (id_dismissProgressDialog == IntPtr.Zero)
				id_dismissProgressDialog = JNIEnv.GetMethodID (class_ref, "dismissProgressDialog", "()V");
			try {

				// Nothing is passed and nothing is returned; the only work is choosing the
				// dispatch branch.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_dismissProgressDialog);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "dismissProgressDialog", "()V"));
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for findViewByXMLId. _JniMarshal_PPL_L takes one object argument and
		/// returns an object reference.
		/// </summary>
		static Delegate cb_findViewByXMLId_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetFindViewByXMLId_Ljava_lang_String_Handler ()
		{
			if (cb_findViewByXMLId_Ljava_lang_String_ == null)
				cb_findViewByXMLId_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_FindViewByXMLId_Ljava_lang_String_);
			return cb_findViewByXMLId_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the XML id to a managed string, asks the managed method for the view, and hands
		/// the result back to Java as a local reference.
		/// </summary>
		static IntPtr n_FindViewByXMLId_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_xmlId)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The id string is copied out of Java before the managed call, so an override receives
			// an ordinary string.
			string xmlId = JNIEnv.GetString (native_xmlId, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.FindViewByXMLId (xmlId));
		}
#pragma warning restore 0169

		/// <summary>
		/// ID for findViewByXMLId(String), which returns a View.
		/// </summary>
		static IntPtr id_findViewByXMLId_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='findViewByXMLId' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("findViewByXMLId", "(Ljava/lang/String;)Landroid/view/View;", "GetFindViewByXMLId_Ljava_lang_String_Handler")]
		public virtual unsafe global::Android.Views.View FindViewByXMLId (string xmlId)
		{
			if (id_findViewByXMLId_Ljava_lang_String_ == IntPtr.Zero)
				id_findViewByXMLId_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "findViewByXMLId", "(Ljava/lang/String;)Landroid/view/View;");
			// Creates the Java string for the lookup key; a null xmlId is passed as a null
			// reference.
			IntPtr native_xmlId = JNIEnv.NewString (xmlId);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_xmlId);
				// The view is stored in __ret before the finally block runs, so deleting the key
				// string cannot affect the returned wrapper.
				global::Android.Views.View __ret;
				if (GetType () == ThresholdType)
					__ret = global::Java.Lang.Object.GetObject<global::Android.Views.View> (JNIEnv.CallObjectMethod  (Handle, id_findViewByXMLId_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
				else
					__ret = global::Java.Lang.Object.GetObject<global::Android.Views.View> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "findViewByXMLId", "(Ljava/lang/String;)Landroid/view/View;"), __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
				// Deletes only the argument's local reference; the returned View's reference is
				// already owned by its wrapper.
				JNIEnv.DeleteLocalRef (native_xmlId);
			}
		}

		/// <summary>
		/// Callback delegate for the no-argument finish. The boolean overload has its own delegate,
		/// cb_finish_Z.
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
		/// Forwards Java's finish() to the managed Finish(), which picks an override if present.
		/// </summary>
		static void n_Finish (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Finish ();
		}
#pragma warning restore 0169

		/// <summary>
		/// ID for finish with signature "()V", separate from the "(Z)V" overload.
		/// </summary>
		static IntPtr id_finish;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='finish' and count(parameter)=0]"
		[Register ("finish", "()V", "GetFinishHandler")]
		public virtual void Finish ()
		{
			if (id_finish == IntPtr.Zero)
				id_finish = JNIEnv.GetMethodID (class_ref, "finish", "()V");
			try {

				// A subclass calling base.Finish() reaches Java's finish through the non-virtual
				// branch.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_finish);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "finish", "()V"));
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for finish(boolean), kept apart from the no-argument overload's
		/// delegate.
		/// </summary>
		static Delegate cb_finish_Z;
#pragma warning disable 0169
		static Delegate GetFinish_ZHandler ()
		{
			if (cb_finish_Z == null)
				cb_finish_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_V) n_Finish_Z);
			return cb_finish_Z;
		}

		/// <summary>
		/// The boolean canceled arrives by value and is passed to Finish(bool) unchanged.
		/// </summary>
		static void n_Finish_Z (IntPtr jnienv, IntPtr native__this, bool canceled)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Finish (canceled);
		}
#pragma warning restore 0169

		/// <summary>
		/// ID for the finish overload that takes a boolean.
		/// </summary>
		static IntPtr id_finish_Z;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='finish' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("finish", "(Z)V", "GetFinish_ZHandler")]
		public virtual unsafe void Finish (bool canceled)
		{
			if (id_finish_Z == IntPtr.Zero)
				id_finish_Z = JNIEnv.GetMethodID (class_ref, "finish", "(Z)V");
			try {
				JValue* __args = stackalloc JValue [1];
				// canceled is the only argument; a bool needs no reference cleanup.
				__args [0] = new JValue (canceled);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_finish_Z, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "finish", "(Z)V"), __args);
			} finally {
			}
		}

		/// <summary>
		/// ID for the static fireProxiedActivityResult. Like every static here, it has no callback
		/// path.
		/// </summary>
		static IntPtr id_fireProxiedActivityResult_IILandroid_content_Intent_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='fireProxiedActivityResult' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='int'] and parameter[3][@type='android.content.Intent']]"
		[Register ("fireProxiedActivityResult", "(IILandroid/content/Intent;)V", "")]
		public static unsafe void FireProxiedActivityResult (int requestCode, int resultCode, global::Android.Content.Intent data)
		{
			if (id_fireProxiedActivityResult_IILandroid_content_Intent_ == IntPtr.Zero)
				id_fireProxiedActivityResult_IILandroid_content_Intent_ = JNIEnv.GetStaticMethodID (class_ref, "fireProxiedActivityResult", "(IILandroid/content/Intent;)V");
			try {
				// Three slots, in the order of "(IILandroid/content/Intent;)V": request code,
				// result code, then the Intent. The two ints would compile in either order, so
				// swapping them would silently pass the wrong values.
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (requestCode);
				__args [1] = new JValue (resultCode);
				// data may be null and is then passed as a null jobject.
				__args [2] = new JValue (data);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_fireProxiedActivityResult_IILandroid_content_Intent_, __args);
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for the protected generateDefaultImageStates, which takes a Button.
		/// </summary>
		static Delegate cb_generateDefaultImageStates_Landroid_widget_Button_;
#pragma warning disable 0169
		static Delegate GetGenerateDefaultImageStates_Landroid_widget_Button_Handler ()
		{
			if (cb_generateDefaultImageStates_Landroid_widget_Button_ == null)
				cb_generateDefaultImageStates_Landroid_widget_Button_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_GenerateDefaultImageStates_Landroid_widget_Button_);
			return cb_generateDefaultImageStates_Landroid_widget_Button_;
		}

		/// <summary>
		/// Wraps the Button reference and calls the managed method, where a subclass override can
		/// take over.
		/// </summary>
		static void n_GenerateDefaultImageStates_Landroid_widget_Button_ (IntPtr jnienv, IntPtr native__this, IntPtr native_button)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Widget.Button button = global::Java.Lang.Object.GetObject<global::Android.Widget.Button> (native_button, JniHandleOwnership.DoNotTransfer);
			__this.GenerateDefaultImageStates (button);
		}
#pragma warning restore 0169

		/// <summary>
		/// ID for generateDefaultImageStates(Button).
		/// </summary>
		static IntPtr id_generateDefaultImageStates_Landroid_widget_Button_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='generateDefaultImageStates' and count(parameter)=1 and parameter[1][@type='android.widget.Button']]"
		[Register ("generateDefaultImageStates", "(Landroid/widget/Button;)V", "GetGenerateDefaultImageStates_Landroid_widget_Button_Handler")]
		protected virtual unsafe void GenerateDefaultImageStates (global::Android.Widget.Button button)
		{
			if (id_generateDefaultImageStates_Landroid_widget_Button_ == IntPtr.Zero)
				id_generateDefaultImageStates_Landroid_widget_Button_ = JNIEnv.GetMethodID (class_ref, "generateDefaultImageStates", "(Landroid/widget/Button;)V");
			try {
				JValue* __args = stackalloc JValue [1];
				// The button's handle fills the single slot.
				__args [0] = new JValue (button);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_generateDefaultImageStates_Landroid_widget_Button_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "generateDefaultImageStates", "(Landroid/widget/Button;)V"), __args);
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for Java's getLocalizedString. On the C# side that method is named
		/// GetLocalizedStringFormatted, so overrides must use that name.
		/// </summary>
		static Delegate cb_getLocalizedString_Ljava_lang_CharSequence_;
#pragma warning disable 0169
		static Delegate GetGetLocalizedString_Ljava_lang_CharSequence_Handler ()
		{
			if (cb_getLocalizedString_Ljava_lang_CharSequence_ == null)
				cb_getLocalizedString_Ljava_lang_CharSequence_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_GetLocalizedString_Ljava_lang_CharSequence_);
			return cb_getLocalizedString_Ljava_lang_CharSequence_;
		}

		/// <summary>
		/// Java calls getLocalizedString, and the managed call goes to GetLocalizedStringFormatted,
		/// because that is the member bound to the Java method.
		/// </summary>
		static IntPtr n_GetLocalizedString_Ljava_lang_CharSequence_ (IntPtr jnienv, IntPtr native__this, IntPtr native_stringKey)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The key arrives as a CharSequence and is exposed through the ICharSequence
			// interface.
			global::Java.Lang.ICharSequence stringKey = global::Java.Lang.Object.GetObject<global::Java.Lang.ICharSequence> (native_stringKey, JniHandleOwnership.DoNotTransfer);
			// CharSequence.ToLocalJniHandle converts the managed result into a Java local
			// reference for the caller.
			return global::Android.Runtime.CharSequence.ToLocalJniHandle (__this.GetLocalizedStringFormatted (stringKey));
		}
#pragma warning restore 0169

		/// <summary>
		/// ID for getLocalizedString, which takes and returns a CharSequence.
		/// </summary>
		static IntPtr id_getLocalizedString_Ljava_lang_CharSequence_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='getLocalizedString' and count(parameter)=1 and parameter[1][@type='java.lang.CharSequence']]"
		[Register ("getLocalizedString", "(Ljava/lang/CharSequence;)Ljava/lang/CharSequence;", "GetGetLocalizedString_Ljava_lang_CharSequence_Handler")]
		public virtual unsafe global::Java.Lang.ICharSequence GetLocalizedStringFormatted (global::Java.Lang.ICharSequence stringKey)
		{
			if (id_getLocalizedString_Ljava_lang_CharSequence_ == IntPtr.Zero)
				id_getLocalizedString_Ljava_lang_CharSequence_ = JNIEnv.GetMethodID (class_ref, "getLocalizedString", "(Ljava/lang/CharSequence;)Ljava/lang/CharSequence;");
			// CharSequence.ToLocalJniHandle is used instead of NewString because the parameter is
			// an ICharSequence. It yields a local reference, which the finally block deletes.
			IntPtr native_stringKey = CharSequence.ToLocalJniHandle (stringKey);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_stringKey);
				// The result is held as a wrapper that owns its own reference, separate from the
				// key reference deleted below.
				global::Java.Lang.ICharSequence __ret;
				if (GetType () == ThresholdType)
					__ret = global::Java.Lang.Object.GetObject<global::Java.Lang.ICharSequence> (JNIEnv.CallObjectMethod  (Handle, id_getLocalizedString_Ljava_lang_CharSequence_, __args), JniHandleOwnership.TransferLocalRef);
				else
					__ret = global::Java.Lang.Object.GetObject<global::Java.Lang.ICharSequence> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getLocalizedString", "(Ljava/lang/CharSequence;)Ljava/lang/CharSequence;"), __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
				// Releases the key's local reference whether or not the lookup throws.
				JNIEnv.DeleteLocalRef (native_stringKey);
			}
		}

		/// <summary>
		/// Convenience overload for plain strings. It wraps stringKey in a Java.Lang.String, calls
		/// GetLocalizedStringFormatted (so any override of that member is used), and converts the
		/// result back with ToString. A null key is passed as null, and a null result yields null
		/// through the ?. operator.
		/// </summary>
		public string GetLocalizedString (string stringKey)
		{
			var javaString = stringKey == null ? null : new Java.Lang.String (stringKey);
			// The result is turned into a managed string here, before the temporary key wrapper is
			// disposed.
			var __ret = GetLocalizedStringFormatted (javaString)?.ToString ();
			// Disposing the temporary Java string now releases its Java object immediately instead
			// of waiting for garbage collection. It is skipped when the key was null, because no
			// wrapper was made.
			if (javaString != null)
				javaString.Dispose ();
			return __ret;
		}

		/// <summary>
		/// Callback delegate for hashTaggedIds, taking one View.
		/// </summary>
		static Delegate cb_hashTaggedIds_Landroid_view_View_;
#pragma warning disable 0169
		static Delegate GetHashTaggedIds_Landroid_view_View_Handler ()
		{
			if (cb_hashTaggedIds_Landroid_view_View_ == null)
				cb_hashTaggedIds_Landroid_view_View_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_HashTaggedIds_Landroid_view_View_);
			return cb_hashTaggedIds_Landroid_view_View_;
		}

		/// <summary>
		/// Forwards Java's hashTaggedIds(View) to the managed method.
		/// </summary>
		static void n_HashTaggedIds_Landroid_view_View_ (IntPtr jnienv, IntPtr native__this, IntPtr native_view)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Views.View view = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_view, JniHandleOwnership.DoNotTransfer);
			__this.HashTaggedIds (view);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for hashTaggedIds.
		/// </summary>
		static IntPtr id_hashTaggedIds_Landroid_view_View_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='hashTaggedIds' and count(parameter)=1 and parameter[1][@type='android.view.View']]"
		[Register ("hashTaggedIds", "(Landroid/view/View;)V", "GetHashTaggedIds_Landroid_view_View_Handler")]
		public virtual unsafe void HashTaggedIds (global::Android.Views.View view)
		{
			if (id_hashTaggedIds_Landroid_view_View_ == IntPtr.Zero)
				id_hashTaggedIds_Landroid_view_View_ = JNIEnv.GetMethodID (class_ref, "hashTaggedIds", "(Landroid/view/View;)V");
			try {
				JValue* __args = stackalloc JValue [1];
				// The view is passed by handle; a null view is sent as a null reference.
				__args [0] = new JValue (view);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_hashTaggedIds_Landroid_view_View_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "hashTaggedIds", "(Landroid/view/View;)V"), __args);
			} finally {
			}
		}

		/// <summary>
		/// ID for the static initialize(Context). Static, so it has no connector and no managed
		/// override.
		/// </summary>
		static IntPtr id_initialize_Landroid_content_Context_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='initialize' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[Register ("initialize", "(Landroid/content/Context;)V", "")]
		public static unsafe void Initialize (global::Android.Content.Context activity)
		{
			// Resolved with GetStaticMethodID, because this method needs no RaveSceneContext
			// instance.
			if (id_initialize_Landroid_content_Context_ == IntPtr.Zero)
				id_initialize_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "initialize", "(Landroid/content/Context;)V");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (activity);
				// The Context, here named activity, is the only argument and is passed by handle.
				JNIEnv.CallStaticVoidMethod  (class_ref, id_initialize_Landroid_content_Context_, __args);
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for loadSceneXML, which takes a file name and a ViewGroup.
		/// </summary>
		static Delegate cb_loadSceneXML_Ljava_lang_String_Landroid_view_ViewGroup_;
#pragma warning disable 0169
		static Delegate GetLoadSceneXML_Ljava_lang_String_Landroid_view_ViewGroup_Handler ()
		{
			if (cb_loadSceneXML_Ljava_lang_String_Landroid_view_ViewGroup_ == null)
				cb_loadSceneXML_Ljava_lang_String_Landroid_view_ViewGroup_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_LoadSceneXML_Ljava_lang_String_Landroid_view_ViewGroup_);
			return cb_loadSceneXML_Ljava_lang_String_Landroid_view_ViewGroup_;
		}

		/// <summary>
		/// Copies the file name, wraps the root ViewGroup, and calls the managed LoadSceneXML so an
		/// override sees both.
		/// </summary>
		static void n_LoadSceneXML_Ljava_lang_String_Landroid_view_ViewGroup_ (IntPtr jnienv, IntPtr native__this, IntPtr native_xmlFileName, IntPtr native_rootView)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string xmlFileName = JNIEnv.GetString (native_xmlFileName, JniHandleOwnership.DoNotTransfer);
			global::Android.Views.ViewGroup rootView = global::Java.Lang.Object.GetObject<global::Android.Views.ViewGroup> (native_rootView, JniHandleOwnership.DoNotTransfer);
			__this.LoadSceneXML (xmlFileName, rootView);
		}
#pragma warning restore 0169

		/// <summary>
		/// ID for loadSceneXML(String, ViewGroup).
		/// </summary>
		static IntPtr id_loadSceneXML_Ljava_lang_String_Landroid_view_ViewGroup_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='loadSceneXML' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='android.view.ViewGroup']]"
		[Register ("loadSceneXML", "(Ljava/lang/String;Landroid/view/ViewGroup;)V", "GetLoadSceneXML_Ljava_lang_String_Landroid_view_ViewGroup_Handler")]
		public virtual unsafe void LoadSceneXML (string xmlFileName, global::Android.Views.ViewGroup rootView)
		{
			if (id_loadSceneXML_Ljava_lang_String_Landroid_view_ViewGroup_ == IntPtr.Zero)
				id_loadSceneXML_Ljava_lang_String_Landroid_view_ViewGroup_ = JNIEnv.GetMethodID (class_ref, "loadSceneXML", "(Ljava/lang/String;Landroid/view/ViewGroup;)V");
			// A temporary Java string is made for xmlFileName and deleted once the call finishes.
			IntPtr native_xmlFileName = JNIEnv.NewString (xmlFileName);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_xmlFileName);
				// The second slot holds the ViewGroup that the scene is loaded into; order must
				// match the Java signature.
				__args [1] = new JValue (rootView);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_loadSceneXML_Ljava_lang_String_Landroid_view_ViewGroup_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "loadSceneXML", "(Ljava/lang/String;Landroid/view/ViewGroup;)V"), __args);
			} finally {
				// Deletes the file-name string's local reference even if loading throws.
				JNIEnv.DeleteLocalRef (native_xmlFileName);
			}
		}

		/// <summary>
		/// Callback delegate for onActivityResult. Its shape, _JniMarshal_PPIIL_V, takes two ints
		/// followed by an Intent.
		/// </summary>
		static Delegate cb_onActivityResult_IILandroid_content_Intent_;
#pragma warning disable 0169
		static Delegate GetOnActivityResult_IILandroid_content_Intent_Handler ()
		{
			if (cb_onActivityResult_IILandroid_content_Intent_ == null)
				cb_onActivityResult_IILandroid_content_Intent_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIIL_V) n_OnActivityResult_IILandroid_content_Intent_);
			return cb_onActivityResult_IILandroid_content_Intent_;
		}

		/// <summary>
		/// The two ints arrive by value; only the Intent needs wrapping.
		/// </summary>
		static void n_OnActivityResult_IILandroid_content_Intent_ (IntPtr jnienv, IntPtr native__this, int requestCode, int resultCode, IntPtr native_data)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// A null Intent from Java becomes a null managed Intent.
			global::Android.Content.Intent data = global::Java.Lang.Object.GetObject<global::Android.Content.Intent> (native_data, JniHandleOwnership.DoNotTransfer);
			__this.OnActivityResult (requestCode, resultCode, data);
		}
#pragma warning restore 0169

		/// <summary>
		/// ID for onActivityResult(int, int, Intent).
		/// </summary>
		static IntPtr id_onActivityResult_IILandroid_content_Intent_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='onActivityResult' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='int'] and parameter[3][@type='android.content.Intent']]"
		[Register ("onActivityResult", "(IILandroid/content/Intent;)V", "GetOnActivityResult_IILandroid_content_Intent_Handler")]
		public virtual unsafe void OnActivityResult (int requestCode, int resultCode, global::Android.Content.Intent data)
		{
			if (id_onActivityResult_IILandroid_content_Intent_ == IntPtr.Zero)
				id_onActivityResult_IILandroid_content_Intent_ = JNIEnv.GetMethodID (class_ref, "onActivityResult", "(IILandroid/content/Intent;)V");
			try {
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (requestCode);
				__args [1] = new JValue (resultCode);
				// The slot order follows "(IILandroid/content/Intent;)V", so the request code and
				// the result code must not be swapped.
				__args [2] = new JValue (data);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_onActivityResult_IILandroid_content_Intent_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onActivityResult", "(IILandroid/content/Intent;)V"), __args);
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for onBackPressed.
		/// </summary>
		static Delegate cb_onBackPressed;
#pragma warning disable 0169
		static Delegate GetOnBackPressedHandler ()
		{
			if (cb_onBackPressed == null)
				cb_onBackPressed = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnBackPressed);
			return cb_onBackPressed;
		}

		/// <summary>
		/// Lets a subclass's OnBackPressed override handle Java's back-press call.
		/// </summary>
		static void n_OnBackPressed (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnBackPressed ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for onBackPressed.
		/// </summary>
		static IntPtr id_onBackPressed;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='onBackPressed' and count(parameter)=0]"
		[Register ("onBackPressed", "()V", "GetOnBackPressedHandler")]
		public virtual void OnBackPressed ()
		{
			if (id_onBackPressed == IntPtr.Zero)
				id_onBackPressed = JNIEnv.GetMethodID (class_ref, "onBackPressed", "()V");
			try {

				// An override can call base.OnBackPressed() to run Java's implementation through
				// the non-virtual branch without re-entering itself.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_onBackPressed);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onBackPressed", "()V"));
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for onDestroy.
		/// </summary>
		static Delegate cb_onDestroy;
#pragma warning disable 0169
		static Delegate GetOnDestroyHandler ()
		{
			if (cb_onDestroy == null)
				cb_onDestroy = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnDestroy);
			return cb_onDestroy;
		}

		/// <summary>
		/// Java's onDestroy reaches a managed override through this method.
		/// </summary>
		static void n_OnDestroy (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnDestroy ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for onDestroy.
		/// </summary>
		static IntPtr id_onDestroy;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='onDestroy' and count(parameter)=0]"
		[Register ("onDestroy", "()V", "GetOnDestroyHandler")]
		public virtual void OnDestroy ()
		{
			if (id_onDestroy == IntPtr.Zero)
				id_onDestroy = JNIEnv.GetMethodID (class_ref, "onDestroy", "()V");
			try {

				// Only the branch choice separates a plain instance from a subclass; both reach
				// the Java onDestroy.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_onDestroy);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onDestroy", "()V"));
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for onPause.
		/// </summary>
		static Delegate cb_onPause;
#pragma warning disable 0169
		static Delegate GetOnPauseHandler ()
		{
			if (cb_onPause == null)
				cb_onPause = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnPause);
			return cb_onPause;
		}

		/// <summary>
		/// Forwards Java's onPause to OnPause, so a subclass's override runs when Java pauses the
		/// scene.
		/// </summary>
		static void n_OnPause (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnPause ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for onPause.
		/// </summary>
		static IntPtr id_onPause;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='onPause' and count(parameter)=0]"
		[Register ("onPause", "()V", "GetOnPauseHandler")]
		public virtual void OnPause ()
		{
			if (id_onPause == IntPtr.Zero)
				id_onPause = JNIEnv.GetMethodID (class_ref, "onPause", "()V");
			try {

				// Non-virtual for subclasses, so base.OnPause() inside an override runs the Java
				// code once rather than recursing through n_OnPause.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_onPause);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onPause", "()V"));
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for onResume.
		/// </summary>
		static Delegate cb_onResume;
#pragma warning disable 0169
		static Delegate GetOnResumeHandler ()
		{
			if (cb_onResume == null)
				cb_onResume = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnResume);
			return cb_onResume;
		}

		/// <summary>
		/// Routes Java's onResume to the managed OnResume.
		/// </summary>
		static void n_OnResume (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnResume ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for onResume.
		/// </summary>
		static IntPtr id_onResume;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='onResume' and count(parameter)=0]"
		[Register ("onResume", "()V", "GetOnResumeHandler")]
		public virtual void OnResume ()
		{
			if (id_onResume == IntPtr.Zero)
				id_onResume = JNIEnv.GetMethodID (class_ref, "onResume", "()V");
			try {

				// Same dispatch split as the other lifecycle members; there are no arguments to
				// marshal.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_onResume);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onResume", "()V"));
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for onStart.
		/// </summary>
		static Delegate cb_onStart;
#pragma warning disable 0169
		static Delegate GetOnStartHandler ()
		{
			if (cb_onStart == null)
				cb_onStart = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnStart);
			return cb_onStart;
		}

		/// <summary>
		/// Lets a managed override of OnStart receive Java's onStart.
		/// </summary>
		static void n_OnStart (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnStart ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for onStart.
		/// </summary>
		static IntPtr id_onStart;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='onStart' and count(parameter)=0]"
		[Register ("onStart", "()V", "GetOnStartHandler")]
		public virtual void OnStart ()
		{
			if (id_onStart == IntPtr.Zero)
				id_onStart = JNIEnv.GetMethodID (class_ref, "onStart", "()V");
			try {

				// The virtual call is used only when the object is exactly RaveSceneContext.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_onStart);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onStart", "()V"));
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for onStop.
		/// </summary>
		static Delegate cb_onStop;
#pragma warning disable 0169
		static Delegate GetOnStopHandler ()
		{
			if (cb_onStop == null)
				cb_onStop = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnStop);
			return cb_onStop;
		}

		/// <summary>
		/// Forwards Java's onStop to OnStop.
		/// </summary>
		static void n_OnStop (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnStop ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for onStop.
		/// </summary>
		static IntPtr id_onStop;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='onStop' and count(parameter)=0]"
		[Register ("onStop", "()V", "GetOnStopHandler")]
		public virtual void OnStop ()
		{
			if (id_onStop == IntPtr.Zero)
				id_onStop = JNIEnv.GetMethodID (class_ref, "onStop", "()V");
			try {

				// Subclasses reach Java's onStop non-virtually, looking the ID up on
				// ThresholdClass each time.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_onStop);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onStop", "()V"));
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for onViewAdded.
		/// </summary>
		static Delegate cb_onViewAdded;
#pragma warning disable 0169
		static Delegate GetOnViewAddedHandler ()
		{
			if (cb_onViewAdded == null)
				cb_onViewAdded = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnViewAdded);
			return cb_onViewAdded;
		}

		/// <summary>
		/// Routes Java's onViewAdded to the managed method, where an override can react.
		/// </summary>
		static void n_OnViewAdded (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnViewAdded ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for onViewAdded.
		/// </summary>
		static IntPtr id_onViewAdded;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='onViewAdded' and count(parameter)=0]"
		[Register ("onViewAdded", "()V", "GetOnViewAddedHandler")]
		public virtual void OnViewAdded ()
		{
			if (id_onViewAdded == IntPtr.Zero)
				id_onViewAdded = JNIEnv.GetMethodID (class_ref, "onViewAdded", "()V");
			try {

				// No arguments; only the this handle and the method ID are passed.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_onViewAdded);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onViewAdded", "()V"));
			} finally {
			}
		}

		/// <summary>
		/// ID for the static removeProxyResultListener. The ProxyResult event's remove accessor
		/// calls it once no handlers are left.
		/// </summary>
		static IntPtr id_removeProxyResultListener_Lco_valmelia_sdk_ui_ProxyResultListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='removeProxyResultListener' and count(parameter)=1 and parameter[1][@type='co.valmelia.sdk.ui.ProxyResultListener']]"
		[Register ("removeProxyResultListener", "(Lco/valmelia/sdk/ui/ProxyResultListener;)V", "")]
		public static unsafe void RemoveProxyResultListener (global::CO.Valmelia.Sdk.UI.IProxyResultListener listener)
		{
			// Looked up as a static method on class_ref, mirroring AddProxyResultListener.
			if (id_removeProxyResultListener_Lco_valmelia_sdk_ui_ProxyResultListener_ == IntPtr.Zero)
				id_removeProxyResultListener_Lco_valmelia_sdk_ui_ProxyResultListener_ = JNIEnv.GetStaticMethodID (class_ref, "removeProxyResultListener", "(Lco/valmelia/sdk/ui/ProxyResultListener;)V");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (listener);
				// The listener must be the same Java object that was added for the Java side to
				// match it; this wrapper only passes the handle along.
				JNIEnv.CallStaticVoidMethod  (class_ref, id_removeProxyResultListener_Lco_valmelia_sdk_ui_ProxyResultListener_, __args);
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for setListener, which takes an IRaveSceneListener.
		/// </summary>
		static Delegate cb_setListener_Lco_valmelia_sdk_ui_RaveSceneListener_;
#pragma warning disable 0169
		static Delegate GetSetListener_Lco_valmelia_sdk_ui_RaveSceneListener_Handler ()
		{
			if (cb_setListener_Lco_valmelia_sdk_ui_RaveSceneListener_ == null)
				cb_setListener_Lco_valmelia_sdk_ui_RaveSceneListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetListener_Lco_valmelia_sdk_ui_RaveSceneListener_);
			return cb_setListener_Lco_valmelia_sdk_ui_RaveSceneListener_;
		}

		/// <summary>
		/// Wraps the Java listener as IRaveSceneListener and calls the managed SetListener.
		/// </summary>
		static void n_SetListener_Lco_valmelia_sdk_ui_RaveSceneListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_listener)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// A Java-only listener object is reached through a forwarding wrapper for the
			// interface.
			global::CO.Valmelia.Sdk.UI.IRaveSceneListener listener = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.UI.IRaveSceneListener> (native_listener, JniHandleOwnership.DoNotTransfer);
			__this.SetListener (listener);
		}
#pragma warning restore 0169

		/// <summary>
		/// ID for setListener(RaveSceneListener).
		/// </summary>
		static IntPtr id_setListener_Lco_valmelia_sdk_ui_RaveSceneListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='setListener' and count(parameter)=1 and parameter[1][@type='co.valmelia.sdk.ui.RaveSceneListener']]"
		[Register ("setListener", "(Lco/valmelia/sdk/ui/RaveSceneListener;)V", "GetSetListener_Lco_valmelia_sdk_ui_RaveSceneListener_Handler")]
		public virtual unsafe void SetListener (global::CO.Valmelia.Sdk.UI.IRaveSceneListener listener)
		{
			if (id_setListener_Lco_valmelia_sdk_ui_RaveSceneListener_ == IntPtr.Zero)
				id_setListener_Lco_valmelia_sdk_ui_RaveSceneListener_ = JNIEnv.GetMethodID (class_ref, "setListener", "(Lco/valmelia/sdk/ui/RaveSceneListener;)V");
			try {
				JValue* __args = stackalloc JValue [1];
				// The listener is passed by handle; null sends a null reference.
				__args [0] = new JValue (listener);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_setListener_Lco_valmelia_sdk_ui_RaveSceneListener_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setListener", "(Lco/valmelia/sdk/ui/RaveSceneListener;)V"), __args);
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for setSceneContextView.
		/// </summary>
		static Delegate cb_setSceneContextView_Lco_valmelia_sdk_ui_SceneContextView_;
#pragma warning disable 0169
		static Delegate GetSetSceneContextView_Lco_valmelia_sdk_ui_SceneContextView_Handler ()
		{
			if (cb_setSceneContextView_Lco_valmelia_sdk_ui_SceneContextView_ == null)
				cb_setSceneContextView_Lco_valmelia_sdk_ui_SceneContextView_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetSceneContextView_Lco_valmelia_sdk_ui_SceneContextView_);
			return cb_setSceneContextView_Lco_valmelia_sdk_ui_SceneContextView_;
		}

		/// <summary>
		/// Wraps the incoming SceneContextView and forwards it to the managed setter method.
		/// </summary>
		static void n_SetSceneContextView_Lco_valmelia_sdk_ui_SceneContextView_ (IntPtr jnienv, IntPtr native__this, IntPtr native_scView)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::CO.Valmelia.Sdk.UI.SceneContextView scView = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.UI.SceneContextView> (native_scView, JniHandleOwnership.DoNotTransfer);
			__this.SetSceneContextView (scView);
		}
#pragma warning restore 0169

		/// <summary>
		/// ID for setSceneContextView.
		/// </summary>
		static IntPtr id_setSceneContextView_Lco_valmelia_sdk_ui_SceneContextView_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='setSceneContextView' and count(parameter)=1 and parameter[1][@type='co.valmelia.sdk.ui.SceneContextView']]"
		[Register ("setSceneContextView", "(Lco/valmelia/sdk/ui/SceneContextView;)V", "GetSetSceneContextView_Lco_valmelia_sdk_ui_SceneContextView_Handler")]
		public virtual unsafe void SetSceneContextView (global::CO.Valmelia.Sdk.UI.SceneContextView scView)
		{
			if (id_setSceneContextView_Lco_valmelia_sdk_ui_SceneContextView_ == IntPtr.Zero)
				id_setSceneContextView_Lco_valmelia_sdk_ui_SceneContextView_ = JNIEnv.GetMethodID (class_ref, "setSceneContextView", "(Lco/valmelia/sdk/ui/SceneContextView;)V");
			try {
				JValue* __args = stackalloc JValue [1];
				// The view is passed by handle. Reading it back later goes through the View
				// property, which calls getView.
				__args [0] = new JValue (scView);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_setSceneContextView_Lco_valmelia_sdk_ui_SceneContextView_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setSceneContextView", "(Lco/valmelia/sdk/ui/SceneContextView;)V"), __args);
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for show.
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
		/// Lets a managed override of Show run when Java calls show.
		/// </summary>
		static void n_Show (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Show ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for show.
		/// </summary>
		static IntPtr id_show;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='show' and count(parameter)=0]"
		[Register ("show", "()V", "GetShowHandler")]
		public virtual void Show ()
		{
			if (id_show == IntPtr.Zero)
				id_show = JNIEnv.GetMethodID (class_ref, "show", "()V");
			try {

				// The exact type calls show virtually; subclasses call the Java base
				// implementation.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_show);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "show", "()V"));
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for showProgressDialog.
		/// </summary>
		static Delegate cb_showProgressDialog;
#pragma warning disable 0169
		static Delegate GetShowProgressDialogHandler ()
		{
			if (cb_showProgressDialog == null)
				cb_showProgressDialog = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_ShowProgressDialog);
			return cb_showProgressDialog;
		}

		/// <summary>
		/// Forwards Java's showProgressDialog to the managed method.
		/// </summary>
		static void n_ShowProgressDialog (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ShowProgressDialog ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for showProgressDialog.
		/// </summary>
		static IntPtr id_showProgressDialog;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='showProgressDialog' and count(parameter)=0]"
		[Register ("showProgressDialog", "()V", "GetShowProgressDialogHandler")]
		public virtual void ShowProgressDialog ()
		{
			if (id_showProgressDialog == IntPtr.Zero)
				id_showProgressDialog = JNIEnv.GetMethodID (class_ref, "showProgressDialog", "()V");
			try {

				// The pattern matches DismissProgressDialog; the two methods use separate IDs and
				// delegates.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_showProgressDialog);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "showProgressDialog", "()V"));
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for startActivityForResult. Its shape, _JniMarshal_PPLI_V, takes an
		/// Intent then an int.
		/// </summary>
		static Delegate cb_startActivityForResult_Landroid_content_Intent_I;
#pragma warning disable 0169
		static Delegate GetStartActivityForResult_Landroid_content_Intent_IHandler ()
		{
			if (cb_startActivityForResult_Landroid_content_Intent_I == null)
				cb_startActivityForResult_Landroid_content_Intent_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLI_V) n_StartActivityForResult_Landroid_content_Intent_I);
			return cb_startActivityForResult_Landroid_content_Intent_I;
		}

		/// <summary>
		/// The Intent is wrapped and the int request code is passed through unchanged.
		/// </summary>
		static void n_StartActivityForResult_Landroid_content_Intent_I (IntPtr jnienv, IntPtr native__this, IntPtr native_i, int requestCode)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Intent i = global::Java.Lang.Object.GetObject<global::Android.Content.Intent> (native_i, JniHandleOwnership.DoNotTransfer);
			__this.StartActivityForResult (i, requestCode);
		}
#pragma warning restore 0169

		/// <summary>
		/// ID for startActivityForResult(Intent, int).
		/// </summary>
		static IntPtr id_startActivityForResult_Landroid_content_Intent_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='startActivityForResult' and count(parameter)=2 and parameter[1][@type='android.content.Intent'] and parameter[2][@type='int']]"
		[Register ("startActivityForResult", "(Landroid/content/Intent;I)V", "GetStartActivityForResult_Landroid_content_Intent_IHandler")]
		public virtual unsafe void StartActivityForResult (global::Android.Content.Intent i, int requestCode)
		{
			if (id_startActivityForResult_Landroid_content_Intent_I == IntPtr.Zero)
				id_startActivityForResult_Landroid_content_Intent_I = JNIEnv.GetMethodID (class_ref, "startActivityForResult", "(Landroid/content/Intent;I)V");
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (i);
				// The request code sits in slot 1, after the Intent, as the signature
				// "(Landroid/content/Intent;I)V" requires.
				__args [1] = new JValue (requestCode);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_startActivityForResult_Landroid_content_Intent_I, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "startActivityForResult", "(Landroid/content/Intent;I)V"), __args);
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for startIntentSenderForResult. _JniMarshal_PPLILIII_V lists an
		/// IntentSender, an int, an Intent and three ints, in the order of the Java signature.
		/// </summary>
		static Delegate cb_startIntentSenderForResult_Landroid_content_IntentSender_ILandroid_content_Intent_III;
#pragma warning disable 0169
		static Delegate GetStartIntentSenderForResult_Landroid_content_IntentSender_ILandroid_content_Intent_IIIHandler ()
		{
			if (cb_startIntentSenderForResult_Landroid_content_IntentSender_ILandroid_content_Intent_III == null)
				cb_startIntentSenderForResult_Landroid_content_IntentSender_ILandroid_content_Intent_III = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLILIII_V) n_StartIntentSenderForResult_Landroid_content_IntentSender_ILandroid_content_Intent_III);
			return cb_startIntentSenderForResult_Landroid_content_IntentSender_ILandroid_content_Intent_III;
		}

		/// <summary>
		/// Only intent and fillInIntent are references needing wrapping; the four ints arrive by
		/// value.
		/// </summary>
		static void n_StartIntentSenderForResult_Landroid_content_IntentSender_ILandroid_content_Intent_III (IntPtr jnienv, IntPtr native__this, IntPtr native_intent, int requestCode, IntPtr native_fillInIntent, int flagsMask, int flagsValues, int extraFlags)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.IntentSender intent = global::Java.Lang.Object.GetObject<global::Android.Content.IntentSender> (native_intent, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Intent fillInIntent = global::Java.Lang.Object.GetObject<global::Android.Content.Intent> (native_fillInIntent, JniHandleOwnership.DoNotTransfer);
			__this.StartIntentSenderForResult (intent, requestCode, fillInIntent, flagsMask, flagsValues, extraFlags);
		}
#pragma warning restore 0169

		/// <summary>
		/// ID for the six-argument startIntentSenderForResult.
		/// </summary>
		static IntPtr id_startIntentSenderForResult_Landroid_content_IntentSender_ILandroid_content_Intent_III;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='startIntentSenderForResult' and count(parameter)=6 and parameter[1][@type='android.content.IntentSender'] and parameter[2][@type='int'] and parameter[3][@type='android.content.Intent'] and parameter[4][@type='int'] and parameter[5][@type='int'] and parameter[6][@type='int']]"
		[Register ("startIntentSenderForResult", "(Landroid/content/IntentSender;ILandroid/content/Intent;III)V", "GetStartIntentSenderForResult_Landroid_content_IntentSender_ILandroid_content_Intent_IIIHandler")]
		public virtual unsafe void StartIntentSenderForResult (global::Android.Content.IntentSender intent, int requestCode, global::Android.Content.Intent fillInIntent, int flagsMask, int flagsValues, int extraFlags)
		{
			if (id_startIntentSenderForResult_Landroid_content_IntentSender_ILandroid_content_Intent_III == IntPtr.Zero)
				id_startIntentSenderForResult_Landroid_content_IntentSender_ILandroid_content_Intent_III = JNIEnv.GetMethodID (class_ref, "startIntentSenderForResult", "(Landroid/content/IntentSender;ILandroid/content/Intent;III)V");
			try {
				// Six slots, numbered 0 to 5, in signature order. The three trailing ints share a
				// type, so a swap among them would compile and pass wrong flags.
				JValue* __args = stackalloc JValue [6];
				__args [0] = new JValue (intent);
				__args [1] = new JValue (requestCode);
				__args [2] = new JValue (fillInIntent);
				__args [3] = new JValue (flagsMask);
				__args [4] = new JValue (flagsValues);
				__args [5] = new JValue (extraFlags);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_startIntentSenderForResult_Landroid_content_IntentSender_ILandroid_content_Intent_III, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "startIntentSenderForResult", "(Landroid/content/IntentSender;ILandroid/content/Intent;III)V"), __args);
			} finally {
			}
		}

		/// <summary>
		/// ID for the static, three-argument startProxyActivityForResult. It shares its Java name
		/// with the two-argument instance method below but has a different signature.
		/// </summary>
		static IntPtr id_startProxyActivityForResult_Landroid_content_Context_Landroid_content_Intent_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='startProxyActivityForResult' and count(parameter)=3 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.content.Intent'] and parameter[3][@type='int']]"
		[Register ("startProxyActivityForResult", "(Landroid/content/Context;Landroid/content/Intent;I)V", "")]
		public static unsafe void StartProxyActivityForResult (global::Android.Content.Context context, global::Android.Content.Intent i, int requestCode)
		{
			// Resolved with GetStaticMethodID, because this overload takes the Context explicitly
			// instead of using an instance.
			if (id_startProxyActivityForResult_Landroid_content_Context_Landroid_content_Intent_I == IntPtr.Zero)
				id_startProxyActivityForResult_Landroid_content_Context_Landroid_content_Intent_I = JNIEnv.GetStaticMethodID (class_ref, "startProxyActivityForResult", "(Landroid/content/Context;Landroid/content/Intent;I)V");
			try {
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (context);
				__args [1] = new JValue (i);
				// The request code is the last slot, after the Context and the Intent.
				__args [2] = new JValue (requestCode);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_startProxyActivityForResult_Landroid_content_Context_Landroid_content_Intent_I, __args);
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for the instance overload of startProxyActivityForResult. Only this
		/// overload has one, because the static overload cannot be overridden.
		/// </summary>
		static Delegate cb_startProxyActivityForResult_Landroid_content_Intent_I;
#pragma warning disable 0169
		static Delegate GetStartProxyActivityForResult_Landroid_content_Intent_IHandler ()
		{
			if (cb_startProxyActivityForResult_Landroid_content_Intent_I == null)
				cb_startProxyActivityForResult_Landroid_content_Intent_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLI_V) n_StartProxyActivityForResult_Landroid_content_Intent_I);
			return cb_startProxyActivityForResult_Landroid_content_Intent_I;
		}

		/// <summary>
		/// Wraps the Intent and forwards the request code to the managed instance method.
		/// </summary>
		static void n_StartProxyActivityForResult_Landroid_content_Intent_I (IntPtr jnienv, IntPtr native__this, IntPtr native_i, int requestCode)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Intent i = global::Java.Lang.Object.GetObject<global::Android.Content.Intent> (native_i, JniHandleOwnership.DoNotTransfer);
			__this.StartProxyActivityForResult (i, requestCode);
		}
#pragma warning restore 0169

		/// <summary>
		/// ID for the instance startProxyActivityForResult(Intent, int), distinct from the static
		/// overload's ID.
		/// </summary>
		static IntPtr id_startProxyActivityForResult_Landroid_content_Intent_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='startProxyActivityForResult' and count(parameter)=2 and parameter[1][@type='android.content.Intent'] and parameter[2][@type='int']]"
		[Register ("startProxyActivityForResult", "(Landroid/content/Intent;I)V", "GetStartProxyActivityForResult_Landroid_content_Intent_IHandler")]
		public virtual unsafe void StartProxyActivityForResult (global::Android.Content.Intent i, int requestCode)
		{
			if (id_startProxyActivityForResult_Landroid_content_Intent_I == IntPtr.Zero)
				id_startProxyActivityForResult_Landroid_content_Intent_I = JNIEnv.GetMethodID (class_ref, "startProxyActivityForResult", "(Landroid/content/Intent;I)V");
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (i);
				// The Intent goes in slot 0 and the request code in slot 1.
				__args [1] = new JValue (requestCode);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_startProxyActivityForResult_Landroid_content_Intent_I, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "startProxyActivityForResult", "(Landroid/content/Intent;I)V"), __args);
			} finally {
			}
		}

		/// <summary>
		/// ID for the static seven-argument startProxyIntentSenderForResult, which takes a Context
		/// first and then the same six arguments as the instance StartIntentSenderForResult.
		/// </summary>
		static IntPtr id_startProxyIntentSenderForResult_Landroid_content_Context_Landroid_content_IntentSender_ILandroid_content_Intent_III;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='startProxyIntentSenderForResult' and count(parameter)=7 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.content.IntentSender'] and parameter[3][@type='int'] and parameter[4][@type='android.content.Intent'] and parameter[5][@type='int'] and parameter[6][@type='int'] and parameter[7][@type='int']]"
		[Register ("startProxyIntentSenderForResult", "(Landroid/content/Context;Landroid/content/IntentSender;ILandroid/content/Intent;III)V", "")]
		public static unsafe void StartProxyIntentSenderForResult (global::Android.Content.Context context, global::Android.Content.IntentSender intentSender, int requestCode, global::Android.Content.Intent fillInIntent, int flagsMask, int flagsValues, int extraFlags)
		{
			if (id_startProxyIntentSenderForResult_Landroid_content_Context_Landroid_content_IntentSender_ILandroid_content_Intent_III == IntPtr.Zero)
				id_startProxyIntentSenderForResult_Landroid_content_Context_Landroid_content_IntentSender_ILandroid_content_Intent_III = JNIEnv.GetStaticMethodID (class_ref, "startProxyIntentSenderForResult", "(Landroid/content/Context;Landroid/content/IntentSender;ILandroid/content/Intent;III)V");
			try {
				// Seven slots: the Context, the IntentSender, the request code, the fill-in
				// Intent, then the three int flag values, in that order.
				JValue* __args = stackalloc JValue [7];
				__args [0] = new JValue (context);
				__args [1] = new JValue (intentSender);
				__args [2] = new JValue (requestCode);
				__args [3] = new JValue (fillInIntent);
				__args [4] = new JValue (flagsMask);
				__args [5] = new JValue (flagsValues);
				__args [6] = new JValue (extraFlags);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_startProxyIntentSenderForResult_Landroid_content_Context_Landroid_content_IntentSender_ILandroid_content_Intent_III, __args);
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for the protected stopClicks.
		/// </summary>
		static Delegate cb_stopClicks;
#pragma warning disable 0169
		static Delegate GetStopClicksHandler ()
		{
			if (cb_stopClicks == null)
				cb_stopClicks = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_StopClicks);
			return cb_stopClicks;
		}

		/// <summary>
		/// Lets a subclass override StopClicks and receive Java's stopClicks calls.
		/// </summary>
		static void n_StopClicks (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.RaveSceneContext __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.RaveSceneContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.StopClicks ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for stopClicks, the counterpart of allowClicks.
		/// </summary>
		static IntPtr id_stopClicks;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk']/class[@name='RaveSceneContext']/method[@name='stopClicks' and count(parameter)=0]"
		[Register ("stopClicks", "()V", "GetStopClicksHandler")]
		protected virtual void StopClicks ()
		{
			if (id_stopClicks == IntPtr.Zero)
				id_stopClicks = JNIEnv.GetMethodID (class_ref, "stopClicks", "()V");
			try {

				// No arguments; the branch choice is the only work before the call.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_stopClicks);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "stopClicks", "()V"));
			} finally {
			}
		}

		/// <summary>
		/// Weak reference to the implementor that backs the ProxyResult event, so the event alone
		/// does not keep that object alive. The field belongs to the instance, while the
		/// registration is static, so each RaveSceneContext that gets a handler registers its own
		/// implementor with the Java class.
		/// </summary>
		WeakReference weak_implementor_AddProxyResultListener;

		/// <summary>
		/// Adapts the static Java listener registration to a C# event. EventHelper creates and
		/// registers an implementor only when no live one is held, and attaches every handler to
		/// that same implementor's Handler delegate.
		/// </summary>
		public event EventHandler<CO.Valmelia.Sdk.UI.ProxyResultEventArgs> ProxyResult {
			add {
				// The factory and AddProxyResultListener are passed as callbacks; EventHelper
				// calls them only when a new implementor is needed.
				global::Java.Interop.EventHelper.AddEventHandler<CO.Valmelia.Sdk.UI.IProxyResultListener, CO.Valmelia.Sdk.UI.IProxyResultListenerImplementor>(
						ref weak_implementor_AddProxyResultListener,
						__CreateIProxyResultListenerImplementor,
						AddProxyResultListener,
						__h => __h.Handler += value);
			}
			// Removing detaches the handler from the implementor. Once __IsEmpty reports that no
			// handlers remain, EventHelper unregisters the implementor through
			// RemoveProxyResultListener and clears the weak reference.
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::CO.Valmelia.Sdk.UI.IProxyResultListener, global::CO.Valmelia.Sdk.UI.IProxyResultListenerImplementor>(
						ref weak_implementor_AddProxyResultListener,
						global::CO.Valmelia.Sdk.UI.IProxyResultListenerImplementor.__IsEmpty,
						v => RemoveProxyResultListener (v),
						__h => __h.Handler -= value);
			}
		}

		/// <summary>
		/// Factory passed to EventHelper. It constructs a new IProxyResultListenerImplementor with
		/// this instance as its constructor argument.
		/// </summary>
		CO.Valmelia.Sdk.UI.IProxyResultListenerImplementor __CreateIProxyResultListenerImplementor ()
		{
			return new CO.Valmelia.Sdk.UI.IProxyResultListenerImplementor (this);
		}

		/// <summary>
		/// Builds an IRaveSceneListenerImplementor in the same way, passing this instance to its
		/// constructor.
		/// </summary>
		CO.Valmelia.Sdk.UI.IRaveSceneListenerImplementor __CreateIRaveSceneListenerImplementor ()
		{
			return new CO.Valmelia.Sdk.UI.IRaveSceneListenerImplementor (this);
		}
	}
}
