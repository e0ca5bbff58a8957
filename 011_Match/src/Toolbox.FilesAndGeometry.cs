using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lime;

namespace Match
{
	/// <summary>Files, downloads, animation and geometry helpers.</summary>
	public static partial class Toolbox
	{
		/// <summary>Leaves the file's bytes in the result, or null when the download fails.</summary>
		public static IEnumerator<object> DownloadFile(string url, TaskResult<MemoryStream> result)
		{
			result.Value = null;
			var download = GameHttpClient.Instance.Client.GetByteArrayAsync(url);
			var wait = YieldUntilIsCompleted(download);
			while (wait.MoveNext()) {
				yield return wait.Current;
			}
			if (download.IsCompletedSuccessfully) {
				result.Value = new MemoryStream(download.Result);
			} else {
				Logger.Write($"Can't download {url}: {download.Exception?.GetBaseException().Message}");
			}
		}

		/// <summary>The backup exclusion is a file-system mark that only the iOS host keeps; elsewhere nothing is marked.</summary>
		public static void SetSkipBackupAttribute(string path, bool skip) { }

		public static bool GetSkipBackupAttribute(string path) => false;

		/// <summary>The data directory of older versions, where it still exists.</summary>
		public static bool TryGetLegacyDataDirectory(out string directory)
		{
			directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Match");
			return Directory.Exists(directory);
		}

		/// <summary>The passport needs the network; the message is the alert its callers show otherwise.</summary>
		public static bool IsPassportAvailable() => IsNetworkAvailable();

		public static bool TryGetPassportUnavailableMessage(out string message)
		{
			message = IsPassportAvailable() ? null : "[6491]An Internet connection is required to use Passport. Please try again later.";
			return message != null;
		}

		public static void AttachSimpleAnimationBlender(this Widget widget, int frames = 7) =>
			widget.Components.GetOrAdd<AnimationBlender>().Duration = AnimationUtils.FramesToSeconds(frames);

		public static float MoveAngleTo(float angle, float target, float step)
		{
			float delta = NormalizeRotation(target - angle + 180f) - 180f;
			return Math.Abs(delta) <= step ? target : angle + Math.Sign(delta) * step;
		}

		public static float GetPointsdAngle(Vector2 from, Vector2 to) => MathF.Atan2(to.Y - from.Y, to.X - from.X) * 180f / MathF.PI;

		public static Vector2 RandomInRectangle(Rectangle rect) =>
			new Vector2(Mathf.Lerp(Mathf.RandomFloat(), rect.A.X, rect.B.X), Mathf.Lerp(Mathf.RandomFloat(), rect.A.Y, rect.B.Y));

		/// <summary>Piecewise-linear value at x of the curve through the points (xs[i], ys[i]).</summary>
		public static float Spline(float x, float[] xs, float[] ys)
		{
			if (x <= xs[0]) {
				return ys[0];
			}
			for (int i = 1; i < xs.Length; i++) {
				if (x <= xs[i]) {
					return Mathf.Lerp((x - xs[i - 1]) / (xs[i] - xs[i - 1]), ys[i - 1], ys[i]);
				}
			}
			return ys[ys.Length - 1];
		}

		public static string DictionaryToString<TKey, TValue>(IDictionary<TKey, TValue> dictionary, string separator, string keyValueSeparator) =>
			string.Join(separator, dictionary.Select(p => $"{p.Key}{keyValueSeparator}{p.Value}"));

		public static T GetValueOrDefault<T>(IList<T> list, int index) => list != null && index >= 0 && index < list.Count ? list[index] : default;

		public static void AddCustomData(Exception error, string key, string value) => error.Data[key] = value;

		/// <summary>Adds the player and build facts to an error before it is reported.</summary>
		public static void Populate(Exception error)
		{
			AddCustomData(error, "Environment", GetExecutionEnvironment().ToString());
			AddCustomData(error, "AppVersion", GetAppVersion());
			AddCustomData(error, "Time", TimeServer.GetTime().ToString("u"));
		}

		public static string GetPlayerName() => "[]Player".Localize();

		public static void InitializeTesting() => Logger.Write("[Testing]: initialized in " + GetExecutionEnvironment());
	}
}
