/*
 * Offers a compact voucher shop with two consecutive voucher packs: the smallest pack that covers
 * a needed amount, and the next one. When that is not possible, it falls back to the full shop.
 * The constructor fills both slots, starts a coroutine that retries prices until the store reports
 * them, and subscribes to the store's purchase event until Close. A successful voucher purchase
 * recolors the balance. Once the balance reaches the need, the dialog waits until it is on top,
 * then reports success through onExit and closes; a manual close reports failure instead.
 */
using System;
using System.Collections.Generic;
using Lime;
using RainbowDash;
using TravelMatch_Customization;

namespace Match
{
	public class ShopCompactVouchers : Dialog
	{
		/// <summary>
		/// Set once the dialog is leaving, either by a manual close or by a met need; it then
		/// blocks further closes, purchases and a second automatic exit.
		/// </summary>
		private bool exiting;

		/// <summary>
		/// Vouchers the caller requires; zero or less means no target, so the balance never turns
		/// red and no automatic exit happens.
		/// </summary>
		private int needVouchers;

		/// <summary>
		/// Last balance seen by Update, used to detect changes and roll the labels.
		/// </summary>
		private int oldVouchers;

		private Action<Dialog, bool> onExit;

		/// <summary>
		/// Pack index shown in slot 1; slot 2 shows minPack + 1.
		/// </summary>
		private int minPack;

		private bool sentKontagentEvent;

		private City city;

		private bool waitingForAutomaticExit;

		private bool oddsShown;

		private string[] packsNames = new string[]
		{
			"[3733]Small Spender!",
			"[3734]Bigger spender!",
			"[3735]Huge Spender!",
			"[3736]Giant Spender!"
		};

		/// <summary>
		/// Slot whose button started the current purchase, or -1.
		/// </summary>
		private int selectedSlot = -1;

		private List<ScoreUpdater> labels = new List<ScoreUpdater>();

		private List<OddsInfoDialog.ProductInfo> productInfos = new List<OddsInfoDialog.ProductInfo>();

		public static void ShowOrDefault(City city, int needVouchers, Action<Dialog, bool> onExit)
		{
			int minNecessaryPackIndex = ShopCompactVouchers.GetMinNecessaryPackIndex(needVouchers);
			// The compact dialog needs a positive need, the context-sensitive voucher offer
			// allowed, and a usable pack pair; otherwise the full shop opens with StorePage set to
			// 3.
			if (needVouchers > 0 && Toolbox.AllowContextSensitiveIAPs(Toolbox.CSIAPType.Vouchers) && minNecessaryPackIndex != -1)
			{
				new ShopCompactVouchers(city, onExit, needVouchers, minNecessaryPackIndex);
				return;
			}
			The.ApplicationData.StorePage = 3;
			new Shop(new City?(city), onExit, 0, false, false, false);
		}

		public ShopCompactVouchers(City city, Action<Dialog, bool> onExit, int needVouchers, int minPack) : base("Shell/ShopCompactVouchersNEW", "Show", Layer.Dialog, true, City.Sydney, false)
		{
			this.city = city;
			this.needVouchers = needVouchers;
			this.onExit = onExit;
			this.minPack = minPack;
			// For Korean and Chinese, the description styles get 8 extra units of SpaceAfter.
			bool isKoreanOrChinese = Lime.AssetsBundle.CurrentLanguage == "KR" || Lime.AssetsBundle.CurrentLanguage == "CN";
			foreach (RichText richText in this.Root.DescendantsOf<RichText>("DescriptionText"))
			{
				richText.OverflowMode = TextOverflowMode.Shrink;
				if (isKoreanOrChinese)
				{
					richText.Find<TextStyle>("def").SpaceAfter += 8f;
					richText.Find<TextStyle>("name").SpaceAfter += 8f;
				}
			}
			foreach (Frame frame in this.Root.DescendantsOf<Frame>("DealTag"))
			{
				frame.Find<SimpleText>("Discount").OverflowMode = TextOverflowMode.Shrink;
			}
			foreach (SimpleText simpleText in this.Root.DescendantsOf<SimpleText>("SubTitle"))
			{
				simpleText.OverflowMode = TextOverflowMode.Shrink;
			}
			(this.Root["Title"] as SimpleText).OverflowMode = TextOverflowMode.Shrink;
			foreach (Widget widget in this.Root.DescendantsOf<Widget>("VouchersAmount"))
			{
				ScoreUpdater scoreUpdater = new ScoreUpdater(widget, 0, null);
				// Each roller starts at the current balance; Update later rolls all of them to new
				// values.
				scoreUpdater.Reset(The.Progress.Vouchers);
				this.labels.Add(scoreUpdater);
			}
			this.oldVouchers = The.Progress.Vouchers;
			this.Root["BtnCancel"].Clicked = new Action(this.SafeClose);
			bool visible = Toolbox.InfiniteLivesPromoEnabled();
			this.Root["WheelOfFortuneInfiniteLivesPromo"].Visible = visible;
			this.Root["WheelOfFortuneFreeSpinPromo"].Visible = (!visible && The.Config.IsFreeSpinPromoValid);
			Widget oddsTipButton = this.Root["BtnOddsTip"];
			oddsTipButton.Visible = (The.Config.PrizeOddsForWheelOfFortuneEnabled != 0);
			oddsTipButton.Clicked = delegate()
			{
				new OddsInfoDialog(this.productInfos);
			};
			this.SetupVouchersSlot(1, minPack);
			this.SetupVouchersSlot(2, minPack + 1);
			this.UpdateVouchersColor();
			this.Root.Updating += new UpdateHandler(this.Update);
			BFGPurchaseManager.ProductPurchased += new ProductPurchasedHandler(this.PurchaseHandler);
			Toolbox.LogCustomPlacement("context_iap_vouchers");
			this.Root.Tasks.Add(this.PricesWatcher(), null);
		}

