/*
 * Exposes the static user operations of the Java class co/valmelia/sdk/core/RaveUsers to C#
 * through JNI, along with a constructor and the hooks the Java.Lang.Object base needs. Every
 * static method follows the same path: on first use it looks up a jmethodID and caches it in its
 * own static field. It then turns string arguments into Java local references, packs all arguments
 * into a stack-allocated JValue array in signature order, calls the static Java method, and
 * releases the string references in a finally block. All calls share the class reference held in
 * java_class_handle, which class_ref resolves lazily, so no setup call is needed before the first
 * use. Current and GetUserById wrap their Java result as IRaveUser, while the void methods can
 * hand results back only through the listener or observer passed in.
 */
using System;
using Android.Runtime;

namespace CO.Valmelia.Sdk.Core {
	/// <summary>
	/// The Register attribute ties this managed type to the Java class name, and DoNotGenerateAcw
	/// means no Java wrapper class is produced for RaveUsers itself, so the existing Java class is
	/// used directly.
	/// </summary>
	[global::Android.Runtime.Register ("co/valmelia/sdk/core/RaveUsers", DoNotGenerateAcw=true)]
	public class RaveUsers : global::Java.Lang.Object {
		/// <summary>
		/// Holds the cached JNI reference to the Java class, which starts as IntPtr.Zero and is
		/// filled in by FindClass on the first read of class_ref. The new modifier hides the
		/// same-named base member so this type keeps its own class handle.
		/// </summary>
		internal  static new IntPtr java_class_handle;
		internal new static IntPtr class_ref {
			get {
				// FindClass takes the field by ref, so the lookup happens once and later reads
				// return the stored handle.
				return Android.Runtime.JNIEnv.FindClass ("co/valmelia/sdk/core/RaveUsers", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType tell the Java.Lang.Object base which Java class and
		/// managed type this binding level stands for.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (RaveUsers); }
		}

		/// <summary>
		/// Used when an existing Java object is wrapped, where transfer says whether this wrapper
		/// takes over the given reference or leaves it with the caller.
		/// </summary>
		protected RaveUsers (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Caches the method ID of the no-argument Java constructor, which is looked up only on the
		/// first direct construction of a plain RaveUsers.
		/// </summary>
		static IntPtr id_ctor;
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe RaveUsers () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A peer that already has a Java handle needs no new Java object, so construction
			// stops here.
			if (Handle != IntPtr.Zero)
				return;

			// For a managed subclass the Java object is created from the subclass's own Java type,
			// so the Java side matches the derived type rather than a bare RaveUsers. The returned
			// local reference is transferred to this instance.
			if (GetType () != typeof (RaveUsers)) {
				SetHandle (
						Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "()V"),
						JniHandleOwnership.TransferLocalRef);
				// FinishCreateInstance runs the Java constructor on the object allocated above, so
				// it must come after SetHandle has stored that object.
				Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
				return;
			}

			// On the plain RaveUsers path the constructor ID is cached once, then the object is
			// allocated and initialized against class_ref with the ()V signature.
			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
			SetHandle (Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor), JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
		}

		/// <summary>
		/// Each access asks Java for the current user and caches nothing on the C# side. The
		/// returned local reference is handed to the wrapper, and a null Java result comes back as
		/// null.
		/// </summary>
		public static global::CO.Valmelia.Sdk.Core.IRaveUser Current {
			[global::Android.Runtime.Register ("getCurrent", "()Lco/valmelia/sdk/core/RaveUser;", "")]
			get {
				if (id_getCurrent == IntPtr.Zero)
					id_getCurrent = JNIEnv.GetStaticMethodID (class_ref, "getCurrent", "()Lco/valmelia/sdk/core/RaveUser;");
				return global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveUser> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getCurrent), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// This field is declared after the property that reads it, but as a static field it is
		/// zero before any call, so declaration order does not matter.
		/// </summary>
		static IntPtr id_getCurrent;

		/// <summary>
		/// Each method ID field is named after its Java signature so that overloads never share an
		/// ID. Pairing a field with the wrong signature would make GetStaticMethodID fail or bind a
		/// different overload.
		/// </summary>
		static IntPtr id_addCurrentUserObserver_Lco_valmelia_sdk_core_RaveUsersManager_RaveCurrentUserObserver_;
		[global::Android.Runtime.Register ("addCurrentUserObserver", "(Lco/valmelia/sdk/core/RaveUsersManager$RaveCurrentUserObserver;)V", "")]
		public unsafe static void AddCurrentUserObserver (global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveCurrentUserObserver observer)
		{
			if (id_addCurrentUserObserver_Lco_valmelia_sdk_core_RaveUsersManager_RaveCurrentUserObserver_ == IntPtr.Zero)
				id_addCurrentUserObserver_Lco_valmelia_sdk_core_RaveUsersManager_RaveCurrentUserObserver_ = JNIEnv.GetStaticMethodID (class_ref, "addCurrentUserObserver", "(Lco/valmelia/sdk/core/RaveUsersManager$RaveCurrentUserObserver;)V");
			// The array has exactly one slot because the signature takes one object argument, and
			// it lives only for this call.
			JValue* __args = stackalloc JValue [1];
			// The observer crosses to Java as its object reference inside the JValue.
			__args [0] = new JValue (observer);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_addCurrentUserObserver_Lco_valmelia_sdk_core_RaveUsersManager_RaveCurrentUserObserver_, __args);
		}

		static IntPtr id_checkAccountExists_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveAccountExistsListener_;
		[global::Android.Runtime.Register ("checkAccountExists", "(Ljava/lang/String;Lco/valmelia/sdk/core/RaveUsersManager$RaveAccountExistsListener;)V", "")]
		public unsafe static void CheckAccountExists (string email, global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveAccountExistsListener listener)
		{
			if (id_checkAccountExists_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveAccountExistsListener_ == IntPtr.Zero)
				id_checkAccountExists_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveAccountExistsListener_ = JNIEnv.GetStaticMethodID (class_ref, "checkAccountExists", "(Ljava/lang/String;Lco/valmelia/sdk/core/RaveUsersManager$RaveAccountExistsListener;)V");
			// The email is copied into a new Java string whose local reference this method owns
			// until the finally block.
			IntPtr native_email = JNIEnv.NewString (email);
			try {
				JValue* __args = stackalloc JValue [2];
				// Argument order follows the signature, with the string first and the listener
				// second, so swapping them would pass the wrong types to Java.
				__args [0] = new JValue (native_email);
				__args [1] = new JValue (listener);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_checkAccountExists_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveAccountExistsListener_, __args);
			} finally {
				// Deleting in finally releases the local reference even when the Java call throws,
				// so repeated calls do not pile up references.
				JNIEnv.DeleteLocalRef (native_email);
			}
		}

