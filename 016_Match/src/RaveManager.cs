/*
 * Wraps calls to the Rave SDK: each Fetch method starts an asynchronous request and passes a
 * listener, and the listener's callback either stores the result in a static field or only logs
 * it. The two Task methods are coroutine iterators that start a request, then keep yielding until
 * the callback sets a local flag, and hand back their result through a TaskResult. Friend loading
 * keeps only Facebook contacts, turns them into SocialUser objects and reports the count as an
 * event.
 */
using CO.Valmelia.Sdk;
using CO.Valmelia.Sdk.Core;
using static CO.Valmelia.Sdk.ValmeLia;
using Lime;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Match
{
	public class RaveManager
	{
		/// <summary>
		/// Set by UserKeyListener after FetchADK completes, and null until then; it takes whatever
		/// key the callback passes, even when an error is also reported.
		/// </summary>
		public static string ADK;
		public static IList<RaveAppDataKeyUserPair> UserKeySet;
		/// <summary>
		/// Set the same way by AccessTokenListener after FetchAccessToken.
		/// </summary>
		public static string AccessToken;

		public static string GetAppDataKey()
		{
			return AppDataKeysManager.LastSelectedKey;
		}

		public static void FetchADK()
		{
			AppDataKeysManager.FetchUserKey(RaveUsers.Current.RaveId, new UserKeyListener());
		}

		public static void FetchAccessToken()
		{
			RaveUsers.FetchAccessToken(new AccessTokenListener());
		}

		public static void FetchCurrentState()
		{
			AppDataKeysManager.FetchCurrentState(new CurrentStateListener());
		}

		/// <summary>
		/// On success result.Value gets a copy of the identity list; on an exception the value
		/// stays as it was and the error is only logged. The finally block sets the flag, so the
		/// loop ends whether or not the callback succeeded.
		/// </summary>
		public static IEnumerator<object> FetchIdentitiesTask(TaskResult<List<string>> result)
		{
			var finished = false;
			RaveUsers.FetchIdentities(new RaveItentitiesListener((list, exception) => {
				try {
					if (exception != null) {
						Debug.Write("fetch identities failed: {0}", exception);
						return;
					}
					result.Value = list.ToList();
				}
				finally {
					finished = true;
				}
			}));
			while (!finished) {
				yield return null;
			}
		}

		/// <summary>
		/// The listeners derive from Java.Lang.Object so that they can be passed to the Java SDK as
		/// implementations of its listener interfaces.
		/// </summary>
		class UserKeyListener : Java.Lang.Object, IRaveAppDataKeysManagerAppDataKeyListener
		{
			public void OnComplete(string adk, RaveException raveException)
			{
				RaveManager.ADK = adk;
				Debug.Write("user ADK: {0}", adk);
				if (raveException != null) {
					Debug.Write("UserKeyListenerError:{0}", raveException);
				}
			}
		}
		class AccessTokenListener : Java.Lang.Object, IAccessTokenListener
		{
			public void OnComplete(string accessToken, RaveException raveException)
			{
				RaveManager.AccessToken = accessToken;
				Debug.Write("AccessToken : {0}", accessToken);
				if (raveException != null) {
					Debug.Write("AccessToken: {0}", raveException);
				}
			}
		}

		class CurrentStateListener : Java.Lang.Object, IRaveAppDataKeysManagerRaveAppDataKeysStateListener
		{
			public void OnComplete(string current, IList<string> rejected, IList<string> unresolved, RaveException error)
			{
				Debug.Write(
					"AppDataKeys State:\n\tcurrent:{0}\n\trejected:{1}\n\tunresolved:{2}\n\terror:{3}",
					current,
					"\n\t\t" + string.Join("\n\t\t", rejected),
					"\n\t\t" + string.Join("\n\t\t", unresolved),
					error
				);
			}
		}

		class RaveItentitiesListener : Java.Lang.Object, IRaveUsersManagerRaveIdentitiesListener
		{
			public Action<IList<string>, RaveException> onComplete;

			public RaveItentitiesListener(Action<IList<string>, RaveException> onComplete)
			{
				this.onComplete = onComplete;
			}

			public void OnComplete(IList<string> list, RaveException raveException)
			{
				if (onComplete != null) {
					onComplete(list, raveException);
				}
			}
		}


		public static IEnumerator<object> LoadFriendsTask(TaskResult<List<Social.SocialUser>> task)
		{
			Lime.Logger.Write("Rave Loading friends...");

			var loadFriendsCompleted = false;
			var friends = new List<Social.SocialUser>();

			RaveContacts.UpdateAll (new CompletionListener(exception => {
				// The flag stops a second callback from adding the same friends twice.
				if (!loadFriendsCompleted) {
					loadFriendsCompleted = true;

					if (exception != null) {
						Lime.Logger.Write("Rave LoadFriends error: {0}", exception.ToString());
					} else if (RaveContacts.All.Count > 0) {
						Lime.Logger.Write("Rave LoadFriends started!");
						addFriendsFromArray (RaveContacts.All, friends);
					}
				}
			}));
			// The list is handed to the caller before the callback runs and is filled in place, so
			// it is complete only when the coroutine ends.
			task.Value = friends;
			while (!loadFriendsCompleted) {
				yield return 0;	
			}
		}

		public static void addFriendsFromArray(IList<IRaveContact> homies, List<Social.SocialUser> friends){
			foreach(IRaveContact rc in homies){

				Lime.Logger.Write("Rave: Friends loaded ({0})", friends.Count);

				if (rc.IsFacebook) {

					Lime.Logger.Write("Rave: Friends loaded ({0})", friends.Count);

					var user = new Social.SocialUser ();

					if (rc.User != null) {
						user.FacebookId = rc.User.FacebookId;
						user.Email = rc.User.Email;
						user.RaveId = rc.User.RaveId;
					} else {
						// A contact with no linked Rave user gets its Facebook id from its
						// external ids, and no email is set.
						var facebookId = rc.ExternalIds["Facebook"];
						user.FacebookId = facebookId;
						user.RaveId = rc.RaveId;
					}
					user.Name = rc.DisplayName;
					user.NewPictureUrl = rc.PictureURL;
					user.IsRegisteredForMessaging = true;

					friends.Add(user);

				}
			}

			Lime.Logger.Write("Rave: Friends loaded ({0})", friends.Count);

			// Fires a "count" event with the final number of friends loaded.
			Match.Kontagent.FireEvent("count", friends.Count, 1, "friends", "loaded");

		}
	}
}
