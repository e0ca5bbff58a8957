/*
 * Exposes a Java leaderboard object to .NET as an interface. Every member carries a Register
 * attribute giving the Java method name, its JNI signature and a connector to a static handler on
 * IRaveLeaderboardInvoker in the ValmeLia assembly. Read-only properties wrap the Java getters.
 * The score methods come in two shapes: plain queries that return a list, and update variants that
 * also take a completion listener. A typo in a name, signature or connector string still compiles,
 * so edits to these strings need care.
 */
namespace CO.Valmelia.Sdk.Core {
	/// <summary>
	/// <para>Represents the configuration and attributes of a leaderboard. </para>
	/// <para>Within a leaderboard, there are two sets of leaderboard scores: scores across all users are "global", and the scores for a certain user's connections are their "friends". </para>
	/// </summary>
	[Android.Runtime.Register ("co/valmelia/sdk/core/RaveLeaderboard", "", "CO.Valmelia.Sdk.Core.IRaveLeaderboardInvoker")]
	public interface IRaveLeaderboard : Android.Runtime.IJavaObject, System.IDisposable {
		
		/// <summary>
		/// The JNI signature returns java.lang.String, a reference type, so the value can be null.
		/// </summary>
		string Desc {
			[Android.Runtime.Register ("getDesc", "()Ljava/lang/String;", "GetGetDescHandler:CO.Valmelia.Sdk.Core.IRaveLeaderboardInvoker, ValmeLia")]
			get;
		}
		
		/// <summary>
		/// Declared as a boxed java.lang.Integer rather than a primitive int, so this and the other
		/// Integer properties can be null and need a check before use as a number.
		/// </summary>
		Java.Lang.Integer FriendsPosition {
			[Android.Runtime.Register ("getFriendsPosition", "()Ljava/lang/Integer;", "GetGetFriendsPositionHandler:CO.Valmelia.Sdk.Core.IRaveLeaderboardInvoker, ValmeLia")]
			get;
		}
		
		Java.Lang.Integer GlobalPosition {
			[Android.Runtime.Register ("getGlobalPosition", "()Ljava/lang/Integer;", "GetGetGlobalPositionHandler:CO.Valmelia.Sdk.Core.IRaveLeaderboardInvoker, ValmeLia")]
			get;
		}
		
		/// <summary>
		/// Uses the same boxed Integer pattern as the positions, so a null here is a separate case
		/// from a score of zero.
		/// </summary>
		Java.Lang.Integer HighScore {
			[Android.Runtime.Register ("getHighScore", "()Ljava/lang/Integer;", "GetGetHighScoreHandler:CO.Valmelia.Sdk.Core.IRaveLeaderboardInvoker, ValmeLia")]
			get;
		}
		
		/// <summary>
		/// Unlike the Integer properties, this maps to a primitive Java boolean ("Z"), so it is
		/// never null. The Java getter is named isAscending, which is why the connector is
		/// GetIsAscendingHandler rather than a GetGet form.
		/// </summary>
		bool IsAscending {
			[Android.Runtime.Register ("isAscending", "()Z", "GetIsAscendingHandler:CO.Valmelia.Sdk.Core.IRaveLeaderboardInvoker, ValmeLia")]
			get;
		}
		
		string Key {
			[Android.Runtime.Register ("getKey", "()Ljava/lang/String;", "GetGetKeyHandler:CO.Valmelia.Sdk.Core.IRaveLeaderboardInvoker, ValmeLia")]
			get;
		}
		
		Java.Lang.Integer LatestVersion {
			[Android.Runtime.Register ("getLatestVersion", "()Ljava/lang/Integer;", "GetGetLatestVersionHandler:CO.Valmelia.Sdk.Core.IRaveLeaderboardInvoker, ValmeLia")]
			get;
		}
		
		string Name {
			[Android.Runtime.Register ("getName", "()Ljava/lang/String;", "GetGetNameHandler:CO.Valmelia.Sdk.Core.IRaveLeaderboardInvoker, ValmeLia")]
			get;
		}
		
