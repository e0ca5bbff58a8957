/*
 * Runs a scratch-card dialog: it builds a weighted prize table from unlocked boosters, power-ups
 * and config values, then picks one winner and three other distinct prizes, and places the winner
 * three times among six shuffled slots. Each frame, Update feeds pointer drags into the scratch
 * mask and checks how much of each slot is uncovered. Once all six slots are open, GetPrize shows
 * the winning prize and picks a button set based on the social connection state. Claiming runs the
 * prize's win handler, saves, and reports the gained amounts through the public callbacks; gifting
 * can replace this ticket with a new one.
 */
using System;
using System.Collections.Generic;
using Match.Social;

namespace Match
{
	public class LotteryTicket : Dialog
	{
		List<PrizeData> prizes = new List<PrizeData>();
		List<SlotData> slots = new List<SlotData>();
		ScratchableMask mask;
		/// <summary>
		/// The winning prize, chosen once in PrepareSlots and used by GetPrize and both button
		/// handlers.
		/// </summary>
		PrizeData prize;
		/// <summary>
		/// Set by GetPrize; once true, Update stops scratching and stops checking slots, so
		/// GetPrize runs only once.
		/// </summary>
		bool isComplete;
		Lime.Sound scratchLoop;
		/// <summary>
		/// Seconds left for the scrub sound to stay audible; each frame lowers it by the frame
		/// time.
		/// </summary>
		float scratchTimer;
		Lime.Vector2 lastMousePosition;
		SelectPrizeHandler selectPrizeHandler;
		bool allowGifts;
		bool claimRequiresConnection;
		/// <summary>
		/// Set by GetPrize when the prize is revealed while no access token exists, so that a later
		/// sync can switch the buttons once.
		/// </summary>
		bool switchButtonsAfterSuccessfulConnection;
		public Action<int, int, int, int> OnResourcesGot;
		public City OnResourcesGotCity;
		public Action OnResourcesSentToCurrentCity;
		public Action Closed;
		City? city;
		Lime.Widget map;

		public LotteryTicket(bool allowGifts, Lime.Widget map = null, SelectPrizeHandler selectPrizeHandler = null, bool claimRequiresConnection = false, City? city = null)
			: base("Shell/LotteryTicket", "Show", Layer.Dialog, city: City.Sydney)
		{
			// The constructor's order matters: InitPrizes must fill the prize table before
			// PrepareSlots draws from it, and the shown count is incremented before the ticket
			// number is formatted, so the fifth ticket ever shown displays 5.
			this.city = city;
			this.allowGifts = allowGifts;
			this.selectPrizeHandler = selectPrizeHandler;
			this.claimRequiresConnection = claimRequiresConnection;
			this.map = map;
			foreach (var t in Root.DescendantsOf<Lime.SimpleText>("ButtonTitle")) {
				t.OverflowMode = Lime.TextOverflowMode.Ellipsis;
			}
			Root.Updating += Update;
			InitPrizes();
			mask = new ScratchableMask((Lime.Image)Root["Mask"]);
			var fbTextMobile = Root.TryFind<Lime.Widget>("FBOnly");
			if (fbTextMobile != null) {
				((Lime.IText)fbTextMobile).OverflowMode = Lime.TextOverflowMode.Ellipsis;
			}
			Root["BtnClaimPrize"].Clicked = BtnClaimPrizeClick;
			Root["BtnGiftToFriends"].Clicked = BtnGiftToFriendsClick;
			Root["BtnFBConnect"].Clicked = ConnectClick;
			Root["BtnClaimAndConnect"].Clicked = ConnectClick;
			Root["BtnDisclaim"].Clicked = Close;
			The.Progress.LotteriesShownCount++;
			var ticketNum = Root["TicketNum"] as Lime.RichText;
			ticketNum.OverflowMode = Lime.TextOverflowMode.Ellipsis;
			// The count is localized and placed into the localized template, then the escaped "\#"
			// is turned into a plain "#".
			ticketNum.Text = "[42]Ticket#\n{0}".Localize(The.Progress.LotteriesShownCount.Localize()).Replace(@"\#", "#");
			PrepareSlots();

			// The loop starts silent and keeps playing; Update only switches its volume between 0
			// and 1 while the player scratches.
			scratchLoop = The.SoundManager.PlaySound("LotteryTicketScrubLoop", volume: 0f, looping: true);
			scratchLoop.Volume = 0f;

			The.SocialManager.Synced += FacebookSynced;
			// The map is hidden once the root animation stops, and Close makes it visible again.
			Root.AnimationStopped += DisableMap;
		}

