/*
 * Map flow step that plays the spin event's activation. ShouldShow caches the event and fires
 * while it is active, its assets are present and activation isn't handled. PlayEventTask marks
 * activation handled, grants extra lives unless given elsewhere, saves, and sets the VIP avatar
 * element. Under an input lock it then swaps the IAP badge for the spin badge and opens the event
 * dialog. After that dialog closes and the map dialog is on top again, a second locked phase plays
 * the lives animation, sends tracking, applies the passport avatar reward, marks the event
 * activated and may open the passport.
 */
using System.Collections.Generic;
using Lime;
using Match.Avatars;
using Match.Tutorial;

namespace Match.Events.VIPAccount
{
	public class VipAccountActivation<T> : MapFlowEvent<T> where T : IMapInternals
	{
		/// <summary>
		/// Set in ShouldShow; PlayEventTask relies on that having run first.
		/// </summary>
		private SpinTheWheel.Event evt;

		public override bool ShowOnce => false;

		public override bool ShouldShow(T map)
		{
			evt = The.EventManager.VIPAccount.SpinTheWheelEvent;

			return evt.IsActive() && evt.IsAssetsAvailable() && !evt.Progress.ActivationHandled;
		}

		public override IEnumerator<object> PlayEventTask(T map)
		{
			var dialog = map as Dialog;

			// On maps that aren't a Dialog the task ends before setting ActivationHandled, so the
			// step can fire again.
			if (dialog == null)
				yield break;

			evt.Progress.ActivationHandled = true;

			if (!evt.Progress.WasLivesIncreasedOutsideActivationFlow)
			{
				The.Progress.Lives += evt.Config.ExtraLives;
				// Holds back the lives display until the attraction animation later in this task
				// clears the flag.
				evt.IncreaseLivesBlockedByAnimation = true;
			}

			evt.UnlockLives();
			The.ApplicationData.Save();
			evt.Activate(evt);

			if (The.Config.NewAvatarsEnabled)
			{
				AvatarLibrary avatarLibraryHelper = new AvatarLibrary(The.Config.AvatarsConfig);
				if (avatarLibraryHelper.TryGetModelByAvatarElementId(AvatarLibraryHelper.VipAccountAvatarElementData.Id, out var avatarElementModel))
				{
					The.Progress.UserAvatar.SetAvatarElement(avatarElementModel);
					avatarLibraryHelper.MarkAvatarElementAsSeen(avatarElementModel);
					avatarLibraryHelper.Save(The.Progress.UserAvatar, true);
				}
			}

			var avatarReward = new SpinTheWheelEvent.AvatarReward();

			AsyncDialog eventMap;

			// lock user tap exactly here, because activation flow is not atomic
			using (new LockingFrame(The.World, nameof(PlayEventTask)))
			{
				var iapBadge = map.BadgeManager?.GetFirstBadgeOfType<IAP.Badge>();
				if (iapBadge != null && map.HasBadgeManager)
				{
					// The IAP badge must finish hiding before the spin badge is shown.
					yield return Task.WaitWhile(() => iapBadge.Shown || iapBadge.IsHiding);

					yield return 0.2f;
					yield return map.BadgeManager.TryShowBadgeOfTypeTask<SpinTheWheel.Badge>();
				}

				yield return 0.2f;

				eventMap = evt.ShowEventDialog(map);
				yield return eventMap.WaitTillLoaded();
			}

			yield return eventMap.WaitForDisappear();

			yield return Task.WaitWhile(() => !dialog.IsTopDialog());

			using (new LockingFrame(The.World, nameof(PlayEventTask)))
			{
				yield return Task.WaitWhile(() => !dialog.IsTopDialog());

				yield return 0.4f;

				if (!evt.Progress.WasLivesIncreasedOutsideActivationFlow)
				{
					yield return map.LivesComponent.LivesIncreasedAttractionAnimationTask(evt.Config.ExtraLives);
					evt.IncreaseLivesBlockedByAnimation = false;
				}

				FireExtraLivesDataTrackingEvent();

				yield return 0.7f;

				var passportMarker = dialog.Root["PassportGroup"].DefaultAnimation.Markers.Find("Hitted");

				// The passport skin refreshes when the passport animation hits its "Hitted"
				// marker, reached via the Hit animation in the avatar reward callback.
				passportMarker.CustomAction += () => { map.PassportComponent.RefreshSkin(); };

				yield return avatarReward.Apply(dialog.Root, dialog.Root.TryFind<Widget>("BtnPassport"), dialog.Root.TryFind<Widget>("PassportGroup"), delegate
				{
					dialog.Root["PassportGroup"].RunAnimation("Hit");
				});

				evt.Activated();
				// The passport opens only while its avatar tutorial hasn't been shown.
				if (!TutorialType.VIPAccountAvatarPassport.IsShown())
					map.OpenPassport();
			}
		}

		private void FireExtraLivesDataTrackingEvent()
		{
			var currentCity = The.Progress.GetCurrentCity();

			DataTracking.FireEvent(
				"economy", "timed_booster",
				"buy_vip_account",
				"collect", evt.Config.ExtraLives,
				new DataTracking.StatGroup[]
				{
					new DataTracking.StandardStats(),
					new DataTracking.UserStats(),
					new DataTracking.ABTestStats(),
					new DataTracking.BalanceStats(currentCity),
					new DataTracking.FlagStats()
				}
			);
		}

	}
}
