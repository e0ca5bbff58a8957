/*
 * Fills an offer section with the skins rewarded by the pack. The constructor keeps skin rewards
 * that have a SkinId and resolves each one to its model. InitializeTask picks the layout by count,
 * then sets each slot's icon and fame text.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland.SeasonalSpecialOffer;

namespace Match.BuildYourIsland.SeasonalSpecialOffer
{
    public class SkinsGroup : BasicGroup
    {
        public EconomyManager.SpotSkinModel[] Skins;

        public SkinsGroup(Widget root, List<ChestBonus> rewards, EconomyManager.MapModel map) : base(root)
        {
            var skinsRewards = rewards.Where(r => r.Type == ChestBonusType.BuildYourIslandSpotSkin && r.SkinId != null);
            Skins = skinsRewards.Select(r => map.Areas[r.AreaId].Spots[r.SpotId].Skins[r.SkinId]).ToArray();
        }

        public override IEnumerator<object> InitializeTask()
        {
            // Chooses the SkinCount marker named after the number of skins, e.g. "2", which then
            // fills Skin1 and Skin2.
            Root.RunAnimation(Skins.Length.ToString(), "SkinCount");

            for (var i = 0; i < Skins.Length; i++)
            {
                var skinModel = Skins[i];
                // Slot names are 1-based, so the layout must contain a Skin node for every skin up
                // to the count.
                var skinView = Root["Skin" + (i + 1)];
                skinView["Icon"].Sprite = new SerializableSprite(The.EventManager.BuildYourIsland.GetSpotSkinDirectory(skinModel.Spot.Area.Id, skinModel.Spot.Id, skinModel.Id) + "/Icon");
                ((IText) skinView["Fame"]).SetLocalizeArguments(skinModel.FameReward.ToString());
            }

            Root.RunAnimation("Def");
            yield break;
        }
    }
}
