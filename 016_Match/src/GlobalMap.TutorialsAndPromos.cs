/*
 * Part of the global map dialog that runs its first-run tutorials, promo announcements, gift
 * dialogs and deep-link handling as iterator tasks. ShowTutorialsTask is the driver: it waits for
 * map animation to end, locks the UI with a LockingFrame, then drains each step in a fixed order
 * and forwards every yielded value (null for a frame, a float, or a dialog wait) to whatever runs
 * the task. Tutorial steps check a TutorialType flag and mark it shown before displaying anything,
 * so an interrupted tutorial is not repeated. Promo steps share persisted progress fields
 * (omission dates, shown counts, claim times) and save application data after changing most of
 * them. Tutorials set lock flags and capture input while shown, and undo both in the tutorial's
 * unlock or release callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Match.Achievements;
using Match.DialogTools;
using Match.Game.Common;
using Match.Game.Animation;
using Match.RewardDialogs;
using Match.ScreensAndDialogs.Info;
using Match.ScreensAndDialogs.Map;
using Match.ScreensAndDialogs.ProgressView;
using Match.Tournament;
using Lime;
using Lime.Authentication;
using Sam;
using Match.Common.Threading;
using Match.Common.Diagnostics;
using Match.Common.TextProcessing;
using Match.Tutorial;
using Match.Updating;
using RaveSocial;
using Match.CityMaps;

namespace Match
{
	public partial class GlobalMap : Dialog, IMapInternalsForTournament
	{
		/// <summary>
		/// Returns false when the city has no share asset; otherwise builds a MapHelperMessage from
		/// the asset's text, message and title and returns true. A non-null icon argument replaces
		/// the asset's own icon.
		/// </summary>
		public bool ShowShareMessage(City city, string icon = null)
		{
			CityExtensions.FacebookShareAsset shareText = CityExtensions.GetEventCityFacebookShareAssets(city);
			if (shareText == null)
			{
				// The city has no FB asset, so no need to show the message
				return false;
			}
			new MapHelperMessage(
				shareText.Text,
				Animation.HappyJump,
				false,
				false,
				shareText.Message,
				icon == null ? shareText.Icon : icon,
				shareText.Title);

			return true;
		}

		System.Collections.Generic.IEnumerator<object> ShowPromoTutorialTask()
		{
			// Skips when the tutorial was already shown or the player holds no universal ticket.
			// The flag is set before the dialog so the tutorial is not shown twice.
			if (TutorialType.PromoTicket.IsShown() || The.Progress.UniversalTicketCount == 0)
			{
				yield break;
			}

			TutorialType.PromoTicket.SetAsShown();
			var d = NewTutorialDialog(new TutorialData
			{
				Text = "[4240]Now you have super great ultimate ticket. Use it to unlock any city for 7 days!",
			});
			yield return d.WaitForDisappear();
		}

		System.Collections.Generic.IEnumerator<object> Show400VoucherTutorialTask()
		{
			// All four conditions must hold to show: the passport reward tutorial was already
			// shown, this one was not, the player has at least 400 vouchers, and at least one
			// available city in the chain is still locked. With 399 vouchers the task ends at
			// once.
			if (!TutorialType.PassportRewardClaiming.IsShown() || TutorialType.Vouchers400.IsShown()
				|| The.Progress.Vouchers < 400 || !EnumerateAvailableCitiesFromChain().Any(city => !city.IsUnlocked()))
			{
				yield break;
			}

			TutorialType.Vouchers400.SetAsShown();
			var d = NewTutorialDialog(new TutorialData
			{
				Text = "[4484]Hey-ho, you are great saver! You can spend your vouchers to unlock any city for 24 hours!",
			});
			yield return d.WaitForDisappear();
		}

		System.Collections.Generic.IEnumerator<object> ShowTutorialsTask()
		{
			// Back-button handling stays off for the whole sequence and is turned back on only
			// after the final save and sync.
			disableBackButtonHandling = true;

			if (Animating)
			{
				while (Animating)
				{
					yield return null;
				}
			}

			// The lock is released when the using block ends, so every step below runs with the
			// map locked, but the save and sync do not.
			using (new LockingFrame(Root, RootLayer))
			{
				System.Collections.Generic.IEnumerator<object> e;
				// Show choose city and play button tutorial if needed
				if (!TutorialType.GlobalMapPlayButton.IsShown())
				{
					// The city is pre-selected only if the play button tutorial is still pending,
					// since that tutorial points at the selected city's Play button.
					e = SelectCityForTutorial(false);
					// Each step is drained by hand with MoveNext and every value it yields is
					// passed up, so this task's runner sees the nested waits directly.
					while (e.MoveNext())
						yield return e.Current;
				}

				e = ShowPinPickTutorial();
				while (e.MoveNext())
					yield return e.Current;

				e = ShowSidePanelTutorial();
				while (e.MoveNext())
					yield return e.Current;

				e = ShowPlayButtonTutorial();
				while (e.MoveNext())
					yield return e.Current;

				e = ShowPromoAnnouncement();
				while (e.MoveNext())
					yield return e.Current;

				e = ShowInfLivesGift();
				while (e.MoveNext())
					yield return e.Current;

				// Checked against the city the player's progress currently points at.
				e = ShowMarathonEndMsgIfNeddedTask(The.Progress.GetCurrentCity());
				while (e.MoveNext())
					yield return e.Current;
			}

			// Persists the tutorial flags and promo state changed by the steps above, then asks
			// the social manager to sync.
			The.ApplicationData.Save();
			// Provoke sync
			The.SocialManager.TrySync();
			disableBackButtonHandling = false;
		}

		System.Collections.Generic.IEnumerator<object> ShowInfLivesGift()
		{
			// ShowIfNeedded returns null when no gift dialog is shown; only then is there nothing
			// to wait for.
			var dlg = PromoInfLives.ShowIfNeedded();
			if (dlg != null)
				yield return dlg.WaitForDisappear();
		}

		System.Collections.Generic.IEnumerator<object> ShowPromoAnnouncement()
		{
			// Players in the configured cohort get a capped, timed popup schedule; everyone else
			// sees the gated promos on every call.
			var isEventPopupAnimAbtest = Toolbox.IsInCohort(The.SocialDatabase.Me.Id, The.Config.EventPopupConfigEnabledCohorts);
			var now = TimeServer.GetTime();

			if (isEventPopupAnimAbtest)
			{
				// Resets the daily count when today's local date differs from the date of the last
				// popup.
				if (now.ToLocalTime().Date != The.Progress.EventPopupLastTimeShown.ToLocalTime().Date)
					The.Progress.EventPopupShownCount = 0;
			}

			// The && binds tighter than the outer ||, so this is: not in cohort, or (count below
			// frequency or frequency is -1) and the show-again timer has passed. With frequency 3
			// and count 3 it is false whatever the timer says; frequency -1 removes the count
			// limit but keeps the timer.
			var showPromo = !isEventPopupAnimAbtest
				|| (The.Progress.EventPopupShownCount < The.Config.EventPopupFrequency || The.Config.EventPopupFrequency == -1)
					&& The.Progress.EventPopupLastTimeShown.AddSeconds(The.Config.EventPopupShowAgainTimer) < now;

			if (showPromo)
			{
				// Count and time are recorded and saved before any dialog appears, so a popup
				// counts as shown even if it is dismissed at once.
				The.Progress.EventPopupShownCount++;
				The.Progress.EventPopupLastTimeShown = now;
				The.ApplicationData.Save();
			}

			// Holds cities already announced through the special check below so the general loop
			// does not announce them again.
			var skipCities = new List<City>();

			// The anniversary promo, gift promo and deep links are not gated by showPromo; only
			// the city, pack, marathon, rush and mutable-city promos are. Nested tasks here are
			// yielded as values for the runner instead of being drained with MoveNext.
			yield return ShowAnniversaryPromo();
			if (showPromo)
			{
				// These two cities use the "regardless of progress" unlock check; the general loop
				// below uses IsUnlockedByPromo and also drops mutable and completed cities.
				if (cityInfoChain.Contains(City.Vladivostok) && IsUnlockedByPromoRegardlessProgress(cityInfoChain[City.Vladivostok]))
				{
					skipCities.Add(City.Vladivostok);
					yield return ShowPromoAnnouncement(cityInfoChain[City.Vladivostok]);
				}

				if (cityInfoChain.Contains(City.Seattle) && IsUnlockedByPromoRegardlessProgress(cityInfoChain[City.Seattle]))
				{
					skipCities.Add(City.Seattle);
					yield return ShowPromoAnnouncement(cityInfoChain[City.Seattle]);
				}

				// ToArray takes a snapshot of the chain before the loop yields across dialogs.
				foreach (var info in cityInfoChain.Where(info => !info.IsMutable() && IsUnlockedByPromo(info) && !info.IsCompleted() && !skipCities.Contains(info.City)).ToArray())
				{
					yield return ShowPromoAnnouncement(info);
				}

				yield return ShowKingPackPromo();
				yield return ShowMarathonPromo();
				yield return ShowBuildingRushPromo();
			}
			yield return ShowGiftPromo();

			if (showPromo)
			{
				yield return ShowMutableCityPromo();
			}

			yield return ShowCityDeeplink();
			yield return ShowChallengeDeeplink();
		}

		System.Collections.Generic.IEnumerator<object> ShowKingPackPromo()
		{
			// shown is true when the stored omission date falls inside the King pack promo's
			// effective range, meaning the player hid it during this promo.
			var shown = The.Config.KingPackPromo.IsEffective(The.Progress.KingPackPromoOmissionDate);
			if (!The.Config.KingPackAvailable() || shown)
			{
				yield break;
			}

			// The dialog is not waited on, so this task ends as soon as it is created. Hiding
			// records the omission date; accepting opens the store.
			new PromoCoins((accepted, hide) =>
			{
				if (hide)
				{
					The.Progress.KingPackPromoOmissionDate = TimeServer.GetTime();
				}
				if (accepted)
				{
					OpenStore(true);
				}
			});
		}

		System.Collections.Generic.IEnumerator<object> ShowGiftPromo()
		{
			// Hope, promos with passport badge are more important.
			if (The.Progress.ShouldSuppressPassports() || !The.Config.GiftPromoTimeRange.IsEffective(TimeServer.GetTime()))
			{
				yield break;
			}
			// A claim date inside the current range means this promo's gift was already given.
			if (The.Config.GiftPromoTimeRange.IsEffective(The.Progress.GiftClaimLastDate))
			{
				yield break;
			}

			// A null prize list is treated as empty, and an empty list is logged as a
			// configuration error.
			var prizes = The.Config.GiftPromoPrizes ?? new List<ChestBonusConfig>();
			if (prizes.Count == 0)
			{
				Lime.Logger.Write(LogLevel.Error, "Gift promo is set without reward!");
				yield break;
			}
			// Only one gift is supported
			var prize = prizes[0];
			// A null bonus means the configured reward cannot be generated, which is logged and
			// skipped.
			var gift = prize.TryGenerateBonus(true);
			if (gift == null)
			{
				Lime.Logger.Write(LogLevel.Error,
					"Gift promo is set but trying to give reward that is not available (" + prize.Type + ")");
				yield break;
			}

			var dialog = new SimpleGift
			{
				BoxType = RewardDialog.BoxType.Prize,
				Title = "[12971]Gift Promo Title",
				Text = "[12972]Gift Promo Text",
				TextAfterClaim = "[12973]Gift Promo Text After Claim",
				Reward = gift,
			};
			dialog.OnClaim += delegate { RefreshVoucherCounter(true); };
			// The claim date is stored, the reward applied and the data saved before the dialog
			// shows; OnClaim only refreshes the voucher counter display.
			The.Progress.GiftClaimLastDate = TimeServer.GetTime();
			gift.Apply(The.Progress);
			The.ApplicationData.Save();
			yield return dialog.WaitForDisappear();
		}

		System.Collections.Generic.IEnumerator<object> ShowAnniversaryPromo()
		{
			// Same gating as the gift promo: suppressed passports or an inactive range end the
			// task.
			if (The.Progress.ShouldSuppressPassports()
				|| !The.Config.AnniversaryPromoTimeRange.IsEffective(TimeServer.GetTime()))
			{
				yield break;
			}

			// A claim time inside the current range means the gift was already claimed.
			if (The.Config.AnniversaryPromoTimeRange.IsEffective(The.Progress.AnniversaryGiftClaimTime))
			{
				yield break;
			}

			var specialGift = AnniversarySpecialGift.None;
			// With specialGift fixed at None, count is 5; the value 4 applies only when a special
			// gift takes one slot.
			int count = specialGift == AnniversarySpecialGift.None ? 5 : 4;

			var gifts = The.Config.AnniversaryPromoGifts
				.GetRandomSubsequence(count)
				.Select(c => c.TryGenerateBonus())
				.ToList();

			// The gift type is written once per promo range: only when the stored set time lies
			// outside the current range.
			if (!The.Config.AnniversaryPromoTimeRange.IsEffective(The.Progress.AnniversaryGiftTypeSetTime))
			{
				// This promo has been never set before. Set it.
				The.Progress.AnniversaryGiftType = (int)specialGift;
				The.Progress.AnniversaryGiftTypeSetTime = TimeServer.GetTime();
				The.ApplicationData.Save();
			}

			// Declining leaves the claim time untouched, so the promo can appear again while the
			// range is active. Claiming applies the gifts, and for the passport badge also opens
			// the passport and closes the map before the claim time is saved.
			var dialog = new AnniversaryGiftDialog(gifts, specialGift, claimed =>
			{
				if (claimed)
				{
					gifts.Apply();
					RefreshVoucherCounter();

					if (specialGift == AnniversarySpecialGift.PassportBadge)
					{
						The.Progress.Anniversary4PassportBadge = true;
						OpenPassport(true);
						Close();
					}
					The.Progress.AnniversaryGiftClaimTime = TimeServer.GetTime();
					The.ApplicationData.Save();
				}
			});
			yield return dialog.WaitForDisappear();
		}

		System.Collections.Generic.IEnumerator<object> ShowMarathonPromo()
		{
			// shown is true when the player hid the marathon promo inside the current marathon
			// range.
			var shown = The.Config.MarathonTimeRange.IsEffective(The.Progress.MarathonPromoOmissionDate, The.Progress);
			var noResources = false;
			var city = The.Progress.GetCurrentCity();
			// A city with no bundle gives null, and null == false is false, so only a bundle that
			// fails to attach sets noResources.
			if ((city.GetBundle()?.Attach() == false))
			{
				noResources = true;
			}
			var inactive = !The.Progress.IsMarathonActive(city);

			// Grouped as shown || noResources || (inactive && !marathonInNextCity): an inactive
			// marathon here still gets the promo when the marathon is in the next city.
			if (shown || noResources || inactive && !marathonInNextCity)
			{
				yield break;
			}

			yield return new PromoMarathon(marathonInNextCity, (accepted, hide) =>
			{
				if (hide)
				{
					The.Progress.MarathonPromoOmissionDate = TimeServer.GetTime();
				}
				// For the next-city case the current city is selected whether or not the player
				// accepted; otherwise only an accepted, still active marathon selects it.
				if (marathonInNextCity)
				{
					SelectCityOrFlash(GetCurrentCityInfo());
				}
				else if (accepted && The.Progress.IsMarathonActive(city))
				{
					SelectCityOrFlash(GetCurrentCityInfo());
				}
			}).WaitForDisappear();
		}

		System.Collections.Generic.IEnumerator<object> ShowBuildingRushPromo()
		{
			// isUnlocked is true when the omission date lies in BuildingRushUnlockRange, meaning
			// the player hid this promo during that range.
			var isUnlocked = The.Config.BuildingRushUnlockRange.IsEffective(The.Progress.BuildingRushPromoOmissionDate);
			var city = The.Progress.BuildingRushState.City;
			var active = BuildingRush.IsActive(The.Progress);

			// Also skips when the rush state has no city or the rush is not active.
			if (isUnlocked || !city.HasValue || !active)
			{
				yield break;
			}

			yield return new BuildingRush.PromoDialog((accepted, hide) =>
			{
				if (hide)
				{
					The.Progress.BuildingRushPromoOmissionDate = TimeServer.GetTime();
				}
				if (accepted)
				{
					SelectCityOrFlash(GetCityInfo(city.Value));
				}
			}).WaitForDisappear();
		}

		System.Collections.Generic.IEnumerator<object> ShowPromoAnnouncement(CityInfo promoCity)
		{
			// A finished Everest challenge is never announced.
			if (promoCity.City.IsEverest() && promoCity.City.IsChallengeFinished(null)) yield break;

			var incData			= The.Progress.GetCityData(promoCity.City);
			var incAnnouncTime	= incData.AnnouncementOmissionDate;
			var incCityUnlock	= promoCity.City.PromoUnlock();

			// An omission date inside the city's promo unlock window, both ends included, means
			// the player hid this announcement for the current window.
			if (incAnnouncTime >= incCityUnlock.Begin && incAnnouncTime <= incCityUnlock.End) yield break;

			bool needSelectCity = false;
			// The dialog is kept in a field; the closure only records the answer, and selection
			// happens after the dialog has gone.
			promoEventCityDialog = new PromoEventCity(promoCity.City, (accepted, hideRemainder) =>
			{
				needSelectCity = accepted;
				if (hideRemainder)
				    incData.AnnouncementOmissionDate = TimeServer.GetTime();
			});

			yield return promoEventCityDialog.WaitForDisappear();

			if (needSelectCity)
			{
				SelectCity(promoCity, false);
			}
		}

		System.Collections.Generic.IEnumerator<object> ShowCityDeeplink()
		{
			// Handles pending City deep links through the callback; the iterator itself yields
			// nothing.
			DeepLinkManager.Instance.ProcessDeeplinks(DeepLinkManager.DeepLinkEvents.City, city =>
			{
				if(Toolbox.TryParseEnum(city, true, out City highlightCity) && highlightCity.IsAvailable())
				{
					// Order matters: a city that is both locked and not installed gets the
					// no-access message, not the download prompt.
					if(highlightCity.GetBundle().Installed && highlightCity.IsUnlocked())
					{
						new Confirmation("[15047]Deeplink - Taking you to {0}".Localize(highlightCity.GetLocalizationName()), () => PlayCity(GetCityInfo(highlightCity)));
					}
					else if (!highlightCity.IsUnlocked())
					{
						new Confirmation("[15048]Deeplink - Sorry you don't have access to {0}".Localize(highlightCity.GetLocalizationName()), () => SelectCityOrFlash(GetCityInfo(highlightCity)));
					}
					else if (!highlightCity.GetBundle().Installed)
					{
						new Confirmation("[15049]Deeplink - Please download {0}".Localize(highlightCity.GetLocalizationName()), () => SelectCityOrFlash(GetCityInfo(highlightCity)));
					}
				}
				else
				{
					// Reached when the link text does not parse to a City or the city is not
					// available.
					new AlertDialog($"[15613]Deeplink - city {city} is not available");
				}
			});
			yield break;
		}

		System.Collections.Generic.IEnumerator<object> ShowChallengeDeeplink()
		{
			DeepLinkManager.Instance.ProcessDeeplinks(DeepLinkManager.DeepLinkEvents.Event, eventCity =>
			{
				// Event links need the city's challenge to be active; otherwise an alert is shown.
				if (Toolbox.TryParseEnum(eventCity, true, out City highlightChallenge) && highlightChallenge.IsChallengeActive(null))
				{
					if (highlightChallenge.GetBundle().Installed)
					{
						new Confirmation("[15050]Deeplink - Going to event {0}".Localize(highlightChallenge.GetLocalizationName()), () => PlayCity(GetCityInfo(highlightChallenge)));
					}
					else
					{
						new Confirmation("[15051]Deeplink - Download {0} to play".Localize(highlightChallenge.GetLocalizationName()), () => SelectCityOrFlash(GetCityInfo(highlightChallenge)));
					}
				}
				else
				{
					new AlertDialog($"[15614]Deeplink - event city {eventCity} is not available");
				}
			});
			yield break;
		}

		System.Collections.Generic.IEnumerator<object> ShowStoreDeeplink()
		{
			DeepLinkManager.Instance.ProcessDeeplinks(DeepLinkManager.DeepLinkEvents.Store, shopTab =>
			{
				// The tab name is compared in lower case, so "Coins" opens the coins tab;
				// "upgrades" maps to the boosters tab, and any unknown name opens the store on its
				// default tab.
				switch(shopTab.ToLower())
				{
					case "coins":
						OpenStore(tab: StoreTab.Coins);
						break;
					case "upgrades":
						OpenStore(tab: StoreTab.Boosters);
						break;
					case "resources":
						OpenStore(tab: StoreTab.Resources);
						break;
					case "vouchers":
						OpenStore(tab: StoreTab.Vouchers);
						break;
					default:
						OpenStore();
						break;
				}
			});
			yield break;
		}

		System.Collections.Generic.IEnumerator<object> ShowMutableCityPromo(bool force = false)
		{
			// Ends early when no mutable city id is configured, its unlock range is inactive, its
			// resources are unavailable, it is completed, or it is not in the city chain.
			if (The.Config.MutableEventCityId.IsNullOrWhiteSpace()
				|| !The.Config.MutableEventCityUnlockRange.IsEffective(TimeServer.GetTime(), The.Progress)
				|| !City.MutableCity.IsResourcesAvailable()
				|| global::Match.ScreensAndDialogs.Map.MutableCity.IsCompleted()
				|| !cityInfoChain.Contains(City.MutableCity))
			{
				yield break;
			}
			var bundle = City.MutableCity.GetBundle();
			// A missing bundle or one that fails to attach also ends the task.
			if (bundle == null || !bundle.Attach())
			{
				yield break;
			}
			var incData = The.Progress.GetCityData(City.MutableCity);
			var incAnnouncTime = incData.AnnouncementOmissionDate;
			var incCityUnlock = City.MutableCity.PromoUnlock();
			// noOmit is true when the player hid the promo inside the current unlock window; the
			// dialog then shows only when force is set, and is told of the hidden state.
			bool noOmit = incAnnouncTime >= incCityUnlock.Begin && incAnnouncTime <= incCityUnlock.End;
			if (noOmit && !force)
			{
				yield break;
			}

			bool needSelectCity = false;
			var dialog = new MutableCityPromoDialog(The.Config.MutableEventCityId, noOmit, (accepted, hideRemainder) =>
			{
				needSelectCity = accepted;
				if (hideRemainder)
				{
					incData.AnnouncementOmissionDate = TimeServer.GetTime();
				}
				else
				{
					// Not hiding resets the omission date to DateTime.MinValue, which lies before
					// the window's start, so the promo shows again next time.
					incData.AnnouncementOmissionDate = DateTime.MinValue;
				}
			});
			yield return dialog.WaitForDisappear();
			// The chain is checked again after the wait, before indexing it.
			if (needSelectCity && cityInfoChain.Contains(City.MutableCity))
			{
				SelectCityOrFlash(cityInfoChain[City.MutableCity]);
			}
		}

		System.Collections.Generic.IEnumerator<object> ShowSidePanelTutorial()
		{
			// The flag is set before the scene shows, so the tutorial is not repeated if
			// interrupted.
			if (TutorialType.GlobalMapSidePanel.IsShown())
			{
				yield break;
			}

			TutorialType.GlobalMapSidePanel.SetAsShown();
			// Input on the whole side panel group is captured and the city panel buttons are
			// locked except the side panel button, leaving only that button usable.
			var sidePanelGroup = slideController.ActiveAreaWidget.ParentWidget;
			var sidePanelBtn = sidePanelGroup["SidePanelButton"];
			sidePanelGroup.Input.CaptureAll();
			LockButtons((int)LockBtnCategories.CityPanel, sidePanelGroup, new[] { sidePanelBtn });
			var info = new TutorialInfo
			{
				Text = "[4036]Here is the city list. Open it.",
				Highlight = TutorialHighlight.Arrow,
				CalcTargetPoint = () => sidePanelBtn.CalcPositionInSpaceOf(The.World),
				Accent = TutorialAccent.Circle,
				CloseMode = TutorialCloseMode.ManualNonBlocking,
				UpdateHighlightEveryFrame = true,
				ReleaseCallback = (scene) =>
				{
					// Undoes both the button lock and the input capture taken above.
					UnlockButtons((int)LockBtnCategories.CityPanel);
					sidePanelGroup.Input.ReleaseAll();
				}
			};

			var tutorial = ShowTutorialScene(info);
			var dialog = tutorial.Dialog;
			// Waits until the panel opens or the player closes the tutorial; if the panel opened
			// first, the tutorial is closed here.
			while (!SidePanelOpened && !dialog.IsClosed)
			{
				yield return null;
			}
			if (!dialog.IsClosed)
			{
				tutorial.Close(false);
			}
			yield return dialog.WaitForDisappear();
		}

		System.Collections.Generic.IEnumerator<object> ShowPlayButtonTutorial()
		{
			if (TutorialType.GlobalMapPlayButton.IsShown())
			{
				yield break;
			}

			// The city selection task is yielded as a value, not drained with MoveNext as in
			// ShowTutorialsTask.
			yield return SelectCityForTutorial(false);

			TutorialType.GlobalMapPlayButton.SetAsShown();
			var info = new TutorialInfo
			{
				Text = "[4031]Tap the Play button if you want to travel there.",
				Highlight = TutorialHighlight.Arrow,
				Accent = TutorialAccent.Circle,
				CalcTargetPoint = () => Root["CityPlayGroup"]["BtnPlay"].CalcPositionInSpaceOf(The.World),
				CloseMode = TutorialCloseMode.TapAnywhere
			};
			var close = ShowTutorialScene(info).Dialog;
			yield return close.WaitForDisappear();
		}

		System.Collections.Generic.IEnumerator<object> ShowSidePanelPageTutorial()
		{
			if (TutorialType.GlobalMapSidePanelPage.IsShown())
			{
				yield break;
			}

			TutorialType.GlobalMapSidePanelPage.SetAsShown();
			// Both steps pass a null type, so only this tutorial's flag guards them; the second
			// step shows no text and just waits for the city list page button.
			yield return ShowTutorialAndWaitUntilClick(null, "[4032]You can switch tabs here.", Root["BtnResCargoPage"]);
			yield return ShowTutorialAndWaitUntilClick(null, null, Root["BtnCityListPage"]);
		}

		System.Collections.Generic.IEnumerator<object> ShowTutorialAndWait(TutorialData td)
		{
			var dialog = NewTutorialDialog(td);
			yield return dialog.WaitForDisappear();
		}

		System.Collections.Generic.IEnumerator<object> ShowZoomTutorial()
		{
			if (TutorialType.GlobalMapPinchZoom.IsShown())
			{
				yield break;
			}

			TutorialType.GlobalMapPinchZoom.SetAsShown();
			// The dialog is created first, then rotation, pins and zoom-out are locked and globe
			// input captured; UnlockHandler undoes all four.
			var dialog = NewTutorialDialog(new TutorialData
			{
				Text = "[4033]You can zoom it.",
				Highlight = Highlight.PinchOutArrow,
				HighlightPositionFunc = () => GetPinScreenPosition(GetCitySlotData(selectedCitySlot).CityInfo, The.World),
				UnlockHandler = () =>
				{
					manualRotationLocked = false;
					pinsLocked = false;
					zoomOutLocked = false;
					globeInput.ReleaseAll();
				},
			});
			manualRotationLocked = true;
			pinsLocked = true;
			zoomOutLocked = true;
			globeInput.CaptureAll();

			// The loop ends when zoomDone becomes true; closing the dialog also sets it.
			while (!zoomDone)
			{
				zoomDone |= dialog.IsClosed;
				yield return null;
			}
			if (!dialog.IsClosed)
			{
				dialog.Close();
			}
			yield return 1.0f;
		}

		System.Collections.Generic.IEnumerator<object> ShowRotationTutorial()
		{
			if (TutorialType.GlobalMapRotation.IsShown())
			{
				yield break;
			}

			TutorialType.GlobalMapRotation.SetAsShown();
			// Pinch zoom and pins are locked while the player rotates; UnlockHandler frees them
			// and releases globe input.
			var dialog = NewTutorialDialog(new TutorialData
			{
				Text = "[4034]I know you are stuck with the Globe, stupid kid. You can rotate it.",
				Highlight = Highlight.RotationArrow,
				HighlightPositionFunc = () => GetPinScreenPosition(GetCitySlotData(selectedCitySlot).CityInfo, The.World),
				UnlockHandler = () =>
				{
					pinchZoomLocked = false;
					pinsLocked = false;
					globeInput.ReleaseAll();
				}
			});
			pinchZoomLocked = true;
			pinsLocked = true;
			globeInput.CaptureAll();

			while (!rotationDone)
			{
				rotationDone |= dialog.IsClosed;
				yield return null;
			}
			if (!dialog.IsClosed)
			{
				dialog.Close();
			}
			yield return 1.0f;
		}

		System.Collections.Generic.IEnumerator<object> ShowPinPickTutorial()
		{
			if (TutorialType.GlobalMapPinPick.IsShown())
			{
				yield break;
			}

			TutorialType.GlobalMapPinPick.SetAsShown();
			// Pins stay locked while the globe turns to the selected city, and the loop waits
			// until manualRotationLocked clears after that turn.
			pinsLocked = true;
			LookAtCity(GetCitySlotData(selectedCitySlot).CityInfo);
			yield return 0.5f;
			while(manualRotationLocked)
				yield return null;
			pinsLocked = false;
			globeInput.CaptureAll();
			var info = new TutorialInfo
			{
				Text = "[4035]Choose the city",
				Highlight = TutorialHighlight.Arrow,
				CalcTargetPoint = () => GetPinScreenPosition(GetCitySlotData(selectedCitySlot).CityInfo, The.World),
				CloseMode = TutorialCloseMode.ManualNonBlocking,
				Accent = TutorialAccent.Circle,
				ReleaseCallback = (scene) =>
				{
					pinchZoomLocked = false;
					manualRotationLocked = false;
					globeInput.ReleaseAll();
				},
				AccentAreaHitCallback = (scene) =>
				{
					if (pinPickDone)
					{
						scene.Close(false);
					}
				}
			};
			var tutorial = ShowTutorialScene(info);
			var dialog = tutorial.Dialog;
			// Zoom and rotation are locked after the scene is shown; the release callback frees
			// them together with globe input.
			pinchZoomLocked = true;
			manualRotationLocked = true;
			while (!pinPickDone)
			{
				pinPickDone |= dialog.IsClosed;
				yield return null;
			}
			if (!dialog.IsClosed)
			{
				tutorial.Close(false);
			}
			yield return dialog.WaitForDisappear();
		}

		System.Collections.Generic.IEnumerator<object> ShowCitySlotTutorial()
		{
			// Marks the pin-pick tutorial as shown, so ShowPinPickTutorial skips afterwards; the
			// slot tutorial itself is guarded by GlobalMapCitySlot.
			TutorialType.GlobalMapPinPick.SetAsShown();
			bool hidden;
			var citySlot = GetCitySlotForTutorial(out hidden);
			if (hidden)
			{
				// A slot not fully visible is scrolled to first, and the tutorial waits for
				// scrolling to stop.
				cityListView.ScrollToItem(citySlot);
				while (cityListView.IsScrolling())
				{
					yield return null;
				}
			}
			yield return ShowTutorialAndWaitUntilClick(TutorialType.GlobalMapCitySlot, "[4035]Choose the city.", citySlot["Button"]);
		}

		Widget GetCitySlotForTutorial(out bool hidden)
		{
			hidden = false;
			// Picks the first fully visible slot that is not the selected one and whose city is
			// available, installed and unlocked.
			foreach (var widget in cityListView)
			{
				var city = GetCitySlotData(widget).CityInfo;
				var shown = IsItemShownInListView(widget, cityListView);
				if (!ReferenceEquals(widget, selectedCitySlot) && city.IsAvailable() && shown && city.IsBundleInstalled() && IsCityUnlocked(city))
				{
					return widget;
				}
			}
			hidden = true;
			// With no such slot, falls back to the first city in the chain and reports it as
			// hidden; First requires a non-empty chain.
			return FindCitySlot(cityInfoChain.First());
		}

		static bool IsItemShownInListView(Widget item, ListView listView)
		{
			var frame = listView.Frame;
			var pos = item.CalcPositionInSpaceOf(frame);
			// Only vertical fit is checked. With frame height 500, an 80-high item at Y 450 ends
			// at 530, so it is not shown.
			return pos.Y >= 0 && pos.Y + item.Height <= frame.Height;
		}

		System.Collections.Generic.IEnumerator<object> ShowTutorialAndWaitUntilClick(TutorialType? type, string text, Widget target)
		{
			// Waits while the target has not been clicked. The returned iterator runs nothing
			// until it is first advanced.
			return ShowTutorialAndWait(type, text, target, () => !target.WasClicked());
		}

		System.Collections.Generic.IEnumerator<object> SelectCityForTutorial(bool immediate)
		{
			// Selects the city the player's progress points at and waits for the selection task to
			// complete.
			SelectCity(cityInfoChain[The.Progress.GetCurrentCity()], immediate);
			while (activeSelectCityTask != null && !activeSelectCityTask.Completed)
				yield return null;

			if (!immediate)
			{
				// NOTE: Wait for the globe rotation to camera smoothing done
				yield return 0.1f;
				while (manualRotationLocked)
				{
					yield return null;
				}
			}
		}

		System.Collections.Generic.IEnumerator<object> ShowTutorialAndWait(TutorialType? type, string text, Widget target,
			Func<bool> waitPredicate)
		{
			// A null type skips flag handling; otherwise a shown tutorial is skipped and the flag
			// is set before display.
			if (type != null)
			{
				if (type.Value.IsShown())
				{
					yield break;
				}
				type.Value.SetAsShown();
			}
			target.Input.CaptureAll();
			var dialog = NewTutorialDialog(new TutorialData
			{
				Text = text,
				Highlight = Highlight.Arrow,
				HighlightPositionFunc = () => target.CalcPositionInSpaceOf(The.World),
				UnlockHandler = () => target.Input.ReleaseAll(),
			});
			// Stops when the predicate turns false or the player closes the dialog; a dialog still
			// open is closed, and the task returns without waiting for it to disappear.
			while (waitPredicate() && !dialog.IsClosed)
			{
				yield return null;
			}
			if (!dialog.IsClosed)
			{
				dialog.Close();
			}
		}
	}
}
