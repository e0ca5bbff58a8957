/*
 * Defines a city map whose arrival spline starts at (-5, 5) and which, when asked to create
 * collectibles, constructs ten nested collectible types, each given this map as owner. Two static
 * tables sit alongside: twelve SoConfig entries and twelve KeyBuildingConfig entries, with image
 * paths under the Tallinn data folder. The first collectible derives from ExtendedCollectible and
 * schedules an introduction task that waits until conditions on m hold. The other nine derive from
 * AfterBuildingCollectible and pass the base a fixed key-building id. Each collectible supplies
 * its widget name, dialog marker, icon path and two string keys through overrides.
 */
using Match.ScreensAndDialogs.Map;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lime;
using Yuzu;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class Tallinn : Map
	{
		/// <summary>
		/// Only the start point is repositioned, here to (-5, 5), and given zero tangent angle and
		/// weight. The end point keeps its position and only its tangent angle is zeroed.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-5, 5);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;
			endPoint.TangentAngle = 0f;
		}
	
		/// <summary>
		/// The ten objects are not stored in a local or field here. The only link between each
		/// object and the map is the owner passed to its constructor.
		/// </summary>
		protected override void CreateCollectibles()
		{
			// Constructed in ascending order of the level number in each widget name: 1, 11, 21,
			// 31, 51, 61, 71, 91, 101, 111.
			new TallinnKannels(this);
			new TallinnSalmons(this);
			new TallinnCookHats(this);
			new TallinnHeadsets(this);
			new TallinnJewelryGlasses(this);
			new TallinnFlowerHeadWreaths(this);
			new TallinnCaps(this);
			new TallinnBlackBreads(this);
			new TallinnPartsOfTheSystemUnit(this);
			new TallinnMiniGasTorches(this);
		}

		/// <summary>
		/// Twelve entries. Character values repeat: TallinnJeweler appears at SO2, SO7 and SO8.
		/// CardImage is held as a string, not a number. Each GoalText carries a {0}
		/// composite-format placeholder for a caller to fill.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = new SoConfig[] {
			new SoConfig {
				Title = "[18630]Tallinn SO1 Title",
				Description = "[18631]Tallinn SO1 Desc",
				Character = "TallinnITSpecialist",
				CardName = "[18632]Tallinn SO1 Card",
				CardImage = "6",
				GoalText = "[18633]Tallinn: Drop {0} SO1",
			},
			new SoConfig {
				Title = "[18634]Tallinn SO2 Title",
				Description = "[18635]Tallinn SO2 Desc",
				Character = "TallinnJeweler",
				CardName = "[18636]Tallinn SO2 Card",
				CardImage = "12",
				GoalText = "[18637]Tallinn: Drop {0} SO2",
			},
			new SoConfig {
				Title = "[18638]Tallinn SO3 Title",
				Description = "[18639]Tallinn SO3 Desc",
				Character = "TallinnFolkPerformer",
				CardName = "[18640]Tallinn SO3 Card",
				CardImage = "26",
				GoalText = "[18641]Tallinn: Drop {0} SO3",
			},
			new SoConfig {
				Title = "[18642]Tallinn SO4 Title",
				Description = "[18643]Tallinn SO4 Desc",
				Character = "TallinnBalticFisherman",
				CardName = "[18644]Tallinn SO4 Card",
				CardImage = "38",
				GoalText = "[18645]Tallinn: Drop {0} SO4",
			},
			new SoConfig {
				Title = "[18646]Tallinn SO5 Title",
				Description = "[18647]Tallinn SO5 Desc",
				Character = "TallinnBaker",
				CardName = "[18648]Tallinn SO5 Card",
				CardImage = "45",
				GoalText = "[18649]Tallinn: Drop {0} SO5",
			},
			new SoConfig {
				Title = "[18650]Tallinn SO6 Title",
				Description = "[18651]Tallinn SO6 Desc",
				Character = "TallinnITSpecialist",
				CardName = "[18652]Tallinn SO6 Card",
				CardImage = "53",
				GoalText = "[18653]Tallinn: Drop {0} SO6",
			},
			new SoConfig {
				Title = "[18654]Tallinn SO7 Title",
				Description = "[18655]Tallinn SO7 Desc",
				Character = "TallinnJeweler",
				CardName = "[18656]Tallinn SO7 Card",
				CardImage = "68",
				GoalText = "[18657]Tallinn: Drop {0} SO7",
			},
			new SoConfig {
				Title = "[18658]Tallinn SO8 Title",
				Description = "[18659]Tallinn SO8 Desc",
				Character = "TallinnJeweler",
				CardName = "[18660]Tallinn SO8 Card",
				CardImage = "75",
				GoalText = "[18661]Tallinn: Drop {0} SO8",
			},
			new SoConfig {
				Title = "[18662]Tallinn SO9 Title",
				Description = "[18663]Tallinn SO9 Desc",
				Character = "TallinnBalticFisherman",
				CardName = "[18664]Tallinn SO9 Card",
				CardImage = "84",
				GoalText = "[18665]Tallinn: Drop {0} SO9",
			},
			new SoConfig {
				Title = "[18666]Tallinn SO10 Title",
				Description = "[18667]Tallinn SO10 Desc",
				Character = "TallinnFolkPerformer",
				CardName = "[18668]Tallinn SO10 Card",
				CardImage = "92",
				GoalText = "[18669]Tallinn: Drop {0} SO10",
			},
			new SoConfig {
				Title = "[18670]Tallinn SO11 Title",
				Description = "[18671]Tallinn SO11 Desc",
				Character = "TallinnBaker",
				CardName = "[18672]Tallinn SO11 Card",
				CardImage = "106",
				GoalText = "[18673]Tallinn: Drop {0} SO11",
			},
			new SoConfig {
				Title = "[18674]Tallinn SO12 Title",
				Description = "[18675]Tallinn SO12 Desc",
				Character = "TallinnFolkPerformer",
				CardName = "[18676]Tallinn SO12 Card",
				CardImage = "114",
				GoalText = "[18677]Tallinn: Drop {0} SO12",
			},
		};

		/// <summary>
		/// Twelve entries whose Image paths run from KB_01 to KB_12, so index i uses KB_(i+1). The
		/// AppearsAfterKeyBuildingId values below all fall within 0–11, the index range of this
		/// array.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new KeyBuildingConfig[] {
			new KeyBuildingConfig {
				Name = "[18594]Tallinn: Glehni loss",
				Description = "[18595]Tallinn: Glehni loss Description",
				HelperMessage = "[18596]Tallinn: You can't unlock new levels until you've built the Glehni loss",
				Image = @"Game/Levels/Tallinn/Data/KeyBuildings/KB_01",
			},
			new KeyBuildingConfig {
				Name = "[18597]Tallinn: A. Le Coq Arena",
				Description = "[18598]Tallinn: A. Le Coq Arena Description",
				HelperMessage = "[18599]Tallinn: You can't unlock new levels until you've built the A. Le Coq Arena",
				Image = @"Game/Levels/Tallinn/Data/KeyBuildings/KB_02",
			},
			new KeyBuildingConfig {
				Name = "[18600]Tallinn: Saku Suurhall",
				Description = "[18601]Tallinn: Saku Suurhall Description",
				HelperMessage = "[18602]Tallinn: You can't unlock new levels until you've built the Saku Suurhall",
				Image = @"Game/Levels/Tallinn/Data/KeyBuildings/KB_03",
			},
			new KeyBuildingConfig {
				Name = "[18603]Tallinn: Toompea Castle",
				Description = "[18604]Tallinn: Toompea Castle Description",
				HelperMessage = "[18605]Tallinn: You can't unlock new levels until you've built the Toompea Castle",
				Image = @"Game/Levels/Tallinn/Data/KeyBuildings/KB_04",
			},
			new KeyBuildingConfig {
				Name = "[18606]Tallinn: Eesti Rahvusraamatukogu",
				Description = "[18607]Tallinn: Eesti Rahvusraamatukogu Description",
				HelperMessage = "[18608]Tallinn: You can't unlock new levels until you've built the Eesti Rahvusraamatukogu",
				Image = @"Game/Levels/Tallinn/Data/KeyBuildings/KB_05",
			},
			new KeyBuildingConfig {
				Name = "[18609]Tallinn: Kiek in de Koki kindlustustemuuseum",
				Description = "[18610]Tallinn: Kiek in de Koki kindlustustemuuseum Description",
				HelperMessage = "[18611]Tallinn: You can't unlock new levels until you've built the Kiek in de Koki kindlustustemuuseum",
				Image = @"Game/Levels/Tallinn/Data/KeyBuildings/KB_06",
			},
			new KeyBuildingConfig {
				Name = "[18612]Tallinn: Kadriorg Palace",
				Description = "[18613]Tallinn: Kadriorg Palace Description",
				HelperMessage = "[18614]Tallinn: You can't unlock new levels until you've built the Kadriorg Palace",
				Image = @"Game/Levels/Tallinn/Data/KeyBuildings/KB_07",
			},
			new KeyBuildingConfig {
				Name = "[18615]Tallinn: Stenbock House",
				Description = "[18616]Tallinn: Stenbock House Description",
				HelperMessage = "[18617]Tallinn: You can't unlock new levels until you've built the Stenbock House",
				Image = @"Game/Levels/Tallinn/Data/KeyBuildings/KB_08",
			},
			new KeyBuildingConfig {
				Name = "[18618]Tallinn: St. Olaf's Church",
				Description = "[18619]Tallinn: St. Olaf's Church Description",
				HelperMessage = "[18620]Tallinn: You can't unlock new levels until you've built the St. Olaf's Church",
				Image = @"Game/Levels/Tallinn/Data/KeyBuildings/KB_09",
			},
			new KeyBuildingConfig {
				Name = "[18621]Tallinn: Kumu (museum)",
				Description = "[18622]Tallinn: Kumu (museum) Description",
				HelperMessage = "[18623]Tallinn: You can't unlock new levels until you've built the Kumu (museum)",
				Image = @"Game/Levels/Tallinn/Data/KeyBuildings/KB_10",
			},
			new KeyBuildingConfig {
				Name = "[18624]Tallinn: Tallinn Song Festival Grounds",
				Description = "[18625]Tallinn: Tallinn Song Festival Grounds Description",
				HelperMessage = "[18626]Tallinn: You can't unlock new levels until you've built the Tallinn Song Festival Grounds",
				Image = @"Game/Levels/Tallinn/Data/KeyBuildings/KB_11",
			},
			new KeyBuildingConfig {
				Name = "[18627]Tallinn: Maarjamae Palace",
				Description = "[18628]Tallinn: Maarjamae Palace Description",
				HelperMessage = "[18629]Tallinn: You can't unlock new levels until you've built the Maarjamae Palace",
				Image = @"Game/Levels/Tallinn/Data/KeyBuildings/KB_12",
			},
		};
		
		/// <summary>
		/// The only collectible here not given a key-building id. Its base instead receives a
		/// boolean computed in the constructor, and it may schedule its own character introduction.
		/// </summary>
		private class TallinnKannels : ExtendedCollectible
		{
			/// <summary>
			/// Static, so it is shared by every TallinnKannels instance and outlives any single
			/// map. Only IntroduceTask sets it, and only to true; nothing shown resets it.
			/// </summary>
			private static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "TallinnCollectible1";
			}

			public override string GetIconTexturePath()
			{
				return @"Game/Levels/Tallinn/Data/StoryAni/SO1";
			}

			protected override string GetInitialString()
			{
				return "[18574]Tallinn: Folk performer asks for Kannels at level 1";
			}

			protected override string GetGoalString()
			{
				return "[18575]Tallinn: Collect all Kannels";
			}

			/// <summary>
			/// The second base argument is true when cityData.Levels has at least one entry or the
			/// flag is already set. Example: Levels.Count == 0 with the flag false gives false;
			/// Levels.Count == 3 gives true whatever the flag. The status check below runs after
			/// the base constructor, so it sees the status the base left.
			/// </summary>
			public TallinnKannels(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, null, 10, false, null)
			{
				// Only an Active collectible adds the introduction task; any other status
				// schedules nothing.
				if (status == CollectibleStatus.Active) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// Waits until m.IsTopDialog() is true and m.Camera has no CameraTargetWidget, then
			/// introduces the character unless m.closing is set.
			/// </summary>
			private System.Collections.Generic.IEnumerator<object> IntroduceTask()
			{
				// As a do-while, it always yields 1f at least once before the conditions are first
				// checked. Both conditions must hold together for the loop to exit.
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// If m.closing is set when the wait ends, nothing happens and the flag stays
				// false. A later TallinnKannels then passes its base the same flag value as
				// before.
				if (!m.closing) {
					// Set before IntroduceCharacter runs, so the flag is already true during that
					// call and for every TallinnKannels constructed afterwards.
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Same shape as the eight AfterBuildingCollectible subclasses after it: fixed widget name,
		/// dialog marker, icon path and string keys, plus one key-building id for the base.
		/// </summary>
		private class TallinnSalmons : AfterBuildingCollectible
		{
			/// <summary>
			/// Passed as the second base-constructor argument. The remaining arguments (null, null,
			/// null, 10, false, null) are identical across all nine AfterBuildingCollectible
			/// subclasses here.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			/// <summary>
			/// The level number in this widget name, 11, also appears in the text of the initial
			/// string. Changing one does not change the other.
			/// </summary>
			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "TallinnCollectible2";
			}

			public override string GetIconTexturePath()
			{
				return @"Game/Levels/Tallinn/Data/StoryAni/SO2";
			}

			protected override string GetInitialString()
			{
				return "[18576]Tallinn: Baltic fisherman asks for Salmons at level 11";
			}

			protected override string GetGoalString()
			{
				return "[18577]Tallinn: Collect all Salmons";
			}

			/// <summary>
			/// The body is empty: all setup goes through the base arguments and the overrides
			/// above.
			/// </summary>
			public TallinnSalmons(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		private class TallinnCookHats : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 1 pairs with level 21 in the widget name, marker 3 and icon SO3.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "TallinnCollectible3";
			}

			public override string GetIconTexturePath()
			{
				return @"Game/Levels/Tallinn/Data/StoryAni/SO3";
			}

			protected override string GetInitialString()
			{
				return "[18578]Tallinn: Baker asks for Cook hats at level 21";
			}

			protected override string GetGoalString()
			{
				return "[18579]Tallinn: Collect all Cook hats";
			}

			public TallinnCookHats(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		private class TallinnHeadsets : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 2 pairs with level 31. The next subclass jumps to id 4, so no subclass here uses
			/// id 3.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "TallinnCollectible4";
			}

			public override string GetIconTexturePath()
			{
				return @"Game/Levels/Tallinn/Data/StoryAni/SO4";
			}

			protected override string GetInitialString()
			{
				return "[18580]Tallinn: IT specialist asks for Headsets at level 31";
			}

			protected override string GetGoalString()
			{
				return "[18581]Tallinn: Collect all Headsets";
			}

			public TallinnHeadsets(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		private class TallinnJewelryGlasses : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 4 pairs with level 51; the level-41 step has no collectible here.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "TallinnCollectible5";
			}

			public override string GetIconTexturePath()
			{
				return @"Game/Levels/Tallinn/Data/StoryAni/SO5";
			}

			protected override string GetInitialString()
			{
				return "[18582]Tallinn: Jeweler asks for Jewelry glasses at level 51";
			}

			protected override string GetGoalString()
			{
				return "[18583]Tallinn: Collect all Jewelry glasses";
			}

			public TallinnJewelryGlasses(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		private class TallinnFlowerHeadWreaths : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 5 pairs with level 61, marker 6 and icon SO6.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "TallinnCollectible6";
			}

			public override string GetIconTexturePath()
			{
				return @"Game/Levels/Tallinn/Data/StoryAni/SO6";
			}

			protected override string GetInitialString()
			{
				return "[18584]Tallinn: Folk performer asks for Flower head wreaths at level 61";
			}

			protected override string GetGoalString()
			{
				return "[18585]Tallinn: Collect all Flower head wreaths";
			}

			public TallinnFlowerHeadWreaths(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		private class TallinnCaps : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 6 pairs with level 71. The next subclass jumps to id 8, so id 7 is not used here.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "TallinnCollectible7";
			}

			public override string GetIconTexturePath()
			{
				return @"Game/Levels/Tallinn/Data/StoryAni/SO7";
			}

			protected override string GetInitialString()
			{
				return "[18586]Tallinn: Baltic fisherman asks for Caps at level 71";
			}

			protected override string GetGoalString()
			{
				return "[18587]Tallinn: Collect all Caps";
			}

			public TallinnCaps(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		private class TallinnBlackBreads : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 8 pairs with level 91; the level-81 step has no collectible here.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "TallinnCollectible8";
			}

			public override string GetIconTexturePath()
			{
				return @"Game/Levels/Tallinn/Data/StoryAni/SO8";
			}

			protected override string GetInitialString()
			{
				return "[18588]Tallinn: Baker asks for Black breads at level 91";
			}

			protected override string GetGoalString()
			{
				return "[18589]Tallinn: Collect all Black breads";
			}

			public TallinnBlackBreads(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		private class TallinnPartsOfTheSystemUnit : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 9 pairs with level 101, marker 9 and icon SO9.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "TallinnCollectible9";
			}

			public override string GetIconTexturePath()
			{
				return @"Game/Levels/Tallinn/Data/StoryAni/SO9";
			}

			protected override string GetInitialString()
			{
				return "[18590]Tallinn: IT specialist asks for Parts of the system unit at level 101";
			}

			protected override string GetGoalString()
			{
				return "[18591]Tallinn: Collect all Parts of the system unit";
			}

			public TallinnPartsOfTheSystemUnit(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		private class TallinnMiniGasTorches : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 10 is the highest used here. KbConfigs index 11 is not referenced by any of these
			/// subclasses.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "TallinnCollectible10";
			}

			public override string GetIconTexturePath()
			{
				return @"Game/Levels/Tallinn/Data/StoryAni/SO10";
			}

			protected override string GetInitialString()
			{
				return "[18592]Tallinn: Jeweler asks for Mini gas torches at level 111";
			}

			protected override string GetGoalString()
			{
				return "[18593]Tallinn: Collect all Mini gas torches";
			}

			public TallinnMiniGasTorches(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}
	}
}
