/*
 * Coroutine helpers that fetch avatar image bytes into a TaskResult. DownloadAvatarByRaveId tries
 * the image cache first, then looks up the user's profile image address, downloads it through
 * DownloadAvatar and caches the result. On lookup failures it logs and ends without setting
 * result.Value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using Lime;
using Newtonsoft.Json.Linq;

namespace Match
{
	public class DownloadUtil
	{
		public static IEnumerator<object> DownloadAvatarByRaveId(string raveId, TaskResult<byte[]> result)
		{
			if (ImageCache.IsImageExists(raveId)) {
				yield return ImageCache.GetImageAsync(raveId, result);
				// A cached entry that yields no bytes falls through to the network path.
				if (result.Value != null) {
					yield break;
				}
			}
			var url = new Uri(new Uri("https://client.rave-api.com/v5/users/"), raveId);
			var request = HTTP.Send(url, "GET");
			while (!request.IsDone) {
				yield return null;
			}
			if (request.Exception != null) {
				Debug.Write("Network/HTTPS error: " + request.Exception);
				yield break;
			}
			string avatarUrl = null;
			try {
				var data = HTTP.DataString(request.Response);
				var jObject = JObject.Parse(data);
				// An error field in the reply means the user lookup failed.
				if (jObject["error"] != null) {
					Debug.Write("Failed to fetch user info {0}, Rave error: {1}", raveId, data);
					yield break;
				}
				avatarUrl = (string)jObject["data"]["user"]["profile_image_url"];
			} catch (System.Exception e) {
				Debug.Write("Failed to parse user info {0} : {1}", raveId, e);
				yield break;
			}
			yield return DownloadAvatar(avatarUrl, result);
			if (result.Value != null) {
				yield return ImageCache.SaveImageAsync(raveId, result.Value);
			}
		}

		/// <summary>
		/// Runs a blocking web request as a background operation. The wait is capped at Timeout
		/// (10000 ms), and on expiry the request is aborted, so EndGetResponse throws and the catch
		/// sets result.Value to null.
		/// </summary>
		public static IEnumerator<object> DownloadAvatar(string url, TaskResult<byte[]> result) {
			if (url == null) {
				Logger.Write(LogLevel.Error, "Avatar loading error: url is null!");
				result.Value = null;
				yield break;
			}
			yield return BackgroundOperation.Run(() => {
				var task = WebRequest.Create(url);
				task.Timeout = 10000;
				var request = task.BeginGetResponse(null, null);
				if (!request.AsyncWaitHandle.WaitOne(task.Timeout)) {
					task.Abort();
				}
				try {
					var response = task.EndGetResponse(request);
					using (var memoryStream = new MemoryStream()) {
						response.GetResponseStream().CopyTo(memoryStream);
						result.Value = memoryStream.ToArray();
					}
				} catch (System.Exception e) {
					Logger.Write(LogLevel.Error, "Avatar " + url + " loading error: " + e.Message);
					result.Value = null;
				}
			});
		}
	}
}
