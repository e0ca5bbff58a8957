/*
 * Sets up the Bogota city map with the same pattern as the other cities, plus a building upgrade
 * step. An arrival spline start is set, and ten collectibles are built: one self-introducing level
 * 1 item and nine gated by key building ids. Five of the nine (ids 0, 1, 2, 6 and 9) derive from a
 * local abstract base. When that base's reward is given, it queues a map task that locks dragging,
 * flies the camera to the key building's animated widget and plays its "Upgrade" animation. On
 * later loads it plays "Normal" instead.
 */
using System.Collections.Generic;
using Lime;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
    public class Bogota : Map
    {
        /// <summary>
        /// Only the start point is positioned, at (3, 0). The end point keeps its position and only
        /// gets a zero tangent angle.
        /// </summary>
        protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
        {
            startPoint.Position = new Vector2(3f, 0f);
            startPoint.TangentAngle = 0;
            startPoint.TangentWeight = 0;
            endPoint.TangentAngle = 0;
        }

        /// <summary>
        /// The instances are not kept here; each receives this map as owner and is built in this
        /// order.
        /// </summary>
        protected override void CreateCollectibles()
        {
            new BogotaSportsFood(this);
            new BogotaTracksForRollerCoaster(this);
            new BogotaCups(this);
            new BogotaChainsForRainbowCarousel(this);
            new BogotaOuncesOfGoldenSend(this);
            new BogotaWeightsToBeat(this);
            new BogotaBallsForGlobos(this);
            new BogotaEmeralds(this);
            new BogotaElastics(this);
            new BogotaCounterbalances(this);
        }
		
        /// <summary>
        /// Adds a key-building upgrade to AfterBuildingCollectible. The same id is given to the
        /// base and also kept locally to find the building's animated widget.
        /// </summary>
        abstract class BogotaAfterBuildingCollectibleWithKbUpgrade : AfterBuildingCollectible
        {
            int kbId;
			bool upgradesKb;
            public BogotaAfterBuildingCollectibleWithKbUpgrade(Map owner, int kbId) : base(owner, kbId)
            {
                this.kbId = kbId;
            }
            /// <summary>
            /// Calls the base first, then restores the upgraded look by running "Normal" on the
            /// building widget once the reward is already collected. This way a reload does not
            /// replay the upgrade.
            /// </summary>
            public override void OnMapLoaded()
            {
                base.OnMapLoaded();
				if (IsRewardCollected())
					GetKbAnimRoot().RunAnimation("Normal");
            }
			/// <summary>
			/// The base reward runs first. The camera-and-animation sequence is then queued on the
			/// map's task list rather than run inline, so GiveReward returns at once.
			/// </summary>
			protected override void GiveReward()
			{
				base.GiveReward();
				m.tasks.Add(UpgradeTask());
			}
			IEnumerator<object> UpgradeTask()
			{
				// Dragging is locked for the whole sequence. The finally block releases it even if
				// the iterator is disposed before it finishes, because disposing a C# iterator
				// runs its pending finally blocks.
				m.lockDragging = true;
				try {
					// The task first yields characterRoot and then 0.5f, before it looks up the
					// building widget or moves the camera.
					yield return characterRoot;
					yield return 0.5f;
	                var ani = GetKbAnimRoot();
	                m.ZoomAndFlyTo(ani);
	                // Polls once per step with yield 0 until m.flyingToViewTarget turns false, so
	                // "Upgrade" only plays after the camera has arrived.
	                while (m.flyingToViewTarget)
	                    yield return 0;
					ani.RunAnimation("Upgrade");
                } finally {
                	m.lockDragging = false;
                }
			}
            Widget GetKbAnimRoot()
            {
                // The widget name uses kbId + 1, so ids starting at 0 map to names starting at 1.
                // For example, kbId 0 gives Building_1Ani and kbId 6 gives Building_7Ani.
                return map["Building_{0}Ani", kbId + 1];
            }
        }

        /// <summary>
        /// The level 1 item has no key building; it introduces itself through a map task.
        /// </summary>
        class BogotaSportsFood : ExtendedCollectible
        {
            protected override string GetCharacterRootWidgetName() { return "Level1-Collectible"; }
            public override string GetDialogMarkerName() { return "BogotaCollectible1"; }
            protected override string GetInitialString() { return "[10480]Bogota: Athlete female asks for Sports food at level 1"; }
            protected override string GetGoalString() { return "[10481]Bogota: Collect all Sports food"; }
            /// <summary>
            /// Shared by all BogotaSportsFood instances for the process lifetime; set only once the
            /// intro actually runs.
            /// </summary>
            static bool characterIntroduced;
            /// <summary>
            /// Passes true to the base when the city has any level entries or the intro already ran
            /// in this process.
            /// </summary>
            public BogotaSportsFood(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
            {
                // Only an item whose status is NotCollected queues the intro.
                if (status == Status.NotCollected)
                    m.tasks.Add(IntroduceTask());
            }
            IEnumerator<object> IntroduceTask()
            {
                // Waits 1f at least once, then keeps waiting while the map is not the top dialog
                // or m.camera is set.
                do {
                    yield return 1f;
                } while (!m.IsTopDialog() || m.camera != null);
                // If the map is closing, the task quits without setting the flag, so a later
                // instance will try again.
                if (m.closing)
                    yield break;
                characterIntroduced = true;
                IntroduceCharacter();
            }
        }


        /// <summary>
        /// Uses the upgrade base: after its reward, key building 0 (widget Building_1Ani) plays
        /// "Upgrade".
        /// </summary>
        class BogotaTracksForRollerCoaster : BogotaAfterBuildingCollectibleWithKbUpgrade
        {
        	const int AppearsAfterKeyBuildingId = 0;
            protected override string GetCharacterRootWidgetName() { return "Level11-Collectible"; }
            public override string GetDialogMarkerName() { return "BogotaCollectible2"; }
            protected override string GetInitialString() { return "[10482]Bogota: Animator 1 asks for Tracks for roller coaster at level 11"; }
            protected override string GetGoalString() { return "[10483]Bogota: Collect all Tracks for roller coaster"; }
            public BogotaTracksForRollerCoaster(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }

        class BogotaCups : BogotaAfterBuildingCollectibleWithKbUpgrade
        {
        	const int AppearsAfterKeyBuildingId = 1;
            protected override string GetCharacterRootWidgetName() { return "Level21-Collectible"; }
            public override string GetDialogMarkerName() { return "BogotaCollectible3"; }
            protected override string GetInitialString() { return "[10484]Bogota: Animator 1 asks for Cups at level 21"; }
            protected override string GetGoalString() { return "[10485]Bogota: Collect all Cups"; }
            public BogotaCups(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }

        class BogotaChainsForRainbowCarousel : BogotaAfterBuildingCollectibleWithKbUpgrade
        {
        	const int AppearsAfterKeyBuildingId = 2;
            protected override string GetCharacterRootWidgetName() { return "Level31-Collectible"; }
            public override string GetDialogMarkerName() { return "BogotaCollectible4"; }
            protected override string GetInitialString() { return "[10486]Bogota: Animator 2 asks for chains for Rainbow Carousel at level 31"; }
            protected override string GetGoalString() { return "[10487]Bogota: Collect all chains for Rainbow Carousel"; }
            public BogotaChainsForRainbowCarousel(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }

        /// <summary>
        /// A plain AfterBuildingCollectible, so no building animation runs for key building 4. Ids
        /// 5, 8 and 10 below are the same.
        /// </summary>
        class BogotaOuncesOfGoldenSend : AfterBuildingCollectible
        {
        	const int AppearsAfterKeyBuildingId = 4;
            protected override string GetCharacterRootWidgetName() { return "Level51-Collectible"; }
            public override string GetDialogMarkerName() { return "BogotaCollectible5"; }
            protected override string GetInitialString() { return "[10488]Bogota: El dorado asks for Ounces of Golden Send at level 51"; }
            protected override string GetGoalString() { return "[10489]Bogota: Collect all Ounces of Golden Send"; }
            public BogotaOuncesOfGoldenSend(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }

        class BogotaWeightsToBeat : AfterBuildingCollectible
        {
        	const int AppearsAfterKeyBuildingId = 5;
            protected override string GetCharacterRootWidgetName() { return "Level61-Collectible"; }
            public override string GetDialogMarkerName() { return "BogotaCollectible6"; }
            protected override string GetInitialString() { return "[10490]Bogota: Athlete female asks for Weights to Beat at level 61"; }
            protected override string GetGoalString() { return "[10491]Bogota: Collect all Weights to Beat"; }
            public BogotaWeightsToBeat(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }

        class BogotaBallsForGlobos : BogotaAfterBuildingCollectibleWithKbUpgrade
        {
        	const int AppearsAfterKeyBuildingId = 6;
            protected override string GetCharacterRootWidgetName() { return "Level71-Collectible"; }
            public override string GetDialogMarkerName() { return "BogotaCollectible7"; }
            protected override string GetInitialString() { return "[10492]Bogota: Anomator 2 asks for balls for Globos at level 71"; }
            protected override string GetGoalString() { return "[10493]Bogota: Collect all balls for Globos"; }
            public BogotaBallsForGlobos(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }

        class BogotaEmeralds : AfterBuildingCollectible
        {
        	const int AppearsAfterKeyBuildingId = 8;
            protected override string GetCharacterRootWidgetName() { return "Level91-Collectible"; }
            public override string GetDialogMarkerName() { return "BogotaCollectible8"; }
            protected override string GetInitialString() { return "[10494]Bogota: El dorado asks for Emeralds at level 91"; }
            protected override string GetGoalString() { return "[10495]Bogota: Collect all Emeralds"; }
            public BogotaEmeralds(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }

        class BogotaElastics : BogotaAfterBuildingCollectibleWithKbUpgrade
        {
        	const int AppearsAfterKeyBuildingId = 9;
            protected override string GetCharacterRootWidgetName() { return "Level101-Collectible"; }
            public override string GetDialogMarkerName() { return "BogotaCollectible9"; }
            protected override string GetInitialString() { return "[10496]Bogota: Animator 1 asks for elastics at level 101"; }
            protected override string GetGoalString() { return "[10497]Bogota: Collect all elastics"; }
            public BogotaElastics(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }

        class BogotaCounterbalances : AfterBuildingCollectible
        {
        	const int AppearsAfterKeyBuildingId = 10;
            protected override string GetCharacterRootWidgetName() { return "Level111-Collectible"; }
            public override string GetDialogMarkerName() { return "BogotaCollectible10"; }
            protected override string GetInitialString() { return "[10498]Bogota: Animator 2 asks for counterbalances at level 111"; }
            protected override string GetGoalString() { return "[10499]Bogota: Collect all counterbalances"; }
            public BogotaCounterbalances(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }
    }
}
