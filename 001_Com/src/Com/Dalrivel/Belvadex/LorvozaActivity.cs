/*
 * Wraps the Java activity class com/dalrivel/belvadex/lorvozaActivity so managed code can create
 * it and call its two methods, raveScenesEnabled and setEnableRave. Each managed call finds the
 * Java method ID on first use, keeps it in a static field, and then calls through JNI. In the
 * other direction, the handler delegates named in each Register attribute let Java reach a managed
 * override. The n_ methods they wrap find the managed peer from the JNI handle and call the
 * virtual method on it.
 */
using System;
using Android.Runtime;

namespace Com.Dalrivel.Belvadex {

	/// <summary>
	/// This is the C# peer of the Java activity com/dalrivel/belvadex/lorvozaActivity. It derives
	/// from the support-library FragmentActivity.
	/// </summary>
	[global::Android.Runtime.RegisterAttribute ("com/dalrivel/belvadex/lorvozaActivity", DoNotGenerateAcw=true)]
	public class LorvozaActivity : global::Android.Support.V4.App.FragmentActivity {

		/// <summary>
		/// Starts as zero. FindClass fills it on the first read of class_ref, and later reads reuse
		/// the stored class reference.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/dalrivel/belvadex/lorvozaActivity", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (LorvozaActivity); }
		}

		/// <summary>
		/// Binds this peer to a Java object that already exists, with transfer deciding whether the
		/// peer takes over the reference.
		/// </summary>
		protected LorvozaActivity (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_ctor;
		[global::Android.Runtime.RegisterAttribute (".ctor", "()V", "")]
		public LorvozaActivity () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero Handle means the base constructor already bound a Java object, so creating
			// another one here would leave two objects.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// A managed subclass needs its Java object made from its own Java type, found
				// through GetType, so that Java calls reach its overrides. The cached id_ctor
				// belongs to the base class only.
				if (GetType () != typeof (LorvozaActivity)) {
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		/// <summary>
		/// Built once and handed back on every request, so the runtime registers a single delegate
		/// for the native raveScenesEnabled.
		/// </summary>
		static Delegate cb_raveScenesEnabled;
#pragma warning disable 0169
		static Delegate GetRaveScenesEnabledHandler ()
		{
			if (cb_raveScenesEnabled == null)
				cb_raveScenesEnabled = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_RaveScenesEnabled);
			return cb_raveScenesEnabled;
		}

		/// <summary>
		/// Java calls this with a borrowed reference, so DoNotTransfer leaves ownership with the
		/// caller. The virtual call then runs any managed override.
		/// </summary>
		static bool n_RaveScenesEnabled (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dalrivel.Belvadex.LorvozaActivity __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.LorvozaActivity> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.RaveScenesEnabled ();
		}
#pragma warning restore 0169

		static IntPtr id_raveScenesEnabled;
		[global::Android.Runtime.Register ("raveScenesEnabled", "()Z", "GetRaveScenesEnabledHandler")]
		public virtual unsafe bool RaveScenesEnabled ()
		{
			if (id_raveScenesEnabled == IntPtr.Zero)
				id_raveScenesEnabled = JNIEnv.GetMethodID (class_ref, "raveScenesEnabled", "()Z");
			// For an object of exactly this type, a virtual Java call is enough. For a subclass, a
			// nonvirtual call runs the Java implementation directly, so a managed override calling
			// base does not re-enter itself through Java. This method ID is looked up again on
			// each call.
			if (GetType () == ThresholdType)
				return JNIEnv.CallBooleanMethod  (Handle, id_raveScenesEnabled);
			else
				return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "raveScenesEnabled", "()Z"));
		}

		static Delegate cb_setEnableRave_Z;
#pragma warning disable 0169
		static Delegate GetSetEnableRave_ZHandler ()
		{
			if (cb_setEnableRave_Z == null)
				cb_setEnableRave_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetEnableRave_Z);
			return cb_setEnableRave_Z;
		}

		static void n_SetEnableRave_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Dalrivel.Belvadex.LorvozaActivity __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.LorvozaActivity> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.SetEnableRave (p0);
		}
#pragma warning restore 0169

		static IntPtr id_setEnableRave_Z;
		[global::Android.Runtime.Register ("setEnableRave", "(Z)V", "GetSetEnableRave_ZHandler")]
		public virtual unsafe void SetEnableRave (bool p0)
		{
			if (id_setEnableRave_Z == IntPtr.Zero)
				id_setEnableRave_Z = JNIEnv.GetMethodID (class_ref, "setEnableRave", "(Z)V");
			// One stack slot holds the single boolean argument that "(Z)V" expects.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_setEnableRave_Z, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setEnableRave", "(Z)V"), __args);
		}

	}
}
