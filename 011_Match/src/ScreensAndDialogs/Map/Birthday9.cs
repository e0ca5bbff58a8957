/*
 * Runs a birthday event map whose central cake widget tracks key-building progress through markers
 * on its Progress animation. Each newly built key building sends the camera to the cake for its
 * step, then back to the saved view, before the base animation runs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.RewardDialogs.New;

namespace Match.ScreensAndDialogs.Map
{
    public class Birthday9 : EventCityMap
    {
        protected override IEnumerator<object> SetupControlsAsync()
        {
            yield return base.SetupControlsAsync();
            // Jumps the cake to the marker named after the built count, e.g. "3" when three key
            // buildings are built.
            map["Common/Cake"].TryRunAnimation(cityData.KeyBuildings.Count(b => b).ToString(), "Progress");
        }

        protected override IEnumerator<object> AnimateMapAfterKeyBuildingBuilt(int buildingId, Widget cityblockAnimation, Widget common, string animName)
        {
            var cake = common["Cake"];
            var target = cake["CameraTarget"];

            // Saved so the camera can return to the player's own view after the cake plays.
            var initialCameraPos = Camera.ViewPos;
            var initialCameraScale = Camera.TargetViewScale;
            Camera.ZoomAndFlyTo(target, MapScaleMax, false, false, true);
            yield return Camera.WaitForCameraFlyingToViewTarget();

            yield return cake.RunAnimation(animName, "Progress");
            Camera.ZoomAndFlyTo(initialCameraPos, initialCameraScale, false, false, true, false, true, null);
            yield return Camera.WaitForCameraFlyingToViewTarget();


            yield return base.AnimateMapAfterKeyBuildingBuilt(buildingId, cityblockAnimation, common, animName);
        }

        protected override IEnumerator<object> CityCompletionTask()
        {
            Widget cake = map["Cake"];

            // Here the reward comes before the cake's Final animation.
            yield return RewardCompletionTask(null);

            Camera.ResetDragging();
            yield return cake.RunAnimation("Final", "Progress");

            yield return StartNextTownTransition();

            FireEventCityEnd();
        }

        protected override void OnAfterShowRewardDialog()
        {
            base.OnAfterShowRewardDialog();
            Camera.ZoomAndFlyTo(map["Cake"]["CameraTarget"], MapScaleMax, true, false, true);
        }
    }
}
