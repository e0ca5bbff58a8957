/*
 * Runs the end-of-event sequence on the map, in this order: cut lives back and animate the loss,
 * and show a last-chance offer to non-premium players. For premium players it claims end-of-chain
 * premium branches and totals their coins. It then deactivates the event and applies and shows any
 * rewards still waiting to be claimed. Last come the safe dialog for the coins and a closing
 * helper message. ShouldShow ticks the event first, so the EndingPending flag it reads is current.
 */
using System.Collections.Generic;
using System.Linq;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.Map;
using TravelMatch.Types.Sam;

namespace Match.Events.TravelPass.MapFlow;

public class TravelPassEventEnded<T> : MapFlowEvent<T> where T : IMapInternals
{
    /// <summary>
    /// Not limited to one showing; it shows again whenever ShouldShow is true.
    /// </summary>
    public override bool ShowOnce => false;

    private TravelPassEvent @event => The.EventManager.TravelPass;
	
	public override IEnumerator<object> PlayEventTask(T map)
	{
		The.Progress.LimitLives();
		yield return map.LivesComponent.RunLiveDecreaseAnimation();
		// Display restrictions stay in place through the dialogs until they are removed below.
		map.LivesComponent.SetDisplayRestrictions();
		
		if (!@event.IsPremium())
		{
			yield return new LastChanceDialog(@event, map.City).WaitForDisappear();
		}

		int? eocCoins = null;
		if (@event.IsPremium())
		{
			// Collects EoC stages that are completed. Their premium branches are claimed here
			// before Deactivate runs.
			var notFinishedEoCStages = @event.GetStages()
				.Where(s => s.IsEoC() && s.IsCompleted())
				.ToArray();
			if (notFinishedEoCStages.Any())
			{
				foreach (var notFinishedEoCStage in notFinishedEoCStages)
				{
					@event.ClaimBranch(notFinishedEoCStage.PremiumBranch);
				}

				// Example: two such stages paying 100 and 50 give 150 coins. With none, eocCoins
				// stays null and no safe dialog appears.
				eocCoins = notFinishedEoCStages.Sum(s => s.PremiumBranch.EoCCoinsReward);
			}
		}
		
		@event.Deactivate();
		
		if (@event.Progress.CompletedRewardsToClaim.Any())
		{
			Toolbox.Apply(@event.Progress.CompletedRewardsToClaim);
			// Keeps the old list for tracking and the dialog, while Progress gets a fresh empty
			// list. This prevents these rewards from being applied twice, and the save persists
			// the cleared list.
			var claimedRewards = @event.Progress.CompletedRewardsToClaim;
			@event.Progress.CompletedRewardsToClaim = new List<ChestBonus>();
			The.ApplicationData.SaveOnNextFrame();
        
			DataTracking.FireEventCollectChestBonus(claimedRewards, "tp_unclaimed_rewards");
			var dialog = new UnclaimedRewardsDialog(@event, claimedRewards);
			yield return dialog.WaitTillClosed();
			map.LivesComponent.RemoveDisplayRestrictions();
			map.RefreshMoneyAndResources();
			yield return dialog.WaitForDisappear();
		}

		if (eocCoins.HasValue)
		{
			map.HideUI();
			yield return new ClaimSafeDialog(@event, eocCoins.Value).WaitForDisappear();
			map.RefreshMoneyAndResources();
			map.ShowUI();
		}

		// Runs whether or not the unclaimed-rewards dialog appeared, so the lives display is
		// always restored before the final message.
		map.LivesComponent.RemoveDisplayRestrictions();
		map.LivesComponent.LivesChanged();
		yield return new MapHelperMessage("[33513]The Travel Pass has ended! Your bonuses are not active anymore. New Travel Pass will start soon!", null, null, null, null, SamSkin.Angry, SamAnimation.Angry).WaitForDisappear();
	}

	public override bool ShouldShow(T map)
	{
		@event.TickEvent();
		return @event.IsEnabled() && @event.IsAssetsAvailable() && @event.Progress.EndingPending;
	}
}
