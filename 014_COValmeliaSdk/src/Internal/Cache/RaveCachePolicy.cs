/*
 * Exposes a Java class to .NET callers: four lifecycle hooks (`onLogin`, `onLogout`, `onRaveInit`,
 * `resetForNewUser`) and the Java static `TAG` string. Calls from .NET go through `CallVoid` into
 * the Java methods. Calls from Java reach .NET overrides through the `n_` callbacks, whose
 * delegates are handed out by the handler methods named in each `Register` attribute. JNI field
 * IDs, method IDs and callback delegates are kept in static fields. Each is looked up the first
 * time it is needed and reused after that.
 */
using System;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CO.Valmelia.Sdk.Internal.Dao;

namespace CO.Valmelia.Sdk.Internal.Cache

{
	[Register("co/valmelia/sdk/internal/cache/RaveCachePolicy", DoNotGenerateAcw = true)]
	public class RaveCachePolicy : Java.Lang.Object
    {
		/// <summary>
		/// Zero until `EnsureTagField` first resolves the `TAG` field; both the getter and the
		/// setter of `Tag` depend on it being set first.
		/// </summary>
		private static IntPtr TAG_jfieldId;
		/// <summary>
		/// Filled in by `FindClass` through `class_ref`, so the class lookup is paid once and later
		/// reads reuse the stored handle.
		/// </summary>
		internal static IntPtr java_class_handle;
		private static IntPtr id_ctor_Landroid_content_Context_;
		/// <summary>
		/// Each `cb_` delegate pairs with an `id_` method ID; a zero ID or a null delegate means it
		/// has not been created yet.
		/// </summary>
		private static System.Delegate cb_onLogin;
		private static IntPtr id_onLogin;
		private static System.Delegate cb_onLogout;
		private static IntPtr id_onLogout;
		private static System.Delegate cb_onRaveInit;
		private static IntPtr id_onRaveInit;
		private static System.Delegate cb_resetForNewUser;
		private static IntPtr id_resetForNewUser;

		[Register("TAG")]
		public static string Tag
		{
			get
			{
				EnsureTagField();
				// The static field read yields a local reference; `TransferLocalRef` lets
				// `GetString` release it once the text has been copied out.
				return JNIEnv.GetString(JNIEnv.GetStaticObjectField(class_ref, TAG_jfieldId), JniHandleOwnership.TransferLocalRef);
			}
			set
			{
				EnsureTagField();
				// The new Java string is a local reference. The `finally` deletes it even if the
				// field write throws, so repeated sets do not pile up local references.
				IntPtr native_value = JNIEnv.NewString(value);
				try
				{
					JNIEnv.SetStaticField(class_ref, TAG_jfieldId, native_value);
				}
				finally
				{
					JNIEnv.DeleteLocalRef(native_value);
				}
			}
		}

		private static void EnsureTagField()
		{
			if (TAG_jfieldId == IntPtr.Zero)
				TAG_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "TAG", "Ljava/lang/String;");
		}

		internal static IntPtr class_ref
		{
			get { return JNIEnv.FindClass("co/valmelia/sdk/internal/cache/RaveCachePolicy", ref java_class_handle); }
		}

		protected override IntPtr ThresholdClass
		{
			get { return class_ref; }
		}

		protected override System.Type ThresholdType
		{
			get { return typeof(RaveCachePolicy); }
		}

