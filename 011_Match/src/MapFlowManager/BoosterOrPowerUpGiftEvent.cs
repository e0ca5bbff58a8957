/*
 * Grants a booster or power-up gift on the map and shows a gift dialog for it. ShouldShow lets the
 * event run only when there is a reward with either a presented booster or a power-up, the city is
 * known and the map is not closing. PlayEventTask prefers the booster and falls back to the
 * power-up. It adds the amount to the stored count, schedules a save, then waits for the dialog to
 * disappear.
 */
using System.Collections.Generic;

namespace Match.MapFlowManager
{
    public class BoosterOrPowerUpGiftEvent<T> : MapFlowEvent<T> where T : IMapInternals
    {
        private readonly Match.ScreensAndDialogs.Map.Rewards rewards;

        public BoosterOrPowerUpGiftEvent(Match.ScreensAndDialogs.Map.Rewards rewards)
        {
            this.rewards = rewards;
        }

        public override IEnumerator<object> PlayEventTask(T mapInternals)
        {
            void OnGiftCollected()
            {
                // Only in Independence, at reward levels 7 and 13, this posts a tracking event
                // named after the next level; for example, level 7 gives
                // "progressIndependenceLvl8BoostsCollected".
                if (mapInternals.City == City.Independence && (rewards.level == 7 || rewards.level == 13))
                    The.LeanplumManager.PostTrackingEvent($"progress{mapInternals.City}Lvl{rewards.level + 1}BoostsCollected");
            }

            Dialog giftDialog = null;
            if (rewards.presentedBooster != null)
            {
                var boosterGift = rewards.presentedBooster.Value;
                giftDialog = new GiftDialog(mapInternals.City.Value, boosterGift, The.Config.BoosterPresentationRewardAmount, OnGiftCollected);
                // The count is raised here, when the dialog is created, not in the collect
                // callback, so the grant happens before the dialog is waited on.
                Boosters.SetCount(boosterGift, Boosters.GetCount(boosterGift) +
                                               The.Config.BoosterPresentationRewardAmount);
            }
            else if (rewards.powerUp != null)
            {
                PowerUpType powerUp = rewards.powerUp.Value;
                giftDialog = new GiftDialog(mapInternals.City.Value, powerUp, rewards.powerUpAmount, OnGiftCollected);
                // The power-up amount comes from the reward itself, while the booster amount above
                // comes from config.
                PowerUps.SetCount(powerUp, PowerUps.GetCount(powerUp) + rewards.powerUpAmount);
            }

            The.ApplicationData.SaveOnNextFrame();

            if (giftDialog != null)
            {
                yield return giftDialog.WaitForDisappear();
            }

            yield return 1f;
        }

        public override bool ShouldShow(T mapInternals)
        {
            return rewards != null && mapInternals.City != null && !mapInternals.IsClosingOrClosed &&
                   (rewards.presentedBooster != null || rewards.powerUp != null);
        }
    }
}
