/*
 * Defines the Port Louis city map as two static tables plus a set of collectible quests. SoConfigs
 * holds twelve SO entries and KbConfigs holds twelve key buildings, each a group of text keys and
 * image paths. CreateCollectibles builds ten nested collectible classes in level order. Each
 * collectible answers the same overrides with a widget name, a dialog marker, an icon path and two
 * text keys, and leaves the rest of its behavior to ExtendedCollectible or
 * AfterBuildingCollectible. The first one is open from the start and schedules its own character
 * introduction; each of the others passes a zero-based key building id to its base.
 */
using Lime;
using System.Collections.Generic;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	/// <summary>
	/// Map supplies the cityData that PortLouisFlower reads and the CreateCollectibles hook
	/// overridden below.
	/// </summary>
	public class PortLouis : Map
	{
		/// <summary>
		/// Entries run SO1 to SO12 in array order. Each GoalText has a {0} format slot that whoever
		/// formats it must fill. Character names repeat (PortLouisWriter serves SO5 and SO6), so a
		/// character does not identify a single entry.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = new[]
		{
			new SoConfig
			{
				// The SO number in Title, Description, CardName and GoalText must agree with the
				// entry's position, since nothing else in the entry says which SO it is.
				Title = "[21423]PortLouis SO1 Title",
				Description = "[21424]PortLouis SO1 Desc",
				Character = "PortLouisManagerOfHotel",
				CardName = "[21425]PortLouis SO1 Card",
				CardImage = "5",
				GoalText = "[21426]PortLouis: Drop {0} SO1"
			},
			new SoConfig
			{
				Title = "[21427]PortLouis SO2 Title",
				Description = "[21428]PortLouis SO2 Desc",
				Character = "PortLouisZoologist",
				CardName = "[21429]PortLouis SO2 Card",
				CardImage = "14",
				GoalText = "[21430]PortLouis: Drop {0} SO2"
			},
			new SoConfig
			{
				Title = "[21431]PortLouis SO3 Title",
				Description = "[21432]PortLouis SO3 Desc",
				Character = "PortLouisBadmintonPlayer",
				CardName = "[21433]PortLouis SO3 Card",
				CardImage = "25",
				GoalText = "[21434]PortLouis: Drop {0} SO3"
			},
			new SoConfig
			{
				Title = "[21435]PortLouis SO4 Title",
				Description = "[21436]PortLouis SO4 Desc",
				Character = "PortLouisSegaDancer",
				CardName = "[21437]PortLouis SO4 Card",
				CardImage = "32",
				GoalText = "[21438]PortLouis: Drop {0} SO4"
			},
			new SoConfig
			{
				Title = "[21439]PortLouis SO5 Title",
				Description = "[21440]PortLouis SO5 Desc",
				Character = "PortLouisWriter",
				CardName = "[21441]PortLouis SO5 Card",
				CardImage = "43",
				GoalText = "[21442]PortLouis: Drop {0} SO5"
			},
			new SoConfig
			{
				Title = "[21443]PortLouis SO6 Title",
				Description = "[21444]PortLouis SO6 Desc",
				Character = "PortLouisWriter",
				CardName = "[21445]PortLouis SO6 Card",
				CardImage = "53",
				GoalText = "[21446]PortLouis: Drop {0} SO6"
			},
			new SoConfig
			{
				Title = "[21447]PortLouis SO7 Title",
				Description = "[21448]PortLouis SO7 Desc",
				Character = "PortLouisZoologist",
				CardName = "[21449]PortLouis SO7 Card",
				CardImage = "62",
				GoalText = "[21450]PortLouis: Drop {0} SO7"
			},
			new SoConfig
			{
				Title = "[21451]PortLouis SO8 Title",
				Description = "[21452]PortLouis SO8 Desc",
				Character = "PortLouisSegaDancer",
				CardName = "[21453]PortLouis SO8 Card",
				CardImage = "77",
				GoalText = "[21454]PortLouis: Drop {0} SO8"
			},
			new SoConfig
			{
				Title = "[21455]PortLouis SO9 Title",
				Description = "[21456]PortLouis SO9 Desc",
				Character = "PortLouisManagerOfHotel",
				CardName = "[21457]PortLouis SO9 Card",
				CardImage = "82",
				GoalText = "[21458]PortLouis: Drop {0} SO9"
			},
			new SoConfig
			{
				Title = "[21459]PortLouis SO10 Title",
				Description = "[21460]PortLouis SO10 Desc",
				Character = "PortLouisBadmintonPlayer",
				CardName = "[21461]PortLouis SO10 Card",
				CardImage = "95",
				GoalText = "[21462]PortLouis: Drop {0} SO10"
			},
			new SoConfig
			{
				Title = "[21463]PortLouis SO11 Title",
				Description = "[21464]PortLouis SO11 Desc",
				Character = "PortLouisBadmintonPlayer",
				CardName = "[21465]PortLouis SO11 Card",
				CardImage = "102",
				GoalText = "[21466]PortLouis: Drop {0} SO11"
			},
			new SoConfig
			{
				Title = "[21467]PortLouis SO12 Title",
				Description = "[21468]PortLouis SO12 Desc",
				Character = "PortLouisZoologist",
				CardName = "[21469]PortLouis SO12 Card",
				CardImage = "114",
				GoalText = "[21470]PortLouis: Drop {0} SO12"
			},
		};


		/// <summary>
		/// Twelve key buildings whose images run KB_01 to KB_12 in array order, so position 0 is
		/// the Champ de Mars Racecourse with KB_01. The AppearsAfterKeyBuildingId constants below
		/// count from zero in the same way, as the CreateCollectibles comments show: id 4 is the
		/// 5th key building.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new[]
		{
			new KeyBuildingConfig 
			{ 
				// Name, Description and HelperMessage all repeat the building's name, so renaming
				// a building means editing all three together.
				Name = "[21387]PortLouis: Champ de Mars Racecourse",
				Description = "[21388]PortLouis: Champ de Mars Racecourse Description",
				HelperMessage = "[21389]PortLouis: You can't unlock new levels until you've built the Champ de Mars Racecourse",
				Image = "Game/Levels/PortLouis/Data/KeyBuildings/KB_01"
			},
			new KeyBuildingConfig 
			{ 
				Name = "[21390]PortLouis: St. Louis Cathedral",
				Description = "[21391]PortLouis: St. Louis Cathedral Description",
				HelperMessage = "[21392]PortLouis: You can't unlock new levels until you've built the St. Louis Cathedral",
				Image = "Game/Levels/PortLouis/Data/KeyBuildings/KB_02"
			},
			new KeyBuildingConfig 
			{ 
				Name = "[21393]PortLouis: Fort Adelaide",
				Description = "[21394]PortLouis: Fort Adelaide Description",
				HelperMessage = "[21395]PortLouis: You can't unlock new levels until you've built the Fort Adelaide",
				Image = "Game/Levels/PortLouis/Data/KeyBuildings/KB_03"
			},
			new KeyBuildingConfig 
			{ 
				Name = "[21396]PortLouis: Aapravasi Ghat",
				Description = "[21397]PortLouis: Aapravasi Ghat Description",
				HelperMessage = "[21398]PortLouis: You can't unlock new levels until you've built the Aapravasi Ghat",
				Image = "Game/Levels/PortLouis/Data/KeyBuildings/KB_04"
			},
			new KeyBuildingConfig 
			{ 
				Name = "[21399]PortLouis: SSR Memorial Centre for Culture",
				Description = "[21400]PortLouis: SSR Memorial Centre for Culture Description",
				HelperMessage = "[21401]PortLouis: You can't unlock new levels until you've built the SSR Memorial Centre for Culture",
				Image = "Game/Levels/PortLouis/Data/KeyBuildings/KB_05"
			},
			new KeyBuildingConfig 
			{ 
				Name = "[21402]PortLouis: Jummah Mosque",
				Description = "[21403]PortLouis: Jummah Mosque Description",
				HelperMessage = "[21404]PortLouis: You can't unlock new levels until you've built the Jummah Mosque",
				Image = "Game/Levels/PortLouis/Data/KeyBuildings/KB_06"
			},
			new KeyBuildingConfig 
			{ 
				Name = "[21405]PortLouis: Mauritius Postal Museum",
				Description = "[21406]PortLouis: Mauritius Postal Museum Description",
				HelperMessage = "[21407]PortLouis: You can't unlock new levels until you've built the Mauritius Postal Museum",
				Image = "Game/Levels/PortLouis/Data/KeyBuildings/KB_07"
			},
			new KeyBuildingConfig 
			{ 
				Name = "[21408]PortLouis: Bank of Mauritius Tower",
				Description = "[21409]PortLouis: Bank of Mauritius Tower Description",
				HelperMessage = "[21410]PortLouis: You can't unlock new levels until you've built the Bank of Mauritius Tower",
				Image = "Game/Levels/PortLouis/Data/KeyBuildings/KB_08"
			},
			new KeyBuildingConfig 
			{ 
				Name = "[21411]PortLouis: Government House",
				Description = "[21412]PortLouis: Government House Description",
				HelperMessage = "[21413]PortLouis: You can't unlock new levels until you've built the Government House",
				Image = "Game/Levels/PortLouis/Data/KeyBuildings/KB_09"
			},
			new KeyBuildingConfig 
			{ 
				Name = "[21414]PortLouis: Natural History Museum & Mauritius Institute",
				Description = "[21415]PortLouis: Natural History Museum & Mauritius Institute Description",
				HelperMessage = "[21416]PortLouis: You can't unlock new levels until you've built the Natural History Museum & Mauritius Institute",
				Image = "Game/Levels/PortLouis/Data/KeyBuildings/KB_10"
			},
			new KeyBuildingConfig 
			{ 
				Name = "[21417]PortLouis: Caudan Arts Centre",
				Description = "[21418]PortLouis: Caudan Arts Centre Description",
				HelperMessage = "[21419]PortLouis: You can't unlock new levels until you've built the Caudan Arts Centre",
				Image = "Game/Levels/PortLouis/Data/KeyBuildings/KB_11"
			},
			new KeyBuildingConfig 
			{ 
				Name = "[21420]PortLouis: Blue Penny Museum",
				Description = "[21421]PortLouis: Blue Penny Museum Description",
				HelperMessage = "[21422]PortLouis: You can't unlock new levels until you've built the Blue Penny Museum",
				Image = "Game/Levels/PortLouis/Data/KeyBuildings/KB_12"
			}
		};

      /// <summary>
      /// The new objects are not stored here, so anything that keeps them alive must happen in
      /// their constructors or base classes. No collectible follows the 4th or 8th key building,
      /// which is why the ids jump from 2 to 4 and from 6 to 8. Levels still rise in order: 1, 11,
      /// 21, 31, 51, 61, 71, 91, 101, 111.
      /// </summary>
      protected override void CreateCollectibles()
      {
         // Collectible 1
         // Appeared from the start
         new PortLouisFlower(this);

         // Collectible 2
         // Corresponds to 1st key building
         new PortLouisSneakers(this);

         // Collectible 3
         // Corresponds to 2nd key building
         new PortLouisBook(this);

         // Collectible 4
         // Corresponds to 3rd key building
         new PortLouisGecko(this);

         // Collectible 5
         // Corresponds to 5th key building
         new PortLouisCocktail(this);

         // Collectible 6
         // Corresponds to 6th key building
         new PortLouisShuttlecock(this);

         // Collectible 7
         // Corresponds to 7th key building
         new PortLouisGlasses(this);

         // Collectible 8
         // Corresponds to 9th key building
         new PortLouisDrum(this);

         // Collectible 9
         // Corresponds to 10th key building
         new PortLouisPigeon(this);

         // Collectible 10
         // Corresponds to 11th key building
         new PortLouisShip(this);
      }

      /// <summary>
      /// This is the only collectible here that takes no key building id; instead it decides in its
      /// constructor whether to schedule a character introduction.
      /// </summary>
      class PortLouisFlower : ExtendedCollectible
      {
         /// <summary>
         /// Because it is static, one value is shared by every PortLouisFlower for the rest of the
         /// process and outlives a rebuilt map. Nothing here resets it.
         /// </summary>
         static bool characterIntroduced = false;

         protected override string GetCharacterRootWidgetName()
         {
            // Level1 matches the "at level 1" in GetInitialString; keep the two in step if the
            // level changes.
            return "Level1-Collectible";
         }
            
         public override string GetDialogMarkerName()
         {
            return "PortLouisCollectible1";
         }

         public override string GetIconTexturePath()
         {
            return "Game/Levels/PortLouis/Data/StoryAni/SO1";
         }

         protected override string GetInitialString()
         {
            return "[21367]PortLouis: SegaDancer asks for flower at level 1";
         }

         protected override string GetGoalString()
         {
            return "[21368]PortLouis: Collect all flower";
         }

         /// <summary>
         /// The second base argument is true once cityData lists any level or this character has
         /// already been introduced in the process. For a city with zero levels and no earlier
         /// introduction it is false.
         /// </summary>
         public PortLouisFlower(Map owner) : base (owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
         {
            // The task is scheduled only while the status is Initial, so a collectible past that
            // state never replays the introduction. The task runs on m.Root's task list rather
            // than on this object.
            if (status == Status.Initial) {
               m.Root.Tasks.Add(IntroduceTask());
            }
         }

         /// <summary>
         /// Polls until m.IsTopDialog() is true and the camera has no target widget, so the
         /// introduction never starts under another dialog or while the camera is aimed at a
         /// widget. Because it is a do-while, it yields at least once before the first check.
         /// </summary>
         IEnumerator<object> IntroduceTask()
         {
            do {
               // Yielding 1.0f between checks gives the task list a pause on every pass, so the
               // loop never spins without returning control.
               yield return 1.0f;
            } while (!(m.IsTopDialog() && m.Camera.CameraTargetWidget == null));
            // m.closing is checked only after the wait ends. If it is set, the task stops without
            // setting characterIntroduced, so a later construction that is still Initial will
            // schedule the introduction again.
            if (m.closing) {
               yield break;
            }

            // The flag is set before IntroduceCharacter runs, so it is already true even if that
            // call throws.
            characterIntroduced = true;
            IntroduceCharacter();
         }
      }

      /// <summary>
      /// The key building id is this class's only behavioral input. Every override returns a
      /// constant name, path or text key.
      /// </summary>
      class PortLouisSneakers : AfterBuildingCollectible
      {
         /// <summary>
         /// Id 0 is the first key building.
         /// </summary>
         const int AppearsAfterKeyBuildingId = 0;

         protected override string GetCharacterRootWidgetName()
         {
            // Every AfterBuildingCollectible here follows the rule Level(10 × id + 11). For
            // example, id 0 gives Level11 and id 4 gives Level51.
            return "Level11-Collectible";
         }

         public override string GetDialogMarkerName()
         {
            // The number in the marker, the icon path SO2 and the collectible comment in
            // CreateCollectibles all give this class's position in the list, not its key building
            // id.
            return "PortLouisCollectible2";
         }

         public override string GetIconTexturePath()
         {
            return "Game/Levels/PortLouis/Data/StoryAni/SO2";
         }

         protected override string GetInitialString()
         {
            return "[21369]PortLouis: BadmintonPlayer asks for Sneakers at level 11";
         }

         protected override string GetGoalString()
         {
            return "[21370]PortLouis: Collect all Sneakers";
         }

         public PortLouisSneakers(Map owner) : base (owner, AppearsAfterKeyBuildingId)
         {
         }
      }

      class PortLouisBook : AfterBuildingCollectible
      {
         /// <summary>
         /// Id 1 is the second key building; 10 × 1 + 11 = 21 matches Level21 and the level in the
         /// initial string.
         /// </summary>
         const int AppearsAfterKeyBuildingId = 1;

         protected override string GetCharacterRootWidgetName()
         {
            return "Level21-Collectible";
         }

         public override string GetDialogMarkerName()
         {
            return "PortLouisCollectible3";
         }

         public override string GetIconTexturePath()
         {
            return "Game/Levels/PortLouis/Data/StoryAni/SO3";
         }

         protected override string GetInitialString()
         {
            return "[21371]PortLouis: Writer asks for book at level 21";
         }

         protected override string GetGoalString()
         {
            return "[21372]PortLouis: Collect all book";
         }

         public PortLouisBook(Map owner) : base (owner, AppearsAfterKeyBuildingId)
         {
         }
      }

      class PortLouisGecko : AfterBuildingCollectible
      {
         /// <summary>
         /// Id 2 is the third key building, giving level 31. This is the last id before the gap at
         /// 3.
         /// </summary>
         const int AppearsAfterKeyBuildingId = 2;

         protected override string GetCharacterRootWidgetName()
         {
            return "Level31-Collectible";
         }

         public override string GetDialogMarkerName()
         {
            return "PortLouisCollectible4";
         }

         public override string GetIconTexturePath()
         {
            return "Game/Levels/PortLouis/Data/StoryAni/SO4";
         }

         protected override string GetInitialString()
         {
            return "[21373]PortLouis: Zoologist asks for gecko at level 31";
         }

         protected override string GetGoalString()
         {
            return "[21374]PortLouis: Collect all gecko";
         }

         public PortLouisGecko(Map owner) : base (owner, AppearsAfterKeyBuildingId)
         {
         }
      }


      class PortLouisCocktail : AfterBuildingCollectible
      {
         /// <summary>
         /// Id 3 is skipped, so this fifth collectible waits for the fifth key building and uses
         /// level 10 × 4 + 11 = 51.
         /// </summary>
         const int AppearsAfterKeyBuildingId = 4;

         protected override string GetCharacterRootWidgetName()
         {
            return "Level51-Collectible";
         }

         public override string GetDialogMarkerName()
         {
            // From here on the collectible number is one less than id + 2 because of the skipped
            // id: 4 + 2 = 6, but this is Collectible5.
            return "PortLouisCollectible5";
         }

         public override string GetIconTexturePath()
         {
            return "Game/Levels/PortLouis/Data/StoryAni/SO5";
         }

         protected override string GetInitialString()
         {
            return "[21375]PortLouis: ManagerOfHotel asks for cocktail at level 51";
         }

         protected override string GetGoalString()
         {
            return "[21376]PortLouis: Collect all cocktail";
         }

         public PortLouisCocktail(Map owner) : base (owner, AppearsAfterKeyBuildingId)
         {
         }
      }

      class PortLouisShuttlecock : AfterBuildingCollectible
      {
         /// <summary>
         /// Id 5 is the sixth key building, giving level 61.
         /// </summary>
         const int AppearsAfterKeyBuildingId = 5;

         protected override string GetCharacterRootWidgetName()
         {
            return "Level61-Collectible";
         }

         public override string GetDialogMarkerName()
         {
            return "PortLouisCollectible6";
         }

         public override string GetIconTexturePath()
         {
            return "Game/Levels/PortLouis/Data/StoryAni/SO6";
         }

         protected override string GetInitialString()
         {
            return "[21377]PortLouis: BadmintonPlayer asks for shuttlecock at level 61";
         }

         protected override string GetGoalString()
         {
            return "[21378]PortLouis: Collect all shuttlecock";
         }

         public PortLouisShuttlecock(Map owner) : base (owner, AppearsAfterKeyBuildingId)
         {
         }
      }

      class PortLouisGlasses : AfterBuildingCollectible
      {
         /// <summary>
         /// Id 6 is the seventh key building, giving level 71. The next id used is 8, not 7.
         /// </summary>
         const int AppearsAfterKeyBuildingId = 6;

         protected override string GetCharacterRootWidgetName()
         {
            return "Level71-Collectible";
         }

         public override string GetDialogMarkerName()
         {
            return "PortLouisCollectible7";
         }

         public override string GetIconTexturePath()
         {
            return "Game/Levels/PortLouis/Data/StoryAni/SO7";
         }

         protected override string GetInitialString()
         {
            return "[21379]PortLouis: Writer asks for Glasses at level 71";
         }

         protected override string GetGoalString()
         {
            return "[21380]PortLouis: Collect all Glasses";
         }

         public PortLouisGlasses(Map owner) : base (owner, AppearsAfterKeyBuildingId)
         {
         }
      }

      class PortLouisDrum : AfterBuildingCollectible
      {
         /// <summary>
         /// Id 7 is skipped, so this eighth collectible uses level 10 × 8 + 11 = 91.
         /// </summary>
         const int AppearsAfterKeyBuildingId = 8;

         protected override string GetCharacterRootWidgetName()
         {
            return "Level91-Collectible";
         }

         public override string GetDialogMarkerName()
         {
            // After two skipped ids the collectible number is id rather than id + 2: id 8 gives
            // Collectible8 and SO8.
            return "PortLouisCollectible8";
         }

         public override string GetIconTexturePath()
         {
            return "Game/Levels/PortLouis/Data/StoryAni/SO8";
         }

         protected override string GetInitialString()
         {
            return "[21381]PortLouis: SegaDancer asks for drum at level 91";
         }

         protected override string GetGoalString()
         {
            return "[21382]PortLouis: Collect all drum";
         }

         public PortLouisDrum(Map owner) : base (owner, AppearsAfterKeyBuildingId)
         {
         }
      }

      class PortLouisPigeon : AfterBuildingCollectible
      {
         /// <summary>
         /// Id 9 is the tenth key building, giving level 101.
         /// </summary>
         const int AppearsAfterKeyBuildingId = 9;

         protected override string GetCharacterRootWidgetName()
         {
            return "Level101-Collectible";
         }

         public override string GetDialogMarkerName()
         {
            return "PortLouisCollectible9";
         }

         public override string GetIconTexturePath()
         {
            return "Game/Levels/PortLouis/Data/StoryAni/SO9";
         }

         protected override string GetInitialString()
         {
            return "[21383]PortLouis: Zoologist asks for pigeon at level 101";
         }

         protected override string GetGoalString()
         {
            return "[21384]PortLouis: Collect all pigeon";
         }

         public PortLouisPigeon(Map owner) : base (owner, AppearsAfterKeyBuildingId)
         {
         }
      }

      class PortLouisShip : AfterBuildingCollectible
      {
         /// <summary>
         /// Id 10 is the eleventh of twelve key buildings, giving level 111. No collectible waits
         /// on the twelfth (id 11).
         /// </summary>
         const int AppearsAfterKeyBuildingId = 10;

         protected override string GetCharacterRootWidgetName()
         {
            return "Level111-Collectible";
         }

         public override string GetDialogMarkerName()
         {
            // Collectible10 and SO10 follow list order: id 10 would give 11 under the id + 1
            // pattern of the first key buildings, so neither number can be worked out from the id
            // alone.
            return "PortLouisCollectible10";
         }

         public override string GetIconTexturePath()
         {
            return "Game/Levels/PortLouis/Data/StoryAni/SO10";
         }

         protected override string GetInitialString()
         {
            return "[21385]PortLouis: ManagerOfHotel asks for ship at level 111";
         }

         protected override string GetGoalString()
         {
            return "[21386]PortLouis: Collect all ship";
         }

         public PortLouisShip(Map owner) : base (owner, AppearsAfterKeyBuildingId)
         {
         }
      }
	}
}
