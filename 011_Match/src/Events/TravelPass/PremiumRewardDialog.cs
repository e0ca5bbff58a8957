/*
 * Presents TravelPass premium rewards through UniversalRewardDialog, using a fixed gift-box scene,
 * the event folder's CoolShadeLess scene, a set description and AutoOpen turned on.
 */
using System.Collections.Generic;
using Match.RewardDialogs.New;

namespace Match.Events.TravelPass;

public class PremiumRewardDialog : UniversalRewardDialog
{
    public PremiumRewardDialog(TravelPassEvent @event, IEnumerable<ChestBonus> rewards)
        : base("Shell/UiScenes/RandomRewardGiftBoxes/GiftBoxRed", @event.GetFolderPath() + "/CoolShadeLess", rewards)
    {
        Description = "[33826]TravelPass event reward dialog description";
        AutoOpen = true;
    }
}
