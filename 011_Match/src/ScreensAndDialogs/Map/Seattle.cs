/*
 * Sets up the Seattle city map. It places the start of the arrival spline, creates ten collectible
 * objects, and holds two static tables: twelve KeyBuildingConfig entries and twelve SoConfig
 * entries. CreateCollectibles builds each nested collectible with this map as owner, and each
 * class supplies text keys, a widget name, a dialog marker name and fixed constructor arguments to
 * its base class. The first collectible derives from ExtendedCollectible. It can schedule a task
 * that waits until the map is the top dialog with no camera target, then introduces its character
 * and records that in a static flag. The other nine derive from AfterBuildingCollectible and pass
 * one fixed number each, which lines up with the level named in their text.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class Seattle : Map
	{
		/// <summary>
		/// Only the start point gets a position, (-2.5, 4.5), with zero tangent angle and weight.
		/// The end point keeps the position it was passed with and only has its tangent angle set
		/// to 0.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-2.5f, 4.5f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// Each constructor runs for its own effects and none of the new objects is assigned here,
		/// so this map, passed as owner, is the only link the call creates. The calls run in the
		/// listed order.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new SeattleLatte(this);
			new SeattleBooks(this);
			new SeattleBouquets(this);
			new SeattleGum(this);
			new SeattleSkateboards(this);
			new SeattleBasketsOfFishAndChips(this);
			new SeattleMobileDevices(this);
			new SeattleUmbrellas(this);
			new SeattlePiecesOfGlass(this);
			new SeattleHikingPacks(this);
		}

		/// <summary>
		/// Each entry pairs name, description and helper-message text with an image path. The image
		/// suffixes run KB_01 to KB_12 in array order, so an entry's index plus one gives its image
		/// number; for example, index 4 uses KB_05.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new[] {
			new KeyBuildingConfig {
				Name = "[14853]Seattle: Starbucks Headquarters",
				Description = "[14866]Seattle: Starbucks Headquarters Description",
				HelperMessage = "[14765]Seattle: You can't unlock new levels until you've built the Starbucks Headquarters",
				Image = "Game/Levels/Seattle/Data/KeyBuildings/KB_01",
			},
			new KeyBuildingConfig {
				Name = "[14854]Seattle: Museum of Flight",
				Description = "[14867]Seattle: Museum of Flight Description",
				HelperMessage = "[14766]Seattle: You can't unlock new levels until you've built the Museum of Flight",
				Image = "Game/Levels/Seattle/Data/KeyBuildings/KB_02",
			},
			new KeyBuildingConfig {
				Name = "[14855]Seattle: King Street Station",
				Description = "[14868]Seattle: King Street Station Description",
				HelperMessage = "[14767]Seattle: You can't unlock new levels until you've built the King Street Station",
				Image = "Game/Levels/Seattle/Data/KeyBuildings/KB_03",
			},
			new KeyBuildingConfig {
				Name = "[14856]Seattle: DalriVel office at the Old Maritime Building",
				Description = "[14869]Seattle: DalriVel office at the Old Maritime Building Description",
				HelperMessage = "[14768]Seattle: You can't unlock new levels until you've built the DalriVel office at the Old Maritime Building",
				Image = "Game/Levels/Seattle/Data/KeyBuildings/KB_04",
			},
			new KeyBuildingConfig {
				Name = "[14857]Seattle: Seattle Great Wheel",
				Description = "[14870]Seattle: Seattle Great Wheel Description",
				HelperMessage = "[14769]Seattle: You can't unlock new levels until you've built the Seattle Great Wheel",
				Image = "Game/Levels/Seattle/Data/KeyBuildings/KB_05",
			},
			new KeyBuildingConfig {
				Name = "[14858]Seattle: Smith Tower",
				Description = "[14871]Seattle: Smith Tower Description",
				HelperMessage = "[14770]Seattle: You can't unlock new levels until you've built the Smith Tower",
				Image = "Game/Levels/Seattle/Data/KeyBuildings/KB_06",
			},
			new KeyBuildingConfig {
				Name = "[14859]Seattle: MoPop",
				Description = "[14872]Seattle: MoPop Description",
				HelperMessage = "[14771]Seattle: You can't unlock new levels until you've built the MoPop",
				Image = "Game/Levels/Seattle/Data/KeyBuildings/KB_07",
			},
			new KeyBuildingConfig {
				Name = "[14860]Seattle: Key Arena",
				Description = "[14873]Seattle: Key Arena Description",
				HelperMessage = "[14772]Seattle: You can't unlock new levels until you've built the Key Arena",
				Image = "Game/Levels/Seattle/Data/KeyBuildings/KB_08",
			},
			new KeyBuildingConfig {
				Name = "[14861]Seattle: Pacific Science Center",
				Description = "[14874]Seattle: Pacific Science Center Description",
				HelperMessage = "[14773]Seattle: You can't unlock new levels until you've built the Pacific Science Center",
				Image = "Game/Levels/Seattle/Data/KeyBuildings/KB_09",
			},
			new KeyBuildingConfig {
				Name = "[14862]Seattle: Monorail",
				Description = "[14875]Seattle: Monorail Description",
				HelperMessage = "[14774]Seattle: You can't unlock new levels until you've built the Monorail",
				Image = "Game/Levels/Seattle/Data/KeyBuildings/KB_10",
			},
			new KeyBuildingConfig {
				Name = "[14863]Seattle: Gasworks Park",
				Description = "[14876]Seattle: Gasworks Park Description",
				HelperMessage = "[14775]Seattle: You can't unlock new levels until you've built the Gasworks Park",
				Image = "Game/Levels/Seattle/Data/KeyBuildings/KB_11",
			},
			new KeyBuildingConfig {
				Name = "[14864]Seattle: Fisherman's Terminal",
				Description = "[14877]Seattle: Fisherman's Terminal Description",
				HelperMessage = "[14776]Seattle: You can't unlock new levels until you've built the Fisherman's Terminal",
				Image = "Game/Levels/Seattle/Data/KeyBuildings/KB_12",
			},
		};

		/// <summary>
		/// Title, Description and CardName run from SO1 to SO12 in array order. CardImage holds
		/// strings that rise from "8" to "113". Characters repeat, for example SeattleGene at index
		/// 0 and again at index 7.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = new[] {
			new SoConfig {
				Title = "[14805]Seattle SO1 Title",
				Description = "[14806]Seattle SO1 Desc",
				Character = "SeattleGene",
				CardName = "[14807]Seattle SO1 Card",
				CardImage = "8",
			},
			new SoConfig {
				Title = "[14808]Seattle SO2 Title",
				Description = "[14809]Seattle SO2 Desc",
				Character = "SeattleGrant",
				CardName = "[14810]Seattle SO2 Card",
				CardImage = "12",
			},
			new SoConfig {
				Title = "[14811]Seattle SO3 Title",
				Description = "[14812]Seattle SO3 Desc",
				Character = "SeattleBay",
				CardName = "[14813]Seattle SO3 Card",
				CardImage = "27",
			},
			new SoConfig {
				Title = "[14814]Seattle SO4 Title",
				Description = "[14815]Seattle SO4 Desc",
				Character = "SeattleAaron",
				CardName = "[14816]Seattle SO4 Card",
				CardImage = "38",
			},
			new SoConfig {
				Title = "[14817]Seattle SO5 Title",
				Description = "[14818]Seattle SO5 Desc",
				Character = "SeattleWendy",
				CardName = "[14819]Seattle SO5 Card",
				CardImage = "48",
			},
			new SoConfig {
				Title = "[14820]Seattle SO6 Title",
				Description = "[14821]Seattle SO6 Desc",
				Character = "SeattleCarmen",
				CardName = "[14822]Seattle SO6 Card",
				CardImage = "52",
			},
			new SoConfig {
				Title = "[14823]Seattle SO7 Title",
				Description = "[14824]Seattle SO7 Desc",
				Character = "SeattleVivian",
				CardName = "[14825]Seattle SO7 Card",
				CardImage = "65",
			},
			new SoConfig {
				Title = "[14826]Seattle SO8 Title",
				Description = "[14827]Seattle SO8 Desc",
				Character = "SeattleGene",
				CardName = "[14828]Seattle SO8 Card",
				CardImage = "76",
			},
			new SoConfig {
				Title = "[14829]Seattle SO9 Title",
				Description = "[14830]Seattle SO9 Desc",
				Character = "SeattleVivian",
				CardName = "[14831]Seattle SO9 Card",
				CardImage = "82",
			},
			new SoConfig {
				Title = "[14832]Seattle SO10 Title",
				Description = "[14833]Seattle SO10 Desc",
				Character = "SeattleAaron",
				CardName = "[14834]Seattle SO10 Card",
				CardImage = "96",
			},
			new SoConfig {
				Title = "[14835]Seattle SO11 Title",
				Description = "[14836]Seattle SO11 Desc",
				Character = "SeattleCarmen",
				CardName = "[14837]Seattle SO11 Card",
				CardImage = "102",
			},
			new SoConfig {
				Title = "[14838]Seattle SO12 Title",
				Description = "[14839]Seattle SO12 Desc",
				Character = "SeattleGrant",
				CardName = "[14840]Seattle SO12 Card",
				CardImage = "113",
			},
		};

		/// <summary>
		/// This is the only Seattle collectible built on ExtendedCollectible and the only one that
		/// can add a task to the map root. Its text names level 1, matching the 1 in its widget
		/// name.
		/// </summary>
		private class SeattleLatte : ExtendedCollectible
		{
			/// <summary>
			/// Because the field is static, there is one flag per class, shared by every
			/// SeattleLatte instance for as long as the process runs. Only IntroduceTask sets it,
			/// after the introduction, so a later map with no levels still passes true to the base.
			/// </summary>
			private static bool characterIntroduced = false;

			protected override string GetCharacterRootWidgetName()
			{
				// The number in this widget name matches the level in GetInitialString. The same
				// pairing holds in every nested class: Level11 with level 11, Level21 with level
				// 21, and so on.
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SeattleCollectible1";
			}

			protected override string GetInitialString()
			{
				return "[14785]Seattle: Vivian asks for Latte at level 1";
			}

			protected override string GetGoalString()
			{
				return "[14786]Seattle: Collect all Latte";
			}

			/// <summary>
			/// The second argument is true when the city's Levels list has any entry or the flag is
			/// already set. For example, Count 0 with the flag false gives false, while Count 3
			/// gives true whatever the flag. The 10, false and null values are the same in every
			/// Seattle collectible.
			/// </summary>
			public SeattleLatte(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, null, 10, false, null)
			{
				// status is read only after the base constructor has run, so it reflects what the
				// base derived from the arguments. Only Status.Introduce adds the task to the map
				// root's task list.
				if(status == Status.Introduce) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// The task polls instead of acting at once, so the introduction waits while another
			/// dialog is on top or the camera has a target widget.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				for(;;) {
					// Because the yield comes before the first check, the condition is never
					// tested in the same step the task is added. The loop has no other exit, so it
					// keeps polling until both conditions hold together.
					yield return 1.0f;
					if(m.IsTopDialog() && m.Camera.CameraTargetWidget == null) {
						break;
					}
				}

				// If the map is closing when the wait ends, the flag stays false and no
				// introduction happens. The next construction with no levels then passes false
				// again.
				if(!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// This class and the eight after it share one shape: four string getters and a constructor
		/// passing one number to AfterBuildingCollectible.
		/// </summary>
		private class SeattleBooks : AfterBuildingCollectible
		{
			/// <summary>
			/// The constant is not passed by name; the constructor repeats its value as a literal,
			/// so the two must be changed together. Across Seattle the values are 0, 1, 2, 4, 5, 6,
			/// 8, 9 and 10, skipping 3 and 7.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SeattleCollectible2";
			}

			protected override string GetInitialString()
			{
				return "[14787]Seattle: Bay asks for Books at level 11";
			}

			protected override string GetGoalString()
			{
				return "[14788]Seattle: Collect all Books";
			}

			/// <summary>
			/// The 0 here equals AppearsAfterKeyBuildingId. The level in the text follows 10 ×
			/// (number + 1) + 1, so 0 gives level 11.
			/// </summary>
			public SeattleBooks(Map owner) : base(owner, 0, null, null, null, 10, false, null)
			{
			}
		}

		private class SeattleBouquets : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SeattleCollectible3";
			}

			protected override string GetInitialString()
			{
				return "[14789]Seattle: Aaron asks for Bouquets at level 21";
			}

			protected override string GetGoalString()
			{
				return "[14790]Seattle: Collect all Bouquets";
			}

			public SeattleBouquets(Map owner) : base(owner, 1, null, null, null, 10, false, null)
			{
			}
		}

		private class SeattleGum : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SeattleCollectible4";
			}

			protected override string GetInitialString()
			{
				return "[14791]Seattle: Gene asks for Gum at level 31";
			}

			protected override string GetGoalString()
			{
				return "[14792]Seattle: Collect all Gum";
			}

			public SeattleGum(Map owner) : base(owner, 2, null, null, null, 10, false, null)
			{
			}
		}

		private class SeattleSkateboards : AfterBuildingCollectible
		{
			/// <summary>
			/// The numbers jump from 2 to 4, and the level in the text jumps from 31 to 51 at the
			/// same place: 10 × (4 + 1) + 1 = 51.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SeattleCollectible5";
			}

			protected override string GetInitialString()
			{
				return "[14793]Seattle: Aaron asks for Skateboards at level 51";
			}

			protected override string GetGoalString()
			{
				return "[14794]Seattle: Collect all Skateboards";
			}

			public SeattleSkateboards(Map owner) : base(owner, 4, null, null, null, 10, false, null)
			{
			}
		}

		private class SeattleBasketsOfFishAndChips : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SeattleCollectible6";
			}

			protected override string GetInitialString()
			{
				return "[14795]Seattle: Grant asks for Baskets of Fish and Chips at level 61";
			}

			protected override string GetGoalString()
			{
				return "[14796]Seattle: Collect all Baskets of Fish and Chips";
			}

			public SeattleBasketsOfFishAndChips(Map owner) : base(owner, 5, null, null, null, 10, false, null)
			{
			}
		}

		private class SeattleMobileDevices : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SeattleCollectible7";
			}

			protected override string GetInitialString()
			{
				return "[14797]Seattle: Wendy asks for Mobile Devices at level 71";
			}

			protected override string GetGoalString()
			{
				return "[14798]Seattle: Collect all Mobile Devices";
			}

			public SeattleMobileDevices(Map owner) : base(owner, 6, null, null, null, 10, false, null)
			{
			}
		}

		private class SeattleUmbrellas : AfterBuildingCollectible
		{
			/// <summary>
			/// Another skip, from 6 to 8. 10 × (8 + 1) + 1 = 91, as the widget name
			/// Level91-Collectible shows.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SeattleCollectible8";
			}

			protected override string GetInitialString()
			{
				return "[14799]Seattle: Carmen asks for Umbrellas at level 91";
			}

			protected override string GetGoalString()
			{
				return "[14800]Seattle: Collect all Umbrellas";
			}

			public SeattleUmbrellas(Map owner) : base(owner, 8, null, null, null, 10, false, null)
			{
			}
		}

		private class SeattlePiecesOfGlass : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SeattleCollectible9";
			}

			protected override string GetInitialString()
			{
				return "[14801]Seattle: Vivian asks for Pieces of Glass at level 101";
			}

			protected override string GetGoalString()
			{
				return "[14802]Seattle: Collect all Pieces of Glass";
			}

			public SeattlePiecesOfGlass(Map owner) : base(owner, 9, null, null, null, 10, false, null)
			{
			}
		}

		private class SeattleHikingPacks : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SeattleCollectible10";
			}

			protected override string GetInitialString()
			{
				return "[14803]Seattle: Gene asks for Hiking Packs at level 111";
			}

			protected override string GetGoalString()
			{
				return "[14804]Seattle: Collect all Hiking Packs";
			}

			/// <summary>
			/// Last of the ten. 10 gives 10 × 11 + 1 = 111, matching Level111-Collectible and the
			/// text.
			/// </summary>
			public SeattleHikingPacks(Map owner) : base(owner, 10, null, null, null, 10, false, null)
			{
			}
		}
	}
}
