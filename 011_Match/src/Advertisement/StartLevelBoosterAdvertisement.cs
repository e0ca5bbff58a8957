/*
 * Offers one free booster at level start in exchange for a rewarded ad, and remembers the choice
 * per level. A level's record is keyed by a string built from its city, indices and SoIndex, and
 * is stored only while it holds a booster. ChooseBoosterForAdAndMemorize keeps a still-valid
 * earlier pick or draws a new one, avoiding the previous pick when possible. GetCurrentBooster
 * reads the pick back. OnAdvertisementWatched drops it. Both lookups return nothing unless the
 * level passes IsAvailableAtLevel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Match.Analytics.Models;
using ProtoBuf;
using Yuzu;

namespace Match.Advertisement
{
	[ProtoContract]
	public class StartLevelBoosterAdvertisementProgress : ICloneable
	{
		[YuzuMember]
		[ProtoMember(1)]
		public SortedDictionary<string, StartLevelBoosterAdvertisementData> Data = new SortedDictionary<string, StartLevelBoosterAdvertisementData>();

		/// <summary>
		/// The last booster offered on any level, stored in progress so the random pick can avoid
		/// repeating it across levels.
		/// </summary>
		[YuzuMember]
		[ProtoMember(2)]
		public BoosterType? PreviousBooster;

		public StartLevelBoosterAdvertisementProgress DeepClone()
		{
			var clone = (StartLevelBoosterAdvertisementProgress)MemberwiseClone();
			if (Data != null)
			{
				clone.Data = new SortedDictionary<string, StartLevelBoosterAdvertisementData>();
				foreach (var pair in Data)
				{
					clone.Data.Add(pair.Key, pair.Value?.DeepClone());
				}
			}
			return clone;
		}

		object ICloneable.Clone()
		{
			return DeepClone();
		}
	}

	[ProtoContract]
	public class StartLevelBoosterAdvertisementData : ICloneable
	{
		[YuzuMember]
		[ProtoMember(1)]
		public BoosterType? CurrentBooster;

		/// <summary>
		/// Not serialized. GetDataForLevel sets it on each lookup so SaveData can rebuild the key.
		/// </summary>
		public ExtendedLevelIdentity Level;

		public StartLevelBoosterAdvertisementData DeepClone()
		{
			return (StartLevelBoosterAdvertisementData)MemberwiseClone();
		}

		object ICloneable.Clone()
		{
			return DeepClone();
		}
	}

	public class StartLevelBoosterAdvertisement : Advertisement
	{
        public override AdvertisementLocation Location => AdvertisementLocation.StartLevelBooster;

        /// <summary>
        /// Reads and writes straight through to progress, so every change is persisted with it.
        /// </summary>
        private static BoosterType? PreviousBooster
		{
			get => The.Progress.StartLevelBoosterAdvertisementProgress.PreviousBooster;
			set => The.Progress.StartLevelBoosterAdvertisementProgress.PreviousBooster = value;
		}

		protected override AdvertisementConfig GetConfig()
		{
			var config = The.Config;
			return new AdvertisementConfig
			{
				MinLevelPlayed = config.RewardedVideoStartLevelMinLevelCompleted,
				Cooldown = config.RewardedVideoStartLevelBoosterCooldown,
				ViewsPerDay = config.RewardedVideoStartLevelBoosterViewsPerDay,
				ShouldLimitNonPayers = config.RewardedVideoStartLevelShouldLimitNonPayers
			};
		}

        public override bool IsRestricted(out string restrictionReason)
        {
            if (base.IsRestricted(out restrictionReason))
            {
                return true;
            }
            
            // Unlike the daily-reward and shipping ads, the estimate here is taken at TimeServer
            // time.
            var everythingStartedTime = TimeServer.GetTime();
            var isPayer = The.Progress.IsPayer();
            var limit = The.Config.RewardedVideoStartLevelBoosterIapProbabilityRestriction;
            
            var iapProbability = Analytics.Models.Utility.GetEstimationByPayerStatus(The.Progress, everythingStartedTime, isPayer);
            if (iapProbability > limit)
            {
                restrictionReason = $"IAP probability is greater than {limit}";
                return true;
            }
            
            return false;
        }
        
        public override bool IsEnabled()
        {
            return The.Config.RewardedVideoStartLevelBoosterEnabled;
        }

        /// <summary>
        /// Builds a key of the form "cityId_index_subIndex_soIndex" through City.Id(). Two levels
        /// collide only if all four parts match.
        /// </summary>
        static string ConvertLevelIdentityToString(ExtendedLevelIdentity level)
		{
			var result =
				$"{level.LevelIdentity.City.Id()}_{level.LevelIdentity.Index}_{level.LevelIdentity.SubIndex}_{level.SoIndex}";
			return result;
		}

		/// <summary>
		/// A missing level yields a fresh record that is not stored until SaveData is called. Level
		/// is always refreshed to the caller's value.
		/// </summary>
		static StartLevelBoosterAdvertisementData GetDataForLevel(ExtendedLevelIdentity level)
		{
			if (!The.Progress.StartLevelBoosterAdvertisementProgress.Data.TryGetValue(ConvertLevelIdentityToString(level), out StartLevelBoosterAdvertisementData data))
			{
				data = new StartLevelBoosterAdvertisementData { Level = level };
			}
			data.Level = level;
			return data;
		}

		/// <summary>
		/// A record without a booster is removed rather than stored, so the dictionary only holds
		/// levels with a pending pick.
		/// </summary>
		static void SaveData(StartLevelBoosterAdvertisementData data)
		{
			var levelIdentityString = ConvertLevelIdentityToString(data.Level);
			if (!data.CurrentBooster.HasValue)
			{
				The.Progress.StartLevelBoosterAdvertisementProgress.Data.Remove(levelIdentityString);
			}
			else
			{
				The.Progress.StartLevelBoosterAdvertisementProgress.Data[levelIdentityString] = data;
			}
		}

		/// <summary>
		/// A fresh record has no booster, so levels without a stored pick also return null.
		/// </summary>
		public static BoosterType? GetCurrentBooster(ExtendedLevelIdentity level)
		{
			if (!IsAvailableAtLevel(level))
			{
				return null;
			}
			var data = GetDataForLevel(level);
			return data.CurrentBooster;
		}

		/// <summary>
		/// Clearing the booster makes SaveData remove the level's record, so the next call to
		/// ChooseBoosterForAdAndMemorize draws again.
		/// </summary>
		public static void OnAdvertisementWatched(ExtendedLevelIdentity level)
		{
			var data = GetDataForLevel(level);
			if (data.CurrentBooster.HasValue)
			{
				data.CurrentBooster = null;
			}
			SaveData(data);
		}

		/// <summary>
		/// Excludes Everest and Reef cities, levels with an SoIndex other than -1 and tiers 3 and
		/// above. It also requires the current attempt to fall in the configured range and the
		/// manager to report the ad ready.
		/// </summary>
		static bool IsAvailableAtLevel(ExtendedLevelIdentity level)
		{
			return !level.City.IsEverest()
				&& !level.City.IsReef()
				&& level.SoIndex == -1
				&& level.Tier < 3
				&& The.Config.RewardedVideoStartLevelBoosterNumberOfUnsuccessfulAttempts.InRange(The.Progress.GetCurrentAttempt(level))
				&& AdvertisementManager.Instance.IsAdvertisementReady(AdvertisementLocation.StartLevelBooster, false, false);
	    }

		public static BoosterType? ChooseBoosterForAdAndMemorize(IEnumerable<BoosterType> availableBoostersOnLevel, ExtendedLevelIdentity level)
		{
			if (!IsAvailableAtLevel(level))
			{
				return null;
            }

			var data = GetDataForLevel(level);
			// The earlier pick is kept only while the player owns none of it and the level still
			// allows it. Otherwise it is dropped before a new draw.
			if (data.CurrentBooster.HasValue && Boosters.GetCount(data.CurrentBooster.Value) == 0 && availableBoostersOnLevel.Contains(data.CurrentBooster.Value))
			{
				return data.CurrentBooster;
			}
			else
			{
				data.CurrentBooster = null;
			}

			// Candidates come from the configured list, limited to boosters the player owns none
			// of, that are not timed, and that the level allows.
			var availableBoosters = The.Config.RewardedVideoStartLevelBoosterAvailableBoosters
				.Where(b => Boosters.GetCount(b) == 0 && !Boosters.IsTimedBooster(b) && availableBoostersOnLevel.Contains(b))
				.ToList();
			// The previous booster is dropped only when another candidate remains. For example,
			// [A, B] with previous A leaves [B], while [A] alone keeps A.
			if (PreviousBooster != null && availableBoosters.Count > 1)
			{
				availableBoosters.Remove(PreviousBooster.Value);
			}
            
			// The result of RandomOrDefault is both remembered as PreviousBooster and saved for
			// this level.
			data.CurrentBooster = Toolbox.RandomOrDefault(availableBoosters);
			PreviousBooster = data.CurrentBooster;
			SaveData(data);

			return data.CurrentBooster;
		}
	}
}
