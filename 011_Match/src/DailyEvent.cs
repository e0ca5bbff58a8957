/*
 * Holds a daily word event whose letters are tied to level indices and persisted through Yuzu and
 * protobuf attributes. Completing a level collects the first uncollected symbol for that level.
 * When the last one is collected, BeforeLevelComplete builds the rewards (coins for gold fever,
 * otherwise one random unlocked power-up), applies them and fires a tracking event. Expiry
 * compares StartTime plus Duration with server time, and MustBeSwitched also requires the local
 * calendar day to have changed.
 */
using System;
using System.Collections.Generic;
using Lime;
using Yuzu;
using ProtoBuf;

namespace Match
{
	[ProtoContract]
	public class DailyEventSymbol : ICloneable, IDeepEquals<DailyEventSymbol>
	{
		[YuzuMember]
		[ProtoMember(1)]
		public char Symbol;

		[YuzuMember]
		[ProtoMember(2)]
		public int LevelIndex;

		[YuzuMember]
		[ProtoMember(3)]
		public bool Collected;

		public DailyEventSymbol DeepClone()
		{
			return (DailyEventSymbol)MemberwiseClone();
		}

		object ICloneable.Clone()
		{
			return DeepClone();
		}

		public bool DeepEquals(DailyEventSymbol other)
		{
			return
				other != null &&
				EqualityComparer<char>.Default.Equals(Symbol, other.Symbol) && EqualityComparer<int>.Default.Equals(LevelIndex, other.LevelIndex) && EqualityComparer<bool>.Default.Equals(Collected, other.Collected);
		}
	}

	[ProtoContract]
	public class DailyEvent : IGlobalMapIconProvider, ICloneable, IDeepEquals<DailyEvent>
	{
		[YuzuMember]
		[ProtoMember(1)]
		public DateTime StartTime;

		[YuzuMember]
		[ProtoMember(2)]
		public string Word;

		[YuzuMember]
		[ProtoMember(3)]
		public List<DailyEventSymbol> Symbols = new List<DailyEventSymbol>();

		[YuzuMember]
		[ProtoMember(4)]
		public bool IsGoldFever;

		[YuzuMember]
		[ProtoMember(5)]
		public int Duration;

		/// <summary>
		/// Not serialized; BeforeLevelComplete sets it to the index of the symbol it just
		/// collected.
		/// </summary>
		public int LastCollectedSymbolIndex = 0;

		/// <summary>
		/// Example: 5 symbols and a configured reward of 20 give 100 coins.
		/// </summary>
		public int GoldFeverReward => Symbols.Count * The.Config.GoldFeverSymbolReward;

		/// <summary>
		/// Stays null until BeforeLevelComplete finishes the event; not serialized.
		/// </summary>
		public List<ChestBonus> Rewards = null;

		[YuzuBeforeSerialization]
		public void BeforeYuzuSerialization()
		{
			StartTime = DateTimeConverter.ConvertUtcDateTimeToUnspecified(StartTime);
		}

		/// <summary>
		/// An event with no symbols counts as completed.
		/// </summary>
		public bool IsCompleted()
		{
			foreach (var s in Symbols) {
				if (!s.Collected) {
					return false;
				}
			}
			return true;
		}

		public bool IsExpired()
		{
			var now = TimeServer.GetTime();
			bool expired = (now - StartTime).TotalSeconds >= Duration;
			// With a known time shifter and a start in the future, the event restarts now and ends
			// at the next local midnight; at 18:00 local time the duration becomes 21600 seconds.
			// The returned flag is computed before this change.
			if (!expired && The.Progress.KnownTimeShifter && StartTime > now) {
				StartTime = now;
				var localTime = now.ToLocalTime();
				Duration = (int)(localTime.Date.AddDays(1) - localTime).TotalSeconds;
			}
			return expired;
		}

		public bool MustBeSwitched()
		{
			if (IsExpired()) {
				var eventTime = StartTime.ToLocalTime();
				var eventDate = eventTime.Date;
				var serverDate = TimeServer.GetTime().ToLocalTime().Date;
				// An expired event from the same local day is not switched.
				return eventDate != serverDate;
			}
			return false;
		}

		public int GetSecondsRemaining()
		{
			return (int)(StartTime.AddSeconds(Duration) - TimeServer.GetTime()).TotalSeconds;
		}

		public string GetExpirationCountdownString()
		{
			return (StartTime.AddSeconds(Duration) - TimeServer.GetTime()).GetFormattedTime();
		}

