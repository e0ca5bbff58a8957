using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Yuzu;
using ProtoBuf;
using System.IO;
using static Match.SurpriseReward;

namespace Match
{
	[ProtoContract]
	[DeepEqualsGenerationRequired]
	public partial class CityData : ICloneable
	{
		[YuzuMember]
		[ProtoMember(1)]
		public List<LevelStats> Levels = new List<LevelStats>();

		[YuzuMember]
		[ProtoMember(3)]
		public List<bool> KeyBuildings = new List<bool>();

		[YuzuMember]
		[ProtoMember(4)]
		public int TopLevelAttempts = 0;

		[YuzuMember]
		[ProtoMember(6)]
		public ProtoVector2 MapViewPos;

		[YuzuMember]
		[ProtoMember(7)]
		public float MapViewScale;

		[YuzuMember]
		[ProtoMember(8)]
		public List<ResourceBuilding> ResourceBuildings = new List<ResourceBuilding>();

		[YuzuMember]
		[ProtoMember(9)]
		public List<SecondaryLevel> SecondaryLevels = new List<SecondaryLevel>();

		[YuzuMember]
		[ProtoMember(10)]
		public List<bool> ShownKeyBuildingsInvitations = new List<bool>();


		[Obsolete]
		[YuzuMember]
		[ProtoMember(11)]
		public DateTime LastProgressAdvanceTimestamp = DateTime.MinValue;

		[YuzuMember]
		[ProtoMember(12)]
		public DailyEvent DailyEvent;

		[YuzuMember]
		[ProtoMember(13)]
		public int LastResourceBoostKeyBuildingId = -1;

		[YuzuMember]
		[ProtoMember(14)]
		public int ScienceResources = 0;

		[YuzuMember]
		[ProtoMember(15)]
		public int TechResources = 0;

		[YuzuMember]
		[ProtoMember(16)]
		public int ArtResources = 0;

		// Should be merged with ResourceBuildings, but it's a part of save progress.
		[YuzuMember]
		[ProtoMember(17)]
		public bool ResourcePortConstructed = false;

		// Should be merged with ResourceBuildings, but it's a part of save progress.
		[YuzuMember]
		[ProtoMember(18)]
		public int ResourcePortLevel = 0;

		[YuzuMember]
		[ProtoMember(19)]
		public DateTime? BoatSentTimeStamp = null;

		[YuzuMember]
		[ProtoMember(20)]
		public int BoatSentDestination = 0;

		[YuzuMember]
		[ProtoMember(21)]
		public ResourceBuildingType BoatSentResourceType = ResourceBuildingType.Science; // Shouldn't be used

		[YuzuMember]
		[ProtoMember(22)]
		public int BoatSentResourceAmount = 0;

		[YuzuMember]
		[ProtoMember(24)]
		public HashSet<string> RewardedCollectibles = new HashSet<string>();

		[YuzuMember]
		[ProtoMember(25)]
		public bool HasNewGoals = true;

		[YuzuMember]
		[ProtoMember(27)]
		public bool ClaimedTier1Reward = false;

		[YuzuMember]
		[ProtoMember(28)]
		public bool ClaimedTier2Reward = false;

		[YuzuMember]
		[ProtoMember(29)]
		public bool ClaimedTier3Reward = false;

		[YuzuMember]
		[ProtoMember(30)]
		public bool Claimed100PercentReward = false;

		[YuzuMember]
		[ProtoMember(31)]
		public List<bool> KeyBuildingStampsClaimed = new List<bool>();

		[YuzuMember]
		[ProtoMember(32)]
		public bool ArrivalShown = false;

		[YuzuMember]
		[ProtoMember(33)]
		public bool LessTier1Reward = false;

		[YuzuMember]
		[ProtoMember(34)]
		public bool LessTier2Reward = false;

		[YuzuMember]
		[ProtoMember(35)]
		public bool LessTier3Reward = false;

		[YuzuMember]
		[ProtoMember(36)]
		public bool Less100PercentReward = false;

		[YuzuMember]
		[ProtoMember(37)]
		public int LessKeyBuildingsRewards = 0;

		[YuzuMember]
		[ProtoMember(38)]
		public bool BoatArrivalHandled = true;

