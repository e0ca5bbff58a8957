/*
 * Exposes a serializable Java record with three values to .NET: a `Long` id, a string application
 * UUID and a `Long` user id. Each has a Java getter and setter. The three constructors all go
 * through `CreateInstance`. Property getters go through `CallObject` and setters go through
 * `CallVoid`, and both pick between a virtual call and a nonvirtual call by comparing the runtime
 * type with `ThresholdType`. The `n_` static methods are the entry points Java uses to reach
 * property overrides in .NET subclasses. JNI method IDs and callback delegates are cached in
 * static fields on first use.
 */
using System;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.IO;
using Java.Lang;

namespace CO.Valmelia.Sdk.Internal.Dao
{
	[Register("co/valmelia/sdk/internal/dao/UserApplication", DoNotGenerateAcw = true)]
	public class UserApplication : Java.Lang.Object, ISerializable
	{
		/// <summary>
		/// Holds the class reference that `FindClass` resolves through `class_ref`; it is looked up
		/// once and reused.
		/// </summary>
		internal static IntPtr java_class_handle;
		/// <summary>
		/// Constructor IDs, one per Java signature, filled lazily by `CreateInstance` through its
		/// `ref` parameter.
		/// </summary>
		private static IntPtr id_ctor;
		private static IntPtr id_ctor_Ljava_lang_Long_;
		private static IntPtr id_ctor_Ljava_lang_Long_Ljava_lang_String_Ljava_lang_Long_;
		/// <summary>
		/// For each property there is a getter and a setter delegate plus a method ID for each, all
		/// zero or null until first used.
		/// </summary>
		private static System.Delegate cb_getApplicationUuid;
		private static System.Delegate cb_setApplicationUuid_Ljava_lang_String_;
		private static IntPtr id_getApplicationUuid;
		private static IntPtr id_setApplicationUuid_Ljava_lang_String_;
		private static System.Delegate cb_getId;
		private static System.Delegate cb_setId_Ljava_lang_Long_;
		private static IntPtr id_getId;
		private static IntPtr id_setId_Ljava_lang_Long_;
		private static System.Delegate cb_getUserId;
		private static System.Delegate cb_setUserId_Ljava_lang_Long_;
		private static IntPtr id_getUserId;
		private static IntPtr id_setUserId_Ljava_lang_Long_;

		internal static IntPtr class_ref
		{
			get { return JNIEnv.FindClass("co/valmelia/sdk/internal/dao/UserApplication", ref java_class_handle); }
		}

		protected override IntPtr ThresholdClass
		{
			get { return class_ref; }
		}

		protected override System.Type ThresholdType
		{
			get { return typeof(UserApplication); }
		}

		/// <summary>
		/// Wraps an existing Java object; `transfer` decides whether this wrapper owns the
		/// reference.
		/// </summary>
		protected UserApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		[Register(".ctor", "()V", "")]
		public UserApplication() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// If a handle is already set, the Java peer exists and constructing another would
			// create a duplicate object.
			if (Handle != IntPtr.Zero)
				return;
			CreateInstance("()V", ref id_ctor);
		}

