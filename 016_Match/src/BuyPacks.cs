/*
 * Three dialogs on the Dialog base. BuyPacks shows up to three packs of one booster or power-up.
 * It spends gold directly when the player has enough, and otherwise sends the player to a shop
 * flow that can buy the chosen pack automatically once coins arrive. Confirmation only handles the
 * back button and its scene path. Credits scrolls its text on its own or by dragging, and wraps it
 * around so it loops forever.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match
{
	public class BuyPacks : Dialog
	{
		readonly BoosterOrPowerUpItemInfo info;
		readonly System.Action shopHandler;
		readonly OnPurchaseHandler onPurchase;
		readonly Action<Dialog, string> tryButtonClicked;
		readonly City city;
		readonly ScoreUpdater goldCounter;
		readonly int numPacks;
		/// <summary>
		/// Receives the quantity and gold price of the pack that was bought.
		/// </summary>
		public delegate void OnPurchaseHandler(int quantity, int price);

		public BuyPacks(City city, BoosterOrPowerUpItemInfo info, OnPurchaseHandler onPurchase, System.Action shopHandler = null, Action<Dialog, string> tryButtonClicked = null, System.Action goldChanged = null, bool allowMinimalCoinPack = true)
		    : base("Shell/BuyPacksNEWPlus", "Show", Layer.Dialog, true, City.Sydney, false)
		{
			this.city = city;
			this.onPurchase = onPurchase;
			this.info = info;
			this.tryButtonClicked = tryButtonClicked;
			this.shopHandler = shopHandler;

			var boostername = info.Type;
			var quantity = info.Quantities;
			var price = info.Prices;
			var popularPack = info.PopularPack;

			goldCounter = new ScoreUpdater(Root["OurCoins"], 0);
			(Root["RewardDescription/Text"] as IText).OverflowMode = TextOverflowMode.Minify;
			Root["RewardDescription"].RunAnimation(boostername);
			Root["TitleGroup"].RunAnimation(boostername);
			// Takes the index of the pack to buy automatically after the shop. A negative index
			// passes a price of 0 to the compact shop. The callback refreshes the coin counter.
			// When auto is set and gold now covers the pack, it deducts the price, reports the
			// purchase and closes this dialog.
			Action<int> OpenShop = autoBuyPackId =>
			{
				Shop.Prepare(() =>
				{
					ShopCompact.ShowOrDefault(city, autoBuyPackId >= 0 ? price[autoBuyPackId] : 0, (sender, auto) =>
					{
						goldCounter.Set(The.Progress.Gold);
						// The comparison is against price[0], the first pack's price.
						Root["CoinsGroup"].RunAnimation(price.Length > 0 && The.Progress.Gold < price[0] ? "NotEnough" : "Enough");
						if (auto && The.Progress.Gold >= price[autoBuyPackId])
						{
							The.Progress.Gold -= price[autoBuyPackId];
							goldChanged.SafeInvoke();
							if (onPurchase != null)
							{
								onPurchase(quantity[autoBuyPackId], price[autoBuyPackId]);
							}
						}
						goldChanged.SafeInvoke();
						if (auto)
						{
							Close();
						}
					}, true, allowMinimalCoinPack);
				});
			};

			// Clamping to the shorter array keeps every index valid in both quantity and price.
			numPacks = Math.Min(quantity.Length, price.Length);

			// The layout has three fixed pack slots, and slots beyond numPacks are hidden.
			for (var i = 0; i < 3; i++)
			{
				var packRoot = Root["Pack" + (i + 1)];
				if (i < numPacks)
				{
					// A for loop shares i across iterations, so each closure needs its own copy to
					// keep its pack index.
					var packId = i;
					(packRoot["Discount"] as IText).OverflowMode = TextOverflowMode.Minify;
					(packRoot["BtnBonus"] as Button).Enabled = false;
					packRoot["PlusGroup"].Visible = false;
					packRoot.Visible = true;
					packRoot["CounterGroup"]["Counter"].Text = quantity[packId].ToString();
					// The price text is rebuilt every update so it follows orientation changes;
					// portrait puts the amount on a new line.
					packRoot.Updated += delta =>
					{
						packRoot["Price"].Text = The.Application.IsPortraitOrientation
								? string.Format("<coins> </coins>\n{0}", price[packId].Localize())
								: string.Format("<coins> </coins>{0}", price[packId].Localize());
					};
					// popularPack is 1-based, while packId is 0-based.
					packRoot["MostPopularGroup"].Visible = popularPack - 1 == packId;
					packRoot["IcoGroup"].RunAnimation(boostername);

					int discount = 0;
					if (i > 0)
					{
						// Gives the saving in unit price against the first pack, using integer
						// division in this order. Example: quantities {1,3} and prices {100,250}
						// give 25000/100/3 = 83, so the discount is 17%. The first pack always
						// gets 0.
						discount = 100 - (quantity[0] * price[i] * 100) / price[0] / quantity[i];
					}
					packRoot["Discount"].Visible = discount > 0;
					packRoot["Discount"].Text = "[445]Save:\n{0} %".Localize(discount);

					// When gold is short and the shop can't be prepared, it warns only if the
					// network is down, then plays NotEnough. Otherwise it either closes and hands
					// off to shopHandler, when coin context IAPs are disallowed, or opens the
					// compact shop to auto-buy this pack.
					packRoot["BtnBuy"].Clicked = () =>
					{
						if (The.Progress.Gold < price[packId])
						{
							if (!Shop.Prepare())
							{
								if (!Toolbox.IsNetworkAvailable())
								{
									new NoInternetConnectionDialog(city == City.LasVegas);
								}
								Root["CoinsGroup"].RunAnimation("NotEnough");
								return;
							}

							if (this.shopHandler != null && !Toolbox.AllowContextSensitiveIAPs(Toolbox.CSIAPType.Coins))
							{
								Close();
								this.shopHandler();
								return;
							}
							else
							{
								OpenShop(packId);
							}
							return;
						}
						else
						{
							The.Progress.Gold -= price[packId];
							goldChanged.SafeInvoke();
							if (onPurchase != null)
							{
								onPurchase(quantity[packId], price[packId]);
							}
							Close();
							return;
						}
					};
				}
				else
				{
					packRoot.Visible = false;
				}
			}
			goldCounter.Set(The.Progress.Gold);

			Root["BtnCancel"].Clicked = Close;

			Root["BtnTry"].Clicked = () =>
			{
				if (tryButtonClicked != null)
				{
					tryButtonClicked(this, boostername);
				}
			};

			PowerUpType powerUpType;
			// The try UI needs three things: bonus levels enabled, a booster name that parses as a
			// PowerUpType, and an existing level for that type. If any is missing, the reward
			// description is shown instead.
			if (!Toolbox.ShowBonusLevelsInStore || !Toolbox.TryParseEnum(boostername, out powerUpType) || PowerUpLevels.GetLevelFor(powerUpType) == null)
			{
				Root["TitleTry"].Visible = false;
				Root["BtnTry"].Visible = false;
				Root["TryRibbonGreen"].Visible = false;
				Root["RewardDescription"].Visible = true;
			}

			Root.Tasks.Add(CheatMenuTask());

			// Called once here so the pack layout matches the orientation at open.
			OnOrientationChanged();
		}

		protected override void OnOrientationChanged()
		{
			base.OnOrientationChanged();
			if (numPacks > 0)
			{
				// Picks an animation such as "2Portrait" from the pack count and orientation.
				Root["PackGroup"].RunAnimation(string.Format("{0}{1}", Math.Min(numPacks, 3), The.Application.IsPortraitOrientation ? "Portrait" : "Landscape"));
			}
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			return true;
		}

		public override GoldBar GetGoldBar()
		{
			var coinsGroup = Root["CoinsGroup/Coins"];
			// The counter is updated without changing the stored amount. Collected runs only when
			// the coin icon is idle, so a new delivery doesn't restart a playing animation.
			return new GoldBar
			{
				Icon = coinsGroup,
				AmountUpdater = amount => goldCounter.Set(amount, updateOurs: false),
				ItemDeliveryHandler = () =>
				{
					if (coinsGroup.IsStopped)
					{
						coinsGroup.RunAnimation("Collected");
					}
				},
			};
		}

		/// <summary>
		/// Polls the hotspot once per frame for the dialog's lifetime.
		/// </summary>
		IEnumerator<object> CheatMenuTask()
		{
			while (true)
			{
				if (WasCheatsHotSpotClicked())
					ShowCheatsMenu();
				yield return null;
			}
		}

		private void ShowCheatsMenu()
		{
			var menu = new RainbowDash.Menu(The.World);
			// Passes this dialog's own constructor arguments so the cheat entries can reopen it.
			BoosterOrPowerUpItemInfo.AddCheatsForShowPurchaseDialog(menu.Section("Reopen with"), city, onPurchase, shopHandler, tryButtonClicked, this, info);
			Toolbox.AddDebugInfoMenu(menu);
			menu.Show();
		}
	}

	public class Confirmation : Dialog
	{
		bool canCancel = false;
		System.Action onCancel = null;

		protected override bool NeedToAdjustForNotch(bool portrait)
		{
			return false;
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			if (canCancel)
			{
				onCancel.SafeInvoke();
			}
			return true;
		}

		/// <summary>
		/// Every city, null included, falls to the same scene path.
		/// </summary>
		private static string GetScenePath(City? city)
		{
			switch (city)
			{
				default:
				case Match.City.LasVegas:
					return "Shell/Confirmation";
			}
		}
	}

	public class Credits : Dialog
	{
		readonly Action onClose;
		readonly Widget scrollGroup;
		/// <summary>
		/// Last pointer position while dragging; null when not dragging.
		/// </summary>
		Vector2? draggingStartMousePos;
		City city;

		public Credits(System.Action onClose = null, City city = City.Sydney) :
		    base("Shell/Credits", "Show", Layer.Dialog, true, city, false)
		{
			this.onClose = onClose;
			if (AssetsBundle.CurrentLanguage == "JP")
			{
				foreach (var ts in Root.DescendantsOf<TextStyle>())
				{
					// Subtract a few pixels/points in order to make all text fit.
					ts.Size *= 0.9f;
					ts.SpaceAfter += 1f;
				}
			}
			scrollGroup = Root["CreditsScrollGroup"];
			// Adds 500 to the measured text height as margin.
			scrollGroup.Height = (Root["CreditsAll"] as RichText).MeasureText().Height + 500;
			Root["BtnOk"].Clicked = OkButton_Clicked;
			Root.Updating += Update;
		}

		/// <summary>
		/// While the pointer is held, the group moves by the pointer's change since the last frame.
		/// Otherwise it drifts up at 200 units per second.
		/// </summary>
		void Update(float delta)
		{
			if (Input.WasMouseReleased())
			{
				draggingStartMousePos = null;
			}
			else if (Input.WasMousePressed())
			{
				draggingStartMousePos = Input.MousePosition;
			}
			if (draggingStartMousePos != null)
			{
				var mousePos = Input.MousePosition;
				scrollGroup.Y += mousePos.Y - draggingStartMousePos.Value.Y;
				draggingStartMousePos = mousePos;
			}
			else
			{
				scrollGroup.Y -= delta * 200;
			}
			var parent = scrollGroup.Parent.AsWidget;
			// Wraps the group around so it loops. Example: with parent height 1000 and group
			// height 3000, Y = -3001 becomes -3001 + 4000 = 999.
			if (scrollGroup.Y > parent.Height)
			{
				scrollGroup.Y -= parent.Height + scrollGroup.Height;
			}
			if (scrollGroup.Y < -scrollGroup.Height)
			{
				scrollGroup.Y += parent.Height + scrollGroup.Height;
			}
			scrollGroup.X = parent.Width / 2;
		}

		void OkButton_Clicked()
		{
			// Closes first, then runs the optional callback.
			Close();
			onClose.SafeInvoke();
		}

		protected override bool HandleAndroidBackButton()
		{
			OkButton_Clicked();
			return true;
		}
	}
}
