/*
 * Builds the widget helpers that a decorative event dialog uses. The first is a badge showing the
 * event balance, the time left and a sibling multiplier badge. The second is a row of three choice
 * buttons plus a continue and a close button. The third is a progress bar that fills toward a new
 * value after a spline effect. The badge reads its numbers from the dialog's progress and from the
 * event, and drives a score roller whose value also feeds a counter component. It is refreshed on
 * every update of the badge widget. The choice buttons only switch their own animations and raise
 * delegates, and the progress bar keeps its current value between enumerator runs.
 */
namespace Match.DecorativeEvents
{
	using Lime;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using ProtoBuf;
	using TravelMatch.Types;

	public partial class DecorativeEvent : Event, IClaimRewardsEvent
	{
		#region Badge
		public partial class UIBadge
		{
			/// <summary>
			/// Read through the dialog on each access, so the badge always uses whatever progress
			/// the dialog holds now.
			/// </summary>
			private DecorativeEventProgress progress => dialog.Progress;

			public UIBadge(DecorativeEventDialog dialog, Widget badgeWidget, Action clicked)
			{
				this.dialog = dialog;
				// With no progress the constructor stops here, leaving the widgets, score roller
				// and click handler unset and never hooking Update.
				if (dialog.Progress == null)
				{
					return;
				}
				this.badgeWidget = badgeWidget;
				badgeTimeWidget = badgeWidget["Timer"];
				badgeBalanceWidget = badgeWidget["ValueGroup"];
				var textRollValue = badgeBalanceWidget.Find<SimpleText>("Value");
				collectedScoreUpdater = new ScoreUpdater(textRollValue);
				// Every roller value is mirrored into the counter component, so the counter
				// follows the rolling animation step by step.
				collectedScoreUpdater.ValueChanged += (value) =>
				{
					badgeBalanceWidget.Components
									  .Get<TravelMatch.Types.Components.CounterComponent>()
									  .SetCount(value);
				};
				this.clicked = clicked;

				// Must run after collectedScoreUpdater and clicked are assigned, because it sets
				// the balance and subscribes the click handler.
				SetupBadge();

				badgeWidget.Updating = Update;
			}

			private void SetupBadge()
			{
				var balance = @event.GetCurrentBalance(progress);
				collectedScoreUpdater.Set(balance);
				// Cached so that RunEnoughResourcesAniIfNecessary can later play an animation only
				// when this state flips.
				isEnoughRes = @event.IsEnoughResourcesToPurchase(progress, @event.CollectedItemsToAdd);
				badgeWidget.RunAnimation("Def");
				// The handler stays subscribed and reads isEnoughRes when each later animation
				// stops, not only when Def ends.
				badgeWidget.AnimationStopped += () =>
				{
					badgeWidget.RunAnimation(isEnoughRes ? "EnoughRes" : "Shown");
				};

				isMultiplierActive = @event.IsMultiplierActive(TimeServer.GetTime());
				// The second argument selects the separate Multiplier animation, so this runs
				// alongside the main badge animation.
				badgeWidget.RunAnimation(isMultiplierActive ? "Active" : "Inactive", "Multiplier");

				button = badgeWidget.Find<Button>("BtnEvent");
				button.Clicked += clicked;


				// The multiplier badge is a sibling, found through the parent widget rather than
				// inside the badge.
				multiplierBadge = badgeWidget.ParentWidget["MultiplierBadge"];

				// The initial visibility is recorded so that Update animates only on a change.
				if (ShouldShowMultiplierBadge())
				{
					multiplierBadge.RunAnimation("Def");
					shouldShowMultiplierBadge = true;
				}
				else
				{
					multiplierBadge.RunAnimation("Hidden");
					multiplierBadge.Visible = false;
				}
				
				multiplierButton = multiplierBadge.Find<Button>("BtnEvent");

				multiplierButton.Clicked += () =>
				{
					new DecorativeEventMultiplierPromoDialog(progress, @event, null, false);
				};

				multiplierTimerText = multiplierBadge["Timer"];

				multiplierBadge.RunAnimation(isMultiplierActive ? "Active" : "Inactive", "Multiplier");
			}

			/// <summary>
			/// Shows the badge only while the event and its multiplier are enabled and the event is
			/// active and not completed. If the multiplier is not running, it shows only while the
			/// paid unlock range is effective at the current server time.
			/// </summary>
			private bool ShouldShowMultiplierBadge()
			{
				if (!@event.IsEnabled())
				{
					return false;
				}

				if (!@event.IsMultiplierEnabled())
				{
					return false;
				}

				var nowServerTime = TimeServer.GetTime();

				if (!@event.IsActive() || @event.IsCompleted())
				{
					return false;
				}

				if (!@event.IsMultiplierActive(nowServerTime))
				{
					return @event.config.MultiplierPaidUnlockRange.IsEffective(nowServerTime);
				}

				return true;
			}

