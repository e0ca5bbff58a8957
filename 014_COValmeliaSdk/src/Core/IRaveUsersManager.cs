/*
 * Declares the .NET view of the Java interface co/valmelia/sdk/core/RaveUsersManager, so C# code
 * can call a Java users manager through the same method set. Each method's Register attribute
 * pairs the Java method name with its JNI signature and a connector string; the connector names a
 * handler getter on IRaveUsersManagerInvoker in the ValmeLia assembly that bridges the call.
 * Nearly every method returns void in Java and takes a listener or observer, so outcomes come back
 * through those callbacks. Because the interface extends IJavaObject and IDisposable, each
 * implementation wraps a Java object handle that disposal releases.
 */
namespace CO.Valmelia.Sdk.Core {

	/// <summary>
	/// The Java type name, the empty signature and the invoker type name let the runtime wrap any
	/// Java object that implements co/valmelia/sdk/core/RaveUsersManager. Renaming
	/// IRaveUsersManagerInvoker or the ValmeLia assembly breaks that lookup.
	/// </summary>
	[global::Android.Runtime.Register ("co/valmelia/sdk/core/RaveUsersManager", "", "CO.Valmelia.Sdk.Core.IRaveUsersManagerInvoker")]
	public interface IRaveUsersManager : global::Android.Runtime.IJavaObject, global::System.IDisposable {

		/// <summary>
		/// The JNI signature takes one RaveUsersManager$RaveCurrentUserObserver and returns void
		/// (V); the $ marks a nested Java type, which the binding flattens into the
		/// IRaveUsersManagerRaveCurrentUserObserver name. This pairs with
		/// RemoveCurrentUserObserver.
		/// </summary>
		[global::Android.Runtime.Register ("addCurrentUserObserver", "(Lco/valmelia/sdk/core/RaveUsersManager$RaveCurrentUserObserver;)V", "GetAddCurrentUserObserver_Lco_valmelia_sdk_core_RaveUsersManager_RaveCurrentUserObserver_Handler:CO.Valmelia.Sdk.Core.IRaveUsersManagerInvoker, ValmeLia")]
		void AddCurrentUserObserver (CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveCurrentUserObserver p0);

		/// <summary>
		/// Java receives a java.lang.String plus a RaveAccountExistsListener, and nothing is
		/// returned, so the answer reaches the caller only through the listener.
		/// </summary>
		[global::Android.Runtime.Register ("checkAccountExists", "(Ljava/lang/String;Lco/valmelia/sdk/core/RaveUsersManager$RaveAccountExistsListener;)V", "GetCheckAccountExists_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveAccountExistsListener_Handler:CO.Valmelia.Sdk.Core.IRaveUsersManagerInvoker, ValmeLia")]
		void CheckAccountExists (string p0, CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveAccountExistsListener p1);

		/// <summary>
		/// Same JNI signature as CheckAccountExists. Only the Java method name and connector
		/// differ, so each is bound to its own Java method.
		/// </summary>
		[global::Android.Runtime.Register ("checkThirdPartyAccountExists", "(Ljava/lang/String;Lco/valmelia/sdk/core/RaveUsersManager$RaveAccountExistsListener;)V", "GetCheckThirdPartyAccountExists_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveAccountExistsListener_Handler:CO.Valmelia.Sdk.Core.IRaveUsersManagerInvoker, ValmeLia")]
		void CheckThirdPartyAccountExists (string p0, CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveAccountExistsListener p1);

		/// <summary>
		/// The listener type comes from co/valmelia/sdk/core/AccessTokenListener, a top-level type
		/// rather than a nested RaveUsersManager type, hence IAccessTokenListener without the
		/// RaveUsersManager prefix.
		/// </summary>
		[global::Android.Runtime.Register ("fetchAccessToken", "(Lco/valmelia/sdk/core/AccessTokenListener;)V", "GetFetchAccessToken_Lco_valmelia_sdk_core_AccessTokenListener_Handler:CO.Valmelia.Sdk.Core.IRaveUsersManagerInvoker, ValmeLia")]
		void FetchAccessToken (CO.Valmelia.Sdk.Core.IAccessTokenListener p0);

		/// <summary>
		/// Returns void, so any fetched metadata is delivered through the listener; compare
		/// SetCustomMetadata, which sends metadata the other way.
		/// </summary>
		[global::Android.Runtime.Register ("fetchCustomMetadata", "(Lco/valmelia/sdk/core/RaveUsersManager$RaveCustomMetadataListener;)V", "GetFetchCustomMetadata_Lco_valmelia_sdk_core_RaveUsersManager_RaveCustomMetadataListener_Handler:CO.Valmelia.Sdk.Core.IRaveUsersManagerInvoker, ValmeLia")]
		void FetchCustomMetadata (CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveCustomMetadataListener p0);