		/// <summary>
		/// Returned as a plain string; nothing in this interface parses or checks its format.
		/// </summary>
		string ResetCron {
			[Android.Runtime.Register ("getResetCron", "()Ljava/lang/String;", "GetGetResetCronHandler:CO.Valmelia.Sdk.Core.IRaveLeaderboardInvoker, ValmeLia")]
			get;
		}
		
		Java.Lang.Integer Sorter {
			[Android.Runtime.Register ("getSorter", "()Ljava/lang/Integer;", "GetGetSorterHandler:CO.Valmelia.Sdk.Core.IRaveLeaderboardInvoker, ValmeLia")]
			get;
		}
		
		/// <summary>
		/// Version and LatestVersion are separate boxed Integers; nothing here compares them, so
		/// any relation between them is left to the caller.
		/// </summary>
		Java.Lang.Integer Version {
			[Android.Runtime.Register ("getVersion", "()Ljava/lang/Integer;", "GetGetVersionHandler:CO.Valmelia.Sdk.Core.IRaveLeaderboardInvoker, ValmeLia")]
			get;
		}
		
		/// <summary>
		/// Both arguments are primitive Java ints ("II"), so they cannot be null, and the list is
		/// the direct return value with no listener involved.
		/// </summary>
		[Android.Runtime.Register ("getFriendsScores", "(II)Ljava/util/List;", "GetGetFriendsScores_IIHandler:CO.Valmelia.Sdk.Core.IRaveLeaderboardInvoker, ValmeLia")]
		System.Collections.Generic.IList<CO.Valmelia.Sdk.Core.IRaveScore> GetFriendsScores (int p0, int p1);
		
		[Android.Runtime.Register ("getGlobalScores", "(II)Ljava/util/List;", "GetGetGlobalScores_IIHandler:CO.Valmelia.Sdk.Core.IRaveLeaderboardInvoker, ValmeLia")]
		System.Collections.Generic.IList<CO.Valmelia.Sdk.Core.IRaveScore> GetGlobalScores (int p0, int p1);
		
		/// <summary>
		/// Takes a single int, unlike GetFriendsScores which takes two; the Adjacent variant below
		/// has the same single-int shape.
		/// </summary>
		[Android.Runtime.Register ("getMyFriendsScores", "(I)Ljava/util/List;", "GetGetMyFriendsScores_IHandler:CO.Valmelia.Sdk.Core.IRaveLeaderboardInvoker, ValmeLia")]
		System.Collections.Generic.IList<CO.Valmelia.Sdk.Core.IRaveScore> GetMyFriendsScores (int p0);
		
		[Android.Runtime.Register ("getMyFriendsScoresAdjacent", "(I)Ljava/util/List;", "GetGetMyFriendsScoresAdjacent_IHandler:CO.Valmelia.Sdk.Core.IRaveLeaderboardInvoker, ValmeLia")]
		System.Collections.Generic.IList<CO.Valmelia.Sdk.Core.IRaveScore> GetMyFriendsScoresAdjacent (int p0);
		
		[Android.Runtime.Register ("getMyGlobalScores", "(I)Ljava/util/List;", "GetGetMyGlobalScores_IHandler:CO.Valmelia.Sdk.Core.IRaveLeaderboardInvoker, ValmeLia")]
		System.Collections.Generic.IList<CO.Valmelia.Sdk.Core.IRaveScore> GetMyGlobalScores (int p0);
		
		[Android.Runtime.Register ("getMyGlobalScoresAdjacent", "(I)Ljava/util/List;", "GetGetMyGlobalScoresAdjacent_IHandler:CO.Valmelia.Sdk.Core.IRaveLeaderboardInvoker, ValmeLia")]
		System.Collections.Generic.IList<CO.Valmelia.Sdk.Core.IRaveScore> GetMyGlobalScoresAdjacent (int p0);
		
