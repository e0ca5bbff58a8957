/*
 * Holds the saved per-city progress and the daily word event, all as protobuf contracts. CityData
 * keeps completed levels as a list whose length marks progress, plus key buildings, resources,
 * promo unlock time and other city flags. GenerateDailyEvent picks a word and scatters its letters
 * over replayable completed levels, using SymbolPlaceableLevels to choose the levels. The
 * resulting DailyEvent lasts until the next local midnight. IsExpired may move its start time when
 * the clock was set back, and MustBeSwitched builds on IsExpired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using ProtoBuf;

namespace Match
{
	/// <summary>
	/// One letter of the daily word, tied to one main level index. Collected marks whether that
	/// letter has already been picked up.
	/// </summary>
	[ProtoContract]
	public class DailyEventSymbol
	{
		[ProtoMember(1)]
		public char Symbol;

		[ProtoMember(2)]
		public int LevelIndex;

		[ProtoMember(3)]
		public bool Collected = false;
	}

	/// <summary>
	/// Protobuf tag numbers identify fields in saved data, so existing numbers here and in CityData
	/// must stay fixed and unused numbers must not be reassigned.
	/// </summary>
	[ProtoContract]
	public class DailyEvent
	{
		[ProtoMember(1)]
		public System.DateTime StartTime;

		[ProtoMember(2)]
		public string Word;

		[ProtoMember(3)]
		public List<DailyEventSymbol> Symbols = new List<DailyEventSymbol>();
		
		[ProtoMember(4)]
		public bool IsGoldFever = false;

		[ProtoMember(5)]
		public int Duration;

		//NON PROTOMEMBERS
		public int LastCollectedSymbolIndex;
		public List<ChestBonus> Rewards = null;

		/// <summary>
		/// The gold fever reward grows linearly with word length, for example 5 symbols at a
		/// configured 20 each give 100.
		/// </summary>
		public int GoldFeverReward { get { return Symbols.Count * The.Config.GoldFeverSymbolReward; } }

		/// <summary>
		/// An event with no symbols counts as completed.
		/// </summary>
		public bool IsCompleted()
		{
			foreach (var symbol in Symbols)
			{
				if (!symbol.Collected)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Besides answering the question, this mutates the event. When it is not expired, a known
		/// time shifter is flagged, and StartTime lies in the future, the event restarts now and
		/// runs until the next local midnight. For example, at 22:00 local the new Duration becomes
		/// 7200 seconds.
		/// </summary>
		public bool IsExpired()
		{
			var now = TimeServer.GetTime();
			var result = (now - StartTime).TotalSeconds >= Duration;
			if (!result && The.Progress.KnownTimeShifter && StartTime > now)
			{
				StartTime = now; // Adjust start time if time was set to past.
				var nowLocal = now.ToLocalTime();
				Duration = (int)(nowLocal.Date.AddDays(1) - nowLocal).TotalSeconds; // Adjust duration as well.
			}
			return result;
		}

		/// <summary>
		/// True only once the event has expired and the local calendar date has moved past the day
		/// it started. An event started at 10:00 that expired at midnight switches at 00:30 the
		/// next day.
		/// </summary>
		public bool MustBeSwitched()
		{
			if (IsExpired())
			{
				var expirationDate = StartTime.ToLocalTime().Date;
				var now = TimeServer.GetTime().ToLocalTime();
				var currentDate = now.Date;
				return expirationDate != currentDate;
			}
			return false;
		}

		/// <summary>
		/// Negative once the end time has passed, because the difference is not clamped.
		/// </summary>
		public int GetSecondsRemaining()
		{
			return (int)(StartTime.AddSeconds(Duration) - TimeServer.GetTime()).TotalSeconds;
		}

		public string GetExpirationCountdownString()
		{
			var timeRemaining = StartTime.AddSeconds(Duration) - TimeServer.GetTime();
			return Toolbox.GetFormattedTime(timeRemaining, true, false);
		}
	}

	/// <summary>
	/// Levels holds one LevelStats per completed main level in order, so Levels.Count is also the
	/// index of the current level.
	/// </summary>
	[ProtoContract]
	public class CityData
	{
		[ProtoMember(1)]
		public List<LevelStats> Levels = new List<LevelStats>();

		[ProtoMember(3)]
		public List<bool> KeyBuildings = new List<bool>();

		[ProtoMember(4)]
		public int TopLevelAttempts = 0;

		[ProtoMember(6)]
		public Vector2 MapViewPos;

		[ProtoMember(7)]
		public float MapViewScale;

		[ProtoMember(8)]
		public List<ResourceBuilding> ResourceBuildings = new List<ResourceBuilding>();

		[ProtoMember(9)]
		public List<SecondaryLevel> SecondaryLevels = new List<SecondaryLevel>();

		[ProtoMember(10)]
		public List<bool> ShownKeyBuildingsInvitations = new List<bool>();

		[ProtoMember(11)]
		public System.DateTime LastProgressAdvanceTimestamp;

		[ProtoMember(12)]
		public DailyEvent DailyEvent;

		[ProtoMember(13)]
		public int LastResourceBoostKeyBuildingId = -1;

		[ProtoMember(14)]
		public int ScienceResources;

		[ProtoMember(15)]
		public int TechResources;

		[ProtoMember(16)]
		public int ArtResources;

		[ProtoMember(17)]
		public bool ResourcePortConstructed;

		[ProtoMember(18)]
		public int ResourcePortLevel;

		[ProtoMember(19)]
		public DateTime? BoatSentTimeStamp = null;

		[ProtoMember(20)]
		public int BoatSentDestination;

		[ProtoMember(21)]
		public ResourceBuildingType BoatSentResourceType;

		[ProtoMember(22)]
		public int BoatSentResourceAmount;

		[ProtoMember(24)]
		public HashSet<string> RewardedCollectibles = new HashSet<string>();

		[ProtoMember(25)]
		public bool HasNewGoals = true;

		[ProtoMember(27)]
		public bool ClaimedTier1Reward = false;

		[ProtoMember(28)]
		public bool ClaimedTier2Reward = false;

		[ProtoMember(29)]
		public bool ClaimedTier3Reward = false;

		[ProtoMember(30)]
		public bool Claimed100PercentReward = false;
		
		[ProtoMember(31)]
		public List<bool> KeyBuildingStampsClaimed = new List<bool>();

		[ProtoMember(32)]
		public bool ArrivalShown = false;

		[ProtoMember(33)]
		public bool LessTier1Reward = false;

		[ProtoMember(34)]
		public bool LessTier2Reward = false;

		[ProtoMember(35)]
		public bool LessTier3Reward = false;

		[ProtoMember(36)]
		public bool Less100PercentReward = false;

		[ProtoMember(37)]
		public int LessKeyBuildingsRewards = 0;

		[ProtoMember(38)]
		public bool BoatArrivalHandled = true;

		[ProtoMember(39)]
		public DateTime UnlockedUntil = DateTime.MinValue;

		[ProtoMember(40)]
		public bool UnlockTimeoutHandled = true;

		[ProtoMember(41)]
		public TimeSpan AddedTimeFromPromoUnlock = TimeSpan.Zero;

		[ProtoMember(42)]
		public DateTime PromoForWhichTimeWasAddedEnds = DateTime.MinValue;

		[ProtoMember(43)]
		public List<DateTime> SeenPromoPopups = new List<DateTime>();
		
		[ProtoMember(44)]
		public DateTime MarathonEndDate = DateTime.MaxValue;

		[ProtoMember(45)]
		public DateTime AnnouncementOmissionDate = DateTime.MinValue;

		[ProtoMember(46)]
		public DateTime ChallengeFinishDate = DateTime.MinValue;

		[ProtoMember(48)]
		public bool FacebookEventCityCompletedShared = false;

		[ProtoMember(49)]
		public bool ChallengeFirstTime = false;

		[ProtoMember(50)]
		public System.DateTime ChallengeStartTime = System.DateTime.MinValue;
		
		[ProtoMember(51)]
		public List<int> SharedBuildingInfo = new List<int>();

		[ProtoMember(52)]
		public int ChallengeWinCount = 0;

		[ProtoMember(53)]
		public int CurrentReefBranch;

		[ProtoMember(54)]
		public List<int> CompletedReefBranches = new List<int>();

		[ProtoMember(55)]
		public List<int> PendingLevelsToComplete = new List<int>();

		[ProtoMember(56)]
		public List<int> KeyBuildingEnoughResourcesMessageShownFor = new List<int>();

		[ProtoMember(57)]
		public bool NotificationAboutSilentRewardCalendarClaimPending = false;

		/// <summary>
		/// Extends UnlockedUntil by a promo's length only while the promo is in effect, the unlock
		/// is not permanent and still runs at now. AddedTimeFromPromoUnlock and
		/// PromoForWhichTimeWasAddedEnds record what the latest promo already added, so a repeat
		/// call adds only the difference. A promo beginning after the recorded end counts as new
		/// and starts from zero.
		/// </summary>
		public TimeSpan AddPromoUnlockTime(DateTime now, CityUnlockRange promo)
		{
			if (promo.IsEffective(now, The.Progress) && !Toolbox.Permanently(UnlockedUntil) && now < UnlockedUntil)
			{
				var alreadyAdded = AddedTimeFromPromoUnlock;
				if (promo.Begin > PromoForWhichTimeWasAddedEnds)
				{
					alreadyAdded = TimeSpan.Zero;
				}

				// For a 48-hour promo, the first call adds 48 hours and a second call adds
				// nothing. If the same promo later spans 72 hours, only 24 more are added, yet the
				// full 72 hours is returned.
				var toAdd = promo.End - promo.Begin;
				// Handle promotion reaching apply twice.
				if (alreadyAdded < toAdd)
				{
					AddedTimeFromPromoUnlock = toAdd;
					PromoForWhichTimeWasAddedEnds = promo.End;
					UnlockedUntil += (toAdd - alreadyAdded);
					return toAdd;
				}
			}
			return TimeSpan.Zero;
		}

		public bool LessAnyReward()
		{
			return LessTier1Reward || LessTier2Reward || LessTier3Reward || 
				Less100PercentReward || (LessKeyBuildingsRewards > 0);
		}

		/// <summary>
		/// Tier indexes are zero-based, and any value other than 0 or 1 maps to the third tier
		/// flag; SetClaimedTierReward uses the same mapping.
		/// </summary>
		public bool HasClaimedTierReward(int tier)
		{
			if (tier == 0)
			{
				return ClaimedTier1Reward;
			}
			else if (tier == 1)
			{
				return ClaimedTier2Reward;
			}
			else
			{
				return ClaimedTier3Reward;
			}
		}

		public void SetClaimedTierReward(int tier, bool value)
		{
			if (tier == 0)
			{
				ClaimedTier1Reward = value;
			}
			else if (tier == 1)
			{
				ClaimedTier2Reward = value;
			}
			else
			{
				ClaimedTier3Reward = value;
			}
		}

		/// <summary>
		/// Combines player-wide gems and gold from The.Progress with this city's tech, science and
		/// art. Each read builds a new value, so changes take effect only by assigning through the
		/// setter, which splits the value back into the same owners.
		/// </summary>
		public Resources Resources
		{
			get
			{
				return new Resources(The.Progress.GemsResources, TechResources, ScienceResources, ArtResources, The.Progress.Gold);
			}
			set
			{
				The.Progress.GemsResources = value.GreenGem;
				The.Progress.Gold = value.Gold;
				TechResources = value.Tech;
				ScienceResources = value.Science;
				ArtResources = value.Art;
			}
		}

		/// <summary>
		/// Returns 0 for a level not yet completed. Otherwise it returns the stored rating of the
		/// branch sublevel, or of the main level when subLevel is negative.
		/// </summary>
		public int GetTier(int level, int subLevel)
		{
			if (!IsLevelCompleted(level, subLevel))
			{
				return 0;
			}

			var states = Levels[level];
			if (subLevel >= 0)
			{
				return states.BranchLevels[subLevel].rating;
			}
			return states.rating;
		}

		public bool IsLevelCompleted(int level)
		{
			return IsLevelCompleted(level, -1);
		}

		/// <summary>
		/// A negative subLevel means the main level. With Levels.Count 5, levels 0 to 4 are
		/// completed. A sublevel is completed only if its main level is completed and it falls
		/// within that level's BranchLevels.
		/// </summary>
		public bool IsLevelCompleted(int level, int subLevel)
		{
			if (subLevel >= 0) {
				return level < Levels.Count &&
					   Levels[level].BranchLevels != null &&
						subLevel < Levels[level].BranchLevels.Count;
			}
			else {
				return level < Levels.Count;
			}
		}

		/// <summary>
		/// With Levels.Count 5, main level 5 is current. For a branch, the main level must be
		/// completed and the sublevel must equal BranchLevels.Count, or be 0 when no branch list
		/// exists yet.
		/// </summary>
		public bool IsLevelCurrent(int level, int subLevel)
		{
			if (subLevel >= 0) {
				return level < Levels.Count &&
					   (Levels[level].BranchLevels == null && subLevel == 0 ||
						Levels[level].BranchLevels != null && subLevel == Levels[level].BranchLevels.Count);
			}
			else {
				return level == Levels.Count;
			}
		}

		public bool IsLevelUnlocked(int level, int subLevel)
		{
			return IsLevelCompleted(level, subLevel) || IsLevelCurrent(level, subLevel);
		}

		public LevelStats GetLevel(int level, int subLevel)
		{
			if (subLevel >= 0)
				return Levels[level].BranchLevels[subLevel];
			else
				return Levels[level];
		}

		/// <summary>
		/// A city with no key buildings recorded is never completed.
		/// </summary>
		public bool IsCityCompleted()
		{
			if (KeyBuildings.Any())
				return KeyBuildings.All(b => b);
			return false;
		}

		/// <summary>
		/// Walks available cities in order, excluding Las Vegas, up to this city's data, compared
		/// by reference. It returns true if any earlier city is still incomplete.
		/// </summary>
		public bool IsPassportCity()
		{
			foreach (var prevCity in Toolbox.EnumerateAvailableCities().Where(c => c != City.LasVegas))
			{
				var prevCityData = The.Progress.GetCityData(prevCity);
				if (prevCityData == this)
				{
					break;
				}
				if (!prevCityData.IsCityCompleted())
				{
					return true;
				}
			}
			return false;
		}

		public bool IsKeyBuildingConstructed(int id)
		{
			return id < KeyBuildings.Count && KeyBuildings[id];
		}

		public bool IsKeyBuildingStampClaimed(int id)
		{
			return id < KeyBuildingStampsClaimed.Count && KeyBuildingStampsClaimed[id];
		}

		/// <summary>
		/// Returns false without touching DailyEvent when Sydney has too few completed levels, too
		/// few placeable levels, no candidate word, or a letter that cannot be placed.
		/// </summary>
		public bool GenerateDailyEvent(LevelsGroup levelsInfo)
		{
			if (The.Progress.GetCityData(City.Sydney).Levels.Count < The.Config.DailyRewardMininumCompletedLevelsCount)
			{
				return false;
			}

			var allowOnReplays = false;
			var eventLevels = 0;
			foreach (var _ in SymbolPlaceableLevels(levelsInfo, allowOnReplays))
			{
				eventLevels++;
			}

			// First counts completed levels that are not yet at rating 3. If there are too few,
			// the count is repeated with fully rated levels allowed, and that choice also governs
			// placement below.
			if (eventLevels < The.Config.NumReplayableLevelsForDailyEvent)
			{
				allowOnReplays = true;
				eventLevels = 0;
				foreach (var _ in SymbolPlaceableLevels(levelsInfo, allowOnReplays))
				{
					eventLevels++;
				}
				if (eventLevels < The.Config.NumReplayableLevelsForDailyEvent)
				{
					return false;
				}
			}

			// The tag has the form of a bracketed language code, such as [EN]. It selects the
			// matching section of the localized word list, and the plain list is the fallback when
			// that section is empty.
			string loc = Lime.AssetsBundle.CurrentLanguage != null ? $"[{Lime.AssetsBundle.CurrentLanguage}]" : "[EN]";
			var eventWordLines = ReadConfigLines("DailyEventsLoc.txt");
			eventWordLines = FilterLinesByTag(eventWordLines, loc);
			if (eventWordLines.Count == 0)
			{
				eventWordLines = ReadConfigLines("DailyEvents.txt");
			}
			// Words longer than the number of placeable levels are dropped, because each letter
			// needs its own distinct level.
			eventWordLines.RemoveAll(line => line.Length > eventLevels);
			var candidateEvents = The.Progress.FilterDailyEvents(eventWordLines);
			if (candidateEvents.Count == 0)
			{
				int numPastEvents = The.Progress.PastDailyEvents.Count;
				int maxPastEvents = eventWordLines.Count / 2;
				// With 10 words and 7 past events, only the latest 5 are kept before filtering
				// again.
				if (numPastEvents > maxPastEvents)
				{
					// Trim number of past events kept in history.
					The.Progress.PastDailyEvents = The.Progress.PastDailyEvents.GetRange(numPastEvents - maxPastEvents, maxPastEvents);
				}
				candidateEvents = The.Progress.FilterDailyEvents(eventWordLines); // try filtering again
			}
			if (candidateEvents.Count == 0)
			{
				// Roll history. Allow repeats.
				The.Progress.PastDailyEvents = new List<string>();
				// As a last resort the whole history is cleared, so earlier words can repeat.
				candidateEvents = The.Progress.FilterDailyEvents(eventWordLines);
			}
			if (candidateEvents.Count == 0)
			{
				// Failed to generate a daily event (no words?).
				Lime.Logger.Debug("Failed to generate daily event.");
				return false;
			}

			var word = candidateEvents[Lime.Mathf.RandomInt(candidateEvents.Count)];
			var selectedLevels = new List<int>();
			for (int i = 0; i < word.Length; ++i)
			{
				// Each pass picks a random placeable level not already chosen, so
				// selectedLevels[i] ends up holding the level for word[i].
				if (!Toolbox.ForRandomIn(SymbolPlaceableLevels(levelsInfo, allowOnReplays, selectedLevels), level => selectedLevels.Add(level)))
				{
					Lime.Logger.Debug("Failed to place daily event word on levels.");
					return false;
				}
			}

			DailyEvent = new DailyEvent();
			DailyEvent.StartTime = TimeServer.GetTime();
			DailyEvent.Word = word;
			DailyEvent.IsGoldFever = The.Progress.TriggerGoldFever();
			The.Progress.PastDailyEvents.Add(word);
			var startTimeLocal = DailyEvent.StartTime.ToLocalTime();
			// The event lasts until the next local midnight. An event started at 18:00 local gets
			// 21600 seconds.
			DailyEvent.Duration = (int)(startTimeLocal.Date.AddDays(1) - startTimeLocal).TotalSeconds;
			if (DailyEvent.IsGoldFever)
			{
				Lime.Logger.Debug("Generated daily event with word {0} (Gold fever)", word);
			}
			else
			{
				Lime.Logger.Debug("Generated daily event with word {0}", word);
			}

			// NOTE: one level per symbol is assumed in the following loop.
			for (int i = 0; i < selectedLevels.Count; ++i)
			{
				// Symbols are appended in word order, matching letter i with the level chosen for
				// it.
				var eventSym = new DailyEventSymbol();
				eventSym.LevelIndex = selectedLevels[i];
				eventSym.Symbol = word[i];
				eventSym.Collected = false;
				DailyEvent.Symbols.Add(eventSym);
			}
			return true;
		}

		/// <summary>
		/// Blank and whitespace-only lines are removed, so they never become candidate words or
		/// section content.
		/// </summary>
		private static List<string> ReadConfigLines(string configName)
		{
			List<string> result;
			using (var stream = CfgManager.OpenConfigFile(configName))
			{
				result = Toolbox.ReadStrings(stream);
			}
			result.RemoveAll(line => line.IsNullOrWhiteSpace());
			return result;
		}

		/// <summary>
		/// Returns the lines after the exact tag line, up to the next bracketed line or the end of
		/// the list. It returns an empty list when the tag is missing or is the last line.
		/// </summary>
		private static List<string> FilterLinesByTag(List<string> lines, string tag)
		{
			var tagIdx = lines.FindIndex(line => line == tag);
			if (tagIdx < 0 || tagIdx == lines.Count - 1)
			{
				return new List<string>();
			}
			var nextTagIdx = lines.FindIndex(tagIdx + 1, line => line.StartsWith("[") && line.EndsWith("]"));
			if (nextTagIdx < 0)
			{
				nextTagIdx = lines.Count;
			}
			return lines.GetRange(tagIdx + 1, nextTagIdx - tagIdx - 1);
		}


		/// <summary>
		/// Only main levels carry symbols, so a non-negative subLevelIndex always yields null. It
		/// returns the first uncollected symbol at the level.
		/// </summary>
		public char? GetDailyEventSymbolForLevel(int levelIndex, int subLevelIndex)
		{
			if (DailyEvent != null && subLevelIndex < 0)
			{
				foreach (var sym in DailyEvent.Symbols)
				{
					if (sym.LevelIndex == levelIndex && !sym.Collected)
					{
						return sym.Symbol;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Evaluated lazily on each enumeration, so every pass sees the current contents of
		/// ignoreLevels. A level qualifies when it has a nonzero rating below 3, or any rating when
		/// replays are allowed, differs from its key tier rating and is not ignored.
		/// </summary>
		private IEnumerable<int> SymbolPlaceableLevels(LevelsGroup levelsInfo, bool allowOnReplays, List<int> ignoreLevels = null)
		{
			for (int levelIndex = 0; levelIndex < Levels.Count; ++levelIndex)
			{
				var rating = Levels[levelIndex].rating;
				var keyTierRating = levelsInfo.GetKeyTier(levelIndex);
				if (rating > 0 && (allowOnReplays || rating < 3) && rating != keyTierRating && (ignoreLevels == null || !ignoreLevels.Contains(levelIndex)))
				{
					yield return levelIndex;
				}
			}
		}
	}
}
