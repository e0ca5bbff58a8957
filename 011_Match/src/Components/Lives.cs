/*
 * Drives a lives widget built from named children of a root widget. Each call to Update reads game
 * progress and event state, then refreshes the shown lives count, the timer text, the root's Full,
 * ExtraFull or Time animation and the plus sign. Coroutine tasks play attraction animations: each
 * first shows a reduced count, then raises it when a named marker of the root's default animation
 * fires. The flags livesChangePrevented and plusSignChangePrevented, shared by Update and these
 * tasks, freeze Update's changes while they play, and livesChangePreventedExternally stops Update
 * entirely. A click opens one of several dialogs, chosen from restore availability, network state
 * and event offers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.Components
{
	public class Lives : Component
	{
		private readonly Widget root;
		private readonly Button livesButton;
		private readonly Widget plusGroup;
		private readonly Widget addFxGroup;
		private readonly Widget decreaseFxGroup;
		private readonly SimpleText timer;
		private readonly Widget counterGroup;
		private readonly RichText counter;

		/// <summary>
		/// Whether the last LivesChanged showed the Infinite counter state; Update compares it with
		/// the current state to detect a switch.
		/// </summary>
		private bool infiniteLivesShown;
		/// <summary>
		/// Last value passed to SetLivesCount; Update compares it with GetLivesToDisplay to spot a
		/// stale count.
		/// </summary>
		private int displayedLives;
		/// <summary>
		/// True when the previous Update took the no-timer branch; lets the first full frame use
		/// the ToExtraFull transition instead of ExtraFull.
		/// </summary>
		private bool wasFullOnLastUpdate;
		/// <summary>
		/// Only an inactive-to-active edge of this state sets livesChangePrevented in Update.
		/// </summary>
		private bool liveOpsLiteWasActiveOnLastUpdate;
		/// <summary>
		/// Internal freeze set by the attraction tasks and the live-ops edge; cleared by animation
		/// markers, task endings or RemoveDisplayRestrictions.
		/// </summary>
		private bool livesChangePrevented;
		private bool plusSignChangePrevented;
		/// <summary>
		/// When set, Update returns before doing anything, including the plus sign and cheat input.
		/// </summary>
		private bool livesChangePreventedExternally;
		private readonly City currentCity;
		private readonly Action onNeedLivesDialogClosed;
		private readonly Action<Dialog> onDialogCreated;
		private readonly string dataTrackingLocation;
		/// <summary>
		/// Subtracted in GetLivesToDisplay; set by PrepareForLiveIncreaseAttractionAnimation and
		/// reset to 0 when LivesIncreasedAttractionAnimationTask finishes.
		/// </summary>
		private int suppressLivesCount = 0;

		public Lives(Widget root, City currentCity, Action onNeedLivesDialogClosed = null, Action<Dialog> onDialogCreated = null, string dataTrackingLocation = "", Action customClickAction = null)
		{
			this.root = root;
			this.currentCity = currentCity;
			this.onNeedLivesDialogClosed = onNeedLivesDialogClosed;
			this.onDialogCreated = onDialogCreated;
			this.dataTrackingLocation = dataTrackingLocation;

			livesButton = root.Find<Button>("BtnLives");
			plusGroup = livesButton["LifePlusGroup"];
			addFxGroup = root["LifeAddFX"];
			decreaseFxGroup = root["LifeDecreaseFX"];
			timer = root.Find<SimpleText>("TimeLeftToGet");
			counterGroup = livesButton["LivesCountGroup"];
			counter = counterGroup.Find<RichText>("LivesCount");
			// A supplied custom action replaces ButtonClicked instead of running alongside it.
			livesButton.Clicked += customClickAction ?? ButtonClicked;

			liveOpsLiteWasActiveOnLastUpdate = The.EventManager.LiveOpsLite.IsActive();

			// The resting states Normal and Hidden are used here, so no transition plays on
			// creation; Update later runs Show or Hide only if neither state of the pair is
			// current.
			var canRestoreLives = The.Progress.CanRestoreLives() && !The.Progress.InfiniteLives();
			plusGroup.RunAnimation(canRestoreLives ? "Normal" : "Hidden");
		}

		public void Update()
		{
			if (livesChangePreventedExternally)
			{
				return;
			}

			var liveOpsLiteIsActiveOnUpdate = The.EventManager.LiveOpsLite.IsActive();

			// Nothing in Update clears this freeze; ShowLiveOpsLiteAttractionAnimationTask or
			// RemoveDisplayRestrictions must do it.
			if (liveOpsLiteIsActiveOnUpdate && !liveOpsLiteWasActiveOnLastUpdate)
			{
				livesChangePrevented = true;
			}

			var infiniteLives = The.Progress.InfiniteLives();
			var livesByTime = The.ApplicationData.GetLivesByTime();
			var infiniteLivesStateChanged = infiniteLivesShown != infiniteLives;
			var canRestoreLives = livesByTime > 0 && !infiniteLives;
			// True when no lives came back by time but the shown number is below the computed one,
			// e.g. displayed 3 while GetLivesToDisplay returns 4.
			var shouldShowDecreasedLives = livesByTime == 0 && !infiniteLives && displayedLives < GetLivesToDisplay();

			if ((infiniteLivesStateChanged || canRestoreLives || shouldShowDecreasedLives) && !livesChangePrevented)
			{
				LivesChanged();

				// The add effect plays only for lives restored by time, not for infinite-state
				// switches or count catch-up.
				if (canRestoreLives)
				{
					addFxGroup.RunAnimation("Start");
				}
			}

			var secondsUntilnextLive = The.Progress.GetSecondsUntilNextLife();
						
			// A negative seconds value is treated as full lives; zero or more, or infinite lives,
			// selects the timer layout.
			if (secondsUntilnextLive >= 0 || infiniteLives)
			{
				// Skipped while the root's default animation runs, so promo and transition
				// animations are not cut off.
				if (!IsPlayingExtendedAnimation() && !livesChangePrevented)
				{
					root.SwitchAnimation(GetAnimationName(false, infiniteLives));
				}

				var timeLeft = infiniteLives ? The.Progress.GetInfiniteLivesTimeLeft() : secondsUntilnextLive;
				timer.Text = Toolbox.GetFormattedTime(timeLeft,true, false, false);
				wasFullOnLastUpdate = false;
			}
			else
			{
				var animationNext = GetAnimationName(true, false);
				// if we`re playing hidden => full animation instead of ExtraFull
				if (!wasFullOnLastUpdate && animationNext == "ExtraFull") 
				{
					// Only ExtraFull gets the prefix: the first full Update after a timer plays
					// ToExtraFull, and later ones play ExtraFull because wasFullOnLastUpdate is
					// then true.
					animationNext = "To" + animationNext;
				}

				if (!IsPlayingExtendedAnimation() && !livesChangePrevented)
				{
					root.SwitchAnimation(animationNext);
				}

				wasFullOnLastUpdate = true;
			}


			if (!plusSignChangePrevented)
			{
				var canRestorePredicate = The.Progress.CanRestoreLives() && !infiniteLives;

				// Checking both the transition name and the resting name keeps an already shown
				// state from being restarted each call.
				if (canRestorePredicate
				    && plusGroup.CurrentAnimation != "Show"
				    && plusGroup.CurrentAnimation != "Normal")
				{
					plusGroup.RunAnimation("Show");
				}
				else if (!canRestorePredicate
				         && plusGroup.CurrentAnimation != "Hide"
				         && plusGroup.CurrentAnimation != "Hidden")
				{
					plusGroup.RunAnimation("Hide");
				}
			}

			liveOpsLiteWasActiveOnLastUpdate = liveOpsLiteIsActiveOnUpdate;

			// Cheat input: the wheel over the button adds or removes one life, bounded by 0 and
			// GetMaxLives, and refreshes the count at once.
			if (Globals.CheatsEnabled && livesButton == WidgetContext.Current.NodeUnderMouse)
			{
				if (root.Input.WasKeyPressed(Key.MouseWheelUp))
				{
					if (The.Progress.Lives < The.Progress.GetMaxLives())
					{
						The.Progress.AddLives(1);
						LivesChanged();
					}
				} 
				else if (root.Input.WasKeyPressed(Key.MouseWheelDown))
				{
					if (The.Progress.Lives > 0)
					{
						The.Progress.AddLives(-1);
						LivesChanged();
					}
				}
			}
		}

		/// <summary>
		/// Live-ops lite decides the name whenever it is active, except in the EoCTournament city.
		/// Otherwise an applicable extra-lives, trial or wheel event picks ExtraFull, and the
		/// default is Full; non-full or infinite lives always give Time.
		/// </summary>
		private string GetAnimationName(bool isFull, bool infiniteLivesActive)
		{

			if (currentCity != City.EoCTournament)
			{
				var liveOpsLite = The.EventManager.LiveOpsLite;

				if (liveOpsLite.IsActive())
				{
					return liveOpsLite.GetMapTimerAnimation(isFull, infiniteLivesActive);
				}
			}

			var lifeLifter = The.EventManager.TrialLifeLifter;
			var spinTheWheel = The.EventManager.VIPAccount.SpinTheWheelEvent;
			// Because && binds tighter than ||, each event is tested only with its own pair of
			// conditions.
			if (The.EventManager.ExtraLives.Any(e =>  e.IsLifeEffectActive() && !e.HasFirstApplyRequest()) ||
			    lifeLifter.IsActive() && !lifeLifter.HasLivesAttractionAnimationRequest() ||
			    spinTheWheel.IsActive() && !spinTheWheel.IsLivesLocked)
			{
				return isFull && !infiniteLivesActive ? "ExtraFull" : "Time";
			}

			return isFull && !infiniteLivesActive ? "Full" : "Time";
		}

		public void DisableLivesChanged()
		{
			livesChangePreventedExternally = true;
		}

		public void EnableLivesChanged()
		{
			livesChangePreventedExternally = false;
		}
		
		/// <summary>
		/// True while any animation runs on the root's default animation track, including the promo
		/// and trial animations started by the tasks.
		/// </summary>
		private bool IsPlayingExtendedAnimation()
		{
			return root.DefaultAnimation.IsRunning;
		}

		public void LivesChanged()
		{ 
			// Reset first so the flag ends up matching InfiniteLives, which is what Update's
			// change detection compares against.
			infiniteLivesShown = false;

			SetLivesCount(GetLivesToDisplay());

			if (The.Progress.InfiniteLives())
			{
				counterGroup.RunAnimation("Infinite");
				infiniteLivesShown = true;
			}
			else
			{
				counterGroup.RunAnimation("Normal");
			}
			
		}

		private void SetLivesCount(int lives)
		{
			var livesString = lives.ToString();
			// Also runs the animation named after the count on the LivesCount track, then copies
			// the text to both counters and records the value for Update.
			livesButton.TryRunAnimation(livesString, "LivesCount");
			counter.Text = livesString;
			root["InfLivesCount"].Text = counter.Text;
			displayedLives = lives;
		}

		/// <summary>
		/// The first matching branch wins, and each dialog it creates is passed to onDialogCreated.
		/// If no branch matches, the click does nothing.
		/// </summary>
		public void ButtonClicked()
		{
			var trialLifeLifter = The.EventManager.TrialLifeLifter;
			var availableNetwork = Toolbox.IsNetworkAvailable();
			var extraLivesBoost = The.EventManager.ExtraLivesBoostEvent;

			if (The.Progress.CanRestoreLives() && !The.Progress.InfiniteLives())
			{
				// On close, the count is refreshed before the owner's callback runs.
				Dialog dialog = NeedLives.Show(currentCity, () =>
				{
					LivesChanged();
					onNeedLivesDialogClosed?.Invoke();
				});

				onDialogCreated?.Invoke(dialog);
			}
			else if (availableNetwork && !The.Progress.CanRestoreLives() && (trialLifeLifter.IsActive() || trialLifeLifter.IsOfferAvailable()))
			{
				var dialog = new TrialLifeLifter.TrialLifeLifter.PurchaseDialog(null);

				onDialogCreated?.Invoke(dialog);
			}
			else if (extraLivesBoost.IsAvailiableForPurchase())
			{
				Dialog dialog;
				
				if (!The.Progress.IsLifeLifterPurchased())
				{
					dialog = new ExtraLives.IncreaseLivesDialog(
						extraLivesBoost,
						currentCity,
						true);
				}
				else
				{
					dialog = new ExtraLives.StoreScreenDialog(
						The.EventManager.ExtraLivesBoostEvent,
						currentCity,
						true
					)
					{
						DataTrackingLocation = dataTrackingLocation
					};
				}
				
				onDialogCreated?.Invoke(dialog);
			}
			else if (!The.Progress.IsLifeLifterPurchased() && availableNetwork)
			{
				// The dialog is given LivesChanged as its callback.
				var dialog = new BuyLifeLifter(LivesChanged);

				onDialogCreated?.Invoke(dialog);
			}
		}

		/// <summary>Freezes the shown count until RemoveDisplayRestrictions.</summary>
		public void SetDisplayRestrictions()
		{
			livesChangePrevented = true;
		}

		public void RemoveDisplayRestrictions()
		{
			livesChangePrevented = false;
		}

		/// <summary>
		/// Returns at once, releasing the freeze set by Update's live-ops edge, when the animation
		/// was already shown or does not apply. Otherwise it waits for the predicate, plays the
		/// promo, and releases the freeze at the NumberHidden marker, whose action clears itself so
		/// it fires once.
		/// </summary>
		public IEnumerator<object> ShowLiveOpsLiteAttractionAnimationTask(Func<bool> canShowPredicate)
		{
			if (The.Progress.LiveOpsLiteProgress.AttractionAnimationShown)
			{
				livesChangePrevented = false;

				yield break;
			}

			var liveOpsLite = The.EventManager.LiveOpsLite;

			if (!liveOpsLite.IsActive() || liveOpsLite.CurrentRule != LiveOpsLite.LiveOpsLiteRule.TotalNumberOfLivesIncreased || The.Progress.InfiniteLives())
			{
				livesChangePrevented = false;

				yield break;
			}

			yield return Task.WaitWhile(() => !canShowPredicate());

			var liveNumber = root.Find<Button>("BtnLives");

			liveNumber.RunAnimation(1.ToString(), "LivesAddCount");

			// Negative seconds mean full lives, so the full promo variant and text colour are
			// used.
			if (The.Progress.GetSecondsUntilNextLife() < 0)
			{
				var showExtraAnimation = The.EventManager.ExtraLives.Any(e => e.IsLifeEffectActive());

				liveNumber.RunAnimation(showExtraAnimation ? "Extra" : "Normal", "TextColor");

				root.SwitchAnimation("PromoAnimationFull");

				var marker = root
					.DefaultAnimation
					.Markers["PromoAnimationFullNumberHidden"];

				marker.CustomAction = () =>
				{
					livesChangePrevented = false;

					marker.CustomAction = null;
				};
			}
			else
			{
				root.SwitchAnimation("PromoAnimationTime");

				var marker = root
					.DefaultAnimation
					.Markers["PromoAnimationTimeNumberHidden"];

				marker.CustomAction = () =>
				{
					livesChangePrevented = false;

					marker.CustomAction = null;
				};
			}

			// Marked as shown and saved right after the animation starts, not when it ends.
			The.Progress.LiveOpsLiteProgress.AttractionAnimationShown = true;
			Application.InvokeOnMainThread(() => The.ApplicationData.Save());
		}

		/// <summary>
		/// Returns stored lives minus lives still waiting for an attraction animation. Example: 5
		/// lives, one extra-lives event with a first-apply request of 2, and a trial request gives
		/// 5 - 2 - 2 = 1, before the wheel, time-trial and suppressLivesCount deductions.
		/// </summary>
		public int GetLivesToDisplay()
		{
			var lives = The.Progress.Lives;

			lives -= The.EventManager.ExtraLives
				.Where(e => e.HasFirstApplyRequest())
				.Sum(e => e.LivesAmount)
				.Max(0);

			if (The.EventManager.TrialLifeLifter.HasLivesAttractionAnimationRequest())
			{
				lives -= 2;
			}

			var spinTheWheel = The.EventManager.VIPAccount.SpinTheWheelEvent;
			if (spinTheWheel.IncreaseLivesBlockedByAnimation)
			{
				lives -= spinTheWheel.Config.ExtraLives;
			}

			var timeTrialEvent = The.EventManager.TimeTrialEvent;
			if (timeTrialEvent.SuppressLivesCount)
			{
				lives -= timeTrialEvent.Config.RestoreLivesCount;
			}

			lives -= suppressLivesCount;

			return lives;
		}

		/// <summary>
		/// Freezes the count and the plus sign, shows the reduced count, then plays the promo. At
		/// its NumberHidden marker the event's lives are added, the callback runs and the count
		/// freeze lifts; the plus sign is released only after the whole animation ends.
		/// </summary>
		public IEnumerator<object> ShowExtraLivesAttractionAnimationTask(ExtraLives.ExtraLives @event, Action onChangeLives)
		{
			livesChangePrevented = true;
			plusSignChangePrevented = true;

			SetLivesCount(GetLivesToDisplay());

			root["BtnLives"].RunAnimation(@event.LivesAmount.ToString(), "LivesAddCount");

			// Full layout only when the timer is negative and lives are not infinite.
			var animationName = The.Progress.GetSecondsUntilNextLife() < 0 && !The.Progress.InfiniteLives()
				? "PromoAnimationFull"
				: "PromoAnimationTime";

			var animation = root.RunAnimation(animationName);

			plusGroup.RunAnimation("Hidden");

			var marker = root
				.DefaultAnimation
				.Markers[animationName + "NumberHidden"];

			marker.CustomAction = ExtraLivesIncrease;

			yield return animation;

			plusSignChangePrevented = false;

			void ExtraLivesIncrease()
			{
				HandleExtraLivesIncrease(@event);

				onChangeLives?.Invoke();

				livesChangePrevented = false;

				// Detaches itself so a replay of the marker does not add the lives twice.
				marker.CustomAction -= ExtraLivesIncrease;
			}
		}

		public void HandleExtraLivesIncrease(ExtraLives.ExtraLives @event)
		{
			// Adds on top of the reduced count, e.g. a count of 3 and a LivesAmount of 2 shows 5.
			SetLivesCount(GetLivesToDisplay() + @event.LivesAmount);
		}

		/// <summary>
		/// Call before LivesIncreasedAttractionAnimationTask so the lives being added are held back
		/// from the initial count.
		/// </summary>
		public void PrepareForLiveIncreaseAttractionAnimation(int lives)
		{
			suppressLivesCount = lives;
		}

		/// <summary>
		/// Optionally holds a LockingFrame for the animation's length. The count starts at the
		/// reduced value and reaches reduced plus lives at the ChangeNumber marker. Afterwards the
		/// suppression, both freezes and the infinite display are reset.
		/// </summary>
		public IEnumerator<object> LivesIncreasedAttractionAnimationTask(int lives, bool enableLockingFrame = true)
		{
			LockingFrame lockingFrame = null;
			if (enableLockingFrame)
			{
				lockingFrame = new LockingFrame(root, nameof(LivesIncreasedAttractionAnimationTask));
			}

			livesChangePrevented = true;
			plusSignChangePrevented = true;

			// Example: 6 stored lives after PrepareForLiveIncreaseAttractionAnimation(2) shows 4,
			// then 6 at the marker.
			var cleanLivesCount = GetLivesToDisplay();
			SetLivesCount(cleanLivesCount);

			if (The.Progress.InfiniteLives())
			{
				// With infinite lives, the numeric group is shown temporarily so the increase is
				// visible, and hidden again after the animation.
				root["InfLivesCountGroup"].Visible = true;
				root["LivesCountGroup"].RunAnimation("Anim");
			}
			else
			{
				root["LivesCountGroup"].RunAnimation("Normal");
			}
			
			root["BtnLives"].RunAnimation(lives.ToString(), "LivesAddCount");

			string animationName;
			var noLivesLeft = The.Progress.GetSecondsUntilNextLife() < 0 && !The.Progress.InfiniteLives();

			animationName = noLivesLeft ? "TrialLifeLifter" : "TrialLifeLifterTimer";
			var animationMarkerName = animationName + "ChangeNumber";
			var animation = root.RunAnimation(animationName);
			plusGroup.RunAnimation("Hidden");

			var marker = root
				.DefaultAnimation
				.Markers[animationMarkerName];

			marker.CustomAction += HandleChange;

			yield return animation;

			lockingFrame?.Dispose();
			suppressLivesCount = 0;

			livesChangePrevented = false;
			plusSignChangePrevented = false;

			if (The.Progress.InfiniteLives())
			{
				root["InfLivesCountGroup"].Visible = false;
				root["LivesCountGroup"].RunAnimation("Infinite");
			}

			void HandleChange()
			{
				SetLivesCount(cleanLivesCount + lives);
				marker.CustomAction -= HandleChange;
			}
		}

		/// <summary>
		/// Always animates an increase of 2. After the main animation, ToExtraFull plays, and the
		/// freeze and infinite display are released only when it stops.
		/// </summary>
		public IEnumerator<object> ShowTrialLifeLifterAttractionAnimationTask()
		{
			var lockingFrame = new LockingFrame(root, nameof(ShowTrialLifeLifterAttractionAnimationTask));

			livesChangePrevented = true;

			var cleanLivesCount = The.Progress.Lives - 2;

			SetLivesCount(cleanLivesCount);
			
			if (The.Progress.InfiniteLives())
			{
				root["InfLivesCountGroup"].Visible = true;
				root["LivesCountGroup"].RunAnimation("Anim");
			}
			else
			{
				root["LivesCountGroup"].RunAnimation("Normal");
			}
			
			root["BtnLives"].RunAnimation(2.ToString(), "LivesAddCount");

			string animationName;
			// Here the flag is true when a timer is running or lives are infinite, and that
			// selects the Timer variant.
			var noLivesLeft = The.Progress.GetSecondsUntilNextLife() > 0 || The.Progress.InfiniteLives();

			animationName = noLivesLeft ? "TrialLifeLifterTimer" : "TrialLifeLifter";
			var animationMarkerName = animationName + "ChangeNumber";
			var animation = root.RunAnimation(animationName);
			
			var marker = root
				.DefaultAnimation
				.Markers[animationMarkerName];

			marker.CustomAction += HandleChange;

			yield return animation;

			lockingFrame.Dispose();

			root.RunAnimation("ToExtraFull").Stopped += FinishTask;

			void HandleChange()
			{
				SetLivesCount(cleanLivesCount + 2);
				marker.CustomAction -= HandleChange;
			}

			void FinishTask()
			{
				livesChangePrevented = false;

				if (The.Progress.InfiniteLives())
				{
					root["InfLivesCountGroup"].Visible = false;
					root["LivesCountGroup"].RunAnimation("Infinite");
				}
			}
		}

		/// <summary>
		/// By default, 2 lives appear at the marker. If a purchase was already handled,
		/// lifeLifterLives becomes 0 so the number does not change, and the request flag is cleared
		/// so this happens once. Without a full-animation request, the shorter Extra animation
		/// plays.
		/// </summary>
		public IEnumerator<object> ShowLifeLifterPurchaseAnimationTask(Action onChangeLives)
		{
			var liveContainer = root["BtnLives"];

			livesChangePrevented = true;

			string lifeLifterAnimationName = "BuyLifeLifter";
			string lifeLifterAnimationMarkerName = lifeLifterAnimationName + "ChangeNumber";
			liveContainer.RunAnimation("2", "LivesAddCount");
			var lifeLifterLives = 2;

			if (The.EventManager.TrialLifeLifter.Progress.PurchaseHandleRequested)
			{
				if (!The.EventManager.TrialLifeLifter.Progress.ShouldPlayFullPurchaseAni)
				{
					lifeLifterAnimationName = "BuyLifeLifterExtra";
					lifeLifterAnimationMarkerName = "BuyLifeLifterExtraChangeNumber";
				}

				lifeLifterLives = 0;
				The.EventManager.TrialLifeLifter.Progress.PurchaseHandleRequested = false;
			}
			
			if (The.Progress.InfiniteLives())
			{
				root["InfLivesCountGroup"].Visible = true;
				root["LivesCountGroup"].RunAnimation("Anim");
			}

			// Example: 7 stored lives shows 5, then 7 at the marker.
			var cleanLivesCount = The.Progress.Lives - lifeLifterLives;

			SetLivesCount(cleanLivesCount);
			
			var lifeLifterAnimation = root.RunAnimation(lifeLifterAnimationName);

			var lifeLifterMarker = root
				.DefaultAnimation
				.Markers[lifeLifterAnimationMarkerName];

			lifeLifterMarker.CustomAction += HandleChange;

			yield return lifeLifterAnimation;

			// The count freeze was already lifted by the marker handler; only the infinite display
			// is restored here.
			if (The.Progress.InfiniteLives())
			{
				root["InfLivesCountGroup"].Visible = false;
				root["LivesCountGroup"].RunAnimation("Infinite");
			}

			void HandleChange()
			{
				SetLivesCount(cleanLivesCount + lifeLifterLives);

				onChangeLives?.Invoke();

				livesChangePrevented = false;

				lifeLifterMarker.CustomAction -= HandleChange;
			}
		}

		/// <summary>
		/// Refreshes the count immediately, then returns a wait for the decrease effect.
		/// </summary>
		public WaitPredicate RunLiveDecreaseAnimation()
		{
			LivesChanged();

			return Task.WaitForAnimation(decreaseFxGroup.RunAnimation("Start"));
		}

		/// <summary>
		/// Defers the refresh to the LifeDecrease marker, where LimitLives is applied before
		/// LivesChanged; the handler detaches itself after one run.
		/// </summary>
		public WaitPredicate RunLiveDecreaseTrialAnimation()
		{
			var decreaseMarker = decreaseFxGroup.DefaultAnimation.Markers.Find("LifeDecrease");
			decreaseMarker.CustomAction += ApplyLifeLifterLosing;

			return Task.WaitForAnimation(decreaseFxGroup.RunAnimation("Start"));

			void ApplyLifeLifterLosing()
			{
				The.Progress.LimitLives();
				LivesChanged();
				
				decreaseMarker.CustomAction -= ApplyLifeLifterLosing;
			}
		}
	}
}
