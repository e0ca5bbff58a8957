/*
 * Holds the Atlanta map's own data and behaviour: twelve story-object configs, twelve key-building
 * configs, the arrival curve of the spline leading onto the map, and ten collectible quests. The
 * two static arrays are plain data, while SetupArrivalSplinePoints and CreateCollectibles override
 * Map hooks. CreateCollectibles builds one instance of each nested collectible class and hands it
 * this map. The first, AtlantaSunglasses, unlocks from level progress or a static flag and
 * introduces its character from a polling task. The other nine derive from
 * AfterBuildingCollectible and differ only by the index of the key building they follow and by the
 * strings they return.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
 public class Atlanta : Map
 {
  /// <summary>
  /// Twelve story-object entries, in the order their strings number them, SO1 through SO12. Each
  /// GoalText holds a {0} placeholder, so formatting it with string.Format needs one argument.
  /// Character names repeat (the flight attendant appears three times), so entries cannot be told
  /// apart by Character alone. CardImage values are strings rather than numbers, and they rise with
  /// the entry order.
  /// </summary>
  public static readonly SoConfig[] SoConfigs = [
   
   new SoConfig
   {
    Title = "[20267]Atlanta SO1 Title",
    Description = "[20268]Atlanta SO1 Desc",
    Character = "AtlantaFirefighter",
    CardName = "[20269]Atlanta SO1 Card",
    CardImage = "3",
    GoalText = "[20270]Atlanta: Drop {0} SO1"
   },
   
   new SoConfig
   {
    Title = "[20271]Atlanta SO2 Title",
    Description = "[20272]Atlanta SO2 Desc",
    Character = "AtlantaFlightAttendant",
    CardName = "[20273]Atlanta SO2 Card",
    CardImage = "18",
    GoalText = "[20274]Atlanta: Drop {0} SO2"
   },
   
   new SoConfig
   {
    Title = "[20275]Atlanta SO3 Title",
    Description = "[20276]Atlanta SO3 Desc",
    Character = "AtlantaBaseballPlayer",
    CardName = "[20277]Atlanta SO3 Card",
    CardImage = "26",
    GoalText = "[20278]Atlanta: Drop {0} SO3"
   },
   
   new SoConfig
   {
    Title = "[20279]Atlanta SO4 Title",
    Description = "[20280]Atlanta SO4 Desc",
    Character = "AtlantaFlightAttendant",
    CardName = "[20281]Atlanta SO4 Card",
    CardImage = "33",
    GoalText = "[20282]Atlanta: Drop {0} SO4"
   },
   
   new SoConfig
   {
    Title = "[20283]Atlanta SO5 Title",
    Description = "[20284]Atlanta SO5 Desc",
    Character = "AtlantaHipHopper",
    CardName = "[20285]Atlanta SO5 Card",
    CardImage = "46",
    GoalText = "[20286]Atlanta: Drop {0} SO5"
   },
   
   new SoConfig
   {
    Title = "[20287]Atlanta SO6 Title",
    Description = "[20288]Atlanta SO6 Desc",
    Character = "AtlantaFlightAttendant",
    CardName = "[20289]Atlanta SO6 Card",
    CardImage = "55",
    GoalText = "[20290]Atlanta: Drop {0} SO6"
   },
   
   new SoConfig
   {
    Title = "[20291]Atlanta SO7 Title",
    Description = "[20292]Atlanta SO7 Desc",
    Character = "AtlantaCameraman",
    CardName = "[20293]Atlanta SO7 Card",
    CardImage = "62",
    GoalText = "[20294]Atlanta: Drop {0} SO7"
   },
   
   new SoConfig
   {
    Title = "[20295]Atlanta SO8 Title",
    Description = "[20296]Atlanta SO8 Desc",
    Character = "AtlantaFirefighter",
    CardName = "[20297]Atlanta SO8 Card",
    CardImage = "74",
    GoalText = "[20298]Atlanta: Drop {0} SO8"
   },
   
   new SoConfig
   {
    Title = "[20299]Atlanta SO9 Title",
    Description = "[20300]Atlanta SO9 Desc",
    Character = "AtlantaCameraman",
    CardName = "[20301]Atlanta SO9 Card",
    CardImage = "86",
    GoalText = "[20302]Atlanta: Drop {0} SO9"
   },
   
   new SoConfig
   {
    Title = "[20303]Atlanta SO10 Title",
    Description = "[20304]Atlanta SO10 Desc",
    Character = "AtlantaFirefighter",
    CardName = "[20305]Atlanta SO10 Card",
    CardImage = "98",
    GoalText = "[20306]Atlanta: Drop {0} SO10"
   },
   
   new SoConfig
   {
    Title = "[20307]Atlanta SO11 Title",
    Description = "[20308]Atlanta SO11 Desc",
    Character = "AtlantaHipHopper",
    CardName = "[20309]Atlanta SO11 Card",
    CardImage = "102",
    GoalText = "[20310]Atlanta: Drop {0} SO11"
   },
   
   new SoConfig
   {
    Title = "[20311]Atlanta SO12 Title",
    Description = "[20312]Atlanta SO12 Desc",
    Character = "AtlantaBaseballPlayer",
    CardName = "[20313]Atlanta SO12 Card",
    CardImage = "112",
    GoalText = "[20314]Atlanta: Drop {0} SO12"
   },
  ];
  
  /// <summary>
  /// Twelve key buildings whose images run from KB_01 to KB_12. The zero-based position here
  /// matches the building named in each nested collectible's AppearsAfterKeyBuildingId comment (0
  /// is the Aquarium, 10 the Georgia Pacific Building), so reordering entries would break that
  /// pairing. Positions 3, 7 and 11 have no collectible tied to them.
  /// </summary>
  public static readonly KeyBuildingConfig[] KbConfigs = new KeyBuildingConfig[]
  {
   new KeyBuildingConfig
   {
    Name = "[20231]Atlanta: Atlanta Aquarium",
    Description = "[20232]Atlanta: Atlanta Aquarium Description",
    HelperMessage = "[20233]Atlanta: You can't unlock new levels until you've built the Atlanta Aquarium",
    Image = "Game/Levels/Atlanta/Data/KeyBuildings/KB_01",
   },
   new KeyBuildingConfig
   {
    Name = "[20234]Atlanta: Tabernacle",
    Description = "[20235]Atlanta: Tabernacle Description",
    HelperMessage = "[20236]Atlanta: You can't unlock new levels until you've built the Tabernacle",
    Image = "Game/Levels/Atlanta/Data/KeyBuildings/KB_02",
   },
   new KeyBuildingConfig
   {
    Name = "[20237]Atlanta: CNN Center",
    Description = "[20238]Atlanta: CNN Center Description",
    HelperMessage = "[20239]Atlanta: You can't unlock new levels until you've built the CNN Center",
    Image = "Game/Levels/Atlanta/Data/KeyBuildings/KB_03",
   },
   new KeyBuildingConfig
   {
    Name = "[20240]Atlanta: Atlanta City Hall",
    Description = "[20241]Atlanta: Atlanta City Hall Description",
    HelperMessage = "[20242]Atlanta: You can't unlock new levels until you've built the Atlanta City Hall",
    Image = "Game/Levels/Atlanta/Data/KeyBuildings/KB_04",
   },
   new KeyBuildingConfig
   {
    Name = "[20243]Atlanta: Georgia State Capitol",
    Description = "[20244]Atlanta: Georgia State Capitol Description",
    HelperMessage = "[20245]Atlanta: You can't unlock new levels until you've built the Georgia State Capitol",
    Image = "Game/Levels/Atlanta/Data/KeyBuildings/KB_05",
   },
   new KeyBuildingConfig
   {
    Name = "[20246]Atlanta: Ebenezer Baptist Church",
    Description = "[20247]Atlanta: Ebenezer Baptist Church Description",
    HelperMessage = "[20248]Atlanta: You can't unlock new levels until you've built the Ebenezer Baptist Church",
    Image = "Game/Levels/Atlanta/Data/KeyBuildings/KB_06",
   },
   new KeyBuildingConfig
   {
    Name = "[20249]Atlanta: National Center for Civil and Human Rights",
    Description = "[20250]Atlanta: National Center for Civil and Human Rights Description",
    HelperMessage = "[20251]Atlanta: You can't unlock new levels until you've built the National Center for Civil and Human Rights",
    Image = "Game/Levels/Atlanta/Data/KeyBuildings/KB_07",
   },
   new KeyBuildingConfig
   {
    Name = "[20252]Atlanta: Fox Theater",
    Description = "[20253]Atlanta: Fox Theater Description",
    HelperMessage = "[20254]Atlanta: You can't unlock new levels until you've built the Fox Theater",
    Image = "Game/Levels/Atlanta/Data/KeyBuildings/KB_08",
   },
   new KeyBuildingConfig
   {
    Name = "[20255]Atlanta: Ponce City Market",
    Description = "[20256]Atlanta: Ponce City Market Description",
    HelperMessage = "[20257]Atlanta: You can't unlock new levels until you've built the Ponce City Market",
    Image = "Game/Levels/Atlanta/Data/KeyBuildings/KB_09",
   },
   new KeyBuildingConfig
   {
    Name = "[20258]Atlanta: Variety Playhouse",
    Description = "[20259]Atlanta: Variety Playhouse Description",
    HelperMessage = "[20260]Atlanta: You can't unlock new levels until you've built the Variety Playhouse",
    Image = "Game/Levels/Atlanta/Data/KeyBuildings/KB_10",
   },
   new KeyBuildingConfig
   {
    Name = "[20261]Atlanta: Georgia Pacific Building",
    Description = "[20262]Atlanta: Georgia Pacific Building Description",
    HelperMessage = "[20263]Atlanta: You can't unlock new levels until you've built the Georgia Pacific Building",
    Image = "Game/Levels/Atlanta/Data/KeyBuildings/KB_11",
   },
   new KeyBuildingConfig
   {
    Name = "[20264]Atlanta: Martin Luther King Jr.'s childhood home",
    Description = "[20265]Atlanta: Martin Luther King Jr.'s childhood home Description",
    HelperMessage = "[20266]Atlanta: You can't unlock new levels until you've built the Martin Luther King Jr.'s childhood home",
    Image = "Game/Levels/Atlanta/Data/KeyBuildings/KB_12",
   },
  };

  /// <summary>
  /// Only the start point gets a position: (-1.5, 4.1), leaving at a tangent angle of -135 with
  /// weight 2. The end point keeps the position it came with, and its tangent is flattened to angle
  /// 0. Changing the start angle or weight reshapes the approach curve without moving its start.
  /// </summary>
  protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
  {
   startPoint.Position = new Vector2(-1.5f, 4.1f);
   startPoint.TangentAngle = -135f;
   startPoint.TangentWeight = 2f;

   endPoint.TangentAngle = 0f;
  }

  /// <summary>
  /// Each constructor receives this map, and the new objects are not stored here, so the owner
  /// passed in is their only link from this method. The order of the calls is the order in which
  /// the collectibles are constructed, and it matches SO1 to SO10.
  /// </summary>
  protected override void CreateCollectibles()
  {
   new AtlantaSunglasses(this);
   new AtlantaSodaBottles(this);
   new AtlantaHats(this);
   new AtlantaFireHoses(this);
   new AtlantaBananaBreads(this);
   new AtlantaCaps(this);
   new AtlantaBrochures(this);
   new AtlantaScarfs(this);
   new AtlantaHeadset(this);
   new AtlantaHelmets(this);
  }

  /// <summary>
  /// First collectible quest and the only one not gated by a key building. It decides unlocking
  /// from level progress and a static flag, and it schedules its own character introduction.
  /// </summary>
  private class AtlantaSunglasses : ExtendedCollectible
  {
   protected override string GetCharacterRootWidgetName()
   {
    return "Level1-Collectible";
   }
  
   public override string GetDialogMarkerName()
   {
    return "AtlantaCollectible1";
   }

   public override string GetIconTexturePath()
   {
    return "Game/Levels/Atlanta/Data/StoryAni/SO1";
   }

   protected override string GetInitialString()
   {
    return "[20211]Atlanta: Hip hop dancer asks for Sunglasses at level 1";
   }
        
   protected override string GetGoalString()
   {
    return "[20212]Atlanta: Collect all Sunglasses";
   }
  
   /// <summary>
   /// Because it is static, it is shared by every AtlantaSunglasses instance and outlives any one
   /// map object. Once it is set, later instances pass true to the base even when the city has no
   /// levels.
   /// </summary>
   private static bool characterIntroduced;
        
   /// <summary>
   /// The second base argument is true when the city already has at least one level or the
   /// character was introduced before. With Levels.Count 0 and the flag false it is false; with
   /// Levels.Count 3 it is true whatever the flag.
   /// </summary>
   public AtlantaSunglasses(Map owner) :
    base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
   {
    // status is read after the base constructor has run, so the task is added only when that
    // constructor left the collectible Unlocked.
    if(status == CollectibleStatus.Unlocked)
     m.Root.Tasks.Add(IntroduceTask);
   }

   /// <summary>
   /// Polls until no other dialog sits above this one and the camera has no target widget, then
   /// introduces the character unless closing is set.
   /// </summary>
   private IEnumerator<object> IntroduceTask()
   {
    do
    {
     // Because this is a do-while, the task yields at least once before the conditions are
     // checked. The introduction therefore never runs within the call that added the task.
     yield return 1f;
    } while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);

    if (!m.closing)
    {
     // The flag is set before IntroduceCharacter, so the static state already records the
     // introduction while it runs. If closing was set, the flag stays false and a later instance
     // may schedule the introduction again.
     characterIntroduced = true;
     IntroduceCharacter();
    }
   }
  }
  
  /// <summary>
  /// The const is used in the primary-constructor base call; as a compile-time constant it is valid
  /// there even though it is declared below. Its value is the zero-based key-building index this
  /// collectible follows.
  /// </summary>
  private class AtlantaSodaBottles(Map owner) : AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId)
  {
   // After Atlanta Aquarium
   const int AppearsAfterKeyBuildingId = 0;
   
   /// <summary>
   /// The widget name's level number, 11, is the one quoted in GetInitialString, and each later
   /// class keeps the same pairing.
   /// </summary>
   protected override string GetCharacterRootWidgetName()
   {
    return "Level11-Collectible";
   }
        
   public override string GetDialogMarkerName()
   {
    return "AtlantaCollectible2";
   }
   
   public override string GetIconTexturePath()
   {
    return "Game/Levels/Atlanta/Data/StoryAni/SO2";
   }
   
   protected override string GetInitialString()
   {
    return "[20213]Atlanta: Baseball player asks for Soda bottles at level 11";
   }
        
   protected override string GetGoalString()
   {
    return "[20214]Atlanta: Collect all Soda bottles";
   }
  }
  
  /// <summary>
  /// Follows index 1. Like every AfterBuildingCollectible here, it differs from its siblings only
  /// by this constant and the strings it returns.
  /// </summary>
  private class AtlantaHats(Map owner) : AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId)
  {
   // After Tabernacle
   const int AppearsAfterKeyBuildingId = 1;
   
   protected override string GetCharacterRootWidgetName()
   {
    return "Level21-Collectible";
   }
        
   public override string GetDialogMarkerName()
   {
    return "AtlantaCollectible3";
   }
 
   public override string GetIconTexturePath()
   {
    return "Game/Levels/Atlanta/Data/StoryAni/SO3";
   }
 
   protected override string GetInitialString()
   {
    return "[20215]Atlanta: Hip hop dancer asks for Hats at level 21";
   }
        
   protected override string GetGoalString()
   {
    return "[20216]Atlanta: Collect all Hats";
   }
  }
  
  /// <summary>
  /// Index 2. The next class jumps to index 4, so index 3 (City Hall) and level 41 have no
  /// collectible.
  /// </summary>
  private class AtlantaFireHoses(Map owner) :
   AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId)
  {
   // After CNN Center
   const int AppearsAfterKeyBuildingId = 2;
   
   protected override string GetCharacterRootWidgetName()
   {
    return "Level31-Collectible";
   }
        
   public override string GetDialogMarkerName()
   {
    return "AtlantaCollectible4";
   }
   
   public override string GetIconTexturePath()
   {
    return "Game/Levels/Atlanta/Data/StoryAni/SO4";
   }
   
   protected override string GetInitialString()
   {
    return "[20217]Atlanta: Firefighter asks for Fire hoses at level 31";
   }
        
   protected override string GetGoalString()
   {
    return "[20218]Atlanta: Collect all Fire hoses";
   }
  }
  
  /// <summary>
  /// Follows index 4. Its widget is Level51, twenty levels past the Level31 of the previous class,
  /// because index 3 was skipped.
  /// </summary>
  private class AtlantaBananaBreads(Map owner) :
   AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId)
  {
   // After Georgia State Capitol
   const int AppearsAfterKeyBuildingId = 4;
   
   protected override string GetCharacterRootWidgetName()
   {
    return "Level51-Collectible";
   }
        
   public override string GetDialogMarkerName()
   {
    return "AtlantaCollectible5";
   }
   
   public override string GetIconTexturePath()
   {
    return "Game/Levels/Atlanta/Data/StoryAni/SO5";
   }
   
   protected override string GetInitialString()
   {
    return "[20219]Atlanta: Cameraman asks for Banana breads at level 51";
   }
        
   protected override string GetGoalString()
   {
    return "[20220]Atlanta: Collect all Banana breads";
   }
  }
  
  /// <summary>
  /// Index 5, level 61. Dialog markers and icon paths keep counting by one (Collectible6, SO6) even
  /// where building indexes skip.
  /// </summary>
  private class AtlantaCaps(Map owner) :
   AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId)
  {
   // After Ebenezer Baptist Church
   const int AppearsAfterKeyBuildingId = 5;
   
   protected override string GetCharacterRootWidgetName()
   {
    return "Level61-Collectible";
   }
        
   public override string GetDialogMarkerName()
   {
    return "AtlantaCollectible6";
   }
   
   public override string GetIconTexturePath()
   {
    return "Game/Levels/Atlanta/Data/StoryAni/SO6";
   }
   
   protected override string GetInitialString()
   {
    return "[20221]Atlanta: Baseball player asks for Caps at level 61";
   }

   protected override string GetGoalString()
   {
    return "[20222]Atlanta: Collect all Caps";
   }
  }
  
  /// <summary>
  /// Index 6, level 71. The following class jumps to index 8, leaving index 7 (Fox Theater) and
  /// level 81 without a collectible.
  /// </summary>
  private class AtlantaBrochures(Map owner) :
   AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId)
  {
   // After National Center for Civil and Human Rights
   const int AppearsAfterKeyBuildingId = 6;
   
   protected override string GetCharacterRootWidgetName()
   {
    return "Level71-Collectible";
   }
        
   public override string GetDialogMarkerName()
   {
    return "AtlantaCollectible7";
   }
   
   public override string GetIconTexturePath()
   {
    return "Game/Levels/Atlanta/Data/StoryAni/SO7";
   }
   
   protected override string GetInitialString()
   {
    return "[20223]Atlanta: Flight attendant asks for Brochures at level 71";
   }
        
   protected override string GetGoalString()
   {
    return "[20224]Atlanta: Collect all Brochures";
   }
  }
  
  /// <summary>
  /// Index 8 with Level91. From here on, the marker and icon number equal the building index.
  /// </summary>
  private class AtlantaScarfs(Map owner) :
   AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId)
  {
   // After Ponce City Market
   const int AppearsAfterKeyBuildingId = 8;
   
   protected override string GetCharacterRootWidgetName()
   {
    return "Level91-Collectible";
   }
        
   public override string GetDialogMarkerName()
   {
    return "AtlantaCollectible8";
   }
   
   public override string GetIconTexturePath()
   {
    return "Game/Levels/Atlanta/Data/StoryAni/SO8";
   }
   
   protected override string GetInitialString()
   {
    return "[20225]Atlanta: Flight attendant asks for Scarfs at level 91";
   }
        
   protected override string GetGoalString()
   {
    return "[20226]Atlanta: Collect all Scarfs";
   }
  }
  
  /// <summary>
  /// Index 9, level 101, marker AtlantaCollectible9.
  /// </summary>
  private class AtlantaHeadset(Map owner) :
   AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId)
  {
   // After Variety Playhouse
   const int AppearsAfterKeyBuildingId = 9;
   
   protected override string GetCharacterRootWidgetName()
   {
    return "Level101-Collectible";
   }
        
   public override string GetDialogMarkerName()
   {
    return "AtlantaCollectible9";
   }
   
   public override string GetIconTexturePath()
   {
    return "Game/Levels/Atlanta/Data/StoryAni/SO9";
   }
   
   protected override string GetInitialString()
   {
    return "[20227]Atlanta: Cameraman asks for Headset at level 101";
   }
        
   protected override string GetGoalString()
   {
    return "[20228]Atlanta: Collect all Headset";
   }
  }
  
  /// <summary>
  /// Last collectible, at index 10 and level 111. Index 11, the final entry of KbConfigs, has no
  /// collectible, and the SoConfigs entries SO11 and SO12 have no matching class.
  /// </summary>
  private class AtlantaHelmets(Map owner) :
   AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId)
  {
   // After Georgia Pacific Building
   const int AppearsAfterKeyBuildingId = 10;
   
   protected override string GetCharacterRootWidgetName()
   {
    return "Level111-Collectible";
   }
        
   public override string GetDialogMarkerName()
   {
    return "AtlantaCollectible10";
   }
   
   public override string GetIconTexturePath()
   {
    return "Game/Levels/Atlanta/Data/StoryAni/SO10";
   }
   
   protected override string GetInitialString()
   {
    return "[20229]Atlanta: Firefighter asks for Helmets at level 111";
   }
        
   protected override string GetGoalString()
   {
    return "[20230]Atlanta: Collect all Helmets";
   }
  }
 }
}
