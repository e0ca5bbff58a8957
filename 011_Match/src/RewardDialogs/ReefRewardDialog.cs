/*
 * Reward dialog that loads a per-city "RandomRewardNEW" scene from Game/Levels and skins Sam for
 * the city. It accepts an optional custom title and text and hands the rewards to SetupRewards.
 * Close runs the caller's onClose first, and the Android back button closes the dialog as well. A
 * cheats hot spot is checked on every update and opens a menu that restarts the dialog with 1 to 5
 * randomly picked rewards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.RewardDialogs
{
	class ReefRewardDialog : RewardDialog {
		private Action onClose;

		public ReefRewardDialog(City city, List<ChestBonus> rewards, string boxType, string customTitle = null, string customDescription = null, Action onClose = null, bool suppressCarnival = true)
			: base(string.Format(@"Game/Levels/{0}/RandomRewardNEW", city.ToString()), "Show", suppressCarnival, City.Sydney) {

            Sam.Clip(Root);
            Sam.ApplySkin(Root, city.GetSamSkin(), Sam.Animation.Static);
            
		    var txtCity = Root.TryFind<Widget>("TextGroup");
		    if (txtCity != null) txtCity.TryRunAnimation(city.Id(), null);

            this.onClose = onClose;
            ((IText)Root["Title"]).OverflowMode = TextOverflowMode.Ellipsis;
            ((IText)Root["Text"]).OverflowMode = TextOverflowMode.Ellipsis;
            Root["BtnOk"].Clicked = Close;

			Root["Dialog"].RunAnimation("Open");
			
			if (!string.IsNullOrEmpty(customTitle)) {
				Root["Title"].Text = customTitle;
			}
			if (!string.IsNullOrEmpty(customDescription)) {
				Root["Text"].Text = customDescription;
			}
			
			SetupRewards(Root, rewards, boxType, true, false, false);
			
			Node root = Root;
			// The hot spot is polled on every update of the dialog's root node.
			root.Updated += delegate(float dt) {
				if (WasCheatsHotSpotClicked ()) {
					ShowCheatsMenu(city, rewards, boxType);
				}
			};
		}
		
		/// <summary>
		/// Picks rewards with replacement, so duplicates are possible; for example, 5 items drawn
		/// from 2 rewards repeat at least 3 times. The new dialog gets no onClose. The old one is
		/// closed through base.Close, which skips the override, so its onClose does not run.
		/// </summary>
		void ShowCheatsMenu(City city, List<ChestBonus> rewards, string boxType) {
			var menu = new RainbowDash.Menu(The.World, 31);
			var section = menu.Section("Restart dialog with");
			for (int i = 1; i <= 5; i++) {
				// A per-iteration copy, so each menu item keeps its own count instead of the
				// loop's final value.
				var itemCount = i;
				section.Item(itemCount + " items", delegate {
					var newRewards = new List<ChestBonus>();
					for (int j = 0; j < itemCount; j++) {
						var idx = Mathf.RandomInt(rewards.Count);
						newRewards.Add(rewards [idx]);
					}
					new ReefRewardDialog(city, newRewards, boxType);
					base.Close();
				});
			}
			Toolbox.AddDebugInfoMenu(menu);
			menu.Show();
		}


        public override void Close()
        {
            onClose.SafeInvoke();
            base.Close();
        }
    
        protected override bool HandleAndroidBackButton()
        {
            Close();
            return true;
        }


        private static string GetScenePath(City city)
        {
            switch (city)
            {
                case City.Everest:
                case City.HardEverest:
                    return @"Game/Levels/Everest/CityCompletionReward.Sam";
                default:
                    return @"Shell/CityCompletionReward.Sam";
            }
        }

    }
}
