/*
 * Wraps a Java object that implements the pause/resume delegate interface so that C# code can call
 * its two no-argument void methods through JNI. The constructor first checks the handle against
 * the interface class. It then stores a global reference to the object's own runtime class, which
 * is returned as ThresholdClass and used to look up method IDs. The static n_ handlers run the
 * other way: Java calls reach them, they find the managed peer for the Java `this` and forward to
 * the interface method. Dispose releases the stored class reference.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;

using Com.Dalrivel.Belvadex;
using Java.Lang;
using Java.Util;
using Java.IO;


namespace Com.Dalrivel.Belvadex {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.dalrivel.belvadex']/interface[@name='bfgManagerPauseResumeDelegate']"
	[global::Android.Runtime.Register ("com/dalrivel/belvadex/bfgManagerPauseResumeDelegate", DoNotGenerateAcw=true)]
	internal class IBfgManagerPauseResumeDelegateInvoker : global::Java.Lang.Object, IBfgManagerPauseResumeDelegate {

		/// <summary>
		/// Looked up once, when the type is first used; Validate uses it only to test that a handle
		/// implements the interface.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/dalrivel/belvadex/bfgManagerPauseResumeDelegate");

		/// <summary>
		/// Global reference to the wrapped object's concrete class rather than the interface; both
		/// method IDs are resolved against it.
		/// </summary>
		IntPtr class_ref;

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IBfgManagerPauseResumeDelegateInvoker); }
		}

		public static IBfgManagerPauseResumeDelegate GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IBfgManagerPauseResumeDelegate> (handle, transfer);
		}

		/// <summary>
		/// Runs inside the base-constructor argument, so a handle of the wrong type throws
		/// InvalidCastException before the wrapper takes ownership of it.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.dalrivel.belvadex.bfgManagerPauseResumeDelegate"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Zeroing the field after deleting the reference means a second Dispose skips the
			// delete.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IBfgManagerPauseResumeDelegateInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// The local class reference is promoted to a global one so it outlives the current JNI
			// frame, then freed so that local references do not pile up.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

#pragma warning disable 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/interface[@name='bfgManagerPauseResumeDelegate']/method[@name='bfgManagerShouldPauseGame' and count(parameter)=0]"
		static Delegate cb_bfgManagerShouldPauseGame;
#pragma warning restore 0169

		/// <summary>
		/// Built on first request and kept in the static field, so later lookups get the same
		/// delegate.
		/// </summary>
		static Delegate GetBfgManagerShouldPauseGameHandler ()
		{
			if (cb_bfgManagerShouldPauseGame == null)
				cb_bfgManagerShouldPauseGame = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_BfgManagerShouldPauseGame);
			return cb_bfgManagerShouldPauseGame;
		}

		static void n_BfgManagerShouldPauseGame (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer: Java still owns the `this` reference, so the managed lookup must not
			// release it.
			IBfgManagerPauseResumeDelegate __this = global::Java.Lang.Object.GetObject<IBfgManagerPauseResumeDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.BfgManagerShouldPauseGame ();
		}

		/// <summary>
		/// Cached per instance because it is resolved against this instance's class_ref.
		/// </summary>
		IntPtr id_bfgManagerShouldPauseGame;
		public unsafe void BfgManagerShouldPauseGame ()
		{
			if (id_bfgManagerShouldPauseGame == IntPtr.Zero)
				id_bfgManagerShouldPauseGame = JNIEnv.GetMethodID (class_ref, "bfgManagerShouldPauseGame", "()V");
			JNIEnv.CallVoidMethod (Handle, id_bfgManagerShouldPauseGame);
		}

#pragma warning disable 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/interface[@name='bfgManagerPauseResumeDelegate']/method[@name='bfgManagerShouldResumeGame' and count(parameter)=0]"
		static Delegate cb_bfgManagerShouldResumeGame;
#pragma warning restore 0169

		static Delegate GetBfgManagerShouldResumeGameHandler ()
		{
			if (cb_bfgManagerShouldResumeGame == null)
				cb_bfgManagerShouldResumeGame = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_BfgManagerShouldResumeGame);
			return cb_bfgManagerShouldResumeGame;
		}

		static void n_BfgManagerShouldResumeGame (IntPtr jnienv, IntPtr native__this)
		{
			IBfgManagerPauseResumeDelegate __this = global::Java.Lang.Object.GetObject<IBfgManagerPauseResumeDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.BfgManagerShouldResumeGame ();
		}

		IntPtr id_bfgManagerShouldResumeGame;
		public unsafe void BfgManagerShouldResumeGame ()
		{
			if (id_bfgManagerShouldResumeGame == IntPtr.Zero)
				id_bfgManagerShouldResumeGame = JNIEnv.GetMethodID (class_ref, "bfgManagerShouldResumeGame", "()V");
			JNIEnv.CallVoidMethod (Handle, id_bfgManagerShouldResumeGame);
		}

	}
}
