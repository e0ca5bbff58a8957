/*
 * Sets up the Oslo city map: its arrival path, ten story collectibles, twelve SoConfig entries and
 * twelve key-building configs. CreateCollectibles builds one instance of each nested collectible
 * class with this map as owner. Harps derives from ExtendedCollectible and can schedule a one-time
 * character introduction. The other nine derive from AfterBuildingCollectible and pass a key
 * building index to their base. Each collectible supplies its widget name, dialog marker, icon
 * path and texts through overrides that return fixed values.
 */
using System.Collections.Generic;
using Lime;
using static Match.Camera;
using TravelMatch.Types;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class Oslo : Map
	{
		/// <summary>
		/// Start point at (1, 4) with tangent angle 10 and weight 2; the end point only gets a
		/// tangent angle of 210 and keeps its position.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(1, 4);
			startPoint.TangentAngle = 10;
			startPoint.TangentWeight = 2;

			endPoint.TangentAngle = 210;
		}

		/// <summary>
		/// The level-1 collectible; unlike the other nine, it passes its base a bool computed from
		/// city progress and the intro flag.
		/// </summary>
		private class OsloHarps : ExtendedCollectible
		{
			/// <summary>
			/// Static, so once set it stays true for every later OsloHarps created in the same
			/// process, including on a freshly opened map.
			/// </summary>
			private static bool characterIntroduced;

			/// <summary>
			/// Level 1 here is the same number formatted into GetInitialString; change both
			/// together.
			/// </summary>
			protected override string GetCharacterRootWidgetName()
			{
				return string.Format("Level{0}-Collectible", 1);
			}

			public override string GetDialogMarkerName()
			{
				return string.Format("OsloCollectible{0}", 1);
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Oslo/Data/StoryAni/SO1";
			}

			protected override string GetInitialString()
			{
				return string.Format("[20361]Oslo: Skald asks for Harps at level {0}", 1);
			}

			protected override string GetGoalString()
			{
				return "[20362]Oslo: Collect all Harps";
			}

			/// <summary>
			/// The bool is true once the city has any level entries or the intro has already run.
			/// E.g. a city with zero levels on a first launch passes false.
			/// </summary>
			public OsloHarps(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, null, 10)
			{
				// Only a HiddenCharacter status schedules the intro, added to m.Root's task list.
				if (status == Status.HiddenCharacter)
				{
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// Yields once, then keeps polling until the map is the top dialog and the camera has
			/// no target widget. The intro therefore starts only when nothing else is on top and
			/// the camera is not following a widget.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				yield return 1f;
				while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null)
				{
					yield return 1f;
				}
				// If the map started closing while waiting, nothing runs and the flag stays false.
				// Otherwise the flag is set before IntroduceCharacter, so any OsloHarps built
				// afterwards passes true to its base.
				if (!m.closing)
				{
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Level-11 collectible tied to key building 0. Across these AfterBuildingCollectible
		/// classes, the level is 10 × (building index + 1) + 1: index 4 gives 51 and index 10 gives
		/// 111. Indices 3 and 7 have no collectible, so levels 41 and 81 are skipped.
		/// </summary>
		private class OsloPurses : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 0;

			/// <summary>
			/// Level 11 also appears in GetInitialString; keep the two numbers equal.
			/// </summary>
			protected override string GetCharacterRootWidgetName()
			{
				return string.Format("Level{0}-Collectible", 11);
			}

			/// <summary>
			/// Marker numbers run 1 to 10 in CreateCollectibles order, without the gaps the level
			/// numbers have.
			/// </summary>
			public override string GetDialogMarkerName()
			{
				return string.Format("OsloCollectible{0}", 2);
			}

			public override string GetIconTexturePath()
			{
				// Icon paths SO1 to SO10 follow the same sequence as the marker numbers.
				return "Game/Levels/Oslo/Data/StoryAni/SO2";
			}

			protected override string GetInitialString()
			{
				return string.Format("[20363]Oslo: Halling dancer asks for Purses at level {0}", 11);
			}

			protected override string GetGoalString()
			{
				return "[20364]Oslo: Collect all Purses";
			}

			/// <summary>
			/// Passes key building index 0, then null, null, null and 10, the same trailing values
			/// every AfterBuildingCollectible here uses.
			/// </summary>
			public OsloPurses(Map owner)
				: base(owner, 0, null, null, null, 10)
			{
			}
		}

		/// <summary>
		/// Level 21 after key building 1, marker 3 and icon SO3.
		/// </summary>
		private class OsloSkis : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return string.Format("Level{0}-Collectible", 21);
			}

			public override string GetDialogMarkerName()
			{
				return string.Format("OsloCollectible{0}", 3);
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Oslo/Data/StoryAni/SO3";
			}

			protected override string GetInitialString()
			{
				return string.Format("[20365]Oslo: Skier asks for Skis at level {0}", 21);
			}

			protected override string GetGoalString()
			{
				return "[20366]Oslo: Collect all Skis";
			}

			/// <summary>
			/// Index 1 here matches AppearsAfterKeyBuildingId above.
			/// </summary>
			public OsloSkis(Map owner)
				: base(owner, 1, null, null, null, 10)
			{
			}
		}

		/// <summary>
		/// Level 31 after key building 2; the next class jumps to building 4.
		/// </summary>
		private class OsloGuitars : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return string.Format("Level{0}-Collectible", 31);
			}

			public override string GetDialogMarkerName()
			{
				return string.Format("OsloCollectible{0}", 4);
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Oslo/Data/StoryAni/SO4";
			}

			protected override string GetInitialString()
			{
				return string.Format("[20367]Oslo: Heavy metal artist asks for Guitars at level {0}", 31);
			}

			protected override string GetGoalString()
			{
				return "[20368]Oslo: Collect all Guitars";
			}

			/// <summary>
			/// Index 2 here matches AppearsAfterKeyBuildingId above.
			/// </summary>
			public OsloGuitars(Map owner)
				: base(owner, 2, null, null, null, 10)
			{
			}
		}
		
		/// <summary>
		/// Key building 4 and level 51; building 3 and level 41 have no collectible.
		/// </summary>
		private class OsloGlasses : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return string.Format("Level{0}-Collectible", 51);
			}

			public override string GetDialogMarkerName()
			{
				return string.Format("OsloCollectible{0}", 5);
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Oslo/Data/StoryAni/SO5";
			}

			protected override string GetInitialString()
			{
				return string.Format("[20369]Oslo: Interior designer asks for Glasses at level {0}", 51);
			}

			protected override string GetGoalString()
			{
				return "[20370]Oslo: Collect all Glasses";
			}

			/// <summary>
			/// Index 4 here matches AppearsAfterKeyBuildingId above.
			/// </summary>
			public OsloGlasses(Map owner)
				: base(owner, 4, null, null, null, 10)
			{
			}
		}

		/// <summary>
		/// Key building 5, level 61, marker 6 and icon SO6.
		/// </summary>
		private class OsloThorSHammer : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return string.Format("Level{0}-Collectible", 61);
			}

			public override string GetDialogMarkerName()
			{
				return string.Format("OsloCollectible{0}", 6);
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Oslo/Data/StoryAni/SO6";
			}

			protected override string GetInitialString()
			{
				return string.Format("[20371]Oslo: Skald asks for Thor's hammer at level {0}", 61);
			}

			protected override string GetGoalString()
			{
				return "[20372]Oslo: Collect all Thor's hammer";
			}

			public OsloThorSHammer(Map owner)
				: base(owner, 5, null, null, null, 10)
			{
			}
		}

		/// <summary>
		/// Key building 6 and level 71; its initial text names the same asker as OsloGlasses but a
		/// different item.
		/// </summary>
		private class OsloTablets : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return string.Format("Level{0}-Collectible", 71);
			}

			public override string GetDialogMarkerName()
			{
				return string.Format("OsloCollectible{0}", 7);
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Oslo/Data/StoryAni/SO7";
			}

			protected override string GetInitialString()
			{
				return string.Format("[20373]Oslo: Interior designer asks for Tablets at level {0}", 71);
			}

			protected override string GetGoalString()
			{
				return "[20374]Oslo: Collect all Tablets";
			}

			public OsloTablets(Map owner)
				: base(owner, 6, null, null, null, 10)
			{
			}
		}

		/// <summary>
		/// Key building 8 and level 91; building 7 and level 81 are skipped, so its marker is 8,
		/// not 9.
		/// </summary>
		private class OsloHats : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return string.Format("Level{0}-Collectible", 91);
			}

			public override string GetDialogMarkerName()
			{
				return string.Format("OsloCollectible{0}", 8);
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Oslo/Data/StoryAni/SO8";
			}

			protected override string GetInitialString()
			{
				return string.Format("[20375]Oslo: Skier asks for Hats at level {0}", 91);
			}

			protected override string GetGoalString()
			{
				return "[20376]Oslo: Collect all Hats";
			}

			public OsloHats(Map owner)
				: base(owner, 8, null, null, null, 10)
			{
			}
		}

		/// <summary>
		/// Key building 9, level 101, marker 9 and icon SO9.
		/// </summary>
		private class OsloChains : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return string.Format("Level{0}-Collectible", 101);
			}

			public override string GetDialogMarkerName()
			{
				return string.Format("OsloCollectible{0}", 9);
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Oslo/Data/StoryAni/SO9";
			}

			protected override string GetInitialString()
			{
				return string.Format("[20377]Oslo: Heavy metal artist asks for Chains at level {0}", 101);
			}

			protected override string GetGoalString()
			{
				return "[20378]Oslo: Collect all Chains";
			}

			public OsloChains(Map owner)
				: base(owner, 9, null, null, null, 10)
			{
			}
		}

		/// <summary>
		/// Last collectible: key building 10, level 111, marker and icon 10.
		/// </summary>
		private class OsloDecoratedPlates : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return string.Format("Level{0}-Collectible", 111);
			}

			public override string GetDialogMarkerName()
			{
				return string.Format("OsloCollectible{0}", 10);
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Oslo/Data/StoryAni/SO10";
			}

			protected override string GetInitialString()
			{
				return string.Format("[20379]Oslo: Halling dancer asks for Decorated plates at level {0}", 111);
			}

			protected override string GetGoalString()
			{
				return "[20380]Oslo: Collect all Decorated plates";
			}

			/// <summary>
			/// Index 10 here matches AppearsAfterKeyBuildingId above.
			/// </summary>
			public OsloDecoratedPlates(Map owner)
				: base(owner, 10, null, null, null, 10)
			{
			}
		}
		
		/// <summary>
		/// Creates every collectible in a fixed order with this map as owner; the order matches the
		/// marker numbers 1 to 10. This method keeps no references to the instances.
		/// </summary>
		protected override void CreateCollectibles()
		{
            // Harps comes first; its constructor is the one that may schedule the intro task.
            new OsloHarps(this);
            new OsloPurses(this);
            new OsloSkis(this);
            new OsloGuitars(this);
            new OsloGlasses(this);
            new OsloThorSHammer(this);
            new OsloTablets(this);
            new OsloHats(this);
            new OsloChains(this);
            new OsloDecoratedPlates(this);
		}

		/// <summary>
		/// Twelve entries for SO1 to SO12. Character is one of five Oslo characters, and several
		/// are reused. CardImage holds a number as a string, rising from 3 to 112. Each GoalText
		/// has a {0} slot that needs one format argument.
		/// </summary>
		public static readonly SoConfig[] SoConfigs =
		{
			new SoConfig
			{
				Title = "[20417]Oslo SO1 Title",
				Description = "[20418]Oslo SO1 Desc",
				Character = "OsloInteriorDesigner",
				CardName = "[20419]Oslo SO1 Card",
				CardImage = "3",
				GoalText = "[20420]Oslo: Drop {0} SO1"
			},
			new SoConfig
			{
				Title = "[20421]Oslo SO2 Title",
				Description = "[20422]Oslo SO2 Desc",
				Character = "OsloHeavyMetalArtist",
				CardName = "[20423]Oslo SO2 Card",
				CardImage = "18",
				GoalText = "[20424]Oslo: Drop {0} SO2"
			},
			new SoConfig
			{
				Title = "[20425]Oslo SO3 Title",
				Description = "[20426]Oslo SO3 Desc",
				Character = "OsloSkald",
				CardName = "[20427]Oslo SO3 Card",
				CardImage = "26",
				GoalText = "[20428]Oslo: Drop {0} SO3"
			},
			new SoConfig
			{
				Title = "[20429]Oslo SO4 Title",
				Description = "[20430]Oslo SO4 Desc",
				Character = "OsloSkald",
				CardName = "[20431]Oslo SO4 Card",
				CardImage = "32",
				GoalText = "[20432]Oslo: Drop {0} SO4"
			},
			new SoConfig
			{
				Title = "[20433]Oslo SO5 Title",
				Description = "[20434]Oslo SO5 Desc",
				Character = "OsloHallingDancer",
				CardName = "[20435]Oslo SO5 Card",
				CardImage = "46",
				GoalText = "[20436]Oslo: Drop {0} SO5"
			},
			new SoConfig
			{
				Title = "[20437]Oslo SO6 Title",
				Description = "[20438]Oslo SO6 Desc",
				Character = "OsloSkier",
				CardName = "[20439]Oslo SO6 Card",
				CardImage = "52",
				GoalText = "[20440]Oslo: Drop {0} SO6"
			},
			new SoConfig
			{
				Title = "[20441]Oslo SO7 Title",
				Description = "[20442]Oslo SO7 Desc",
				Character = "OsloHallingDancer",
				CardName = "[20443]Oslo SO7 Card",
				CardImage = "69",
				GoalText = "[20444]Oslo: Drop {0} SO7"
			},
			new SoConfig
			{
				Title = "[20445]Oslo SO8 Title",
				Description = "[20446]Oslo SO8 Desc",
				Character = "OsloSkald",
				CardName = "[20447]Oslo SO8 Card",
				CardImage = "77",
				GoalText = "[20448]Oslo: Drop {0} SO8"
			},
			new SoConfig
			{
				Title = "[20449]Oslo SO9 Title",
				Description = "[20450]Oslo SO9 Desc",
				Character = "OsloHeavyMetalArtist",
				CardName = "[20451]Oslo SO9 Card",
				CardImage = "83",
				GoalText = "[20452]Oslo: Drop {0} SO9"
			},
			new SoConfig
			{
				Title = "[20453]Oslo SO10 Title",
				Description = "[20454]Oslo SO10 Desc",
				Character = "OsloSkier",
				CardName = "[20455]Oslo SO10 Card",
				CardImage = "96",
				GoalText = "[20456]Oslo: Drop {0} SO10"
			},
			new SoConfig
			{
				Title = "[20457]Oslo SO11 Title",
				Description = "[20458]Oslo SO11 Desc",
				Character = "OsloInteriorDesigner",
				CardName = "[20459]Oslo SO11 Card",
				CardImage = "106",
				GoalText = "[20460]Oslo: Drop {0} SO11"
			},
			new SoConfig
			{
				Title = "[20461]Oslo SO12 Title",
				Description = "[20462]Oslo SO12 Desc",
				Character = "OsloSkier",
				CardName = "[20463]Oslo SO12 Card",
				CardImage = "112",
				GoalText = "[20464]Oslo: Drop {0} SO12"
			}
		};

		/// <summary>
		/// Twelve entries whose Image paths run KB_01 to KB_12 in array order, so an entry's array
		/// position is one less than its image number.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs =
		{
			new KeyBuildingConfig
			{
				Name = "[20381]Oslo: Viking Ship Museum",
				Description = "[20382]Oslo: Viking Ship Museum Description",
				HelperMessage = "[20383]Oslo: You can't unlock new levels until you've built the Viking Ship Museum",
				Image = "Game/Levels/Oslo/Data/KeyBuildings/KB_01"
			},
			new KeyBuildingConfig
			{
				Name = "[20384]Oslo: Gol Stave Church",
				Description = "[20385]Oslo: Gol Stave Church Description",
				HelperMessage = "[20386]Oslo: You can't unlock new levels until you've built the Gol Stave Church",
				Image = "Game/Levels/Oslo/Data/KeyBuildings/KB_02"
			},
			new KeyBuildingConfig
			{
				Name = "[20387]Oslo: Royal Palace",
				Description = "[20388]Oslo: Royal Palace Description",
				HelperMessage = "[20389]Oslo: You can't unlock new levels until you've built the Royal Palace",
				Image = "Game/Levels/Oslo/Data/KeyBuildings/KB_03"
			},
			new KeyBuildingConfig
			{
				Name = "[20390]Oslo: National Theatre",
				Description = "[20391]Oslo: National Theatre Description",
				HelperMessage = "[20392]Oslo: You can't unlock new levels until you've built the National Theatre",
				Image = "Game/Levels/Oslo/Data/KeyBuildings/KB_04"
			},
			new KeyBuildingConfig
			{
				Name = "[20393]Oslo: Nobel Peace Center",
				Description = "[20394]Oslo: Nobel Peace Center Description",
				HelperMessage = "[20395]Oslo: You can't unlock new levels until you've built the Nobel Peace Center",
				Image = "Game/Levels/Oslo/Data/KeyBuildings/KB_05"
			},
			new KeyBuildingConfig
			{
				Name = "[20396]Oslo: Oslo City Hall",
				Description = "[20397]Oslo: Oslo City Hall Description",
				HelperMessage = "[20398]Oslo: You can't unlock new levels until you've built the Oslo City Hall",
				Image = "Game/Levels/Oslo/Data/KeyBuildings/KB_06"
			},
			new KeyBuildingConfig
			{
				Name = "[20399]Oslo: Nasjonalgalleriet",
				Description = "[20400]Oslo: Nasjonalgalleriet Description",
				HelperMessage = "[20401]Oslo: You can't unlock new levels until you've built the Nasjonalgalleriet",
				Image = "Game/Levels/Oslo/Data/KeyBuildings/KB_07"
			},
			new KeyBuildingConfig
			{
				Name = "[20402]Oslo: Akershus Fortress",
				Description = "[20403]Oslo: Akershus Fortress Description",
				HelperMessage = "[20404]Oslo: You can't unlock new levels until you've built the Akershus Fortress",
				Image = "Game/Levels/Oslo/Data/KeyBuildings/KB_08"
			},
			new KeyBuildingConfig
			{
				Name = "[20405]Oslo: Astrup Fearnley Museum of Modern Art",
				Description = "[20406]Oslo: Astrup Fearnley Museum of Modern Art Description",
				HelperMessage = "[20407]Oslo: You can't unlock new levels until you've built the Astrup Fearnley Museum of Modern Art",
				Image = "Game/Levels/Oslo/Data/KeyBuildings/KB_09"
			},
			new KeyBuildingConfig
			{
				Name = "[20408]Oslo: Oslo Opera House",
				Description = "[20409]Oslo: Oslo Opera House Description",
				HelperMessage = "[20410]Oslo: You can't unlock new levels until you've built the Oslo Opera House",
				Image = "Game/Levels/Oslo/Data/KeyBuildings/KB_10"
			},
			new KeyBuildingConfig
			{
				Name = "[20411]Oslo: Old Aker Church",
				Description = "[20412]Oslo: Old Aker Church Description",
				HelperMessage = "[20413]Oslo: You can't unlock new levels until you've built the Old Aker Church",
				Image = "Game/Levels/Oslo/Data/KeyBuildings/KB_11"
			},
			new KeyBuildingConfig
			{
				Name = "[20414]Oslo: Holmenkollbakken",
				Description = "[20415]Oslo: Holmenkollbakken Description",
				HelperMessage = "[20416]Oslo: You can't unlock new levels until you've built the Holmenkollbakken",
				Image = "Game/Levels/Oslo/Data/KeyBuildings/KB_12"
			}
		};
	}
}