		[Register(".ctor", "(Ljava/lang/Long;)V", "")]
		public UserApplication(Long id) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;
			// `JValue` passes the Java handle of `id` to the `(Long)` constructor.
			CreateInstance("(Ljava/lang/Long;)V", ref id_ctor_Ljava_lang_Long_, new JValue(id));
		}

		[Register(".ctor", "(Ljava/lang/Long;Ljava/lang/String;Ljava/lang/Long;)V", "")]
		public UserApplication(Long id, string applicationUuid, Long userId) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;
			// The UUID must become a Java string before the call. Its local reference is deleted
			// in `finally`, whether or not construction succeeds.
			IntPtr native_applicationUuid = JNIEnv.NewString(applicationUuid);
			try
			{
				CreateInstance("(Ljava/lang/Long;Ljava/lang/String;Ljava/lang/Long;)V",
					ref id_ctor_Ljava_lang_Long_Ljava_lang_String_Ljava_lang_Long_,
					new JValue(id), new JValue(native_applicationUuid), new JValue(userId));
			}
			finally
			{
				JNIEnv.DeleteLocalRef(native_applicationUuid);
			}
		}

		/// <summary>
		/// Shared by all three constructors. A .NET subclass is created through its own registered
		/// Java type by signature. An exact `UserApplication` resolves the constructor ID once,
		/// stores it through `ctorId` and reuses it. For example, a first `new UserApplication(id)`
		/// fills `id_ctor_Ljava_lang_Long_`, and later calls skip the lookup.
		/// </summary>
		private void CreateInstance(string signature, ref IntPtr ctorId, params JValue[] args)
		{
			if (GetType() != typeof(UserApplication))
			{
				SetHandle(JNIEnv.StartCreateInstance(GetType(), signature, args), JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance(Handle, signature, args);
				return;
			}
			if (ctorId == IntPtr.Zero)
				ctorId = JNIEnv.GetMethodID(class_ref, "<init>", signature);
			SetHandle(JNIEnv.StartCreateInstance(class_ref, ctorId, args), JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance(Handle, class_ref, ctorId, args);
		}

		/// <summary>
		/// Returns a raw local reference that the caller must consume. Every caller hands it on
		/// with `TransferLocalRef` so that it is released. A subclass instance uses a nonvirtual
		/// call so that `base` calls from overrides reach the Java getter instead of recursing.
		/// </summary>
		private IntPtr CallObject(string name, string signature, ref IntPtr methodId)
		{
			if (methodId == IntPtr.Zero)
				methodId = JNIEnv.GetMethodID(class_ref, name, signature);
			if (GetType() == ThresholdType)
				return JNIEnv.CallObjectMethod(Handle, methodId);
			return JNIEnv.CallNonvirtualObjectMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, name, signature));
		}

		/// <summary>
		/// Same dispatch rule as `CallObject`, for setters that take arguments. The same `args` go
		/// to both the virtual path and the nonvirtual path.
		/// </summary>
		private void CallVoid(string name, string signature, ref IntPtr methodId, params JValue[] args)
		{
			if (methodId == IntPtr.Zero)
				methodId = JNIEnv.GetMethodID(class_ref, name, signature);
			if (GetType() == ThresholdType)
			{
				JNIEnv.CallVoidMethod(Handle, methodId, args);
				return;
			}
			JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, name, signature), args);
		}

		/// <summary>
		/// Connector named in the getter's `Register` attribute; it builds the delegate once.
		/// </summary>
		private static System.Delegate GetGetApplicationUuidHandler()
		{
			if (cb_getApplicationUuid == null)
				cb_getApplicationUuid = JNINativeWrapper.CreateDelegate(new System.Func<IntPtr, IntPtr, IntPtr>(n_GetApplicationUuid));
			return cb_getApplicationUuid;
		}

		/// <summary>
		/// Called from Java. It reads the managed `ApplicationUuid`, so a .NET override runs, and
		/// returns a new Java string reference to the caller.
		/// </summary>
		private static IntPtr n_GetApplicationUuid(IntPtr jnienv, IntPtr native__this)
		{
			return JNIEnv.NewString(GetObject<UserApplication>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).ApplicationUuid);
		}

		private static System.Delegate GetSetApplicationUuid_Ljava_lang_String_Handler()
		{
			if (cb_setApplicationUuid_Ljava_lang_String_ == null)
				cb_setApplicationUuid_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(new System.Action<IntPtr, IntPtr, IntPtr>(n_SetApplicationUuid_Ljava_lang_String_));
			return cb_setApplicationUuid_Ljava_lang_String_;
		}

		/// <summary>
		/// The incoming string is owned by the Java caller, so `DoNotTransfer` copies it without
		/// releasing it.
		/// </summary>
		private static void n_SetApplicationUuid_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_applicationUuid)
		{
			UserApplication self = GetObject<UserApplication>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			self.ApplicationUuid = JNIEnv.GetString(native_applicationUuid, JniHandleOwnership.DoNotTransfer);
		}

		public virtual string ApplicationUuid
		{
			[Register("getApplicationUuid", "()Ljava/lang/String;", "GetGetApplicationUuidHandler")]
			get
			{
				// Converts the Java string returned by `getApplicationUuid` and releases its local
				// reference.
				return JNIEnv.GetString(CallObject("getApplicationUuid", "()Ljava/lang/String;", ref id_getApplicationUuid), JniHandleOwnership.TransferLocalRef);
			}
			[Register("setApplicationUuid", "(Ljava/lang/String;)V", "GetSetApplicationUuid_Ljava_lang_String_Handler")]
			set
			{
				// The Java copy of `value` lives only for the call; the `finally` deletes it even
				// if the setter throws.
				IntPtr native_value = JNIEnv.NewString(value);
				try
				{
					CallVoid("setApplicationUuid", "(Ljava/lang/String;)V", ref id_setApplicationUuid_Ljava_lang_String_, new JValue(native_value));
				}
				finally
				{
					JNIEnv.DeleteLocalRef(native_value);
				}
			}
		}

		private static System.Delegate GetGetIdHandler()
		{
			if (cb_getId == null)
				cb_getId = JNINativeWrapper.CreateDelegate(new System.Func<IntPtr, IntPtr, IntPtr>(n_GetId));
			return cb_getId;
		}

		/// <summary>
		/// Hands the managed `Id` back to Java as a local handle.
		/// </summary>
		private static IntPtr n_GetId(IntPtr jnienv, IntPtr native__this)
		{
			return JNIEnv.ToLocalJniHandle(GetObject<UserApplication>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).Id);
		}

		private static System.Delegate GetSetId_Ljava_lang_Long_Handler()
		{
			if (cb_setId_Ljava_lang_Long_ == null)
				cb_setId_Ljava_lang_Long_ = JNINativeWrapper.CreateDelegate(new System.Action<IntPtr, IntPtr, IntPtr>(n_SetId_Ljava_lang_Long_));
			return cb_setId_Ljava_lang_Long_;
		}

		/// <summary>
		/// The `Long` argument belongs to Java; it is wrapped with `DoNotTransfer` and then passed
		/// through the virtual `Id` setter.
		/// </summary>
		private static void n_SetId_Ljava_lang_Long_(IntPtr jnienv, IntPtr native__this, IntPtr native_id)
		{
			UserApplication self = GetObject<UserApplication>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			self.Id = GetObject<Long>(native_id, JniHandleOwnership.DoNotTransfer);
		}

		public virtual Long Id
		{
			[Register("getId", "()Ljava/lang/Long;", "GetGetIdHandler")]
			get
			{
				// Wraps the returned `Long` reference and takes ownership of it through
				// `TransferLocalRef`.
				return GetObject<Long>(CallObject("getId", "()Ljava/lang/Long;", ref id_getId), JniHandleOwnership.TransferLocalRef);
			}
			[Register("setId", "(Ljava/lang/Long;)V", "GetSetId_Ljava_lang_Long_Handler")]
			set
			{
				// `JValue` passes the handle of `value` straight to `setId`.
				CallVoid("setId", "(Ljava/lang/Long;)V", ref id_setId_Ljava_lang_Long_, new JValue(value));
			}
		}

		private static System.Delegate GetGetUserIdHandler()
		{
			if (cb_getUserId == null)
				cb_getUserId = JNINativeWrapper.CreateDelegate(new System.Func<IntPtr, IntPtr, IntPtr>(n_GetUserId));
			return cb_getUserId;
		}

		/// <summary>
		/// Same return path as `n_GetId`, for `UserId`.
		/// </summary>
		private static IntPtr n_GetUserId(IntPtr jnienv, IntPtr native__this)
		{
			return JNIEnv.ToLocalJniHandle(GetObject<UserApplication>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).UserId);
		}

		private static System.Delegate GetSetUserId_Ljava_lang_Long_Handler()
		{
			if (cb_setUserId_Ljava_lang_Long_ == null)
				cb_setUserId_Ljava_lang_Long_ = JNINativeWrapper.CreateDelegate(new System.Action<IntPtr, IntPtr, IntPtr>(n_SetUserId_Ljava_lang_Long_));
			return cb_setUserId_Ljava_lang_Long_;
		}

		/// <summary>
		/// Same as `n_SetId_Ljava_lang_Long_`, but assigns `UserId`.
		/// </summary>
		private static void n_SetUserId_Ljava_lang_Long_(IntPtr jnienv, IntPtr native__this, IntPtr native_userId)
		{
			UserApplication self = GetObject<UserApplication>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			self.UserId = GetObject<Long>(native_userId, JniHandleOwnership.DoNotTransfer);
		}

		public virtual Long UserId
		{
			[Register("getUserId", "()Ljava/lang/Long;", "GetGetUserIdHandler")]
			get
			{
				// Same ownership handling as the `Id` getter, calling `getUserId` instead.
				return GetObject<Long>(CallObject("getUserId", "()Ljava/lang/Long;", ref id_getUserId), JniHandleOwnership.TransferLocalRef);
			}
			[Register("setUserId", "(Ljava/lang/Long;)V", "GetSetUserId_Ljava_lang_Long_Handler")]
			set
			{
				// Same as the `Id` setter, calling `setUserId`.
				CallVoid("setUserId", "(Ljava/lang/Long;)V", ref id_setUserId_Ljava_lang_Long_, new JValue(value));
			}
		}
	}
}
