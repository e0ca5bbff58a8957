/*
 * Shows the balloon-race progress dialog: a vertical score meter whose caret sits between medal
 * goal widgets, reward icons per tier shown locked or unlocked, a countdown description and a
 * claim button. The constructor builds everything from BalloonRace.Instance and the configured
 * thresholds. When it gets a newly reached tier and the score just gained, the caret first shows
 * the old score. After the root's animation stops, UnlockTier rolls it to the new score and plays
 * the medal and reward unlock animations. Update runs every frame to refresh the timer text and to
 * enable claiming once the event's unlock range has ended.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.ScreensAndDialogs.SceneElements;

namespace Match
{
	public class BalloonRaceDialog : Dialog
	{
		/// <summary>
		/// Tag shared by all caret animation tasks so AnimateCaret can stop the previous one; those
		/// tasks never finish on their own.
		/// </summary>
		const string AnimateCaretTaskTag = "caret_anim";

		/// <summary>
		/// Rolling number on the caret's CurrentScore text, set directly or rolled over time by
		/// UnlockTier.
		/// </summary>
		Roller scoreMeter;
		BalloonRaceDialogOrigin origin;
		Lime.Button claimButton;
		IText description;

		/// <summary>
		/// A newTier of -1 or a pendingScore of 0 means no unlock animation; pendingScore is
		/// treated as already included in MyScore. claimButton is used right away by the AllowClaim
		/// setter, so the scene needs a BtnClaim.
		/// </summary>
		public BalloonRaceDialog(City city, BalloonRaceDialogOrigin origin, int newTier = -1, long pendingScore = 0, Action claimClicked = null) : base("Shell/TournamentDialog", "Show", Layer.Dialog, true, city)
		{
			this.origin = origin;
			description = Root["TimerGroup/ClaimDescription"] as IText;
			claimButton = Root.TryFind<Lime.Button>("BtnClaim");
			claimButton.Clicked = () => claimClicked.SafeInvoke();
			scoreMeter = new Roller(Root["ScoremeterGroup"]["AvatarGroup"]["CurrentScore"], 0, s => s.Localize(), false);
			CityUnlockRange ur = BalloonRace.Instance.GetCityUnlockRange();
			DateTime now = TimeServer.GetTime();
			// Claiming opens only once the event's unlock range has ended; Update flips this later
			// if the dialog is still open at that moment.
			AllowClaim = ur.End <= now;
			RefreshRewards(newTier);
			RefreshMedals(newTier);
			RefreshScoremeter(newTier, pendingScore);
			long score = BalloonRace.Instance.MyScore;
			// Clamped to Length here, not Length - 1 as in the scoremeter, so reaching the tier of
			// the last threshold can be detected below.
			int tier = Mathf.Clamp(BalloonRace.Instance.GetRewardTier(score), 0, The.Config.BalloonRaceThresholds.Length);

			AllRewardsUnlocked = (tier == The.Config.BalloonRaceThresholds.Length);
			if (AllRewardsUnlocked)
			{
				description.Text = "[]Congratulations! You will receive your reward after event ends".Localize();
			}
			// Subscribed only after AllRewardsUnlocked is set, because Update reads it to decide
			// whether to overwrite the description.
			Root.Updated += Update;
			Root["BtnCancel"].Clicked = () => Close();
		}

		/// <summary>
		/// Each frame rewrites the countdown text unless all rewards are unlocked, and enables
		/// claiming once the range end is reached; it never turns claiming back off.
		/// </summary>
		void Update(float delta)
		{
			CityUnlockRange ur = BalloonRace.Instance.GetCityUnlockRange();
			DateTime now = TimeServer.GetTime();
			TimeSpan time = ur.TimeRemaining(now);
			if (!AllRewardsUnlocked)
			{
				description.Text = "[15897]Play the levels to improve your event reward before time runs out!<Timer>{0}</Timer>".Localize(Toolbox.GetFormattedTime(time, true, false));
			}
			if (!AllowClaim && ur.End <= now)
			{
				AllowClaim = true;
			}
		}

		/// <summary>
		/// Toggles only the button's Enabled flag, leaving its visibility and the timer group as
		/// they are, unlike the AllowClaim setter.
		/// </summary>
		void SetAllowClaim(bool value)
		{
			claimButton.Enabled = value;
		}

		protected override void OnOrientationChanged()
		{
			base.OnOrientationChanged();
			// Called with default arguments, so after a rotation the caret just snaps to the
			// current score with no unlock animation.
			RefreshScoremeter();
		}

		/// <summary>
		/// The claim button and the timer group are shown mutually exclusively; the getter reads
		/// back Enabled.
		/// </summary>
		private bool AllowClaim
		{
			get => claimButton.Enabled;
			set
			{
				claimButton.Enabled = value;
				claimButton.Visible = value;
				Root["TimerGroup"].Visible = !value;
			}
		}

		/// <summary>
		/// The caret's fraction inside its tier is (score - previous threshold) / (next threshold -
		/// previous threshold), clamped to 0..1. For tier 2 with thresholds[1] = 100 and
		/// thresholds[2] = 300, a score of 200 gives 0.5, halfway between the Bronze and Silver
		/// goals. Tier 0 always gets 0.75.
		/// </summary>
		void RefreshScoremeter(int newTier = -1, long pendingScore = 0)
		{
			Widget scoremeter = Root["ScoremeterGroup"];
			Widget caret = scoremeter["AvatarGroup"];

			long score = BalloonRace.Instance.MyScore;
			// Clamped to Length - 1 so that thresholds[nextTier - 1] below stays in range.
			int tier = Mathf.Clamp(BalloonRace.Instance.GetRewardTier(score), 0, The.Config.BalloonRaceThresholds.Length - 1);
			int nextTier = Mathf.Clamp(tier + 1, 0, The.Config.BalloonRaceThresholds.Length);
			int prevTierThreshold = tier - 1 < 0 ? 0 : The.Config.BalloonRaceThresholds[tier - 1];
			int nextTierThreshold = The.Config.BalloonRaceThresholds[nextTier - 1];
			float fractionInCurrentTier = Mathf.Clamp(Mathf.InverseLerp(score, prevTierThreshold, nextTierThreshold), 0, 1);
			if (tier == 0)
			{
				//if player still has 0 or 1 scores - set 75% of "Starter" prog - because now prevTierThreshold = nextTierThreshold = 1
				fractionInCurrentTier = 0.75f;
			}
			float tier0 = Root[medals[tier] + @"Group"].CalcPositionInSpaceOf(scoremeter).Y;
			float tier1 = Root[medals[nextTier] + @"Group"].CalcPositionInSpaceOf(scoremeter).Y;
			float pos = Mathf.Lerp(fractionInCurrentTier, tier0, tier1);
			AvatarElement.Create(caret["Avatar"], The.Progress); ;
			// With a pending gain, the roller and the caret start at MyScore minus pendingScore.
			// UnlockTier animates the rise once the root's current animation stops.
			if (newTier > -1 && pendingScore > 0)
			{
				long prevScore = BalloonRace.Instance.MyScore - pendingScore;
				scoreMeter.Set((int)prevScore);
				// A 0.01 s duration completes on the first frame whose delta is at least 0.01 s,
				// so the caret effectively snaps into place.
				AnimateCaret((int)prevScore, (int)prevScore, 0.01f);
				Root.AnimationStopped += () => Root.Tasks.Add(UnlockTier(caret, newTier, prevScore, score));
			}
			else
			{
				AnimateCaret((int)score, (int)score, 0.01f);
				// A zero score hides the score label and its small bar instead of showing 0.
				if (score == 0)
				{
					caret["CurrentScore"].Visible = false;
					caret["HUDBarSmall"].Visible = false;
				}
				else
				{
					caret["CurrentScore"].Text = ((int)score).Localize();

				}
			}
		}

		/// <summary>
		/// Returns the caret's fraction within the tier that score reaches, and gives the GoalGroup
		/// widgets of that tier and the next through medalWidgets. Positions are not resolved here,
		/// so the caller can re-read them each frame as the layout changes.
		/// </summary>
		float GetRelativeCaretPosition(long score, out Tuple<Widget, Widget> medalWidgets)
		{
			int tier = Mathf.Clamp(BalloonRace.Instance.GetRewardTier(score), 0, The.Config.BalloonRaceThresholds.Length - 1);
			int nextTier = Mathf.Clamp(tier + 1, 0, The.Config.BalloonRaceThresholds.Length);
			int prevTierThreshold = tier - 1 < 0 ? 0 : The.Config.BalloonRaceThresholds[tier - 1];
			int nextTierThreshold = The.Config.BalloonRaceThresholds[nextTier - 1];
			float fractionInCurrentTier = Mathf.Clamp(Mathf.InverseLerp(score, prevTierThreshold, nextTierThreshold), 0, 1);
			if (tier == 0)
			{
				//if player still has 0 or 1 scores - set 75% of "Starter" prog - because now prevTierThreshold = nextTierThreshold = 1
				fractionInCurrentTier = 0.75f;
			}
			Widget tier0widget = Root[medals[tier] + "Group/GoalGroup"];
			Widget tier1widget = Root[medals[nextTier] + "Group/GoalGroup"];
			medalWidgets = new Tuple<Widget, Widget>(tier0widget, tier1widget);
			return fractionInCurrentTier;
		}

		/// <summary>
		/// Stopping the tagged task first means only one task ever moves the caret.
		/// </summary>
		void AnimateCaret(int fromScore, int toScore, float duration, Action<float> scoreReached = null)
		{
			Root.Tasks.StopByTag(AnimateCaretTaskTag);
			Root.Tasks.Add(AnimateCaretTask(fromScore, toScore, duration, scoreReached), AnimateCaretTaskTag);
		}

		/// <summary>
		/// Eases the caret from fromScore's position to toScore's with Smootherstep, while
		/// scoreReached gets a linearly rolled score each frame. Both endpoints are recomputed from
		/// the goal widgets every frame. After finishing, it loops forever pinning the caret to the
		/// target until AnimateCaret stops it by tag.
		/// </summary>
		IEnumerator<object> AnimateCaretTask(int fromScore, int toScore, float duration, Action<float> scoreReached = null)
		{
			Widget scoremeter = Root["ScoremeterGroup"];
			Widget caret = scoremeter["AvatarGroup"];

			Tuple<Widget, Widget> fromMedals;
			float from = GetRelativeCaretPosition(fromScore, out fromMedals);

			Tuple<Widget, Widget> toMedals;
			float to = GetRelativeCaretPosition(toScore, out toMedals);

			float progress = 0;
			while (progress < 1)
			{
				// Progress grows by frame delta over duration: a 1 s duration at 0.02 s per frame
				// takes 50 frames.
				progress = Mathf.Clamp(progress + Task.Current.Delta / duration, 0, 1);
				float f = Mathf.Lerp(from, fromMedals.Item1.CalcPositionInSpaceOf(scoremeter).Y, fromMedals.Item2.CalcPositionInSpaceOf(scoremeter).Y);
				float t = Mathf.Lerp(to, toMedals.Item1.CalcPositionInSpaceOf(scoremeter).Y, toMedals.Item2.CalcPositionInSpaceOf(scoremeter).Y);
				float smoothProgress = Mathf.Smootherstep(progress);
				float pos = Mathf.Lerp(smoothProgress, f, t);
				float rollScore = Mathf.Lerp(progress, fromScore, toScore);
				caret.Position = new Vector2(caret.Position.X, pos);
				scoreReached.SafeInvoke(rollScore);
				yield return null;
			}
			// Keeps the caret on its target even if the goal widgets move later.
			while (true)
			{
				float t = Mathf.Lerp(to, toMedals.Item1.CalcPositionInSpaceOf(scoremeter).Y, toMedals.Item2.CalcPositionInSpaceOf(scoremeter).Y);
				caret.Position = new Vector2(caret.Position.X, t);
				yield return null;
			}
		}

		/// <summary>
		/// Waits 0.2 s, then rolls the label and the caret from prevScore to newScore over 1 s. On
		/// the first frame the rolled score strictly exceeds thresholds[newTier - 1], the medal
		/// plays "Get". 0.2 s later that tier's icons are rebuilt as unlocked. newTier must be at
		/// least 1 for that index.
		/// </summary>
		IEnumerator<object> UnlockTier(Widget caret, int newTier, long prevScore, long newScore)
		{
			yield return 0.2f;
			scoreMeter.Set((int)prevScore);
			int tierScore = The.Config.BalloonRaceThresholds[newTier - 1];
			bool animated = false;
			float time = 1;
			scoreMeter.Set((int)newScore, time);
			AnimateCaret((int)prevScore, (int)newScore, time, (score) =>
			 {
				 if (!animated && tierScore < score)
				 {
					 animated = true;
					 Widget medal = Root[medals[newTier] + "Group"];
					 medal["GoalGroup"].RunAnimation("Get");
					 Root.Tasks.Add(Toolbox.RunWithDelayTask(0.2f, () =>
					 {
						 List<ChestBonusConfig> configs = BalloonRace.Instance.GetRewardsConfig(newTier);
						 Widget template = Root["RewardTemplateGroup"];
						 // Passing newTier as both the current and the new tier makes
						 // UnlockTierRewards clear the locked icons RefreshRewards placed and play
						 // the staggered Unlock animation.
						 UnlockTierRewards(configs, medal, template, newTier, newTier, newTier);
					 }));
				 }
			 });
		}

		/// <summary>
		/// Fills reward icons for tiers 1 to 5 and skips tiers with no reward config. On reaching
		/// newTier, rewardTier drops by one for it and every later tier. So when rewardTier equals
		/// newTier, that tier is drawn locked, and UnlockTier later unlocks it with animation.
		/// </summary>
		void RefreshRewards(int newTier = -1)
		{
			long score = BalloonRace.Instance.MyScore;
			int rewardTier = Mathf.Clamp(BalloonRace.Instance.GetRewardTier(score), 0, The.Config.BalloonRaceThresholds.Length - 1 + 2);
			Widget template = Root["RewardTemplateGroup"];
			// Made visible because every reward icon is a clone of this template.
			template.Visible = true;
			for (int a = 0; a < 5; a++)
			{
				int i = a + 1;
				Widget medal = Root[medals[i] + "Group"];
				List<ChestBonusConfig> configs = BalloonRace.Instance.GetRewardsConfig(i);
				if (configs == null || configs.Count == 0)
					continue;
				if (i == newTier)
				{
					rewardTier--;
				}
				UnlockTierRewards(configs, medal, template, rewardTier, i, newTier);
			}
		}

		/// <summary>
		/// For each reward, clones the template into the medal's Reward01, Reward02, ... container.
		/// Tiers up to currentTier are drawn unlocked and show a description on click; later tiers
		/// are drawn locked.
		/// </summary>
		void UnlockTierRewards(List<ChestBonusConfig> rewards, Widget medal, Widget template, int currentTier, int tier, int newTier)
		{
			for (int i = 0; i < rewards.Count; i++)
			{
				ChestBonusConfig config = rewards[i];
				Widget iconContainer = medal[$"Reward{(i + 1):00}"];
				Widget rewardTemplate = template.DeepCloneFast<Widget>();
				if (tier == currentTier) //hack to remove duplicates on locked tiers after choosing new tier
				{
					foreach (Node node in iconContainer.Nodes)
						node.UnlinkAndDispose();
				}
				iconContainer.AddNode(rewardTemplate);
				rewardTemplate.CenterOnParent();
				ChestBonus reward = config.TryGenerateBonus(false);
				Match.RewardDialogs.RewardDialog.SetupRewardTemplate(rewardTemplate["RewardTemplate"], reward);
				// Gives every icon a no-op click handler; unlocked icons replace it just below.
				rewardTemplate.Clicked += () => { };
				if (tier <= currentTier)
				{
					rewardTemplate.Clicked = () => new SimpleBoosterDescription(reward.Type.ToString(), reward.Amount);
					if (newTier == tier)
					{
						// Icons unlock last to first, 0.2 s apart. With 3 rewards, index 2 starts
						// at 0.2 s, index 1 at 0.4 s and index 0 at 0.6 s.
						float delay = 0.2f + ((rewards.Count - i - 1) / (float)5);
						Root.Tasks.Add(Toolbox.RunWithDelayTask(delay, () => rewardTemplate.RunAnimation("Unlock")));
					}
					else
					{
						rewardTemplate.RunAnimation("Unlocked");
					}
				}
				else
				{
					rewardTemplate.RunAnimation("Locked");
				}
			}
			// Picks the layout animation by reward count, e.g. "Reward3" for three rewards.
			medal["RewardsGroup"].RunAnimation($"Reward{rewards.Count}");
		}

		/// <summary>
		/// Marks medals already held as "Got" but skips newTier, so UnlockTier can play "Get" on
		/// it. Then writes the five goal labels from the thresholds, using 0 when the config has
		/// fewer than five.
		/// </summary>
		void RefreshMedals(int newTier = -1)
		{
			int prevTier = BalloonRace.Instance.GetCurrentRewardTier();
			if (prevTier > 0 && newTier != 1)
			{
				Root["StarterGroup/GoalGroup"].RunAnimation("Got");
			}
			if (prevTier > 1)
			{
				for (int i = 2; i <= prevTier; i++)
				{
					Widget medal = Root[medals[i] + "Group/GoalGroup"];
					if (i != newTier)
					{
						medal.RunAnimation("Got");
					}
				}
			}
			for (int a = 0; a < 5; a++)
			{
				int i = a + 1;
				Widget medal = Root[medals[i] + @"Group"];
				int threshold = The.Config.BalloonRaceThresholds.Length <= a ? 0 : The.Config.BalloonRaceThresholds[a];
				medal["Goal"].Text = threshold.Localize();
			}
		}

		/// <summary>
		/// Set once in the constructor; while true, Update leaves the description alone.
		/// </summary>
		private bool AllRewardsUnlocked = false;
		/// <summary>
		/// Maps a tier index to the prefix of its widget group, e.g. tier 3 to "SilverGroup"; tier
		/// 0 makes the scoremeter look up "NullGroup".
		/// </summary>
		private Dictionary<int, string> medals = new Dictionary<int, string>
		{
			{0, "Null"},
			{1, "Starter"},
			{2, "Bronze"},
			{3, "Silver"},
			{4, "Gold"},
			{5, "Platinum"},
		};
	}
}
