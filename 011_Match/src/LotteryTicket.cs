/*
 * A scratch-card dialog. The constructor builds a weighted prize table from config and unlock
 * state, then draws a winning prize plus up to three distinct other prizes, and lays out six
 * cloned slots in which the winner appears three times. Each frame, Update feeds pointer drags
 * into the scratch mask and checks how much of each slot is uncovered. Once every slot passes the
 * threshold, GetPrize shows the winning slot and picks a button set from login state, friend count
 * and gift permission. Claiming runs the prize's handler, saves, and reports the gains through the
 * public callbacks; gifting opens a friend picker that can lead to a fresh ticket.
 */
using Lime;
using Match.Social;
using System;
using System.Collections.Generic;
using System.Linq;
using Yuzu;

namespace Match
{
	public class LotteryTicket : Dialog
	{
		/// <summary>
		/// Receives the shuffled weighted list, in which each prize appears once per unit of
		/// weight, and returns the prize that wins; without a handler the first entry of that list
		/// wins.
		/// </summary>
		public delegate PrizeData SelectPrizeHandler(List<PrizeData> weightedPrizes);
		/// <summary>
		/// Called after a claim with gold, tech, science and art gained, in that order, measured in
		/// OnResourcesGotCity, and only when at least one of them is positive.
		/// </summary>
		public Action<int, int, int, int> OnResourcesGot;
		/// <summary>
		/// Resource prizes credit the city that was current when the ticket opened, so if this city
		/// differs, their gain is reported through OnResourcesSentToCurrentCity instead.
		/// </summary>
		public City OnResourcesGotCity;
		/// <summary>
		/// Raised with no arguments when the current city differs from OnResourcesGotCity and any
		/// of its three resources grew during the claim.
		/// </summary>
		public Action OnResourcesSentToCurrentCity;

		/// <summary>
		/// Records the scratched area of the "Mask" image; Update feeds it pointer positions and
		/// CheckIfSlotsRevealed asks it how much of each slot is uncovered.
		/// </summary>
		private ScratchableMask mask;
		private PrizeData prize;
		/// <summary>
		/// Set by GetPrize; from then on Update stops scratching and checking, so GetPrize runs
		/// once per ticket.
		/// </summary>
		private bool isComplete;
		private Sound scratchLoop;
		/// <summary>
		/// Seconds of scratch sound left; each pressed frame with pointer movement resets it to
		/// 0.1, so the loop goes silent about a tenth of a second after movement stops.
		/// </summary>
		private float scratchTimer;
		private Vector2 lastMousePosition;
		private SelectPrizeHandler selectPrizeHandler;
		private bool allowGifts;
		private bool claimRequiresConnection;
		/// <summary>
		/// Set when the ticket finishes without a Facebook token, so that a later successful sync
		/// switches the buttons once.
		/// </summary>
		private bool switchButtonsAfterSuccessfulConnection;
		/// <summary>
		/// Used only as the city argument of analytics calls and passed on to a chained ticket.
		/// </summary>
		private City? city;
		/// <summary>
		/// Every prize built in InitPrizes, including those with weight 0, which can never be
		/// drawn.
		/// </summary>
		private List<PrizeData> prizes = new List<PrizeData>();
		/// <summary>
		/// The six scratch slots, in the order of the Slot1 to Slot6 markers.
		/// </summary>
		private List<SlotData> slots = new List<SlotData>();
		public Action Closed;
		/// <summary>
		/// Hidden when the show animation stops and made visible again in Close.
		/// </summary>
		Widget map;

