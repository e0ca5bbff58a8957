/*
 * Base for passport reward boxes: turns a progress fraction and a claimed flag into a State, plays
 * the box animation for each state and runs the claim sequence. Clicking a ReadyToClaim box sets
 * ClaimInProgress and queues a task. That task plays the completion animation, shows the reward
 * dialog and applies the rewards. It then marks the box Claimed, lets the subclass persist the
 * flag and saves application data. Subclasses supply the box type, the reward list, the
 * persistence step and optionally the tip contents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Analytics;
using Match.RewardDialogs.New;
using Match.Passport.Slots;

namespace Match.Passport
{
	public abstract class RewardBox: PassportSlot
	{
		public enum State
		{
			Unidentified,
			Progress,
			ReadyToClaim,
			ClaimInProgress,
			Claimed,
		}


		protected abstract GiftBoxType BoxType { get; }
		public abstract void SetClaimedInProgress();
		public abstract List<ChestBonus> GetRewards();


		public bool CanClaim => progress >= 1;
		public bool IsClaimed => CurrentState == State.Claimed;
		public bool IsClaiming => CurrentState == State.ClaimInProgress;
		/// <summary>
		/// The setter calls ApplyState before storing the value, and only on a real change. The
		/// constructor moves from Unidentified to one of three other states, so ApplyState always
		/// runs once during base construction, before a derived constructor body sets its own
		/// fields.
		/// </summary>
		public State CurrentState
		{
			get => currentState;
			protected set
			{
				if (currentState != value)
				{
					ApplyState(value);
					currentState = value;
				}
			}
		}

		protected CityData CityData => The.Progress.GetCityData(City);

		protected override Button GetButton() => Root as Button;

		protected RewardBox(Widget root, City city, PassportController passport, float progressFraction, bool hasBeenClaimed = false) : base(root, passport)
		{
			progress = progressFraction;
			City = city;
			if (hasBeenClaimed)
			{
				CurrentState = State.Claimed;
			}
			else if (progressFraction < 1)
			{
				CurrentState = State.Progress;
			}
			else
			{
				CurrentState = State.ReadyToClaim;
			}
			// The info button is wired only for boxes still in progress.
			if (CurrentState == State.Progress)
				Root["BtnInfo"].Clicked = ShowTip;
		}

		protected override void OnClicked()
		{
			base.OnClicked();

			if (CurrentState == State.ReadyToClaim)
			{
				ClaimReward();
			}
		}

		protected virtual void ApplyState(State state)
		{
			switch (state)
			{
				case State.Claimed:
					Root.RunAnimation("Completed");
					break;
				case State.ReadyToClaim:
					Root.RunAnimation("Claim");
					break;
				case State.Progress:
					Toolbox.SetProgressBar(Root, "Progress", "Full", progress);
					break;
			}
		}

		/// <summary>
		/// Ignored while passport buttons are locked. The switch to ClaimInProgress happens before
		/// the task starts, so a repeat click no longer finds ReadyToClaim.
		/// </summary>
		private void ClaimReward()
		{
			if (Passport.ButtonsLocked())
				return;

			Passport.HideTips();
			if (CanClaim)
			{
				CurrentState = State.ClaimInProgress;
				Root.Tasks.Add(ClaimRewardTask());
			}
		}

		/// <summary>
		/// Builds a fresh tip from the prototype on each call; closing hides it and disposes it
		/// once the Hide animation stops.
		/// </summary>
		private void ShowTip()
		{
			Widget tipHolder = (Widget)Passport.TipRotationPrototype.DeepCloneFast();
			Passport.Root.PushNode(tipHolder);
			Widget tip = tipHolder["Tip"];
			tip.Layer = 24;
			tip.PropagateTextOverflowMode(TextOverflowMode.Minify);
			tip["BtnCloseTip"].Clicked += () =>
			{
				tip.RunAnimation("Hide");
				tip.AnimationStopped += () =>
				{
					tip.UnlinkAndDispose();
				};
			};
			SetupClaimConditionsTip(tip);
			tip.RunAnimation("Show");
		}

		protected virtual void SetupClaimConditionsTip(Widget tip)
		{
		}

		public void RunCompleteAnimation()
		{
			Root.Tasks.Add(RunCompleteAnimationTask());
		}

		private IEnumerator<object> RunCompleteAnimationTask()
		{
			Root.RunAnimation("Complete");
			yield return Root;
		}

		/// <summary>
		/// Vouchers and infinite lives are added first when positive. The gold equivalent is split:
		/// 1000 at 0.3 gives 300 coins and 700 for GenerateRandomPack, and the equivalent the pack
		/// reports is added to the coins. If the pack is empty, the coins reset and the whole 1000
		/// goes to a second pack. Math.Min(Count, 0) is 0, so coins are inserted first. Defaults
		/// apply only when nothing else was produced, and bingo balls come last.
		/// </summary>
		protected static List<ChestBonus> GenerateRewards(int voucherReward, int infiniteLivesReward,
			int rewardGoldEquivalent, float coinPercentage,
			List<ChestBonusType> rewardTypes, IEnumerable<ChestBonus> defaultRewards, int bingoBallsCount = 0)
		{
			var resultRewards = new List<ChestBonus>();
			if (voucherReward > 0)
			{
				resultRewards.Add(new ChestBonus {Amount = voucherReward, Type = ChestBonusType.Vouchers});
			}
			if (infiniteLivesReward > 0)
			{
				resultRewards.Add(new ChestBonus {Amount = infiniteLivesReward, Type = ChestBonusType.InfiniteLives});
			}

			var coinReward = (int)(rewardGoldEquivalent * coinPercentage);
			int equivalentReward = rewardGoldEquivalent - coinReward;

			var cash = new ChestBonus {Type = ChestBonusType.Coins, Amount = coinReward};
			var itemRewards = The.Config.GenerateRandomPack(equivalentReward, rewardTypes, out int equivalentReceived);

			if (!itemRewards.Any())
			{
				cash.Amount = 0;
				itemRewards = The.Config.GenerateRandomPack(rewardGoldEquivalent, rewardTypes, out equivalentReceived);
			}

			resultRewards.AddRange(itemRewards);
			cash.Amount += equivalentReceived;
			if (cash.Amount > 0)
			{
				resultRewards.Insert(Math.Min(resultRewards.Count, 0), cash);
			}

			if (resultRewards.Count == 0)
			{
				resultRewards.AddRange(defaultRewards);
			}

			if (bingoBallsCount > 0)
			{
				resultRewards.Add(new ChestBonus {Type = ChestBonusType.BingoBall, Amount = bingoBallsCount});
			}
			
			return resultRewards.WithBingoBalls();
		}

		protected static IEnumerable<ChestBonus> GetDefaultRewards(int tier)
		{
			return The.Config.CityTierCompleteDefaultRewards[tier].GenerateBonuses(false, false);
		}

		/// <summary>
		/// Rewards are applied and tracked only after the dialog has disappeared.
		/// </summary>
		private IEnumerator<object> AwaitRewardTask()
		{
			List<ChestBonus> rewards = GetRewards();
			var dialog = new PassportRewardDialog(rewards, BoxType);
			yield return dialog.WaitForDisappear();
			Toolbox.Apply(rewards, null);
			DataTracking.FireEventCollectChestBonus(rewards, "passport_reward", City);
		}

		private IEnumerator<object> ClaimRewardTask()
		{
			yield return RunCompleteAnimationTask();
			yield return AwaitRewardTask();
			CurrentState = State.Claimed;
			SetClaimedInProgress();
			The.ApplicationData.Save();
			Passport?.UpdateVoucherCounter?.Invoke();
		}

		/// <summary>
		/// Marks the box claimed at once, with no animation, dialog, reward application or save;
		/// does nothing while progress is below 1.
		/// </summary>
		public void Claim()
		{
			if (!CanClaim)
			{
				return;
			}
			CurrentState = State.Claimed;
			SetClaimedInProgress();
		}

		private State currentState;
		protected readonly float progress;
		protected readonly City City;
	}
}
