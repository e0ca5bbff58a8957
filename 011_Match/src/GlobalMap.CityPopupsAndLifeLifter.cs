/*
 * Drives the global map's city popup and its timed dialogs. ShowCityInfoPopup fills the shared
 * CityPlayGroup widget for one city, choosing a completion message or a state from unlock,
 * download and travel-ticket status, and wires its buttons. ShowCityTimeoutMessageTask handles an
 * event city whose unlock ran out by removing its map entries, reselecting the current city and
 * offering a puzzle prolongation or a one-time end message. LifeLifterTask and
 * ActivateTrialLifeLifterHandler poll the TrialLifeLifter event while the map is the top dialog,
 * show its closing dialog once and set its progress flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland.TicketMania;
using Match.ReskinnableCity;
using Match.SocialManager;
using static Match.Debug;
using Match.PuzzleEvent;
using TravelMatch.Types;
using TravelMatch.Types.Sam;

namespace Match
{
	public partial class GlobalMap : AsyncDialog, IMapInternals, IIslandBadgeHandler
	{
		private enum FBGroupStatus
		{
			Disconnected,
			Connecting,
			Connected
		}

		private enum MsgGroupStatus
		{
			None,
			Connecting,
			Connected,
			Disconnected
		}

		public enum PlacementAfterEnter
		{
			None,
			Failed,
			Won
		}

		public enum RenratecCrossPromoGames
		{
			Sunken,
			Solitare,
			Cascade,
			Blast,
			Generic,
			Generic2,
			SirMAL,
			CookingCraze,
			None,
		}
#pragma warning disable
		public IEnumerator<object> ShowCityInfoPopup(CityInfo cityInfo, bool unlockedJustNow = false)
		{
			Widget cityPlayGroup = Root["CityPlayGroup"];
			cityInfoPopup = cityPlayGroup;
			yield return cityPlayGroup;

			// A finished challenge city gets only a completion message instead of the popup, and
			// only while the map is on top and dontShowMapHelper is false.
			if (cityInfo is ActualCityInfo && cityInfo.City.IsChallengeCity() && CityTools.IsChallengeFinished(cityInfo.City))
			{
				if (IsTopDialog() && !dontShowMapHelper)
				{
					if (cityInfo.City.IsEverest())
					{
						new MapHelperMessage("[10012]GlobalMap: Everest completed message placeholder", samSkin: cityInfo.City.GetSamSkin(), samAnimation: SamAnimation.Confused);
					}
					else if (cityInfo.City.IsReef())
					{
						new MapHelperMessage("[13888]GlobalMap: Reef completed message placeholder", samSkin: cityInfo.City.GetSamSkin(), samAnimation: SamAnimation.Confused);
					}
					else if (cityInfo.City.IsReskinnableCity())
					{
						new MapHelperMessage(ReskinnableCityConfig.GetConfig(cityInfo.City).CompletedMessage.Localize(), samSkin: SamSkin.Confused, samAnimation: SamAnimation.Confused);
					}
					else
					{
						new MapHelperMessage("Challenge city completed message placeholder", samSkin: SamSkin.Confused, samAnimation: SamAnimation.Confused);
					}
				}
				// The suppression lasts one call: the flag is cleared whether or not the message
				// appeared.
				dontShowMapHelper = false;
				yield break;
			}

			if (cityInfo.IsReskinnable())
			{
				ReskinnableCityConfig config = ReskinnableCityConfig.GetConfig(cityInfo.City);
				if (config.IsCompleted())
				{
					if (IsTopDialog() && !dontShowMapHelper)
					{
						new MapHelperMessage(config.CompletedMessage.Localize(), samSkin: SamSkin.Confused, samAnimation: SamAnimation.Confused);
					}
					dontShowMapHelper = false;
					yield break;
				}
			}

			// This is set only after the early returns, so completed cities never mark the popup
			// as shown.
			cityInfoPopupShown = true;
			SetupCitySlotEventsWithoutImages(cityInfo, cityPlayGroup, true);

			if (The.Config.AvatarsOnGlobalMapEnabled != 0 && cityInfo is ActualCityInfo)
			{
				// At most five friends are taken; slots past the friend count are hidden, and
				// fbFrontFriend restarts at the first friend.
				fbFriends = GetFriendsInCity(cityInfo.City, 5);
				fbAvatarsGroup.RunAnimation(fbFriends.Count > 0 ? "Shown" : "Hidden");

				if (fbFriends.Count > 0)
				{
					fbFrontFriend = 0;
					for (int i = 0; i < fbAvatarSlots.Count; i++)
					{
						Widget w = fbAvatarSlots[i];
						w.Visible = i < fbFriends.Count;

						if (w.Visible && fbFriends[i].AvatarSprite != null)
						{
							w["FBAvatarImage"].Sprite = fbFriends[i].AvatarSprite;
						}
					}
				}
			}
			else
			{
				// With avatars off or a non-actual city entry, the avatar group is hidden and the
				// friend list cleared.
				fbFriends = null;
				fbAvatarsGroup.RunAnimation("Hidden");
			}

			((IText)cityPlayGroup["Tip"]["Tip"]).OverflowMode = TextOverflowMode.ShrinkToFit;
			((IText)cityPlayGroup["Tip"]["TipCS"]).OverflowMode = TextOverflowMode.ShrinkToFit;
			((IText)cityPlayGroup["CityName"]).OverflowMode = TextOverflowMode.ShrinkToFit;
			((IText)cityPlayGroup["CityName"]).TextProcessor += (ref string text, Widget w) => text = Toolbox.UpperCaseTextProcessor(text, LanguageExt.NoEfigsCountries);
			cityPlayGroup["Promo"].RunAnimation("None");

			// showPlaygroupImmediately jumps straight to the final Shown state once and is then
			// consumed; otherwise Show starts unless it is already running, so reselecting does
			// not restart it.
			if (showPlaygroupImmediately)
			{
				cityPlayGroup.RunAnimation("Shown");
				showPlaygroupImmediately = false;
			}
			else if (cityPlayGroup.CurrentAnimation != "Show")
			{
				cityPlayGroup.RunAnimation("Show");
			}

			// Advance(0) runs the control task's first step at once instead of on the next update.
			cityPlayGroup.Tasks.Add(PlayGroupControlTask(cityPlayGroup, cityInfo, intro)).Advance(0);

			if (cityInfo == comingSoonCityInfo)
			{
				cityPlayGroup["CityPlay"].RunAnimation("ComingSoon");
			}
			else if (IsCityUnlocked(cityInfo))
			{
				var bundle = cityInfo.GetBundle();
				var unlockedUntil = The.Progress.GetCityData(cityInfo.City).UnlockedUntil;
				// Unlock counts as temporary for event cities, or when not every city is unlocked,
				// the city is not unlocked by normal progress and UnlockedUntil is not permanent.
				bool temporallyUnlocked = cityInfo.IsEventCity() || (!AllCitiesAreUnlocked && !cityInfo.City.IsUnlockedInFlow(The.Progress) && !unlockedUntil.Permanently());
				bool unlockedByPromo = IsUnlockedByPromo(cityInfo);

				cityPlayGroup["Ico"].Visible = true;
				cityPlayGroup["PromoIco"].Visible = false;
				cityPlayGroup["BigRound"].Visible = true;
				cityPlayGroup["PromoBigRound"].Visible = false;

				var isDownloading = (bundle != null) && bundle.Downloading;

				if (temporallyUnlocked)
				{
					if (unlockedByPromo)
					{
						cityPlayGroup["Promo"].RunAnimation("Stop");
						cityPlayGroup["Tip"].RunAnimation("TapToPlay");
						cityPlayGroup["Ico"].Visible = false;
						cityPlayGroup["PromoIco"].Visible = true;
						cityPlayGroup["BigRound"].Visible = false;
						cityPlayGroup["PromoBigRound"].Visible = true;
					}

					var anim = unlockedJustNow ? "TmpUnlockedFirst" : "TmpUnlocked";

					// Island cities always show the plain Unlocked state with a full bar, even
					// when temporary.
					if (cityInfo is BuildYourIslandCityInfo)
					{
						anim = "Unlocked";
						SetDownloadProgressInCityInfoPopup(100);
					}
					else
					{
						if (isDownloading)
						{
							anim = "DownloadingTmpUnlocked";
						}
					}

					cityPlayGroup["CityPlay"].RunAnimation(anim);
				}
				else
				{
					if (isDownloading)
					{
						cityPlayGroup["CityPlay"].RunAnimation("Downloading");
					}
					else
					{
						cityPlayGroup["CityPlay"].RunAnimation(unlockedJustNow ? "Unlock" : "Unlocked");
					}
				}

				// Play is disabled while a download is being cancelled; the icon shows Pause
				// during a download, and the bar shows the bundle's progress when it is known,
				// else 100.
				cityPlayGroup["BtnPlay"].AsButton.Enabled = !(bundle != null && bundle.DownloadCancelling);
				cityPlayGroup["BtnPlay"][PlayIcoName].RunAnimation(isDownloading ? "Pause" : "Play");
				SetDownloadProgressInCityInfoPopup((bundle != null && bundle.ProgressKnown) ? bundle.Progress : 100);

				cityPlayGroup["BtnPlay"].Clicked = () => PlayCity(cityInfo);
			}
			else
			{
				var travelButtonFlag = Toolbox.IsTravellingEnabled() && !The.Progress.ShouldSuppressPassports();

				// Locked cities offer travel only when travelling is on and passports are not
				// suppressed; an unused universal ticket that is not kept leads to Vacation,
				// otherwise to the vouchers button.
				if (travelButtonFlag)
				{
					if (The.Progress.UniversalTicketCount > 0 && !The.Progress.UniversalTicketKept)
					{
						cityPlayGroup["CityPlay"].RunAnimation("Vacation");

						cityPlayGroup["BtnGoTravel"].Clicked = () => GotoTravelClicked(cityInfo);
					}
					else
					{
						if (!showPlaygroupImmediately)
						{
							cityPlayGroup.RunAnimation("Show");
						}

						cityPlayGroup["CityPlay"].RunAnimation("Locked");

						cityPlayGroup["BtnUseTravelVouchers"].Clicked = () => UseVouchersClicked(cityInfo);
					}
				}
				else
				{
					cityPlayGroup["CityPlay"].RunAnimation("LockedTMP");
				}
			}
			var prevCityInfo = GetPrevCityInfoWithPin(cityInfo);
			// Both arrows are hidden in the island mini-game; the left one needs a previous city
			// whose pin can be viewed, the right one any next city in the chain.
			cityPlayGroup["CityPlay/ArrowLeft"].Visible = !islandMiniGame && prevCityInfo?.CanPinBeViewed() == true;
			cityPlayGroup["CityPlay/ArrowRight"].Visible = !islandMiniGame && cityInfoChain.Next(cityInfo) != null;

			yield return cityPlayGroup;
		}

		private IEnumerator<object> ShowCityTimeoutMessageTask(City city, Widget slot)
		{
			var progress = city.Data(The.Progress);
			// Selection and popup state are read before the city's slot is removed from the list.
			bool slotSelected = selectedCitySlot == slot;
			bool refreshInfo = cityInfoPopupShown && slotSelected;
			var remain = CityTools.GetUnlockRemainingTime(city);

			if (TryGetCityInfo(city, out CityInfo cityInfo))
			{
				if (cityInfo.IsUsingPin)
				{
					FindPin(cityInfo).Visible = false;
				}

				var citySlot = FindCitySlot(cityInfo);

				if (citySlot != null)
				{
					cityListView.Remove(citySlot);
				}
			}

			// When this city's popup was open, it is closed inside a LockingFrame on the root and,
			// half a second later, the current city is selected.
			if (refreshInfo)
			{
				using (new LockingFrame((Widget)Root, RootLayer, nameof(ShowCityTimeoutMessageTask)))
				{
					yield return CloseCityInfoPopupTask(false);
					yield return 0.5f;
					SelectCity(GetCurrentCityInfo(), false, true, true, true);
				}
			}
			else if (slotSelected)
			{
				SelectCity(GetCurrentCityInfo(), false, true, true, true);

				var time = Toolbox.GetFormattedTime((int)remain.TotalSeconds, true, false, false);
				slot["Timer"].Text = time;
				Root["CityPlayGroup"]["Timer"].Text = time;
			}

			// The end message appears at most once per city progress, and never when the city's
			// resources are unavailable.
			if (!city.IsResourcesAvailable() || progress.EndMessageShown ||
			    city == City.GummyOlympics) // We don't show the end message for GummyOlympics since S&T disturbs player to collect remaining tokens
			{
				yield break;
			}

			Dialog dialog = null;

			// Puzzle event cities with purchases enabled get a prolongation offer, and a purchase
			// extends the matching map badge when one exists; only the helper message branch sets
			// EndMessageShown.
			if (city.IsPuzzleEventCity() && The.Config.IsPuzzlePurchaseEnabled(city))
			{
				var badge = badgeManager?.Badges
					.OfType<PuzzleCityBadge>()
					.FirstOrDefault(bdg => bdg.City == city);
				var puzzleDialog = new PuzzleOfferDialog(city, PuzzleOfferDialog.Type.Prolongation);
				puzzleDialog.OnPurchase += time =>
				{
					if (badge != null)
					{
						badge.ProlongationTime = time;
						badge.IncreaseTime();
					}
				};
				dialog = puzzleDialog;
			}
			else
			{
				dialog = new MapHelperMessage(city.UnlockTimeoutMessageForEventCity(), samSkin: SamSkin.Confused,
				    samAnimation: SamAnimation.Confused, city: city);
				progress.EndMessageShown = true;
			}

			yield return dialog.WaitForDisappear();
		}
#pragma warning restore

		// workaround to use IEnumerator<object> instead of IEnumerator, see https://youtrack.jetbrains.com/issue/RIDER-22791
		public IEnumerator<object> LifeLifterTask()
		{
			// The task starts once the map is the top dialog, then checks once per frame, pausing
			// while another dialog covers it.
			yield return Task.WaitWhile(() => !IsTopDialog());

			TrialLifeLifter.TrialLifeLifter @event = The.EventManager.TrialLifeLifter;

			while (true)
			{
				yield return Task.WaitWhile(() => !IsTopDialog());

				UnlockRange? range = @event.Progress.UnlockRange;
				DateTime now = TimeServer.GetTime();
				// Nothing happens without an unlock range, once handled, or unless an after-event
				// discount with a nonzero sale duration is configured.
				if (range == null ||
				    @event.Progress.AfterEventDiscountEndedHandled ||
				    @event.Config.DiscountMode != TrialLifeLifter.TrialLifeLifter.Discount.DiscountMode.AfterEvent ||
				    @event.Config.ExpirationSaleDuration.TotalSeconds == 0.0)
				{
					yield return null;
					continue;
				}

				// Inside the after-event discount window with the booster not bought, the
				// expiration dialog shows once and the task ends.
				if (!The.Progress.IsLifeLifterPurchased() &&
				    @event.Progress.AfterEventDiscountEndedUnlockRange.IsEffectiveInclusive(now))
				{
					yield return HandlePostLostDialog();
					@event.Progress.LastTimeShown = now;
					yield break;
				}

				// When the offer should outlast the trial, the clock is moved back by the sale
				// duration so the end check fires only after the sale; with the range ending at
				// hour 10 and a 2-hour sale, hour 11 reads as 9 and waits, while hour 12 reads as
				// 10 and fires.
				if (@event.OfferShouldBeAvailableWhenTrialEnds() && !range.Value.IsEffectiveInclusive(now))
				{
					now = now.Add(-@event.Config.ExpirationSaleDuration);
				}

				if (range.Value.End <= now)
				{
					yield return HandlePostLostDialog();
					@event.Progress.LastTimeShown = now;
					yield break;
				}

				yield return null;
			}


			IEnumerator<object> HandlePostLostDialog()
			{
				// The handled flag is set only after the dialog has disappeared.
				yield return new TrialLifeLifter.TrialLifeLifter.ExpirationDialog().WaitForDisappear();
				@event.Progress.AfterEventDiscountEndedHandled = true;
			}
		}

		public IEnumerator<object> ActivateTrialLifeLifterHandler()
		{
			// The first wait also needs allowToShowDialogs; later waits need only the map to be on
			// top.
			yield return Task.WaitWhile(() => !IsTopDialog() || !allowToShowDialogs);

			TrialLifeLifter.TrialLifeLifter @event = The.EventManager.TrialLifeLifter;

			while (true)
			{
				yield return Task.WaitWhile(() => !IsTopDialog());

				UnlockRange? range = @event.Progress.UnlockRange;
				DateTime now = TimeServer.GetTime();
				if (range != null && !@event.Progress.TrialEndedHandled)
				{
					// The dialog fires once the trial range has ended or during its trial-ended
					// window, unless the booster is already bought or the event assets are
					// missing.
					if (@event.IsAssetsAvailable() && !The.Progress.IsLifeLifterPurchased() && (@event.Progress.TrialEndedUnlockRange.IsEffectiveInclusive(now) || range.Value.End <= now))
					{
						yield return ShowTrialEndedDialog();
						@event.Progress.LastTimeShown = now;
						yield break;
					}
				}
				yield return 0;
			}


			// As the city map's TrialLifeLifterEndingEvent: the purchase dialog offers the after-event sale while it
			// lasts; the trial ends unless the dialog sold the booster, whose purchase the lives then handle.
			IEnumerator<object> ShowTrialEndedDialog()
			{
				// Behavior is refreshed before the dialog is chosen; with no after-event sale
				// configured only the expiration dialog is shown.
				@event.RefreshBehavior();
				var dialog = @event.Config.DiscountMode != TrialLifeLifter.TrialLifeLifter.Discount.DiscountMode.AfterEvent ||
					@event.Config.ExpirationSaleDuration.TotalSeconds == 0 ?
					new TrialLifeLifter.TrialLifeLifter.ExpirationDialog() :
					new TrialLifeLifter.TrialLifeLifter.PurchaseDialog(null);
				yield return dialog.WaitForDisappear();
				// With no purchase, the trial end is recorded, behavior refreshed and application
				// data saved; after a purchase, PurchaseHandleRequested is set instead.
				if (!The.Progress.IsLifeLifterPurchased())
				{
					@event.Progress.TrialEndedHandled = true;
					@event.RefreshBehavior();
					The.ApplicationData.Save();
				}
				else
				{
					@event.Progress.PurchaseHandleRequested = true;
				}
			}
		}
	}
}