		protected override bool HandleAndroidBackButton()
		{
			// The back button behaves like the disclaim button and closes the ticket without
			// claiming the prize.
			Close();
			return true;
		}
		
		private void DisableMap()
		{
			if (map != null) {
				map.Visible = false;
			}
		}

		public override void Close()
		{
			// Unsubscribing here keeps a closed ticket from reacting to later syncs, and stopping
			// the loop ends the scrub sound.
			The.SocialManager.Synced -= FacebookSynced;
			scratchLoop.Stop();
			if (map != null) {
				map.Visible = true;
			}
			base.Close();
			// Closed fires after the base close, so listeners see the dialog already closed.
			Closed.SafeInvoke();
		}

		public void Update(float delta)
		{
			// The timer counts down every frame, even after completion, so a sound still playing
			// fades out within 0.1 seconds.
			scratchTimer -= delta;
			if (!isComplete) {
				if (Root.Input.IsMousePressed()) {
					// Only movement while pressed refreshes the timer. At about 60 frames per
					// second, the sound stays on for about six frames after the pointer stops.
					if (Root.Input.MousePosition != lastMousePosition) {
						scratchTimer = 0.1f;
					}
					lastMousePosition = Root.Input.MousePosition;
					mask.Scratch(Root.Input.MousePosition);
				} else {
					mask.StopScratch();
				}
				CheckIfSlotsRevealed();
			}
			scratchLoop.Volume = scratchTimer > 0 ? 1f : 0f;
			// Debug shortcut: with cheats enabled, the Y key opens the gifting flow directly.
			if (Toolbox.CheatsEnabled() && Root.Input.WasKeyPressed(Lime.Key.Y)) {
				BtnGiftToFriendsClick();
			}
		}

		void ConnectClick()
		{
			// Sync icons start spinning only if the request actually began a sync; FacebookSynced
			// stops them.
			The.SocialManager.RequestFacebookConnection();
			if (The.SocialManager.IsSyncing) {
				foreach (Lime.Frame animation in Root.DescendantsOf<Lime.Frame>("IcoSyncGroup")) {
					animation.RunAnimation("Start");
				}
			}
		}

		/// <summary>
		/// Handler for the social manager's Synced event. It stops the sync icons and, if the
		/// connection now has a token and GetPrize asked for it, moves the buttons from the invite
		/// set to the claim set.
		/// </summary>
		void FacebookSynced()
		{
			foreach (Lime.Frame animation in Root.DescendantsOf<Lime.Frame>("IcoSyncGroup")) {
				animation.RunAnimation("Stop");
			}
			if (The.SocialDatabase.AccessToken != null && switchButtonsAfterSuccessfulConnection) {
				Root["Buttons"].RunAnimation("NoGameFriends");
				switchButtonsAfterSuccessfulConnection = false;
			}
		}

