/*
 * Defines the Valletta map: an adjusted arrival spline, the ten story collectibles it spawns, and
 * two static tables, one with twelve story-objective configs and one with twelve key-building
 * configs. CreateCollectibles constructs one instance of each nested collectible class, passing
 * this map as owner. The shawl decides for itself whether to play a character introduction. The
 * other nine pass an integer key-building id to their shared AfterBuildingCollectible base. The
 * shawl's introduction runs as a task that waits on m's dialog and camera state, then sets a
 * static flag so later constructions in the same process pass true to the base.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	/// <summary>
	/// Everything here is Valletta-specific data handed to the Map base, either through protected
	/// overrides or through public static arrays.
	/// </summary>
	public class Valletta : Map
	{
		/// <summary>
		/// Only the start point's position is overwritten. The end point keeps the position it
		/// already had, and just its tangent angle is set.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-3.7f, 2.7f);
			startPoint.TangentAngle = 0.0f;
			// Both tangent values of the start point are zeroed, and so is the end point's angle,
			// so neither end gets a tangent direction from this map.
			startPoint.TangentWeight = 0.0f;
			endPoint.TangentAngle = 0.0f;
		}

		/// <summary>
		/// Ten collectibles are created, in the same order as their icon paths SO1 to SO10 and
		/// their widget names Level1 to Level111.
		/// </summary>
		protected override void CreateCollectibles()
		{
			// The new objects are not stored here. Whatever ties a collectible to this map has to
			// happen inside its constructor chain, through the owner argument.
			new VallettaShawl(this);
			new VallettaGlasses(this);
			new VallettaFeather(this);
			new VallettaFishingNet(this);
			new VallettaWhiteLily(this);
			new VallettaHarpGuitar(this);
			new VallettaBooks(this);
			new VallettaStrawHat(this);
			new VallettaTopHat(this);
			new VallettaCane(this);
		}

		/// <summary>
		/// Twelve story-objective entries, in array order SO1 to SO12. Character keys repeat (the
		/// fisherman key is used at SO1, SO5 and SO7), so a character key does not identify a
		/// single entry. Each GoalText carries a {0} composite-format slot, which is filled in
		/// wherever the string is formatted.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = new[]
		{
			new SoConfig
			{
				// Within each entry the four bracketed numbers run consecutively, and the SO
				// suffix matches the entry's position. This first entry, for example, uses SO1 in
				// every text field.
				Title = "[19840]Valletta SO1 Title",
				Description = "[19841]Valletta SO1 Desc",
				Character = "VallettaFisherman",
				CardName = "[19842]Valletta SO1 Card",
				CardImage = "2",
				GoalText = "[19843]Valletta: Drop {0} SO1"
			},
			new SoConfig
			{
				Title = "[19844]Valletta SO2 Title",
				Description = "[19845]Valletta SO2 Desc",
				Character = "VallettaAristocrat",
				CardName = "[19846]Valletta SO2 Card",
				CardImage = "17",
				GoalText = "[19847]Valletta: Drop {0} SO2"
			},
			new SoConfig
			{
				Title = "[19848]Valletta SO3 Title",
				Description = "[19849]Valletta SO3 Desc",
				Character = "VallettaStudent",
				CardName = "[19850]Valletta SO3 Card",
				CardImage = "27",
				GoalText = "[19851]Valletta: Drop {0} SO3"
			},
			new SoConfig
			{
				Title = "[19852]Valletta SO4 Title",
				Description = "[19853]Valletta SO4 Desc",
				Character = "VallettaAristocrat",
				CardName = "[19854]Valletta SO4 Card",
				CardImage = "35",
				GoalText = "[19855]Valletta: Drop {0} SO4"
			},
			new SoConfig
			{
				Title = "[19856]Valletta SO5 Title",
				Description = "[19857]Valletta SO5 Desc",
				Character = "VallettaFisherman",
				CardName = "[19858]Valletta SO5 Card",
				CardImage = "48",
				GoalText = "[19859]Valletta: Drop {0} SO5"
			},
			new SoConfig
			{
				Title = "[19860]Valletta SO6 Title",
				Description = "[19861]Valletta SO6 Desc",
				Character = "VallettaKnight",
				CardName = "[19862]Valletta SO6 Card",
				CardImage = "55",
				GoalText = "[19863]Valletta: Drop {0} SO6"
			},
			new SoConfig
			{
				Title = "[19864]Valletta SO7 Title",
				Description = "[19865]Valletta SO7 Desc",
				Character = "VallettaFisherman",
				CardName = "[19866]Valletta SO7 Card",
				CardImage = "64",
				GoalText = "[19867]Valletta: Drop {0} SO7"
			},
			new SoConfig
			{
				Title = "[19868]Valletta SO8 Title",
				Description = "[19869]Valletta SO8 Desc",
				Character = "VallettaStudent",
				CardName = "[19870]Valletta SO8 Card",
				CardImage = "74",
				GoalText = "[19871]Valletta: Drop {0} SO8"
			},
			new SoConfig
			{
				Title = "[19872]Valletta SO9 Title",
				Description = "[19873]Valletta SO9 Desc",
				Character = "VallettaKnight",
				CardName = "[19874]Valletta SO9 Card",
				CardImage = "83",
				GoalText = "[19875]Valletta: Drop {0} SO9"
			},
			new SoConfig
			{
				Title = "[19876]Valletta SO10 Title",
				Description = "[19877]Valletta SO10 Desc",
				Character = "VallettaFolkSinger",
				CardName = "[19878]Valletta SO10 Card",
				CardImage = "96",
				GoalText = "[19879]Valletta: Drop {0} SO10"
			},
			new SoConfig
			{
				Title = "[19880]Valletta SO11 Title",
				Description = "[19881]Valletta SO11 Desc",
				Character = "VallettaKnight",
				CardName = "[19882]Valletta SO11 Card",
				CardImage = "104",
				GoalText = "[19883]Valletta: Drop {0} SO11"
			},
			new SoConfig
			{
				Title = "[19884]Valletta SO12 Title",
				Description = "[19885]Valletta SO12 Desc",
				Character = "VallettaFolkSinger",
				CardName = "[19886]Valletta SO12 Card",
				CardImage = "116",
				GoalText = "[19887]Valletta: Drop {0} SO12"
			},
		};
		
		/// <summary>
		/// Twelve key-building entries whose Image paths run from KB_01 to KB_12 in array order.
		/// Each HelperMessage says that new levels stay locked until that building is built.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new []
		{
			new KeyBuildingConfig {
				// Each entry uses three consecutive bracketed numbers across Name, Description and
				// HelperMessage, continuing directly from the previous entry.
				Name = "[19804]Valletta: Valletta City Gate",
				Description = "[19805]Valletta: Valletta City Gate Description",
				HelperMessage = "[19806]Valletta: You can't unlock new levels until you've built the Valletta City Gate",
				Image = "Game/Levels/Valletta/Data/KeyBuildings/KB_01"
			},
			new KeyBuildingConfig {
				Name = "[19807]Valletta: Parliament House",
				Description = "[19808]Valletta: Parliament House Description",
				HelperMessage = "[19809]Valletta: You can't unlock new levels until you've built the Parliament House",
				Image = "Game/Levels/Valletta/Data/KeyBuildings/KB_02"
			},
			new KeyBuildingConfig {
				Name = "[19810]Valletta: Saint John's Cavalier",
				Description = "[19811]Valletta: Saint John's Cavalier Description",
				HelperMessage = "[19812]Valletta: You can't unlock new levels until you've built the Saint John's Cavalier",
				Image = "Game/Levels/Valletta/Data/KeyBuildings/KB_03"
			},
			new KeyBuildingConfig {
				Name = "[19813]Valletta: Madonna tal-Karmnu",
				Description = "[19814]Valletta: Madonna tal-Karmnu Description",
				HelperMessage = "[19815]Valletta: You can't unlock new levels until you've built the Madonna tal-Karmnu",
				Image = "Game/Levels/Valletta/Data/KeyBuildings/KB_04"
			},
			new KeyBuildingConfig {
				Name = "[19816]Valletta: Manoel theatre",
				Description = "[19817]Valletta: Manoel theatre Description",
				HelperMessage = "[19818]Valletta: You can't unlock new levels until you've built the Manoel theatre",
				Image = "Game/Levels/Valletta/Data/KeyBuildings/KB_05"
			},
			new KeyBuildingConfig {
				Name = "[19819]Valletta: Royal Opera House",
				Description = "[19820]Valletta: Royal Opera House Description",
				HelperMessage = "[19821]Valletta: You can't unlock new levels until you've built the Royal Opera House",
				Image = "Game/Levels/Valletta/Data/KeyBuildings/KB_06"
			},
			new KeyBuildingConfig {
				Name = "[19822]Valletta: National Library of Malta",
				Description = "[19823]Valletta: National Library of Malta Description",
				HelperMessage = "[19824]Valletta: You can't unlock new levels until you've built the National Library of Malta",
				Image = "Game/Levels/Valletta/Data/KeyBuildings/KB_07"
			},
			new KeyBuildingConfig {
				Name = "[19825]Valletta: Saint John's Co-Cathedral",
				Description = "[19826]Valletta: Saint John's Co-Cathedral Description",
				HelperMessage = "[19827]Valletta: You can't unlock new levels until you've built the Saint John's Co-Cathedral",
				Image = "Game/Levels/Valletta/Data/KeyBuildings/KB_08"
			},
			new KeyBuildingConfig {
				Name = "[19828]Valletta: Auberge de Castille",
				Description = "[19829]Valletta: Auberge de Castille Description",
				HelperMessage = "[19830]Valletta: You can't unlock new levels until you've built the Auberge de Castille",
				Image = "Game/Levels/Valletta/Data/KeyBuildings/KB_09"
			},
			new KeyBuildingConfig {
				Name = "[19831]Valletta: Lower Barrakka Gardens",
				Description = "[19832]Valletta: Lower Barrakka Gardens Description",
				HelperMessage = "[19833]Valletta: You can't unlock new levels until you've built the Lower Barrakka Gardens",
				Image = "Game/Levels/Valletta/Data/KeyBuildings/KB_10"
			},
			new KeyBuildingConfig {
				Name = "[19834]Valletta: Is-Suq tal-Belt",
				Description = "[19835]Valletta: Is-Suq tal-Belt Description",
				HelperMessage = "[19836]Valletta: You can't unlock new levels until you've built the Is-Suq tal-Belt",
				Image = "Game/Levels/Valletta/Data/KeyBuildings/KB_11"
			},
			new KeyBuildingConfig {
				Name = "[19837]Valletta: Fort Saint Elmo",
				Description = "[19838]Valletta: Fort Saint Elmo Description",
				HelperMessage = "[19839]Valletta: You can't unlock new levels until you've built the Fort Saint Elmo",
				Image = "Game/Levels/Valletta/Data/KeyBuildings/KB_12"
			}
		};

		/// <summary>
		/// Level-1 collectible. Unlike the other nine it derives from ExtendedCollectible and
		/// schedules its own character introduction instead of passing a key-building id.
		/// </summary>
		private class VallettaShawl : ExtendedCollectible
		{
			/// <summary>
			/// Because this is static, it outlives any single Valletta instance and is shared by
			/// every shawl created in the process. It starts false, and the only assignment in this
			/// file sets it to true in IntroduceTask.
			/// </summary>
			private static bool characterIntroduced;

			/// <summary>
			/// The widget names follow the pattern LevelN-Collectible, where N is the level number
			/// also quoted in the class's initial string (1 here).
			/// </summary>
			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "VallettaCollectible1";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Valletta/Data/StoryAni/SO1";
			}

			protected override string GetInitialString()
			{
				return "[19784]Valletta: Folk singer asks for Shawl at level 1";
			}

			protected override string GetGoalString()
			{
				return "[19785]Valletta: Collect all Shawl";
			}

			/// <summary>
			/// The second base argument is true if the city data already holds at least one level,
			/// or if the introduction already ran in this process. For example, on a first
			/// construction with Levels.Count == 0 and the flag still false, it is false.
			/// </summary>
			public VallettaShawl(Map owner)
				: base(owner,
					owner.cityData.Levels.Count > 0 || characterIntroduced,
					0,
					null,
					null,
					null,
					10
				)
			{
				// The base constructor runs before this body, so status already holds the value
				// the base chose. Only the Appearing case schedules the introduction.
				if (status == CollectibleStatus.Appearing)
				{
					// The task goes onto m.Root's task list rather than running inline.
					// Construction therefore returns immediately, and the introduction happens
					// later.
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// This coroutine waits through at least one pass, yielding 1.0f each time, even if the
			/// conditions already hold. It keeps waiting while m is not the top dialog or while m's
			/// camera still has a target widget, so a camera focused on some widget postpones the
			/// introduction until that target is cleared.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				do
				{
					yield return 1.0f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);

				// If m is closing once the wait ends, the task ends without introducing anything.
				// The flag then stays false, so the next shawl constructed in this process still
				// gets false from the flag part of its base argument.
				if (!m.closing)
				{
					// The flag is set before IntroduceCharacter is called, so it already reads
					// true for anything that runs during the introduction.
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Level-11 collectible. It, like each of the eight classes after it, supplies only fixed
		/// strings and a key-building id to AfterBuildingCollectible.
		/// </summary>
		private class VallettaGlasses : AfterBuildingCollectible
		{
			/// <summary>
			/// In creation order, the nine AfterBuildingCollectible classes use ids 0, 1, 2, 4, 5,
			/// 6, 8, 9 and 10, rising together with the level numbers in their widget names.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "VallettaCollectible2";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Valletta/Data/StoryAni/SO2";
			}

			protected override string GetInitialString()
			{
				return "[19786]Valletta: Student asks for Glasses at level 11";
			}

			protected override string GetGoalString()
			{
				return "[19787]Valletta: Collect all Glasses";
			}

			/// <summary>
			/// The id is a compile-time constant, so every glasses instance passes the same value
			/// to the base.
			/// </summary>
			public VallettaGlasses(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Level-21 collectible, tied to key-building id 1.
		/// </summary>
		private class VallettaFeather : AfterBuildingCollectible
		{
			/// <summary>
			/// One higher than the glasses id, matching the ten-level step from Level11 to Level21.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "VallettaCollectible3";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Valletta/Data/StoryAni/SO3";
			}

			protected override string GetInitialString()
			{
				return "[19788]Valletta: Knight asks for Feather at level 21";
			}

			protected override string GetGoalString()
			{
				return "[19789]Valletta: Collect all Feather";
			}

			public VallettaFeather(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Level-31 collectible, tied to key-building id 2.
		/// </summary>
		private class VallettaFishingNet : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "VallettaCollectible4";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Valletta/Data/StoryAni/SO4";
			}

			protected override string GetInitialString()
			{
				return "[19790]Valletta: Fisherman asks for Fishing net at level 31";
			}

			protected override string GetGoalString()
			{
				return "[19791]Valletta: Collect all Fishing net";
			}

			public VallettaFishingNet(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Level-51 collectible. No class in this file uses id 3 or level 41, so the id jumps from
		/// 2 to 4 here.
		/// </summary>
		private class VallettaWhiteLily : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 4 pairs with Level51, keeping the pattern in which id k goes with level 10k + 11
			/// (4 → 51).
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "VallettaCollectible5";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Valletta/Data/StoryAni/SO5";
			}

			protected override string GetInitialString()
			{
				return "[19792]Valletta: Aristocrat asks for White lily at level 51";
			}

			protected override string GetGoalString()
			{
				return "[19793]Valletta: Collect all White lily";
			}

			public VallettaWhiteLily(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Level-61 collectible, tied to key-building id 5.
		/// </summary>
		private class VallettaHarpGuitar : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "VallettaCollectible6";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Valletta/Data/StoryAni/SO6";
			}

			protected override string GetInitialString()
			{
				return "[19794]Valletta: Folk singer asks for Harp guitar at level 61";
			}

			protected override string GetGoalString()
			{
				return "[19795]Valletta: Collect all Harp guitar";
			}

			public VallettaHarpGuitar(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Level-71 collectible, tied to key-building id 6.
		/// </summary>
		private class VallettaBooks : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "VallettaCollectible7";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Valletta/Data/StoryAni/SO7";
			}

			protected override string GetInitialString()
			{
				return "[19796]Valletta: Student asks for Books at level 71";
			}

			protected override string GetGoalString()
			{
				return "[19797]Valletta: Collect all Books";
			}

			public VallettaBooks(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Level-91 collectible. No class in this file uses id 7 or level 81, so the id jumps from
		/// 6 to 8.
		/// </summary>
		private class VallettaStrawHat : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 8 pairs with Level91, consistent with id k going with level 10k + 11.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "VallettaCollectible8";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Valletta/Data/StoryAni/SO8";
			}

			protected override string GetInitialString()
			{
				return "[19798]Valletta: Fisherman asks for Straw hat at level 91";
			}

			protected override string GetGoalString()
			{
				return "[19799]Valletta: Collect all Straw hat";
			}

			public VallettaStrawHat(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Level-101 collectible, tied to key-building id 9.
		/// </summary>
		private class VallettaTopHat : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "VallettaCollectible9";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Valletta/Data/StoryAni/SO9";
			}

			protected override string GetInitialString()
			{
				return "[19800]Valletta: Aristocrat asks for Top hat at level 101";
			}

			protected override string GetGoalString()
			{
				return "[19801]Valletta: Collect all Top hat";
			}

			public VallettaTopHat(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Level-111 collectible, the last one created in CreateCollectibles.
		/// </summary>
		private class VallettaCane : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 10 is the highest id used here, while KbConfigs holds twelve entries.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "VallettaCollectible10";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Valletta/Data/StoryAni/SO10";
			}

			protected override string GetInitialString()
			{
				return "[19802]Valletta: Knight asks for Cane at level 111";
			}

			protected override string GetGoalString()
			{
				return "[19803]Valletta: Collect all Cane";
			}

			/// <summary>
			/// Like the other AfterBuildingCollectible constructors, it has an empty body, and all
			/// setup happens in the base using owner and the constant id.
			/// </summary>
			public VallettaCane(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
	}
}
