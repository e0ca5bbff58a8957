/*
 * Shows a reward object flying into an overlay, followed by its rewards and a claim button.
 * Rewards are applied in the constructor, before anything is shown. InitializeTask places a clone
 * of the object's widget in the flying container, with the original's scale and rotation. It also
 * points a spline homing component from the original widget to the end point. Without manual
 * control the dialog starts the whole flow itself; with manual control the caller runs
 * ShowWithoutUi, FlyWidget, ShowRewards and ShowUI in that order.
 */
using Match.AnimationAcceleration;
using Match.Avatars;
using Match.RewardDialogs.New.RewardObjects;
using Lime;
using TravelMatch.Types.Components;
using TravelMatch.Types.Sam;

namespace Match.RewardDialogs.New
{
	public class OverlayRewardDialog : AsyncDialog
	{
		private readonly FlyingRewardObject @object;
		private readonly IAnimationRunner animationRunner;
		private readonly bool manualControl;
		private readonly string text;

		public OverlayRewardDialog(FlyingRewardObject @object, bool manualControl, string text, IAnimationRunner runner = null, Layer layer = Layer.Dialog)
			: base("Shell/OverlayRewardDialog.Sam", "Show", layer)
		{
			this.@object = @object;
			this.manualControl = manualControl;
			this.text = text;
			animationRunner = runner ?? new DefaultAnimationRunner();

			// Clicking a reward inside the object shows that reward's description in this dialog.
			@object.OnRewardClicked = ShowDescription;
			@object.ApplyRewards();
		}

		protected override System.Collections.Generic.IEnumerator<object> InitializeTask()
		{
			var container = Root["FlyingGroup/Container"];
			var objectWidget = @object.GetWidget();
			var clone = @object.GetClone();
			clone.PushToNode(container);
			clone.Position = container.Size / 2;
			
			clone.Visible = true;
			// Scale and rotation come from the original widget's transform expressed in the
			// container's space.
			var startPositionTransform = objectWidget.CalcTransitionToSpaceOf(container).ToTransform2();
			clone.Scale = startPositionTransform.Scale;
			clone.Rotation = startPositionTransform.Rotation;

			var homingComponent = Root["FlyingGroup/Spline"].Components.GetOrAdd<SplineHomingComponent>();
			homingComponent.StartingPosition = objectWidget;
			homingComponent.Target = Root["FlyingGroup/SplineEndPoint"];
			
			if (!manualControl)
			{
				ShowWithoutUi();
				Root.Tasks.Add(FlowTask);
			}

			Root["TextGroup/Text"].Text = text;
			Root["TextGroup"].RunAnimation("StartRewardAnim");
			yield break;
		}

		protected System.Collections.Generic.IEnumerator<object> FlowTask()
		{
			yield return FlyWidget();
			yield return ShowRewards();
			yield return ShowUI();
		}
		
		public void ShowWithoutUi()
		{
			Show("ShowNoUI");
		}
		
		public System.Collections.Generic.IEnumerator<object> ShowUI()
		{
			yield return animationRunner.RunAnimation(Root, "ShowUI");
		}

		public System.Collections.Generic.IEnumerator<object> FlyWidget()
		{
			@object.OnFlightBeginning();
			var animation = animationRunner.RunAnimation(Root["FlyingGroup"], "Fly");
			Toolbox.UpdateOneFrame(Root);
			yield return animation;
		}

		public Vector2 GetFlyingContainerPositionInWidget(Widget parentWidget)
		{
			var flyingContainer = Root["FlyingGroup/Container"];

			return flyingContainer.CalcPositionInSpaceOf(parentWidget);
		}

		public System.Collections.Generic.IEnumerator<object> ShowRewards()
		{
			yield return @object.ShowRewards();
			// The claim button closes the dialog and is wired only after the rewards have been
			// shown.
			Root["BtnClaim"].Clicked = OnButtonClaimClicked;
		}

		private void OnButtonClaimClicked()
		{
			Close();
		}

		private void ShowDescription(ChestBonus reward)
		{
			// Timed bonuses also fall through to the type animation below. Avatar elements return
			// early and run an animation named after the element model's type, or none if the
			// model is not found.
			if (reward.IsTimedBonus)
			{
				((IText)Root["DescriptionGroup/Text"]).SetLocalizeArguments(Toolbox.FormatHoursAndMinutesSimultaneously(reward.Amount));
			}

			if (reward.IsAvatarElement)
			{
				var library =  new AvatarLibrary(The.Config.AvatarsConfig);
				if (library.TryGetModelByAvatarElementId(reward.AvatarElementId, out var avatarElementModel))
				{
					Root["DescriptionGroup"].RunAnimation(avatarElementModel.Data.Type);
				}
				return;
			}

			Root["DescriptionGroup"].RunAnimation(reward.Type.ToString());
		}
	}
}
