/*
 * Draws a cascade event's stage progress bar, either on a badge or in a full view: a score
 * counter, a fill bar and an icon for the current stage's reward. The constructor starts from the
 * score before addedScore was gained. FillCurrentStageProgress then animates the gain frame by
 * frame and afterwards moves currentStageProgress on to the next stage. SetScore and
 * SetupRewardIcon draw a given stage, and StopSounds ends the fill and stop sounds that a fill
 * started.
 */
using Lime;
using System.Collections.Generic;
using Match.RewardDialogs;
using Match.RewardDialogs.New;
using Match.AnimationAcceleration;
using TravelMatch.Types.Components;

namespace Match.Events
{
    public class CascadeEventProgressBar
    {
        const float AnimationTimeUpperBound = 2f;
        const float AnimationTimeLowerBound = 0.5f;

        const int FastAnimationScoreThreshold = 200;

        readonly Widget root;
        readonly CascadeEvent @event;
        readonly IAnimationRunner runner;
        readonly bool usedOnBadge;
        readonly bool animateGiftBox;

        CascadeEventStageProgress currentStageProgress;
        /// <summary>
        /// Threshold of the stage held in currentStageProgress; it stays 0 if the bar was built
        /// past the last stage.
        /// </summary>
        int currentThreshold;

        Sound fillSound;
        Sound stopSound;

        public CascadeEventProgressBar(
            Widget root,
            CascadeEvent @event,
            int addedScore = 0,
            bool onBadge = false,
            IAnimationRunner runner = null,
            bool animateGiftBox = false)
        {
            this.root = root;
            this.@event = @event;
            this.runner = runner ?? new DefaultAnimationRunner();
            this.animateGiftBox = animateGiftBox;
            usedOnBadge = onBadge;

            root.RunAnimation(usedOnBadge ? "Badge" : "Shown");
            root.RunAnimation(@event.Progress.CollectedMarble.ToString(), "MarbleType");

            // Builds the pre-gain state: with Score 350 and addedScore 50, the bar is computed
            // from 300 and the fill animation covers the remaining 50.
            var alreadyDoneScore = @event.Progress.Score - addedScore;

            currentStageProgress = @event.CalculateProgress(alreadyDoneScore);
            if (currentStageProgress.Stage < @event.StageCount)
            {
                currentThreshold = @event.Progress.Thresholds[currentStageProgress.Stage];
            }

            SetScore(currentStageProgress);
        }

        public void ResetScore()
        {
            if (@event.Progress == null)
            {
                return;
            }

            var progress = @event.CalculateProgress(@event.Progress.Score);

            SetScore(progress);
        }

        public void SetScore(CascadeEventStageProgress stageProgress)
        {
            // Past the final stage there is no threshold to index, so the display is left as it
            // was.
            if (stageProgress.Stage >= @event.StageCount)
            {
                return;
            }

            var threshold = @event.Progress.Thresholds[stageProgress.Stage];

            root["Counter"].Text = usedOnBadge
                ? stageProgress.Score.ToString()
                : $"{stageProgress.Score}/{threshold}";

            // The double cast avoids integer division: 30 of 120 fills the bar to 0.25.
            Toolbox.SetProgressBar(root["Progress"], "Empty", "Full", (double)stageProgress.Score / threshold);

            SetupRewardIcon(root["RewardGroup"], stageProgress.Stage, true);
        }

