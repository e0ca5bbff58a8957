/*
 * Defines the Ulaanbaatar city map as a subclass of Map. It holds static tables of story-objective
 * and key-building text and image paths, and sets where the arrival path starts. It also builds
 * ten collectible quest objects, one per nested class, each tied to the map through its owner
 * argument. The first collectible becomes available at once and introduces its character from a
 * coroutine. The other nine each pass a fixed key-building id to their base class.
 */
using Lime;
using System.Collections.Generic;

namespace Match.ScreensAndDialogs.Map
{
	public class Ulaanbaatar : Map
	{
		public const string BuildingInfoTitle = "[15259]Ulaanbaatar Building Info Title";

        /// <summary>
        /// Twelve story-objective entries in a fixed order. Several characters appear more than
        /// once, so Character is not unique per entry. CardImage is held as a string, not a number.
        /// </summary>
        public static readonly SoConfig[] SoConfigs = {
			new SoConfig { Title = "[15316]Ulaanbaatar SO1 Title", Description = "[15317]Ulaanbaatar SO1 Desc", Character = "UlaanbaatarArcher", CardName = "[15318]Ulaanbaatar SO1 Card", CardImage = "4" },
			new SoConfig { Title = "[15319]Ulaanbaatar SO2 Title", Description = "[15320]Ulaanbaatar SO2 Desc", Character = "UlaanbaatarShaman", CardName = "[15321]Ulaanbaatar SO2 Card", CardImage = "12" },
			new SoConfig { Title = "[15322]Ulaanbaatar SO3 Title", Description = "[15323]Ulaanbaatar SO3 Desc", Character = "UlaanbaatarArcher", CardName = "[15324]Ulaanbaatar SO3 Card", CardImage = "27" },
			new SoConfig { Title = "[15325]Ulaanbaatar SO4 Title", Description = "[15326]Ulaanbaatar SO4 Desc", Character = "UlaanbaatarMorinKhuurPlayer", CardName = "[15327]Ulaanbaatar SO4 Card", CardImage = "35" },
			new SoConfig { Title = "[15328]Ulaanbaatar SO5 Title", Description = "[15329]Ulaanbaatar SO5 Desc", Character = "UlaanbaatarShaman", CardName = "[15330]Ulaanbaatar SO5 Card", CardImage = "46" },
			new SoConfig { Title = "[15331]Ulaanbaatar SO6 Title", Description = "[15332]Ulaanbaatar SO6 Desc", Character = "UlaanbaatarMorinKhuurPlayer", CardName = "[15333]Ulaanbaatar SO6 Card", CardImage = "52" },
			new SoConfig { Title = "[15334]Ulaanbaatar SO7 Title", Description = "[15335]Ulaanbaatar SO7 Desc", Character = "UlaanbaatarHerder", CardName = "[15336]Ulaanbaatar SO7 Card", CardImage = "67" },
			new SoConfig { Title = "[15337]Ulaanbaatar SO8 Title", Description = "[15338]Ulaanbaatar SO8 Desc", Character = "UlaanbaatarArcheologist", CardName = "[15339]Ulaanbaatar SO8 Card", CardImage = "76" },
			new SoConfig { Title = "[15340]Ulaanbaatar SO9 Title", Description = "[15341]Ulaanbaatar SO9 Desc", Character = "UlaanbaatarHerder", CardName = "[15342]Ulaanbaatar SO9 Card", CardImage = "84" },
			new SoConfig { Title = "[15343]Ulaanbaatar SO10 Title", Description = "[15344]Ulaanbaatar SO10 Desc", Character = "UlaanbaatarArcheologist", CardName = "[15345]Ulaanbaatar SO10 Card", CardImage = "95" },
			new SoConfig { Title = "[15346]Ulaanbaatar SO11 Title", Description = "[15347]Ulaanbaatar SO11 Desc", Character = "UlaanbaatarHerder", CardName = "[15348]Ulaanbaatar SO11 Card", CardImage = "102" },
			new SoConfig { Title = "[15349]Ulaanbaatar SO12 Title", Description = "[15350]Ulaanbaatar SO12 Desc", Character = "UlaanbaatarMorinKhuurPlayer", CardName = "[15351]Ulaanbaatar SO12 Card", CardImage = "112" },
		};

