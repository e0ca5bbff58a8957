/*
 * Holds the rules for one ad placement: whether it may be shown now, how long until it may be
 * shown again, and how a finished view is recorded. Limits come from GetConfig, which subclasses
 * override. View data comes from GetData, stored per location in the player's progress.
 * IsRestricted and GetCooldown compare the two against server time. OnAdvertisementViewed writes
 * the count and timestamp that those checks read next time.
 */
namespace Match.Advertisement
{
	public abstract class Advertisement
	{
		public abstract AdvertisementLocation Location { get; }

		public virtual bool IsEnabled() => true;

		/// <summary>
		/// Defaults to the location's enum name; the manager passes it to the provider when showing
		/// and uses it as its capped-cache key.
		/// </summary>
		public virtual string Id => Location.ToString();

		public virtual AdvertisementMode Mode => AdvertisementMode.RewardedVideo;
		public virtual string StatisticsName => Mode.ToDataTracking() + "_" + Location.ToDataTracking();

		/// <summary>
		/// Only the level gate differs by payer status here. Cooldown and daily cap use the payer
		/// values for everyone, and ShouldLimitNonPayers is false, so non-payers never hit those
		/// two checks in IsRestricted.
		/// </summary>
		protected virtual AdvertisementConfig GetConfig()
		{
			var isPayer = The.Progress.IsPayer();
			var config = The.Config;
			return new AdvertisementConfig {
				MinLevelPlayed = isPayer ? config.PayersRewardedVideoMinLevelCompleted : config.NonPayersRewardedVideoMinLevelCompleted,
				Cooldown = config.PayersRewardedVideoMinTimeBetweenViews,
				ViewsPerDay = config.PayersRewardedVideoViewsPerDay,
				ShouldLimitNonPayers = false
			};
		}

		/// <summary>
		/// Creates and stores the entry on first access so that later writes to the returned object
		/// land in progress.
		/// </summary>
		protected virtual AdvertisementData GetData()
		{
			var progress = The.Progress;
			if (!progress.VideoAdsData.TryGetValue(Location, out var adData))
			{
				adData = new AdvertisementData();
				progress.VideoAdsData[Location] = adData;
			}
			return adData;
		}
		
		/// <summary>
		/// Clears only the daily count; LastSeenDateTime is kept, so a running cooldown survives
		/// the daily reset.
		/// </summary>
		public void ResetRestrictions() => GetData().SeenTodayCount = 0;

		/// <summary>
		/// Checks run in order and the first hit wins: level gate, then daily cap, then cooldown.
		/// The last two apply only to payers or when ShouldLimitNonPayers is set. Example: Cooldown
		/// 300 with the last view 50 s ago gives secondsPassed 50 &lt; 300, so the ad is
		/// restricted.
		/// </summary>
		public virtual bool IsRestricted(out string restrictionReason)
		{
			restrictionReason = "No restriction";
			var config = GetConfig();
			if (The.Progress.TotalLevelsCompleted < config.MinLevelPlayed)
			{
				restrictionReason = $"Not enough levels completed (required: {config.MinLevelPlayed})";
				return true;
			}
			if (The.Progress.IsPayer() || config.ShouldLimitNonPayers)
			{
				var data = GetData();
				if (data.SeenTodayCount >= config.ViewsPerDay)
				{
					restrictionReason = $"Maximum views per day reached ({data.SeenTodayCount}/{config.ViewsPerDay})";
					return true;
				}
				var secondsPassed = (TimeServer.GetTime() - data.LastSeenDateTime).TotalSeconds;
				if (secondsPassed < config.Cooldown)
				{
					restrictionReason = $"Still on cooldown (passed {secondsPassed} seconds of {config.Cooldown} required)";
					return true;
				}
			}
			return false;
		}
		
		public virtual void OnAdvertisementViewed()
		{
			var data = GetData();
			data.SeenTodayCount += 1;
			// After-level ads still count toward the daily cap but are not counted as voluntary
			// views.
			if(this is not AfterLevelAdvertisement)
				The.Progress.AdvertisementProgress.VoluntaryViewsTracker.IncreaseCount();
			data.LastSeenDateTime = TimeServer.GetTime();
		}

		/// <summary>
		/// Example: Cooldown 300 and 120.7 s passed gives 300 - 120 = 180. If 400 s passed, Max
		/// clamps -100 to 0.
		/// </summary>
		public int GetCooldown()
		{
			var config = GetConfig();
			var data = GetData();
			var secondsPassed = (TimeServer.GetTime() - data.LastSeenDateTime).TotalSeconds;
			return System.Math.Max(config.Cooldown - (int)secondsPassed, 0);
		}
	}
}
