/*
 * Lets the player spend vouchers to unlock a city for 2 days, for 14 days or permanently, as three
 * tiers that are each drawn in a portrait and a landscape pack. Each Slot works out its price and
 * duration from config defaults and from the first travel promotion that applies to its tier and
 * city and is in effect at server time. Slot widgets re-read these values on every update to show
 * deal labels. A click checks the city bundle and the network; then BuyAndClose deducts vouchers,
 * records the unlock and closes with spent true, or the voucher shop is offered when funds fall
 * short.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.Tutorial;
using static Match.CityExtensions;

namespace Match
{
	class SpendVouchersDialog : Dialog
	{
		public enum Mode
		{
			Default,
			AddMoreTime,
			VacationIsOver,
		}

		/// <summary>
		/// One price tier. Setup assigns Tier and city after construction, and they must be set
		/// before any promo lookup because GetPromoType compares against them.
		/// </summary>
		private class Slot
		{
			public enum PromoType
			{
				Price,
				DurationInDays,
				DurationInHours,
				Invalid,
			}

			public int Tier;
			public int DefaultDays;
			public int DefaultPrice;
			public Action<int> Spend;
			public Widget[] Roots;
			public City city;

			public Slot(int days, int price)
			{
				DefaultDays = days;
				DefaultPrice = price;
			}

			/// <summary>
			/// A promo must match the tier and either name no city or name this city. A changed
			/// price wins over a changed duration, and duration promos need DefaultDays above zero,
			/// so the permanent tier only gets price deals. A promo that keeps the default price
			/// and gives 336 hours on the 14-day tier equals the defaults and is Invalid.
			/// </summary>
			public PromoType GetPromoType(TravelPromoObj promo)
			{
				if (promo != null && promo.Tier == Tier)
				{
					if (!promo.City.HasValue || promo.City.Value == city)
					{
						if (promo.Vouchers > 0 && promo.Vouchers != DefaultPrice)
						{
							return PromoType.Price;
						}
						if (promo.DurationInDays > 0 && promo.DurationInDays != DefaultDays && DefaultDays != 0)
						{
							return PromoType.DurationInDays;
						}
						if (promo.DurationInHours > 0 && promo.DurationInHours != DefaultDays * 24 && DefaultDays != 0)
						{
							return PromoType.DurationInHours;
						}
					}
				}
				return PromoType.Invalid;
			}

			/// <summary>
			/// Returns the first configured promo that applies to this slot and is effective now,
			/// so list order in the config decides between overlapping promos. Returns null when
			/// promotions are off or none apply.
			/// </summary>
			public TravelPromoObj GetEffectivePromo()
			{
				if (The.Config.TravelPromotionsEnabled != 0 && The.Config.TravelPromo != null)
				{
					foreach (var promo in The.Config.TravelPromo)
					{
						if (GetPromoType(promo) != PromoType.Invalid && promo.IsEffective(TimeServer.GetTime()))
						{
							return promo;
						}
					}
				}
				return null;
			}

			public int RequiredVouchers
			{
				get
				{
					// GetPromoType(null) is Invalid, so having no promo falls through to the
					// default price.
					var promo = GetEffectivePromo();
					PromoType promoType = GetPromoType(promo);
					if (promoType == PromoType.Price)
					{
						return promo.Vouchers;
					}
					return DefaultPrice;
				}
			}

			public int TravelDurationInHours
			{
				get
				{
					var promo = GetEffectivePromo();
					PromoType promoType = GetPromoType(promo);
					if (promoType == PromoType.DurationInDays)
					{
						return promo.DurationInDays * 24;
					}
					if (promoType == PromoType.DurationInHours)
					{
						return promo.DurationInHours;
					}
					// The permanent tier has DefaultDays 0, which gives 0 hours, equal to
					// Infinite.
					return DefaultDays * 24;
				}
			}
		}

		/// <summary>
		/// An hour count of zero means a permanent unlock; zero is also the permanent tier's day
		/// count.
		/// </summary>
		private const int Infinite = 0;

		City city;
		Action<bool> closed;

		public SpendVouchersDialog(
			City city,
			Mode mode,
			Action<bool> closed = null,
			bool suppressCarnival = true) :
				base(
					proto: "Shell/SpendVouchersDialogNEW.Sam.scene",
					samAnimation: "Show",
					layer: Layer.Dialog,
					suppressCarnival: suppressCarnival)
		{
			Sam.Clip(Root);
			Sam.ApplySkin(Root, Sam.Skin.Auto, Sam.Animation.Static);

			this.city = city;
			this.closed = closed;
			Setup(mode);
		}

		/// <summary>
		/// A permanent purchase sets UnlockedUntil to DateTime.MaxValue. A timed purchase adds the
		/// bought hours to the time still left: with 10 hours left and 48 bought, the unlock lasts
		/// until now plus 58 hours.
		/// </summary>
		private void AddTravelTime(int hours, int vouchersSpent, int tier)
		{
			var cityData = The.Progress.GetCityData(city);

			if (hours == Infinite)
			{
				cityData.UnlockedUntil = DateTime.MaxValue;
			}
			else
			{
				var rt = CityTools.GetUnlockRemainingTime(city);
				cityData.UnlockedUntil = TimeServer.GetTime().AddHours(hours) + rt;
				cityData.UnlockTimeoutHandled = false;
				// Only an unlock that is still running counts as an extension.
				if (rt > TimeSpan.Zero)
				{
					new TravelTimeExtended(city, TimeSpan.FromHours(hours));
				}
			}
			The.Progress.OnTravel(city);
			The.Progress.HasTraveled = true;
			The.Progress.TotalVouchersSpent += vouchersSpent;
			The.Progress.TotalVoucherUnlocks++;

			VoucherSpendTransaction transaction = new VoucherSpendTransaction();
			transaction.TimeStamp = TimeServer.GetTime();
			transaction.City = (int)city;
			// Rounds hours up to whole days: 36 hours gives (36+23)/24 = 2, and a permanent unlock
			// records 0.
			transaction.Duration = (hours + 23) / 24;
			transaction.Tier = tier;
			The.Progress.RegisterVoucherTransaction(transaction);
		}

		private void Setup(Mode mode)
		{
			// Tiers 1 to 3 follow array order, and the tier numbers feed promo matching, analytics
			// and the transaction record.
			var buttons = new Slot[] {
				new Slot(days: 2, price: The.Config.TravelUnlockTier1Cost),
				new Slot(days: 14, price: The.Config.TravelUnlockTier2Cost),
				new Slot(days: Infinite, price: The.Config.TravelUnlockTier3Cost)
			};

			for (int i = 0; i < buttons.Length; i++)
			{
				var slot = buttons[i];
				slot.Tier = i + 1;
				slot.city = city;
				// slot is declared inside the loop, so each closure keeps its own slot. The
				// duration is read at spend time, so any promo active at that moment applies.
				slot.Spend = vouchersSpent =>
				{
					var hours = slot.TravelDurationInHours;
					AddTravelTime(hours, vouchersSpent, slot.Tier);

					// Analytics receive -1 days for a permanent unlock and whole days, rounded up,
					// otherwise.
					int days = hours == Infinite ? -1 : (hours + 23) / 24;
					Kontagent.FireEvent(CityExtensions.KontagentName(city), vouchersSpent,
						slot.Tier, "economy", "voucher_spend", "voucher_unlock", days);
					DataTracking.FireEventSpendVouchers(amount: vouchersSpent, location: "voucher_unlock",
						city: city, reason: "", tier: 0);
				};

				slot.Roots = new Widget[] {
					Root["Pack" + (i + 1) + "Portrait"],
					Root["Pack" + (i + 1) + "Landscape"],
				};

				SetupSlot(slot);
			}

			if (mode == Mode.Default)
			{
				Root["Win/TitleGroup/Character"].RunAnimation("Def");
			}
			else if (mode == Mode.AddMoreTime)
			{
				Root["Win/TitleGroup/Character"].RunAnimation("AddMoreTime");
			}
			else if (mode == Mode.VacationIsOver)
			{
				Root["Win/TitleGroup/Character"].RunAnimation("VacationIsOver");
			}

			(Root["Title"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			foreach (var p in Root.DescendantsOf<SimpleText>("Discount"))
			{
				p.OverflowMode = TextOverflowMode.Ellipsis;
			}

			Root["BtnCancel"].Clicked = () =>
			{
				Close();
			};

			var infoGroup = Root["InfoGroup"];
			Root["BtnInfo"].Clicked = () =>
			{
				infoGroup.RunAnimation("Show");
			};

			Root["BtnCloseTip"].Clicked = () =>
			{
				infoGroup.RunAnimation("Hide");
			};

			RefreshVoucherCounter();

			if (!TutorialType.SpendVouchers.IsShown())
			{
				Root.Tasks.Add(ShowTutorialTask);
			}
		}

		private void SetupSlot(Slot slot)
		{
			foreach (var root in slot.Roots)
			{
				root["Button"].Clicked = () => { SlotClicked(slot); };
				// Labels refresh on every update of the pack, so promos that start or end while
				// the dialog is open appear without reopening it.
				root.Updating += _ => UpdateSlotPrice(slot);
				var dealTime = root.TryFindNode("DealTime");
				if (dealTime != null &&
					dealTime is IText)
				{
					(dealTime as IText).OverflowMode = TextOverflowMode.Ellipsis;
				}
			}
		}

		private void UpdateSlotPrice(Slot slot)
		{
			var promo = slot.GetEffectivePromo();
			var promoType = promo != null ? slot.GetPromoType(promo) : Slot.PromoType.Invalid;

			foreach (var root in slot.Roots)
			{
				if (promoType == Slot.PromoType.Price)
				{
					root.SwitchAnimation("DealPrice");
					// Uses integer math: a default of 30 and a promo of 20 give 100 - 2000/30 =
					// 100 - 66 = 34% off.
					root["Discount"].Text = "[6118]{0}% off!".Localize(
						100 - promo.Vouchers * 100 / slot.DefaultPrice);
					root["DealPrice"].Text = promo.Vouchers.Localize();
				}
				else if (promoType == Slot.PromoType.DurationInDays ||
						promoType == Slot.PromoType.DurationInHours)
				{
					root.SwitchAnimation("DealTime");

					string dealTimeLocalized;
					float discountScale;
					if (promoType == Slot.PromoType.DurationInHours)
					{
						if (AssetsBundle.CurrentLanguage == "RU")
							dealTimeLocalized =
								Toolbox.FormatHoursForRU(promo.DurationInHours);
						else
							dealTimeLocalized = "[643]{0} hours"
								.Localize(promo.DurationInHours);
						// The bonus factor over the default duration: 72 promo hours on the 2-day
						// tier give 72/24/2 = 1.5, shown as x1.5 more. DefaultDays cannot be 0
						// here, because duration promos skip the permanent tier.
						discountScale = 
							(float)promo.DurationInHours / 24f / slot.DefaultDays;
					}
					else
					{
						dealTimeLocalized =
							Toolbox.FormatDays(promo.DurationInDays);
						discountScale =
							(float)promo.DurationInDays / slot.DefaultDays;
					}
					root["DealTime"].Text = dealTimeLocalized;
					root["Discount"].Text = "[6119]x{0:0.#} more!".Localize(discountScale);
				}
				else
				{
					root.SwitchAnimation("Def");
				}

				// The default price is struck through only when a price promo is shown.
				root["Price"].Text = promoType == Slot.PromoType.Price
					? $"<s>{slot.DefaultPrice.Localize()}</s>"
					: slot.DefaultPrice.Localize();
			}
		}

		private void RefreshVoucherCounter()
		{
			Root["OurVouchers"].Text = The.Progress.Vouchers.Localize();
		}

		/// <summary>
		/// Reads the required amount once, so the deduction and the Spend record agree; closing
		/// with true tells the caller that vouchers were spent. With too few vouchers nothing
		/// changes and false is returned.
		/// </summary>
		private bool BuyAndClose(Slot slot)
		{
			var required = slot.RequiredVouchers;
			if (The.Progress.Vouchers >= required)
			{
				The.Progress.Vouchers -= required;
				slot.Spend(required);
				The.ApplicationData.Save();
				Close(true);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Asks for confirmation only when the city bundle is neither installed nor downloading and
		/// the network is unavailable; otherwise unlockAction runs at once.
		/// </summary>
		public static void CheckBundleBeforeUnlockingTheCity(
			City city, Action unlockAction)
		{
			var bundle = city.GetBundle();
			if (bundle.Installed == false && bundle.Downloading == false
				&& !Toolbox.IsNetworkAvailable())
			{
				new Confirmation("[4410]You will need an internet connection " +
					"to download the city. Are you sure you want to unlock it now?",
					() => { unlockAction(); });
				return;
			}
			unlockAction();
		}

		private void SlotClicked(Slot slot)
		{
			if (IsClosed)
				return;
			CheckBundleBeforeUnlockingTheCity(city, () => TrySpend(slot));
		}

		private void TrySpend(Slot slot)
		{
			// Checked again because the confirmation can run this after the dialog has closed.
			if (IsClosed)
				return;

			if (!BuyAndClose(slot) && Toolbox.AllowContextSensitiveIAPs(Toolbox.CSIAPType.Vouchers))
			{
				// Opens the compact voucher shop with the slot's price, and retries the purchase
				// when the callback reports auto.
				Shop.Prepare(() => ShopCompactVouchers.ShowOrDefault(city, slot.RequiredVouchers,
					(sender, auto) => { if (auto) BuyAndClose(slot); }));
			}
		}

		private IEnumerator<object> ShowTutorialTask()
		{
			// Marked as shown first, so the tutorial is not queued again even if the dialog closes
			// partway through.
			TutorialType.SpendVouchers.SetAsShown();

			var data = new TutorialData {
				Text = "[4475]Choose here how long you'd like to unlock a city! No worries - when time expires, all progress is saved for your next visit!",
				ForceRightLowTarget = true,
				BoardCellsMaskFunc = () => {
					// The highlight center and size are recomputed from the frame on each call
					// rather than once.
					CalcHighlightArea(Root["LimitedTimeAccessPacks"] as Frame, out var mins, out var maxs);
					return new List<Vector2> { (mins + maxs) * 0.5f };
				},
				BoardCellSizeFunc = () => {
					CalcHighlightArea(Root["LimitedTimeAccessPacks"] as Frame, out var mins, out var maxs);
					return maxs - mins;
				}
			};
			yield return NewTutorialDialog(data, city).WaitForDisappear();

			data = new TutorialData {
				Text = "[4476]If you permanently unlock a city, it will be added to your available travel destinations!",
				ForceRightLowTarget = true,
				BoardCellsMaskFunc = () => {
					// Orientation is read at call time, so the permanent pack in the layout
					// currently visible is highlighted.
					var targetDialogFrame = Root[The.Application.IsPortraitOrientation ? "Pack3Portrait" : "Pack3Landscape"] as Frame;
					CalcHighlightArea(targetDialogFrame, out var mins, out var maxs);
					return new List<Vector2> { (mins + maxs) * 0.5f };
				},
				BoardCellSizeFunc = () => {
					var targetDialogFrame = Root[The.Application.IsPortraitOrientation ? "Pack3Portrait" : "Pack3Landscape"] as Frame;
					CalcHighlightArea(targetDialogFrame, out var mins, out var maxs);
					return maxs - mins;
				}
			};
			yield return NewTutorialDialog(data, city).WaitForDisappear();
		}

		/// <summary>
		/// Maps the frame's local corners, (0,0) and Size, into world space; maxs - mins is the
		/// on-screen size when the frame is neither rotated nor flipped.
		/// </summary>
		private void CalcHighlightArea(Frame frame, out Vector2 mins, out Vector2 maxs)
		{
			var transform = frame.LocalToWorldTransform;
			mins = transform * Vector2.Zero;
			maxs = transform * frame.Size;
		}

		/// <summary>
		/// Always consumes the back press, and closes as not spent if the dialog is still open.
		/// </summary>
		protected override bool HandleAndroidBackButton()
		{
			if (!IsClosed)
				Close();
			return true;
		}

		public override void Close()
		{
			Close(spent: false);
		}

		/// <summary>
		/// The caller's callback runs before the base dialog closes, and Close() passes false.
		/// </summary>
		public void Close(bool spent)
		{
			closed.SafeInvoke(spent);
			base.Close();
		}
	}
}
