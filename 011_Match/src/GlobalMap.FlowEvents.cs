/*
 * Holds the map flow events for GlobalMap. Each nested event's ShouldShow checks config, progress,
 * tutorial or event state to decide whether it applies. Where PlayEventTask is shown, it runs as a
 * coroutine that yields tasks until its step is complete. The events here show tutorials, a
 * starter pack offer and queued popups, and fly the map to a city. FlowFinished then re-enables
 * dialogs, bundle updates and the current-city button.
 */
using Lime;
using System;
using System.Collections.Generic;
using Match.Tutorial;
using TravelMatch.Types.Sam;
using Match.BuildYourIsland.TicketMania;

namespace Match
{
	public partial class GlobalMap : AsyncDialog, IMapInternals, IIslandBadgeHandler
	{
		/// <summary>
		/// Always applies and only sets flags, so it completes without yielding a task.
		/// </summary>
		private class FlowFinished : MapFlowEvent<GlobalMap>
		{
			public override IEnumerator<object> PlayEventTask(GlobalMap map)
			{
				map.allowToShowDialogs = true;
				map.canUpdateBundles = true;
				map.canShowCurrentCityButton = true;
				yield break;
			}
			public override bool ShouldShow(GlobalMap map) => true;
		}

		private class ShowStarterPackPopup : MapFlowEvent<GlobalMap>
		{
			public override IEnumerator<object> PlayEventTask(GlobalMap map)
			{
				// The timestamp is written before the offer appears, so the cooldown in ShouldShow
				// is measured from when it was shown.
				The.Progress.StarterPackPopupLastTimeAutoShown = TimeServer.GetTime(false);
				var offer = new StarterPackOffer { };
				yield return offer.WaitForDisappear();
			}
			public override bool ShouldShow(GlobalMap map)
			{
				if (The.Config.AutoShowStarterPackOnTheGlobe && The.Progress.CanOfferStarterPackInShop()) {
					// The comparison is strict. With a cooldown of 3600 seconds, a popup last
					// shown 3600 seconds ago is still not shown again; 3601 seconds is needed.
					return (TimeServer.GetTime(false) - The.Progress.StarterPackPopupLastTimeAutoShown).TotalSeconds > The.Config.StarterPackAutoShowCooldown;
				}
				return false;
			}
		}

		private class ShowPopups : MapFlowEvent<GlobalMap>
		{
			public override bool ShouldShow(GlobalMap map) => true;
			public override IEnumerator<object> PlayEventTask(GlobalMap map)
			{
				yield return map.PopupManager.TryShowPopupsTask(map);
			}
		}

		private class IslandMiniGameStartTutorial : MapFlowEvent<GlobalMap>
		{
			public override IEnumerator<object> PlayEventTask(GlobalMap map)
			{
				// If the slide panel is open, the task waits for its Hidden event before pointing
				// at the badge. The handler is then removed so it does not build up across runs.
				if (!map.slideController.IsClosed) {
					var hidden = false;
					Action onHidden = () => hidden = true;
					map.slideController.Hidden += onHidden;
					yield return Lime.Task.WaitWhile(() => !hidden);
					map.slideController.Hidden -= onHidden;
				}
				var target = map.Root["BuildYourIslandBadge"];
				var info = new TutorialInfo {
					Text = "[26886]New horizons are opening. Tap here to discover a new feature",
					Accent = TutorialAccent.Fade,
					DimMode = TutorialBackgroundDim.ExtraDark,
					SamAnimation = SamAnimation.Idle,
					CloseMode = TutorialCloseMode.ClickThrough,
					CalcTargetPoint = () => target.GlobalCenter,
					UpdateHighlightEveryFrame = true
				};
				var tutorial = map.ShowTutorialScene(info, City.BuildYourIsland);
				// Both scopes are disposed when the block exits, including when the iterator is
				// disposed early. This restores the badge's layer and input.
				using (target.PushToLayer(Layer.Options))
				using (target.RestrictInputScope()) {
					yield return tutorial.WaitClickThrough();
					yield return tutorial.WaitForDisappear();
				}
				// The tutorial is only marked shown after the player clicks through and it
				// disappears. If it is interrupted, ShouldShow can pass again.
				TutorialType.BuildYourIslandMinigameStart.SetAsShown();
			}
			public override bool ShouldShow(GlobalMap map)
			{
				return !TutorialType.BuildYourIslandMinigameStart.IsShown() &&
					The.EventManager.BuildYourIsland.ShouldPlayMinigame() &&
					The.EventManager.BuildYourIsland.Bundle.IsAttached();
			}
		}

		private class TicketManiaFlyToCity : MapFlowEvent<GlobalMap>
		{
			public override IEnumerator<object> PlayEventTask(GlobalMap map)
			{
				// The flag is cleared before flying, so this event plays once per request.
				The.EventManager.TicketMania.NeedFlyToCurrentCity = false;
				var cityToFocus = map.GetCityInfo(The.EventManager.TicketMania.GetCityToFocusAfterPromo());
				map.SelectCity(cityToFocus, false, false, true, true);
				// Keeps the flow on this event until the city selection task has ended.
				yield return Lime.Task.WaitWhile(() => map.IsSelectCityTaskRunning);
			}
			public override bool ShouldShow(GlobalMap map)
			{
				return The.EventManager.TicketMania.IsActive() && The.EventManager.TicketMania.NeedFlyToCurrentCity;
			}
		}

		private class ShowPromoTutorial : MapFlowEvent<GlobalMap>
		{
			public override IEnumerator<object> PlayEventTask(GlobalMap map)
			{
				// Unlike the island tutorial, this one is marked shown before it is displayed, so
				// it is not repeated even if it is cut short.
				TutorialType.PromoTicket.SetAsShown();
				var tutorial = map.ShowTutorialScene(
						new TutorialInfo {
							Text = "[4240]Now you have super great ultimate ticket. Use it to unlock any city for 7 days!",
							CloseMode = TutorialCloseMode.TapAnywhere,
							SamAnimation = SamAnimation.Idle
						}
					);
				yield return tutorial.Dialog.WaitForDisappear();
			}
			public override bool ShouldShow(GlobalMap map)
			{
				return !TutorialType.PromoTicket.IsShown() && The.Progress.UniversalTicketCount > 0;
			}
		}

		private partial class Check50thCelebrationGift : MapFlowEvent<GlobalMap>
		{
			public override bool ShouldShow(GlobalMap map)
			{
				var now = TimeServer.GetTime(false);
				// Both date bounds are strict, so at exactly Begin or Until the gift check does
				// not apply.
				return
					Toolbox.IsTravellingEnabled() &&
					!The.Progress.ShouldSuppressPassports() &&
					!The.Progress.Gift50thCityCelebrationClaimed &&
					now > The.Config.Gift50thCityCelebrationBegin &&
					now < The.Config.Gift50thCityCelebrationUntil;
			}
		}
	}
}
