namespace CO.Valmelia.Sdk.Core {
	/// <summary>
	/// <para>Modifies and retrieves information about gifts and gift types, and allows sending and receiving gifts. </para>
	/// <para>This is an asynchronous API. Most methods return Void and take a listener as their last argument. </para>
	/// <para>Use RaveGiftsManager.getGiftTypeByKey(String) and RaveGiftsManager.getGiftTypeByName(String) to get a reference to your app-defined RaveGiftType. </para>
	/// <para>Use RaveGiftsManager.updateGiftTypes(RaveCompletionListener) to get a list of all your app's gift templates (RaveGiftType). This list will be available synchronously by using RaveGiftsManager.getGiftTypes(). </para>
	/// <para>Use RaveGiftsManager.updateGifts(RaveCompletionListener) to get a list of all the gifts sent and received by the current user and relevant to the current app (ie gift transactions). This list will be available synchronously by using RaveGiftsManager.getGifts(). </para>
	/// <para>Use RaveGiftsManager.updateGiftRequests(RaveCompletionListener) to get a list of all the gifts to this user created in response to an app feature. This list will be available synchronously by using RaveGiftsManager.getGiftRequests(). </para>
	/// <para>A TLDR of what gifting has to do with apps: </para>
	/// <para>Gift types describe a gift a user can send to another user, including the item (eg a key, coins, a shield), the number of items, a cost, an image, a description etc. </para>
	/// <para>Gifting apps require one extra component; gift requests are app features which encourage users to make gift transactions by creating a gift request. </para>
	/// 	<para>For example, a Game could send "lives" (the gift type) A user could send the item "lives" when they got a "Game Over". The game could create a gift request for "lives" when the user did not have enough "lives" left to play again, and would encourage the user to request more lives from their friends. People typically call this "asking for lives". </para>
	/// 	<para>Another example might be a Map app. The Map app could send "Street View" (the gift type) when the user adds a new map location to share with their friends. The app could create a gift request for this same "Street View" when the user adds a new map, and encourage the user to request the "Street View" from all of their friends so they can discover what cool new maps their friends are making. People typically call this "Collecting the whole set". </para>
	/// </summary>
	[Android.Runtime.Register ("co/valmelia/sdk/core/RaveGiftsManager", "", "CO.Valmelia.Sdk.Core.IRaveGiftsManagerInvoker")]
	public interface IRaveGiftsManager : Android.Runtime.IJavaObject, System.IDisposable {
		
		System.Collections.Generic.IList<CO.Valmelia.Sdk.Core.IRaveGiftRequest> GiftRequests {
			// The signature "()Ljava/util/List;" returns a raw Java list. The binding exposes it
			// as a typed IList, so each element must be a Java object implementing the registered
			// gift request interface. Per the summary above, this list holds what
			// updateGiftRequests last fetched.
			[Android.Runtime.Register ("getGiftRequests", "()Ljava/util/List;", "GetGetGiftRequestsHandler:CO.Valmelia.Sdk.Core.IRaveGiftsManagerInvoker, ValmeLia")]
			get;
		}
		
		/// <summary>
		/// The connector string after the signature names a static handler on
		/// IRaveGiftsManagerInvoker in the ValmeLia assembly. Renaming the invoker, its handler
		/// method or the assembly breaks dispatch from Java without any compile error.
		/// </summary>
		System.Collections.Generic.IList<CO.Valmelia.Sdk.Core.IRaveGiftType> GiftTypes {
			[Android.Runtime.Register ("getGiftTypes", "()Ljava/util/List;", "GetGetGiftTypesHandler:CO.Valmelia.Sdk.Core.IRaveGiftsManagerInvoker, ValmeLia")]
			get;
		}
		
		/// <summary>
		/// Per the summary above, this returns the gift transactions cached by the last updateGifts
		/// call. Read it only after that call's completion listener has fired.
		/// </summary>
		System.Collections.Generic.IList<CO.Valmelia.Sdk.Core.IRaveGift> Gifts {
			[Android.Runtime.Register ("getGifts", "()Ljava/util/List;", "GetGetGiftsHandler:CO.Valmelia.Sdk.Core.IRaveGiftsManagerInvoker, ValmeLia")]
			get;
		}
		