		public bool HighlightArrivedBoat;

		[YuzuMember]
		[ProtoMember(39)]
		public DateTime UnlockedUntil = DateTime.MinValue;

		[YuzuMember]
		[ProtoMember(40)]
		public bool UnlockTimeoutHandled = true;

		[YuzuMember]
		[ProtoMember(41)]
		public TimeSpan AddedTimeFromPromoUnlock = TimeSpan.Zero;

		[YuzuMember]
		[ProtoMember(42)]
		public DateTime PromoForWhichTimeWasAddedEnds = DateTime.MinValue;

		[YuzuMember]
		[ProtoMember(43)]
		public List<DateTime> SeenPromoPopups = new List<DateTime>();

		[YuzuMember]
		[ProtoMember(44)]
		public DateTime MarathonEndDate = DateTime.MaxValue;

		[Obsolete]
		[YuzuMember]
		[ProtoMember(45)]
		public DateTime AnnouncementOmissionDate = DateTime.MinValue;

		[YuzuMember]
		[ProtoMember(46)]
		public DateTime ChallengeFinishDate = DateTime.MinValue;

		[YuzuMember]
		[ProtoMember(48)]
		public bool FacebookEventCityCompletedShared = false;

		[YuzuMember]
		[ProtoMember(49)]
		public bool ChallengeFirstTime = false;

		[YuzuMember]
		[ProtoMember(50)]
		public DateTime ChallengeStartTime = DateTime.MinValue;

		[YuzuMember]
		[ProtoMember(51)]
		public List<int> SharedBuildingInfo = new List<int>();

		[YuzuMember]
		[ProtoMember(52)]
		public int ChallengeWinCount;

		// 0 is the main city line. Branches stored in order.
		[YuzuMember]
		[ProtoMember(53)]
		public int CurrentReefBranch = 0;

		[YuzuMember]
		[ProtoMember(54)]
		public List<int> CompletedReefBranches = new List<int>();

		[YuzuMember]
		[ProtoMember(55)]
		public List<int> PendingLevelsToComplete = new List<int>();

		[YuzuMember]
		[ProtoMember(56)]
		public List<int> KeyBuildingEnoughResourcesMessageShownFor = new List<int>();

		[YuzuMember]
		[ProtoMember(57)]
		public bool NotificationAboutSilentRewardCalendarClaimPending = false;

		[YuzuMember]
		[ProtoMember(58)]
		public List<bool> TimeGates = new List<bool>();

		[YuzuMember]
		[ProtoMember(59)]
		public DateTime? ArrivalShownTime = null;

		[YuzuMember]
		[ProtoMember(60)]
		public SurpriseRewardData SurpriseRewardData = new SurpriseRewardData();

		[YuzuMember]
		[ProtoMember(61)]
		public bool SecretBranchRewardCollected = false;

		[YuzuMember]
		[ProtoMember(62)]
		public PopupProgress PopupProgress = new PopupProgress();

		[YuzuMember]
		[ProtoMember(63)]
		public string BrainCloudEntityId;

		[YuzuMember]
		[ProtoMember(64)]
		public bool ClaimedReward;

		[YuzuMember]
		[ProtoMember(65)]
		public List<int> ClaimedRewardOnLevels = new List<int>();

		[YuzuMember]
		[ProtoMember(66)]
		public bool EndMessageShown;

		public CityData() {}


