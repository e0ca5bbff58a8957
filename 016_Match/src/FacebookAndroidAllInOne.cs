/*
 * Runs Graph API calls against the active Facebook session for coroutine callers: loading friends,
 * loading app requests and deleting an object. Each method first opens a session if none exists,
 * builds an SDK request and runs it on a background Task. It then yields once per step until the
 * task completes, so the caller waits without blocking. Results go into the caller's TaskResult;
 * an error only writes a console message. JavaJSONtoMatchJSON turns the SDK's JSON objects into
 * the game's Json type by way of a dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Android.OS;
using Lime;
using Match.Facebook;
using Org.Json;
using Xamarin.Facebook;
using Java.Util;

namespace Match
{
	public static partial class FacebookAndroidAllInOne
	{
		/// <summary>
		/// Each key is taken as a string through ToString, and its value passes through
		/// JavaJSONConvertValue before being stored.
		/// </summary>
		private static Dictionary<string, object> JavaJSONtoDictionary(JSONObject javaJSON)
		{
			Dictionary<string, object> javaJSONConverted = new Dictionary<string, object>();
			var keysIterator = javaJSON.Keys();

			while (keysIterator.HasNext) {
				Java.Lang.Object key = keysIterator.Next();
				string keyAsString = key.ToString();
				Java.Lang.Object val = javaJSON.Get(keyAsString);
				var valueConverted = JavaJSONConvertValue(val);
				javaJSONConverted[keyAsString] = valueConverted;
			}

			return javaJSONConverted;
		}

		public static Json JavaJSONtoMatchJSON(JSONObject javaJSON)
		{
			var javaDict = JavaJSONtoDictionary(javaJSON);
			return new Json(javaDict);
		}

		public static IEnumerator<object> LoadFriends(TaskResult<Json> taskResult, List<string> fields)
		{
			if (Session.ActiveSession == null)
			{
				yield return The.SocialManager.OpenFacebookSession(60);
			}

			Request request = null;
            request = Request.NewMyFriendsRequest(Session.ActiveSession, null);
			if (fields != null && fields.Count > 0) {
				// Existing parameters are kept and only fields is set; fields name and id become
				// the value "name,id".
				Bundle parameters = request.Parameters ?? new Bundle();
				parameters.PutString("fields", string.Join(",", fields));
				request.Parameters = parameters;
			}

			var task = new System.Threading.Tasks.Task(delegate {
				Response response = request.ExecuteAndWait();
				if (response.Error == null) {
					// The raw response text is parsed into a JSONObject before conversion, and the
					// result is written on the worker thread, which the polling loop waits for.
					var newJSON = FacebookAndroidAllInOne.JavaJSONtoMatchJSON(new JSONObject(response.RawResponse));
					taskResult.Value = newJSON;
				} else {
					System.Console.WriteLine("Facebook Error: " + response.Error.ErrorMessage);
				}
			});

			task.Start();

			while (!task.IsCompleted)
			{
				yield return 0;
			}
		}

		public static IEnumerator<object> LoadRequests(TaskResult<Json> taskResult)
		{
			Request request = null;

			if (Session.ActiveSession == null)
			{
				yield return The.SocialManager.OpenFacebookSession(60);
			}

			request = Request.NewGraphPathRequest(Session.ActiveSession, "/v2.3/me/apprequests", null);

			var task = new System.Threading.Tasks.Task(delegate {
				Response response = request.ExecuteAndWait();
				if (response.Error == null) {
					var newJSON = FacebookAndroidAllInOne.JavaJSONtoMatchJSON(new JSONObject(response.RawResponse));
					taskResult.Value = newJSON;
				} else {
					System.Console.WriteLine("Facebook Error: " + response.Error.ErrorMessage);
				}
			});

			task.Start();

			while (!task.IsCompleted) {
				yield return 0;
			}
		}

		public static IEnumerator<object> DeleteObject(string objectId, TaskResult<bool> taskResult)
		{
			if (Session.ActiveSession == null)
			{
				yield return The.SocialManager.OpenFacebookSession(60);
			}

			// Starts as false, so an error response or a faulted task reports false; only a
			// response without an error sets it to true.
			taskResult.Value = false;

			Xamarin.Facebook.Request request = Request.NewDeleteObjectRequest(Session.ActiveSession, objectId, null);

			var task = new System.Threading.Tasks.Task(delegate {
				Response response = request.ExecuteAndWait();
				if (response.Error == null) {
					taskResult.Value = true;
				} else {
					System.Console.WriteLine("Facebook Error: " + response.Error.ErrorMessage);
				}
			});

			task.Start();

			while (!task.IsCompleted)
			{
				yield return 0;
			}
		}
	}
}