		/// <summary>
		/// This has the same shape and signature as CheckAccountExists and differs only in the Java
		/// method name it binds.
		/// </summary>
		static IntPtr id_checkThirdPartyAccountExists_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveAccountExistsListener_;
		[global::Android.Runtime.Register ("checkThirdPartyAccountExists", "(Ljava/lang/String;Lco/valmelia/sdk/core/RaveUsersManager$RaveAccountExistsListener;)V", "")]
		public unsafe static void CheckThirdPartyAccountExists (string email, global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveAccountExistsListener listener)
		{
			if (id_checkThirdPartyAccountExists_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveAccountExistsListener_ == IntPtr.Zero)
				id_checkThirdPartyAccountExists_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveAccountExistsListener_ = JNIEnv.GetStaticMethodID (class_ref, "checkThirdPartyAccountExists", "(Ljava/lang/String;Lco/valmelia/sdk/core/RaveUsersManager$RaveAccountExistsListener;)V");
			IntPtr native_email = JNIEnv.NewString (email);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_email);
				__args [1] = new JValue (listener);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_checkThirdPartyAccountExists_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveAccountExistsListener_, __args);
			} finally {
				// The string is released here for the same reason as in CheckAccountExists.
				JNIEnv.DeleteLocalRef (native_email);
			}
		}

		/// <summary>
		/// FetchAccessToken takes only a listener, and since it returns void, any token can reach
		/// the caller only through that listener.
		/// </summary>
		static IntPtr id_fetchAccessToken_Lco_valmelia_sdk_core_AccessTokenListener_;
		[global::Android.Runtime.Register ("fetchAccessToken", "(Lco/valmelia/sdk/core/AccessTokenListener;)V", "")]
		public unsafe static void FetchAccessToken (global::CO.Valmelia.Sdk.Core.IAccessTokenListener listener)
		{
			if (id_fetchAccessToken_Lco_valmelia_sdk_core_AccessTokenListener_ == IntPtr.Zero)
				id_fetchAccessToken_Lco_valmelia_sdk_core_AccessTokenListener_ = JNIEnv.GetStaticMethodID (class_ref, "fetchAccessToken", "(Lco/valmelia/sdk/core/AccessTokenListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (listener);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_fetchAccessToken_Lco_valmelia_sdk_core_AccessTokenListener_, __args);
		}

		/// <summary>
		/// FetchIdentities and the method after it share a signature and listener type and differ
		/// only in the Java method they call.
		/// </summary>
		static IntPtr id_fetchIdentities_Lco_valmelia_sdk_core_RaveUsersManager_RaveIdentitiesListener_;
		[global::Android.Runtime.Register ("fetchIdentities", "(Lco/valmelia/sdk/core/RaveUsersManager$RaveIdentitiesListener;)V", "")]
		public unsafe static void FetchIdentities (global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveIdentitiesListener listener)
		{
			if (id_fetchIdentities_Lco_valmelia_sdk_core_RaveUsersManager_RaveIdentitiesListener_ == IntPtr.Zero)
				id_fetchIdentities_Lco_valmelia_sdk_core_RaveUsersManager_RaveIdentitiesListener_ = JNIEnv.GetStaticMethodID (class_ref, "fetchIdentities", "(Lco/valmelia/sdk/core/RaveUsersManager$RaveIdentitiesListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (listener);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_fetchIdentities_Lco_valmelia_sdk_core_RaveUsersManager_RaveIdentitiesListener_, __args);
		}

		/// <summary>
		/// This ID is separate from the FetchIdentities one because GetStaticMethodID binds by
		/// method name as well as signature.
		/// </summary>
		static IntPtr id_fetchIdentitiesForApplication_Lco_valmelia_sdk_core_RaveUsersManager_RaveIdentitiesListener_;
		[global::Android.Runtime.Register ("fetchIdentitiesForApplication", "(Lco/valmelia/sdk/core/RaveUsersManager$RaveIdentitiesListener;)V", "")]
		public unsafe static void FetchIdentitiesForApplication (global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveIdentitiesListener listener)
		{
			if (id_fetchIdentitiesForApplication_Lco_valmelia_sdk_core_RaveUsersManager_RaveIdentitiesListener_ == IntPtr.Zero)
				id_fetchIdentitiesForApplication_Lco_valmelia_sdk_core_RaveUsersManager_RaveIdentitiesListener_ = JNIEnv.GetStaticMethodID (class_ref, "fetchIdentitiesForApplication", "(Lco/valmelia/sdk/core/RaveUsersManager$RaveIdentitiesListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (listener);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_fetchIdentitiesForApplication_Lco_valmelia_sdk_core_RaveUsersManager_RaveIdentitiesListener_, __args);
		}

		/// <summary>
		/// Three FetchRandomUsersForApplication overloads follow, each with its own cached ID, and
		/// this one passes only the listener.
		/// </summary>
		static IntPtr id_fetchRandomUsersForApplication_Lco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_;
		[global::Android.Runtime.Register ("fetchRandomUsersForApplication", "(Lco/valmelia/sdk/core/RaveUsersManager$RaveUsersListener;)V", "")]
		public unsafe static void FetchRandomUsersForApplication (global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveUsersListener listener)
		{
			if (id_fetchRandomUsersForApplication_Lco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_ == IntPtr.Zero)
				id_fetchRandomUsersForApplication_Lco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_ = JNIEnv.GetStaticMethodID (class_ref, "fetchRandomUsersForApplication", "(Lco/valmelia/sdk/core/RaveUsersManager$RaveUsersListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (listener);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_fetchRandomUsersForApplication_Lco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_, __args);
		}

		/// <summary>
		/// The ZI in this signature means a Java boolean followed by an int, so excludeContacts and
		/// limit must keep that position and type.
		/// </summary>
		static IntPtr id_fetchRandomUsersForApplication_Ljava_lang_String_ZILco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_;
		[global::Android.Runtime.Register ("fetchRandomUsersForApplication", "(Ljava/lang/String;ZILco/valmelia/sdk/core/RaveUsersManager$RaveUsersListener;)V", "")]
		public unsafe static void FetchRandomUsersForApplication (string appUuid, bool excludeContacts, int limit, global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveUsersListener listener)
		{
			if (id_fetchRandomUsersForApplication_Ljava_lang_String_ZILco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_ == IntPtr.Zero)
				id_fetchRandomUsersForApplication_Ljava_lang_String_ZILco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_ = JNIEnv.GetStaticMethodID (class_ref, "fetchRandomUsersForApplication", "(Ljava/lang/String;ZILco/valmelia/sdk/core/RaveUsersManager$RaveUsersListener;)V");
			IntPtr native_appUuid = JNIEnv.NewString (appUuid);
			try {
				// For example, FetchRandomUsersForApplication("abc", true, 10, l) puts the Java
				// string for "abc" in slot 0, true in slot 1, 10 in slot 2 and l in slot 3,
				// matching (String, Z, I, listener).
				JValue* __args = stackalloc JValue [4];
				__args [0] = new JValue (native_appUuid);
				__args [1] = new JValue (excludeContacts);
				// limit is passed unchanged as a 32-bit Java int, and no range check happens here.
				__args [2] = new JValue (limit);
				__args [3] = new JValue (listener);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_fetchRandomUsersForApplication_Ljava_lang_String_ZILco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_, __args);
			} finally {
				// Only the string needs releasing, since the boolean and int are plain values held
				// inside the JValue array.
				JNIEnv.DeleteLocalRef (native_appUuid);
			}
		}

		/// <summary>
		/// The middle overload passes the app UUID and the listener, without the flag and limit.
		/// </summary>
		static IntPtr id_fetchRandomUsersForApplication_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_;
		[global::Android.Runtime.Register ("fetchRandomUsersForApplication", "(Ljava/lang/String;Lco/valmelia/sdk/core/RaveUsersManager$RaveUsersListener;)V", "")]
		public unsafe static void FetchRandomUsersForApplication (string appUuid, global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveUsersListener listener)
		{
			if (id_fetchRandomUsersForApplication_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_ == IntPtr.Zero)
				id_fetchRandomUsersForApplication_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_ = JNIEnv.GetStaticMethodID (class_ref, "fetchRandomUsersForApplication", "(Ljava/lang/String;Lco/valmelia/sdk/core/RaveUsersManager$RaveUsersListener;)V");
			IntPtr native_appUuid = JNIEnv.NewString (appUuid);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_appUuid);
				__args [1] = new JValue (listener);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_fetchRandomUsersForApplication_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_appUuid);
			}
		}

		/// <summary>
		/// Apart from Current, GetUserById is the only member here that returns a value to the
		/// caller.
		/// </summary>
		static IntPtr id_getUserById_Ljava_lang_String_;
		[global::Android.Runtime.Register ("getUserById", "(Ljava/lang/String;)Lco/valmelia/sdk/core/RaveUser;", "")]
		public unsafe static global::CO.Valmelia.Sdk.Core.IRaveUser GetUserById (string raveId)
		{
			if (id_getUserById_Ljava_lang_String_ == IntPtr.Zero)
				id_getUserById_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "getUserById", "(Ljava/lang/String;)Lco/valmelia/sdk/core/RaveUser;");
			IntPtr native_raveId = JNIEnv.NewString (raveId);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_raveId);
				// The result is wrapped, with its local reference moved to the wrapper, before the
				// finally block deletes the argument string. The two references are independent.
				global::CO.Valmelia.Sdk.Core.IRaveUser __ret = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveUser> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getUserById_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_raveId);
			}
		}

		/// <summary>
		/// PushCurrent takes only a completion listener, so the user it acts on is chosen entirely
		/// on the Java side.
		/// </summary>
		static IntPtr id_pushCurrent_Lco_valmelia_sdk_RaveCompletionListener_;
		[global::Android.Runtime.Register ("pushCurrent", "(Lco/valmelia/sdk/RaveCompletionListener;)V", "")]
		public unsafe static void PushCurrent (global::CO.Valmelia.Sdk.IRaveCompletionListener listener)
		{
			if (id_pushCurrent_Lco_valmelia_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_pushCurrent_Lco_valmelia_sdk_RaveCompletionListener_ = JNIEnv.GetStaticMethodID (class_ref, "pushCurrent", "(Lco/valmelia/sdk/RaveCompletionListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (listener);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_pushCurrent_Lco_valmelia_sdk_RaveCompletionListener_, __args);
		}

		/// <summary>
		/// uploadSourcePath is converted like any other string, and this method does not check the
		/// path in any way.
		/// </summary>
		static IntPtr id_pushProfilePicture_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_;
		[global::Android.Runtime.Register ("pushProfilePicture", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V", "")]
		public unsafe static void PushProfilePicture (string uploadSourcePath, global::CO.Valmelia.Sdk.IRaveCompletionListener listener)
		{
			if (id_pushProfilePicture_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_pushProfilePicture_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ = JNIEnv.GetStaticMethodID (class_ref, "pushProfilePicture", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V");
			IntPtr native_uploadSourcePath = JNIEnv.NewString (uploadSourcePath);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_uploadSourcePath);
				__args [1] = new JValue (listener);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_pushProfilePicture_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_uploadSourcePath);
			}
		}

		/// <summary>
		/// changes is a bound class rather than an interface and goes to Java as its object
		/// reference.
		/// </summary>
		static IntPtr id_pushUserChanges_Lco_valmelia_sdk_core_RaveUsersManager_RaveUserChanges_Lco_valmelia_sdk_RaveCompletionListener_;
		[global::Android.Runtime.Register ("pushUserChanges", "(Lco/valmelia/sdk/core/RaveUsersManager$RaveUserChanges;Lco/valmelia/sdk/RaveCompletionListener;)V", "")]
		public unsafe static void PushUserChanges (global::CO.Valmelia.Sdk.Core.RaveUsersManagerRaveUserChanges changes, global::CO.Valmelia.Sdk.IRaveCompletionListener listener)
		{
			if (id_pushUserChanges_Lco_valmelia_sdk_core_RaveUsersManager_RaveUserChanges_Lco_valmelia_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_pushUserChanges_Lco_valmelia_sdk_core_RaveUsersManager_RaveUserChanges_Lco_valmelia_sdk_RaveCompletionListener_ = JNIEnv.GetStaticMethodID (class_ref, "pushUserChanges", "(Lco/valmelia/sdk/core/RaveUsersManager$RaveUserChanges;Lco/valmelia/sdk/RaveCompletionListener;)V");
			JValue* __args = stackalloc JValue [2];
			// The order of changes then listener must match the pushUserChanges signature.
			__args [0] = new JValue (changes);
			__args [1] = new JValue (listener);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_pushUserChanges_Lco_valmelia_sdk_core_RaveUsersManager_RaveUserChanges_Lco_valmelia_sdk_RaveCompletionListener_, __args);
		}

		/// <summary>
		/// This is the counterpart of AddCurrentUserObserver and is built the same way, with a
		/// single object argument.
		/// </summary>
		static IntPtr id_removeCurrentUserObserver_Lco_valmelia_sdk_core_RaveUsersManager_RaveCurrentUserObserver_;
		[global::Android.Runtime.Register ("removeCurrentUserObserver", "(Lco/valmelia/sdk/core/RaveUsersManager$RaveCurrentUserObserver;)V", "")]
		public unsafe static void RemoveCurrentUserObserver (global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveCurrentUserObserver observer)
		{
			if (id_removeCurrentUserObserver_Lco_valmelia_sdk_core_RaveUsersManager_RaveCurrentUserObserver_ == IntPtr.Zero)
				id_removeCurrentUserObserver_Lco_valmelia_sdk_core_RaveUsersManager_RaveCurrentUserObserver_ = JNIEnv.GetStaticMethodID (class_ref, "removeCurrentUserObserver", "(Lco/valmelia/sdk/core/RaveUsersManager$RaveCurrentUserObserver;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (observer);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_removeCurrentUserObserver_Lco_valmelia_sdk_core_RaveUsersManager_RaveCurrentUserObserver_, __args);
		}

		/// <summary>
		/// Two ReportUser overloads follow, and the second adds a data string between the ID and
		/// the listener.
		/// </summary>
		static IntPtr id_reportUser_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_;
		[global::Android.Runtime.Register ("reportUser", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V", "")]
		public unsafe static void ReportUser (string raveId, global::CO.Valmelia.Sdk.IRaveCompletionListener listener)
		{
			if (id_reportUser_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_reportUser_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ = JNIEnv.GetStaticMethodID (class_ref, "reportUser", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V");
			IntPtr native_raveId = JNIEnv.NewString (raveId);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_raveId);
				__args [1] = new JValue (listener);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_reportUser_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_raveId);
			}
		}

		static IntPtr id_reportUser_Ljava_lang_String_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_;
		[global::Android.Runtime.Register ("reportUser", "(Ljava/lang/String;Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V", "")]
		public unsafe static void ReportUser (string raveId, string data, global::CO.Valmelia.Sdk.IRaveCompletionListener listener)
		{
			if (id_reportUser_Ljava_lang_String_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_reportUser_Ljava_lang_String_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ = JNIEnv.GetStaticMethodID (class_ref, "reportUser", "(Ljava/lang/String;Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V");
			// Both strings are created before the try block, so both are live during the Java call
			// and each is deleted in the finally block.
			IntPtr native_raveId = JNIEnv.NewString (raveId);
			IntPtr native_data = JNIEnv.NewString (data);
			try {
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (native_raveId);
				__args [1] = new JValue (native_data);
				__args [2] = new JValue (listener);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_reportUser_Ljava_lang_String_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_, __args);
			} finally {
				// Each local reference is released on its own, so the order of these two deletions
				// does not matter.
				JNIEnv.DeleteLocalRef (native_raveId);
				JNIEnv.DeleteLocalRef (native_data);
			}
		}

		/// <summary>
		/// UpdateCurrent has the same shape as PushCurrent but binds updateCurrent instead.
		/// </summary>
		static IntPtr id_updateCurrent_Lco_valmelia_sdk_RaveCompletionListener_;
		[global::Android.Runtime.Register ("updateCurrent", "(Lco/valmelia/sdk/RaveCompletionListener;)V", "")]
		public unsafe static void UpdateCurrent (global::CO.Valmelia.Sdk.IRaveCompletionListener listener)
		{
			if (id_updateCurrent_Lco_valmelia_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_updateCurrent_Lco_valmelia_sdk_RaveCompletionListener_ = JNIEnv.GetStaticMethodID (class_ref, "updateCurrent", "(Lco/valmelia/sdk/RaveCompletionListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (listener);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_updateCurrent_Lco_valmelia_sdk_RaveCompletionListener_, __args);
		}

		/// <summary>
		/// UpdateUserById names the user by raveId, unlike UpdateCurrent, and like GetUserById it
		/// turns that ID into a temporary Java string.
		/// </summary>
		static IntPtr id_updateUserById_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_;
		[global::Android.Runtime.Register ("updateUserById", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V", "")]
		public unsafe static void UpdateUserById (string raveId, global::CO.Valmelia.Sdk.IRaveCompletionListener listener)
		{
			if (id_updateUserById_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_updateUserById_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ = JNIEnv.GetStaticMethodID (class_ref, "updateUserById", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V");
			IntPtr native_raveId = JNIEnv.NewString (raveId);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_raveId);
				__args [1] = new JValue (listener);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_updateUserById_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_, __args);
			} finally {
				// The ID string is released whether or not the Java call throws.
				JNIEnv.DeleteLocalRef (native_raveId);
			}
		}
	}
}