		/// <summary>
		/// Dates are stored with the Unspecified kind before Yuzu writes them. Every DateTime field
		/// should be listed here.
		/// </summary>
		[YuzuBeforeSerialization]
		public void BeforeYuzuSerialization()
		{
			LastProgressAdvanceTimestamp = DateTimeConverter.ConvertUtcDateTimeToUnspecified(LastProgressAdvanceTimestamp);
			BoatSentTimeStamp = DateTimeConverter.ConvertUtcDateTimeToUnspecified(BoatSentTimeStamp);
			UnlockedUntil = DateTimeConverter.ConvertUtcDateTimeToUnspecified(UnlockedUntil);
			PromoForWhichTimeWasAddedEnds = DateTimeConverter.ConvertUtcDateTimeToUnspecified(PromoForWhichTimeWasAddedEnds);
			SeenPromoPopups = DateTimeConverter.ConvertUtcDateTimeToUnspecified(SeenPromoPopups);
			MarathonEndDate = DateTimeConverter.ConvertUtcDateTimeToUnspecified(MarathonEndDate);
			AnnouncementOmissionDate = DateTimeConverter.ConvertUtcDateTimeToUnspecified(AnnouncementOmissionDate);
			ChallengeFinishDate = DateTimeConverter.ConvertUtcDateTimeToUnspecified(ChallengeFinishDate);
			ChallengeStartTime = DateTimeConverter.ConvertUtcDateTimeToUnspecified(ChallengeStartTime);
			ArrivalShownTime = DateTimeConverter.ConvertUtcDateTimeToUnspecified(ArrivalShownTime);
		}
		public TimeSpan AddPromoUnlockTime(DateTime now, CityUnlockRange promo)
		{
			// This essentially covers the scenario of removing/adding/updating promo items.
			if (promo.IsEffective(now, The.Progress) && !Toolbox.Permanently(UnlockedUntil) && now < UnlockedUntil) {
				var addedBefore = AddedTimeFromPromoUnlock;
				// A promo that starts after the previously credited one ended is a new promo, so
				// nothing it grants has been added yet. An overlapping or updated promo only adds
				// the difference.
				if (promo.Begin > PromoForWhichTimeWasAddedEnds) {
					addedBefore = TimeSpan.Zero;
				}
				// The full length of the promo window is credited, not the time left in it.
				// Example: a promo from the 1st to the 8th adds seven days even when applied on
				// the 5th.
				var toAdd = promo.End - promo.Begin;
				// Only a longer window extends the unlock. Re-applying the same promo adds zero,
				// and a shortened promo never takes time back.
				if (addedBefore < toAdd) {
					AddedTimeFromPromoUnlock = toAdd;
					PromoForWhichTimeWasAddedEnds = promo.End;
					UnlockedUntil += (toAdd - addedBefore);
					return toAdd;
				}
			}
			return TimeSpan.Zero;
		}
		public bool LessAnyReward()
		{
			return
				LessTier1Reward ||
				LessTier2Reward ||
				LessTier3Reward ||
				Less100PercentReward ||
				LessKeyBuildingsRewards > 0;
		}

		public bool HasClaimedTierReward(int tier)
		{
			if (tier == 0) {
				return ClaimedTier1Reward;
			} else if (tier == 1) {
				return ClaimedTier2Reward;
			} else {
				// Any tier other than 0 or 1, including negative values, maps to the third tier.
				return ClaimedTier3Reward;
			}
		}
		public void SetClaimedTierReward(int tier, bool value)
		{
			if (tier == 0) {
				ClaimedTier1Reward = value;
			} else if (tier == 1) {
				ClaimedTier2Reward = value;
			} else {
				ClaimedTier3Reward = value;
			}
		}

		public Resources Resources
		{
			get
			{
				// Gems and gold are shared across all cities. Tech, science and art belong to this
				// city.
				return new Resources(
					The.Progress.GemsResources,
					TechResources,
					ScienceResources,
					ArtResources,
					The.Progress.Gold);
			}
			set
			{
				// Unit tests skip the shared gems and gold so that only this city's fields change.
				if (!Application.IsUnitTest) {
					The.Progress.GemsResources = value.GreenGem;
					The.Progress.Gold = value.Gold;
				}
				TechResources = value.Tech;
				ScienceResources = value.Science;
				ArtResources = value.Art;
			}
		}

		/// <summary>
		/// Returns star rating of the level. Rating ranges from 0 to 3, inclusive. Rating 0 means
		/// the level wasn't completed. Passing negative value for the second parameter indicates
		/// top level.
		/// </summary>
		public int GetTier(int level, int subLevel)
		{
			if (!IsLevelCompleted(level, subLevel)) {
				return 0;
			}
			var l = Levels[level];
			if (subLevel < 0) {
				return l.rating;
			} else {
				return l.BranchLevels[subLevel].rating;
			}
		}

