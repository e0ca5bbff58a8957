using Android.Runtime;

namespace CO.Valmelia.Sdk.Core
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveSharingManager']"
	[Register ("co/valmelia/sdk/core/RaveSharingManager", "", "CO.Valmelia.Sdk.Core.IRaveSharingManagerInvoker")]
	public interface IRaveSharingManager : global::Android.Runtime.IJavaObject, global::System.IDisposable
	{

		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveSharingManager']/method[@name='clearExternalIdForShareInstall' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("clearExternalIdForShareInstall", "(Ljava/lang/String;)V", "GetClearExternalIdForShareInstall_Ljava_lang_String_Handler:CO.Valmelia.Sdk.Core.IRaveSharingManagerInvoker, ValmeLia")]
		void ClearExternalIdForShareInstall (string p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveSharingManager']/method[@name='getExternalIdForShareInstall' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("getExternalIdForShareInstall", "(Ljava/lang/String;)Ljava/lang/String;", "GetGetExternalIdForShareInstall_Ljava_lang_String_Handler:CO.Valmelia.Sdk.Core.IRaveSharingManagerInvoker, ValmeLia")]
		string GetExternalIdForShareInstall (string p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveSharingManager']/method[@name='postToFacebook' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='co.valmelia.sdk.RaveCompletionListener']]"
		[Register ("postToFacebook", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V", "GetPostToFacebook_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveSharingManagerInvoker, ValmeLia")]
		void PostToFacebook (string p0, global::CO.Valmelia.Sdk.IRaveCompletionListener p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveSharingManager']/method[@name='postToFacebookWithImage' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='co.valmelia.sdk.RaveCompletionListener']]"
		[Register ("postToFacebookWithImage", "(Ljava/lang/String;Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V", "GetPostToFacebookWithImage_Ljava_lang_String_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveSharingManagerInvoker, ValmeLia")]
		void PostToFacebookWithImage (string p0, string p1, global::CO.Valmelia.Sdk.IRaveCompletionListener p2);

		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveSharingManager']/method[@name='postToGooglePlusWithImage' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='co.valmelia.sdk.RaveCompletionListener']]"
		[Register ("postToGooglePlusWithImage", "(Ljava/lang/String;Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V", "GetPostToGooglePlusWithImage_Ljava_lang_String_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveSharingManagerInvoker, ValmeLia")]
		void PostToGooglePlusWithImage (string p0, string p1, global::CO.Valmelia.Sdk.IRaveCompletionListener p2);

		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveSharingManager']/method[@name='share' and count(parameter)=4 and parameter[1][@type='java.util.List'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.String'] and parameter[4][@type='co.valmelia.sdk.core.RaveSharingManager.RaveShareRequestsListener']]"
		[Register ("share", "(Ljava/util/List;Ljava/lang/String;Ljava/lang/String;Lco/valmelia/sdk/core/RaveSharingManager$RaveShareRequestsListener;)V", "GetShare_Ljava_util_List_Ljava_lang_String_Ljava_lang_String_Lco_valmelia_sdk_core_RaveSharingManager_RaveShareRequestsListener_Handler:CO.Valmelia.Sdk.Core.IRaveSharingManagerInvoker, ValmeLia")]
		void Share (global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Core.IRaveContact> p0, string p1, string p2, global::CO.Valmelia.Sdk.Core.IRaveSharingManagerRaveShareRequestsListener p3);

		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveSharingManager']/method[@name='shareVia' and count(parameter)=5 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.util.List'] and parameter[3][@type='java.lang.String'] and parameter[4][@type='java.lang.String'] and parameter[5][@type='co.valmelia.sdk.core.RaveSharingManager.RaveShareRequestsListener']]"
		[Register ("shareVia", "(Ljava/lang/String;Ljava/util/List;Ljava/lang/String;Ljava/lang/String;Lco/valmelia/sdk/core/RaveSharingManager$RaveShareRequestsListener;)V", "GetShareVia_Ljava_lang_String_Ljava_util_List_Ljava_lang_String_Ljava_lang_String_Lco_valmelia_sdk_core_RaveSharingManager_RaveShareRequestsListener_Handler:CO.Valmelia.Sdk.Core.IRaveSharingManagerInvoker, ValmeLia")]
		void ShareVia (string p0, global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Core.IRaveContact> p1, string p2, string p3, global::CO.Valmelia.Sdk.Core.IRaveSharingManagerRaveShareRequestsListener p4);

		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveSharingManager']/method[@name='tweet' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='co.valmelia.sdk.RaveCompletionListener']]"
		[Register ("tweet", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V", "GetTweet_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveSharingManagerInvoker, ValmeLia")]
		void Tweet (string p0, global::CO.Valmelia.Sdk.IRaveCompletionListener p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveSharingManager']/method[@name='tweetWithImage' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='co.valmelia.sdk.RaveCompletionListener']]"
		[Register ("tweetWithImage", "(Ljava/lang/String;Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V", "GetTweetWithImage_Ljava_lang_String_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveSharingManagerInvoker, ValmeLia")]
		void TweetWithImage (string p0, string p1, global::CO.Valmelia.Sdk.IRaveCompletionListener p2);

	}
}
