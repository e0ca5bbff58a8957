/*
 * The island map dialog. After base initialization it builds the UserInterface, seeds the counters
 * and progress bar from the economy, and wires taps on spots, monuments and empty map space into
 * the UI event queue. It then starts per-frame tasks on Root. The watcher tasks compare each
 * promotion's active state with the previous frame and queue begin or end events into
 * GameplayEventQueue. MainTask runs the UiController to its end and then closes through CloseTask.
 * A progress reload from the social manager clears all of the dialog's tasks and closes it the
 * same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Match.BuildYourIsland.IslandMap.Interface;
using Match.Narrative;
using Match.Passport;
using Lime;

namespace Match.BuildYourIsland.IslandMap
{
	public partial class IslandMapDialog : BasicIslandMapDialog
	{
		private WidgetExtensions.LayerPusher? introTicketsPusher;
		/// <summary>
		/// Depth of nested FocusLocks; the innermost lock's serial equals this value.
		/// </summary>
		private int focusRecursionSerial;
		public bool IsTicketManiaCTAClicked;
		public bool RunUpgradesReminderTutorial;
		/// <summary>
		/// Handle to the task running MainTask, which the debug overlay reads to print its call
		/// stack.
		/// </summary>
		private Task mainTask;
		/// <summary>
		/// Run when the UI controller finishes; when it is null, the dialog simply closes.
		/// TransitToPassportTask moves it to the dialog it creates after the passport.
		/// </summary>
		private Func<IslandMapDialog, WaitPredicate> closeTask;
		/// <summary>
		/// Holds states saved by NarrativeHideIslandUi, which NarrativeShowIslandUi consumes
		/// newest-first.
		/// </summary>
		private Queue<UiStateSaver> uiStateSavers = new Queue<UiStateSaver>();
		/// <summary>
		/// The initial false means Peek always has an entry and the camera starts with dragging
		/// unlocked.
		/// </summary>
		private Stack<bool> cameraDragStack = new Stack<bool>(new[] { false });

		public bool ProgressReloadHappened { get; private set; }

		public UserInterface UI { get; private set; }

		public EventSystem EventSystem { get; } = new EventSystem();

		public EventQueue GameplayEventQueue { get; } = new EventQueue();

		/// <summary>
		/// With loadOnConstruct false, the caller must start loading. showManually and
		/// runMusicOnShow go straight to the base dialog.
		/// </summary>
		public IslandMapDialog(BuildYourIsland @event, Func<IslandMapDialog, WaitPredicate> closeTask, bool loadOnConstruct = true, bool showManually = false, bool runMusicOnShow = true)
			: base(@event, @event.ModelStorage, @event.EconomyManager, showManually, runMusicOnShow)
		{
			this.closeTask = closeTask;
			if (loadOnConstruct)
			{
				StartLoading();
			}
		}

		protected override bool HandleAndroidBackButton()
		{
			// The back button becomes a UI event for the controller, and returning true reports it
			// as handled.
			UI.EventQueue.Enqueue(BasicEventInstanced<BackButtonPressed>.Instance);
			return true;
		}

		protected override IEnumerator<object> InitializeTask()
		{
			// Event data is initialized before base initialization runs.
			yield return The.EventManager.InitEvents();
			yield return base.InitializeTask();

			Root["UI"].LateTasks.Add(TrackSidePanelShift);
			UI = new UserInterface(this, Root["UI"], Areas);
			UI.TicketCounter.Set(EconomyManager.Tickets, true);
			UI.PearlCounter.Set(EconomyManager.Pearls, true);

			var threshold = EconomyManager.GetCurrentThreshold(Model);
			UI.ProgressBar.SetGoalAmount(threshold.FameGoal);
			if (EconomyManager.TryGetFameLeftForThreshold(Model, threshold, out var fameLeft))
			{
				// The shown progress never exceeds the goal; for example, a goal of 100 with
				// fameLeft 130 shows 100.
				UI.ProgressBar.ProgressAni.AdvanceProgressTo(Math.Min(threshold.FameGoal, fameLeft), true);
			}
			UI.ProgressBar.LevelCounterAni.IncreaseLevel(threshold.Level, true);
			UI.ProgressBar.GiftBox.SetupRewards(threshold.Rewards);
			UI.ProgressBar.GiftBox.NewLevelAni.Show(true);
			UI.SidePanel.RefreshIndication(true);
			UI.Badges.ExchangeBadge.IndicationAni.AdjustForCount(EconomyManager.GetAvailiableOffersCount(Model), true);
			// All UI is set up with instant animations and then hidden at once.
			UI.HideAll(true);

			// Character dialogs opened by the event system are IslandMapCharacterDialog instances,
			// and each one is awaited until it disappears.
			EventSystem.MakeContext = s => new IslandMapCharacterDialog(this, s).WaitForDisappear();

			foreach (var spot in Areas.SelectMany(a => a.Spots))
			{
				spot.OnTapDetected += () =>
				{
					// Taps are ignored on unbuilt spots, during a drag and while the side panel is
					// open. A valid tap bounces the spot and queues the event.
					if (spot.IsBuilt && !Camera.IsDragging && !UI.SidePanel.OpenCloseAni.IsOpen)
					{
						spot.BounceAni.RunSmall();
						UI.EventQueue.Enqueue(new SpotTapDetected { Value = spot });
					}
				};
				spot.OnLongTapDetected += () =>
				{
					if (spot.IsBuilt && spot.Model.IsReskinable && !UI.SidePanel.OpenCloseAni.IsOpen)
					{
						UI.EventQueue.Enqueue(new SpotLongTapDetected { Value = spot });
					}
				};
			}

			foreach (var monument in Areas.SelectMany(a => a.Monuments))
			{
				monument.OnTapDetected += () =>
				{
					// Unlike spot taps, monument taps are not filtered by the side panel state.
					if (monument.IsBuilt && !Camera.IsDragging)
					{
						monument.BounceAni.RunSmall();
						UI.EventQueue.Enqueue(new MonumentTapDetected { Value = monument });
					}
				};
				monument.OnLongTapDetected += () =>
				{
					if (monument.IsBuilt && !UI.SidePanel.OpenCloseAni.IsOpen)
					{
						UI.EventQueue.Enqueue(new MonumentLongTapDetected { Value = monument });
					}
				};
			}

			The.Application.DebugOverlayManager.AddOrReplaceOverlayMode(new OverlayMode(this));
			SetupInitialView();
			Event.StarterPack.TrySkipDelay();
			TrySkipNewStatueGlobeTutorials();

			// The handle is kept so the overlay can inspect MainTask's call stack.
			mainTask = Root.Tasks.Add(MainTask);
			Root.Tasks.Add(TrackClickOnMap);
			Root.Tasks.Add(TrackCameraDragStop);

			var longTapGesture = new CustomLongTapGesture(Event.Config.TapAndHoldDetectionTime) { Threshold = 4f };
			Camera.ScrollWidget.Gestures.Add(longTapGesture);
			// The event fires only when the long press lands on the scroll widget itself and not
			// on a child such as a spot. The reported position is in transform-space coordinates.
			longTapGesture.Recognized += () =>
			{
				if (WidgetContext.Current.NodeUnderMouse == Camera.ScrollWidget)
				{
					UI.EventQueue.Enqueue(new ClickOutsideSpot { Value = Camera.TransformSpaceWidget.LocalMousePosition() });
				}
			};

			// Every tracker callback only refreshes the exchange badge count.
			Root.Tasks.Add(EconomyManager.OffersTrackerTask(Model, OnOffersRegenerated, OnOffersRegenerated, _ => OnOffersRegenerated(), _ => OnOffersRegenerated()));
			RefreshBuildReady();
			// Unsubscribed again in Close.
			The.SocialManager.ProgressLoaded += OnProgressChange;

			Root.Tasks.Add(TrackTicketManiaTask);
			Root.Tasks.Add(TrackStarterPackTask);
			Root.Tasks.Add(TrackSpecialOfferTask);
			Root.Tasks.Add(TrackSeasonalSpecialOfferTask);
			// One watcher per statue purchase, each reporting its own statue in the queued event.
			foreach (var statueIap in Event.MonumentStatueIAPs)
			{
				Root.Tasks.Add(TrackMonumentStatueIAPTask(statueIap));
			}
			Root.Tasks.Add(TrackExtraLivesTask);
			Root.Tasks.Add(TrackLifeLifterTask);
		}

		public override void Close(string animation)
		{
			The.SocialManager.ProgressLoaded -= OnProgressChange;
			// The tutorial scene is told to close immediately when no close animation is given.
			TutorialScene.Instance?.Close(animation == null);
			base.Close(animation);
		}

		private void OnProgressChange(bool value)
		{
			ProgressReloadHappened = true;
			// The task runs on The.World because ClearTasksAndCloseTask clears every task on the
			// dialog's nodes, which would include itself. Advance(0) starts it in the same frame.
			The.World.Tasks.Add(ClearTasksAndCloseTask).Advance(0);
		}

		private IEnumerator<object> MainTask()
		{
			// Control stays here until the UI controller's run ends, and only then does the dialog
			// close.
			yield return new UiController(this).Run();
			yield return CloseTask();
		}

		private IEnumerator<object> CloseTask()
		{
			if (closeTask != null)
			{
				yield return closeTask(this);
			}
			else
			{
				Close();
			}
		}

		private IEnumerator<object> TrackClickOnMap()
		{
			while (true)
			{
				// While the side panel is open, a press on the map queues ClickOnMap unless drag
				// locking is active.
				if (Camera.ScrollWidget.Input.WasMousePressed(0) && !Camera.IsDragLocking && UI.SidePanel.OpenCloseAni.IsOpen)
				{
					UI.EventQueue.Enqueue(BasicEventInstanced<Interface.SidePanel.ClickOnMap>.Instance);
				}
				yield return null;
			}
		}

		private IEnumerator<object> TrackCameraDragStop()
		{
			while (true)
			{
				if (Camera.IsDragging)
				{
					// After a drag ends, the task also waits for the camera's coasting speed to
					// reach zero. The release event is queued only if no new drag has begun and no
					// camera job is running.
					yield return Task.WaitWhile(() => Camera.IsDragging);
					yield return Task.WaitWhile(() => Camera.Speed != Vector2.Zero);
					if (!Camera.IsDragging && !Camera.HasAJob)
					{
						UI.EventQueue.Enqueue(BasicEventInstanced<ReleaseClickOnMap>.Instance);
					}
				}
				yield return null;
			}
		}

		private IEnumerator<object> TrackTicketManiaTask()
		{
			var ticketMania = Event.TicketMania;
			var wasActive = ticketMania.IsActive();
			while (true)
			{
				if (ticketMania.IsGoldenOfferIntroPending)
				{
					// The flag is consumed here, so each pending golden-offer intro produces
					// exactly one GoldenOfferPurchased event.
					ticketMania.IsGoldenOfferIntroPending = false;
					GameplayEventQueue.Enqueue(BasicEventInstanced<GoldenOfferPurchased>.Instance);
				}
				// Ticking first means IsActive reflects the latest state before it is compared.
				ticketMania.TickEvent();
				var isActive = ticketMania.IsActive();
				// Events are queued only on changes, never for the state found on opening.
				if (isActive != wasActive)
				{
					if (isActive)
					{
						GameplayEventQueue.Enqueue(BasicEventInstanced<TicketManiaBegan>.Instance);
					}
					else
					{
						GameplayEventQueue.Enqueue(BasicEventInstanced<TicketManiaEnded>.Instance);
					}
				}
				wasActive = isActive;
				yield return null;
			}
		}

		private IEnumerator<object> TrackStarterPackTask()
		{
			// Uses the same change-only comparison as the ticket mania watcher but without a tick
			// call.
			var wasActive = Event.StarterPack.CanPurchase();
			while (true)
			{
				var isActive = Event.StarterPack.CanPurchase();
				if (isActive != wasActive)
				{
					if (isActive)
					{
						GameplayEventQueue.Enqueue(BasicEventInstanced<StarterPackBegan>.Instance);
					}
					else
					{
						GameplayEventQueue.Enqueue(BasicEventInstanced<StarterPackEnded>.Instance);
					}
				}
				wasActive = isActive;
				yield return null;
			}
		}

		private IEnumerator<object> TrackSpecialOfferTask()
		{
			var wasActive = Event.SpecialOffer.CanBePurchased();
			while (true)
			{
				var isActive = Event.SpecialOffer.CanBePurchased();
				if (isActive != wasActive)
				{
					if (isActive)
					{
						GameplayEventQueue.Enqueue(BasicEventInstanced<SpecialOfferBegan>.Instance);
					}
					else
					{
						GameplayEventQueue.Enqueue(BasicEventInstanced<SpecialOfferEnded>.Instance);
					}
				}
				wasActive = isActive;
				yield return null;
			}
		}

		private IEnumerator<object> TrackSeasonalSpecialOfferTask()
		{
			var wasActive = Event.SeasonalSpecialOffer.IsActive();
			while (true)
			{
				// Ticked every frame before the comparison, like ticket mania.
				Event.SeasonalSpecialOffer.TickEvent();
				var isActive = Event.SeasonalSpecialOffer.IsActive();
				if (isActive != wasActive)
				{
					if (isActive)
					{
						GameplayEventQueue.Enqueue(BasicEventInstanced<SeasonalSpecialOfferBegan>.Instance);
					}
					else
					{
						GameplayEventQueue.Enqueue(BasicEventInstanced<SeasonalSpecialOfferEnded>.Instance);
					}
				}
				wasActive = isActive;
				yield return null;
			}
		}

		private IEnumerator<object> TrackMonumentStatueIAPTask(MonumentStatueIAP.MonumentStatueIAP statueIap)
		{
			var wasActive = statueIap.IsActive();
			while (true)
			{
				var isActive = statueIap.IsActive();
				if (isActive != wasActive)
				{
					if (isActive)
					{
						GameplayEventQueue.Enqueue(new MonumentStatueIAPBegan { Value = statueIap });
					}
					else
					{
						GameplayEventQueue.Enqueue(new MonumentStatueIAPEnded { Value = statueIap });
					}
				}
				wasActive = isActive;
				yield return null;
			}
		}

		private IEnumerator<object> TrackExtraLivesTask()
		{
			while (true)
			{
				// Each pending extra-lives request gets one apply event. The task waits until that
				// event leaves GameplayEventQueue before moving on, so requests are handled one at
				// a time.
				foreach (var extraLives in The.EventManager.ExtraLives.Where(e => e.HasFirstApplyRequest()))
				{
					var applyEvent = new ExtraLivesApply { Value = extraLives };
					GameplayEventQueue.Enqueue(applyEvent);
					yield return Task.WaitWhile(() => GameplayEventQueue.Contains<BasicEvent>(applyEvent));
				}
				yield return null;
			}
		}

		private IEnumerator<object> TrackLifeLifterTask()
		{
			while (true)
			{
				// The flag is checked again after the event is consumed, so another event is
				// queued on a later frame if the flag is still set.
				if (The.Progress.LifeLifterPurchaseAnimationRequested)
				{
					var applyEvent = BasicEventInstanced<LifeLifterApply>.Instance;
					GameplayEventQueue.Enqueue(applyEvent);
					yield return Task.WaitWhile(() => GameplayEventQueue.Contains<BasicEvent>(applyEvent));
				}
				yield return null;
			}
		}

		private void SetupInitialView()
		{
			// While the first area is locked, the saved view is ignored. Otherwise a saved
			// position wins, and the current area is the fallback.
			if (!Areas.First().IsUnlocked)
			{
				ZoomAndFlyTo(GetCurrentArea(), null, null, false, true);
				return;
			}
			if (Event.Progress.SavedViewPos != null)
			{
				// SavedViewScale must be set whenever SavedViewPos is, because .Value on an empty
				// nullable throws.
				ZoomAndFlyTo((Vector2)Event.Progress.SavedViewPos, Event.Progress.SavedViewScale.Value, null, null, false, true);
				return;
			}
			ZoomAndFlyTo(GetCurrentArea(), null, null, false, true);
		}

		private void OnOffersRegenerated()
		{
			UI.Badges.ExchangeBadge.IndicationAni.AdjustForCount(EconomyManager.GetAvailiableOffersCount(Model), false);
		}

		public void TrySkipNewStatueGlobeTutorials()
		{
			// Marks every already-unlocked statue as introduced, so only statues unlocked later
			// count as new.
			foreach (var statue in UnlockedStatues)
			{
				Event.Progress.IntroducedNewMonuments.Add(statue.UniqueId);
			}
		}

		public void RefreshBuildReady()
		{
			// Only the area closest to the current view is checked.
			if (GetClosestToViewArea().Model.HasAnythingToBuild(EconomyManager))
			{
				UI.SidePanel.BuildReadyAni.RunReadyLoop();
				return;
			}
			UI.SidePanel.BuildReadyAni.NotReady();
		}

		public AudioMuterComponent MuteMap()
		{
			var muter = new AudioMuterComponent();
			Root["Main"].Components.Add(muter);
			return muter;
		}

		/// <summary>
		/// Meant to be used as a closeTask. It takes the dialog's closeTask and clears the field,
		/// so the map can close without running it again. It then opens the passport through a
		/// transition screen. When the passport's callback fires, it builds a new dialog with the
		/// saved closeTask, shown manually and without starting music, and shows it through another
		/// transition once loading ends.
		/// </summary>
		public static IEnumerator<object> TransitToPassportTask(IslandMapDialog map)
		{
			var transitionReady = false;
			var closeTask = map.closeTask;
			map.closeTask = null;
			map.leaveMusicOnClose = true;
			var islandEvent = map.Event;

			IEnumerator<object> ShowWhenLoadedTask(IslandMapDialog islandDialog)
			{
				yield return islandDialog.WaitTillLoaded();
				islandDialog.Show("Show");
			}

			IEnumerator<object> OpenPassportTask()
			{
				transitionReady = true;
				yield return PassportDialog.Open(
					new AutoPageSelectionStrategy(null, new OpenCityStrategy(The.Progress.GetCurrentCity(null), false)),
					() =>
					{
						var islandDialog = new IslandMapDialog(islandEvent, closeTask, true, true, false);
						TransitionScreen.Transit(ShowWhenLoadedTask(islandDialog));
					},
					City.BuildYourIsland);
			}

			TransitionScreen.Transit(OpenPassportTask());
			// Returns as soon as OpenPassportTask has begun, without waiting for the passport to
			// close.
			yield return Task.WaitWhile(() => !transitionReady);
		}

		public WaitPredicate RunScenario(Scenario scenario)
		{
			// The scenario runs as a task on Root, so ClearTasksAndCloseTask also stops it. The
			// returned predicate waits for it to finish.
			return TaskExtensions.WaitTask(Root.Tasks.Add(scenario.Run(this)));
		}

		private IEnumerator<object> ClearTasksAndCloseTask()
		{
			// Clears Tasks and LateTasks on the root and every descendant, stopping MainTask and
			// all watchers, then takes the normal close path.
			foreach (var node in Root.SelfAndDescendants)
			{
				node.Tasks.Clear();
				node.LateTasks.Clear();
			}
			yield return CloseTask();
		}
	}
}
