/*
 * Sets up the Novosibirsk city map on top of Map. It places the start of the arrival path, creates
 * ten character collectibles, and holds twelve story card entries and twelve key building entries.
 * The first collectible decides from the city's level count and a process-wide static flag whether
 * its character still needs an intro. If the base leaves it anticipating, a coroutine queued on
 * the map waits until the map is the top dialog with no camera set, then introduces the character.
 * The other nine hand a fixed key building id to their base class: 0, 1, 2, 4, 5, 6, 8, 9 and 10.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class Novosibirsk : Map
	{
		public const string BuildingInfoTitle = "[16514]Novosibirsk Building Info Title";

		/// <summary>
		/// Same arrival setup as the garden party map. The start point is placed at (0, 6.5) with
		/// zero tangent angle and weight, while the end point keeps its incoming position and only
		/// has its tangent angle reset.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(0, 6.5f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// Derives straight from ExtendedCollectible rather than AfterBuildingCollectible, so it
		/// takes no key building id. What it does depends on the intro flag instead.
		/// </summary>
		private class NovosibirskThePeakedCap : ExtendedCollectible // Level 1 - A railroad engineer asks for the peaked cap
		{
			/// <summary>
			/// Static per nested type, so it is separate from the garden party map's flag. Every
			/// instance of this class reads the same value, and the value lasts for the life of the
			/// process after the map is closed.
			/// </summary>
			private static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "NovosibirskCollectible1";
			}

			public override string GetIconTexturePath()
			{
				// Icon paths run StoryAni/SO1 to SO10 across the ten collectibles. SoConfigs below
				// has twelve entries, so SO11 and SO12 there have no icon path in this file.
				return "Game/Levels/Novosibirsk/Data/StoryAni/SO1";
			}

			protected override string GetInitialString()
			{
				return "[16515]Novosibirsk: Railroad engineer asks for the peaked cap at level 1";
			}

			protected override string GetGoalString()
			{
				return "[16516]Novosibirsk: Collect all the peaked cap";
			}

			/// <summary>
			/// The flag passed to the base is true when cityData.Levels already has entries or the
			/// intro has run before. Example: a first visit with Levels.Count 0 and the flag unset
			/// gives false; once the intro sets the flag, a reopened map passes true even if Levels
			/// is still empty.
			/// </summary>
			public NovosibirskThePeakedCap(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				// status is read after the base constructor has run; the coroutine is added to
				// m.tasks only in the Anticipates state.
				if (status == Status.Anticipates) {
					m.tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// Reaches IntroduceCharacter at most once per coroutine, and only if the map is still
			/// open when the wait ends.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				// Yields once before the first check, then keeps yielding 1f while the map is not
				// the top dialog or a camera is set. Both conditions must clear on the same pass.
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.camera != null);
				// When the map closes during the wait, the flag stays unset and the intro is
				// skipped, so the next constructed map passes false and queues it again.
				if (!m.closing) {
					// The flag is set before IntroduceCharacter runs, so it is already true even
					// if that call throws.
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		private class NovosibirskMonomakhSCaps : AfterBuildingCollectible // Level 11 - Opera singer asks for Monomakh's caps
		{
			/// <summary>
			/// Each AfterBuildingCollectible here takes one id from 0, 1, 2, 4, 5, 6, 8, 9 and 10.
			/// No collectible in this map uses 3, 7 or 11.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			/// <summary>
			/// Markers count NovosibirskCollectible1 to 10 in creation order with no gaps, unlike
			/// the ids. Marker number minus id is 2 for markers 2 to 4, 1 for markers 5 to 7, and 0
			/// for markers 8 to 10.
			/// </summary>
			public override string GetDialogMarkerName()
			{
				return "NovosibirskCollectible2";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Novosibirsk/Data/StoryAni/SO2";
			}

			protected override string GetInitialString()
			{
				return "[16517]Novosibirsk: Opera singer asks for Monomakh's caps at level 11";
			}

			protected override string GetGoalString()
			{
				return "[16518]Novosibirsk: Collect all Monomakh's caps";
			}

			/// <summary>
			/// Passes only the owner and its id and queues no coroutine of its own, so all behavior
			/// tied to the id lives in the base class.
			/// </summary>
			public NovosibirskMonomakhSCaps(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class NovosibirskConfectionerSCap : AfterBuildingCollectible // Level 21 - Confectioner asks for Confectioner's cap
		{
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "NovosibirskCollectible3";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Novosibirsk/Data/StoryAni/SO3";
			}

			protected override string GetInitialString()
			{
				return "[16519]Novosibirsk: Confectioner asks for Confectioner's cap at level 21";
			}

			protected override string GetGoalString()
			{
				return "[16520]Novosibirsk: Collect all Confectioner's cap";
			}

			public NovosibirskConfectionerSCap(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class NovosibirskScarf : AfterBuildingCollectible // Level 31 - SnowSculptor asks for scarf
		{
			/// <summary>
			/// Id 2 is the last one before the unused 3; the next collectible jumps to 4.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "NovosibirskCollectible4";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Novosibirsk/Data/StoryAni/SO4";
			}

			protected override string GetInitialString()
			{
				return "[16521]Novosibirsk: SnowSculptor asks for scarf at level 31";
			}

			protected override string GetGoalString()
			{
				return "[16522]Novosibirsk: Collect all scarf";
			}

			public NovosibirskScarf(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class NovosibirskTraysWithPryaniks : AfterBuildingCollectible // Level 51 - Confectioner asks for Trays with pryaniks
		{
			/// <summary>
			/// Id 4 follows the unused 3, while this class's marker number, 5, and icon SO5
			/// continue without a gap.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "NovosibirskCollectible5";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Novosibirsk/Data/StoryAni/SO5";
			}

			protected override string GetInitialString()
			{
				return "[16523]Novosibirsk: Confectioner asks for Trays with pryaniks at level 51";
			}

			protected override string GetGoalString()
			{
				return "[16524]Novosibirsk: Collect all Trays with pryaniks";
			}

			public NovosibirskTraysWithPryaniks (Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class NovosibirskScepter : AfterBuildingCollectible // Level 61 - Opera singer asks for scepter
		{
			private const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "NovosibirskCollectible6";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Novosibirsk/Data/StoryAni/SO6";
			}

			protected override string GetInitialString()
			{
				return "[16525]Novosibirsk: Opera singer asks for scepter at level 61";
			}

			protected override string GetGoalString()
			{
				return "[16526]Novosibirsk: Collect all scepter";
			}

			public NovosibirskScepter(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class NovosibirskGlasses : AfterBuildingCollectible // Level 71 - Scientist asks for glasses
		{
			private const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "NovosibirskCollectible7";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Novosibirsk/Data/StoryAni/SO7";
			}

			protected override string GetInitialString()
			{
				return "[16527]Novosibirsk: Scientist asks for glasses at level 71";
			}

			protected override string GetGoalString()
			{
				return "[16528]Novosibirsk: Collect all glasses";
			}

			public NovosibirskGlasses(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class NovosibirskTheYellowFlag : AfterBuildingCollectible // Level 91 - A railroad engineer asks for the yellow flag
		{
			/// <summary>
			/// Id 8 follows the unused 7, and the root widget name jumps from Level71 to Level91
			/// along with it.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "NovosibirskCollectible8";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Novosibirsk/Data/StoryAni/SO8";
			}

			protected override string GetInitialString()
			{
				return "[16529]Novosibirsk: Railroad engineer asks for the yellow flag at level 91";
			}

			protected override string GetGoalString()
			{
				return "[16530]Novosibirsk: Collect all the yellow flag";
			}

			public NovosibirskTheYellowFlag(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class NovosibirskTabletComputer : AfterBuildingCollectible // Level 101 - Scientist asks for Tablet computer
		{
			private const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "NovosibirskCollectible9";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Novosibirsk/Data/StoryAni/SO9";
			}

			protected override string GetInitialString()
			{
				return "[16531]Novosibirsk: Scientist asks for Tablet computer at level 101";
			}

			protected override string GetGoalString()
			{
				return "[16532]Novosibirsk: Collect all Tablet computer";
			}

			public NovosibirskTabletComputer(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class NovosibirskTheChisel : AfterBuildingCollectible // Level 111 - SnowSculptor asks for the chisel
		{
			/// <summary>
			/// Id 10 is the highest used here, while KbConfigs holds twelve entries at indices 0 to
			/// 11.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "NovosibirskCollectible10";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Novosibirsk/Data/StoryAni/SO10";
			}

			protected override string GetInitialString()
			{
				return "[16533]Novosibirsk: SnowSculptor asks for the chisel at level 111";
			}

			protected override string GetGoalString()
			{
				return "[16534]Novosibirsk: Collect all the chisel";
			}

			public NovosibirskTheChisel(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// The objects are not stored. Each takes effect only through what its constructor does
		/// with the map passed in, such as the first one adding its intro coroutine to m.tasks, and
		/// those side effects happen in the order written here.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new NovosibirskThePeakedCap(this);
			new NovosibirskMonomakhSCaps(this);
			new NovosibirskConfectionerSCap (this);
			new NovosibirskScarf(this);
			new NovosibirskTraysWithPryaniks(this);
			new NovosibirskScepter(this);
			new NovosibirskGlasses(this);
			new NovosibirskTheYellowFlag(this);
			new NovosibirskTabletComputer(this);
			new NovosibirskTheChisel(this);
		}

		/// <summary>
		/// Twelve entries, each adding a GoalText. Character names repeat: NovosibirskConfectioner
		/// is used by entries 3, 4 and 10, NovosibirskActor by 8, 11 and 12,
		/// NovosibirskSnowSculptor by 2, 5 and 7, and NovosibirskScientist by 1 and 9.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = new SoConfig[] {
			new SoConfig {
				// GoalText holds one {0} composite-format slot, so formatting it needs exactly one
				// argument. With 25, the slot becomes 25 and the rest of the text stays as
				// written.
				Title = "[16571]Novosibirsk SO1 Title",
				Description = "[16572]Novosibirsk SO1 Desc",
				Character = "NovosibirskScientist",
				CardName = "[16573]Novosibirsk SO1 Card",
				CardImage = "9",
				GoalText = "[16619]Novosibirsk: Grow {0} SO1",
			},
			new SoConfig {
				Title = "[16574]Novosibirsk SO2 Title",
				Description = "[16575]Novosibirsk SO2 Desc",
				Character = "NovosibirskSnowSculptor",
				CardName = "[16576]Novosibirsk SO2 Card",
				CardImage = "18",
				GoalText = "[16620]Novosibirsk: Drop {0} SO2",
			},
			new SoConfig {
				Title = "[16577]Novosibirsk SO3 Title",
				Description = "[16578]Novosibirsk SO3 Desc",
				Character = "NovosibirskConfectioner",
				CardName = "[16579]Novosibirsk SO3 Card",
				CardImage = "25",
				GoalText = "[16621]Novosibirsk: Drop {0} SO3",
			},
			new SoConfig {
				Title = "[16580]Novosibirsk SO4 Title",
				Description = "[16581]Novosibirsk SO4 Desc",
				Character = "NovosibirskConfectioner",
				CardName = "[16582]Novosibirsk SO4 Card",
				CardImage = "36",
				GoalText = "[16622]Novosibirsk: Grow {0} SO4",
			},
			new SoConfig {
				Title = "[16583]Novosibirsk SO5 Title",
				Description = "[16584]Novosibirsk SO5 Desc",
				Character = "NovosibirskSnowSculptor",
				CardName = "[16585]Novosibirsk SO5 Card",
				CardImage = "49",
				GoalText = "[16623]Novosibirsk: Drop {0} SO5",
			},
			new SoConfig {
				Title = "[16586]Novosibirsk SO6 Title",
				Description = "[16587]Novosibirsk SO6 Desc",
				Character = "NovosibirskRailroadEngineer",
				CardName = "[16588]Novosibirsk SO6 Card",
				CardImage = "54",
				GoalText = "[16624]Novosibirsk: Drop {0} SO6",
			},
			new SoConfig {
				Title = "[16589]Novosibirsk SO7 Title",
				Description = "[16590]Novosibirsk SO7 Desc",
				Character = "NovosibirskSnowSculptor",
				CardName = "[16591]Novosibirsk SO7 Card",
				CardImage = "66",
				GoalText = "[16625]Novosibirsk: Grow {0} SO7",
			},
			new SoConfig {
				Title = "[16592]Novosibirsk SO8 Title",
				Description = "[16593]Novosibirsk SO8 Desc",
				Character = "NovosibirskActor",
				CardName = "[16594]Novosibirsk SO8 Card",
				CardImage = "73",
				GoalText = "[16626]Novosibirsk: Drop {0} SO8",
			},
			new SoConfig {
				Title = "[16595]Novosibirsk SO9 Title",
				Description = "[16596]Novosibirsk SO9 Desc",
				Character = "NovosibirskScientist",
				CardName = "[16597]Novosibirsk SO9 Card",
				CardImage = "82",
				GoalText = "[16627]Novosibirsk: Grow {0} SO9",
			},
			new SoConfig {
				Title = "[16598]Novosibirsk SO10 Title",
				Description = "[16599]Novosibirsk SO10 Desc",
				Character = "NovosibirskConfectioner",
				CardName = "[16600]Novosibirsk SO10 Card",
				CardImage = "95",
				GoalText = "[16628]Novosibirsk: Drop {0} SO10",
			},
			new SoConfig {
				Title = "[16601]Novosibirsk SO11 Title",
				Description = "[16602]Novosibirsk SO11 Desc",
				Character = "NovosibirskActor",
				CardName = "[16603]Novosibirsk SO11 Card",
				CardImage = "108",
				GoalText = "[16629]Novosibirsk: Drop {0} SO11",
			},
			new SoConfig {
				Title = "[16604]Novosibirsk SO12 Title",
				Description = "[16605]Novosibirsk SO12 Desc",
				Character = "NovosibirskActor",
				CardName = "[16606]Novosibirsk SO12 Card",
				CardImage = "115",
				GoalText = "[16630]Novosibirsk: Drop {0} SO12",
			},
		};

		/// <summary>
		/// Twelve entries with images KB_01 to KB_12 in array order, and each HelperMessage names
		/// the same building as its Name.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new KeyBuildingConfig[] {
			new KeyBuildingConfig {
				Name = "[16535]Novosibirsk: The Novosibirsk State Circus",
				Description = "[16536]Novosibirsk: The Novosibirsk State Circus Description",
				HelperMessage = "[16537]Novosibirsk: You can't unlock new levels until you've built the The Novosibirsk State Circus",
				Image = "Game/Levels/Novosibirsk/Data/KeyBuildings/KB_01"
			},
			new KeyBuildingConfig {
				Name = "[16538]Novosibirsk: Novosibirsk-Glavny",
				Description = "[16539]Novosibirsk: Novosibirsk-Glavny Description",
				HelperMessage = "[16540]Novosibirsk: You can't unlock new levels until you've built the Novosibirsk-Glavny",
				Image = "Game/Levels/Novosibirsk/Data/KeyBuildings/KB_02"
			},
			new KeyBuildingConfig {
				Name = "[16541]Novosibirsk: Novosibirsk State Museum of Local History and Nature",
				Description = "[16542]Novosibirsk: Novosibirsk State Museum of Local History and Nature Description",
				HelperMessage = "[16543]Novosibirsk: You can't unlock new levels until you've built the Novosibirsk State Museum of Local History and Nature",
				Image = "Game/Levels/Novosibirsk/Data/KeyBuildings/KB_03"
			},
			new KeyBuildingConfig {
				Name = "[16544]Novosibirsk: Cinema Victory",
				Description = "[16545]Novosibirsk: Cinema Victory Description",
				HelperMessage = "[16546]Novosibirsk: You can't unlock new levels until you've built the Cinema Victory",
				Image = "Game/Levels/Novosibirsk/Data/KeyBuildings/KB_04"
			},
			new KeyBuildingConfig {
				Name = "[16547]Novosibirsk: The Novosibirsk Opera and Ballet Theatre",
				Description = "[16548]Novosibirsk: The Novosibirsk Opera and Ballet Theatre Description",
				HelperMessage = "[16549]Novosibirsk: You can't unlock new levels until you've built the The Novosibirsk Opera and Ballet Theatre",
				Image = "Game/Levels/Novosibirsk/Data/KeyBuildings/KB_05"
			},
			new KeyBuildingConfig {
				Name = "[16550]Novosibirsk: Novosibirsk State Philharmonic",
				Description = "[16551]Novosibirsk: Novosibirsk State Philharmonic Description",
				HelperMessage = "[16552]Novosibirsk: You can't unlock new levels until you've built the Novosibirsk State Philharmonic",
				Image = "Game/Levels/Novosibirsk/Data/KeyBuildings/KB_06"
			},
			new KeyBuildingConfig {
				Name = "[16553]Novosibirsk: Novosibirsk Globus Theatre",
				Description = "[16554]Novosibirsk: Novosibirsk Globus Theatre Description",
				HelperMessage = "[16555]Novosibirsk: You can't unlock new levels until you've built the Novosibirsk Globus Theatre",
				Image = "Game/Levels/Novosibirsk/Data/KeyBuildings/KB_07"
			},
			new KeyBuildingConfig {
				Name = "[16556]Novosibirsk: Novosibirsk State Art Museum",
				Description = "[16557]Novosibirsk: Novosibirsk State Art Museum Description",
				HelperMessage = "[16558]Novosibirsk: You can't unlock new levels until you've built the Novosibirsk State Art Museum",
				Image = "Game/Levels/Novosibirsk/Data/KeyBuildings/KB_08"
			},
			new KeyBuildingConfig {
				Name = "[16559]Novosibirsk: Alexander Nevsky Cathedral",
				Description = "[16560]Novosibirsk: Alexander Nevsky Cathedral Description",
				HelperMessage = "[16561]Novosibirsk: You can't unlock new levels until you've built the Alexander Nevsky Cathedral",
				Image = "Game/Levels/Novosibirsk/Data/KeyBuildings/KB_09"
			},
			new KeyBuildingConfig {
				Name = "[16562]Novosibirsk: Museum for Railway Technology Novosibirsk",
				Description = "[16563]Novosibirsk: Museum for Railway Technology Novosibirsk Description",
				HelperMessage = "[16564]Novosibirsk: You can't unlock new levels until you've built the Museum for Railway Technology Novosibirsk",
				Image = "Game/Levels/Novosibirsk/Data/KeyBuildings/KB_10"
			},
			new KeyBuildingConfig {
				Name = "[16565]Novosibirsk: Planetarium",
				Description = "[16566]Novosibirsk: Planetarium Description",
				HelperMessage = "[16567]Novosibirsk: You can't unlock new levels until you've built the Planetarium",
				Image = "Game/Levels/Novosibirsk/Data/KeyBuildings/KB_11"
			},
			new KeyBuildingConfig {
				Name = "[16568]Novosibirsk: Novosibirsk State University",
				Description = "[16569]Novosibirsk: Novosibirsk State University Description",
				HelperMessage = "[16570]Novosibirsk: You can't unlock new levels until you've built the Novosibirsk State University",
				Image = "Game/Levels/Novosibirsk/Data/KeyBuildings/KB_12"
			},
		};
	}
}
