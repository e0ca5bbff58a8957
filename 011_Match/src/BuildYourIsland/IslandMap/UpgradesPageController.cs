/*
 * Runs the upgrades page of one area's side panel on the island map as a coroutine event handler.
 * HandleEvent matches each side-panel event by type, drops clicks that belong to other areas, and
 * drives economy changes, slot animations and camera flights in order. Some branches end the page
 * with ExitLoop, either to a SpotsPageController or with null. Unmatched events go to the base
 * controller. RunStartupTasks shows a one-time arrow tutorial that points at the build button of a
 * purchased but unbuilt monument. UnselectAllSlots and PrepareForReskinMenu are shared steps used
 * by several branches.
 */
namespace Match.BuildYourIsland.IslandMap
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Lime;
	using Match.BuildYourIsland.IslandMap.Interface.SidePanel;
	using Match.BuildYourIsland.IslandMap.MonumentsSummary;
	using Match.Tutorial;
	using WidgetExtensions = Match.WidgetExtensions;

	public class UpgradesPageController : AreaContentPageController
	{
		public UpgradesPageController(Area area, IslandMapDialog map)
			: base(area, map)
		{
		}

		public override IEnumerator<object> HandleEvent(object @event, TaskResult<bool> wasHandled)
		{
			// Starts as handled; only the default branch clears it. Clicks for another area break
			// out early with the flag still true, so they are swallowed here and never reach the
			// base handler.
			wasHandled.Value = true;

			switch (@event)
			{
				case BuildingsClicked _:
					// The spot list is rebuilt and the unseen-upgrades indicator is set to the
					// current count before the page switch starts, so the spots page is up to date
					// when it slides in.
					yield return this.sidePanel.CurrentChildPages.RebuildSpotList();

					this.sidePanel.CurrentChildPages.UpgradesIndicationAni.AdjustForCount(
						this.map.EconomyManager.GetUpgradesUnseenActivityCount(this.area.Model), false);

					WaitPredicate pageTask = this.sidePanel.CurrentChildPages.PageSwitchAni.SwitchState(
						Interface.SidePanel.AreaChildPages.Page.Spots, false);

					// Union counters are hidden only when pearls are accessible, and in that case
					// the page switch also waits for them to hide.
					if (this.map.EconomyManager.CanAccessPearls())
					{
						pageTask = TaskExtensions.WaitAll(pageTask, this.ui.CountersGroup.HideUnionCounters(true));
					}

					yield return pageTask;
					this.ExitLoop(new SpotsPageController(this.area, this.map));

					break;
				case Interface.SidePanel.UpgradeToggleClicked upgradeToggleClickedEvent:
				{
					PremiumUpgradeSlot clickedSlot = upgradeToggleClickedEvent.Value;
					Upgrade clickedUpgrade = clickedSlot.Upgrade;
					// A null upgrade compares unequal to the area, so an empty slot is ignored the
					// same way as another area's upgrade.
					bool isTargetAreaUpgrade = clickedUpgrade?.Area == this.area;
					if (!isTargetAreaUpgrade)
					{
						break;
					}

					// The camera flight ends early if any focus-interrupting event arrives,
					// whichever happens first.
					yield return TaskExtensions.WaitAny(
						this.map.ZoomAndFlyTo(upgradeToggleClickedEvent.Value.Upgrade),
						this.ui.EventQueue.WaitEvent<Interface.SidePanel.IFocusInteraptorEvent>());

					// Upgrades that share a spot are exclusive. Activating one first deactivates
					// every shared upgrade in the economy, then activates and marks seen the
					// clicked one.
					bool wasNotActive = !clickedUpgrade.Model.IsActive;
					if (wasNotActive)
					{
						EconomyManager.UpgradeModel[] sharedUpgrades = clickedUpgrade.Model.GetSharedUpgrades();
						foreach (EconomyManager.UpgradeModel sharedUpgrade in sharedUpgrades)
						{
							this.map.EconomyManager.TryDeactivateUpgrade(sharedUpgrade);
						}

						this.map.EconomyManager.ActivateUpgrade(clickedUpgrade.Model);
						this.map.EconomyManager.MakeUpgradeSeen(clickedUpgrade.Model);
						clickedSlot.IndicationAni.Disable(false);
						clickedSlot.StateAni.SwitchState(PremiumUpgradeSlot.SlotState.Active, false);

						WaitPredicate deactivateActiveUpgradesTask = null;
						// Only shared upgrades whose view is still Active are animated out. Their
						// slots flip to Inactive right away, and their deactivation animations are
						// chained into one WaitAll so they run together.
						IEnumerable<Upgrade> upgradesToDeactivate = clickedUpgrade.GetSharedUpgrades()
							.Where(u => u.StateAni.State == Upgrade.StateAnimation.UpgradeState.Active);
						foreach (Upgrade upgrade in upgradesToDeactivate)
						{
							((PremiumUpgradeSlot)this.sidePanel.GetSlot(upgrade)).StateAni.SwitchState(
								PremiumUpgradeSlot.SlotState.Inactive, false);

							deactivateActiveUpgradesTask = TaskExtensions.WaitAll(
								deactivateActiveUpgradesTask, upgrade.StateAni.Deactivate(false, true));
						}

						yield return deactivateActiveUpgradesTask;
						// The clicked upgrade's activate animation starts only after every shared
						// upgrade has finished deactivating, so two shared upgrades never look
						// active at the same moment.
						clickedUpgrade.StateAni.Activate(false);
					}
					else
					{
						this.map.EconomyManager.DeactivateUpgrade(clickedUpgrade.Model);
						clickedSlot.StateAni.SwitchState(PremiumUpgradeSlot.SlotState.Inactive, false);
						// The deactivation animation is started but not awaited, so the handler
						// returns at once.
						clickedUpgrade.StateAni.Deactivate(false, true);
					}

					break;
				}
				case Interface.SidePanel.EffectToggleClicked effectToggleClickedEvent:
				{
					EffectSlot clickedSlot = effectToggleClickedEvent.Value;
					Effect clickedEffect = clickedSlot.Effect;
					bool isTargetAreaEffect = clickedEffect?.Area == this.area;
					if (!isTargetAreaEffect)
					{
						break;
					}

					yield return TaskExtensions.WaitAny(
						this.map.ZoomAndFlyTo(effectToggleClickedEvent.Value.Effect),
						this.ui.EventQueue.WaitEvent<Interface.SidePanel.IFocusInteraptorEvent>());

					// One effect per area is active at a time. The list is collected before the
					// clicked effect is activated; because the clicked effect was inactive, it is
					// never in that list. Example: effects A(active), B, C, and the user clicks C.
					// A is deactivated, C is activated, then A's slot and view switch to Inactive.
					if (!clickedEffect.Model.IsActive)
					{
						Effect[] activeEffects = clickedEffect.Area.Effects.Where(e => e.Model.IsActive).ToArray();
						foreach (Effect effect in activeEffects)
						{
							this.map.EconomyManager.DeactivateEffect(effect.Model);
						}

						this.map.EconomyManager.ActivateEffect(clickedEffect.Model);
						this.map.EconomyManager.MakeEffectSeen(clickedEffect.Model);
						clickedSlot.IndicationAni.Disable(false);
						clickedSlot.StateAni.SwitchState(EffectSlot.SlotState.Active, false);
						clickedEffect.StateAni.SwitchState(Effect.EffectState.Active, false);

						foreach (Effect activeEffect in activeEffects)
						{
							this.sidePanel.GetSlot(activeEffect).StateAni.SwitchState(
								EffectSlot.SlotState.Inactive, false);

							activeEffect.StateAni.SwitchState(Effect.EffectState.Inactive, false);
						}
					}
					else
					{
						this.map.EconomyManager.DeactivateEffect(clickedEffect.Model);
						clickedSlot.StateAni.SwitchState(EffectSlot.SlotState.Inactive, false);
						clickedEffect.StateAni.SwitchState(Effect.EffectState.Inactive, false);
					}

					break;
				}
				case Interface.SidePanel.UpgradeClicked upgradeClickedEvent:
				{
					bool isTargetAreaUpgrade = upgradeClickedEvent.Value.Upgrade?.Area == this.area;
					if (!isTargetAreaUpgrade)
					{
						break;
					}

					// Map dragging stays locked for the whole build flow. Both yield break and
					// break leave the using block, so the lock is released on every path.
					using (IslandMapDialog.DraggingLock _ = this.map.LockDragging())
					{
						BasicUpgradeSlot clickedSlot = upgradeClickedEvent.Value;
						Upgrade upgrade = clickedSlot.Upgrade;
						if (upgrade.Model.IsBuilt)
						{
							// An already built upgrade ends the handler here; wasHandled stays
							// true and nothing else runs.
							yield break;
						}

						if (!this.map.EconomyManager.CanBuildUpgrade(upgrade.Model))
						{
							break;
						}

						this.map.EconomyManager.MakeUpgradeSeen(upgrade.Model);
						// Other slots are deselected and the clicked one is selected before the
						// camera moves, so only the slot being built stays highlighted.
						this.UnselectAllSlots(clickedSlot);
						clickedSlot.SelectionAni.Select();
						yield return this.PrepareForReskinMenu(upgrade);
						var controllerResult = new TaskResult<UpgradePurchaseResult>();
						yield return CommonFunctional.BuildUpgrade(upgrade, controllerResult);

						// Declined reopens the panel. ForceExit returns the map to its default
						// state and leaves the page. Any result value other than the three listed
						// throws.
						switch (controllerResult.Value)
						{
							case UpgradePurchaseResult.Declined:
								yield return this.ui.SidePanel.ResetCurrentChildPage();
								yield return this.ui.OpenSidePanel();
								break;
							case UpgradePurchaseResult.ForceExit:
								yield return CommonFunctional.ShowDefaultState(this.map);
								this.ExitLoop(null);
								break;
							case UpgradePurchaseResult.Confirmed:
								yield return this.map.EventSystem.RaiseTrigger(new UpgradeBuiltTrigger {
									Upgrade = upgrade
								});

								// After a confirmed build the panel reopens only if some upgrade
								// in this area can still be purchased; otherwise the map goes back
								// to its default state and the page exits.
								if (upgrade.Area.Upgrades.Any(u => this.map.EconomyManager.CanPurchaseUpgrade(u.Model, true)))
								{
									yield return this.ui.SidePanel.ResetCurrentChildPage();
									yield return this.ui.OpenSidePanel();
								}
								else
								{
									yield return CommonFunctional.ShowDefaultState(this.map);
									this.ExitLoop(null);
								}

								break;
							default:
								throw new NotImplementedException();
						}
					}

					break;
				}
				case Interface.SidePanel.EffectClicked effectClickedEvent:
				{
					bool isTargetAreaEffect = effectClickedEvent.Value.Effect?.Area == this.area;
					if (!isTargetAreaEffect)
					{
						break;
					}

					using (IslandMapDialog.DraggingLock _ = this.map.LockDragging())
					{
						EffectSlot clickedSlot = effectClickedEvent.Value;
						Effect effect = clickedSlot.Effect;
						if (effect.Model.IsBuilt)
						{
							yield break;
						}

						if (!this.map.EconomyManager.CanBuildEffect(effect.Model))
						{
							break;
						}

						this.map.EconomyManager.MakeEffectSeen(effect.Model);
						this.UnselectAllSlots(clickedSlot);
						clickedSlot.SelectionAni.Select();
						// Unlike the upgrade branch, the slot's "new" label is also turned off,
						// and no built trigger is raised after confirmation.
						clickedSlot.NewLabelAni.Disable();
						yield return this.PrepareForReskinMenu(effect);
						var controllerResult = new TaskResult<UpgradePurchaseResult>();
						yield return CommonFunctional.BuildEffect(effect, controllerResult);

						switch (controllerResult.Value)
						{
							case UpgradePurchaseResult.Declined:
								yield return this.ui.SidePanel.ResetCurrentChildPage();
								yield return this.ui.OpenSidePanel();
								break;
							case UpgradePurchaseResult.ForceExit:
								yield return CommonFunctional.ShowDefaultState(this.map);
								this.ExitLoop(null);
								break;
							case UpgradePurchaseResult.Confirmed:
								// Whether to stay on the panel is decided by the area's upgrades,
								// with the same test as in the upgrade branch.
								if (effect.Area.Upgrades.Any(u => this.map.EconomyManager.CanPurchaseUpgrade(u.Model, true)))
								{
									yield return this.ui.SidePanel.ResetCurrentChildPage();
									yield return this.ui.OpenSidePanel();
								}
								else
								{
									yield return CommonFunctional.ShowDefaultState(this.map);
									this.ExitLoop(null);
								}

								break;
							default:
								throw new NotImplementedException();
						}
					}

					break;
				}
				case Interface.SidePanel.MonumentSummaryClicked _:
				{
					// The panel closes while either the union counters or the ticket counter hide,
					// depending on IsUnion. HideAll runs only after both have finished.
					WaitPredicate closeSidePanelTask = TaskExtensions.WaitAll(
						this.sidePanel.OpenCloseAni.Close(false),
						this.ui.CountersGroup.IsUnion
							? this.ui.CountersGroup.HideUnionCounters(false)
							: this.ui.TicketCounter.ShowHideAni.Hide());

					WaitPredicate onCloseSidePanelTask = closeSidePanelTask.ContinueWith(() => this.ui.HideAll());

					// The close task is handed to the monument sequence, and the page exits when
					// the sequence returns.
					yield return CommonFunctional.ProcessMonumentSequence(
						this.map, MonumentDialogResult.Summary, null, onCloseSidePanelTask);

					this.ExitLoop(null);
					break;
				}
				case Interface.SidePanel.MonumentClicked monumentClickedEvent:
				{
					bool isTargetAreaMonument = monumentClickedEvent.Value.Monument?.Area == this.area;
					if (!isTargetAreaMonument)
					{
						break;
					}

					Monument monument = monumentClickedEvent.Value.Monument;
					// An unpurchased monument opens the purchase dialog only if it can be bought;
					// otherwise the handler simply ends.
					if (!monument.Model.IsPurchased)
					{
						bool canPurchaseMonument = this.map.EconomyManager.CanPurchaseMonument(monument.Model);
						if (!canPurchaseMonument)
						{
							yield break;
						}

						var buyMonumentDialog = new BuyMonumentDialog(this.map.Event, monument.Model, true);

						yield return buyMonumentDialog.WaitFlowFinished();

						bool isMonumentPurchased = buyMonumentDialog.IsPurchased;
						// A declined purchase closes the dialog and waits for it to disappear
						// before leaving, so the dialog never stays on screen.
						if (!isMonumentPurchased)
						{
							buyMonumentDialog.Close();
							yield return buyMonumentDialog.WaitForDisappear();
							break;
						}

						// The economy change is saved right after purchase, before any UI refresh.
						this.map.EconomyManager.PurchaseMonument(monument.Model);
						The.ApplicationData.Save();

						yield return this.sidePanel.ResetCurrentChildPage();
						Interface.SidePanel.MonumentSlot slot = this.sidePanel.GetSlot(monument);
						// The slot is set to Locked under the dialog, then animated to NoSkin only
						// once the dialog is gone, so the player sees the change.
						slot.StateAni.SwitchState(MonumentsSummary.MonumentSlot.SlotState.Locked, true);

						buyMonumentDialog.Close();
						yield return buyMonumentDialog.WaitForDisappear();

						yield return slot.StateAni.SwitchState(MonumentsSummary.MonumentSlot.SlotState.NoSkin);
						break;
					}

					MonumentStatue currentSkin = monument.CurrentSkin;

					// A purchased monument goes straight into the reskin flow: panel hidden,
					// camera on the monument, then back to the default state and the page exits.
					yield return this.PrepareForReskinMenu(monument);

					yield return this.map.ZoomAndFlyTo(monument);
					yield return CommonFunctional.ReskinMonument(this.map, monument);
					yield return CommonFunctional.ShowDefaultState(this.map);
					this.ExitLoop(null);

					break;
				}
				case Interface.SidePanel.MonumentFocusClicked monumentEvent:
				{
					bool isTargetAreaMonument = monumentEvent.Value.Monument?.Area == this.area;
					// Focusing is skipped for monuments that are not built yet, as well as for
					// other areas.
					if (!isTargetAreaMonument || !monumentEvent.Value.Monument.IsBuilt)
					{
						break;
					}

					using (IslandMapDialog.DraggingLock _ = this.map.LockDragging())
					{
						// Deselecting the other slots and selecting this one run together, then
						// the camera flies with the same interruptible wait as the toggle
						// branches.
						yield return TaskExtensions.WaitAll(
							this.UnselectAllSlots(monumentEvent.Value), monumentEvent.Value.SelectionAni.Select());

						yield return TaskExtensions.WaitAny(
							this.map.ZoomAndFlyTo(monumentEvent.Value.Monument),
							this.ui.EventQueue.WaitEvent<Interface.SidePanel.IFocusInteraptorEvent>());
					}

					break;
				}
				case Interface.SidePanel.UpgradeFocusClicked upgradeEvent:
				{
					bool isTargetAreaUpgrade = upgradeEvent.Value.Upgrade?.Area == this.area;
					if (!isTargetAreaUpgrade)
					{
						break;
					}

					yield return TaskExtensions.WaitAll(
						this.UnselectAllSlots(upgradeEvent.Value), upgradeEvent.Value.SelectionAni.Select());

					yield return TaskExtensions.WaitAny(
						this.map.ZoomAndFlyTo(upgradeEvent.Value.Upgrade),
						this.ui.EventQueue.WaitEvent<Interface.SidePanel.IFocusInteraptorEvent>());

					break;
				}
				case Interface.SidePanel.EffectFocusClicked effectEvent:
				{
					bool isTargetAreaEffect = effectEvent.Value.Effect?.Area == this.area;
					if (!isTargetAreaEffect)
					{
						break;
					}

					yield return TaskExtensions.WaitAll(
						this.UnselectAllSlots(effectEvent.Value), effectEvent.Value.SelectionAni.Select());

					yield return TaskExtensions.WaitAny(
						this.map.ZoomAndFlyTo(effectEvent.Value.Effect),
						this.ui.EventQueue.WaitEvent<Interface.SidePanel.IFocusInteraptorEvent>());

					break;
				}
				default:
					wasHandled.Value = false;
					break;
			}

			if (!wasHandled.Value)
			{
				yield return base.HandleEvent(@event, wasHandled);
			}
		}

		protected override IEnumerator<object> RunStartupTasks()
		{
			yield return this.BuildMonumentTutorial();
		}

		/// <summary>
		/// Gathers every selectable slot in the upgrade scroll view except those passed in and
		/// waits for all their unselect animations together. With no arguments, every slot is
		/// unselected.
		/// </summary>
		private WaitPredicate UnselectAllSlots(params ISelectableSlot[] except)
		{
			return TaskExtensions.WaitAll(
				this.sidePanel.CurrentChildPages
					.UpgradeScrollView
					.Slots
					.OfType<ISelectableSlot>()
					.Except(except)
					.Select(s => s.SelectionAni.Unselect()));
		}

		/// <summary>
		/// The flight starts before the panel closes, so it runs alongside the closing animations.
		/// The map-shift lock is held while the panel closes and hides, and the method waits for
		/// both the hide and the flight.
		/// </summary>
		private IEnumerator<object> PrepareForReskinMenu(ICameraZoomable zoomable)
		{
			yield return this.UnselectAllSlots();
			WaitPredicate flyTask = this.map.ZoomAndFlyTo(zoomable);

			using (IslandMapDialog.SidePanelMapShiftLock _ = this.map.CompensateShift())
			{
				yield return TaskExtensions.WaitAll(
					this.sidePanel.OpenCloseAni.Close(false),
					this.ui.CountersGroup.HideUnionCounters(false));

				yield return TaskExtensions.WaitAll(
					this.sidePanel.ShowHideAni.Hide(), flyTask);
			}
		}

		private IEnumerator<object> NoMonumentsAvailiableTutorial()
		{
			var info = new TutorialInfo {
				Text = "[26864]Monuments are the most valuable buildings on your Island! Don't miss incoming events to have a possibility to earn them!",
				Accent = TutorialAccent.None,
				SamAnimation = TravelMatch.Types.Sam.SamAnimation.Talk1,
				CloseMode = TutorialCloseMode.TapAnywhere
			};

			yield return this.map.ShowTutorialScene(info).WaitForDisappear();
		}

		private IEnumerator<object> NoStatuesAvailiableTutorial()
		{
			var info = new TutorialInfo {
				Text = "[26865]You have placed all the Monuments you have for the moment. Don't miss the incoming events to earn new ones!",
				Accent = TutorialAccent.None,
				SamAnimation = TravelMatch.Types.Sam.SamAnimation.Talk1,
				CloseMode = TutorialCloseMode.TapAnywhere
			};

			yield return this.map.ShowTutorialScene(info).WaitForDisappear();
		}

		/// <summary>
		/// Runs at most once, only when some monument slot holds a purchased but unbuilt monument.
		/// The first such slot in list order is the target.
		/// </summary>
		private IEnumerator<object> BuildMonumentTutorial()
		{
			bool isMonumentBuildTutorialShown = TutorialType.BuildYourIslandMonumentBuild.IsShown();
			if (isMonumentBuildTutorialShown)
			{
				yield break;
			}

			Interface.SidePanel.MonumentSlot targetMonumentSlot = this.ui.SidePanel.CurrentChildPages.MonumentSlots.FirstOrDefault(slot =>
				slot.Monument.Model.IsPurchased && !slot.Monument.IsBuilt);

			if (targetMonumentSlot == null)
			{
				yield break;
			}

			// All three monument tutorials are marked shown before the scene appears, so leaving
			// it partway does not bring any of them back.
			TutorialType.BuildYourIslandMonumentBuild.SetAsShown(null, false);
			TutorialType.BuildYourIslandMonumentUpgradesTab.SetAsShown(null, false);
			TutorialType.BuildYourIslandMonumentSidePanel.SetAsShown(null, false);

			// Scrolling is locked so the target slot stays where the arrow points. The loaded
			// scene asset is disposed when the tutorial ends.
			using (ui.SidePanel.CurrentChildPages.SpotScrollView.LockScrolling())
			{
				yield return new NodeAssetLoader<Frame>(map.Event.TutorialSilentScenePath, out var sceneResult).LoadAsyncTask();

				using (sceneResult.Asset)
				{
					// The target point and arrow offset are recomputed every frame from live
					// widget positions. The offset goes from the slot's center to its build
					// button.
					var info = new TutorialInfo {
						Highlight = TutorialHighlight.Arrow,
						CloseMode = TutorialCloseMode.ManualNonBlocking,
						CalcTargetPoint = () => targetMonumentSlot.Root.GlobalCenter,
						CalcHighlightOffset = () => targetMonumentSlot.BuildButton.GlobalCenter - targetMonumentSlot.Root.GlobalCenter,
						UpdateHighlightEveryFrame = true
					};

					// Pending events are cleared before the tutorial appears, so queued clicks are
					// not handled after it.
					ui.EventQueue.Clear();

					TutorialScene scene = map.ShowTutorialScene(info, customScene: sceneResult.Asset);

					// Input is limited to the build button for as long as the tutorial scene is
					// visible.
					using (WidgetExtensions.RestrictInputScopeForTutorialClick(targetMonumentSlot.BuildButton, scene))
					{
						yield return scene.WaitForDisappear();
					}
				}
			}
		}
	}
}