		private IEnumerator<object> PricesWatcher()
		{
			string[] prices = new string[2];
			// Returns true once slot i has a price applied. An empty store price or a missing slot
			// widget leaves the entry null, so the next frame retries. Slot names come from i + 1,
			// giving SlotVouchers01 and SlotVouchers02.
			Func<int, int, bool> updatePrice = delegate(int i, int pack)
			{
				if (prices[i] == null)
				{
					prices[i] = Purchases.GetPrice(Purchases.VoucherPacksProductIds[pack]);
					prices[i] = (prices[i].IsNullOrWhiteSpace() ? null : prices[i]);
					if (prices[i] != null)
					{
						Widget widget = this.Root[string.Format("SlotVouchers{0:00}", i + 1)];
						if (widget == null)
						{
							prices[i] = null;
							return false;
						}
						this.UpdateSlotPrice(widget, prices[i]);
						return true;
					}
					return false;
				}
				else
				{
					return true;
				}
			};
			for (;;)
			{
				// Short-circuit evaluation queries slot 2 only after slot 1 succeeds; each failed
				// attempt waits one frame, and the loop ends when both prices are set.
				if (updatePrice(0, this.minPack) && updatePrice(1, this.minPack + 1))
				{
					break;
				}
				yield return null;
			}
			yield break;
		}

		/// <summary>
		/// Returns the first pack whose amount plus the current balance reaches the need, or -1.
		/// For example, with a balance of 5, a need of 40 and pack amounts 20, 50, 100, pack 0
		/// gives 25 and pack 1 gives 55, so 1 is chosen. The pack after the chosen one must also
		/// have a positive amount, because the dialog shows two consecutive packs; otherwise the
		/// result is -1.
		/// </summary>
		private static int GetMinNecessaryPackIndex(int needVouchers)
		{
			int result = -1;
			int num = The.Config.ShopVoucherPackAmounts.Length;
			for (int num2 = 0; num2 < num; num2++)
			{
				if (Shop.GetVouchersPackAmount(num2) + The.Progress.Vouchers >= needVouchers)
				{
					result = num2;
					break;
				}
			}
			if (Shop.GetVouchersPackAmount(result + 1) <= 0)
			{
				result = -1;
			}
			return result;
		}

		private void SafeClose()
		{
			// Repeated cancel or back presses call onExit(false) only once, and do nothing after
			// an automatic exit has started.
			if (!this.exiting)
			{
				this.exiting = true;
				if (this.onExit != null)
				{
					this.onExit(this, false);
				}
				this.Close();
			}
		}

		private void UpdateVouchersColor()
		{
			bool hasRequiredVouchersAmount = false;
			// Labels turn red only while a positive need is still above the balance.
			if (this.needVouchers > 0 && The.Progress.Vouchers < this.needVouchers)
			{
				hasRequiredVouchersAmount = true;
			}
			foreach (ScoreUpdater scoreUpdater in this.labels)
			{
				scoreUpdater.GetWidget().Color = (hasRequiredVouchersAmount ? Color4.Red : Color4.White);
			}
		}

		protected override bool HandleAndroidBackButton()
		{
			this.SafeClose();
			return true;
		}

		private void UpdateSlotFunc(Widget dealTag, string abilityName, Func<ShopDeal> GetDeal)
		{
			// The tag shows the current deal text and is hidden when no deal is active.
			bool dealActive = GetDeal().IsActive();
			if (dealActive)
			{
				dealTag["Discount"].Text = Shop.GetDealString(GetDeal());
			}
			dealTag.Visible = dealActive;
		}

		private void UpdateSlotPrice(Widget slot, string price)
		{
			Widget widget = slot["PriceGroup"];
			// An empty price means the store has not answered yet, so the group shows its
			// connecting animation until PricesWatcher fills the price in.
			if (price.IsNullOrWhiteSpace())
			{
				widget.RunAnimation("TryToConnect", null);
				return;
			}
			widget.RunAnimation("Connected", null);
			(widget["Price"] as IText).Text = price;
		}

		private Widget GetOddsSlot(int slotId)
		{
			return this.Root[string.Format("SlotOdds{0:00}", slotId)];
		}

