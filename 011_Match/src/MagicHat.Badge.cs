/*
 * Map badge for the Magic Hat event that shows the time left and the multiplier, and animates the
 * multiplier rising. The badge keeps its own displayingMultiplier, which can lag behind the shared
 * BadgeModel value. IsWaitingForInvokeIncrementingAnimation reports that gap, and
 * InvokeIncrementingAnimation sets a flag. The next Update then runs the incrementing animation,
 * whose ChangeValue marker copies the model value into the text. InitInternal subscribes to the
 * animation markers and to the model's forced-update event, and Dispose removes those handlers. A
 * task keeps the badge height following the ResizableGroup child.
 */
using System;
using System.Collections.Generic;
using Lime;
using TravelMatch.Types;
using TravelMatch.Types.Components;

namespace Match
{
	public partial class MagicHat
	{
		public class Badge : EventBadge<MagicHat>, IDoubleTapBadge, IDisposable
		{
			private const string IncrementingAnimationName = "MultiplierIncrementing";
			private const string IncrementingShownIdleAnimationName = "MultiplierIncrementingShownIdle";
			private const string StreakConfirmationShownIdleAnimationName = "StreakConfirmationShownIdle";

			private readonly City city;
			private readonly Action onClicked;
			private readonly Action<City> onDoubleTap;

			private int displayingMultiplier = 0;
			private bool isIncrementingAnimationPending = false;

			private IText timerText;
			private IText displayedMultiplierText;
			private DoubleTapBadgeComponent doubleTapComponent;
			private Animation incrementingAnimation;
			private Animation incrementingShownIdleAnimation;
			private Animation streakConfirmationIdleAnimation;
			private Marker badgeShownMarker;
			private Marker changeMultiplierValueMarker;
			private Marker multiplierValueChangedMarker;

			/// <summary>
			/// True when the shown value equals the last configured multiplier, for example 5 with
			/// the default {1,2,3,4,5}. In that case the streak-confirmation idle animation is used
			/// instead of the incrementing one.
			/// </summary>
			private bool IsShowingMaxMultiplier => displayingMultiplier == @event.Config.Multipliers[MaxMultiplierIndex];
			private BadgeModel Model => @event.badgeModel;

			public Badge(MagicHat @event, City city, Action onClicked, Action<City> onDoubleTap) : base(@event)
			{
				this.city = city;
				this.onClicked = onClicked;
				this.onDoubleTap = onDoubleTap;
			}

			protected override void InitInternal()
			{
				Root = Node.Load<Widget>(The.EventManager.MagicHat.GetFolderPath() + "/Badge");
				Root.Visible = false;
				Root.MinMaxSize = Root.Size;
				timerText = Root["Timer"] as IText;
				displayedMultiplierText = Root["Multiplier"] as IText;
				incrementingAnimation = Root.Animations.Find(IncrementingAnimationName);
				incrementingShownIdleAnimation = Root.Animations.Find(IncrementingShownIdleAnimationName);
				streakConfirmationIdleAnimation = Root.Animations.Find(StreakConfirmationShownIdleAnimationName);
				Model.MultiplierWasUpdatedForcefully += OnMultiplierForceUpdate;
				UpdateMultiplierText();
				// A stale model is refreshed quietly. The text is rewritten only when the model
				// dropped below the shown value, as after a lost streak. A higher value is left
				// for the incrementing animation to reveal.
				if (Model.MultiplierValue != @event.CurrentMultiplier)
				{
					Model.UpdateMultiplier();
					if (displayingMultiplier > Model.MultiplierValue) { UpdateMultiplierText(); }
				}
				InitDoubleTap();
				InitAnimationsActions();
				InitSizeUpdateTask();
			}

			public void InvokeIncrementingAnimation()
			{
				isIncrementingAnimationPending = true;
			}

			public bool IsWaitingForInvokeIncrementingAnimation()
			{
				return displayingMultiplier < Model.MultiplierValue;
			}

			public bool HasPendingAnimation()
			{
				return isIncrementingAnimationPending;
			}

			public bool IsAnimationRunning()
			{
				return Root.DefaultAnimation.IsRunning || incrementingAnimation.IsRunning;
			}

			public void HideDoubleTap()
			{
				doubleTapComponent?.Hide();
			}

			public override TimeSpan GetTimeLeft()
			{
				return @event.GetTimeLeft();
			}

			public override void Update(float delta)
			{
				timerText.Text = Toolbox.GetFormattedTime(GetTimeLeft());
				// A pending animation takes the whole frame. The return skips the forced sync
				// below, so the animation starts before the model can be forced to the event's
				// value.
				if (isIncrementingAnimationPending)
				{
					isIncrementingAnimationPending = false;
					incrementingAnimation.Run("Start");
					return;
				}
				// Any remaining drift from the event's current multiplier goes through
				// ForceUpdateMultiplier. Its event makes OnMultiplierForceUpdate redraw the text
				// at once, without the incrementing animation.
				if (Model.MultiplierValue != @event.CurrentMultiplier) { Model.ForceUpdateMultiplier(); }
			}

