/*
 * Plays the progress-bar sequence after new items are collected for a cascade event, and hands out
 * rewards for every stage those items crossed. The constructor derives the starting stage from the
 * score minus CurrentCollectedItems, and the current stage from the full score. If the two differ,
 * a threshold was passed: input on the overlay is restricted and the tap-anywhere acceleration
 * path is used. Perform then fills the bar and, for each crossed stage, shows a reward dialog,
 * applies that stage's rewards and resets the bar for the next stage. SkipAllFlowAndApply is the
 * short path that just hides the bar. Both paths end with CurrentCollectedItems set to 0 and the
 * bar no longer hit-testable. All animations go through one AnimationAccelerator, so a single tap
 * speeds up whatever is currently running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lime;
using Match.AnimationAcceleration;
using Match.RewardDialogs.New;
using Match.RewardDialogs.New.RewardObjects;
using Match.ScreensAndDialogs.Map;
using TravelMatch.Types.Components;

namespace Match.Events
{
	public class CascadeEventFlow
	{
		private readonly CascadeEvent @event;
		private readonly AnimationAccelerator accelerator;
		private readonly CascadeEventProgressBar progressBar;
		private readonly Widget rewardIcon;
		private readonly Widget progressBarWidget;
		private readonly Widget overlay;
		private readonly int initialStage;
		private readonly int currentStage;
		/// <summary>
		/// This flag gates acceleration from a tap anywhere on the overlay. ThresholdPassing lowers
		/// it for the last stage so the main reward animation plays at normal speed.
		/// </summary>
		private bool isAllowedToAccelerateFromTapOnAnyScreenPoint;
		private bool animationWasAccelerated;
		private readonly Layer layer;
		private readonly CascadeEventBadge badge;
		private bool showShade;
		public bool IsLastAnimationWasAccelerated => animationWasAccelerated;

		public CascadeEventFlow(CascadeEvent @event, Widget overlay, bool showShade = true, CascadeEventBadge badge=null, Layer layer = Layer.Dialog)
		{
			this.@event = @event;
			this.overlay = overlay;
			this.layer = layer;
			this.badge = badge;
			this.showShade = showShade;
			
			// For example, with Score 250 and CurrentCollectedItems 60, the initial stage is
			// computed from 190 and the current stage from 250.
			initialStage = @event.CalculateProgress(@event.Progress.Score - @event.CurrentCollectedItems).Stage;
			currentStage =  @event.CalculateProgress(@event.Progress.Score).Stage;
			accelerator = new AnimationAccelerator(5f, 1f);
			progressBarWidget = overlay["ProgressBar"];
			SetupTapToSkip();

			// Input is restricted only when a reward dialog sequence will follow. Perform and
			// SkipAllFlowAndApply lift the restriction again.
			if (ThresholdPassed())
			{
				overlay.Input.RestrictScope();
			}

			progressBar = new CascadeEventProgressBar(progressBarWidget["ProgressBar"], @event, @event.CurrentCollectedItems, runner: accelerator.Runner);
			progressBar.HideRewardIcon();

			rewardIcon = overlay["RewardGroup"];
			progressBar.SetupRewardIcon(rewardIcon, initialStage, false);
		}

		public void SkipAllFlowAndApply(bool animate)
		{
			if (animate)
			{
				// With animation on, a bar that has not yet reached its Shown marker blends
				// straight to Hidden. A bar between Shown and Hide plays the Hide animation, and a
				// bar at or past Hide is left alone.
				var shownFrame = progressBarWidget.DefaultAnimation.Markers["Shown"].Frame;
				var hideFrame = progressBarWidget.DefaultAnimation.Markers["Hide"].Frame;
				var currentFrame = progressBarWidget.DefaultAnimation.Frame;
				if (currentFrame < hideFrame)
				{
					if (currentFrame < shownFrame)
						progressBarWidget.RunBlendedAnimation("Hidden", 0.2f);
					else
						accelerator.RunAnimation(progressBarWidget, "Hide");
				}
			}
			else
				accelerator.RunAnimation(progressBarWidget, "Hidden");
			
			progressBar.StopSounds();
			progressBarWidget.HitTestTarget = false;
			if (ThresholdPassed())
				overlay.Input.DerestrictScope();
			@event.CurrentCollectedItems = 0;
		}

		private void SetupTapToSkip()
		{
			// Without a threshold crossing, only a tap on the bar itself accelerates. The reward
			// icon's buttons are excluded from hit testing so they do not take that tap.
			if (!ThresholdPassed())
			{
				progressBarWidget.HitTestTarget = true;
				var rewardIcon = progressBarWidget.Nodes.TryFind("RewardGroup").AsWidget;
				rewardIcon["Button"].HitTestTarget = false;
				rewardIcon["BtnGiftBox"].HitTestTarget = false;
				progressBarWidget.Clicked = () =>
				{
					accelerator.Accelerate();
					animationWasAccelerated = true;
				};
			}
			else
			{
				// if it's the last stage - don't accelerate FIRST (the most important) animation on reward dialog
				isAllowedToAccelerateFromTapOnAnyScreenPoint = initialStage != @event.StageCount - 1;
			}

			// Any task already added under this instance's tag is stopped before the monitor is
			// added.
			overlay.Tasks.StopByTag(tapMonitoringTaskTag);
			overlay.Tasks.Add(TapMonitoringTask, tapMonitoringTaskTag);
		}

		private readonly object tapMonitoringTaskTag = new object();
		
		/// <summary>
		/// Each frame, a mouse press accelerates only when tap-anywhere is allowed and the
		/// accelerator is not already on. The loop never ends by itself and runs until the
		/// overlay's tasks stop it.
		/// </summary>
		private IEnumerator<object> TapMonitoringTask()
		{
			while (true)
			{
				if (overlay.Input.WasMousePressed() &&
				    isAllowedToAccelerateFromTapOnAnyScreenPoint &&
				    !accelerator.Enabled)
				{
					accelerator.Accelerate();
					animationWasAccelerated = true;
				}
				yield return null;
			}
		}

		public bool ThresholdPassed() => initialStage != currentStage;

		public IEnumerator<object> Perform(City? city)
		{
			var shade = progressBarWidget["Shade"];
			// The shade is shown only when a stage was crossed. The extra frame lets its animation
			// start before the bar's Show animation.
			if (showShade && currentStage != initialStage)
			{
				accelerator.RunAnimation(shade, "ShowShade");
				yield return null;
			}

			yield return accelerator.RunAnimation(progressBarWidget, "Show");
			yield return progressBar.RunCollectionAnimation(@event.CurrentCollectedItems);
			
			if (!ThresholdPassed())
			{
				yield return progressBar.FillCurrentStageProgress();
				@event.CurrentCollectedItems = 0;
				yield return accelerator.RunAnimation(progressBarWidget, "Hide");
			}
			else
			{
				// Each crossed stage is handled in turn. For example, going from stage 1 to stage
				// 3 runs ThresholdPassing for stages 1 and 2.
				for (var i = initialStage; i < currentStage; ++i)
				{
					FireThresholdPassedEvent(i);
					yield return ThresholdPassing(i, city);
				}

				// When stages remain and the event is still active, the leftover score inside the
				// new stage is filled before hiding. After the final stage there is nothing left
				// to fill.
				if (currentStage != @event.StageCount)
				{
					if (@event.IsActive())
					{
						yield return progressBar.FillCurrentStageProgress();
						yield return accelerator.RunAnimation(progressBarWidget, "Hide");
					}
				}
				
				@event.CurrentCollectedItems = 0;
				if (showShade)
					accelerator.RunAnimation(shade, "HideShade");
			}
			
			// This runs on both branches, so input is derestricted even when RestrictScope was
			// never called.
			this.overlay.Input.DerestrictScope();
			progressBarWidget.HitTestTarget = false;
		}

		private void FireThresholdPassedEvent(int stage)
		{
			var currentCity = The.Progress.GetCurrentCity();
			
			DataTracking.FireEvent(
				"meta",
				"cascade_event",
				(stage + 1).ToString(), // note: 1-based
				"goal",
				0,
				new DataTracking.StandardStats(),
				new DataTracking.LocationStats(currentCity),
				new DataTracking.UserStats(),
				new DataTracking.BalanceStats(currentCity),
				new DataTracking.FlagStats(),
				new DataTracking.ABTestStats(),
				new DataTracking.EventStats(@event));
		}
		
		/// <summary>
		/// The dialog is stored in taskResult before loading starts, so the caller can read it as
		/// soon as this coroutine finishes waiting for the load.
		/// </summary>
		private IEnumerator<object> InitializeRewardDialog(int stage, bool lastStage,
			TaskResult<OverlayRewardDialog> taskResult)
		{
			var rewardObject = CreateRewardObject(stage);
			
			string message = lastStage 
				? "[26073]You've earned the <D>MAIN PRIZE!</D>"
				: "[26074]You've earned extra rewards!";

			var rewardDialog = new OverlayRewardDialog(rewardObject, true, message, accelerator.Runner, layer);

			taskResult.Value = rewardDialog;
			
			rewardDialog.StartLoading();
			yield return rewardDialog.WaitTillLoaded();
		}

		private IEnumerator<object> ShowRewardDialogFlow(OverlayRewardDialog rewardDialog, bool lastStage,
			TaskResult<Widget> taskResult)
		{
			rewardDialog.ShowWithoutUi();
			yield return rewardDialog.FlyWidget();

			// The fly-in may have been accelerated by a tap. The accelerator is switched off so
			// the rewards themselves are shown at normal speed.
			if (accelerator.Enabled)
				accelerator.Decelerate();
			
			yield return rewardDialog.ShowRewards();

			if (lastStage)
			{
				// The final-reward animation runs directly on the widget, not through the
				// accelerator.
				yield return progressBarWidget.RunAnimation("FinalReward");
			}
			else
			{
				yield return accelerator.RunAnimation(progressBarWidget, "Hide");
			}

			if (lastStage)
			{
				badge?.ForceHide();
			}

			// This centered container is added to the overlay's grandparent at the dialog's
			// flying-container position. ThresholdPassing uses it as the spline homing target and
			// disposes of it after the stage.
			var flyingContainer = new Widget()
			{
				Anchors = Anchors.Center
			};

			taskResult.Value = flyingContainer;

			var parentWidget = overlay.ParentWidget.ParentWidget;
			parentWidget.AddNode(flyingContainer);

			flyingContainer.Position = rewardDialog.GetFlyingContainerPositionInWidget(parentWidget);

			yield return rewardDialog.ShowUI();
			yield return rewardDialog.WaitForDisappear();
		}
		
		private IEnumerator<object> ThresholdPassing(int stage, City? city)
		{
			var lastStage = stage == @event.StageCount - 1;
			
			// if it's the last stage - don't accelerate FIRST (the most important) animation on reward dialog
			// unlike in MapEventProgress we use local CascadeEventFlow instances and thus don't have to reset
			// isAllowedToAccelerateFromTapOnAnyScreenPoint back to true after the last stage is passed, because
			// the CascadeEventFlow instance gets disposed.
			isAllowedToAccelerateFromTapOnAnyScreenPoint = !lastStage;

			animationWasAccelerated = false;

			yield return progressBar.FillCurrentStageProgress();
			
			// run boom animation right after filling progress bar
			accelerator.RunAnimation(progressBarWidget["BoomGroup"], "Tapped");

			var rewardDialogInitializationResult = new TaskResult<OverlayRewardDialog>();
			
			// reward dialog initialization
			yield return InitializeRewardDialog(stage, lastStage, rewardDialogInitializationResult);
			
			rewardIcon.Visible = false;
			var rewardDialogFlowResult = new TaskResult<Widget>();
			
			// show optional reward and reward dialog
			yield return ShowRewardDialogFlow(rewardDialogInitializationResult.Value, lastStage, rewardDialogFlowResult);
			
			// we've just closed reward dialog, so it's safe to accelerate from tap on any screen point again
			isAllowedToAccelerateFromTapOnAnyScreenPoint = !lastStage;

			// The popup tip is shown only when the flow's city differs from the current city. The
			// wait ends when either the tip finishes or half a second passes, whichever comes
			// first.
			if (city != The.Progress.GetCurrentCity())
			{
				var popupTipRewards = Toolbox.ReplaceBonusesThatShouldNotBeShown(@event.Progress.Rewards[stage].Value);
				yield return TaskExtensions.WaitAny(new WaitPredicate[]
				{
					TaskExtensions.WaitTask(PopupTip.ShowIfHasResources(The.Progress.GetCurrentCity(), popupTipRewards)),
					TaskExtensions.Delay(0.5f)
				});
			}


			if (lastStage)
			{
				@event.Progress.Completed = true;
			}
			else if (@event.IsActive() || stage + 1 < currentStage)
			{
				yield return ResetProgressBarForStage(stage + 1, rewardDialogFlowResult.Value);
			}

			rewardDialogFlowResult.Value.UnlinkAndDispose();
		}

		private FlyingRewardObject CreateRewardObject(int stage)
		{
			var rewardObject = @event.GetRewardObject(stage, rewardIcon);
			// The stage's rewards are applied when the reward object raises OnRewardsApplying. Its
			// animations use the accelerator's runner, so tap acceleration reaches them.
			rewardObject.OnRewardsApplying += () => { @event.ApplyRewardsForStage(stage); };
			rewardObject.SetAnimationRunner(accelerator.Runner);
			return rewardObject;
		}

		private IEnumerator<object> ResetProgressBarForStage(int stage, Widget target = null)
		{
			// The bar restarts at zero score inside the new stage. The icon is ticked once with a
			// zero delta before it is made visible.
			progressBar.SetScore(new CascadeEventStageProgress(stage, 0));
			progressBar.SetupRewardIcon(rewardIcon, stage, false);
			rewardIcon.Update(0);
			
			// The spline homes on the flying container that was returned from the reward dialog
			// flow.
			progressBarWidget["Spline"]
				.Components.GetOrAdd<SplineHomingComponent>().Target = target;
			rewardIcon.Visible = true;
			yield return accelerator.RunAnimation(progressBarWidget, "RewardNew");
		}
	}
}
