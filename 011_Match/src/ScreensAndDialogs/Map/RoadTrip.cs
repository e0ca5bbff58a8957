/*
 * Sets up the RoadTrip event-city map: a fixed arrival spline start and six collectibles whose
 * widget names, dialog markers and texts come from overrides rather than metadata configs.
 * CreateCollectibles builds each collectible with this map as owner. The first passes an
 * introduction flag to its ExtendedCollectible base and, while still Locked, adds a task that
 * waits on the map before introducing its character. The other five pass key building indices 0
 * through 4 to AfterBuildingCollectible. Each root widget name pairs a collectible with a level:
 * 1, 11, 21, 31, 41 and 51, a step of ten.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch;
using TravelMatch.Types.Configs;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
	public class RoadTrip : EventCityMap
	{
		/// <summary>
		/// The start point sits at (-2.5, 3) with zero tangent angle and weight, and the end
		/// point's tangent angle is zeroed as well; endPoint's position and weight keep the
		/// caller's values.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-2.5f, 3f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;
			endPoint.TangentAngle = 0f;
		}

		/// <summary>
		/// The six collectibles are created in the order of their levels, 1 through 51.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new RoadTripTrays(this);
			new RoadTripGasPumps(this);
			new RoadTripMonkeyToy(this);
			new RoadTripKeys(this);
			new RoadTripGuitars(this);
			new RoadTripGasolineCans(this);
		}

        /// <summary>
        /// Unlike the other five, this collectible has no key building index; its base constructor
        /// receives only the owner and the introduction flag.
        /// </summary>
        class RoadTripTrays : ExtendedCollectible
        {
            /// <summary>
            /// This widget name ties the collectible to level 1, the same level cited in its
            /// initial string.
            /// </summary>
            protected override string GetCharacterRootWidgetName()
            {
                return "Level1-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "RoadTripCollectible1";
            }

            /// <summary>
            /// The strings carry a bracketed numeric prefix before the text and are returned
            /// unchanged.
            /// </summary>
            protected override string GetInitialString()
            {
                return "[11138]RoadTrip: Car Hop asks for trays at level 1";
            }

            protected override string GetGoalString()
            {
                return "[11139]RoadTrip: Collect all trays";
            }

            /// <summary>
            /// True when the city has any level data or the static flag was set by an earlier
            /// introduction in this process; a new city with zero levels passes false.
            /// </summary>
            public RoadTripTrays(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
            {
                // Only a Locked collectible schedules the introduction task; any other status
                // returns right away.
                if (status != BasicCollectible.Status.Locked)
                {
                    return;
                }

                m.Root.Tasks.Add(IntroduceTask);
            }

            /// <summary>
            /// Yields 1f at least once, then keeps yielding until m.IsTopDialog() is true and
            /// m.Camera.CameraTargetWidget is null at the same check.
            /// </summary>
            IEnumerator<object> IntroduceTask()
            {
                do
                {
                    yield return 1f;
                } while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
                // When m.closing is set, the character is not introduced and the flag stays false.
                if (!m.closing)
                {
                    // The flag is set before IntroduceCharacter, so any later construction already
                    // sees true.
                    characterIntroduced = true;
                    IntroduceCharacter();
                }
            }

            /// <summary>
            /// Shared by all RoadTripTrays instances for the life of the process. It is separate
            /// from the same-named fields in other nested classes, because each class has its own
            /// static.
            /// </summary>
            static bool characterIntroduced = false;
        }

        /// <summary>
        /// Appears after key building index 0; its widget name and texts point to level 11.
        /// </summary>
        class RoadTripGasPumps : AfterBuildingCollectible
        {
            protected override string GetCharacterRootWidgetName()
            {
                return "Level11-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "RoadTripCollectible2";
            }

            protected override string GetInitialString()
            {
                return "[11140]RoadTrip: Gas Station Attendant asks for gas pumps at level 11";
            }

            protected override string GetGoalString()
            {
                return "[11141]RoadTrip: Collect all gas pumps";
            }

            /// <summary>
            /// The base constructor receives only the owner and the index; no metadata config or
            /// null placeholders are passed, unlike the Rio collectibles.
            /// </summary>
            public RoadTripGasPumps(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}

			const int AppearsAfterKeyBuildingId = 0;
		}


        /// <summary>
        /// Key building index 1, paired with level 21 through its widget name.
        /// </summary>
        class RoadTripMonkeyToy : AfterBuildingCollectible
		{
            protected override string GetCharacterRootWidgetName()
            {
                return "Level21-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "RoadTripCollectible3";
            }

            protected override string GetInitialString()
            {
                return "[11142]RoadTrip: Roadside Attraction Worker asks for Monkey Toy at level 21";
            }

            protected override string GetGoalString()
            {
                return "[11143]RoadTrip: Collect all Monkey Toy";
            }

            public RoadTripMonkeyToy(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}

			const int AppearsAfterKeyBuildingId = 1;
		}

        /// <summary>
        /// Key building index 2, paired with level 31.
        /// </summary>
        class RoadTripKeys : AfterBuildingCollectible
		{
            protected override string GetCharacterRootWidgetName()
            {
                return "Level31-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "RoadTripCollectible4";
            }

            protected override string GetInitialString()
            {
                return "[11144]RoadTrip: Motel Clerk asks for keys at level 31";
            }

            protected override string GetGoalString()
            {
                return "[11145]RoadTrip: Collect all keys";
            }

            public RoadTripKeys(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}

			const int AppearsAfterKeyBuildingId = 2;
		}

        /// <summary>
        /// Key building index 3, paired with level 41.
        /// </summary>
        class RoadTripGuitars : AfterBuildingCollectible
		{
            protected override string GetCharacterRootWidgetName()
            {
                return "Level41-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "RoadTripCollectible5";
            }

            protected override string GetInitialString()
            {
                return "[11146]RoadTrip: Rocker asks for guitars at level 41";
            }

            protected override string GetGoalString()
            {
                return "[11147]RoadTrip: Collect all guitars";
            }

            public RoadTripGuitars(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}

			const int AppearsAfterKeyBuildingId = 3;
		}

        /// <summary>
        /// Key building index 4, paired with level 51, the last collectible created.
        /// </summary>
        class RoadTripGasolineCans : AfterBuildingCollectible
		{
            protected override string GetCharacterRootWidgetName()
            {
                return "Level51-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "RoadTripCollectible6";
            }

            protected override string GetInitialString()
            {
                return "[11148]RoadTrip: Gas Station Attendant asks for gasoline cans at level 51";
            }

            protected override string GetGoalString()
            {
                return "[11149]RoadTrip: Collect all gasoline cans";
            }

            public RoadTripGasolineCans(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}

			/// <summary>
			/// The five AfterBuildingCollectible classes here cover indices 0 to 4 with no gaps.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4;
		}
	}
}
