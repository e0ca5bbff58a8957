/*
 * Holds the offers generated for one set type and derives its timing from the set config and the
 * shared ConversionOffersProgress. Initialize must run before the purchase checks or
 * GetOfferModels, because offerModels stays null until then. Offers are generated only on the
 * first call. TryActivate records this set type in progress when the subclass's CanActivate allows
 * it. Time left, the stage range and the cooldown range all count from the stored activation date
 * plus the configured duration.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Match.Events
{
	public abstract class ConversionOffersSetModel
	{
		private List<ConversionOfferModel> offerModels;
		protected ConversionOffersEvent @event;

		protected abstract ConversionOffersSetConfig Config { get;}

		public ConversionOfferSetType Type { get; }

		protected ConversionOffersSetModel(ConversionOffersEvent @event, ConversionOfferSetType type)
		{
			this.@event = @event;
			Type = type;
		}

		public abstract bool CanActivate(ConversionOffersSetConfig config, ConversionOffersProgress progress, PlayerSegmentator.PlayerType internalPlayerType);

		public void Initialize()
		{
			if (offerModels == null)
			{
				offerModels = @event.Economy.GenerateOffersForSet(Type, Config).ToList();
			}
		}

		public bool TryActivate(ConversionOffersProgress progress, PlayerSegmentator.PlayerType internalPlayerType)
		{
			if (CanActivate(Config, progress, internalPlayerType))
			{
				progress.CurrentConversionOfferSetType = Type;
				return true;
			}
			return false;
		}

		public bool HasAnyOfferPurchased()
		{
			return offerModels.Any(o => !o.IsAvailable);
		}

		public bool IsAllOffersPurchased()
		{
			// An empty offer list counts as all purchased, which also makes GetTimeLeft return
			// zero.
			return offerModels.All(o => !o.IsAvailable);
		}

		public TimeSpan GetCooldown()
		{
			// A zero RestartInterval means the plain cooldown applies even after everything is
			// bought.
			if (Config.RestartInterval != TimeSpan.Zero && IsAllOffersPurchased())
			{
				return Config.RestartInterval;
			}
			return Config.Cooldown;
		}

		public UnlockRange GetCooldownRange()
		{
			var progress = The.Progress.ConversionOffersProgress;
			DateTime setEndDate;
			// Buying everything ends the set at the purchase date. The nullable cast throws when
			// no date is stored.
			if (IsAllOffersPurchased())
			{
				setEndDate = (DateTime)progress.AllOffersPurchaseDate;
			}
			else
			{
				setEndDate = progress.ActivationDate.DateTime + GetDuration();
			}
			// Example: activation at 10:00, a 24 hour duration, a 48 hour cooldown, and nothing
			// bought give a range from 10:00 the next day to 48 hours after that.
			var cooldownEndDate = setEndDate + GetCooldown();
			return new UnlockRange{ Begin = setEndDate, End = cooldownEndDate };
		}

		public TimeSpan GetTimeLeft()
		{
			if (IsAllOffersPurchased())
			{
				return TimeSpan.Zero;
			}
			var progress = The.Progress.ConversionOffersProgress;
			var currentTime = TimeServer.GetTime(false);
			return (progress.ActivationDate.DateTime + GetDuration()) - currentTime;
		}

		public UnlockRange GetStageUnlockRange()
		{
			var progress = The.Progress.ConversionOffersProgress;
			return new UnlockRange { Begin = progress.ActivationDate, End = progress.ActivationDate.DateTime + GetDuration() };
		}

		/// <summary>
		/// Lazily assigns each Content entry to the offer at the same position as it is enumerated.
		/// This requires at least as many offers as Content entries.
		/// </summary>
		public IEnumerable<ConversionOfferModel> GetOfferModels()
		{
			var index = 0;
			foreach (var config in Config.Content)
			{
				offerModels[index].OfferConfig = config;
				yield return offerModels[index++];
			}
		}

		public TimeSpan GetDuration()
		{
			return Config.Duration;
		}
	}
}
