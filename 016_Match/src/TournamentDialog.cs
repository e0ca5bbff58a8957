/*
 * Shows the tournament dialog: a vertical score meter whose caret (the avatar group) sits between
 * two medal widgets, the reward slots for tiers 1 to 5, and each medal's got or locked state. The
 * constructor decides between the claim button and the timer, then fills rewards, medals and the
 * meter in that order. When a new tier and pending score are passed, the caret starts at the
 * previous score. Once the dialog's own animation stops, UnlockTier rolls it up to the current
 * score, plays that medal's "Get" and re-fills the tier's rewards with "Unlock". Update refreshes
 * the timer text every frame and turns on claiming when the range ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Localization;
using Match.RewardDialogs;
using Match.ScreensAndDialogs.SceneElements;

namespace Match
{
	public class TournamentDialog : Dialog
	{
		/// <summary>
		/// Caret animations share this tag, so starting one stops the previous one and only one
		/// runs at a time.
		/// </summary>
		private const string AnimateCaretTaskTag = "caret_anim";

		private Roller scoreMeter;
		/// <summary>
		/// The new modifier hides the base class member of the same name.
		/// </summary>
		private new TournamentDialogOrigin origin;

		private Button claimButton;

		/// <summary>
		/// Maps a tier index to the prefix of its widget name, e.g. 3 gives "SilverGroup". Index 0
		/// is looked up when the tier clamps to 0.
		/// </summary>
		private Dictionary<int, string> medals = new Dictionary<int, string>() {
			{ 0, "Null" },
			{ 1, "Starter" },
			{ 2, "Bronze" },
			{ 3, "Silver" },
			{ 4, "Gold" },
			{ 5, "Platinum" },
		};

		private IText description;

		/// <summary>
		/// Claiming and the timer are exclusive: showing the claim button hides TimerGroup. The
		/// getter reads Enabled only.
		/// </summary>
		private bool AllowClaim {
			get {
				return claimButton.Enabled;
			}
			set {
				claimButton.Enabled = value;
				claimButton.Visible = value;
				Root["TimerGroup"].Visible = !value;
			}
		}

		/// <summary>
		/// Set once in the constructor; while true, Update leaves the congratulation text in place.
		/// </summary>
		private bool AllRewardsUnlocked;

		/// <summary>
		/// newTier -1 means no unlock animation. pendingScore is the score gained since the last
		/// view and is subtracted from MyScore to get the caret's start.
		/// </summary>
		public TournamentDialog(City city, TournamentDialogOrigin origin, int newTier = -1, long pendingScore = 0, Action claimClicked = null) : base("Shell/TournamentDialog", "Show", Layer.Dialog, true, city, false)
		{
			this.origin = origin;

			description = Root["TimerGroup/ClaimDescription"] as IText;

			claimButton = Root.TryFind<Button>("BtnClaim");
			claimButton.Clicked = () => claimClicked.SafeInvoke();

			scoreMeter = new Roller(Root["ScoremeterGroup"]["AvatarGroup"]["CurrentScore"], 0, k => k.Localize(), false);
			CityUnlockRange range = Tournament.Instance.GetCityUnlockRange();
			DateTime time = TimeServer.GetTime(false);
			// Claiming becomes possible once the range's end is at or before server time.
			AllowClaim = range.End <= time;
			RefreshRewards(newTier);
			RefreshMedals(newTier);
			RefreshScoremeter(newTier, pendingScore);

			var currentScore = Tournament.Instance.MyScore;
			// The upper bound here is Length, not Length - 1, so only a score at the top tier
			// makes the comparison below true.
			var currentRewardTier = Mathf.Clamp(Tournament.Instance.GetRewardTier(currentScore), 0, The.Config.TournamentThresholds.Length);

			AllRewardsUnlocked = (currentRewardTier == The.Config.TournamentThresholds.Length);

			if (AllRewardsUnlocked)
			{
				description.Text = "[]Congratulations! You will receive your reward after event ends".Localize();
			}

			Root.Updated += Update;

			// ReSharper disable once PossibleNullReferenceException
			Root["BtnCancel"].Clicked = () => Close();
		}

		private void Update(float delta)
		{
			CityUnlockRange range = Tournament.Instance.GetCityUnlockRange();
			DateTime time = TimeServer.GetTime(false);
			TimeSpan timeSpan = range.TimeRemaining(time);

			if (!AllRewardsUnlocked)
			{
				description.Text = "[15897]Play the levels to improve your event reward before time runs out!<Timer>{0}</Timer>".Localize(Toolbox.GetFormattedTime(timeSpan));
			}

			// Flips claiming on only once, the first frame after the range has ended.
			if (!AllowClaim && range.End <= time)
			{
				AllowClaim = true;
			}
		}

		/// <summary>
		/// Unlike AllowClaim, this changes Enabled only, not visibility or the timer.
		/// </summary>
		private void SetAllowClaim(bool value)
		{
			claimButton.Enabled = value;
		}

		protected override void OnOrientationChanged()
		{
			base.OnOrientationChanged();
			// Runs with default arguments, so a rotation restarts the caret at the current score
			// and never replays the unlock animation.
			RefreshScoremeter();
		}

		private void RefreshScoremeter(int newTier = -1, long pendingScore = 0)
		{
			var scoremeter = Root["ScoremeterGroup"];
			var caret = scoremeter["AvatarGroup"];
			var score = Tournament.Instance.MyScore;
			// Clamping to Length - 1 keeps nextRewardTier a valid threshold index. E.g. with 5
			// thresholds [100, 300, 600, 1000, 2000], if GetRewardTier returns 2, prev is 300 and
			// next is 600. A score of 350 then gives a fraction of 50/300 ≈ 0.17.
			var currentRewardTier = Mathf.Clamp(Tournament.Instance.GetRewardTier(score), 0, The.Config.TournamentThresholds.Length - 1);
			var nextRewardTier = Mathf.Clamp(currentRewardTier + 1, 0, The.Config.TournamentThresholds.Length);

			var prevThreshold = (currentRewardTier - 1) < 0 ? 0 : The.Config.TournamentThresholds[currentRewardTier - 1];
			var nextThreshold = The.Config.TournamentThresholds[nextRewardTier - 1];

			var relativeCaretPosition = Mathf.Clamp(Mathf.InverseLerp(score, prevThreshold, nextThreshold), 0f, 1f);
			// Below the first threshold, the caret is parked at a fixed 0.75 between the tier-0
			// and Starter widgets.
			if (currentRewardTier == 0)
			{
				relativeCaretPosition = 0.75f;
			}

			var currentMedal = Root[medals[currentRewardTier] + "Group"];
			var nextMedal = Root[medals[nextRewardTier] + "Group"];

			var to = currentMedal.CalcPositionInSpaceOf(scoremeter).Y;
			var toNext = nextMedal.CalcPositionInSpaceOf(scoremeter).Y;

			var height = to;
			var posY = Mathf.Lerp(relativeCaretPosition, height, toNext);

			var userAvatar = new AvatarElement(caret["Avatar"], The.Progress);
			userAvatar.SetCurrentUserAvatar();

			if (newTier > -1 && pendingScore > 0) {
				var prevScore = Tournament.Instance.MyScore - pendingScore;

				scoreMeter.Set((int)prevScore, 0f);
				// A 0.01 s duration places the caret almost at once. The task then keeps tracking
				// the medal positions.
				AnimateCaret((int)prevScore, (int)prevScore, 0.01f);

				// The roll-up to the new score waits until the dialog's running animation stops.
				Root.AnimationStopped += () => {
					Root.Tasks.Add(UnlockTier(caret, newTier, prevScore, score));
				};

			} else {
				AnimateCaret((int)score, (int)score, 0.01f);

				// A zero score hides the score label and its bar instead of showing 0.
				if (score == 0) {
					caret["CurrentScore"].Visible = false;
					caret["HUDBarSmall"].Visible = false;
				} else {
					caret["CurrentScore"].Text = ((int)score).Localize();
				}
			}
		}

		/// <summary>
		/// Uses the same tier math as RefreshScoremeter, but measures against each medal's
		/// GoalGroup child. The fraction and the two widgets go to the caret task.
		/// </summary>
		private float GetRelativeCaretPosition(long score, out Tuple<Widget, Widget> medalWidgets)
		{
			var currentRewardTier = Mathf.Clamp(Tournament.Instance.GetRewardTier(score), 0, The.Config.TournamentThresholds.Length - 1);
			var nextRewardTier = Mathf.Clamp(currentRewardTier + 1, 0, The.Config.TournamentThresholds.Length);

			var prevThreshold = (currentRewardTier - 1) < 0 ? 0 : The.Config.TournamentThresholds[currentRewardTier - 1];
			var nextThreshold = The.Config.TournamentThresholds[nextRewardTier - 1];
			var relativeCaretPosition = Mathf.Clamp(Mathf.InverseLerp(score, prevThreshold, nextThreshold), 0f, 1f);

			if (currentRewardTier == 0) {
				relativeCaretPosition = 0.75f;
			}

			var currentMedal = Root[medals[currentRewardTier] + "Group/GoalGroup"];
			var nextMedal = Root[medals[nextRewardTier] + "Group/GoalGroup"];

			medalWidgets = new Tuple<Widget, Widget>(currentMedal, nextMedal);

			return relativeCaretPosition;
		}

		private void AnimateCaret(int fromScore, int toScore, float duration, Action<float> scoreReached=null)
		{
			Root.Tasks.StopByTag(AnimateCaretTaskTag);
			Root.Tasks.Add(AnimateCaretTask(fromScore, toScore, duration, scoreReached), AnimateCaretTaskTag);
		}

		/// <summary>
		/// The first loop moves the caret from the start fraction to the end fraction with
		/// smootherstep easing, while the score moves linearly. Medal positions are re-read each
		/// frame, so layout changes are followed. The second loop then pins the caret to its target
		/// until the task is stopped by tag.
		/// </summary>
		private IEnumerator<object> AnimateCaretTask(int fromScore, int toScore, float duration, Action<float> scoreReached)
		{
			var scoremeter = Root["ScoremeterGroup"];
			var caret = scoremeter["AvatarGroup"];

			Tuple<Widget, Widget> fromMedals;
			var from = GetRelativeCaretPosition(fromScore, out fromMedals);

			Tuple<Widget, Widget> toMedals;
			var to = GetRelativeCaretPosition(toScore, out toMedals);

			float progress = 0f;

			while (progress < 1)
			{
				// E.g. duration 1 at a delta of 0.016 takes about 63 frames. A duration of 0.01
				// finishes on the first frame.
				progress = Mathf.Clamp(progress + Task.Current.Delta / duration, 0f, 1f);
				var fromCP = Mathf.Lerp(
					from,
					fromMedals.Item1.CalcPositionInSpaceOf(scoremeter).Y,
					fromMedals.Item2.CalcPositionInSpaceOf(scoremeter).Y
				);

				var toCP = Mathf.Lerp(
					to,
					toMedals.Item1.CalcPositionInSpaceOf(scoremeter).Y,
					toMedals.Item2.CalcPositionInSpaceOf(scoremeter).Y
				);

				var cp = Mathf.Lerp(Mathf.Smootherstep(progress), fromCP, toCP);
				var score = Mathf.Lerp(progress, fromScore, toScore);

				caret.Position = new Vector2(caret.Position.X, cp);

				scoreReached.SafeInvoke(score);

				yield return null;
			}

			while (true)
			{
				var cp = Mathf.Lerp(
					to,
					toMedals.Item1.CalcPositionInSpaceOf(scoremeter).Y,
					toMedals.Item2.CalcPositionInSpaceOf(scoremeter).Y
				);

				caret.Position = new Vector2(caret.Position.X, cp);

				yield return null;
			}
		}

		private IEnumerator<object> UnlockTier(Widget caret, int newTier, long prevScore, long newScore)
		{
			yield return 0.2f;

			scoreMeter.Set((int)prevScore, 0f);

			// newTier must be at least 1; its threshold sits at index newTier - 1.
			var tierScore = The.Config.TournamentThresholds[newTier - 1];
			var animated = false;
			var duration = 1f;

			scoreMeter.Set((int)newScore, duration);
			AnimateCaret(
				(int)prevScore,
				(int)newScore,
				duration,
				score => {
					// Fires once, the first frame the animated score passes the tier threshold.
					// After the medal's "Get" and a 0.2 s delay, the tier's rewards are rebuilt
					// with currentTier equal to tier, which clears the locked nodes and plays
					// "Unlock".
					if (!animated && tierScore < score) {
						animated = true;

						var medal = Root[string.Format("{0}Group", medals[newTier])];
						medal["GoalGroup"].RunAnimation("Get");

						Root.Tasks.Add(Toolbox.RunWithDelayTask(0.2f, () => {
							
							var rewards = Tournament.Instance.GetRewardsConfig(newTier);
							var rewardTemplate = Root["RewardTemplateGroup"];

							UnlockTierRewards(rewards, medal, rewardTemplate, newTier, newTier, newTier);
						}));
					}
				}
			);
		}

		private void RefreshRewards(int newTier = -1)
		{
			var score = Tournament.Instance.MyScore;
			var currentTier = Mathf.Clamp(Tournament.Instance.GetRewardTier(score), 0, The.Config.TournamentThresholds.Length - 1 + 2);

			var rewardTemplate = Root["RewardTemplateGroup"];
			rewardTemplate.Visible = true;

			// Always walks tiers 1 to 5, the non-zero keys of medals; tiers without rewards are
			// skipped.
			for (var i = 0; i < 5; i++)
			{
				int tier = i + 1;
				var medal = Root[medals[tier] + "Group"];
				var rewards = Tournament.Instance.GetRewardsConfig(tier);
				if (rewards == null || rewards.Count == 0) {
					continue;
				}

				// The decrement persists for later tiers. E.g. with currentTier 3 and newTier 3,
				// tiers 1 and 2 show unlocked and tier 3 shows locked until UnlockTier rebuilds
				// it.
				if (tier == newTier) {
					currentTier--;
				}

				UnlockTierRewards(rewards, medal, rewardTemplate, currentTier, tier, newTier);
			}
		}

		private void UnlockTierRewards(List<ChestBonusConfig> rewards, Widget medal, Widget template, int currentTier, int tier, int newTier)
		{
			for (var i = 0; i < rewards.Count; i++)
			{
				var config = rewards[i];
				var rewardSlot = medal[string.Format("Reward{0:00}", i+1)];

				var rewardNode = template.DeepCloneFast<Widget>();

				// Old nodes are removed only for the current tier. This is how the rebuild from
				// UnlockTier replaces the locked copies added earlier.
				if (tier == currentTier)
				{
					foreach (var oldNode in rewardSlot.Nodes.ToList())
					{
						oldNode.UnlinkAndDispose();
					}
				}

				rewardSlot.AddNode(rewardNode);
				rewardNode.CenterOnParent();

				var bonus = config.TryGenerateBonus();

				RewardDialog.SetupRewardTemplate(rewardNode["RewardTemplate"], bonus);

				rewardNode.Clicked += () => {};
				// Tiers up to currentTier count as unlocked, and clicking them opens a description
				// of the bonus.
				if (tier <= currentTier)
				{
					rewardNode.Clicked = () => { new SimpleBoosterDescription(bonus.Type.ToString(), bonus.Amount); };
					if (newTier == tier)
					{
						// The last slot animates first. E.g. with 3 rewards the delays are 0.6,
						// 0.4 and 0.2 s for i = 0, 1, 2.
						float itemAnimationDelay = 0.2f + (rewards.Count - i - 1) / 5f;

						Root.Tasks.Add(Toolbox.RunWithDelayTask(itemAnimationDelay, () => {
							rewardNode.RunAnimation("Unlock");
						}));
					}
					else
					{
						rewardNode.RunAnimation("Unlocked");
					}
				}
				else
				{
					rewardNode.RunAnimation("Locked");
				}
			}

			// The layout animation is picked by reward count, e.g. "Reward3".
			medal["RewardsGroup"].RunAnimation(string.Format("Reward{0}", rewards.Count));
		}

		/// <summary>
		/// Uses GetCurrentRewardTier rather than GetRewardTier on MyScore.
		/// </summary>
		private void RefreshMedals(int newTier = -1)
		{
			var currentRewardTier = Tournament.Instance.GetCurrentRewardTier();

			// Starter is shown as got unless it is the newly reached tier, whose "Get" plays in
			// UnlockTier.
			if (currentRewardTier > 0 && newTier != 1)
			{
				Root["StarterGroup/GoalGroup"].RunAnimation("Got");
			}

			if (currentRewardTier > 1) {
				for (var i = 2; i <= currentRewardTier; i++)
				{
					var medal = Root[string.Format("{0}Group/GoalGroup", medals[i])];
					// The newly reached medal is skipped here for the same reason.
					if (i != newTier)
					{
						medal.RunAnimation("Got");
					}
				}
			}

			for (var i = 0; i < 5; i++)
			{
				var medal = Root[string.Format("{0}Group", medals[i + 1])];
				// If there are fewer than 5 thresholds, the remaining medals show 0.
				var requiredScore = The.Config.TournamentThresholds.Length <= i
					? 0
					: The.Config.TournamentThresholds[i];

				medal["Goal"].Text = requiredScore.Localize();
			}
		}
	}
}