		public bool IsSecondaryLevelActivated(string id) => int.TryParse(id, out var i) && i >= 0 && i < SecondaryLevels.Count && SecondaryLevels[i].Status == SecondaryLevelStatus.Activated;

		public bool IsLevelCompleted(int level)
		{
			return IsLevelCompleted(level, -1);
		}

		/// <summary>
		/// Returns true if specified level or sublevel has been already played. Passing
		/// negative value for the second parameter indicates top level.
		/// </summary>
		public bool IsLevelCompleted(int level, int subLevel)
		{
			// A level counts as completed once it has an entry in Levels. A sublevel counts once
			// it has an entry in BranchLevels, so completion depends only on list length.
			if (subLevel >= 0) {
				return level < Levels.Count && Levels[level].BranchLevels != null &&
					subLevel < Levels[level].BranchLevels.Count;
			} else {
				return level < Levels.Count;
			}
		}

		/// <summary>
		/// Returns true if the specified level or sublevel is the one player is about to play.
		/// Always returns false for level indices not present in the save file. Passing negative
		/// value for the second parameter indicates top level.
		/// </summary>
		public bool IsLevelCurrent(int level, int subLevel)
		{
			if (subLevel >= 0) {
				return level < Levels.Count &&
					(Levels[level].BranchLevels == null && subLevel == 0 ||
					Levels[level].BranchLevels != null && subLevel == Levels[level].BranchLevels.Count);
			} else {
				// The current top level is the index one past the last entry in Levels.
				return level == Levels.Count;
			}
		}

		/// <summary>
		/// Returns true if specified level or sublevel has been already played or is the one player
		/// is about to play. Passing negative value for the second parameter indicates top level.
		/// </summary>
		public bool IsLevelUnlocked(int level, int subLevel)
		{
			return IsLevelCompleted(level, subLevel) || IsLevelCurrent(level, subLevel);
		}

		public LevelStats GetLevel(int level, int subLevel)
		{
			if (Levels.Count <= level) {
				return null;
			}
			var l = Levels[level];
			if (subLevel < 0) {
				return l;
			}
			if (l.BranchLevels == null || l.BranchLevels.Count <= subLevel) {
				return null;
			}
			return l.BranchLevels[subLevel];
		}

		public int GetAttemptsForLevel(int level, int subLevel)
		{
			// The current level has no stats entry yet, so its attempts are counted in
			// TopLevelAttempts.
			if (IsLevelCurrent(level, subLevel)) {
				return TopLevelAttempts;
			}

			var sl = GetLevel(level, subLevel);

			if (sl == null) {
				return 0;
			}

			return sl.attempts;
		}

		public bool IsCityCompleted()
		{
			// A city with no key buildings recorded is never complete. All() on an empty list
			// would return true.
			return KeyBuildings.Any() && KeyBuildings.All(b => b);
		}

		public bool IsPassportCity()
		{
			// Check is there at least one not completed city between this one and the first available to player city.
			foreach (var city in Toolbox.EnumerateAvailableCities()) {
				var cityData = The.Progress.GetCityData(city);
				// Only cities listed before this one are checked. The city's own data is found by
				// reference.
				if (cityData == this) {
					break;
				}
				if (!cityData.IsCityCompleted()) {
					return true;
				}
			}
			return false;
		}

		public bool IsKeyBuildingConstructed(int id)
		{
			return KeyBuildings.Count > id && KeyBuildings[id];
		}

		public bool IsKeyBuildingStampClaimed(int id)
		{
			return KeyBuildingStampsClaimed.Count > id && KeyBuildingStampsClaimed[id];
		}

		public bool IsKeyBuildingOpened(int id, City city)
		{
			var numLevels = Levels.Count;
			// Cities with key building 0 open it from the start, so ten levels are credited up
			// front. Example: 25 levels opens ids 0 to 2 here and ids 0 to 1 elsewhere.
			if (city.IsCityWithKB0()) {
				numLevels += 10;
			}

			// One key building opens per ten levels.
			var keyBuildingsOpened = numLevels / 10;
			return id < keyBuildingsOpened;
		}

		public bool IsLastKeyBuildingOpened(City city) => IsKeyBuildingOpened(city.GetConfigLight().KeyBuildingsCount - 1, city);