		void InitPrizes()
		{
			// Every entry's first argument is its weight. Boosters and power-ups that are not
			// unlocked get weight 0, so SelectPrizes never picks them.
			var unlockedPUs = PowerUps.GetUnlocked(City.Sydney);
			var unlockedBoosters = Boosters.GetUnlocked(City.Sydney);
			// Resource packs are multiplied by the config multiplier once Sydney's city data is
			// completed; otherwise they use a multiplier of 1.
			var isTokyoPrize = The.Progress.GetCityData(City.Sydney).IsCityCompleted();
			var resourceMultiplier = isTokyoPrize ? The.Config.TokyoResourceMultiplier : 1;
			// The city data is captured once here, so resource prizes always go to the city that
			// was current when the ticket was built.
			var cityData = The.Progress.GetCityData(The.Progress.GetCurrentCity());
			prizes.Add(new PrizeData(unlockedBoosters.Contains(BoosterType.Lightning) ? The.Config.LotteryDefaultBoosterWeight : 0, "Lightning", PrizeCategory.PowerUp, SocialRequestType.SendLightning, () => The.Progress.BoosterLightningCount++));
			prizes.Add(new PrizeData(unlockedBoosters.Contains(BoosterType.Energy) ? The.Config.LotteryDefaultBoosterWeight : 0, "Energy", PrizeCategory.PowerUp, SocialRequestType.SendEnergy, () => The.Progress.BoosterEnergyCount++));
			prizes.Add(new PrizeData(unlockedBoosters.Contains(BoosterType.Kites) ? The.Config.LotteryDefaultBoosterWeight : 0, "Kites", PrizeCategory.PowerUp, SocialRequestType.SendKites, () => The.Progress.BoosterKitesCount++));
			prizes.Add(new PrizeData(unlockedBoosters.Contains(BoosterType.PlasmaBall) ? The.Config.LotteryDefaultBoosterWeight : 0, "PlasmaBall", PrizeCategory.PowerUp, SocialRequestType.SendPlasmaBall, () => The.Progress.BoosterPlasmaBallCount++));
			prizes.Add(new PrizeData(unlockedPUs.Contains(PowerUpType.Shovel) ? The.Config.LotteryDefaultPowerUpWeight : 0, "Shovel", PrizeCategory.PowerUp, SocialRequestType.SendShovel, () => The.Progress.PowerUpShovelCount++));
			prizes.Add(new PrizeData(unlockedPUs.Contains(PowerUpType.ExtraMoves) ? The.Config.LotteryDefaultPowerUpWeight : 0, "ExtraMoves", PrizeCategory.PowerUp, SocialRequestType.SendExtraMoves, () => The.Progress.PowerUpExtraMovesCount++));
			prizes.Add(new PrizeData(unlockedPUs.Contains(PowerUpType.ExtraTime) ? The.Config.LotteryDefaultPowerUpWeight : 0, "ExtraTime", PrizeCategory.PowerUp, SocialRequestType.SendExtraTime, () => The.Progress.PowerUpExtraTimeCount++));
			prizes.Add(new PrizeData(unlockedPUs.Contains(PowerUpType.Earthquake) ? The.Config.LotteryDefaultPowerUpWeight : 0, "Earthquake", PrizeCategory.PowerUp, SocialRequestType.SendEarthquake, () => The.Progress.PowerUpEarthquakeCount++));
			prizes.Add(new PrizeData(unlockedPUs.Contains(PowerUpType.Wind) ? The.Config.LotteryDefaultPowerUpWeight : 0, "Wind", PrizeCategory.PowerUp, SocialRequestType.SendWind, () => The.Progress.PowerUpWindCount++));
			prizes.Add(new PrizeData(unlockedPUs.Contains(PowerUpType.Waterfall) ? The.Config.LotteryDefaultPowerUpWeight : 0, "Waterfall", PrizeCategory.PowerUp, SocialRequestType.SendWaterfall, () => The.Progress.PowerUpWaterfallCount++));
			prizes.Add(new PrizeData(unlockedPUs.Contains(PowerUpType.Cloud) ? The.Config.LotteryDefaultPowerUpWeight : 0, "Cloud", PrizeCategory.PowerUp, SocialRequestType.SendCloud, () => The.Progress.PowerUpCloudCount++));
			prizes.Add(new PrizeData(unlockedPUs.Contains(PowerUpType.Oasis) ? The.Config.LotteryDefaultPowerUpWeight : 0, "Oasis", PrizeCategory.PowerUp, SocialRequestType.SendOasis, () => The.Progress.PowerUpOasisCount++));
			// Each coin, resource and voucher entry also carries its amount, which SetupSlot shows
			// on the slot and the claim handler reports.
			prizes.Add(new PrizeData(The.Config.LotteryCoinPackWeightSmall, "Coins", PrizeCategory.Coins, SocialRequestType.Send5Coins,
				() => The.Progress.Gold += The.Config.LotterySmallCoinPackReward, The.Config.LotterySmallCoinPackReward));
			prizes.Add(new PrizeData(The.Config.LotteryCoinPackWeightMedium, "Coins", PrizeCategory.Coins, SocialRequestType.Send10Coins,
				() => The.Progress.Gold += The.Config.LotteryMediumCoinPackReward, The.Config.LotteryMediumCoinPackReward));
			prizes.Add(new PrizeData(The.Config.LotteryCoinPackWeightLarge, "Coins", PrizeCategory.Coins, SocialRequestType.Send30Coins,
				() => The.Progress.Gold += The.Config.LotteryLargeCoinPackReward, The.Config.LotteryLargeCoinPackReward));
			prizes.Add(new PrizeData(The.Config.LotteryDefaultResourcePackWeightSmall, "ResTech", PrizeCategory.Resources, SocialRequestType.Send2000Tech,
				() => cityData.TechResources += 2000 * resourceMultiplier, 2000 * resourceMultiplier));
			prizes.Add(new PrizeData(The.Config.LotteryDefaultResourcePackWeightMedium, "ResTech", PrizeCategory.Resources, SocialRequestType.Send5000Tech,
				() => cityData.TechResources += 5000 * resourceMultiplier, 5000 * resourceMultiplier));
			prizes.Add(new PrizeData(The.Config.LotteryDefaultResourcePackWeightLarge, "ResTech", PrizeCategory.Resources, SocialRequestType.Send10000Tech,
				() => cityData.TechResources += 10000 * resourceMultiplier, 10000 * resourceMultiplier));
			prizes.Add(new PrizeData(The.Config.LotteryDefaultResourcePackWeightSmall, "ResScience", PrizeCategory.Resources, SocialRequestType.Send2000Science,
				() => cityData.ScienceResources += 2000 * resourceMultiplier, 2000 * resourceMultiplier));
			prizes.Add(new PrizeData(The.Config.LotteryDefaultResourcePackWeightMedium, "ResScience", PrizeCategory.Resources, SocialRequestType.Send5000Science,
				() => cityData.ScienceResources += 5000 * resourceMultiplier, 5000 * resourceMultiplier));
			prizes.Add(new PrizeData(The.Config.LotteryDefaultResourcePackWeightLarge, "ResScience", PrizeCategory.Resources, SocialRequestType.Send10000Science,
				() => cityData.ScienceResources += 10000 * resourceMultiplier, 10000 * resourceMultiplier));
			prizes.Add(new PrizeData(The.Config.LotteryDefaultResourcePackWeightSmall, "ResArt", PrizeCategory.Resources, SocialRequestType.Send2000Art,
				() => cityData.ArtResources += 2000 * resourceMultiplier, 2000 * resourceMultiplier));
			prizes.Add(new PrizeData(The.Config.LotteryDefaultResourcePackWeightMedium, "ResArt", PrizeCategory.Resources, SocialRequestType.Send5000Art,
				() => cityData.ArtResources += 5000 * resourceMultiplier, 5000 * resourceMultiplier));
			prizes.Add(new PrizeData(The.Config.LotteryDefaultResourcePackWeightLarge, "ResArt", PrizeCategory.Resources, SocialRequestType.Send10000Art,
				() => cityData.ArtResources += 10000 * resourceMultiplier, 10000 * resourceMultiplier));
			// Voucher packs take their weights and rewards from parallel config arrays, indexed 0
			// to 2.
			prizes.Add(new PrizeData(The.Config.LotteryVoucherPackWeights[0], "TravelVouchers", PrizeCategory.Vouchers, SocialRequestType.SendVouchersPack1,
				() => The.Progress.Vouchers += The.Config.LotteryVoucherRewards[0], The.Config.LotteryVoucherRewards[0]));
			prizes.Add(new PrizeData(The.Config.LotteryVoucherPackWeights[1], "TravelVouchers", PrizeCategory.Vouchers, SocialRequestType.SendVouchersPack2,
				() => The.Progress.Vouchers += The.Config.LotteryVoucherRewards[1], The.Config.LotteryVoucherRewards[1]));
			prizes.Add(new PrizeData(The.Config.LotteryVoucherPackWeights[2], "TravelVouchers", PrizeCategory.Vouchers, SocialRequestType.SendVouchersPack3,
				() => The.Progress.Vouchers += The.Config.LotteryVoucherRewards[2], The.Config.LotteryVoucherRewards[2]));
		}

