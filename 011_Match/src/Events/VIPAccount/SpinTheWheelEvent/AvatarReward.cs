/*
 * Plays the flying VIP avatar reward over a given root widget. The constructor starts loading the
 * asset, and Apply waits for it. Apply then fills in the avatar, sizes the reward to the world and
 * homes it on a target widget. It temporarily raises another widget between the reward and its
 * effects and forwards the "AnimatePassport" marker to a callback.
 */
using System.Collections.Generic;
using Lime;
using Match.Avatars;
using Match.ScreensAndDialogs.SceneElements;
using TravelMatch.Types.Components;

namespace Match.Events.VIPAccount.SpinTheWheelEvent
{
    public class AvatarReward
    {
        private readonly AssetLoader<Widget>.AssetResult avatarFlyingReward;
        private readonly WaitPredicate flyingRewardWaitPredicate;

        public AvatarReward()
        {
            // Loading begins here rather than in Apply, so it can finish while the caller does
            // other work before Apply waits on the predicate.
            flyingRewardWaitPredicate = new NodeAssetLoader<Widget>(
                "Shell/Events/VIPAccount/SpinTheWheel/AvatarFlyingReward",
                out avatarFlyingReward).LoadAsync();
        }

        public IEnumerator<object> Apply(Widget root, Widget target, Widget layerRaiseWidget, System.Action onAnimatePassport)
        {
            yield return flyingRewardWaitPredicate;

            var rewardWidget = avatarFlyingReward.Asset;

            AvatarElement.Create(rewardWidget["AvatarGroup"], null, null)
                .SetAvatarElement(AvatarLibraryHelper.VipAccountAvatarElementData);

            root.AddNode(rewardWidget);
            rewardWidget.Id = "AvatarReward";
            rewardWidget.Layer = 25;
            rewardWidget.Size = The.World.Size;
            rewardWidget.CenterOnParent();

            rewardWidget.Components.GetOrAdd<SplineHomingComponent>().Target = target;

            // The raised widget goes to 26, one above the reward's 25, and the reward's FXs go to
            // 27. Its own layer is put back only after "Start" finishes playing.
            var savedLayer = layerRaiseWidget.Layer;
            layerRaiseWidget.Layer = rewardWidget.Layer + 1;
            rewardWidget["FXs"].Layer = layerRaiseWidget.Layer + 1;

            var marker = rewardWidget.DefaultAnimation.Markers.Find("AnimatePassport");
            marker.CustomAction += onAnimatePassport;

            yield return rewardWidget.RunAnimation("Start");

            layerRaiseWidget.Layer = savedLayer;
        }
    }
}
