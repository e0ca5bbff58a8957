/*
 * Binds a buildable spot on the island map, made of a root widget and extra part widgets, to its
 * economy model and its skins. The constructor creates one SpotSkin per skin in the model and
 * wires the long-tap gesture. InitializeTask must run before StateAni, ConfirmationAni, GlowAni,
 * BounceAni or DependantSpots are used, since it creates them and sets the built or locked state
 * from the model without animating. StateAnimation plays the "State" animation on every part and
 * applies a skin through ApplySkinInternal, while ConfirmationAnimation plays
 * "BuildingConfirmation" and hands out a trigger predicate. The NeedShow methods decide skin and
 * tutorial display from tutorial flags, pearl access and skin unlock state.
 */
namespace Match.BuildYourIsland.IslandMap
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Linq;
    using static Toolbox;
    using TravelMatch.Types.Components;
    using Match.Tutorial;
    using Lime;
    using Match.BuildYourIsland.Animations;
    using EnableDisable = Match.BuildYourIsland.Animations.EnableDisable;

    public class Spot :
        IReskinable<SpotSkin>,
        ITapAndHoldable,
        ICameraZoomable,
        IEquitableById
    {
        public Area Area { get; private set; }
        public EconomyManager.SpotModel Model => Area.Model.Spots[Id];
        public string Id => spotComponent.SpotId;
        public string Name => spotComponent.Name;
        public string UniqueId => Area.UniqueId + "/" + Id;

        public Action OnLongTapDetected;
        public Action OnTapDetected;

        private SpotComponent spotComponent;
        private Lime.Widget[] spotParts;
        private SkinView skinView;
        private Lime.Task skinChangingTask;
        public IEnumerable<Spot> DependantSpots { get; private set; }
        public bool IsUnlocked => Model.IsUnlocked;
        public bool IsBuilt => StateAni.IsBuilt;
        public bool AllowToSwitchReskinable => Model.IsBuilt && Model.IsReskinable;
        public StateAnimation StateAni { get; private set; }
        public ConfirmationAnimation ConfirmationAni { get; private set; }
        public EnableDisable GlowAni { get; private set; }
        public BounceAnimation BounceAni { get; private set; }
        /// <summary>
        /// Unlocked skins only, in AllSkins order.
        /// </summary>
        public IEnumerable<SpotSkin> AvailiableSkins => AllSkins.Where(s => s.IsUnlocked);
        public IdHashSet<SpotSkin> AllSkins { get; }
        public SpotSkin CurrentSkin { get; private set; }

        BasicSkin IReskinable.CurrentSkin => CurrentSkin;
        IEnumerable<BasicSkin> IReskinable.AvailiableSkins => AvailiableSkins;

        public Widget Root { get; private set; }
        public Widget ResourceSubstractSpotWidget => Root["ResourceSubstractSpot"];
        public Widget CameraBoundCheckerWidget => Root;
        public Widget ClickDetectorWidget => Root;
        public Widget FocusTargetWidget => Root["FocusTarget"];
        public Widget ConfirmationFocusTargetWidget => Root.TryFind("ConfirmationFocusTarget", out Widget w) ? w : null;
        /// <summary>
        /// Goes up each time a skin's content replaces the skin view's content, including the first
        /// apply in InitializeTask.
        /// </summary>
        public int SkinChangeCount { get; private set; }
        public CustomLongTapGesture LongTapGesture { get; }

        /// <summary>
        /// The part widgets followed by Root, so every animation call reaches the root too; with
        /// two parts, three widgets animate.
        /// </summary>
        private IEnumerable<Widget> effectibleParts => spotParts.Append(Root);

        public Spot(Widget root, IEnumerable<Widget> parts, Area area)
        {
            Area = area;
            Root = root;
            spotComponent = Root.Components.Get<SpotComponent>();
            spotParts = parts.ToArray();
            skinView = new SkinView(Root["Skin"]);
            AllSkins = new IdHashSet<SpotSkin>(Model.Skins.Select(m => new SpotSkin(this, m)));

            // A hold lasting the configured detection time raises OnLongTapDetected; if the
            // gesture is canceled first, the Canceled handler raises OnTapDetected instead.
            LongTapGesture = new CustomLongTapGesture(area.Event.Config.TapAndHoldDetectionTime, () =>
            {
                OnLongTapDetected?.Invoke();
            })
            {
                Threshold = 11f
            };

            LongTapGesture.Canceled += () =>
            {
                OnTapDetected?.Invoke();
            };

            ClickDetectorWidget.Gestures.Add(LongTapGesture);
        }

        internal IEnumerator<object> InitializeTask()
        {
            // Each dependant id is looked up in Area.Spots, so every id the model names must
            // already be present there when this runs.
            DependantSpots = Model.DependantSpots.Select(m => Area.Spots[m.Id]).ToArray();
            StateAni = new StateAnimation(this);
            ConfirmationAni = new ConfirmationAnimation(this);
            GlowAni = new EnableDisable(Root.Animations.Find("Glow"));
            BounceAni = new BounceAnimation(Root);
            GlowAni.Disable(true);

            // A built spot loads its current skin first and then passes that loader to Build, so
            // the scene is not loaded twice. It also jumps straight to the confirmed state.
            if (Model.IsBuilt)
            {
                var skin = AllSkins[Model.CurrentSkin.Id];
                var loader = skin.GetSkinSceneLoader();
                yield return loader.LoadAsyncTask();
                StateAni.Build(skin, instant: true, loader);
                ConfirmationAni.Confirm(out var _, instant: true);
            }
            else
            {
                StateAni.NotBuilt();
            }
        }

        public override string ToString() => "Spot : " + UniqueId;

        public string GetAssetsDirectory() => Area.Event.GetSpotDirectory(Area.Id, Id);

        public IEnumerable<Spot> GetNextSpots() => Model.GetNextSpots().Select(m => Area.Spots[m.Id]);

        public WaitPredicate ApplySkin(SpotSkin skin, bool instant = false) =>
            ApplySkinInternal(skin, instant, null);

        /// <summary>
        /// Disposes any skin change still running, so only the latest request continues. The
        /// zero-time Advance runs the task up to its first yield, which sets CurrentSkin and starts
        /// the hide before this returns.
        /// </summary>
        private WaitPredicate ApplySkinInternal(SpotSkin skin, bool instant, NodeAssetLoader<Widget> skinLoader = null)
        {
            skinChangingTask?.Dispose();
            skinChangingTask = null;
            skinChangingTask = Root.Tasks.Add(ApplySkinTask(skin, instant, skinLoader));
            skinChangingTask.Advance(0f); // to launch all until the first 'yield return'
            return skinChangingTask.WaitTask();
        }

        public WaitPredicate ApplySkinTypeUnsafe(BasicSkin skin, bool instant = false) => ApplySkin((SpotSkin)skin, instant);

        private IEnumerator<object> ApplySkinTask(SpotSkin skin, bool instant, NodeAssetLoader<Widget> skinLoader = null)
        {
            // Skins are created per spot, so a skin from another spot is rejected before any state
            // changes.
            if (skin.Spot != this)
            {
                throw new IslandOperationException($"Skin '{skin}' doesn't belongs to spot '{this}'");
            }
            if (CurrentSkin != skin)
            {
                var oldSkin = CurrentSkin;
                CurrentSkin = skin;

                var loader = skinLoader ?? skin.GetSkinSceneLoader();
                // The hide is started before loading so both run together. With no previous skin
                // there is nothing to hide, and in instant mode the hide is not awaited.
                var hidePredicate = oldSkin == null ? null : skinView.ShowHideAni.Hide(instant);

                yield return loader.LoadAsyncTask();
                if (!instant && hidePredicate != null)
                {
                    yield return hidePredicate;
                }

                using (var skinWidget = loader.Asset)
                {
                    skinView.ReplaceContent(skinWidget);
                    SkinChangeCount++;
                    var res = skinView.ShowHideAni.Show(instant);
                    if (!instant)
                    {
                        yield return res;
                    }
                }
            }
            else
            {
                // The same skin is shown again rather than skipped, but the show is awaited only
                // when not instant.
                var res = skinView.ShowHideAni.Show(false);
                if (!instant)
                {
                    yield return res;
                }
            }
        }

        /// <summary>
        /// True when pearls are accessible and the purchase tutorial has been shown, or when that
        /// tutorial is due now.
        /// </summary>
        public bool NeedShowAllSkins()
        {
            return (Area.Event.EconomyManager.CanAccessPearls() && TutorialTypeExtensions.IsShown(TutorialType.BuildYourIslandSkinPurchaseTutorial)) ||
                NeedShowSkinPurchaseTutorial();
        }

        public bool NeedShowSkinPurchaseTutorial()
        {
            // All five conditions must hold: the pearls intro is not suppressed, skin selection
            // was shown, the purchase tutorial was not, pearls are accessible and the spot is
            // built. Even then it is true only if some locked skin has a purchasable premium pack.
            if (!Area.MapDialog.DontShowPearlsIntro &&
                TutorialTypeExtensions.IsShown(TutorialType.BuildYourIslandSpotSkinSelection) &&
                !TutorialTypeExtensions.IsShown(TutorialType.BuildYourIslandSkinPurchaseTutorial) &&
                Area.MapDialog.EconomyManager.CanAccessPearls() &&
                Model.IsBuilt)
            {
                return AllSkins.Any(s => !s.IsUnlocked && s.Model.IsPremiumPackPurchasable);
            }

            return false;
        }

        public class SkinView
        {
            public Widget Root { get; }
            public ShowHide ShowHideAni { get; private set; }

            public SkinView(Widget root)
            {
                Root = root;
            }

            /// <summary>
            /// The show/hide wrapper is rebuilt for the new content, which starts hidden so callers
            /// reveal it with Show.
            /// </summary>
            public void ReplaceContent(Widget widget)
            {
                Root.ReplaceContentSafe(widget);
                ShowHideAni = new ShowHide(Root);
                ShowHideAni.Hide(instant: true);
            }
        }

        public class StateAnimation
        {
            private Spot spot;
            /// <summary>
            /// Null until the first Build or NotBuilt, so either may come first; repeating the
            /// current state throws, and reading IsBuilt before any call throws on the null Value.
            /// </summary>
            private bool? isBuilt;

            public bool IsBuilt => isBuilt.Value;

            public StateAnimation(Spot spot)
            {
                this.spot = spot;
            }

            /// <summary>
            /// Puts every effectible part on the "Locked" marker of its "State" animation without
            /// blending, as InitializeTask does for a spot that is not built yet.
            /// </summary>
            public void NotBuilt()
            {
                spot.ClickDetectorWidget.HitTestTarget = false;

                if (isBuilt == false)
                {
                    throw new InvalidOperationException("Spot animation state is already not built");
                }
                isBuilt = false;

                foreach (var part in spot.effectibleParts)
                {
                    part.RunAnimation("Locked", "State");
                }
            }

            /// <summary>
            /// The parts play "Build", or jump to "Built" when instant, while the skin is always
            /// applied instantly. The combined predicate waits for both, and in instant mode an
            /// already-finished predicate is returned.
            /// </summary>
            public WaitPredicate Build(SpotSkin skin, bool instant = false, NodeAssetLoader<Widget> skinLoader = null)
            {
                spot.ClickDetectorWidget.HitTestTarget = true;

                if (isBuilt == true)
                {
                    throw new InvalidOperationException("Spot animation state is already built");
                }
                isBuilt = true;

                var partsAwait = TaskExtensions.WaitAll(spot.effectibleParts.Select(p => Task.WaitForAnimation(p.RunAnimation(instant ? "Built" : "Build", "State"))).ToArray());

                var skinAwait = spot.ApplySkinInternal(skin, instant: true, skinLoader);

                return instant ? (WaitPredicate)TaskExtensions.CompletedPredicate : TaskExtensions.WaitAll(new WaitPredicate[] { partsAwait, skinAwait });
            }

            /// <summary>
            /// Allowed only from the built state. Hit-testing is turned off at once, and the visual
            /// revert runs as a task started here through its first yield.
            /// </summary>
            public WaitPredicate RevertBuild()
            {
                spot.ClickDetectorWidget.HitTestTarget = false;

                if (isBuilt != true)
                {
                    throw new InvalidOperationException("Spot animation state is not built for revert build");
                }
                isBuilt = false;

                var task = spot.Root.Tasks.Add(RevertBuildTask());
                task.Advance(0f);
                return task.WaitTask();
            }

            /// <summary>
            /// Hides the current skin, if any, before clearing it, then blends every part back to
            /// "Locked" and waits on each part's DefaultAnimation.
            /// </summary>
            private IEnumerator<object> RevertBuildTask()
            {
                if (spot.CurrentSkin != null)
                {
                    yield return spot.skinView.ShowHideAni.Hide(instant: false);
                }
                spot.CurrentSkin = null;

                yield return TaskExtensions.WaitAll(spot.effectibleParts.Select(p =>
                {
                    p.RunBlendedAnimation("Locked", 0.35f, "State", true);
                    return Task.WaitForAnimation(p.DefaultAnimation);
                }).ToArray());
            }
        }

        public class ConfirmationAnimation
        {
            private Spot spot;

            public ConfirmationAnimation(Spot spot)
            {
                this.spot = spot;
            }

            /// <summary>
            /// Instant mode sets every part to "Confirmed" and gives a null triggerAwaiter, so
            /// callers must check for null. Otherwise triggerAwaiter is a predicate built from the
            /// "FlyResourcesHere" marker of Root's "BuildingConfirmation" animation, apart from the
            /// returned predicate for the whole animation.
            /// </summary>
            public WaitPredicate Confirm(out WaitPredicate triggerAwaiter, bool instant = false)
            {
                if (instant)
                {
                    foreach (var p in spot.effectibleParts)
                    {
                        p.RunAnimation("Confirmed", "BuildingConfirmation");
                    }

                    triggerAwaiter = null;
                    return TaskExtensions.CompletedPredicate;
                }
                else
                {
                    var task = spot.Root.Tasks.Add(ConfirmationAnimationTask());
                    task.Advance(0f); // to launch all until the first 'yield return'

                    triggerAwaiter = WaitResourcesFlyTrigger();

                    return task.WaitTask();
                }
            }

            private WaitPredicate WaitResourcesFlyTrigger() => Match.Toolbox.WaitMarkerPass(spot.Root, "FlyResourcesHere", "BuildingConfirmation");

            /// <summary>
            /// Plays "AfterFocus" on the "BuildingConfirmation" animation of every part and waits
            /// for all of them.
            /// </summary>
            public WaitPredicate AfterFocus()
            {
                return TaskExtensions.WaitAll(spot.effectibleParts.Select(p => Task.WaitForAnimation(p.RunAnimation("AfterFocus", "BuildingConfirmation"))).ToArray());
            }

            private IEnumerator<object> ConfirmationAnimationTask()
            {
                // Parts whose SpotPartComponent asks for it are pushed to the ShopCoinEffect layer
                // only for the length of the confirmation; the using block disposes those pushes
                // when the animation ends or the task is disposed.
                using (spot
                    .effectibleParts
                    .Where(p => p.Components.Get<SpotPartComponent>().NeedRaiseLayerOnConfirmation)
                    .Select(p => p.PushToLayer(Layer.ShopCoinEffect))
                    .ToArray().AsDisposable())
                {
                    yield return TaskExtensions.WaitAll(spot.effectibleParts.Select(p => Task.WaitForAnimation(p.RunAnimation("Confirmation", "BuildingConfirmation"))).ToArray());
                }
            }
        }
    }

    /// <summary>
    /// A skin owned by one spot, taking its unlock and seen flags from its economy model.
    /// </summary>
    public class SpotSkin : BasicSkin
    {
        public Spot Spot { get; private set; }
        public EconomyManager.SpotSkinModel Model { get; }

        /// <summary>
        /// Example: spot unique id "a1/s3" and skin id "k2" give "a1/s3/k2".
        /// </summary>
        public override string UniqueId => Spot.UniqueId + "/" + Id;

        /// <summary>
        /// Locked skins count as seen, so only an unlocked skin can report that it has not been
        /// seen.
        /// </summary>
        public override bool WasSeen => !Model.IsUnlocked ? true : Model.WasSeen;
        public override bool IsUnlocked => Model.IsUnlocked;

        public SpotSkin(Spot spot, EconomyManager.SpotSkinModel model) : base(model.Id)
        {
            Spot = spot;
            Model = model;
        }

        public override string GetAssetsDirectory() => Spot.Area.Event.GetSpotSkinDirectory(Spot.Area.Id, Spot.Id, Id);
    }
}