		/// <summary>
		/// Takes a RaveLeaderboardsRequest, a class rather than an interface, and returns the list
		/// directly with no listener.
		/// </summary>
		[Android.Runtime.Register ("getScores", "(Lco/valmelia/sdk/core/RaveLeaderboardsRequest;)Ljava/util/List;", "GetGetScores_Lco_valmelia_sdk_core_RaveLeaderboardsRequest_Handler:CO.Valmelia.Sdk.Core.IRaveLeaderboardInvoker, ValmeLia")]
		System.Collections.Generic.IList<CO.Valmelia.Sdk.Core.IRaveScore> GetScores (CO.Valmelia.Sdk.Core.RaveLeaderboardsRequest p0);
		
		/// <summary>
		/// Returns void ("V"), so the caller learns the outcome of a submission only through the
		/// completion listener.
		/// </summary>
		[Android.Runtime.Register ("submitScore", "(ILco/valmelia/sdk/RaveCompletionListener;)V", "GetSubmitScore_ILco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveLeaderboardInvoker, ValmeLia")]
		void SubmitScore (int p0, CO.Valmelia.Sdk.IRaveCompletionListener p1);
		
		/// <summary>
		/// Unlike SubmitScore, each update method both returns a list and takes a completion
		/// listener as its last argument, so one call yields a return value and also involves the
		/// listener.
		/// </summary>
		[Android.Runtime.Register ("updateFriendsScores", "(IILco/valmelia/sdk/RaveCompletionListener;)Ljava/util/List;", "GetUpdateFriendsScores_IILco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveLeaderboardInvoker, ValmeLia")]
		System.Collections.Generic.IList<CO.Valmelia.Sdk.Core.IRaveScore> UpdateFriendsScores (int p0, int p1, CO.Valmelia.Sdk.IRaveCompletionListener p2);
		
		[Android.Runtime.Register ("updateGlobalScores", "(IILco/valmelia/sdk/RaveCompletionListener;)Ljava/util/List;", "GetUpdateGlobalScores_IILco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveLeaderboardInvoker, ValmeLia")]
		System.Collections.Generic.IList<CO.Valmelia.Sdk.Core.IRaveScore> UpdateGlobalScores (int p0, int p1, CO.Valmelia.Sdk.IRaveCompletionListener p2);
		
		[Android.Runtime.Register ("updateMyFriendsScores", "(ILco/valmelia/sdk/RaveCompletionListener;)Ljava/util/List;", "GetUpdateMyFriendsScores_ILco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveLeaderboardInvoker, ValmeLia")]
		System.Collections.Generic.IList<CO.Valmelia.Sdk.Core.IRaveScore> UpdateMyFriendsScores (int p0, CO.Valmelia.Sdk.IRaveCompletionListener p1);
		
		[Android.Runtime.Register ("updateMyFriendsScoresAdjacent", "(ILco/valmelia/sdk/RaveCompletionListener;)Ljava/util/List;", "GetUpdateMyFriendsScoresAdjacent_ILco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveLeaderboardInvoker, ValmeLia")]
		System.Collections.Generic.IList<CO.Valmelia.Sdk.Core.IRaveScore> UpdateMyFriendsScoresAdjacent (int p0, CO.Valmelia.Sdk.IRaveCompletionListener p1);
		
		[Android.Runtime.Register ("updateMyGlobalScores", "(ILco/valmelia/sdk/RaveCompletionListener;)Ljava/util/List;", "GetUpdateMyGlobalScores_ILco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveLeaderboardInvoker, ValmeLia")]
		System.Collections.Generic.IList<CO.Valmelia.Sdk.Core.IRaveScore> UpdateMyGlobalScores (int p0, CO.Valmelia.Sdk.IRaveCompletionListener p1);
		
		/// <summary>
		/// Keeps the same shape as its GetMyGlobalScoresAdjacent counterpart, with the listener
		/// appended after the int argument.
		/// </summary>
		[Android.Runtime.Register ("updateMyGlobalScoresAdjacent", "(ILco/valmelia/sdk/RaveCompletionListener;)Ljava/util/List;", "GetUpdateMyGlobalScoresAdjacent_ILco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveLeaderboardInvoker, ValmeLia")]
		System.Collections.Generic.IList<CO.Valmelia.Sdk.Core.IRaveScore> UpdateMyGlobalScoresAdjacent (int p0, CO.Valmelia.Sdk.IRaveCompletionListener p1);
		
	}
}
