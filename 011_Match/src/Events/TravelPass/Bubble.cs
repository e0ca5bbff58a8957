/*
 * A floating popup that follows a bound widget, switches between Top and Bottom placement, and
 * hides when that widget scrolls too far out of the scroll view's frame. Callers only request a
 * target through BindTo. The switch itself happens inside the show/hide loop: TryBindNext hides
 * the bubble, lets the target's BindTask fill in the content and pick animation markers, and
 * commits the target only if that task succeeds. Two endless loops run in parallel on the root's
 * LateTasks. One moves the bubble onto the target each frame, and the other drives visibility and
 * handles pending requests. Targets are held weakly, so a collected or detached widget leaves the
 * bubble unbound and hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland;
using Match.BuildYourIsland.Animations;
using Match.RewardDialogs.New;
using Match.Avatars;
using Match.Avatars.Special;

namespace Match.Events.TravelPass;

public class Bubble
{
    /// <summary>
    /// World-space region. While the bubble's position lies inside it, the Bottom placement is
    /// used; otherwise the Top placement is used.
    /// </summary>
    private readonly Widget placementLocator;
    private readonly Widget root;
    private readonly ISlotScrollView scrollView;

    private readonly PlacementAnimation placementAnimation;

    /// <summary>
    /// Target currently shown. It is set only after a bind task reports success, and it is cleared
    /// when the widget dies or detaches.
    /// </summary>
    private BindTarget bindedTarget;
    /// <summary>
    /// Pending request from BindTo. TryBindNext consumes it and always clears it when done.
    /// </summary>
    private BindTarget nextBindTarget;

    /// <summary>
    /// Rewards last loaded into the Reward slots, so ChestTarget can skip reloading an equal list.
    /// </summary>
    private IEnumerable<ChestBonus> loadedRewards;

    public ShowHide ShowHideAni { get; private init; }

    public Bubble(Widget root, Widget placementLocator, ISlotScrollView scrollView = null)
    {
        this.root = root;
        this.placementLocator = placementLocator;
        this.scrollView = scrollView;

        ShowHideAni = new ShowHide(this.root);

        placementAnimation = new PlacementAnimation(this.root);

        // Starts hidden and appears only once a target is bound and visible.
        ShowHideAni.Hide(instant: true);

        this.root.LateTasks.Add(TaskExtensions.RunParallel(UpdatePositionTask(), UpdateShowHideTask()));
    }

    /// <summary>
    /// Only records the request. Several calls before the next pass of the show/hide loop collapse
    /// into the last one.
    /// </summary>
    public void BindTo(BindTarget target)
    {
        nextBindTarget = target;
    }

    /// <summary>
    /// Without instant, the show/hide loop fades the bubble out on its next pass because no target
    /// remains.
    /// </summary>
    public void Unbind(bool instant = false)
    {
        bindedTarget = null;
        nextBindTarget = null;

        if (instant)
        {
            ShowHideAni.Hide(instant: true);
        }
    }

    /// <summary>
    /// Measures the distance along the scroll axis from the target to each frame edge, treating the
    /// frame position as its center, and returns the smaller one. The result goes negative once the
    /// target passes either edge.
    /// </summary>
    private float CalcMinDistanceFromScrollBounds(Widget target)
    {
        var targetPosition = target.CalcPositionInSpaceOf(root.ParentWidget);

        var framePosition = scrollView.Frame.CalcPositionInSpaceOf(root.ParentWidget);
        var deltaLeft = scrollView.ProjectToScrollAxis(framePosition + scrollView.Frame.Size / 2 - targetPosition);
        var deltaRight = scrollView.ProjectToScrollAxis(targetPosition - (framePosition - scrollView.Frame.Size / 2));

        return NumericExtensions.Min(deltaLeft, deltaRight);
    }

    public bool TryGetTarget(out Widget target)
    {
        // A live widget without a Manager is treated as no target.
        if (bindedTarget?.TryGetTarget(out target) == true && target.Manager != null)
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

                // PlacementAnimation ignores a repeat of its current state, so calling this every
                // frame does not restart the animation.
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
            // Captured so that the loop yields an extra frame only when none of the steps below
            // waited, which keeps it from spinning within a single frame.
            var frame = The.Application.CurrentFrameIndex;

            if (TryGetTarget(out var target))
            {
                if (scrollView != null)
                {
                    // Hides once the target is more than 40% of the bubble's size past a frame
                    // edge. For example, a bubble 200 units long on the scroll axis hides when the
                    // distance drops below -80.
                    if (CalcMinDistanceFromScrollBounds(target) < scrollView.ProjectToScrollAxis(root.Size) * -0.4)
                    {
                        yield return ShowHideAni.Hide();
                    }
                    else
                    {
                        yield return ShowHideAni.Show();
                    }
                }
                else
                {
                    yield return ShowHideAni.Show();
                }
            }
            else
            {
                bindedTarget = null;
                yield return ShowHideAni.Hide();
            }

            // Pending requests are handled only after this pass's show or hide has finished.
            yield return TryBindNext();

            if (frame == The.Application.CurrentFrameIndex)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Processes nextBindTarget. If another request arrives while the bind task runs, it abandons
    /// the current one and recurses to handle the newer request. A target whose widget is already
    /// gone is simply dropped.
    /// </summary>
    protected IEnumerator<object> TryBindNext()
    {
        // Equality means the same concrete type and the same live widget, so re-binding the
        // current target does nothing.
        if (bindedTarget == nextBindTarget)
        {
            nextBindTarget = null;
            yield break;
        }

        if (nextBindTarget?.TryGetTarget(out var target) == true)
        {
            var currentTarget = nextBindTarget;

            // Created once and shared with BindTask, so every wait below refers to this same hide.
            var hidePredicate = TaskExtensions.FastWaitPredicate.FromWaitPredicate(ShowHideAni.Hide());
            var result = new TaskResult<bool>();

            // The second task watches nextBindTarget, so a newer BindTo can end the bind task
            // before it finishes.
            yield return TaskExtensions.RunParallelAny(
                nextBindTarget.BindTask(this, hidePredicate, result),
                Task.Repeat(() => currentTarget == nextBindTarget)
            );

            yield return hidePredicate;

            // The bubble's content now belongs to the new target, so the old binding is dropped
            // even if a newer request follows.
            if (result.Value == true)
            {
                bindedTarget = null;
            }

            if (currentTarget != nextBindTarget)
            {
                yield return TryBindNext();
                yield break;
            }

            // Commits only on success. On failure the earlier binding, if it was not cleared
            // above, is kept.
            if (result.Value == true)
            {
                bindedTarget = currentTarget;
            }
        }

        nextBindTarget = null;
    }

    /// <summary>
    /// Pairs a weakly held widget with a bind task that sets up the bubble for it. Equals compares
    /// the concrete type and the live widget, so two instances for the same widget are
    /// interchangeable. A target whose widget is gone equals only itself.
    /// </summary>
    public abstract class BindTarget
    {
        private readonly WeakReference<Widget> weakTarget;

        public abstract IEnumerator<object> BindTask(Bubble bubble, TaskExtensions.FastWaitPredicate hidePredicate, TaskResult<bool> result);

        public BindTarget(Widget target)
        {
            weakTarget = new WeakReference<Widget>(target);
        }

        public bool TryGetTarget(out Widget target)
        {
            return weakTarget.TryGetTarget(out target);
        }

        public static bool operator ==(BindTarget lhs, BindTarget rhs)
        {
            if (ReferenceEquals(lhs, rhs))
            {
                return true;
            }

            if (lhs is null)
            {
                return false;
            }

            return lhs.Equals(rhs);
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
            return obj.GetType() == GetType() && TryGetTarget(out var lhs) && ((BindTarget)obj).TryGetTarget(out var rhs) && lhs == rhs;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(GetType().GetHashCode(), TryGetTarget(out var target) ? target.GetHashCode() : 0);
        }
    }

    public class RewardTarget : BindTarget
    {
        private readonly ChestBonus reward;

        public RewardTarget(ChestBonus reward, Widget target) : base(target)
        {
            this.reward = reward;
        }

        /// <summary>
        /// Waits for the hide, then picks a RewardType marker. Exact island skins and avatar
        /// elements get their own markers, and every other reward uses its type name. The result
        /// stays false if the island model is missing or the marker does not exist.
        /// </summary>
        public override IEnumerator<object> BindTask(Bubble bubble, TaskExtensions.FastWaitPredicate hidePredicate, TaskResult<bool> result)
        {
            yield return hidePredicate;

            switch (reward.Type)
            {
                case ChestBonusType.BuildYourIslandSpotSkin:
                    if (reward.IsExactBuildYourIslandSkin())
                    {
                        if (The.EventManager.BuildYourIsland.TryGetModel(out var buildYourIslandModel) == false)
                        {
                            yield break;
                        }

                        var area = buildYourIslandModel.Areas[reward.AreaId];
                        bubble.root["Description"].SetLocalizeArguments(area.Name.Localize());

                        bubble.root.RunAnimation("BuildYourIslandSpotSkinExact", "RewardType");
                        result.Value = true;
                        yield break;
                    }
                    // Non-exact skins fall through to the generic marker named after the type.
                    break;

                case ChestBonusType.AvatarElement:
                    var avatarsLibrary = new AvatarLibrary(The.Config.AvatarsConfig);
                    var avatarElementModel = avatarsLibrary.GetModelByAvatarElementId(reward.AvatarElementId);
                    var isTimed = avatarElementModel is TimedAvatarElementModel;
                    // For example, a timed element whose type is Hat gives the marker name
                    // TimedAvatarElement.Hat.
                    var animationName = $"{(isTimed ? "Timed" : string.Empty)}AvatarElement.{avatarElementModel.Data.Type}";

                    result.Value = bubble.root.TryRunAnimation(animationName, "RewardType");
                    yield break;
            }

            result.Value = bubble.root.TryRunAnimation(reward.Type.ToString(), "RewardType");

            if (!result.Value)
            {
                Logger.Warn($"No marker for {reward.Type}");
            }
        }
    }

    public class ChestTarget : BindTarget
    {
        private IEnumerable<ChestBonus> rewards;

        public ChestTarget(IEnumerable<ChestBonus> rewards, Widget target) : base(target)
        {
            this.rewards = rewards;
        }

        /// <summary>
        /// Reloads only when the list differs from the one already loaded. Loading starts before
        /// the hide wait, so the two overlap. Item i fills slot Reward(i+1), and the RewardCount
        /// marker named by the count, such as "3", selects the layout.
        /// </summary>
        public override IEnumerator<object> BindTask(Bubble bubble, TaskExtensions.FastWaitPredicate hidePredicate, TaskResult<bool> result)
        {
            if (rewards.SequenceEqualWithNullCheck(bubble.loadedRewards) == false)
            {
                using var items = rewards.Select(r => new BasicRewardDialog.ChestBonusItem(r)).ToArray().AsDisposable();

                yield return TaskExtensions.WaitAll(items.Select(i => i.Loader.LoadAsync()));

                yield return hidePredicate;

                for (var i = 0; i < items.Enumerable.Count; i++)
                {
                    items.Enumerable[i].Setup(bubble.root[$"Reward{i + 1}"]);
                }

                bubble.root.RunAnimation(items.Enumerable.Count.ToString(), "RewardCount");
                bubble.loadedRewards = rewards;
            }

            yield return hidePredicate;

            bubble.root.RunAnimation("ChestRewards", "RewardType");
            result.Value = true;
        }
    }

    /// <summary>
    /// Runs markers of the root's Placement animation and remembers the last one so that repeats
    /// are skipped.
    /// </summary>
    private class PlacementAnimation : BasicAnimation
    {
        private string state;

        public PlacementAnimation(Widget root) : base(root.Animations.Find("Placement"))
        {
        }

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
}