		public LotteryTicket(bool allowGifts, Widget map = null, SelectPrizeHandler selectPrizeHandler = null, bool claimRequiresConnection = false, City? city = null)
			: base("Shell/LotteryTicket", "Show", Layer.Dialog, purchaseLocation: DataTracking.PurchaseLocation.None)
		{
			this.city = city;
			this.allowGifts = allowGifts;
			this.selectPrizeHandler = selectPrizeHandler;
			this.claimRequiresConnection = claimRequiresConnection;
			this.map = map;
			foreach (var t in Root.DescendantsOf<SimpleText>("ButtonTitle"))
			{
				t.OverflowMode = TextOverflowMode.Minify;
			}
			Root.Updating += Update;
			// Must run before PrepareSlots, which draws from this table.
			InitPrizes();
			mask = new ScratchableMask(Root["Mask"] as Image);
			Widget fbText = Root.TryFind<Widget>("FBOnly");
			if (fbText != null)
			{
				(fbText as IText).OverflowMode = TextOverflowMode.Minify;
			}
			Root["BtnClaimPrize"].Clicked = BtnClaimPrizeClick;
			Root["BtnGiftToFriends"].Clicked = BtnGiftToFriendsClick;
			Root["BtnFBConnect"].Clicked = ConnectClick;
			Root["BtnClaimAndConnect"].Clicked = ConnectClick;
			Root["BtnDisclaim"].Clicked = Close;
			// Incremented before the label is built, so the first ticket ever shown is numbered 1.
			The.Progress.LotteriesShownCount++;
			var ticketNum = Root["TicketNum"] as RichText;
			ticketNum.OverflowMode = TextOverflowMode.Minify;
			// The count is localized into the template, and an escaped "\#" in the result becomes
			// a plain "#".
			ticketNum.Text = "[42]Ticket#\n{0}".Localize(The.Progress.LotteriesShownCount.Localize()).Replace("\\#", "#");
			PrepareSlots();
			scratchLoop = The.SoundManager.PlaySound("LotteryTicketScrubLoop", loop: true, volume: 0.5f);
			// The loop keeps playing but muted; Update sets its volume to 1 only while the pointer
			// is moving.
			scratchLoop.Volume = 0;
			// Removed again in Close, so a sync after closing does not touch this dialog's
			// buttons.
			The.SocialManager.Synced += FacebookSynced;
			// The map is hidden only after the show animation finishes, so it stays visible behind
			// the ticket while it appears.
			Root.AnimationStopped += DisableMap;
		}

		protected override bool HandleAndroidBackButton()
		{
			return false;
		}

		private void DisableMap()
		{
			if (map != null)
			{
				map.Visible = false;
			}
		}

		/// <summary>
		/// Unsubscribes and restores the map before the base close, then stops the scrub sound and
		/// notifies Closed last.
		/// </summary>
		public override void Close()
		{
			The.SocialManager.Synced -= FacebookSynced;
			if (map != null)
			{
				map.Visible = true;
			}
			base.Close();
			scratchLoop.Stop();
			Closed.SafeInvoke();
		}

		public void Update(float delta)
		{
			// Keeps counting down after completion, so the sound stops once scratching ends.
			scratchTimer -= delta;
			if (!isComplete)
			{
				if (Root.Input.IsMousePressed())
				{
					// Only movement restarts the sound; holding still lets the timer run out while
					// scratching continues.
					if (Root.Input.MousePosition != lastMousePosition)
					{
						scratchTimer = 0.1f;
					}
					lastMousePosition = Root.Input.MousePosition;
					// Scratches on every pressed frame, even when the pointer has not moved.
					mask.Scratch(Root.Input.MousePosition);
				}
				else
				{
					mask.StopScratch();
				}
				CheckIfSlotsRevealed();
			}
			scratchLoop.Volume = scratchTimer > 0 ? 1 : 0;

			// Cheat builds let the G key open the gift flow directly.
			if (Toolbox.CheatsEnabled() && Root.Input.WasKeyPressed(Key.G))
			{
				BtnGiftToFriendsClick();
			}
		}

		private void ConnectClick()
		{
			The.SocialManager.RequestFacebookConnection(SocialManager.LoginPlacement.LotteryTicket);
			// Sync icons start only if the request actually began a sync; FacebookSynced stops
			// them.
			if (The.SocialManager.IsSyncing)
			{
				foreach (var f in Root.DescendantsOf<Frame>("IcoSyncGroup"))
				{
					f.RunAnimation("Start");
				}
			}
		}

		private void FacebookSynced()
		{
			foreach (var f in Root.DescendantsOf<Frame>("IcoSyncGroup"))
			{
				f.RunAnimation("Stop");
			}
			// Switches only if the login succeeded and GetPrize ran while there was no token; the
			// flag is cleared so this happens once.
			if (The.SocialDatabase.AccessToken != null && switchButtonsAfterSuccessfulConnection)
			{
				Root["Buttons"].RunAnimation("NoGameFriends");
				switchButtonsAfterSuccessfulConnection = false;
			}
		}