			/// <summary>
			/// Compares the new enough-resources state with the cached one. True to false plays
			/// EnoughResHide, false to true plays ShowEnoughRes, and an unchanged state plays
			/// nothing.
			/// </summary>
			public void RunEnoughResourcesAniIfNecessary()
			{
				var newIsEnoughRes = @event.IsEnoughResourcesToPurchase(
					progress, The.EventManager.DecorativeEvent.CollectedItemsToAdd);
				string marker = string.Empty;
				if (isEnoughRes && !newIsEnoughRes)
				{
					marker = @"EnoughResHide";
				}
				else if (!isEnoughRes && newIsEnoughRes)
				{
					marker = @"ShowEnoughRes";
				}
				if (!string.IsNullOrEmpty(marker))
				{
					// When the balance group is not visible on screen, Def is played first and the
					// transition marker runs once it stops.
					if (!badgeBalanceWidget.GloballyVisible)
					{
						badgeWidget.RunAnimation("Def");
						badgeWidget.AnimationStopped += () =>
						{
							badgeWidget.RunAnimation(marker);
						};
					}
					else
					{
						badgeWidget.RunAnimation(marker);
					}
				}
				// The cache is updated even when no animation was needed.
				isEnoughRes = newIsEnoughRes;
			}

			/// <summary>
			/// Immediate mode resets the roller and checks resources at once. Otherwise the roller
			/// rolls to the balance, and the local callback checks resources when a value change
			/// arrives with the roller idle, then unsubscribes itself.
			/// </summary>
			public void RefreshResourceCount(bool immediate)
			{
				void ValueChangedCallback(int value)
				{
					// ValueChanged also fires mid-roll, and those intermediate values are ignored.
					if (collectedScoreUpdater.Playing)
					{
						return;
					}
					RunEnoughResourcesAniIfNecessary();
					collectedScoreUpdater.ValueChanged -= ValueChangedCallback;
				}
				var balance = The.EventManager.DecorativeEvent.GetCurrentBalance(progress);
				if (immediate)
				{
					collectedScoreUpdater.Reset(balance);
				}
				else
				{
					collectedScoreUpdater.RollTo(balance);
				}
				// Zeroed only after the balance has been read, so the pending amount is counted
				// once.
				The.EventManager.DecorativeEvent.CollectedItemsToAdd = 0;
				// In immediate mode the callback is still subscribed, and it stays until some
				// value change arrives while the roller is idle.
				collectedScoreUpdater.ValueChanged += ValueChangedCallback;
				if (immediate)
				{
					RunEnoughResourcesAniIfNecessary();
				}
			}

			public void SetButtonEnabled(bool enabled)
			{
				button.Enabled = enabled;
				multiplierButton.Enabled = enabled;
			}

			/// <summary>
			/// Runs every frame: it rewrites both timers and restarts the Multiplier animations and
			/// the badge show/hide only when their state changes.
			/// </summary>
			private void Update(float delta)
			{
				var timeLeft = @event.GetTimeLeft();
				badgeTimeWidget.Text = Match.Toolbox.GetFormattedTime(timeLeft, true);

				var newIsMultiplierActive = @event.IsMultiplierActive(TimeServer.GetTime());

				if (isMultiplierActive != newIsMultiplierActive)
				{
					isMultiplierActive = newIsMultiplierActive;

					badgeWidget.RunAnimation(isMultiplierActive ? "Active" : "Inactive", "Multiplier");
					multiplierBadge.RunAnimation(isMultiplierActive ? "Active" : "Inactive", "Multiplier");
				}


				var newShowMultiplierBadge = ShouldShowMultiplierBadge();

				if (newShowMultiplierBadge != shouldShowMultiplierBadge)
				{
					shouldShowMultiplierBadge = newShowMultiplierBadge;
					if (shouldShowMultiplierBadge)
					{
						multiplierBadge.Visible = true;
						multiplierBadge.RunAnimation("Show");
					}
					else
					{
						multiplierBadge.RunAnimation("Hide");
						multiplierBadge.Visible = false;
					}
				}
				
				var multiplierTimeLeftInMs = @event.GetMultiplierTimeLeft(progress);
				multiplierTimerText.Text = Match.Toolbox.GetFormattedTime(multiplierTimeLeftInMs, true);
			}
		}
		#endregion

