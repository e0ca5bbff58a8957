/*
 * Map flow events for the Magic Hat feature. MagicHatCityFinished shows a notification.
 * MagicHatEnded tells whichever map type is current that the event ended, refreshes the event
 * state and shows the completed message. MagicHatLevelCompleted plays a badge animation after a
 * level. MagicHatTutorial walks the player from the badge to the current bullet in two tutorial
 * scenes. The events share the MagicHat instance from The.EventManager. MagicHatLevelCompleted
 * shows only after SetReadyToPlayEventTask has been called.
 */
using System.Collections.Generic;
using Lime;
using Match.Tutorial;
using TravelMatch.Types;
using TravelMatch.Types.Sam;

namespace Match
{
	public class MagicHatCityFinished : MapFlowEvent<ScreensAndDialogs.Map.Map>
	{
		public override IEnumerator<object> PlayEventTask(ScreensAndDialogs.Map.Map map)
		{
			yield return new MagicHat.NextCityNotification().WaitForDisappear();
		}

		public override bool ShouldShow(ScreensAndDialogs.Map.Map map)
		{
			return The.EventManager.MagicHat.ShouldShowCityFinishedMessage(map);
		}
	}
	
	public class MagicHatEnded<T> : MapFlowEvent<T> where T : IMapInternals
	{
		/// <summary>
		/// The field is read once, when the event object is constructed, so the event keeps that
		/// instance for its whole lifetime.
		/// </summary>
		private readonly MagicHat @event = The.EventManager.MagicHat;

		/// <summary>
		/// This event is not limited to a single showing; ShouldShowCompletedMessage decides each
		/// time.
		/// </summary>
		public override bool ShowOnce => false;

		public override IEnumerator<object> PlayEventTask(T mapInternal)
		{
			// If the argument is neither map type, no map callback runs, but the state update and
			// the message below still happen.
			var map = mapInternal as ScreensAndDialogs.Map.Map;
			var globalMap = mapInternal as GlobalMap;
			if (map != null)
			{
				map.OnMagicHatEnded();
			}
			else if (globalMap != null)
			{
				globalMap.OnMagicHatEnded();
			}

			// The state is refreshed before the completed message is shown.
			@event.UpdateState();
			yield return @event.ShowCompletedMessage();
		}

		public override bool ShouldShow(T mapInternal) => @event.ShouldShowCompletedMessage();
	}

	public class MagicHatLevelCompleted : MapFlowEvent<ScreensAndDialogs.Map.Map>
	{
		/// <summary>
		/// Both this flag and isReadyToPlayEventTask must be true for ShouldShow to pass.
		/// </summary>
		private readonly bool wasMagicHatLevelCompleted;
		private bool isReadyToPlayEventTask;

		public MagicHatLevelCompleted(bool wasMagicHatLevelCompleted)
		{
			this.wasMagicHatLevelCompleted = wasMagicHatLevelCompleted;
		}

		public override IEnumerator<object> PlayEventTask(ScreensAndDialogs.Map.Map map)
		{
			// The ready flag is cleared first, so each SetReadyToPlayEventTask call allows at most
			// one run, even when a check below ends it early.
			isReadyToPlayEventTask = false;
		
			if (The.EventManager.MagicHat.IsCompleted() || The.EventManager.MagicHat.IsExpired())
			{
				yield break;
			}
		
			var magicHatBadge = map.HasBadgeManager ? map.BadgeManager.GetFirstBadgeOfType<MagicHat.Badge>() : null;
			if (magicHatBadge == null)
			{
				Logger.Warn("[MagicHat]: Can't find MagicHat badge. Badge animations skipped.");
				yield break;
			}
		
			if (!magicHatBadge.Shown)
			{
				Logger.Warn("[MagicHat]: MagicHat badge isn't shown. Badge animations skipped.");
				yield break;
			}
		
			if (magicHatBadge.IsWaitingForInvokeIncrementingAnimation())
			{
				yield return InvokeMagicHatAnimation(map, magicHatBadge, magicHatBadge.InvokeIncrementingAnimation);
			}
		}

		public override bool ShouldShow(ScreensAndDialogs.Map.Map map) => wasMagicHatLevelCompleted && isReadyToPlayEventTask;

		public void SetReadyToPlayEventTask()
		{
			isReadyToPlayEventTask = true;
		}

		/// <summary>
		/// Scrolls to the badge, then locks scrolling and disables buttons while the animation
		/// runs. It polls every frame until no animation is pending or running, and only then
		/// restores scrolling and buttons.
		/// </summary>
		private static IEnumerator<object> InvokeMagicHatAnimation(ScreensAndDialogs.Map.Map map, MagicHat.Badge magicHatBadge, System.Action animationInvoker)
		{
			yield return map.BadgeManager.ScrollToTask(magicHatBadge);
			map.BadgeManager.LockScrolling();
			map.BadgeManager.DisableButtons(false);
			animationInvoker.Invoke();
			while (magicHatBadge.HasPendingAnimation() || magicHatBadge.IsAnimationRunning())
			{
				yield return null;
			}
			map.BadgeManager.UnlockScrolling();
			map.BadgeManager.EnableButtons();
		}
	}

