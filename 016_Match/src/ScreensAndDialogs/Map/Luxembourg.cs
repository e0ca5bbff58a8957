/*
 * Defines the Luxembourg map: two static tables of twelve SoConfig and twelve key-building
 * entries, the start of the arrival spline, and the ten collectibles the map creates.
 * CreateCollectibles builds each collectible with this map as owner. The first,
 * LuxembourgUmbrellas, derives from ExtendedCollectible and, while its status is Default, queues a
 * task that introduces its character once the dialog is on top and the camera is null. The other
 * nine derive from AfterBuildingCollectible and pass the key-building index they follow. Each
 * nested collectible only supplies fixed strings: a root widget name, a dialog marker name, an
 * icon texture path and two localization keys.
 */
namespace Match.ScreensAndDialogs.Map
{
	using System.Collections.Generic;
	using Lime;

	/// <summary>
	/// Map for Luxembourg; all behaviour beyond the tables, the spline start and collectible
	/// creation comes from the Map base.
	/// </summary>
	public class Luxembourg : Map
	{
		/// <summary>
		/// Twelve entries, SO1 to SO12 in order, so index i carries the SO(i+1) keys; GoalText
		/// holds a {0} format slot that is filled when the text is formatted, and CardImage values
		/// rise from 9 to 117.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = new[] {
			new SoConfig { Title = "[15929]Luxembourg SO1 Title", Description = "[15930]Luxembourg SO1 Desc", Character = "LuxembourgFarmer", CardName = "[15931]Luxembourg SO1 Card", CardImage = "9", GoalText = "[16019]Luxembourg: Drop {0} SO1" },
			new SoConfig { Title = "[15932]Luxembourg SO2 Title", Description = "[15933]Luxembourg SO2 Desc", Character = "LuxembourgHeadChef", CardName = "[15937]Luxembourg SO2 Card", CardImage = "19", GoalText = "[16020]Luxembourg: Drop {0} SO2" },
			new SoConfig { Title = "[15938]Luxembourg SO3 Title", Description = "[15939]Luxembourg SO3 Desc", Character = "LuxembourgStreetPerformer", CardName = "[15940]Luxembourg SO3 Card", CardImage = "28", GoalText = "[16021]Luxembourg: Drop {0} SO3" },
			new SoConfig { Title = "[15941]Luxembourg SO4 Title", Description = "[15942]Luxembourg SO4 Desc", Character = "LuxembourgBanker", CardName = "[15943]Luxembourg SO4 Card", CardImage = "37", GoalText = "[16022]Luxembourg: Drop {0} SO4" },
			new SoConfig { Title = "[15944]Luxembourg SO5 Title", Description = "[15945]Luxembourg SO5 Desc", Character = "LuxembourgFarmer", CardName = "[15946]Luxembourg SO5 Card", CardImage = "42", GoalText = "[16023]Luxembourg: Drop {0} SO5" },
			new SoConfig { Title = "[15947]Luxembourg SO6 Title", Description = "[15948]Luxembourg SO6 Desc", Character = "LuxembourgElderlyPerson", CardName = "[15949]Luxembourg SO6 Card", CardImage = "53", GoalText = "[16024]Luxembourg: Drop {0} SO6" },
			new SoConfig { Title = "[15950]Luxembourg SO7 Title", Description = "[15951]Luxembourg SO7 Desc", Character = "LuxembourgStreetPerformer", CardName = "[15952]Luxembourg SO7 Card", CardImage = "62", GoalText = "[16025]Luxembourg: Drop {0} SO7" },
			new SoConfig { Title = "[15953]Luxembourg SO8 Title", Description = "[15954]Luxembourg SO8 Desc", Character = "LuxembourgBanker", CardName = "[15955]Luxembourg SO8 Card", CardImage = "72", GoalText = "[16026]Luxembourg: Drop {0} SO8" },
			new SoConfig { Title = "[15956]Luxembourg SO9 Title", Description = "[15957]Luxembourg SO9 Desc", Character = "LuxembourgFarmer", CardName = "[15958]Luxembourg SO9 Card", CardImage = "82", GoalText = "[16027]Luxembourg: Drop {0} SO9" },
			new SoConfig { Title = "[15959]Luxembourg SO10 Title", Description = "[15960]Luxembourg SO10 Desc", Character = "LuxembourgHeadChef", CardName = "[15961]Luxembourg SO10 Card", CardImage = "98", GoalText = "[16028]Luxembourg: Drop {0} SO10" },
			new SoConfig { Title = "[15962]Luxembourg SO11 Title", Description = "[15963]Luxembourg SO11 Desc", Character = "LuxembourgStreetPerformer", CardName = "[15964]Luxembourg SO11 Card", CardImage = "106", GoalText = "[16029]Luxembourg: Drop {0} SO11" },
			new SoConfig { Title = "[15965]Luxembourg SO12 Title", Description = "[15966]Luxembourg SO12 Desc", Character = "LuxembourgElderlyPerson", CardName = "[15967]Luxembourg SO12 Card", CardImage = "117", GoalText = "[16030]Luxembourg: Drop {0} SO12" }
		};
		/// <summary>
		/// Localization key for the building info header, kept as a constant so it can be read
		/// without a map instance.
		/// </summary>
		public const string BuildingInfoTitle = "[15905]Luxembourg Building Info Title";
		/// <summary>
		/// Twelve entries in index order, so entry i uses image KB_(i+1); for example index 0 is
		/// KB_01 and index 10 is KB_11, the highest index any collectible below refers to.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new[] {
			new KeyBuildingConfig { Name = "[15980]Luxembourg: 1", Description = "[15981]Luxembourg:  Description1", HelperMessage = "[15982]Luxembourg: You can't unlock new levels until you've built the 1", Image = "Game/Levels/Luxembourg/Data/KeyBuildings/KB_01" },
			new KeyBuildingConfig { Name = "[15983]Luxembourg: 2", Description = "[15984]Luxembourg:  Description2", HelperMessage = "[15985]Luxembourg: You can't unlock new levels until you've built the 2", Image = "Game/Levels/Luxembourg/Data/KeyBuildings/KB_02" },
			new KeyBuildingConfig { Name = "[15986]Luxembourg: 3", Description = "[15987]Luxembourg:  Description3", HelperMessage = "[15988]Luxembourg: You can't unlock new levels until you've built the 3", Image = "Game/Levels/Luxembourg/Data/KeyBuildings/KB_03" },
			new KeyBuildingConfig { Name = "[15989]Luxembourg: 4", Description = "[15990]Luxembourg:  Description4", HelperMessage = "[15991]Luxembourg: You can't unlock new levels until you've built the 4", Image = "Game/Levels/Luxembourg/Data/KeyBuildings/KB_04" },
			new KeyBuildingConfig { Name = "[15992]Luxembourg: 5", Description = "[15993]Luxembourg:  Description5", HelperMessage = "[15994]Luxembourg: You can't unlock new levels until you've built the 5", Image = "Game/Levels/Luxembourg/Data/KeyBuildings/KB_05" },
			new KeyBuildingConfig { Name = "[15995]Luxembourg: 6", Description = "[15996]Luxembourg:  Description6", HelperMessage = "[15997]Luxembourg: You can't unlock new levels until you've built the 6", Image = "Game/Levels/Luxembourg/Data/KeyBuildings/KB_06" },
			new KeyBuildingConfig { Name = "[15998]Luxembourg: 7", Description = "[15999]Luxembourg:  Description7", HelperMessage = "[16000]Luxembourg: You can't unlock new levels until you've built the 7", Image = "Game/Levels/Luxembourg/Data/KeyBuildings/KB_07" },
			new KeyBuildingConfig { Name = "[16001]Luxembourg: 8", Description = "[16002]Luxembourg:  Description8", HelperMessage = "[16003]Luxembourg: You can't unlock new levels until you've built the 8", Image = "Game/Levels/Luxembourg/Data/KeyBuildings/KB_08" },
			new KeyBuildingConfig { Name = "[16004]Luxembourg: 9", Description = "[16005]Luxembourg:  Description9", HelperMessage = "[16006]Luxembourg: You can't unlock new levels until you've built the 9", Image = "Game/Levels/Luxembourg/Data/KeyBuildings/KB_09" },
			new KeyBuildingConfig { Name = "[16007]Luxembourg: 10", Description = "[16008]Luxembourg:  Description10", HelperMessage = "[16009]Luxembourg: You can't unlock new levels until you've built the 10", Image = "Game/Levels/Luxembourg/Data/KeyBuildings/KB_10" },
			new KeyBuildingConfig { Name = "[16010]Luxembourg: 11", Description = "[16011]Luxembourg:  Description11", HelperMessage = "[16012]Luxembourg: You can't unlock new levels until you've built the 11", Image = "Game/Levels/Luxembourg/Data/KeyBuildings/KB_11" },
			new KeyBuildingConfig { Name = "[16013]Luxembourg: 12", Description = "[16014]Luxembourg:  Description12", HelperMessage = "[16015]Luxembourg: You can't unlock new levels until you've built the 12", Image = "Game/Levels/Luxembourg/Data/KeyBuildings/KB_12" }
		};

		/// <summary>
		/// Only the start point gets a position, (0, 5.5); its tangent angle and weight are zeroed
		/// and the end point's tangent angle is zeroed, while the end position is left as received.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(0, 5.5f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// Creation order is the order written here; the instances are not kept, since each
		/// constructor receives this map and does its own setup, and LuxembourgUmbrellas may queue
		/// its intro task during construction.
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
		/// The one collectible that is not tied to a key building; it appears with level 1 and
		/// introduces its character at most once per process.
		/// </summary>
		class LuxembourgUmbrellas : ExtendedCollectible
		{
			/// <summary>
			/// Static, so it outlives any single map instance: once set, later LuxembourgUmbrellas
			/// constructions pass true to the base even when cityData.Levels is empty.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				// Level1 matches the level named in the initial string; the later collectibles
				// follow Level(10×(id+1)+1), for example id 4 gives Level51.
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "LuxembourgCollectible1";
			}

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
			/// The base flag is true when the city already has level data or the intro has already
			/// run; a fresh city with Levels.Count 0 and no earlier intro passes false.
			/// </summary>
			public LuxembourgUmbrellas(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				// Only a Default status queues the intro, so any other status skips it and no task
				// is added.
				if (status == Status.Default)
				{
					m.tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// Coroutine run from the task list; the do-while yields at least once, then keeps
			/// yielding 1f until IsTopDialog returns true and camera is null, so the intro waits
			/// for other dialogs and camera motion to finish.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do
				{
					yield return 1f;
				} while (!m.IsTopDialog() || m.camera != null);
				// If closing is set when the wait ends, nothing runs and the static flag stays
				// false, so a later construction can queue the intro again.
				if (!m.closing)
				{
					// Set before IntroduceCharacter, so every construction from here on passes
					// true to the base.
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}
		/// <summary>
		/// Tied to key-building index 0, the first KbConfigs entry; its level, 11, fits
		/// Level(10×(0+1)+1).
		/// </summary>
		class LuxembourgFolders : AfterBuildingCollectible
		{
			/// <summary>
			/// Passed to the base in place of the intro flag; changing it moves this collectible to
			/// a different key building.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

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

			public LuxembourgFolders(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{}
		}
		class LuxembourgJugglingHat : AfterBuildingCollectible
		{
			/// <summary>
			/// Index 1, second key building; root widget Level21 and SO3 assets.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 1;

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

			public LuxembourgJugglingHat(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{}
		}
		class LuxembourgLadle : AfterBuildingCollectible
		{
			/// <summary>
			/// Index 2; 10×(2+1)+1 gives Level31 below.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 2;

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

			public LuxembourgLadle(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{}
		}
		class LuxembourgTags : AfterBuildingCollectible
		{
			/// <summary>
			/// Index 4, so no collectible in this file follows index 3; 10×(4+1)+1 gives Level51.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4;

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

			public LuxembourgTags(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{}
		}
		class LuxembourgGasses : AfterBuildingCollectible
		{
			/// <summary>
			/// Index 5; root widget Level61 and SO6 assets.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 5;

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

			public LuxembourgGasses(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{}
		}
		class LuxembourgFlatCap : AfterBuildingCollectible
		{
			/// <summary>
			/// Index 6; no collectible in this file follows index 7, the next one uses 8.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 6;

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

			public LuxembourgFlatCap(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{}
		}
		class LuxembourgSpinningPlates : AfterBuildingCollectible
		{
			/// <summary>
			/// Index 8; 10×(8+1)+1 gives Level91.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 8;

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

			public LuxembourgSpinningPlates(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{}
		}
		class LuxembourgBooks : AfterBuildingCollectible
		{
			/// <summary>
			/// Index 9; root widget Level101 and SO9 assets.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 9;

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

			public LuxembourgBooks(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{}
		}
		class LuxembourgBandanas : AfterBuildingCollectible
		{
			/// <summary>
			/// Index 10, the highest used here, so KbConfigs index 11 has no collectible following
			/// it in this file.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 10;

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

			public LuxembourgBandanas(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{}
		}
	}
}