		#region Choice Buttons
		/// <summary>
		/// Wraps three choice buttons named "01" to "03", plus BtnOk and BtnRedX, and exposes their
		/// clicks as delegates.
		/// </summary>
		public class UIChoiceButtons
		{
			private const int buttonsCount = 3;
			private readonly string pathPrefix;
			public delegate void ChoiceButtonClickedDelegate(int index);
			public ChoiceButtonClickedDelegate ChoiceButtonClicked;

			private readonly Button[] buttons = new Button[buttonsCount];

			public Action OkBtnClicked;
			public Action CloseBtnClicked;

			private Button closeButton;
			public Button ChoosingContinueButton { get; }

			public UIChoiceButtons(Widget buttonsWidget, string pathPrefix)
			{
				this.pathPrefix = pathPrefix;

				for (var i = 0; i < buttonsCount; i++)
				{
					// A C# for-loop variable is shared across iterations, so each lambda needs its
					// own copy of the index.
					var savedIndex = i;
					// The format "00" turns i = 0 into "01", i = 2 into "03".
					var btn = buttonsWidget.Find<Button>($"{(i + 1):00}");
					btn.Clicked += () => { ChoiceButtonClickedInternal(savedIndex); };
					buttons[i] = btn;
				}

				ChoosingContinueButton = buttonsWidget.Find<Button>("BtnOk");
				// With no handler attached, the click does nothing.
				ChoosingContinueButton.Clicked += () => OkBtnClicked?.Invoke();

				closeButton = buttonsWidget.Find<Button>("BtnRedX");
				closeButton.Clicked += () => CloseBtnClicked?.Invoke();
			}

			/// <summary>
			/// The selection visuals switch before owners are notified.
			/// </summary>
			private void ChoiceButtonClickedInternal(int index)
			{
				SelectChoiceButton(index);
				ChoiceButtonClicked?.Invoke(index);
			}

			/// <summary>
			/// On the Select animation, every other button plays Hide and the chosen one plays
			/// Show. The index must be 0 to 2.
			/// </summary>
			public void SelectChoiceButton(int index)
			{
				for (var i = 0; i < buttonsCount; i++)
				{
					if (i != index)
					{
						buttons[i].SwitchAnimation("Hide", "Select");
					}
				}
				buttons[index].SwitchAnimation("Show", "Select");
			}

			/// <summary>
			/// Points each button's icon at the preview for this spot. For example, button index 1
			/// with Stage 0 and Num 2 gives "{pathPrefix}/Assets/Preview/02/01-03".
			/// </summary>
			public void UpdateButtonsStyle(DecorativeEvent.Spot spot)
			{
				for (var i = 0; i < buttonsCount; i++)
				{
					// If Icon/DecIcon is not an Image, the as cast yields null.
					var btn = (buttons[i]["Icon/DecIcon"] as Image);
					btn.Sprite = new SerializableSprite(
						$"{pathPrefix}/Assets/Preview/{(i + 1):00}/{spot.Stage + 1:00}-{spot.Num + 1:00}");
				}
			}

			public void EnableCloseButton()
			{
				closeButton.Enabled = true;
			}

			public void DisableCloseButton()
			{
				closeButton.Enabled = false;
			}

			/// <summary>
			/// Positions are converted to world space, one per choice button in index order.
			/// </summary>
			public Vector2[] GetButtonPositionsForTutorial()
			{
				var result = new Vector2[buttonsCount];
				for (var i = 0; i < buttonsCount; i++)
				{
					result[i] = buttons[i].CalcPositionInSpaceOf(The.World);
				}
				return result;
			}
		}
		#endregion

		#region Progress Bar
		/// <summary>
		/// Shows value/maxValue as a fill and text, and animates it forward when UpdateProgress is
		/// run as a task.
		/// </summary>
		public class UIProgressBar
		{
			private readonly Widget progressBar;
			private readonly Widget splineGroup;
			private float value;
			private float maxValue;

			private void SetupProgressBar()
			{
				// For example, value 3 and maxValue 10 give a fill of 0.3 and the text "3/10".
				var coeff = value / maxValue;
				Match.Toolbox.SetProgressBar(progressBar, "CapacityMin", "CapacityMax", coeff);
				progressBar.Find<SimpleText>("Value1").Text = $"{value}/{maxValue}";
				progressBar["StickerGreenGroup"].RunAnimation("Start");
				progressBar["Gift"].RunAnimation("Def");
			}

