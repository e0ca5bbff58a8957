using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using Lime;

namespace Match
{
	/// <summary>
	/// The game's shared helpers: build environment and cheats switch, time and version formatting, random picks,
	/// task helpers.
	/// </summary>
	public static partial class Toolbox
	{
		public enum DataDirectoryType { Documents, Library, Cache }

		public enum CSIAPType { Coins, Vouchers }

		public static bool ForceStageEnvironment;
		public static bool UseLocalURLForLasVegas;
		public static bool DisableCustomPlacements;
		public static bool ShowBonusLevelsInStore = true;
		public static float NotchOffset => IsIPhoneX() ? 44f : 0f;
		public static System.Random LogicRng = new System.Random();

		/// <summary>A build without a configured environment is a production build; the stage cheat switches to stage.</summary>
		public static ExecutionEnvironment GetExecutionEnvironment() =>
			ForceStageEnvironment ? ExecutionEnvironment.Stage : ExecutionEnvironment.Production;

		public static bool QAEnvironment() => GetExecutionEnvironment() == ExecutionEnvironment.QA;

		public static bool CheatsEnabled() => GetExecutionEnvironment() != ExecutionEnvironment.Production;

		public static bool IsNetworkAvailable()
		{
			try {
				return NetworkInterface.GetIsNetworkAvailable();
			} catch (Exception) {
				return false;
			}
		}

		public static bool IsNetworkMetered() => false;

		public static bool IsIPhone() => false;

		public static bool IsIPhoneX() => false;

		public static string GetDataDirectory(Match.DataDirectoryType type)
		{
			var root = Environment.GetFolderPath(type == Match.DataDirectoryType.Documents
				? Environment.SpecialFolder.Personal : Environment.SpecialFolder.LocalApplicationData);
			var dir = type == Match.DataDirectoryType.Cache ? Path.Combine(root, "Cache") : root;
			Directory.CreateDirectory(dir);
			return dir;
		}

		public static string PathCombine(params string[] parts) => Path.Combine(parts);

		public static T[] GetEnumValues<T>() => (T[])Enum.GetValues(typeof(T));

		public static int CountEnum<T>() where T : struct, Enum => Enum.GetValues<T>().Length;

		public static bool TryParseEnum<T>(string s, out T value) where T : struct, Enum =>
			Enum.TryParse(s?.Trim(), true, out value) && Enum.IsDefined(value);

		public static bool TryParseEnum<T>(string s, bool ignoreCase, out T value) where T : struct, Enum =>
			Enum.TryParse(s?.Trim(), ignoreCase, out value) && Enum.IsDefined(value);

		/// <summary>"Coins(200), Energy(5), Shovel": the bonuses that parse, in order.</summary>
		public static List<ChestBonusConfig> ParseChestBonusConfigList(string list) =>
			System.Text.RegularExpressions.Regex.Split(list ?? "", @",(?![^(]*\))")
				.Select(item => ChestBonusConfig.TryParse(item, out var config) ? config : null).Where(c => c != null).ToList();

		public static bool IsNullOrEmpty<T>(this IEnumerable<T> items) => items == null || !items.Any();

		public static bool IsNaN(float f) => float.IsNaN(f);

		public static T Last<T>(IList<T> list) => list[list.Count - 1];

		public static int IndexOf<T>(this IList<T> list, T item) => list.IndexOf(item);

		public static float Sqr(float x) => x * x;

		public static double Sqr(double x) => x * x;

		public static float Lerp(float t, float a, float b) => Mathf.Lerp(t, a, b);

		public static double Lerp(double t, double a, double b) => a + (b - a) * t;

		public static int RoundTo(this int value, int step) => step <= 0 ? value : (int)Math.Round((double)value / step) * step;

		public static float SineSoftMotion(float t) => (1f - MathF.Cos(t * MathF.PI)) / 2f;

		public static float NormalizeRotation(float degrees)
		{
			degrees %= 360f;
			return degrees < 0 ? degrees + 360f : degrees;
		}

		public static T Random<T>(this IList<T> list) => list[Mathf.RandomInt(list.Count)];

		/// <summary>An item of the list picked by the given generator, so a seeded generator repeats its picks.</summary>
		public static T Random<T>(this IList<T> list, System.Random random) => list[random.Next(list.Count)];

		public static T RandomOrDefault<T>(IList<T> list) => list == null || list.Count == 0 ? default : Random(list);

		public static void Randomize<T>(this IList<T> list, System.Random random = null)
		{
			random ??= new System.Random();
			for (int i = list.Count - 1; i > 0; i--) {
				int j = random.Next(i + 1);
				(list[i], list[j]) = (list[j], list[i]);
			}
		}

		/// <summary>Calls the action for one random item of the first non-empty sequence.</summary>
		public static bool ForRandomIn<T>(IEnumerable<T> items, Action<T> action) => ForRandomIn(items, null, action);

