/*
 * Defines the Chengdu map: static text and art tables for its SO entries and key buildings, a
 * tweak to the arrival path, and the story collectibles the map creates. SoConfigs and KbConfigs
 * are plain static arrays read by position, so their entry order matters to any code that indexes
 * them. When the map calls CreateCollectibles, it constructs ten nested collectible types with
 * itself as owner. The first waits on a one-time character introduction run as a task; each of the
 * other nine passes a fixed key building id to AfterBuildingCollectible. The introduction flag is
 * static, so every instance of this map shares it for the life of the process.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	/// <summary>
	/// Map subclass that supplies only Chengdu-specific data and overrides; any behaviour not
	/// overridden here comes from Map.
	/// </summary>
	public class Chengdu : Map
	{
		/// <summary>
		/// Twelve entries in SO order: the entry at index i carries the strings tagged SO{i+1},
		/// e.g. index 7 is SO8. The Character names repeat across entries (ChengduPerformer appears
		/// at indexes 0, 3 and 6). Each GoalText has a single {0} format slot that needs one
		/// argument when formatted. Entries 8 and 10 use "Grow" where the rest use "Drop". The
		/// bracketed prefixes are part of the strings and must be kept as written.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = new[]
		{
			new SoConfig
			{
				Title = "[16264]Chengdu SO1 Title",
				Description = "[16265]Chengdu SO1 Desc",
				Character = "ChengduPerformer",
				CardName = "[16266]Chengdu SO1 Card",
				CardImage = "4",
				GoalText = "[16267]Chengdu: Drop {0} SO1"
			},
			new SoConfig
			{
				Title = "[16268]Chengdu SO2 Title",
				Description = "[16269]Chengdu SO2 Desc",
				Character = "ChengduTeahouseWaiter",
				CardName = "[16270]Chengdu SO2 Card",
				CardImage = "18",
				GoalText = "[16271]Chengdu: Drop {0} SO2"
			},
			new SoConfig
			{
				Title = "[16272]Chengdu SO3 Title",
				Description = "[16273]Chengdu SO3 Desc",
				Character = "ChengduPandasFan",
				CardName = "[16274]Chengdu SO3 Card",
				CardImage = "25",
				GoalText = "[16275]Chengdu: Drop {0} SO3"
			},
			new SoConfig
			{
				Title = "[16276]Chengdu SO4 Title",
				Description = "[16277]Chengdu SO4 Desc",
				Character = "ChengduPerformer",
				CardName = "[16278]Chengdu SO4 Card",
				CardImage = "33",
				GoalText = "[16279]Chengdu: Drop {0} SO4"
			},
			new SoConfig
			{
				Title = "[16280]Chengdu SO5 Title",
				Description = "[16281]Chengdu SO5 Desc",
				Character = "ChengduFashionDesigner",
				CardName = "[16282]Chengdu SO5 Card",
				CardImage = "44",
				GoalText = "[16283]Chengdu: Drop {0} SO5"
			},
			new SoConfig
			{
				Title = "[16284]Chengdu SO6 Title",
				Description = "[16285]Chengdu SO6 Desc",
				Character = "ChengduFashionDesigner",
				CardName = "[16286]Chengdu SO6 Card",
				CardImage = "55",
				GoalText = "[16287]Chengdu: Drop {0} SO6"
			},
			new SoConfig
			{
				Title = "[16288]Chengdu SO7 Title",
				Description = "[16289]Chengdu SO7 Desc",
				Character = "ChengduPerformer",
				CardName = "[16290]Chengdu SO7 Card",
				CardImage = "69",
				GoalText = "[16291]Chengdu: Drop {0} SO7"
			},
			new SoConfig
			{
				Title = "[16292]Chengdu SO8 Title",
				Description = "[16293]Chengdu SO8 Desc",
				Character = "ChengduPandasFan",
				CardName = "[16294]Chengdu SO8 Card",
				CardImage = "73",
				GoalText = "[16295]Chengdu: Grow {0} SO8"
			},
			new SoConfig
			{
				Title = "[16296]Chengdu SO9 Title",
				Description = "[16297]Chengdu SO9 Desc",
				Character = "ChengduStreetChef",
				CardName = "[16298]Chengdu SO9 Card",
				CardImage = "83",
				GoalText = "[16299]Chengdu: Drop {0} SO9"
			},
			new SoConfig
			{
				Title = "[16300]Chengdu SO10 Title",
				Description = "[16301]Chengdu SO10 Desc",
				Character = "ChengduPandasFan",
				CardName = "[16302]Chengdu SO10 Card",
				CardImage = "95",
				GoalText = "[16303]Chengdu: Grow {0} SO10"
			},
			new SoConfig
			{
				Title = "[16304]Chengdu SO11 Title",
				Description = "[16305]Chengdu SO11 Desc",
				Character = "ChengduTeahouseWaiter",
				CardName = "[16306]Chengdu SO11 Card",
				CardImage = "108",
				GoalText = "[16307]Chengdu: Drop {0} SO11"
			},
			new SoConfig
			{
				Title = "[16308]Chengdu SO12 Title",
				Description = "[16309]Chengdu SO12 Desc",
				Character = "ChengduFashionDesigner",
				CardName = "[16310]Chengdu SO12 Card",
				CardImage = "115",
				GoalText = "[16311]Chengdu: Drop {0} SO12"
			}
		};

		/// <summary>
		/// One heading string for the whole map, kept apart from the per-building entries in
		/// KbConfigs.
		/// </summary>
		public const string BuildingInfoTitle = "[16207]Chengdu Building Info Title";

		/// <summary>
		/// Twelve key buildings whose Image paths run KB_01 to KB_12 in array order, so index i
		/// pairs with KB_{i+1}. Reordering entries would pair names with the wrong images unless
		/// the paths move too. Each HelperMessage is display text naming the building it belongs
		/// to.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new[]
		{
			new KeyBuildingConfig
			{
				Name = "[16228]Chengdu: Century City Crystal Tower",
				Description = "[16229]Chengdu: Century City Crystal Tower Description",
				HelperMessage = "[16230]Chengdu: You can't unlock new levels until you've built the Century City Crystal Tower",
				Image = "Game/Levels/Chengdu/Data/KeyBuildings/KB_01"
			},
			new KeyBuildingConfig
			{
				Name = "[16231]Chengdu: The New Century Global Center",
				Description = "[16232]Chengdu: The New Century Global Center Description",
				HelperMessage = "[16233]Chengdu: You can't unlock new levels until you've built the The New Century Global Center",
				Image = "Game/Levels/Chengdu/Data/KeyBuildings/KB_02"
			},
			new KeyBuildingConfig
			{
				Name = "[16234]Chengdu: West Pearl Tower",
				Description = "[16235]Chengdu: West Pearl Tower Description",
				HelperMessage = "[16236]Chengdu: You can't unlock new levels until you've built the West Pearl Tower",
				Image = "Game/Levels/Chengdu/Data/KeyBuildings/KB_03"
			},
			new KeyBuildingConfig
			{
				Name = "[16237]Chengdu: Sichuan University",
				Description = "[16238]Chengdu: Sichuan University Description",
				HelperMessage = "[16239]Chengdu: You can't unlock new levels until you've built the Sichuan University",
				Image = "Game/Levels/Chengdu/Data/KeyBuildings/KB_04"
			},
			new KeyBuildingConfig
			{
				Name = "[16240]Chengdu: Sichuan Science and Technology Museum",
				Description = "[16241]Chengdu: Sichuan Science and Technology Museum Description",
				HelperMessage = "[16242]Chengdu: You can't unlock new levels until you've built the Sichuan Science and Technology Museum",
				Image = "Game/Levels/Chengdu/Data/KeyBuildings/KB_05"
			},
			new KeyBuildingConfig
			{
				Name = "[16243]Chengdu: Huangcheng Mosque",
				Description = "[16244]Chengdu: Huangcheng Mosque Description",
				HelperMessage = "[16245]Chengdu: You can't unlock new levels until you've built the Huangcheng Mosque",
				Image = "Game/Levels/Chengdu/Data/KeyBuildings/KB_06"
			},
			new KeyBuildingConfig
			{
				Name = "[16246]Chengdu: Jianchuan Museum",
				Description = "[16247]Chengdu: Jianchuan Museum Description",
				HelperMessage = "[16248]Chengdu: You can't unlock new levels until you've built the Jianchuan Museum",
				Image = "Game/Levels/Chengdu/Data/KeyBuildings/KB_07"
			},
			new KeyBuildingConfig
			{
				Name = "[16249]Chengdu: Daci Temple",
				Description = "[16250]Chengdu: Daci Temple Description",
				HelperMessage = "[16251]Chengdu: You can't unlock new levels until you've built the Daci Temple",
				Image = "Game/Levels/Chengdu/Data/KeyBuildings/KB_08"
			},
			new KeyBuildingConfig
			{
				Name = "[16252]Chengdu: Wenshu Yuan Monastery",
				Description = "[16253]Chengdu: Wenshu Yuan Monastery Description",
				HelperMessage = "[16254]Chengdu: You can't unlock new levels until you've built the Wenshu Yuan Monastery",
				Image = "Game/Levels/Chengdu/Data/KeyBuildings/KB_09"
			},
			new KeyBuildingConfig
			{
				Name = "[16255]Chengdu: Baoguang Temple of Chengdu",
				Description = "[16256]Chengdu: Baoguang Temple of Chengdu Description",
				HelperMessage = "[16257]Chengdu: You can't unlock new levels until you've built the Baoguang Temple of Chengdu",
				Image = "Game/Levels/Chengdu/Data/KeyBuildings/KB_10"
			},
			new KeyBuildingConfig
			{
				Name = "[16258]Chengdu: Green Ram Temple",
				Description = "[16259]Chengdu: Green Ram Temple Description",
				HelperMessage = "[16260]Chengdu: You can't unlock new levels until you've built the Green Ram Temple",
				Image = "Game/Levels/Chengdu/Data/KeyBuildings/KB_11"
			},
			new KeyBuildingConfig
			{
				Name = "[16261]Chengdu: Jiutian Tower",
				Description = "[16262]Chengdu: Jiutian Tower Description",
				HelperMessage = "[16263]Chengdu: You can't unlock new levels until you've built the Jiutian Tower",
				Image = "Game/Levels/Chengdu/Data/KeyBuildings/KB_12"
			}
		};

		/// <summary>
		/// Adjusts only what differs for this map: the start point is moved and flattened, while
		/// the end point keeps its position and only its tangent angle is zeroed.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// Fixed start coordinates in the spline's own space, overriding whatever position the
			// caller passed in.
			startPoint.Position = new Vector2(-3, 4.5f);
			startPoint.TangentAngle = 0;
			// Zero weight together with zero angle gives the start point no tangent pull.
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// Each collectible is built with this map as owner and the reference is not kept here. The
		/// first class uses ExtendedCollectible; the remaining nine use AfterBuildingCollectible
		/// with their own key building id.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new ChengduHairAccessories(this);
			new ChengduCaps(this);
			new ChengduFans(this);
			new ChengduBackpacks(this);
			new ChengduSkewers(this);
			new ChengduTeapots(this);
			new ChengduTeacups(this);
			new ChengduPurses(this);
			new ChengduCloaks(this);
			new ChengduPeppers(this);
		}

		/// <summary>
		/// First collectible in the chain (widget Level1, marker ChengduCollectible1, icon SO1). It
		/// has no key building id; instead it schedules a character introduction when it is still
		/// waiting to be collected.
		/// </summary>
		private class ChengduHairAccessories : ExtendedCollectible
		{
			/// <summary>
			/// Static, so once the introduction has run it stays true for every later instance, for
			/// example when the map is built again in the same session.
			/// </summary>
			private static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";

			public override string GetDialogMarkerName() => "ChengduCollectible1";

			public override string GetIconTexturePath() => "Game/Levels/Chengdu/Data/StoryAni/SO1";

			protected override string GetInitialString() => "[16208]Chengdu: Fashion Designer asks for Hair accessories at level 1";

			protected override string GetGoalString() => "[16209]Chengdu: Collect all Hair accessories";

			/// <summary>
			/// The flag given to the base is true if cityData already has any levels or the
			/// introduction has already run. With zero levels on a fresh run it is false.
			/// </summary>
			public ChengduHairAccessories(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				// The introduction is queued only in the WaitsToBeCollected state; for any other
				// status nothing is scheduled.
				if (status == CollectibleStatus.WaitsToBeCollected) {
					m.tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// Coroutine run from m.tasks. It yields 1f on each pass and introduces the character
			/// once the map is the top dialog and no camera is active.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				// do-while, so at least one yield happens before the conditions are checked, even
				// if they already hold at construction time.
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.camera != null);
				// If the map is closing when the wait ends, the flag stays false, so a later
				// instance will still schedule the introduction.
				if (!m.closing) {
					// The flag is set before IntroduceCharacter is called, so it is already true
					// while the introduction runs.
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Gated on key building 0. Its widget name follows the pattern Level{10 * (id + 1) + 1}:
		/// id 0 gives Level11.
		/// </summary>
		private class ChengduCaps : AfterBuildingCollectible
		{
			/// <summary>
			/// Fixed key building id passed to the base constructor; changing it should move the
			/// LevelN widget name to match the pattern above.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";

			public override string GetDialogMarkerName() => "ChengduCollectible2";

			public override string GetIconTexturePath() => "Game/Levels/Chengdu/Data/StoryAni/SO2";

			protected override string GetInitialString() => "[16210]Chengdu: Pandas Fan asks for Caps at level 11";

			protected override string GetGoalString() => "[16211]Chengdu: Collect all Caps";

			public ChengduCaps(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class ChengduFans : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 1 gives Level21 by the same pattern, and the marker and icon move to the third
			/// slot.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";

			public override string GetDialogMarkerName() => "ChengduCollectible3";

			public override string GetIconTexturePath() => "Game/Levels/Chengdu/Data/StoryAni/SO3";

			protected override string GetInitialString() => "[16212]Chengdu: Performer asks for Fans at level 21";

			protected override string GetGoalString() => "[16213]Chengdu: Collect all Fans";

			public ChengduFans(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class ChengduBackpacks : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 2 gives Level31. The next class uses id 4, so no collectible here is tied to id
			/// 3.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";

			public override string GetDialogMarkerName() => "ChengduCollectible4";

			public override string GetIconTexturePath() => "Game/Levels/Chengdu/Data/StoryAni/SO4";

			protected override string GetInitialString() => "[16214]Chengdu: Pandas Fan asks for Backpacks at level 31";

			protected override string GetGoalString() => "[16215]Chengdu: Collect all Backpacks";

			public ChengduBackpacks(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class ChengduSkewers : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 4 gives Level51; from here on the collectible number (5) no longer equals id + 1.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName() => "Level51-Collectible";

			public override string GetDialogMarkerName() => "ChengduCollectible5";

			public override string GetIconTexturePath() => "Game/Levels/Chengdu/Data/StoryAni/SO5";

			protected override string GetInitialString() => "[16216]Chengdu: Street Chef asks for Skewers at level 51";

			protected override string GetGoalString() => "[16217]Chengdu: Collect all Skewers";

			public ChengduSkewers(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class ChengduTeapots : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 5 gives Level61, paired with marker ChengduCollectible6 and icon SO6.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName() => "Level61-Collectible";

			public override string GetDialogMarkerName() => "ChengduCollectible6";

			public override string GetIconTexturePath() => "Game/Levels/Chengdu/Data/StoryAni/SO6";

			protected override string GetInitialString() => "[16218]Chengdu: Teahouse Waiter asks for Teapots at level 61";

			protected override string GetGoalString() => "[16219]Chengdu: Collect all Teapots";

			public ChengduTeapots(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class ChengduTeacups : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 6 gives Level71. The next class uses id 8, so id 7 has no collectible here.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName() => "Level71-Collectible";

			public override string GetDialogMarkerName() => "ChengduCollectible7";

			public override string GetIconTexturePath() => "Game/Levels/Chengdu/Data/StoryAni/SO7";

			protected override string GetInitialString() => "[16220]Chengdu: Teahouse Waiter asks for Teacups at level 71";

			protected override string GetGoalString() => "[16221]Chengdu: Collect all Teacups";

			public ChengduTeacups(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class ChengduPurses : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 8 gives Level91, paired with the eighth marker and icon.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName() => "Level91-Collectible";

			public override string GetDialogMarkerName() => "ChengduCollectible8";

			public override string GetIconTexturePath() => "Game/Levels/Chengdu/Data/StoryAni/SO8";

			protected override string GetInitialString() => "[16222]Chengdu: Fashion Designer asks for Purses at level 91";

			protected override string GetGoalString() => "[16223]Chengdu: Collect all Purses";

			public ChengduPurses(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		
		private class ChengduCloaks : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 9 gives Level101, paired with marker ChengduCollectible9 and icon SO9.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName() => "Level101-Collectible";

			public override string GetDialogMarkerName() => "ChengduCollectible9";

			public override string GetIconTexturePath() => "Game/Levels/Chengdu/Data/StoryAni/SO9";

			protected override string GetInitialString() => "[16224]Chengdu: Performer asks for Cloaks at level 101";

			protected override string GetGoalString() => "[16225]Chengdu: Collect all Cloaks";

			public ChengduCloaks(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class ChengduPeppers : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 10 gives Level111. This is the last collectible created, so SO11 and SO12 in
			/// SoConfigs have no matching collectible class in this map.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName() => "Level111-Collectible";

			public override string GetDialogMarkerName() => "ChengduCollectible10";

			public override string GetIconTexturePath() => "Game/Levels/Chengdu/Data/StoryAni/SO10";

			protected override string GetInitialString() => "[16226]Chengdu: Street Chef asks for Peppers at level 111";

			protected override string GetGoalString() => "[16227]Chengdu: Collect all Peppers";

			public ChengduPeppers(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
	}
}