        public void SetupRewardIcon(Widget icon, int stage, bool clickable)
        {
            var rewards = Toolbox.ReplaceBonusesThatShouldNotBeShown(@event.Progress.Rewards[stage].Value);

            @event.ReduceRewards(rewards);

            // The last stage always shows the main prize with its first reward's amount. Earlier
            // stages choose Coins, Single or Multiple by the count and type of their rewards.
            if (stage == @event.StageCount - 1)
            {
                icon.RunAnimation("MainPrize");
                icon["Prize/CounterGroup"].Components.GetOrAdd<CounterComponent>().SetCount(rewards[0].Amount);
            }
            else if (rewards.Count == 1)
            {
                if (rewards[0].Type == ChestBonusType.Coins)
                {
                    icon.RunAnimation("Coins");
                    icon["Coins/CounterGroup"].Components.GetOrAdd<CounterComponent>().SetCount(rewards[0].Amount);
                }
                else
                {
                    icon.RunAnimation("Single");
                    RewardDialog.SetupRewardTemplate(icon["SingleReward"], rewards[0]);
                }
            }
            else
            {
                icon.RunAnimation("Multiple");

                if (animateGiftBox)
                {
                    icon["BtnGiftBox"].RunAnimation("Start", "GiftBoxAnimation");
                }

                var giftBox = (Widget)icon.Find<Button>("BtnGiftBox");
                // Only the Multiple layout has a gift box, and clicking it opens a RewardInfo
                // listing that stage's rewards.
                giftBox.Enabled = clickable;
				giftBox.Clicked = () =>
				{
					new RewardInfo(rewards, true).Title = "[18712] Cascade event reward description PLACEHOLDER";
				};
            }
        }

        public void HideRewardIcon()
        {
            root["RewardGroup"].Visible = false;
        }

		public IEnumerator<object> FillCurrentStageProgress()
        {
            var stageProgress = @event.CalculateProgress(@event.Progress.Score);

            // When the saved score has already reached a later stage, the held stage is filled up
            // to its full threshold instead.
            if (stageProgress.Stage != currentStageProgress.Stage)
            {
                stageProgress = new CascadeEventStageProgress(currentStageProgress.Stage, currentThreshold);
            }

            // Fill time grows with the score gained, within 0.5 to 2 seconds. A gain of 100 gives
            // 100/200 = 0.5, so 0.5 + 0.5 × 1.5 = 1.25 s. A gain of 200 or more gives 2 s. The
            // result is then divided by the runner's speed.
            var animationTime = Mathf.Lerp(
                Mathf.Clamp((stageProgress.Score - currentStageProgress.Score) / (float)FastAnimationScoreThreshold, 0f, 1f),
                AnimationTimeLowerBound,
                AnimationTimeUpperBound);

            var shouldPlaySounds = stageProgress.Score - currentStageProgress.Score > 0;

            if (shouldPlaySounds)
            {
                fillSound = The.SoundManager.PlaySound("CascadeEvent/SpotProgressFill", null, 0f, 50);
            }

            // Yields once per frame, so the caller must run this as a task; each frame redraws the
            // counter and bar at the rounded in-between score.
            foreach (var score in Task.LinearMotion(animationTime / runner.CurrentAnimationSpeed, currentStageProgress.Score, stageProgress.Score))
            {
                SetScore(new CascadeEventStageProgress(stageProgress.Stage, score.Round()));
                yield return null;
            }

            if (shouldPlaySounds)
            {
                fillSound.Stop(0.2f);
                
                stopSound = The.SoundManager.PlaySound("CascadeEvent/SpotProgressStop", null, 0f, 50);
            }

            // Compares with the last threshold index. On earlier stages the held progress moves to
            // the next stage at score 0, so a further call animates that stage.
            var isNeededToSwitchStage = currentStageProgress.Stage != @event.Progress.Thresholds.Length - 1;
            if (isNeededToSwitchStage)
            {
                currentStageProgress.Score = 0;
                currentStageProgress.Stage++;
                currentThreshold = @event.Progress.Thresholds[currentStageProgress.Stage];
            }
        }

        public Animation RunCollectionAnimation(int amount)
        {
            var icon = root["MarbleIco"];
            // Both text layers of the amount get the same number.
            icon["Amount"].Find<RichText>("Colorize_ScoreText").Text = amount.ToString();
            icon["Amount"].Find<RichText>("FrameScoreText").Text = amount.ToString();

            return runner.RunAnimation(icon, "Collected");
        }

        public void StopSounds()
        {
            // Each sound is stopped only if it was started; the fields keep their value
            // afterwards.
            if (fillSound != null)
            {
                fillSound.Stop(0.2f);
            }

            if (stopSound != null)
            {
                stopSound.Stop(0.2f);
            }
        }
    }
}