		/// <summary>
		/// The trailing "V" in the JNI signature means the Java method returns nothing. Success or
		/// failure reaches the caller only through the completion listener, so the listener must
		/// stay alive until it is called.
		/// </summary>
		[Android.Runtime.Register ("acceptGift", "(Lco/valmelia/sdk/core/RaveGift;Lco/valmelia/sdk/RaveCompletionListener;)V", "GetAcceptGift_Lco_valmelia_sdk_core_RaveGift_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveGiftsManagerInvoker, ValmeLia")]
		void AcceptGift (CO.Valmelia.Sdk.Core.IRaveGift p0, CO.Valmelia.Sdk.IRaveCompletionListener p1);
		
		/// <summary>
		/// This takes the same listener type as AcceptGift but identifies the gift by a string. The
		/// two Java overloads are told apart only by the first parameter type in their JNI
		/// signatures.
		/// </summary>
		[Android.Runtime.Register ("acceptGiftById", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V", "GetAcceptGiftById_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveGiftsManagerInvoker, ValmeLia")]
		void AcceptGiftById (string p0, CO.Valmelia.Sdk.IRaveCompletionListener p1);
		
		/// <summary>
		/// The second argument crosses to Java as a java.util.List of share request objects. The
		/// first Java parameter is a String, so a null C# string arrives as a Java null.
		/// </summary>
		[Android.Runtime.Register ("attachGiftWithKey", "(Ljava/lang/String;Ljava/util/List;Lco/valmelia/sdk/RaveCompletionListener;)V", "GetAttachGiftWithKey_Ljava_lang_String_Ljava_util_List_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveGiftsManagerInvoker, ValmeLia")]
		void AttachGiftWithKey (string p0, System.Collections.Generic.IList<CO.Valmelia.Sdk.Core.RaveSharingManagerRaveShareRequest> p1, CO.Valmelia.Sdk.IRaveCompletionListener p2);
		
		/// <summary>
		/// The "$" in "RaveGiftsManager$RaveGiftKeyListener" marks a nested Java type. The C#
		/// interface is flattened to IRaveGiftsManagerRaveGiftKeyListener, so the Java and .NET
		/// names differ on purpose.
		/// </summary>
		[Android.Runtime.Register ("detachGiftKeyForExternalId", "(Ljava/lang/String;Ljava/lang/String;Lco/valmelia/sdk/core/RaveGiftsManager$RaveGiftKeyListener;)V", "GetDetachGiftKeyForExternalId_Ljava_lang_String_Ljava_lang_String_Lco_valmelia_sdk_core_RaveGiftsManager_RaveGiftKeyListener_Handler:CO.Valmelia.Sdk.Core.IRaveGiftsManagerInvoker, ValmeLia")]
		void DetachGiftKeyForExternalId (string p0, string p1, CO.Valmelia.Sdk.Core.IRaveGiftsManagerRaveGiftKeyListener p2);
		
		/// <summary>
		/// The result arrives through IRaveGiftContentListener.OnComplete, which receives two
		/// strings and an exception.
		/// </summary>
		[Android.Runtime.Register ("fetchGiftContentForShareInstall", "(Ljava/lang/String;Lco/valmelia/sdk/core/RaveGiftsManager$RaveGiftContentListener;)V", "GetFetchGiftContentForShareInstall_Ljava_lang_String_Lco_valmelia_sdk_core_RaveGiftsManager_RaveGiftContentListener_Handler:CO.Valmelia.Sdk.Core.IRaveGiftsManagerInvoker, ValmeLia")]
		void FetchGiftContentForShareInstall (string p0, CO.Valmelia.Sdk.Core.IRaveGiftsManagerRaveGiftContentListener p1);
		
		/// <summary>
		/// This method has the same JNI parameter shape as detachGiftKeyForExternalId and only the
		/// Java method name differs. Swapping the two names in the attributes would still compile
		/// and bind to the wrong call.
		/// </summary>
		[Android.Runtime.Register ("fetchGiftKeyForExternalId", "(Ljava/lang/String;Ljava/lang/String;Lco/valmelia/sdk/core/RaveGiftsManager$RaveGiftKeyListener;)V", "GetFetchGiftKeyForExternalId_Ljava_lang_String_Ljava_lang_String_Lco_valmelia_sdk_core_RaveGiftsManager_RaveGiftKeyListener_Handler:CO.Valmelia.Sdk.Core.IRaveGiftsManagerInvoker, ValmeLia")]
		void FetchGiftKeyForExternalId (string p0, string p1, CO.Valmelia.Sdk.Core.IRaveGiftsManagerRaveGiftKeyListener p2);
		
		/// <summary>
		/// This is a synchronous lookup that returns a Java-backed object, not a listener call.
		/// </summary>
		[Android.Runtime.Register ("getGiftById", "(Ljava/lang/String;)Lco/valmelia/sdk/core/RaveGift;", "GetGetGiftById_Ljava_lang_String_Handler:CO.Valmelia.Sdk.Core.IRaveGiftsManagerInvoker, ValmeLia")]
		CO.Valmelia.Sdk.Core.IRaveGift GetGiftById (string p0);
		
		/// <summary>
		/// This is a synchronous lookup against gift requests; per the summary above, that data
		/// comes from updateGiftRequests.
		/// </summary>
		[Android.Runtime.Register ("getGiftRequestById", "(Ljava/lang/String;)Lco/valmelia/sdk/core/RaveGiftRequest;", "GetGetGiftRequestById_Ljava_lang_String_Handler:CO.Valmelia.Sdk.Core.IRaveGiftsManagerInvoker, ValmeLia")]
		CO.Valmelia.Sdk.Core.IRaveGiftRequest GetGiftRequestById (string p0);
		
		/// <summary>
		/// Per the summary above, gift types are available synchronously once updateGiftTypes has
		/// completed. This lookup reads that data.
		/// </summary>
		[Android.Runtime.Register ("getGiftTypeByKey", "(Ljava/lang/String;)Lco/valmelia/sdk/core/RaveGiftType;", "GetGetGiftTypeByKey_Ljava_lang_String_Handler:CO.Valmelia.Sdk.Core.IRaveGiftsManagerInvoker, ValmeLia")]
		CO.Valmelia.Sdk.Core.IRaveGiftType GetGiftTypeByKey (string p0);
		
		[Android.Runtime.Register ("getGiftTypeByName", "(Ljava/lang/String;)Lco/valmelia/sdk/core/RaveGiftType;", "GetGetGiftTypeByName_Ljava_lang_String_Handler:CO.Valmelia.Sdk.Core.IRaveGiftsManagerInvoker, ValmeLia")]
		CO.Valmelia.Sdk.Core.IRaveGiftType GetGiftTypeByName (string p0);
		
		/// <summary>
		/// The request object overload and the string overload below share the listener type, so
		/// handlers can be reused between them.
		/// </summary>
		[Android.Runtime.Register ("grantGiftRequest", "(Lco/valmelia/sdk/core/RaveGiftRequest;Lco/valmelia/sdk/RaveCompletionListener;)V", "GetGrantGiftRequest_Lco_valmelia_sdk_core_RaveGiftRequest_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveGiftsManagerInvoker, ValmeLia")]
		void GrantGiftRequest (CO.Valmelia.Sdk.Core.IRaveGiftRequest p0, CO.Valmelia.Sdk.IRaveCompletionListener p1);
		
		[Android.Runtime.Register ("grantGiftRequestById", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V", "GetGrantGiftRequestById_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveGiftsManagerInvoker, ValmeLia")]
		void GrantGiftRequestById (string p0, CO.Valmelia.Sdk.IRaveCompletionListener p1);
		
		[Android.Runtime.Register ("ignoreGiftRequest", "(Lco/valmelia/sdk/core/RaveGiftRequest;Lco/valmelia/sdk/RaveCompletionListener;)V", "GetIgnoreGiftRequest_Lco_valmelia_sdk_core_RaveGiftRequest_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveGiftsManagerInvoker, ValmeLia")]
		void IgnoreGiftRequest (CO.Valmelia.Sdk.Core.IRaveGiftRequest p0, CO.Valmelia.Sdk.IRaveCompletionListener p1);
		
		[Android.Runtime.Register ("ignoreGiftRequestById", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V", "GetIgnoreGiftRequestById_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveGiftsManagerInvoker, ValmeLia")]
		void IgnoreGiftRequestById (string p0, CO.Valmelia.Sdk.IRaveCompletionListener p1);
		
		/// <summary>
		/// The JNI signature must match the Java declaration exactly, including the trailing ";" on
		/// object types. A mismatch surfaces only at run time as a missing method.
		/// </summary>
		[Android.Runtime.Register ("rejectGift", "(Lco/valmelia/sdk/core/RaveGift;Lco/valmelia/sdk/RaveCompletionListener;)V", "GetRejectGift_Lco_valmelia_sdk_core_RaveGift_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveGiftsManagerInvoker, ValmeLia")]
		void RejectGift (CO.Valmelia.Sdk.Core.IRaveGift p0, CO.Valmelia.Sdk.IRaveCompletionListener p1);
		
		[Android.Runtime.Register ("rejectGiftById", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V", "GetRejectGiftById_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveGiftsManagerInvoker, ValmeLia")]
		void RejectGiftById (string p0, CO.Valmelia.Sdk.IRaveCompletionListener p1);
		
		/// <summary>
		/// Unlike the ById and WithKey variants, which pass lists of strings, this one passes a
		/// list of user objects. All three report through RaveGiftResultListener.
		/// </summary>
		[Android.Runtime.Register ("requestGiftFromUsers", "(Lco/valmelia/sdk/core/RaveGiftType;Ljava/util/List;Lco/valmelia/sdk/core/RaveGiftsManager$RaveGiftResultListener;)V", "GetRequestGiftFromUsers_Lco_valmelia_sdk_core_RaveGiftType_Ljava_util_List_Lco_valmelia_sdk_core_RaveGiftsManager_RaveGiftResultListener_Handler:CO.Valmelia.Sdk.Core.IRaveGiftsManagerInvoker, ValmeLia")]
		void RequestGiftFromUsers (CO.Valmelia.Sdk.Core.IRaveGiftType p0, System.Collections.Generic.IList<CO.Valmelia.Sdk.Core.IRaveUser> p1, CO.Valmelia.Sdk.Core.IRaveGiftsManagerRaveGiftResultListener p2);
		
		/// <summary>
		/// The first two parameters are plain strings and a list of strings. Java receives them as
		/// java.lang.String and java.util.List.
		/// </summary>
		[Android.Runtime.Register ("requestGiftFromUsersById", "(Ljava/lang/String;Ljava/util/List;Lco/valmelia/sdk/core/RaveGiftsManager$RaveGiftResultListener;)V", "GetRequestGiftFromUsersById_Ljava_lang_String_Ljava_util_List_Lco_valmelia_sdk_core_RaveGiftsManager_RaveGiftResultListener_Handler:CO.Valmelia.Sdk.Core.IRaveGiftsManagerInvoker, ValmeLia")]
		void RequestGiftFromUsersById (string p0, System.Collections.Generic.IList<string> p1, CO.Valmelia.Sdk.Core.IRaveGiftsManagerRaveGiftResultListener p2);
		
		/// <summary>
		/// This has the same JNI shape as requestGiftFromUsersById, so only the Java method name
		/// distinguishes the two bindings.
		/// </summary>
		[Android.Runtime.Register ("requestGiftWithKeyFromUsers", "(Ljava/lang/String;Ljava/util/List;Lco/valmelia/sdk/core/RaveGiftsManager$RaveGiftResultListener;)V", "GetRequestGiftWithKeyFromUsers_Ljava_lang_String_Ljava_util_List_Lco_valmelia_sdk_core_RaveGiftsManager_RaveGiftResultListener_Handler:CO.Valmelia.Sdk.Core.IRaveGiftsManagerInvoker, ValmeLia")]
		void RequestGiftWithKeyFromUsers (string p0, System.Collections.Generic.IList<string> p1, CO.Valmelia.Sdk.Core.IRaveGiftsManagerRaveGiftResultListener p2);
		
		[Android.Runtime.Register ("sendGiftToUsers", "(Lco/valmelia/sdk/core/RaveGiftType;Ljava/util/List;Lco/valmelia/sdk/core/RaveGiftsManager$RaveGiftResultListener;)V", "GetSendGiftToUsers_Lco_valmelia_sdk_core_RaveGiftType_Ljava_util_List_Lco_valmelia_sdk_core_RaveGiftsManager_RaveGiftResultListener_Handler:CO.Valmelia.Sdk.Core.IRaveGiftsManagerInvoker, ValmeLia")]
		void SendGiftToUsers (CO.Valmelia.Sdk.Core.IRaveGiftType p0, System.Collections.Generic.IList<CO.Valmelia.Sdk.Core.IRaveUser> p1, CO.Valmelia.Sdk.Core.IRaveGiftsManagerRaveGiftResultListener p2);
		
		[Android.Runtime.Register ("sendGiftToUsersById", "(Ljava/lang/String;Ljava/util/List;Lco/valmelia/sdk/core/RaveGiftsManager$RaveGiftResultListener;)V", "GetSendGiftToUsersById_Ljava_lang_String_Ljava_util_List_Lco_valmelia_sdk_core_RaveGiftsManager_RaveGiftResultListener_Handler:CO.Valmelia.Sdk.Core.IRaveGiftsManagerInvoker, ValmeLia")]
		void SendGiftToUsersById (string p0, System.Collections.Generic.IList<string> p1, CO.Valmelia.Sdk.Core.IRaveGiftsManagerRaveGiftResultListener p2);
		
		/// <summary>
		/// This reports through RaveContactsGiftResultListener, which receives a list of
		/// RaveContactGiftResult, not the three string lists used by the user-targeted sends.
		/// </summary>
		[Android.Runtime.Register ("sendGiftWithKeyToContacts", "(Ljava/lang/String;Ljava/util/List;Lco/valmelia/sdk/core/RaveGiftsManager$RaveContactsGiftResultListener;)V", "GetSendGiftWithKeyToContacts_Ljava_lang_String_Ljava_util_List_Lco_valmelia_sdk_core_RaveGiftsManager_RaveContactsGiftResultListener_Handler:CO.Valmelia.Sdk.Core.IRaveGiftsManagerInvoker, ValmeLia")]
		void SendGiftWithKeyToContacts (string p0, System.Collections.Generic.IList<CO.Valmelia.Sdk.Core.IRaveContact> p1, CO.Valmelia.Sdk.Core.IRaveGiftsManagerRaveContactsGiftResultListener p2);
		
		/// <summary>
		/// This takes five arguments, the last being a RaveGiftAndShareResultListener. That
		/// listener receives both share requests and contact gift results.
		/// </summary>
		[Android.Runtime.Register ("sendGiftWithKeyToContactsAndShare", "(Ljava/lang/String;Ljava/util/List;Ljava/lang/String;Ljava/lang/String;Lco/valmelia/sdk/core/RaveGiftsManager$RaveGiftAndShareResultListener;)V", "GetSendGiftWithKeyToContactsAndShare_Ljava_lang_String_Ljava_util_List_Ljava_lang_String_Ljava_lang_String_Lco_valmelia_sdk_core_RaveGiftsManager_RaveGiftAndShareResultListener_Handler:CO.Valmelia.Sdk.Core.IRaveGiftsManagerInvoker, ValmeLia")]
		void SendGiftWithKeyToContactsAndShare (string p0, System.Collections.Generic.IList<CO.Valmelia.Sdk.Core.IRaveContact> p1, string p2, string p3, CO.Valmelia.Sdk.Core.IRaveGiftsManagerRaveGiftAndShareResultListener p4);
		
		/// <summary>
		/// This differs from sendGiftWithKeyToContactsAndShare only by an extra leading String
		/// parameter. Argument order is positional across JNI, so p0 and p1 must not be swapped.
		/// </summary>
		[Android.Runtime.Register ("sendGiftWithKeyToContactsAndShareVia", "(Ljava/lang/String;Ljava/lang/String;Ljava/util/List;Ljava/lang/String;Ljava/lang/String;Lco/valmelia/sdk/core/RaveGiftsManager$RaveGiftAndShareResultListener;)V", "GetSendGiftWithKeyToContactsAndShareVia_Ljava_lang_String_Ljava_lang_String_Ljava_util_List_Ljava_lang_String_Ljava_lang_String_Lco_valmelia_sdk_core_RaveGiftsManager_RaveGiftAndShareResultListener_Handler:CO.Valmelia.Sdk.Core.IRaveGiftsManagerInvoker, ValmeLia")]
		void SendGiftWithKeyToContactsAndShareVia (string p0, string p1, System.Collections.Generic.IList<CO.Valmelia.Sdk.Core.IRaveContact> p2, string p3, string p4, CO.Valmelia.Sdk.Core.IRaveGiftsManagerRaveGiftAndShareResultListener p5);
		
		[Android.Runtime.Register ("sendGiftWithKeyToUsers", "(Ljava/lang/String;Ljava/util/List;Lco/valmelia/sdk/core/RaveGiftsManager$RaveGiftResultListener;)V", "GetSendGiftWithKeyToUsers_Ljava_lang_String_Ljava_util_List_Lco_valmelia_sdk_core_RaveGiftsManager_RaveGiftResultListener_Handler:CO.Valmelia.Sdk.Core.IRaveGiftsManagerInvoker, ValmeLia")]
		void SendGiftWithKeyToUsers (string p0, System.Collections.Generic.IList<string> p1, CO.Valmelia.Sdk.Core.IRaveGiftsManagerRaveGiftResultListener p2);
		
		/// <summary>
		/// The completion listener tells the caller when GiftRequests can be read.
		/// </summary>
		[Android.Runtime.Register ("updateGiftRequests", "(Lco/valmelia/sdk/RaveCompletionListener;)V", "GetUpdateGiftRequests_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveGiftsManagerInvoker, ValmeLia")]
		void UpdateGiftRequests (CO.Valmelia.Sdk.IRaveCompletionListener p0);
		
		[Android.Runtime.Register ("updateGiftTypes", "(Lco/valmelia/sdk/RaveCompletionListener;)V", "GetUpdateGiftTypes_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveGiftsManagerInvoker, ValmeLia")]
		void UpdateGiftTypes (CO.Valmelia.Sdk.IRaveCompletionListener p0);
		
		/// <summary>
		/// Call this before reading Gifts or GetGiftById. The synchronous accessors only see what
		/// this call has loaded.
		/// </summary>
		[Android.Runtime.Register ("updateGifts", "(Lco/valmelia/sdk/RaveCompletionListener;)V", "GetUpdateGifts_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveGiftsManagerInvoker, ValmeLia")]
		void UpdateGifts (CO.Valmelia.Sdk.IRaveCompletionListener p0);
		
	}
	
	/// <summary>
	/// <para>Completion callback for RaveGiftsManager's sendGiftWithKeyToContacts method. </para>
	/// </summary>
	[global::Android.Runtime.Register ("co/valmelia/sdk/core/RaveGiftsManager$RaveContactsGiftResultListener", "", "CO.Valmelia.Sdk.Core.IRaveGiftsManagerRaveContactsGiftResultListenerInvoker")]
	public interface IRaveGiftsManagerRaveContactsGiftResultListener : global::Android.Runtime.IJavaObject, global::System.IDisposable {
		
		/// <summary>
		/// An IRaveGiftsManagerRaveContactsGiftResultListener receives the contact results and a
		/// RaveException. The Java signature allows either one to be null.
		/// </summary>
		[global::Android.Runtime.Register ("onComplete", "(Ljava/util/List;Lco/valmelia/sdk/RaveException;)V", "GetOnComplete_Ljava_util_List_Lco_valmelia_sdk_RaveException_Handler:CO.Valmelia.Sdk.Core.IRaveGiftsManagerRaveContactsGiftResultListenerInvoker, ValmeLia")]
		void OnComplete (global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Core.RaveGiftsManagerRaveContactGiftResult> p0, global::CO.Valmelia.Sdk.RaveException p1);
		
	}
	
	/// <summary>
	/// <para>Completion callback for RaveGiftsManager's sendGiftWithKeyToContactsAndShare method. </para>
	/// </summary>
	[global::Android.Runtime.Register ("co/valmelia/sdk/core/RaveGiftsManager$RaveGiftAndShareResultListener", "", "CO.Valmelia.Sdk.Core.IRaveGiftsManagerRaveGiftAndShareResultListenerInvoker")]
	public interface IRaveGiftsManagerRaveGiftAndShareResultListener : global::Android.Runtime.IJavaObject, global::System.IDisposable {
		
		/// <summary>
		/// This has three arguments in a fixed order: share requests, contact gift results, then
		/// the exception. Implementations must follow the JNI order.
		/// </summary>
		[global::Android.Runtime.Register ("onComplete", "(Ljava/util/List;Ljava/util/List;Lco/valmelia/sdk/RaveException;)V", "GetOnComplete_Ljava_util_List_Ljava_util_List_Lco_valmelia_sdk_RaveException_Handler:CO.Valmelia.Sdk.Core.IRaveGiftsManagerRaveGiftAndShareResultListenerInvoker, ValmeLia")]
		void OnComplete (global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Core.RaveSharingManagerRaveShareRequest> p0, global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Core.RaveGiftsManagerRaveContactGiftResult> p1, global::CO.Valmelia.Sdk.RaveException p2);
		
	}
	
	/// <summary>
	/// <para>Completion callback for RaveGiftsManager's fetchGiftContentForShareInstall method. </para>
	/// </summary>
	[global::Android.Runtime.Register ("co/valmelia/sdk/core/RaveGiftsManager$RaveGiftContentListener", "", "CO.Valmelia.Sdk.Core.IRaveGiftsManagerRaveGiftContentListenerInvoker")]
	public interface IRaveGiftsManagerRaveGiftContentListener : global::Android.Runtime.IJavaObject, global::System.IDisposable {
		
		/// <summary>
		/// This receives two strings and a RaveException. Both strings are Java references, so
		/// either may arrive as null.
		/// </summary>
		[global::Android.Runtime.Register ("onComplete", "(Ljava/lang/String;Ljava/lang/String;Lco/valmelia/sdk/RaveException;)V", "GetOnComplete_Ljava_lang_String_Ljava_lang_String_Lco_valmelia_sdk_RaveException_Handler:CO.Valmelia.Sdk.Core.IRaveGiftsManagerRaveGiftContentListenerInvoker, ValmeLia")]
		void OnComplete (string p0, string p1, global::CO.Valmelia.Sdk.RaveException p2);
		
	}
	
	/// <summary>
	/// <para>Completion callback for RaveGiftsManager's fetchGiftKeyForExternalId method. </para>
	/// </summary>
	[global::Android.Runtime.Register ("co/valmelia/sdk/core/RaveGiftsManager$RaveGiftKeyListener", "", "CO.Valmelia.Sdk.Core.IRaveGiftsManagerRaveGiftKeyListenerInvoker")]
	public interface IRaveGiftsManagerRaveGiftKeyListener : global::Android.Runtime.IJavaObject, global::System.IDisposable {
		
		/// <summary>
		/// This listener type is shared by fetchGiftKeyForExternalId and
		/// detachGiftKeyForExternalId, so one implementation can serve both.
		/// </summary>
		[global::Android.Runtime.Register ("onComplete", "(Ljava/lang/String;Lco/valmelia/sdk/RaveException;)V", "GetOnComplete_Ljava_lang_String_Lco_valmelia_sdk_RaveException_Handler:CO.Valmelia.Sdk.Core.IRaveGiftsManagerRaveGiftKeyListenerInvoker, ValmeLia")]
		void OnComplete (string p0, global::CO.Valmelia.Sdk.RaveException p1);
		
	}
	
	/// <summary>
	/// <para>Completion callback for RaveGiftsManager's sendGiftToUsers, sendGiftToUsersById, requestGiftFromUsers, requestGiftFromUsersById, sendGiftWithKeyToUsers, and requestGiftWithKeyFromUsers methods. </para>
	/// </summary>
	[global::Android.Runtime.Register ("co/valmelia/sdk/core/RaveGiftsManager$RaveGiftResultListener", "", "CO.Valmelia.Sdk.Core.IRaveGiftsManagerRaveGiftResultListenerInvoker")]
	public interface IRaveGiftsManagerRaveGiftResultListener : global::Android.Runtime.IJavaObject, global::System.IDisposable {
		
		/// <summary>
		/// This receives three separate string lists before the exception. The binding relies only
		/// on their position, not their names.
		/// </summary>
		[global::Android.Runtime.Register ("onComplete", "(Ljava/util/List;Ljava/util/List;Ljava/util/List;Lco/valmelia/sdk/RaveException;)V", "GetOnComplete_Ljava_util_List_Ljava_util_List_Ljava_util_List_Lco_valmelia_sdk_RaveException_Handler:CO.Valmelia.Sdk.Core.IRaveGiftsManagerRaveGiftResultListenerInvoker, ValmeLia")]
		void OnComplete (global::System.Collections.Generic.IList<string> p0, global::System.Collections.Generic.IList<string> p1, global::System.Collections.Generic.IList<string> p2, global::CO.Valmelia.Sdk.RaveException p3);
		
	}
}