		public static bool ForRandomIn<T>(IEnumerable<T> items, IEnumerable<T> fallback, Action<T> action)
		{
			foreach (var seq in new[] { items, fallback }) {
				var list = seq?.ToList();
				if (list != null && list.Count > 0) {
					action(Random(list));
					return true;
				}
			}
			return false;
		}

		/// <summary>Calls the action for one item picked by the given generator (the shared one when null); false when there are none.</summary>
		public static bool ForRandomIn<T>(this IEnumerable<T> items, Action<T> action, System.Random random)
		{
			var list = items?.ToList();
			if (list == null || list.Count == 0) {
				return false;
			}
			action(list[random?.Next(list.Count) ?? Mathf.RandomInt(list.Count)]);
			return true;
		}

		public static string RandomString(int length)
		{
			const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
			return new string(Enumerable.Range(0, length).Select(_ => chars[Mathf.RandomInt(chars.Length)]).ToArray());
		}

		/// <summary>Not signed in: no player id.</summary>
		public static string GetRaveID() => string.Empty;

		public static char? GetCohort(string id) => string.IsNullOrEmpty(id) ? null : char.ToUpperInvariant(id[id.Length - 1]);

		public static bool IsInCohort(string id, char[] cohorts) => cohorts != null && GetCohort(id) is char c && cohorts.Contains(c);

