/*
 * Child event of the island event that sells a one-time starter pack. Its sale window starts at a
 * time stored in the economy progress and lasts StarterPackDuration seconds.
 * TryStartAvailabilityCountdown sets that start once a spot has been built, and TrySkipDelay pulls
 * it forward to now once tickets have been collected. The pack can be bought while the event is
 * active and no permanent purchase is recorded; Purchased applies the rewards and saves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using static Match.Analytics.StatisticsSchema.Data.EventData;
using Match.BuildYourIsland.Animations;
using static Match.Popup;
using Match.ScreensAndDialogs.GameScreen;
using static Match.Source.Game.CompoundEvent;
using RainbowDash;
using TravelMatch.Types;
using TravelMatch.Types.Components;

namespace Match.BuildYourIsland.StarterPack;

public sealed class StarterPack : CompoundChildEvent
{
	public readonly BuildYourIsland IslandEvent;

	public Config Config => IslandEvent.Config;

	public Progress Progress => IslandEvent.Progress;

	/// <summary>
	/// Rebuilt from the stored start on every read, so moving the start moves both ends of the
	/// window.
	/// </summary>
	public override UnlockRange UnlockRange => new UnlockRange
	{
		Begin = Progress.EconomyProgress.StarterPackBecameAvailiableTime.DateTime,
		End = Progress.EconomyProgress.StarterPackBecameAvailiableTime.DateTime + TimeSpan.FromSeconds(Config.StarterPackDuration)
	};

	protected override string InternalPath => "StarterPack";

	public bool HasBoughtStarterPack => The.Progress.IsPurchased("AbilityIslandStarterPack");

	public StarterPack(BuildYourIsland rootEvent)
		: base(rootEvent)
	{
		IslandEvent = rootEvent;
	}

	public override IEnumerator<object> Init()
	{
		yield break;
	}

	public override bool IsEnabled()
	{
		return IslandEvent.IsEnabled() && Config.StarterPackEnabled;
	}

	public override bool IsActive()
	{
		// The window check is inclusive at both ends, and the assets must also be available.
		if (IsEnabled() && UnlockRange.IsEffectiveInclusive(TimeServer.GetTime()))
		{
			return IsAssetsAvailable();
		}
		return false;
	}

	public override bool IsCompleted()
	{
		return HasBoughtStarterPack;
	}

	public override bool NeedToShowExitConfirmation(City city, int level = -1, int subLevel = -1, int tier = -1, bool turnMade = true)
	{
		return false;
	}

	public override void PopulateEventData(Match.Analytics.StatisticsSchema.Data.EventData.Event data)
	{
	}

	protected override void Disable()
	{
	}

	protected override void UndoDisabling()
	{
	}

	public override TimeSpan GetTimeLeft()
	{
		return UnlockRange.TimeRemaining(TimeServer.GetTime());
	}

	protected override void FillDebugOverlay(Action<string> writeLine)
	{
		writeLine($"HasBoughtStarterPack: {HasBoughtStarterPack}");
		writeLine($"CanPurchaseStarterPack: {CanPurchase()}");
		writeLine($"GetTimeLeftForStartingPackPurchase: {GetTimeLeft()}");
		DateTime dateTime = Progress.EconomyProgress.StarterPackBecameAvailiableTime.DateTime;
		writeLine($"StarterPackStartTime: {dateTime}");
		writeLine($"StarterPackEndTime: {dateTime + TimeSpan.FromSeconds(Config.StarterPackDuration)}");
	}

	public override void AddCheats(Section menu)
	{
		Section section = menu.SubSection("Starter pack");
		section.CheckBox("Enable", () => Config.StarterPackEnabled, delegate
		{
			Config.StarterPackEnabled = !Config.StarterPackEnabled;
			// The countdown is retried right after toggling, so enabling the pack can start its
			// window at once.
			TryStartAvailabilityCountdown();
		});
		section.Item("Reset purchase", delegate
		{
			CheatResetPurchase();
		});
	}

	public void CheatResetPurchase()
	{
		The.Progress.PermanentPurchases.Remove("AbilityIslandStarterPack");
		// Resetting the start to the default value lets TryStartAvailabilityCountdown set it
		// again.
		Progress.EconomyProgress.StarterPackBecameAvailiableTime.DateTime = default(DateTime);
		TryStartAvailabilityCountdown();
	}

	public override Match.Badge GetBadge(IMapInternals map)
	{
		return map.GetBadge<Badge>();
	}

	public bool CanPurchase()
	{
		if (!IsActive())
		{
			return false;
		}
		return !HasBoughtStarterPack;
	}

	public void TryStartAvailabilityCountdown()
	{
		// A stored year below 1945 is treated as unset, so the countdown is set only once. The
		// default DateTime, year 1, passes this check.
		if (StarterPackActivationCheck() && Progress.EconomyProgress.StarterPackBecameAvailiableTime.DateTime.Year < 1945)
		{
			// With StarterPackAvailiableAfter at 3600 and the time now 12:00, the window opens at
			// 13:00. With StarterPackDuration at 86400, it closes at 13:00 the next day.
			Progress.EconomyProgress.StarterPackBecameAvailiableTime.DateTime = TimeServer.GetTime() + TimeSpan.FromSeconds(Config.StarterPackAvailiableAfter);
		}
	}

	public void TrySkipDelay()
	{
		// Nothing happens unless the activation check passes, the ticket event is active with at
		// least one ticket collected, and the pack is not yet bought.
		if (!StarterPackActivationCheck() || !IslandEvent.TicketMania.IsActive() || IslandEvent.TicketMania.Progress.TotalCollectedTickets <= 0 || HasBoughtStarterPack)
		{
			return;
		}
		DateTime time = TimeServer.GetTime();
		// The start only ever moves earlier, and the data is saved only when it changed.
		if (Progress.EconomyProgress.StarterPackBecameAvailiableTime.DateTime > time)
		{
			Progress.EconomyProgress.StarterPackBecameAvailiableTime.DateTime = time;
			The.ApplicationData.Save();
		}
	}

	public List<ChestBonus> GetRewards()
	{
		return Config.StarterPackRewards.GenerateBonuses();
	}

	public void Purchased(out List<ChestBonus> rewards)
	{
		// The list that is applied is the one handed back, so the caller can show exactly what was
		// granted.
		rewards = GetRewards();
		rewards.Apply();
		The.ApplicationData.Save();
	}

	private bool StarterPackActivationCheck()
	{
		if (!IsEnabled())
		{
			return false;
		}
		if (!IslandEvent.TryGetModel(out var model))
		{
			return false;
		}
		// Needs at least one built spot in any area of the island's economy model.
		if (!model.Areas.Any((EconomyManager.AreaModel a) => a.Spots.Any((EconomyManager.SpotModel s) => s.IsBuilt)))
		{
			return false;
		}
		return true;
	}
}
