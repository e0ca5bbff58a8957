/*
 * Reward tooltip bubble that follows a target widget inside a slot scroll view. Two endless
 * LateTasks run in parallel. One moves the bubble onto the target every frame and flips its
 * placement. The other shows or hides it by how far the target has scrolled out of view and
 * applies pending bind requests through TryBindNext. BindTo only records a request. A BindTarget
 * subclass fills the bubble's content after waiting for the hide, so content never changes while
 * the bubble is visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland;
using Match.BuildYourIsland.Animations;
using Match.RewardDialogs.New;
using ChestBonusItem = Match.RewardDialogs.New.BasicRewardDialog.ChestBonusItem;

namespace Match.Events.TravelPass.TravelPass
{
    public class Bubble
    {

        /// <summary>
        /// A bubble target that holds its widget weakly. Two targets are equal only if they have
        /// the same runtime type and their widgets are both alive and identical, so two
        /// RewardTargets on one widget with different rewards still compare equal. BindTask sets
        /// result.Value to true once it has applied content.
        /// </summary>
        public abstract class BindTarget
        {

            private WeakReference<Widget> weakTarget;

            public BindTarget(Widget target)
            {
                weakTarget = new(target);
            }

            public abstract IEnumerator<object> BindTask(
                Bubble bubble,
                TaskExtensions.FastWaitPredicate hidePredicate,
                TaskResult<bool> result
            );

            public bool TryGetTarget(out Widget target)
            {
                return weakTarget.TryGetTarget(out target);
            }

            /// <summary>
            /// Handles a null left side; two nulls are equal and null never equals a live target.
            /// </summary>
            public static bool operator ==(BindTarget lhs, BindTarget rhs)
            {
                if (lhs is not null)
                {
                    return lhs.Equals(rhs);
                }
                return rhs is null;
            }

            public static bool operator !=(BindTarget lhs, BindTarget rhs)
            {
                return !(lhs == rhs);
            }

            public override bool Equals(object obj)
            {
                if (obj is null)
                {
                    return false;
                }
                if (ReferenceEquals(this, obj))
                {
                    return true;
                }
                if (obj.GetType() != GetType())
                {
                    return false;
                }
                // Targets whose widgets have been collected are unequal unless they are the same
                // instance.
                return TryGetTarget(out var lhs)
                    && ((BindTarget)obj).TryGetTarget(out var rhs)
                    && lhs == rhs;
            }

            public override int GetHashCode()
            {
                // Uses 0 for the widget part once the widget has been collected, so the hash can
                // change over the object's lifetime.
                return HashCode.Combine(
                    GetType().GetHashCode(),
                    TryGetTarget(out var target) ? target.GetHashCode() : 0
                );
            }

        }

        /// <summary>
        /// Picks the bubble's "RewardType" marker for a single reward.
        /// </summary>
        public class RewardTarget : BindTarget
        {

            private ChestBonus reward;

            public RewardTarget(ChestBonus reward, Widget target) : base(target)
            {
                this.reward = reward;
            }

            public override IEnumerator<object> BindTask(
                Bubble bubble,
                TaskExtensions.FastWaitPredicate hidePredicate,
                TaskResult<bool> result
            ) {
                // Waits until the bubble is hidden before changing its text or markers.
                yield return hidePredicate;
                switch (reward.Type)
                {
                    // For an exact island skin, a missing model ends the task with result left
                    // false; otherwise the area's localized name fills the description.
                    case ChestBonusType.BuildYourIslandSpotSkin when reward.IsExactBuildYourIslandSkin():
                        if (!The.EventManager.BuildYourIsland.TryGetModel(out var model))
                        {
                            yield break;
                        }
                        var area = model.Areas[reward.AreaId];
                        bubble.root["Description"].SafeAs<IText>().SetLocalizeArguments(area.Name.Localize());
                        bubble.root.RunAnimation("BuildYourIslandSpotSkinExact", "RewardType");
                        result.Value = true;
                        yield break;
                    case ChestBonusType.AvatarElement:
                        var library = new AvatarLibrary(The.Config.AvatarsConfig);
                        var element = library.GetModelByAvatarElementId(reward.AvatarElementId);
                        var isTimed = element is Avatars.Special.TimedAvatarElementModel;
                        // Builds the marker from an optional "Timed" prefix, "AvatarElement", a
                        // dot and element.Data.Type.
                        var variation = (isTimed ? "Timed" : String.Empty) + ChestBonusType.AvatarElement + "." + element.Data.Type;
                        result.Value = bubble.root.TryRunAnimation(variation, "RewardType");
                        yield break;
                }
                // Any other type, including a non-exact island skin, uses the marker named after
                // the enum value; result stays false when that marker is absent.
                result.Value = bubble.root.TryRunAnimation(reward.Type.ToString(), "RewardType");
                if (!result.Value) {
                    Logger.Warn($"No marker for {reward.Type}");
                }
            }

        }

        /// <summary>
        /// Shows several rewards from one chest in numbered slots.
        /// </summary>
        public class ChestTarget : BindTarget
        {

            private IEnumerable<ChestBonus> rewards;

            public ChestTarget(IEnumerable<ChestBonus> rewards, Widget target) : base(target)
            {
                this.rewards = rewards;
            }

            public override IEnumerator<object> BindTask(
                Bubble bubble,
                TaskExtensions.FastWaitPredicate hidePredicate,
                TaskResult<bool> result
            ) {
                // Loading and setup are skipped when the bubble already shows an equal reward
                // sequence.
                if (!rewards.SequenceEqualWithNullCheck(bubble.loadedRewards)) {
                    var items = rewards.Select(r => new ChestBonusItem(r)).ToArray();

                    // All item assets load in parallel while the bubble may still be visible; only
                    // the setup waits for the hide.
                    yield return items.Select(i => i.Loader.LoadAsyncTask()).RunParallel();

                    // If this iterator is disposed during the wait, the finally block runs with
                    // the flag still true and releases loaders that were never set up.
                    var isDisposed = true;
                    try {
                        yield return hidePredicate;
                        isDisposed = false;
                    } finally {
                        if (isDisposed) {
                            foreach (var i in items) {
                                i.Loader.Dispose();
                            }
                        }
                    }

                    // Slot names start at 1: three rewards fill Reward1 to Reward3 and run marker
                    // "3" on "RewardCount".
                    for (var i = 0; i < items.Length; ++i) {
                        items[i].Setup(bubble.root[$"Reward{i + 1}"]);
                    }

                    bubble.root.RunAnimation(items.Length.ToString(), "RewardCount");

                    // Stored on the bubble, so any later chest target with an equal sequence
                    // reuses this setup.
                    bubble.loadedRewards = rewards;
                }

                // Also covers the cached path, where no hide wait has happened yet.
                yield return hidePredicate;
                bubble.root.RunAnimation("ChestRewards", "RewardType");
                result.Value = true;
            }

        }

        private class PlacementAnimation : BasicAnimation
        {

            /// <summary>
            /// Last marker run; repeating the same state does not restart the animation.
            /// </summary>
            private string state;

            public PlacementAnimation(Widget root) : base(
                root.Animations.Find("Placement")
            ) {}

            public void Show(string state)
            {
                if (this.state == state)
                {
                    return;
                }
                this.state = state;
                animation.Run(state);
            }

        }

        public ShowHide ShowHideAni { get; private init; }

        /// <summary>
        /// World-space area in which the bubble switches to the "Bottom" placement.
        /// </summary>
        private readonly Widget placementLocator;
        private readonly Widget root;
        private readonly SlotScrollView<BasicSlot> scrollView;
        private readonly PlacementAnimation placementAnimation;

        /// <summary>
        /// Target the bubble shows now; nextBindTarget is the pending request that TryBindNext
        /// consumes.
        /// </summary>
        private BindTarget bindedTarget;
        private BindTarget nextBindTarget;

        /// <summary>
        /// Rewards currently set up in the bubble's slots, shared by all ChestTargets.
        /// </summary>
        private IEnumerable<ChestBonus> loadedRewards;

        public Bubble(Widget root, Widget placementLocator, SlotScrollView<BasicSlot> scrollView)
        {
            this.root = root;
            this.placementLocator = placementLocator;
            this.scrollView = scrollView;

            ShowHideAni = new(this.root);
            placementAnimation = new(this.root);

            // Starts fully hidden, with no animation.
            ShowHideAni.Hide(true);
            this.root.LateTasks.Add(
                new[] { UpdatePositionTask(), UpdateShowHideTask() }.RunParallel()
            );
        }

        /// <summary>
        /// Only records the request; a later call before it is applied replaces it.
        /// </summary>
        public void BindTo(BindTarget target)
        {
            nextBindTarget = target;
        }

        /// <summary>
        /// Without instant, the update loop hides the bubble on its next pass because no target
        /// remains.
        /// </summary>
        public void Unbind(bool instant = false)
        {
            bindedTarget = null;
            nextBindTarget = null;
            if (instant)
            {
                ShowHideAni.Hide(true);
            }
        }

        /// <summary>
        /// Signed distance along the scroll axis from the target to the nearer frame edge, negative
        /// outside, taking the frame position as its center. Example: center 0, half size 100,
        /// target 150 gives 250 and -50, so -50.
        /// </summary>
        private float CalcMinDistanceFromScrollBounds(Widget target)
        {
            var position = target.CalcPositionInSpaceOf(root.ParentWidget);
            var framePosition = scrollView.Frame.CalcPositionInSpaceOf(root.ParentWidget);
            var distanceFromMax = scrollView.ProjectToScrollAxis(
                framePosition + scrollView.Frame.Size / 2 - position
            );
            var distanceFromMin = scrollView.ProjectToScrollAxis(
                position - (framePosition - scrollView.Frame.Size / 2)
            );
            return distanceFromMax.Min(distanceFromMin);
        }

        public bool TryGetTarget(out Widget target)
        {
            // A live widget also needs a Manager to count.
            if ((bindedTarget?.TryGetTarget(out target) ?? false) && target.Manager is not null)
            {
                return true;
            }
            target = null;
            return false;
        }

        private IEnumerator<object> UpdatePositionTask()
        {
            while (true)
            {
                if (TryGetTarget(out var target))
                {
                    root.Position = target.CalcPositionInSpaceOf(root.ParentWidget);
                    // Compares the bubble's own world position with the locator's bounds, after it
                    // has moved onto the target.
                    if (placementLocator.CalcAABBInSpaceOf(The.World).Contains(root.CalcPositionInSpaceOf(The.World)))
                    {
                        placementAnimation.Show("Bottom");
                    }
                    else
                    {
                        placementAnimation.Show("Top");
                    }
                }
                yield return null;
            }
        }

        private IEnumerator<object> UpdateShowHideTask()
        {
            while (true)
            {
                // Remembers the frame so the loop can tell whether this pass waited at all.
                var frame = The.Application.CurrentFrameIndex;
                if (TryGetTarget(out var target))
                {
                    // Hides once the target is past an edge by more than 40% of the bubble's size
                    // on the scroll axis. With a size of 200 the limit is -80: 50 units outside
                    // stays shown, 100 hides.
                    if (CalcMinDistanceFromScrollBounds(target) < scrollView.ProjectToScrollAxis(root.Size) * -0.4)
                    {
                        yield return ShowHideAni.Hide();
                    } else {
                        yield return ShowHideAni.Show();
                    }
                }
                else
                {
                    // Clearing the binding means a later request for the same widget is not
                    // skipped as already bound.
                    bindedTarget = null;
                    yield return ShowHideAni.Hide();
                }
                yield return TryBindNext();
                // If the pass finished within one frame, yields once so the loop does not spin.
                if (frame == The.Application.CurrentFrameIndex)
                {
                    yield return null;
                }
            }
        }

        /// <summary>
        /// An equal request, which also matches a different reward on the same widget, is dropped.
        /// Otherwise Hide() is started once and its wait is shared with BindTask, while a watcher
        /// task ends the parallel run when nextBindTarget stops equaling the captured request. A
        /// newer request then gets its own pass. A dead target clears the request.
        /// </summary>
        protected IEnumerator<object> TryBindNext()
        {
            if (bindedTarget == nextBindTarget) {
                nextBindTarget = null;
                yield break;
            }
            if (nextBindTarget?.TryGetTarget(out var target) ?? false)
            {
                var currentTarget = nextBindTarget;
                var hidePredicate = TaskExtensions.FastWaitPredicate.FromWaitPredicate(ShowHideAni.Hide());
                var result = new TaskResult<bool>();
                yield return TaskExtensions.RunParallelAny(new[] {
                    nextBindTarget.BindTask(this, hidePredicate, result),
                    Task.Repeat(() => currentTarget == nextBindTarget)
                });
                // Makes sure the bubble is hidden even if the watcher ended the run first.
                yield return hidePredicate;
                if (result.Value)
                {
                    // The old target's content is gone, so it is no longer treated as bound.
                    bindedTarget = null;
                }
                if (currentTarget != nextBindTarget)
                {
                    // A newer request came in during binding, so it is handled right away instead
                    // of binding the old one.
                    yield return TryBindNext();
                    yield break;
                }
                if (result.Value)
                {
                    bindedTarget = currentTarget;
                }
            }
            nextBindTarget = null;
        }

    }
}
