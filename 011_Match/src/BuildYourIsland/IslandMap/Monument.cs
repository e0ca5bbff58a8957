/*
 * Binds a monument widget on the island map to its economy model, shows the statue placed on it
 * and reports taps. The constructor wires the long-tap gesture and the animation wrappers, then
 * InitializeTask loads the saved statue's scene and applies it instantly. Every later statue
 * change goes through ApplySkin, which disposes any change still running and starts ApplySkinTask
 * on Root's task list. That task hides the old statue, plays the build or locked state animation,
 * swaps in the new scene and starts a per-frame tracker that keeps the attraction animations in
 * step with the economy manager. MonumentStatue wraps one statue model and loads its name and
 * description data.
 */
namespace Match.BuildYourIsland.IslandMap
{
    using Match.BuildYourIsland.Animations;
    using Match.Tutorial;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Linq;
    using TravelMatch.Types.Components;
    using Yuzu;
    using Lime;
    using static Toolbox;

    public class Monument :
        IReskinable<MonumentStatue>,
        ITapAndHoldable,
        ICameraZoomable,
        IEquitableById
    {
        public Area Area { get; private set; }
        public EconomyManager.MonumentModel Model => Area.Model.Monuments[Id];
        public string Id => monumentComponent.MonumentId;
        /// <summary>
        /// Example: area unique id "a1" and monument id "m2" give "a1/m2".
        /// </summary>
        public string UniqueId => Area.UniqueId + "/" + Id;
        public bool AllowToSwitchReskinable => Model.CurrentStatue != null;
        public Action OnLongTapDetected;
        public Action OnTapDetected;

        private Match.BuildYourIsland.Animations.EnableDisable attractionAni;
        private StateAnimation stateAni;
        private MonumentComponent monumentComponent;
        private Match.BuildYourIsland.Animations.SimpleStateAnimation<MonumentStatueActivationType> monumentTypeAni;
        private SkinView skinView;
        private Lime.Task attractionTask;
        private Lime.Task skinChangingTask;

        public BounceAnimation BounceAni { get; private set; }
        public MonumentStatue CurrentSkin { get; private set; }
        /// <summary>
        /// The dialog's available statues plus the one already placed, without duplicates: with A
        /// and B available and B placed the result is A, B; with C placed it is A, B, C.
        /// </summary>
        public IEnumerable<MonumentStatue> AvailiableSkins => CurrentSkin == null ? Area.MapDialog.AvailiableStatues : Area.MapDialog.AvailiableStatues.Append(CurrentSkin).Distinct();

        BasicSkin IReskinable.CurrentSkin => CurrentSkin;
        IEnumerable<BasicSkin> IReskinable.AvailiableSkins => AvailiableSkins;

        public bool IsBuilt => CurrentSkin != null;
        public Widget Root { get; private set; }
        public Widget ClickDetectorWidget => Root;
        public Widget FocusTargetWidget => Root;
        public CustomLongTapGesture LongTapGesture { get; }

        public Monument(Widget root, Area area)
        {
            Area = area;
            Root = root;
            monumentComponent = Root.Components.Get<MonumentComponent>();
            skinView = new SkinView(Root["Skin"]);
            stateAni = new StateAnimation(this);
            attractionAni = new Match.BuildYourIsland.Animations.EnableDisable(Root.Animations.Find("Attraction"));
            BounceAni = new BounceAnimation(root);
            monumentTypeAni = new Match.BuildYourIsland.Animations.SimpleStateAnimation<MonumentStatueActivationType>(Root.Animations.Find("MonumentType"));
            // Starts with the attraction effect off, so it only turns on once
            // UpdateAttractionAnimation finds the monument active.
            attractionAni.Disable(instant: true);

            // A hold lasting the event's configured detection time raises OnLongTapDetected; if
            // the gesture is canceled first, the Canceled handler raises OnTapDetected instead, so
            // one touch yields at most one of the two.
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

        /// <summary>
        /// Loads the saved statue's scene before applying it, and hands that loader on so
        /// ApplySkinTask does not create and load a second one. With no saved statue it applies
        /// null.
        /// </summary>
        internal IEnumerator<object> InitializeTask()
        {
            NodeAssetLoader<Widget> loader = null;
            MonumentStatue statue = null;
            if (Model.CurrentStatue != null)
            {
                statue = Area.MapDialog.AllStatues[Model.CurrentStatue.Id];
                loader = statue.GetSkinSceneLoader();
                yield return loader.LoadAsyncTask();
            }

            ApplySkinInternal(statue, instant: true, loader);
        }

        public override string ToString() => "Monument : " + UniqueId;

        public WaitPredicate ApplySkin(MonumentStatue skin, bool instant = false) =>
            ApplySkinInternal(skin, instant, null);

        /// <summary>
        /// Disposing the previous task means only the latest request runs; its finally block in
        /// ApplySkinTask restores the locked state if a removal was cut short. The zero-time
        /// Advance runs the new task up to its first yield, so CurrentSkin already holds the new
        /// value when this returns.
        /// </summary>
        private WaitPredicate ApplySkinInternal(MonumentStatue skin, bool instant, NodeAssetLoader<Widget> skinLoader = null)
        {
            skinChangingTask?.Dispose();
            skinChangingTask = null;
            skinChangingTask = Root.Tasks.Add(ApplySkinTask(skin, instant, skinLoader));
            skinChangingTask.Advance(0f); // to launch all until the first 'yield return'
            return skinChangingTask.WaitTask();
        }

        public WaitPredicate ApplySkinTypeUnsafe(BasicSkin skin, bool instant = false) => ApplySkin((MonumentStatue)skin, instant);

        private IEnumerator<object> ApplySkinTask(MonumentStatue skin, bool instant, NodeAssetLoader<Widget> skinLoader)
        {
            // Applying the statue that is already shown does nothing. CurrentSkin is set before
            // any waiting, so the property reports the target statue while the transition runs.
            if (CurrentSkin != skin)
            {
                var oldSkin = CurrentSkin;
                CurrentSkin = skin;
                // Stays true only if the task is disposed before reaching a point that sets it
                // false; the finally block uses it to finish a removal that was cut short.
                var disposed = true;
                try
                {
                    // The tracker of the old statue must stop here, or it would keep switching the
                    // attraction animations during the transition.
                    attractionTask?.Dispose();
                    attractionTask = null;
                    if (oldSkin != null)
                    {
                        yield return TaskExtensions
                            .WaitAll(new WaitPredicate[] {
                                skinView.ShowHideAni.Hide(instant),
                                attractionAni.Disable(instant)
                            });
                    }
                    if (skin != null)
                    {
                        var buildAwait = TaskExtensions.CompletedPredicate;
                        // The build animation runs only when going from no statue to a statue, and
                        // it is started before the scene loads so both proceed together.
                        // StateAnimation.Build throws if the monument is already marked built.
                        if (oldSkin == null)
                        {
                            buildAwait = stateAni.Build(instant);
                        }
                        var loader = skinLoader ?? skin.GetSkinSceneLoader();
                        yield return loader.LoadAsyncTask();
                        using (var skinWidget = loader.Asset)
                        {
                            skinView.ReplaceContent(skinWidget);
                            // The type animation reflects the new statue's bonus type before the
                            // build animation is awaited.
                            monumentTypeAni.SwitchState(skin.Model.BonusType.ToActivationType());
                            yield return buildAwait;
                            skinView.UsesUntilRewardAni?.SwitchState(Area.MapDialog.EconomyManager.GetUsesUntilReward(skin.Model));
                            yield return skinView.ShowHideAni.Show(instant);
                            UpdateAttractionAnimation(instant);
                            attractionTask = Root.Tasks.Add(AttractionTrackerTask(skin.Model));
                        }
                    }
                    else if (oldSkin != null)
                    {
                        // The flag is cleared before waiting on the locked animation, because
                        // NotBuilt has already run and a second call from the finally block would
                        // throw.
                        var res = stateAni.NotBuilt(instant);
                        attractionAni.Disable(false);
                        disposed = false;
                        yield return res;
                    }
                    disposed = false;
                }
                finally
                {
                    // Reached when a removal was disposed before NotBuilt ran; it plays the locked
                    // state and turns the attraction off so the monument is not left looking
                    // built.
                    if (disposed && skin == null && oldSkin != null)
                    {
                        stateAni.NotBuilt(instant: false);
                        attractionAni.Disable(instant: false);
                    }
                }
            }
        }

        /// <summary>
        /// Runs once per frame until disposed by the next ApplySkinTask, refreshing the
        /// uses-until-reward display and the attraction state.
        /// </summary>
        private IEnumerator<object> AttractionTrackerTask(EconomyManager.MonumentStatueModel statue)
        {
            while (true)
            {
                skinView.UsesUntilRewardAni?.SwitchState(Area.MapDialog.EconomyManager.GetUsesUntilReward(statue));
                UpdateAttractionAnimation();
                yield return null;
            }
        }

        /// <summary>
        /// Asks the economy manager whether the monument is active at the server time with the
        /// current statue. Both attraction animations switch only when that answer differs from the
        /// skin view's state, so the per-frame call does nothing while the state holds.
        /// </summary>
        private void UpdateAttractionAnimation(bool instant = false)
        {
            var isActive = Area.MapDialog.EconomyManager.IsMonumentActive(Model, TimeServer.GetTime(), CurrentSkin?.Model);
            if (isActive)
            {
                if (!skinView.AttractionAni.IsEnabled)
                {
                    skinView.AttractionAni.Enable(instant);
                    attractionAni.Enable(instant);
                }
            }
            else
            {
                if (skinView.AttractionAni.IsEnabled)
                {
                    skinView.AttractionAni.Disable(instant);
                    attractionAni.Disable(instant);
                }
            }
        }

        public string GetAssetsDirectory() => Area.Event.GetMonumentDirectory(Area.Id, Id);

        /// <summary>
        /// Holds the widget that receives a statue's scene and the animation wrappers bound to that
        /// scene.
        /// </summary>
        public class SkinView
        {
            public Widget Root { get; }
            public ShowHide ShowHideAni { get; private set; }
            public Match.BuildYourIsland.Animations.EnableDisable AttractionAni { get; private set; }
            public SimpleStateAnimation<int> UsesUntilRewardAni { get; private set; }

            public SkinView(Widget root)
            {
                Root = root;
            }

            /// <summary>
            /// The wrappers are rebuilt because they refer to animations inside the content just
            /// inserted. The new content starts hidden with attraction off, so callers reveal it
            /// with ShowHideAni.Show. UsesUntilRewardAni is null when the scene has no such
            /// animation, which is why callers reach it with '?.'.
            /// </summary>
            public void ReplaceContent(Widget widget)
            {
                Root.ReplaceContentSafe(widget);
                ShowHideAni = new ShowHide(Root);
                AttractionAni = new Match.BuildYourIsland.Animations.EnableDisable(Root.Animations.Find("Attraction"));
                UsesUntilRewardAni = Root.Animations.TryFind("UsesUntilReward", out var ani) ? new SimpleStateAnimation<int>(ani) : null;
                ShowHideAni.Hide(instant: true);
                AttractionAni.Disable(instant: true);
            }
        }

        /// <summary>
        /// Drives Root's "State" animation between locked and built and turns tap hit-testing on
        /// only while built.
        /// </summary>
        public class StateAnimation
        {
            private Monument monument;
            private Animation animation;
            /// <summary>
            /// Null until the first Build or NotBuilt call, so either may come first; repeating the
            /// current state throws. Reading IsBuild before any call throws, since Value is read on
            /// a null.
            /// </summary>
            private bool? isBuilt;

            public bool IsBuild => isBuilt.Value;

            public StateAnimation(Monument monument)
            {
                this.monument = monument;
                animation = monument.Root.Animations.Find("State");
            }

            /// <summary>
            /// Instant mode jumps straight to "Locked" and returns an already-finished predicate;
            /// otherwise "Locked" is blended in and the predicate waits for the animation to end.
            /// </summary>
            public WaitPredicate NotBuilt(bool instant = false)
            {
                if (isBuilt == false)
                {
                    throw new InvalidOperationException("Monument is already not built");
                }
                isBuilt = false;

                monument.ClickDetectorWidget.HitTestTarget = false;

                if (instant)
                {
                    animation.Run("Locked");
                }
                else
                {
                    monument.Root.RunBlendedAnimation("Locked", 0.35f, animation.Id, true);
                }

                return instant ? (WaitPredicate)TaskExtensions.CompletedPredicate : Task.WaitForAnimation(animation);
            }

            /// <summary>
            /// Instant mode jumps to the final "Built" marker rather than playing "Build".
            /// </summary>
            public WaitPredicate Build(bool instant = false)
            {
                if (isBuilt == true)
                {
                    throw new InvalidOperationException("Monument is already built");
                }
                isBuilt = true;

                monument.ClickDetectorWidget.HitTestTarget = true;

                animation.Run(instant ? "Built" : "Build");

                return instant ? (WaitPredicate)TaskExtensions.CompletedPredicate : Task.WaitForAnimation(animation);
            }
        }
    }

    /// <summary>
    /// A statue as a skin choice, with identity, seen and unlocked flags taken from its economy
    /// model.
    /// </summary>
    public class MonumentStatue : BasicSkin
    {
        private readonly BuildYourIsland @event;
        public EconomyManager.MonumentStatueModel Model { get; }
        public StatueData Data { get; private set; }
        public override string UniqueId => Id;
        public override bool WasSeen => Model.WasSeen;
        public override bool IsUnlocked => Model.IsUnlocked;

        public MonumentStatue(BuildYourIsland @event, EconomyManager.MonumentStatueModel model) : base(model.Id)
        {
            this.@event = @event;
            Model = model;
        }

        /// <summary>
        /// Data keeps its default value until this has loaded StatueData.json from the statue's
        /// asset directory.
        /// </summary>
        internal IEnumerator<object> InitializeTask()
        {
            yield return new AssetLoader<StatueData>(GetAssetsDirectory() + "/StatueData.json", out var dataResult).LoadAsync();
            Data = dataResult.Asset;
        }

        public override string GetAssetsDirectory() => @event.GetMonumentStatueDirectory(Id);
        public NodeAssetLoader<Widget> GetInfoBadgeSceneLoader() => new NodeAssetLoader<Widget>(GetAssetsDirectory() + "/InfoBadge");
        public NodeAssetLoader<Widget> GetReskinBadgeSceneLoader() => new NodeAssetLoader<Widget>(GetAssetsDirectory() + "/ReskinBadge");
        public NodeAssetLoader<Widget> GetWhatsNewLoader() => new NodeAssetLoader<Widget>(GetAssetsDirectory() + "/WhatsNewScene");
        /// <summary>
        /// The unlock time's day, month and year fill placeholders 0, 1 and 2 of the localized
        /// string.
        /// </summary>
        public string FormatObtainedText() => "[29054] Date {0}/{1}/{2}".Localize(Model.UnlockTime.Day, Model.UnlockTime.Month, Model.UnlockTime.Year);

        public struct StatueData
        {
            [YuzuMember]
            public string Name;
            [YuzuMember]
            public string Description;
        }
    }
}