		private void InitPrizes()
		{
			// Both power-ups and boosters are checked against what is unlocked in Sydney, whatever
			// the current city is.
			var unlockedPowerUps = PowerUps.GetUnlocked(City.Sydney);
			var unlockedBoosters = Boosters.GetUnlocked(City.Sydney);
			var sydneyCompleted = The.Progress.GetCityData(City.Sydney).IsCityCompleted();
			// After Sydney is completed, every resource pack is scaled; with a multiplier of 2,
			// the medium tech pack shows and grants 10000.
			var resourceMultiplier = sydneyCompleted ? The.Config.TokyoResourceMultiplier : 1;
			// Captured by the resource closures below, so a claim credits the city that was
			// current when the ticket was built.
			var currentCityData = The.Progress.GetCityData(The.Progress.GetCurrentCity());
			// Boosters use the shared booster weight when unlocked and 0 when locked; they set no
			// amount, so their slot shows the default value.
			prizes.Add(new PrizeData(
				unlockedBoosters.Contains(BoosterType.Lightning) ? The.Config.LotteryDefaultBoosterWeight : 0,
				"Lightning",
				PrizeCategory.PowerUp,
				Social.SocialRequestType.SendLightning,
				() => { The.Progress.BoosterLightningCount++; }));
			prizes.Add(new PrizeData(
				unlockedBoosters.Contains(BoosterType.Energy) ? The.Config.LotteryDefaultBoosterWeight : 0,
				"Energy",
				PrizeCategory.PowerUp,
				Social.SocialRequestType.SendEnergy,
				() => { The.Progress.BoosterEnergyCount++; }));
			prizes.Add(new PrizeData(
				unlockedBoosters.Contains(BoosterType.Kites) ? The.Config.LotteryDefaultBoosterWeight : 0,
				"Kites",
				PrizeCategory.PowerUp,
				Social.SocialRequestType.SendKites,
				() => { The.Progress.BoosterKitesCount++; }));
			prizes.Add(new PrizeData(
				unlockedBoosters.Contains(BoosterType.PlasmaBall) ? The.Config.LotteryDefaultBoosterWeight : 0,
				"PlasmaBall",
				PrizeCategory.PowerUp,
				Social.SocialRequestType.SendPlasmaBall,
				() => { The.Progress.BoosterPlasmaBallCount++; }));
			// Power-ups follow the same rule as boosters, with their own config weight.
			prizes.Add(new PrizeData(
				unlockedPowerUps.Contains(PowerUpType.Shovel) ? The.Config.LotteryDefaultPowerUpWeight : 0,
				"Shovel",
				PrizeCategory.PowerUp,
				Social.SocialRequestType.SendShovel,
				() => { The.Progress.PowerUpShovelCount++; }));
			prizes.Add(new PrizeData(
				unlockedPowerUps.Contains(PowerUpType.ExtraMoves) ? The.Config.LotteryDefaultPowerUpWeight : 0,
				"ExtraMoves",
				PrizeCategory.PowerUp,
				Social.SocialRequestType.SendExtraMoves,
				() => { The.Progress.PowerUpExtraMovesCount++; }));
			prizes.Add(new PrizeData(
				unlockedPowerUps.Contains(PowerUpType.ExtraTime) ? The.Config.LotteryDefaultPowerUpWeight : 0,
				"ExtraTime",
				PrizeCategory.PowerUp,
				Social.SocialRequestType.SendExtraTime,
				() => { The.Progress.PowerUpExtraTimeCount++; }));
			prizes.Add(new PrizeData(
				unlockedPowerUps.Contains(PowerUpType.Earthquake) ? The.Config.LotteryDefaultPowerUpWeight : 0,
				"Earthquake",
				PrizeCategory.PowerUp,
				Social.SocialRequestType.SendEarthquake,
				() => { The.Progress.PowerUpEarthquakeCount++; }));
			prizes.Add(new PrizeData(
				unlockedPowerUps.Contains(PowerUpType.Wind) ? The.Config.LotteryDefaultPowerUpWeight : 0,
				"Wind",
				PrizeCategory.PowerUp,
				Social.SocialRequestType.SendWind,
				() => { The.Progress.PowerUpWindCount++; }));
			prizes.Add(new PrizeData(
				unlockedPowerUps.Contains(PowerUpType.Waterfall) ? The.Config.LotteryDefaultPowerUpWeight : 0,
				"Waterfall",
				PrizeCategory.PowerUp,
				Social.SocialRequestType.SendWaterfall,
				() => { The.Progress.PowerUpWaterfallCount++; }));
			prizes.Add(new PrizeData(
				unlockedPowerUps.Contains(PowerUpType.Cloud) ? The.Config.LotteryDefaultPowerUpWeight : 0,
				"Cloud",
				PrizeCategory.PowerUp,
				Social.SocialRequestType.SendCloud,
				() => { The.Progress.PowerUpCloudCount++; }));
			prizes.Add(new PrizeData(
				unlockedPowerUps.Contains(PowerUpType.Oasis) ? The.Config.LotteryDefaultPowerUpWeight : 0,
				"Oasis",
				PrizeCategory.PowerUp,
				Social.SocialRequestType.SendOasis,
				() => { The.Progress.PowerUpOasisCount++; }));
			// Coin packs share the "Coins" animation but are separate objects; the shown amount
			// and the credited gold both read the same config reward.
			prizes.Add(new PrizeData(
				The.Config.LotteryCoinPackWeightSmall,
				"Coins",
				PrizeCategory.Coins,
				Social.SocialRequestType.Send5Coins,
				() => { The.Progress.Gold += The.Config.LotterySmallCoinPackReward; },
				The.Config.LotterySmallCoinPackReward));
			prizes.Add(new PrizeData(
				The.Config.LotteryCoinPackWeightMedium,
				"Coins",
				PrizeCategory.Coins,
				Social.SocialRequestType.Send10Coins,
				() => { The.Progress.Gold += The.Config.LotteryMediumCoinPackReward; },
				The.Config.LotteryMediumCoinPackReward));
			prizes.Add(new PrizeData(
				The.Config.LotteryCoinPackWeightLarge,
				"Coins",
				PrizeCategory.Coins,
				Social.SocialRequestType.Send30Coins,
				() => { The.Progress.Gold += The.Config.LotteryLargeCoinPackReward; },
				The.Config.LotteryLargeCoinPackReward));
			// Nine resource packs: tech, science and art, each in small, medium and large sizes
			// with fixed base amounts times the multiplier.
			prizes.Add(new PrizeData(
				The.Config.LotteryDefaultResourcePackWeightSmall,
				"ResTech",
				PrizeCategory.Resources,
				Social.SocialRequestType.Send2000Tech,
				() => { currentCityData.TechResources += 2000 * resourceMultiplier; },
				2000 * resourceMultiplier));
			prizes.Add(new PrizeData(
				The.Config.LotteryDefaultResourcePackWeightMedium,
				"ResTech",
				PrizeCategory.Resources,
				Social.SocialRequestType.Send5000Tech,
				() => { currentCityData.TechResources += 5000 * resourceMultiplier; },
				5000 * resourceMultiplier));
			prizes.Add(new PrizeData(
				The.Config.LotteryDefaultResourcePackWeightLarge,
				"ResTech",
				PrizeCategory.Resources,
				Social.SocialRequestType.Send10000Tech,
				() => { currentCityData.TechResources += 10000 * resourceMultiplier; },
				10000 * resourceMultiplier));
			prizes.Add(new PrizeData(
				The.Config.LotteryDefaultResourcePackWeightSmall,
				"ResScience",
				PrizeCategory.Resources,
				Social.SocialRequestType.Send2000Science,
				() => { currentCityData.ScienceResources += 2000 * resourceMultiplier; },
				2000 * resourceMultiplier));
			prizes.Add(new PrizeData(
				The.Config.LotteryDefaultResourcePackWeightMedium,
				"ResScience",
				PrizeCategory.Resources,
				Social.SocialRequestType.Send5000Science,
				() => { currentCityData.ScienceResources += 5000 * resourceMultiplier; },
				5000 * resourceMultiplier));
			prizes.Add(new PrizeData(
				The.Config.LotteryDefaultResourcePackWeightLarge,
				"ResScience",
				PrizeCategory.Resources,
				Social.SocialRequestType.Send10000Science,
				() => { currentCityData.ScienceResources += 10000 * resourceMultiplier; },
				10000 * resourceMultiplier));
			prizes.Add(new PrizeData(
				The.Config.LotteryDefaultResourcePackWeightSmall,
				"ResArt",
				PrizeCategory.Resources,
				Social.SocialRequestType.Send2000Art,
				() => { currentCityData.ArtResources += 2000 * resourceMultiplier; },
				2000 * resourceMultiplier));
			prizes.Add(new PrizeData(
				The.Config.LotteryDefaultResourcePackWeightMedium,
				"ResArt",
				PrizeCategory.Resources,
				Social.SocialRequestType.Send5000Art,
				() => { currentCityData.ArtResources += 5000 * resourceMultiplier; },
				5000 * resourceMultiplier));
			prizes.Add(new PrizeData(
				The.Config.LotteryDefaultResourcePackWeightLarge,
				"ResArt",
				PrizeCategory.Resources,
				Social.SocialRequestType.Send10000Art,
				() => { currentCityData.ArtResources += 10000 * resourceMultiplier; },
				10000 * resourceMultiplier));
			// Voucher packs take their weights and rewards from parallel config arrays, at indexes
			// 0 to 2.
			prizes.Add(new PrizeData(
				The.Config.LotteryVoucherPackWeights[0],
				"TravelVouchers",
				PrizeCategory.Vouchers,
				Social.SocialRequestType.SendVouchersPack1,
				() => { The.Progress.Vouchers += The.Config.LotteryVoucherRewards[0]; },
				The.Config.LotteryVoucherRewards[0]));
			prizes.Add(new PrizeData(
				The.Config.LotteryVoucherPackWeights[1],
				"TravelVouchers",
				PrizeCategory.Vouchers,
				Social.SocialRequestType.SendVouchersPack2,
				() => { The.Progress.Vouchers += The.Config.LotteryVoucherRewards[1]; },
				The.Config.LotteryVoucherRewards[1]));
			prizes.Add(new PrizeData(
				The.Config.LotteryVoucherPackWeights[2],
				"TravelVouchers",
				PrizeCategory.Vouchers,
				Social.SocialRequestType.SendVouchersPack3,
				() => { The.Progress.Vouchers += The.Config.LotteryVoucherRewards[2]; },
				The.Config.LotteryVoucherRewards[2]));
		}