		public static int[] TryParseVersion(string version)
		{
			if (string.IsNullOrEmpty(version)) {
				return null;
			}
			var parts = version.Split('.');
			var result = new int[parts.Length];
			for (int i = 0; i < parts.Length; i++) {
				if (!int.TryParse(parts[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out result[i])) {
					return null;
				}
			}
			return result;
		}

		/// <summary>-1, 0 or 1 as the first version is lower, equal or higher; missing parts count as 0.</summary>
		public static int CompareVersions(string a, string b) => CompareVersions(TryParseVersion(a) ?? new int[0], TryParseVersion(b) ?? new int[0]);

		public static int CompareVersions(int[] a, int[] b)
		{
			for (int i = 0; i < Math.Max(a.Length, b.Length); i++) {
				int c = (i < a.Length ? a[i] : 0).CompareTo(i < b.Length ? b[i] : 0);
				if (c != 0) {
					return c;
				}
			}
			return 0;
		}

		public static bool IsSecondVersionGreaterThanFirst(int[] first, int[] second) => CompareVersions(second, first) > 0;

		public static string GetFormattedTime(this TimeSpan time, bool showDays = true, bool hasSeconds = false, bool show0Hours = false,
			bool useDays = true, bool showHoursIfNonZero = false, bool showFullHours = true, bool forceHours = false, bool format = true,
			bool enableRounding = false, bool addWhitespaces = false) =>
			GetFormattedTime((long)time.TotalSeconds, showDays, hasSeconds, show0Hours, useDays, showHoursIfNonZero, showFullHours,
				forceHours, format, enableRounding, addWhitespaces);

		/// <summary>"1d 02:03:04"-like text: days only when asked and present, hours when present or forced.</summary>
		public static string GetFormattedTime(long seconds, bool showDays = true, bool hasSeconds = false, bool show0Hours = false,
			bool useDays = true, bool showHoursIfNonZero = false, bool showFullHours = true, bool forceHours = false, bool format = true,
			bool enableRounding = false, bool addWhitespaces = false)
		{
			if (seconds < 0) {
				seconds = 0;
			}
			if (enableRounding && seconds % 60 != 0) {
				seconds += 60 - seconds % 60;
			}
			var t = TimeSpan.FromSeconds(seconds);
			bool days = showDays && useDays && t.Days > 0;
			long hours = days ? t.Hours : (long)t.TotalHours;
			string sep = addWhitespaces ? " : " : ":";
			string text = hours > 0 || show0Hours || forceHours || (showFullHours && !showHoursIfNonZero && hasSeconds)
				? $"{hours:00}{sep}{t.Minutes:00}" : $"{t.Minutes:00}";
			if (hasSeconds || !format) {
				text += $"{sep}{t.Seconds:00}";
			}
			return days ? $"{t.Days}d {text}" : text;
		}

		public static string FormatDays(int days) => "[]{0}d".Localize(days);

		public static string FormatHours(int hours) => "[]{0}h".Localize(hours);

		public static string FormatHoursAndMinutes(int seconds) =>
			seconds >= 3600 ? FormatHours(seconds / 3600) : "[]{0}m".Localize(seconds / 60);

		public static string FormatHoursAndMinutesSimultaneously(int seconds) =>
			seconds % 3600 == 0 || seconds < 60 ? FormatHoursAndMinutes(seconds) : "[]{0}h {1}m".Localize(seconds / 3600, seconds % 3600 / 60);

		public static string FormatBytes(long bytes)
		{
			string[] units = { "B", "KB", "MB", "GB", "TB" };
			double v = bytes;
			int u = 0;
			while (v >= 1024 && u < units.Length - 1) {
				v /= 1024;
				u++;
			}
			return $"{v:0.#} {units[u]}";
		}

		public static long DateTimeToUnixTimeMilliseconds(DateTime time) =>
			time == DateTime.MaxValue ? long.MaxValue : new DateTimeOffset(DateTime.SpecifyKind(time, DateTimeKind.Utc)).ToUnixTimeMilliseconds();

		public static DateTime DateTimeFromUnixTimeMilliseconds(long ms) => DateTimeOffset.FromUnixTimeMilliseconds(ms).UtcDateTime;

		/// <summary>An unlock that ends at or beyond the maximal date never expires.</summary>
		public static bool Permanently(this DateTime until) => until.Year >= 9999;

		public static bool AreByteArraysEqual(byte[] a, byte[] b) => a != null && b != null && a.AsSpan().SequenceEqual(b);

		public static string[] ReadStrings(Stream stream)
		{
			using var reader = new StreamReader(stream);
			var lines = new List<string>();
			string line;
			while ((line = reader.ReadLine()) != null) {
				lines.Add(line);
			}
			return lines.ToArray();
		}

		public static void LogCustomPlacement(string placementName) => Logger.Write("[CustomPlacement]: " + placementName);

		public static void DebugLog(string format, params object[] args) => Logger.Debug(args.Length == 0 ? format : string.Format(format, args));

		/// <summary>Logs the problem; only a cheats-enabled build shows it on screen.</summary>
		public static void QAAlert(object message)
		{
			Logger.Write("[QA]: " + message);
			if (CheatsEnabled()) {
				new AlertDialog(message.ToString());
			}
		}

		public static void RethrowIfFatalException(Exception e)
		{
			if (e is OutOfMemoryException || e is StackOverflowException || e is System.Threading.ThreadAbortException) {
				throw e;
			}
		}

		public static void OpenBrowser(string url) => Logger.Write("[OpenBrowser]: " + url);

		public static IEnumerator<object> YieldUntilIsCompleted(this System.Threading.Tasks.Task task)
		{
			while (!task.IsCompleted) {
				yield return null;
			}
		}

		public static void LogExceptions(System.Threading.Tasks.Task task) =>
			task.ContinueWith(t => Logger.Write(t.Exception.ToString()), System.Threading.Tasks.TaskContinuationOptions.OnlyOnFaulted);

		public static IEnumerator<object> ContinueWith(IEnumerator<object> first, Action then)
		{
			while (first.MoveNext()) {
				yield return first.Current;
			}
			then();
		}

		public static IEnumerator<object> ContinueWith(IEnumerator<object> first, IEnumerator<object> then)
		{
			foreach (var steps in new[] { first, then }) {
				while (steps.MoveNext()) {
					yield return steps.Current;
				}
			}
		}

		public static IEnumerator<object> RunWithDelayTask(float delay, Action action)
		{
			yield return Task.WaitWhile(t => t < delay);
			action();
		}

		public static IEnumerator<object> Timer(float delay, Action action) => RunWithDelayTask(delay, action);

		public static IEnumerator<object> ExecuteLocked(object locker, Action action)
		{
			lock (locker) {
				action();
			}
			yield break;
		}

		public static void UpdateOneFrame(this Node node) => node.Update(0);

		public static WaitPredicate WaitMarkerPass(Node node, string marker, string animation = null) =>
			WaitMarkerPass(animation == null ? node.DefaultAnimation : node.Animations.Find(animation), marker);

		public static WaitPredicate WaitMarkerPass(this Animation animation, string marker) =>
			Task.WaitWhile(() => !HasAnimationPassedMarkerOrStopped(animation, marker));

		public static bool HasAnimationPassedMarkerOrStopped(Animation animation, string marker) =>
			!animation.IsRunning || (animation.Markers.TryFind(marker, out var m) && animation.Frame >= m.Frame);

		public static void SetProgressBar(this Node node, string startMarker, string endMarker, double fraction) =>
			SetProgressBar(node.DefaultAnimation, startMarker, endMarker, fraction);

		/// <summary>Stops the animation at the frame that lies the fraction of the way from one marker to the other.</summary>
		public static void SetProgressBar(this Animation animation, string startMarker, string endMarker, double fraction)
		{
			int a = animation.Markers[startMarker].Frame, b = animation.Markers[endMarker].Frame;
			animation.Frame = a + (int)Math.Round((b - a) * Math.Clamp(fraction, 0, 1));
			animation.IsRunning = false;
		}

		public static void SetProgressBarSafe(this Node node, string startMarker, string endMarker, double fraction)
		{
			var markers = node?.DefaultAnimation?.Markers;
			if (markers != null && markers.TryFind(startMarker, out _) && markers.TryFind(endMarker, out _)) {
				SetProgressBar(node, startMarker, endMarker, fraction);
			}
		}

		public static string CalcNodePath(Node node) => node.Parent == null ? node.Id : CalcNodePath(node.Parent) + "/" + node.Id;
	}
}
