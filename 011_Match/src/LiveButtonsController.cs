/*
 * Fills up to four placeholder buttons, Btn1 to Btn4 inside an options widget, with life-related
 * actions: refilling lives, asking friends, an extra-lives boost and a rewarded video. Setup tries
 * the actions in that fixed order, and each success moves on to the next placeholder. It then
 * reports how many were filled through an animation marker. The static handlers perform the
 * friend-request and rewarded-video flows that the click callbacks can call.
 */
using System;
using Lime;
using Match.Advertisement;
using Match.ExtraLives;
using Match.Testing;

namespace Match
{
    public class LiveButtonsController
    {
        public const string RefillLivesPath = "Shell/UiScenes/LifeButtons/BuyLives";
        public const string AskFriendsPath = "Shell/UiScenes/LifeButtons/Friends";
        public const string IncreaseLivesPath = "Shell/UiScenes/LifeButtons/IncreaseLives";
        public const string RewardedVideoPath = "Shell/UiScenes/LifeButtons/Movie";

        /// <summary>
        /// These stay null for any option that was not shown, so callers must check them before
        /// use.
        /// </summary>
        public Button BtnRefillLives;
        public Button BtnAskFriends;
        public Button BtnIncreaseLives;
        public Button BtnWatchVideo;

        private readonly Widget options;
        private readonly bool isLoseLevel;
        private readonly City city;
        private readonly string levelTitle;
        private readonly int tierIndex;

        private int optionsCount;

        public LiveButtonsController(Widget options, bool isLoseLevel, City city, string levelTitle, int tierIndex)
        {
            this.options = options;
            this.isLoseLevel = isLoseLevel;
            this.city = city;
            this.levelTitle = levelTitle;
            this.tierIndex = tierIndex;
        }

        public void Setup(System.Action refLivesClicked, 
                          System.Action askFriendsClicked, 
                          System.Action increaseLivesClicked,
                          System.Action rewardedVideoClicked)
        {
            Func<Button, bool>[] setups = new Func<Button, bool>[]
            {
                b => TrySetupRefillLives(b, refLivesClicked), 
                b => TrySetupAskFriends(b, askFriendsClicked),
                b => TrySetupIncreaseLives(b, increaseLivesClicked),
                b => TrySetupRewardedVideo(b, rewardedVideoClicked)
            };

            int btnIndex = 0;

            // btnIndex grows only when a setup succeeds, so a rejected option leaves its
            // placeholder for the next one. If the boost is unavailable, refill takes Btn1,
            // friends take Btn2, the boost rejects Btn3 untouched, and the video then tries Btn3.
            // The refill and friends setups always succeed, so the count is between 2 and 4.
            foreach (var setup in setups)
            {
                // The placeholder is looked up and cast before the setup decides, so each option's
                // Btn slot must exist even when that option is rejected.
                if (setup((Button)(object)options["Btn" + (btnIndex + 1)]))
                {
                    btnIndex++;
                }
            }

            SetOptionsCount(btnIndex);
        }

        private void SetOptionsCount(int count)
        {
            optionsCount = count;
            // Runs the "OptionsCount" animation at the marker named after the count, for example
            // marker "3", which lets the scene lay out the number of visible buttons.
            options.RunAnimation(optionsCount.ToString(), "OptionsCount");
        }

        private bool TrySetupRefillLives(Button placeholder, System.Action onClick)
        {
            placeholder.ReplaceContent(Node.Load(RefillLivesPath));
            BtnRefillLives = placeholder;
            BtnRefillLives.Clicked = onClick;
            return true;
        }

        private bool TrySetupAskFriends(Button placeholder, System.Action onClick)
        {
            placeholder.ReplaceContent(Node.Load(AskFriendsPath));
            BtnAskFriends = placeholder;
            BtnAskFriends.Clicked = onClick;
            return true;
        }

        private bool TrySetupIncreaseLives(Button placeholder, System.Action onClick)
        {
            var increaseLivesManager = The.EventManager.ExtraLivesBoostEvent;
            // Reduces to: purchasable, and either this is not a lost level or the life effect is
            // not already active. On a lost level with the effect running, the boost is therefore
            // hidden.
            if (increaseLivesManager.IsAvailiableForPurchase() &&
               (!isLoseLevel || (isLoseLevel && !increaseLivesManager.IsLifeEffectActive())))
            {
                placeholder.ReplaceContent(Node.Load(IncreaseLivesPath));
                BtnIncreaseLives = placeholder;
                BtnIncreaseLives.Clicked = onClick;
                return true;
            }
            return false;
        }

        private bool TrySetupRewardedVideo(Button placeholder, System.Action onClick)
        {
            if (NeedShowRewardedVideo())
            {
                placeholder.ReplaceContent(Node.Load(RewardedVideoPath));
                BtnWatchVideo = placeholder;
                BtnWatchVideo.Clicked = onClick;
                // The "proposed" tracking event fires only when the video button is actually
                // placed.
                The.AdvertisementManager.FireAdvertismentProposedDataTrackingEvent(AdvertisementLocation.NeedLives, null, city, levelTitle, tierIndex);
                return true;
            }
            return false;
        }

