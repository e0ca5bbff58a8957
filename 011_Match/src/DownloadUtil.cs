/*
 * Fetches avatar image bytes through coroutine-style enumerators that report into a TaskResult.
 * The id-based variant formats a fixed square picture URL and hands it to the URL-based loader.
 * That loader waits for an HTTP stream copy and stores the stream's buffer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Lime;

namespace Match
{
	public class DownloadUtil
	{
		public static IEnumerator<object> DownloadAvatarByFacebookId(string facebookId, TaskResult<byte[]> result)
		{
			if (string.IsNullOrWhiteSpace(facebookId)) {
				// An empty id yields a null enumerator and leaves result untouched, whereas an
				// empty URL sets result to null.
				return null;
			}
			string url = string.Format(CultureInfo.InvariantCulture, "https://graph.facebook.com/v19.0/{0}/picture?type=square&height=200&width=200", facebookId);
			return DownloadAvatar(url, result);
		}
		

		public static IEnumerator<object> DownloadAvatar(string url, TaskResult<byte[]> result)
		{
			if (string.IsNullOrWhiteSpace(url)) {
				Logger.Write(LogLevel.Error, "Avatar loading error: url is null!");
				result.Value = null;
				yield break;
			}

			var task = GameHttpClient.Instance.GetStreamCopyAsync(url);
			yield return Toolbox.YieldUntilIsCompleted(task);
			var avatarResult = task.Result;
			if (avatarResult.Exception != null) {
				Logger.Write(LogLevel.Error, "Avatar " + url + " loading error: " + avatarResult.Exception);
				result.Value = null;
				yield break;
			}

			try {
				// The stream is disposed on both paths, and result is cleared if reading the
				// buffer throws.
				result.Value = avatarResult.Value.GetBuffer();
				avatarResult.Value.Dispose();
			} catch (Exception e) {
				avatarResult.Value.Dispose();
				Logger.Write(LogLevel.Error, "Avatar " + url + " getting buffer error: " + e);
				result.Value = null;

			}
		}
	}
}
