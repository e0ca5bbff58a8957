/*
 * Shows a dialog listing a city's completion bonuses; the OK button and the Android back button
 * both close it.
 */
using System.Linq;
using Lime;
using Match.RewardDialogs;

namespace Match.ScreensAndDialogs.Map
{
    class EverestRewardInfo : RewardDialog
    {
        public EverestRewardInfo(City city) : base("Game/Levels/Everest/RewardInfo") 
        {
            Root["BtnOk"].Clicked = Close;
            var configs = city.GetEventCityCompletionBonuses();
            // Configs whose TryGenerateBonus yields null are dropped before display.
            var bonuses = configs.Select(i => i.TryGenerateBonus()).Where(i => i != null).ToList();
            SetupRewards(Root, bonuses, BoxType.Large);
        }

        protected override bool HandleAndroidBackButton()
        {
            Close();
            // True reports the back press as handled.
            return true;
        }
    }
}
