/*
 * Builds the marathon promo dialog for the configured marathon type. It skins Sam, then picks
 * texts and a reward box according to whether the type is Long, and fills one reward slot per
 * marathon target from that target's first configured reward. When inNextCity is set, the text
 * names the next available city and the current one, and the content animation gets a "Next"
 * suffix. Closing through either button or the back button reports acceptance and the
 * hide-reminder toggle to the handler once.
 */
using Lime;

namespace Match
{
    public class PromoMarathon : Dialog
    {
        public delegate void CloseHandler(bool accepted, bool hideRemainder);
        private CloseHandler onClose;
        private bool closing;
        private bool hideRemainder;

        public PromoMarathon(bool inNextCity, CloseHandler onClose)
            : base("Shell/PromoEventCity.Sam", "Show", Layer.Dialog, true, City.Sydney, false, DataTracking.PurchaseLocation.None)
        {
            this.onClose = onClose;

            var type = (MarathonType)The.Config.MarathonType;

            Sam.Clip(Root);
            Sam.ApplySkin(Root, The.EventManager.Marathon.GetSamSkin(type));
            
            var longMarathon = type == MarathonType.Long;
            Root["CityName"].Text = longMarathon ? "[16872] Long!" : "[11657]MarathonChallangeName";

            if (inNextCity)
            {
                var current = The.Progress.GetCurrentCity();
                // The ! asserts that a next available city exists; if there is none, .Value
                // throws.
                var next = current.GetNextAvailableFlowCity()!.Value;
                
                // The format arguments are the next city's name, then the current city's name; the
                // long marathon text takes no arguments.
                Root["CustomText"].Text = longMarathon ? "[16870] Long marathon!" : 
                    "[13176]Marathon begins in {0}. Hurry up and complete {1} to take part in it!".Localize(
                        next.GetLocalizationName(), current.GetLocalizationName());
            }
            
            Root["BtnClose"].Clicked = () => { Close(false); };
            Root["BtnOk"].Clicked = () => { Close(true); };
           
            var rewardBox = longMarathon ? "LongMarathon" : "Marathon";
            var rewardRoot = Root[rewardBox];
            
            // Slots are named Reward01, Reward02 and so on by target index. A target with no
            // config entry or no generated bonus leaves its slot as it is.
            for (var i = 0; i < The.EventManager.Marathon.GetMarathonTargetsCount(type); i++)
            {
                var cfg = The.EventManager.Marathon.GetMarathonReward(i);
                if (cfg.Count <= 0) continue;
                
                var reward = cfg[0].TryGenerateBonus(true);
                if (reward == null) continue;

                RewardDialogs.RewardDialog.SetupRewardTemplate(rewardRoot["Reward0" + (i + 1)], reward);
            }

            // Plays "Marathon" or "LongMarathon", with "Next" appended when the marathon starts in
            // the next city.
            Root["Content"].RunAnimation(inNextCity ? rewardBox + "Next" : rewardBox);
            
            // hideRemainder starts false, and no initial Checked/Unchecked animation is run for
            // the check box.
            var check = Root["HideReminderCheckGroup/Check"];
            Root["HideReminderCheckGroup/BtnCheck"].Clicked = delegate
            {
                // Ignores taps while closing or while the previous toggle animation is still
                // running.
                if (closing || check.IsRunning) return;
                hideRemainder = !hideRemainder;
                check.RunAnimation(hideRemainder ? "Check" : "Uncheck");
            };

            ((IText)Root["CityName"]).OverflowMode = TextOverflowMode.Minify;
            ((IText)Root["Title"]).OverflowMode = TextOverflowMode.Minify;
            ((IText)Root["Text"]).OverflowMode = TextOverflowMode.Minify;
            ((IText)Root["CustomText"]).OverflowMode = TextOverflowMode.Minify;
            ((IText)Root["HideReminderCheckGroup/MinifyText"]).OverflowMode = TextOverflowMode.Minify;

            Root["Dialog"].RunAnimation("Start");

            AddDefaultCheatsMenu();
        }

        public void Close(bool accepted)
        {
            // The closing guard makes onClose fire at most once.
            if (closing)
                return;

            onClose?.Invoke(accepted, hideRemainder);

            closing = true;
            Close();
        }

        protected override bool HandleAndroidBackButton()
        {
            Close(false);

            return true;
        }
    }
}
