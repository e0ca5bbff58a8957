/*
 * Builds the Shanghai city map: its music, the arrival path's start point, ten collectible quests,
 * and one-time gifts tied to level progress. The nested Events class calls CreateShanghaiEvents on
 * the map. That creates a citizen offer for level 13 and box gifts for levels 24, 49, 94 and 108.
 * Each gift records its id in The.Progress.AcceptedMapOffers when claimed, and that id decides
 * whether it is shown as done, waiting or hidden. EnumerateEvents reports the same gifts by the
 * same ids and hint widgets, so those id strings have to stay identical in both places.
 */
namespace Match.ScreensAndDialogs.Map
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Lime;
    using Match.Game.Battle;
    using ProtoBuf;
    using ProtoBuf.Meta;
    using Toolbox;
    using ScreensAndDialogs;
    using RewardDialogs;
    using MiscDialogs;
    
    /// <summary>
    /// Map for the Shanghai city; all per-city widgets are looked up by name in the inherited map
    /// tree.
    /// </summary>
    public class Shanghai : Map
    {
        public Shanghai()
        {
        }

        protected override void PlayCityMusic()
        {
            PlayMusicSafe("Shanghai/Map");
        }

        /// <summary>
        /// Only the start point's position and tangent are set; endPoint is left exactly as the
        /// caller passes it.
        /// </summary>
        protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
        {
            startPoint.Position = new Vector2(2.0f, 4.0f);
            startPoint.TangentAngle = 85.10675f;
            startPoint.TangentWeight = 0.726415f;
        }

        protected override void CreateCollectibles()
        {
            // The new objects are not stored; whatever each collectible sets up happens inside its
            // constructor through the map passed in.
            new CollectibleShanghaiBarrels(this);
            new CollectibleShanghaiBamboo(this);
            new CollectibleShanghaiDozers(this);
            new CollectibleShanghaiBalls(this);
            new CollectibleShanghaiChests(this);
            new CollectibleShanghaiBottles(this);
            new CollectibleShanghaiCheckers(this);
            new CollectibleShanghaiNefrit(this);
            new CollectibleShanghaiCollars(this);
            new CollectibleShanghaiBoSticks(this);
        }

        /// <summary>
        /// Sets up the level-13 citizen offer first, then four box gifts. In each box block the
        /// default reward appears twice: once as the location's value for CreateBoxGift and once as
        /// the fallback inside the drop callback. Keep the two literals equal so both carry the
        /// same amount.
        /// </summary>
        private void CreateShanghaiEvents()
        {
            CreateShanghaiGift13();
            {
                // Each brace block scopes its own root/ani pair: the spot widget holding the open
                // button, and the animation that plays the drop.
                var root = map["Level24BonusSpot"];
                var ani = map["Level24BonusUnlock"];
                // The level number here is one-based; CreateBoxGift subtracts one before it checks
                // completion.
                CreateBoxGift(24, root, ani, "ShanghaiLevel24Present", new Resources(coins: 10, keys: 0, science: 1000000, tech: 0), () => {
                    DropResources(
                        ani["DropContainer"],
                        GiftResourcesOrDefault(24, new Resources(coins: 10, keys: 0, science: 1000000, tech: 0)),
                        hasShadow: true);
                });
            }
            {
                var root = map["Level49-4Spot"];
                var ani = map["Level_49_PlaneAni"];
                CreateBoxGift(49, root, ani, "ShanghaiLevel49Present", 10 * Resources.GreenGemUnit, () => {
                    DropResources(
                        ani["DropContainer"],
                        GiftResourcesOrDefault(49, 10 * Resources.GreenGemUnit),
                        hasShadow: true);
                });
            }
            {
                var root = map["Level94BonusSpot"];
                var ani = map["Level94BonusUnlock"];
                CreateBoxGift(94, root, ani, "ShanghaiLevel94Present", 2000000 * Resources.TechUnit, () => {
                    DropResources(
                        ani["DropContainer"],
                        GiftResourcesOrDefault(94, 2000000 * Resources.TechUnit),
                        hasShadow: true);
                });
            }
            {
                var root = map["Level108-3BonusSpot"];
                var ani = map["Level_108_PlaneAni"];
                CreateBoxGift(108, root, ani, "ShanghaiLevel108Present", new Resources(coins: 0, keys: 0, science: 2000000, tech: 2000000), () => {
                    DropResources(
                        ani["DropContainer"],
                        GiftResourcesOrDefault(108, new Resources(coins: 0, keys: 0, science: 2000000, tech: 2000000)),
                        hasShadow: true);
                });
            }
        }
        
        /// <summary>
        /// giftLevel and giftSubLevel are zero-based, so 12 and 2 mean level 13, part 3. The
        /// resource location is registered at giftLevel + 1, which is 13. Visible states: "Done"
        /// once claimed, "Hidden" until that sublevel is completed, and otherwise "Shown" with a
        /// clickable button.
        /// </summary>
        private void CreateShanghaiGift13 () {
            const int giftLevel = 12;
            const int giftSubLevel = 2;
            var name = "Level_13-Offer";
            // Unlike the box gifts, this id is prefixed with the city id; EnumerateEvents builds
            // the same prefixed string to read its completion.
            var offerId = city.Id () + name;
            var offerRoot = map [name];
            // Uses a cull distance of 300, where the box gifts use 150.
            AttachViewCuller (offerRoot, 300);
            AddUniqueCitizenResourceLocation (
                giftLevel + 1,
                offerId,
                offerRoot,
                new Resources (
                    coins:0,
                    keys: 0,
                    science: 2000000,
                    tech: 2000000
                ), "[9962]Shanghai 13-3 citizen gift text placeholder"
            );
            // A claim already recorded in progress takes priority over level completion, so a
            // claimed offer never reappears.
            if (The.Progress.AcceptedMapOffers.Contains (offerId)) {
                offerRoot.RunAnimation ("Done");
            } else {
                if (!cityData.IsLevelCompleted (giftLevel, giftSubLevel)) {
                    offerRoot.RunAnimation ("Hidden", null);
                } else {
                    offerRoot.RunAnimation ("Shown", null);
                    // The handler checks the accepted set again, so a second click after claiming
                    // does nothing. The id is added before the resources drop, so the gift is
                    // marked taken even if dropping or the animation stops partway.
                    offerRoot["Btn"].DraggableClicked(() => {
                        if (!The.Progress.AcceptedMapOffers.Contains (offerId)) {
                            The.Progress.AcceptedMapOffers.Add (offerId);
                            // The lookup key is 13, the one-based level, not giftLevel.
                            Resources resources = GiftResourcesOrDefault (13, new Resources (
                                    coins: 0, 
                                    keys: 0,
                                    science: 2000000,
                                    tech: 2000000
                            ));
                            DropResources (offerRoot["DropContainer"], resources, true);
                            offerRoot.RunAnimation ("GetCoins");
                            RefreshPassportGoals ();
                        }
                    });
                    // This handler fires while the gold reward dialog is being prepared. It reacts
                    // only for level 12, sublevel 2 with gold bunch 1: it hides the offer, then
                    // queues a "Show" animation for after the reward. Each match adds another
                    // OnAfterGoldReward handler.
                    OnBeforeGoldReward += delegate (int level, int subLevel, int goldBunch, bool completedKeyTier, ClaimRewards dialog) {
                        if (level == giftLevel && subLevel == giftSubLevel && goldBunch == 1) {
                            offerRoot.RunAnimation ("Hidden", null);
                            OnAfterGoldReward += delegate () {
                                offerRoot.RunAnimation ("Show", null);
                            };
                        }
                    };
                }
            }
        }
        
        /// <summary>
        /// Creates a box gift whose button opens only after the previous level's branch is
        /// completed. level is one-based on entry and id is the key stored in AcceptedMapOffers.
        /// drop runs once, after the take animation, on the first claim.
        /// </summary>
        private void CreateBoxGift(int level, Widget root, Widget ani, string id, Resources gives, Action drop) {
            AddBoxResourceLocation(level, id, root, gives);
            // Already claimed: the spot shows "Done" and the drop animation widget is removed from
            // the tree, so it cannot play again.
            if (The.Progress.AcceptedMapOffers.Contains(id)) {
                root.RunAnimation("Done");
                AttachViewCuller(root, cullDistance: 150);
                ani.Unlink();
                     
            } else {
                // Converts to the zero-based index used by cityData and branches. For example, 24
                // becomes 23.
                level--;
                int branchToUnlock;
                // With no branch entry for that level, the sublevel passed on is -1. Otherwise the
                // stored branch value is reduced by one; for example, a stored 4 checks sublevel
                // 3.
                if (!branches.TryGetValue (level, out branchToUnlock)) {
                    branchToUnlock = -1;
                } else {
                    branchToUnlock--;
                }
                if (cityData.IsLevelCompleted (level, branchToUnlock)) {
                    // The open button only gets a handler when the unlocking level is already
                    // completed at map creation.
                    root["BtnOpenBox"].Clicked = () => {
                        // Removes every node named BtnOpenBox, one lookup at a time until none is
                        // found, so the box cannot be opened twice.
                        for (Node node; (node = root.TryFindNode("BtnOpenBox")) != null;) {
                            node.Unlink();
                        }
                        ani.RunAnimation("TakeBonus");
                        // The guard inside keeps the gift from being granted more than once if
                        // AnimationStopped fires again. The id is recorded before drop runs.
                        ani.AnimationStopped += () => { 
                            if (!The.Progress.AcceptedMapOffers.Contains(id)) {
                                The.Progress.AcceptedMapOffers.Add(id);
                                drop.SafeInvoke();
                                RefreshPassportGoals();
                                // The task goes into the map's task list and switches the spot to
                                // "Check" and culling after a delay of 3 timer units.
                                tasks.Add(Toolbox.Timer(3, () => {
                                    root.RunAnimation("Check");
                                    AttachViewCuller(root, cullDistance: 150);
                                }));
                            }
                        };
                    };

                    // When the player has just advanced exactly this level's branch, the unlock
                    // plays as a sequence that ends in "Watch". Otherwise the box waits with its
                    // animation stopped.
                    if (progressAdvancedBranch == level) {
                        root.RunAnimation ("Unwatched");
                        StartAnimatedSequence (ani, () => {
                            StopAnimatedSequence ();
                            root.RunAnimation ("Watch");
                        }, "Start");
                    } else {
                        root.RunAnimation ("Waiting");
                        ani.RunAnimation ("Stopped");
                    }
                    
                } else {
                    // Not yet unlocked: the spot stays "Unwatched" and the drop animation is
                    // removed.
                    root.RunAnimation ("Unwatched");
                    AttachViewCuller (root, cullDistance: 150);
                    ani.Unlink();
                }
            }
        }
        
        /// <summary>
        /// Bucket collectible for levels 1-10. Unlike the others, it starts from
        /// ExtendedCollectible and introduces its character itself.
        /// </summary>
        private class CollectibleShanghaiBarrels: ExtendedCollectible {
            /// <summary>
            /// Static, so it is shared by every instance of this class for the life of the process.
            /// Once set, a rebuilt map does not introduce the character again.
            /// </summary>
            private static bool characterIntroduced;
            
            protected override string GetCharacterRootWidgetName() {
                return "Level_01-DragonBarrel";
            }
            
            protected override string GetFlyingItemRootWidgetName() {
                return "Level_01-DragonBarrel_flying";
            }
            
            public override string GetDialogMarkerName() {
                return "Sh_Barrel";
            }
            
            protected override string GetInitialString() {
                return "[2402]Help me find all buckets 1-10";
            }
            
            protected override string GetGoalString() {
                return "[2383]Collect all buckets 1-10";
            }
            
            protected override Resources GetRewardResources() {
                return 20 * Resources.GreenGemUnit;
            }
            
            /// <summary>
            /// The flag passed to the base is true if the city has any level data or the character
            /// was already introduced. Only when the resulting status is Introducing is the intro
            /// task queued.
            /// </summary>
            public CollectibleShanghaiBarrels(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced) {
                if (status == Collectible.Status.Introducing) {
                    m.tasks.Add(IntroduceTask());
                }
            }

            /// <summary>
            /// Polls once per 1.0 yield until the map is the top dialog and no camera is active.
            /// The intro is skipped if the map is closing. The static flag is set before
            /// IntroduceCharacter runs.
            /// </summary>
            IEnumerator<object> IntroduceTask() {
                do {
                    yield return 1.0f;
                } while (!m.IsTopDialog() || m.camera != null);
                if (!m.closing) {
                    characterIntroduced = true;
                    IntroduceCharacter();
                }
            }
        }
        
        /// <summary>
        /// Collar collectible for levels 101-110; per its constant, it appears after key building
        /// 9.
        /// </summary>
        private class CollectibleShanghaiCollars: AfterBuildingCollectible {
            const int AppearsAfterKeyBuildingId = 9;

            protected override string GetCharacterRootWidgetName() {
                return "Level_101-Dog";
            }
            protected override string GetFlyingItemRootWidgetName() {
                return "Level_101-Dog_flying";
            }
            public override string GetDialogMarkerName() {
                return "Sh_Collar";
            }
            protected override string GetInitialString() {
                return "[2394]Help me find all collars 101-110";
            }
            protected override string GetGoalString() {
                return "[2384]Collect all collars 101-110";
            }
            protected override Resources GetRewardResources() {
                return 600 * Resources.GoldUnit;
            }
            
            public CollectibleShanghaiCollars(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
            }
        }
        
        /// <summary>
        /// Bo staff collectible for levels 111-120, tied to key building 10.
        /// </summary>
        private class CollectibleShanghaiBoSticks: AfterBuildingCollectible {
            const int AppearsAfterKeyBuildingId = 10;

            protected override string GetCharacterRootWidgetName() {
                return "Level_111-BoMen";
            }
            protected override string GetFlyingItemRootWidgetName() {
                return "Level_111-BoMen_flying";
            }
            public override string GetDialogMarkerName() {
                return "Sh_BoStick";
            }
            protected override string GetInitialString() {
                return "[2393]Help me find all Bo staffs 111-120";
            }
            protected override string GetGoalString() {
                return "[2385]Collect all Bo staffs 111-120";
            }
            protected override Resources GetRewardResources() {
                return 2000000 * Resources.ArtUnit;
            }
            
            public CollectibleShanghaiBoSticks(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
            }
        }
        
        /// <summary>
        /// Bamboo collectible for levels 11-20, tied to key building 0.
        /// </summary>
        private class CollectibleShanghaiBamboo: AfterBuildingCollectible {
            const int AppearsAfterKeyBuildingId = 0;

            protected override string GetCharacterRootWidgetName() {
                return "Level_11-PandaBamboo";
            }

            protected override string GetFlyingItemRootWidgetName() {
                return "Level_11-PandaBamboo_flying";
            }

            public override string GetDialogMarkerName() {
                return "Sh_Basket";
            }
            
            protected override string GetInitialString() {
                return "[2401]Help me find all bamboo 11-20";
            }
            
            protected override string GetGoalString() {
                return "[2386]Collect all bamboo 11-20";
            }
            
            protected override Resources GetRewardResources() {
                return 600 * Resources.GoldUnit;
            }
            
            public CollectibleShanghaiBamboo(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
            }
        }

        /// <summary>
        /// Bulldozer collectible for levels 21-30, tied to key building 1.
        /// </summary>
        private class CollectibleShanghaiDozers: AfterBuildingCollectible {
            const int AppearsAfterKeyBuildingId = 1;

            protected override string GetCharacterRootWidgetName() {
                return "Level_21-Builder";
            }
            
            protected override string GetFlyingItemRootWidgetName() {
                return "Level_21-Builder_flying";
            }

            public override string GetDialogMarkerName() {
                return "Sh_Dozer";
            }
            
            protected override string GetInitialString() {
                return "[2400]Help me find all bulldozers 21-30";
            }
            
            protected override string GetGoalString() {
                return "[2387]Collect all bulldozers 21-30";
            }
            
            protected override Resources GetRewardResources() {
                return 1000000 * Resources.ArtUnit;
            }
            
            public CollectibleShanghaiDozers(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
            }
        }

        /// <summary>
        /// Ball collectible for levels 31-40, tied to key building 2.
        /// </summary>
        private class CollectibleShanghaiBalls: AfterBuildingCollectible {
            const int AppearsAfterKeyBuildingId = 2;

            protected override string GetCharacterRootWidgetName() {
                return "Level_31-PandaPlay";
            }
            protected override string GetFlyingItemRootWidgetName() {
                return "Level_31-PandaPlay_flying";
            }
            public override string GetDialogMarkerName() {
                return "Sh_Ball";
            }
            protected override string GetInitialString() {
                return "[2399]Help me find all balls 31-40";
            }
            protected override string GetGoalString() {
                return "[2388]Collect all balls 31-40";
            }
            protected override Resources GetRewardResources() {
                return 50 * Resources.GreenGemUnit;
            }
            
            public CollectibleShanghaiBalls(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
            }
        }

        /// <summary>
        /// Chest collectible for levels 51-60, tied to key building 4.
        /// </summary>
        private class CollectibleShanghaiChests: AfterBuildingCollectible {
            const int AppearsAfterKeyBuildingId = 4;

            protected override string GetCharacterRootWidgetName() {
                return "Level_51-DragonChest";
            }
            protected override string GetFlyingItemRootWidgetName() {
                return "Level_51-DragonChest_flying";
            }
            public override string GetDialogMarkerName() {
                return "Sh_Chest";
            }
            protected override string GetInitialString() {
                return "[2398]Help me find all chests 51-60";
            }
            protected override string GetGoalString() {
                return "[2389]Collect all chests 51-60";
            }
            protected override Resources GetRewardResources() {
                return 1500000 * Resources.ArtUnit;
            }
            
            public CollectibleShanghaiChests(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
            }
        }

        /// <summary>
        /// Bottle collectible for levels 61-70, tied to key building 5.
        /// </summary>
        private class CollectibleShanghaiBottles: AfterBuildingCollectible {
            const int AppearsAfterKeyBuildingId = 5;

            protected override string GetCharacterRootWidgetName() {
                return "Level_61-PandaBaby";
            }
            protected override string GetFlyingItemRootWidgetName() {
                return "Level_61-PandaBaby_flying";
            }
            public override string GetDialogMarkerName() {
                return "Sh_Bottle";
            }
            protected override string GetInitialString() {
                return "[2397]Help me find all bottles 61-70";
            }
            protected override string GetGoalString() {
                return "[2390]Collect all bottles 61-70";
            }
            protected override Resources GetRewardResources() {
                return 30 * Resources.GreenGemUnit;
            }
            
            public CollectibleShanghaiBottles(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
            }
        }

        /// <summary>
        /// Checker board collectible for levels 71-80, tied to key building 6.
        /// </summary>
        private class CollectibleShanghaiCheckers: AfterBuildingCollectible {
            const int AppearsAfterKeyBuildingId = 6;

            protected override string GetCharacterRootWidgetName() {
                return "Level_71-CheckersMen";
            }
            protected override string GetFlyingItemRootWidgetName() {
                return "Level_71-CheckersMen_flying";
            }
            public override string GetDialogMarkerName() {
                return "Sh_Checkers";
            }
            protected override string GetInitialString() {
                return "[2396]Help me find all checker boards 71-80";
            }
            protected override string GetGoalString() {
                return "[2391]Collect all checker boards 71-80";
            }
            protected override Resources GetRewardResources() {
                return 1000 * Resources.GoldUnit;
            }
            
            public CollectibleShanghaiCheckers(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
            }
        }

        /// <summary>
        /// Jade stone collectible for levels 91-100, tied to key building 8.
        /// </summary>
        private class CollectibleShanghaiNefrit: AfterBuildingCollectible {
            const int AppearsAfterKeyBuildingId = 8;

            protected override string GetCharacterRootWidgetName() {
                return "Level_91-NefritMen";
            }
            protected override string GetFlyingItemRootWidgetName() {
                return "Level_91-NefritMen_flying";
            }
            public override string GetDialogMarkerName() {
                return "Sh_Nefrit";
            }
            protected override string GetInitialString() {
                return "[2395]Help me find all jade stones 91-100";
            }
            protected override string GetGoalString() {
                return "[2392]Collect all jade stones 91-100";
            }
            protected override Resources GetRewardResources() {
                return 30 * Resources.GreenGemUnit;
            }
            
            public CollectibleShanghaiNefrit(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
            }
        }

        /// <summary>
        /// Event registry for Shanghai. It adds generic offers, builds the map-specific gifts, and
        /// reports their completion.
        /// </summary>
        public class Events : CityEvents {
            protected override void CreateGenericEvents () {
                AddOffer (8, "Level8-2GemOffer", 1500000 * Resources.TechUnit, 250 * Resources.GoldUnit);
                // Uses the positional Resources constructor, so each argument's meaning follows
                // that constructor's parameter order.
                AddOffer (72, "Level_72-Offer", new Resources(
                    0,
                    1500000,
                    0,
                    1500000,
                    0
                ), 1000000 * Resources.ScienceUnit);
            }

            /// <summary>
            /// The base events are created first. The cast throws InvalidCastException if m is not
            /// a Shanghai, so this class works only with that map.
            /// </summary>
            public override void CreateEvents()
            {
                base.CreateEvents();
                var shanghai = (Shanghai)m;
                shanghai.CreateShanghaiEvents();
            }

            /// <summary>
            /// Adds five entries to the base list, one per gift built in CreateShanghaiEvents.
            /// Completion is read from the same accepted-offer ids. HintArea points at each gift's
            /// button widget.
            /// </summary>
            public override List<Info> EnumerateEvents(GameProgress progress)
            {
                var result = base.EnumerateEvents(progress);
                result.AddRange(new [] {
                    new Info { 
                        // LevelIndex is zero-based and is always one less than the level in the
                        // gift's id: 12 for 13, then 23, 48, 93 and 107.
                        LevelIndex = 12, 
                        Completed = progress.AcceptedMapOffers.Contains(city.Id() + "Level_13-Offer"),
                        HintArea = map.FindSafe("Level_13-Offer", "Btn")
                    },
                    
                    new Info { 
                        LevelIndex = 23, 
                        Completed = progress.AcceptedMapOffers.Contains("ShanghaiLevel24Present"),
                        HintArea = map.FindSafe("Level24BonusSpot", "BtnOpenBox")
                    },
                    new Info { 
                        LevelIndex = 48, 
                        Completed = progress.AcceptedMapOffers.Contains("ShanghaiLevel49Present"),
                        HintArea = map.FindSafe("Level49-4Spot", "BtnOpenBox")
                    },
                    new Info { 
                        LevelIndex = 93, 
                        Completed = progress.AcceptedMapOffers.Contains("ShanghaiLevel94Present"),
                        HintArea = map.FindSafe("Level94BonusSpot", "BtnOpenBox")
                    },
                    new Info { 
                        LevelIndex = 107,
                        Completed = progress.AcceptedMapOffers.Contains("ShanghaiLevel108Present"),
                        HintArea = map.FindSafe("Level108-3BonusSpot", "BtnOpenBox")
                    },
                });
                // The base list is returned with these entries appended in level order.
                return result;
            }
        }
    }
}
