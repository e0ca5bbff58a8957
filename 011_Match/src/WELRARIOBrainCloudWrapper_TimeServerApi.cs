/*
 * Reads the current server time and reports it in seconds. The time comes from brainCloud's time
 * service, or from QATimeServer when that is enabled; both are called through the same success and
 * failure callback signature. The JSON reply is checked for status 200 and a data block before the
 * millisecond value is divided by 1000. Every failure path, whether network, auth, service, parse
 * or exception, delivers 0 with a non-success Response.
 */
using BrainCloud;
using Lime;
using Match.Testing.Time;
using System;
using Yuzu;

namespace Match
{
	public partial class WELRARIOBrainCloudWrapper
	{
		public class BrainCloudTimeServerApi
		{
			private readonly WELRARIOBrainCloudWrapper wrapper;

			public BrainCloudTimeServerApi(WELRARIOBrainCloudWrapper wrapper)
			{
				this.wrapper = wrapper;
			}

			public class ServerTimeResponse
			{
				[YuzuMember("status")]
				public int Status;

				[YuzuMember("data")]
				public ServerTimeResponseData Data;
			}

			public class ServerTimeResponseData
			{
				[YuzuMember("server_time")]
				public long ServerTime;
			}

			public void GetTime(Action<(Response, long)> callback)
			{
				if (!Toolbox.IsNetworkAvailable())
				{
					Logger.BrainCloud("[BrainCloud.TimeServer.FetchTime] No network connection");
					callback(Response.NoNetworkConnection.WithValue(0L));
					return;
				}
				this.wrapper.EnsureAuthenticated((authenticated) =>
				{
					if (!authenticated)
					{
						Logger.BrainCloud("[BrainCloud.TimeServer.FetchTime]: Not authenticated");
						callback(Response.NotAuthenticated.WithValue(0L));
						return;
					}

					// The source is chosen on every call, so turning QATimeServer on or off takes
					// effect at the next GetTime.
					Action<SuccessCallback, FailureCallback, object> readServerTime = QATimeServer.IsEnabled()
						? QATimeServer.ReadServerTime
						: this.wrapper.client.TimeService.ReadServerTime;
					readServerTime(
						(string jsonResponse, object cbObject) => SuccessCallback(jsonResponse, cbObject, callback),
						(status, reasonCode, jsonError, cbObject) => FailureCallback(status, reasonCode, jsonError, cbObject, callback),
						null
					);
				});
			}

			private void SuccessCallback(string jsonResponse, object cbObject, Action<(Response, long)> callback)
			{
				// Parse errors are caught here and turned into a FromException response carrying
				// 0, so the caller still gets a callback when the JSON is malformed.
				try
				{
					Logger.BrainCloud("[BrainCloud.TimeServer.FetchTime.Response]: " + jsonResponse);
					var result = this.wrapper.Persistence.ReadFromString<ServerTimeResponse>(jsonResponse);
					// A transport-level success still counts as failure unless the body reports
					// status 200 and carries a data block.
					if (result.Status != 200)
					{
						Logger.BrainCloud($"[BrainCloud.TimeServer.FetchTime.Response]: WrongStatus {result.Status}");
						callback(Response.Error.WithValue(0L));
						return;
					}
					if (result.Data == null)
					{
						Logger.BrainCloud($"[BrainCloud.TimeServer.FetchTime.Response]: Data is empty");
						callback(Response.Error.WithValue(0L));
						return;
					}

					Logger.BrainCloud($"[BrainCloud.TimeServer.FetchTime.Response]: {result.Data.ServerTime}");
					// Integer division truncates milliseconds to whole seconds, for example 12345
					// becomes 12.
					callback(Response.Success.WithValue(result.Data.ServerTime / 1000L));
				}
				catch (Exception e)
				{
					Logger.BrainCloud($"[BrainCloud.TimeServer.FetchTime.Exception]: {e}");
					callback(Response.FromException(e).WithValue(0L));
				}
			}

			/// <summary>
			/// Service errors are mapped through their reason code and always carry 0 as the time.
			/// </summary>
			private void FailureCallback(int status, int reasonCode, string jsonError, object cbObject, Action<(Response, long)> callback)
			{
				Logger.BrainCloud($"[BrainCloud.TimeServer.FetchTime.ServiceError]: {status} {reasonCode} {jsonError}");
				callback(Response.FromReasonCode(jsonError, reasonCode).WithValue(0L));
			}
		}
	}
}
