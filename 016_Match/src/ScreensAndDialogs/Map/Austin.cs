/*
 * Sets up the Austin city map by bending its arrival spline to a fixed start, holding two static
 * tables of twelve entries each (SoConfig and KeyBuildingConfig), and building the city's ten
 * collectibles. CreateCollectibles constructs one instance of each nested collectible class
 * against this map. Nine of them derive from AfterBuildingCollectible and pass a key-building
 * index to their base. AustinHats derives from ExtendedCollectible and works out its own starting
 * bool from the city's level count and a static flag that all its instances share. The nested
 * classes otherwise differ only in the widget name, marker, texture path and text strings they
 * return.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	/// <summary>
	/// Adds no instance state of its own; everything specific to this city is either an override or
	/// a static member.
	/// </summary>
	public class Austin : Map
	{
		// LIME_HARDCODE: Special start spline
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// The start point is overwritten outright: position (1, -2.9), angle 0 and weight 0,
			// replacing whatever the caller had set on it.
			startPoint.Position = new Vector2(1f, -2.9f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;

			// Only the end point's angle is replaced; its position and weight stay as the caller
			// supplied them.
			endPoint.TangentAngle = 0f;
		}

		/// <summary>
		/// Declared const, so its value is compiled into any code that reads it, and changing it
		/// means rebuilding those readers too.
		/// </summary>
		public const string BuildingInfoTitle = "[16362]Austin Building Info Title";

		/// <summary>
		/// Twelve entries, each with a GoalText holding one {0} slot, so formatting it needs
		/// exactly one argument. readonly fixes only the array reference; the elements and their
		/// fields can still be changed. Character values repeat, for example
		/// AustinBarbecueEntrepreneur appears three times, so a character does not identify a
		/// single entry.
		/// </summary>
		public static readonly SoConfig[] SoConfigs =
		{
			new SoConfig {
				// CardImage is held as a string, not a number; across the entries it rises from
				// "7" to "118".
				Title = "[16419]Austin SO1 Title",
				Description = "[16420]Austin SO1 Desc",
				Character = "AustinBarbecueEntrepreneur",
				CardName = "[16421]Austin SO1 Card",
				CardImage = "7",
				GoalText = "[16467]Austin: Drop {0} SO1"
			},
			new SoConfig {
				Title = "[16422]Austin SO2 Title",
				Description = "[16423]Austin SO2 Desc",
				Character = "AustinBarbecueEntrepreneur",
				CardName = "[16424]Austin SO2 Card",
				CardImage = "15",
				GoalText = "[16468]Austin: Grow {0} SO2"
			},
			new SoConfig {
				Title = "[16425]Austin SO3 Title",
				Description = "[16426]Austin SO3 Desc",
				Character = "AustinFunnyGuy",
				CardName = "[16427]Austin SO3 Card",
				CardImage = "27",
				GoalText = "[16469]Austin: Grow {0} SO3"
			},
			new SoConfig {
				Title = "[16428]Austin SO4 Title",
				Description = "[16429]Austin SO4 Desc",
				Character = "AustinDerbyGirl",
				CardName = "[16430]Austin SO4 Card",
				CardImage = "35",
				GoalText = "[16470]Austin: Grow {0} SO4"
			},
			new SoConfig {
				Title = "[16431]Austin SO5 Title",
				Description = "[16432]Austin SO5 Desc",
				Character = "AustinDerbyGirl",
				CardName = "[16433]Austin SO5 Card",
				CardImage = "48",
				GoalText = "[16471]Austin: Drop {0} SO5"
			},
			new SoConfig {
				Title = "[16434]Austin SO6 Title",
				Description = "[16435]Austin SO6 Desc",
				Character = "AustinFunnyGuy",
				CardName = "[16436]Austin SO6 Card",
				CardImage = "56",
				GoalText = "[16472]Austin: Drop {0} SO6"
			},
			new SoConfig {
				Title = "[16437]Austin SO7 Title",
				Description = "[16438]Austin SO7 Desc",
				Character = "AustinGameDesigner",
				CardName = "[16439]Austin SO7 Card",
				CardImage = "69",
				GoalText = "[16473]Austin: Drop {0} SO7"
			},
			new SoConfig {
				Title = "[16440]Austin SO8 Title",
				Description = "[16441]Austin SO8 Desc",
				Character = "AustinBarbecueEntrepreneur",
				CardName = "[16442]Austin SO8 Card",
				CardImage = "74",
				GoalText = "[16474]Austin: Drop {0} SO8"
			},
			new SoConfig {
				Title = "[16443]Austin SO9 Title",
				Description = "[16444]Austin SO9 Desc",
				Character = "AustinCountryMusician",
				CardName = "[16445]Austin SO9 Card",
				CardImage = "85",
				GoalText = "[16475]Austin: Drop {0} SO9"
			},
			new SoConfig {
				Title = "[16446]Austin SO10 Title",
				Description = "[16447]Austin SO10 Desc",
				Character = "AustinCountryMusician",
				CardName = "[16448]Austin SO10 Card",
				CardImage = "96",
				GoalText = "[16476]Austin: Drop {0} SO10"
			},
			new SoConfig {
				Title = "[16449]Austin SO11 Title",
				Description = "[16450]Austin SO11 Desc",
				Character = "AustinFunnyGuy",
				CardName = "[16451]Austin SO11 Card",
				CardImage = "108",
				GoalText = "[16477]Austin: Grow {0} SO11"
			},
			new SoConfig {
				Title = "[16452]Austin SO12 Title",
				Description = "[16453]Austin SO12 Desc",
				Character = "AustinCountryMusician",
				CardName = "[16454]Austin SO12 Card",
				CardImage = "118",
				GoalText = "[16478]Austin: Drop {0} SO12"
			}
		};
		
		/// <summary>
		/// Order matters here: the AppearsAfterKeyBuildingId constants below carry trailing names
		/// that match the zero-based position in this array. For example, 4 is O. Henry House, the
		/// fifth entry. The Image paths run KB_01 to KB_12, one above the zero-based index.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = {
			new KeyBuildingConfig
			{
				Name = "[16383]Austin: Austin Public Library",
				Description = "[16384]Austin: Austin Public Library Description",
				HelperMessage = "[16385]Austin: You can't unlock new levels until you've built the Austin Public Library",
				Image = "Game/Levels/Austin/Data/KeyBuildings/KB_01",
			},
			new KeyBuildingConfig
			{
				Name = "[16386]Austin: Austin City Hall",
				Description = "[16387]Austin: Austin City Hall Description",
				HelperMessage = "[16388]Austin: You can't unlock new levels until you've built the Austin City Hall",
				Image = "Game/Levels/Austin/Data/KeyBuildings/KB_02",
			},
			new KeyBuildingConfig
			{
				Name = "[16389]Austin: The Driskill Hotel",
				Description = "[16390]Austin: The Driskill Hotel Description",
				HelperMessage = "[16391]Austin: You can't unlock new levels until you've built the The Driskill Hotel",
				Image = "Game/Levels/Austin/Data/KeyBuildings/KB_03",
			},
			new KeyBuildingConfig
			{
				Name = "[16392]Austin: Texas State Capitol",
				Description = "[16393]Austin: Texas State Capitol Description",
				HelperMessage = "[16394]Austin: You can't unlock new levels until you've built the Texas State Capitol",
				Image = "Game/Levels/Austin/Data/KeyBuildings/KB_04",
			},
			new KeyBuildingConfig
			{
				Name = "[16395]Austin: O. Henry House",
				Description = "[16396]Austin: O. Henry House Description",
				HelperMessage = "[16397]Austin: You can't unlock new levels until you've built the O. Henry House",
				Image = "Game/Levels/Austin/Data/KeyBuildings/KB_05",
			},
			new KeyBuildingConfig
			{
				Name = "[16398]Austin: Frost Bank Tower",
				Description = "[16399]Austin: Frost Bank Tower Description",
				HelperMessage = "[16400]Austin: You can't unlock new levels until you've built the Frost Bank Tower",
				Image = "Game/Levels/Austin/Data/KeyBuildings/KB_06",
			},
			new KeyBuildingConfig
			{
				Name = "[16401]Austin: Blanton Museum",
				Description = "[16402]Austin: Blanton Museum Description",
				HelperMessage = "[16403]Austin: You can't unlock new levels until you've built the Blanton Museum",
				Image = "Game/Levels/Austin/Data/KeyBuildings/KB_07",
			},
			new KeyBuildingConfig
			{
				Name = "[16404]Austin: Mexican American Cultural Center",
				Description = "[16405]Austin: Mexican American Cultural Center Description",
				HelperMessage = "[16406]Austin: You can't unlock new levels until you've built the Mexican American Cultural Center",
				Image = "Game/Levels/Austin/Data/KeyBuildings/KB_08",
			},
			new KeyBuildingConfig
			{
				Name = "[16407]Austin: Treaty Oak",
				Description = "[16408]Austin: Treaty Oak Description",
				HelperMessage = "[16409]Austin: You can't unlock new levels until you've built the Treaty Oak",
				Image = "Game/Levels/Austin/Data/KeyBuildings/KB_09",
			},
			new KeyBuildingConfig
			{
				Name = "[16410]Austin: Bullock Texas State History Museum",
				Description = "[16411]Austin: Bullock Texas State History Museum Description",
				HelperMessage = "[16412]Austin: You can't unlock new levels until you've built the Bullock Texas State History Museum",
				Image = "Game/Levels/Austin/Data/KeyBuildings/KB_10",
			},
			new KeyBuildingConfig
			{
				Name = "[16413]Austin: Lyndon Baines Johnson Library and Museum",
				Description = "[16414]Austin: Lyndon Baines Johnson Library and Museum Description",
				HelperMessage = "[16415]Austin: You can't unlock new levels until you've built the Lyndon Baines Johnson Library and Museum",
				Image = "Game/Levels/Austin/Data/KeyBuildings/KB_11",
			},
			new KeyBuildingConfig
			{
				Name = "[16416]Austin: Moon Tower",
				Description = "[16417]Austin: Moon Tower Description",
				HelperMessage = "[16418]Austin: You can't unlock new levels until you've built the Moon Tower",
				Image = "Game/Levels/Austin/Data/KeyBuildings/KB_12",
			},
		};

		/// <summary>
		/// The only collectible here not tied to a key building. Its base bool comes from the
		/// city's level count and a shared flag, and the instance may queue its own introduction.
		/// </summary>
		class AustinHats: ExtendedCollectible
		{
			/// <summary>
			/// Static, so every AustinHats instance shares it. It starts false, and the only
			/// assignment is to true, inside IntroduceTask.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				// Every collectible below follows the same pattern: the widget is
				// LevelN-Collectible, where N is the level named in GetInitialString, and the
				// marker and icon are AustinCollectibleK and SOK for the K-th collectible.
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "AustinCollectible1";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Austin/Data/StoryAni/SO1";
			}

			protected override string GetInitialString()
			{
				return "[16363]Austin: Country Musician asks for Hats at level 1";
			}

			protected override string GetGoalString()
			{
				return "[16364]Austin: Collect all Hats";
			}

			/// <summary>
			/// The base receives true once the city has any level, or once the character was
			/// introduced earlier. For example, with cityData.Levels.Count at 0 and the flag false
			/// it gets false; after one IntroduceTask has set the flag, a later construction with
			/// zero levels passes true.
			/// </summary>
			public AustinHats(Map owner) : base(owner, (owner.cityData.Levels.Count > 0) || characterIntroduced)
			{
				// status is read after the base constructor has run, so it reflects what the base
				// made of that bool. Only the NotAppearedYet case queues the task, so each
				// instance adds at most one.
				if (status == CollectibleStatus.NotAppearedYet) {
					m.tasks.Add (IntroduceTask ());
				}
			}

			IEnumerator<object> IntroduceTask()
			{
				// Because this is a do-while, it yields at least once before the first check. It
				// then keeps yielding 1f until a single check finds m.IsTopDialog() true and
				// m.camera null.
				do {
					yield return 1f;
				} while (!m.IsTopDialog()  || m.camera != null);
				// If m.closing is set by then, the task ends with the flag still false, so this
				// run counts for nothing toward later constructions.
				if (!m.closing) {
					// The flag is set before IntroduceCharacter is called, so it is already true
					// even if that call does not return normally.
					characterIntroduced = true;
					IntroduceCharacter ();
				}
			}
		}

		class AustinHelmets : AfterBuildingCollectible
		{
			/// <summary>
			/// Passed unchanged to the base constructor; the trailing name matches KbConfigs[0].
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0; // Austin Public Library

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "AustinCollectible2";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Austin/Data/StoryAni/SO2";
			}

			protected override string GetInitialString()
			{
				return "[16365]Austin: Derby Girl asks for Helmets at level 11";
			}

			protected override string GetGoalString()
			{
				return "[16366]Austin: Collect all Helmets";
			}

			/// <summary>
			/// The body is empty: unlike AustinHats, nothing is queued here, so appearance is left
			/// wholly to the base.
			/// </summary>
			public AustinHelmets(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class AustinStickers : AfterBuildingCollectible
		{
			/// <summary>
			/// Matches KbConfigs[1]; each later class uses a higher index than the one before.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 1; // Austin City Hall

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "AustinCollectible3";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Austin/Data/StoryAni/SO3";
			}

			protected override string GetInitialString()
			{
				return "[16367]Austin: Country Musician asks for Stickers at level 21";
			}

			protected override string GetGoalString()
			{
				return "[16368]Austin: Collect all Stickers";
			}

			public AustinStickers(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class AustinTablets : AfterBuildingCollectible
		{
			/// <summary>
			/// Matches KbConfigs[2]; the next class jumps to 4.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 2; // The Driskill Hotel

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "AustinCollectible4";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Austin/Data/StoryAni/SO4";
			}

			protected override string GetInitialString()
			{
				return "[16369]Austin: Game Designer asks for Tablets at level 31";
			}

			protected override string GetGoalString()
			{
				return "[16370]Austin: Collect all Tablets";
			}

			public AustinTablets(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class AustinJars : AfterBuildingCollectible
		{
			/// <summary>
			/// Jumps from 2 to 4. No collectible here passes 3, 7 or 11, so Texas State Capitol,
			/// Mexican American Cultural Center and Moon Tower get none.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4; // O. Henry House

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "AustinCollectible5";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Austin/Data/StoryAni/SO5";
			}

			protected override string GetInitialString()
			{
				return "[16371]Austin: Barbecue Entrepreneur asks for Jars at level 51";
			}

			protected override string GetGoalString()
			{
				return "[16372]Austin: Collect all Jars";
			}

			public AustinJars(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class AustinBatHats : AfterBuildingCollectible
		{
			/// <summary>
			/// Matches KbConfigs[5], right after the index 4 used by AustinJars.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 5; // Frost Bank Tower

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "AustinCollectible6";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Austin/Data/StoryAni/SO6";
			}

			protected override string GetInitialString()
			{
				return "[16373]Austin: Funny Guy asks for BatHats at level 61";
			}

			protected override string GetGoalString()
			{
				return "[16374]Austin: Collect all BatHats";
			}

			public AustinBatHats(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class AustinEyeBlackSticks : AfterBuildingCollectible
		{
			/// <summary>
			/// Matches KbConfigs[6]; the next class skips 7.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 6; // Blanton Museum

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "AustinCollectible7";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Austin/Data/StoryAni/SO7";
			}

			protected override string GetInitialString()
			{
				return "[16375]Austin: Derby Girl asks for Eye black sticks at level 71";
			}

			protected override string GetGoalString()
			{
				return "[16376]Austin: Collect all Eye black sticks";
			}

			public AustinEyeBlackSticks(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class AustinPatches : AfterBuildingCollectible
		{
			/// <summary>
			/// 8 follows 6 with 7 left unused.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 8; // Treaty Oak

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "AustinCollectible8";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Austin/Data/StoryAni/SO8";
			}

			protected override string GetInitialString()
			{
				return "[16377]Austin: Funny Guy asks for Patches at level 91";
			}

			protected override string GetGoalString()
			{
				return "[16378]Austin: Collect all Patches";
			}

			public AustinPatches(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class AustinCleavers : AfterBuildingCollectible
		{
			/// <summary>
			/// Matches KbConfigs[9].
			/// </summary>
			const int AppearsAfterKeyBuildingId = 9; // Bullock Texas State History Museum

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "AustinCollectible9";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Austin/Data/StoryAni/SO9";
			}

			protected override string GetInitialString()
			{
				return "[16379]Austin: Barbecue Entrepreneur asks for Cleavers at level 101";
			}

			protected override string GetGoalString()
			{
				return "[16380]Austin: Collect all Cleavers";
			}

			public AustinCleavers(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class AustinGummies : AfterBuildingCollectible
		{
			/// <summary>
			/// 10 is the highest index any collectible uses; index 11 has no collectible.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 10; // Lyndon Baines Johnson Library and Museum

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "AustinCollectible10";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Austin/Data/StoryAni/SO10";
			}

			protected override string GetInitialString()
			{
				return "[16381]Austin: Game Designer asks for Gummies at level 111";
			}

			protected override string GetGoalString()
			{
				return "[16382]Austin: Collect all Gummies";
			}

			public AustinGummies(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Each instance is created and its reference dropped here, so anything that keeps it alive
		/// happens inside its constructor. AustinHats, for one, adds IntroduceTask to m.tasks, and
		/// that task refers back to the instance.
		/// </summary>
		protected override void CreateCollectibles()
		{
			// Construction order follows the marker numbering, AustinCollectible1 through
			// AustinCollectible10.
			new AustinHats(this);
			new AustinHelmets(this);
			new AustinStickers(this);
			new AustinTablets(this);
			new AustinJars(this);
			new AustinBatHats(this);
			new AustinEyeBlackSticks(this);
			new AustinPatches(this);
			new AustinCleavers(this);
			// That makes ten collectibles against twelve SoConfigs and twelve KbConfigs; neither
			// array is read anywhere in this class.
			new AustinGummies(this);
		}
	}
}
