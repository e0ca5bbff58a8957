/*
 * Declares the .NET view of the Java interface co/valmelia/sdk/core/RaveLeaderboardsManager, so C#
 * code can read leaderboards, positions and high scores through a Java object and submit or
 * refresh scores. Each member's Register attribute pairs it with a Java method name, a JNI
 * signature and a connector that names a handler on IRaveLeaderboardsManagerInvoker in the
 * ValmeLia assembly. A Java instance handed back to C# is wrapped in that invoker type. The
 * lookups return their values directly, while SubmitScore, UpdateLeaderboard and
 * UpdateLeaderboards return void and take an IRaveCompletionListener as their last argument. The
 * Java name and signature strings must match the Java method exactly, because the runtime finds
 * the method by them.
 */
using Android.Runtime;

namespace CO.Valmelia.Sdk.Core
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveLeaderboardsManager']"
	[Register ("co/valmelia/sdk/core/RaveLeaderboardsManager", "", "CO.Valmelia.Sdk.Core.IRaveLeaderboardsManagerInvoker")]
	public interface IRaveLeaderboardsManager : global::Android.Runtime.IJavaObject, global::System.IDisposable
	{

		global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Core.IRaveLeaderboard> Leaderboards {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveLeaderboardsManager']/method[@name='getLeaderboards' and count(parameter)=0]"
			[Register ("getLeaderboards", "()Ljava/util/List;", "GetGetLeaderboardsHandler:CO.Valmelia.Sdk.Core.IRaveLeaderboardsManagerInvoker, ValmeLia")]
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveLeaderboardsManager']/method[@name='getFriendsPosition' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("getFriendsPosition", "(Ljava/lang/String;)Ljava/lang/Integer;", "GetGetFriendsPosition_Ljava_lang_String_Handler:CO.Valmelia.Sdk.Core.IRaveLeaderboardsManagerInvoker, ValmeLia")]
		global::Java.Lang.Integer GetFriendsPosition (string p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveLeaderboardsManager']/method[@name='getGlobalPosition' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("getGlobalPosition", "(Ljava/lang/String;)Ljava/lang/Integer;", "GetGetGlobalPosition_Ljava_lang_String_Handler:CO.Valmelia.Sdk.Core.IRaveLeaderboardsManagerInvoker, ValmeLia")]
		global::Java.Lang.Integer GetGlobalPosition (string p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveLeaderboardsManager']/method[@name='getHighScore' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("getHighScore", "(Ljava/lang/String;)Ljava/lang/Integer;", "GetGetHighScore_Ljava_lang_String_Handler:CO.Valmelia.Sdk.Core.IRaveLeaderboardsManagerInvoker, ValmeLia")]
		global::Java.Lang.Integer GetHighScore (string p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveLeaderboardsManager']/method[@name='getLeaderboard' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("getLeaderboard", "(Ljava/lang/String;)Lco/valmelia/sdk/core/RaveLeaderboard;", "GetGetLeaderboard_Ljava_lang_String_Handler:CO.Valmelia.Sdk.Core.IRaveLeaderboardsManagerInvoker, ValmeLia")]
		global::CO.Valmelia.Sdk.Core.IRaveLeaderboard GetLeaderboard (string p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveLeaderboardsManager']/method[@name='getLeaderboardScores' and count(parameter)=1 and parameter[1][@type='co.valmelia.sdk.core.RaveLeaderboardsRequest']]"
		[Register ("getLeaderboardScores", "(Lco/valmelia/sdk/core/RaveLeaderboardsRequest;)Ljava/util/List;", "GetGetLeaderboardScores_Lco_valmelia_sdk_core_RaveLeaderboardsRequest_Handler:CO.Valmelia.Sdk.Core.IRaveLeaderboardsManagerInvoker, ValmeLia")]
		global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Core.IRaveScore> GetLeaderboardScores (global::CO.Valmelia.Sdk.Core.RaveLeaderboardsRequest p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveLeaderboardsManager']/method[@name='submitScore' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int'] and parameter[3][@type='co.valmelia.sdk.RaveCompletionListener']]"
		[Register ("submitScore", "(Ljava/lang/String;ILco/valmelia/sdk/RaveCompletionListener;)V", "GetSubmitScore_Ljava_lang_String_ILco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveLeaderboardsManagerInvoker, ValmeLia")]
		void SubmitScore (string p0, int p1, global::CO.Valmelia.Sdk.IRaveCompletionListener p2);

		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveLeaderboardsManager']/method[@name='updateLeaderboard' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='co.valmelia.sdk.RaveCompletionListener']]"
		[Register ("updateLeaderboard", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V", "GetUpdateLeaderboard_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveLeaderboardsManagerInvoker, ValmeLia")]
		void UpdateLeaderboard (string p0, global::CO.Valmelia.Sdk.IRaveCompletionListener p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveLeaderboardsManager']/method[@name='updateLeaderboards' and count(parameter)=1 and parameter[1][@type='co.valmelia.sdk.RaveCompletionListener']]"
		[Register ("updateLeaderboards", "(Lco/valmelia/sdk/RaveCompletionListener;)V", "GetUpdateLeaderboards_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveLeaderboardsManagerInvoker, ValmeLia")]
		void UpdateLeaderboards (global::CO.Valmelia.Sdk.IRaveCompletionListener p0);

	}
}
