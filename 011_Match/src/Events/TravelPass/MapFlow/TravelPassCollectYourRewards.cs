/*
 * Map-flow step that reminds a non-premium player about rewards held in notify stages. The
 * constructor simulates spending PassPoints stage by stage and records the last stage reached.
 * ShouldShow uses that result, fixed at construction time, or any skipped notify stage to decide
 * whether to show. PlayEventTask marks stages as notified and shows CollectYourRewardsDialog. A
 * purchase leads to the TravelPassDialog.
 */
using System.Collections.Generic;
using System.Linq;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.Map;

namespace Match.Events.TravelPass.MapFlow;

public class TravelPassCollectYourRewards<T> : MapFlowEvent<T> where T : IMapInternals
{
	private TravelPassEvent @event => The.EventManager.TravelPass;

	/// <summary>
	/// Set when a reached stage is a configured notify stage that has not yet been recorded as
	/// notified.
	/// </summary>
	private bool willCompleteTargetStage;
	/// <summary>
	/// Last stage the simulated points fully cover; null when none is reached or when the event is
	/// premium or inactive.
	/// </summary>
	private Stage? targetCompleteStage;

	/// <summary>
	/// Example: with 250 PassPoints and thresholds 100, 100, 100 from the current stage, the first
	/// two are reached (250→150→50) and the third stops the loop, so the second becomes the target.
	/// </summary>
	public TravelPassCollectYourRewards()
	{
		if (@event.IsActive() && !@event.IsPremium())
		{
			var currentStage = @event.GetCurrentStage();
			var stages = @event.GetStages().Skip(currentStage.Index);
			var progress = @event.PassPoints;
			foreach (var stage in stages)
			{
				if (progress >= stage.Threshold)
				{
					targetCompleteStage = stage;
					if (@event.Config.CollectYourRewardsNotifyStages.Contains(stage.Index) && !@event.Progress.CollectYourRewardsNotifiedStages.Contains(stage.Index))
					{
						willCompleteTargetStage = true;
					}
					// Each reached stage consumes its own threshold, so later stages are tested
					// only against the leftover points.
					progress -= stage.Threshold;
				}
				else
				{
					// The first stage that doesn't fit ends the simulation.
					break;
				}
			}
		}
	}

	public override IEnumerator<object> PlayEventTask(T map)
	{
		// With no simulated target, the current stage stands in and is stored, so the dialog below
		// always gets a value.
		var trackCompleteStage = targetCompleteStage ?? (targetCompleteStage = @event.GetCurrentStage());
		// Records every configured notify stage at or below the target index, so the next
		// evaluation of HasMissingStages does not count it.
		foreach (var stage in @event.Config.CollectYourRewardsNotifyStages)
		{
			if (stage <= trackCompleteStage.Value.Index)
			{
				@event.Progress.CollectYourRewardsNotifiedStages.Add(stage);
			}
		}

		var collectYourRewardsDialog = new CollectYourRewardsDialog(@event, targetCompleteStage.Value, map.City);
		yield return collectYourRewardsDialog.WaitTillClosed();
		// The reward dialog and the TravelPassDialog run only after a purchase; otherwise the flow
		// ends once the dialog closes.
		if (collectYourRewardsDialog.IsPurchased)
		{
			yield return collectYourRewardsDialog.RewardDialog.WaitForDisappear();
			var dialog = new TravelPassDialog(@event, map.City);
			yield return dialog.WaitTillClosed();
			// Money is refreshed once the pass dialog closes but before it finishes disappearing.
			map.RefreshMoneyAndResources();
			yield return dialog.WaitForDisappear();
		}
	}

	/// <summary>
	/// True if any notify stage below the current stage index is missing from the notified list,
	/// such as a stage passed while this flow was not shown.
	/// </summary>
	private bool HasMissingStages()
	{
		bool missingStages = false;
		foreach (var stage in @event.Config.CollectYourRewardsNotifyStages.Where(s => s < @event.GetCurrentStage().Index))
		{
			missingStages |= !@event.Progress.CollectYourRewardsNotifiedStages.Contains(stage);
		}

		return missingStages;
	}

	public override bool ShouldShow(T map)
	{
		return @event.IsActive() && !@event.IsPremium() && (willCompleteTargetStage || HasMissingStages());
	}
}