		void PrepareSlots()
		{
			// SelectPrizes returns the winner first and up to three other distinct prizes.
			var selectedPrizes = SelectPrizes();
			prize = selectedPrizes[0];
			selectedPrizes.Add(prize);
			// Adding the winner twice gives six entries with the winner three times. After the
			// shuffle, they fill Slot1 to Slot6 in order.
			selectedPrizes.Add(prize); // need 3 duplicates
			Toolbox.Randomize(selectedPrizes);
			var template = (Lime.Widget)Root["SlotTemplate"];
			for (int i = 0; i < 6; i++) {
				var slot = Root["Slot{0}", i + 1];
				var clone = template.DeepCloneFast<Lime.Widget>();
				SetupSlot(clone, selectedPrizes[i]);
				// Multiplying the parent size by the clone's pivot places the clone's pivot point
				// at the same relative spot inside the slot.
				clone.Position = slot.Size * clone.Pivot;
				clone.PushToNode(slot);
				// Every copy of the winner is flagged as a prize, so all three play the reveal
				// animation when uncovered.
				slots.Add(new SlotData(clone, selectedPrizes[i] == prize));
			}
		}

		void SetupSlot(Lime.Widget slot, PrizeData prize)
		{
			// The prize's animation name selects the slot's look; both value texts get the same
			// amount.
			slot.RunAnimation(prize.Animation);
			slot["Value"].Text = prize.ResourceAmount.Localize();
			slot["CoinsValue"].Text = prize.ResourceAmount.Localize();
			((Lime.IText)slot["Value"]).OverflowMode = Lime.TextOverflowMode.Ellipsis;
			((Lime.IText)slot["CoinsValue"]).OverflowMode = Lime.TextOverflowMode.Ellipsis;
		}

