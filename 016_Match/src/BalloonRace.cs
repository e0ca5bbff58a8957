/*
 * Runs the Balloon Race tournament event on top of the shared GameEvent logic. It decides when the
 * event can be activated, records the local player's best score in the saved TournamentState, maps
 * that score to a reward tier and builds reward bonuses from config. Scores come in through
 * Submit, which sets a pending-reward flag. PopCurrentReward clears that flag, and CanActivate
 * refuses a new tournament while it is still set. Config, progress and tournament info all live in
 * the global The objects, so this singleton only reads and writes them and saves through
 * ApplicationData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BFG;
using Lime;
using ProtoBuf;

namespace Match
{
	public class MessageAction
	{
		public bool preventAction { get; set; }
		public TriggerURL triggerURL { get; set; }
		public Newtonsoft.Json.Linq.JToken customPayload { get; set; }
		public String type { get; set; }
		public String id { get; set; }
		public Sku sku { get; set; }

	}

	public class Sku
	{
		public String amazon { get; set; }
		public String play { get; set; }
		public String itunes { get; set; }
	}

	public class ActionDetails
	{
		public string data { get; set; }
		public string type { get; set; }
	}   

	public class MessagePayload
	{
    	public ActionDetails action { get; set; }
	}

	public class MessageContent
	{
		public String header { get; set; }
		public String body { get; set; }
		public String languageCode { get; set; }
		public MessagePayload messagePayload { get; set; }
	}

	public class Asset
	{
		public String id { get; set; }
		public String url { get; set; }
	}

	public class TriggerURL
	{
		public Sku en { get; set; }
		public Sku nl { get; set; }
		public Sku ru { get; set; }
		public Sku zh { get; set; }
		public Sku it { get; set; }
		public Sku es { get; set; }
		public Sku fr { get; set; }
		public Sku ja { get; set; }
		public Sku pt { get; set; }
		public Sku ko { get; set; }
		public Sku de { get; set; }
	}

	public class BalloonRace : GameEvent
	{
		public static class Debug
		{
			/// <summary>
			/// Builds count fake records per threshold, each with a random score between the
			/// neighbouring thresholds. It numbers them by ascending score starting at 0 and feeds
			/// them to the update handler as if they came from the server.
			/// </summary>
			public static void FillWithFakeScores(int count)
			{
				var scoreRecords = new List<ScoreRecord>();

				for (var threshold = 0; threshold < The.Config.BalloonRaceThresholds.Length; threshold++)
				{
					for (var i = 0; i < count; i++)
					{
						var scoreRange = Tuple.Create(
							threshold == 0 ? 0 : The.Config.BalloonRaceThresholds[threshold - 1],
							threshold == The.Config.BalloonRaceThresholds.Length - 1
								? 9999999
								: The.Config.BalloonRaceThresholds[threshold + 1]);

						var scoreRecord = new ScoreRecord
						                  	{
						                  		LocalPlayer = false,
						                  		Score = Mathf.RandomInt(scoreRange.Item1, scoreRange.Item2),
						                  		UserName = "Fake User " + (threshold * i),
						                  		UserId = Guid.NewGuid().ToString("N").ToLower()
						                  	};

						scoreRecords.Add(scoreRecord);
					}
				}

				scoreRecords.Sort((s1, s2) => s1.Score > s2.Score ? 1 : (s1.Score < s2.Score ? -1 : 0));

				for (var i = 0; i < scoreRecords.Count; i++)
					scoreRecords[i].Rank = i;

				Instance.ScoreRecordsUpdatedHandler(
					null,
					new ScoreRecordsUpdateEventArgs(true, scoreRecords));
			}

			/// <summary>
			/// Score submission is enabled only when cheats are off; this is evaluated once, when
			/// the class is first initialised.
			/// </summary>
			public static bool DoSubmitScore = !Toolbox.CheatsEnabled();
		}

		public const string DefaultPlayerId = "00000000000000000000000000000000:rave";

		private static BalloonRace instance;

		private DateTime lastScoreRefreshCalledTimestamp;

		private DateTime lastScoreRefreshSucceedTimestamp;

		public event EventHandler RemoteScoresMerged;

		public bool Loaded => Info.Loaded;

		/// <summary>
		/// Reads the record flagged LocalPlayer from the saved state; yields 0 when there is no
		/// state or no such record, for example before the first Submit.
		/// </summary>
		public long MyScore
		{
			get
			{
				var state = GetTournamentState();
				var myScoreRecord = state?.ScoreRecords.FirstOrDefault(s => s.LocalPlayer);
				return myScoreRecord?.Score ?? 0;
			}
		}

		/// <summary>
		/// Stored on the game progress object rather than in a field of this class, so it is read
		/// and replaced through The.Progress.
		/// </summary>
		public TournamentInfo Info
		{
			get { return GetGameProgress().TournamentInfo; }
			set { GetGameProgress().TournamentInfo = value; }
		}

		/// <summary>
		/// Creates the single instance on first access; its constructor starts the tournament API
		/// client only if the event is already active at that moment.
		/// </summary>
		public static BalloonRace Instance
		{
			get
			{
				if (instance == null)
					instance = new BalloonRace();
				return instance;
			}
		}

		/// <summary>
		/// Sums topScore over every level of the city; an empty level list gives 0.
		/// </summary>
		public static long CalculateScore(CityData data)
		{
			var levels = data.Levels;
			long score = 0;
			foreach (var level in levels)
				score += level.topScore;
			return score;
		}

		private BalloonRace()
		{
			if (IsActive())
				InitApiClient();
		}
		/// <summary>
		/// Clears PendingReward and saves before generating the bonuses, so the reward counts as
		/// taken even if some bonuses fail; entries whose TryGenerateBonus returns null are
		/// dropped. The merged config means every lower tier's rewards are included too.
		/// </summary>
		public List<ChestBonus> PopCurrentReward()
		{
			GetConfig();
			var tier = GetCurrentRewardTier();
			var bonusesConfig = GetRewardsConfig(tier, true);
			var state = GetTournamentState();
			state.PendingReward = false;
			SaveProgress();

			return bonusesConfig
				.Select(cfg => cfg.TryGenerateBonus(false))
				.Where(c => c != null)
				.ToList();
		}

		/// <summary>
		/// Scans thresholds from the highest down and returns the index plus one of the first
		/// threshold the score strictly exceeds, or 0 if it exceeds none. With thresholds 100, 500
		/// and 1000, a score of 600 gives tier 2, while exactly 500 gives tier 1.
		/// </summary>
		public int GetRewardTier(long score)
		{
			var config = GetConfig();
			var tier = 0;

			for (var i = config.BalloonRaceThresholds.Length - 1; i >= 0; i--)
			{
				if (score > config.BalloonRaceThresholds[i])
				{
					tier = i + 1;
					break;
				}
			}

			return tier;
		}

		public int GetCurrentRewardTier()
		{
			return GetRewardTier(MyScore);
		}

		public List<ChestBonus> GetRewards(int tier, bool merge)
		{
			var rewardsConfig = GetRewardsConfig(tier, merge);
			var rewards = rewardsConfig.Select(c => c.TryGenerateBonus(false)).Where(r => r != null).ToList();
			return rewards;
		}

		/// <summary>
		/// Tiers 0 and 1 share the first reward list, and tier n from 2 to 5 uses list n-1; any
		/// other tier logs a warning and yields an empty list.
		/// </summary>
		public List<ChestBonusConfig> GetRewardsConfig(int tier, bool merge = false)
		{
			var config = GetConfig();
			List<ChestBonusConfig> result = null;

			switch (tier)
			{
				case 0:
				case 1:
					result = config.BalloonRaceTier0Reward;
					break;
				case 2:
					result = config.BalloonRaceTier1Reward;
					break;
				case 3:
					result = config.BalloonRaceTier2Reward;
					break;
				case 4:
					result = config.BalloonRaceTier3Reward;
					break;
				case 5:
					result = config.BalloonRaceTier4Reward;
					break;
				default:
					Logger.Warn("Trying to get reward for tournament tier {0} which doesn't exist", tier);
					return new List<ChestBonusConfig>();
			}

			// Recursion adds each lower tier down to tier 1, so tier 3 merges the Tier2, Tier1 and
			// Tier0 lists; tier 1 stops because its list is already Tier0.
			if (merge && tier > 1)
			{
				result = Toolbox.Merge(result, GetRewardsConfig(tier - 1, merge));
			}

			return result;
		}

		/// <summary>
		/// Ignored while the event is inactive. A score not above the stored one only updates the
		/// last completed level; a higher score replaces the stored one and, if positive, flags a
		/// reward that PopCurrentReward must later take.
		/// </summary>
		public void Submit(int level, long score)
		{
			if (IsActive())
			{
				var currentScore = MyScore;

				if (currentScore >= score)
				{
					Logger.Write(
						"Current score is higher than new ({0} > {1}), new score won't be uploaded",
						currentScore,
						score);

					var state = GetTournamentState();
					state.LastCompletedLevel = level;
					SaveProgress();
					return;
				}

				var tournamentState = GetTournamentState();

				if (score > 0)
				{
					tournamentState.PendingReward = true;
				}

				tournamentState.Store(score);
				tournamentState.LastCompletedLevel = level;
				SaveProgress();
			}
		}

		public City City => City.BalloonRace;

		public bool CanActivate()
		{
			bool isAvailable = IsAvailable();
			bool isActive = IsActive();

			if (!isAvailable)
			{
				Logger.Info("Failed to activate tournament: not available");
				return false;
			}

			if (isActive)
			{
				Logger.Info("Failed to activate tournament: already active");
				return false;
			}

			if (!City.IsResourcesAvailable())
			{
				Logger.Info("Failed to activate tournament: resources for city {0} is not available", City);
				return false;
			}

			var state = GetTournamentState();

			// A reward left from the last tournament must be popped first, because
			// InitTournamentState would reset PendingReward to false and lose it.
			if (state != null && state.PendingReward)
			{
				Logger.Info("Failed to activate tournament: reward for previous tournament is not yet given");
				return false;
			}

			return isAvailable && !isActive;
		}

		/// <summary>
		/// A nonzero kill switch in config disables the event regardless of the base schedule
		/// checks.
		/// </summary>
		public override bool IsActive()
		{
			return The.Config.BalloonRaceKillSwitch == 0 && base.IsActive();
		}

		public override bool IsAvailable(bool checkUnlockRange = true)
		{
			return Toolbox.CheatsEnabled()
				&& base.IsAvailable(checkUnlockRange)
				&& The.Config.BalloonRaceKillSwitch == 0;
		}

		public override bool IsAllDependenciesLoaded()
		{
			return The.SocialManager.IsRaveInitialized();
		}

		/// <summary>
		/// Resets the saved state before starting a fresh API client, so the new tournament begins
		/// with no scores.
		/// </summary>
		public bool Activate()
		{
			if (CanActivate())
			{
				InitTournamentState();
				InitApiClient();
				Logger.Info("Balloon Race activated");
				return true;
			}

			return false;
		}

		/// <summary>
		/// Restarts the saved state with no scores; does nothing while the event is inactive.
		/// </summary>
		public void Reset()
		{
			if (IsActive())
			{
				InitTournamentState();
			}
		}

		public CityUnlockRange GetCityUnlockRange()
		{
			var unlockRange = GetUnlockRange();
			return new CityUnlockRange()
			{
				Begin = unlockRange.Begin,
				End = unlockRange.End,
				Event = City.ToString(),
			};
		}

		public TournamentState GetTournamentState()
		{
			return GetGameProgress().TournamentState;
		}

		protected override Config GetConfig()
		{
			return The.Config;
		}

		protected override GameProgress GetGameProgress()
		{
			return The.Progress;
		}

		protected override Social.SocialDatabase GetSocialDatabase()
		{
			return The.SocialDatabase;
		}

		public override GameEventState GetState()
		{
			return GetGameProgress().TournamentState;
		}

		protected override UnlockRange GetUnlockRange()
		{
			return GetConfig().BalloonRaceUnlockRange;
		}

		protected override int GetMinCompletedLevel()
		{
			return GetConfig().BalloonRaceMinLevelsCompleted;
		}

		protected override void SaveProgress()
		{
			The.ApplicationData.Save();
		}

		/// <summary>
		/// Creates the state on first use; Init then resets every field, including any pending
		/// reward.
		/// </summary>
		private void InitTournamentState()
		{
			var gameProgress = GetGameProgress();

			if (gameProgress.TournamentState == null)
			{
				gameProgress.TournamentState = new TournamentState();
			}

			gameProgress.TournamentState.Init();
		}

		/// <summary>
		/// Unhooks the handler from the previous info before replacing it, so the old client no
		/// longer delivers updates here. The handler is attached to the new client after its
		/// asynchronous refresh has been started.
		/// </summary>
		private void InitApiClient()
		{
			if (Info != null)
			{
				Info.ScoreRecordsUpdated -= ScoreRecordsUpdatedHandler;
				Info = null;
			}

			Info = new TournamentInfo("BalloonRace");
			Info.RefreshTournamentStateAsync();
			Info.ScoreRecordsUpdated += ScoreRecordsUpdatedHandler;
		}

		private void ScoreRecordsUpdatedHandler(object sender, ScoreRecordsUpdateEventArgs e)
		{
		}
		/// <summary>
		/// Raises RemoteScoresMerged with empty event args when at least one listener is
		/// subscribed.
		/// </summary>
		private void AvatarDownloadedHandler(string userId)
		{
			if (RemoteScoresMerged != null)
				RemoteScoresMerged(this, new EventArgs());
		}
	}
}