		public void BeforeLevelComplete(City city, int level, ScreensAndDialogs.Map.Rewards rewards)
		{

			if (IsCompleted()) {
				return;
			}
			// Only the first matching uncollected symbol is taken, so a level holding two symbols
			// needs two completions.
			var symbols = Symbols;
			for (int symbolIndex = 0; symbolIndex < symbols.Count; symbolIndex++) {
				var symbol = symbols[symbolIndex];
				if (symbol.LevelIndex == level && !symbol.Collected) {
					symbol.Collected = true;
					rewards.dailyEvent = this;
					rewards.dailyEvent.LastCollectedSymbolIndex = symbolIndex;
					break;
				}
			}

			// Rewards are built only on the completion that collects the last symbol, since an
			// already completed event returned at the top.
			if (rewards.dailyEvent != null && rewards.dailyEvent.IsCompleted()) {
				rewards.dailyEvent.Rewards = new List<ChestBonus>();
				if (rewards.dailyEvent.IsGoldFever) {
					rewards.dailyEvent.Rewards.Add(new ChestBonus {
						Type = ChestBonusType.Coins,
						Amount = rewards.dailyEvent.GoldFeverReward
					});
				} else {
					var unlockedPowerups = PowerUps.GetUnlocked(city);
					// Four power-up types are removed from the pool before the random pick. If
					// none remain, no reward is added, but the empty list is still extended with
					// bingo balls and applied.
					unlockedPowerups.Remove(PowerUpType.Stripes);
					unlockedPowerups.Remove(PowerUpType.FrozenTime);
					unlockedPowerups.Remove(PowerUpType.SonicWave);
					unlockedPowerups.Remove(PowerUpType.ColorBomb);
					if (unlockedPowerups.Count > 0) {
						PowerUpType rewardPowerupType = unlockedPowerups[Mathf.RandomInt(unlockedPowerups.Count)];
						rewards.dailyEvent.Rewards.Add(new ChestBonus {
							Type = PowerUps.ConvertToChestBonus(rewardPowerupType),
							Amount = The.Config.DailyEventPowerUpReward
						});
					} else {
						Logger.Write("Couldn't find any reward for daily event completion");
					}
				}
				rewards.dailyEvent.Rewards = rewards.dailyEvent.Rewards.WithBingoBalls();
				Toolbox.Apply(rewards.dailyEvent.Rewards);
				if (rewards.dailyEvent.Rewards.Count > 0) {
					var firstReward = rewards.dailyEvent.Rewards[0];
					// Only the first reward is tracked. Boosters and power-ups use their tracking
					// name, falling back to the enum name; anything else is tracked as gold.
					if (firstReward.IsBooster || firstReward.IsPowerUp) {
						var powerUpType = firstReward.Type.ToString();
						BoosterType boosterType;
						if (ChestBonus.TryGetBoosterType(firstReward.Type, out boosterType)) {
							powerUpType = Boosters.GetDataTrackingName(boosterType);
						} else {
							PowerUpType powerupType;
							if (ChestBonus.TryGetPowerUpType(firstReward.Type, out powerupType)) {
								powerUpType = PowerUps.GetDataTrackingName(powerupType);
							}
						}
						Match.DataTracking.FireEventCollectPowerup(powerUpType, firstReward.Amount, "daily_event", city);
					} else {
						Match.DataTracking.FireEventCollectGold(firstReward.Amount, "daily_event", city);
					}
				}
			}
		}

		public bool ShouldShowGlobalMapIcon(CityInfo info)
		{
			// Hidden for two cities, for locked cities, and for switched, expired or finished
			// events, and while the marble event blocks events. MustBeSwitched and IsExpired may
			// move StartTime.
			return
				info != null &&
				info.City != City.BuildYourIsland &&
				info.City != City.GummyOlympics &&
				info.IsUnlocked() &&
				!MustBeSwitched() &&
				!IsExpired() &&
				!IsCompleted() &&
				!The.EventManager.MarbleEvent.IsBlockingEvents();
		}

		public string GetGlobalMapIconName()
		{
			return "DailyEvent";
		}

        public DailyEvent DeepClone()
        {
            // The memberwise copy shares Rewards with the original; only Symbols gets new element
            // copies, and null entries are kept.
            var clone = (DailyEvent)MemberwiseClone();
            if (Symbols != null) {
	            clone.Symbols = new List<DailyEventSymbol>(Symbols.Count);
	            foreach (var x in Symbols) {
		            clone.Symbols.Add(x?.DeepClone());
	            }
            }
            return clone;
        }

        object ICloneable.Clone()
        {
            return DeepClone();
        }

        public bool DeepEquals(DailyEvent other)
        {
	        // Compares the persisted fields only; LastCollectedSymbolIndex and Rewards are
	        // ignored.
	        return
		        other != null &&
		        EqualityComparer<DateTime>.Default.Equals(StartTime, other.StartTime) && EqualityComparer<string>.Default.Equals(Word, other.Word) && IEnumerableExtensions.SequenceEqualWithNullCheck(Symbols, other.Symbols) && EqualityComparer<bool>.Default.Equals(IsGoldFever, other.IsGoldFever) && EqualityComparer<int>.Default.Equals(Duration, other.Duration);
        }
    }
}