	public class MagicHatTutorial : MapFlowEvent<ScreensAndDialogs.Map.Map>
	{
		private readonly MagicHat @event = The.EventManager.MagicHat;
		/// <summary>
		/// The badge is cached between ShouldShow and PlayEventTask. While it is still null, each
		/// call searches again.
		/// </summary>
		private MagicHat.Badge badge;

		public override IEnumerator<object> PlayEventTask(ScreensAndDialogs.Map.Map map)
		{
			badge ??= map.HasBadgeManager ? map.BadgeManager.GetFirstBadgeOfType<MagicHat.Badge>() : null;

			// The tutorial needs a badge that is visible. Leaving early here or below skips
			// SetAsShown, so the tutorial stays eligible for a later try.
			if (badge is not { Shown: true })
			{
				Logger.Warn("[MagicHat]: Failed to find Magic Hat badge and cancel showing tutorial.");
				yield break;
			}

			map.BadgeManager.ScrollTo(badge);
		
			var firstPartTutorial = map.ShowTutorialScene(GetFirstPartTutorialInfo(badge), map.City);
			yield return firstPartTutorial.Dialog.WaitForDisappear();

			// The code waits until the map is the top dialog again before looking up the bullet.
			yield return Task.WaitWhile(() => !map.IsTopDialog());
			var bullet = map.CurrentBulletButton;
			if (bullet == null)
			{
				Logger.Warn("[MagicHat]: Failed to find Magic Hat bullet and cancel showing tutorial.");
				yield break;
			}
		
			// Input on the map root is locked while the camera flies to the bullet. The view
			// target is locked during the flight and released before the lock frame is disposed.
			using (new LockingFrame(map.Root, nameof(PlayEventTask)))
			{
				map.ZoomAndFlyTo(bullet, map.MapScaleMin);
				map.Camera.IsViewTargetLocked = true;
				yield return Task.WaitWhile(() => map.IsCameraFlyingToViewTarget);
				map.Camera.IsViewTargetLocked = false;
			}
		
			var secondTutorial = map.ShowTutorialScene(GetSecondPartTutorialInfo(bullet), map.City);
			yield return secondTutorial.Dialog.WaitTillShown();
			// The avatar bullet icon and the circle accent in the second scene are used only when
			// the event is not enabled in all tiers.
			if (!@event.Config.EnabledInAllTiers)
			{
				var bulletDecoration = map.BulletsController.GetDecorationOfType<Bullets.FBAvatarBulletsDecoration>();
				if (bulletDecoration == null)
				{
					Logger.Warn("[MagicHat]: Failed to find avatar bullet on showing tutorial.");
				}
				else
				{
					bulletDecoration.ShowMagicHatIcon(true);
				}
			}
			yield return secondTutorial.Dialog.WaitForDisappear();
		
			TutorialType.MagicHatTutorial.SetAsShown();
		}

		public override bool ShouldShow(ScreensAndDialogs.Map.Map map)
		{
			if (!@event.IsActive() || TutorialType.MagicHatTutorial.IsShown())
			{
				return false;
			}
		
			badge ??= map.HasBadgeManager ? map.BadgeManager.GetFirstBadgeOfType<MagicHat.Badge>() : null;
			return badge is { Shown: true };
		}

		private TutorialInfo GetFirstPartTutorialInfo(MagicHat.Badge badge)
		{
			return new TutorialInfo
			{
				Text = "[34369]You got a <Highlight>Magic Hat!</Highlight> Let’s see how it works!",
				CloseMode = TutorialCloseMode.ManualBlocking,
				ForcePlacement = TutorialPlacement.Bottom,
				Highlight = TutorialHighlight.FingerTap,
				Accent = TutorialAccent.Badge,
				CalcTargetPoint = () => badge.Root["EventIcon"].CalcCenterInSpaceOf(The.World),
				UpdateHighlightEveryFrame = true,
				AccentAreaHitCallback = scene =>
				{
					// Tapping the badge closes the scene and opens the event's info dialog.
					scene.Close();
					@event.ShowInfoDialog();
				},
			};
		}

		private TutorialInfo GetSecondPartTutorialInfo(Button bullet)
		{
			var result = new TutorialInfo
			{
				Text = "[34370]Complete levels with the Hat and multiply your resources!",
				CloseMode = TutorialCloseMode.TapAnywhere,
				ForcePlacement = TutorialPlacement.Bottom,
			};
			if (!@event.Config.EnabledInAllTiers)
			{
				result.Accent = TutorialAccent.Circle;
				// The circle is centred on the bullet, shifted 50 units along Y, with a radius of
				// 200.
				result.CalcTargetPoint = () => bullet.CalcCenterInSpaceOf(The.World) - new Vector2(0, 50);
				result.Highlight = TutorialHighlight.FingerTap;
				result.CircleAccentRadius = 200;
				result.UpdateHighlightEveryFrame = true;
				result.AccentAreaHitCallback = scene =>
				{
					scene.Close();
					// Tapping the accented area closes the scene and then runs the bullet's own
					// click handler.
					bullet.Clicked?.Invoke();
				};
			}
			return result;
		}
	}
}
