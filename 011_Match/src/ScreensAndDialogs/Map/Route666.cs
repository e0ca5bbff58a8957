/*
 * Sets up the Route666 event-city map: the arrival spline, six collectibles, and two public static
 * tables of key building and story configs. The collectibles follow the same pattern as RoadTrip.
 * One ExtendedCollectible introduces its character through a task; five AfterBuildingCollectible
 * classes sit on key building indices 0 to 4. Each of the six also overrides its widget name,
 * dialog marker, icon texture and texts. KbConfigs and SoConfigs hold six entries each, and
 * neither has an index field, so an entry is identified only by its position in the array. The
 * icon paths end in SO1 to SO6, one per collectible in creation order.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch;
using TravelMatch.Types.Configs;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
	public class Route666 : EventCityMap
	{
		/// <summary>
		/// The start point is at (-2.5, 3) with zero tangent angle and weight, and the end tangent
		/// angle is zeroed; endPoint's position and weight stay as passed.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-2.5f, 3f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;
			endPoint.TangentAngle = 0f;
		}

		/// <summary>
		/// Creation order matches the level order 1, 11, 21, 31, 41, 51 given by each class's root
		/// widget name.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new Route666Trays(this);
            new Route666GasPumps(this);
            new Route666MonkeyToy(this);
            new Route666Keys(this);
            new Route666Guitars(this);
            new Route666GasolineCans(this);
		}

		/// <summary>
		/// Six key buildings in array order; each HelperMessage names the building that must be
		/// built before new levels unlock. The readonly modifier fixes only the array reference,
		/// not its elements.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs =
		{
			new KeyBuildingConfig
			{
				// Every Image path is under the city's KeyBuildings folder, and the number after
				// KB_ runs 1 to 6 in array order; the bracketed numeric prefixes on the texts are
				// kept as given.
				Name = "[11119]Route666: Teepee Motel",
				Description = "[11151]Route666: Teepee Motel Description",
				HelperMessage = "[11125]Route666: You can't unlock new levels until you've built the Teepee Motel",
				Image = "Game/Levels/Route666/Data/KeyBuildings/KB_1_TeepeeMotel"
			},
			new KeyBuildingConfig
			{
				Name = "[11120]Route666: Cadillac Ranch",
				Description = "[11152]Route666: Cadillac Ranch Description",
				HelperMessage = "[11126]Route666: You can't unlock new levels until you've built the Cadillac Ranch",
				Image = "Game/Levels/Route666/Data/KeyBuildings/KB_2_1_CadillacRanch"
			},
			new KeyBuildingConfig
			{
				Name = "[11121]Route666: Shoe Tree",
				Description = "[11153]Route666: Shoe Tree Description",
				HelperMessage = "[11127]Route666: You can't unlock new levels until you've built the Shoe Tree",
				Image = "Game/Levels/Route666/Data/KeyBuildings/KB_3_1_ShoeTree"
			},
			new KeyBuildingConfig
			{
				Name = "[11122]Route666: Gas Station Museum",
				Description = "[11154]Route666: Gas Station Museum Description",
				HelperMessage = "[11128]Route666: You can't unlock new levels until you've built the Gas Station Museum",
				Image = "Game/Levels/Route666/Data/KeyBuildings/KB_4_GasStationMuseum"
			},
			new KeyBuildingConfig
			{
				Name = "[11123]Route666: Red Rocker",
				Description = "[11155]Route666: Red Rocker Description",
				HelperMessage = "[11129]Route666: You can't unlock new levels until you've built the Red Rocker",
				Image = "Game/Levels/Route666/Data/KeyBuildings/KB_5_1_RedRocker"
			},
			new KeyBuildingConfig
			{
				Name = "[11124]Route666: Giant Statue",
				Description = "[11156]Route666: Giant Statue Description",
				HelperMessage = "[11130]Route666: You can't unlock new levels until you've built the Giant Statue",
				Image = "Game/Levels/Route666/Data/KeyBuildings/KB_6_1_GiantStatue"
			}
		};

		/// <summary>
		/// Six story entries, one per collectible; Route666Rocker is the Character of both the
		/// second and the fifth entry.
		/// </summary>
		public static readonly SoConfig[] SoConfigs =
		{
			new SoConfig
			{
				// CardImage holds numeric strings 2, 16, 22, 34, 46 and 55, which rise with entry
				// order and are stored as strings rather than numbers.
				Title = "[11163]Route666 SO1 Title",
				Description = "[11169]Route666 SO1 Desc",
				Character = "Route666RAW",
				CardName = "[11157]Route666 SO1 Card",
				CardImage = "2"
			},
			new SoConfig
			{
				Title = "[11164]Route666 SO2 Title",
				Description = "[11170]Route666 SO2 Desc",
				Character = "Route666Rocker",
				CardName = "[11158]Route666 SO2 Card",
				CardImage = "16"
			},
			new SoConfig
			{
				Title = "[11165]Route666 SO3 Title",
				Description = "[11171]Route666 SO3 Desc",
				Character = "Route666GSA",
				CardName = "[11159]Route666 SO3 Card",
				CardImage = "22"
			},
			new SoConfig
			{
				Title = "[11166]Route666 SO4 Title",
				Description = "[11172]Route666 SO4 Desc",
				Character = "Route666CarHop",
				CardName = "[11160]Route666 SO4 Card",
				CardImage = "34"
			},
			new SoConfig
			{
				Title = "[11167]Route666 SO5 Title",
				Description = "[11173]Route666 SO5 Desc",
				Character = "Route666Rocker",
				CardName = "[11161]Route666 SO5 Card",
				CardImage = "46"
			},
			new SoConfig
			{
				Title = "[11168]Route666 SO6 Title",
				Description = "[11174]Route666 SO6 Desc",
				Character = "Route666MotelClerk",
				CardName = "[11162]Route666 SO6 Card",
				CardImage = "55"
			}
		};

        /// <summary>
        /// Starting collectible; its icon ends in SO1 and its widget name pairs it with level 1.
        /// </summary>
        class Route666Trays : ExtendedCollectible
        {
            protected override string GetCharacterRootWidgetName()
            {
                return "Level1-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "Route666Collectible1";
            }

            /// <summary>
            /// The icon path is the one override this class has that its RoadTrip counterpart
            /// lacks; the number after SO equals its creation position.
            /// </summary>
            public override string GetIconTexturePath()
            {
                return "Game/Levels/Route666/Data/StoryAni/SO1";
            }

            /// <summary>
            /// Returned unchanged, bracketed numeric prefix included.
            /// </summary>
            protected override string GetInitialString()
            {
                return "[11138]Route666: Car Hop asks for trays at level 1";
            }

            protected override string GetGoalString()
            {
                return "[11139]Route666: Collect all trays";
            }

            /// <summary>
            /// True when the city has level data or an earlier introduction in this process set the
            /// static flag; for zero levels and no prior introduction it is false.
            /// </summary>
            public Route666Trays(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
            {
                // Only a Locked collectible schedules the introduction; any other status leaves
                // the constructor here.
                if (status != BasicCollectible.Status.Locked)
                {
                    return;
                }

                m.Root.Tasks.Add(IntroduceTask);
            }

            /// <summary>
            /// Yields 1f before every check and ends only once m.IsTopDialog() is true and
            /// m.Camera.CameraTargetWidget is null together.
            /// </summary>
            IEnumerator<object> IntroduceTask()
            {
                do
                {
                    yield return 1f;
                } while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
                // While m.closing is set the introduction is skipped and the flag stays false, so
                // a later construction can schedule it again.
                if (!m.closing)
                {
                    // Setting the flag before IntroduceCharacter makes every collectible built
                    // afterwards pass true to the base constructor.
                    characterIntroduced = true;
                    IntroduceCharacter();
                }
            }

            /// <summary>
            /// Static and shared by all Route666Trays instances for the process lifetime; nothing
            /// in this class resets it.
            /// </summary>
            static bool characterIntroduced = false;
        }

        /// <summary>
        /// Key building index 0, level 11, icon SO2.
        /// </summary>
        class Route666GasPumps : AfterBuildingCollectible
        {
            protected override string GetCharacterRootWidgetName()
            {
                return "Level11-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "Route666Collectible2";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/Route666/Data/StoryAni/SO2";
            }

            protected override string GetInitialString()
            {
                return "[11140]Route666: Gas Station Attendant asks for gas pumps at level 11";
            }

            protected override string GetGoalString()
            {
                return "[11141]Route666: Collect all gas pumps";
            }

            /// <summary>
            /// Only the owner and the index go to the base constructor; this class reads no
            /// metadata config.
            /// </summary>
            public Route666GasPumps(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}

			const int AppearsAfterKeyBuildingId = 0;
		}


        /// <summary>
        /// Key building index 1, level 21, icon SO3.
        /// </summary>
        class Route666MonkeyToy : AfterBuildingCollectible
		{
            protected override string GetCharacterRootWidgetName()
            {
                return "Level21-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "Route666Collectible3";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/Route666/Data/StoryAni/SO3";
            }

            protected override string GetInitialString()
            {
                return "[11142]Route666: Roadside Attraction Worker asks for Monkey Toy at level 21";
            }

            protected override string GetGoalString()
            {
                return "[11143]Route666: Collect all Monkey Toy";
            }

            public Route666MonkeyToy(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}

			const int AppearsAfterKeyBuildingId = 1;
		}

        /// <summary>
        /// Key building index 2, level 31, icon SO4.
        /// </summary>
        class Route666Keys : AfterBuildingCollectible
		{
            protected override string GetCharacterRootWidgetName()
            {
                return "Level31-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "Route666Collectible4";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/Route666/Data/StoryAni/SO4";
            }

            protected override string GetInitialString()
            {
                return "[11144]Route666: Motel Clerk asks for keys at level 31";
            }

            protected override string GetGoalString()
            {
                return "[11145]Route666: Collect all keys";
            }

            public Route666Keys(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}

			const int AppearsAfterKeyBuildingId = 2;
		}

        /// <summary>
        /// Key building index 3, level 41, icon SO5.
        /// </summary>
        class Route666Guitars : AfterBuildingCollectible
		{
            protected override string GetCharacterRootWidgetName()
            {
                return "Level41-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "Route666Collectible5";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/Route666/Data/StoryAni/SO5";
            }

            protected override string GetInitialString()
            {
                return "[11146]Route666: Rocker asks for guitars at level 41";
            }

            protected override string GetGoalString()
            {
                return "[11147]Route666: Collect all guitars";
            }

            public Route666Guitars(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}

			const int AppearsAfterKeyBuildingId = 3;
		}

        /// <summary>
        /// Key building index 4, level 51, icon SO6; this is the last collectible created.
        /// </summary>
        class Route666GasolineCans : AfterBuildingCollectible
		{
            protected override string GetCharacterRootWidgetName()
            {
                return "Level51-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "Route666Collectible6";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/Route666/Data/StoryAni/SO6";
            }

            protected override string GetInitialString()
            {
                return "[11148]Route666: Gas Station Attendant asks for gasoline cans at level 51";
            }

            protected override string GetGoalString()
            {
                return "[11149]Route666: Collect all gasoline cans";
            }

            public Route666GasolineCans(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}

			/// <summary>
			/// Highest index here; the five indices 0 to 4 have no gaps.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4;
		}
	}
}
