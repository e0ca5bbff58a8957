/*
 * Supplies the narrative operations on the map. These lock and unlock dragging, fly the camera to
 * a point, an area or a spot, hide and restore the island HUD, and show intro tickets and fly them
 * into the counter. Each hide stores a UiStateSaver taken before the hide, and each show restores
 * the newest stored one. ShowIntroTickets raises the ticket counter to the coin-effect layer, and
 * FlyIntroTickets drops it back, so the two are meant to run as a pair.
 */
using System.Collections.Generic;
using Match.BuildYourIsland.IslandMap.Interface;
using Lime;

namespace Match.BuildYourIsland.IslandMap
{
	public partial class IslandMapDialog : IIslandNarrativeTasks
	{
		/// <summary>
		/// These go straight to the drag-lock stack with no disposable guard, so every lock needs
		/// exactly one matching unlock.
		/// </summary>
		public void NarrativeLockDraggingUnsafe()
		{
			PushDragLockUnsafe(true);
		}

		public void NarrativeUnlockDraggingUnsafe()
		{
			PopDragLockUnsafe();
		}

		public IEnumerator<object> NarrativeZoomAndFlyTo(Vector2 position, float scale, bool instant)
		{
			if (instant)
			{
				// A scale of 0 is passed as null, which keeps the current scale. The instant
				// branch sets the view and finishes without yielding.
				Camera.SetView(position, scale != 0f ? scale : null, true, true, true);
			}
			else
			{
				Camera.ZoomAndFlyTo(position, scale != 0f ? scale : null);
				// The animated branch finishes only when the camera has no job left.
				yield return Task.WaitWhile(() => Camera.HasAJob);
			}
		}

		public IEnumerator<object> NarrativeZoomAndFlyTo(string areaId, bool instant)
		{
			var area = Areas[areaId];
			yield return ZoomAndFlyTo(area, instant: instant);
		}

		public IEnumerator<object> NarrativeZoomAndFlyTo(string areaId, string spotId, bool instant)
		{
			var spot = Areas[areaId].Spots[spotId];
			yield return ZoomAndFlyTo(spot, instant: instant);
		}

		/// <summary>
		/// Restores the most recently saved UI state first, so each show pairs with the latest hide that
		/// is still open. Calling it with nothing queued throws.
		/// </summary>
		public IEnumerator<object> NarrativeShowIslandUi(bool instant)
		{
			// Rotates the older entries behind the newest one, so the newest is taken next.
			for (var i = 1; i < uiStateSavers.Count; i++) {
				uiStateSavers.Enqueue(uiStateSavers.Dequeue());
			}
			yield return uiStateSavers.Dequeue().Restore(instant);
		}

		public IEnumerator<object> NarrativeHideIslandUi(bool instant)
		{
			// The state is captured before any hide animation starts, so Restore brings back
			// whatever was visible at this point.
			uiStateSavers.Enqueue(new UiStateSaver(UI));
			yield return TaskExtensions.WaitAll(
				UI.BottomHud.ShowHideAni.Hide(instant),
				UI.OptionsButton.ShowHideAni.Hide(instant),
				UI.SidePanel.ShowHideAni.Hide(instant),
				UI.ProgressBar.ShowHideAni.Hide(instant),
				UI.TicketCounter.ShowHideAni.Hide(instant),
				UI.PearlCounter.ShowHideAni.Hide(instant),
				UI.Badges.ShowHideAni.Hide(instant),
				UI.ReskinMenu.ShowHideAni.Hide(instant)
			);
		}

		public IEnumerator<object> ShowIntroTickets(int amount)
		{
			introTicketsPusher = UI.TicketCounter.Root.PushToLayer(Layer.ShopCoinEffect);
			yield return UI.TicketCounter.IntroTicketsAni.Show(amount);
		}

		public IEnumerator<object> FlyIntroTickets(int amount, bool instant)
		{
			var introTicketsAni = UI.TicketCounter.IntroTicketsAni;

			if (!instant)
			{
				yield return UI.TicketCounter.ShowHideAni.Show();

				// Fly returns two waits. The start wait is yielded before the counter counts up
				// over the returned duration, and the other wait is yielded after the counter
				// starts.
				var flyPredicate = introTicketsAni.Fly(out var flyStartPredicate, out float duration);
				yield return flyStartPredicate;
				yield return UI.TicketCounter.Set(UI.TicketCounter.CurrentValue + amount, duration);
				yield return flyPredicate;
				yield return introTicketsAni.WaitCounter();

				yield return UI.TicketCounter.ShowHideAni.Hide();
			}
			else
			{
				// The instant path adds the amount and hides the counter without waiting on
				// either.
				UI.TicketCounter.Set(UI.TicketCounter.CurrentValue + amount, instant: true);
				UI.TicketCounter.ShowHideAni.Hide(true);
			}

			// Both paths reset the animation and release the layer push from ShowIntroTickets. The
			// null-conditional makes the release harmless when no push was made.
			introTicketsAni.Reset();
			introTicketsPusher?.Dispose();
			introTicketsPusher = null;
		}
	}
}