		/// <summary>
		/// Used to wrap a Java object that already exists; `transfer` says whether this wrapper
		/// takes over the reference it is given.
		/// </summary>
		protected RaveCachePolicy(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		[Register(".ctor", "(Landroid/content/Context;)V", "")]
		public RaveCachePolicy(Context context) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means the Java peer already exists, so no second Java object is
			// constructed.
			if (Handle != IntPtr.Zero)
				return;

			const string signature = "(Landroid/content/Context;)V";
			JValue[] args = { new JValue(context) };
			// A .NET subclass has its own registered Java type, so that type is built by
			// signature. Only an exact `RaveCachePolicy` uses the cached constructor ID of this
			// class.
			if (GetType() != typeof(RaveCachePolicy))
			{
				SetHandle(JNIEnv.StartCreateInstance(GetType(), signature, args), JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance(Handle, signature, args);
				return;
			}
			if (id_ctor_Landroid_content_Context_ == IntPtr.Zero)
				id_ctor_Landroid_content_Context_ = JNIEnv.GetMethodID(class_ref, "<init>", signature);
			SetHandle(JNIEnv.StartCreateInstance(class_ref, id_ctor_Landroid_content_Context_, args), JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance(Handle, class_ref, id_ctor_Landroid_content_Context_, args);
		}

		/// <summary>
		/// When the runtime type is exactly `RaveCachePolicy`, the call dispatches virtually. For a
		/// .NET subclass, the Java method of this class is called nonvirtually, so an override that
		/// calls `base.OnLogin()` reaches the Java body instead of looping back into itself. That
		/// path looks up its method ID on every call.
		/// </summary>
		private void CallVoid(string name, ref IntPtr methodId)
		{
			if (methodId == IntPtr.Zero)
				methodId = JNIEnv.GetMethodID(class_ref, name, "()V");
			if (GetType() == ThresholdType)
			{
				JNIEnv.CallVoidMethod(Handle, methodId);
				return;
			}
			JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, name, "()V"));
		}

		/// <summary>
		/// Returns the delegate that Java's `onLogin` binds to; it is built once and then reused.
		/// </summary>
		private static System.Delegate GetOnLoginHandler()
		{
			if (cb_onLogin == null)
				cb_onLogin = JNINativeWrapper.CreateDelegate(new System.Action<IntPtr, IntPtr>(n_OnLogin));
			return cb_onLogin;
		}

		/// <summary>
		/// Called from Java. It finds the managed wrapper for `native__this` without taking
		/// ownership and calls the virtual `OnLogin`, so a .NET override runs.
		/// </summary>
		private static void n_OnLogin(IntPtr jnienv, IntPtr native__this)
		{
			GetObject<RaveCachePolicy>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).OnLogin();
		}

		[Register("onLogin", "()V", "GetOnLoginHandler")]
		public virtual void OnLogin()
		{
			CallVoid("onLogin", ref id_onLogin);
		}

		private static System.Delegate GetOnLogoutHandler()
		{
			if (cb_onLogout == null)
				cb_onLogout = JNINativeWrapper.CreateDelegate(new System.Action<IntPtr, IntPtr>(n_OnLogout));
			return cb_onLogout;
		}

		private static void n_OnLogout(IntPtr jnienv, IntPtr native__this)
		{
			// Same route as `n_OnLogin`, ending in the virtual `OnLogout`.
			GetObject<RaveCachePolicy>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).OnLogout();
		}

		[Register("onLogout", "()V", "GetOnLogoutHandler")]
		public virtual void OnLogout()
		{
			CallVoid("onLogout", ref id_onLogout);
		}

		private static System.Delegate GetOnRaveInitHandler()
		{
			if (cb_onRaveInit == null)
				cb_onRaveInit = JNINativeWrapper.CreateDelegate(new System.Action<IntPtr, IntPtr>(n_OnRaveInit));
			return cb_onRaveInit;
		}

		private static void n_OnRaveInit(IntPtr jnienv, IntPtr native__this)
		{
			// Same route as `n_OnLogin`, ending in the virtual `OnRaveInit`.
			GetObject<RaveCachePolicy>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).OnRaveInit();
		}

		[Register("onRaveInit", "()V", "GetOnRaveInitHandler")]
		public virtual void OnRaveInit()
		{
			CallVoid("onRaveInit", ref id_onRaveInit);
		}

		private static System.Delegate GetResetForNewUserHandler()
		{
			if (cb_resetForNewUser == null)
				cb_resetForNewUser = JNINativeWrapper.CreateDelegate(new System.Action<IntPtr, IntPtr>(n_ResetForNewUser));
			return cb_resetForNewUser;
		}

		private static void n_ResetForNewUser(IntPtr jnienv, IntPtr native__this)
		{
			// Same route as `n_OnLogin`, ending in the virtual `ResetForNewUser`.
			GetObject<RaveCachePolicy>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).ResetForNewUser();
		}

		[Register("resetForNewUser", "()V", "GetResetForNewUserHandler")]
		public virtual void ResetForNewUser()
		{
			CallVoid("resetForNewUser", ref id_resetForNewUser);
		}
	}
}
