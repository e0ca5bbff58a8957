/*
 * Defines the Hyderabad city map: its arrival spline starts at the origin, and it declares two
 * static tables of twelve story-order and twelve key-building configs. CreateCollectibles builds
 * ten collectible objects, each a private nested class that passes the map to its base class. Each
 * nested class supplies its own root widget name, dialog marker, icon path and initial and goal
 * strings. The first, HyderabadBrushes, decides from level progress and a static flag whether to
 * introduce its character. It then polls until the map is free before doing so. The other nine
 * each hand a fixed key-building index to AfterBuildingCollectible.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map;

public class Hyderabad : Map
{


    /// <summary>
    /// The start point sits at (0, 0) with zero tangent angle and weight; the end point keeps its
    /// position and only its tangent angle is zeroed.
    /// </summary>
    protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
    {
        startPoint.Position = new Vector2(0, 0);
        startPoint.TangentAngle = 0;
        startPoint.TangentWeight = 0;
        endPoint.TangentAngle = 0;
    }

    /// <summary>
    /// The ten objects are not stored here, so any lasting effect of creating them comes from their
    /// constructors. Their order matches the nested classes below.
    /// </summary>
    protected override void CreateCollectibles()
    {
        new HyderabadBrushes(this);
        new HyderabadPrizeCups(this);
        new HyderabadPots(this);
        new HyderabadScales(this);
        new HyderabadChessPieces(this);
        new HyderabadCaps(this);
        new HyderabadMegaphones(this);
        new HyderabadFilmReel(this);
        new HyderabadPearls(this);
        new HyderabadGavels(this);
    }

    /// <summary>
    /// Twelve entries. Each has a {0} slot in GoalText in composite-format syntax, and CardImage
    /// holds a numeric string that rises from "6" to "118". The Character names repeat across
    /// entries; for example, HyderabadPotter appears in entries 3, 6 and 8.
    /// </summary>
    public static readonly SoConfig[] SoConfigs = new SoConfig[]
    {
        new SoConfig()
        {
            Title = "[17560]Hyderabad SO1 Title",
            Description = "[17561]Hyderabad SO1 Desc",
            Character = "HyderabadFilmDirector",
            CardName = "[17562]Hyderabad SO1 Card",
            CardImage = "6",
            GoalText = "[17596]Hyderabad: Drop {0} SO1"
        },
        new SoConfig()
        {
            Title = "[17563]Hyderabad SO2 Title",
            Description = "[17564]Hyderabad SO2 Desc",
            Character = "HyderabadChessPlayer",
            CardName = "[17565]Hyderabad SO2 Card",
            CardImage = "18",
            GoalText = "[17597]Hyderabad: Drop {0} SO2"
        },
        new SoConfig()
        {
            Title = "[17566]Hyderabad SO3 Title",
            Description = "[17567]Hyderabad SO3 Desc",
            Character = "HyderabadPotter",
            CardName = "[17568]Hyderabad SO3 Card",
            CardImage = "27",
            GoalText = "[17598]Hyderabad: Drop {0} SO3"
        },
        new SoConfig()
        {
            Title = "[17569]Hyderabad SO4 Title",
            Description = "[17570]Hyderabad SO4 Desc",
            Character = "HyderabadGardener",
            CardName = "[17571]Hyderabad SO4 Card",
            CardImage = "33",
            GoalText = "[17599]Hyderabad: Drop {0} SO4"
        },
        new SoConfig()
        {
            Title = "[17572]Hyderabad SO5 Title",
            Description = "[17573]Hyderabad SO5 Desc",
            Character = "HyderabadFilmDirector",
            CardName = "[17574]Hyderabad SO5 Card",
            CardImage = "44",
            GoalText = "[17600]Hyderabad: Drop {0} SO5"
        },
        new SoConfig()
        {
            Title = "[17575]Hyderabad SO6 Title",
            Description = "[17576]Hyderabad SO6 Desc",
            Character = "HyderabadPotter",
            CardName = "[17577]Hyderabad SO6 Card",
            CardImage = "53",
            GoalText = "[17601]Hyderabad: Drop {0} SO6"
        },
        new SoConfig()
        {
            Title = "[17578]Hyderabad SO7 Title",
            Description = "[17579]Hyderabad SO7 Desc",
            Character = "HyderabadChessPlayer",
            CardName = "[17580]Hyderabad SO7 Card",
            CardImage = "65",
            GoalText = "[17602]Hyderabad: Drop {0} SO7"
        },
        new SoConfig()
        {
            Title = "[17581]Hyderabad SO8 Title",
            Description = "[17582]Hyderabad SO8 Desc",
            Character = "HyderabadPotter",
            CardName = "[17583]Hyderabad SO8 Card",
            CardImage = "75",
            GoalText = "[17603]Hyderabad: Drop {0} SO8"
        },
        new SoConfig()
        {
            Title = "[17584]Hyderabad SO9 Title",
            Description = "[17585]Hyderabad SO9 Desc",
            Character = "HyderabadLawyer",
            CardName = "[17586]Hyderabad SO9 Card",
            CardImage = "83",
            GoalText = "[17604]Hyderabad: Drop {0} SO9"
        },
        new SoConfig()
        {
            Title = "[17587]Hyderabad SO10 Title",
            Description = "[17588]Hyderabad SO10 Desc",
            Character = "HyderabadGardener",
            CardName = "[17589]Hyderabad SO10 Card",
            CardImage = "92",
            GoalText = "[17605]Hyderabad: Drop {0} SO10"
        },
        new SoConfig()
        {
            Title = "[17590]Hyderabad SO11 Title",
            Description = "[17591]Hyderabad SO11 Desc",
            Character = "HyderabadGardener",
            CardName = "[17592]Hyderabad SO11 Card",
            CardImage = "104",
            GoalText = "[17606]Hyderabad: Drop {0} SO11"
        },
        new SoConfig()
        {
            Title = "[17593]Hyderabad SO12 Title",
            Description = "[17594]Hyderabad SO12 Desc",
            Character = "HyderabadFilmDirector",
            CardName = "[17595]Hyderabad SO12 Card",
            CardImage = "118",
            GoalText = "[17607]Hyderabad: Drop {0} SO12"
        }
    };
    
    /// <summary>
    /// Twelve entries, one per key building, with images KB_01 through KB_12 under the Hyderabad
    /// key-building folder. Each HelperMessage names the same building as its Name.
    /// </summary>
    public static readonly KeyBuildingConfig[] KbConfigs = new KeyBuildingConfig[]
    {
        new KeyBuildingConfig()
        { // kb1
            Name = "[17524]Hyderabad: Taramati Baradari",
            Description = "[17525]Hyderabad: Taramati Baradari Description",
            HelperMessage = "[17526]Hyderabad: You can't unlock new levels until you've built the Taramati Baradari",
            Image = "Game/Levels/Hyderabad/Data/KeyBuildings/KB_01"
        },
        new KeyBuildingConfig()
        { // kb2
            Name = "[17527]Hyderabad: Chowmahalla Palace",
            Description = "[17528]Hyderabad: Chowmahalla Palace Description",
            HelperMessage = "[17529]Hyderabad: You can't unlock new levels until you've built the Chowmahalla Palace",
            Image = "Game/Levels/Hyderabad/Data/KeyBuildings/KB_02"
        },
        new KeyBuildingConfig()
        { // kb3
            Name = "[17530]Hyderabad: Charminar",
            Description = "[17531]Hyderabad: Charminar Description",
            HelperMessage = "[17532]Hyderabad: You can't unlock new levels until you've built the Charminar",
            Image = "Game/Levels/Hyderabad/Data/KeyBuildings/KB_03"
        },
        new KeyBuildingConfig()
        { // kb4
            Name = "[17533]Hyderabad: Falaknuma Palace",
            Description = "[17534]Hyderabad: Falaknuma Palace Description",
            HelperMessage = "[17535]Hyderabad: You can't unlock new levels until you've built the Falaknuma Palace",
            Image = "Game/Levels/Hyderabad/Data/KeyBuildings/KB_04"
        },
        new KeyBuildingConfig()
        { // kb5
            Name = "[17536]Hyderabad: Makkah Masjid",
            Description = "[17537]Hyderabad: Makkah Masjid Description",
            HelperMessage = "[17538]Hyderabad: You can't unlock new levels until you've built the Makkah Masjid",
            Image = "Game/Levels/Hyderabad/Data/KeyBuildings/KB_05"
        },
        new KeyBuildingConfig()
        { // kb6
            Name = "[17539]Hyderabad: Government Nizamia General Hospital",
            Description = "[17540]Hyderabad: Government Nizamia General Hospital Description",
            HelperMessage = "[17541]Hyderabad: You can't unlock new levels until you've built the Government Nizamia General Hospital",
            Image = "Game/Levels/Hyderabad/Data/KeyBuildings/KB_06"
        },
        new KeyBuildingConfig()
        { // kb7
            Name = "[17542]Hyderabad: Salar Jung Museum",
            Description = "[17543]Hyderabad: Salar Jung Museum Description",
            HelperMessage = "[17544]Hyderabad: You can't unlock new levels until you've built the Salar Jung Museum",
            Image = "Game/Levels/Hyderabad/Data/KeyBuildings/KB_07"
        },
        new KeyBuildingConfig()
        { // kb8
            Name = "[17545]Hyderabad: Telangana State Legislature",
            Description = "[17546]Hyderabad: Telangana State Legislature Description",
            HelperMessage = "[17547]Hyderabad: You can't unlock new levels until you've built the Telangana State Legislature",
            Image = "Game/Levels/Hyderabad/Data/KeyBuildings/KB_08"
        },
        new KeyBuildingConfig()
        { // kb9
            Name = "[17548]Hyderabad: Birla Mandir",
            Description = "[17549]Hyderabad: Birla Mandir Description",
            HelperMessage = "[17550]Hyderabad: You can't unlock new levels until you've built the Birla Mandir",
            Image = "Game/Levels/Hyderabad/Data/KeyBuildings/KB_09"
        },
        new KeyBuildingConfig()
        { // kb10
            Name = "[17551]Hyderabad: Osmania University",
            Description = "[17552]Hyderabad: Osmania University Description",
            HelperMessage = "[17553]Hyderabad: You can't unlock new levels until you've built the Osmania University",
            Image = "Game/Levels/Hyderabad/Data/KeyBuildings/KB_10"
        },
        new KeyBuildingConfig()
        { // kb11
            Name = "[17554]Hyderabad: Qutub Shahi tombs",
            Description = "[17555]Hyderabad: Qutub Shahi tombs Description",
            HelperMessage = "[17556]Hyderabad: You can't unlock new levels until you've built the Qutub Shahi tombs",
            Image = "Game/Levels/Hyderabad/Data/KeyBuildings/KB_11"
        },
        new KeyBuildingConfig()
        { // kb12
            Name = "[17557]Hyderabad: Cyber Towers",
            Description = "[17558]Hyderabad: Cyber Towers Description",
            HelperMessage = "[17559]Hyderabad: You can't unlock new levels until you've built the Cyber Towers",
            Image = "Game/Levels/Hyderabad/Data/KeyBuildings/KB_12"
        }
    };
    
    /// <summary>
    /// Unlike the other nine collectibles, this one derives from ExtendedCollectible and runs its
    /// own introduction task instead of passing a key-building index.
    /// </summary>
    private class HyderabadBrushes : ExtendedCollectible
    {
        /// <summary>
        /// Static, so it is shared by every instance and stays true once set, for as long as the
        /// process runs. Reopening the map then passes true to the base even when no levels are
        /// recorded.
        /// </summary>
        private static bool characterIntroduced = false;
        
        protected override string GetCharacterRootWidgetName() => "Level1-Collectible";
        public override string GetDialogMarkerName() => "HyderabadCollectible1";

        public override string GetIconTexturePath() => "Game/Levels/Hyderabad/Data/StoryAni/SO1";  
        protected override string GetInitialString() => "[17504]Hyderabad: Potter asks for Brushes at level 1";
        protected override string GetGoalString() => "[17505]Hyderabad: Collect all Brushes";
        /// <summary>
        /// The base receives true when the city already has at least one level recorded or the
        /// character was introduced earlier. For example, a fresh city with zero levels and the
        /// flag still false passes false.
        /// </summary>
        public HyderabadBrushes(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
        {
            // The introduction task is queued only when the base left status at Waiting; any other
            // status skips the introduction entirely.
            if (status == Status.Waiting)
                m.Root.Tasks.Add(IntroduceTask);
        }

        /// <summary>
        /// Polls once per second until the map can show the introduction, then sets the flag and
        /// introduces the character.
        /// </summary>
        private IEnumerator<object> IntroduceTask()
        {
            // Being a do-while, this always waits at least one second, even if the conditions
            // already hold when the task starts.
            do
            {
                // Yielding a float makes the task wait that many seconds before the loop condition
                // is checked again.
                yield return 1.0f;
            }
            while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
            // If m.closing is set by the time the wait ends, the flag stays false and no
            // introduction happens. A later instance would then still take the introduction path.
            if (!m.closing)
            {
                // The flag is set before IntroduceCharacter runs, so instances constructed
                // afterwards pass true to the base.
                characterIntroduced = true;
                IntroduceCharacter();
            }
        }
    }
    
    /// <summary>
    /// Passes key-building index 0 to AfterBuildingCollectible. Everything else it supplies is
    /// fixed strings returned from overrides.
    /// </summary>
    private class HyderabadPrizeCups : AfterBuildingCollectible
    {
        /// <summary>
        /// The only value this class passes to its base; each sibling class differs by this
        /// constant and its strings.
        /// </summary>
        const int AppearsAfterKeyBuildingId = 0;
        protected override string GetCharacterRootWidgetName() => "Level11-Collectible";
        public override string GetDialogMarkerName() => "HyderabadCollectible2";

        public override string GetIconTexturePath() => "Game/Levels/Hyderabad/Data/StoryAni/SO2";  
        protected override string GetInitialString() => "[17506]Hyderabad: Chess Player asks for Prize cups at level 11";
        protected override string GetGoalString() => "[17507]Hyderabad: Collect all Prize cups";

        /// <summary>
        /// The constructor adds no logic; all setup is left to the base with this index.
        /// </summary>
        public HyderabadPrizeCups(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
    }
    
    /// <summary>
    /// Index 1, paired with root widget "Level21-Collectible" and marker "HyderabadCollectible3".
    /// </summary>
    private class HyderabadPots : AfterBuildingCollectible
    {
        const int AppearsAfterKeyBuildingId = 1;
        protected override string GetCharacterRootWidgetName() => "Level21-Collectible";
        public override string GetDialogMarkerName() => "HyderabadCollectible3";

        public override string GetIconTexturePath() => "Game/Levels/Hyderabad/Data/StoryAni/SO3";
        protected override string GetInitialString() => "[17508]Hyderabad: Gardener asks for Pots at level 21";
        protected override string GetGoalString() => "[17509]Hyderabad: Collect all Pots";

        /// <summary>
        /// Same pattern as the prize cups: the owner and index go straight to the base.
        /// </summary>
        public HyderabadPots(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
    }
    
    /// <summary>
    /// Index 2, paired with widget "Level31-Collectible" and icon SO4.
    /// </summary>
    private class HyderabadScales : AfterBuildingCollectible
    {
        const int AppearsAfterKeyBuildingId = 2;
        protected override string GetCharacterRootWidgetName() => "Level31-Collectible";
        public override string GetDialogMarkerName() => "HyderabadCollectible4";

        public override string GetIconTexturePath() => "Game/Levels/Hyderabad/Data/StoryAni/SO4";
        protected override string GetInitialString() => "[17510]Hyderabad: Lawyer asks for Scales at level 31";
        protected override string GetGoalString() => "[17511]Hyderabad: Collect all Scales";
        
        public HyderabadScales(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
    }
    
    /// <summary>
    /// The indices among these nine classes are 0, 1, 2, 4, 5, 6, 8, 9 and 10; this one uses 4 and
    /// widget "Level51-Collectible".
    /// </summary>
    private class HyderabadChessPieces : AfterBuildingCollectible
    {
        const int AppearsAfterKeyBuildingId = 4;
        protected override string GetCharacterRootWidgetName() => "Level51-Collectible";
        public override string GetDialogMarkerName() => "HyderabadCollectible5";

        public override string GetIconTexturePath() => "Game/Levels/Hyderabad/Data/StoryAni/SO5";
        protected override string GetInitialString() => "[17512]Hyderabad: Chess Player asks for Chess pieces at level 51";
        protected override string GetGoalString() => "[17513]Hyderabad: Collect all Chess pieces";
        
        public HyderabadChessPieces(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
    }
    
    /// <summary>
    /// Index 5, paired with widget "Level61-Collectible" and marker "HyderabadCollectible6".
    /// </summary>
    private class HyderabadCaps : AfterBuildingCollectible
    {
        const int AppearsAfterKeyBuildingId = 5;
        protected override string GetCharacterRootWidgetName() => "Level61-Collectible";
        public override string GetDialogMarkerName() => "HyderabadCollectible6";

        public override string GetIconTexturePath() => "Game/Levels/Hyderabad/Data/StoryAni/SO6";
        protected override string GetInitialString() => "[17514]Hyderabad: Gardener asks for Caps at level 61";
        protected override string GetGoalString() => "[17515]Hyderabad: Collect all Caps";
        
        public HyderabadCaps(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
    }
    
    /// <summary>
    /// Index 6, paired with widget "Level71-Collectible" and icon SO7.
    /// </summary>
    private class HyderabadMegaphones : AfterBuildingCollectible
    {
        const int AppearsAfterKeyBuildingId = 6;
        protected override string GetCharacterRootWidgetName() => "Level71-Collectible";
        public override string GetDialogMarkerName() => "HyderabadCollectible7";

        public override string GetIconTexturePath() => "Game/Levels/Hyderabad/Data/StoryAni/SO7";
        protected override string GetInitialString() => "[17516]Hyderabad: Film Director asks for Megaphones at level 71";
        protected override string GetGoalString() => "[17517]Hyderabad: Collect all Megaphones";
        
        public HyderabadMegaphones(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
    }
    
    /// <summary>
    /// Index 8, paired with widget "Level91-Collectible" and marker "HyderabadCollectible8".
    /// </summary>
    private class HyderabadFilmReel : AfterBuildingCollectible
    {
        const int AppearsAfterKeyBuildingId = 8;
        protected override string GetCharacterRootWidgetName() => "Level91-Collectible";
        public override string GetDialogMarkerName() => "HyderabadCollectible8";

        public override string GetIconTexturePath() => "Game/Levels/Hyderabad/Data/StoryAni/SO8";
        protected override string GetInitialString() => "[17518]Hyderabad: Film Director asks for Film reel at level 91";
        protected override string GetGoalString() => "[17519]Hyderabad: Collect all Film reel";
        
        public HyderabadFilmReel(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
    }
    
    /// <summary>
    /// Index 9, paired with widget "Level101-Collectible" and icon SO9.
    /// </summary>
    private class HyderabadPearls : AfterBuildingCollectible
    {
        const int AppearsAfterKeyBuildingId = 9;
        protected override string GetCharacterRootWidgetName() => "Level101-Collectible";
        public override string GetDialogMarkerName() => "HyderabadCollectible9";

        public override string GetIconTexturePath() => "Game/Levels/Hyderabad/Data/StoryAni/SO9";
        protected override string GetInitialString() => "[17520]Hyderabad: Potter asks for Pearls at level 101";
        protected override string GetGoalString() => "[17521]Hyderabad: Collect all Pearls";
        
        public HyderabadPearls(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
    }
    
    /// <summary>
    /// Index 10 is the highest passed by any collectible here, paired with widget
    /// "Level111-Collectible", marker "HyderabadCollectible10" and icon SO10.
    /// </summary>
    private class HyderabadGavels : AfterBuildingCollectible
    {
        const int AppearsAfterKeyBuildingId = 10;
        protected override string GetCharacterRootWidgetName() => "Level111-Collectible";
        public override string GetDialogMarkerName() => "HyderabadCollectible10";

        public override string GetIconTexturePath() => "Game/Levels/Hyderabad/Data/StoryAni/SO10";
        protected override string GetInitialString() => "[17522]Hyderabad: Lawyer asks for Gavels at level 111";
        protected override string GetGoalString() => "[17523]Hyderabad: Collect all Gavels";
        
        public HyderabadGavels(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
    }
}
