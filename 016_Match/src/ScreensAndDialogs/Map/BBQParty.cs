/*
 * Configures one event city map: a wide horizontal scroll, a parallax layer driven by the scroll
 * position, and four collectible quests. CalcScrollMinMax caps the right scroll limit at a fixed X
 * tied to the first unbuilt key building. ParallaxUpdateTask is started after the base setup on
 * either the synchronous or the asynchronous setup path, and each frame it maps the view's X
 * position onto a marker range of the parallax animation. CreateCollectibles builds one
 * collectible that waits for an intro and three that open after key buildings 0, 1 and 2.
 */
using System.Collections.Generic;
using Lime;
using Vox;

namespace Match.ScreensAndDialogs.Map
{
    public class BBQParty : EventCityMap
    {
        public override float MapScaleMax
        {
            get
            {
                // Wide landscape screens halve the maximum zoom. A 16:9 display gives 1.78, which
                // is above 1.7, so it gets half the base value. A 4:3 display (1.33) or any
                // portrait orientation keeps the base value.
                if (!The.Application.IsPortraitOrientation && The.Application.GetLandscapeAspectRatio() > 1.7f) {
                    return base.MapScaleMax * 0.5f;
                }
                return base.MapScaleMax;
            }
        }

        protected override ScrollMode ScrollingMode => ScrollMode.HorizontalMixed;
        /// <summary>
        /// CalcScrollMinMax uses this twice: first to pull both scroll limits inward, then again
        /// when it computes the final right limit.
        /// </summary>
        protected override float MaxScrollOffset => 200f;
        protected override string ArrivalAnimationName => "MapParallax/ArrivalAni";

        protected override bool EnableMasks()
        {
            return false;
        }

        /// <summary>
        /// Takes the base scroll limits and narrows them. The right limit is then pulled back so
        /// scrolling stops before the earliest unbuilt key building.
        /// </summary>
        protected override void CalcScrollMinMax(Vector2 viewSize, out Vector2 min, out Vector2 max, bool addScrollArea = true)
        {
            base.CalcScrollMinMax(viewSize, out min, out max, addScrollArea);
            // Both ends move 200 inward before the building checks, so from here on max.X is the
            // base maximum minus 200.
            min.X += MaxScrollOffset;
            max.X -= MaxScrollOffset;
            float xx = max.X;
            // The checks run from index 2 down to 0, so the last match wins and the lowest-index
            // unbuilt building sets xx. For example, if building 0 is built and building 1 is not,
            // xx becomes 6774 whatever building 2 holds.
            var keyBuildings = cityData.KeyBuildings;
            if (keyBuildings.Count > 2 && !keyBuildings[2]) {
                xx = 9306;
            }
            if (keyBuildings.Count > 1 && !keyBuildings[1]) {
                xx = 6774;
            }
            if (keyBuildings.Count > 0 && !keyBuildings[0]) {
                xx = 4962;
            }
            // Only a fixed building X is shifted left by half the view width. With a view 1000
            // wide, 4962 becomes 4462.
            if (xx != max.X) {
                xx -= viewSize.X / 2;
            }
            // Subtracts the offset a second time, then clamps. In the example above, 4462 becomes
            // 4262 if that lies in range. With every building built, a base max of 10000 becomes
            // 9800 and then 9600. The lower bound of min.X + 5 keeps the right limit past the left
            // one, so the range never inverts.
            max.X = Mathf.Clamp(xx - MaxScrollOffset, min.X + 5f, max.X + 10f);
        }

        /// <summary>
        /// Places the arrival spline's start point and flattens its tangent to angle 0 with zero
        /// weight. The end point only gets angle 0; its position is not changed here.
        /// </summary>
        protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
        {
            startPoint.Position = new Vector2(-7, 0.5f);
            startPoint.TangentAngle = 0f;
            startPoint.TangentWeight = 0f;
            endPoint.TangentAngle = 0f;
        }

        protected override void SetupControls()
        {
            // The synchronous and asynchronous setup paths do the same two steps after the base
            // work: they start the cloud group's "Start" animation and add one parallax task to
            // the root's tasks.
            base.SetupControls();
            Root["MapParallax/CloudsGroup"].RunAnimation("Start");
            Root.Tasks.Add(ParallaxUpdateTask("MapParallax"));
        }

