/*
 * Configures the KeyWest map on top of the shared Map base. It raises the zoom limit while the
 * secret area is being introduced, bends the arrival spline and builds ten story collectibles in a
 * fixed order. Two static tables hold twelve story-object configs and twelve key-building configs
 * with their text keys, characters and image paths. The first collectible derives from
 * ExtendedCollectible; when it is targeted, it queues a coroutine that waits for a free screen,
 * introduces its character and records that in a static flag. The other nine derive from
 * AfterBuildingCollectible and are each tied to a key-building index passed to their base
 * constructor.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class KeyWest : Map
	{
		/// <summary>
		/// Returns the base limit normally. While introdusingSecretArea is set, the cap becomes a
		/// fixed 5, whatever the base value is, and it reverts to the base value as soon as the
		/// flag is cleared.
		/// </summary>
		public override float MapScaleMax
		{
			get
			{
				if (!introdusingSecretArea) {
					return base.MapScaleMax;
				}
				return 5f;
			}
		}

		/// <summary>
		/// Only adjusts the points handed in by the caller. The start gets a fixed position and a
		/// -45 tangent with zero weight, while the end gets only the matching -45 angle and keeps
		/// whatever Position and TangentWeight it already carried.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// TangentWeight is set to 0 only on the start point, so the two ends are weighted
			// differently unless the end point already holds 0.
			startPoint.Position = new Vector2(3f, 0.5f);
			startPoint.TangentAngle = -45f;
			startPoint.TangentWeight = 0f;
			endPoint.TangentAngle = -45f;
		}

		/// <summary>
		/// Each collectible receives this map as owner, and the returned objects are not stored
		/// here, so any tracking of them happens inside their constructors. The order of these
		/// lines is the construction order.
		/// </summary>
		protected override void CreateCollectibles()
		{
			// Built first; unlike the nine after it, its constructor can queue a task under
			// m.Root.
			new KeyWestClipboardsWithTheList(this);
			new KeyWestFloralWreaths(this);
			new KeyWestDiveMasks(this);
			new KeyWestCaps(this);
			new KeyWestSandwiches(this);
			new KeyWestSunglasses(this);
			new KeyWestBinoculars(this);
			new KeyWestBigFishes(this);
			new KeyWestSeaStars(this);
			new KeyWestGolfBalls(this);
		}

		/// <summary>
		/// Holds twelve story-object entries. Because the array size is written as 12, C# rejects
		/// the initializer unless exactly twelve entries follow, so adding or removing one means
		/// changing the size too. Characters repeat across entries (KeyWestGolfer is in the first,
		/// seventh and ninth), and CardImage values rise from 4 to 115 in entry order.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = new SoConfig[12] {
			new SoConfig {
				// Each GoalText contains a {0} placeholder, so whatever fills it must supply at
				// least one argument; if that is done through string.Format, a missing argument
				// throws FormatException.
				Title = "[19176]KeyWest SO1 Title",
				Description = "[19177]KeyWest SO1 Desc",
				Character = "KeyWestGolfer",
				CardName = "[19178]KeyWest SO1 Card",
				CardImage = "4",
				GoalText = "[19179]KeyWest: Drop {0} SO1"
			},
			new SoConfig {
				Title = "[19180]KeyWest SO2 Title",
				Description = "[19181]KeyWest SO2 Desc",
				Character = "KeyWestFisherman",
				CardName = "[19182]KeyWest SO2 Card",
				CardImage = "16",
				GoalText = "[19183]KeyWest: Drop {0} SO2"
			},
			new SoConfig {
				Title = "[19184]KeyWest SO3 Title",
				Description = "[19185]KeyWest SO3 Desc",
				Character = "KeyWestSightseer",
				CardName = "[19186]KeyWest SO3 Card",
				CardImage = "27",
				GoalText = "[19187]KeyWest: Drop {0} SO3"
			},
			new SoConfig {
				Title = "[19188]KeyWest SO4 Title",
				Description = "[19189]KeyWest SO4 Desc",
				Character = "KeyWestDiver",
				CardName = "[19190]KeyWest SO4 Card",
				CardImage = "37",
				GoalText = "[19191]KeyWest: Drop {0} SO4"
			},
			new SoConfig {
				Title = "[19192]KeyWest SO5 Title",
				Description = "[19193]KeyWest SO5 Desc",
				Character = "KeyWestCruiseDirector",
				CardName = "[19194]KeyWest SO5 Card",
				CardImage = "44",
				GoalText = "[19195]KeyWest: Drop {0} SO5"
			},
			new SoConfig {
				Title = "[19196]KeyWest SO6 Title",
				Description = "[19197]KeyWest SO6 Desc",
				Character = "KeyWestDiver",
				CardName = "[19198]KeyWest SO6 Card",
				CardImage = "56",
				GoalText = "[19199]KeyWest: Drop {0} SO6"
			},
			new SoConfig {
				Title = "[19200]KeyWest SO7 Title",
				Description = "[19201]KeyWest SO7 Desc",
				Character = "KeyWestGolfer",
				CardName = "[19202]KeyWest SO7 Card",
				CardImage = "65",
				GoalText = "[19203]KeyWest: Drop {0} SO7"
			},
			new SoConfig {
				Title = "[19204]KeyWest SO8 Title",
				Description = "[19205]KeyWest SO8 Desc",
				Character = "KeyWestFisherman",
				CardName = "[19206]KeyWest SO8 Card",
				CardImage = "78",
				GoalText = "[19207]KeyWest: Drop {0} SO8"
			},
			new SoConfig {
				Title = "[19208]KeyWest SO9 Title",
				Description = "[19209]KeyWest SO9 Desc",
				Character = "KeyWestGolfer",
				CardName = "[19210]KeyWest SO9 Card",
				CardImage = "84",
				GoalText = "[19211]KeyWest: Drop {0} SO9"
			},
			new SoConfig {
				Title = "[19212]KeyWest SO10 Title",
				Description = "[19213]KeyWest SO10 Desc",
				Character = "KeyWestCruiseDirector",
				CardName = "[19214]KeyWest SO10 Card",
				CardImage = "97",
				GoalText = "[19215]KeyWest: Drop {0} SO10"
			},
			new SoConfig {
				Title = "[19216]KeyWest SO11 Title",
				Description = "[19217]KeyWest SO11 Desc",
				Character = "KeyWestSightseer",
				CardName = "[19218]KeyWest SO11 Card",
				CardImage = "108",
				GoalText = "[19219]KeyWest: Drop {0} SO11"
			},
			new SoConfig {
				Title = "[19220]KeyWest SO12 Title",
				Description = "[19221]KeyWest SO12 Desc",
				Character = "KeyWestCruiseDirector",
				CardName = "[19222]KeyWest SO12 Card",
				CardImage = "115",
				GoalText = "[19223]KeyWest: Drop {0} SO12"
			}
		};

		/// <summary>
		/// Holds twelve key buildings, also fixed by the declared size. The entry at index i uses
		/// image KB_(i+1), e.g. index 0 is KB_01 and index 11 is KB_12, and each HelperMessage
		/// repeats that building's own name.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new KeyBuildingConfig[12] {
			new KeyBuildingConfig {
				Name = "[19140]KeyWest: History of Diving Museum",
				Description = "[19141]KeyWest: History of Diving Museum Description",
				HelperMessage = "[19142]KeyWest: You can't unlock new levels until you've built the History of Diving Museum",
				Image = "Game/Levels/KeyWest/Data/KeyBuildings/KB_01"
			},
			new KeyBuildingConfig {
				Name = "[19143]KeyWest: Turtle Hospital",
				Description = "[19144]KeyWest: Turtle Hospital Description",
				HelperMessage = "[19145]KeyWest: You can't unlock new levels until you've built the Turtle Hospital",
				Image = "Game/Levels/KeyWest/Data/KeyBuildings/KB_02"
			},
			new KeyBuildingConfig {
				Name = "[19146]KeyWest: Matheson House",
				Description = "[19147]KeyWest: Matheson House Description",
				HelperMessage = "[19148]KeyWest: You can't unlock new levels until you've built the Matheson House",
				Image = "Game/Levels/KeyWest/Data/KeyBuildings/KB_03"
			},
			new KeyBuildingConfig {
				Name = "[19149]KeyWest: Key West Shipwreck Museum",
				Description = "[19150]KeyWest: Key West Shipwreck Museum Description",
				HelperMessage = "[19151]KeyWest: You can't unlock new levels until you've built the Key West Shipwreck Museum",
				Image = "Game/Levels/KeyWest/Data/KeyBuildings/KB_04"
			},
			new KeyBuildingConfig {
				Name = "[19152]KeyWest: Audubon House & Tropical Gardens",
				Description = "[19153]KeyWest: Audubon House & Tropical Gardens Description",
				HelperMessage = "[19154]KeyWest: You can't unlock new levels until you've built the Audubon House & Tropical Gardens",
				Image = "Game/Levels/KeyWest/Data/KeyBuildings/KB_05"
			},
			new KeyBuildingConfig {
				Name = "[19155]KeyWest: Key West Art & Historical Society – The Custom House",
				Description = "[19156]KeyWest: Key West Art & Historical Society – The Custom House Description",
				HelperMessage = "[19157]KeyWest: You can't unlock new levels until you've built the Key West Art & Historical Society – The Custom House",
				Image = "Game/Levels/KeyWest/Data/KeyBuildings/KB_06"
			},
			new KeyBuildingConfig {
				Name = "[19158]KeyWest: Mel Fisher Maritime Museum",
				Description = "[19159]KeyWest: Mel Fisher Maritime Museum Description",
				HelperMessage = "[19160]KeyWest: You can't unlock new levels until you've built the Mel Fisher Maritime Museum",
				Image = "Game/Levels/KeyWest/Data/KeyBuildings/KB_07"
			},
			new KeyBuildingConfig {
				Name = "[19161]KeyWest: Truman Little White House",
				Description = "[19162]KeyWest: Truman Little White House Description",
				HelperMessage = "[19163]KeyWest: You can't unlock new levels until you've built the Truman Little White House",
				Image = "Game/Levels/KeyWest/Data/KeyBuildings/KB_08"
			},
			new KeyBuildingConfig {
				Name = "[19164]KeyWest: St. Paul's Episcopal Church",
				Description = "[19165]KeyWest: St. Paul's Episcopal Church Description",
				HelperMessage = "[19166]KeyWest: You can't unlock new levels until you've built the St. Paul's Episcopal Church",
				Image = "Game/Levels/KeyWest/Data/KeyBuildings/KB_09"
			},
			new KeyBuildingConfig {
				Name = "[19167]KeyWest: The Ernest Hemingway Home and Museum",
				Description = "[19168]KeyWest: The Ernest Hemingway Home and Museum Description",
				HelperMessage = "[19169]KeyWest: You can't unlock new levels until you've built the The Ernest Hemingway Home and Museum",
				Image = "Game/Levels/KeyWest/Data/KeyBuildings/KB_10"
			},
			new KeyBuildingConfig {
				Name = "[19170]KeyWest: Key West Lighthouse",
				Description = "[19171]KeyWest: Key West Lighthouse Description",
				HelperMessage = "[19172]KeyWest: You can't unlock new levels until you've built the Key West Lighthouse",
				Image = "Game/Levels/KeyWest/Data/KeyBuildings/KB_11"
			},
			new KeyBuildingConfig {
				Name = "[19173]KeyWest: Fort Jefferson",
				Description = "[19174]KeyWest: Fort Jefferson Description",
				HelperMessage = "[19175]KeyWest: You can't unlock new levels until you've built the Fort Jefferson",
				Image = "Game/Levels/KeyWest/Data/KeyBuildings/KB_12"
			}
		};

		/// <summary>
		/// Has no key-building gate; it passes 0 where the later collectibles pass a building
		/// index, and decides at construction whether its character counts as already introduced.
		/// </summary>
		private class KeyWestClipboardsWithTheList : ExtendedCollectible
		{
			/// <summary>
			/// Static, so it is shared by every instance and survives a rebuild of the map within
			/// the same process. Once IntroduceTask sets it, later constructions pass true to the
			/// base even when cityData.Levels is empty.
			/// </summary>
			private static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "KeyWestCollectible1";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/KeyWest/Data/StoryAni/SO1";
			}

			protected override string GetInitialString()
			{
				return "[19120]KeyWest: Cruise director asks for Clipboards with the list at level 1";
			}

			protected override string GetGoalString()
			{
				return "[19121]KeyWest: Collect all Clipboards with the list";
			}

			/// <summary>
			/// The second base argument is true if the city data already lists any level or the
			/// character was introduced earlier. On a first visit with no levels in a fresh
			/// process, both operands are false, so the base receives false.
			/// </summary>
			public KeyWestClipboardsWithTheList(Map owner)  : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, null, 10, false, null)
			{
				// The constructor body runs after the base constructor, so this check sees status
				// as the base left it; only Targeted queues the intro task.
				if (status == CollectibleStatus.Targeted) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// Polls once per yielded 1f until m.IsTopDialog() returns true and m.Camera has no
			/// CameraTargetWidget. The do-while means at least one yield always happens before the
			/// first check, even if both conditions already hold.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1f;
				}
				while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// If m.closing is set when the wait ends, the task finishes without touching the
				// flag. A later instance built with no levels then still passes false and queues
				// the task again if targeted.
				if (!m.closing) {
					// The flag is set before IntroduceCharacter runs, so anything constructed
					// during that call already sees it as true.
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		private class KeyWestFloralWreaths : AfterBuildingCollectible
		{
			/// <summary>
			/// The base constructor receives a literal rather than this constant, so the two must
			/// be kept equal by hand.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "KeyWestCollectible2";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/KeyWest/Data/StoryAni/SO2";
			}

			protected override string GetInitialString()
			{
				return "[19122]KeyWest: Sightseer asks for Floral wreaths at level 11";
			}

			protected override string GetGoalString()
			{
				return "[19123]KeyWest: Collect all Floral wreaths";
			}

			/// <summary>
			/// The leading 0 is the same key-building index as the constant above. The remaining
			/// arguments match every other AfterBuildingCollectible here, so only the index and the
			/// string overrides tell these classes apart.
			/// </summary>
			public KeyWestFloralWreaths(Map owner)  : base(owner, 0, null, null, null, 10, false, null)
			{
			}
		}

		/// <summary>
		/// Like the others, the number in its root widget name (21) matches the level quoted in its
		/// initial string.
		/// </summary>
		private class KeyWestDiveMasks : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "KeyWestCollectible3";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/KeyWest/Data/StoryAni/SO3";
			}

			protected override string GetInitialString()
			{
				return "[19124]KeyWest: Diver asks for Dive masks at level 21";
			}

			protected override string GetGoalString()
			{
				return "[19125]KeyWest: Collect all Dive masks";
			}

			public KeyWestDiveMasks(Map owner)  : base(owner, 1, null, null, null, 10, false, null)
			{
			}
		}

		/// <summary>
		/// Gated on index 2. The next collectible jumps to index 4, so index 3 gates none of the
		/// classes built here.
		/// </summary>
		private class KeyWestCaps : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "KeyWestCollectible4";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/KeyWest/Data/StoryAni/SO4";
			}

			protected override string GetInitialString()
			{
				return "[19126]KeyWest: Fisherman asks for Caps at level 31";
			}

			protected override string GetGoalString()
			{
				return "[19127]KeyWest: Collect all Caps";
			}

			public KeyWestCaps(Map owner)  : base(owner, 2, null, null, null, 10, false, null)
			{
			}
		}

		/// <summary>
		/// Uses index 4 and level 51. The widget levels step by 10 per collectible except here,
		/// where 41 is skipped along with building index 3.
		/// </summary>
		private class KeyWestSandwiches : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "KeyWestCollectible5";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/KeyWest/Data/StoryAni/SO5";
			}

			protected override string GetInitialString()
			{
				return "[19128]KeyWest: Golfer asks for Sandwiches at level 51";
			}

			protected override string GetGoalString()
			{
				return "[19129]KeyWest: Collect all Sandwiches";
			}

			public KeyWestSandwiches(Map owner)  : base(owner, 4, null, null, null, 10, false, null)
			{
			}
		}

		/// <summary>
		/// Uses index 5; its text names the cruise director, the same character as the first
		/// collectible.
		/// </summary>
		private class KeyWestSunglasses : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "KeyWestCollectible6";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/KeyWest/Data/StoryAni/SO6";
			}

			protected override string GetInitialString()
			{
				return "[19130]KeyWest: Cruise director asks for Sunglasses at level 61";
			}

			protected override string GetGoalString()
			{
				return "[19131]KeyWest: Collect all Sunglasses";
			}

			public KeyWestSunglasses(Map owner)  : base(owner, 5, null, null, null, 10, false, null)
			{
			}
		}

		/// <summary>
		/// Uses index 6; the following collectible moves to index 8 and level 91, skipping index 7
		/// and level 81.
		/// </summary>
		private class KeyWestBinoculars : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "KeyWestCollectible7";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/KeyWest/Data/StoryAni/SO7";
			}

			protected override string GetInitialString()
			{
				return "[19132]KeyWest: Sightseer asks for Binoculars at level 71";
			}

			protected override string GetGoalString()
			{
				return "[19133]KeyWest: Collect all Binoculars";
			}

			public KeyWestBinoculars(Map owner)  : base(owner, 6, null, null, null, 10, false, null)
			{
			}
		}

		private class KeyWestBigFishes : AfterBuildingCollectible
		{
			/// <summary>
			/// Changing this constant alone has no effect on gating, because the literal 8 in the
			/// constructor below is what reaches the base.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "KeyWestCollectible8";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/KeyWest/Data/StoryAni/SO8";
			}

			protected override string GetInitialString()
			{
				return "[19134]KeyWest: Fisherman asks for Big fishes at level 91";
			}

			protected override string GetGoalString()
			{
				return "[19135]KeyWest: Collect all Big fishes";
			}

			public KeyWestBigFishes(Map owner)  : base(owner, 8, null, null, null, 10, false, null)
			{
			}
		}

		/// <summary>
		/// Uses index 9, directly after the previous collectible's 8, so no building index is
		/// skipped between them.
		/// </summary>
		private class KeyWestSeaStars : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "KeyWestCollectible9";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/KeyWest/Data/StoryAni/SO9";
			}

			protected override string GetInitialString()
			{
				return "[19136]KeyWest: Diver asks for Sea stars at level 101";
			}

			protected override string GetGoalString()
			{
				return "[19137]KeyWest: Collect all Sea stars";
			}

			public KeyWestSeaStars(Map owner)  : base(owner, 9, null, null, null, 10, false, null)
			{
			}
		}

		/// <summary>
		/// The last collectible built, on index 10 and level 111; index 11 gates none of the
		/// classes here.
		/// </summary>
		private class KeyWestGolfBalls : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "KeyWestCollectible10";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/KeyWest/Data/StoryAni/SO10";
			}

			protected override string GetInitialString()
			{
				return "[19138]KeyWest: Golfer asks for Golf balls at level 111";
			}

			protected override string GetGoalString()
			{
				return "[19139]KeyWest: Collect all Golf balls";
			}

			/// <summary>
			/// Its marker KeyWestCollectible10 and icon SO10 continue the 1-to-10 numbering shared
			/// by all ten classes, which counts collectibles in order rather than building indices.
			/// </summary>
			public KeyWestGolfBalls(Map owner)  : base(owner, 10, null, null, null, 10, false, null)
			{
			}
		}
	}
}
