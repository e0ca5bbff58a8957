/*
 * Coroutines that drive the island map's multi-step flows: building and reskinning spots,
 * upgrades, effects and monuments, finishing and unlocking areas, completing fame thresholds, and
 * opening shop and promo dialogs. Most build flows follow one pattern: lock dragging and camera
 * focus, run a menu controller that fills a TaskResult, then branch on that result. On
 * confirmation they commit the change to the map's EconomyManager before animating counters and
 * flying fame. CompleteThresholds and TryActivateTicketMania then run, and application data is
 * saved. Nothing runs until the returned enumerators are iterated as coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland.IslandMap.Interface;
using Match.BuildYourIsland.IslandMap.Interface.ProgressBar;
using Match.BuildYourIsland.IslandMap.Interface.SidePanel;
using Match.BuildYourIsland.TicketMania;
using Match.Tutorial;
using TravelMatch.Types.Components;
using Yuzu;

namespace Match.BuildYourIsland.IslandMap;

/// <summary>
/// Stateless helpers: every method gets the map dialog as an argument or casts it from the passed
/// object's area, so all state lives on the map, its UI and its EconomyManager.
/// </summary>
public static class CommonFunctional
{
	public static IEnumerator<object> ShowDefaultState(IslandMapDialog map, bool instant = false)
	{
		var ui = map.UI;

		yield return TaskExtensions.WaitAll(ui.SidePanel.OpenCloseAni.Close(instant),
			ui.CountersGroup.HideUnionCounters(instant: instant));

		yield return ui.ReskinMenu.ShowHideAni.Hide(instant);

		// Runs only while the badge group is hidden, so the manual badge refresh and the
		// show-then-hide pass happen out of view before the group is shown at the end.
		if (!ui.Badges.ShowHideAni.IsShown)
		{
			var manualControlBadges = ui.Badges.BadgeManager.Badges.OfType<IManualControlBadge>();

			foreach (var badge in manualControlBadges)
			{
				badge.RefreshShown();
			}

			ui.Badges.BadgeManager.TryShowBadges(true);
			ui.Badges.BadgeManager.TryHideBadges(true);
		}

		// The pearl counter is included only under the same condition OpenShopDialogInternal uses
		// to add the Pearls page; otherwise a null entry takes its place in the wait list.
		yield return TaskExtensions.WaitAll(ui.BottomHud.ShowHideAni.Show(instant), ui.OptionsButton.ShowHideAni.Show(instant), ui.SidePanel.ShowHideAni.Show(instant), ui.SidePanel.RefreshIndication(instant),
			ui.TicketCounter.ShowHideAni.Show(instant), map.EconomyManager.CanAccessPearls() && TutorialType.BuildYourIslandSkinOfferIntroductionTutorial.IsShown() ? ui.PearlCounter.ShowHideAni.Show(instant) : null!, ui.ProgressBar.ShowHideAni.Show(instant),
			ui.Badges.ShowHideAni.Show(instant));
	}

	/// <summary>
	/// A spot is previewed with its first available skin, then the reskin menu decides;
	/// buildConfirmed is filled by the controller inside ReskinInternal. Both locks are held for
	/// the whole flow, including threshold rewards and ticket mania.
	/// </summary>
	public static IEnumerator<object> BuildSpot(Spot spot, TaskResult<bool> buildConfirmed, NodeAssetLoader<Widget> skinLoader = null)
	{
		var map = (spot.Area.MapDialog as IslandMapDialog)!;

		using (map.LockDragging())
		using (map.LockFocusOn(spot))
		{
			yield return spot.StateAni.Build(spot.AvailiableSkins.First(), false, skinLoader);

			// Until the skin selection tutorial has been shown, the exit button stays disabled, so
			// the first build cannot be left through it.
			if (!TutorialType.BuildYourIslandSpotSkinSelection.IsShown())
			{
				map.UI.ReskinMenu.ExitButton.SetEnabled(false);
			}

			yield return ReskinInternal(map, spot, buildConfirmed);
			map.UI.ReskinMenu.ExitButton.SetEnabled(true);

			// A declined build only reverts the preview animation; the economy is never touched on
			// this path.
			if (!buildConfirmed.Value)
			{
				yield return spot.StateAni.RevertBuild();
				yield break;
			}

			// The economy commit comes before any counter animation, so the later Save persists
			// the build even if the animations are skipped by tapping.
			map.EconomyManager.BuildSpot(spot.Model, spot.CurrentSkin!.Model);

			using (new TapToSkipLock(map.UI.TapToSkip))
			{
				yield return map.UI.TicketCounter.ShowHideAni.Show(false);
				yield return map.UI.TicketCounter.Substract(spot.Model.BuildCost);
				// Confirm hands back two waits: the awaiter gates the start of the fame flight,
				// while the returned predicate covers the rest of the confirmation and is awaited
				// after the flight.
				var confirmPredicate = spot.ConfirmationAni.Confirm(out var confirmAwaiter, false);
				yield return confirmAwaiter;

				using (map.UI.ProgressBar.Root.PushToLayer(Layer.ShopCoinEffect))
				{
					yield return FlyResources(map, spot.ResourceSubstractSpotWidget, spot.Model.FameReward);
				}

				yield return confirmPredicate;
			}

			// Thresholds are completed only after the fame has landed on the bar, and the area is
			// synchronised afterwards so it reflects any rewards.
			yield return CompleteThresholds(map);
			spot.Area.SynchronizeState();

			yield return TryActivateTicketMania(map);

			map.Event.StarterPack.TryStartAvailabilityCountdown();

			The.ApplicationData.Save();
		}
	}

	/// <summary>
	/// The other active shared upgrades are deactivated while the chosen upgrade is activated as a
	/// preview. The menu opens in a mode picked by affordability and the camera flies, all in
	/// parallel. The controller then sets controllerResult.
	/// </summary>
	public static IEnumerator<object> BuildUpgrade(Upgrade upgrade, TaskResult<UpgradePurchaseResult> controllerResult)
	{
		var map = (upgrade.Area.MapDialog as IslandMapDialog)!;

		using (map.LockDragging())
		using (map.LockFocusOn(upgrade))
		{
			yield return TaskExtensions.WaitAll(
				TaskExtensions.WaitAll(upgrade.GetSharedUpgrades().Where(u => u.StateAni.State is Upgrade.StateAnimation.UpgradeState.Active).Select(u => u.StateAni.Deactivate(false, false))),
				upgrade.StateAni.Activate(false),
				map.UI.OpenReskinMenu(upgrade, map.EconomyManager.CanPurchaseUpgrade(upgrade.Model, true) ? UpgradePurchaseMode.EnoughToBuild : UpgradePurchaseMode.NotEnoughToBuild),
				map.ZoomAndFlyTo(upgrade, false, false));

			yield return new UpgradePurchaseController(map, upgrade, controllerResult).Run();
		}

		// The branch runs after the drag and focus locks are released.
		switch (controllerResult.Value)
		{
			// On decline or forced exit the previewed upgrade is turned off and the shared
			// upgrades whose model is active are turned back on, so the visuals match the model
			// again. Any other result value throws.
			case UpgradePurchaseResult.Declined:
			case UpgradePurchaseResult.ForceExit:
				yield return upgrade.StateAni.Deactivate(false, false);
				yield return TaskExtensions.WaitAll(upgrade.GetSharedUpgrades().Where(u => u.Model.IsActive).Select(u => u.StateAni.Activate(false)));
				break;
			case UpgradePurchaseResult.Confirmed:
				map.EconomyManager.PurchaseUpgrade(upgrade.Model);

				using (new TapToSkipLock(map.UI.TapToSkip))
				{
					// Premium upgrades are paid from pearls, all others from tickets.
					if (upgrade.Model.IsPremium)
					{
						yield return map.UI.PearlCounter.ShowHideAni.Show(false);
						yield return map.UI.PearlCounter.Substract(upgrade.Model.BuildCost);
					}
					else
					{
						yield return map.UI.TicketCounter.ShowHideAni.Show(false);
						yield return map.UI.TicketCounter.Substract(upgrade.Model.BuildCost);
					}

					yield return FlyResources(map, upgrade.FlyResourcesStartWidget, upgrade.Model.FameReward);
				}

				yield return CompleteThresholds(map);

				upgrade.Area.SynchronizeState();

				yield return TryActivateTicketMania(map);

				The.ApplicationData.Save();
				break;
			default:
				throw new ArgumentOutOfRangeException(nameof(controllerResult));
		}
	}

	/// <summary>
	/// Same pattern as BuildUpgrade, but over the effects of the area; effects are always paid in
	/// pearls, with no fame flight or threshold step.
	/// </summary>
	public static IEnumerator<object> BuildEffect(Effect effect, TaskResult<UpgradePurchaseResult> controllerResult)
	{
		var map = (effect.Area.MapDialog as IslandMapDialog)!;

		using (map.LockDragging())
		using (map.LockFocusOn(effect))
		{
			yield return TaskExtensions.WaitAll(TaskExtensions.WaitAll(effect.Area.Effects
					.Where(e => e.StateAni.State is Effect.EffectState.Active)
					.Select(e => e.StateAni.SwitchState(Effect.EffectState.Inactive, false))),
				effect.StateAni.SwitchState(Effect.EffectState.Active, false),
				map.UI.OpenReskinMenu(effect, map.EconomyManager.CanPurchaseEffect(effect.Model, true) ? UpgradePurchaseMode.EnoughToBuild : UpgradePurchaseMode.NotEnoughToBuild),
				map.ZoomAndFlyTo(effect));

			yield return new EffectReskinController(map, effect, controllerResult).Run();
		}

		switch (controllerResult.Value)
		{
			case UpgradePurchaseResult.Declined:
			case UpgradePurchaseResult.ForceExit:
				yield return TaskExtensions.WaitAll(effect.StateAni.SwitchState(Effect.EffectState.Inactive, false),
					TaskExtensions.WaitAll(effect.Area.Effects.Where(e => e.Model.IsActive).Select(e => e.StateAni.SwitchState(Effect.EffectState.Active, false))));
				break;
			case UpgradePurchaseResult.Confirmed:
				// Each effect that is active in the model's area is deactivated first, so the
				// purchased effect does not end up alongside one that was active before.
				foreach (var activeEffect in effect.Model.Area.Effects.Where(e => e.IsActive))
				{
					map.EconomyManager.DeactivateEffect(activeEffect);
				}

				map.EconomyManager.PurchaseEffect(effect.Model);

				using (new TapToSkipLock(map.UI.TapToSkip))
				{
					yield return map.UI.PearlCounter.ShowHideAni.Show(false);
					yield return map.UI.PearlCounter.Substract(effect.Model.BuildCost);
				}

				effect.Area.SynchronizeState();
				The.ApplicationData.Save();
				break;
			default:
				throw new ArgumentOutOfRangeException(nameof(controllerResult));
		}
	}

	/// <summary>
	/// A change is detected by comparing SkinChangeCount before and after the menu; for example, 3
	/// before and 4 after plays the confirmation, which is not awaited.
	/// </summary>
	public static IEnumerator<object> ReskinSpot(IslandMapDialog map, Spot spot, TaskResult<bool> isConfirmed = null)
	{
		var prevCount = spot.SkinChangeCount;
		var finalReskinableResult = new TaskResult<IReskinable>();
		yield return ReskinInternal(map, spot, isConfirmed, finalReskinableResult, returnScaleAfterExit: true);

		if (prevCount != spot.SkinChangeCount)
		{
			spot.ConfirmationAni.Confirm(out _, true);
		}

		// The controller's final reskinable, not necessarily the spot passed in, decides what gets
		// committed.
		FinalizeReskin(finalReskinableResult.Value);
	}

	public static IEnumerator<object> ReskinMonument(IslandMapDialog map, Monument monument, TaskResult<bool> isConfirmed = null)
	{
		// The first visit to an unbuilt monument before the statue tutorial forces a choice. The
		// first statue is applied and marked seen, and exit is disabled until selection finishes.
		// The tutorial is then marked shown, so this branch runs only once.
		if (!TutorialType.BuildYourIslandMonumentStatueSelection.IsShown() && !monument.IsBuilt)
		{
			var statue = monument.AvailiableSkins.FirstOrDefault()!;
			map.EconomyManager.MakeMonumentStatueSeen(statue.Model);
			yield return monument.ApplySkin(statue);
			map.UI.ReskinMenu.ExitButton.SetEnabled(false);
			using (map.LockDragging())
			{
				yield return SelectMonumentSkin(map, monument, isConfirmed);
			}

			TutorialType.BuildYourIslandMonumentStatueSelection.SetAsShown(null);
			map.UI.ReskinMenu.ExitButton.SetEnabled(true);
		}
		else
		{
			yield return SelectMonumentSkin(map, monument, isConfirmed);
		}
	}

	private static IEnumerator<object> SelectMonumentSkin(IslandMapDialog map, Monument monument, TaskResult<bool> isConfirmed)
	{
		var finalReskinableResult = new TaskResult<IReskinable>();
		yield return ReskinInternal(map, monument, isConfirmed, finalReskinableResult, returnScaleAfterExit: true);

		FinalizeReskin(finalReskinableResult.Value);
	}

	/// <summary>
	/// Commits only when the displayed skin differs from the model's skin; a monument's displayed
	/// skin may be null and is then passed as null. Data is saved in every case.
	/// </summary>
	private static void FinalizeReskin(IReskinable finalReskinable)
	{
		if (finalReskinable is Spot finalSpot && finalSpot.CurrentSkin.Model != finalSpot.Model.CurrentSkin)
		{
			finalSpot.Area.MapDialog.EconomyManager.UseSpotSkin(finalSpot.Model, finalSpot.CurrentSkin.Model);
		}
		else if (finalReskinable is Monument finalMonument && finalMonument.CurrentSkin?.Model != finalMonument.Model.CurrentStatue)
		{
			finalMonument.Area.MapDialog.EconomyManager.UseMonumentStatue(finalMonument.Model, finalMonument.CurrentSkin?.Model);
		}

		The.ApplicationData.Save();
	}

	/// <summary>
	/// The caller-supplied isConfirmed is defaulted so the controller always has a result object.
	/// </summary>
	private static IEnumerator<object> ReskinInternal<T>(IslandMapDialog map, T reskinable, TaskResult<bool> isConfirmed = null, TaskResult<IReskinable> finalReskinableResult = null, bool returnScaleAfterExit = false)
		where T : IReskinable, ICameraZoomable
	{
		var oldCameraScale = map.Camera.Scale;
		isConfirmed ??= new TaskResult<bool>();
		var dragLock = map.LockDragging();
		// The drag lock from this method is released as soon as the camera flight ends, even if
		// the menu is still opening.
		yield return TaskExtensions.WaitAll(
			map.UI.OpenReskinMenu(reskinable),
			map.ZoomAndFlyTo(reskinable).ContinueWith(() =>
			{
				dragLock.Dispose();
				return null;
			}));

		var controller = new ReskinMenuController(map, reskinable, isConfirmed);
		yield return controller.Run();

		if (finalReskinableResult != null)
		{
			finalReskinableResult.Value = controller.CurrentReskinable;
		}

		// The zoom back to the scale recorded on entry keeps the current camera position, takes
		// 0.5 and is not awaited.
		if (returnScaleAfterExit)
		{
			map.ZoomAndFlyTo(map.Camera.Position, oldCameraScale, null, 0.5f);
		}
	}

	public static IEnumerator<object> FinishArea(Area current)
	{
		var map = (current.MapDialog as IslandMapDialog)!;
		var ui = map.UI;

		// NextArea is read before the completion dialog and trigger run.
		var nextArea = current.NextArea;
		yield return map.ZoomAndFlyTo(current, 0.5f);

		yield return TaskExtensions.WaitAll(
			ui.BottomHud.ShowHideAni.Hide(false),
			ui.OptionsButton.ShowHideAni.Hide(false),
			ui.SidePanel.ShowHideAni.Hide(false),
			ui.ProgressBar.ShowHideAni.Hide(false),
			ui.TicketCounter.ShowHideAni.Hide(false),
			ui.Badges.ShowHideAni.Hide(false));

		// The HUD stays hidden through the completion dialog and the unlock of the next area, and
		// the event queue is cleared once everything has run.
		yield return (new AreaCompletionDialog(current)).WaitForDisappear();

		yield return map.EventSystem.RaiseTrigger(new AreaCompleteTrigger { Area = current });

		if (nextArea != null)
		{
			yield return UnlockArea(nextArea);
		}

		map.UI.EventQueue.Clear();
	}

	public static IEnumerator<object> UnlockArea(Area area)
	{
		var map = (area.MapDialog as IslandMapDialog)!;
		// The economy unlock and state sync come before the camera flight and dialog, so the area
		// already shows its unlocked state.
		map.EconomyManager.UnlockArea(area.Model);
		area.SynchronizeState();
		yield return map.ZoomAndFlyTo(area);
		yield return new AreaOpenDialog(area).WaitTillClosed();
		yield return area.UnlockAni.Unlock(false);
		yield return map.EventSystem.RaiseTrigger(new AreaUnlockTrigger { Area = area });

		The.ApplicationData.Save();
		map.UI.EventQueue.Clear();
	}

	/// <summary>
	/// Each loop pass completes one threshold, so a large fame gain can pass several levels in a
	/// row. The tap-to-skip lock is created on the first pass and released before the reward UI so
	/// the player can interact, then re-created for the gift box animations.
	/// </summary>
	public static IEnumerator<object> CompleteThresholds(IslandMapDialog map)
	{
		var ui = map.UI;
		var progressBar = ui.ProgressBar;
		var giftBox = progressBar.GiftBox;
		TapToSkipLock finishingLock = null;

		while (map.EconomyManager.TryCompleteNextThreshold(map.Model, out var threshold))
		{
			// Saving right after each threshold completes keeps the completed state even if the
			// reward sequence is interrupted.
			The.ApplicationData.Save();
			finishingLock ??= new TapToSkipLock(ui.TapToSkip);
			yield return progressBar.ProgressAni.AdvanceProgressTo(progressBar.GoalAmount);
			// The level shown is one past the threshold's level: completing a threshold with Level
			// 2 shows level 3.
			var currentLevel = threshold.Level + 1;

			using (progressBar.Root.PushToLayer(Layer.ShopCoinEffect))
			{
				yield return progressBar.LevelCounterAni.IncreaseLevel(currentLevel);
			}

			yield return map.EventSystem.RaiseTrigger(new IslandLevelReachedTrigger
			{
				Level = currentLevel
			});

			var rewardDialog = new ThresholdRewardDialog(map.Event, giftBox.GetRewardObject(), "[26856]Tap on reward to learn more");
			yield return rewardDialog.WaitTillLoaded();
			rewardDialog.ShowWithoutUi();
			// The gift box is hidden while its reward widget flies out and is shown again after
			// the dialog.
			giftBox.Root.Visible = false;
			yield return rewardDialog.FlyWidget();
			finishingLock.Dispose();
			yield return rewardDialog.ShowUI();
			yield return rewardDialog.ShowRewards();
			yield return rewardDialog.ShowClaim();
			yield return rewardDialog.WaitTillClosed();
			// The bar is reset to the next goal while the dialog is still disappearing, so the
			// reset is not seen.
			var nextThreshold = map.EconomyManager.GetCurrentThreshold(map.Model);
			progressBar.Reset(nextThreshold.FameGoal);
			giftBox.SetupRewards(nextThreshold.Rewards);
			yield return rewardDialog.WaitForDisappear();

			finishingLock = new TapToSkipLock(map.UI.TapToSkip);

			// If any reward is a resource, a tip is shown at the bar, and the gift box reappears
			// after a short pause while both are awaited.
			if (threshold.Rewards.Any(b => b.IsResource))
			{
				var notifyAwaiter = PopupTip.ShowAtWidget(progressBar.PopupTipTarget, The.Progress.GetCurrentCity().GetResourcesAlertMessage());

				yield return 0.7f;

				giftBox.Root.Visible = true;

				yield return TaskExtensions.WaitAll(notifyAwaiter, giftBox.NewLevelAni.Show(false));
			}
			else
			{
				giftBox.Root.Visible = true;
				yield return giftBox.NewLevelAni.Show(false);
			}
		}

		var currentThreshold = map.EconomyManager.GetCurrentThreshold(map.Model);

		// Once no threshold remains, the bar advances to the fame value returned for the current
		// threshold. If no threshold completed, the lock is still null and the final dispose is
		// skipped.
		if (map.EconomyManager.TryGetFameLeftForThreshold(map.Model, currentThreshold, out var currentFameGoal))
		{
			yield return progressBar.ProgressAni.AdvanceProgressTo(currentFameGoal);
		}

		finishingLock?.Dispose();

		map.TrySkipNewStatueGlobeTutorials();
	}

	public static IEnumerator<object> FlyResources(IslandMapDialog map, Widget from, int fameCount)
	{
		var progressBar = map.UI.ProgressBar;

		var spawnContext = new TaskResult<ItemSpawnerComponent.SpawnContext>();
		// spawnContext is filled by the flying-resources animation after Run returns, so the
		// following wait polls until the context exists and has spawned an item.
		var predicate = progressBar.FameFlyingResourcesAni.Run(fameCount, from, progressBar.ThumbUpIcon!, out _, spawnContext);

		yield return Task.WaitWhile(() => spawnContext.Value == null || spawnContext.Value.ItemsSpawned == 0);
		progressBar.ShowHideAni.Show(false);

		yield return spawnContext.Value.WaitFirstItemAnimationCompleted();

		// The bar is capped at the goal: current 80 plus fame 30 with goal 100 advances only to
		// 100, and CompleteThresholds handles the rest.
		var finalValue = Math.Min(progressBar.CurrentValue + fameCount, progressBar.GoalAmount);

		yield return TaskExtensions.WaitAll(progressBar.ProgressAni.AdvanceProgressTo(finalValue), predicate);
	}

	/// <summary>
	/// exitToDefault is only ever set to true here, so the caller's initial value stands when the
	/// shop path is taken.
	/// </summary>
	public static IEnumerator<object> NotEnoughTicketsToBuild(IslandMapDialog map, TaskResult<bool> exitToDefault)
	{
		yield return TryActivateTicketMania(map);

		// The shop's ticket page opens when unpurchased offers remain or ticket mania is inactive;
		// the promo is offered only once the activation tutorial is shown.
		if (map.EconomyManager.HasAnyUnpurchasedOffers(map.Model) || !map.Event.TicketMania.IsActive())
		{
			yield return OpenShopDialog(map, ShopPages.Tickets);
		}
		else
		{
			if (!TutorialType.TicketManiaActivation.IsShown())
			{
				exitToDefault.Value = true;
				yield break;
			}

			yield return OpenTicketManiaPromoDialog(map);

			// The flag is set by OpenTicketManiaPromoDialog when the call to action is clicked,
			// and it stays set on the map.
			if (map.IsTicketManiaCTAClicked)
			{
				exitToDefault.Value = true;
			}
		}
	}

	public static IEnumerator<object> TryApplySeasonalSpecialOffer(IslandMapDialog map)
	{
		// The pending flag is consumed before any waiting, so the offer is applied at most once
		// per pending state.
		if (!map.Event.SeasonalSpecialOffer.IsApplyPending)
		{
			yield break;
		}

		map.Event.SeasonalSpecialOffer.ApplySatisfied();

		yield return map.UI.HideAll(false);

		// Collects premium pack skins on built spots that are not current, and built but inactive
		// pack upgrades and effects.
		var skins = map.Areas.SelectMany(a => a.Spots.Where(s => s.IsBuilt)
				.SelectMany(s => s.AvailiableSkins))
			.Where(s => s.Model.IsPremium && s.Model.PremiumPackName == map.Event.SeasonalSpecialOffer.PackId && !ReferenceEquals(s.Spot.CurrentSkin, s))
			.ToArray();

		var upgrades = map.Areas.SelectMany(a => a.Upgrades.Where(u => u.Model.IsPremium && u.Model.PremiumPackName == map.Event.SeasonalSpecialOffer.PackId && u.Model.IsBuilt && !u.Model.IsActive))
			.ToArray();

		var effects = map.Areas.SelectMany(a => a.Effects.Where(e => e.Model.PremiumPackName == map.Event.SeasonalSpecialOffer.PackId && e.Model.IsBuilt && !e.Model.IsActive))
			.ToArray();

		// The camera targets the area of the first skin found, else of the first upgrade, else of
		// the first effect.
		var area = (skins.FirstOrDefault()?.Spot?.Area ?? upgrades.FirstOrDefault()?.Area ?? effects.FirstOrDefault()?.Area)!;

		yield return map.ZoomAndFlyTo(area);

		var applyDialog = new ApplySkinsDialog(map.Event.SeasonalSpecialOffer);
		yield return applyDialog.WaitTillLoaded();

		var predicates = new List<WaitPredicate>();

		foreach (var skin in skins)
		{
			predicates.Add(skin.Spot.ApplySkin(skin));
		}

		foreach (var upgrade in upgrades)
		{
			predicates.Add(TaskExtensions.WaitAll(upgrade.GetSharedUpgrades().Where(u => u.StateAni.State is Upgrade.StateAnimation.UpgradeState.Active)
					.Select(u => u.StateAni.Deactivate(false)))
				.ContinueWith(() => upgrade.StateAni.Activate(false)));
		}

		foreach (var effect in effects)
		{
			predicates.Add(effect.StateAni.SwitchState(Effect.EffectState.Active, false));
			// The other effects in the same area that are not part of the offer are switched off
			// in the preview.
			predicates.AddRange(effect.Area.Effects.Except(effects).Select(e => e.StateAni.SwitchState(Effect.EffectState.Inactive, false)));
		}

		yield return TaskExtensions.WaitAll(predicates);

		foreach (var skin in skins)
		{
			skin.Spot.GlowAni.Enable(false);
		}

		foreach (var upgrade in upgrades)
		{
			upgrade.GlowAni.Enable(false);
		}

		// While the dialog is open, the player may drag within the area's bounds. Input scopes are
		// unrestricted for the map and dialog, then restricted again in reverse order.
		using (map.UnlockDragging())
		using (map.LockCameraBounds(new AreaCameraBoundsProvider(area)))
		{
			map.Root.Input.DerestrictScope();
			applyDialog.Root.Input.DerestrictScope();

			yield return applyDialog.WaitForDisappear();

			applyDialog.Root.Input.RestrictScope();
			map.Root.Input.RestrictScope();
		}

		map.UI.EventQueue.Clear();

		predicates.Clear();

		// Only confirmation writes to the economy; shared upgrades and the area's active effects
		// are deactivated before each offered one is activated.
		if (applyDialog.IsConfirmed)
		{
			foreach (var skin in skins)
			{
				map.EconomyManager.UseSpotSkin(skin.Spot.Model, skin.Model);
				skin.Spot.GlowAni.Disable(false);
			}

			foreach (var upgrade in upgrades)
			{
				foreach (var u in upgrade.Model.GetSharedUpgrades())
				{
					map.EconomyManager.TryDeactivateUpgrade(u);
				}

				map.EconomyManager.ActivateUpgrade(upgrade.Model);
				upgrade.GlowAni.Disable(false);
			}

			foreach (var effect in effects)
			{
				foreach (var activeEffect in effect.Area.Effects.Where(e => e.Model.IsActive))
				{
					map.EconomyManager.DeactivateEffect(activeEffect.Model);
				}

				map.EconomyManager.ActivateEffect(effect.Model);
			}
		}
		else
		{
			foreach (var skin in skins)
			{
				// A skin is reverted by looking up the model's current skin id in the spot's full
				// skin table.
				predicates.Add(skin.Spot.ApplySkin(skin.Spot.AllSkins[skin.Spot.Model.CurrentSkin!.Id]));
				skin.Spot.GlowAni.Disable(false);
			}

			foreach (var upgrade in upgrades)
			{
				predicates.Add(upgrade.StateAni.Deactivate(false)
					.ContinueWith(() => TaskExtensions.WaitAll(upgrade.GetSharedUpgrades().Where(u => u.Model.IsActive)
						.Select(u => u.StateAni.Activate(false)))));
				upgrade.GlowAni.Disable(false);
			}

			// Each affected area is visited once through Distinct, and all of its effects return
			// to the state held in their model.
			foreach (var effect in effects.Select(e => e.Area).Distinct().SelectMany(a => a.Effects))
			{
				predicates.Add(effect.StateAni.SwitchState(effect.Model.IsActive ? Effect.EffectState.Active : Effect.EffectState.Inactive, false));
			}

			yield return TaskExtensions.WaitAll(predicates);
		}
	}

	public static IEnumerator<object> OpenPearlsCompactShopDialog(IslandMapDialog map, int needPearls, string attemptedPurchaseItemId)
	{
		var dialog = CompactShopBuilder.ShowPearlsOrDefault(City.BuildYourIsland, needPearls, null, attemptedPurchaseItemId);
		yield return dialog.WaitTillClosed();
		// The pearl counter is updated after closing but before the disappear animation, so the
		// new amount shows while the dialog fades.
		map.UI.PearlCounter.Set(map.EconomyManager.Pearls);
		yield return dialog.WaitForDisappear();
	}

	public static IEnumerator<object> OpenShopDialog(IslandMapDialog map, ShopPages initialPage = ShopPages.None, ShopBuilder builder = null)
	{
		builder ??= new ShopBuilder();
		builder.SetRequestedPage(initialPage);
		yield return OpenShopDialogInternal(map, builder);
		// After any shop visit, the exchange badge count and both counters are refreshed, then
		// either the open side panel's slot highlights or the build-ready state.
		var avaliableOffersCount = map.EconomyManager.GetAvailiableOffersCount(map.Model);
		map.UI.Badges.ExchangeBadge.IndicationAni.AdjustForCount(avaliableOffersCount);
		map.UI.TicketCounter.Set(map.EconomyManager.Tickets);
		map.UI.PearlCounter.Set(map.EconomyManager.Pearls);

		if (map.UI.SidePanel.OpenCloseAni.IsOpen)
		{
			foreach (var highlightable in map.UI.SidePanel.GetSlotsForCurrentPage().OfType<IHighlightableSlot>())
			{
				highlightable.RefreshHighlight();
			}
		}
		else
		{
			map.RefreshBuildReady();
		}
	}

	private static IEnumerator<object> OpenShopDialogInternal(IslandMapDialog map, ShopBuilder builder)
	{
		// The Pearls page is added only when pearls are accessible and the skin offer tutorial has
		// been shown.
		var pages = map.EconomyManager.CanAccessPearls() && TutorialType.BuildYourIslandSkinOfferIntroductionTutorial.IsShown()
			? new[] { ShopPages.Coins, ShopPages.Upgrades, ShopPages.Tickets, ShopPages.Pearls }
			: new[] { ShopPages.Coins, ShopPages.Upgrades, ShopPages.Tickets };

		builder
			.SetCity(City.BuildYourIsland)
			.SetRequiredPages(pages);

		var dialog = builder.Build(ShopType.Island);

		yield return dialog.WaitTillClosed();
	}

	public static IEnumerator<object> OpenTicketManiaPromoDialog(IslandMapDialog map)
	{
		using (map.UI.TicketCounter.Root.PushToLayer(Layer.ShopCoinEffect))
		{
			// The plus button is hidden while the promo is open and is shown again after it
			// disappears.
			map.UI.TicketCounter.PlusShowHideAni.Hide(false);

			var promo = new TicketManiaPromoDialog(map.Event.TicketMania, TicketManiaPromoDialog.State.Island, true);

			yield return promo.WaitForDisappear();

			map.UI.TicketCounter.PlusShowHideAni.Show(false);

			if (promo.IsCTAClicked)
			{
				map.IsTicketManiaCTAClicked = true;
			}
		}
	}


	public static IEnumerator<object> HandleGoldenOfferPurchase(IslandMapDialog map)
	{
		var badge = map.UI.Badges.TicketManiaBadge;
		badge.UseIntroductionShow = true;
		badge.RefreshShown();

		yield return map.UI.Badges.BadgeManager.TryShowBadgeTask(badge, false);

		yield return OpenTicketManiaPromoDialog(map);
	}

	public static IEnumerator<object> OpenStarterPackPromoDialog(IslandMapDialog map)
	{
		var dialog = new StarterPackDialog(map.Event.StarterPack, true);

		yield return OpenPromoDialog(map, dialog);
	}

	public static IEnumerator<object> OpenSpecialOfferPromoDialog(IslandMapDialog map)
	{
		var dialog = new SpecialOfferDialog(map.Event.SpecialOffer, City.BuildYourIsland, true);

		yield return OpenPromoDialog(map, dialog);
	}

	/// <summary>
	/// The UI is hidden, the promo shown and awaited. Counters then refresh, and any scheduled
	/// rewards run through WhatsNewController with build-ready shown as not ready. The map then
	/// returns to the default state.
	/// </summary>
	private static IEnumerator<object> OpenPromoDialog(IslandMapDialog map, AsyncDialog promo)
	{
		yield return map.UI.HideAll(false);

		yield return promo.WaitTillLoaded();
		promo.Show(nameof(ShowState.Show));
		yield return promo.WaitTillClosed();

		map.UI.TicketCounter.Set(map.EconomyManager.Tickets);
		map.UI.PearlCounter.Set(map.EconomyManager.Pearls);

		if (map.EconomyManager.HasScheduledRewards())
		{
			map.UI.SidePanel.BuildReadyAni.NotReady();
			yield return new WhatsNewController(map).Run();
			map.RefreshBuildReady();
		}

		yield return ShowDefaultState(map);
	}

	/// <summary>
	/// A state machine: each case sets the next action, and the loop exits only through Exit. Once
	/// the summary has returned a non-exit choice, a later Exit is redirected back to the summary.
	/// customAwaiter is awaited before the first dialog only and then cleared.
	/// </summary>
	public static IEnumerator<object> ProcessMonumentSequence(IslandMapDialog map, MonumentDialogResult action, Monument monument = null, WaitPredicate customAwaiter = null)
	{
		bool isSkinSelected = false;

		while (true)
		{
			if (isSkinSelected && action is MonumentDialogResult.Exit)
			{
				action = MonumentDialogResult.Summary;
			}

			switch (action)
			{
				case MonumentDialogResult.Exit:
				{
					yield return ShowDefaultState(map);
					yield break;
				}
				case MonumentDialogResult.Info:
				{
					var dialog = new MonumentInfoDialog(monument);

					using (new LockingFrame("ProcessMonumentSequence"))
					{
						yield return customAwaiter;
						customAwaiter = null;

						yield return dialog.WaitTillLoaded();
						dialog.Show(nameof(ShowState.Show));
					}

					// The map is muted once the info dialog is shown, and the mute component is
					// removed when the dialog closes.
					dialog.OnAfterShow += () =>
					{
						var comp = map.MuteMap();
						dialog.Closed += () => comp.Owner.Components.Remove(comp);
					};

					yield return dialog.WaitTillClosed();

					map.UI.TicketCounter.Set(map.EconomyManager.Tickets);
					yield return dialog.WaitForDisappear();

					action = dialog.ResultAction;

					break;
				}
				case MonumentDialogResult.Reskin:
				{
					var dragLock = map.LockDragging();

					yield return map.ZoomAndFlyTo(monument, false, false);

					if (!monument.IsBuilt)
					{
						// An unbuilt monument previews the statue stored in its model, or none
						// when the model has no statue.
						var currentStatue = monument.Model.CurrentStatue != null ? map.AllStatues[monument.Model.CurrentStatue.Id] : null;
						yield return monument.ApplySkin(currentStatue, false);
					}

					dragLock.Dispose();

					yield return ReskinMonument(map, monument);

					// After reskinning the next action is Exit, which becomes Summary when the
					// monument was picked from the summary.
					action = MonumentDialogResult.Exit;
					break;
				}
				case MonumentDialogResult.Summary:
				{
					var dialog = new MonumentsSummaryDialog(map, true);

					yield return customAwaiter;
					customAwaiter = null;

					yield return dialog.WaitTillLoaded();
					dialog.Show(nameof(ShowState.Show));
					yield return dialog.WaitForDisappear();

					action = dialog.ResultAction;
					monument = dialog.MonumentResult;
					isSkinSelected = action != MonumentDialogResult.Exit;

					break;
				}
			}
		}
	}

	/// <summary>
	/// The ticket mania event advances only when no offers are unpurchased and nothing on the map
	/// can be built.
	/// </summary>
	public static IEnumerator<object> TryActivateTicketMania(IslandMapDialog map)
	{
		if (map.EconomyManager.HasAnyUnpurchasedOffers(map.Model))
		{
			yield break;
		}

		if (map.Model.HasAnythingToBuild(map.EconomyManager))
		{
			yield break;
		}

		map.Event.TicketMania.TickEvent();
	}

	/// <summary>
	/// The loop polls each frame while the progress animation runs. Releasing after completion just
	/// ends it, and releasing before completion terminates the bar and reports a cancel. If the
	/// animation ends with no release, wasCanceled stays false.
	/// </summary>
	public static IEnumerator<object> ProcessTapAndHold(IslandMapDialog map, ITapAndHoldable tapAndHoldable, TaskResult<bool> wasCanceled)
	{
		var completionResult = new TaskResult<bool>();
		var showPredicate = map.UI.TapBar.TapProgressAni.Show(map.UI.Root.Input.MousePosition, completionResult);
		wasCanceled.Value = false;

		while (showPredicate.Evaluate())
		{
			if (tapAndHoldable.ClickDetectorWidget.Input.WasMouseReleased(tapAndHoldable.LongTapGesture.ButtonIndex))
			{
				if (completionResult.Value)
				{
					break;
				}

				yield return map.UI.TapBar.TapProgressAni.Terminate();
				wasCanceled.Value = true;
				break;
			}

			yield return null;
		}
	}
}
