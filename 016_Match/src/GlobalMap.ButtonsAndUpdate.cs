/*
 * Keeps the global map's on-screen controls in step with game state, mostly through coroutine
 * tasks that poll every frame or on a timer. UpdateTask refreshes lives, the life timer and the
 * store deal tags, and it picks the page that the store button opens.
 * UpdateVacationLabelAndVouchersTask switches between the vacation label and the voucher group,
 * and RefreshMsgGroupTask checks the inbox count every five seconds. Button handlers open the
 * lives, store, starter pack, passport and inbox dialogs, and their close callbacks call
 * LivesChanged and RefreshVoucherCounter so the counters are redrawn. Event-city rewards are
 * gathered into one merged reward dialog, and two helper classes handle iPhone X list scrolling
 * and drag velocity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match;
using Match.BFGServices;
using Match.BFGServices.Leaderboards;
using Match.Multiplayer;
using Match.Passport;
using Match.Passport.Views;
using Match.RewardDialogs.New;
using Match.Social;
using Match.Social.Inbox;
using Match.Tournament;
using MsonParser;

namespace Match
{
	public partial class GlobalMap : Dialog, Match.Tournament.IMapInternalsForTournament
	{
		public enum PlacementAfterEnter
		{
			None,
			Failed,
			Won,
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

		private enum SidePanelPage { CityList, BoatList }
		private enum CitySlotKind
		{
			LockedOrUnlocked,
			Downloadable,
			DownloadBar,
			ComingSoon,
		}
		private enum FBGroupStatus
		{
			Disconnected,
			Connecting,
			Connected,
		}
		private enum MsgGroupStatus
		{
			None,
			Connecting,
			Connected,
			Disconnected,
		}

		/// <summary>
		/// Pairs a city entry with the kind of slot used to show it.
		/// </summary>
		private class CitySlotData
		{
			public CityInfo CityInfo;
			public CitySlotKind Kind;

			public CitySlotData(CityInfo cityInfo, CitySlotKind kind)
			{
				CityInfo = cityInfo;
				Kind = kind;
			}
		}

		/// <summary>
		/// When autoRestoreScale is set, the globe scale saved in progress is applied each time the
		/// map is shown.
		/// </summary>
		protected override void AfterShow()
		{
			base.AfterShow();

			if (autoRestoreScale) {
				SetScale(The.Progress.GlobeScale, false);
			}
		}

		class Boat
		{
			public City cityFrom;
			public City cityTo;
			public Widget slot;
			public bool Arrived;
		}

		/// <summary>
		/// True only when travelling is enabled and at least one universal ticket is held.
		/// </summary>
		private bool NeedShowVacationLabel()
		{
			return Toolbox.IsTravellingEnabled() && The.Progress.UniversalTicketCount > 0;
		}

		/// <summary>
		/// The first pass uses "Shown" when immediateShow is set, so the groups appear in their
		/// final state, and "Show" otherwise. After that the loop runs Show or Hide only when the
		/// wanted visibility changes. vouchersEnabled is read once and stays fixed while the task
		/// lives.
		/// </summary>
		private IEnumerator<object> UpdateVacationLabelAndVouchersTask(bool immediateShow)
		{
			string animationPart = immediateShow ? "Shown" : "Show";
			Widget vacationGroup = Root["Vacation"];
			Widget vouchersGroup = Root["TravelVoucherGroup"];

			bool vacationShow = NeedShowVacationLabel();
			bool vouchersEnabled = Toolbox.IsTravellingEnabled() && !The.Progress.ShouldSuppressPassports();
			// The voucher group and the vacation label never show together, and vouchers also hide
			// while the coins cloud is up. For example, with travelling on, passports not
			// suppressed and two tickets, vacation shows and vouchers stay hidden.
			bool vouchersShow = vouchersEnabled && !vacationShow && !coinsCloudShown;

			vacationGroup.RunAnimation(vacationShow ? animationPart : "Hidden");
			vouchersGroup.RunAnimation(vouchersShow ? animationPart : "Hidden");

			// Chooses the KeepTicket or Vacation look. It runs again on every visibility change
			// because UniversalTicketKept may have changed in the meantime.
			Action refreshVacationAppearance = delegate {
				vacationGroup["Stuff"].RunAnimation(The.Progress.UniversalTicketKept ? "KeepTicket" : "Vacation");
			};
			refreshVacationAppearance();

			RefreshVoucherCounter(true);

			// The loop has no exit, so the task runs until its task list stops it.
			while (true) {
				yield return null;
				bool vacationShowNow = NeedShowVacationLabel();
				bool vouchersShowNow = vouchersEnabled && !vacationShowNow && !coinsCloudShown;

				if (vacationShowNow != vacationShow) {
					vacationShow = vacationShowNow;
					vacationGroup.RunAnimation(vacationShow ? "Show": "Hide");
					refreshVacationAppearance();
				}

				if (vouchersShowNow != vouchersShow) {
					vouchersShow = vouchersShowNow;
					vouchersGroup.RunAnimation(vouchersShow ? "Show": "Hide");
					RefreshVoucherCounter(true); // because there was no time to update the label when voucher group wasn't visible
				}
			}
		}

		/// <summary>
		/// Returns false for unavailable cities, and for non-event cities when AllCitiesAreUnlocked
		/// is set. Otherwise it is true only when a promo unlocks the city and the city's
		/// UnlockedUntil is not permanent.
		/// </summary>
		private static bool IsUnlockedByPromoRegardlessProgress(CityInfo cityInfo)
		{
			if (!cityInfo.IsAvailable()) {
				return false;
			}
			if (AllCitiesAreUnlocked && !cityInfo.IsEventCity()) {
				return false;
			}
			var progress = The.Progress;
			bool permanentlyUnlocked = Toolbox.Permanently(progress.GetCityData(cityInfo.City).UnlockedUntil);
			return !permanentlyUnlocked && CityTools.IsUnlockedByPromoRegardlessProgress(cityInfo.City);
		}

		/// <summary>
		/// Stricter than the method above: the city must also be unlocked and not already reached
		/// through normal play, so cities opened by progress are never counted as promo unlocks.
		/// </summary>
		private static bool IsUnlockedByPromo(CityInfo cityInfo)
		{
			if (!cityInfo.IsAvailable() || !cityInfo.IsUnlocked() || cityInfo.City.IsUnlockedInFlow(The.Progress)) {
				return false;
			}
			if (AllCitiesAreUnlocked && !cityInfo.IsEventCity()) {
				return false;
			}
			var progress = The.Progress;
			bool permanentlyUnlocked = Toolbox.Permanently(progress.GetCityData(cityInfo.City).UnlockedUntil);
			return !permanentlyUnlocked && CityTools.IsUnlockedByPromo(cityInfo.City);
		}

		/// <summary>
		/// The ActualCityInfo check keeps other CityInfo kinds in the chain from matching by their
		/// City value.
		/// </summary>
		private static bool IsCityInfoLasVegas(CityInfo cityInfo)
		{
			return cityInfo is ActualCityInfo && cityInfo.City == City.LasVegas;
		}
		private static bool IsCityInfoEverest(CityInfo cityInfo)
		{
			return cityInfo is ActualCityInfo && cityInfo.City.IsEverest();
		}

		private static bool IsCityInfoReef(CityInfo cityInfo)
		{
			return cityInfo is ActualCityInfo && cityInfo.City.IsReef();
		}

		private static bool IsCityInfoChallenge(CityInfo cityInfo)
		{
			return cityInfo is ActualCityInfo && cityInfo.City.IsChallengeCity();
		}

		/// <summary>
		/// Lazy filter over cityInfoChain that keeps the chain order.
		/// </summary>
		private IEnumerable<CityInfo> EnumerateAvailableCityInfos()
		{
			return cityInfoChain.Where(ci => ci.IsAvailable());
		}

		private IEnumerable<City> EnumerateAvailableCitiesFromChain()
		{
			return from ci in EnumerateAvailableCityInfos() select ci.City;
		}

		/// <summary>
		/// Walks the social users in database order and keeps those whose current city matches,
		/// stopping once maxFriends are found. Users without GameProgress are skipped, and a
		/// maxFriends of 0 gives an empty list.
		/// </summary>
		private List<SocialUser> GetFriendsInCity(City city, int maxFriends)
		{
			List<SocialUser> result = new List<SocialUser>();
			foreach (SocialUser user in The.SocialDatabase.Users) {
				if (result.Count >= maxFriends) {
					break;
				}
				if (user.GameProgress != null && user.GameProgress.GetCurrentCity() == city) {
					result.Add(user);
				}
			}
			return result;
		}

		/// <summary>
		/// The claimed flags for tiers 0–2, the 100% reward and key-building stamps are set in city
		/// data as rewards are collected, before any dialog shows. The rewards themselves are
		/// applied and saved only in OnClaim. Returns null when nothing is left after merging.
		/// </summary>
		private RandomRewardDialog CreateEventCityRewardsDialogIfNeeded(City city)
		{
			var data = The.Progress.GetCityData(city);
			var cityInfo = CityTools.GetConfigLight(city);
			var completionStatus = CityTools.GetCompletionStatus(city);
			var rewards = new List<ChestBonus>();

			for (int i = 0; i < 3; ++i) {
				if (completionStatus.CompleteLevelsInTier[i].IsCompleted && !data.HasClaimedTierReward(i)) {
					rewards.AddRange(
						TierReward.GenerateRewards(tier: i, instantlySpend: city.IsEventCity())
					);
					data.SetClaimedTierReward(tier: i, value: true);
				}
			}
			if (completionStatus.FullCompletion.IsCompleted && !data.Claimed100PercentReward) {
				rewards.AddRange(
					Reward100Percent.GenerateRewards(instantlySpend: city.IsEventCity())
				);
				data.Claimed100PercentReward = true;
			}
			// Pads KeyBuildingStampsClaimed with false up to KeyBuildingsCount before indexing.
			// For example, 5 key buildings and 3 stored flags means 2 entries are appended.
			var vouchersAmount = 0;
			data.KeyBuildingStampsClaimed.AddRange(
				Enumerable.Repeat(false, cityInfo.KeyBuildingsCount - data.KeyBuildingStampsClaimed.Count)
			);
			// Each built key building whose stamp is unclaimed adds
			// KeyBuildingStampVouchersReward. Two newly built buildings give twice that amount.
			for (int i = 0; i < data.KeyBuildings.Count; i++) {
				if (data.KeyBuildings[i] && !data.KeyBuildingStampsClaimed[i]) {
					vouchersAmount += The.Config.KeyBuildingStampVouchersReward;
					data.KeyBuildingStampsClaimed[i] = true;
				}
			}
			// The vouchers entry is added even when its amount is 0. MergeBonuses drops zero
			// totals, so this entry alone never produces a dialog.
			rewards.Add(new ChestBonus {
				Type = ChestBonusType.Vouchers,
				Amount = vouchersAmount,
			});
			rewards = MergeBonuses(rewards);

			if (rewards.Count > 0) {
				return new RandomRewardDialog(rewards, RewardDialogs.RewardDialog.BoxType.Super) {
					OnClaim = () => {
						rewards.Apply();
						The.ApplicationData.Save();
					}
				};
			}
			return null;
		}

		/// <summary>
		/// Groups bonuses by Type and sums each group, keeping only positive totals in order of
		/// each type's first appearance. For example, Coins 50, Vouchers 0 and Coins 30 become a
		/// single Coins 80 entry.
		/// </summary>
		private static List<ChestBonus> MergeBonuses(List<ChestBonus> rewards)
		{
			var result = new List<ChestBonus>();
			foreach (var group in rewards.GroupBy(bonus => bonus.Type)) {
				int totalAmount = group.Sum(bonus => bonus.Amount);
				if (totalAmount > 0) {
					result.Add(new ChestBonus {
						Type = group.Key,
						Amount = totalAmount,
					});
				}
			}
			return result;
		}

		#region Buttons onClick events

		/// <summary>
		/// When lives can be restored and are not infinite, the NeedLives dialog opens for the
		/// current city. Otherwise, if the life lifter is not owned and the network is up, that
		/// offer opens instead.
		/// </summary>
		private void OnBtnLivesClick()
		{
			if (The.Progress.CanRestoreLives() && !The.Progress.InfiniteLives()) {
				NeedLives.Show(The.Progress.GetCurrentCity(), () => {
					LivesChanged();
					RefreshVoucherCounter(doubling: true);
				}, BuyLivesKontagentEventHandler);
			}
			else if (!The.Progress.IsPurchased("AbilityLife") && Toolbox.IsNetworkAvailable()) {
				new BuyLifeLifter(LivesChanged);
			}
		}

		/// <summary>
		/// Forwards the purchase event to Kontagent, tagged with "global_map" as its source.
		/// </summary>
		private void BuyLivesKontagentEventHandler(string name, int valie, int tier, string details1, string details2, string details3)
		{
			Kontagent.FireEvent(
				name, valie, tier, details1, details2, details3,
				new Optional<string>("global_map"), null, false
			);
		}

		private void OnBtnStoreClick()
		{
			OpenStore(showKingPack: false, page: storeSalePage);
		}

		/// <summary>
		/// A page of -1 keeps the last store page, except offline, where the coins page is forced.
		/// </summary>
		public void OpenStore(bool showKingPack = false, int page = -1, PowerUpType? forPowerUp = null, bool openDedicatedDialog = false)
		{
			Shop.Prepare(() => {
				if (page != -1) {
					The.ApplicationData.StorePage = page;
				}
				else if (!Toolbox.IsNetworkAvailable()) {
					The.ApplicationData.StorePage = 1; // Coins page
				}
				// The close callback shows the map again and redraws its counters. If the map was
				// closed while the shop was open, a new GlobalMap is inserted after the shop.
				var shop = new Shop(
					null,
					(sender, auto) => {
						if (!IsClosed) {
							Root.Visible = true;
							RefreshVoucherCounter(doubling: true);
							LivesChanged();
						}
						else {
							new GlobalMap(false, false, false).InsertAfter(sender);
						}
					},
					0, showKingPack, true, false
				);
				if (forPowerUp != null) {
					shop.ScrollTo(forPowerUp.Value, openDedicatedDialog);
				}
				// The map root is hidden only once the shop has finished showing.
				shop.OnAfterShow = () => {
					Root.Visible = false;
				};
				// Requesting a bonus level from the shop closes the map.
				shop.BonusLevelPlayRequested += Close;
			});
		}

		/// <summary>
		/// Opens the starter pack offer if it is forced active or not yet bought.
		/// </summary>
		private void OnBtnStarterPackClick()
		{
			if (The.Application.StarterPackActiveForcedly || !The.Progress.IsPurchased("StarterPack")) {
				Shop.Prepare(() => {
					new StarterPackOffer();
				});
			}
		}

		/// <summary>
		/// Clicks are ignored while the map is closing. BeforeClose runs first, then the crossfade
		/// closes the map and opens the passport.
		/// </summary>
		private void OnBtnPassportClick()
		{
			if (closing) {
				return;
			}
			if (Toolbox.IsPassportAvailable()) {
				BeforeClose();
				new ScreenCrossfade(() => {
					Close();
					OpenPassport(false);
				}, true, true);
				return;
			}
			new AlertDialog("[11233]Passport is not available yet", false);
		}

		#endregion Buttons onClick events

		private void OnFBUpdate(float delta)
		{
			UpdateFB();
		}

		/// <summary>
		/// infiniteLivesIco records which lives icon is on screen, so UpdateTask can tell when the
		/// infinite state changes.
		/// </summary>
		private void LivesChanged()
		{
			infiniteLivesIco = false;
			Root["LivesCount"].Text = The.Progress.Lives.ToString();
			if (The.Progress.InfiniteLives()) {
				Root["LivesCountGroup"].RunAnimation("Infinite");
				infiniteLivesIco = true;
			}
			else {
				Root["LivesCountGroup"].RunAnimation("Normal");
			}
		}

		private IEnumerator<object> RefreshMsgGroupTask()
		{
			while (true) {
				RefreshMsgGroup();
				yield return 5.0f;
			}
		}

		/// <summary>
		/// Yielding the widget waits for NMShow to finish before the highlight starts.
		/// </summary>
		private IEnumerator<object> HighlightMessagesTask()
		{
			msgGroup["BtnMessagesGroup"].RunAnimation("NMShow");
			yield return msgGroup["BtnMessagesGroup"];
			msgGroup["BtnMessagesGroup/Highlight"].RunAnimation("Start");
		}

		/// <summary>
		/// The group switches to Connected only once. A highlight starts only when the count rises
		/// above the last seen value and no highlight is running, so going from 2 to 3 messages
		/// highlights while going from 3 to 1 only updates the counter.
		/// </summary>
		private void RefreshMsgGroup()
		{
			if (msgGroupStatus != MsgGroupStatus.Connected) {
				msgGroup.RunAnimation("Connected");
				msgGroupStatus = MsgGroupStatus.Connected;
			}
			int count = Request.GetCount();
			if (count > currentMsgCount) {
				if (higlightTask == null || higlightTask.Completed) {
					higlightTask = Root.Tasks.Add(HighlightMessagesTask());
				}
			}
			currentMsgCount = count;
			msgGroup["CounterGroup"].Visible = count > 0;
			msgGroup["Counter"].Text = count.ToString();
		}

		/// <summary>
		/// The tip's layer is saved because ShowPopupTip raises it to 27 for alerts. It is restored
		/// 0.2 s after the inbox closes.
		/// </summary>
		private void BtnMessagesClicked()
		{
			Widget tip = Root["ResToFurtherCityTip"];
			int tipLayer = tip.Layer;
			if (higlightTask != null && !higlightTask.Completed) {
				Root.Tasks.Stop(t => t == higlightTask);
				msgGroup["BtnMessagesGroup"].RunAnimation("Def");
			}
			msgGroup["BtnMessagesGroup/Highlight"].RunAnimation("Stop");
			if (Toolbox.IsSocialFeaturesEnabledForCurrentIOSVersionOrShowAlert()) {
				new Inbox(null, (ResourceBuildingType resourceType) => {
					if (resourceType != ResourceBuildingType.None) {
						ShowPopupTip("[6529]Your gift has been sent to city {0}".Localize(The.Progress.GetCurrentCity().GetLocalizationName(false)), true);
					}
				}, delegate {
					Root.Tasks.Add(RestoreTipLayerTask(tip, tipLayer));
					LivesChanged();
					RefreshVoucherCounter(doubling: true);
				});
			}
		}

		private IEnumerator<object> RestoreTipLayerTask(Widget tipWidget, int originalLayer)
		{
			yield return 0.2f;
			tipWidget.Layer = originalLayer;
		}

		/// <summary>
		/// After the first delay, each frame the cross-promo button is shown when this dialog
		/// becomes top, or when ccsRefresh is set while top. It is hidden when the dialog stops
		/// being top, and the task ends once cross promotion is disabled.
		/// </summary>
		private IEnumerator<object> CcsUpdateTask(float timeout)
		{
			bool prevIsTop = false;
			yield return timeout;
			while (true) {
				if (!BFGCCS.IsBFGCrossPromotionEnabled()) {
					yield break;
				}
				bool isTop = IsTopDialog();
				if (isTop && !prevIsTop || ccsRefresh && isTop) {
					ShowCcsButton();
					ccsRefresh = false;
				} else if (!isTop && prevIsTop) {
					HideCcsButton();
				}
				prevIsTop = isTop;
				yield return 0;
			}
		}

		/// <summary>
		/// Offsets are measured from the bottom-left corner. On the globe in portrait on iPhone X
		/// the offset is (25, 160), and in landscape on iPhone X it is (85, 25).
		/// </summary>
		private void ShowCcsButton()
		{
			if (!BFGCCS.IsBFGCrossPromotionEnabled()) {
				return;
			}
			if (ccsIsMainMenu) {
				int hor = 25;
				int ver = 25;
				if (!The.Application.IsPortraitOrientation) {
					if (Toolbox.IsIPhoneX()) {
						hor += 60;
					}
				} else if (Toolbox.IsIPhoneX()) {
					ver += 40;
				}
				BFGCCS.ShowButton(BFGCCS.Location.BottomLeft, 14, "title", new Lime.Vector2(hor, ver));
			} else {
				int hor = 25;
				int ver = 25;
				if (The.Application.IsPortraitOrientation) {
					ver = 120;
					if (Toolbox.IsIPhoneX()) {
						ver += 40;
					}
				} else if (Toolbox.IsIPhoneX()) {
					hor += 60;
				}
				BFGCCS.ShowButton(BFGCCS.Location.BottomLeft, 14, "globe", new Lime.Vector2(hor, ver));
			}
		}

		private void HideCcsButton() {
			BFGCCS.HideButton();
		}

		/// <summary>
		/// Restarts the tagged update task. Its delay is 3 s during a transition, 0 s if it
		/// replaced a running task, and 1 s otherwise.
		/// </summary>
		private void AddCcsButton(bool mainMenu, bool transition)
		{
			ccsIsMainMenu = mainMenu;
			bool removed = RemoveCcsButton();
			Root.Tasks.Add(CcsUpdateTask(transition ? 3f : (removed ? 0 : 1)), CcsUpdateTaskTag);
		}

		/// <summary>
		/// Returns whether a task with the tag existed, and always hides the button.
		/// </summary>
		private bool RemoveCcsButton()
		{
			bool res = Root.Tasks.Any((t) => t.Tag != null && t.Tag.Equals(CcsUpdateTaskTag));
			if (res) {
				Root.Tasks.StopByTag(CcsUpdateTaskTag);
			}
			HideCcsButton();
			return res;
		}

		private void ShowPopupTip(string msg, bool asAlert = false)
		{
			Widget tip = Root["ResToFurtherCityTip"];
			if (asAlert) {
				// Raising the layer lifts an alert tip above other widgets. BtnMessagesClicked
				// restores the layer afterwards.
				tip.Layer = 27;
			}
			tip["Tip"].Text = msg;
			tip.RunAnimation("Show");
		}

		/// <summary>
		/// DateTime.MaxValue marks an unset end time, which is then set to now plus
		/// StarterPackTimeSpan. The countdown updates every frame until the offer can no longer be
		/// made, then the group is hidden and the task ends.
		/// </summary>
		private IEnumerator<object> UpdateStarterPackIcon()
		{
			if (The.Progress.StarterPackOfferEndTime == DateTime.MaxValue) {
				The.Progress.StarterPackOfferEndTime = TimeServer.GetTime().AddSeconds(The.Config.StarterPackTimeSpan);
			}
			var root = Root["StarterPackGroup"];
			root["BtnStarterPack"].RunAnimation("Init");
			for (;;) {
				if (!The.Progress.CanOfferStarterPackInShop()) {
					root.Visible = false;
					yield break;
				}
				root["TimeLeftToGet"].Text = Toolbox.GetFormattedTime((long)(The.Progress.StarterPackOfferEndTime - TimeServer.GetTime()).TotalSeconds);
				yield return null;
			}
		}

		private IEnumerator<object> UpdateTask()
		{
			while (true) {
				RefreshPassportIcon(false);

				bool infiniteLives = The.Progress.InfiniteLives();
				// A positive value means lives were added over time, and while lives are finite
				// this also plays LifeAddFX.
				int livesIncreased = The.ApplicationData.GetLivesByTime();
				if (infiniteLivesIco != infiniteLives || livesIncreased > 0 && !infiniteLives) {
					LivesChanged();
					if (livesIncreased > 0 && !infiniteLives) {
						Root["LifeAddFX"].RunAnimation("Start");
					}
				}

				int removeSeconds = The.Progress.GetSecondsUntilNextLife();
				// A negative wait with finite lives switches the timer to Full. Full starts only
				// if it is not already playing, so it does not restart every frame.
				if (removeSeconds >= 0 || infiniteLives) {
					lifeAddTimer.RunAnimation("Time");
					lifeAddTimer["TimeLeftToGet"].Text = Toolbox.GetFormattedTime(infiniteLives ? The.Progress.GetInfiniteLivesTimeLeft() : removeSeconds);
				}
				else if (lifeAddTimer.CurrentAnimation != "Full") {
					lifeAddTimer.RunAnimation("Full");
				}

				lifePlusSign.Visible = The.Progress.CanRestoreLives() && !infiniteLives;

				// Figure out global storeDeal flag, which is set if any of deals is active.
				bool lifeLifterPurchased = The.Progress.IsPurchased("AbilityLife");
				bool resourceExchangePurchased = The.Progress.IsPurchased("AbilityResourceExchange") || The.Progress.IsResourceExchangeBuildingConstructed();
				bool infiniteLivesPromo = Toolbox.InfiniteLivesPromoEnabled() && (
					(!lifeLifterPurchased && The.Config.InfiniteLivesDurationForLifeLifter > 0) ||
					(!resourceExchangePurchased && The.Config.InfiniteLivesDurationForResourceExchange > 0) ||
					The.Config.InfiniteLivesDurationForVoucherPack1 > 0 || The.Config.InfiniteLivesDurationForVoucherPack2 > 0 ||
					The.Config.InfiniteLivesDurationForVoucherPack3 > 0 || The.Config.InfiniteLivesDurationForVoucherPack4 > 0 ||
					The.Config.InfiniteLivesDurationForCoinPack1 > 0 || The.Config.InfiniteLivesDurationForCoinPack2 > 0 ||
					The.Config.InfiniteLivesDurationForCoinPack3 > 0 || The.Config.InfiniteLivesDurationForCoinPack4 > 0 ||
					The.Config.InfiniteLivesDurationForCoinPack5 > 0 || The.Config.InfiniteLivesDurationForCoinPack6 > 0);
				bool divingStonesDeal = false;
				for (int i = 0; i < 3; i++) {
					if (The.Config.GetSpecialBoosterPackUnlock(i).IsEffective(TimeServer.GetTime(), The.Progress) && The.Config.GetSpecialBoosterPackDeal(i).IsActive()) {
						divingStonesDeal = true;
						break;
					}
				}
				bool coinDeal = The.Config.CoinPackDeal1.IsActive() || The.Config.CoinPackDeal2.IsActive() ||
					The.Config.CoinPackDeal3.IsActive() || The.Config.CoinPackDeal4.IsActive() || The.Config.CoinPackDeal5.IsActive() ||
					The.Config.CoinPackDeal6.IsActive() || The.Config.KingPackAvailable();
				bool voucherDeal = The.Config.VoucherPackDeal1.IsActive() || The.Config.VoucherPackDeal2.IsActive() ||
					The.Config.VoucherPackDeal3.IsActive() || The.Config.VoucherPackDeal4.IsActive();
				bool storeDeal = (!lifeLifterPurchased && The.Config.AbilityLifeDeal.IsActive()) ||
					(!resourceExchangePurchased && The.Config.AbilityResourceExchangeDeal.IsActive()) ||
					divingStonesDeal || coinDeal || voucherDeal;

				// Now obtain and update elements of store group.
				if (storeGroup == null) {
					storeGroup = Root["StoreGroup"];
				}
				storeGroup["DealTag"].Visible = storeDeal;
				storeGroup["InfiniteLives"].Visible = infiniteLivesPromo;

				// Store page priorities: infinite lives, coins deal, vouchers deal, diving stones deal
				if (infiniteLivesPromo || coinDeal) {
					storeSalePage = 0;
				}
				else if (voucherDeal) {
					storeSalePage = 3;
				}
				else if (divingStonesDeal) {
					storeSalePage = 1;
				}
				else {
					storeSalePage = -1;
				}
				yield return null;
			}
		}

		protected override bool NeedToConsiderHomeBar(bool portrait)
		{
			return true;
		}


		/// <summary>
		/// coinsCloudShown is read by the vacation task to hide the voucher group.
		/// </summary>
		public override void OnCoinsCloudShown()
		{
			coinsCloudShown = true;
		}

		public override void OnCoinsCloudHidden()
		{
			coinsCloudShown = false;
		}
	}

	/// <summary>
	/// On iPhone X, adds 60 to the maximum scroll when the list can scroll at all, and leaves a
	/// zero range at zero.
	/// </summary>
	public class CityListView : ListView
	{
		public override float MaxScrollPosition
		{
			get
			{
				var result = base.MaxScrollPosition;
				if (Toolbox.IsIPhoneX() && result != 0) {
					result += 60;
				}

				return result;
			}
		}

		public CityListView(Frame frame, ScrollDirection scrollDirection = ScrollDirection.Vertical, bool processChildrenFirst = false)
			: base(frame, scrollDirection, processChildrenFirst) {}
	}

	/// <summary>
	/// Keeps position samples from the last 0.15 s and reports the displacement from the oldest to
	/// the newest sample divided by the elapsed time. Moving (30, 0) over 0.1 s gives (300, 0) per
	/// second. Fewer than two samples give zero, zero elapsed time gives the raw displacement, and
	/// old samples are pruned only in AddSample.
	/// </summary>
	internal class VelocityMeter
	{
		const float MeasureTimeInterval = 0.15f;
		readonly List<Sample> samples = new List<Sample>();

		public void AddSample(Vector2 position)
		{
			samples.Add(new Sample { Position = position, Time = DateTime.Now });
			samples.RemoveAll(s => (DateTime.Now - s.Time).TotalSeconds > MeasureTimeInterval);
		}

		public Vector2 CalcVelocity()
		{
			if (samples.Count < 2) {
				return Vector2.Zero;
			}
			Sample first = samples.First();
			Sample last = samples.Last();
			float timeLength = (float)(last.Time - first.Time).TotalSeconds;
			if (timeLength < float.Epsilon) {
				return last.Position - first.Position;
			}
			return (last.Position - first.Position) / timeLength;
		}

		struct Sample
		{
			public Vector2 Position;
			public DateTime Time;
		}
	}
}
