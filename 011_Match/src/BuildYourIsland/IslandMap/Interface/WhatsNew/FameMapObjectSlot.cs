/*
 * Base slot for map objects that carry a fame reward. The constructor writes the fame value into
 * the FameReward text and shows the fame animation at once.
 */
using Lime;
using Match.BuildYourIsland.Animations;

namespace Match.BuildYourIsland.IslandMap.Interface.WhatsNew
{
    public abstract class FameMapObjectSlot : MapObjectSlot
    {
        public ShowHide FameShowHideAni { get; }

        public FameMapObjectSlot(Widget root, int fame)
            : base(root, fame)
        {
            ((IText)Root["FameReward"]).SetLocalizeArguments(fame.ToString());
            FameShowHideAni = new ShowHide(root.Animations.Find("FameShowHide"));
            FameShowHideAni.Show(true);
        }
    }
}
