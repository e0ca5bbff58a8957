/*
 * Shows the bingo round reward in a red gift box, with text that depends on whether the round was
 * the last one. It uses a blended "Open" animation and keeps the background rendering and
 * updating.
 */
using System.Collections.Generic;
using Match.RewardDialogs.New;
using Lime;
using TravelMatch;

namespace Match
{
    public class BingoRewardDialog : UniversalRewardDialog
    {
        protected override bool DisableBackgroundRendering => false;

        protected override bool DisableBackgroundUpdating => false;

        public BingoRewardDialog(IEnumerable<ChestBonus> rewards, bool isLastRound)
            : base("Shell/UiScenes/RandomRewardGiftBoxes/GiftBoxRed", "Shell/UiScenes/CoolShadeLess", rewards, true, false)
        {
            Description = isLastRound ? "[25667] Way to go! Here's your reward for final round!" : "[25701] Awesome! Here is your Bingo round reward!";

            CustomOpenAnimationInvoke = () =>
            {
                GiftBox.TryRunBlendedAnimation("Open", 0.35f, null, true);
            };
        }

        public void ReplaceWithCustomChest(Widget chest)
        {
            // The old gift box is disposed before the swap so only the custom chest stays attached
            // to the dialog.
            GiftBox.UnlinkAndDispose();
            GiftBox = chest;
        }
    }
}