		/// <summary>
		/// Builds a weighted pool by adding each prize as many times as its weight. With weights 3
		/// and 1, the pool has four entries and the first prize has a 3 in 4 chance of being first
		/// after the shuffle.
		/// </summary>
		List<PrizeData> SelectPrizes()
		{
			var allPrizes = new List<PrizeData>();
			foreach (var p in prizes) {
				for (int i = 0; i < p.Price; i++) {
					allPrizes.Add(p);
				}
			}
			Toolbox.Randomize(allPrizes);
			var selectedPrizes = new List<PrizeData>();
			// A supplied handler chooses the winner from the shuffled pool; otherwise the first
			// pool entry wins, so at least one prize needs a positive weight.
			if (selectPrizeHandler != null) {
				selectedPrizes.Add(selectPrizeHandler(allPrizes));
			} else {
				selectedPrizes.Add(allPrizes[0]);
			}
			// Walks the shuffled pool from the front, skipping entries already chosen, until four
			// prizes are chosen or the pool runs out.
			while (selectedPrizes.Count < 4 && allPrizes.Count > 0) {
				if (!selectedPrizes.Contains(allPrizes[0])) {
					selectedPrizes.Add(allPrizes[0]);
				}
				allPrizes.RemoveAt(0);
			}
			return selectedPrizes;
		}

