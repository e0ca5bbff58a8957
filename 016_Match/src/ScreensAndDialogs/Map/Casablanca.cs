/*
 * Sets up the Casablanca city map: the arrival spline start and ten collectibles.
 * CreateCollectibles builds each collectible with this map as owner. The level 1 item,
 * CasablancaFakePassports, queues a map task that waits until the map is on top with no camera,
 * then introduces its character and sets a static flag so later instances skip the wait. The nine
 * others are gated by key building ids 0, 1, 2, 4, 5, 6, 8, 9 and 10. They only supply the widget
 * name, dialog marker and two strings that AfterBuildingCollectible uses.
 */
using System.Collections.Generic;
using Lime;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
    public class Casablanca : Map
    {
        /// <summary>
        /// The start point is placed at (-0.8, -0.8) with zero tangent angle and weight. The end
        /// point keeps its own position and only its tangent angle is set to zero.
        /// </summary>
        protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
        {
            startPoint.Position = new Vector2(-0.8f, -0.8f);
            startPoint.TangentAngle = 0;
            startPoint.TangentWeight = 0;
            endPoint.TangentAngle = 0;
        }

        /// <summary>
        /// The collectibles are not stored here; each constructor gets this map as owner, and they
        /// are created in the listed order.
        /// </summary>
        protected override void CreateCollectibles()
        {
            new CasablancaFakePassports(this);
            new CasablancaLotharingianCross(this);
            new CasablancaPianoTunerKeys(this);
            new CasablancaMugsOfCoffee(this);
            new CasablancaBullets(this);
            new CasablancaZirconsForBrooch(this);
            new CasablancaDetailsToRepairTheMetronome(this);
            new CasablancaChocolatePlates(this);
            new CasablancaMusicSheet(this);
            new CasablancaGoodNews(this);
        }
        
        /// <summary>
        /// The level 1 collectible; it takes no key building id and manages its own first
        /// introduction.
        /// </summary>
        class CasablancaFakePassports : ExtendedCollectible
        {
            protected override string GetCharacterRootWidgetName() { return "Level1-Collectible"; }
            public override string GetDialogMarkerName() { return "CasablancaCollectible1"; }
            protected override string GetInitialString() { return "[10053]Casablanca: Rick Blaine asks for fake passports at level 1"; }
            protected override string GetGoalString() { return "[10054]Casablanca: Collect all fake passports"; }
            /// <summary>
            /// Static, so one value is shared by every instance and lasts across map reopenings in
            /// the same process.
            /// </summary>
            static bool characterIntroduced;
            /// <summary>
            /// The base flag is true if the city already has level entries or the intro already
            /// ran. A brand-new city on first open, with Levels.Count 0 and the flag unset, passes
            /// false.
            /// </summary>
            public CasablancaFakePassports(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
            {
                // Only a collectible whose status is NotCollected queues the intro task.
                if (status == Status.NotCollected)
                    m.tasks.Add(IntroduceTask());
            }
            IEnumerator<object> IntroduceTask()
            {
                // The do-while always waits at least one 1f step. It repeats while another dialog
                // sits above the map or m.camera is non-null, so the intro never starts over a
                // dialog or camera move.
                do {
                    yield return 1f;
                } while (!m.IsTopDialog() || m.camera != null);
                // A map that closed during the wait ends the task before the flag is set, leaving
                // the intro pending for the next instance.
                if (m.closing)
                    yield break;
                // Setting the flag before IntroduceCharacter means an instance built later in this
                // process passes true to its base constructor.
                characterIntroduced = true;
                IntroduceCharacter();
            }
        }

        /// <summary>
        /// Key building 0 gates the level 11 character. In this file the level number is 10 × (id +
        /// 1) + 1: id 2 gives Level31, id 9 gives Level101.
        /// </summary>
        class CasablancaLotharingianCross : AfterBuildingCollectible
        {
        	const int AppearsAfterKeyBuildingId = 0;
            protected override string GetCharacterRootWidgetName() { return "Level11-Collectible"; }
            public override string GetDialogMarkerName() { return "CasablancaCollectible2"; }
            protected override string GetInitialString() { return "[10055]Casablanca: Blonde asks for Lotharingian cross at level 11"; }
            protected override string GetGoalString() { return "[10056]Casablanca: Collect all Lotharingian cross"; }
            public CasablancaLotharingianCross(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }

        class CasablancaPianoTunerKeys : AfterBuildingCollectible
        {
        	const int AppearsAfterKeyBuildingId = 1;
            protected override string GetCharacterRootWidgetName() { return "Level21-Collectible"; }
            public override string GetDialogMarkerName() { return "CasablancaCollectible3"; }
            protected override string GetInitialString() { return "[10057]Casablanca: Pianist asks for piano-tuner keys at level 21"; }
            protected override string GetGoalString() { return "[10058]Casablanca: Collect all piano-tuner keys"; }
            public CasablancaPianoTunerKeys(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }

        class CasablancaMugsOfCoffee : AfterBuildingCollectible
        {
        	const int AppearsAfterKeyBuildingId = 2;
            protected override string GetCharacterRootWidgetName() { return "Level31-Collectible"; }
            public override string GetDialogMarkerName() { return "CasablancaCollectible4"; }
            protected override string GetInitialString() { return "[10059]Casablanca: Police captain asks for mugs of coffee at level 31"; }
            protected override string GetGoalString() { return "[10060]Casablanca: Collect all mugs of coffee"; }
            public CasablancaMugsOfCoffee(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }

        /// <summary>
        /// Key building 4 pairs with Level51; ids 3 and 7 are not used by any collectible in this
        /// file.
        /// </summary>
        class CasablancaBullets : AfterBuildingCollectible
        {
        	const int AppearsAfterKeyBuildingId = 4;
            protected override string GetCharacterRootWidgetName() { return "Level51-Collectible"; }
            public override string GetDialogMarkerName() { return "CasablancaCollectible5"; }
            protected override string GetInitialString() { return "[10061]Casablanca: Rick Blaine asks for bullets at level 51"; }
            protected override string GetGoalString() { return "[10062]Casablanca: Collect all bullets"; }
            public CasablancaBullets(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }

        class CasablancaZirconsForBrooch : AfterBuildingCollectible
        {
        	const int AppearsAfterKeyBuildingId = 5;
            protected override string GetCharacterRootWidgetName() { return "Level61-Collectible"; }
            public override string GetDialogMarkerName() { return "CasablancaCollectible6"; }
            protected override string GetInitialString() { return "[10063]Casablanca: Blonde asks for zircons for brooch at level 61"; }
            protected override string GetGoalString() { return "[10064]Casablanca: Collect all zircons for brooch"; }
            public CasablancaZirconsForBrooch(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }

        class CasablancaDetailsToRepairTheMetronome : AfterBuildingCollectible
        {
        	const int AppearsAfterKeyBuildingId = 6;
            protected override string GetCharacterRootWidgetName() { return "Level71-Collectible"; }
            public override string GetDialogMarkerName() { return "CasablancaCollectible7"; }
            protected override string GetInitialString() { return "[10065]Casablanca: Pianist asks for details to repair the metronome at level 71"; }
            protected override string GetGoalString() { return "[10066]Casablanca: Collect all details to repair the metronome"; }
            public CasablancaDetailsToRepairTheMetronome(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }

        class CasablancaChocolatePlates : AfterBuildingCollectible
        {
        	const int AppearsAfterKeyBuildingId = 8;
            protected override string GetCharacterRootWidgetName() { return "Level91-Collectible"; }
            public override string GetDialogMarkerName() { return "CasablancaCollectible8"; }
            protected override string GetInitialString() { return "[10067]Casablanca: Police captain asks for chocolate plates at level 91"; }
            protected override string GetGoalString() { return "[10068]Casablanca: Collect all chocolate plates"; }
            public CasablancaChocolatePlates(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }

        class CasablancaMusicSheet : AfterBuildingCollectible
        {
        	const int AppearsAfterKeyBuildingId = 9;
            protected override string GetCharacterRootWidgetName() { return "Level101-Collectible"; }
            public override string GetDialogMarkerName() { return "CasablancaCollectible9"; }
            protected override string GetInitialString() { return "[10069]Casablanca: Pianist asks for music sheet at level 101"; }
            protected override string GetGoalString() { return "[10070]Casablanca: Collect all music sheet"; }
            public CasablancaMusicSheet(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }

        class CasablancaGoodNews : AfterBuildingCollectible
        {
        	const int AppearsAfterKeyBuildingId = 10;
            protected override string GetCharacterRootWidgetName() { return "Level111-Collectible"; }
            public override string GetDialogMarkerName() { return "CasablancaCollectible10"; }
            protected override string GetInitialString() { return "[10071]Casablanca: Police captain asks for good news at level 111"; }
            protected override string GetGoalString() { return "[10072]Casablanca: Collect all good news"; }
            public CasablancaGoodNews(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }
    }
}
