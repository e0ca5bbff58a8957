/*
 * Supplies the pieces of a lightweight decorative event: a tutorial coroutine that walks the
 * player into redecorating the first spot, the game-screen icon, a score-bar wrapper, production
 * and test config sources, a cached loader for per-event static config from a DLC bundle,
 * spot-button validation, and part of the event dialog. The dialog is created by a static Show
 * coroutine. Its InitializeTask then builds the camera, checks spot buttons against thresholds in
 * development builds, creates the UI and controls, and schedules the completion and timer-end
 * tasks. When a choice is applied, the spot must be purchased before its type is saved and the
 * purchase cascade starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ExecutionEnvironment = Match.ExecutionEnvironment;
using Lime;
using Match.ConfigParser;
using Match.DecorativeEvents;
using Match.ScreensAndDialogs.GameScreen;
using Match.Tutorial;
using RainbowDash;
using TravelMatch.Types.Components;
using Yuzu;

namespace Match.DecorativeEventsLite
{
	public partial class DecorativeEventLite : Event, IClaimRewardsEvent
	{
		public partial class DecorativeEventLiteDialogTutorialFlow
		{
			/// <summary>
			/// Unless called from the redecorate tutorial task, input is first restricted to the
			/// redecorate button and the coroutine waits half a second under a locking frame before
			/// locking camera drag. Then input is restricted to the first spot's button, the camera
			/// focuses on that spot, and a tutorial scene is shown. Tapping the button closes the
			/// tutorial. Once it disappears, the click handler, layer and input scope are restored,
			/// the tutorial is marked shown and IsRunningTutorial is cleared.
			/// </summary>
			private IEnumerator<object> RedecorativeTutorialInAction(bool fromRedocorativeTutorialTask)
			{
				Widget button = dialog.Root["BtnRedecorate"];

				if (!fromRedocorativeTutorialTask)
				{
					button.Input.RestrictScope();

					using (var frame = new LockingFrame(Root, "SelectSpotToRedecorateTutorialTask"))
					{
						yield return 0.5f;

						camera.LockDragging();
					}
				}

				// Always targets Spots[0], so at least one spot must have been set up.
				button = dialog.Spots[0].Button.Find<Button>("SpotBtn");
				button.Input.RestrictScope();
				dialog.FocusOnSpot(dialog.Spots[0], false);

				// The tutorial is only shown once the camera has reached the focused spot.
				yield return camera.WaitForCameraFlyingToViewTarget();

				var tutorial = GetRedecorateSpotTutorialInfo(button);
				var buttonLayer = button.Layer;
				dialog.ResetDragging();
				var tutorialInstance = dialog.ShowTutorialScene(tutorial, skin: @event.GetSamSkin(progress.EventName));

				// A named local function is used so the same delegate can be unsubscribed after
				// the tutorial closes.
				void onTutorialClick()
				{
					tutorialInstance.Dialog.Close();
				}

				// Lifts the spot button one layer above the tutorial dialog so it is drawn over it
				// and can be tapped. The saved layer is put back once the dialog disappears.
				button.Layer = tutorialInstance.Dialog.RootLayer + 1;
				button.Clicked += onTutorialClick;
				yield return tutorialInstance.Dialog.WaitForDisappear();

				button.Clicked -= onTutorialClick;
				button.Layer = buttonLayer;

				button.Input.DerestrictScope();

				// Records the redecoration tutorial as shown and clears the running flag only
				// after the button has been restored.
				TutorialType.DecorativeEventRedecoration.SetAsShown();
				IsRunningTutorial = false;
			}
		}

		public class DecorativeEventLiteGameScreenIcon : GameScreenEventIcon<DecorativeEventLite>
		{
			public DecorativeEventLiteGameScreenIcon(DecorativeEventLite @event) : base(@event) { }

			/// <summary>
			/// Plays the goal and shown animations and rebuilds the DecorativeEventLite widget from
			/// the common GameScreenIcon scene. The multiplier badge is shown if the multiplier is
			/// active at the current server time, and the like counter is reset to 0.
			/// </summary>
			protected override void InitializeInternal(GameScreenPayload levelPayload, Widget root)
			{
				root["Goals"]
						.RunAnimation("DecorativeEventLite");

				root.RunAnimation("Shown");

				var spotsProgress = @event.CurrentProgress;

				var decorativeEventLite = root["DecorativeEventLite"];

				// Existing child nodes are cleared before the contents path is set and external
				// scenes are loaded, so a repeated initialization does not keep nodes from an
				// earlier load.
				decorativeEventLite.Nodes.Clear();
				decorativeEventLite.ContentsPath = DecorativeEventLite.GetCommonFolderPath("GameScreenIcon");
				decorativeEventLite.LoadExternalScenes();

				decorativeEventLite.RunAnimation("Idle", "GhostAnim");

				if (@event.IsMultiplierActive(TimeServer.GetTime()))
				{
					decorativeEventLite.RunAnimation("Mult", "MultVisible");
				}

				Update(0);
			}

			public override void Update(int count)
			{
				Root["LikeCounter"].Text = count.ToString();
			}

			/// <summary>
			/// The multiplier badge is re-run with the portrait or landscape animation for the new
			/// orientation, but only while the multiplier is active at the current server time.
			/// </summary>
			public override void OnOrientationChanged(bool isVertical)
			{
				base.OnOrientationChanged(isVertical);

				if (@event.IsMultiplierActive(TimeServer.GetTime()))
				{
					var decorativeEventLite = Root["DecorativeEventLite"];

					if (The.Application.IsPortraitOrientation)
					{
						decorativeEventLite.RunAnimation("MultPortrait", "MultVisible");
					}
					else
					{
						decorativeEventLite.RunAnimation("Mult", "MultVisible");
					}
				}
			}

			/// <summary>
			/// The icon shows only when SoIndex is -1, Tier is at most 2 and the event can spawn
			/// board items. For example, Tier 3 hides it whatever the other values are.
			/// </summary>
			public override bool ShouldBeShown(GameScreenPayload levelPayload)
			{
				return levelPayload.SoIndex == -1 && levelPayload.Tier <= 2 && @event.CanSpawnBoardItems();
			}
		}

		/// <summary>
		/// Wraps a score-bar widget: a score display driven by ScoreUpdater, an item icon, items
		/// flying along a spline, and show/hide animations. Each animated action returns a
		/// WaitPredicate that a coroutine can yield on.
		/// </summary>
		public class UIScoreBar
		{
			public ScoreUpdater ScoreUpdater { get; private set; }

			public int CurrentScore { get; private set; }

			private Widget root;

			public UIScoreBar(Widget scoreBar, ISprite flyItemIcon)
			{
				root = scoreBar;

				ScoreUpdater = new ScoreUpdater(root["Score"]);

				SetScore(0, true);
				SetFlyItemIcon(flyItemIcon);
			}

			public void SetFlyItemIcon(ISprite sprite)
			{
				root["ItemIcon"].Sprite = sprite;
			}

			/// <summary>
			/// Stores the score right away and passes -1 to ScoreUpdater when no duration is given.
			/// It returns a predicate that stays pending while the updater is still playing.
			/// </summary>
			public WaitPredicate SetScore(int score, bool instant = false, float? duration = default)
			{
				CurrentScore = score;

				ScoreUpdater.Set(score, instant, duration ?? -1);

				return Task.WaitWhile(() => ScoreUpdater.Playing);
			}

			/// <summary>
			/// Points the spline's homing component at target, spawns count items with the
			/// "ItemStoppedHere" marker, and reports the spawner's maximum delay for that count as
			/// spawnDuration. The returned predicate completes when the spawned items' animation
			/// finishes.
			/// </summary>
			public WaitPredicate FlyItems(Widget target, int count, out ItemSpawnerComponent.SpawnContext context, out float spawnDuration)
			{
				var spawner = root["SplineGroup1"].Components.Get<ItemSpawnerComponent>();
				var spline = root["SplineGroup1/Spline"].Components.GetOrAdd<SplineHomingComponent>();
				spline.Target = target;

				context = spawner.Spawn(count, "ItemStoppedHere");
				spawnDuration = spawner.DelayGenerator.GetMaxDelay(count);

				return context.WaitAnimationCompleted();
			}

			/// <summary>
			/// When instant is set, the "Shown" end-state animation runs instead of the "Show"
			/// transition; Hide uses "Hidden" and "Hide" the same way.
			/// </summary>
			public WaitPredicate Show(bool instant = false)
			{
				return Task.WaitForAnimation(root.RunAnimation(instant ? "Shown" : "Show"));
			}

			public WaitPredicate Hide(bool instant = false)
			{
				return Task.WaitForAnimation(root.RunAnimation(instant ? "Hidden" : "Hide"));
			}
		}

		/// <summary>
		/// Config for decorative events lite used by production
		/// </summary>
		class DefaultDecorativeEventLiteConfig : IDecorativeEventLiteConfig
		{
			/// <summary>
			/// Each access returns a new instance, and every property reads The.Config when it is
			/// called, so values follow config changes.
			/// </summary>
			public static IDecorativeEventLiteConfig Instance => new DefaultDecorativeEventLiteConfig();

			public virtual bool Enabled => The.Config.DecorativeEventLiteEnabled;

			public string EventName => The.Config.DecorativeEventLiteName;

			public UnlockRange UnlockRange => The.Config.DecorativeEventLiteUnlockRange;

			public bool MultiplierEnabled => The.Config.DecorativeEventLiteMultiplierEnabled;

			public UnlockRange MultiplierFreeUnlockRange => The.Config.DecorativeEventLiteMultiplierFreeUnlockRange;

			public UnlockRange MultiplierPaidUnlockRange => The.Config.DecorativeEventLiteMultiplierPaidUnlockRange;

			public int MultiplierPaidIncreaseTimerFor => The.Config.DecorativeEventLiteMultiplierPaidIncreaseTimerFor;

			public bool TrialMultiplierEnabled => The.Config.DecorativeEventLiteTrialMultiplierEnabled;

			public int TrialMultiplierActiveTime => The.Config.DecorativeEventLiteTrialMultiplierActiveTime;

			public int MultiplierValue => The.Config.DecorativeEventLiteMultiplierValue;

			public int[] Thresholds => The.Config.DecorativeEventLiteThresholds;

			public int[] AttentionSpots => The.Config.DecorativeEventLiteAttentionSpots;

			public int MinLevelsCompleted => The.Config.DecorativeEventLiteMinLevelsCompleted;

			public List<ChestBonusConfig> Rewards => The.Config.DecorativeEventLiteRewards;
		}

		public class DecorativeEventLiteStaticConfig
		{
			public string WelcomeTutorialMessage;
			public string UiTutorialMessage;
			public string FirstSpotTutorialMessage;
			public string FirstDecorationTutorialMessage;
			public string ResourceTutorialMessage;
			public string BoardTutorialMessage;
			public string BadgeOnMapTutorialMessage;
			public string TapOnRedecorateButtonTutorialMessage;
			public string NewRedecorationLimitTutorialMessage;
			public string EndlessRedecorationLimitTutorialMessage;
			public string RedecorateSelectSpotTutorialMessage;
			public string EnoughResToCompleteStageTutorialMessage;
			public string EnoughResToCompleteWholeEventTutorialMessage;
			public string ChoosingTutorialMessage;
			public string CloseDialogTutorialMessage;
			public string AttentionTutorialMessage;
			public string EventCompletedMessage;
			public string EventEndedMessage;
			public string SamSkin;
			public float MapScaleMin = 1;

			private static Dictionary<string, DecorativeEventLiteStaticConfig> configCache = new Dictionary<string, DecorativeEventLiteStaticConfig>();

			/// <summary>
			/// Returns null for a blank name, for an uninstalled bundle or for a missing config
			/// file. These misses are not cached, so a later call tries again. A loaded config is
			/// stored per event name, and later calls return it without touching the bundle.
			/// </summary>
			public static DecorativeEventLiteStaticConfig GetConfig(string eventName)
			{
				if (eventName.IsNullOrWhiteSpace())
				{
					return null;
				}

				// The lock covers both the lookup and the load, so two callers cannot load the
				// same event at once or change the dictionary at the same time.
				lock (configCache)
				{
					if (configCache.TryGetValue(eventName, out var config))
					{
						return config;
					}

					var bundle = DLCBundles.GetDecorativeEventLiteBundle(GetBundleName(eventName));
					if (!bundle.Installed)
					{
						return null;
					}
					// The bundle is attached before the file check and the load, which both go
					// through AssetBundle.Current.
					bundle.Attach();

					string configPath = GetConfigPath(eventName);
					if (!AssetBundle.Current.FileExists(configPath))
					{
						return null;
					}

					DecorativeEventLiteStaticConfig decorativeEventLiteConfig = null;
					using (var stream = AssetBundle.Current.OpenFile(configPath, System.IO.FileMode.Open))
					{
						decorativeEventLiteConfig = GenericConfigLoader<DecorativeEventLiteStaticConfig>.LoadFromStream(stream, configPath);
					}
					Logger.Debug($"Config for decorative lite event {eventName} is loaded and cached");
					configCache[eventName] = decorativeEventLiteConfig;

					return decorativeEventLiteConfig;
				}
			}

			private static string GetConfigPath(string eventName)
			{
				// For an event named Spring this yields
				// "Shell/Events/DecorativeEventsLite/Spring/DecorativeLite.config".
				return String.Format("Shell/Events/DecorativeEventsLite/{0}/DecorativeLite.config", eventName);
			}
		}
		;

		/// <summary>
		/// Config for decorative events lite used by tests only
		/// </summary>
		public class TestConfig : IDecorativeEventLiteConfig
		{
			/// <summary>
			/// Ranges are computed from non-local server time when the object is built. The event
			/// is unlocked from one day before to one day after. The free multiplier window runs 2
			/// to 4 hours ahead and the paid window 4 to 6 hours ahead.
			/// </summary>
			public UnlockRange UnlockRange { get; } = new UnlockRange
			{
				Begin = (TimeServer.GetTime(local: false)) - TimeSpan.FromDays(1),
				End = (TimeServer.GetTime(local: false)) + TimeSpan.FromDays(1),
			};

			public UnlockRange MultiplierFreeUnlockRange { get; } = new UnlockRange
			{
				Begin = (TimeServer.GetTime(local: false)) + TimeSpan.FromHours(2),
				End = (TimeServer.GetTime(local: false)) + TimeSpan.FromHours(4),
			};

			public UnlockRange MultiplierPaidUnlockRange { get; } = new UnlockRange
			{
				Begin = (TimeServer.GetTime(local: false)) + TimeSpan.FromHours(4),
				End = (TimeServer.GetTime(local: false)) + TimeSpan.FromHours(6),
			};

			[YuzuOptional]
			public string EventName { get; set; }
			public bool MultiplierEnabled => true;
			/// <summary>
			/// Is true unless forceTrialMultiplier holds a value, in which case that value is used.
			/// </summary>
			public bool TrialMultiplierEnabled => forceTrialMultiplier == null ? true : forceTrialMultiplier.Value;
			/// <summary>
			/// Two hours, that is 7200 seconds.
			/// </summary>
			public int TrialMultiplierActiveTime => (int)TimeSpan.FromHours(2).TotalSeconds;
			public int EventStartResourcesAmount => 0;
			public bool Enabled => The.Config.DecorativeEventLiteEnabled;
			public int MinLevelsCompleted => 25;

			/// <summary>
			/// Builds a new list on each access, holding a single shovel reward of exactly one.
			/// </summary>
			public List<ChestBonusConfig> Rewards =>
				new List<ChestBonusConfig>
				{
					new ChestBonusConfig { MaxAmount = 1, MinAmount = 1, Type = ChestBonusType.Shovel },
				};

			public int HoursUntilEndNotification => 5;

			/// <summary>
			/// Twenty entries: the run 10 to 100 in steps of 10, repeated twice.
			/// </summary>
			[YuzuOptional]
			public virtual int[] Thresholds { get; set; } = new int[]
			{
				10, 20, 30, 40, 50, 60, 70, 80, 90, 100, 10, 20, 30, 40, 50, 60, 70, 80, 90, 100,
			};

			public int[] AttentionSpots { get; set; } = new int[] { 3, 10, 20 };

			/// <summary>
			/// Twenty-four hours, that is 86400 seconds.
			/// </summary>
			public int MultiplierPaidIncreaseTimerFor => (int)TimeSpan.FromHours(24).TotalSeconds;
			public int MultiplierValue => 2;
		}

		class ValidDecorativeEventLiteSpotValidationResult : IDecorativeEventLiteSpotValidationResult
		{
			public bool IsValid => true;
			public string Message => null;
		}

		class DuplicateSpotButtonResult : IDecorativeEventLiteSpotValidationResult
		{
			private string message;
			public bool IsValid => false;
			public string Message => message;

			public DuplicateSpotButtonResult(int spotId)
			{
				message = $"Duplicate spot button detected {spotId}";
			}
		}

		class SpotCountConfigMissmatchResult : IDecorativeEventLiteSpotValidationResult
		{
			private string message;
			public bool IsValid => false;
			public string Message => message;

			public SpotCountConfigMissmatchResult(int spotsCount, int thresholdsCount)
			{
				message = $"Spots in scene {spotsCount}, spots in config {thresholdsCount}";
			}
		}

		/// <summary>
		/// CheckAndFillSpotsWidgets must run first, because CheckSpots compares against the ids it
		/// collects. The collected ids stay in the instance, so each validation pass needs a new
		/// validator.
		/// </summary>
		class DecorativeEventLiteSpotValidator
		{
			private List<int> spotIds = new List<int>();

			public DecorativeEventLiteSpotValidator() { }

			public IDecorativeEventLiteSpotValidationResult CheckAndFillSpotsWidgets(Widget spotContainer)
			{
				foreach (var node in spotContainer.Nodes)
				{
					// Only children whose Id starts with "Button" count as spot buttons.
					if (node.Id.StartsWith( "Button"))
					{
						// Takes the part after the first underscore: "Button_12" gives 12. An Id
						// without an underscore or without a number after it makes this line
						// throw.
						var nodeSpotId = Int32.Parse(node.Id.Split('_')[1]);

						if (spotIds.Contains(nodeSpotId))
						{
							// Stops at the first repeated id, so only the first duplicate is
							// reported.
							return new DuplicateSpotButtonResult(nodeSpotId);
						}
						else
						{
							spotIds.Add(nodeSpotId);
						}
					}
				}

				return new ValidDecorativeEventLiteSpotValidationResult();
			}

			/// <summary>
			/// Only the counts are compared. For example, 18 buttons against 20 thresholds gives
			/// "Spots in scene 18, spots in config 20".
			/// </summary>
			public IDecorativeEventLiteSpotValidationResult CheckSpots(int[] spotsToCheck)
			{
				if (spotIds.Count != spotsToCheck.Length)
				{
					return new SpotCountConfigMissmatchResult(spotIds.Count, spotsToCheck.Length);
				}

				return new ValidDecorativeEventLiteSpotValidationResult();
			}
		}

		public partial class DecorativeEventLiteDialog : AsyncDialog
		{
			public DecorativeEventLite Event { get; protected set; }
			public DecorativeEventLiteProgress Progress { get; protected set; }
			public CompletedDecorativeEventLiteProgress CompletedProgress { get; protected set; }

			protected Spot selectedSpot;
			public Spot SelectedSpot => selectedSpot;
			protected string music;

			protected IMapInternals map;
			protected Widget cameraTarget;
			protected Camera camera;
			protected UI ui;

			LockingFrame lockingFrame;

			Vector2 lastCameraPos;
			float lastCameraScale;

			protected DecorativeEventLiteDialogTutorialFlow tutorialFlow;

			public Widget SpotButtonsContainer;
			public Widget SpotsContainer;
			public List<Spot> Spots = new List<Spot>();

			public event Action<bool> Closed;

			public virtual Dictionary<int, int> SpotsProgress => Progress.SpotsProgress;

			/// <summary>
			/// Is false while no tutorial flow has been created.
			/// </summary>
			public bool IsRunningTutorial => tutorialFlow?.IsRunningTutorial ?? false;

			public SpotPurchasedDelegate SpotPurchased;

			/// <summary>
			/// Debug action: replaces every spot's value with Mathf.RandomInt(0, 2), using the
			/// completed archive when this is a completed-event dialog. It then saves the
			/// application data and rebuilds the spots.
			/// </summary>
			private void RandomizeEventSpotsAndReload()
			{
				var progress = this is CompletedDecorativeEventLiteDialog
					? CompletedProgress.SpotsProgress
					: Progress.SpotsProgress;
				foreach (var spotProgress in progress)
				{
					progress[spotProgress.Key] = Mathf.RandomInt(0, 2);
				}
				The.ApplicationData.Save();
				SetupSpots();
			}

			public override void FillDebugMenuItems(RainbowDash.Menu menu)
			{
				menu.Section("Main").Item("Randomize event spots", () => RandomizeEventSpotsAndReload());
				base.FillDebugMenuItems(menu);
			}

			/// <summary>
			/// Opens the completed-event variant of the dialog and subscribes onClose before
			/// loading, so the callback also covers closes during initialization.
			/// </summary>
			public static IEnumerator<object> Show(Widget parentRoot, CompletedDecorativeEventLiteProgress progress, DecorativeEventLite @event, Action<bool> onClose = null)
			{
				var dialog = new CompletedDecorativeEventLiteDialog(progress, parentRoot, @event);
				dialog.Closed += onClose;
				yield return dialog.StartLoadingAndShadeShowTask();
			}

			public bool AllowSpotSelection = true;

			/// <summary>
			/// Builds the dialog over the player's current progress and the map. The dialog is only
			/// handed out through dialogTaskResult after loading and the show animation have
			/// finished.
			/// </summary>
			public static IEnumerator<object> Show(IMapInternals map, DecorativeEventLite @event, TaskResult<DecorativeEventLiteDialog> dialogTaskResult, Action<bool> onClose = null)
			{
				var dialog = new DecorativeEventLiteDialog(The.Progress.DecorativeEventLiteData.CurrentProgress, @event, null, map);
				dialog.Closed += onClose;
				yield return dialog.StartLoadingAndShadeShowTask();

				if (dialogTaskResult != null)
				{
					dialogTaskResult.Value = dialog;
				}
			}

			protected DecorativeEventLiteDialog(string scenePath) : base(scenePath, "Show", Layer.Dialog)
			{
			}

			/// <summary>
			/// The scene path is chosen from the progress through GetEventDialogPath.
			/// </summary>
			DecorativeEventLiteDialog(DecorativeEventLiteProgress progress, DecorativeEventLite @event, Widget dialogRoot = null, IMapInternals map = null) : base(GetEventDialogPath(progress), "Show", Layer.Dialog)
			{
				this.map = map;
				Progress = progress;
				Event = @event;
			}

			protected override IEnumerator<object> InitializeTask()
			{
				Root.Components.Remove<OrientationComponent>();

				// The camera works on Root["Main"], with a minimum scale taken from this
				// progress's event name.
				camera = new Camera(Root, Root["Main"], Event.GetMapScaleMin(Progress.EventName));

				Progress.EventDialogSeen = true;
				music = The.SoundManager.StopMusic();

				TutorialType.DecorativeEventLiteCityMapBadge.SetAsShown();

				// Runs only in the development environment. A duplicate button or a mismatch
				// between the button count and the threshold count shows an alert and then closes
				// the dialog. yield break ends initialization before the UI and controls exist.
				if (Toolbox.GetExecutionEnvironment() == ExecutionEnvironment.Development)
				{
					var spotValidator = new DecorativeEventLiteSpotValidator();
					var validationResult = spotValidator.CheckAndFillSpotsWidgets(Root["SpotButtons"]);

					if (!validationResult.IsValid)
					{
						Root.Tasks.Add(ShowMessageAndCloseDialogTask(validationResult.Message));
						yield break;
					}

					validationResult = spotValidator.CheckSpots(Event.GetThresholds(Event.config));

					if (!validationResult.IsValid)
					{
						Root.Tasks.Add(ShowMessageAndCloseDialogTask(validationResult.Message));
						yield break;
					}
				}
				// The map is hidden only when the dialog's show animation reaches its "Shown"
				// marker, and it is skipped when no map was given.
				Root.DefaultAnimation.Markers["Shown"].CustomAction += (() =>
					{
						map?.HideMap();
					}) ;

				// Is true only while neither the welcome tutorial nor the main tutorial has been
				// shown.
				var hideAttention = !TutorialType.DecorativeEventLiteWelcome.IsShown() && !TutorialType.DecorativeEventLiteMainTutorial.IsShown();
				ui = new UI(this, UI.UIType.Full, hideAttention);
				ui.IsRedecorationAllowed += IsRedecorationAllowed;

				SetupControls();

				tutorialFlow = new DecorativeEventLiteDialogTutorialFlow(this, camera, ui, false);

				// If spot progress already counts as complete but the event is not marked
				// completed, the completion task is scheduled.
				if (Event.IsCompletedBySpotProgress(Progress) && !Event.IsCompleted())
				{
					Root.Tasks.Add(CompleteEventTask);
				}

				Root.Tasks.Add(HandleEndOfTimerTask());
			}

			IEnumerator<object> ShowMessageAndCloseDialogTask(string message)
			{
				var alertDialog = new AlertDialog(message, Layer.Alert);
				yield return alertDialog.WaitTillClosed();
				Close();
			}

			/// <summary>
			/// Waits in order for the event to become inactive, then for any running tutorial to
			/// finish, then for no infographics dialog to be visible, and only then closes. This
			/// way the dialog never closes under a tutorial or an infographic.
			/// </summary>
			IEnumerator<object> HandleEndOfTimerTask()
			{
				yield return Task.WaitWhile(() => Event.IsActive());
				yield return Task.WaitWhile(() => tutorialFlow?.IsRunningTutorial ?? false);
				yield return Task.WaitWhile(() => Dialog.VisibleDialogs.Any(d => d is DecorativeEventLiteInfographicsDialog));
				Close();
			}

			/// <summary>
			/// Redecoration is allowed only when no spot is selected and no spot button's default
			/// animation is still running.
			/// </summary>
			protected bool IsRedecorationAllowed()
			{
				if (selectedSpot == null)
				{
					return Spots.All(spot => !spot.Button.DefaultAnimation.IsRunning);
				}
				else
				{
					return false;
				}
			}

			/// <summary>
			/// Always reports the back press as handled. The dialog closes only when the UI allows
			/// closing.
			/// </summary>
			protected override bool HandleAndroidBackButton()
			{
				if (ui.IsClosingAllowed)
				{
					Close();
				}
				return true;
			}

			/// <summary>
			/// SetupSpots must come before SetupSpotsButtons, because that step indexes into Spots.
			/// </summary>
			protected virtual void SetupControls()
			{
				cameraTarget = Root["Camera"];

				SpotButtonsContainer = Root["Main/SpotButtons"];
				SpotsContainer = Root["Main/Spots"];

				SpotsContainer.TryRunAnimation("Idle");

				SetupSpots();
				SetupSpotsButtons();
				SetupChoiceButtons();
			}

			/// <summary>
			/// Reveals only the button of the current spot. Once the index reaches the spot count,
			/// because every spot is done, no button is shown.
			/// </summary>
			private void SetupSpotsButtons()
			{
				var spotIndex = Event.GetCurrentSpotIndex(Progress);
				if (spotIndex < Spots.Count)
				{
					var spot = Spots[spotIndex];
					spot.Button.Visible = true;
					spot.Button.RunAnimation("Shown");
				}
			}

			private void StopEnoughResourcesAnimationOnSpots()
			{
				foreach (var spot in Spots)
				{
					spot.StopEnoughResourcesAnimation();
				}
			}

			/// <summary>
			/// Because of short-circuiting, resources are only spent when the balance covers the
			/// cost. For example, a balance of 30 against a cost of 50 fails without spending
			/// anything. On failure the UI is shown again and the selection is cleared.
			/// </summary>
			private bool TryPurchase()
			{
				var balance = Event.GetCurrentBalance(Progress);
				var cost = selectedSpot.GetCost(Event, Progress);

				if (balance < cost || !Event.TrySpendResources(Progress, cost))
				{
					Root.Tasks.Add(ui.Show(true));
					TryDeselectSpot();

					return false;
				}

				return true;
			}

			/// <summary>
			/// Retrieves spot progress we need to change.
			/// Depending on progress type, we change current events spots progress manually,
			/// or we open a completed event progress archive and change it there.
			/// </summary>
			protected virtual Dictionary<int, int> GetSelectedSpotProgress()
			{
				return SpotsProgress;
			}

			/// <summary>
			/// Saves spot type.
			/// </summary>
			private void SaveSpotType()
			{
				selectedSpot.ApplyChanges();
				Progress.SpotsProgress[selectedSpot.Num] = selectedSpot.Type;
			}

			/// <summary>
			/// Returns early once every spot is done, so Spots is never indexed past its end.
			/// Otherwise it turns the current spot's ready animation on when the balance covers the
			/// cost, and off when it does not.
			/// </summary>
			private void RunEnoughResourcesAnimationOnSpots()
			{
				var balance = Event.GetCurrentBalance(Progress);

				var spotIndex = Event.GetCurrentSpotIndex(Progress);

				if (spotIndex >= Event.GetSpotCount(Progress))
				{
					return;
				}

				var spot = Spots[spotIndex];
				if (balance < spot.GetCost(Event, Progress))
				{
					spot.StopEnoughResourcesAnimation();
				}
				else
				{
					spot.RunEnoughResourcesAnimation();
				}
			}

			/// <summary>
			/// Closes the choosing tutorial, hides the choice buttons and restores spot click
			/// animations before the purchase, so these happen even when the purchase fails. Only
			/// after a successful purchase are the spot type saved, blinking stopped and the tagged
			/// cascade task started. The welcome tutorial is then marked shown, the decorated total
			/// is raised, data is saved and a "spent" tracking event is fired.
			/// </summary>
			private void ApplyChanges()
			{
				if (tutorialFlow != null)
				{
					tutorialFlow.TryCloseChoosingTutorial();
				}
				Root.Tasks.Add(ui.HideChoiceButtons);
				EnableSpotClickAnimations();

				if (!TryPurchase())
				{
					return;
				}
				SaveSpotType();
				selectedSpot.HideBlinking();

				Root.Tasks.Add(PurchaseCascadeTask, purchaseCascadeTaskTag);

				TutorialType.DecorativeEventLiteWelcome.SetAsShown();

				The.Progress.DecorativeEventLiteData.TotalDecoratedSpots++;
				The.ApplicationData.Save();

				var city = The.Progress.GetCurrentCity();
				DataTracking.FireEvent(
					"meta",
					"decorative_event_lite",
					"",
					"spent",
					0,
					new DataTracking.StandardStats(),
					new DataTracking.LocationStats(city),
					new DataTracking.UserStats(),
					new DataTracking.BalanceStats(city),
					new DataTracking.FlagStats(),
					new DataTracking.ABTestStats(),
					new DataTracking.EventStats(The.EventManager.DecorativeEventLite)
				);
			}

			/// <summary>
			/// Drag is reset and locked and the ready animations are stopped before the camera
			/// travels, with a half-second pause first. Once the camera arrives, the animations are
			/// recomputed for the new state and drag is unlocked.
			/// </summary>
			public IEnumerator<object> MoveToSpot(int spotIndex)
			{
				ResetDragging();
				LockDragging();

				StopEnoughResourcesAnimationOnSpots();

				yield return 0.5f;

				yield return TraverseScreenTask(spotIndex);

				RunEnoughResourcesAnimationOnSpots();

				UnlockDragging();
			}
		}
	}
}
