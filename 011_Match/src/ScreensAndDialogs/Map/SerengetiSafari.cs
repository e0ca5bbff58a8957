/*
 * Sets up the SerengetiSafari event map, with a maximum map scale of 2, a fixed start point for
 * the arrival spline, and four collectibles. The first, built on ExtendedCollectible, can schedule
 * a polling task that introduces its character once the map is the top dialog with no camera
 * target, and records that in a static flag. The other three pass 0, 1 and 2 to
 * AfterBuildingCollectible, matching levels 11, 21 and 31 in their text and widget names.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
    public class SerengetiSafari : EventCityMap
    {
        /// <summary>
        /// An expression-bodied override that returns 2 on every read.
        /// </summary>
        public override float MapScaleMax => 2;

        /// <summary>
        /// The start point is (-7, -1) with zero tangent angle and weight. The end point keeps its
        /// position and only gets a zero tangent angle.
        /// </summary>
        protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
        {
            startPoint.Position = new Vector2(-7, -1);
            startPoint.TangentAngle = 0;
            startPoint.TangentWeight = 0;
            endPoint.TangentAngle = 0;
        }

        /// <summary>
        /// Four collectibles instead of the ten in the city maps. None is stored here, and each
        /// receives this map as owner.
        /// </summary>
        protected override void CreateCollectibles()
        {
            new SerengetiSafariMicrophones(this);
            new SerengetiSafariCorkHats(this);
            new SerengetiSafariSausages(this);
            new SerengetiSafariBirthdayInvations(this);
        }

        private class SerengetiSafariMicrophones : ExtendedCollectible
        {
            /// <summary>
            /// The field is static, so it is shared by every instance for the process lifetime.
            /// Once set, a later map with no levels passes true to the base.
            /// </summary>
            private static bool characterIntroduced;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level1-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "SerengetiSafariCollectible1";
            }

            protected override string GetInitialString()
            {
                return "[13523]SerengetiSafari: Hyena asks for microphones at level 1";
            }

            protected override string GetGoalString()
            {
                return "[13524]SerengetiSafari: Collect all microphones";
            }

            /// <summary>
            /// The second argument is true if the city has any level entry or the flag is set. For
            /// example, Count 0 with the flag false gives false.
            /// </summary>
            public SerengetiSafariMicrophones(Map owner) : base(owner,
                owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, null, 10, false, null)
            {
                // Only Status.Introduce, as left by the base constructor, adds the task to the map
                // root.
                if (status == Status.Introduce)
                {
                    m.Root.Tasks.Add(IntroduceTask);
                }
            }

            private IEnumerator<object> IntroduceTask()
            {
                for (;;)
                {
                    yield return 1.0f;
                    // Both conditions are rechecked after each 1.0f yield, and this break is the
                    // loop's only exit.
                    if (m.IsTopDialog() && m.Camera.CameraTargetWidget == null) break;
                }

                // When the map is closing, the task ends without setting the flag or introducing
                // the character.
                if (!m.closing)
                {
                    characterIntroduced = true;
                    IntroduceCharacter();
                }
            }
        }

        private class SerengetiSafariCorkHats : AfterBuildingCollectible
        {
            /// <summary>
            /// The literal 0 in the constructor repeats this value, so the two must be changed
            /// together.
            /// </summary>
            private const int AppearsAfterKeyBuildingId = 0;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level11-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "SerengetiSafariCollectible2";
            }

            protected override string GetInitialString()
            {
                return "[13525]SerengetiSafari: Rhinoceros asks for Cork hats at level 11";
            }

            protected override string GetGoalString()
            {
                return "[13526]SerengetiSafari: Collect all Cork hats";
            }

            public SerengetiSafariCorkHats(Map owner) : base(owner, 0, null, null, null, 10, false, null)
            {
            }
        }

        private class SerengetiSafariSausages : AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 1;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level21-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "SerengetiSafariCollectible3";
            }

            protected override string GetInitialString()
            {
                return "[13527]SerengetiSafari: Leopard asks for sausages at level 21";
            }

            protected override string GetGoalString()
            {
                return "[13528]SerengetiSafari: Collect all sausages";
            }

            public SerengetiSafariSausages(Map owner) : base(owner, 1, null, null, null, 10, false, null)
            {
            }
        }

        private class SerengetiSafariBirthdayInvations : AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 2;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level31-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "SerengetiSafariCollectible4";
            }

            protected override string GetInitialString()
            {
                return "[13529]SerengetiSafari: Giraffe asks for birthday invations at level 31";
            }

            protected override string GetGoalString()
            {
                return "[13530]SerengetiSafari: Collect all birthday invations";
            }

            /// <summary>
            /// 2 maps to level 31 by the rule 10 × (2 + 1) + 1, the same as in the city maps.
            /// </summary>
            public SerengetiSafariBirthdayInvations(Map owner) : base(owner, 2, null, null, null, 10, false, null)
            {
            }
        }
    }
}