        private bool NeedShowRewardedVideo()
        {
            string raveID = Toolbox.GetRaveID();
            // A player counts as a payer after at least one transaction, and this choice selects
            // both the activation flag and the cohort list from the payer or non-payer config.
            bool payer = The.Progress.NumTransactions > 0;
            bool isInRewardedVideoCohort;
            bool rewardedVideoNeedLivesActive = payer ? (The.Config.PayersRewardedVideoNeedLivesActive != 0) : (The.Config.NonPayersRewardedVideoNeedLivesActive != 0);
            char[] cohorts = payer ? The.Config.PayersRewardedVideoNeedLivesCohorts : The.Config.NonPayersRewardedVideoNeedLivesCohorts;
            // Test mode bypasses the config flag and cohort check but not the readiness check.
            // Without a ready NeedLives ad, the button is never offered.
            if ((rewardedVideoNeedLivesActive && Toolbox.IsInCohort(raveID, cohorts)) || The.AdvertisementManager.TestMode)
            {
                if (The.AdvertisementManager.IsAdvertisementReady(AdvertisementLocation.NeedLives))
                {
                    isInRewardedVideoCohort = true;
                }
                else
                {
                    isInRewardedVideoCohort = false;
                }
            }
            else
            {
                isInRewardedVideoCohort = false;
            }

            return isInRewardedVideoCohort;
        }

        public static void BtnFriendsClicked(SocialManager.LoginPlacement loginPlacement, 
                                             string location, 
                                             City city, 
                                             System.Action onSuccess = null)
        {
            // Each guard shows its own feedback and returns early: an alert when social features
            // are off, a wait message, or a Facebook login request.
            if (!Toolbox.IsSocialFeaturesEnabledForCurrentIOSVersionOrShowAlert())
            {
                return;
            }

            if (!The.ApplicationData.CanRequestLifeToday())
            {
                // Rounds up, so 2.1 hours left displays as 3 hours.
                int hours = (int)Math.Ceiling(The.ApplicationData.TimeUntilNextLifeShareOrRequest().TotalHours);
                new AlertDialog(Lime.StringExtensions.Localize("[6494]You've requested all the lives you can! Come back in {0} to ask your friends again!", Toolbox.FormatHours(hours)), Layer.Alert);
                return;
            }

            if (The.SocialDatabase.AccessToken == null)
            {
                The.SocialManager.RequestFacebookConnection(loginPlacement);
                return;
            }

            if (The.BrainCloud.MessagingEnabled)
            {
                var rewardType = Social.SocialRequestType.AskForLife;
                var prize = new PrizeData(0, "Life", PrizeCategory.Lives, rewardType, null);

                new SelectFriends(SelectFriends.Type.AskForLife, prize, "[6869]You've asked for lives!", location, city);
                // onSuccess runs right after the friend picker is opened. When messaging is
                // disabled, it runs without any picker being shown.
                if (onSuccess != null)
                {
                    onSuccess();
                }
            }
            else if (onSuccess != null)
            {
                onSuccess();
            }
        }

        public static void BtnRewardedVideoClicked(City city, Action<int> afterAdShow = null)
        {
            // The ad flow runs as a world task because it must wait for the ad to finish. The
            // method itself returns at once.
            The.World.Tasks.Add(ChocolateChip());

            System.Collections.Generic.IEnumerator<object> ChocolateChip()
            {
                TaskResult<AdvertisementPendingResult> taskResult = new TaskResult<AdvertisementPendingResult>();
                yield return The.AdvertisementManager.ShowAdvertisementTask(taskResult, AdvertisementLocation.NeedLives, false, new DataTracking.LocationStats(city));
                // Nothing happens for an unrewarded view, and afterAdShow is not called.
                if (taskResult.Value.Rewarded)
                {
                    int livesRestored = The.Progress.NumTransactions > 0 ? The.Config.PayersRewardedVideoNeedLivesLivesRestored : The.Config.NonPayersRewardedVideoNeedLivesLivesRestored;
                    // Caps the reward to the free slots. With 5 restored, a maximum of 5 and 3
                    // current lives, only 2 are added; at full lives, 0 are added.
                    livesRestored = Math.Min(livesRestored, The.Progress.GetMaxLives() - The.Progress.Lives);
                    The.Progress.AddLives(livesRestored);
                    The.ApplicationData.Save();
                    DataTracking.FireEventCollectChestBonus(new ChestBonus { Amount = livesRestored, Type = ChestBonusType.Lives }, "rewarded_video_needlives", city);
                    // The callback receives the capped amount actually added, not the configured
                    // one.
                    afterAdShow?.Invoke(livesRestored);
                }
            }
        }
    }
}
