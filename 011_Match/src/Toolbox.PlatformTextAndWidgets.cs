/*
 * Thin wrappers over platform and runtime queries, plus string parsers that report success through
 * a bool. Also holds node-tree helpers for localizing, searching and toggling buttons. The fade
 * and scale helpers are task coroutines: each yields once per frame, advancing by
 * Task.Current.Delta, and ends on the exact target value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Lime;

namespace Match
{
	/// <summary>Platform queries, text parsing and widget helpers.</summary>
	public static partial class Toolbox
	{
		public static bool CheckiOSVersion(int major, int minor) => OperatingSystem.IsIOSVersionAtLeast(major, minor);

		public static bool IsLollipopOrGreater() => OperatingSystem.IsAndroidVersionAtLeast(21);

		/// <summary>
		/// Checks Android first, then compares the major OS version number with the given value.
		/// </summary>
		public static bool IsDeviceGreaterThanEqualTo(int apiLevel) => OperatingSystem.IsAndroid() && Environment.OSVersion.Version.Major >= apiLevel;

		public static bool IsDeviceSupported() => true;

		public static bool IsChromeOS() => false;

		public static bool IsMouseWheelSupported() => !OperatingSystem.IsIOS() && !OperatingSystem.IsAndroid();

		/// <summary>
		/// GetTotalMemory(false) reads the managed heap size without forcing a collection.
		/// </summary>
		public static long GetAvailableMemory() => GC.GetGCMemoryInfo().TotalAvailableMemoryBytes - GC.GetTotalMemory(false);

		/// <summary>
		/// Reads the version string from the main bundle's Info dictionary through the Apple
		/// Foundation API.
		/// </summary>
		public static string GetAppVersion() => Foundation.NSBundle.MainBundle.ObjectForInfoDictionary("CFBundleShortVersionString").ToString();

		public static PlatformID GetCurrentPlatform() => Environment.OSVersion.Platform;

		public static CultureInfo GetLocalizationCulture() => CultureInfo.CurrentCulture;

		/// <summary>Seconds from "90", "15s", "30m", "2h", "1d" or "1:30:00".</summary>
		public static bool TryParseTime(string s, out int seconds)
		{
			// Every failing path returns with seconds still zero.
			seconds = 0;
			s = s?.Trim();
			if (string.IsNullOrEmpty(s)) {
				return false;
			}
			// Colon forms are tried first: "1:30:00" gives 5400 and "2:05" gives 125. A bare "90"
			// fails both formats and falls through to the regex.
			if (TimeSpan.TryParseExact(s, new[] { @"h\:mm\:ss", @"m\:ss" }, CultureInfo.InvariantCulture, out var span)) {
				seconds = (int)span.TotalSeconds;
				return true;
			}
			// Digits, optional spaces, then at most one unit letter. "30m" gives 1800, "2h" gives
			// 7200, "1d" gives 86400, and "15s" or no letter counts as seconds.
			var m = Regex.Match(s, @"^(\d+)\s*([smhd]?)$");
			if (!m.Success) {
				return false;
			}
			int unit = m.Groups[2].Value switch { "m" => 60, "h" => 3600, "d" => 86400, _ => 1 };
			seconds = int.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture) * unit;
			return true;
		}

		/// <summary>
		/// A string without a zone is taken as UTC, and the result is always converted to UTC.
		/// </summary>
		public static bool TryParseDateTime(string s, out DateTime time) =>
			DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out time);

		public static bool TryParseIntArray(string s, out int[] array) => TryParseArray(s, int.TryParse, out array);

		public static bool TryParseFloatArray(string s, out float[] array) =>
			TryParseArray(s, (string x, out float v) => float.TryParse(x, NumberStyles.Float, CultureInfo.InvariantCulture, out v), out array);

		public static bool TryParseCharArray(string s, out char[] array) =>
			TryParseArray(s, (string x, out char v) => char.TryParse(x, out v), out array);

		delegate bool ItemParser<T>(string s, out T value);

		static bool TryParseArray<T>(string s, ItemParser<T> parse, out T[] array)
		{
			// Null or empty input gives an empty array and true. Blank entries are dropped, so "1,
			// ,2" parses as [1, 2].
			var parts = (s ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
			array = new T[parts.Length];
			for (int i = 0; i < parts.Length; i++) {
				// The first item that fails discards the whole array.
				if (!parse(parts[i], out array[i])) {
					array = null;
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Matches optional leading whitespace plus one parenthesized run without a closing bracket
		/// inside, so "Museum (Old Town)" becomes "Museum".
		/// </summary>
		static readonly Regex bracketsWithText = new Regex(@"\s*\([^)]*\)");

		/// <summary>Drops the "(text)" parts of a name, for places with room for one line.</summary>
		public static void StripBracketsWithText(ref string text, Widget widget = null) => text = bracketsWithText.Replace(text ?? "", "");

		public static string LocalizeAndStripBracketsWithText(string text)
		{
			var s = text.Localize();
			StripBracketsWithText(ref s);
			return s;
		}

		/// <summary>Puts the "(text)" part of a name on a line of its own.</summary>
		public static string LocalizeAndApplyBracketsWithText(this string text) => Regex.Replace(text.Localize(), @"\s*\(", "\n(");

		/// <summary>
		/// The text is returned unchanged when the current language is in the list. Otherwise it is
		/// upper-cased by the current culture's rules.
		/// </summary>
		public static string UpperCaseTextProcessor(string text, IEnumerable<string> exceptLanguages) =>
			exceptLanguages.Contains(The.Application.CurrentLanguage) ? text : text.ToUpper(GetLocalizationCulture());

		/// <summary>The localized text; the dictionary holds one form per text, so every grammatical case gets it.</summary>
		public static string LocalizeEx(string @case, string text) => text.Localize();

		public static string LocalizeShortDate(DateTime time) => time.ToString("d", GetLocalizationCulture());

		public static string LocalizeShortTime(DateTime time) => time.ToString("t", GetLocalizationCulture());

		/// <summary>
		/// The pattern is not anchored, so it may match anywhere in an Id. Nodes without an Id are
		/// skipped.
		/// </summary>
		public static List<Node> FindEx(this Node root, string pattern) => root.FindEx(n => n.Id != null && Regex.IsMatch(n.Id, pattern));

		public static List<Node> FindEx(this Node root, Func<Node, bool> predicate) => root.Descendants.Where(predicate).ToList();

		public static void LocalizeWidget(Node root)
		{
			// Null texts stay null.
			foreach (var text in root.Descendants.OfType<IText>()) {
				text.Text = text.Text?.Localize();
			}
		}

		/// <summary>
		/// FadeIn always starts from fully transparent, whereas FadeOut starts from the current
		/// opacity.
		/// </summary>
		public static IEnumerator<object> FadeIn(Widget widget, float duration) => Fade(widget, 0, 1, duration);

		public static IEnumerator<object> FadeOut(Widget widget, float duration) => Fade(widget, widget.Opacity, 0, duration);

		/// <summary>
		/// Steps the fade enumerator by hand and forwards each yield, so the widget is disposed
		/// only after opacity reaches zero.
		/// </summary>
		public static IEnumerator<object> FadeOutAndKill(Widget widget, float duration)
		{
			var fade = FadeOut(widget, duration);
			while (fade.MoveNext()) {
				yield return fade.Current;
			}
			widget.UnlinkAndDispose();
		}

		static IEnumerator<object> Fade(Widget widget, float from, float to, float duration)
		{
			// A zero or negative duration skips the loop and sets the target at once. The
			// assignment after the loop snaps off any overshoot from the last frame.
			for (float t = 0; t < duration; t += Task.Current.Delta) {
				widget.Opacity = Mathf.Lerp(t / duration, from, to);
				yield return null;
			}
			widget.Opacity = to;
		}

		/// <summary>Grows the widget to the scale and back, over the time.</summary>
		public static IEnumerator<object> ScaleInOut(this Widget widget, float duration, float scale)
		{
			var start = widget.Scale;
			for (float t = 0; t < duration; t += Task.Current.Delta) {
				// The sine goes 0→1→0 over the duration. With scale 1.2, the factor peaks at 1.2
				// halfway through and returns to 1.
				widget.Scale = start * Mathf.Lerp(MathF.Sin(t / duration * MathF.PI), 1, scale);
				yield return null;
			}
			widget.Scale = start;
		}

		public static void DeleteAllParticles(Node node)
		{
			foreach (var emitter in node.Descendants.OfType<ParticleEmitter>()) {
				emitter.DeleteAllParticles();
			}
		}

		/// <summary>Disables every button under the root but the given ones, and answers each one's former state.</summary>
		public static Dictionary<Button, bool> DisableAllButtonsExcept(Node root, params Button[] except) => DisableAllButtonsExcept(root, except.ToHashSet());

		/// <summary>
		/// Only affected buttons are recorded. Excluded buttons are absent from the result, so
		/// restoring never touches them.
		/// </summary>
		public static Dictionary<Button, bool> DisableAllButtonsExcept(Node root, HashSet<Button> except)
		{
			var states = new Dictionary<Button, bool>();
			foreach (var button in root.Descendants.OfType<Button>().Where(b => !except.Contains(b))) {
				states[button] = button.Enabled;
				button.Enabled = false;
			}
			return states;
		}

		public static void SetEnabledStateBackForButtons(Dictionary<Button, bool> states, bool keepDisabled = false)
		{
			if (states == null) {
				return;
			}
			foreach (var s in states) {
				// With keepDisabled set, every recorded button stays disabled whatever its former
				// state.
				s.Key.Enabled = s.Value && !keepDisabled;
			}
		}
	}
}
