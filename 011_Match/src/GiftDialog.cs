/*
 * Dialog in which Sam presents a gift of a power-up, a booster or a named reward, with an amount.
 * Every exit goes through Close, which invokes onClaim before closing, so the close button, the
 * claim button and the back key all claim the gift. The power-up and booster constructors share
 * one setup that shows the Booster template with the item's animation.
 */
using System;
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Sam;

namespace Match
{
	public class GiftDialog : Dialog
	{
		private Action onClaim;

		/// <summary>
		/// Runs a claim coroutine to completion, then closes.
		/// </summary>
		private IEnumerator<object> ClaimAndClose(IEnumerator<object> claimTask)
		{
			yield return claimTask;
			Close();
		}

		public GiftDialog(City city, PowerUpType powerUp, int amount, Action onClaim) : base("Shell/HaveAGift", "Show", Layer.Dialog)
		{
			// Power-up and booster gifts use the city's Sam skin; the named-gift constructor takes
			// its skin from the caller.
			Root.Find<SamWidget>("Sam").Skin = city.GetSamSkin();
			this.onClaim = onClaim;
			BoosterOrPowerUpGiftSetup(powerUp.ToString(), GetGiftMessageForPowerUp(powerUp), amount);
		}

		public GiftDialog(City city, string gift, string msg, int amount, Action onClaim, SamSkin skin) : base("Shell/HaveAGift", "Show", Layer.Dialog)
		{
			var sam = Root.Find<SamWidget>("Sam");
			sam.Skin = skin;
			sam.Animation = SamAnimation.Hug;
			this.onClaim = onClaim;
			Root["Bubble/Text"].Text = msg;
			(Root["Bubble/Text"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			var gift1 = Root["SamGroup/Gift"];
			gift1.RunAnimation("Show");
			var template = gift1["RewardTemplate"];
			// The gift id names the template animation directly. The booster path instead runs
			// Booster and then plays the id on BoosterType.
			template.RunAnimation(gift);
			template["CounterGroup/Counter"].Text = amount.Localize();
			Root["CloseBtn"].Clicked = Close;
			Root["BtnClaim"].Clicked = Close;
		}

		/// <summary>One chest bonus, shown by its type's template, from the current city's Sam.</summary>
		public GiftDialog(ChestBonus reward, string msg, Action onClaim)
			: this(The.Progress.GetCurrentCity(), reward.Type.ToString(), msg, reward.Amount, onClaim, The.Progress.GetCurrentCity().GetSamSkin())
		{
		}

		public GiftDialog(City city, BoosterType booster, int amount, Action onClaim) : base("Shell/HaveAGift", "Show", Layer.Dialog)
		{
			Root.Find<SamWidget>("Sam").Skin = city.GetSamSkin();
			this.onClaim = onClaim;
			BoosterOrPowerUpGiftSetup(booster.ToString(), GetGiftMessageForBooster(booster), amount);
		}

		private void BoosterOrPowerUpGiftSetup(string id, string msg, int amount)
		{
			Root["Bubble/Text"].Text = msg;
			(Root["Bubble/Text"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			Root.Find<SamWidget>("Sam").Animation = SamAnimation.Hug;
			var gift = Root["SamGroup/Gift"];
			gift.RunAnimation("Show");
			var template = gift["RewardTemplate"];
			template.RunAnimation("Booster");
			template["BoosterType"].RunAnimation(id);
			template["CounterGroup/Counter"].Text = amount.Localize();
			Root["CloseBtn"].Clicked = Close;
			Root["BtnClaim"].Clicked = Close;
		}

		public override void Close()
		{
			onClaim.SafeInvoke();
			base.Close();
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			// After closing, the base handler decides whether the back press counts as handled.
			return base.HandleAndroidBackButton();
		}

		private string GetGiftMessageForPowerUp(PowerUpType powerUp)
		{
			string locaKey;
			// The table is rebuilt on every call.
			var giftMessages = new Dictionary<PowerUpType, string>() {
				{PowerUpType.Stripes, "[11877]"},
				{PowerUpType.FrozenTime, "[11878]"},
				{PowerUpType.SonicWave, "[11879]"},
				{PowerUpType.ColorBomb, "[11880]"},
				{PowerUpType.Shovel, "[11881]"},
				{PowerUpType.Shuffle, "[11882]"},
				{PowerUpType.Earthquake, "[11883]"},
				{PowerUpType.Wind, "[11884]"},
				{PowerUpType.Waterfall, "[11885]"},
				{PowerUpType.ExtraTime, "[11886]"},
				{PowerUpType.BombFreeze, "[11887]"},
				{PowerUpType.Cloud, "[11888]"},
				{PowerUpType.Oasis, "[11889]"},
				{PowerUpType.Sunshine, "[11890]"}
			};
			// Power-ups without an entry get an empty message. The values hold only the bracketed
			// key, unlike the booster messages, which carry text after it.
			if (!giftMessages.TryGetValue(powerUp, out locaKey)) {
				return "";
			}

			return locaKey;
		}

		private string GetGiftMessageForBooster(BoosterType booster)
		{
			switch (booster) {
				case BoosterType.Energy:
					return "[11892]Energy booster gift message";
				case BoosterType.Lightning:
					return "[11893]Lightning booster gift message";
				case BoosterType.Kites:
					return "[11894]Kites booster gift message";
				case BoosterType.PlasmaBall:
					return "[11895]Plasma ball booster gift message";
			}

			// Booster types other than the four listed throw, so no gift dialog can be built for
			// them.
			throw new NotImplementedException();
		}
	}
}
