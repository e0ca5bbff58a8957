/*
 * Drives the spot list page of one area's side panel on the island map, turning clicks into build,
 * reskin, focus and page-switch flows. HandleEvent picks a branch by event type. Each branch ends
 * either by handing control on through ExitLoop (to an UpgradesPageController, or null after the
 * default state) or by reopening the panel and rerunning RunStartupTasks. RunStartupTasks is a
 * fixed chain of tutorials gated by shown flags. The constructor's bump of
 * area.SidePanelOpenCounter is read later by PreviousAreaTutorial.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland.IslandMap.Interface.SidePanel;
using Match.Tutorial;
using TravelMatch;

namespace Match.BuildYourIsland.IslandMap
{
	public class SpotsPageController : AreaContentPageController
	{
		/// <summary>
		/// Every construction adds one to the area's counter, so PreviousAreaTutorial can fire only
		/// when this page is built for the second time on that area.
		/// </summary>
		public SpotsPageController(Area area, IslandMapDialog map) : base(area, map)
		{
			area.SidePanelOpenCounter += 1;
		}

		/// <summary>
		/// wasHandled starts true, so each recognised branch that breaks early, even one that does
		/// nothing, reports the event as handled. Only events matching no branch reach the base
		/// class.
		/// </summary>
		public override IEnumerator<object> HandleEvent(object @event, TaskResult<bool> wasHandled)
		{
			wasHandled.Value = true;

			if (@event is UpgradesClicked)
			{
				// The upgrade list is rebuilt before the page switch starts, so the upgrades page
				// is already filled when it slides in.
				if (sidePanel.CurrentArea.CanAccessUpgradeSection())
				{
					yield return sidePanel.CurrentChildPages.RebuildUpgradeList();
					sidePanel.CurrentChildPages.UpgradesIndicationAni.Disable(false);
					var switchWait = sidePanel.CurrentChildPages.PageSwitchAni.SwitchState(AreaChildPages.Page.Upgrades, false);
					// When pearls are accessible, the union counters are shown in parallel with
					// the page switch, and both must finish before control passes on.
					if (map.EconomyManager.CanAccessPearls())
					{
						switchWait = TaskExtensions.WaitAll(switchWait, ui.CountersGroup.ShowUnionCounters(false));
					}
					yield return switchWait;
					ExitLoop(new UpgradesPageController(area, map));
				}
				else
				{
					// While the upgrade section is locked, this message plays on every upgrades
					// click, with no shown flag to stop it.
					yield return LockedUpgradesTutorial();
				}
				
				yield break;
			}
			
			SpotFocusClicked spotFocusEv;
			if ((spotFocusEv = @event as SpotFocusClicked) != null)
			{
				// The null-conditional skips slots without a spot. Unbuilt spots and spots of
				// other areas are ignored, but the event still counts as handled.
				if ((spotFocusEv.Value.Spot?.Area == area) && spotFocusEv.Value.Spot.IsBuilt)
				{
#pragma warning disable 0612
					// Dragging stays locked while the slot animations and the camera flight run,
					// and is released when the using block ends.
					using (var lck = map.LockDragging())
					{
						// All other slots are unselected in parallel with selecting the clicked
						// one, and the step waits for every animation.
						yield return TaskExtensions.WaitAll(
							sidePanel.CurrentChildPages.SpotSlots
								.Where(s => s != spotFocusEv.Value)
								.Select(s => s.SelectionAni.Unselect())
								.Append(spotFocusEv.Value.SelectionAni.Select()));
						// The flight can be cut short: WaitAny returns as soon as an
						// IFocusInteraptorEvent arrives.
						yield return TaskExtensions.WaitAny(
							map.ZoomAndFlyTo(spotFocusEv.Value.Spot, false, false),
							ui.EventQueue.WaitEvent<IFocusInteraptorEvent>());
					}
#pragma warning restore 0612
				}

				yield break;
			}

			SpotClicked spotClick;
			if ((spotClick = @event as SpotClicked) != null)
			{
				// Clicks on spots of another area, or on still locked spots, end here without any
				// visible effect.
				if ((spotClick.Value.Spot?.Area != area))
				{
					yield break;
				}
				
				SpotSlot clickedSpotSlot = spotClick.Value;
				Spot clickedSpot = clickedSpotSlot.Spot;
				if (!clickedSpot.IsUnlocked)
				{
					yield break;
				}
				
				if (clickedSpot.IsBuilt)
				{
					// A built spot goes straight to the reskin menu. The panel is closed first,
					// and afterwards the map returns to its default state and this controller
					// exits.
					yield return PrepareForReskinMenu(clickedSpot);
					yield return CommonFunctional.ReskinSpot(map, clickedSpot);
					yield return CommonFunctional.ShowDefaultState(map);
					ExitLoop(null);
					yield break;
				}
				
#pragma warning disable 0612
				using (map.LockDragging())
				{
					// Affordability is checked against the first available skin only. Every spot
					// therefore needs at least one skin, because First throws on an empty
					// sequence.
					if (!map.EconomyManager.CanBuildSpot(
						    clickedSpot.Model, clickedSpot.AvailiableSkins.First().Model))
					{
						yield return TaskExtensions.WaitAll(
							ui.TicketCounter.NotEnoughAni.Run(),
							clickedSpotSlot.NotEnoughTicketsAni.Run());
						var ticketTask = new TaskResult<bool>();
						// The not-enough-tickets flow reports through ticketTask. When it yields
						// true, the panel closes to the default state; otherwise the page stays as
						// it is.
						yield return CommonFunctional.NotEnoughTicketsToBuild(map, ticketTask);
						if (ticketTask.Value)
						{
							yield return CommonFunctional.ShowDefaultState(map);
							ExitLoop(null);
						}

						yield break;
					}
					
					// Scene loading starts before the panel closes, so the load overlaps the close
					// and fly animations; it is awaited only afterwards.
					var toLoad = clickedSpot.AvailiableSkins.First().GetSkinSceneLoader();
					var preload = toLoad.LoadAsync();
					yield return PrepareForReskinMenu(clickedSpot);
					yield return preload;

					var buildTask = new TaskResult<bool>();
					yield return CommonFunctional.BuildSpot(clickedSpot, buildTask, toLoad);
					// A failed or cancelled build resets the page, reopens the panel and reruns
					// the tutorials instead of exiting.
					if (!buildTask.Value)
					{
						yield return ui.SidePanel.ResetCurrentChildPage();
						yield return ui.OpenSidePanel();
						yield return RunStartupTasks();
						yield break;
					}

					// newSpots is a lazy query. Each Any, foreach and Contains below re-reads spot
					// state, so results reflect the spot after the triggers have run.
					var newSpots = clickedSpot.GetNextSpots().Where(s => s.IsUnlocked);
					// This checks every spot of the area with the same first-skin rule, through
					// CanSpotBeBuild.
					var anyPearlForSpend = clickedSpot.Area.Spots.Any(CanSpotBeBuild);
					// The counters are hidden only when the panel will reopen afterwards: the area
					// is unfinished and either new spots appeared or some spot is affordable.
					if (!clickedSpot.Area.IsFinished && (newSpots.Any() || anyPearlForSpend))
					{
						ui.TicketCounter.ShowHideAni.Hide(false);
						ui.ProgressBar.ShowHideAni.Hide(false);
					}

					yield return map.EventSystem.RaiseTrigger(new SpotBuiltTrigger {Spot = clickedSpot});
					
					// Some spots carry an extra confirmation target. The camera flies there and
					// focus stays locked on it until the confirmation animation ends.
					if (clickedSpot.ConfirmationFocusTargetWidget != null)
					{
						yield return map.ZoomAndFlyTo(clickedSpot.ConfirmationFocusTargetWidget, false, false);
						using (map.LockFocusOn(clickedSpot.ConfirmationFocusTargetWidget))
						{
							yield return clickedSpot.ConfirmationAni.AfterFocus();
						}
					}
					
					// One unlock trigger is raised per newly unlocked spot, each awaited before
					// the next.
					foreach (var newSpot in newSpots)
					{
						yield return map.EventSystem.RaiseTrigger(new SpotUnlockTrigger {Spot = newSpot});
					}

					// Finishing the area takes priority over showing new spots: the finish flow
					// runs and the controller exits.
					if (clickedSpot.Area.IsFinished)
					{
						yield return CommonFunctional.FinishArea(clickedSpot.Area);
						yield return CommonFunctional.ShowDefaultState(map);
						ExitLoop(null);
						yield break;
					}

					// New slots are hidden before the panel opens, then revealed one after
					// another.
					if (newSpots.Any())
					{
						yield return ui.SidePanel.ResetCurrentChildPage();
						var newSpotSlots = ui.SidePanel.CurrentChildPages.SpotSlots.Where(sl => newSpots.Contains(sl.Spot));
						
						foreach (var spotSlot in newSpotSlots)
						{
							spotSlot.ShowHideAni.Hide(true);
						}

						yield return ui.OpenSidePanel();
						var spotSlotShowWaits = new List<WaitPredicate>();
						foreach (var spotSlot in newSpotSlots)
						{
							var spotSlotShowWait = spotSlot.ShowHideAni.Show(false);
							spotSlotShowWaits.Add(spotSlotShowWait);
							// Staggered reveal: the next slot starts when the previous show ends
							// or after 0.15 s, whichever comes first. With three long animations,
							// starts fall at 0, 0.15 and 0.3 s. The WaitAll below then waits for
							// all of them.
							var waitSpotShow = TaskExtensions.WaitAny(spotSlotShowWait, TaskExtensions.Delay(0.15f));
							yield return waitSpotShow;
						}
						yield return TaskExtensions.WaitAll(spotSlotShowWaits);
						yield return RunStartupTasks();
						yield break;
					}

					// With no new spots but something still affordable, the panel simply reopens
					// on a fresh page.
					if (anyPearlForSpend)
					{
						yield return ui.SidePanel.ResetCurrentChildPage();
						yield return ui.OpenSidePanel();
						yield return RunStartupTasks();
						yield break;
					}

					yield return CommonFunctional.ShowDefaultState(map);
					ExitLoop(null);
					yield break;
				}
#pragma warning restore 0612
			}

			// This line is reached only when no branch above matched the event type.
			wasHandled.Value = false;
			if (!wasHandled.Value)
			{
				yield return base.HandleEvent(@event, wasHandled);
			}
		}

		/// <summary>
		/// The flight is started before the panel closes. CompensateShift stays in effect over the
		/// close and hide animations, and the flight is awaited together with the hides.
		/// </summary>
		IEnumerator<object> PrepareForReskinMenu(Spot spot)
		{
			var flyTask = map.ZoomAndFlyTo(spot);
			using (map.CompensateShift())
			{
				yield return sidePanel.OpenCloseAni.Close(false);
				yield return TaskExtensions.WaitAll(
					sidePanel.ShowHideAni.Hide(false), 
					ui.TicketCounter.ShowHideAni.Hide(false),
					flyTask);
			}
		}

		/// <summary>
		/// The first two tutorials always get a chance to run. Of the previous-area,
		/// upgrades-unlock and monuments tutorials, at most one runs, because tutorProcessed is set
		/// only by a tutorial that actually showed. The reminder is checked last every time.
		/// </summary>
		protected override IEnumerator<object> RunStartupTasks()
		{
			yield return BuildSpotTutorial();
			yield return NewSkinTutorial();
			var tutorProcessed = new TaskResult<bool>();
			yield return PreviousAreaTutorial(tutorProcessed);
			if (!tutorProcessed.Value)
			{
				yield return UpgradesUnlockTutorial(tutorProcessed);
				if (!tutorProcessed.Value)
				{
					yield return MonumentsUnlockTutorial();
				}
			}
			yield return UpgradesReminderTutorial();
		}

		/// <summary>
		/// Runs once: the flag is set only when an unlocked, unbuilt slot exists, and it is set
		/// before the tutorial shows, so closing the app mid-tutorial will not repeat it.
		/// </summary>
		IEnumerator<object> BuildSpotTutorial()
		{
			if (TutorialType.BuildYourIslandSpotBuild.IsShown())
			{
				yield break;
			}
			var targetSpotSlot = 
				ui.SidePanel.CurrentChildPages.SpotSlots.FirstOrDefault(slot => slot.Spot.IsUnlocked && !slot.Spot.IsBuilt);
			if (targetSpotSlot == null)
			{
				yield break;
			}
			TutorialType.BuildYourIslandSpotBuild.SetAsShown();
			using (ui.SidePanel.CurrentChildPages.SpotScrollView.LockScrolling())
			{
				var tutorLayer = Layer.Options;
				var tutorInfo = new TutorialInfo
				{
					Text = "[26860]Let's begin with building a {0}. Tap on the button to set it up.".Localize(
						Toolbox.LocalizeAndApplyBracketsWithText(targetSpotSlot.Spot.Name)),
					Accent = TutorialAccent.Fade,
					DimMode = TutorialBackgroundDim.ExtraDark,
					CustomHighlightSetup = w => TutorialScene.CommonSetupCustomHighlight(w, tutorLayer),
					Highlight = TutorialHighlight.FingerTap,
					SamAnimation = TravelMatch.Types.Sam.SamAnimation.MapMenu,
					CloseMode = TutorialCloseMode.ManualNonBlocking,
					CalcTargetPoint = () => targetSpotSlot.Root.GlobalCenter,
					CalcHighlightOffset = () => targetSpotSlot.BuildButton.GlobalCenter - targetSpotSlot.Root.GlobalCenter,
					UpdateHighlightEveryFrame = true,
				};
				// Clearing the queue drops clicks that arrived before the tutorial appeared.
				ui.EventQueue.Clear();
				var tutor = map.ShowTutorialScene(tutorInfo, City.BuildYourIsland);
				// Until the tutorial disappears, the slot is drawn on the tutorial layer and input
				// is restricted to its build button. Both are undone when the using scopes end.
				using (targetSpotSlot.Root.PushToLayer(tutorLayer))
				using (targetSpotSlot.BuildButton.RestrictInputScopeForTutorialClick(tutor))
				{
					yield return tutor.WaitForDisappear();
				}
			}
		}

		/// <summary>
		/// No shown flag guards this one: it plays whenever some slot's NewSkinTutorialAni reports
		/// IsShown, targeting the first such slot.
		/// </summary>
		IEnumerator<object> NewSkinTutorial()
		{
			var targetSpotSlot = 
				ui.SidePanel.CurrentChildPages.SpotSlots
					.FirstOrDefault(s => s.NewSkinTutorialAni.IsShown);
			
			if (targetSpotSlot == null)
			{
				yield break;
			}

			using (ui.SidePanel.CurrentChildPages.SpotScrollView.LockScrolling())
			{
				var scene = new NodeAssetLoader<Lime.Frame>(
					map.Event.TutorialSilentScenePath, out var sceneCopyAsset);
				yield return scene.LoadAsyncTask();
				// The loaded scene asset is disposed once the click-through is done.
				using (sceneCopyAsset.Asset)
				{
					var tutorInfo = new TutorialInfo
					{
						Highlight = TutorialHighlight.FingerTap,
						CloseMode = TutorialCloseMode.ClickThrough,
						CalcTargetPoint = () => targetSpotSlot.Root["UniversalIconGroup"].GlobalCenter,
						UpdateHighlightEveryFrame = true
					};
					var tutor = map.ShowTutorialScene(tutorInfo, City.BuildYourIsland, customScene: sceneCopyAsset.Asset);
					yield return tutor.WaitClickThrough();
				}
			}
		}

		IEnumerator<object> LockedUpgradesTutorial()
		{
			var tutorInfo = new TutorialInfo
			{
				Text = "[26861]Build all decoration spots on this area to unlock {0} upgrades!".Localize(area.Name.Localize()),
				Accent = TutorialAccent.None,
				SamAnimation = TravelMatch.Types.Sam.SamAnimation.MapMenu,
				CloseMode = TutorialCloseMode.TapAnywhere,
			};
			yield return map.ShowTutorialScene(tutorInfo, City.BuildYourIsland).WaitForDisappear();
		}

		/// <summary>
		/// Shows only once, only on the side panel's second opening for this area, and only if the
		/// previous area exists and has its upgrade section accessible. processed is set only when
		/// it actually showed.
		/// </summary>
		IEnumerator<object> PreviousAreaTutorial(TaskResult<bool> processed)
		{
			if (TutorialType.BuildYourIslandPreviousArea.IsShown())
			{
				yield break;
			}
			if (area.SidePanelOpenCounter != 2)
			{
				yield break;
			}
			if (area.PreviousArea == null)
			{
				yield break;
			}
			if (!area.PreviousArea.CanAccessUpgradeSection())
			{
				yield break;
			}
			
			TutorialType.BuildYourIslandPreviousArea.SetAsShown();
			var button = ui.SidePanel.PreviousAreaButton.Button;
			var tutorLayer = Layer.Options;
			var tutorInfo = new TutorialInfo
			{
				Text = "[26862]You could return to the previous area any time by tapping this button.",
				DimMode = TutorialBackgroundDim.ExtraDark,
				Accent = TutorialAccent.Fade,
				CustomHighlightSetup = w => TutorialScene.CommonSetupCustomHighlight(w, tutorLayer),
				Highlight = TutorialHighlight.FingerTap,
				CalcTargetPoint = () => button.GlobalCenter,
				SamAnimation = TravelMatch.Types.Sam.SamAnimation.MapMenu,
				CloseMode = TutorialCloseMode.ClickThrough,
				UpdateHighlightEveryFrame = true,
			};
			ui.EventQueue.Clear();
			var tutor = map.ShowTutorialScene(tutorInfo, City.BuildYourIsland);
			using (ui.SidePanel.PreviousAreaButton.Root.PushToLayer(tutorLayer))
			using (ui.SidePanel.PreviousAreaButton.Root.RestrictInputScope())
			{
				using (new LockingFrame("PreviousAreaTutorial"))
				{
					yield return 0.4f;
				}
				// Waits for the click-through and then for the tutorial to disappear before
				// processed is set.
				yield return tutor.WaitClickThrough();
				yield return tutor.WaitForDisappear();
			}
			processed.Value = true;
		}

		/// <summary>
		/// Fires once the area is finished. The upgrades button is enabled before the highlight is
		/// shown on it.
		/// </summary>
		IEnumerator<object> UpgradesUnlockTutorial(TaskResult<bool> processed)
		{
			if (TutorialType.BuildYourIslandUpgradesUnlock.IsShown())
			{
				yield break;
			}
			if (!area.IsFinished)
			{
				yield break;
			}
			
			TutorialType.BuildYourIslandUpgradesUnlock.SetAsShown();
			var button = ui.SidePanel.CurrentChildPages.UpgradesButton;
			var tutorLayer = Layer.Options;
			var tutorInfo = new TutorialInfo
			{
				Text = "[26863]You have unlocked upgrades for {0}! Tap here to see what you can do!".Localize(
					Toolbox.LocalizeAndApplyBracketsWithText(area.Name)),
				DimMode = TutorialBackgroundDim.ExtraDark,
				Accent = TutorialAccent.Fade,
				CustomHighlightSetup = w => TutorialScene.CommonSetupCustomHighlight(w, tutorLayer),
				Highlight = TutorialHighlight.FingerTap,
				CalcTargetPoint = () => button.CalcPositionInSpaceOf(The.World),
				SamAnimation = TravelMatch.Types.Sam.SamAnimation.MapMenu,
				CloseMode = TutorialCloseMode.ManualNonBlocking,
			};
			yield return ui.SidePanel.CurrentChildPages.UpgradesButtonStateAni.Enable(false);
			ui.EventQueue.Clear();
			var tutor = map.ShowTutorialScene(tutorInfo, City.BuildYourIsland);
			using (button.PushToLayer(tutorLayer))
			using (button.RestrictInputScopeForTutorialClick(tutor))
			{
				using (new LockingFrame("UpgradesUnlockTutorial"))
				{
					yield return 0.4f;
				}
				yield return tutor.WaitForDisappear();
			}
			processed.Value = true;
		}

		/// <summary>
		/// Requires a purchased monument on the area and at least one available statue. Both
		/// monument tutorial flags are marked shown together. Unlike its siblings, it reports
		/// nothing through processed.
		/// </summary>
		IEnumerator<object> MonumentsUnlockTutorial()
		{
			if (TutorialType.BuildYourIslandMonumentUpgradesTab.IsShown())
			{
				yield break;
			}

			if (area.Monuments.Any(m => m.Model.IsPurchased))
			{
				if (!area.MapDialog.AvailiableStatues.Any())
				{
					yield break;
				}
				
				TutorialType.BuildYourIslandMonumentUpgradesTab.SetAsShown();
				TutorialType.BuildYourIslandMonumentSidePanel.SetAsShown();
				var button = ui.SidePanel.CurrentChildPages.UpgradesButton;
				var tutorLayer = Layer.Options;
				var tutorInfo = new TutorialInfo
				{
					Text = "[28563]Monuments could be set in via the Upgrades tab. Open it to know how to do it.",
					DimMode = TutorialBackgroundDim.ExtraDark,
					Accent = TutorialAccent.Fade,
					Highlight = TutorialHighlight.FingerTap,
					CustomHighlightSetup = w => TutorialScene.CommonSetupCustomHighlight(w, tutorLayer),
					CalcTargetPoint = () => button.CalcPositionInSpaceOf(The.World),
					SamAnimation = TravelMatch.Types.Sam.SamAnimation.MapMenu,
					CloseMode = TutorialCloseMode.ManualNonBlocking
			};
				yield return ui.SidePanel.CurrentChildPages.UpgradesButtonStateAni.Enable(false);
				ui.EventQueue.Clear();
				var tutor = map.ShowTutorialScene(tutorInfo, City.BuildYourIsland);
				using (button.PushToLayer(tutorLayer))
				using (button.RestrictInputScopeForTutorialClick(tutor))
				{
					using (new LockingFrame("MonumentsUnlockTutorial"))
					{
						yield return 0.4f;
					}
					yield return tutor.WaitForDisappear();
				}
			}
		}

		/// <summary>
		/// Gated by a flag on the map rather than a TutorialType. The flag is cleared, and the
		/// event's shown flag set, before the tutorial appears, so it runs once per time the map
		/// sets it.
		/// </summary>
		IEnumerator<object> UpgradesReminderTutorial()
		{
			if (!map.RunUpgradesReminderTutorial)
			{
				yield break;
			}

			map.RunUpgradesReminderTutorial = false;
			map.Event.UpgradesReminderTutorial1Shown = true;

			
			var button = ui.SidePanel.CurrentChildPages.UpgradesButton;
			var tutorLayer = Layer.Options;
			var tutorInfo = new TutorialInfo
			{
				Text = "[30052]The premium buildings are waiting for you! Upgrades will make your Private Island shine!",
				DimMode = TutorialBackgroundDim.ExtraDark,
				Accent = TutorialAccent.Fade,
				Highlight = TutorialHighlight.FingerTap,
				CustomHighlightSetup = w => TutorialScene.CommonSetupCustomHighlight(w, tutorLayer),
				CalcTargetPoint = () => button.CalcPositionInSpaceOf(The.World),
				SamAnimation = TravelMatch.Types.Sam.SamAnimation.MapMenu,
				CloseMode = TutorialCloseMode.ClickThrough
			};
			yield return ui.SidePanel.CurrentChildPages.UpgradesButtonStateAni.Enable(false);
			ui.EventQueue.Clear();
			var tutor = map.ShowTutorialScene(tutorInfo, City.BuildYourIsland);
			using (button.PushToLayer(tutorLayer))
			{
				using (new LockingFrame("UpgradesReminderTutorial"))
				{
					yield return 0.4f;
				}
				yield return tutor.WaitClickThrough();
			}
		}
		
		/// <summary>
		/// Uses the same first-skin affordability rule as the click path, but reaches the economy
		/// manager through map.Event.
		/// </summary>
		private bool CanSpotBeBuild(Spot s)
		{
			return map.Event.EconomyManager.CanBuildSpot(s.Model, s.AvailiableSkins.First().Model);
		}
	}
}
