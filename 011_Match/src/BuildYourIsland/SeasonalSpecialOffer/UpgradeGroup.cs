/*
 * Fills an offer section with the first upgrade reward. The constructor resolves the upgrade
 * model, and InitializeTask loads its OfferScene into the placeholder, writes its fame reward into
 * the Fame text and plays the default animation.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland.SeasonalSpecialOffer;

namespace Match.BuildYourIsland.SeasonalSpecialOffer
{
    public class UpgradeGroup : BasicGroup
    {
        public EconomyManager.UpgradeModel Upgrade;

        public UpgradeGroup(Widget root, List<ChestBonus> rewards, EconomyManager.MapModel map) : base(root)
        {
            // First throws if there is no upgrade reward, so this group must only be built when
            // one exists.
            var reward = rewards.First(r => r.Type == ChestBonusType.BuildYourIslandUpgrade);
            Upgrade = map.Areas[reward.AreaId].Upgrades[reward.UpgradeId];
        }

        public override IEnumerator<object> InitializeTask()
        {
            var loader = new NodeAssetLoader<Widget>(The.EventManager.BuildYourIsland.GetUpgradeDirectory(Upgrade.Area.Id, Upgrade.Id) + "/OfferScene");
            yield return loader.LoadAsyncTask();
            Root["Placeholder"].ReplaceContentSafe(loader.Asset);

            ((IText) Root["Fame"]).SetLocalizeArguments(Upgrade.FameReward.ToString());
            Root.RunAnimation("Def");
        }
    }
}