		private void PrepareSlots()
		{
			// Example: the draw returns [W, A, B, C]; adding W twice gives [W, A, B, C, W, W],
			// which the shuffle spreads over Slot1 to Slot6.
			var resultPrizes = SelectPrizes();
			prize = resultPrizes[0];
			resultPrizes.Add(prize);
			resultPrizes.Add(prize);
			resultPrizes.Randomize();
			var slotTemplate = Root["SlotTemplate"];
			for (int i = 0; i < 6; i++)
			{
				var positionMarker = Root["Slot{0}", i + 1];
				var slot = slotTemplate.DeepCloneFast();
				SetupSlot(slot, resultPrizes[i]);
				// Offsets the clone by its pivot fraction of the marker's size, so its box lines
				// up with the marker.
				slot.Position = positionMarker.Size * slot.Pivot;
				slot.PushToNode(positionMarker);
				// Compares by reference, so only the three copies of the winning object are
				// flagged, not another coin pack with the same animation.
				slots.Add(new SlotData(slot, resultPrizes[i] == prize));
			}
		}

		/// <summary>
		/// Both text fields get the amount; the prize animation decides which of them is visible.
		/// </summary>
		private void SetupSlot(Widget slot, PrizeData prize)
		{
			slot.RunAnimation(prize.Animation);
			slot["Value"].Text = prize.ResourceAmount.Localize("N0");
			slot["CoinsValue"].Text = prize.ResourceAmount.Localize("N0");
			(slot["Value"] as IText).OverflowMode = TextOverflowMode.Minify;
			(slot["CoinsValue"] as IText).OverflowMode = TextOverflowMode.Minify;
		}

