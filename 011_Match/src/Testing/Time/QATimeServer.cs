/*
 * Supplies server time from a QA-configured URL instead of the regular source. The URL comes from
 * DebugData.TimeServerUrl and is used only when that value is non-empty in a QA environment. The
 * response body is parsed as whole seconds and scaled to milliseconds. The result is then wrapped
 * in the same JSON response type the time server API uses and passed to the success callback.
 * Offline mode, a missing URL and request errors are reported through the failure callback
 * instead.
 */
using System;
using System.Threading.Tasks;
using Lime;

namespace Match.Testing.Time
{
	public class QATimeServer
	{
		public static bool IsEnabled()
		{
			if (!DebugData.TryGetInstance(out DebugData data)) {
				return false;
			}
			return data.IsExternalTimeServer;
		}

		static readonly Persistence persistence = WELRARIOBrainCloudWrapper.CreatePersistenceInstance();


		/// <summary>
		/// The callback object is not forwarded; only success and failure reach GetTime.
		/// </summary>
		public static void ReadServerTime( BrainCloud.SuccessCallback success = null, BrainCloud.FailureCallback failure = null, System.Object cbObject = null)
		{
			GetTime(success, failure);
		}
		
		/// <summary>
		/// Declared async void, so callers cannot await it and learn the outcome only through the
		/// callbacks.
		/// </summary>
		async static void GetTime(BrainCloud.SuccessCallback success = null, BrainCloud.FailureCallback failure = null)
		{
			// Offline mode short-circuits before any request is made.
			if (Match.NetworkMonitor.OfflineMode) {
				Logger.Write("[QATimeServer]: Emulate no network is active.");
				var exception = new TaskCanceledException("Emulate no network is active.");
				failure?.Invoke(900, 90001, exception.Message, null);
				return;
			}
			if (!DebugData.TryGetInstance(out DebugData data) || !data.IsExternalTimeServer) {
				Logger.Write("[QATimeServer]: External server URL not provided.");
				var exception = new TaskCanceledException("External server URL not provided");
				failure?.Invoke(900, 90001, exception.Message, null);
				return;
			}
			string url = data.TimeServerUrl;
			try {
				Logger.Write("[QATimeServer]: Getting time from " + url);
				using (var response = await GameHttpClient.Instance.Client.GetAsync(url)) {
					string responseString = await response.Content.ReadAsStringAsync();
					// A body of "120" becomes 120000 milliseconds. Non-numeric text makes
					// long.Parse throw, which the catch reports as failure with status 500.
					success?.Invoke(GetJsonResponse(200, long.Parse(responseString) * 1000), null);
				}
			} catch (Exception e) {
				failure?.Invoke(500, 0, e.Message, null);
			}
		}
		
		/// <summary>
		/// Serializes with the class's shared persistence instance into the response shape the
		/// regular time API produces.
		/// </summary>
		private static string GetJsonResponse(int StatusCode, long ServerTime)
		{
			var response = new WELRARIOBrainCloudWrapper.BrainCloudTimeServerApi.ServerTimeResponse
			{
				Status = StatusCode,
				Data = new WELRARIOBrainCloudWrapper.BrainCloudTimeServerApi.ServerTimeResponseData
				{
					ServerTime = ServerTime
				}
			};
			return Toolbox.WriteToJsonString(persistence, response);
		}
	}
}
