/*
 * Runs the island map's interactive session as a coroutine: an intro sequence plays once, then a
 * loop drains two queues, gameplay events such as offers, event starts and endings, and lives, and
 * UI events such as taps, clicks and drags, running the matching dialog, animation or controller
 * before checking again. When neither queue yields an event, the loop runs idle tutorials,
 * dispatches delayed triggers and yields null. Idle tutorials are tried in a fixed order and stop
 * at the first one that sets a shared TaskResult flag. Three tutorials leave their tutor open and
 * store its cleanup in one of two continuation fields. While either field is set, gameplay events
 * stay queued and no new idle tutorial starts, until the continuation is run by the player's next
 * matching action or by the tutor's release callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland.IslandMap.Interface;
using Match.BuildYourIsland.IslandMap.Interface.BottomHud;
using Match.BuildYourIsland.IslandMap.Interface.Badges;
using Match.BuildYourIsland.IslandMap.Interface.Options;
using Match.BuildYourIsland.IslandMap.Interface.PearlCounter;
using Match.BuildYourIsland.IslandMap.Interface.ProgressBar;
using Match.BuildYourIsland.IslandMap.Interface.SidePanel;
using Match.BuildYourIsland.IslandMap.Interface.TicketCounter;
using Match.BuildYourIsland.MonumentStatueIAP;
using Match.BuildYourIsland.TicketMania;
using Match.Narrative;
using Match.RewardDialogs.New;
using Match.Tutorial;
using TravelMatch;
using TravelMatch.Types.Sam;
namespace Match.BuildYourIsland.IslandMap;
/// <summary>
/// Every method reads the dialog's UI, event queues, economy manager and event state through map,
/// so an instance has no state of its own beyond the two continuation fields.
/// </summary>
public class UiController
{
	private IslandMapDialog map;

	/// <summary>
	/// Holds the cleanup iterator created by CommonSidePanelTutorial, which closes the tutor and
	/// releases the layer push and the input restriction. It is consumed and cleared in
	/// OpenAndRunSidePanel, or run by the tutor's release callback as a world task that clears the
	/// field when it finishes.
	/// </summary>
	private IEnumerator<object> sidePanelTutorContinuation;

	/// <summary>
	/// Holds the cleanup iterator from TapAndHoldTutorial or SkinOffersIntroductionTutorial, which
	/// keeps a dragging lock and an input restriction alive until it runs. The SpotLongTapDetected
	/// branch consumes it only when the tap-and-hold did not open a menu; otherwise the release
	/// callback runs it.
	/// </summary>
	private IEnumerator<object> spotTapAndholdContinuation;

	private UserInterface ui => map.UI;

	/// <summary>
	/// True while either continuation is pending. Run uses it to leave gameplay events queued, and
	/// RunIdleTutorials uses it to avoid starting a second tutorial over one that is still open.
	/// </summary>
	private bool HasTutorialContinuation
	{
		get
		{
			if (sidePanelTutorContinuation == null)
			{
				return spotTapAndholdContinuation != null;
			}
			return true;
		}
	}

	public UiController(IslandMapDialog map)
	{
		this.map = map;
	}

	/// <summary>
	/// Plays Intro, then loops. The loop ends on a TicketMania CTA click, a passport transit, a
	/// globe click or a back press. Each pass may handle one gameplay event and then one UI event.
	/// </summary>
	public IEnumerator<object> Run()
	{
		yield return Intro();
		while (true)
		{
			// Checked at the top of every pass, so a CTA click ends the loop before any further
			// queued event is handled. Both flags are set before breaking, so they are in place
			// when Run finishes.
			if (map.IsTicketManiaCTAClicked)
			{
				TicketMania.Popup.SuppressedByCTA = true;
				map.Event.TicketMania.NeedFlyToCurrentCity = true;
				break;
			}
			bool hasEvent = false;
			// While a tutorial continuation is pending, gameplay events wait in the queue instead
			// of opening promos or animations while the tutorial's input restriction is active.
			if (!HasTutorialContinuation && map.GameplayEventQueue.TryDequeue(out BasicEvent gameplayEvent))
			{
				hasEvent = true;
				switch (gameplayEvent)
				{
				case TicketManiaBegan:
					ui.Badges.TicketManiaBadge.SetShown(true);
					break;
				// The badge is refreshed rather than hidden. The ending message, if due, plays
				// before the golden offer check, so the two dialogs never overlap.
				case TicketManiaEnded:
					ui.Badges.TicketManiaBadge.RefreshShown();
					if (map.Event.TicketMania.ShouldShowEndingMessage())
					{
						yield return map.Event.TicketMania.ShowEventEndingMessage();
					}
					yield return TryShowGoldenOffer();
					break;
				case StarterPackBegan:
					ui.Badges.StarterPackBadge.SetShown(true);
					yield return CommonFunctional.OpenStarterPackPromoDialog(map);
					break;
				case StarterPackEnded:
					ui.Badges.StarterPackBadge.SetShown(false);
					break;
				case SpecialOfferBegan:
					ui.Badges.SpecialOfferBadge.SetShown(true);
					yield return CommonFunctional.OpenSpecialOfferPromoDialog(map);
					break;
				case SpecialOfferEnded:
					ui.Badges.SpecialOfferBadge.SetShown(false);
					break;
				case MonumentStatueIAPBegan monumentStatueIAPBegan:
					// Picks the badge whose @event equals the event's value. First throws if no
					// badge matches, so every MonumentStatueIAP begin or end event needs a
					// matching badge.
					ui.Badges.BadgeManager.Badges.OfType<MonumentStatueIAPBadge>().First((MonumentStatueIAPBadge b) => b.@event == monumentStatueIAPBegan.Value).SetShown(true);
					break;
				case MonumentStatueIAPEnded monumentStatueIAPEnded:
					ui.Badges.BadgeManager.Badges.OfType<MonumentStatueIAPBadge>().First((MonumentStatueIAPBadge b) => b.@event == monumentStatueIAPEnded.Value).SetShown(false);
					break;
				case SeasonalSpecialOfferBegan:
					ui.Badges.SeasonalSpecialOfferBadge.SetShown(true);
					break;
				case SeasonalSpecialOfferEnded:
					ui.Badges.SeasonalSpecialOfferBadge.SetShown(false);
					break;
				case ExtraLivesApply extraLivesApply:
					// The attraction animation plays only when the extra-lives value reports a
					// first apply request. It runs inside a LockingFrame scope that is disposed
					// once the animation task completes.
					if (extraLivesApply.Value.HasFirstApplyRequest())
					{
						using (new LockingFrame("Run"))
						{
							yield return ui.BottomHud.Lives.ShowExtraLivesAttractionAnimationTask(extraLivesApply.Value);
						}
					}
					break;
				case LifeLifterApply:
					// Runs only when progress requests the purchase animation. Application data is
					// saved after the animation, not before it.
					if (The.Progress.LifeLifterPurchaseAnimationRequested)
					{
						yield return map.UI.BottomHud.Lives.ShowLifeLifterPurchaseAnimationTask();
						The.ApplicationData.Save();
					}
					break;
				case GoldenOfferPurchased:
					yield return CommonFunctional.HandleGoldenOfferPurchase(map);
					break;
				default:
					// Any gameplay event type without a case here throws and ends Run, so each new
					// gameplay event type needs its own case.
					throw new Exception($"Unhandled gameplay event {gameplayEvent}");
				}
			}
			// UI events are dequeued in the same pass even when a gameplay event was just handled,
			// so both queues advance together.
			if (ui.EventQueue.TryDequeue(out BasicEvent uiEvent))
			{
				hasEvent = true;
				switch (uiEvent)
				{
				case MessageClicked:
				{
					ui.BottomHud.Message.StopHighlight();
					Task waitingTask = null;
					// Two callbacks may set waitingTask to a gift-alert tip, and the last callback
					// resets the ticket and pearl counters instantly. For example, collected
					// resources with Total 12 and Gold 10 give a nonzero difference and show a
					// tip, while Total 10 and Gold 10 show none. A non-default resource building
					// type also shows the current city's alert.
					Inbox inbox = new Inbox(null, delegate(ResourceBuildingType resourceType)
					{
						if (resourceType != default(ResourceBuildingType))
						{
							City currentCity = The.Progress.GetCurrentCity();
							waitingTask = PopupTip.Show(currentCity.GetGiftAlertMessage());
						}
					}, null, null, delegate(City city, Resources resources)
					{
						if (resources.Total - resources.Gold != 0)
						{
							waitingTask = PopupTip.Show(city.GetGiftAlertMessage());
						}
					}, delegate
					{
						ui.TicketCounter.Set(map.EconomyManager.Tickets, instant: true);
						ui.PearlCounter.Set(map.EconomyManager.Pearls, instant: true);
					});
					yield return inbox.WaitForDisappear();
					// Only the most recently assigned tip is awaited, and only after the inbox has
					// fully disappeared.
					if (waitingTask != null)
					{
						yield return waitingTask.WaitTask();
					}
					break;
				}
				case PassportClicked:
					// Without passport availability an alert is shown and the loop continues.
					// Otherwise the transit runs and yield break ends Run.
					if (!Toolbox.IsPassportAvailable())
					{
						yield return new AlertDialog("[6491]An Internet connection is required to use Passport. Please try again later.", Layer.Alert).WaitForDisappear();
						break;
					}
					yield return IslandMapDialog.TransitToPassportTask(map);
					yield break;
				case ShopClicked:
					yield return CommonFunctional.OpenShopDialog(map, ShopPages.None);
					break;
				case LivesClicked:
					yield return ui.BottomHud.Lives.ProcessLivesComponentClickFlow();
					break;
				case OptionsClicked:
					yield return ui.OptionsButton.ProcessOptionsButtonClicked();
					break;
				// Both globe and back end Run with no cleanup here.
				case GlobeClicked:
				case BackButtonPressed:
					yield break;
				case RunCheatScenarioPressed:
				{
					// The test scenario runs only if its asset path is valid; otherwise an error
					// is logged and the loop continues.
					ScenarioManager.ScenarioAssetLoader scenarioLoader2 = ScenarioManager.GetScenarioLoader("test_scenario");
					if (scenarioLoader2.CheckPathValid())
					{
						// The out result is read only after the load wait has been yielded, when
						// its Asset is available.
						yield return scenarioLoader2.LoadAsync(out var result);
						yield return map.RunScenario(result.Asset);
						break;
					}
					Logger.Error("'test_scenario' not found in scenario list");
					break;
				}
				case RunCheatDialogScenarioPressed:
				{
					ScenarioManager.ScenarioAssetLoader scenarioLoader = ScenarioManager.GetScenarioLoader("dialog_scenario");
					if (scenarioLoader.CheckPathValid())
					{
						yield return scenarioLoader.LoadAsync(out var result2);
						// Unlike the test scenario, the dialog scenario asset goes to
						// EventSystem.MakeContext instead of map.RunScenario.
						yield return map.EventSystem.MakeContext(result2.Asset);
						break;
					}
					Logger.Error("'dialog_scenario' not found in scenario list");
					break;
				}
				case OpenSidePanelClicked:
					yield return PrepareSidePanel();
					yield return OpenAndRunSidePanel();
					break;
				// Invalid drags are logged and ignored. A valid drag prepares the panel first, so
				// its content is ready while the open gesture is still being tracked.
				case DragStarted dragStarted:
				{
					if (!dragStarted.IsValid())
					{
						Logger.Warn($"Drop invalid {dragStarted} event");
						break;
					}
					yield return PrepareSidePanel();
					// ProcessOpenDragTask writes whether the drag opened the panel. If it did not,
					// the panel stays prepared but no side panel controller runs.
					TaskResult<bool> wasOpened = new TaskResult<bool>();
					yield return map.UI.SidePanel.OpenCloseAni.ProcessOpenDragTask(wasOpened);
					if (wasOpened.Value)
					{
						yield return OpenAndRunSidePanel();
					}
					break;
				}
				case RewardClicked:
				{
					EconomyManager.ThresholdModel currentThreshold = map.EconomyManager.GetCurrentThreshold(map.Model);
					RewardInfo rewardInfo = new RewardInfo(currentThreshold.Rewards);
					// The title names the next level. For example, a current threshold Level of 3
					// reads "Reach level 4".
					rewardInfo.Title = "[26866]Reach level {0} to get rewards".Localize(currentThreshold.Level + 1);
					yield return rewardInfo.WaitForDisappear();
					break;
				}
				case InfographicsClicked:
				{
					InfographicsDialog dialog = new InfographicsDialog(map.Event);
					// The dialog finishes loading before the UI is hidden, so the HUD stays
					// visible while loading. After the dialog closes, queued UI events are
					// discarded and the default state is restored.
					yield return dialog.WaitTillLoaded();
					yield return ui.HideAll();
					dialog.Show();
					yield return dialog.WaitForDisappear();
					map.UI.EventQueue.Clear();
					yield return CommonFunctional.ShowDefaultState(map);
					break;
				}
				case PearlCounterClicked:
					yield return CommonFunctional.OpenShopDialog(map, ShopPages.Pearls);
					break;
				case TicketsClicked:
				case ExchangeBadgeClicked:
					yield return CommonFunctional.OpenShopDialog(map, ShopPages.Tickets);
					break;
				case MonumentsSeparateBadgeClicked:
				{
					// The HideAll wait predicate is passed into ProcessMonumentSequence instead of
					// being yielded here.
					Lime.WaitPredicate wait = ui.HideAll();
					yield return CommonFunctional.ProcessMonumentSequence(map, MonumentDialogResult.Summary, null, wait);
					break;
				}
				case TicketManiaBadgeClicked:
					yield return CommonFunctional.OpenTicketManiaPromoDialog(map);
					break;
				case StarterPackBadgeClicked:
					yield return CommonFunctional.OpenStarterPackPromoDialog(map);
					// continue skips the RunIdleTutorials call and the idle block and starts the
					// next pass at once. The same applies to the special offer and the two badge
					// dialogs below.
					continue;
				case SpecialOfferBadgeClicked:
					yield return CommonFunctional.OpenSpecialOfferPromoDialog(map);
					continue;
				case MonumentStatueIAPBadgeClicked monumentStatueIAPBadgeClicked:
				{
					Match.BuildYourIsland.MonumentStatueIAP.MonumentStatueIAP statueIAP = monumentStatueIAPBadgeClicked.Value;
					MonumentStatueIAPDialog dialog = new MonumentStatueIAPDialog(statueIAP);
					yield return ui.HideAll();
					yield return dialog.WaitForDisappear();
					if (dialog.IsPurchased)
					{
						// Only a purchase records the statue's unique id in
						// IntroducedNewMonuments.
						map.Event.Progress.IntroducedNewMonuments.Add(statueIAP.StatueModel.UniqueId);
					}
					yield return CommonFunctional.ShowDefaultState(map);
					continue;
				}
				case SeasonalSpecialOfferBadgeClicked:
				{
					// Both island preview callbacks are empty, so the dialog's preview hooks do
					// nothing on this screen.
					SeasonalSpecialOfferDialog dialog = new SeasonalSpecialOfferDialog(map.Event.SeasonalSpecialOffer, true)
					{
						IslandPreviewTransit = delegate
						{
						},
						IslandPreviewExit = delegate
						{
						}
					};
					yield return ui.HideAll();
					yield return dialog.WaitForDisappear();
					if (dialog.IsPurchased)
					{
						// After a purchase, the what's-new flow runs before the seasonal offer is
						// applied, matching the order used in Intro.
						yield return new WhatsNewController(map).Run();
						yield return CommonFunctional.TryApplySeasonalSpecialOffer(map);
					}
					yield return CommonFunctional.ShowDefaultState(map);
					continue;
				}
				case SpotTapDetected spotTapDetected:
					// A single tap on a spot does nothing here except raise a SpotTapTrigger in
					// the event system.
					yield return map.EventSystem.RaiseTrigger(new SpotTapTrigger
					{
						Spot = spotTapDetected.Value
					});
					break;
				case SpotLongTapDetected spotLongTapDetected:
				{
					Spot spot = spotLongTapDetected.Value;
					TaskResult<bool> wasOpened = new TaskResult<bool>();
					// Dragging is locked only while the tap-and-hold flow runs; the lock is
					// released before the bounce and reskin.
					using (map.LockDragging())
					{
						yield return CommonFunctional.ProcessTapAndHold(map, spot, wasOpened);
					}
					// When no menu was opened, any pending tap-and-hold tutorial cleanup runs
					// first, then the tutorial is marked shown, the spot bounces and the reskin
					// flow runs. When a menu was opened, only a small bounce plays.
					if (!wasOpened.Value)
					{
						if (spotTapAndholdContinuation != null)
						{
							// The field is cleared before the iterator runs, so if the tutor's
							// release callback fires it finds null and does not add the same
							// iterator as a second world task.
							IEnumerator<object> enumerator = spotTapAndholdContinuation;
							spotTapAndholdContinuation = null;
							yield return enumerator;
						}
						// Doing a tap-and-hold marks the tutorial as shown even if it was never
						// displayed, so TapAndHoldTutorial will not start afterwards.
						TutorialTypeExtensions.SetAsShown(TutorialType.BuildYourIslandTapAndHold);
						spot.BounceAni.Run();
						yield return CommonFunctional.ReskinSpot(map, spot);
						yield return CommonFunctional.ShowDefaultState(map);
					}
					else
					{
						spot.BounceAni.RunSmall();
					}
					break;
				}
				case MonumentTapDetected monumentTapDetected:
				{
					Monument monument = monumentTapDetected.Value;
					// Monuments without a current skin ignore single taps.
					if (monument.CurrentSkin != null)
					{
						yield return CommonFunctional.ProcessMonumentSequence(map, MonumentDialogResult.Info, monument, ui.HideAll());
					}
					break;
				}
				case MonumentLongTapDetected monumentLongTapDetected:
				{
					Monument monument = monumentLongTapDetected.Value;
					TaskResult<bool> wasOpened = new TaskResult<bool>();
					using (map.LockDragging())
					{
						yield return CommonFunctional.ProcessTapAndHold(map, monument, wasOpened);
					}
					if (!wasOpened.Value)
					{
						monument.BounceAni.Run();
						yield return CommonFunctional.ReskinMonument(map, monument);
						yield return CommonFunctional.ShowDefaultState(map);
					}
					else
					{
						monument.BounceAni.RunSmall();
					}
					break;
				}
				case ClickOutsideSpot clickOutsideSpot:
					// Shows the notify text at the click position, which the event carries, in the
					// camera's transform space.
					ui.NotifyText.ShowAni.Run(map.Camera.TransformSpaceWidget, clickOutsideSpot.Value);
					break;
				case ReleaseClickOnMap:
					map.RefreshBuildReady();
					break;
				default:
					// Unknown UI events are passed to HandleUnknownEvent together with this
					// controller instead of throwing, unlike unknown gameplay events.
					EventQueue.HandleUnknownEvent(uiEvent, this);
					break;
				}
				// Idle tutorials get a chance after every UI event except the branches that
				// continue.
				yield return RunIdleTutorials();
			}
			// Only a pass with no event from either queue dispatches delayed triggers and yields
			// null, so a busy queue is drained without waiting between events.
			if (!hasEvent)
			{
				yield return RunIdleTutorials();
				yield return map.EventSystem.DispatchDelayedTriggers();
				yield return null;
			}
		}
	}

	/// <summary>
	/// Readies the side panel's content before it opens; it does not open the panel. After the
	/// first-area tutorial it selects the area page to show. Before that tutorial it shows the area
	/// list with the current area presented as locked.
	/// </summary>
	private IEnumerator<object> PrepareSidePanel()
	{
		if (TutorialTypeExtensions.IsShown(TutorialType.BuildYourIslandFirstArea))
		{
			Area area = null;
			Spot targetSpot = null;
			// While the new-skin tutorial is pending, the panel targets the same spot that
			// NewSkinTutorial found, so the panel lands on the skin the tutorial pointed at.
			if (!TutorialTypeExtensions.IsShown(TutorialType.BuildYourIslandNewSkin))
			{
				targetSpot = GetSpotForNewSkinTutorial();
				if (targetSpot != null)
				{
					area = targetSpot.Area;
				}
			}
			// If no tutorial spot is found, the area closest to the current view is used.
			if (area == null)
			{
				area = map.GetClosestToViewArea();
			}
			// For a locked area nothing is rebuilt, and the panel keeps whatever page it last had.
			if (area.IsUnlocked)
			{
				// Child pages are rebuilt only when the area changes. For the same area, the
				// current child page is reset instead. The spots page is selected instantly before
				// the rebuild.
				if (ui.SidePanel.CurrentArea != area)
				{
					AreaChildPages childPages = ui.SidePanel.MakeChildPagesFor(area);
					childPages.PageSwitchAni.SwitchState(AreaChildPages.Page.Spots, instant: true);
					yield return childPages.Rebuild();
					yield return ui.SidePanel.ChildSwitchAni.SwitchToChildsFor(childPages, instant: true);
				}
				else
				{
					yield return ui.SidePanel.ResetCurrentChildPage();
				}
				if (targetSpot != null)
				{
					// GetSlot may return null; in that case there is no scroll and no skin
					// highlight.
					SpotSlot slot = ui.SidePanel.GetSlot(targetSpot);
					if (slot != null)
					{
						ui.SidePanel.CurrentChildPages.SpotScrollView.ScrollTo(slot, instant: true);
						slot.NewSkinTutorialAni.Show(instant: true);
					}
				}
			}
		}
		else
		{
			// Hides the current area's slot and every slot after it, then sets the current slot to
			// Locked and selects it. For example, with slots A, B and C and B current, Skip(1)
			// hides B and C.
			ui.SidePanel.ChildSwitchAni.SwitchPageTo(ChildSwitch.Page.Areas, instant: true);
			AreaSlot currentSlot = ui.SidePanel.GetSlot(map.GetCurrentArea());
			foreach (BasicAreaSlot item in ui.SidePanel.AreaScrollView.Slots.Skip(ui.SidePanel.AreaScrollView.Slots.ToArray().IndexOf(currentSlot)))
			{
				item.ShowHideAni.Hide(instant: true);
			}
			currentSlot.StateAni.SwitchState(AreaSlot.SlotState.Locked, instant: true);
			currentSlot.SelectionAni.Select();
		}
	}

	/// <summary>
	/// Runs any pending side panel tutorial cleanup first, so the tutor closes and input is
	/// released before the panel opens. SidePanelController then runs until it finishes, and the
	/// HUD, the options button and the side panel are shown again together.
	/// </summary>
	private IEnumerator<object> OpenAndRunSidePanel()
	{
		if (sidePanelTutorContinuation != null)
		{
			IEnumerator<object> enumerator = sidePanelTutorContinuation;
			sidePanelTutorContinuation = null;
			yield return enumerator;
		}
		ui.SidePanel.BuildReadyAni.NotReady();
		yield return ui.OpenSidePanel();
		SidePanelController sidePanelController = new SidePanelController(map);
		yield return sidePanelController.Run();
		// WaitAll waits for all three show animations, which start at the same time.
		yield return TaskExtensions.WaitAll(new WaitPredicate[]
		{
			ui.BottomHud.ShowHideAni.Show(instant: false),
			ui.OptionsButton.ShowHideAni.Show(instant: false),
			ui.SidePanel.ShowHideAni.Show(instant: false)
		});
		// The ?. skips clearing when no child pages are set.
		ui.SidePanel.CurrentChildPages?.Clear();
	}

	/// <summary>
	/// The whole intro runs under a dragging lock. The area slots are synchronized only after the
	/// lock is released.
	/// </summary>
	private IEnumerator<object> Intro()
	{
		Area area = map.GetCurrentArea();
		using (map.LockDragging())
		{
			// First entry into the island: the first area is still locked, so the tracking event
			// fires, the camera flies there, the unlock animation plays, the economy records the
			// unlock and progress is saved.
			if (area == map.Areas.First() && !area.IsUnlocked)
			{
				// The tracking label is "click" when the minigame was reopened and "auto"
				// otherwise, with the minigame's seconds truncated to int.
				DataTracking.FireEvent("meta", "", GlobalMap.MinigameFromReopen ? "click" : "auto", "enter_island", (int)GlobalMap.MiniGame.MinigameSpentSeconds, new DataTracking.StatGroup[]
				{
					new DataTracking.StandardStats(),
					new DataTracking.LocationStats(City.BuildYourIsland),
					new DataTracking.UserStats(),
					new DataTracking.BalanceStats(null),
					new DataTracking.FlagStats(),
					new DataTracking.ABTestStats(),
					new DataTracking.EventStats(Array.Empty<Event>())
				});
				yield return map.ZoomAndFlyTo(area);
				yield return area.UnlockAni.Unlock();
				map.EconomyManager.UnlockArea(area.Model);
				area.SynchronizeState();
				map.RefreshBuildReady();
				if (area == map.Areas.First())
				{
					// The arrival trigger is raised after the economy records the unlock and
					// before application data is saved.
					yield return map.EventSystem.RaiseTrigger(BasicTriggerInstanced<ArrivalTrigger>.Instance);
				}
				The.ApplicationData.Save();
			}
			// Build-ready is turned off while the what's-new flow and the seasonal offer run, then
			// refreshed.
			if (map.EconomyManager.HasScheduledRewards())
			{
				ui.SidePanel.BuildReadyAni.NotReady();
				yield return new WhatsNewController(map).Run();
				yield return CommonFunctional.TryApplySeasonalSpecialOffer(map);
				map.RefreshBuildReady();
			}
			// Once apology rewards are consumed, progress is saved at once and the ticket counter
			// animates. If Area3 exists and contains the Arch spot, the camera jumps there
			// instantly. Scheduled rewards are checked again after the apology dialog.
			if (map.EconomyManager.TryConsumeApologizeRewards(out var apologizeRewards))
			{
				The.ApplicationData.Save();
				ui.TicketCounter.Set(map.EconomyManager.Tickets, instant: false);
				if (map.Areas.TryGetValue("Area3", out var archArea))
				{
					if (archArea.Spots.TryGetValue("Arch", out var archSpot))
					{
						yield return map.ZoomAndFlyTo(archSpot, instant: true);
					}
				}
				yield return new ApologizeDialog(map.Event, apologizeRewards).WaitForDisappear();
				if (map.EconomyManager.HasScheduledRewards())
				{
					ui.SidePanel.BuildReadyAni.NotReady();
					yield return new WhatsNewController(map).Run();
					map.RefreshBuildReady();
				}
			}
			// The current area may still be locked here, for example when it is not the first
			// area, so the shared unlock flow runs.
			if (!area.IsUnlocked)
			{
				yield return CommonFunctional.UnlockArea(area);
			}
			yield return CommonFunctional.ShowDefaultState(map);
			yield return CommonFunctional.CompleteThresholds(map);
			// The starter pack promo opens only once, and only while the pack can be purchased.
			if (map.Event.StarterPack.CanPurchase() && !map.Event.Progress.StarterPackPromoFirstTimeShown)
			{
				yield return CommonFunctional.OpenStarterPackPromoDialog(map);
			}
			// Idle tutorials run at the end of the intro, still under the dragging lock.
			yield return RunIdleTutorials();
		}
		ui.SidePanel.SynchronizeAreaSlots();
	}

	/// <summary>
	/// The pearl counter is updated once the dialog closes and before its disappear animation is
	/// awaited, so the new balance shows while the dialog fades.
	/// </summary>
	private IEnumerator<object> TryShowGoldenOffer()
	{
		if (map.Event.TicketMania.ShouldShowGoldenOfferPromo())
		{
			GoldenOfferPromoDialog dialog = new GoldenOfferPromoDialog(map.Event.TicketMania, City.BuildYourIsland);
			yield return dialog.WaitTillClosed();
			if (dialog.IsPurchased)
			{
				map.UI.PearlCounter.Set(map.EconomyManager.Pearls, instant: false);
				yield return dialog.WaitForDisappear();
			}
		}
	}

	/// <summary>
	/// Tutorials are tried in array order, and the first one that sets processed ends the pass. For
	/// example, with infographics already shown and the side panel tutorial not yet shown,
	/// SidePanelTutorial sets processed and none of the later ones are tried. Tutorials that exit
	/// early leave processed false.
	/// </summary>
	private IEnumerator<object> RunIdleTutorials()
	{
		if (!HasTutorialContinuation && !map.IsTicketManiaCTAClicked)
		{
			Func<TaskResult<bool>, IEnumerator<object>>[] runMethods = new Func<TaskResult<bool>, IEnumerator<object>>[]
			{
				InfographicsTutorial,
				SidePanelTutorial,
				NewSkinTutorial,
				TicketsTutorial,
				TicketManiaTutorial,
				TapAndHoldTutorial,
				EoCUpgradesTutorial,
				MonumentsSidePanelTutorial,
				MonumentInfoTapTutorial,
				SkinOffersIntroductionTutorial,
				UpgradesReminderTutorial,
				SeasonalSpecialOfferTutorial,
				GoldenOfferRefuseTutorial
			};
			TaskResult<bool> processed = new TaskResult<bool>();
			foreach (Func<TaskResult<bool>, IEnumerator<object>> runMethod in runMethods)
			{
				yield return runMethod(processed);
				if (processed.Value)
				{
					break;
				}
			}
		}
	}

	/// <summary>
	/// Shows an arrow tutor pointing at the open-panel button, rotated -90 degrees and repositioned
	/// every frame. It raises the side panel to the Options layer and restricts input to that
	/// button, then returns without waiting. The tutor stays open until the stored continuation
	/// runs.
	/// </summary>
	private void CommonSidePanelTutorial(string text, Action onCompleted = null)
	{
		TutorialInfo tutorialInfo = new TutorialInfo
		{
			Text = text,
			Highlight = TutorialHighlight.Arrow,
			Accent = TutorialAccent.Fade,
			DimMode = TutorialBackgroundDim.ExtraDark,
			SamAnimation = SamAnimation.Talk,
			CloseMode = TutorialCloseMode.ManualNonBlocking,
			CalcTargetPoint = () => ui.SidePanel.OpenPanelButton.GlobalCenter,
			CalcHighlightRotationAngle = () => -90f,
			UpdateHighlightEveryFrame = true,
			ReleaseCallback = delegate
			{
				// If the field is still set on release, the cleanup runs as a world task and the
				// field is cleared after it completes.
				if (sidePanelTutorContinuation != null)
				{
					The.World.Tasks.Add(sidePanelTutorContinuation.ContinueWith(delegate
					{
						sidePanelTutorContinuation = null;
					}));
				}
			}
		};
		// Pending UI events are discarded before the tutor appears, so earlier taps are not
		// handled behind it.
		ui.EventQueue.Clear();
		WidgetExtensions.LayerPusher pusher = ui.SidePanel.Root.PushToLayer(Layer.Options);
		TutorialScene tutor = map.ShowTutorialScene(tutorialInfo, City.BuildYourIsland);
		WidgetExtensions.TutorialClickInputRestrictor restricter = ui.SidePanel.OpenPanelButton.RestrictInputScopeForTutorialClick(tutor);
		sidePanelTutorContinuation = WaitTutor();
		// Captures the tutor, the input restrictor, the layer pusher and onCompleted. It disposes
		// the restrictor and then the pusher after the tutor has disappeared, and calls
		// onCompleted last.
		IEnumerator<object> WaitTutor()
		{
			tutor.Close(false);
			yield return tutor.WaitForDisappear();
			restricter.Dispose();
			pusher.Dispose();
			onCompleted?.Invoke();
		}
	}

	/// <summary>
	/// The tutorial is marked shown before anything is displayed, so it is offered only once. The
	/// layer push and the input restriction last until the tutor disappears, so this tutorial
	/// blocks until it finishes.
	/// </summary>
	private IEnumerator<object> InfographicsTutorial(TaskResult<bool> processed)
	{
		if (TutorialTypeExtensions.IsShown(TutorialType.BuildYourIslandInfographics))
		{
			yield break;
		}
		TutorialTypeExtensions.SetAsShown(TutorialType.BuildYourIslandInfographics);
		Layer layer = Layer.Options;
		TutorialInfo tutorialInfo = new TutorialInfo
		{
			Text = "[26867]Tap here to learn how to manage your Island.",
			Accent = TutorialAccent.Fade,
			DimMode = TutorialBackgroundDim.ExtraDark,
			CustomHighlightSetup = delegate(Widget w)
			{
				TutorialScene.CommonSetupCustomHighlight(w, layer);
			},
			Highlight = TutorialHighlight.FingerTap,
			CalcTargetPoint = () => ui.ProgressBar.TutorialTarget.GlobalCenter,
			SamAnimation = SamAnimation.Talk,
			CloseMode = TutorialCloseMode.ManualNonBlocking
		};
		using (ui.ProgressBar.Root.PushToLayer(layer))
		{
			ui.EventQueue.Clear();
			TutorialScene tutor = map.ShowTutorialScene(tutorialInfo, City.BuildYourIsland);
			using (ui.ProgressBar.InfographicsBtn.RestrictInputScopeForTutorialClick(tutor))
			{
				yield return tutor.WaitForDisappear();
			}
		}
		processed.Value = true;
	}

	/// <summary>
	/// Marked shown immediately. Processed is set even though the tutor is still open; the pending
	/// continuation prevents further tutorials.
	/// </summary>
	private IEnumerator<object> SidePanelTutorial(TaskResult<bool> processed)
	{
		if (TutorialTypeExtensions.IsShown(TutorialType.BuildYourIslandSidePanel))
		{
			yield break;
		}
		TutorialTypeExtensions.SetAsShown(TutorialType.BuildYourIslandSidePanel);
		CommonSidePanelTutorial("[26868]To see what you can do right now, open the side panel.");
		processed.Value = true;
	}

	/// <summary>
	/// Requires the exchange badge to be visible. Setting DontShowPearlsIntro makes
	/// SkinOffersIntroductionTutorial skip. It waits for any camera drag to end before scrolling
	/// the badge list.
	/// </summary>
	private IEnumerator<object> TicketsTutorial(TaskResult<bool> processed)
	{
		if (TutorialTypeExtensions.IsShown(TutorialType.BuildYourIslandTickets))
		{
			yield break;
		}
		if (!map.UI.Badges.ExchangeBadge.Shown)
		{
			yield break;
		}
		map.DontShowPearlsIntro = true;
		TutorialTypeExtensions.SetAsShown(TutorialType.BuildYourIslandTickets);
		yield return Task.WaitWhile(() => map.Camera.IsDragging);
		yield return map.UI.Badges.BadgeManager.ScrollToTask(map.UI.Badges.ExchangeBadge);
		map.UI.SidePanel.BuildReadyAni.NotReady();
		Button button = ui.Badges.ExchangeBadge.Button;
		Layer layer = Layer.Options;
		TutorialInfo tutorialInfo = new TutorialInfo
		{
			Text = "[26869]There is a way to earn Gold Bars every day! Tap here to know more.",
			Accent = TutorialAccent.Fade,
			DimMode = TutorialBackgroundDim.ExtraDark,
			CustomHighlightSetup = delegate(Widget w)
			{
				TutorialScene.CommonSetupCustomHighlight(w, layer);
			},
			Highlight = TutorialHighlight.FingerTap,
			CalcTargetPoint = () => button.GlobalCenter,
			SamAnimation = SamAnimation.Talk,
			CloseMode = TutorialCloseMode.ManualNonBlocking
		};
		using (ui.Badges.ExchangeBadge.Root.PushToLayer(layer))
		{
			ui.EventQueue.Clear();
			TutorialScene tutor = map.ShowTutorialScene(tutorialInfo, City.BuildYourIsland);
			using (button.RestrictInputScopeForTutorialClick(tutor))
			{
				yield return tutor.WaitForDisappear();
			}
		}
		processed.Value = true;
	}

	/// <summary>
	/// Requires at least five built spots across all areas. For example, two built spots in one
	/// area and three in another give 5 and pass, while 4 exits. The target is the first spot in
	/// the first area with no dependant spots, and First throws if there is none.
	/// </summary>
	private IEnumerator<object> TapAndHoldTutorial(TaskResult<bool> processed)
	{
		if (TutorialTypeExtensions.IsShown(TutorialType.BuildYourIslandTapAndHold))
		{
			yield break;
		}
		if (map.Model.Areas.Sum((EconomyManager.AreaModel a) => a.Spots.Count((EconomyManager.SpotModel s) => s.IsBuilt)) < 5)
		{
			yield break;
		}
		TutorialTypeExtensions.SetAsShown(TutorialType.BuildYourIslandTapAndHold);
		Area area = map.Areas.First();
		Spot targetSpot = area.Spots.Where((Spot s) => !s.DependantSpots.Any()).First();
		TutorialInfo tutorialInfo = new TutorialInfo
		{
			Text = "[26870]You could choose a different design anytime! <Highlight>Tap and hold</Highlight> the Pier to change it!",
			Accent = TutorialAccent.CircleLarge,
			DimMode = TutorialBackgroundDim.ExtraDark,
			SamAnimation = SamAnimation.Talk,
			CloseMode = TutorialCloseMode.ManualNonBlocking,
			CalcTargetPoint = () => targetSpot.Root.GlobalCenter,
			ReleaseCallback = delegate
			{
				if (spotTapAndholdContinuation != null)
				{
					The.World.Tasks.Add(spotTapAndholdContinuation.ContinueWith(delegate
					{
						spotTapAndholdContinuation = null;
					}));
				}
			}
		};
		// The dragging lock is not disposed in this method. It is held until the stored WaitTutor
		// continuation runs.
		IslandMapDialog.DraggingLock dragLock = map.LockDragging();
		yield return map.ZoomAndFlyTo(targetSpot);
		ui.EventQueue.Clear();
		TutorialScene tutor = map.ShowTutorialScene(tutorialInfo, City.BuildYourIsland);
		// Input is restricted to the widget that owns the spot's long-tap gesture, so a
		// tap-and-hold on that spot is the only action available.
		WidgetExtensions.InputRestrictor restricter = targetSpot.LongTapGesture.Owner.AsWidget.RestrictInputScope();
		spotTapAndholdContinuation = WaitTutor();
		processed.Value = true;
		IEnumerator<object> WaitTutor()
		{
			tutor.Close(false);
			yield return tutor.WaitForDisappear();
			restricter.Dispose();
			dragLock.Dispose();
		}
	}

	/// <summary>
	/// Runs only when every area is finished and at least one upgrade is unbuilt. The message names
	/// that upgrade's localized area. It uses click-through closing and waits for the click before
	/// returning.
	/// </summary>
	private IEnumerator<object> EoCUpgradesTutorial(TaskResult<bool> processed)
	{
		if (TutorialTypeExtensions.IsShown(TutorialType.BuildYourIslandEoCUpgrades))
		{
			yield break;
		}
		if (!map.Areas.All((Area a) => a.IsFinished))
		{
			yield break;
		}
		Upgrade unbuildedUpgrade = map.Areas.SelectMany((Area a) => a.Upgrades).Where((Upgrade u) => !u.Model.IsBuilt)
			.FirstOrDefault();
		if (unbuildedUpgrade == null)
		{
			yield break;
		}
		TutorialInfo tutorialInfo = new TutorialInfo
		{
			Text = "[27344]Looks like you didn't build Upgrades in {0} yet. Open the side panel to check out what you could do!".Localize(unbuildedUpgrade.Area.Name.Localize()),
			Highlight = TutorialHighlight.Arrow,
			Accent = TutorialAccent.Fade,
			DimMode = TutorialBackgroundDim.ExtraDark,
			SamAnimation = SamAnimation.Talk,
			CloseMode = TutorialCloseMode.ClickThrough,
			CalcTargetPoint = () => ui.SidePanel.OpenPanelButton.GlobalCenter,
			CalcHighlightRotationAngle = () => -90f,
			UpdateHighlightEveryFrame = true
		};
		TutorialTypeExtensions.SetAsShown(TutorialType.BuildYourIslandEoCUpgrades);
		ui.EventQueue.Clear();
		TutorialScene tutor = map.ShowTutorialScene(tutorialInfo, City.BuildYourIsland);
		using (ui.SidePanel.Root.PushToLayer(Layer.Options))
		{
			yield return tutor.WaitClickThrough();
		}
		processed.Value = true;
	}

	/// <summary>
	/// Returns the first spot, across all areas in order, with a skin that is unlocked but not yet
	/// seen, or null if there is none. PrepareSidePanel and NewSkinTutorial both use it, so they
	/// agree on the spot.
	/// </summary>
	private Spot GetSpotForNewSkinTutorial()
	{
		return map.Areas.SelectMany((Area a) => a.Spots).Where(delegate(Spot s)
		{
			EconomyManager.SpotSkinModel[] skins = s.Model.Skins.ToArray();
			return skins.Any((EconomyManager.SpotSkinModel a) => a.IsUnlocked && !a.WasSeen);
		})
			.FirstOrDefault();
	}

	/// <summary>
	/// The shown flag is set only by the onCompleted callback, after the side panel tutor's cleanup
	/// has run. Until then the pending continuation prevents this tutorial from starting again.
	/// </summary>
	private IEnumerator<object> NewSkinTutorial(TaskResult<bool> processed)
	{
		if (TutorialTypeExtensions.IsShown(TutorialType.BuildYourIslandNewSkin))
		{
			yield break;
		}
		if (GetSpotForNewSkinTutorial() == null)
		{
			yield break;
		}
		map.DontShowPearlsIntro = true;
		CommonSidePanelTutorial("[26871]You have new skins! Open the side panel to view them!", delegate
		{
			TutorialTypeExtensions.SetAsShown(TutorialType.BuildYourIslandNewSkin);
		});
		processed.Value = true;
	}

	/// <summary>
	/// Needs an active TicketMania event and a visible badge. The tutor is shown before its badge
	/// is raised and input-restricted. The 0.4 yield runs inside a LockingFrame scope, and the
	/// tutorial is marked shown only after the tutor disappears.
	/// </summary>
	private IEnumerator<object> TicketManiaTutorial(TaskResult<bool> processed)
	{
		if (TutorialTypeExtensions.IsShown(TutorialType.TicketManiaActivation))
		{
			yield break;
		}
		if (!map.Event.TicketMania.IsActive())
		{
			yield break;
		}
		if (!ui.Badges.TicketManiaBadge.Shown)
		{
			yield break;
		}
		yield return map.UI.Badges.BadgeManager.ScrollToTask(map.UI.Badges.TicketManiaBadge);
		Layer layer = Layer.Options;
		TutorialInfo tutorialInfo = new TutorialInfo
		{
			Text = "[26872]Play levels and collect Gold Bars in Gold Fever event before the timer runs out!",
			Accent = TutorialAccent.Fade,
			DimMode = TutorialBackgroundDim.ExtraDark,
			CustomHighlightSetup = delegate(Widget w)
			{
				TutorialScene.CommonSetupCustomHighlight(w, layer);
			},
			Highlight = TutorialHighlight.FingerTap,
			SamAnimation = SamAnimation.Talk,
			CloseMode = TutorialCloseMode.ManualNonBlocking,
			CalcTargetPoint = () => ui.Badges.TicketManiaBadge.Root.GlobalCenter
		};
		ui.EventQueue.Clear();
		TutorialScene tutor = map.ShowTutorialScene(tutorialInfo, City.BuildYourIsland);
		using (ui.Badges.TicketManiaBadge.Root.PushToLayer(layer))
		{
			using (ui.Badges.TicketManiaBadge.Button.RestrictInputScopeForTutorialClick(tutor))
			{
				using (new LockingFrame("TicketManiaTutorial"))
				{
					yield return 0.4f;
				}
				yield return tutor.WaitForDisappear();
			}
		}
		TutorialTypeExtensions.SetAsShown(TutorialType.TicketManiaActivation);
		processed.Value = true;
	}

	/// <summary>
	/// The tutorial is marked shown before the monument is looked up. If no purchased monument
	/// without a statue exists, it exits with the flag set and processed false. The dragging lock
	/// covers only the camera flight.
	/// </summary>
	private IEnumerator<object> MonumentsSidePanelTutorial(TaskResult<bool> processed)
	{
		if (TutorialTypeExtensions.IsShown(TutorialType.BuildYourIslandMonumentSidePanel))
		{
			yield break;
		}
		if (!map.AvailiableStatues.Any())
		{
			yield break;
		}
		TutorialTypeExtensions.SetAsShown(TutorialType.BuildYourIslandMonumentSidePanel);
		Monument monument = map.Areas.SelectMany((Area a) => a.Monuments).Where((Monument m) => m.Model.IsPurchased && m.Model.CurrentStatue == null)
			.FirstOrDefault();
		if (monument == null)
		{
			yield break;
		}
		using (map.LockDragging())
		{
			yield return map.ZoomAndFlyTo(monument);
		}
		CommonSidePanelTutorial("[28564]You've just earned the first Monument! It's a valuable building that will provide an additional bonus. Open the side panel!");
		processed.Value = true;
	}

	/// <summary>
	/// Targets the first built monument. A dragging lock is held for the whole flow. It waits until
	/// either a monument tap event arrives or the tutor disappears, whichever comes first.
	/// </summary>
	private IEnumerator<object> MonumentInfoTapTutorial(TaskResult<bool> processed)
	{
		if (TutorialTypeExtensions.IsShown(TutorialType.BuildYourIslandMonumentInfo))
		{
			yield break;
		}
		Monument targetMonument = map.Areas.SelectMany((Area a) => a.Monuments).Where((Monument m) => m.IsBuilt)
			.FirstOrDefault();
		if (targetMonument == null)
		{
			yield break;
		}
		TutorialTypeExtensions.SetAsShown(TutorialType.BuildYourIslandMonumentInfo);
		IslandMapDialog.DraggingLock dragLock = map.LockDragging();
		yield return map.ZoomAndFlyTo(targetMonument);
		TutorialInfo tutorialInfo = new TutorialInfo
		{
			Text = "[28565]Tap on the Monument to learn more about it and to claim a bonus it provide!",
			Accent = TutorialAccent.CircleLarge,
			DimMode = TutorialBackgroundDim.ExtraDark,
			SamAnimation = SamAnimation.Talk,
			CloseMode = TutorialCloseMode.ManualNonBlocking,
			CalcTargetPoint = () => targetMonument.Root.GlobalCenter
		};
		ui.EventQueue.Clear();
		TutorialScene tutor = map.ShowTutorialScene(tutorialInfo, City.BuildYourIsland);
		using (targetMonument.ClickDetectorWidget.RestrictInputScope())
		{
			yield return TaskExtensions.WaitAny(new WaitPredicate[2]
			{
				ui.EventQueue.WaitEvent<IMonumentTap>(),
				tutor.WaitForDisappear()
			});
			// Any queued IMonumentTap event is replaced by a MonumentTapDetected event for the
			// target monument, so the next Run pass opens that monument's info.
			if (ui.EventQueue.TryDequeue<IMonumentTap>(out var evt))
			{
				ui.EventQueue.Enqueue(new MonumentTapDetected
				{
					Value = targetMonument
				});
			}
			tutor.Close(false);
			yield return tutor.WaitForDisappear();
		}
		dragLock.Dispose();
		processed.Value = true;
	}

	/// <summary>
	/// Skipped when pearls are inaccessible or when the tickets or new-skin tutorial set
	/// DontShowPearlsIntro. Candidate spots are ordered by how many locked premium-purchasable
	/// skins they have, most first, then by earliest UnlockTime. For example, two spots with 3 each
	/// go to the one unlocked first.
	/// </summary>
	private IEnumerator<object> SkinOffersIntroductionTutorial(TaskResult<bool> processed)
	{
		if (TutorialTypeExtensions.IsShown(TutorialType.BuildYourIslandSkinOfferIntroductionTutorial))
		{
			yield break;
		}
		if (!map.EconomyManager.CanAccessPearls())
		{
			yield break;
		}
		if (map.DontShowPearlsIntro)
		{
			yield break;
		}
		Spot targetSpot = (from s in map.Areas.Where((Area a) => a.IsUnlocked).SelectMany((Area a) => a.Spots)
			where s.NeedShowSkinPurchaseTutorial()
			orderby s.AllSkins.Count((SpotSkin sk) => !sk.IsUnlocked && sk.Model.IsPremiumPackPurchasable) descending, s.Model.UnlockTime
			select s).FirstOrDefault();
		if (targetSpot == null)
		{
			yield break;
		}
		TutorialInfo tutorialInfo = new TutorialInfo
		{
			Text = "[29858]New designs built spots are now available! <Highlight>Tap and hold</Highlight> this spot to know more!",
			Accent = TutorialAccent.CircleLarge,
			DimMode = TutorialBackgroundDim.ExtraDark,
			SamAnimation = SamAnimation.Talk,
			CloseMode = TutorialCloseMode.ManualNonBlocking,
			CalcTargetPoint = () => targetSpot.Root.GlobalCenter,
			ReleaseCallback = delegate
			{
				if (spotTapAndholdContinuation != null)
				{
					The.World.Tasks.Add(spotTapAndholdContinuation.ContinueWith(delegate
					{
						spotTapAndholdContinuation = null;
					}));
				}
			}
		};
		// Like TapAndHoldTutorial, it stores its cleanup in the shared tap-and-hold field, so the
		// player's next tap-and-hold on the spot, or the release callback, releases the lock and
		// the input restriction.
		IslandMapDialog.DraggingLock dragLock = map.LockDragging();
		yield return map.ZoomAndFlyTo(targetSpot);
		ui.EventQueue.Clear();
		TutorialScene tutor = map.ShowTutorialScene(tutorialInfo, City.BuildYourIsland);
		WidgetExtensions.InputRestrictor restricter = targetSpot.LongTapGesture.Owner.AsWidget.RestrictInputScope();
		spotTapAndholdContinuation = WaitTutor();
		processed.Value = true;
		IEnumerator<object> WaitTutor()
		{
			tutor.Close(false);
			yield return tutor.WaitForDisappear();
			restricter.Dispose();
			dragLock.Dispose();
		}
	}

	/// <summary>
	/// Runs only for the last area (NextArea is null) when it is finished but not completed, and
	/// only once per area id. It records the id and sets the map flag, then runs the full side
	/// panel flow and blocks until the panel closes.
	/// </summary>
	private IEnumerator<object> UpgradesReminderTutorial(TaskResult<bool> processed)
	{
		Area area = map.GetCurrentArea();
		if (!area.IsFinished)
		{
			yield break;
		}
		if (area.IsCompleted)
		{
			yield break;
		}
		if (area.NextArea != null)
		{
			yield break;
		}
		if (map.Event.Progress.UpgradesReminderShownForAreaId == area.Id)
		{
			yield break;
		}
		processed.Value = true;
		map.Event.Progress.UpgradesReminderShownForAreaId = area.Id;
		map.RunUpgradesReminderTutorial = true;
		yield return PrepareSidePanel();
		yield return OpenAndRunSidePanel();
	}

	private IEnumerator<object> SeasonalSpecialOfferTutorial(TaskResult<bool> processed)
	{
		Match.BuildYourIsland.SeasonalSpecialOffer.SeasonalSpecialOffer offer = map.Event.SeasonalSpecialOffer;
		if (!offer.IsActive())
		{
			yield break;
		}
		if (!offer.Progress.NeedShowBadgeTutorial)
		{
			yield break;
		}
		Match.BuildYourIsland.SeasonalSpecialOffer.SeasonalSpecialOfferBadge badge = ui.Badges.SeasonalSpecialOfferBadge;
		if (!badge.Shown)
		{
			yield break;
		}
		// The badge tutorial need is cleared before anything is shown. The event data load starts
		// before the badge scroll, so the two overlap, and the message text comes from the loaded
		// asset.
		offer.Progress.NeedShowBadgeTutorial = false;
		map.UI.SidePanel.BuildReadyAni.NotReady();
		Button button = badge.Button;
		Layer layer = Layer.Options;
		AssetLoader<Match.BuildYourIsland.SeasonalSpecialOffer.SeasonalSpecialOffer.EventPersistentConfig> dataLoader = offer.GetEventDataLoader();
		WaitPredicate loadPredicate = dataLoader.LoadAsync();
		yield return map.UI.Badges.BadgeManager.ScrollToTask(badge);
		yield return loadPredicate;
		TutorialInfo tutorialInfo = new TutorialInfo
		{
			Text = dataLoader.Asset.BadgeTutorialMessage,
			Accent = TutorialAccent.Fade,
			DimMode = TutorialBackgroundDim.ExtraDark,
			CustomHighlightSetup = delegate(Widget w)
			{
				TutorialScene.CommonSetupCustomHighlight(w, layer);
			},
			Highlight = TutorialHighlight.FingerTap,
			CalcTargetPoint = () => button.GlobalCenter,
			SamAnimation = SamAnimation.Talk,
			CloseMode = TutorialCloseMode.ClickThrough
		};
		using (badge.Root.PushToLayer(layer))
		{
			ui.EventQueue.Clear();
			TutorialScene tutor = map.ShowTutorialScene(tutorialInfo, City.BuildYourIsland);
			yield return tutor.WaitClickThrough();
		}
		processed.Value = true;
	}

	/// <summary>
	/// Shows the golden offer reminder only after the TicketMania progress is inactive, and only
	/// when the offer is active and was refused. The ending message and the golden offer promo,
	/// which the TicketManiaEnded path shows, must not be pending. The badge is scrolled into view
	/// before the tutorial is marked shown.
	/// </summary>
	private IEnumerator<object> GoldenOfferRefuseTutorial(TaskResult<bool> processed)
	{
		if (TutorialTypeExtensions.IsShown(TutorialType.TicketManiaGoldenOfferRefuse))
		{
			yield break;
		}
		if (map.Event.TicketMania.Progress.IsActive)
		{
			yield break;
		}
		if (!map.Event.TicketMania.IsGoldenOfferActive())
		{
			yield break;
		}
		if (!map.Event.TicketMania.IsGoldenOfferRefused)
		{
			yield break;
		}
		if (!map.UI.Badges.ExchangeBadge.Shown)
		{
			yield break;
		}
		if (map.Event.TicketMania.ShouldShowEndingMessage())
		{
			yield break;
		}
		if (map.Event.TicketMania.ShouldShowGoldenOfferPromo())
		{
			yield break;
		}
		yield return map.UI.Badges.BadgeManager.ScrollToTask(map.UI.Badges.ExchangeBadge);
		TutorialTypeExtensions.SetAsShown(TutorialType.TicketManiaGoldenOfferRefuse);
		Button button = ui.Badges.ExchangeBadge.Button;
		Layer layer = Layer.Options;
		TutorialInfo tutorialInfo = new TutorialInfo
		{
			Text = "[30317]You could get an access to Gold Fever and collect Gold Bars from the levels right now! Tap on the badge to know more!",
			Accent = TutorialAccent.Fade,
			DimMode = TutorialBackgroundDim.ExtraDark,
			CustomHighlightSetup = delegate(Widget w)
			{
				TutorialScene.CommonSetupCustomHighlight(w, layer);
			},
			Highlight = TutorialHighlight.FingerTap,
			CalcTargetPoint = () => button.GlobalCenter,
			SamAnimation = SamAnimation.Talk,
			CloseMode = TutorialCloseMode.ManualNonBlocking
		};
		using (ui.Badges.ExchangeBadge.Root.PushToLayer(layer))
		{
			ui.EventQueue.Clear();
			TutorialScene tutor = map.ShowTutorialScene(tutorialInfo, City.BuildYourIsland);
			using (button.RestrictInputScopeForTutorialClick(tutor))
			{
				yield return tutor.WaitForDisappear();
			}
		}
		processed.Value = true;
	}
}