		void CheckIfSlotsRevealed()
		{
			bool revealed = true;
			foreach (var slotData in slots) {
				if (!slotData.IsOpened) {
					// Converts the slot's pivot position to world space, then subtracts size times
					// pivot to get the slot's corner for the mask query.
					var position = slotData.Slot.CalcPositionInSpaceOf(The.World) - slotData.Slot.Size * slotData.Slot.Pivot;
					// A slot counts as opened once more than 65% of its area is scratched. Opened
					// slots are not checked again.
					if (mask.GetRevealedFactor(position, slotData.Slot.Size) > 0.65) {
						slotData.IsOpened = true;
						if (slotData.IsPrize) {
							slotData.Slot["RevealedAni"].RunAnimation("Start");
						}
					} else {
						revealed = false;
					}
				}
			}
			// GetPrize runs only when no slot is left unopened.
			if (revealed) {
				GetPrize();
			}
		}

		void GetPrize()
		{
			if (The.Application.NonSocialMode) {
				Root["Buttons"].RunAnimation("NoGameFriends");
			} else {
				// The friend count is computed before the connection check and only matters for
				// connected players; resource prizes pass true as the second argument.
				var friendsCount = SelectFriends.GetRandomFriends(4, prize.Category == PrizeCategory.Resources).Count;
				if (The.SocialDatabase.AccessToken == null) {
					switchButtonsAfterSuccessfulConnection = true;
					// Without a token, the invite button set depends on whether claiming needs a
					// connection; a later sync may switch it.
					if (claimRequiresConnection) {
						Root["Buttons"].RunAnimation("FBClaimInvite");
					} else {
						Root["Buttons"].RunAnimation("FBInvite");
					}
				} else if (prize.RequestType == null || friendsCount == 0 || !allowGifts) {
					Root["Buttons"].RunAnimation("NoGameFriends");
				} else {
					Root["Buttons"].RunAnimation("HaveGameFriends");
				}
			}
			isComplete = true;
			var wonSlotTemplate = Root["SlotTemplate"] as Lime.Widget;
			var podiumSlot = Root["Win"]["Slot"] as Lime.Widget;
			// A fresh clone of the slot template shows the winning prize on the podium, placed the
			// same way as in PrepareSlots.
			var slot = wonSlotTemplate.DeepCloneFast<Lime.Widget>();
			SetupSlot(slot, prize);
			slot.Position = podiumSlot.Size * slot.Pivot;
			slot.PushToNode(podiumSlot);
			Root["Window"].RunAnimation("Win");
			if (prize.Category == PrizeCategory.Coins) {
				Root["DescriptionGroup"].RunAnimation("AddCoins");
			} else if (prize.Category == PrizeCategory.Resources) {
				Root["DescriptionGroup"].RunAnimation("AddRes");
			} else {
				// Power-ups and vouchers use the prize's own animation name; TryRunAnimation is
				// used so a missing one does not stop the flow.
				Root["DescriptionGroup"].TryRunAnimation(prize.Animation);
			}
		}

