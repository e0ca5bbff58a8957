/*
 * Shows the current city's surprise reward state: last rolled level, pending level, level cooldown
 * and the next random reward.
 */
using System;
using static Match.ScreensAndDialogs.Map.ReefCityMap;

namespace Match.Overlay.Modes
{
    public class SurpriseReward : OverlayMode
    {
        public SurpriseReward() : base("SurpriseReward")
        {
        }

        public override void Update(float delta)
        {
            var progress = The.Progress;
            var currentCity = The.Progress.GetCurrentCity();
            var data = currentCity.Data(progress).SurpriseRewardData;

            AddInfoString($"CurrentCity: {currentCity}");
            AddInfoString($"LastRolledLevel: {data.LastRolledLevel}");
            AddInfoString($"PendingLevel: {data.PendingLevel}");
            AddInfoString($"LevelsCooldown: {data.LevelsCooldown}");

            var nextRandomReward = "";
            if (data.NextRandomReward != null)
            {
                // Each bonus is written as Type(Amount) followed by a space, so two entries give
                // "A(1) B(2) "; a null reward list leaves the line empty.
                foreach (var chestBonus in data.NextRandomReward)
                {
                    nextRandomReward += $"{chestBonus.Type}({chestBonus.Amount}) ";
                }
            }
            AddInfoString($"NextRandomReward: {nextRandomReward}");
        }
    }
}
