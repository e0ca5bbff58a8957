/*
 * Configures the Luxembourg map on top of Map. It holds two static tables of twelve entries each,
 * sets where the arrival path starts, and defines ten collectibles. CreateCollectibles builds the
 * collectibles in a fixed order and hands each one the map. The first collectible derives from
 * ExtendedCollectible and may queue a task that waits on the dialog stack and the camera before it
 * introduces its character. The other nine derive from AfterBuildingCollectible and pass only a
 * key building index. The nested classes supply fixed widget, marker, texture and text names to
 * their bases through overrides.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch.Types;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	/// <summary>
	/// Adds no instance state of its own; everything specific to this map is either a static table
	/// or an override.
	/// </summary>
	public class Luxembourg : Map
	{
		/// <summary>
		/// Twelve key building entries, index 0 to 11, each pairing display strings with an image
		/// path numbered one above its position (entry 0 uses KB_01). Declared with new, so it
		/// hides any same-named member inherited from Map: code that reads the array through Map
		/// does not reach this one, only code that names Luxembourg does.
		/// </summary>
		public new static readonly KeyBuildingConfig[] KbConfigs = new KeyBuildingConfig[] {
			new KeyBuildingConfig {
				Name = "[15980]Luxembourg: 1",
				Description = "[15981]Luxembourg:  Description1",
				HelperMessage = "[15982]Luxembourg: You can't unlock new levels until you've built the 1",
				Image = "Game/Levels/Luxembourg/Data/KeyBuildings/KB_01"
			},
			new KeyBuildingConfig {
				Name = "[15983]Luxembourg: 2",
				Description = "[15984]Luxembourg:  Description2",
				HelperMessage = "[15985]Luxembourg: You can't unlock new levels until you've built the 2",
				Image = "Game/Levels/Luxembourg/Data/KeyBuildings/KB_02"
			},
			new KeyBuildingConfig {
				Name = "[15986]Luxembourg: 3",
				Description = "[15987]Luxembourg:  Description3",
				HelperMessage = "[15988]Luxembourg: You can't unlock new levels until you've built the 3",
				Image = "Game/Levels/Luxembourg/Data/KeyBuildings/KB_03"
			},
			new KeyBuildingConfig {
				Name = "[15989]Luxembourg: 4",
				Description = "[15990]Luxembourg:  Description4",
				HelperMessage = "[15991]Luxembourg: You can't unlock new levels until you've built the 4",
				Image = "Game/Levels/Luxembourg/Data/KeyBuildings/KB_04"
			},
			new KeyBuildingConfig {
				Name = "[15992]Luxembourg: 5",
				Description = "[15993]Luxembourg:  Description5",
				HelperMessage = "[15994]Luxembourg: You can't unlock new levels until you've built the 5",
				Image = "Game/Levels/Luxembourg/Data/KeyBuildings/KB_05"
			},
			new KeyBuildingConfig {
				Name = "[15995]Luxembourg: 6",
				Description = "[15996]Luxembourg:  Description6",
				HelperMessage = "[15997]Luxembourg: You can't unlock new levels until you've built the 6",
				Image = "Game/Levels/Luxembourg/Data/KeyBuildings/KB_06"
			},
			new KeyBuildingConfig {
				Name = "[15998]Luxembourg: 7",
				Description = "[15999]Luxembourg:  Description7",
				HelperMessage = "[16000]Luxembourg: You can't unlock new levels until you've built the 7",
				Image = "Game/Levels/Luxembourg/Data/KeyBuildings/KB_07"
			},
			new KeyBuildingConfig {
				Name = "[16001]Luxembourg: 8",
				Description = "[16002]Luxembourg:  Description8",
				HelperMessage = "[16003]Luxembourg: You can't unlock new levels until you've built the 8",
				Image = "Game/Levels/Luxembourg/Data/KeyBuildings/KB_08"
			},
			new KeyBuildingConfig {
				Name = "[16004]Luxembourg: 9",
				Description = "[16005]Luxembourg:  Description9",
				HelperMessage = "[16006]Luxembourg: You can't unlock new levels until you've built the 9",
				Image = "Game/Levels/Luxembourg/Data/KeyBuildings/KB_09"
			},
			new KeyBuildingConfig {
				Name = "[16007]Luxembourg: 10",
				Description = "[16008]Luxembourg:  Description10",
				HelperMessage = "[16009]Luxembourg: You can't unlock new levels until you've built the 10",
				Image = "Game/Levels/Luxembourg/Data/KeyBuildings/KB_10"
			},
			new KeyBuildingConfig {
				Name = "[16010]Luxembourg: 11",
				Description = "[16011]Luxembourg:  Description11",
				HelperMessage = "[16012]Luxembourg: You can't unlock new levels until you've built the 11",
				Image = "Game/Levels/Luxembourg/Data/KeyBuildings/KB_11"
			},
			new KeyBuildingConfig {
				Name = "[16013]Luxembourg: 12",
				Description = "[16014]Luxembourg:  Description12",
				HelperMessage = "[16015]Luxembourg: You can't unlock new levels until you've built the 12",
				Image = "Game/Levels/Luxembourg/Data/KeyBuildings/KB_12"
			}
		};

		/// <summary>
		/// Twelve story entries, also declared with new. The Character values repeat (the farmer
		/// owns SO1, SO5 and SO9), so one character can own several entries. Each GoalText keeps a
		/// {0} slot for a value supplied by whatever formats it.
		/// </summary>
		public new static readonly SoConfig[] SoConfigs = new SoConfig[] {
			new SoConfig {
				Title = "[15929]Luxembourg SO1 Title",
				Description = "[15930]Luxembourg SO1 Desc",
				Character = "LuxembourgFarmer",
				CardName = "[15931]Luxembourg SO1 Card",
				CardImage = "9",
				GoalText = "[16019]Luxembourg: Drop {0} SO1"
			},
			new SoConfig {
				Title = "[15932]Luxembourg SO2 Title",
				Description = "[15933]Luxembourg SO2 Desc",
				Character = "LuxembourgHeadChef",
				CardName = "[15937]Luxembourg SO2 Card",
				CardImage = "19",
				GoalText = "[16020]Luxembourg: Drop {0} SO2"
			},
			new SoConfig {
				Title = "[15938]Luxembourg SO3 Title",
				Description = "[15939]Luxembourg SO3 Desc",
				Character = "LuxembourgStreetPerformer",
				CardName = "[15940]Luxembourg SO3 Card",
				CardImage = "28",
				GoalText = "[16021]Luxembourg: Drop {0} SO3"
			},
			new SoConfig {
				Title = "[15941]Luxembourg SO4 Title",
				Description = "[15942]Luxembourg SO4 Desc",
				Character = "LuxembourgBanker",
				CardName = "[15943]Luxembourg SO4 Card",
				CardImage = "37",
				GoalText = "[16022]Luxembourg: Drop {0} SO4"
			},
			new SoConfig {
				Title = "[15944]Luxembourg SO5 Title",
				Description = "[15945]Luxembourg SO5 Desc",
				Character = "LuxembourgFarmer",
				CardName = "[15946]Luxembourg SO5 Card",
				CardImage = "42",
				GoalText = "[16023]Luxembourg: Drop {0} SO5"
			},
			new SoConfig {
				Title = "[15947]Luxembourg SO6 Title",
				Description = "[15948]Luxembourg SO6 Desc",
				Character = "LuxembourgElderlyPerson",
				CardName = "[15949]Luxembourg SO6 Card",
				CardImage = "53",
				GoalText = "[16024]Luxembourg: Drop {0} SO6"
			},
			new SoConfig {
				Title = "[15950]Luxembourg SO7 Title",
				Description = "[15951]Luxembourg SO7 Desc",
				Character = "LuxembourgStreetPerformer",
				CardName = "[15952]Luxembourg SO7 Card",
				CardImage = "62",
				GoalText = "[16025]Luxembourg: Drop {0} SO7"
			},
			new SoConfig {
				Title = "[15953]Luxembourg SO8 Title",
				Description = "[15954]Luxembourg SO8 Desc",
				Character = "LuxembourgBanker",
				CardName = "[15955]Luxembourg SO8 Card",
				CardImage = "72",
				GoalText = "[16026]Luxembourg: Drop {0} SO8"
			},
			new SoConfig {
				Title = "[15956]Luxembourg SO9 Title",
				Description = "[15957]Luxembourg SO9 Desc",
				Character = "LuxembourgFarmer",
				CardName = "[15958]Luxembourg SO9 Card",
				CardImage = "82",
				GoalText = "[16027]Luxembourg: Drop {0} SO9"
			},
			new SoConfig {
				Title = "[15959]Luxembourg SO10 Title",
				Description = "[15960]Luxembourg SO10 Desc",
				Character = "LuxembourgHeadChef",
				CardName = "[15961]Luxembourg SO10 Card",
				CardImage = "98",
				GoalText = "[16028]Luxembourg: Drop {0} SO10"
			},
			new SoConfig {
				Title = "[15962]Luxembourg SO11 Title",
				Description = "[15963]Luxembourg SO11 Desc",
				Character = "LuxembourgStreetPerformer",
				CardName = "[15964]Luxembourg SO11 Card",
				CardImage = "106",
				GoalText = "[16029]Luxembourg: Drop {0} SO11"
			},
			new SoConfig {
				Title = "[15965]Luxembourg SO12 Title",
				Description = "[15966]Luxembourg SO12 Desc",
				Character = "LuxembourgElderlyPerson",
				CardName = "[15967]Luxembourg SO12 Card",
				CardImage = "117",
				GoalText = "[16030]Luxembourg: Drop {0} SO12"
			}
		};

		/// <summary>
		/// Only the start point is fully placed; the end point keeps the position it came in with
		/// and has just its tangent angle cleared.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// The start sits at x 0, y 5.5; Macau uses the same steps with y -2.
			startPoint.Position = new Vector2(0f, 5.5f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;
			endPoint.TangentAngle = 0f;
		}

		/// <summary>
		/// Construction order is the order shown. None of the instances is stored here, so these
		/// calls have effect only through what the constructors and their bases do with the map
		/// passed in.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new LuxembourgUmbrellas(this);
			new LuxembourgFolders(this);
			new LuxembourgJugglingHat(this);
			new LuxembourgLadle(this);
			new LuxembourgTags(this);
			new LuxembourgGasses(this);
			new LuxembourgFlatCap(this);
			new LuxembourgSpinningPlates(this);
			new LuxembourgBooks(this);
			new LuxembourgBandanas(this);
		}

		/// <summary>
		/// First collectible, tied to level 1 rather than to a key building. It is the only one
		/// here that can queue a character introduction from its own constructor.
		/// </summary>
		private class LuxembourgUmbrellas : ExtendedCollectible
		{
			/// <summary>
			/// Static, so it is shared by every LuxembourgUmbrellas instance and outlives any
			/// single map object within the process. It is separate from the Macau flag of the same
			/// name, because each nested class has its own static.
			/// </summary>
			private static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "LuxembourgCollectible1";
			}

			/// <summary>
			/// Luxembourg collectibles name their icon texture by story number, SO1 to SO10,
			/// matching their position in CreateCollectibles; the Macau collectibles do not
			/// override this method.
			/// </summary>
			public override string GetIconTexturePath()
			{
				return "Game/Levels/Luxembourg/Data/StoryAni/SO1";
			}

			protected override string GetInitialString()
			{
				return "[15906]Luxembourg: Banker asks for Umbrellas at level 1";
			}

			protected override string GetGoalString()
			{
				return "[15907]Luxembourg: Collect all Umbrellas";
			}

			/// <summary>
			/// The second argument is true once the city has any level data or this character has
			/// already been introduced. Example: a fresh city with Levels.Count 0 and the flag
			/// still false passes false; after IntroduceTask has run once, a rebuilt map passes
			/// true even with no levels.
			/// </summary>
			public LuxembourgUmbrellas(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced,
				0, null, null, null, 10)
			{
				// status is set by the base constructor, which has already run at this point, so
				// the check sees the result of the arguments above.
				if (status == CollectibleStatus.Reached) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// Polls until the map is the top dialog and no camera target widget is set, then
			/// introduces the character once, unless the map is closing.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				// A do-while loop, so the task always yields 1f at least once before checking,
				// even when both conditions already hold.
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// If the map closed while waiting, the flag stays false and nothing is introduced,
				// so the next construction can queue the introduction again. Otherwise the flag is
				// raised before IntroduceCharacter runs.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
				yield break;
			}
		}

		/// <summary>
		/// Gated on key building index 0 instead of on a level; its root widget and text both name
		/// level 11. Across the nine gated classes, the level in the widget name is 10 × index +
		/// 11; for example, index 4 gives Level51.
		/// </summary>
		private class LuxembourgFolders : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "LuxembourgCollectible2";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Luxembourg/Data/StoryAni/SO2";
			}

			protected override string GetInitialString()
			{
				return "[15908]Luxembourg: Banker asks for Folders at level 11";
			}

			protected override string GetGoalString()
			{
				return "[15909]Luxembourg: Collect all Folders";
			}

			public LuxembourgFolders(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null)
			{
			}
		}

		private class LuxembourgJugglingHat : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "LuxembourgCollectible3";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Luxembourg/Data/StoryAni/SO3";
			}

			protected override string GetInitialString()
			{
				return "[15910]Luxembourg: Street Performer asks for Juggling hat at level 21";
			}

			protected override string GetGoalString()
			{
				return "[15911]Luxembourg: Collect all Juggling hat";
			}

			public LuxembourgJugglingHat(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null)
			{
			}
		}

		private class LuxembourgLadle : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "LuxembourgCollectible4";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Luxembourg/Data/StoryAni/SO4";
			}

			protected override string GetInitialString()
			{
				return "[15912]Luxembourg: Head Chef asks for Ladle at level 31";
			}

			protected override string GetGoalString()
			{
				return "[15913]Luxembourg: Collect all Ladle";
			}

			public LuxembourgLadle(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null)
			{
			}
		}

		private class LuxembourgTags : AfterBuildingCollectible
		{
			/// <summary>
			/// No collectible here uses index 3, so the key building at that index gates none of
			/// them; the jump from index 2 to 4 matches the jump from Level31 to Level51.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "LuxembourgCollectible5";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Luxembourg/Data/StoryAni/SO5";
			}

			protected override string GetInitialString()
			{
				return "[15914]Luxembourg: Farmer asks for Tags at level 51";
			}

			protected override string GetGoalString()
			{
				return "[15915]Luxembourg: Collect all Tags";
			}

			public LuxembourgTags(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null)
			{
			}
		}

		private class LuxembourgGasses : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "LuxembourgCollectible6";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Luxembourg/Data/StoryAni/SO6";
			}

			protected override string GetInitialString()
			{
				return "[15916]Luxembourg: Elderly Person asks for Gasses at level 61";
			}

			protected override string GetGoalString()
			{
				return "[15917]Luxembourg: Collect all Gasses";
			}

			public LuxembourgGasses(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null)
			{
			}
		}

		private class LuxembourgFlatCap : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "LuxembourgCollectible7";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Luxembourg/Data/StoryAni/SO7";
			}

			protected override string GetInitialString()
			{
				return "[15918]Luxembourg: Farmer asks for Flat cap at level 71";
			}

			protected override string GetGoalString()
			{
				return "[15919]Luxembourg: Collect all Flat cap";
			}

			public LuxembourgFlatCap(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null)
			{
			}
		}

		private class LuxembourgSpinningPlates : AfterBuildingCollectible
		{
			/// <summary>
			/// Index 7 is skipped in the same way, going from Level71 at index 6 to Level91 at
			/// index 8.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "LuxembourgCollectible8";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Luxembourg/Data/StoryAni/SO8";
			}

			protected override string GetInitialString()
			{
				return "[15920]Luxembourg: Street Performer asks for Spinning plates at level 91";
			}

			protected override string GetGoalString()
			{
				return "[15921]Luxembourg: Collect all Spinning plates";
			}

			public LuxembourgSpinningPlates(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null)
			{
			}
		}

		private class LuxembourgBooks : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "LuxembourgCollectible9";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Luxembourg/Data/StoryAni/SO9";
			}

			protected override string GetInitialString()
			{
				return "[15922]Luxembourg: Elderly Person asks for Books at level 101";
			}

			protected override string GetGoalString()
			{
				return "[15923]Luxembourg: Collect all Books";
			}

			public LuxembourgBooks(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null)
			{
			}
		}

		private class LuxembourgBandanas : AfterBuildingCollectible
		{
			/// <summary>
			/// The highest index used is 10. Index 11, the last of the twelve KbConfigs entries,
			/// gates no collectible.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "LuxembourgCollectible10";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Luxembourg/Data/StoryAni/SO10";
			}

			protected override string GetInitialString()
			{
				return "[15924]Luxembourg: Head Chef asks for Bandanas at level 111";
			}

			protected override string GetGoalString()
			{
				return "[15925]Luxembourg: Collect all Bandanas";
			}

			public LuxembourgBandanas(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null)
			{
			}
		}
	}
}
