/*
 * Shows the reward dialog for completing a city. It picks a city-specific scene or the shared one,
 * skins Sam for the city, and can override the title and text. It then shows the matching gift bag
 * and hands the reward list to SetupRewards. The OK button closes the dialog, and Close runs the
 * caller's onClose before the base close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.ScreensAndDialogs.Map;

namespace Match.RewardDialogs
{
	class CityCompletion : RewardDialog {
		private Action onClose;
		
		/// <summary>
		/// The BoxType overload forwards the enum's name as the box type string.
		/// </summary>
		public CityCompletion(City city, List<ChestBonus> rewards, BoxType boxType, string customTitle = null, string customDescription = null, Action onClose = null, bool suppressCarnival = true, bool autoPop = false)
			: this(city, rewards ,boxType.ToString(), customTitle, customDescription, onClose, suppressCarnival, autoPop) { }

        public CityCompletion(City city, List<ChestBonus> rewards, string boxType, string customTitle = null, string customDescription = null, Action onClose = null, bool suppressCarnival = true, bool autoPop = false) :base(GetScenePath(city), "Show", suppressCarnival, city) {
		    Sam.Clip(Root);

		    var sam = Sam.ApplySkin(Root, city.GetSamSkin(), Sam.Animation.Static);
		    
		    // The camera is shown only for a mutable city that is also a weekend-getaway city.
		    if (city.IsMutableCity() && city.IsWeekendGetawayCity())
		        sam.ShowCamera();

		    this.onClose = onClose;
            ((IText)Root["Title"]).OverflowMode = TextOverflowMode.Ellipsis;
            ((IText)Root["Text"]).OverflowMode = TextOverflowMode.Ellipsis;
            Root["BtnOk"].Clicked = Close;

            var dialog = Root["Dialog"];
            dialog.RunAnimation("Show");

            var textGroup = Root.TryFind<Widget>("TextGroup");
            if (textGroup != null) {
                var txtCity = textGroup.TryFindNode("TextCity");
                // The city-named text animation is tried only when the text node has markers.
                if (txtCity != null && txtCity.Markers.Count > 0) txtCity.TryRunAnimation(city.Id(), null);

                // When the dialog's "Show" animation reaches its StartRewardAnim marker, the text
                // group starts its own "StartRewardAnim".
                dialog.Markers["StartRewardAnim"].CustomAction = () => textGroup.TryRunAnimation("StartRewardAnim", null);
            }

		    var shade = Root.TryFind<Widget>("ShadeGroup");
            if (shade != null) shade.TryRunAnimation("Show");

            // A null or empty custom title or description keeps the scene's own text.
            if (!string.IsNullOrEmpty(customTitle)) {
                Root["Title"].Text = customTitle;
            }
            if (!string.IsNullOrEmpty(customDescription)) {
                Root["Text"].Text = customDescription;
            }

            // Everest and reef scenes skip this step. Other scenes show the Halloween bag only for
            // Transilvania and the regular bag otherwise.
            if (!city.IsEverest()&&!city.IsReef()) {
                Root["GiftBag"].Visible = city != City.Transilvania;
                Root["GiftBag_Halloween"].Visible = city == City.Transilvania;
            }
            // Infinite lives make plain Lives rewards redundant, so they are dropped. For example,
            // [Coins, Lives, InfiniteLives] becomes [Coins, InfiniteLives]. The filtered list is a
            // new list, so the caller's list is unchanged.
            if (rewards.Any(r => r.Type == ChestBonusType.InfiniteLives))
            {
                rewards = rewards.Where(r => r.Type != ChestBonusType.Lives).ToList();
            }


            SetupRewards(Root, rewards, boxType, true, true, autoPop);
		}

        public override void Close()
        {
            onClose.SafeInvoke();
            base.Close();
        }

        /// <summary>
        /// Returns true without calling Close, whereas ReefRewardDialog closes before returning
        /// true.
        /// </summary>
        protected override bool HandleAndroidBackButton()
        {
            return true;
        }

        /// <summary>
        /// Maps a city to its completion scene. Everest and HardEverest share one scene. A mutable
        /// city uses a scene from its config directory only if that scene's file exists in the
        /// current asset bundle; otherwise it falls back to the shared Shell scene, like any city
        /// not listed.
        /// </summary>
        private static string GetScenePath(City city)
        {
            switch (city)
            {
                case City.Everest:
                case City.HardEverest:
                    return @"Game/Levels/Everest/CityCompletionReward.Sam";
                case City.BigBarrierReef:
                    return @"Game/Levels/BigBarrierReef/RandomRewardNEW";
                case City.Yucatan:
                    return @"Game/Levels/Yucatan/RandomRewardNEW";
                case City.Birthday5:
                    return @"Game/Levels/Birthday5/CityCompletionReward.Sam";
                case City.HarvestFestival2019:
                    return @"Game/Levels/HarvestFestival2019/CityCompletionReward.Sam";
                case City.MutableCity:
                {
                    var scenePath = MutableCity.GetScenesDirectory(MutableCity.Config.Id)
                                  + @"CityCompletionReward.Sam";

                    // The check adds ".tan" to the path, but the returned path is without it.
                    if (AssetBundle.Current.FileExists(scenePath+".tan"))
                        return scenePath;

                    return @"Shell/CityCompletionReward.Sam";
                }
                case City.BalloonRace:
                    return @"Game/Levels/BalloonRace/CityCompletionReward.Sam";
                default:
                    return @"Shell/CityCompletionReward.Sam";
            }
        }
    }
}
