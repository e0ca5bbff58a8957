/*
 * Sets up the Cancun map, which derives from EventCityMap rather than Map and has four
 * collectibles and no Events class. CancunDragonFruit is an ExtendedCollectible that, while its
 * status is default, queues a task introducing its character once the map is the top dialog and
 * the camera has no target. The other three are AfterBuildingCollectible subclasses tied to
 * building ids 0, 1 and 2. All four pass a null metadata config and override the widget name,
 * dialog marker and initial and goal strings.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map;

public class Cancun : EventCityMap
{
    /// <summary>
    /// Start at (2.8, -3.7) with zero tangent angle and weight, and an end tangent angle of 0.
    /// </summary>
    protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
    {
        startPoint.Position = new Vector2(2.8f, -3.7f);
        startPoint.TangentAngle = 0f;
        startPoint.TangentWeight = 0f;
        endPoint.TangentAngle = 0f;
    }

    protected override void CreateCollectibles()
    {
        new CancunDragonFruit(this);
        new CancunStones(this);
        new CancunHat(this);
        new CancunScubaTanks(this);
    }

    private class CancunDragonFruit : ExtendedCollectible
    {
        /// <summary>
        /// Static, so the introduction is remembered across every Cancun map built in the same
        /// process.
        /// </summary>
        private static bool characterIntroduced;

        /// <summary>
        /// The base flag is true when the city has level data or the character was already
        /// introduced.
        /// </summary>
        public CancunDragonFruit(Map owner)
            : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, null, 10)
        {
            if (status == default)
            {
                m.Root.Tasks.Add(IntroduceTask);
            }
        }

        protected override string GetCharacterRootWidgetName()
        {
            return "Level1-Collectible";
        }

        public override string GetDialogMarkerName()
        {
            return "CancunCollectible1";
        }

        protected override string GetInitialString()
        {
            return "[9549]Cancun: Local 1 asks for Dragon fruit at level 1";
        }

        protected override string GetGoalString()
        {
            return "[9550]Cancun: Collect all Dragon fruit";
        }

        /// <summary>
        /// Yields 1f repeatedly until the map is the top dialog with no camera target widget. It
        /// then sets the flag and calls IntroduceCharacter, but only if the map is not closing.
        /// </summary>
        private IEnumerator<object> IntroduceTask()
        {
            do
            {
                yield return 1f;
            } while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
            if (!m.closing)
            {
                characterIntroduced = true;
                IntroduceCharacter();
            }
        }
    }

    /// <summary>
    /// The widget name, marker number and level in the text all advance together: Level11, 2 and
    /// level 11 here.
    /// </summary>
    private class CancunStones(Map owner)
        : AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId, null, null, null, 10)
    {
        private const int AppearsAfterKeyBuildingId = 0;

        protected override string GetCharacterRootWidgetName()
        {
            return "Level11-Collectible";
        }

        public override string GetDialogMarkerName()
        {
            return "CancunCollectible2";
        }

        protected override string GetInitialString()
        {
            return "[9551]Cancun: Local 2 asks for stones at level 11";
        }

        protected override string GetGoalString()
        {
            return "[9552]Cancun: Collect all stones";
        }
    }

    /// <summary>
    /// Appears after building 1, on the Level21 widget.
    /// </summary>
    private class CancunHat(Map owner)
        : AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId, null, null, null, 10)
    {
        private const int AppearsAfterKeyBuildingId = 1;

        protected override string GetCharacterRootWidgetName()
        {
            return "Level21-Collectible";
        }

        public override string GetDialogMarkerName()
        {
            return "CancunCollectible3";
        }

        protected override string GetInitialString()
        {
            return "[9553]Cancun: Local 3 asks for hat at level 21";
        }

        protected override string GetGoalString()
        {
            return "[9554]Cancun: Collect all hat";
        }
    }

    /// <summary>
    /// Appears after building 2, the last building id used in this map.
    /// </summary>
    private class CancunScubaTanks(Map owner)
        : AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId, null, null, null, 10)
    {
        private const int AppearsAfterKeyBuildingId = 2;

        protected override string GetCharacterRootWidgetName()
        {
            return "Level31-Collectible";
        }

        public override string GetDialogMarkerName()
        {
            return "CancunCollectible4";
        }

        protected override string GetInitialString()
        {
            return "[9555]Cancun: Local 4 asks for scuba tanks at level 31";
        }

        protected override string GetGoalString()
        {
            return "[9556]Cancun: Collect all scuba tanks";
        }
    }
}
