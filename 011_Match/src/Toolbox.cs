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

		/// <summary>Context-sensitive IAPs (the compact shop with the pack that covers the shortfall) are on while their config value is non-zero.</summary>
		public static bool AllowContextSensitiveIAPs(CSIAPType type) =>
			(type == CSIAPType.Coins ? The.Config.CoinContextSensitiveIAPs : The.Config.VoucherContextSensitiveIAPs) != 0;

		/// <summary>Key buildings offer the missing resources for coins.</summary>
		public static bool AllowKBContextSensitiveIAPs() => AllowContextSensitiveIAPs(CSIAPType.Coins);

		public static bool ForceStageEnvironment;
		public static bool UseLocalURLForLasVegas;
		/// <summary>Base of the casino's server scripts: the game server, or this machine while the cheat is on.</summary>
		public static Uri GetLVURL() => new Uri(UseLocalURLForLasVegas ? "http://localhost/" : RemoteStorage.GetServerUrl() + "/");
		/// <summary>Adds a cheat-menu section that shows the app version and the progress owner.</summary>
		public static void AddDebugInfoMenu(RainbowDash.Menu menu) =>
			menu.Section("Debug info").Item("Show debug info", () => new AlertDialog($"Version {GetAppVersion()}\nProfile {The.ApplicationData.ProgressOwner}"));
		public static bool DisableCustomPlacements;
		public static bool ShowBonusLevelsInStore = true;
		public static float NotchOffset => IsIPhoneX() ? 44f : 0f;
		/// <summary>The world's rectangle less the notch at the top.</summary>
		public static Rectangle CalcWorldAABBWithSafeZone() => new Rectangle(new Vector2(0, NotchOffset), The.World.Size);
		public static System.Random LogicRng = new System.Random();

		/// <summary>A QA build (configuration QA) is a QA build, a debug build a development one, a release build a production
		/// one; the stage cheat switches to stage.</summary>
		public static ExecutionEnvironment GetExecutionEnvironment() =>
			ForceStageEnvironment ? ExecutionEnvironment.Stage : BuildEnvironment;

#if QA
		const ExecutionEnvironment BuildEnvironment = ExecutionEnvironment.QA;
#elif DEBUG
		const ExecutionEnvironment BuildEnvironment = ExecutionEnvironment.Development;
#else
		const ExecutionEnvironment BuildEnvironment = ExecutionEnvironment.Production;