		/// <summary>
		/// Each prize is copied into the pool as many times as its weight: weights 3 and 1 give
		/// four entries, so the first has a 75% chance of being picked. The winner comes first,
		/// then entries are taken from the front of the pool, skipping ones already chosen, until
		/// there are four or the pool is empty.
		/// </summary>
		private List<PrizeData> SelectPrizes()
		{
			var weightedPrizes = new List<PrizeData>();
			foreach (var p in prizes)
			{
				for (int i = 0; i < p.Price; i++)
				{
					weightedPrizes.Add(p);
				}
			}
			weightedPrizes.Randomize();
			var resultPrizes = new List<PrizeData>();
			if (selectPrizeHandler != null)
			{
				resultPrizes.Add(selectPrizeHandler(weightedPrizes));
			}
			else
			{
				resultPrizes.Add(weightedPrizes[0]);
			}
			while (resultPrizes.Count < 4 && weightedPrizes.Count > 0)
			{
				if (!resultPrizes.Contains(weightedPrizes[0]))
				{
					resultPrizes.Add(weightedPrizes[0]);
				}
				weightedPrizes.RemoveAt(0);
			}
			return resultPrizes;
		}

		private void CheckIfSlotsRevealed()
		{
			var allOpened = true;
			foreach (var slot in slots)
			{
				if (!slot.IsOpened)
				{
					// The mask is queried in world space, from the slot's top-left corner, which
					// is its world position minus its pivot offset.
					var position = slot.Slot.CalcPositionInSpaceOf(The.World) - slot.Slot.Size * slot.Slot.Pivot;
					// A slot counts as open once more than 65% of its area is uncovered, and it
					// stays open after that.
					if (mask.GetRevealedFactor(position, slot.Slot.Size) > 0.65)
					{
						slot.IsOpened = true;
						if (slot.IsPrize)
						{
							// Only winning slots play the reveal effect.
							slot.Slot["RevealedAni"].RunAnimation("Start");
						}
					}
					else
					{
						allOpened = false;
					}
				}
			}
			if (allOpened)
			{
				GetPrize();
			}
		}

