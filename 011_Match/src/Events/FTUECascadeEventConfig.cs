/*
 * Default FTUE cascade settings, read from The.Config on every access so changes there take effect
 * at once. The members are virtual so that the test and disabled configs can override them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Match.Events
{
	public class FTUECascadeEventConfig : ICascadeEventConfig
	{
		public virtual bool Enabled
		{
			// The setter writes straight to the global config, which is how the cheat checkbox
			// toggles the event.
			get => The.Config.FTUECascadeEventEnabled;
			set => The.Config.FTUECascadeEventEnabled = value;
		}

		public virtual string Name => The.Config.CascadeEventName;

		/// <summary>
		/// The range is unbounded; FTUECascadeEvent builds each run's window from Duration instead.
		/// </summary>
		public virtual UnlockRange UnlockRange => new UnlockRange {
			Begin = DateTime.MinValue,
			End = DateTime.MaxValue
		};

		public virtual CascadeEventType Type => CascadeEventType.Marbles;

		public virtual int[] Thresholds => The.Config.FTUECascadeEventThresholds;

		/// <summary>
		/// Regenerates the bonuses and builds a new list on each access.
		/// </summary>
		public virtual List<RewardList> Rewards => The.Config.FTUECascadeEventRewards
			.Select(r => r.GenerateBonuses())
			.Select(r => RewardList.Create(r))
			.ToList();

		public virtual ItemKind CollectedMarble => The.Config.FTUECascadeEventCollectedMarble;

		public virtual int MinLevelsCompleted => The.Config.FTUECascadeEventActivationLevel;

		public virtual bool SydneyResourceCutEnabled => The.Config.CascadeEventSydneyResourceCutEnabled;

		/// <summary>
		/// Not virtual. FTUECascadeEvent reads it as seconds when it creates progress.
		/// </summary>
		public int Duration => The.Config.FTUECascadeEventDuration;
	}
}