#endif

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

		/// <summary>The app's own folder (its sandbox on a phone) in the user's local data, with its Documents and Cache inside.</summary>
		public static string GetDataDirectory(Match.DataDirectoryType type)
		{
			var root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Match");
			var dir = type == Match.DataDirectoryType.Documents ? Path.Combine(root, "Documents") : type == Match.DataDirectoryType.Cache ? Path.Combine(root, "Cache") : root;
			Directory.CreateDirectory(dir);
			return dir;
		}

		public static string PathCombine(params string[] parts) => Path.Combine(parts);

		public static T[] GetEnumValues<T>() => (T[])Enum.GetValues(typeof(T));

		/// <summary>A secondary level of a city on the new level rotation uses the new secondary-objective screens.</summary>
		public static bool NewSO(City city, LevelInfo info) => info.isSecondary && city.UsingNewLVLRotation();

		/// <summary>Marks every tutorial that is not a necessary one as shown.</summary>
		public static void SkipMostAnnoyingTutorials()
		{
			foreach (var tutorial in GetEnumValues<Tutorial.TutorialType>().Where(t => !Tutorial.TutorialTypeExtensions.IsNecessary(t))) {
				Tutorial.TutorialTypeExtensions.SetAsShown(tutorial, save: false);
			}
			The.ApplicationData.Save();
		}

		/// <summary>
		/// Lines up the container's visible children from its start, in a row or, when vertical, a column (reversed
		/// on request), each step the child's size plus `spacing` times the container's size.
		/// </summary>
		public static void ArrangeChildren(Widget container, bool vertical, bool reverse, float spacing)
		{
			var children = container.Nodes.OfType<Widget>().Where(w => w.Visible).ToList();
			if (reverse) {
				children.Reverse();
			}
			var axis = vertical ? Vector2.Down : Vector2.Right;
			var position = Vector2.Zero;
			foreach (var child in children) {
				child.Position = position;
				position += axis * (axis * (child.Size + container.Size * spacing)).Length;
			}
		}

		/// <summary>Cheat resources of a won level: its fixed reward plus a random share up to each resource goal.</summary>
		public static Resources RandomResources(LevelInfo info) => new Resources(0,
			info.techReward + LogicRng.Next(Math.Max(info.engineeringGoal, 0) + 1),
			info.scienceReward + LogicRng.Next(Math.Max(info.scienceGoal, 0) + 1),
			info.artReward + LogicRng.Next(Math.Max(info.aestheticsGoal, 0) + 1));

		public static void ApplyHardLevelDecoration(this Widget root) => ApplyColorScheme(root, "HardLevel");

		public static void ApplyEoCTournamentDecoration(this Widget root) => ApplyColorScheme(root, "EoCTournament");

		public static void ApplyCommunityGoalDecoration(this Widget root) => ApplyColorScheme(root, "CommunityGoal");

		public static void ApplyLasVegasDecoration(this Widget root) => ApplyColorScheme(root, "LasVegas");

		/// <summary>Slides the group's volume to the value over the time.</summary>
		public static IEnumerator<object> SlideVolume(AudioChannelGroup group, float volume, float duration = 0.5f)
		{
			foreach (var v in Task.LinearMotion(duration, AudioSystem.GetGroupVolume(group), volume)) {
				AudioSystem.SetGroupVolume(group, v);
				yield return null;
			}
		}

		/// <summary>Runs the scheme's marker of the "ColorScheme" animation on the root and every descendant that has it.</summary>
		static void ApplyColorScheme(Widget root, string scheme)
		{
			foreach (var node in root.SelfAndDescendants) {
				node.TryRunAnimation(scheme, "ColorScheme");
			}
		}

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

		/// <summary>The QA id saved with the app data where one is set, else the player's id.</summary>
		public static string GetRaveID() => The.ApplicationData?.FakeRaveId ?? The.SocialDatabase.Me.RaveId ?? string.Empty;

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
			string timeText = hours > 0 || show0Hours || forceHours || (showFullHours && !showHoursIfNonZero && hasSeconds)
				? $"{hours:00}{sep}{t.Minutes:00}" : $"{t.Minutes:00}";
			if (hasSeconds || !format) {
				timeText += $"{sep}{t.Seconds:00}";
			}
			return days ? $"{t.Days}d {timeText}" : timeText;
		}

		public static string FormatDays(int days) => "[]{0}d".Localize(days);

		public static string FormatHours(int hours) => "[]{0}h".Localize(hours);

		public static string FormatHoursAndMinutes(int seconds) =>
			seconds >= 3600 ? FormatHours(seconds / 3600) : "[]{0}m".Localize(seconds / 60);

		public static string FormatHoursAndMinutesSimultaneously(int seconds) =>
			seconds % 3600 == 0 || seconds < 60 ? FormatHoursAndMinutes(seconds) : "[]{0}h {1}m".Localize(seconds / 3600, seconds % 3600 / 60);

		public static string FormatBytes(this long bytes)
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

		public static void LogCustomPlacement(this string placementName) => Logger.Write("[CustomPlacement]: " + placementName);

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

		public static void LogExceptions(this System.Threading.Tasks.Task task) =>
			task.ContinueWith(t => Logger.Write(t.Exception.ToString()), System.Threading.Tasks.TaskContinuationOptions.OnlyOnFaulted);

		public static IEnumerator<object> ContinueWith(IEnumerator<object> first, Action then)
		{
			while (first.MoveNext()) {
				yield return first.Current;
			}
			then();
		}

		/// <summary>A task that runs the action when the task list first updates it.</summary>
		public static IEnumerator<object> ContinueWith(Action then)
		{
			then();
			yield break;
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

		/// <summary>A node marked with a skin shows while that skin is enabled.</summary>
		public static void ApplySkins(Node node)
		{
			if (node is Widget widget && widget.Components.Get<TravelMatch.Types.SkinElement>() is { } skin)
				widget.Visible = IsSkinEnabled(skin.Skin);
		}

		/// <summary>Lays a text out again with the fonts now in the pool.</summary>
		public static void ResetFont(this Node node) => (node as IText)?.Invalidate();

		public static bool IsOneOf<T>(this T value, params T[] values) => values.Contains(value);

		/// <summary>The non-zero amounts, each named by its reward-icon marker.</summary>
		public static List<(string, int)> MakeResourcePairs(int science, int tech, int art, int gems, int gold = 0) =>
			new[] { ("Science", science), ("Tech", tech), ("Art", art), ("Gems", gems), ("Coins", gold) }.Where(p => p.Item2 != 0).ToList();

		/// <summary>Runs the action once no wheel of fortune is the top dialog.</summary>
		public static IEnumerator<object> RunOnWheelOfFortuneHiddenTask(Action action)
		{
			while (Dialog.Top is WheelOfFortune || Dialog.Top is WheelOfFortuneFree) {
				yield return null;
			}
			action();
		}

		/// <summary>"150000H, 3GG": amounts (spaces allowed) each with its code: GG gems, B tech (bricks), H science (hats),
		/// D art (pink gems), C gold. Only the resources named are set; false, and nothing set, if an item doesn't parse.</summary>
		public static bool TryParseResources(string s, ref int gems, ref int tech, ref int science, ref int art, ref int gold)
		{
			var parsed = new Dictionary<string, int>();
			foreach (var item in s.Split(',')) {
				var m = System.Text.RegularExpressions.Regex.Match(item.Replace(" ", "").Trim(), @"^(\d+)(GG|B|H|D|C)$");
				if (!m.Success || !int.TryParse(m.Groups[1].Value, out var amount))
					return false;
				parsed[m.Groups[2].Value] = amount;
			}
			gems = parsed.GetValueOrDefault("GG", gems);
			tech = parsed.GetValueOrDefault("B", tech);
			science = parsed.GetValueOrDefault("H", science);
			art = parsed.GetValueOrDefault("D", art);
			gold = parsed.GetValueOrDefault("C", gold);
			return true;
		}

		/// <summary>The level pack that the config names for the city; 0, the plain levels, for a city without packs.</summary>
		public static int GetActiveLevelPack(City city) => city switch {
			City.BigBarrierReef => The.Config.BigBarrierReefLevelPack,
			City.Yucatan => The.Config.YucatanLevelPack,
			City.MutableCity => The.Config.MutableEventLevelPack,
			City.WeekendGetawayCity => The.Config.WeekendGetawayLevelPack,
			_ => 0
		};

		public static void SetActiveLevelPack(City city, int pack)
		{
			switch (city) {
				case City.BigBarrierReef: The.Config.BigBarrierReefLevelPack = pack; break;
				case City.Yucatan: The.Config.YucatanLevelPack = pack; break;
				case City.MutableCity: The.Config.MutableEventLevelPack = pack; break;
				case City.WeekendGetawayCity: The.Config.WeekendGetawayLevelPack = pack; break;
			}
		}

		/// <summary>The packs whose level files exist, counted from pack 0 up to the first missing one.</summary>
		public static int GetLevelPacksCount(City city) => CountPacks(p => LevelsGroup.GetLevelsFile(city.ToString(), -1, p));

		public static int GetEverestLevelPacksCount(City city) => CountPacks(p => city + p.ToString() + ".txt");

		static int CountPacks(Func<int, string> file)
		{
			var count = 0;
			while (CfgManager.FileExists(file(count))) {
				count++;
			}
			return count;
		}

		/// <summary>Each config's bonus at its minimal amount.</summary>
		public static List<ChestBonus> GetMinimalReward(IEnumerable<ChestBonusConfig> configs) =>
			configs.Select(c => new ChestBonus(c.Type, c.MinAmount)).ToList();

		/// <summary>Shows the sign-in icon's marker named after the platform.</summary>
		public static void ApplySocialIco(Node icon) => icon.TryRunAnimation(Lime.Application.Platform.ToString());

		public static void SetupSocialButton(this Widget icon) => ApplySocialIco(icon);

		/// <summary>The starter pack's reward slots of the container, filled at once; the widgets shown.</summary>
		public static List<Widget> SetupRewards(List<ChestBonusConfig> configs, Widget container, Action<ChestBonus> onClick = null)
		{
			var result = new TaskResult<List<Widget>>();
			var task = new Task(StarterPackOffer.SetupRewardsTask(configs, 0, container, result, onClick));
			while (!task.Completed)
				task.Advance();
			return result.Value;
		}

		/// <summary>Flies a clone of the effect from one widget to the other along its "Spline"; the clone calls onFinish and
		/// unlinks itself when its animation stops.</summary>
		public static Widget SetupSplineEffect(Widget proto, Widget from, Widget to, Action onFinish = null)
		{
			var effect = proto.Clone<Widget>();
			proto.Parent.AddNode(effect);
			effect.Visible = true;
			var spline = effect["Spline"];
			spline.Find<SplinePoint>("Start").Position = from.Position * from.ParentWidget.CalcTransitionToSpaceOf(effect) / spline.Size;
			spline.Find<SplinePoint>("End").Position = to.Position * to.ParentWidget.CalcTransitionToSpaceOf(effect) / spline.Size;
			effect.RunAnimation("Start");
			effect.AnimationStopped += () => {
				onFinish?.Invoke();
				effect.Unlink();
			};
			return effect;
		}

		/// <summary>Hours with the Russian plural: 1 час, 2 часа, 5 часов (11 to 14 take часов).</summary>
		public static string FormatHoursForRU(int hours)
		{
			int n = hours % 100;
			return $"{hours} " + (n / 10 == 1 || n % 10 == 0 || n % 10 >= 5 ? "часов" : n % 10 == 1 ? "час" : "часа");
		}

		/// <summary>Travel (unlocking cities with vouchers) has no switch of its own; callers check the passport's unlock.</summary>
		public static bool IsTravellingEnabled() => true;

		/// <summary>True if the current bundle holds an image or sprite at the path, given without extension.</summary>
		public static bool ImageExistsInCurrentAssetBundle(string path) =>
			new[] { ".png", ".jpg", ".dds", ".ktx", ".pvr", ".sprite" }.Any(e => AssetBundle.Current.FileExists(path + e));

		/// <summary>The resources a level pays, read from its level info.</summary>
		public static Resources ResourcesFromStatistics(City city, int level, int subLevel, int tier, LevelInfo info) =>
			new Resources { Science = info.scienceReward, Tech = info.techReward, Art = info.artReward };

		/// <summary>Hands the texture of the node and of each descendant widget to the manager.</summary>
		public static void ProcessTextures(this Node node, TextureManager manager)
		{
			foreach (var widget in node.SelfAndDescendants.OfType<Widget>())
				manager.ProcessTexture(widget.Texture);
		}

		public static string CalcNodePath(Node node) => node.Parent == null ? node.Id : CalcNodePath(node.Parent) + "/" + node.Id;

		/// <summary>A cheat reward: one to three bonuses of the plain kinds (boosters to lives), 1 to 9 each.</summary>
		public static List<ChestBonusConfig> CreateDebugReward() =>
			Enumerable.Range(0, LogicRng.Next(1, 4)).Select(_ => new ChestBonusConfig((ChestBonusType)LogicRng.Next((int)ChestBonusType.Lives + 1), LogicRng.Next(1, 10))).ToList();

		/// <summary>Avatar elements are left out while avatars are off; with <paramref name="convertExtraLives"/>, extra lives
		/// whose event is off become infinite lives of the same length.</summary>
		public static List<ChestBonus> ReplaceBonusesThatShouldNotBeShown(this IEnumerable<ChestBonus> rewards, bool convertExtraLives = true) =>
			rewards.Where(r => !r.IsAvatarElement || The.Config.NewAvatarsEnabled)
				.Select(r => convertExtraLives && r.IsExtraLives && !r.HasVisualRepresentation() ? new ChestBonus(ChestBonusType.InfiniteLives, r.Amount) : r).ToList();

		/// <summary>Bingo balls are left out while no bingo is active.</summary>
		public static List<ChestBonus> ReplaceEventBonusesIfNeeded(this List<ChestBonus> rewards) =>
			rewards.Where(r => r.Type != ChestBonusType.BingoBall || The.EventManager.ActualBingo.IsActive()).ToList();
	}
}