			public override bool ShouldShow()
			{
				return city.IsCurrentProgressCity() && @event.IsActive();
			}

			public override bool ShouldHide()
			{
				return !@event.IsActive();
			}

			public void Dispose()
			{
				if (badgeShownMarker != null) { badgeShownMarker.CustomAction -= OnBadgeShown; }
				if (changeMultiplierValueMarker != null) { changeMultiplierValueMarker.CustomAction -= UpdateMultiplierText; }
				if (multiplierValueChangedMarker != null) { multiplierValueChangedMarker.CustomAction -= OnMultiplierChangedAnimationShown; }
				Model.MultiplierWasUpdatedForcefully -= OnMultiplierForceUpdate;
			}

			protected override void OnClick()
			{
				// Clicks are ignored until the badge is fully shown.
				if (Shown)
				{
					onClicked?.Invoke();
				}
			}

			private void UpdateMultiplierText()
			{
				// Called from the ChangeValue marker mid-animation, at init and on forced updates.
				// It is the only place that assigns displayingMultiplier.
				displayingMultiplier = Model.MultiplierValue;
				displayedMultiplierText?.SetLocalizeArguments(displayingMultiplier.ToString());
			}

			private void InitAnimationsActions()
			{
				badgeShownMarker = Root.DefaultAnimation.Markers["Shown"];
				badgeShownMarker.CustomAction += OnBadgeShown;
				changeMultiplierValueMarker = incrementingAnimation.Markers["ChangeValue"];
				changeMultiplierValueMarker.CustomAction += UpdateMultiplierText;
				multiplierValueChangedMarker = incrementingAnimation.Markers["ValueChanged"];
				multiplierValueChangedMarker.CustomAction += OnMultiplierChangedAnimationShown;
			}

			private void OnBadgeShown()
			{
				if (IsShowingMaxMultiplier)
				{
					streakConfirmationIdleAnimation.Run("Shown");
					return;
				}
				// If the model is already ahead of the display, the normal idle is hidden so the
				// incrementing animation can take over.
				var animationKey = IsWaitingForInvokeIncrementingAnimation() ? "Hide" : "Shown";
				incrementingShownIdleAnimation.Run(animationKey);
			}

			private void OnMultiplierChangedAnimationShown()
			{
				if (IsShowingMaxMultiplier)
				{
					streakConfirmationIdleAnimation.Run("Shown");
					return;
				}
				incrementingShownIdleAnimation.Run("Shown");
			}

			private void OnMultiplierForceUpdate()
			{
				UpdateMultiplierText();
				if (IsShowingMaxMultiplier)
				{
					incrementingShownIdleAnimation.Run("Hide");
					streakConfirmationIdleAnimation.Run("Shown");
					return;
				}
				streakConfirmationIdleAnimation.Run("Hide");
				incrementingShownIdleAnimation.Run("Shown");
			}

			private void InitDoubleTap()
			{
				doubleTapComponent = Root.Components.Get<DoubleTapBadgeComponent>();
				doubleTapComponent.GetIsEnabled = IsDoubleTapEnabled;
				doubleTapComponent.OnDoubleTap += () =>
				{
					onDoubleTap?.Invoke(city);
				};
			}

			private bool IsDoubleTapEnabled()
			{
				// Double tap needs a handler, a badge that is shown and not hiding, and available
				// city assets.
				return onDoubleTap != null && Shown && !IsHiding && city.IsAssetsAvailable();
			}

			private void InitSizeUpdateTask()
			{
				if (!Root.TryFind("ResizableGroup", out Widget sizeReference)) { return; }

				// The gap between the scaled reference height and the root height is measured
				// once. For example, a reference of 200 at scale 1 and a root of 150 give 50, and
				// on each frame the root height becomes the reference's scaled height minus 50.
				var sizeDelta = sizeReference.Size.Y * sizeReference.Scale.Y - Root.Size.Y;
				// Advance(0) runs the task's first step right away instead of waiting for the next
				// task update.
				Root.Tasks.Add(Task).Advance(0);

				IEnumerator<object> Task()
				{
					// The loop ends once Root becomes null.
					while (Root != null)
					{
						var height = sizeReference.Size.Y * sizeReference.Scale.Y - sizeDelta;
						Root.MinMaxSize = Root.Size = new Vector2(Root.Size.X, height);
						yield return null;
					}
				}
			}
		}
	}
}
