/*
 * Defines the Madrid city map: a fixed arrival spline, two static config tables (twelve SoConfig
 * entries and twelve key buildings) and ten collectibles that are created on request. The first
 * collectible, village hats, is shown by a polling task that waits until m.IsTopDialog() holds and
 * m.Camera has no target widget. A static flag records that this introduction has run. The other
 * nine collectibles each wait on a key building id and differ only in that id, their widget and
 * marker names, their icon paths and their text.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map;

public class Madrid : Map
{
    /// <summary>
    /// Same pattern as the other maps: the start point gets a fixed position and a flat tangent,
    /// and the end point keeps its position and only loses its tangent angle.
    /// </summary>
    protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
    {
        // The start sits at (-3, 3), up and to the left of the origin in this map's coordinates.
        startPoint.Position = new Vector2(-3.0f, 3.0f);
        startPoint.TangentAngle = 0;
        startPoint.TangentWeight = 0;
        endPoint.TangentAngle = 0;
    }

    /// <summary>
    /// Twelve entries in SO1 to SO12 order. Characters repeat across entries; for example, the
    /// theater actress appears at SO1, SO9 and SO12. CardImage values are numeric strings that rise
    /// from "2" to "112".
    /// </summary>
    public static readonly SoConfig[] SoConfigs =
        [
            new SoConfig
{
    // GoalText holds a single {0} composite-format placeholder, so formatting it needs at least
    // one argument. Without one, string.Format throws a FormatException.
    Title = "[18986]Madrid SO1 Title",
    Description = "[18987]Madrid SO1 Desc",
    Character = "MadridTheaterActress",
    CardName = "[18988]Madrid SO1 Card",
    CardImage = "2",
    GoalText = "[18989]Madrid: Drop {0} SO1",
},
new SoConfig
{
    Title = "[18990]Madrid SO2 Title",
    Description = "[18991]Madrid SO2 Desc",
    Character = "MadridAutoMechanic",
    CardName = "[18992]Madrid SO2 Card",
    CardImage = "15",
    GoalText = "[18993]Madrid: Drop {0} SO2",
},
new SoConfig
{
    Title = "[18994]Madrid SO3 Title",
    Description = "[18995]Madrid SO3 Desc",
    Character = "MadridFlamencoGuitarist",
    CardName = "[18996]Madrid SO3 Card",
    CardImage = "26",
    GoalText = "[18997]Madrid: Drop {0} SO3",
},
new SoConfig
{
    Title = "[18998]Madrid SO4 Title",
    Description = "[18999]Madrid SO4 Desc",
    Character = "MadridArtistSurrealist",
    CardName = "[19000]Madrid SO4 Card",
    CardImage = "35",
    GoalText = "[19001]Madrid: Drop {0} SO4",
},
new SoConfig
{
    Title = "[19002]Madrid SO5 Title",
    Description = "[19003]Madrid SO5 Desc",
    Character = "MadridFarmOwner",
    CardName = "[19004]Madrid SO5 Card",
    CardImage = "46",
    GoalText = "[19005]Madrid: Drop {0} SO5",
},
new SoConfig
{
    Title = "[19006]Madrid SO6 Title",
    Description = "[19007]Madrid SO6 Desc",
    Character = "MadridFlamencoGuitarist",
    CardName = "[19008]Madrid SO6 Card",
    CardImage = "56",
    GoalText = "[19009]Madrid: Drop {0} SO6",
},
new SoConfig
{
    Title = "[19010]Madrid SO7 Title",
    Description = "[19011]Madrid SO7 Desc",
    Character = "MadridArtistSurrealist",
    CardName = "[19012]Madrid SO7 Card",
    CardImage = "67",
    GoalText = "[19013]Madrid: Drop {0} SO7",
},
new SoConfig
{
    Title = "[19014]Madrid SO8 Title",
    Description = "[19015]Madrid SO8 Desc",
    Character = "MadridAutoMechanic",
    CardName = "[19016]Madrid SO8 Card",
    CardImage = "77",
    GoalText = "[19017]Madrid: Drop {0} SO8",
},
new SoConfig
{
    Title = "[19018]Madrid SO9 Title",
    Description = "[19019]Madrid SO9 Desc",
    Character = "MadridTheaterActress",
    CardName = "[19020]Madrid SO9 Card",
    CardImage = "85",
    GoalText = "[19021]Madrid: Drop {0} SO9",
},
new SoConfig
{
    Title = "[19022]Madrid SO10 Title",
    Description = "[19023]Madrid SO10 Desc",
    Character = "MadridFarmOwner",
    CardName = "[19024]Madrid SO10 Card",
    CardImage = "95",
    GoalText = "[19025]Madrid: Drop {0} SO10",
},
new SoConfig
{
    Title = "[19026]Madrid SO11 Title",
    Description = "[19027]Madrid SO11 Desc",
    Character = "MadridAutoMechanic",
    CardName = "[19028]Madrid SO11 Card",
    CardImage = "109",
    GoalText = "[19029]Madrid: Drop {0} SO11",
},
new SoConfig
{
    Title = "[19030]Madrid SO12 Title",
    Description = "[19031]Madrid SO12 Desc",
    Character = "MadridTheaterActress",
    CardName = "[19032]Madrid SO12 Card",
    CardImage = "112",
    GoalText = "[19033]Madrid: Drop {0} SO12",
}
        ];

    /// <summary>
    /// Twelve key-building entries, with images KB_01 to KB_12 in array order. Each HelperMessage
    /// names the same building as its Name.
    /// </summary>
    public static readonly KeyBuildingConfig[] KbConfigs =
    [
        new KeyBuildingConfig
        {
            // Name, Description and HelperMessage are bracket-prefixed strings kept as they stand.
            // Image is an extensionless path.
            Name = "[18950]Madrid: Gate of Europe",
            Description = "[18951]Madrid: Gate of Europe Description",
            HelperMessage = "[18952]Madrid: You can't unlock new levels until you've built the Gate of Europe",
            Image = "Game/Levels/Madrid/Data/KeyBuildings/KB_01"
        },
        new KeyBuildingConfig
        {
            Name = "[18953]Madrid: Community of Madrid Sports Centre",
            Description = "[18954]Madrid: Community of Madrid Sports Centre Description",
            HelperMessage = "[18955]Madrid: You can't unlock new levels until you've built the Community of Madrid Sports Centre",
            Image = "Game/Levels/Madrid/Data/KeyBuildings/KB_02"
        },
        new KeyBuildingConfig
        {
            Name = "[18956]Madrid: CaixaForum Madrid",
            Description = "[18957]Madrid: CaixaForum Madrid Description",
            HelperMessage = "[18958]Madrid: You can't unlock new levels until you've built the CaixaForum Madrid",
            Image = "Game/Levels/Madrid/Data/KeyBuildings/KB_03"
        },
        new KeyBuildingConfig
        {
            Name = "[18959]Madrid: Museo del Prado",
            Description = "[18960]Madrid: Museo del Prado Description",
            HelperMessage = "[18961]Madrid: You can't unlock new levels until you've built the Museo del Prado",
            Image = "Game/Levels/Madrid/Data/KeyBuildings/KB_04"
        },
        new KeyBuildingConfig
        {
            Name = "[18962]Madrid: Puerta de Alcala",
            Description = "[18963]Madrid: Puerta de Alcala Description",
            HelperMessage = "[18964]Madrid: You can't unlock new levels until you've built the Puerta de Alcala",
            Image = "Game/Levels/Madrid/Data/KeyBuildings/KB_05"
        },
        new KeyBuildingConfig
        {
            Name = "[18965]Madrid: Circulo de Bellas Artes",
            Description = "[18966]Madrid: Circulo de Bellas Artes Description",
            HelperMessage = "[18967]Madrid: You can't unlock new levels until you've built the Circulo de Bellas Artes",
            Image = "Game/Levels/Madrid/Data/KeyBuildings/KB_06"
        },
        new KeyBuildingConfig
        {
            Name = "[18968]Madrid: National Archaeological Museum",
            Description = "[18969]Madrid: National Archaeological Museum Description",
            HelperMessage = "[18970]Madrid: You can't unlock new levels until you've built the National Archaeological Museum",
            Image = "Game/Levels/Madrid/Data/KeyBuildings/KB_07"
        },
        new KeyBuildingConfig
        {
            Name = "[18971]Madrid: Museum of the history of Madrid",
            Description = "[18972]Madrid: Museum of the history of Madrid Description",
            HelperMessage = "[18973]Madrid: You can't unlock new levels until you've built the Museum of the history of Madrid",
            Image = "Game/Levels/Madrid/Data/KeyBuildings/KB_08"
        },
        new KeyBuildingConfig
        {
            Name = "[18974]Madrid: Teatro Real",
            Description = "[18975]Madrid: Teatro Real Description",
            HelperMessage = "[18976]Madrid: You can't unlock new levels until you've built the Teatro Real",
            Image = "Game/Levels/Madrid/Data/KeyBuildings/KB_09"
        },
        new KeyBuildingConfig
        {
            Name = "[18977]Madrid: Palacio de las Cortes",
            Description = "[18978]Madrid: Palacio de las Cortes Description",
            HelperMessage = "[18979]Madrid: You can't unlock new levels until you've built the Palacio de las Cortes",
            Image = "Game/Levels/Madrid/Data/KeyBuildings/KB_10"
        },
        new KeyBuildingConfig
        {
            Name = "[18980]Madrid: Royal Palace",
            Description = "[18981]Madrid: Royal Palace Description",
            HelperMessage = "[18982]Madrid: You can't unlock new levels until you've built the Royal Palace",
            Image = "Game/Levels/Madrid/Data/KeyBuildings/KB_11"
        },
        new KeyBuildingConfig
        {
            Name = "[18983]Madrid: Almudena Cathedral",
            Description = "[18984]Madrid: Almudena Cathedral Description",
            HelperMessage = "[18985]Madrid: You can't unlock new levels until you've built the Almudena Cathedral",
            Image = "Game/Levels/Madrid/Data/KeyBuildings/KB_12"
        },
    ];

    /// <summary>
    /// Ten collectibles, one per nested class. None of the results is stored here; each is handed
    /// this map as its owner through its constructor.
    /// </summary>
    protected override void CreateCollectibles()
    {
        // Created first, and it is the only one that does not wait on a key building id.
        new MadridVillageHats(this);
        new MadridHearts(this);
        new MadridHairPin(this);
        new MadridBandanas(this);
        new MadridBerets(this);
        new MadridFans(this);
        new MadridPlatesWithTomatoes(this);
        new MadridRoses(this);
        new MadridWheels(this);
        new MadridPaintTubes(this);
    }

    /// <summary>
    /// The first collectible, with ten items. Unlike the others, it appears through its own
    /// introduction task instead of a key-building trigger.
    /// </summary>
    class MadridVillageHats : ExtendedCollectible
    {
        /// <summary>
        /// Static, so the flag outlives any single map instance and is shared by every
        /// MadridVillageHats. Once it is set, later constructions pass true to the base even on a
        /// city with no levels.
        /// </summary>
        private static bool characterIntroduced;

        /// <summary>
        /// The second base argument is true if the city already has at least one level or the
        /// introduction has already run. For example, with zero levels on the first visit it is
        /// false, and after the introduction it is true. The null arguments and false leave those
        /// options at whatever the base does with them.
        /// </summary>
        public MadridVillageHats(Map owner) :
            base(
                owner,
                owner.cityData.Levels.Count > 0 || characterIntroduced,
                rootName: null,
                iconTexturePath: null,
                metadata: null,
                itemsCount: 10,
                initialTextWithIcon: false,
                shouldShow: null
            )
        {
            // The task is scheduled only while the status is still NotAppeared. Any other status
            // skips the introduction entirely.
            if (status == Status.NotAppeared)
            {
                m.Root.Tasks.Add(IntroduceTask);
            }
        }

        /// <summary>
        /// Polls until m reports that it is the top dialog and m.Camera has no target widget, then
        /// introduces the character unless m is closing.
        /// </summary>
        IEnumerator<object> IntroduceTask()
        {
            // A do-while, so the task always yields at least once before checking the condition.
            // This means the introduction never runs in the same step as the constructor.
            do
            {
                // Yields 1f on each pass and hands control back to the task list between checks.
                yield return 1f;
            } while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
            // The closing check runs after the wait ends. If m started closing while the task was
            // waiting, neither the flag nor the introduction happens.
            if (!m.closing)
            {
                // The flag is set before IntroduceCharacter, so it stays set even if that call
                // fails. Later instances then pass true to the base constructor.
                characterIntroduced = true;
                IntroduceCharacter();
            }
        }

        /// <summary>
        /// Level1 matches the level named in this collectible's initial string. Across the nested
        /// classes, the widget name follows 10 × id + 11 for the key building id; for example, id 4
        /// gives Level51.
        /// </summary>
        protected override string GetCharacterRootWidgetName() => "Level1-Collectible";
        /// <summary>
        /// The marker and icon numbering run 1 to 10 in creation order. They do not follow the key
        /// building ids, which skip 3 and 7.
        /// </summary>
        public override string GetDialogMarkerName() => "MadridCollectible1";
        public override string GetIconTexturePath() => "Game/Levels/Madrid/Data/StoryAni/SO1";

        /// <summary>
        /// Like the other text values, these are returned unchanged as bracket-prefixed strings.
        /// </summary>
        protected override string GetInitialString() => "[18930]Madrid: Owner of an olive farm asks for Village hats at level 1";
        protected override string GetGoalString() => "[18931]Madrid: Collect all Village hats";
    }

    /// <summary>
    /// Waits on key building id 0, the lowest id used here. Its widget name is Level11, following
    /// the 10 × id + 11 rule.
    /// </summary>
    class MadridHearts : AfterBuildingCollectible
    {
        /// <summary>
        /// The id is the only value passed to the base besides the owner. Changing it moves when
        /// the collectible appears, but not its widget name, so both should be kept in step.
        /// </summary>
        const int AppearsAfterKeyBuildingId = 0;

        public MadridHearts(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }

        protected override string GetCharacterRootWidgetName() => "Level11-Collectible";
        public override string GetDialogMarkerName() => "MadridCollectible2";
        public override string GetIconTexturePath() => "Game/Levels/Madrid/Data/StoryAni/SO2";

        protected override string GetInitialString() => "[18932]Madrid: Flamenco guitarist asks for Hearts at level 11";
        protected override string GetGoalString() => "[18933]Madrid: Collect all Hearts";
    }

    /// <summary>
    /// Id 1 gives Level21. Marker 3 and icon SO3 follow creation order, not the id.
    /// </summary>
    class MadridHairPin : AfterBuildingCollectible
    {
        const int AppearsAfterKeyBuildingId = 1;

        public MadridHairPin(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }

        protected override string GetCharacterRootWidgetName() => "Level21-Collectible";
        public override string GetDialogMarkerName() => "MadridCollectible3";
        public override string GetIconTexturePath() => "Game/Levels/Madrid/Data/StoryAni/SO3";

        protected override string GetInitialString() => "[18934]Madrid: Theater actress asks for Hair pin at level 21";
        protected override string GetGoalString() => "[18935]Madrid: Collect all Hair pin";
    }

    /// <summary>
    /// Id 2 gives Level31. The next class jumps to id 4, so no collectible here waits on id 3 and
    /// no Level41 widget is used.
    /// </summary>
    class MadridBandanas : AfterBuildingCollectible
    {
        const int AppearsAfterKeyBuildingId = 2;

        public MadridBandanas(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }

        protected override string GetCharacterRootWidgetName() => "Level31-Collectible";
        public override string GetDialogMarkerName() => "MadridCollectible4";
        public override string GetIconTexturePath() => "Game/Levels/Madrid/Data/StoryAni/SO4";

        protected override string GetInitialString() => "[18936]Madrid: Auto mechanic asks for Bandanas at level 31";
        protected override string GetGoalString() => "[18937]Madrid: Collect all Bandanas";
    }

    /// <summary>
    /// Id 4 gives Level51. From here on, the marker number is one more than the id, because id 3 is
    /// skipped.
    /// </summary>
    class MadridBerets : AfterBuildingCollectible
    {
        const int AppearsAfterKeyBuildingId = 4;

        public MadridBerets(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }

        protected override string GetCharacterRootWidgetName() => "Level51-Collectible";
        public override string GetDialogMarkerName() => "MadridCollectible5";
        public override string GetIconTexturePath() => "Game/Levels/Madrid/Data/StoryAni/SO5";

        protected override string GetInitialString() => "[18938]Madrid: Artist surrealist asks for Berets at level 51";
        protected override string GetGoalString() => "[18939]Madrid: Collect all Berets";
    }

    /// <summary>
    /// Id 5 gives Level61, with marker 6 and icon SO6.
    /// </summary>
    class MadridFans : AfterBuildingCollectible
    {
        const int AppearsAfterKeyBuildingId = 5;

        public MadridFans(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }

        protected override string GetCharacterRootWidgetName() => "Level61-Collectible";
        public override string GetDialogMarkerName() => "MadridCollectible6";
        public override string GetIconTexturePath() => "Game/Levels/Madrid/Data/StoryAni/SO6";

        protected override string GetInitialString() => "[18940]Madrid: Theater actress asks for Fans at level 61";
        protected override string GetGoalString() => "[18941]Madrid: Collect all Fans";
    }

    /// <summary>
    /// Id 6 gives Level71. The next class jumps to id 8, so no collectible waits on id 7 and no
    /// Level81 widget is used.
    /// </summary>
    class MadridPlatesWithTomatoes : AfterBuildingCollectible
    {
        const int AppearsAfterKeyBuildingId = 6;

        public MadridPlatesWithTomatoes(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }

        protected override string GetCharacterRootWidgetName() => "Level71-Collectible";
        public override string GetDialogMarkerName() => "MadridCollectible7";
        public override string GetIconTexturePath() => "Game/Levels/Madrid/Data/StoryAni/SO7";

        protected override string GetInitialString() => "[18942]Madrid: Owner of an olive farm asks for Plates with tomatoes at level 71";
        protected override string GetGoalString() => "[18943]Madrid: Collect all Plates with tomatoes";
    }

    /// <summary>
    /// Id 8 gives Level91. From here on, the marker number is two less than Level's tens-plus-one
    /// pattern would suggest, because of the two skipped ids.
    /// </summary>
    class MadridRoses : AfterBuildingCollectible
    {
        const int AppearsAfterKeyBuildingId = 8;

        public MadridRoses(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }

        protected override string GetCharacterRootWidgetName() => "Level91-Collectible";
        public override string GetDialogMarkerName() => "MadridCollectible8";
        public override string GetIconTexturePath() => "Game/Levels/Madrid/Data/StoryAni/SO8";

        protected override string GetInitialString() => "[18944]Madrid: Flamenco guitarist asks for Roses at level 91";
        protected override string GetGoalString() => "[18945]Madrid: Collect all Roses";
    }

    /// <summary>
    /// Id 9 gives Level101, with marker 9 and icon SO9.
    /// </summary>
    class MadridWheels : AfterBuildingCollectible
    {
        const int AppearsAfterKeyBuildingId = 9;

        public MadridWheels(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }

        protected override string GetCharacterRootWidgetName() => "Level101-Collectible";
        public override string GetDialogMarkerName() => "MadridCollectible9";
        public override string GetIconTexturePath() => "Game/Levels/Madrid/Data/StoryAni/SO9";

        protected override string GetInitialString() => "[18946]Madrid: Auto mechanic asks for Wheels at level 101";
        protected override string GetGoalString() => "[18947]Madrid: Collect all Wheels";
    }

    /// <summary>
    /// The last collectible: id 10 gives Level111, with marker 10 and icon SO10. Key building id
    /// 11, the twelfth entry in KbConfigs, has no collectible waiting on it.
    /// </summary>
    class MadridPaintTubes : AfterBuildingCollectible
    {
        const int AppearsAfterKeyBuildingId = 10;

        public MadridPaintTubes(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }

        protected override string GetCharacterRootWidgetName() => "Level111-Collectible";
        public override string GetDialogMarkerName() => "MadridCollectible10";
        public override string GetIconTexturePath() => "Game/Levels/Madrid/Data/StoryAni/SO10";

        protected override string GetInitialString() => "[18948]Madrid: Artist surrealist asks for Paint tubes at level 111";
        protected override string GetGoalString() => "[18949]Madrid: Collect all Paint tubes";
    }
}
