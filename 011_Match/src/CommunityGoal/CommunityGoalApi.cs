/*
 * Makes two HTTP calls to the game server for a named shared goal: one posts a contribution as
 * JSON, the other reads the goal's total progress. Both build their URL from the server base
 * address and return a GameHttpClient result. A body that isn't what the caller expects becomes an
 * Error status with an attached exception rather than a thrown one.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Match.CommunityGoal;
using Newtonsoft.Json.Linq;

namespace Match.CommunityGoal
{
	public static class CommunityGoalApi
	{
		public class CommunityGoalApiUnexpectectedResponse : Exception
		{
			public CommunityGoalApiUnexpectectedResponse(string message) : base(message)
			{
			}
		}

		public static async Task<GameHttpClient.TaskResult<string>> CommitContribution(string communityGoalName, int contribution)
		{
			var jsonObject = new JObject();
			jsonObject["name"] = communityGoalName;
			jsonObject["contribution"] = contribution;
			var url = RemoteStorage.GetServerUrl() + "/commit_contribution_to_community_goal.php";
			var response = await GameHttpClient.Instance.PostString(url, jsonObject.ToString(), CancellationToken.None);
			// A successful commit must return an empty or whitespace body. Any other text turns an
			// Ok status into Error, and the body goes into the exception message.
			if (response.Status == GameHttpClient.StatusCode.Ok && !StringExtensions.IsNullOrWhiteSpace(response.Value)) {
				response.Status = GameHttpClient.StatusCode.Error;
				response.Exception = new CommunityGoalApiUnexpectectedResponse("Expected empty string but receive: " + response.Value);
			}
			return response;
		}

		public static async Task<GameHttpClient.TaskResult<int>> GetCommunityGoalProgress(string communityGoalName)
		{
			UriBuilder uri = new UriBuilder(RemoteStorage.GetServerUrl() + "/get_community_goal_progress.php");
			// The name is URL-encoded so that spaces or ampersands in it don't break the query
			// string.
			uri.Query = "name=" + HttpUtility.UrlEncode(communityGoalName);
			var response = await GameHttpClient.Instance.GetStringAsync(uri.ToString());
			// Status and exception are copied before parsing, so a failed request returns with
			// Value left at 0.
			var result = new GameHttpClient.TaskResult<int>() {
				Status = response.Status,
				Exception = response.Exception,
			};
			if (response.Status == GameHttpClient.StatusCode.Ok) {
				try {
					var json = JObject.Parse(response.Value);
					// Reads "progress" as a string and parses it, so {"progress":"42"} gives 42. A
					// missing key or non-numeric text throws, and the catch below turns that into
					// Error.
					result.Value = Int32.Parse((string)json["progress"]);
				} catch (Exception ex) {
					result.Exception = ex;
					result.Status = GameHttpClient.StatusCode.Error;
				}
			}
			return result;
		}
	}
}
