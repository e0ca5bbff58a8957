/*
 * Drives the reskin menu for one monument: each menu event is matched here, and anything unmatched
 * goes to the base controller. Clicking a statue or the empty slot switches slot states, applies
 * the skin and refreshes the bonus description and badge in parallel. A click on a different slot
 * cuts that wait short. Exit restores the initial skin when wasInitialyBuilt is set and reports
 * false through isConfirmed, while OK reports true. Both then end the loop, and the bonus
 * description's tracker is stopped on the way out.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland.IslandMap.Interface;
using Match.BuildYourIsland.IslandMap.Interface.ReskinMenu;

namespace Match.BuildYourIsland.IslandMap
{
	public class MonumentReskinController : BasicReskinController
	{
		Monument controlledMonument => (Monument)controlledReskinable;
		MonumentStatue initialSkin => (MonumentStatue)jar;

		public MonumentReskinController(ReskinMenuController parentController, IslandMapDialog map, Monument monument, TaskResult<bool> isConfirmed) : 
			base(parentController, map, monument, isConfirmed, monument.Model.IsPurchased) { }

		public override IEnumerator<object> HandleEvent(object @event, TaskResult<bool> wasHandled)
		{
			// Starts as handled; only the default case clears it, so the base handler receives
			// just the events not matched below.
			wasHandled.Value = true;
			switch (@event) {
				case BackButtonPressed _:
				// While the exit button is disabled, back is swallowed: it still counts as handled
				// but does nothing.
				if (reskinMenu.ExitButton.Enabled) {
					yield return Exit();
				}
				break;
				case ExitClicked _:
				yield return Exit();
				break;
				case OkClicked _:
				yield return reskinMenu.ShowHideAni.Hide();
				// isConfirmed is optional; when present it reads true after OK and false after
				// Exit.
				if (isConfirmed != null) isConfirmed.Value = true;
				ExitLoop();
				break;

				case SkinClicked<EmptyMonumentStatueSlot> e:
				var currentSlot = reskinMenu.SlotsGroup.Slots.FirstOrDefault(s => s.Skin == controlledMonument.CurrentSkin);
				// Clicking the slot that already holds the current skin is ignored.
				if (currentSlot == e.Value) break;
				// WaitAny lets a click on another slot end this wait early, so the new selection
				// is handled without waiting for these animations.
				yield return TaskExtensions.WaitAny(
					WaitInterruptEvent(e.Value),
					TaskExtensions.WaitAll(
						currentSlot.StateAni.SwitchState(BasicSkinSlot.SkinState.Unselected),
						e.Value.StateAni.SwitchState(BasicSkinSlot.SkinState.Selected),
						controlledMonument.ApplySkin(null),
						reskinMenu.MonumentStatueBonusDescription.ShowHideAni.Hide().ContinueWith(
							() => reskinMenu.MonumentStatueBonusDescription.SetupForNoBonus().
								ContinueWith(() => reskinMenu.MonumentStatueBonusDescription.ShowHideAni.Show())),
						reskinMenu.MonumentStatueBadge.ShowHideAni.Hide()
					)
				);
				break;

				case SkinClicked<MonumentStatueSlot> e:
				var statue = e.Value.Skin;
				currentSlot = reskinMenu.SlotsGroup.Slots.FirstOrDefault(s => s.Skin == controlledMonument.CurrentSkin);
				if (currentSlot == e.Value) break;

				var badgeLoader = statue.GetReskinBadgeSceneLoader();
				// Loading starts before the animations so the badge can be set up from this loader
				// once it has hidden.
				badgeLoader.LoadAsync();
				yield return TaskExtensions.WaitAny(
					WaitInterruptEvent(e.Value),
					TaskExtensions.WaitAll(
						(!statue.WasSeen) ? e.Value.IndicationAni.Disable() : null,
						currentSlot.StateAni.SwitchState(BasicSkinSlot.SkinState.Unselected),
						e.Value.StateAni.SwitchState(BasicSkinSlot.SkinState.Selected),
						controlledMonument.ApplySkin(statue),
						reskinMenu.MonumentStatueBonusDescription.ShowHideAni.Hide().ContinueWith(
							() => reskinMenu.MonumentStatueBonusDescription.SetupFor(controlledMonument, statue, map.EconomyManager).
								ContinueWith(() => reskinMenu.MonumentStatueBonusDescription.ShowHideAni.Show())),
						reskinMenu.MonumentStatueBadge.ShowHideAni.Hide().ContinueWith(
							() => reskinMenu.MonumentStatueBadge.SetupFor(statue, badgeLoader).
								ContinueWith(() => reskinMenu.MonumentStatueBadge.ShowHideAni.Show()))
					)
				);
				// Statues are recorded as seen only for a purchased monument.
				if (controlledMonument.Model.IsPurchased) {
					map.EconomyManager.MakeMonumentStatueSeen(statue.Model);
				}
				break;

				default:
				wasHandled.Value = false;
				break;
			}
			if (!wasHandled.Value) {
				yield return base.HandleEvent(@event, wasHandled);
			}
		}

		IEnumerator<object> Exit()
		{
			yield return TaskExtensions.WaitAll(
				reskinMenu.ShowHideAni.Hide(),
				wasInitialyBuilt ? controlledMonument.ApplySkin(initialSkin) : null
			);
			if (isConfirmed != null) isConfirmed.Value = false;
			ExitLoop();
		}

		protected override void OnExitLoop()
		{
			base.OnExitLoop();
			reskinMenu.MonumentStatueBonusDescription.StopTrackerTask();
		}

		/// <summary>
		/// Before a swap, the initial skin is put back only when wasInitialyBuilt is set; otherwise
		/// nothing is awaited.
		/// </summary>
		protected override WaitPredicate PrepareToSwap() =>
			TaskExtensions.WaitAll(
				wasInitialyBuilt ? controlledMonument.ApplySkin(initialSkin) : null
			);

		/// <summary>
		/// Matches a click on either slot kind, as long as it is not the slot currently being
		/// selected.
		/// </summary>
		WaitPredicate WaitInterruptEvent(BasicSkinSlot currentSlot) =>
			ui.EventQueue.WaitEvent<IReskinInterruptor>(e =>
				(e is SkinClicked<MonumentStatueSlot> slot && slot.Value != currentSlot) ||
				(e is SkinClicked<EmptyMonumentStatueSlot> emptySlot && emptySlot.Value != currentSlot)
			);
	}
}
