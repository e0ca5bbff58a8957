/*
 * Exposes a Java contacts class to C# through JNI, mostly as static methods and properties. Each
 * member looks up the Java class through class_ref and its own method or field ID on first use,
 * and keeps the ID in a static IntPtr field. It then packs its arguments into a stack array of
 * JValue, calls Java, and deletes any local references it made for strings or lists. List results
 * are wrapped in JavaList, and operations that report completion take a listener that is passed to
 * Java by its handle. GetContactByRaveId is the one virtual method, and its registered callback
 * lets Java calls reach a managed subclass override.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace CO.Valmelia.Sdk.Core {
	// Metadata.xml XPath class reference: path="/api/package[@name='co.ravesocial.sdk.core']/class[@name='RaveContacts']"
	[global::Android.Runtime.Register ("co/ravesocial/sdk/core/RaveContacts", DoNotGenerateAcw=true)]
	public class RaveContacts : global::Java.Lang.Object {

		/// <summary>
		/// Holds the JNI field ID of the Java static TAG field. Zero means it has not been looked
		/// up yet, and the Tag getter fills it on first read.
		/// </summary>
		static IntPtr TAG_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='co.ravesocial.sdk.core']/class[@name='RaveContacts']/field[@name='TAG']"
		[Register ("TAG")]
		protected static string Tag {
			get {
				// The field ID is looked up only on the first read. Later reads reuse it but still
				// fetch the field's current value from Java each time.
				if (TAG_jfieldId == IntPtr.Zero)
					TAG_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "TAG", "Ljava/lang/String;");
				// GetStaticObjectField returns a local reference. TransferLocalRef hands it to
				// GetString, which converts it to a managed string and releases the reference, so
				// repeated reads do not pile up local references.
				return JNIEnv.GetString (JNIEnv.GetStaticObjectField  (class_ref, TAG_jfieldId), JniHandleOwnership.TransferLocalRef);
		    }
		}

		/// <summary>
		/// Handle to the Java class, empty until class_ref is first read. After that, every member
		/// of this type shares it for its method and field lookups.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				// FindClass with a ref argument resolves the class by its JNI name only while
				// java_class_handle is zero, and stores the result there. Every later read returns
				// that same handle without another lookup.
				return JNIEnv.FindClass ("co/ravesocial/sdk/core/RaveContacts", ref java_class_handle);
			}
		}

		/// <summary>
		/// Tells the base Java.Lang.Object which Java class this wrapper binds. GetContactByRaveId
		/// uses it as the target of its nonvirtual call when a managed subclass is involved.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Paired with ThresholdClass: GetContactByRaveId compares GetType() against this type to
		/// decide whether the instance is exactly this wrapper or a managed subclass.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (RaveContacts); }
		}

		/// <summary>
		/// Wraps an existing Java object instead of creating one. The transfer value tells the base
		/// class whether it takes over the given reference or must make its own, as when the n_
		/// callback maps a Java this pointer to a managed object.
		/// </summary>
		protected RaveContacts (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Constructor ID for the Java no-argument constructor, looked up only when the exact
		/// wrapper type is instantiated.
		/// </summary>
		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='co.ravesocial.sdk.core']/class[@name='RaveContacts']/constructor[@name='RaveContacts' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public RaveContacts () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// If a Java object is already attached to this managed instance, returning here keeps
			// the constructor from creating a second one.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// For a managed subclass, the Java instance is created from the subclass's own
				// Java peer type, found through GetType(). This lets Java-side calls reach the
				// subclass overrides; using this class's constructor ID would bypass them.
				if (GetType () != typeof (RaveContacts)) {
					SetHandle (
						JNIEnv.StartCreateInstance (GetType (), "()V"),
						JniHandleOwnership.TransferLocalRef);
					// StartCreateInstance only allocates the object. FinishCreateInstance then
					// runs the Java constructor after SetHandle has stored the reference, so the
					// managed object already owns its handle while that constructor executes.
					JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}
				// Only the exact type reaches this point. The constructor ID is looked up once and
				// reused for every later instance.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				// Same two-phase sequence as the subclass branch: allocate, take ownership of the
				// local reference through SetHandle, then invoke <init>.
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		/// <summary>
		/// Static method ID for getAll, zero until the All getter first runs.
		/// </summary>
		static IntPtr id_getAll;
		// Metadata.xml XPath field reference: path="/api/package[@name='co.ravesocial.sdk.core']/class[@name='RaveContacts']/field[@name='ALL']"
		public static unsafe global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Core.IRaveContact> All {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.ravesocial.sdk.core']/class[@name='RaveContacts']/method[@name='getAll' and count(parameter)=0]"
			[Register ("getAll", "()Ljava/util/List;", "")]
			get {
				// Each read makes a fresh call into Java; nothing from a previous read is kept on
				// the managed side.
				if (id_getAll == IntPtr.Zero)
					id_getAll = JNIEnv.GetStaticMethodID (class_ref, "getAll", "()Ljava/util/List;");
				try {
					// The returned java.util.List arrives as a local reference, and
					// TransferLocalRef gives it to the JavaList wrapper. No argument references
					// were created, so there is nothing else to release.
					return global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Core.IRaveContact>.FromJniHandle (JNIEnv.CallStaticObjectMethod  (class_ref, id_getAll), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Method ID for getAllUsingThisApplication, filled on the first read of
		/// AllUsingThisApplication.
		/// </summary>
		static IntPtr id_getAllUsingThisApplication;
		// Metadata.xml XPath field reference: path="/api/package[@name='co.ravesocial.sdk.core']/class[@name='RaveContacts']/field[@name='ALL_USING_THIS_APPLICATION']"
		public static unsafe global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Core.IRaveContact> AllUsingThisApplication {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.ravesocial.sdk.core']/class[@name='RaveContacts']/method[@name='getAllUsingThisApplication' and count(parameter)=0]"
			[Register ("getAllUsingThisApplication", "()Ljava/util/List;", "")]
			get {
				// Same lookup-then-call pattern as All, aimed at a different static Java method.
				if (id_getAllUsingThisApplication == IntPtr.Zero)
					id_getAllUsingThisApplication = JNIEnv.GetStaticMethodID (class_ref, "getAllUsingThisApplication", "()Ljava/util/List;");
				try {
					return global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Core.IRaveContact>.FromJniHandle (JNIEnv.CallStaticObjectMethod  (class_ref, id_getAllUsingThisApplication), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Method ID for getFacebook, filled on the first read of the Facebook property.
		/// </summary>
		static IntPtr id_getFacebook;
		// Metadata.xml XPath field reference: path="/api/package[@name='co.ravesocial.sdk.core']/class[@name='RaveContacts']/field[@name='FACEBOOK']"
		public static unsafe global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Core.IRaveContact> Facebook {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.ravesocial.sdk.core']/class[@name='RaveContacts']/method[@name='getFacebook' and count(parameter)=0]"
			[Register ("getFacebook", "()Ljava/util/List;", "")]
			get {
				if (id_getFacebook == IntPtr.Zero)
					id_getFacebook = JNIEnv.GetStaticMethodID (class_ref, "getFacebook", "()Ljava/util/List;");
				try {
					// The result is handed to JavaList with the same local-reference transfer as
					// All.
					return global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Core.IRaveContact>.FromJniHandle (JNIEnv.CallStaticObjectMethod  (class_ref, id_getFacebook), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Static method ID for addContactsByUsername. Its JNI signature takes a List and a
		/// completion listener and returns void.
		/// </summary>
		static IntPtr id_addContactsByUsername_Ljava_util_List_Lco_ravesocial_sdk_RaveCompletionListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.ravesocial.sdk.core']/class[@name='RaveContacts']/method[@name='addContactsByUsername' and count(parameter)=2 and parameter[1][@type='java.util.List'] and parameter[2][@type='co.ravesocial.sdk.RaveCompletionListener']]"
		[Register ("addContactsByUsername", "(Ljava/util/List;Lco/ravesocial/sdk/RaveCompletionListener;)V", "")]
		public static unsafe void AddContactsByUsername (global::System.Collections.Generic.IList<string> usernames, global::CO.Valmelia.Sdk.IRaveCompletionListener listener)
		{
			// The signature string must match the Java declaration exactly, or the lookup finds no
			// method and fails.
			if (id_addContactsByUsername_Ljava_util_List_Lco_ravesocial_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_addContactsByUsername_Ljava_util_List_Lco_ravesocial_sdk_RaveCompletionListener_ = JNIEnv.GetStaticMethodID (class_ref, "addContactsByUsername", "(Ljava/util/List;Lco/ravesocial/sdk/RaveCompletionListener;)V");
			// Converts the managed list of strings into a new Java list held as a local reference.
			// It is made before the try so the finally below can release it.
			IntPtr native_usernames = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (usernames);
			try {
				// Arguments go on the stack in the order of the JNI signature: index 0 is the
				// list, index 1 the listener.
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_usernames);
				// The listener is passed as its existing Java handle. No local reference is made
				// for it, so nothing is released for it in the finally.
				__args [1] = new JValue (listener);
				// The Java method returns void, so the only outcome visible to the caller is what
				// it reports to the listener.
				JNIEnv.CallStaticVoidMethod  (class_ref, id_addContactsByUsername_Ljava_util_List_Lco_ravesocial_sdk_RaveCompletionListener_, __args);
			} finally {
				// Runs even if the Java call throws, so the list's local reference is freed either
				// way. Without it, each call would leave one more local reference on the thread.
				JNIEnv.DeleteLocalRef (native_usernames);
			}
		}

		/// <summary>
		/// Method ID for addPhoneBookContactsByEmail, which has the same List-plus-listener
		/// signature as addContactsByUsername.
		/// </summary>
		static IntPtr id_addPhoneBookContactsByEmail_Ljava_util_List_Lco_ravesocial_sdk_RaveCompletionListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.ravesocial.sdk.core']/class[@name='RaveContacts']/method[@name='addPhoneBookContactsByEmail' and count(parameter)=2 and parameter[1][@type='java.util.List'] and parameter[2][@type='co.ravesocial.sdk.RaveCompletionListener']]"
		[Register ("addPhoneBookContactsByEmail", "(Ljava/util/List;Lco/ravesocial/sdk/RaveCompletionListener;)V", "")]
		public static unsafe void AddPhoneBookContactsByEmail (global::System.Collections.Generic.IList<string> emails, global::CO.Valmelia.Sdk.IRaveCompletionListener listener)
		{
			if (id_addPhoneBookContactsByEmail_Ljava_util_List_Lco_ravesocial_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_addPhoneBookContactsByEmail_Ljava_util_List_Lco_ravesocial_sdk_RaveCompletionListener_ = JNIEnv.GetStaticMethodID (class_ref, "addPhoneBookContactsByEmail", "(Ljava/util/List;Lco/ravesocial/sdk/RaveCompletionListener;)V");
			// The email strings are marshalled the same way as the usernames in
			// AddContactsByUsername, into a fresh Java list owned by this method.
			IntPtr native_emails = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (emails);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_emails);
				__args [1] = new JValue (listener);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_addPhoneBookContactsByEmail_Ljava_util_List_Lco_ravesocial_sdk_RaveCompletionListener_, __args);
			} finally {
				// Frees the email list's local reference whether or not the call threw.
				JNIEnv.DeleteLocalRef (native_emails);
			}
		}

		/// <summary>
		/// Method ID for addRaveContactsByUsername, a separate Java method with the same signature
		/// as addContactsByUsername.
		/// </summary>
		static IntPtr id_addRaveContactsByUsername_Ljava_util_List_Lco_ravesocial_sdk_RaveCompletionListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.ravesocial.sdk.core']/class[@name='RaveContacts']/method[@name='addRaveContactsByUsername' and count(parameter)=2 and parameter[1][@type='java.util.List'] and parameter[2][@type='co.ravesocial.sdk.RaveCompletionListener']]"
		[Register ("addRaveContactsByUsername", "(Ljava/util/List;Lco/ravesocial/sdk/RaveCompletionListener;)V", "")]
		public static unsafe void AddRaveContactsByUsername (global::System.Collections.Generic.IList<string> usernames, global::CO.Valmelia.Sdk.IRaveCompletionListener listener)
		{
			if (id_addRaveContactsByUsername_Ljava_util_List_Lco_ravesocial_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_addRaveContactsByUsername_Ljava_util_List_Lco_ravesocial_sdk_RaveCompletionListener_ = JNIEnv.GetStaticMethodID (class_ref, "addRaveContactsByUsername", "(Ljava/util/List;Lco/ravesocial/sdk/RaveCompletionListener;)V");
			// A new Java list is built on every call; one call's list is never reused by the next.
			IntPtr native_usernames = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (usernames);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_usernames);
				__args [1] = new JValue (listener);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_addRaveContactsByUsername_Ljava_util_List_Lco_ravesocial_sdk_RaveCompletionListener_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_usernames);
			}
		}

		/// <summary>
		/// Method ID for deleteContact, which takes one String identifier and a listener.
		/// </summary>
		static IntPtr id_deleteContact_Ljava_lang_String_Lco_ravesocial_sdk_RaveCompletionListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.ravesocial.sdk.core']/class[@name='RaveContacts']/method[@name='deleteContact' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='co.ravesocial.sdk.RaveCompletionListener']]"
		[Register ("deleteContact", "(Ljava/lang/String;Lco/ravesocial/sdk/RaveCompletionListener;)V", "")]
		public static unsafe void DeleteContact (string raveId, global::CO.Valmelia.Sdk.IRaveCompletionListener listener)
		{
			if (id_deleteContact_Ljava_lang_String_Lco_ravesocial_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_deleteContact_Ljava_lang_String_Lco_ravesocial_sdk_RaveCompletionListener_ = JNIEnv.GetStaticMethodID (class_ref, "deleteContact", "(Ljava/lang/String;Lco/ravesocial/sdk/RaveCompletionListener;)V");
			// NewString copies the managed string into a new Java string held as a local
			// reference. The finally deletes it after the call.
			IntPtr native_raveId = JNIEnv.NewString (raveId);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_raveId);
				__args [1] = new JValue (listener);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_deleteContact_Ljava_lang_String_Lco_ravesocial_sdk_RaveCompletionListener_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_raveId);
			}
		}

		/// <summary>
		/// Method ID for fetchExternalFrom. The $ in the signature names nested Java types:
		/// RaveContactsFilter and RaveContactsListener inside RaveContactsManager.
		/// </summary>
		static IntPtr id_fetchExternalFrom_Ljava_lang_String_Lco_ravesocial_sdk_core_RaveContactsManager_RaveContactsFilter_Lco_ravesocial_sdk_core_RaveContactsManager_RaveContactsListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.ravesocial.sdk.core']/class[@name='RaveContacts']/method[@name='fetchExternalFrom' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='co.ravesocial.sdk.core.RaveContactsManager.RaveContactsFilter'] and parameter[3][@type='co.ravesocial.sdk.core.RaveContactsManager.RaveContactsListener']]"
		[Register ("fetchExternalFrom", "(Ljava/lang/String;Lco/ravesocial/sdk/core/RaveContactsManager$RaveContactsFilter;Lco/ravesocial/sdk/core/RaveContactsManager$RaveContactsListener;)V", "")]
		public static unsafe void FetchExternalFrom (string providerName, global::CO.Valmelia.Sdk.Core.RaveContactsManagerRaveContactsFilter filter, global::CO.Valmelia.Sdk.Core.IRaveContactsManagerRaveContactsListener listener)
		{
			if (id_fetchExternalFrom_Ljava_lang_String_Lco_ravesocial_sdk_core_RaveContactsManager_RaveContactsFilter_Lco_ravesocial_sdk_core_RaveContactsManager_RaveContactsListener_ == IntPtr.Zero)
				id_fetchExternalFrom_Ljava_lang_String_Lco_ravesocial_sdk_core_RaveContactsManager_RaveContactsFilter_Lco_ravesocial_sdk_core_RaveContactsManager_RaveContactsListener_ = JNIEnv.GetStaticMethodID (class_ref, "fetchExternalFrom", "(Ljava/lang/String;Lco/ravesocial/sdk/core/RaveContactsManager$RaveContactsFilter;Lco/ravesocial/sdk/core/RaveContactsManager$RaveContactsListener;)V");
			// Only the provider name needs a new local reference. The filter and listener are
			// existing Java objects passed by handle.
			IntPtr native_providerName = JNIEnv.NewString (providerName);
			try {
				// Three arguments, in signature order: provider name, filter, listener.
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (native_providerName);
				__args [1] = new JValue (filter);
				__args [2] = new JValue (listener);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_fetchExternalFrom_Ljava_lang_String_Lco_ravesocial_sdk_core_RaveContactsManager_RaveContactsFilter_Lco_ravesocial_sdk_core_RaveContactsManager_RaveContactsListener_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_providerName);
			}
		}

		/// <summary>
		/// Method ID for fetchExternalFromAll, which takes only the filter and the listener.
		/// </summary>
		static IntPtr id_fetchExternalFromAll_Lco_ravesocial_sdk_core_RaveContactsManager_RaveContactsFilter_Lco_ravesocial_sdk_core_RaveContactsManager_RaveContactsListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.ravesocial.sdk.core']/class[@name='RaveContacts']/method[@name='fetchExternalFromAll' and count(parameter)=2 and parameter[1][@type='co.ravesocial.sdk.core.RaveContactsManager.RaveContactsFilter'] and parameter[2][@type='co.ravesocial.sdk.core.RaveContactsManager.RaveContactsListener']]"
		[Register ("fetchExternalFromAll", "(Lco/ravesocial/sdk/core/RaveContactsManager$RaveContactsFilter;Lco/ravesocial/sdk/core/RaveContactsManager$RaveContactsListener;)V", "")]
		public static unsafe void FetchExternalFromAll (global::CO.Valmelia.Sdk.Core.RaveContactsManagerRaveContactsFilter filter, global::CO.Valmelia.Sdk.Core.IRaveContactsManagerRaveContactsListener listener)
		{
			if (id_fetchExternalFromAll_Lco_ravesocial_sdk_core_RaveContactsManager_RaveContactsFilter_Lco_ravesocial_sdk_core_RaveContactsManager_RaveContactsListener_ == IntPtr.Zero)
				id_fetchExternalFromAll_Lco_ravesocial_sdk_core_RaveContactsManager_RaveContactsFilter_Lco_ravesocial_sdk_core_RaveContactsManager_RaveContactsListener_ = JNIEnv.GetStaticMethodID (class_ref, "fetchExternalFromAll", "(Lco/ravesocial/sdk/core/RaveContactsManager$RaveContactsFilter;Lco/ravesocial/sdk/core/RaveContactsManager$RaveContactsListener;)V");
			// Neither argument needs a new JNI reference, so no try/finally is needed: nothing is
			// allocated that would have to be released.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (filter);
			__args [1] = new JValue (listener);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_fetchExternalFromAll_Lco_ravesocial_sdk_core_RaveContactsManager_RaveContactsFilter_Lco_ravesocial_sdk_core_RaveContactsManager_RaveContactsListener_, __args);
		}

		/// <summary>
		/// Method ID for getAllUsingApplication, the only static method here that both takes an
		/// argument and returns a list.
		/// </summary>
		static IntPtr id_getAllUsingApplication_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.ravesocial.sdk.core']/class[@name='RaveContacts']/method[@name='getAllUsingApplication' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("getAllUsingApplication", "(Ljava/lang/String;)Ljava/util/List;", "")]
		public static unsafe global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Core.IRaveContact> GetAllUsingApplication (string applicationId)
		{
			if (id_getAllUsingApplication_Ljava_lang_String_ == IntPtr.Zero)
				id_getAllUsingApplication_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "getAllUsingApplication", "(Ljava/lang/String;)Ljava/util/List;");
			IntPtr native_applicationId = JNIEnv.NewString (applicationId);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_applicationId);
				// The returned list is handed to JavaList with TransferLocalRef before the finally
				// runs. The wrapper then owns that reference, and only the argument string is
				// deleted below.
				return global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Core.IRaveContact>.FromJniHandle (JNIEnv.CallStaticObjectMethod  (class_ref, id_getAllUsingApplication_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_applicationId);
			}
		}

		/// <summary>
		/// Delegate for the call from Java into managed code. It is created on first request and
		/// reused after that.
		/// </summary>
		static Delegate cb_getContactByRaveId_Ljava_lang_String_;
		#pragma warning disable 0169
		/// <summary>
		/// Named in the third argument of the Register attribute on GetContactByRaveId. The runtime
		/// asks it for the delegate to bind when Java's getContactByRaveId must reach a managed
		/// override.
		/// </summary>
		static Delegate GetGetContactByRaveId_Ljava_lang_String_Handler ()
		{
			if (cb_getContactByRaveId_Ljava_lang_String_ == null)
				cb_getContactByRaveId_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetContactByRaveId_Ljava_lang_String_);
			return cb_getContactByRaveId_Ljava_lang_String_;
		}

		/// <summary>
		/// Entry point that Java calls into. It maps the Java this to its managed peer and raveId
		/// to a managed string, then calls GetContactByRaveId virtually so a subclass override
		/// runs.
		/// </summary>
		static IntPtr n_GetContactByRaveId_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_raveId)
		{
			// DoNotTransfer is used because these references belong to the Java caller, and the
			// managed side must not delete them.
			global::CO.Valmelia.Sdk.Core.RaveContacts __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.RaveContacts> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string raveId = JNIEnv.GetString (native_raveId, JniHandleOwnership.DoNotTransfer);
			// The managed result becomes a new local reference, handed back to Java as the
			// method's return value.
			return JNIEnv.ToLocalJniHandle (__this.GetContactByRaveId (raveId));
		}
#pragma warning restore 0169

		/// <summary>
		/// Instance method ID, found with GetMethodID rather than the static lookups used elsewhere
		/// in this class.
		/// </summary>
		static IntPtr id_getContactByRaveId_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.ravesocial.sdk.core']/class[@name='RaveContacts']/method[@name='getContactByRaveId' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("getContactByRaveId", "(Ljava/lang/String;)Lco/ravesocial/sdk/core/RaveContact;", "GetGetContactByRaveId_Ljava_lang_String_Handler")]
		public virtual unsafe global::CO.Valmelia.Sdk.Core.IRaveContact GetContactByRaveId (string raveId)
		{
			if (id_getContactByRaveId_Ljava_lang_String_ == IntPtr.Zero)
				id_getContactByRaveId_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getContactByRaveId", "(Ljava/lang/String;)Lco/ravesocial/sdk/core/RaveContact;");
			IntPtr native_raveId = JNIEnv.NewString (raveId);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_raveId);
				// When the object is exactly this wrapper, a normal virtual Java call is enough.
				// For a managed subclass, a virtual call would dispatch back into the subclass
				// override through n_GetContactByRaveId, so a base call from that override would
				// loop. Calling nonvirtually on ThresholdClass runs this class's own Java
				// implementation instead.
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveContact> (JNIEnv.CallObjectMethod  (Handle, id_getContactByRaveId_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveContact> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getContactByRaveId", "(Ljava/lang/String;)Lco/ravesocial/sdk/core/RaveContact;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
				// The raveId string is released after the result has already been wrapped, on both
				// branches and on exceptions.
				JNIEnv.DeleteLocalRef (native_raveId);
			}
		}

		/// <summary>
		/// Method ID for inviteToAppVia. Its signature takes a provider string, a list of contacts,
		/// a message string and a listener.
		/// </summary>
		static IntPtr id_inviteToAppVia_Ljava_lang_String_Ljava_util_List_Ljava_lang_String_Lco_ravesocial_sdk_RaveCompletionListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.ravesocial.sdk.core']/class[@name='RaveContacts']/method[@name='inviteToAppVia' and count(parameter)=4 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.util.List'] and parameter[3][@type='java.lang.String'] and parameter[4][@type='co.ravesocial.sdk.RaveCompletionListener']]"
		[Register ("inviteToAppVia", "(Ljava/lang/String;Ljava/util/List;Ljava/lang/String;Lco/ravesocial/sdk/RaveCompletionListener;)V", "")]
		public static unsafe void InviteToAppVia (string provider, global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Core.IRaveContact> contacts, string invitationMessage, global::CO.Valmelia.Sdk.IRaveCompletionListener listener)
		{
			if (id_inviteToAppVia_Ljava_lang_String_Ljava_util_List_Ljava_lang_String_Lco_ravesocial_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_inviteToAppVia_Ljava_lang_String_Ljava_util_List_Ljava_lang_String_Lco_ravesocial_sdk_RaveCompletionListener_ = JNIEnv.GetStaticMethodID (class_ref, "inviteToAppVia", "(Ljava/lang/String;Ljava/util/List;Ljava/lang/String;Lco/ravesocial/sdk/RaveCompletionListener;)V");
			// Three local references are created before the try (provider, contacts list and
			// message), and all three are deleted in the finally.
			IntPtr native_provider = JNIEnv.NewString (provider);
			IntPtr native_contacts = global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Core.IRaveContact>.ToLocalJniHandle (contacts);
			IntPtr native_invitationMessage = JNIEnv.NewString (invitationMessage);
			try {
				// Four arguments in signature order; only the listener is passed by its existing
				// handle.
				JValue* __args = stackalloc JValue [4];
				__args [0] = new JValue (native_provider);
				__args [1] = new JValue (native_contacts);
				__args [2] = new JValue (native_invitationMessage);
				__args [3] = new JValue (listener);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_inviteToAppVia_Ljava_lang_String_Ljava_util_List_Ljava_lang_String_Lco_ravesocial_sdk_RaveCompletionListener_, __args);
			} finally {
				// Each of the three references created above is released here; leaving any one out
				// would leak a local reference per call.
				JNIEnv.DeleteLocalRef (native_provider);
				JNIEnv.DeleteLocalRef (native_contacts);
				JNIEnv.DeleteLocalRef (native_invitationMessage);
			}
		}

		/// <summary>
		/// Method ID for isFriendSyncEnabled; the trailing Z in the signature is a Java boolean
		/// return.
		/// </summary>
		static IntPtr id_isFriendSyncEnabled_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.ravesocial.sdk.core']/class[@name='RaveContacts']/method[@name='isFriendSyncEnabled' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("isFriendSyncEnabled", "(Ljava/lang/String;)Z", "")]
		public static unsafe bool IsFriendSyncEnabled (string pluginKeyName)
		{
			if (id_isFriendSyncEnabled_Ljava_lang_String_ == IntPtr.Zero)
				id_isFriendSyncEnabled_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "isFriendSyncEnabled", "(Ljava/lang/String;)Z");
			IntPtr native_pluginKeyName = JNIEnv.NewString (pluginKeyName);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_pluginKeyName);
				// CallStaticBooleanMethod turns the jboolean result into a C# bool. The key
				// string's reference is still released in the finally after the return value is
				// computed.
				return JNIEnv.CallStaticBooleanMethod  (class_ref, id_isFriendSyncEnabled_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_pluginKeyName);
			}
		}

		/// <summary>
		/// Method ID for setPhoneBookAutoUpdate; (Z)V means one boolean in and nothing back.
		/// </summary>
		static IntPtr id_setPhoneBookAutoUpdate_Z;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.ravesocial.sdk.core']/class[@name='RaveContacts']/method[@name='setPhoneBookAutoUpdate' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("setPhoneBookAutoUpdate", "(Z)V", "")]
		public static unsafe void SetPhoneBookAutoUpdate (bool enabled)
		{
			if (id_setPhoneBookAutoUpdate_Z == IntPtr.Zero)
				id_setPhoneBookAutoUpdate_Z = JNIEnv.GetStaticMethodID (class_ref, "setPhoneBookAutoUpdate", "(Z)V");
			JValue* __args = stackalloc JValue [1];
			// A bool needs no JNI reference, so the value goes straight into the JValue and
			// nothing has to be cleaned up.
			__args [0] = new JValue (enabled);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_setPhoneBookAutoUpdate_Z, __args);
		}

		/// <summary>
		/// Method ID for startFriendSyncFor, which takes a plugin key string and a completion
		/// listener.
		/// </summary>
		static IntPtr id_startFriendSyncFor_Ljava_lang_String_Lco_ravesocial_sdk_RaveCompletionListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.ravesocial.sdk.core']/class[@name='RaveContacts']/method[@name='startFriendSyncFor' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='co.ravesocial.sdk.RaveCompletionListener']]"
		[Register ("startFriendSyncFor", "(Ljava/lang/String;Lco/ravesocial/sdk/RaveCompletionListener;)V", "")]
		public static unsafe void StartFriendSyncFor (string pluginKeyName, global::CO.Valmelia.Sdk.IRaveCompletionListener listener)
		{
			if (id_startFriendSyncFor_Ljava_lang_String_Lco_ravesocial_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_startFriendSyncFor_Ljava_lang_String_Lco_ravesocial_sdk_RaveCompletionListener_ = JNIEnv.GetStaticMethodID (class_ref, "startFriendSyncFor", "(Ljava/lang/String;Lco/ravesocial/sdk/RaveCompletionListener;)V");
			// The key string is the only new local reference; the finally releases it after the
			// call.
			IntPtr native_pluginKeyName = JNIEnv.NewString (pluginKeyName);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_pluginKeyName);
				__args [1] = new JValue (listener);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_startFriendSyncFor_Ljava_lang_String_Lco_ravesocial_sdk_RaveCompletionListener_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_pluginKeyName);
			}
		}

		/// <summary>
		/// Method ID for stopFriendSyncFor. Unlike startFriendSyncFor it takes no listener, so this
		/// wrapper has no way to receive a completion report.
		/// </summary>
		static IntPtr id_stopFriendSyncFor_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.ravesocial.sdk.core']/class[@name='RaveContacts']/method[@name='stopFriendSyncFor' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("stopFriendSyncFor", "(Ljava/lang/String;)V", "")]
		public static unsafe void StopFriendSyncFor (string pluginKeyName)
		{
			if (id_stopFriendSyncFor_Ljava_lang_String_ == IntPtr.Zero)
				id_stopFriendSyncFor_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "stopFriendSyncFor", "(Ljava/lang/String;)V");
			// Same key-string marshalling as StartFriendSyncFor, released in the finally after the
			// call.
			IntPtr native_pluginKeyName = JNIEnv.NewString (pluginKeyName);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_pluginKeyName);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_stopFriendSyncFor_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_pluginKeyName);
			}
		}

		/// <summary>
		/// Method ID for updateAll, which takes only a listener.
		/// </summary>
		static IntPtr id_updateAll_Lco_ravesocial_sdk_RaveCompletionListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.ravesocial.sdk.core']/class[@name='RaveContacts']/method[@name='updateAll' and count(parameter)=1 and parameter[1][@type='co.ravesocial.sdk.RaveCompletionListener']]"
		[Register ("updateAll", "(Lco/ravesocial/sdk/RaveCompletionListener;)V", "")]
		public static unsafe void UpdateAll (global::CO.Valmelia.Sdk.IRaveCompletionListener listener)
		{
			if (id_updateAll_Lco_ravesocial_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_updateAll_Lco_ravesocial_sdk_RaveCompletionListener_ = JNIEnv.GetStaticMethodID (class_ref, "updateAll", "(Lco/ravesocial/sdk/RaveCompletionListener;)V");
			// The listener is the sole argument and is passed by handle, so there are no
			// references to release.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (listener);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_updateAll_Lco_ravesocial_sdk_RaveCompletionListener_, __args);
		}

		/// <summary>
		/// Method ID for updateAllUsingApplication, which takes an application ID string in
		/// addition to the listener used by updateAllUsingThisApplication.
		/// </summary>
		static IntPtr id_updateAllUsingApplication_Ljava_lang_String_Lco_ravesocial_sdk_RaveCompletionListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.ravesocial.sdk.core']/class[@name='RaveContacts']/method[@name='updateAllUsingApplication' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='co.ravesocial.sdk.RaveCompletionListener']]"
		[Register ("updateAllUsingApplication", "(Ljava/lang/String;Lco/ravesocial/sdk/RaveCompletionListener;)V", "")]
		public static unsafe void UpdateAllUsingApplication (string applicationId, global::CO.Valmelia.Sdk.IRaveCompletionListener listener)
		{
			if (id_updateAllUsingApplication_Ljava_lang_String_Lco_ravesocial_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_updateAllUsingApplication_Ljava_lang_String_Lco_ravesocial_sdk_RaveCompletionListener_ = JNIEnv.GetStaticMethodID (class_ref, "updateAllUsingApplication", "(Ljava/lang/String;Lco/ravesocial/sdk/RaveCompletionListener;)V");
			// The application ID becomes a Java string local reference, which the finally deletes
			// after the call.
			IntPtr native_applicationId = JNIEnv.NewString (applicationId);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_applicationId);
				__args [1] = new JValue (listener);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_updateAllUsingApplication_Ljava_lang_String_Lco_ravesocial_sdk_RaveCompletionListener_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_applicationId);
			}
		}

		/// <summary>
		/// Method ID for updateAllUsingThisApplication, which takes only the listener.
		/// </summary>
		static IntPtr id_updateAllUsingThisApplication_Lco_ravesocial_sdk_RaveCompletionListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.ravesocial.sdk.core']/class[@name='RaveContacts']/method[@name='updateAllUsingThisApplication' and count(parameter)=1 and parameter[1][@type='co.ravesocial.sdk.RaveCompletionListener']]"
		[Register ("updateAllUsingThisApplication", "(Lco/ravesocial/sdk/RaveCompletionListener;)V", "")]
		public static unsafe void UpdateAllUsingThisApplication (global::CO.Valmelia.Sdk.IRaveCompletionListener listener)
		{
			if (id_updateAllUsingThisApplication_Lco_ravesocial_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_updateAllUsingThisApplication_Lco_ravesocial_sdk_RaveCompletionListener_ = JNIEnv.GetStaticMethodID (class_ref, "updateAllUsingThisApplication", "(Lco/ravesocial/sdk/RaveCompletionListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (listener);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_updateAllUsingThisApplication_Lco_ravesocial_sdk_RaveCompletionListener_, __args);
		}

		/// <summary>
		/// Method ID for updateFacebook; like updateAll, it takes only the listener.
		/// </summary>
		static IntPtr id_updateFacebook_Lco_ravesocial_sdk_RaveCompletionListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.ravesocial.sdk.core']/class[@name='RaveContacts']/method[@name='updateFacebook' and count(parameter)=1 and parameter[1][@type='co.ravesocial.sdk.RaveCompletionListener']]"
		[Register ("updateFacebook", "(Lco/ravesocial/sdk/RaveCompletionListener;)V", "")]
		public static unsafe void UpdateFacebook (global::CO.Valmelia.Sdk.IRaveCompletionListener listener)
		{
			if (id_updateFacebook_Lco_ravesocial_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_updateFacebook_Lco_ravesocial_sdk_RaveCompletionListener_ = JNIEnv.GetStaticMethodID (class_ref, "updateFacebook", "(Lco/ravesocial/sdk/RaveCompletionListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (listener);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_updateFacebook_Lco_ravesocial_sdk_RaveCompletionListener_, __args);
		}

	}
}
