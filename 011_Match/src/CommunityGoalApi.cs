/*
 * Talks to the game server about a named community goal: one call posts a contribution and the
 * other reads overall progress. Both build URLs from RemoteStorage.GetServerUrl(), go through the
 * shared GameHttpClient instance, and report failure through TaskResult Status and Exception
 * instead of throwing.
 */
using System;
using static Match.GameHttpClient;
using Match;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using System.Web;

namespace Match
{
	public static class CommunityGoalApi
	{
		public class CommunityGoalApiUnexpectectedResponse : Exception
		{
			public CommunityGoalApiUnexpectectedResponse(string message) : base(message)
			{
			}
		}

		public static async Task<TaskResult<string>> CommitContribution(string communityGoalName, int contribution)
		{
			var json = new JObject();
			json["name"] = communityGoalName;
			json["contribution"] = contribution;
			var serverUrl = RemoteStorage.GetServerUrl() + "/commit_contribution_to_community_goal.php";
			var result = await Instance.PostString(serverUrl, json.ToString(), default);
			// A successful commit must return a blank body, so any text turns the Ok result into
			// an Error that keeps that text.
			if (result.Status == StatusCode.Ok && !result.Value.IsNullOrWhiteSpace())
			{
				result.Status = StatusCode.Error;
				var exception = new CommunityGoalApiUnexpectectedResponse("Expected empty string but receive: " + result.Value);
				result.Exception = exception;
			}
			return result;
		}

		public static async Task<TaskResult<int>> GetCommunityGoalProgress(string communityGoalName)
		{
			var url = new UriBuilder(RemoteStorage.GetServerUrl() + "/get_community_goal_progress.php");
			// The name is URL-encoded so spaces or ampersands stay inside the query value.
			url.Query = "name=" + HttpUtility.UrlEncode(communityGoalName);
			var response = await Instance.GetStringAsync(url.ToString());

			var result = new TaskResult<int>();
			result.Status = response.Status;
			result.Exception = response.Exception;

			if (response.Status == StatusCode.Ok)
			{
				// A missing or non-numeric "progress" field, or invalid JSON, is caught here and
				// downgrades Ok to Error.
				try
				{
					JObject objectResponse = JObject.Parse(response.Value);
					var progress = (string) objectResponse["progress"];
					result.Value = int.Parse(progress);
				}
				catch (Exception e)
				{
					result.Exception = e;
					result.Status = StatusCode.Error;
				}
			}
			return result;
		}
	}
}