		/// <summary>
		/// Shares the RaveIdentitiesListener type with FetchIdentitiesForApplication, so one
		/// listener implementation can serve both calls.
		/// </summary>
		[global::Android.Runtime.Register ("fetchIdentities", "(Lco/valmelia/sdk/core/RaveUsersManager$RaveIdentitiesListener;)V", "GetFetchIdentities_Lco_valmelia_sdk_core_RaveUsersManager_RaveIdentitiesListener_Handler:CO.Valmelia.Sdk.Core.IRaveUsersManagerInvoker, ValmeLia")]
		void FetchIdentities (CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveIdentitiesListener p0);

		/// <summary>
		/// The signature matches FetchIdentities; only the Java name fetchIdentitiesForApplication
		/// tells the two apart.
		/// </summary>
		[global::Android.Runtime.Register ("fetchIdentitiesForApplication", "(Lco/valmelia/sdk/core/RaveUsersManager$RaveIdentitiesListener;)V", "GetFetchIdentitiesForApplication_Lco_valmelia_sdk_core_RaveUsersManager_RaveIdentitiesListener_Handler:CO.Valmelia.Sdk.Core.IRaveUsersManagerInvoker, ValmeLia")]
		void FetchIdentitiesForApplication (CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveIdentitiesListener p0);

		/// <summary>
		/// This is the first of three overloads bound to the same Java name
		/// fetchRandomUsersForApplication. The JNI signatures differ, and each connector string is
		/// unique, so every overload reaches its own Java method.
		/// </summary>
		[global::Android.Runtime.Register ("fetchRandomUsersForApplication", "(Lco/valmelia/sdk/core/RaveUsersManager$RaveUsersListener;)V", "GetFetchRandomUsersForApplication_Lco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_Handler:CO.Valmelia.Sdk.Core.IRaveUsersManagerInvoker, ValmeLia")]
		void FetchRandomUsersForApplication (CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveUsersListener p0);

		/// <summary>
		/// Reading the JNI signature, (Ljava/lang/String;ZI...)V is a String, a boolean (Z) and an
		/// int (I) followed by the listener. These map to p0, p1 and p2 in that order, so
		/// reordering the C# parameters would break the mapping.
		/// </summary>
		[global::Android.Runtime.Register ("fetchRandomUsersForApplication", "(Ljava/lang/String;ZILco/valmelia/sdk/core/RaveUsersManager$RaveUsersListener;)V", "GetFetchRandomUsersForApplication_Ljava_lang_String_ZILco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_Handler:CO.Valmelia.Sdk.Core.IRaveUsersManagerInvoker, ValmeLia")]
		void FetchRandomUsersForApplication (string p0, bool p1, int p2, CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveUsersListener p3);

		/// <summary>
		/// This middle overload takes only the String and the listener and leaves out the boolean
		/// and int of the four-argument form.
		/// </summary>
		[global::Android.Runtime.Register ("fetchRandomUsersForApplication", "(Ljava/lang/String;Lco/valmelia/sdk/core/RaveUsersManager$RaveUsersListener;)V", "GetFetchRandomUsersForApplication_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_Handler:CO.Valmelia.Sdk.Core.IRaveUsersManagerInvoker, ValmeLia")]
		void FetchRandomUsersForApplication (string p0, CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveUsersListener p1);

		/// <summary>
		/// This is the one synchronous lookup here. The Java signature returns
		/// Lco/valmelia/sdk/core/RaveUser; but the C# result is typed only as Java.Lang.Object, so
		/// reaching RaveUser members needs a conversion.
		/// </summary>
		[global::Android.Runtime.Register ("getUserById", "(Ljava/lang/String;)Lco/valmelia/sdk/core/RaveUser;", "GetGetUserById_Ljava_lang_String_Handler:CO.Valmelia.Sdk.Core.IRaveUsersManagerInvoker, ValmeLia")]
		global::Java.Lang.Object GetUserById (string p0);

