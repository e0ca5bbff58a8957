/*
 * Shows a threshold reward and flies a copy of its widget out of the progress bar. The constructor
 * applies the rewards through the flying reward object and starts loading the dialog scene from
 * the event folder. InitializeTask clones the reward widget into the flying container and gives it
 * the original's scale and rotation. It then aims the spline from the original widget to the end
 * point and wires the claim button. The public coroutines (ShowUI, FlyWidget, ShowRewards,
 * ShowClaim) are separate phases for the caller to run in order. Once the rewards are shown,
 * tapping one switches the description text to match it.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland.IslandMap.Interface;
using TravelMatch.Types.Components;

namespace Match.BuildYourIsland.IslandMap
{
	public class ThresholdRewardDialog : AsyncDialog
	{
		readonly Interface.ProgressBar.IslandFlyingRewardObject @object;
		readonly string text;

		public ThresholdRewardDialog(BuildYourIsland @event, Interface.ProgressBar.IslandFlyingRewardObject @object, string text) :
			base(@event.GetFolderPath() + "/ThresholdRewardDialog.Sam")
		{
			this.@object = @object;
			this.text = text;
			// Rewards are granted at construction, before loading starts and before any animation
			// plays.
			@object.ApplyRewards();
			StartLoading();
		}

		protected override IEnumerator<object> InitializeTask()
		{
			Widget flyContainer = Root["FlyingGroup/Container"];
			Widget inInitialPosition = @object.GetWidget();
			Widget fly = @object.GetClone();
			fly.PushToNode(flyContainer);
			// The clone starts at the container's centre; only its scale and rotation come from
			// the original below.
			fly.Position = flyContainer.Size / 2;
			fly.Visible = true;
			
			// Maps the original widget's transform into the container's space, so the clone
			// matches how the widget looks in the progress bar.
			Transform2 inProgressBarTransition = inInitialPosition.CalcTransitionToSpaceOf(flyContainer).ToTransform2();
			fly.Scale = inProgressBarTransition.Scale;
			fly.Rotation = inProgressBarTransition.Rotation;

			var splineHomingComponent = Root["FlyingGroup/Spline"].Components.GetOrAdd<SplineHomingComponent>();
			// The spline runs from the original widget's place to the end point node in the scene.
			splineHomingComponent.StartingPosition = inInitialPosition;
			splineHomingComponent.Target = Root["FlyingGroup/SplineEndPoint"];

			((IText)Root["DescriptionGroup/Text"]).Text = text;
			
			((Widget)Root["BtnClaim"]).Clicked = () =>
			{
				((Widget)Root["BtnClaim"]).HitTestTarget = false;
				// Hit testing is turned off first, so later taps no longer reach the button once
				// the dialog starts closing.
				OnButtonClaimClicked();
			};
			yield break;
		}
		
		public void ShowWithoutUi() => Show("ShowNoUI");

		public IEnumerator<object> ShowUI()
		{
			yield return ((Widget) Root).RunAnimation("ShowUI");
		}
		
		public IEnumerator<object> ShowClaim()
		{
			// Finishes as soon as either the dialog closes or the claim animation ends.
			yield return TaskExtensions.RunParallelAny(WaitTillClosed(), ClaimAnimation());
		}

		public IEnumerator<object> FlyWidget()
		{
			@object.OnFlightBeginning();
			var animation = ((Widget)Root["FlyingGroup"]).RunAnimation("Fly");
			Toolbox.UpdateOneFrame(Root);
			yield return animation;
		}

		/// <summary>
		/// Returns the position of flying container even if the Animation has displaced it
		/// </summary>
		public Vector2 GetFlyingContainerPositionInWidget(Widget parentWidget)
		{
			return ((Widget)Root["FlyingGroup/Container"]).CalcPositionInSpaceOf(parentWidget);
		}
		
		public IEnumerator<object> ShowRewards()
		{
			yield return @object.ShowRewards();
			// The click handler is attached only after the reward presentation has finished.
			@object.RewardClicked = OnRewardButtonClick;
		}

		void OnRewardButtonClick(ChestBonus item)
		{
			// For timed bonuses the amount is formatted as hours and minutes and passed to the
			// description text. A marker is still chosen below.
			if (item.IsTimedBonus)
			{
				((IText)Root["DescriptionGroup/Text"]).SetLocalizeArguments(
					Toolbox.FormatHoursAndMinutesSimultaneously(item.Amount));
			}

			// Avatar elements pick the description marker from the avatar model's type and return
			// early. If no model is found, nothing runs and nothing is logged.
			if (item.IsAvatarElement)
			{
				var avatarLibrary = new AvatarLibrary(The.Config.AvatarsConfig);
				if (avatarLibrary.TryGetModelByAvatarElementId(item.AvatarElementId, out var model))
				{
					((Widget)Root["DescriptionGroup"]).RunAnimation(model.Data.Type);
				}
				return;
			}

			// Other rewards use the name of their type enum as the animation marker. A missing
			// marker is logged, not thrown.
			var marker = item.Type.ToString();
			if (!((Widget)Root["DescriptionGroup"]).TryRunAnimation(marker))
			{
				Logger.Error("Marker for reward description not found: " + marker);
			}
		}

		void OnButtonClaimClicked()
		{
			Close();
		}

		IEnumerator<object> ClaimAnimation()
		{
			yield return ((Widget)Root).RunAnimation("ShowClaim", "ClaimAni");
		}
	}
}
