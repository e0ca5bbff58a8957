/*
 * Typed view of the ticket event's settings kept in the global config. Each property reads the
 * matching The.Config field, and the internal setters write straight back to it, so every reader
 * sees a change at once. Hour-based durations are stored as whole hours and wrapped in TimeSpan
 * when read.
 */
using System;
using System.Collections.Generic;
using TravelMatch;
using TravelMatch.Types.Components;

namespace Match.BuildYourIsland.TicketMania;

public class Config
{
	public bool Enabled
	{
		get
		{
			return The.Config.TicketManiaEnabled;
		}
		internal set
		{
			The.Config.TicketManiaEnabled = value;
		}
	}

	/// <summary>
	/// Nullable, so callers must handle the case where no range is set.
	/// </summary>
	public UnlockRange? UnlockRange
	{
		get
		{
			return The.Config.TicketManiaUnlockRange;
		}
		internal set
		{
			The.Config.TicketManiaUnlockRange = value;
		}
	}

	public TimeSpan HardCodedOffsetFromScheduled
	{
		get
		{
			return TimeSpan.FromHours(The.Config.TicketManiaHardCodedOffsetFromScheduledHours);
		}
		internal set
		{
			// The setter truncates to whole hours: 90 minutes is stored as 1 and reads back as one
			// hour.
			The.Config.TicketManiaHardCodedOffsetFromScheduledHours = (int)value.TotalHours;
		}
	}

	public TimeSpan HardCodedDuration
	{
		get
		{
			return TimeSpan.FromHours(The.Config.TicketManiaHardCodedDurationHours);
		}
		internal set
		{
			// Truncated to whole hours, the same as the offset.
			The.Config.TicketManiaHardCodedDurationHours = (int)value.TotalHours;
		}
	}

	public TimeSpan HardCodedGracePeriodDuration
	{
		get
		{
			return TimeSpan.FromHours(The.Config.TicketManiaHardCodedGracePeriodDurationHours);
		}
		internal set
		{
			// Truncated to whole hours; 2.9 hours is stored as 2.
			The.Config.TicketManiaHardCodedGracePeriodDurationHours = (int)value.TotalHours;
		}
	}

	public bool GoldenOfferEnabled
	{
		get
		{
			return The.Config.TicketManiaGoldenOfferEnabled;
		}
		internal set
		{
			The.Config.TicketManiaGoldenOfferEnabled = value;
		}
	}

	public TimeSpan GoldenOfferDuration
	{
		get
		{
			// Stored directly as a TimeSpan, unlike the hour-based durations above.
			return The.Config.TicketManiaGoldenOfferDuration;
		}
		internal set
		{
			The.Config.TicketManiaGoldenOfferDuration = value;
		}
	}

	public TimeSpan TutorialGoldenOfferDuration
	{
		get
		{
			return The.Config.TicketManiaTutorialGoldenOfferDuration;
		}
		internal set
		{
			The.Config.TicketManiaTutorialGoldenOfferDuration = value;
		}
	}

	public GoldenOfferPurchaseType GoldenOfferPurchaseType
	{
		get
		{
			return The.Config.TicketManiaGoldenOfferPurchaseType;
		}
		internal set
		{
			The.Config.TicketManiaGoldenOfferPurchaseType = value;
		}
	}

	public int GoldenOfferPrice
	{
		get
		{
			return The.Config.TicketManiaGoldenOfferPrice;
		}
		internal set
		{
			The.Config.TicketManiaGoldenOfferPrice = value;
		}
	}

	public List<IntRange> LevelRanges => The.Config.TicketManiaLevelRanges;

	public List<IntRange> EventRanges => The.Config.TicketManiaEventRanges;

	public List<float> UpperChances => The.Config.TicketManiaUpperProps;

	public List<float> LowerChances => The.Config.TicketManiaLowerProps;

	public bool NewDynamicChancesEnabled => The.Config.TicketManiaNewDynamicChancesEnabled;

	public int? ActivationTicketsLimit => The.Config.TicketManiaActivationTicketsLimit;

	public bool PenaltyEnabled => The.Config.TicketManiaPenaltyEnabled;

	public bool IncludeSpawnedItemsToPenalty => The.Config.TicketManiaIncludeSpawnedItemsToPenalty;

	public IntRange BalancePenaltyRange => The.Config.TicketManiaBalancePenaltyRange;
}
