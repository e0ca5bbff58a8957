/*
 * Fills an offer section with the scene of the first island-effect reward. The constructor
 * resolves the effect model from the map, and InitializeTask loads its OfferScene into the
 * placeholder before playing the default animation.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland.SeasonalSpecialOffer;

namespace Match.BuildYourIsland.SeasonalSpecialOffer
{
    public class EffectGroup : BasicGroup
    {
        public EconomyManager.EffectModel Effect;

        public EffectGroup(Widget root, List<ChestBonus> rewards, EconomyManager.MapModel map) : base(root)
        {
            // First throws if the list has no effect reward, so callers must only build this group
            // when one exists.
            var reward = rewards.First(r => r.Type == ChestBonusType.BuildYourIslandEffect);
            Effect = map.Areas[reward.AreaId].Effects[reward.EffectId];
        }

        public override IEnumerator<object> InitializeTask()
        {
            var loader = new NodeAssetLoader<Widget>(The.EventManager.BuildYourIsland.GetEffectDirectory(Effect.Area.Id, Effect.Id) + "/OfferScene");
            yield return loader.LoadAsyncTask();
            Root["Placeholder"].ReplaceContentSafe(loader.Asset);

            Root.RunAnimation("Def");
        }
    }
}
