/*
 * Travel pass reward avatar element. Its asset path is built from the element's type and name, it
 * has no unlock message, and it counts down the travel pass's own time left. It unlocks only when
 * both the base rule and the travel pass allow it.
 */
using System;
using Lime;
using Match.Avatars.SelectAvatarDialog;
using Match.BuildYourIsland.Animations;

namespace Match.Avatars.Special
{
    
    public class TravelPassAvatarElementModel : TimedAvatarElementModel
    {
        public override string AssetPath => $"Shell/Ui/Social/Avatars/{Data.Type}/Reward/{Data.Name}";
        public override string UnlockMessage => null;
        public override string SeenTypeAnimationName { get; } = "NewIndication";
        public override bool IsUnlocked(GameProgress progress)
        {
            return base.IsUnlocked(progress) && The.EventManager.TravelPass.IsAvatarElementAvailable(Data);
        }

        public override TimeSpan GetTimeLeft()
        {
            return The.EventManager.TravelPass.GetTimeLeft();
        }

        public TravelPassAvatarElementModel(AvatarElementData data) : base(data)
        {
        }
    }
}