		/// <summary>
		/// Completion listeners come from the co/valmelia/sdk package, not core. That is why they
		/// are typed as CO.Valmelia.Sdk.IRaveCompletionListener.
		/// </summary>
		[global::Android.Runtime.Register ("pushCurrent", "(Lco/valmelia/sdk/RaveCompletionListener;)V", "GetPushCurrent_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveUsersManagerInvoker, ValmeLia")]
		void PushCurrent (CO.Valmelia.Sdk.IRaveCompletionListener p0);

		/// <summary>
		/// The String argument p0 is passed to Java unchanged. The outcome is reported through the
		/// completion listener.
		/// </summary>
		[global::Android.Runtime.Register ("pushProfilePicture", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V", "GetPushProfilePicture_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveUsersManagerInvoker, ValmeLia")]
		void PushProfilePicture (string p0, CO.Valmelia.Sdk.IRaveCompletionListener p1);

		/// <summary>
		/// The changes argument is a concrete bound class, RaveUsersManagerRaveUserChanges, rather
		/// than an interface, mirroring the nested Java type RaveUsersManager$RaveUserChanges.
		/// </summary>
		[global::Android.Runtime.Register ("pushUserChanges", "(Lco/valmelia/sdk/core/RaveUsersManager$RaveUserChanges;Lco/valmelia/sdk/RaveCompletionListener;)V", "GetPushUserChanges_Lco_valmelia_sdk_core_RaveUsersManager_RaveUserChanges_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveUsersManagerInvoker, ValmeLia")]
		void PushUserChanges (global::CO.Valmelia.Sdk.Core.RaveUsersManagerRaveUserChanges p0, CO.Valmelia.Sdk.IRaveCompletionListener p1);

		/// <summary>
		/// This undoes AddCurrentUserObserver and takes the same observer type.
		/// </summary>
		[global::Android.Runtime.Register ("removeCurrentUserObserver", "(Lco/valmelia/sdk/core/RaveUsersManager$RaveCurrentUserObserver;)V", "GetRemoveCurrentUserObserver_Lco_valmelia_sdk_core_RaveUsersManager_RaveCurrentUserObserver_Handler:CO.Valmelia.Sdk.Core.IRaveUsersManagerInvoker, ValmeLia")]
		void RemoveCurrentUserObserver (CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveCurrentUserObserver p0);

		/// <summary>
		/// Two reportUser overloads share a Java name. This one passes a single String and the
		/// other passes two, and their distinct JNI signatures keep them apart.
		/// </summary>
		[global::Android.Runtime.Register ("reportUser", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V", "GetReportUser_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveUsersManagerInvoker, ValmeLia")]
		void ReportUser (string p0, CO.Valmelia.Sdk.IRaveCompletionListener p1);

		/// <summary>
		/// This adds a second String before the listener. Both strings map positionally to the Java
		/// parameters.
		/// </summary>
		[global::Android.Runtime.Register ("reportUser", "(Ljava/lang/String;Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V", "GetReportUser_Ljava_lang_String_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveUsersManagerInvoker, ValmeLia")]
		void ReportUser (string p0, string p1, CO.Valmelia.Sdk.IRaveCompletionListener p2);

		/// <summary>
		/// The JNI signature expects a java.util.HashMap, while the C# side offers
		/// IDictionary&lt;string, string&gt;, so the entries must be marshaled into a Java HashMap
		/// before the call.
		/// </summary>
		[global::Android.Runtime.Register ("setCustomMetadata", "(Ljava/util/HashMap;Lco/valmelia/sdk/RaveCompletionListener;)V", "GetSetCustomMetadata_Ljava_util_HashMap_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveUsersManagerInvoker, ValmeLia")]
		void SetCustomMetadata (System.Collections.Generic.IDictionary<string, string> p0, CO.Valmelia.Sdk.IRaveCompletionListener p1);

		/// <summary>
		/// The signature is identical to PushCurrent's; only the Java method name differs between
		/// pushing and updating the current user.
		/// </summary>
		[global::Android.Runtime.Register ("updateCurrent", "(Lco/valmelia/sdk/RaveCompletionListener;)V", "GetUpdateCurrent_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveUsersManagerInvoker, ValmeLia")]
		void UpdateCurrent (CO.Valmelia.Sdk.IRaveCompletionListener p0);

		/// <summary>
		/// This takes a user id string like GetUserById but returns void, so completion is
		/// signalled only through the listener.
		/// </summary>
		[global::Android.Runtime.Register ("updateUserById", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V", "GetUpdateUserById_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveUsersManagerInvoker, ValmeLia")]
		void UpdateUserById (string p0, CO.Valmelia.Sdk.IRaveCompletionListener p1);
	}
}
