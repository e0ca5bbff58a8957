/*
 * Runs a rating flow as a coroutine on the world task list. It opens a web page through an Android
 * intent, then posts an identity request to the ratings endpoint on a background task and shows a
 * generated dialog built from the JSON reply. The button events that dialog returns are handled
 * one by one. An event can open the app store or the help page, and if it carries a callback it
 * sends a POST, which may show a further dialog with more events, or a PUT. TaskResult objects
 * pass results between these coroutines.
 */
using System.Collections.Generic;

namespace Match.RatingService
{
    using Action = System.Action;
    using Console = System.Console;
    using Exception = System.Exception;
    using IEnumerator = System.Collections.IEnumerator;
    using System.Net.Http;

	using Android.Content;
	using Android.Net;

	using Lime;

	using Json;
	using Com.Dalrivel.Belvadex;
	using Match.BFGServices;

	internal class RatingService
	{

		private const string ASSETS_PRODUCTION =  "http://cdn.assets.example/";

		List<Event> QueryResultEvents;

    
		/// <summary>
		/// Recomputed through GetHost on every read, so each request URL is built from its current
		/// value.
		/// </summary>
		private string HOST { get { return GetHost(); }}
		private string GetHost(){
			string host ="https://ratings-staging.example";
			return host;
		}


	
		
		private RatingService(){}

		public static void Run()
		{
			The.World.Tasks.Add(RunTask());
		}
	
		private static IEnumerator<object> RunTask()
		{
			RatingService service = new RatingService();
			yield return service.RunQueryDialog();

			ConnectingDialog waitingDialog = new ConnectingDialog();
			string response = null;
			// The blocking post runs off the coroutine; response is written inside the closure and
			// read only after the yield returns.
			yield return Task.ExecuteAsync(() => {
				response = HttpHelper.AuthorizedPost(service.GetInitialQueryURL(), Identity.MakeRequest().ToString());
			});
			TaskResult<List<Event>> queryResult = new TaskResult<List<Event>>();
			ParsedJson parsedJson = ParsedJson.Create(response);
			// When no parsed JSON comes back, no dialog is shown and queryResult.Value stays
			// unset; ProceedButtonEvents skips a null list.
			if (parsedJson != null)
				yield return GeneratedDialog.ShowTask(parsedJson, ASSETS_PRODUCTION, queryResult);
			service.QueryResultEvents = queryResult.Value;
            yield return service.ProceedButtonEvents(service.QueryResultEvents);
			waitingDialog.Close();

		}
		
		private static void ShowHelp()
		{
			Match.Toolbox.OpenBrowser("https://guides.example/walkthrough/strategy-guide/");
		}

		private static void ShowAppStore()
		{
			BfgRating.MainMenuRateApp();
		}
	
		IEnumerator<object> RunQueryDialog()
		{
			string url = "https://social.example/pages/puzzle-game";

			Intent intent = new Intent(Intent.ActionView, Uri.Parse(url));
			intent.AddFlags(ActivityFlags.SingleTop);
			ActivityDelegate.Instance.Activity.StartActivity(intent);
			// must yield after the intent to free up the thread
			yield return 0;
		}

		string GetInitialQueryURL()
		{
			string host = HOST;
			string gameKey = "gummydropios";
			string id = Identity.Version;
			string user = Identity.User;
			string device = Identity.Device;

			// For example, host H, key K, version 2, user U and device D give
			// "H/ratings/v1/rating/game/K/version/2/user/U/device/D".
			string path =
				string.Format(
					"{0}/ratings/v1/rating/game/{1}/version/{2}/user/{3}/device/{4}",
					host,
					gameKey,
					id,
					user,
					device);

			return path;
		}

		IEnumerator<object> ProceedButtonEvents(List<Event> events)
		{
			if (events != null)
			{
				foreach (Event e in events)
				{
					TaskResult<List<Event>> taskResult = new TaskResult<List<Event>>();
					yield return ProceedButtonEvent(e, taskResult);
					// Events produced by a callback's dialog are handled depth-first before the
					// next sibling: for [A, B] where A's dialog yields [C], the order is A, C, B.
					yield return ProceedButtonEvents(taskResult.Value);
				}
			}
		}

		public IEnumerator<object> ProceedButtonEvent(Event buttonEvent, TaskResult<List<Event>> taskResult)
		{
			// These checks are independent, so one event can open a page and also run its
			// callback; Payload is read without a null check.
			if (buttonEvent.Name == "SHOW_APP_STORE")
				ShowAppStore();
			if (buttonEvent.Name == "SHOW_HELP")
				ShowHelp();
			if (buttonEvent.Payload.Callback != null)
			{
				string method = buttonEvent.Payload.Callback.Method;
				string url = buttonEvent.Payload.Callback.Uri;
				yield return HttpTask(method, url, taskResult);
			}
		}

		IEnumerator<object> HttpTask(string method, string url, TaskResult<List<Event>> taskResult)
		{
			JsonRequest request = Identity.MakeRequest();
			// Any method other than POST or PUT does nothing and leaves taskResult unset, which
			// ends the recursion for that branch.
			if (method == "POST")
			{
				string response = null;
				yield return Task.ExecuteAsync(() => {
					response = HttpHelper.AuthorizedPost(HOST + url, request.ToString());
				});
				ParsedJson parsedJson = ParsedJson.Create(response);
				if (parsedJson != null)
					yield return GeneratedDialog.ShowTask(parsedJson, ASSETS_PRODUCTION, taskResult);
			}
			else if (method == "PUT")
			{
				// The PUT reply is discarded, so taskResult stays unset and no further events
				// follow.
				yield return Task.ExecuteAsync(() => {
					HttpHelper.AuthorizedPut(HOST + url, request.ToString());
				});
			}
		}
  }
}