			/// <summary>
			/// Aims the spline from the given widget to a point right of Blink3, shifted by the
			/// FillBG width divided by progressLimit (a width of 400 and a limit of 10 give 40).
			/// Points are divided by the spline size. The end point is recomputed on orientation
			/// changes until the group's animation stops.
			/// </summary>
			private Widget SetupSplineEffect(Widget from, float progressLimit)
			{
				var spline = splineGroup["Spline"];
				var splineEndPointWidget = progressBar["Blink3"];
				var splineEndPoint = splineEndPointWidget.Position;
				splineEndPoint.X += progressBar["FillBG"].Size.X / progressLimit;

				// The transform is computed once; only the end point's local position is refreshed
				// later.
				var transform = splineEndPointWidget.ParentWidget.CalcTransitionToSpaceOf(spline);
				splineGroup.Visible = true;
				spline.Find<SplinePoint>("Start").Position = (from.CalcPositionInSpaceOf(spline) / spline.Size);
				spline.Find<SplinePoint>("End").Position = (transform.TransformVector(splineEndPoint) / spline.Size);

				Action updateEndPoint = () =>
				{
					splineEndPoint = splineEndPointWidget.Position;
					splineEndPoint.X += progressBar["FillBG"].Size.X / progressLimit;
					spline.Find<SplinePoint>("End").Position = (transform.TransformVector(splineEndPoint) / spline.Size);
				};
				The.Application.OrientationChanged += updateEndPoint;

				splineGroup.RunAnimation("Start");
				splineGroup.AnimationStopped += () =>
				{
					The.Application.OrientationChanged -= updateEndPoint;
				};

				return splineGroup;
			}

			/// <summary>
			/// Waits for the UpdateProgressHere marker, then fills linearly over 3 * delta /
			/// maxValue units of Task.Current.Delta. For example, going from 2 to 5 with a max of
			/// 10 takes 0.9. When delta is zero or negative the loop is skipped.
			/// </summary>
			public IEnumerator<object> UpdateProgress(int progressTo, Widget splineStart)
			{
				SetupSplineEffect(splineStart, maxValue);
				yield return Match.Toolbox.WaitMarkerPass(splineGroup, "UpdateProgressHere");

				float currentAnimationTime = 0;
				var delta = progressTo - value;
				float animationDuration = 3 * delta / maxValue;
				var newValue = value + delta * currentAnimationTime / animationDuration;

				while (currentAnimationTime < animationDuration)
				{
					newValue = value + delta * currentAnimationTime / animationDuration;
					Match.Toolbox.SetProgressBar(progressBar, "CapacityMin", "CapacityMax", newValue / maxValue);
					yield return null;
					currentAnimationTime += Task.Current.Delta;
				}
				// The loop exits before reaching the full duration, so the exact end value is set
				// here. progressTo / maxValue is a float division.
				Match.Toolbox.SetProgressBar(progressBar, "CapacityMin", "CapacityMax", progressTo / maxValue);
				progressBar.Find<SimpleText>("Value1").Text = $"{progressTo}/{maxValue}";
				value = progressTo;
			}

			/// <summary>
			/// The initial fill and text are drawn immediately from the given values.
			/// </summary>
			public UIProgressBar(Widget progressBar, Widget splineGroup, float value, float maxValue)
			{
				this.progressBar = progressBar;
				this.splineGroup = splineGroup;
				this.value = value;
				this.maxValue = maxValue;
				SetupProgressBar();
			}
		}
		#endregion

		#region Interfaces
		public interface IUIElement
		{
			bool isAvailable { get; }
			Animation Show(bool immediately);
			Animation Hide(bool immediately);
		}

		/// <summary>
		/// Read-only event settings, with one threshold array per stage for six stages.
		/// </summary>
		public interface IDecorativeEventConfig
		{
			bool Enabled { get; }
			string EventName { get; }
			UnlockRange UnlockRange { get; }
			bool MultiplierEnabled { get; }
			UnlockRange MultiplierFreeUnlockRange { get; }
			
			UnlockRange MultiplierPaidUnlockRange { get; }
			
			int MultiplierPaidIncreaseTimerFor { get; }

			bool TrialMultiplierEnabled { get; }
			
			int TrialMultiplierActiveTime { get; }
			
			int MultiplierValue { get; }
			
			int EventStartResourcesAmount { get; }
			
			int MinLevelsCompleted { get; }

			int[] Thresholds1Stage { get; }
			int[] Thresholds2Stage { get; }
			int[] Thresholds3Stage { get; }
			int[] Thresholds4Stage { get; }
			int[] Thresholds5Stage { get; }
			int[] Thresholds6Stage { get; }

			List<ChestBonusConfig> Rewards { get; }
			
			float SpotHelperDelay { get; }
		}

		private interface IDecorativeEventSpotValidationResult
		{
			bool IsValid { get; }
			string Message { get; }
		}
		#endregion
	}
}
