/*
 * Base for a passport reward button. The constructor puts it in one of three states: claimed, in
 * progress with a bar, or claimable. A click starts a claim or opens a tip. A click claim plays
 * the complete animation, shows the reward dialog, applies and spawns the rewards, then persists
 * the claim and saves. Claim() is an instant variant with no dialog. Subclasses supply the box
 * type, tip contents, persistence step and rewards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.RewardDialogs.New;
using Gondola;

namespace Match.Passport
{
	abstract class RewardBox
	{
		protected abstract Match.RewardDialogs.RewardDialog.BoxType BoxType { get; }

		public Widget Root;

		protected City City;

		protected PassportController Passport;

		/// <summary>
		/// Set only when progress is full and the reward is unclaimed; cleared once a claim
		/// finishes.
		/// </summary>
		public bool CanClaim;

		public bool IsClaiming;

		public bool IsClaimed;

		bool canShowTip;

		/// <summary>
		/// A fraction of 0.6 shows the bar 60% full, and a click then opens the conditions tip.
		/// </summary>
		protected RewardBox(Widget root, City city, PassportController passport, float progressFraction, bool canShowTip, bool hasBeenClaimed = false)
		{
			Root = root;
			City = city;
			Passport = passport;
			this.canShowTip = canShowTip;
			if (hasBeenClaimed) {
				Root.RunAnimation("Completed");
				IsClaimed = true;
			} else if (progressFraction < 1f) {
				Toolbox.SetProgressBar(Root, "Progress", "Full", progressFraction);
				Root.Clicked = ClaimReward;
			} else {
				Root.RunAnimation("Claim");
				CanClaim = true;
				Root.Clicked = ClaimReward;
			}
			((IText)Root["Description"]).OverflowMode = TextOverflowMode.Ellipsis;
		}


		void ClaimReward()
		{
			// Ignores clicks while the passport has its buttons locked.
			if (Passport.ButtonsLocked() == true) {
				return;
			}
			Passport.HideTips();
			if (CanClaim) {
				// Replacing the handler with an empty delegate stops repeated taps from starting a
				// second claim.
				Root.Clicked = delegate {};
				Root.Tasks.Add(ClaimRewardTask());
			} else if (canShowTip) {
				// The tip is cloned from the passport's prototype and pushed onto its root. The
				// close button hides it and disposes it once its animation stops.
				var tipContainer = (Passport.TipRotationPrototype.DeepCloneFast() as Widget);
				Passport.Root.PushNode(tipContainer);
				var tipWidget = tipContainer["Tip"];
				Toolbox.PropagateTextOverflowMode(tipWidget, TextOverflowMode.Ellipsis);
				tipContainer["Tip"]["BtnCloseTip"].Clicked += () =>{
					tipWidget.RunAnimation("Hide");
					tipWidget.AnimationStopped += () => tipWidget.UnlinkAndDispose();
				};
				SetupClaimConditionsTip(tipWidget);

				tipWidget.RunAnimation("Show");
				Toolbox.AdjustOrientation(tipContainer);
			}
		}

		protected virtual void SetupClaimConditionsTip(Widget tip)
		{
		}

		public void RunCompleteAnimation()
		{
			Root.Tasks.Add(RunCompleteAnimationTask());
		}

		IEnumerator<object> RunCompleteAnimationTask()
		{
			Root.RunAnimation("Complete");
			yield return Root;
		}

		public abstract void SetClaimedInProgress();

		public abstract List<ChestBonus> GetRewards ();

		protected CityData CityData { get { return The.Progress.GetCityData(City); } }

		/// <summary>
		/// Example: a gold equivalent of 1000 and a coin share of 0.3 give 300 coins plus a random
		/// pack worth 700; any overpayment from the pack is added to the coins.
		/// </summary>
		protected static List<ChestBonus> GenerateRewards(int voucherReward, int infiniteLivesReward, int rewardGoldEquivalent, float coinPercentage, List<ChestBonusType> rewardTypes, IEnumerable<ChestBonus> defaultRewards)
		{
			// Generate bonuses
			var bonuses = new List<ChestBonus>();

			if (voucherReward > 0) {
				bonuses.Add(new ChestBonus { Amount = voucherReward, Type = ChestBonusType.Vouchers });
			}

			if (infiniteLivesReward > 0) {
				bonuses.Add(new ChestBonus { Amount = infiniteLivesReward, Type = ChestBonusType.InfiniteLives });
			}

			var coinRewardGoldEquivalent = (int)(rewardGoldEquivalent * coinPercentage);
			var coins = new ChestBonus { Type = ChestBonusType.Coins, Amount = coinRewardGoldEquivalent};
			int overpayment;

			bonuses.AddRange(The.Config.GenerateRandomPack(rewardGoldEquivalent - coinRewardGoldEquivalent, rewardTypes, out overpayment, 3));
			coins.Amount += overpayment;
			if (coins.Amount > 0) {
				// Coins go second, after the first bonus, or first when the list is empty.
				bonuses.Insert(Math.Min(bonuses.Count, 1), coins);
			}

			// With one bonus or none, the default rewards are appended so the dialog never shows
			// nearly empty.
			if (bonuses.Count <= 1) {
				bonuses.AddRange(defaultRewards);
			}
			return bonuses;
		}

		IEnumerator<object> AwaitRewardTask()
		{
			var rewards = GetRewards ();
			var dialog = new RandomRewardDialog(rewards, BoxType);
			yield return dialog.WaitForDisappear();
			Toolbox.Apply(rewards);
			DataTracking.FireEventCollectChestBonus(rewards, "passport_reward", City);
			SpawnRewards(rewards);
		}

		IEnumerator<object> ClaimRewardTask()
		{
			// IsClaimed is set first, so ReorderRewardsTask stops moving this box during the
			// claim.
			IsClaimed = true;
			IsClaiming = true;
			try {
				yield return RunCompleteAnimationTask();
				yield return AwaitRewardTask();
				CanClaim = false;
				SetClaimedInProgress();
				The.ApplicationData.Save();
				if (Passport.UpdateVoucherCounter != null) {
					Passport.UpdateVoucherCounter ();
				}
			} finally {
				IsClaiming = false;
				IsClaimed = true;
			}
		}


		void SpawnRewards(List<ChestBonus> rewards)
		{
			var coinsAmount = Mathf.RandomInt(15, 35);
			// One booster flies per reward entry; the total passed on sums only booster and
			// power-up amounts.
			var boostersAmount = rewards.Count;
			var box = new Rectangle();
			box.A = Root.GlobalPosition;
			box.B = Root.Size + box.A;
			Passport.FlyCoinsAction(box, coinsAmount, The.Progress.Gold);
			Passport.FlyBoosterAction(box, boostersAmount, rewards.Where(b => b.IsBooster || b.IsPowerUp).Sum(b => b.Amount), rewards);
		}

		/// <summary>
		/// Synchronous claim: no rewards are generated and no save is made here, so the caller must
		/// handle both.
		/// </summary>
		public void Claim()
		{
			if (!CanClaim)
				return;
			IsClaiming = true;
			try {
				Root.RunAnimation ("Completed");
				CanClaim = false;
				SetClaimedInProgress();
			} finally {
				IsClaiming = false;
				IsClaimed = true;
			}
		}
	}
}