		private void SetupVouchersSlot(int slotId, int pack)
		{
			int vouchersPackAmount = Shop.GetVouchersPackAmount(pack);
			// slotId is a single digit here, so 1 and 2 give the same names as the {0:00} format
			// used elsewhere.
			Widget slot = this.Root["SlotVouchers0" + slotId];
			string price = Purchases.GetPrice(Purchases.VoucherPacksProductIds[pack]);
			this.UpdateSlotPrice(slot, price);
			int effectDurationInHours = Toolbox.InfiniteLivesPromoEnabled() ? The.Config.GetInfiniteLivesDurationForVoucherPack(pack) : 0;
			slot["InfiniteLivesBadge"].Visible = effectDurationInHours > 0;
			slot["InfiniteLivesBadge/EffectTime"].Text = "[9335]{0} h".Localize(new object[]
			{
				effectDurationInHours / 3600
			});
			((IText)slot["InfiniteLivesBadge/EffectTime"]).OverflowMode = TextOverflowMode.Shrink;
			((Node)slot["IcoGroup"]).AnimationFrame = ((Node)slot["IcoGroup"]).Markers[pack].Frame;
			slot["DescriptionText"].Text = string.Format("<name>{0}</name>\n{1}", this.packsNames[pack].Localize(), vouchersPackAmount.Localize());
			// Checked every frame, so the deal tag appears or disappears while the dialog is open.
			slot.Updating += delegate(float delta)
			{
				this.UpdateSlotFunc(slot["DealTag"], null, () => Shop.GetVouchersPackDeal(pack));
			};
			slot["Btn"].Clicked = delegate()
			{
				// Once the dialog is exiting, slot buttons no longer start purchases.
				if (!this.exiting)
				{
					this.selectedSlot = slotId;
					BFGPurchaseManager.Purchase(Purchases.VoucherPacksProductIds[pack]);
				}
			};
			// Collected for the odds dialog opened by BtnOddsTip, one entry per slot in setup
			// order.
			productInfos.Add(
				new OddsInfoDialog.ProductInfo(
					Purchases.VoucherPacksProductIds[pack],
					packsNames[pack],
					$"Vouchers{pack + 1}")
			);
		}

		private void ShowCheatsMenu()
		{
			Menu menu = new Menu(The.World, 31);
			menu.Section("Main").Item("Reset permanent purchases", delegate
			{
				The.Progress.PermanentPurchases.Clear();
			}, null, false);
			Toolbox.AddDebugInfoMenu(menu, null);
			menu.Show();
		}

		private void Update(float delta)
		{
			if (base.WasCheatsHotSpotClicked())
			{
				this.ShowCheatsMenu();
			}
			// Only a rise plays the collected animation, but any change rolls every label to the
			// new balance.
			if (The.Progress.Vouchers != this.oldVouchers)
			{
				if (The.Progress.Vouchers > this.oldVouchers)
				{
					this.Root["VouchersGroup/VouchersIcon"].RunAnimation("Collected", null);
				}
				this.oldVouchers = The.Progress.Vouchers;
				foreach (ScoreUpdater scoreUpdater in this.labels)
				{
					scoreUpdater.RollTo(this.oldVouchers, false);
				}
			}
		}

		public override void Close()
		{
			BFGPurchaseManager.ProductPurchased -= this.PurchaseHandler;
			base.Close();
			The.SocialManager.TrySync();
		}

		private void PurchaseHandler(bool success, string id, string transactionId, bool restoring)
		{
			if (success)
			{
				bool flag = false;
				// Only voucher pack products recolor the balance or can trigger the automatic
				// exit.
				if (Purchases.GetVoucherPack(id) >= 0)
				{
					flag = true;
					this.sentKontagentEvent = true;
				}
				if (flag)
				{
					this.UpdateVouchersColor();
				}
				// When the need is met, the automatic exit is scheduled once, and exiting is set
				// so SafeClose and the slot buttons stop acting.
				if (flag && !this.exiting && this.needVouchers > 0 && The.Progress.Vouchers >= this.needVouchers)
				{
					if (!this.exiting)
					{
						this.tasks.Add(this.ExitAutomatically());
					}
					this.exiting = true;
				}
				if (this.selectedSlot != -1)
				{
					// The slot number fills the {0:00} placeholder in the path.
					this.Root["SlotVouchers{0:00}/VoucherEffect", this.selectedSlot].RunAnimation("Start", null);
				}
			}
			// Reset after every result, successful or not, so a later result plays no effect
			// unless a slot button is pressed again.
			this.selectedSlot = -1;
		}

		private bool CanExitAutomatically()
		{
			return base.IsTopDialog();
		}

		/// <summary>
		/// Waits one second, then until this is the top dialog, then 0.3 seconds more, and repeats
		/// if another dialog came on top during that pause. It then reports success with
		/// onExit(this, true) and closes.
		/// </summary>
		private IEnumerator<object> ExitAutomatically()
		{
			this.waitingForAutomaticExit = true;
			yield return 1f;
			do
			{
				while (!this.CanExitAutomatically())
				{
					yield return 0;
				}
				yield return 0.3f;
			}
			while (!this.CanExitAutomatically());
			this.waitingForAutomaticExit = false;
			if (this.onExit != null)
			{
				this.onExit(this, true);
			}
			this.Close();
			yield break;
		}
	}
}