		/// <summary>
		/// Generates new daily event. Returns true on success. May fail if an error happened
		/// or if there is no possibility to add another event: e.g. too few levels are played
		/// or no word could be created without collisions. The first is transient, the second
		/// is permanent, therefore the return code is very important.
		/// </summary>
		public bool GenerateDailyEvent(LevelsGroup levelsInfo)
		{
			// The threshold counts completed Sydney levels whatever city this is, so the event
			// stays locked until enough progress is made there.
			if (The.Progress.GetCityData(City.Sydney).Levels.Count < The.Config.DailyRewardMininumCompletedLevelsCount) {
				return false;
			}

			// Levels already rated 3 are tried only when there are too few lower-rated ones, so
			// replays are a fallback and not the first choice.
			var allowOnReplays = false;

			int eventLevels = 0;
			foreach (var level in SymbolPlaceableLevels(levelsInfo, allowOnReplays)) {
				eventLevels++;
			}
			if (eventLevels < The.Config.NumReplayableLevelsForDailyEvent) {
				allowOnReplays = true;
				eventLevels = 0;
				foreach (var level in SymbolPlaceableLevels(levelsInfo, allowOnReplays)) {
					eventLevels++;
				}
				if (eventLevels < The.Config.NumReplayableLevelsForDailyEvent) {
					return false;
				}
			}

			// A language tag such as "[EN]" marks the start of that language's section in the
			// localized file. If the section is missing, the untagged file is used instead.
			var language = The.Application.CurrentLanguage != null ? $"[{The.Application.CurrentLanguage}]" 
				: "[EN]";

			var lines = ReadConfigLines("DailyEventsLoc.txt");
			lines = FilterLinesByTag(lines, language);

			if (lines.Count == 0) {
				lines = ReadConfigLines("DailyEvents.txt");
			}

			// A word longer than the number of placeable levels could never have all its letters
			// placed, so it is dropped before choosing.
			lines.RemoveAll(line => { return line.Length > eventLevels; });

			var filteredLines = The.Progress.FilterDailyEvents(lines);

			// 1. If no event was created try to add some acceptable values to forbidden list.
			if (filteredLines.Count == 0) {
				// Forget half of the events.
				var count = The.Progress.PastDailyEvents.Count;
				// Keeps the most recent half as many past events as there are candidate words.
				// Example: with 10 candidates and 8 past events, only the last 5 stay forbidden.
				var newCount = lines.Count / 2;
				if (count > newCount) {
					The.Progress.PastDailyEvents = The.Progress.PastDailyEvents.GetRange(count - newCount, newCount);
				}
				filteredLines = The.Progress.FilterDailyEvents(lines);
			}

			// 2. If previous step had no luck then forget all events and hope we'll finally get somenting.
			if (filteredLines.Count == 0) {
				The.Progress.PastDailyEvents = new List<string>();
				filteredLines = The.Progress.FilterDailyEvents(lines);
			}

			// 3. If we failed again then event can't be created.
			if (filteredLines.Count == 0) {
				Logger.Debug("Failed to generate daily event.");
				return false;
			}

			var word = filteredLines[Mathf.RandomInt(filteredLines.Count)];
			var selectedLevels = new List<int>();
			// Each letter needs its own level. selectedLevels is passed as the ignore list, so no
			// level gets two letters.
			for (int i = 0; i < word.Length; i++) {
				if (!Toolbox.ForRandomIn(SymbolPlaceableLevels(levelsInfo, allowOnReplays, selectedLevels), level =>
				{
					selectedLevels.Add(level);
				})) {
					Logger.Debug("Failed to place daily event word on levels.");
					return false;
				}
			}

			DailyEvent = new DailyEvent();
			DailyEvent.StartTime = TimeServer.GetTime();
			DailyEvent.Word = word;
			DailyEvent.IsGoldFever = The.Progress.TriggerGoldFever();
			// The word is recorded as used right away, so the filters on the next generation
			// exclude it.
			The.Progress.PastDailyEvents.Add(word);

			var localTime = DailyEvent.StartTime.ToLocalTime();  // UTC time has nothing to do with player.
			// Duration runs to the next local midnight, so every event ends at the end of the
			// player's day. Example: a start at 18:30 local gives 19800 seconds.
			DailyEvent.Duration = (int)(localTime.Date.AddDays(1) - localTime).TotalSeconds;

			if (DailyEvent.IsGoldFever) {
				Logger.Debug("Generated daily event with word {0} (Gold fever)", word);
			} else {
				Logger.Debug("Generated daily event with word {0}", word);
			}

			// selectedLevels holds exactly word.Length entries in letter order, so the i-th letter
			// goes on the i-th chosen level.
			for (int i = 0; i < selectedLevels.Count; i++) {
				var sym = new DailyEventSymbol();
				sym.LevelIndex = selectedLevels[i];
				sym.Symbol = word[i];
				sym.Collected = false;
				DailyEvent.Symbols.Add(sym);
			}

			return true;
		}

