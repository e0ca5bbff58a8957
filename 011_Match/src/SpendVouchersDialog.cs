/*
 * Shows a dialog offering three voucher packs that unlock a city for two days, fourteen days or
 * permanently, and applies the chosen purchase. Setup builds one Slot per pack, binds its portrait
 * and landscape widgets, and gives it a Spend callback; each frame UpdateSlotPrice redraws the
 * slot from whichever configured travel promo applies. A click first checks the city's download
 * bundle, then TrySpendTask deducts vouchers through BuyAndClose or, when the player is short,
 * plays a warning and may open the voucher shop. The shared tutorialsInProgress flag blocks slot
 * clicks and the plain Close while the first-time tutorial runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Tutorial;
using Yuzu;

namespace Match
{
	public class SpendVouchersDialog : Dialog
	{
		City city;
		System.Action<bool> closed;
		/// <summary>
		/// Zero marks a permanent unlock: the third slot uses it as DefaultDays, and AddTravelTime
		/// treats zero hours as never expiring.
		/// </summary>
		const int Infinite = 0;
		bool tutorialsInProgress;

		protected override float inputActivationDelay
		{
			get { return 0.5f; }
		}

		public enum Mode
		{
			Default,
			AddMoreTime,
			VacationIsOver,
		}

		/// <summary>
		/// One purchasable pack. Its price and duration are re-read from the current promo on every
		/// property access, so displayed and charged values follow the config as promos start and
		/// end.
		/// </summary>
		class Slot
		{
			public int Tier;
			public int DefaultDays;
			public int DefaultPrice;
			public System.Action<int> Spend;
			public Widget[] Roots;
			public City city;

			public Slot(int days, int price)
			{
				DefaultDays = days;
				DefaultPrice = price;
			}

			public enum PromoType
			{
				Price,
				DurationInDays,
				DurationInHours,
				Invalid
			}

			/// <summary>
			/// Checks price first, then days, then hours, so a promo that sets several fields
			/// counts only as its first differing one. The promo must match this tier and either
			/// name this city or none; values equal to the defaults, and any duration change on a
			/// permanent slot, yield Invalid. Example: with DefaultDays 2, promo hours of 48 give
			/// Invalid and 72 give DurationInHours.
			/// </summary>
			public PromoType GetPromoType(TravelPromoObj promo)
			{
				if (promo != null && promo.Tier == Tier)
				{
					if (promo.City == null || promo.City == city)
					{
						if (promo.Vouchers > 0 && promo.Vouchers != DefaultPrice)
						{
							return PromoType.Price;
						}
						else if (promo.DurationInDays > 0 && promo.DurationInDays != DefaultDays && DefaultDays != SpendVouchersDialog.Infinite)
						{
							return PromoType.DurationInDays;
						}
						else if (promo.DurationInHours > 0 && promo.DurationInHours != DefaultDays * 24 && DefaultDays != SpendVouchersDialog.Infinite)
						{
							return PromoType.DurationInHours;
						}
					}
				}

				return PromoType.Invalid;
			}

			/// <summary>
			/// Returns the first promo, in config order, that changes this slot and is effective at
			/// server time for the current progress; null when promotions are switched off or none
			/// apply.
			/// </summary>
			public TravelPromoObj GetEffectivePromo()
			{
				if (The.Config.TravelPromotionsEnabled != 0 && The.Config.TravelPromo != null)
				{
					foreach (var travelPromo in The.Config.TravelPromo)
					{
						if (GetPromoType(travelPromo) != PromoType.Invalid && travelPromo.IsEffective(TimeServer.GetTime(false), The.Progress))
						{
							return travelPromo;
						}
					}
				}

				return null;
			}

			public int RequiredVouchers
			{
				get
				{
					var effectivePromo = GetEffectivePromo();
					// GetPromoType returns Invalid for null, so the promo's price is read only
					// when a promo exists.
					return GetPromoType(effectivePromo) == PromoType.Price ? effectivePromo.Vouchers : DefaultPrice;
				}
			}

			/// <summary>
			/// A permanent slot yields 0 hours, which AddTravelTime reads as Infinite.
			/// </summary>
			public int TravelDurationInHours
			{
				get
				{
					var effectivePromo = GetEffectivePromo();
					var promoType = GetPromoType(effectivePromo);
					if (promoType == PromoType.DurationInDays)
						return effectivePromo.DurationInDays * 24;
					else if (promoType == PromoType.DurationInHours)
						return effectivePromo.DurationInHours;
					else return DefaultDays * 24;
				}
			}
		}

		public SpendVouchersDialog(City city, Mode mode, Action<bool> closed = null) :
			base("Shell/SpendVouchersDialogNEW.Sam", "Show")
		{
			this.city = city;
			this.closed = closed;

			Setup(mode);
		}

		/// <summary>
		/// The new end is now plus the bought hours plus whatever time was left, so buying 48 hours
		/// with 10 remaining ends 58 hours from now. Zero hours unlocks forever.
		/// </summary>
		void AddTravelTime(int hours, int vouchersSpent, int tier)
		{
			var cityData = The.Progress.GetCityData(city);
			if (hours == SpendVouchersDialog.Infinite)
			{
				cityData.UnlockedUntil = DateTime.MaxValue;
			}
			else
			{
				TimeSpan oldTimeRemaining = CityTools.GetUnlockRemainingTime(city);
				cityData.UnlockedUntil = TimeServer.GetTime(false).AddHours(hours) + oldTimeRemaining;
				// Clearing this lets the expiry of the new deadline be handled again.
				cityData.UnlockTimeoutHandled = false;

				// The extension event is raised only when the city was still unlocked, not for a
				// fresh unlock.
				if (oldTimeRemaining > TimeSpan.Zero)
				{
					new TravelTimeExtended(city, new TimeSpan(hours, 0, 0));
				}
			}

			The.Progress.OnTravel(city);
			The.Progress.HasTraveled = true;
			The.Progress.TotalVouchersSpent += vouchersSpent;
			The.Progress.TotalVoucherUnlocks++;

			var transaction = new VoucherSpendTransaction();
			transaction.TimeStamp = TimeServer.GetTime(false);
			transaction.City = (int)city;
			// Rounds hours up to whole days: 25 hours gives 2, 48 gives 2, and a permanent unlock
			// gives 0.
			transaction.Duration = (hours + 23) / 24;
			transaction.Tier = tier;
			The.Progress.RegisterVoucherTransaction(transaction);
		}

		void Setup(Mode mode)
		{
			Slot[] slots = new Slot[] { new Slot(2, The.Config.TravelUnlockTier1Cost),
				new Slot(14, The.Config.TravelUnlockTier2Cost),
				new Slot(0, The.Config.TravelUnlockTier3Cost)
			};

			// Tiers are 1-based from the array index and must match promo tiers; widgets are named
			// Pack1 to Pack3 in both orientations.
			for (int i = 0; i < slots.Length; i++)
			{
				var slot = slots[i];
				slot.Tier = i + 1;
				slot.city = city;
				// Duration is read when the purchase happens, so the promo active at that moment
				// decides the hours granted.
				slot.Spend = (vouchers) =>
				{
					int hours = slot.TravelDurationInHours;

					AddTravelTime(hours, vouchers, slot.Tier);

					DataTracking.FireEventSpendVouchers(vouchers, "voucher_unlock", city);
				};
				slot.Roots = new[] { Root["Pack" + (i + 1) + "Portrait"], Root["Pack" + (i + 1) + "Landscape"] };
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
			foreach (var child in Root.DescendantsOf<SimpleText>("Discount"))
			{
				child.OverflowMode = TextOverflowMode.Ellipsis;
			}
			Root["BtnCancel"].Clicked = Close;
			var infoGroup = Root["InfoGroup"];
			Root["BtnInfo"].Clicked = () => { infoGroup.RunAnimation("Show"); };
			Root["BtnCloseTip"].Clicked = () => { infoGroup.RunAnimation("Hide"); };
			RefreshVoucherCounter();

			// The tutorial runs as a task on the dialog root, and only until it has been marked
			// shown.
			if (!TutorialType.SpendVouchers.IsShown())
				Root.Tasks.Add(ShowTutorialTask);
		}

		void SetupSlot(Slot slot)
		{
			foreach (var root in slot.Roots)
			{
				root["Button"].Clicked = () => { SlotClicked(slot); };
				// Price and deal labels are refreshed every frame, so promo changes appear without
				// reopening the dialog.
				root.Updating += (delta) => { UpdateSlotPrice(slot); };

				var timeObj = root.TryFindNode("DealTime");
				if (timeObj != null && timeObj is IText)
				{
					(timeObj as IText).OverflowMode = TextOverflowMode.Ellipsis;
				}
			}
		}

		private void UpdateSlotPrice(Slot slot)
		{
			var effectivePromo = slot.GetEffectivePromo();
			var promoType = effectivePromo != null ? slot.GetPromoType(effectivePromo) : Slot.PromoType.Invalid;
			foreach (var root in slot.Roots)
			{
				if (promoType == Slot.PromoType.Price)
				{
					root.SwitchAnimation("DealPrice");
					// Integer percent saved, truncated: a default of 30 and a promo of 20 gives
					// 20*100/30 = 66, shown as 34% off.
					root["Discount"].Text = "[6118]{0}% off!".Localize(100 - (effectivePromo.Vouchers * 100 / slot.DefaultPrice));
					root["DealPrice"].Text = effectivePromo.Vouchers.Localize("N0");
				}
				else if (promoType == Slot.PromoType.DurationInDays || promoType == Slot.PromoType.DurationInHours)
				{
					root.SwitchAnimation("DealTime");
					string timeStr;
					float multiplier;
					if (promoType == Slot.PromoType.DurationInHours)
					{
						if (The.Application.CurrentLanguage == "RU")
						{
							timeStr = Toolbox.FormatHoursForRU(effectivePromo.DurationInHours);
						}
						else
						{
							timeStr = "[643]{0} hours".Localize(effectivePromo.DurationInHours);
						}

						// Ratio of promo length to default length; 72 promo hours on a 2-day slot
						// gives 1.5, shown as x1.5. Duration promos never apply to the permanent
						// slot, so DefaultDays is non-zero here.
						multiplier = (float)effectivePromo.DurationInHours / 24 / slot.DefaultDays;
					}
					else
					{
						timeStr = Toolbox.FormatDays(effectivePromo.DurationInDays);
						multiplier = (float)effectivePromo.DurationInDays / slot.DefaultDays;
					}

					root["DealTime"].Text = timeStr;
					root["Discount"].Text = "[6119]x{0:0.#} more!".Localize(multiplier);
				}
				else
				{
					root.SwitchAnimation("Def");
				}
				// The default price is struck through only for price deals, next to the discounted
				// value.
				root["Price"].Text = (promoType == Slot.PromoType.Price) ? string.Format("<s>{0}</s>", slot.DefaultPrice.Localize("N0")) : slot.DefaultPrice.Localize("N0");
			}
		}

		void RefreshVoucherCounter()
		{
			Root["OurVouchers"].Text = The.Progress.Vouchers.Localize("N0");
		}

		/// <summary>
		/// Deducts vouchers and runs the slot's Spend before saving and closing with spent true;
		/// with too few vouchers nothing changes and it returns false.
		/// </summary>
		bool BuyAndClose(Slot slot)
		{
			int vouchers = slot.RequiredVouchers;

			if (The.Progress.Vouchers >= vouchers)
			{
				The.Progress.Vouchers -= vouchers;
				slot.Spend(vouchers);
				The.ApplicationData.Save();
				Close(true);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Runs unlockAction at once unless the city's bundle is neither installed nor downloading
		/// and there is no network; in that case it runs only if the player accepts the
		/// confirmation.
		/// </summary>
		public static void CheckBundleBeforeUnlockingTheCity(City city, Action unlockAction)
		{
			DLCBundle bundle = city.GetBundle();
			if (!bundle.Installed && !bundle.Downloading && !Toolbox.IsNetworkAvailable())
			{
				new Confirmation("[4410]You will need an internet connection to download the city. Are you sure you want to unlock it now?", () => {
					unlockAction();
				});
			}
			else
			{
				unlockAction();
			}
		}

		private void SlotClicked(Slot slot)
		{
			// Clicks are ignored while the tutorial shows or after the dialog has closed.
			if (IsClosed || tutorialsInProgress)
				return;

			CheckBundleBeforeUnlockingTheCity(city, () =>
			{
				Root.Tasks.Add(TrySpendTask(slot));
			});
		}

		IEnumerator<object> TrySpendTask(Slot slot)
		{
			// The dialog may have closed between the click and this task starting, for example
			// while a confirmation was shown.
			if (IsClosed)
				yield break;

			if (!BuyAndClose(slot))
			{
				// Input is locked while the shortage animation plays on both slot widgets and the
				// dialog.
				using (new LockingFrame(The.World, "TrySpendTask"))
				{
					foreach (var root in slot.Roots)
					{
						root.RunAnimation("NotEnoughAni", "NotEnoughAni");
					}
					yield return Root.RunAnimation("NotEnoughAni", "NotEnoughAni");
				}

				if (Toolbox.AllowContextSensitiveIAPs(Toolbox.CSIAPType.Vouchers))
				{
					ShopBuilder.CheckIfReadyAndContinue(() =>
					{
						CompactShopBuilder.ShowVouchersOrDefault(city, slot.RequiredVouchers, (sender, auto) =>
						{
							// The purchase is retried only when the shop reports auto; BuyAndClose
							// checks the balance again.
							if (auto)
							{
								BuyAndClose(slot);
							}
						}, $"voucher_unlock_{slot.RequiredVouchers}");
					});
				}
			}
		}

		IEnumerator<object> ShowTutorialTask()
		{
			// Marked shown at the start, so an interrupted tutorial is not repeated. The flag
			// stays set until both steps are dismissed.
			tutorialsInProgress = true;
			TutorialType.SpendVouchers.SetAsShown();

			TutorialInfo tutorialInfo = new TutorialInfo
			{
				Text = "[4475]Choose here how long you'd like to unlock a city! No worries - when time expires, all progress is saved for your next visit!",
				ForcePlacement = TutorialPlacement.Top,
				CalcCellMask = () =>
				{
					// Highlight centre and size are recomputed every frame from the pack group's
					// world rectangle.
					Vector2 mins, maxs;
					CalcHighlightArea(Root["LimitedTimeAccessPacks"] as Frame, out mins, out maxs);
					return (new List<Vector2> { (mins + maxs) * 0.5f }).ToArray();
				},
				CalcCellSize = () =>
				{
					Vector2 mins, maxs;
					CalcHighlightArea(Root["LimitedTimeAccessPacks"] as Frame, out mins, out maxs);
					return (maxs - mins);
				},
				CloseMode = TutorialCloseMode.TapAnywhere,
				SamAnimation = TravelMatch.Types.Sam.SamAnimation.Talk,
				Accent = TutorialAccent.Cell,
				UpdateHighlightEveryFrame = true
			};

			yield return ShowTutorialScene(tutorialInfo, city: city).Dialog.WaitForDisappear();

			tutorialInfo = new TutorialInfo
			{
				Text = "[4476]If you permanently unlock a city, it will be added to your available travel destinations!",
				ForcePlacement = TutorialPlacement.Top,
				CalcCellMask = () =>
				{
					Vector2 mins, maxs;
					// The second step highlights the permanent pack in whichever orientation is
					// current.
					var frame = Root[The.Application.IsPortraitOrientation ? "Pack3Portrait" : "Pack3Landscape"] as Frame;
					CalcHighlightArea(frame, out mins, out maxs);
					return (new List<Vector2> { (mins + maxs) * 0.5f }).ToArray();
				},
				CalcCellSize = () =>
				{
					Vector2 mins, maxs;
					var frame = Root[The.Application.IsPortraitOrientation ? "Pack3Portrait" : "Pack3Landscape"] as Frame;
					CalcHighlightArea(frame, out mins, out maxs);
					return (maxs - mins);
				},
				CloseMode = TutorialCloseMode.TapAnywhere,
				SamAnimation = TravelMatch.Types.Sam.SamAnimation.Talk,
				Accent = TutorialAccent.Cell,
				UpdateHighlightEveryFrame = true
			};

			yield return ShowTutorialScene(tutorialInfo, city: city).Dialog.WaitForDisappear();

			tutorialsInProgress = false;
		}

		private void CalcHighlightArea(Frame frame, out Vector2 mins, out Vector2 maxs)
		{
			// Maps the frame's local origin and its size corner to world space, giving the corners
			// of its on-screen area.
			var xf = frame.LocalToWorldTransform;
			mins = xf * Vector2.Zero;
			maxs = xf * frame.Size;
		}

		protected override bool HandleAndroidBackButton()
		{
			if (!IsClosed)
			{
				Close();
			}

			// The back press is always consumed; while the tutorial runs, Close ignores it.
			return true;
		}

		public override void Close()
		{
			if (tutorialsInProgress)
				return;

			Close(false);
		}

		/// <summary>
		/// Reports to the caller whether vouchers were spent, then closes; unlike the parameterless
		/// Close it ignores the tutorial flag.
		/// </summary>
		public void Close(bool spent)
		{
			closed.SafeInvoke(spent);
			base.Close();
		}
	}
}