		/// <summary>
		/// Twelve key-building entries in array order, so index i uses the image path ending in
		/// KB_(i+1); for example, index 0 uses KB_01 and index 11 uses KB_12. Each HelperMessage
		/// repeats the building's name.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = {
			new KeyBuildingConfig { Name = "[15280]Ulaanbaatar: Buyant Ukhaa Sports Palace", Description = "[15281]Ulaanbaatar: Buyant Ukhaa Sports Palace Description", HelperMessage = "[15282]Ulaanbaatar: You can't unlock new levels until you've built the Buyant Ukhaa Sports Palace", Image = "Game/Levels/Ulaanbaatar/Data/KeyBuildings/KB_01" },
			new KeyBuildingConfig { Name = "[15283]Ulaanbaatar: Market Naran-tuul", Description = "[15284]Ulaanbaatar: Market Naran-tuul Description", HelperMessage = "[15285]Ulaanbaatar: You can't unlock new levels until you've built the Market Naran-tuul", Image = "Game/Levels/Ulaanbaatar/Data/KeyBuildings/KB_02" },
			new KeyBuildingConfig { Name = "[15286]Ulaanbaatar: Choijin Lama Museum", Description = "[15287]Ulaanbaatar: Choijin Lama Museum Description", HelperMessage = "[15288]Ulaanbaatar: You can't unlock new levels until you've built the Choijin Lama Museum", Image = "Game/Levels/Ulaanbaatar/Data/KeyBuildings/KB_03" },
			new KeyBuildingConfig { Name = "[15289]Ulaanbaatar: Hotel Blue Sky", Description = "[15290]Ulaanbaatar: Hotel Blue Sky Description", HelperMessage = "[15291]Ulaanbaatar: You can't unlock new levels until you've built the Hotel Blue Sky", Image = "Game/Levels/Ulaanbaatar/Data/KeyBuildings/KB_04" },
			new KeyBuildingConfig { Name = "[15292]Ulaanbaatar: National Library of Mongolia", Description = "[15293]Ulaanbaatar: National Library of Mongolia Description", HelperMessage = "[15294]Ulaanbaatar: You can't unlock new levels until you've built the National Library of Mongolia", Image = "Game/Levels/Ulaanbaatar/Data/KeyBuildings/KB_05" },
			new KeyBuildingConfig { Name = "[15295]Ulaanbaatar: Goverment Palace", Description = "[15296]Ulaanbaatar: Goverment Palace Description", HelperMessage = "[15297]Ulaanbaatar: You can't unlock new levels until you've built the Goverment Palace", Image = "Game/Levels/Ulaanbaatar/Data/KeyBuildings/KB_06" },
			new KeyBuildingConfig { Name = "[15298]Ulaanbaatar: State Drama Theatre of Mongolia", Description = "[15299]Ulaanbaatar: State Drama Theatre of Mongolia Description", HelperMessage = "[15300]Ulaanbaatar: You can't unlock new levels until you've built the State Drama Theatre of Mongolia", Image = "Game/Levels/Ulaanbaatar/Data/KeyBuildings/KB_07" },
			new KeyBuildingConfig { Name = "[15301]Ulaanbaatar: Museum Of Natural History", Description = "[15302]Ulaanbaatar: Museum Of Natural History Description", HelperMessage = "[15303]Ulaanbaatar: You can't unlock new levels until you've built the Museum Of Natural History", Image = "Game/Levels/Ulaanbaatar/Data/KeyBuildings/KB_08" },
			new KeyBuildingConfig { Name = "[15304]Ulaanbaatar: Museum of fIne art named Zanabazar", Description = "[15305]Ulaanbaatar: Museum of fIne art named Zanabazar Description", HelperMessage = "[15306]Ulaanbaatar: You can't unlock new levels until you've built the Museum of fIne art named Zanabazar", Image = "Game/Levels/Ulaanbaatar/Data/KeyBuildings/KB_09" },
			new KeyBuildingConfig { Name = "[15307]Ulaanbaatar: Bogd Khan Palace Museum", Description = "[15308]Ulaanbaatar: Bogd Khan Palace Museum Description", HelperMessage = "[15309]Ulaanbaatar: You can't unlock new levels until you've built the Bogd Khan Palace Museum", Image = "Game/Levels/Ulaanbaatar/Data/KeyBuildings/KB_10" },
			new KeyBuildingConfig { Name = "[15310]Ulaanbaatar: Buddhist monastery Gandan", Description = "[15311]Ulaanbaatar: Buddhist monastery Gandan Description", HelperMessage = "[15312]Ulaanbaatar: You can't unlock new levels until you've built the Buddhist monastery Gandan", Image = "Game/Levels/Ulaanbaatar/Data/KeyBuildings/KB_11" },
			new KeyBuildingConfig { Name = "[15313]Ulaanbaatar: Aryabal meditation temple", Description = "[15314]Ulaanbaatar: Aryabal meditation temple Description", HelperMessage = "[15315]Ulaanbaatar: You can't unlock new levels until you've built the Aryabal meditation temple", Image = "Game/Levels/Ulaanbaatar/Data/KeyBuildings/KB_12" },
		};