		/// <summary>
		/// Reads the totals before and after running the win handler, and works out the gains from
		/// the difference rather than from the prize's stated amount.
		/// </summary>
		void BtnClaimPrizeClick()
		{
			var gainedCity = The.Progress.GetCityData(OnResourcesGotCity);
			var oldGold = The.Progress.Gold;
			var oldTech = gainedCity.TechResources;
			var oldProphecy = gainedCity.ArtResources;
			var oldScience = gainedCity.ScienceResources;
			var currentCity = The.Progress.GetCurrentCity();
			var atCurrCity = The.Progress.GetCityData(currentCity);
			var oldTechCurr = atCurrCity.TechResources;
			var oldProphCurr = atCurrCity.ArtResources;
			var oldScCurr = atCurrCity.ScienceResources;
			// The save happens before the callbacks and tracking, so the gain is stored even if a
			// listener fails.
			prize.WinHandler.SafeInvoke();
			The.ApplicationData.Save();
			var changedGold = The.Progress.Gold - oldGold;
			var changedTech = gainedCity.TechResources - oldTech;
			var changedProp = gainedCity.ArtResources - oldProphecy;
			var changedSc = gainedCity.ScienceResources - oldScience;
			if (OnResourcesGot != null) {
				// The callback fires only if something grew; its arguments are gold, tech,
				// science, then art.
				if (changedGold > 0 || changedTech > 0 || changedProp > 0 || changedSc > 0) {
					OnResourcesGot(changedGold, changedTech, changedSc, changedProp);
				}
			}
			// When the current city differs from the callback city, the current city's gains are
			// measured separately. From here on, the changed values hold the current city's gains,
			// and those are what resource tracking reports.
			if (currentCity != OnResourcesGotCity) {
				changedTech = atCurrCity.TechResources - oldTechCurr;
				changedProp = atCurrCity.ArtResources - oldProphCurr;
				changedSc = atCurrCity.ScienceResources - oldScCurr;
				if (OnResourcesSentToCurrentCity != null) {
					if (changedTech > 0 || changedProp > 0 || changedSc > 0) {
						OnResourcesSentToCurrentCity();
					}
				}
			}
			if (prize.Category == PrizeCategory.PowerUp) {
				DataTracking.FireEventCollectPowerup(
					prize.RequestType.Value.GetPowerUpOrBoosterName(), prize.ResourceAmount, "lottery_ticket", city);
			} else if (prize.Category == PrizeCategory.Vouchers) {
				DataTracking.FireEventCollectVouchers(prize.ResourceAmount, "lottery_ticket", city);
			} else if (prize.Category == PrizeCategory.Coins) {
				DataTracking.FireEventCollectGold(changedGold, "lottery_ticket", city);
			} else if (prize.Category == PrizeCategory.Resources) {
				DataTracking.FireEventCollectSoft(changedProp, changedTech, changedSc, 0, "lottery_ticket",
					city);
			}
			// Claiming closes the ticket; a claimed ticket cannot be claimed again.
			Close();
		}

		void BtnGiftToFriendsClick()
		{
			// Stops without any effect if social features are unavailable or the prize cannot be
			// sent as a request.
			if (!Toolbox.IsSocialFeaturesEnabledForCurrentIOSVersionOrShowAlert()) {
				return;
			}
			if (prize.RequestType == null) {
				return;
			}

			// This ticket stays open while the friend picker is shown.
			var dialog = new SelectFriends(SelectFriends.Type.GiftToFriend, prize, "[6867]You've sent a gift!", Toolbox.IsBFGGiftingEnabled(), city);
			dialog.Closed = () => {
				// Nothing happens after a cancel or an empty selection, and the ticket remains
				// claimable.
				if (dialog.Cancelled || !dialog.IsAnyFriendSelected) {
					return;
				}
				new LotteryTicketGet(LotteryTicketGet.Message.AnotherTicket, () => {
					// The replacement ticket is built with gifting turned off, so it cannot be
					// gifted again, and it keeps the same map and city. The three resource
					// callbacks are copied over before this ticket closes.
					var newLotteryTicket = new LotteryTicket(false, map, city: city);
					newLotteryTicket.OnResourcesGot = OnResourcesGot;
					newLotteryTicket.OnResourcesGotCity = OnResourcesGotCity;
					newLotteryTicket.OnResourcesSentToCurrentCity = OnResourcesSentToCurrentCity;
					Close();
				});
			};
		}

		/// <summary>
		/// Per-slot state. IsOpened is set once by CheckIfSlotsRevealed and never reset.
		/// </summary>
		class SlotData
		{
			public bool IsPrize;
			public Lime.Widget Slot;
			public bool IsOpened;

			public SlotData(Lime.Widget slot, bool isPrize)
			{
				Slot = slot;
				IsPrize = isPrize;
			}
		}

		/// <summary>
		/// Receives the shuffled pool, in which each prize appears as many times as its weight, and
		/// returns the winner.
		/// </summary>
		public delegate PrizeData SelectPrizeHandler(List<PrizeData> weightedPrizes);
	}
}
