/*
 * Sets up the Moon Landing event city map. It publishes static tables of four key-building configs
 * and four story configs, declares four collectibles and sets the arrival path. The first
 * collectible, Wrenches, is not tied to a key building. When it has not been introduced, its
 * constructor schedules a task that waits for a quiet moment on the map and then introduces the
 * character. The other three are `AfterBuildingCollectible` subclasses gated on key-building ids
 * 0, 1 and 2 with 10 items each.
 */
using System.Collections.Generic;
using Lime;
using Match;
using TravelMatch;
using TravelMatch.Types;
using Match.ScreensAndDialogs.Map;
using TravelMatch.Types.Sam;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class MoonLanding : EventCityMap
	{
		/// <summary>
		/// Four entries, each holding localized name, description and helper-message keys plus an
		/// image path running KB_01 to KB_04. The array is static, so every map instance shares it.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new KeyBuildingConfig [] {
			new KeyBuildingConfig {
				Name = "[17190]MoonLanding: SLS Mobile Launcher",
				Description = "[17191]MoonLanding: SLS Mobile Launcher Description",
				HelperMessage = "[17192]MoonLanding: You can't unlock new levels until you've built the SLS Mobile Launcher",
				Image = "Game/Levels/MoonLanding/Data/KeyBuildings/KB_01",
			},

			new KeyBuildingConfig {
				Name = "[17193]MoonLanding: Apollo/Saturn V Center",
				Description = "[17194]MoonLanding: Apollo/Saturn V Center Description",
				HelperMessage = "[17195]MoonLanding: You can't unlock new levels until you've built the Apollo/Saturn V Center",
				Image = "Game/Levels/MoonLanding/Data/KeyBuildings/KB_02",
			},

			new KeyBuildingConfig {
				Name = "[17196]MoonLanding: Launch Control Center",
				Description = "[17197]MoonLanding: Launch Control Center Description",
				HelperMessage = "[17198]MoonLanding: You can't unlock new levels until you've built the Launch Control Center",
				Image = "Game/Levels/MoonLanding/Data/KeyBuildings/KB_03",
			},

			new KeyBuildingConfig {
				Name = "[17199]MoonLanding: Vehicle Assembly Building",
				Description = "[17200]MoonLanding: Vehicle Assembly Building Description",
				HelperMessage = "[17201]MoonLanding: You can't unlock new levels until you've built the Vehicle Assembly Building",
				Image = "Game/Levels/MoonLanding/Data/KeyBuildings/KB_04",
			},
		};


		/// <summary>
		/// Four story entries, each naming a character, a card and a card image. `GoalText`
		/// contains a `{0}` placeholder for a count to be formatted in.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = new SoConfig [] {
			new SoConfig {
				Title = "[17202]MoonLanding SO1 Title",
				Description = "[17203]MoonLanding SO1 Desc",
				Character = "MoonLandingAstronaut",
				CardName = "[17204]MoonLanding SO1 Card",
				CardImage = "2",
				GoalText = "[17205]MoonLanding: Drop {0} SO1",
			},

			new SoConfig {
				Title = "[17206]MoonLanding SO2 Title",
				Description = "[17207]MoonLanding SO2 Desc",
				Character = "MoonLandingGroundCrew",
				CardName = "[17208]MoonLanding SO2 Card",
				CardImage = "17",
				GoalText = "[17209]MoonLanding: Drop {0} SO2",
			},

			new SoConfig {
				Title = "[17210]MoonLanding SO3 Title",
				Description = "[17211]MoonLanding SO3 Desc",
				Character = "MoonLandingMathematician",
				CardName = "[17212]MoonLanding SO3 Card",
				CardImage = "25",
				GoalText = "[17213]MoonLanding: Drop {0} SO3",
			},

			new SoConfig {
				Title = "[17214]MoonLanding SO4 Title",
				Description = "[17215]MoonLanding SO4 Desc",
				Character = "MoonLandingEngineer",
				CardName = "[17216]MoonLanding SO4 Card",
				CardImage = "32",
				GoalText = "[17217]MoonLanding: Drop {0} SO4",
			},
		};

		/// <summary>
		/// The only collectible in this file without a key-building gate; it is introduced by
		/// `IntroduceTask` instead.
		/// </summary>
		class MoonLandingWrenches : ExtendedCollectible
		{
			protected override string GetCharacterRootWidgetName () => "Level1-Collectible";

			public override string GetDialogMarkerName ()
			{
				return "MoonLandingCollectible1";
			}

			public override string GetIconTexturePath ()
			{
				return "Game/Levels/MoonLanding/Data/StoryAni/SO1";
			}

			protected override string GetInitialString () => "[17182]MoonLanding: Ground Crew asks for Wrenches at level 1";

			protected override string GetGoalString () => "[17183]MoonLanding: Collect all Wrenches";

			/// <summary>
			/// Static, so it is shared by every instance for the whole process run. Once it is set,
			/// later constructions pass true even when the city has no levels.
			/// </summary>
			static bool characterIntroduced;

			/// <summary>
			/// Passes true when the city already has at least one level or the character was
			/// introduced earlier. The intro task is only scheduled when the resulting status is
			/// `Unintroduced`.
			/// </summary>
			public MoonLandingWrenches (Map owner) : base (owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				if (status == CollectibleStatus.Unintroduced) {
					m.Root.Tasks.Add (IntroduceTask);
				}
			}

			IEnumerator <object> IntroduceTask ()
			{
				// The do-while always yields `1f` at least once before checking. It keeps waiting
				// until the map is the top dialog and the camera has no target widget.
				do {
					yield return 1f;
				} while (!m.IsTopDialog () || m.Camera.CameraTargetWidget != null);
				// If the map began closing during the wait, nothing happens and the flag stays
				// false. The flag is set before `IntroduceCharacter` runs.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter ();
				}
			}
		}

		/// <summary>
		/// For these three gated collectibles, key-building id n gives widget Level(10 × (n + 1) +
		/// 1), marker MoonLandingCollectible(n + 2) and icon SO(n + 2). For example, id 1 gives
		/// Level21, MoonLandingCollectible3 and SO3.
		/// </summary>
		class MoonLandingCards : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName () => "Level11-Collectible";

			public override string GetDialogMarkerName ()
			{
				return "MoonLandingCollectible2";
			}

			public override string GetIconTexturePath ()
			{
				return "Game/Levels/MoonLanding/Data/StoryAni/SO2";
			}

			protected override string GetInitialString () => "[17184]MoonLanding: Mathematician asks for Cards at level 11";

			protected override string GetGoalString () => "[17185]MoonLanding: Collect all Cards";

			public MoonLandingCards (Map owner) : base (owner, AppearsAfterKeyBuildingId, itemsCount: 10) { }
		}

		class MoonLandingHeadsets : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName () => "Level21-Collectible";

			public override string GetDialogMarkerName ()
			{
				return "MoonLandingCollectible3";
			}

			public override string GetIconTexturePath ()
			{
				return "Game/Levels/MoonLanding/Data/StoryAni/SO3";
			}

			protected override string GetInitialString () => "[17186]MoonLanding: Engineer asks for Headsets at level 21";

			protected override string GetGoalString () => "[17187]MoonLanding: Collect all Headsets";

			public MoonLandingHeadsets (Map owner) : base (owner, AppearsAfterKeyBuildingId, itemsCount: 10) { }
		}

		class MoonLandingHelmets : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName () => "Level31-Collectible";

			public override string GetDialogMarkerName ()
			{
				return "MoonLandingCollectible4";
			}

			public override string GetIconTexturePath ()
			{
				return "Game/Levels/MoonLanding/Data/StoryAni/SO4";
			}

			protected override string GetInitialString () => "[17188]MoonLanding: Astronaut asks for Helmets at level 31";

			protected override string GetGoalString () => "[17189]MoonLanding: Collect all Helmets";

			public MoonLandingHelmets (Map owner) : base (owner, AppearsAfterKeyBuildingId, itemsCount: 10) { }
		}

		/// <summary>
		/// Places the start point at (3.5, 3.5) with zero tangent angle and weight. The end point
		/// only has its angle reset.
		/// </summary>
		protected override void SetupArrivalSplinePoints (SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2 (3.5f, 3.5f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// Builds all four collectibles with this map as owner. The Wrenches constructor may queue
		/// its intro task on `Root.Tasks`.
		/// </summary>
		protected override void CreateCollectibles ()
		{
			new MoonLandingWrenches (this);
			new MoonLandingCards (this);
			new MoonLandingHeadsets (this);
			new MoonLandingHelmets (this);
		}
	}
}
