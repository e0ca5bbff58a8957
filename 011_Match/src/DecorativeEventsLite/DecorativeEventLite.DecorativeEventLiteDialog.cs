/*
 * Runs the decorative event dialog's spot flow as coroutines on Root.Tasks. Selecting a spot flies
 * the camera to it, hides the other UI and opens the choice buttons. Gained score is animated as
 * items flying into a spot's progress bar. After a purchase, the cascade either completes the
 * event (apply rewards, record progress, play Complete, show the reward dialog) or moves on to the
 * next spot. Shared state such as selectedSpot, lockingFrame, AllowSpotSelection and the saved
 * camera position links these tasks, and task tags keep selections and click animations from
 * overlapping. The file also holds the reward dialog, the event-ended popup and the popup that
 * decides when to offer the event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using Lime;
using Match.RewardDialogs.New;
using Match.Tutorial;
using Newtonsoft.Json;
using Yuzu;
using TravelMatch.Types.Components;
using Button = Lime.Button;

namespace Match.DecorativeEventsLite
{
	public partial class DecorativeEventLite : Event, IClaimRewardsEvent
	{
		public partial class DecorativeEventLiteDialog : AsyncDialog
		{
			
			/// <summary>
			/// Tag for the selection coroutine; TrySelectSpot and TryRunSpotClickAnimation check it
			/// so only one selection runs and decoration clicks are ignored during it.
			/// </summary>
			public static readonly object SelectSpotTaskTag = new object();
			/// <summary>
			/// Tag for the decoration click animation; a second click is ignored while a task with
			/// this tag is still in Root.Tasks.
			/// </summary>
			protected static readonly object spotClickAnimationTaskTag = new object();
			/// <summary>
			/// Checked by the choice panel's close handler, so closing the choice buttons does
			/// nothing while a task with this tag is running.
			/// </summary>
			private static readonly object purchaseCascadeTaskTag = new object();

			public delegate void SpotPurchasedDelegate(Spot spot);
			
			/// <summary>
			/// Persists completion before any animation runs: rewards are applied, IsCompleted is
			/// set, a completed-progress record is appended and the data is saved. After that it
			/// flies to the Spots/Camera widget, hides the UI, plays Complete and waits for the
			/// reward dialog before closing.
			/// </summary>
			private IEnumerator<object> CompleteEventTask()
			{
				// Reuses a lock already held by the caller instead of stacking a second frame.
				lockingFrame = lockingFrame ?? new LockingFrame(Root, nameof(CompleteEventTask));
				List<ChestBonus> rewards = Toolbox.ReplaceBonusesThatShouldNotBeShown(Progress.Rewards.Value, false);
				Toolbox.Apply(rewards);

				Progress.IsCompleted = true;

				var completedProgress = new CompletedDecorativeEventLiteProgress();
				completedProgress.SpotsProgress = Progress.SpotsProgress;
				completedProgress.EventName = Progress.EventName;
				The.Progress.DecorativeEventLiteData.CompletedDecorativeEventProgresses.Add(completedProgress);
				The.ApplicationData.Save();
				
				// Tracking receives the filtered list that was actually applied; Rewards is then
				// replaced with an empty list, so a later pass has nothing left to apply.
				DataTracking.FireEventCollectChestBonus(rewards, "decorative_event");
				Progress.Rewards = new RewardList();
			
				Widget target = Root["Spots/Camera"];
				camera.ZoomAndFlyTo(target, CalcScaleFactor(target), false, false, true);
				yield return camera.WaitForCameraFlyingToViewTarget();

				yield return ui.Hide();
				// World size changes on rotation, so the handler recomputes the scale factor for
				// the same target; it stays subscribed until the reward dialog has disappeared.
				System.Action OrientationChanged = () => camera.ZoomAndFlyTo(target, CalcScaleFactor(target), true, false, true);
				The.Application.OrientationChanged += OrientationChanged;
				
				yield return Root["Spots"].RunAnimation("Complete");

				var dialog = new DecorativeEventLiteRewardDialog(Event, Progress.EventName, rewards);
				dialog.OnAfterShow += () =>
				{
					if (Root.TryFind<Widget>("CompleteSequence", out Widget w))
					{
						w.Visible = false;
					}
				};
				// The lock is released once the reward dialog has loaded so the player can use it;
				// a short-lived frame is taken again afterwards while the orientation handler is
				// removed.
				yield return dialog.WaitTillLoaded();
				lockingFrame.Dispose();
				yield return dialog.WaitForDisappear();

				lockingFrame = new LockingFrame(Root, nameof(CompleteEventTask));
				The.Application.OrientationChanged -= OrientationChanged;
				lockingFrame.Dispose();
				lockingFrame = null;

				Close();
			}

			/// <summary>
			/// Runs after a spot has been bought. Whether the final stage is reached is computed
			/// before any UI update, then the progress bar advances from the selected spot. The
			/// flow then either completes the event, or (outside the tutorial) flies to the next
			/// unbuilt spot. Finally it re-enables selection and notifies SpotPurchased. In the
			/// tutorial it only notifies and returns.
			/// </summary>
			private IEnumerator<object> PurchaseCascadeTask()
			{
				lockingFrame = new LockingFrame(Root);
				AllowSpotSelection = true;
				if (tutorialFlow.IsRunningTutorial) {
					AllowSpotSelection = false;
				}
				DisableSpotClickAnimations();
				bool finalStageReached = Event.IsCompletedBySpotProgress(Progress);

				ui.DisableButtons();
				yield return ui.Show(false);
				yield return ui.ProgressBar.UpdateProgress(Event.GetCurrentSpotIndex(Progress), selectedSpot.Visual["SplineStart"]);
				RunEnoughResourcesAnimationOnSpots();
				yield return 0.2f;

				// Kept in a local because ResetSelectionParameters clears selectedSpot, and the
				// spot is still needed for the SpotPurchased callback.
				Spot spotToPurchase = selectedSpot;
				ResetSelectionParameters();
				UnlockDragging();

				if (finalStageReached) {
					yield return CompleteEventTask();
				} else {
					if (tutorialFlow.IsRunningTutorial) {
						SpotPurchased?.Invoke(spotToPurchase);
						yield break;
					}
					LockDragging();
					yield return 0.2f;
					int spotIndex = Event.GetCurrentSpotIndex(Progress);
					// An index equal to the spot count means every spot is bought; with 5 spots,
					// index 5 skips the move.
					if (spotIndex < Event.GetSpotCount(Progress)) {
						yield return MoveToSpot(spotIndex);
					}
				}

				AllowSpotSelection = true;
				EnableSpotClickAnimations();
				SpotPurchased?.Invoke(spotToPurchase);
				int nextSpotIndex = Event.GetCurrentSpotIndex(Progress);
				// Chains straight into the next purchase when affordable: balance 120 against cost
				// 100 selects the next spot and keeps dragging locked. Otherwise the buttons come
				// back only if this dialog is the topmost one.
				if (nextSpotIndex < Event.GetSpotCount(Progress) && Event.GetCurrentBalance(Progress) >= Event.GetSpotCost(Progress, nextSpotIndex)) {
					TrySelectSpot(Spots[nextSpotIndex]);
					LockDragging();
				} else if (IsTopDialog()) {
					ui.EnableButtons();
					Root.Tasks.Add(ui.Show(true));
				}
				lockingFrame?.Dispose();
				lockingFrame = null;
			}

			
			/// <summary>
			/// Orientation is locked for the whole pass. The camera flies to the spot without
			/// zooming, shows its button, then animates progress from the score last shown on that
			/// spot.
			/// </summary>
			public IEnumerator<object> TraverseScreenTask(int spotIndex)
			{
				Toolbox.LockOrientation();
				Spot spot = Spots[spotIndex];
				yield return FocusOnSpot(spot, flySpeed: 70, needZoom: false);
				yield return spot.TryShowButton();
				
				int balance = Event.GetCurrentBalance(Progress);
				// A spot never seen before starts its animation from 0.
				if (!Progress.LastSeenScoreOnSpots.TryGetValue(spot.Num, out int lastSeenScore)) {
					lastSeenScore = 0;
				}
				// When Collected changed since the last view, the snapshot (balance capped at the
				// spot cost) is saved before animating. The local lastSeenScore keeps the old
				// value, so the animation still starts from where the player last saw it.
				if (Progress.LastSeenCollected != Progress.Collected) {
					int cost = spot.GetCost(Event, Progress);
					Progress.LastSeenCollected = Progress.Collected;
					Progress.LastSeenScoreOnSpots[spot.Num] = Mathf.Min(balance, cost);
					The.ApplicationData.Save();
				}
				yield return AdvanceSpotProgress(spot, lastSeenScore);
				Progress.LastSeenScoreOnSpots[spot.Num] = Mathf.Min(balance, spot.GetCost(Event, Progress));
				
				Toolbox.UnlockOrientation();
			}

			/// <summary>
			/// Picking a choice index changes the selected spot's type and only then enables OK.
			/// Close is ignored during a purchase cascade; otherwise it restores the UI and
			/// deselects. OK applies the changes only when a spot is selected.
			/// </summary>
			protected void SetupChoiceButtons()
			{
				ui.ChoiceButtons.ChoiceButtonClicked = ind =>
				{
					selectedSpot?.UpdateType(ind);
					tutorialFlow?.TryCloseChoosingTutorial();
					ui.ChoiceButtons.EnableOkButton();
				};
				
				ui.ChoiceButtons.CloseBtnClicked = () =>
				{
					if (Root.Tasks.AnyTagged(purchaseCascadeTaskTag))
						return;
					
					ui.EnableButtons();
					Root.Tasks.Add(ui.Show(true));
					TryDeselectSpot();
					tutorialFlow?.TryCloseChoosingTutorial();
				};

				ui.ChoiceButtons.OkBtnClicked = () =>
				{
					if (selectedSpot != null) {
						ApplyChanges();
					}
					ui.EnableButtons();
				};
			}

			/// <summary>
			/// Builds one Spot per threshold, using the loop index as the spot's Num. Each spot's
			/// button and visual clicks are wired back into this dialog, and each spot follows
			/// camera scale changes. Only the spot at the current index gets the entry progress
			/// animation.
			/// </summary>
			protected virtual void SetupSpots()
			{
				int[] thresholds = Event.GetThresholds(Progress);
				for (int i = 0; i < thresholds.Length; i++) {
					var spot = new Spot(i, thresholds[i]).With(s =>
					{
						s.Dialog = this;
						s.SpotsProgress = SpotsProgress;
						s.SpotButtonClicked = () => { TrySelectSpot(s); };
						s.VisualClicked = () => TryRunSpotClickAnimation(s);
					});

					if (spot.Num == Event.GetCurrentSpotIndex(Progress)) {
						Root.Tasks.Add(SetupCurrentSpotTask(spot));
					}

					camera.ScaleUpdated += spot.OnCameraScaleUpdated;
					Spots.Add(spot);
				}
				
				RunEnoughResourcesAnimationOnSpots();
			}

			/// <summary>
			/// Skipped entirely during the tutorial. stageCompleted holds when Collected changed
			/// and the previously shown score was below the cost. For example, cost 100 with last
			/// seen 40 and new points waits 1s and animates; with no change since the last view the
			/// progress is set instantly.
			/// </summary>
			private IEnumerator<object> SetupCurrentSpotTask(Spot spot)
			{
				if (tutorialFlow.IsRunningTutorial) {
					yield break;
				}
				using (new LockingFrame(Root))
				{
					int balance = Event.GetCurrentBalance(Progress);
					int cost = spot.GetCost(Event, Progress);
					if (!Progress.LastSeenScoreOnSpots.TryGetValue(spot.Num, out int lastSeenScore))
					{
						lastSeenScore = 0;
					}
					bool stageCompleted = Progress.Collected != Progress.LastSeenCollected && lastSeenScore < cost;
					bool instant = !stageCompleted;
					if (Progress.LastSeenCollected != Progress.Collected || stageCompleted) {
						Progress.LastSeenCollected = Progress.Collected;
						Progress.LastSeenScoreOnSpots[spot.Num] = Mathf.Min(balance, cost);
						The.ApplicationData.Save();
					}

					if (!instant) {
						yield return 1f;
					}
				
					yield return AdvanceSpotProgress(spot, lastSeenScore, instant);
				}
			}
			
			/// <summary>
			/// Holds a lock and disables decoration clicks while the spot's progress bar catches up
			/// with the balance. It then either completes the threshold and selects the spot, or
			/// leaves the bar partly filled and may reset the camera zoom.
			/// </summary>
			private IEnumerator<object> AdvanceSpotProgress(Spot spot, int lastSeenScore, bool instant = false)
			{
				using (new LockingFrame(Root))
				{
					spot.DisableClickOnVisual();
					int balance = Event.GetCurrentBalance(Progress);
					int spotCost = spot.GetCost(Event, Progress);

					bool wasScoreBarShown = false;
					if (!instant) {
						// score is what is shown on the score bar and targetScore is what remains
						// after paying for this spot, so difference is the amount that flies into
						// the spot. For example, balance 150, last seen 40 and cost 100 give score
						// 110, target 50 and difference 60.
						int score = balance - lastSeenScore;
						int targetScore = spotCost < balance ? balance - spotCost : 0;
						int difference = score - targetScore;

						if (difference > 0) {
							ui.ScoreBar.SetScore(score, true, null);
							yield return ui.ScoreBar.Show();
							wasScoreBarShown = true;

							(int Count, int Multiplier)[] groups = {
								(10, 1),
								(50, 4),
								(200, 10),
								(int.MaxValue, 20),
							};
							(int Count, int Multiplier) group =
								groups[groups.IndexOf(groups.First(r => r.Count > difference))];
							// Each band converts points to items at its own rate. With difference
							// 60 the chosen band is (200,10): (10,1) adds 10 items, (50,4) adds
							// (50-10)/4 = 10, and (200,10) adds (60-60)/10 = 0, for 20 items in
							// total.
							int countInGroup = 0;
							int itemCount = 0;
							foreach (var g in groups.Take(groups.IndexOf(group) + 1)) {
								if (g.Count < difference) {
									itemCount += (g.Count - countInGroup) / g.Multiplier;
									countInGroup += g.Count;
								} else {
									itemCount += (difference - countInGroup) / g.Multiplier;
								}
							}
							// The result is capped at 50 items and never exceeds the points moved,
							// so a difference of 3 flies at most 3 items.
							itemCount = Mathf.Min(Mathf.Min(itemCount, 50), difference);
							Logger.Info($"Score difference {difference}, flyCount {itemCount}");

							if (itemCount != 0) {
								ItemSpawnerComponent.SpawnContext spawnContext;
								yield return FocusOnSpot(spot, flySpeed: 65, needZoom: false);
								Lime.WaitPredicate flyTask = ui.ScoreBar.FlyItems(spot.Button["ValueGroup/Items"], itemCount, out spawnContext, out float spawnDuration);
								// The order keeps visuals in sync. The score bar only starts
								// counting down once the first item has spawned, spread over the
								// remaining spawn time. The spot bar starts filling when the first
								// item reaches the ItemStoppedHere trigger.
								Lime.WaitPredicate waitPred = spawnContext.WaitFirstItemSpawned();
								yield return waitPred;
								ui.ScoreBar.SetScore(targetScore, false, spawnDuration - waitPred.TotalTime);
								yield return Task.WaitWhile(() => spawnContext.TriggersReached["ItemStoppedHere"] == 0);
								yield return spot.AdvanceProgressTo(lastSeenScore + difference, false, spawnDuration);
								yield return flyTask;
							}
						}
					}

					// Enough balance completes the threshold, marks the spot as a seen attention
					// spot and opens selection. Otherwise the bar fills to the balance, and the
					// zoom is reset when there is no next spot or the next spot costs more than
					// the balance left after this one.
					if (spotCost <= balance) {
						yield return spot.CompleteThreshold(instant);
						Progress.SeenAttentionSpots.Add(spot.Num);
						if (!instant & wasScoreBarShown) {
							yield return ui.ScoreBar.Hide();
						}
						TrySelectSpot(spot);
					} else {
						yield return spot.AdvanceProgressTo(balance, instant);
						if (!instant & wasScoreBarShown) {
							yield return ui.ScoreBar.Hide();
							yield return 0.3f;
						}

						if (spot.Num + 1 >= Spots.Count || Spots[spot.Num + 1].GetCost(Event, Progress) > balance - spotCost) {
							if (!instant) {
								yield return 0.3f;
							}
							ResetCameraForcedZoom(75, instant);
						}
					}
					spot.EnableClickOnVisual();
				}
			}

			public void ResetDragging()
			{
				camera.ResetDragging();
			}

			public void LockDragging()
			{
				camera.LockDragging();
			}
			
			public void UnlockDragging()
			{
				camera.UnlockDragging();
			}
			
			/// <summary>
			/// Returns the larger ratio between the widget's bounds (measured in Main's space) and
			/// the world size. A 400x300 widget in an 800x1200 world gives max(0.5, 0.25) = 0.5.
			/// </summary>
			protected float CalcScaleFactor(Widget w)
			{
				Vector2 dialogSize = The.World.Size;
				Rectangle aabb = w.CalcAABBInSpaceOf(Root["Main"]);
				float scaleFactorX = aabb.Width / dialogSize.X;
				float scaleFactorY = aabb.Height / dialogSize.Y;
				return scaleFactorX > scaleFactorY ? scaleFactorX : scaleFactorY;
			}

			protected virtual int GetSpotType(Spot spot)
			{
				return Progress.SpotsProgress[spot.Num];
			}

			/// <summary>
			/// Ignored while a spot is selected, a selection or click animation is running, or the
			/// camera is moving.
			/// </summary>
			protected void TryRunSpotClickAnimation(Spot spot)
			{
				if (selectedSpot != null
					|| Root.Tasks.AnyTagged(SelectSpotTaskTag)
					|| Root.Tasks.AnyTagged(spotClickAnimationTaskTag)
					|| camera.IsChanging) {
					return;
				}

				Root.Tasks.Add(new Func<IEnumerator<object>>(() => SpotClickAnimationTask(spot)), spotClickAnimationTaskTag);
			}

			/// <summary>
			/// The animation is looked up by the spot's type, so Type 0 uses Dec1Ani. A run already
			/// in progress is left alone; otherwise the task waits while the Click marker plays.
			/// </summary>
			private static IEnumerator<object> SpotClickAnimationTask(Spot spot)
			{
				if (spot.Visual["Decs"].Animations.TryFind($"Dec{spot.Type + 1}Ani", out Animation ani)) {
					if (ani.IsRunning) yield break;

					if (ani.TryRun("Click")) {
						yield return Task.WaitWhile(() => ani.IsRunning && ani.RunningMarkerId == "Click");
					}
				}
			}

			protected void DisableSpotClickAnimations()
			{
				foreach (Spot spot in Spots) {
					spot.DisableClickOnVisual();
				}
			}
			
			/// <summary>
			/// Only built spots get clicks back, so unbuilt spots stay unclickable.
			/// </summary>
			protected void EnableSpotClickAnimations()
			{
				foreach (Spot spot in Spots) {
					if (spot.IsBuilt) {
						spot.EnableClickOnVisual();
					}
				}
			}

			protected void TrySelectSpot(Spot spotToSelect)
			{
				if (selectedSpot != null || Root.Tasks.AnyTagged(SelectSpotTaskTag)) return;
				
				Root.Tasks.Add(SelectSpot(spotToSelect), SelectSpotTaskTag);
			}

			/// <summary>
			/// If the spot is unbuilt and unaffordable, the task plays InsufficientRes and may open
			/// the infographics and the close-dialog tutorial, whose callback releases the lock
			/// early. The null-conditional dispose covers both cases. Otherwise it focuses the
			/// spot, hides the buttons and UI, and opens the choice panel with OK disabled until a
			/// choice is made.
			/// </summary>
			protected IEnumerator<object> SelectSpot(Spot spotToSelect)
			{
				if (!AllowSpotSelection)
					yield break;
				LockingFrame locker = new LockingFrame(Root);
				yield return 0.15f;
				ResetDragging();
				LockDragging();

				if (!spotToSelect.IsBuilt && Event.GetSpotCost(Progress, spotToSelect.Num) > Event.GetCurrentBalance(Progress)) {
					camera.UnlockDragging();
					yield return spotToSelect.Button["ValueGroup"].RunAnimation("InsufficientRes");
					if (Event.IsActive()) {
						yield return ui.TryShowInfographicsDialog(() => {
							locker.Dispose();
							locker = null;
						});
						if (!TutorialType.DecorativeEventLiteCloseDialog.IsShown()) {
							Root.Tasks.Add(tutorialFlow.CloseEventDialogTutorialTask());
							TutorialType.DecorativeEventLiteCloseDialog.SetAsShown();
						}
					}
					locker?.Dispose();
					yield break;
				}
				// The choosing tutorial is queued once and then marked as shown, so later
				// selections skip it.
				if (!TutorialType.DecorativeEventLiteChoosing.IsShown()) {
					Root.Tasks.Add(tutorialFlow.ChoosingTutorialTask());
					TutorialType.DecorativeEventLiteChoosing.SetAsShown();
				}
				DisableSpotClickAnimations();
				FocusOnSpot(spotToSelect);
				// Set after the camera flight starts but before awaiting it, so the tags and
				// selectedSpot already block other selections during the flight.
				selectedSpot = spotToSelect;
				yield return camera.WaitForCameraFlyingToViewTarget();

				yield return spotToSelect.Button;
				yield return HideSpotButtonsForStage();

				Root.Tasks.Add(ui.Hide());
				yield return 0.1f;
				ui.ChoiceButtons.DisableOkButton();
				Task task = Root.Tasks.Add(ui.ShowChoiceButtons(selectedSpot));
				selectedSpot.TryShowVisual();
				yield return Task.WaitWhile(() => !task.Completed);
				locker.Dispose();
			}

			/// <summary>
			/// Saves the camera position and scale so TryDeselectSpot can fly back. Scroll limits
			/// are widened (free mode, huge scroll area, max scale 100) so any spot can be reached;
			/// ResetCameraForcedZoom restores them. A scale of 0 is passed when no zoom is wanted.
			/// </summary>
			public WaitPredicate FocusOnSpot(Spot spot, bool immediately = false, float flySpeed = 100f, bool needZoom = true)
			{
				lastCameraPos = camera.ViewPos;
				lastCameraScale = camera.ViewScale;
				Widget target = spot.GetFocusTarget(needZoom);
				float scaleFactor = needZoom ? CalcScaleFactor(target) : 0;

				camera.ScrollingMode = Camera.ScrollMode.Free;
				camera.ForcedMapScaleMax = 100;
				camera.ScrollAreaToAdd = new Vector2(100000, 100000);
				camera.ZoomAndFlyTo(camera.CalcViewPosForWidget(target), scaleFactor, false, immediately, false, false, false, flySpeed);

				return Task.WaitWhile(() => camera.IsFlyingToViewTarget);
			}

			/// <summary>
			/// Only the current spot's button is hidden.
			/// </summary>
			private IEnumerator<object> HideSpotButtonsForStage()
			{
				var tasks = new List<Task> {
					Root.Tasks.Add(Spots[Event.GetCurrentSpotIndex(Progress)].TryHideButton())
				};
				yield return Task.WaitWhile(() => tasks.Any(t => !t.Completed));
			}

			/// <summary>
			/// The current spot's button is shown only when SpotsProgress has no entry for it. It
			/// is animated when the button is on screen and shown immediately otherwise. The
			/// enough-resources animation restarts, except in the completed-event dialog.
			/// </summary>
			private IEnumerator<object> ShowSpotButtonsForStage()
			{
				var tasks = new List<Task>();
				StopEnoughResourcesAnimationOnSpots();
				var spotsToEnqueue = new List<Spot>();
				var curSpot = Spots[Event.GetCurrentSpotIndex(Progress)];
				if (!SpotsProgress.ContainsKey(curSpot.Num)) {
					if (curSpot.IsButtonOnScreen()) {
						spotsToEnqueue.Add(curSpot);
					} else {
						curSpot.TryShowButtonImmediately();
					}
				}

				foreach (var spot in spotsToEnqueue) {
					tasks.Add(Root.Tasks.Add(spot.TryShowButton()));
					yield return 0.15f;
				}
				yield return Task.WaitWhile(() => tasks.Any(t => !t.Completed));

				if (!(this is CompletedDecorativeEventLiteDialog))
				{
					RunEnoughResourcesAnimationOnSpots();
				}
			}

			private IEnumerator<object> HideBuiltSpotButtons()
			{
				var tasks = new List<Task>();
				foreach (var spot in Spots) {
					if (spot.IsBuilt) {
						tasks.Add(Root.Tasks.Add(spot.TryHideButton()));
					}
				}
				yield return Task.WaitWhile(() => tasks.Any(t => !t.Completed));
			}

			/// <summary>
			/// With nothing selected this only unlocks dragging. Otherwise the camera flies back to
			/// the position saved by FocusOnSpot, pending changes are reverted and the choice
			/// buttons are hidden. Dragging and spot buttons return only after the camera arrives.
			/// </summary>
			private void TryDeselectSpot()
			{
				if (selectedSpot == null) {
					camera.UnlockDragging();
					return;
				}

				camera.ZoomAndFlyTo(lastCameraPos, lastCameraScale, false, false, true, false, true);

				selectedSpot?.RevertChanges();
				Root.Tasks.Add(ui.HideChoiceButtons);
				Root.Tasks.Add(WaitCameraAndShowSpotsAndUnlockDraggingTask());
				EnableSpotClickAnimations();
				ResetSelectionParameters();

				ResetCameraForcedZoom();
			}

			/// <summary>
			/// Targets 95% of the maximum map scale. View bounds are computed in Captured mode
			/// around the given or current center, then the camera flies to the middle of those
			/// bounds. After the flight, AfterFocusTask restores captured scrolling, clears the
			/// forced scale and resets the scroll area to the configured value.
			/// </summary>
			public WaitPredicate ResetCameraForcedZoom(float flySpeed = 100f, bool instant = false, Vector2? forcedPosition = null)
			{
				Camera.ScrollMode oldScrollMode = camera.ScrollingMode;
				Vector2 forcedCenter = forcedPosition ?? camera.ViewPos;
				float defaultZoom = camera.CalcMapScaleMax() * 0.95f;
				
				camera.ScrollingMode = Camera.ScrollMode.Captured;
				camera.CalculateViewMinMax(defaultZoom, forcedCenter, out Vector2 min, out Vector2 max);
				camera.ScrollingMode = oldScrollMode;
				
				camera.ZoomAndFlyTo(min + (max - min) / 2, defaultZoom, false, instant, true, false, true, flySpeed);
				
				Task task = Root.Tasks.Add(AfterFocusTask());
				return Task.WaitWhile(() => !task.Completed);

				IEnumerator<object> AfterFocusTask()
				{
					yield return camera.WaitForCameraFlyingToViewTarget();
					camera.ScrollingMode = Camera.ScrollMode.Captured;
					camera.ForcedMapScaleMax = null;
					camera.ScrollAreaToAdd = new Vector2(The.Config.MapAddScrollArea, The.Config.MapAddScrollArea);
				}
			}

			private IEnumerator<object> WaitCameraAndShowSpotsAndUnlockDraggingTask()
			{
				yield return camera.WaitForCameraFlyingToViewTarget();
				camera.UnlockDragging();
				yield return ShowSpotButtonsForStage();
			}

			private void ResetSelectionParameters()
			{
				selectedSpot = null;
			}

			/// <summary>
			/// The hidden map and music are restored before base.Close. Closed then reports whether
			/// the event was completed.
			/// </summary>
			public override void Close()
			{
				if (map != null) {
					map.ShowHiddenMap();
				}
				if (!music.IsNullOrWhiteSpace()) {
					The.SoundManager.PlayMusic(music, true, 1f, 0.5f);
				}
				base.Close();
				Closed?.Invoke(Progress.IsCompleted);
			}

			/// <summary>
			/// A selected spot is refocused immediately for the new aspect ratio; otherwise, when a
			/// tutorial scene dialog is on top, the camera refocuses on its current target.
			/// </summary>
			protected override void OnOrientationChanged()
			{
				base.OnOrientationChanged();
				Spot.RecalculateAspectRatio();
				if (selectedSpot != null) {
					FocusOnSpot(selectedSpot, true);
				} 
				else if (Dialog.Top is TutorialSceneDialog) {
					camera.FocusOnCurrentTarget();
				}
			}

			protected override bool NeedToAdjustForNotch(bool portrait)
			{
				return false;
			}

			protected override bool NeedToConsiderHomeBar(bool portrait)
			{
				return false;
			}
		}
		
		/// <summary>
		/// Uses a Tier0 gift box and stays open after claiming. A popup tip for the rewards is
		/// shown first, and the dialog closes only once that tip's task completes.
		/// </summary>
		public class DecorativeEventLiteRewardDialog : EventRewardDialog
		{
			public DecorativeEventLiteRewardDialog(DecorativeEventLite @event, string eventName, IEnumerable<ChestBonus> rewards, bool loadOnConstruct = true) : 
				base(@event, rewards, GiftBoxType.Tier0, loadOnConstruct)
			{
				Title = "[24854]Decorative event lite reward dialog title";
				Description = "[24855]Reward footer text";
				SamSkin = @event.GetSamSkin(eventName);
				CloseOnClaim = false;
				Claimed += () => {
					Task task = PopupTip.ShowIfHasResources(The.Progress.GetCurrentCity(), rewards);
					Root.Tasks.Add(new Func<IEnumerator<object>>(() => AnonymousIterator()));

					IEnumerator<object> AnonymousIterator()
					{
						yield return Task.WaitWhile(() => !task.Completed);
						Close();
					}
				};
			}
		}
		
		/// <summary>
		/// CheckOnce is false, so the popup is evaluated again on each check until EndMessageShown
		/// is set.
		/// </summary>
		public class DecorativeEventLiteEndedPopup : EventEndedPopup<DecorativeEventLite>
		{
			public DecorativeEventLiteEndedPopup(DecorativeEventLite @event) : base(@event)
			{
				CheckOnce = false;
			}

			public override PopupProgress GetPopupProgress()
			{
				return null;
			}

			/// <summary>
			/// Shows only when the event is not force-disabled and there is current progress whose
			/// end message has not been shown. On top of that, the unlock range must no longer be
			/// in effect, or the event must be completed with the passport opened on this event's
			/// page. Asset availability then decides.
			/// </summary>
			protected override bool ShouldShowInternal(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
			{
				if (!this.@event.disabledForcefully) {
					var decorativeEventLiteProgress = The.Progress.DecorativeEventLiteData.CurrentProgress;
					if (decorativeEventLiteProgress != null && !decorativeEventLiteProgress.EndMessageShown) {
						if (!decorativeEventLiteProgress.UnlockRange.IsEffective(now) ||
						    (decorativeEventLiteProgress.IsCompleted && 
						     PassportDialog.WasPassportOpenedWithDecorativeEventLitePage)) {
							return this.@event.IsAssetsAvailable(decorativeEventLiteProgress);
						}
					}
				}
				return false;
			}

			/// <summary>
			/// The passport flag is cleared before the dialog opens; a null dialog ends the task
			/// without waiting.
			/// </summary>
			public override IEnumerator<object> ShowTask()
			{
				var progress = The.Progress.DecorativeEventLiteData.CurrentProgress;
				PassportDialog.WasPassportOpenedWithDecorativeEventLitePage = false;
				var dialog = @event.ShowEventCompletedDialog(progress, progress.IsCompleted);
				if (dialog == null) {
					yield break;
				}
				yield return dialog.WaitForDisappear();
			}
		}
		
		public partial class DecorativeEventLitePopup : EventPopup<DecorativeEventLite>
		{
			private readonly IMapInternals map;
			private readonly Action eventDialogClosed;
			public DecorativeEventLitePopup(IMapInternals map, DecorativeEventLite decorativeEvent, Action eventDialogClosed) : base(decorativeEvent)
			{
				this.map = map;
				this.eventDialogClosed = eventDialogClosed;
			}

			public override PopupProgress GetPopupProgress()
			{
				var decorativeEventLiteProgress = The.Progress.DecorativeEventLiteData.CurrentProgress;
				return decorativeEventLiteProgress?.PopupProgress;
			}
			
			/// <summary>
			/// Offered only for an enabled, active, uncompleted event. It is suppressed when the
			/// popup's omission date falls inside the unlock range, and the final say goes to the
			/// guardians check.
			/// </summary>
			public override bool ShouldShow(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
			{
				if (!@event.IsEnabled()) return false;
				
				var decorativeEventLiteProgress = The.Progress.DecorativeEventLiteData.CurrentProgress;
				if (decorativeEventLiteProgress == null || 
					@event.IsCompleted(decorativeEventLiteProgress) ||
					!@event.IsActiveInGameProgress(decorativeEventLiteProgress)) {
					return false;
				}
				
				if (decorativeEventLiteProgress.UnlockRange.IsEffective(decorativeEventLiteProgress.PopupProgress.OmissionDate))
				{
					return false;
				}
				
				if (!CheckGuardians(promoConfigEnabled, now, ignoreGuardians))
				{
					return false;
				}

				return true;
			}
		}
	}
}