		/// <summary>
		/// Only sets the spline's tangents and start position; the end point's position is left as
		/// the caller or base class set it.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// Fixed start position for this map, with the angle set to zero on both points and the
			// weight set to zero only on the start point.
			startPoint.Position = new Vector2(-4.5f, 4.3f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

        /// <summary>
        /// Builds the ten collectibles in story order; the results are not stored here, so each
        /// object reaches the map only through the owner passed to its constructor. Their marker
        /// names and icon paths are numbered 1 to 10 in this same order.
        /// </summary>
        protected override void CreateCollectibles()
        {
            new UlaanbaatarPiecesOfFabric(this);
            new UlaanbaatarLeatherWaterBottles(this);
            new UlaanbaatarDinosaurFossils(this);
            new UlaanbaatarRopes(this);
            new UlaanbaatarBowStrings(this);
            new UlaanbaatarBow(this);
            new UlaanbaatarArrows(this);
            new UlaanbaatarDrums(this);
            new UlaanbaatarDolls(this);
            new UlaanbaatarHats(this);
        }

		/// <summary>
		/// The only collectible here built on ExtendedCollectible rather than
		/// AfterBuildingCollectible. It takes no key-building id and instead decides on its own
		/// when its character first appears.
		/// </summary>
		private class UlaanbaatarPiecesOfFabric : ExtendedCollectible
		{
			/// <summary>
			/// Static, so it is shared by every instance of this class and outlives any one map
			/// object for the life of the process; it is not read from or written to saved data
			/// here.
			/// </summary>
			private static bool characterIntroduced = false;

			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";
			public override string GetDialogMarkerName() => "UlaanbaatarCollectible1";
			public override string GetIconTexturePath() => "Game/Levels/Ulaanbaatar/Data/StoryAni/SO1";
			protected override string GetInitialString() => "[15260]Ulaanbaatar: Morin Khuur player asks for Pieces of fabric at level 1";
			protected override string GetGoalString() => "[15261]Ulaanbaatar: Collect all Pieces of fabric";
			/// <summary>
			/// The second base argument is true if the city already has any levels or the character
			/// was introduced earlier in this process. On a fresh city (Levels.Count 0) with the
			/// flag still false, it passes false.
			/// </summary>
			public UlaanbaatarPiecesOfFabric(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				// The task is scheduled only while the status is Initial, so an already-progressed
				// collectible never introduces its character again.
				if(status == CollectibleStatus.Initial) {
					m.tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// Coroutine polled through the map's task list. Each yield of 1.0f hands control back
			/// to that list, and the do-while always yields once before its first check.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1.0f;
				} while(!m.IsTopDialog() || m.camera != null);
				// If the map started closing while waiting, the introduction is skipped and the
				// flag stays false.
				if(!m.closing) {
					// The flag is set before IntroduceCharacter, so any later instance made in
					// this process passes true to its base constructor.
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Key-building ids map to root widget names in steps of ten; for example, id 0 uses
		/// Level11 and id 4 uses Level51. Ids 3 and 7, and so Level41 and Level81, have no
		/// collectible in this map.
		/// </summary>
		private class UlaanbaatarLeatherWaterBottles : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";
			/// <summary>
			/// Passed to the base constructor as the key building this collectible follows; 0 is
			/// the lowest id used in this map.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;
			public override string GetDialogMarkerName() => "UlaanbaatarCollectible2";
			public override string GetIconTexturePath() => "Game/Levels/Ulaanbaatar/Data/StoryAni/SO2";
			protected override string GetInitialString() => "[15262]Ulaanbaatar: Herder asks for Leather water bottles at level 11";
			protected override string GetGoalString() => "[15263]Ulaanbaatar: Collect all Leather water bottles";
			public UlaanbaatarLeatherWaterBottles(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}
		
		/// <summary>
		/// Follows key building 1 and uses the Level21 widget.
		/// </summary>
		private class UlaanbaatarDinosaurFossils : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";
			private const int AppearsAfterKeyBuildingId = 1;
			public override string GetDialogMarkerName() => "UlaanbaatarCollectible3";
			public override string GetIconTexturePath() => "Game/Levels/Ulaanbaatar/Data/StoryAni/SO3";
			protected override string GetInitialString() => "[15264]Ulaanbaatar: Archeologist asks for Dinosaur fossils at level 21";
			protected override string GetGoalString() => "[15265]Ulaanbaatar: Collect all Dinosaur fossils";
			public UlaanbaatarDinosaurFossils(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}
		
		/// <summary>
		/// Follows key building 2 and uses the Level31 widget.
		/// </summary>
		private class UlaanbaatarRopes : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";
			private const int AppearsAfterKeyBuildingId = 2;
			public override string GetDialogMarkerName() => "UlaanbaatarCollectible4";
			public override string GetIconTexturePath() => "Game/Levels/Ulaanbaatar/Data/StoryAni/SO4";
			protected override string GetInitialString() => "[15266]Ulaanbaatar: Herder asks for Ropes at level 31";
			protected override string GetGoalString() => "[15267]Ulaanbaatar: Collect all Ropes";
			public UlaanbaatarRopes(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}
		
		/// <summary>
		/// Follows key building 4 and uses the Level51 widget; its marker and icon are numbered 5
		/// because numbering follows creation order, not the id.
		/// </summary>
		private class UlaanbaatarBowStrings : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName() => "Level51-Collectible";
			private const int AppearsAfterKeyBuildingId = 4;
			public override string GetDialogMarkerName() => "UlaanbaatarCollectible5";
			public override string GetIconTexturePath() => "Game/Levels/Ulaanbaatar/Data/StoryAni/SO5";
			protected override string GetInitialString() => "[15268]Ulaanbaatar: Archer asks for Bow strings at level 51";
			protected override string GetGoalString() => "[15269]Ulaanbaatar: Collect all Bow strings";
			public UlaanbaatarBowStrings(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}
		
		/// <summary>
		/// Follows key building 5 and uses the Level61 widget.
		/// </summary>
		private class UlaanbaatarBow : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName() => "Level61-Collectible";
			private const int AppearsAfterKeyBuildingId = 5;
			public override string GetDialogMarkerName() => "UlaanbaatarCollectible6";
			public override string GetIconTexturePath() => "Game/Levels/Ulaanbaatar/Data/StoryAni/SO6";
			protected override string GetInitialString() => "[15270]Ulaanbaatar: Morin Khuur player asks for Bow at level 61";
			protected override string GetGoalString() => "[15271]Ulaanbaatar: Collect all Bow";
			public UlaanbaatarBow(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}
		
		/// <summary>
		/// Follows key building 6 and uses the Level71 widget.
		/// </summary>
		private class UlaanbaatarArrows : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName() => "Level71-Collectible";
			private const int AppearsAfterKeyBuildingId = 6;
			public override string GetDialogMarkerName() => "UlaanbaatarCollectible7";
			public override string GetIconTexturePath() => "Game/Levels/Ulaanbaatar/Data/StoryAni/SO7";
			protected override string GetInitialString() => "[15272]Ulaanbaatar: Archer asks for Arrows at level 71";
			protected override string GetGoalString() => "[15273]Ulaanbaatar: Collect all Arrows";
			public UlaanbaatarArrows(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}
		
		/// <summary>
		/// Follows key building 8 and uses the Level91 widget, jumping past id 7; its marker and
		/// icon still use 8 because this is the eighth collectible created.
		/// </summary>
		private class UlaanbaatarDrums : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName() => "Level91-Collectible";
			private const int AppearsAfterKeyBuildingId = 8;
			public override string GetDialogMarkerName() => "UlaanbaatarCollectible8";
			public override string GetIconTexturePath() => "Game/Levels/Ulaanbaatar/Data/StoryAni/SO8";
			protected override string GetInitialString() => "[15274]Ulaanbaatar: Shaman asks for Drums at level 91";
			protected override string GetGoalString() => "[15275]Ulaanbaatar: Collect all Drums";
			public UlaanbaatarDrums(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}
		
		/// <summary>
		/// Follows key building 9 and uses the Level101 widget.
		/// </summary>
		private class UlaanbaatarDolls : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName() => "Level101-Collectible";
			private const int AppearsAfterKeyBuildingId = 9;
			public override string GetDialogMarkerName() => "UlaanbaatarCollectible9";
			public override string GetIconTexturePath() => "Game/Levels/Ulaanbaatar/Data/StoryAni/SO9";
			protected override string GetInitialString() => "[15276]Ulaanbaatar: Archer asks for Dolls at level 101";
			protected override string GetGoalString() => "[15277]Ulaanbaatar: Collect all Dolls";
			public UlaanbaatarDolls(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}
		
		/// <summary>
		/// Last collectible, with the highest id here: it follows key building 10 and uses the
		/// Level111 widget with marker and icon number 10.
		/// </summary>
		private class UlaanbaatarHats : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName() => "Level111-Collectible";
			private const int AppearsAfterKeyBuildingId = 10;
			public override string GetDialogMarkerName() => "UlaanbaatarCollectible10";
			public override string GetIconTexturePath() => "Game/Levels/Ulaanbaatar/Data/StoryAni/SO10";
			protected override string GetInitialString() => "[15278]Ulaanbaatar: Shaman asks for Hats at level 111";
			protected override string GetGoalString() => "[15279]Ulaanbaatar: Collect all Hats";
			public UlaanbaatarHats(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}
	}
}