		private void GetPrize()
		{
			// Asks for up to four random friends; only the count is used, and the second argument
			// is true for resource prizes.
			var friendsCount = SelectFriends.GetRandomFriends(4, prize.Category == PrizeCategory.Resources).Count;
			// Without a token, the buttons offer Facebook connection, with a claim-and-connect
			// variant if claiming needs a connection; otherwise gifting is offered only when the
			// prize has a request type, there is a friend, and gifts are allowed.
			if (The.SocialDatabase.AccessToken == null)
			{
				switchButtonsAfterSuccessfulConnection = true;
				if (claimRequiresConnection)
					Root["Buttons"].RunAnimation("FBClaimInvite");
				else
					Root["Buttons"].RunAnimation("FBInvite");
			}
			else if (prize.RequestType == null || friendsCount == 0 || !allowGifts)
			{
				Root["Buttons"].RunAnimation("NoGameFriends");
			}
			else
			{
				Root["Buttons"].RunAnimation("HaveGameFriends");
			}
			// Set here so Update stops calling CheckIfSlotsRevealed, which would otherwise call
			// GetPrize again each frame.
			isComplete = true;
			var slotTemplate = Root["SlotTemplate"];
			var winningPosition = Root["Win"]["Slot"];
			var slot = slotTemplate.DeepCloneFast();
			SetupSlot(slot, prize);
			slot.Position = winningPosition.Size * slot.Pivot;
			slot.PushToNode(winningPosition);
			Root["Window"].RunAnimation("Win");
			// Coins and resources use shared description animations; other prizes try an animation
			// named after the prize and may have none.
			if (prize.Category == PrizeCategory.Coins)
			{
				Root["DescriptionGroup"].RunAnimation("AddCoins");
			}
			else if (prize.Category == PrizeCategory.Resources)
			{
				Root["DescriptionGroup"].RunAnimation("AddRes");
			}
			else
			{
				Root["DescriptionGroup"].TryRunAnimation(prize.Animation);
			}
		}