		static List<string> ReadConfigLines(string configName)
		{
			List<string> lines;
			using (Stream s = CfgManager.OpenConfigFile(configName)) {
				lines = Toolbox.ReadStrings(s).ToList();
			}
			// Blank lines are dropped so they never become empty words or split tagged sections.
			lines.RemoveAll(line => { return line.IsNullOrWhiteSpace(); });
			return lines;
		}

		static List<string> FilterLinesByTag(List<string> lines, string tag)
		{
			var ind = lines.FindIndex(line => { return line == tag; });
			// A tag on the last line has no words after it, so it is treated the same as a missing
			// tag.
			if (ind < 0 || ind == lines.Count - 1) {
				return new List<string>();
			}
			// The section ends at the next line wrapped in square brackets, or at the end of the
			// file.
			var next = lines.FindIndex(ind + 1, line => { return line.StartsWith('[') && line.EndsWith(']'); });
			if (next < 0) {
				next = lines.Count;
			}
			return lines.GetRange(ind + 1, next - ind - 1);
		}

		/// <summary>
		/// Returns if there is a symbol for this level. Symbols could be acquired only when
		/// city is already completed, so level is not completed so far, therefore level and
		/// sublevel pair identifies the symbol uniquely.
		/// </summary>
		public char? GetDailyEventSymbolForLevel(int levelIndex, int subLevelIndex)
		{
			// Symbols exist only on top levels, so a sublevel never carries one. The first
			// uncollected symbol on the level is returned.
			if (DailyEvent != null && subLevelIndex < 0) {
				foreach (var sym in DailyEvent.Symbols) {
					if (sym.LevelIndex == levelIndex && !sym.Collected) {
						return sym.Symbol;
					}
				}
			}
			return null;
		}

		IEnumerable<int> SymbolPlaceableLevels(LevelsGroup levelsInfo, bool allowOnReplays, List<int> ignoreLevels = null)
		{
			for (int i = 0; i < Levels.Count; i++) {
				var rating = Levels[i].rating;
				var keyBuilding = levelsInfo.GetKeyTier(i);
				// A rating of 0 or less means the level was not completed.
				if (rating <= 0) {
					// Level is not complete
					continue;
				}
				if (!allowOnReplays) {
					// Level is complete
					if (rating >= 3) {
						continue;
					}
				}
				// When the rating already equals the key-building tier for this level, replaying
				// cannot move that building forward, so the level gets no letter.
				if (rating == keyBuilding) {
					// Can't help with this key building anymore.
					continue;
				}
				if (ignoreLevels != null && ignoreLevels.Contains(i)) {
					continue;
				}
				yield return i;
			}
		}

		/// <summary>
		/// Check if there is no actual progress recorded for this city. It can be true
		/// even for unlocked cities, e.g. only promo cities are unlocked.
		/// </summary>
		public bool IsEmpty()
		{
			// Compares every member against a freshly constructed instance, so any field whose
			// default differs from its initializer, or that has been touched at all, makes the
			// city count as non-empty.
			return this.DeepEquals(emptyCityData);
		}

		/// <summary>
		/// This checksum is computed once from a default instance, so it must be updated whenever a
		/// field initializer changes.
		/// </summary>
		public static int EmptyCityDataCheckSum = The.Persistence.CalcObjectCheckSum(new CityData());

		private static readonly CityData emptyCityData = new CityData();
	}
}
