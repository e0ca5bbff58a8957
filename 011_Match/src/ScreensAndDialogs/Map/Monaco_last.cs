/*
 * Defines two city maps, Minsk and Monaco, as Map subclasses; each sets where the arrival spline
 * starts and which story collectibles the map creates. Minsk also carries public static
 * key-building and story tables, and Monaco nests a public Events class. Each CreateCollectibles
 * builds ten private collectible classes in a fixed order and keeps none of them, so any effect
 * comes from the base constructors that receive the map. The first collectible of each city may
 * queue a coroutine that waits for the map to be idle, introduces its character and records that
 * in a static flag. Warning 1591 (missing XML documentation) is switched off until the matching
 * restore before the Minsk private classes.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using Lime;
using Match.ScreensAndDialogs.Map;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{

    /// <summary>
    /// City map for Minsk. It overrides the upgrade list, the arrival spline and the collectible
    /// set of Map. Its two public static tables are built once, when the class is first used, and
    /// are shared by every Minsk instance and any other reader.
    /// </summary>
    public class Minsk : Map
    {

        /// <summary>
        /// Four name and number pairs in a fixed order, with the numbers rising 2, 5, 7, 9. The
        /// expression body builds a new array and new tuples on every read, so a caller that
        /// changes the returned array changes only its own copy. Monaco does not override this
        /// property, so it keeps whatever Map returns.
        /// </summary>
        protected override Tuple<string, int>[] KBUpgrades =>
            new[]
            {
                new Tuple<string, int>("Upgrade_1", 2),
                new Tuple<string, int>("Upgrade_2", 5),
                new Tuple<string, int>("Upgrade_3", 7),
                new Tuple<string, int>("Upgrade_4", 9),
            };

        /// <summary>
        /// Receives the two end points of the arrival spline and edits them in place. Nothing is
        /// returned, so the caller sees the result only through these changes.
        /// </summary>
        protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
        {
            // Only the start point is moved, here to (-1, 7). Both its tangent values are then
            // reset to zero, so any angle or weight it came in with is dropped.
            startPoint.Position = new Vector2(-1f, 7f);
            startPoint.TangentAngle = 0;
            startPoint.TangentWeight = 0;

            // The end point keeps its incoming position and tangent weight; only its angle is
            // forced to zero.
            endPoint.TangentAngle = 0;
        }

        /// <summary>
        /// Creates the ten Minsk story collectibles. Each object is constructed and discarded
        /// without being stored, so any registration with this map must happen inside the base
        /// constructors. Construction follows the order written here, starting with the one
        /// collectible that is not tied to a key building.
        /// </summary>
        protected override void CreateCollectibles()
        {
            // The only ExtendedCollectible in this list. It may queue its introduction task during
            // construction, before any of the later collectibles exist.
            new MinskWristGuards(this);
            new MinskCameras(this);
            new MinskCaps(this);
            new MinskBackpacks(this);
            new MinskElbowPads(this);
            new MinskHelmets(this);
            new MinskCans(this);
            new MinskKittens(this);
            new MinskFirCones(this);
            new MinskHeadphones(this);
        }

        /// <summary>
        /// Twelve key-building entries in a fixed order. Each holds a name, a description, a helper
        /// message saying new levels stay locked until that building is built, and an image path
        /// whose KB_01 to KB_12 suffix follows the array position. readonly only stops the field
        /// from being reassigned; the array slots and the config objects can still be changed by
        /// code that reads them.
        /// </summary>
        public static readonly KeyBuildingConfig[] KbConfigs = {
            new KeyBuildingConfig
            {
                // Each text value is a bracketed number followed by readable wording, and both
                // parts form one string. Nothing in this class splits them apart, so the value is
                // handed on exactly as written.
                Name = "[15647]Minsk: Independence Square",
                Description = "[15648]Minsk: Independence Square Description",
                HelperMessage = "[15649]Minsk: You can't unlock new levels until you've built the Independence Square",
                Image = "Game/Levels/Minsk/Data/KeyBuildings/KB_01"
            },
            new KeyBuildingConfig
            {
                Name = "[15650]Minsk: Church of Saints Simon and Helena",
                Description = "[15651]Minsk: Church of Saints Simon and Helena Description",
                HelperMessage = "[15652]Minsk: You can't unlock new levels until you've built the Church of Saints Simon and Helena",
                Image = "Game/Levels/Minsk/Data/KeyBuildings/KB_02"
            },
            new KeyBuildingConfig
            {
                Name = "[15653]Minsk: Minsk-Arena Complex",
                Description = "[15654]Minsk: Minsk-Arena Complex Description",
                HelperMessage = "[15655]Minsk: You can't unlock new levels until you've built the Minsk-Arena Complex",
                Image = "Game/Levels/Minsk/Data/KeyBuildings/KB_03"
            },
            new KeyBuildingConfig
            {
                Name = "[15656]Minsk: National Opera and Ballet Theatre of Belarus",
                Description = "[15657]Minsk: National Opera and Ballet Theatre of Belarus Description",
                HelperMessage = "[15658]Minsk: You can't unlock new levels until you've built the National Opera and Ballet Theatre of Belarus",
                Image = "Game/Levels/Minsk/Data/KeyBuildings/KB_04"
            },
            new KeyBuildingConfig
            {
                Name = "[15659]Minsk: Minsk City Hall",
                Description = "[15660]Minsk: Minsk City Hall Description",
                HelperMessage = "[15661]Minsk: You can't unlock new levels until you've built the Minsk City Hall",
                Image = "Game/Levels/Minsk/Data/KeyBuildings/KB_05"
            },
            new KeyBuildingConfig
            {
                Name = "[15662]Minsk: The National Art Museum of the Republic of Belarus",
                Description = "[15663]Minsk: The National Art Museum of the Republic of Belarus Description",
                HelperMessage = "[15664]Minsk: You can't unlock new levels until you've built the The National Art Museum of the Republic of Belarus",
                Image = "Game/Levels/Minsk/Data/KeyBuildings/KB_06"
            },
            new KeyBuildingConfig
            {
                Name = "[15665]Minsk: Circus",
                Description = "[15666]Minsk: Circus Description",
                HelperMessage = "[15667]Minsk: You can't unlock new levels until you've built the Circus",
                Image = "Game/Levels/Minsk/Data/KeyBuildings/KB_07"
            },
            new KeyBuildingConfig
            {
                Name = "[15668]Minsk: Loshitskiy Park",
                Description = "[15669]Minsk: Loshitskiy Park Description",
                HelperMessage = "[15670]Minsk: You can't unlock new levels until you've built the Loshitskiy Park",
                Image = "Game/Levels/Minsk/Data/KeyBuildings/KB_08"
            },
            new KeyBuildingConfig
            {
                Name = "[15671]Minsk: Minsk Gates",
                Description = "[15672]Minsk: Minsk Gates Description",
                HelperMessage = "[15673]Minsk: You can't unlock new levels until you've built the Minsk Gates",
                Image = "Game/Levels/Minsk/Data/KeyBuildings/KB_09"
            },
            new KeyBuildingConfig
            {
                Name = "[15674]Minsk: Dolphinarium Nemo",
                Description = "[15675]Minsk: Dolphinarium Nemo Description",
                HelperMessage = "[15676]Minsk: You can't unlock new levels until you've built the Dolphinarium Nemo",
                Image = "Game/Levels/Minsk/Data/KeyBuildings/KB_10"
            },
            new KeyBuildingConfig
            {
                Name = "[15677]Minsk: National Library of Belarus",
                Description = "[15678]Minsk: National Library of Belarus Description",
                HelperMessage = "[15679]Minsk: You can't unlock new levels until you've built the National Library of Belarus",
                Image = "Game/Levels/Minsk/Data/KeyBuildings/KB_11"
            },
            new KeyBuildingConfig
            {
                Name = "[15680]Minsk: Aerospace Museum",
                Description = "[15681]Minsk: Aerospace Museum Description",
                HelperMessage = "[15682]Minsk: You can't unlock new levels until you've built the Aerospace Museum",
                Image = "Game/Levels/Minsk/Data/KeyBuildings/KB_12"
            },
        };

        /// <summary>
        /// Twelve story entries, SO1 to SO12 in order. Character keys repeat: MinskGrandmother and
        /// MinskBelarusianGirl appear four times each, and MinskForestRanger and MinskGuy twice
        /// each. CardImage values are strings of digits that rise with position, from "5" to "117".
        /// </summary>
        public static readonly SoConfig[] SoConfigs = {
            new SoConfig
            {
                // Title, Description and CardName use the same bracketed-number prefix as the
                // key-building texts, while Character is a plain key with no prefix.
                Title = "[15683]Minsk SO1 Title",
                Description = "[15684]Minsk SO1 Desc",
                Character = "MinskForestRanger",
                CardName = "[15685]Minsk SO1 Card",
                CardImage = "5"
            },
            new SoConfig
            {
                Title = "[15686]Minsk SO2 Title",
                Description = "[15687]Minsk SO2 Desc",
                Character = "MinskGrandmother",
                CardName = "[15688]Minsk SO2 Card",
                CardImage = "18"
            },
            new SoConfig
            {
                Title = "[15689]Minsk SO3 Title",
                Description = "[15690]Minsk SO3 Desc",
                Character = "MinskBelarusianGirl",
                CardName = "[15691]Minsk SO3 Card",
                CardImage = "26"
            },
            new SoConfig
            {
                Title = "[15692]Minsk SO4 Title",
                Description = "[15693]Minsk SO4 Desc",
                Character = "MinskGrandmother",
                CardName = "[15694]Minsk SO4 Card",
                CardImage = "36"
            },
            new SoConfig
            {
                Title = "[15695]Minsk SO5 Title",
                Description = "[15696]Minsk SO5 Desc",
                Character = "MinskForestRanger",
                CardName = "[15697]Minsk SO5 Card",
                CardImage = "46"
            },
            new SoConfig
            {
                Title = "[15698]Minsk SO6 Title",
                Description = "[15699]Minsk SO6 Desc",
                Character = "MinskBelarusianGirl",
                CardName = "[15700]Minsk SO6 Card",
                CardImage = "58"
            },
            new SoConfig
            {
                Title = "[15701]Minsk SO7 Title",
                Description = "[15702]Minsk SO7 Desc",
                Character = "MinskGrandmother",
                CardName = "[15703]Minsk SO7 Card",
                CardImage = "64"
            },
            new SoConfig
            {
                Title = "[15704]Minsk SO8 Title",
                Description = "[15705]Minsk SO8 Desc",
                Character = "MinskBelarusianGirl",
                CardName = "[15706]Minsk SO8 Card",
                CardImage = "75"
            },
            new SoConfig
            {
                Title = "[15707]Minsk SO9 Title",
                Description = "[15708]Minsk SO9 Desc",
                Character = "MinskGuy",
                CardName = "[15709]Minsk SO9 Card",
                CardImage = "85"
            },
            new SoConfig
            {
                Title = "[15710]Minsk SO10 Title",
                Description = "[15711]Minsk SO10 Desc",
                Character = "MinskBelarusianGirl",
                CardName = "[15712]Minsk SO10 Card",
                CardImage = "96"
            },
            new SoConfig
            {
                Title = "[15713]Minsk SO11 Title",
                Description = "[15714]Minsk SO11 Desc",
                Character = "MinskGrandmother",
                CardName = "[15715]Minsk SO11 Card",
                CardImage = "105"
            },
            new SoConfig
            {
                Title = "[15716]Minsk SO12 Title",
                Description = "[15717]Minsk SO12 Desc",
                Character = "MinskGuy",
                CardName = "[15718]Minsk SO12 Card",
                CardImage = "117"
            }
        };

#pragma warning restore 1591

        /// <summary>
        /// First Minsk collectible, and the only one not gated on a key building. It passes its
        /// base a flag that is true once the city has any recorded level or the character has
        /// already been introduced. When the base leaves it in DelayedActivate, it schedules its
        /// own introduction.
        /// </summary>
        private class MinskWristGuards : ExtendedCollectible
        {
            /// <summary>
            /// Static, so one value is shared by every MinskWristGuards instance for the life of
            /// the process and survives the map being closed and rebuilt. It is a separate field
            /// from the MonacoBinoculars flag of the same name. Nothing here saves or reloads it,
            /// so it starts false in each new process.
            /// </summary>
            static bool characterIntroduced;
            protected override string GetCharacterRootWidgetName() => "Level1-Collectible";
            public override string GetDialogMarkerName() => "MinskCollectible1";

            public override string GetIconTexturePath() => "Game/Levels/Minsk/Data/StoryAni/SO1";

            protected override string GetInitialString() => "[15627]Minsk: Guy asks for Wrist guards at level 1";

            protected override string GetGoalString() => "[15628]Minsk: Collect all Wrist guards";

            /// <summary>
            /// The second base argument is worked out before the body runs. A city with no levels
            /// and no earlier introduction gives 0 &gt; 0 || false, which is false. One recorded
            /// level, or an introduction earlier in this process, makes it true. The status tested
            /// next comes from the base.
            /// </summary>
            public MinskWristGuards(Map owner) : base(
                owner,
                owner.cityData.Levels.Count > 0 || characterIntroduced
            ) {
                // The introduction is queued only in the DelayedActivate state; for any other
                // status the constructor does nothing more. The task goes onto the map root's task
                // list, so that list drives it instead of the constructor running it here.
                if (status == Status.DelayedActivate) {
                    m.Root.Tasks.Add(IntroduceTask);
                }
            }

            /// <summary>
            /// Waits until the map is idle, then introduces the character once. The do-while yields
            /// 1.0f before its first check, so the introduction never happens in the step where the
            /// task was added. It keeps yielding while another dialog is above the map or the
            /// camera still has a target widget.
            /// </summary>
            IEnumerator<object> IntroduceTask() {
                do {
                    yield return 1.0f;
                } while (!m.IsTopDialog() || (m.Camera.CameraTargetWidget != null));
                // If the map started closing while the task waited, the task ends without setting
                // the flag or introducing anyone. A later construction then still sees false and
                // can queue the task again.
                if (!m.closing) {
                    // The flag is set before IntroduceCharacter runs. Any MinskWristGuards built
                    // later in this process therefore passes true to its base, even while the city
                    // still has no levels.
                    characterIntroduced = true;
                    IntroduceCharacter();
                }
            }
        }
        
        /// <summary>
        /// Gated on a key building: the constant goes to the AfterBuildingCollectible base. The
        /// class itself supplies only widget, marker, icon and text strings; all other behaviour
        /// comes from the base.
        /// </summary>
        private class MinskCameras : AfterBuildingCollectible
        {
            /// <summary>
            /// In construction order, the nine gated Minsk collectibles pass ids 0, 1, 2, 4, 5, 6,
            /// 8, 9 and 10. The level number in their widget names goes 11, 21, 31, 51, 61, 71, 91,
            /// 101, 111, and the Monaco classes use the same ids.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 0;
            protected override string GetCharacterRootWidgetName() => "Level11-Collectible";
            public override string GetDialogMarkerName() => "MinskCollectible2";

            public override string GetIconTexturePath() => "Game/Levels/Minsk/Data/StoryAni/SO2";
            
            protected override string GetInitialString() => "[15629]Minsk: Videobloger asks for Cameras at level 11";

            protected override string GetGoalString() => "[15630]Minsk: Collect all Cameras";
            
            public MinskCameras(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
            }
        }
        
        /// <summary>
        /// Same shape as MinskCameras but with id 1. Every remaining Minsk collectible differs from
        /// it only in the constant and the strings.
        /// </summary>
        private class MinskCaps : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 1;
            protected override string GetCharacterRootWidgetName() => "Level21-Collectible";
            public override string GetDialogMarkerName() => "MinskCollectible3";

            public override string GetIconTexturePath() => "Game/Levels/Minsk/Data/StoryAni/SO3";
            
            protected override string GetInitialString() => "[15631]Minsk: Forest Ranger asks for Caps at level 21";

            protected override string GetGoalString() => "[15632]Minsk: Collect all Caps";
            
            public MinskCaps(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
            }
        }
        
        private class MinskBackpacks : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 2;
            protected override string GetCharacterRootWidgetName() => "Level31-Collectible";
            public override string GetDialogMarkerName() => "MinskCollectible4";

            public override string GetIconTexturePath() => "Game/Levels/Minsk/Data/StoryAni/SO4";
            
            protected override string GetInitialString() => "[15633]Minsk: Videobloger asks for Backpacks at level 31";

            protected override string GetGoalString() => "[15634]Minsk: Collect all Backpacks";
            
            public MinskBackpacks(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
            }
        }
        
        private class MinskElbowPads : AfterBuildingCollectible
        {
            /// <summary>
            /// Id 4 follows 2, and at the same step the widget name moves from Level31 to Level51.
            /// No Minsk collectible passes 3.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 4;
            protected override string GetCharacterRootWidgetName() => "Level51-Collectible";
            public override string GetDialogMarkerName() => "MinskCollectible5";

            public override string GetIconTexturePath() => "Game/Levels/Minsk/Data/StoryAni/SO5";
            
            protected override string GetInitialString() => "[15635]Minsk: Guy asks for Elbow Pads at level 51";

            protected override string GetGoalString() => "[15636]Minsk: Collect all Elbow Pads";
            
            public MinskElbowPads(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
            }
        }
        
        private class MinskHelmets : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 5;
            protected override string GetCharacterRootWidgetName() => "Level61-Collectible";
            public override string GetDialogMarkerName() => "MinskCollectible6";

            public override string GetIconTexturePath() => "Game/Levels/Minsk/Data/StoryAni/SO6";
            
            protected override string GetInitialString() => "[15637]Minsk: Guy asks for Helmets at level 61";

            protected override string GetGoalString() => "[15638]Minsk: Collect all Helmets";
            
            public MinskHelmets(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
            }
        }
        
        private class MinskCans : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 6;
            protected override string GetCharacterRootWidgetName() => "Level71-Collectible";
            public override string GetDialogMarkerName() => "MinskCollectible7";

            public override string GetIconTexturePath() => "Game/Levels/Minsk/Data/StoryAni/SO7";
            
            protected override string GetInitialString() => "[15639]Minsk: Grandmother asks for Cans at level 71";

            protected override string GetGoalString() => "[15640]Minsk: Collect all Cans";
            
            public MinskCans(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
            }
        }
        
        private class MinskKittens : AfterBuildingCollectible
        {
            /// <summary>
            /// Id 8 follows 6, and at the same step the widget name moves from Level71 to Level91.
            /// No Minsk collectible passes 7.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 8;
            protected override string GetCharacterRootWidgetName() => "Level91-Collectible";
            public override string GetDialogMarkerName() => "MinskCollectible8";

            public override string GetIconTexturePath() => "Game/Levels/Minsk/Data/StoryAni/SO8";
            
            protected override string GetInitialString() => "[15641]Minsk: Grandmother asks for Kittens at level 91";

            protected override string GetGoalString() => "[15642]Minsk: Collect all Kittens";
            
            public MinskKittens(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
            }
        }
        
        private class MinskFirCones : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 9;
            protected override string GetCharacterRootWidgetName() => "Level101-Collectible";
            public override string GetDialogMarkerName() => "MinskCollectible9";

            public override string GetIconTexturePath() => "Game/Levels/Minsk/Data/StoryAni/SO9";
            
            protected override string GetInitialString() => "[15643]Minsk: Forest Ranger asks for Fir-cones at level 101";

            protected override string GetGoalString() => "[15644]Minsk: Collect all Fir-cones";
            
            public MinskFirCones(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
            }
        }
        
        /// <summary>
        /// Last one constructed, and it has the highest id, 10.
        /// </summary>
        private class MinskHeadphones : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 10;
            protected override string GetCharacterRootWidgetName() => "Level111-Collectible";
            public override string GetDialogMarkerName() => "MinskCollectible10";

            public override string GetIconTexturePath() => "Game/Levels/Minsk/Data/StoryAni/SO10";
            
            protected override string GetInitialString() => "[15645]Minsk: Videobloger asks for Headphones at level 111";

            protected override string GetGoalString() => "[15646]Minsk: Collect all Headphones";
            
            public MinskHeadphones(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
            }
        }
    }
    
    /// <summary>
    /// City map for Monaco. It overrides only the arrival spline and the collectible set, so
    /// upgrades and all other Map behaviour keep their base values. It defines no key-building or
    /// story tables of its own.
    /// </summary>
    public class Monaco : Map
    {
        
        protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
        {
            // The start point is placed at (-4.7, 2.9) with both tangent values zeroed. As in
            // Minsk, the end point keeps its position and weight, and only its angle is reset.
            startPoint.Position = new Vector2(-4.7f, 2.9f);
            startPoint.TangentAngle = 0;
            startPoint.TangentWeight = 0;

            endPoint.TangentAngle = 0;
        }

        /// <summary>
        /// Follows the same pattern as Minsk: each object is constructed and discarded. The ungated
        /// ExtendedCollectible comes first, then the nine key-building collectibles in rising id
        /// order.
        /// </summary>
        protected override void CreateCollectibles()
        {
            new MonacoBinoculars(this);
            new MonacoRings(this);
            new MonacoGasCans(this);
            new MonacoMyrtleBushes(this);
            new MonacoSeaCompasses(this);
            new MonacoDiadem(this);
            new MonacoCarTires(this);
            new MonacoKnives(this);
            new MonacoJunipers(this);
            new MonacoNecklace(this);
        }
        
        /// <summary>
        /// Monaco counterpart of MinskWristGuards, with the same activation logic. It does not
        /// override the dialog marker or the icon path, so both come from ExtendedCollectible.
        /// </summary>
        private class MonacoBinoculars : ExtendedCollectible
        {
            /// <summary>
            /// A separate static field from the Minsk one. Introducing the Minsk character does not
            /// mark this one as introduced, and the reverse holds too.
            /// </summary>
            static bool characterIntroduced;
            protected override string GetCharacterRootWidgetName() => "Level01-YachtManBinoculars";
            protected override string GetInitialString() => "[6904]Monaco: Yacht Man asks for Binoculars at level 1";
            protected override string GetGoalString() => "[6905]Monaco: collect all Binoculars";
            
            /// <summary>
            /// Same rule as Minsk: true when the Monaco city already has a recorded level, or when
            /// this character was introduced earlier in the process.
            /// </summary>
            public MonacoBinoculars(Map owner) : base(
                owner,
                owner.cityData.Levels.Count > 0 || characterIntroduced
            ) {
                // Queues the waiting introduction only when the base reports DelayedActivate.
                if (status == Status.DelayedActivate) {
                    m.Root.Tasks.Add(IntroduceTask);
                }
            }

            /// <summary>
            /// Yields 1.0f per pass until this map is the top dialog and the camera has no target
            /// widget. Then, unless the map is closing, it records the introduction and calls
            /// IntroduceCharacter.
            /// </summary>
            IEnumerator<object> IntroduceTask() {
                do {
                    yield return 1.0f;
                } while (!m.IsTopDialog() || (m.Camera.CameraTargetWidget != null));
                // A closing map skips both steps, leaving the flag false for the next
                // construction.
                if (!m.closing) {
                    characterIntroduced = true;
                    IntroduceCharacter();
                }
            }
        }


        /// <summary>
        /// Gated Monaco collectibles override only the widget name and the two strings. Their
        /// marker name and icon path fall back to AfterBuildingCollectible.
        /// </summary>
        private class MonacoRings : AfterBuildingCollectible
        {
            /// <summary>
            /// Same id as MinskCameras, and its widget name likewise starts at Level11.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 0;
            protected override string GetCharacterRootWidgetName() => "Level11-BeachGirlRings";
            protected override string GetInitialString() => "[6906]Monaco: Beach Girl asks for Rings at level 11";
            protected override string GetGoalString() => "[6907]Monaco: collect all Rings";
            
            public MonacoRings(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
            }
        }

        private class MonacoGasCans : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 1;
            protected override string GetCharacterRootWidgetName() => "Level21-RacerGasCans";
            protected override string GetInitialString() => "[6908]Monaco: Racer asks for Gas Cans at level 21";
            protected override string GetGoalString() => "[6909]Monaco: collect all Gas Cans";
            
            public MonacoGasCans(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
            }
        }
        
        private class MonacoMyrtleBushes : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 2;
            protected override string GetCharacterRootWidgetName() => "Level31-GardenerMyrtleBushes";
            protected override string GetInitialString() => "[6910]Monaco: Gardener asks for Myrtle Bushes at level 31";
            protected override string GetGoalString() => "[6911]Monaco: collect all Myrtle Bushes";
            
            public MonacoMyrtleBushes(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
            }
        }
        
        private class MonacoSeaCompasses : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 4;
            protected override string GetCharacterRootWidgetName() => "Level51-YachtManSeaCompasses";
            protected override string GetInitialString() => "[6912]Monaco: YachtMan asks for Sea Compasses at level 51";
            protected override string GetGoalString() => "[6913]Monaco: collect all Sea Compasses";
            
            public MonacoSeaCompasses(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
            }
        }

        private class MonacoDiadem : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 5;
            protected override string GetCharacterRootWidgetName() => "Level61-BeachGirlDiadem";
            protected override string GetInitialString() => "[6914]Monaco: Beach Girl asks for Diadem at level 61";
            protected override string GetGoalString() => "[6915]Monaco: collect all Diadem";
            
            public MonacoDiadem(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
            }
        }

        private class MonacoCarTires : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 6;
            protected override string GetCharacterRootWidgetName() => "Level71-RacerCarTires";
            protected override string GetInitialString() => "[6916]Monaco: Racer asks for Car Tires at level 71";
            protected override string GetGoalString() => "[6917]Monaco: collect all Car Tires";
            
            public MonacoCarTires(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
            }
        }

        private class MonacoKnives : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 8;
            protected override string GetCharacterRootWidgetName() => "Level91-YachtManKnives";
            protected override string GetInitialString() => "[6918]Monaco: YachtMan asks for Knives at level 91";
            protected override string GetGoalString() => "[6919]Monaco: collect all Knives";
            
            public MonacoKnives(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
            }
        }

        private class MonacoJunipers : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 9;
            protected override string GetCharacterRootWidgetName() => "Level101-GardenerJunipers";
            protected override string GetInitialString() => "[6920]Monaco: Gardener asks for Junipers at level 101";
            protected override string GetGoalString() => "[6921]Monaco: collect all Junipers";
            
            public MonacoJunipers(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
            }
        }

        private class MonacoNecklace : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 10;
            protected override string GetCharacterRootWidgetName() => "Level111-BeachGirlNecklace";
            protected override string GetInitialString() => "[6922]Monaco: Beach Girl asks for Necklace at level 111";
            protected override string GetGoalString() => "[6923]Monaco: collect all Necklace";
            
            public MonacoNecklace(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
            }
        }

        /// <summary>
        /// Event definitions for Monaco, nested inside the map class. CreateGenericEvents is an
        /// override, so the CityEvents base decides when it runs.
        /// </summary>
        public class Events : CityEvents
        {
            /// <summary>
            /// Registers two offers and two spots. In each call the first integer equals the number
            /// in the widget name that follows it, for example 15 with "Level15-Offer". The
            /// trailing strings are passed on unchanged.
            /// </summary>
            protected override void CreateGenericEvents()
            {
                // AddOffer takes the integer, a widget name and two more strings. The offers are
                // listed in rising order, 15 then 92.
                AddOffer(15, "Level15-Offer", "100000D", "110C");
                AddOffer(92, "Level92-Offer", "190000H,3GG", "330C");

                // AddSpot also takes a cut-scene path, which in both calls is the spot's widget
                // name followed by "/CutScene". The last string is passed on as written.
                AddSpot(43, "Level43-Spot", "Level43-Spot/CutScene", "160000B,2GG"); 
                AddSpot(84, "Level84-Spot", "Level84-Spot/CutScene", "180000B,4GG");
            }
        }
    }
}