		/// <summary>
		/// Gains are measured by taking snapshots before the win handler runs and subtracting
		/// afterwards: gold 100 before and a 50-coin pack gives goldEarned 50. Saving happens
		/// before the difference is taken and the callbacks run.
		/// </summary>
		private void BtnClaimPrizeClick()
		{
			// Resources are compared in OnResourcesGotCity; when that is not the current city,
			// resource prizes show no change here and are compared again below in the current
			// city.
			var originCityData = The.Progress.GetCityData(OnResourcesGotCity);
			var goldDelta = The.Progress.Gold;
			var techDelta = originCityData.TechResources;
			var artDelta = originCityData.ArtResources;
			var scienceDelta = originCityData.ScienceResources;
			var currentCity = The.Progress.GetCurrentCity();
			var currentCityData = The.Progress.GetCityData(currentCity);
			var currentTech = currentCityData.TechResources;
			var currentArt = currentCityData.ArtResources;
			var currentScience = currentCityData.ScienceResources;
			prize.WinHandler?.Invoke();
			The.ApplicationData.Save();
			var goldEarned = The.Progress.Gold - goldDelta;
			var techEarned = originCityData.TechResources - techDelta;
			var artEarned = originCityData.ArtResources - artDelta;
			var scienceEarned = originCityData.ScienceResources - scienceDelta;
			if (OnResourcesGot != null)
			{
				if (goldEarned > 0 || techEarned > 0 || artEarned > 0 || scienceEarned > 0)
				{
					OnResourcesGot(goldEarned, techEarned, scienceEarned, artEarned);
				}
			}

			if (currentCity != OnResourcesGotCity)
			{
				techEarned = currentCityData.TechResources - currentTech;
				artEarned = currentCityData.ArtResources - currentArt;
				scienceEarned = currentCityData.ScienceResources - currentScience;
				if (OnResourcesSentToCurrentCity != null)
				{
					if (techEarned > 0 || artEarned > 0 || scienceEarned > 0)
					{
						OnResourcesSentToCurrentCity();
					}
				}
			}
			if (prize.Category == PrizeCategory.PowerUp)
			{
				// Every power-up prize has a request type, so Value is set here.
				DataTracking.FireEventCollectPowerup(prize.RequestType.Value.GetPowerUpOrBoosterName(), prize.ResourceAmount, "lottery_ticket", city);
			}
			else if (prize.Category == PrizeCategory.Vouchers)
			{
				DataTracking.FireEventCollectVouchers(prize.ResourceAmount, "lottery_ticket", city);
			}
			else if (prize.Category == PrizeCategory.Coins)
			{
				DataTracking.FireEventCollectGold(goldEarned, "lottery_ticket", city);
				// Coins and resources are also recorded as economy events, using the amounts
				// measured above rather than the configured ones.
				EconomyTracker.NewEvent("lottery_ticket", EconomyTracker.EconomyEventType.CustomEvent, new Resources() { Gold = goldEarned }, currentCity, The.Progress);
			}
			else if (prize.Category == PrizeCategory.Resources)
			{
				DataTracking.FireEventCollectSoft(artEarned, techEarned, scienceEarned, 0, "lottery_ticket", city);
				EconomyTracker.NewEvent("lottery_ticket", EconomyTracker.EconomyEventType.CustomEvent, new Resources() { Art = artEarned, Tech = techEarned, Science = scienceEarned }, currentCity, The.Progress);
			}
			Close();
		}

		private void BtnGiftToFriendsClick()
		{
			// Gifting needs social features available on this iOS version and a prize that has a
			// request type.
			if (Toolbox.IsSocialFeaturesEnabledForCurrentIOSVersionOrShowAlert() && prize.RequestType != null)
			{
				var dialog = new SelectFriends(
					SelectFriends.Type.GiftToFriend, prize, "[6867]You've sent a gift!", "lottery_ticket", city);
				dialog.Closed = () =>
				{
					// Cancelling or picking no friend leaves this ticket open and unclaimed.
					if (!dialog.Cancelled && dialog.IsAnyFriendSelected)
					{
						var receivedDialog = new LotteryTicketGet(LotteryTicketGet.Message.AnotherTicket, () =>
						{
							// The replacement ticket has gifts disabled, so a gift gives at most
							// one extra ticket; it takes over the callbacks and the map, while
							// this ticket closes without claiming.
							var lotteryTicket = new LotteryTicket(false, map, city: city);
							lotteryTicket.OnResourcesGot = OnResourcesGot;
							lotteryTicket.OnResourcesGotCity = OnResourcesGotCity;
							lotteryTicket.OnResourcesSentToCurrentCity = OnResourcesSentToCurrentCity;
							Close();
						});
					}
				};
			}
		}

		/// <summary>
		/// Per-slot reveal state; IsOpened is set once by CheckIfSlotsRevealed and never cleared.
		/// </summary>
		class SlotData
		{
			public bool IsPrize;
			public Widget Slot;
			public bool IsOpened;

			public SlotData(Widget slot, bool isPrize)
			{
				Slot = slot;
				IsPrize = isPrize;
			}
		}
	}
}
