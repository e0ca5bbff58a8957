/*
 * Holds the rules and saved state of a four-level betting challenge in Las Vegas. Levels are
 * downloaded per session and the player stakes gold on each; a win pays a prize scaled by the
 * level's win rate, and finishing all four unlocks a jackpot. Saved state lives in
 * The.Progress.LVKB00Data (levels, bets, completion, statistics) and
 * The.ApplicationData.LVKB00Data (current level, pending reward, jackpot display), and parsed
 * boards are cached in a static array. LoadRandomLevelsFromServer starts a session; once the
 * session end time passes, it wipes bets and completion and fetches a new set. FinishCurrentLevel
 * works on the index last passed to SelectLevelForPlaying, so that call must come first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Lime;
using System.Text;
using ProtoBuf;
using Yuzu;
using Match;
using static Match.ScreensAndDialogs.Map.LasVegas;
using Match.ScreensAndDialogs;

namespace Match.LVKB00
{
	public static class Model
	{
		/// <summary>
		/// Number of levels per session. The downloaded list must hold exactly this many entries,
		/// and Bets and Completed are padded to this length.
		/// </summary>
		public const int LevelCount = 4;
		/// <summary>
		/// Plain static state that is not saved; it is read and set through IsOpenedFromMap and
		/// SetOpenedFromMap.
		/// </summary>
		static bool isOpenedFromMap = true;
		/// <summary>
		/// Failure callback from the latest LoadRandomLevelsFromServer call, kept so FailDownload
		/// can invoke it later; null until that first call.
		/// </summary>
		static Action onDownloadFail = null;

		/// <summary>
		/// Builds one list from three local LoadKBLevels calls, passing 0, 1 and 2 as the second
		/// argument.
		/// </summary>
		static List<LevelInfo> GetLevelInfos()
		{
			var loader = new LasVegasLevelsGroup(CityExtensions.GetConfigBase(City.LasVegas));
			List<LevelInfo> result = new List<LevelInfo>();
			for(int i = 0; i < 3; i++)
			{
				result.AddRange(loader.LoadKBLevels(0, i, false));
			}
			return result;
		}

		/// <summary>
		/// Stores the index that FinishCurrentLevel and GetCurrentLevelIndex later read; -1, as set
		/// by ClearState, means no level is selected.
		/// </summary>
		public static void SelectLevelForPlaying(int levelIndex)
		{
			The.ApplicationData.LVKB00Data.LastLevelPlayed = levelIndex;
		}

		[ProtoContract, YuzuAll]
		public class AppData
		{
			[ProtoMember(1)]
			public int LastLevelPlayed = -1;
			[ProtoMember(2)]
			public int LastJackPot = 0;
			/// <summary>
			/// Set by FinishCurrentLevel on every finish; it is null when the level was not won.
			/// </summary>
			[ProtoMember(3)]
			public LVReward PendingReward = null;
			[ProtoMember(4)]
			public bool ShowJackPot = false;
			[ProtoMember(5)]
			public List<int> MissionsProgress = new List<int>();
			[ProtoMember(6)]
			public bool SeenScreen0Tutorial = false;
			[ProtoMember(7)]
			public bool SeenScreen1Tutorial = false;

			/// <summary>
			/// Runs before each save and fills an empty mission list with three zeros. Padding
			/// happens only here, so a freshly built instance keeps an empty list until it is first
			/// saved.
			/// </summary>
			[ProtoBeforeSerialization, YuzuBeforeSerialization]
			public void OnSerialization()
			{
				if(MissionsProgress.Count == 0)
					MissionsProgress = new List<int>{ 0, 0, 0 };
			}
		}

		[ProtoContract, YuzuAll]
		public class ProgressData
		{
			[ProtoMember(1)]
			public List<RatedLevelDescription> Levels;
			/// <summary>
			/// The default lies far in the past, so GetSecondsLeft is negative and the first load
			/// fetches levels.
			/// </summary>
			[ProtoMember(2)]
			public DateTime SessionEndTime = new DateTime(1945, 6, 22);
			[ProtoMember(3)]
			public List<bool> Completed = new List<bool>();
			[ProtoMember(4)]
			public List<int> Bets = new List<int>();
			[ProtoMember(5)]
			public bool JackpotClaimed;
			[ProtoMember(6)]
			public int MaxJackpotValue = 0;
			[ProtoMember(7)]
			public int MaxPrizeValue = 0;
			[ProtoMember(8)]
			public int WinCount = 0; // for statistics
			[ProtoMember(9)]
			public int FailCount = 0;  // for statistics
			[ProtoMember(10)]
			public int JackpotClaimedTimesCount = 0; // for statistics
			[ProtoMember(11)]
			public List<int> MissionStarCounts = new List<int>();
			[ProtoMember(12)]
			public int TotalPrizeCoins = 0;

			/// <summary>
			/// Before each save, pads empty lists to fixed sizes: four bets and four completion
			/// flags, one per level, and three mission star counts. Lists that already hold entries
			/// are left as they are, whatever their length.
			/// </summary>
			[ProtoBeforeSerialization, YuzuBeforeSerialization]
			public void OnSerialization()
			{
				if(Bets.Count == 0)
					Bets = new List<int>{ 0, 0, 0, 0 };
				if(Completed.Count == 0)
					Completed = new List<bool>{ false, false, false, false };
				if(MissionStarCounts.Count == 0)
					MissionStarCounts = new List<int>{ 0, 0, 0 };
			}
			
		}

		[ProtoContract, YuzuAll]
		public class RatedLevelDescription
		{
			[ProtoMember(1)]
			public string GUID;
			[ProtoMember(2)]
			public int ID;
			[ProtoMember(3)]
			public int WinCount;
			[ProtoMember(4)]
			public int FailCount;
			/// <summary>
			/// Filled by ParseRequestedLevels as wins over total plays; it is nullable, and the
			/// readers use .Value.
			/// </summary>
			[ProtoMember(5)]
			public float? WinRate;
			[ProtoMember(7)]
			public int Flags;
			[ProtoMember(8)]
			public int Level;
			[ProtoMember(9)]
			public int Tier;
			[ProtoMember(10)]
			public string SHA1;
			[ProtoMember(11)]
			public string LevelData;
		}

		/// <summary>
		/// True once the session end time is reached or passed, which includes the far-past
		/// default.
		/// </summary>
		public static bool NeedReloadLevelsFromServer()
		{
			return GetSecondsLeft() <= 0;
		}

		public static bool IsOpenedFromMap()
		{
			return isOpenedFromMap;
		}

		public static void SetOpenedFromMap(bool value)
		{
			isOpenedFromMap = value;
		}

		public static void FailDownload()
		{
			onDownloadFail.SafeInvoke();
		}

		/// <summary>
		/// Coroutine that yields 0 on each step until the request is done. If the session is still
		/// live, it returns at once and keeps the current levels. Otherwise ClearState wipes bets,
		/// completion and the level list before the request, so Levels stays null if the download
		/// fails.
		/// </summary>
		public static IEnumerator<object> LoadRandomLevelsFromServer(Action onDownloadFail)
		{
			// Stored before the early exit, so FailDownload invokes this latest callback even when
			// no reload was needed.
			Model.onDownloadFail = onDownloadFail;

			if(NeedReloadLevelsFromServer())
				ClearState();
			else
				yield break;
			var relativeReq = "LasVegas/kb00/get_levels.php?flags={0}".Format(Utility.DetectPlayerFeatures());
			var req = new Uri(Toolbox.GetLVURL(), relativeReq);
			var request = HTTP.Send(req, timeout: -1);

			while(!request.IsDone)
				yield return 0;

			List<RatedLevelDescription> levels;
			try
			{
				// A failed HTTP status yields null and takes the same failure path as a wrong
				// level count; a parse exception is caught just below.
				levels = HTTP.IsSuccess(request) ? ParseRequestedLevels(Encoding.UTF8.GetString(request.Response.Data)) : null;
			}
			catch(Exception)
			{
				onDownloadFail.Invoke();
				yield break;
			}
			// Any count other than exactly LevelCount is a failure, and Levels is left as
			// ClearState set it.
			if(levels == null || levels.Count != LevelCount)
			{
				onDownloadFail.Invoke();
				yield break;
			}
			The.Progress.LVKB00Data.Levels = levels;
		}

		private static DateTime UnixTimeStampToDateTime(double unixTimeStamp)
		{
			// Converts seconds since the Unix epoch to a UTC DateTime; for example, 86400 gives
			// one day after the epoch.
			DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
			dtDateTime = dtDateTime.AddSeconds(unixTimeStamp);
			return dtDateTime;
		}

		/// <summary>
		/// Expects a JSON array of string-to-string objects. Every value, numbers included, arrives
		/// as a string and is parsed here, so a missing key or a bad number throws to the caller.
		/// </summary>
		private static List<RatedLevelDescription> ParseRequestedLevels(string levelsString)
		{
			try
			{
				List<RatedLevelDescription> result = new List<RatedLevelDescription>();
				var json = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(levelsString);
				foreach(var level in json)
				{
					var description = new RatedLevelDescription();
					description.SHA1 = level["sha1"];
					description.GUID = level["guid"];
					description.LevelData = level["data"];
					description.FailCount = int.Parse(level["fail_count"]);
					description.WinCount = int.Parse(level["win_count"]);
					description.WinRate = null;
					description.ID = int.Parse(level["id"]);
					description.Level = int.Parse(level["level"]);
					description.Tier = int.Parse(level["tier"]);
					description.Flags = int.Parse(level["flags"]);

					result.Add(description);

					// With zero wins and zero fails the divisor is raised to 1, which gives 0; WinRate()
					// then clamps it. Example: 3 wins and 7 fails give 0.3.
					description.WinRate = description.WinCount / Math.Max(description.FailCount + description.WinCount, 1f);
					// Every entry carries the session end timestamp, and the value from the last
					// entry is the one that remains. With cheats enabled, the cheated time offset
					// is added.
					The.Progress.LVKB00Data.SessionEndTime = UnixTimeStampToDateTime(double.Parse(level["ts"]));
					if (Toolbox.CheatsEnabled())
					{
						The.Progress.LVKB00Data.SessionEndTime += TimeServer.CheatedTime;
					}
				}
				return result;
			}
			catch(Exception)
			{
				throw;
			}
		}

		public static LevelInfo GetLevelInfoForLevel(int index)
		{
			// The stored LevelData is parsed again on every call, and only its first level is
			// used.
			return LevelInfo.LoadLevels(The.Progress.LVKB00Data.Levels[index].LevelData).First();
		}

		/// <summary>
		/// Counts the result locally and sends it without waiting for the response; ReportFail does
		/// the same for losses.
		/// </summary>
		static void ReportWin(int id)
		{
			The.Progress.LVKB00Data.WinCount++;
			HTTP.Send(new Uri(Toolbox.GetLVURL(), "LasVegas/kb00/report_level.php?id={0}&result=win".Format(id)), timeout: -1);
		}

		static void ReportFail(int id)
		{
			The.Progress.LVKB00Data.FailCount++;
			HTTP.Send(new Uri(Toolbox.GetLVURL(), "LasVegas/kb00/report_level.php?id={0}&result=fail".Format(id)), timeout: -1);
		}

		/// <summary>
		/// Finds the smallest whole bet, starting at 1, whose prize differs from the stake, then
		/// caps it by the player's gold. Example: if bets 1, 2 and 3 give prizes 1, 2 and 4, the
		/// loop stops at 3; with 2 gold the result is 2.
		/// </summary>
		public static float MinBet(int index)
		{
			int bet = 1;
			while(GetPrizeForBet(bet, index) == bet)
				bet++;
			return Math.Min(bet, The.Progress.Gold);
		}

		public static float MaxBet(int index)
		{
			// Capped by the configured maximum and by current gold.
			return Math.Min(CityConfigs.GetLVConfig().KB00MaxBet, The.Progress.Gold);
		}

		/// <summary>
		/// The stake leaves gold at once. A win pays the full prize in FinishCurrentLevel, and a
		/// loss pays nothing back.
		/// </summary>
		public static void PlaceBet(int bet, int levelIndex)
		{
			The.Progress.LVKB00Data.Bets[levelIndex] = bet;
			The.Progress.Gold -= bet;
		}

		/// <summary>
		/// Indexes Bets and Completed up to LevelCount, so those lists must already hold four
		/// entries. The last jackpot is recalculated after the reset, so it holds only the
		/// configured base part.
		/// </summary>
		static void ClearState()
		{
			The.Progress.LVKB00Data.JackpotClaimed = false;
			The.Progress.LVKB00Data.Levels = null;
			for(var i = 0; i < LevelCount; i++)
			{
				The.Progress.LVKB00Data.Bets[i] = 0;
				The.Progress.LVKB00Data.Completed[i] = false;
			}
			SelectLevelForPlaying(-1);
			UpdateLastJackpot();
		}

		public static float WinRate(int index)
		{
			// Clamps to 0.01–0.99 and truncates to two places. Example: 0.3456 becomes 34.56, then
			// 34, then 0.34; a rate of 0 becomes 0.01.
			return (Mathf.Clamp(The.Progress.LVKB00Data.Levels[index].WinRate.Value, 0.01f, 0.99f) * 100f).Truncate() / 100f;
		}

		public static int GetPrizeForBet(int bet, int index)
		{
			// The prize is the configured prize-to-bet ratio for the clamped win rate, times the
			// bet, rounded to an int.
			return (CityConfigs.GetLVConfig().KBPrizeToBetRatio(WinRate(index)) * bet).Round();
		}


		public static int GetJackpotValue()
		{
			// Starts from the configured base part and adds each completed level's prize, weighted
			// by that level's rate from the config; rounding happens once, on the total.
			LasVegasConfig lvConfig = CityConfigs.GetLVConfig();
			float result = lvConfig.KB00JackPotBaseSumPart;
			for(int i = 0; i < LevelCount; i++)
				if(The.Progress.LVKB00Data.Completed[i])
					result += GetPrizeForBet(The.Progress.LVKB00Data.Bets[i], i) * lvConfig.KB00JackPotPrizeRates[i];
			return result.Round();
		}

		public static bool IsEligibleForJackPot()
		{
			// JackpotClaimed is reset only by ClearState, so the jackpot can be claimed once per
			// session.
			if(The.Progress.LVKB00Data.JackpotClaimed)
				return false;
			return IsAllLevelsCompleted();
		}

        public static bool IsAllLevelsCompleted()
        {
            for (int i = 0; i < LevelCount; i++)
                if (!The.Progress.LVKB00Data.Completed[i])
                    return false;
            return true;
        }
        public static void ClaimJackPot()
		{
			// The value is computed before any state changes, and the gold payout and the max and
			// total statistics all use this same value.
			int jackpot = GetJackpotValue();
			The.Progress.LVKB00Data.JackpotClaimed = true;
			The.ApplicationData.LVKB00Data.ShowJackPot = true;
			The.Progress.Gold += jackpot;
			The.Progress.EnableInfiniteLives(CityConfigs.GetLVConfig().InfinityLivesRewardDurationSeconds);
			if(jackpot > The.Progress.LVKB00Data.MaxJackpotValue)
				The.Progress.LVKB00Data.MaxJackpotValue = jackpot;
			The.Progress.LVKB00Data.TotalPrizeCoins += jackpot;
			The.Progress.LVKB00Data.JackpotClaimedTimesCount++;
		}

		public static void UpdateLastJackpot()
		{
			The.ApplicationData.LVKB00Data.LastJackPot = GetJackpotValue();
		}

		public static int GetCurrentLevelIndex()
		{
			return The.ApplicationData.LVKB00Data.LastLevelPlayed;
		}

		public static double GetSecondsLeft()
		{
			var end = The.Progress.LVKB00Data.SessionEndTime;
			// Negative once the end time has passed, which is the case NeedReloadLevelsFromServer
			// checks for.
			return (end - TimeServer.GetTime(false)).TotalSeconds;
		}

		/// <summary>
		/// Uses the index set by SelectLevelForPlaying. A win reports the result, marks the level
		/// complete, drops its cached board, and pays the prize plus scaled resources; a loss only
		/// reports; with neither flag set, nothing is reported. The reward, null unless won, is
		/// also stored as PendingReward.
		/// </summary>
		public static LVReward FinishCurrentLevel(bool won, bool lost, int hats, int bricks, int diamonds)
		{
			LVReward reward = null;
			var index = The.ApplicationData.LVKB00Data.LastLevelPlayed;
			var levelID = The.Progress.LVKB00Data.Levels[index].ID;
			if(won)
			{
				ReportWin(levelID);
				The.Progress.LVKB00Data.Completed[index] = true;
				boards[index] = null;
				var levelIndex = GetCurrentLevelIndex();
				var bet = The.Progress.LVKB00Data.Bets[levelIndex];
				// Resources are paid in full only once Sydney is completed, otherwise at a tenth.
				// The int casts truncate, so 25 diamonds at 0.1 give 2.
				float multiplier = CityTools.IsCompleted(City.Sydney, null) ? 1f : 0.1f;
				reward = new LVReward
				{
					Coins = GetPrizeForBet(bet, levelIndex),
					Diamonds = (int)(diamonds * multiplier),
					Bricks = (int)(bricks * multiplier),
					Hats = (int)(hats * multiplier)
				};
				if(reward.Coins > The.Progress.LVKB00Data.MaxPrizeValue)
					The.Progress.LVKB00Data.MaxPrizeValue = reward.Coins;
				The.Progress.LVKB00Data.TotalPrizeCoins += reward.Coins;
				var cityData = The.Progress.GetCityData(City.LasVegas);
				cityData.ScienceResources += reward.Hats;
				cityData.TechResources += reward.Bricks;
				cityData.ArtResources += reward.Diamonds;
				The.Progress.Gold += reward.Coins;
			}
			else if(lost)
			{
				ReportFail(levelID);
			}
			The.ApplicationData.LVKB00Data.PendingReward = reward;
			return reward;
		}

		/// <summary>
		/// Cache of parsed boards, one slot per level. A slot is null until LoadBoard fills it, and
		/// null again after a win or ClearBoards.
		/// </summary>
		static readonly PlayBoard[] boards = new PlayBoard[LevelCount];

		public static PlayBoard GetBoard(int levelIndex)
		{
			return boards[levelIndex];
		}

		/// <summary>
		/// Replaces any cached board in the slot, applies the level's allowed items, and then reads
		/// the board text from the downloaded level data.
		/// </summary>
		public static void LoadBoard(int levelIndex)
		{
			boards[levelIndex] = new PlayBoard(2);
			CityExtensions.SetupCornerstoneTextures(City.LasVegas, boards[levelIndex]);
			var board = boards[levelIndex];
			var data = GetLevelInfoForLevel(levelIndex);
			board.SetAllowedItems(data.items);
			using(var reader = new StringReader(data.board))
				board.Load(reader, true);
		}

		public static void ClearBoards()
		{
			for(int i = 0; i < boards.Length; i++)
				boards[i] = null;
		}

		public static string GetLevelTitle(int levelIndex)
		{
			return string.Format("[8174]Challenge {0}", levelIndex + 1);
		}

		public static bool IsLevelCompleted(int levelIndex)
		{
			return The.Progress.LVKB00Data.Completed[levelIndex];
		}

		public static int GetBet(int levelIndex)
		{
			return The.Progress.LVKB00Data.Bets[levelIndex];
		}

		public static Dictionary<string, string> GetLevelDataForKontagent(int levelIndex)
		{
			// Event parameters for one level, all as strings: database id, difficulty, tier and
			// win rate.
			var dict = new Dictionary<string, string>();
			dict.Add("dbid", The.Progress.LVKB00Data.Levels[levelIndex].ID.ToString());
			LevelInfo levelInfo = GetLevelInfoForLevel(levelIndex);
			dict.Add("diff", levelInfo.difficulty.ToString());
			dict.Add("tier", The.Progress.LVKB00Data.Levels[levelIndex].Tier.ToString());
			// Rounds to two places with no clamping.
			dict.Add("win_rate", Math.Round(The.Progress.LVKB00Data.Levels[levelIndex].WinRate.Value, 2).ToString());
			return dict;
		}

		public static Dictionary<string, string> GetCasinoDataForKontagent()
		{
			// Fixed keys, plus the number of completed levels out of four and the current jackpot
			// value; for example, three wins so far give progress 3.
			Dictionary<string, string> dict = new Dictionary<string, string>();
			dict.Add("key", "none_given");
			dict.Add("challenge", "win_all_four");
			dict.Add("goal", LevelCount.ToString());
			int levelsComplete = 0;
			for(int i = 0; i < LevelCount; i++)
			{
				if(IsLevelCompleted(i))
					levelsComplete++;
			}
			dict.Add("progress", levelsComplete.ToString());
			dict.Add("casino", "golden_gummy");
			dict.Add("jackpot", GetJackpotValue().ToString());
			return dict;
		}

		public static Dictionary<string, string> GetWagerDataForKontagent(int levelIndex)
		{
			// Reports the stored bet and the prize it would pay at the level's current win rate.
			var dict = new Dictionary<string, string>();
			var bet = GetBet(levelIndex);
			dict.Add("bet", bet.ToString());
			dict.Add("prize", GetPrizeForBet(bet, levelIndex).ToString());
			return dict;
		}
	}
}
