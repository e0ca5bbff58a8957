/*
 * Game-facing social actions on the active Facebook session: feed posts and request dialogs shown
 * through the SDK's web dialogs, and loading, filtering and deleting app requests through
 * FacebookAndroidAllInOne. The enumerator methods are coroutines, so each yielded value or nested
 * enumerator lets other work run while a dialog is open or a background request runs.
 * LoadRequestsTask fetches the raw request JSON. ParseRequestList keeps an entry only if its type
 * validates, it has not expired and it does not repeat a life request. SendRequest shows the
 * request dialog and waits for it to close, and OnCompleteListener handles the outcome.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Lime;
using Match;
using Match.Facebook;
using Xamarin.Facebook;
using Xamarin.Facebook.Widget;
using Android.Content;

namespace Match.Facebook
{
	public static class OpenGraph
	{
		/// <summary>
		/// Ends after a single step: the feed dialog is shown but not awaited, so the caller learns
		/// nothing of the post's outcome.
		/// </summary>
		public static IEnumerator<object> PostUserWall(string caption, string description, string userId=null, string icon=null)
		{
			if (Toolbox.IsNetworkAvailable()) {
				Logger.Write("Facebook: Posting to user wall");

				if (icon == null) {
					icon = "Logo.png";
				}

				var name = "[505]Gummy Drop!".Localize();
				var link = "http://www.games.example/daily/gummy-drop/";
				var picture = RemoteStorage.AssetServerUrl + "/opengraph/icons/" + icon;

				// Values and names are paired by index, so any addition must go to both lists at
				// the same position; the optional recipient is appended last under "to".
				var argumentValues = new List<string> { name, caption, description, link, picture };
				var argumentNames = new List<string> { "name", "caption", "description", "link", "picture" };

				if (userId != null) {
					argumentValues.Add(userId);
					argumentNames.Add("to");
				}
				var arguments = new Bundle();

				for (var i = 0; i < argumentNames.Count; i++) {
					arguments.PutString(argumentNames[i], argumentValues[i]);
				}

				var builder = new WebDialog.FeedDialogBuilder(ActivityDelegate.Instance.Activity, Session.ActiveSession, arguments);
				var dialog = builder.Build();
				dialog.Show();
			} else {
				new NoInternetConnectionDialog(false);
			}
			yield break;
		}

		public static string GetObjectPrefixUrl()
		{
			return RemoteStorage.ServerUrl + "/opengraph/objects";
		}

		public static string GetRedirectUri() 
		{
			return RemoteStorage.ServerUrl + "/opengraph/worldsaga.php";
		}

		public static IEnumerator<object> DeleteObject(string objectId, TaskResult<bool> result = null)
		{
			// A caller that passes no result still gets a working one inside, but cannot read it.
			result = result ?? new TaskResult<bool>();

			Logger.Write("Facebook: Deleting " + objectId);
			// The connecting dialog stays up while the delete runs and is disposed when the block
			// is left, including when the enumerator is disposed early.
			using (new ConnectingDialog())
			{
				yield return FacebookAndroidAllInOne.DeleteObject(objectId, result);
				Logger.Write("Facebook: Deleted");
			}
		}

		public static void LikeAnyURLExceptFacebookPages(string url)
		{
		}

		public static bool IsFacebookPageLiked(string pageId)
		{
			return true;
		}

		public static IEnumerator<object> LoadRequestsTask(List<FacebookRequest> requests)
		{
			Logger.Write("Facebook: Loading requests");

			TaskResult<Json> tr = new TaskResult<Json>();

			yield return FacebookAndroidAllInOne.LoadRequests(tr);

			// A null value means the Graph call failed, and the caller's list is left unchanged.
			if (tr.Value != null) {
				yield return ParseRequestList(requests, tr.Value);
			}
		}

		private static IEnumerator<object> ParseRequestList(List<FacebookRequest> requests, Json json)
		{
			// Requests are appended to the caller's list, so the duplicate check also sees
			// requests already in it.
			foreach (Json jsonReq in json.Enumerate("data")) {
				FacebookRequest parsedRequest = OpenGraph.ParseRequest(jsonReq);
				if (parsedRequest != null && FacebookRequest.ValidateRequestType(parsedRequest.Type) && !OpenGraph.IsRequestExpired(parsedRequest) && !OpenGraph.IsLifeRequestDuplicate(parsedRequest, requests)) {
					requests.Add(parsedRequest);
				}
			}

			yield return 0;
		}

		private static bool IsLifeRequestDuplicate(FacebookRequest request, List<FacebookRequest> requests)
		{
			// A config value of 0 keeps only the first AskForLife and the first GiveLife request
			// from each friend; any other value keeps them all. Example: two AskForLife requests
			// from friend 7 leave one entry, while an AskForLife and a GiveLife from that friend
			// both stay.
			if (The.Config.ShowRequestsFromSameFriend == 0) {
				if (request.RequestType == FacebookRequestType.AskForLife && request.RequestType != null) {
					if (requests.Any(r => r.RequestType == FacebookRequestType.AskForLife && r.RequestType != null && r.FriendId == request.FriendId)) return true;
				}
				if (request.RequestType == FacebookRequestType.GiveLife && request.RequestType != null) {
					if (requests.Any(r => r.RequestType == FacebookRequestType.GiveLife && r.RequestType != null && r.FriendId == request.FriendId)) return true;
				}
			}
			return false;
		}

		private static bool IsRequestExpired(FacebookRequest request)
		{
			// Age is measured against server time in seconds; with an expiration of 86400, a
			// request created 90000 seconds ago is dropped.
			return (TimeServer.GetTime() - request.CreationDateTime).TotalSeconds > The.Config.FacebookRequestExpirationTime;
		}

		private static FacebookRequest ParseRequest(Json json)
		{
			// The type is read from the request's data field, which SendRequest fills with the
			// request type's id.
			FacebookRequest request = new FacebookRequest {
				Id = json.GetString("id"),
				FriendId = json.GetString("from/id"),
				Message = json.GetString("message"),
				Type = json.GetString("data"),
				CreationDateTime = json.GetDateTime("created_time"),
			};
			return request;
		}

		public static void PostGiveLife()
		{
			var instanceString = OpenGraph.GetObjectPrefixUrl() + "/life.html";
			PostStory("give", (new {life = instanceString}));
		}

		public static void PostGiveExtraMoves()
		{
			var instanceString = OpenGraph.GetObjectPrefixUrl() + "/extramoves.html";
			PostStory("give", (new {extramove = instanceString}));
		}

		public static void PostStory(string action, object args)
		{
		}

		public static IEnumerator<object> SendRequest(FacebookRequestType requestType, int maxRecipients=0, string userId=null, System.Action successHandler = null, bool isInvite=false)
		{
			var message = requestType.GetMessage();

			// Login is judged by the stored token rather than the SDK session; a stored token with
			// no session stops sync and opens a session, passing 60, before the dialog.
			if (The.FacebookDB.AccessToken == null) {
				new AlertDialog("[28]Please login to Facebook first.");
			} else {
				if (Session.ActiveSession == null)
				{
					The.SocialManager.TryStopSync();
					yield return The.SocialManager.OpenFacebookSession(60);
				}
				Logger.Write("Facebook: Sending request");
				var parameters = new Bundle();
				parameters.PutString("frictionless", "1");
				parameters.PutString("message", message);
				parameters.PutString("data", requestType.GetId());

				if (userId != null)
				{
					Logger.Write("Facebook: Sending to {0}", userId);
					parameters.PutString("to", userId);
				}

				if(isInvite)
				{
					// For invites, the friend picker offers only friends who do not use the app.
					parameters.PutString("filters", "app_non_users");
				}

				var listener = new OnCompleteListener();
				listener.SuccessHandler = successHandler;
				listener.RequestType = requestType;

				// The listener must be attached before Show, because it is the only place where
				// the dialog's outcome is handled.
				var dialog = new WebDialog.RequestsDialogBuilder(ActivityDelegate.Instance.Activity, Session.ActiveSession, parameters).Build();

				//<required>
				dialog.OnCompleteListener = listener;
				//</required>

				dialog.Show();

				// Yielding each step keeps the caller's coroutine suspended until the user closes
				// the dialog.
				while (dialog.IsShowing)
				{
					yield return 0;
				}

				Logger.Write("Facebook: Send request totally complete.");
			}
		}

		/// <summary>
		/// Turns the request dialog's result into game dialogs, the caller's success action and the
		/// lives counters.
		/// </summary>
		public class OnCompleteListener : Java.Lang.Object, WebDialog.IOnCompleteListener
		{
			public Action SuccessHandler;

			public FacebookRequestType RequestType;

			public void OnComplete(Bundle bundle, Xamarin.Facebook.FacebookException exception)
			{
				if (exception != null)
				{
					var showNoConnectionDialog = false;
					var message = exception.ToString();
					// A name-resolution failure shows the no-connection dialog. A cancellation or
					// a service error with code 4201 shows nothing. Any other error shows the
					// generic alert.
					if (message.Contains("net::ERR_NAME_NOT_RESOLVED")) {
						new NoInternetConnectionDialog(false);
					} else {
						if(exception.GetType() == typeof(Xamarin.Facebook.FacebookServiceException) && ((Xamarin.Facebook.FacebookServiceException)exception).RequestError.ErrorCode == 4201)
						{
							showNoConnectionDialog = true;
						}
						if(exception.GetType() == typeof(Xamarin.Facebook.FacebookOperationCanceledException))
						{
							showNoConnectionDialog = true;
						}
						if (!showNoConnectionDialog)
						{
							var alert = new AlertDialog("[2]Facebook connection unavailable. Please try again later.");
							alert.WaitForDisappear();
						}
					}
					Console.WriteLine("Facebook expcetion: " + exception.ToString());
				} else {
					var requestId = bundle.GetString("request");
					// A request id in the bundle marks a sent request; when it is absent, the
					// dialog was closed without sending.
					if (requestId != null) {
						SuccessHandler.SafeInvoke();
						// Each counter is saved right after it is incremented rather than left for
						// a later save.
						if(RequestType == FacebookRequestType.GiveLife)
						{
							The.ApplicationData.IncrementSharedLivesCounter();
							The.ApplicationData.Save();
						}
						if(RequestType == FacebookRequestType.AskForLife)
						{
							The.ApplicationData.IncrementRequestedLivesCounter();
							The.ApplicationData.Save();
						}
						Logger.Write("Facebook: Request sent");
					} else {
						Console.WriteLine("Facebook request cancelled");
					}
				}
			}
		}
	}
}