        protected override IEnumerator<object> SetupControlsAsync()
        {
            yield return base.SetupControlsAsync();
            Root["MapParallax/CloudsGroup"].RunAnimation("Start");
            Root.Tasks.Add(ParallaxUpdateTask("MapParallax"));
        }

        /// <summary>
        /// The objects are created only for what their constructors do; nothing here keeps a
        /// reference to them.
        /// </summary>
        protected override void CreateCollectibles()
        {
            new BBQPartyFribees(this);
            new BBQPartyEarsOfCorn(this);
            new BBQPartyHamburgers(this);
            new BBQPartyCups(this);
        }

        /// <summary>
        /// Runs once per frame until the map closes. It converts the horizontal view position into
        /// an animation time between the named widget's Start and End markers. Example: markers at
        /// 0 and 100, viewPos.X of 500 and a map width of 2000 give 0.25, which sets time 25; the
        /// int cast drops fractions.
        /// </summary>
        IEnumerator<object> ParallaxUpdateTask(string name)
        {
            var w = Root[name];
            int minTime = w.Markers["Start"].Time;
            int maxTime = w.Markers["End"].Time;
            while (!IsClosed) {
                float value = viewPos.X / map.Width;
                w.AnimationTime = (int)(minTime + (maxTime - minTime) * value);
                yield return null;
            }
        }

        /// <summary>
        /// The base receives true when cityData.Levels is non-empty or the intro already ran, plus
        /// 0. Only a NotIntroduced status schedules the intro task.
        /// </summary>
        class BBQPartyFribees : ExtendedCollectible
        {
            /// <summary>
            /// Static, so the flag survives across map instances for the life of the process and
            /// feeds into the base constructor of later instances. Each nested collectible class
            /// has its own flag.
            /// </summary>
            static bool characterIntroduced;

            protected override string GetCharacterRootWidgetName() => "Level1-Collectible";
            public override string GetDialogMarkerName() => "BBQPartyCollectible1";

            protected override string GetInitialString() => "[14193]BBQParty: A kid with a dog asks for Fribees at level 1";
            protected override string GetGoalString() => "[14194]BBQParty: Collect all Fribees";

            public BBQPartyFribees(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0)
            {
                if (status == BasicCollectible.Status.NotIntroduced) {
                    m.tasks.Add(IntroduceTask());
                }
            }

            /// <summary>
            /// The do-while yields 1.0f before every check, so there is at least one wait. It keeps
            /// waiting until the map is the top dialog and m.camera is null. If the map has started
            /// closing by then, the flag stays false and no intro is shown.
            /// </summary>
            IEnumerator<object> IntroduceTask()
            {
                do {
                    yield return 1.0f;
                } while (!(m.IsTopDialog() && m.camera == null));
                if (!m.closing) {
                    characterIntroduced = true;
                    IntroduceCharacter();
                }
            }
        }

        /// <summary>
        /// Tied to key building 0 and the Level11 widget. The hamburger and cup collectibles below
        /// follow the same pattern with buildings 1 and 2.
        /// </summary>
        class BBQPartyEarsOfCorn : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 0;

            protected override string GetCharacterRootWidgetName() => "Level11-Collectible";
            public override string GetDialogMarkerName() => "BBQPartyCollectible2";
            protected override string GetInitialString() => "[14195]BBQParty: Young Couple asks for Ears of Corn at level 11";
            protected override string GetGoalString() => "[14196]BBQParty: Collect all Ears of Corn";

            public BBQPartyEarsOfCorn(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            {
            }
        }

        class BBQPartyHamburgers : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 1;

            protected override string GetCharacterRootWidgetName() => "Level21-Collectible";
            public override string GetDialogMarkerName() => "BBQPartyCollectible3";
            protected override string GetInitialString() => "[14197]BBQParty: Older Man Barbecuing asks for Hamburgers at level 21";
            protected override string GetGoalString() => "[14198]BBQParty: Collect all Hamburgers";

            public BBQPartyHamburgers(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            {
            }
        }

        class BBQPartyCups : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 2;

            protected override string GetCharacterRootWidgetName() => "Level31-Collectible";
            public override string GetDialogMarkerName() => "BBQPartyCollectible4";
            protected override string GetInitialString() => "[14199]BBQParty: Dad and His Son asks for Cups at level 31";
            protected override string GetGoalString() => "[14200]BBQParty: Collect all Cups";

            public BBQPartyCups(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            {
            }
        }
    }
}
