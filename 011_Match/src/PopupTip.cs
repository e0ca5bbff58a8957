/*
 * Shows a short tip from a fixed scene with Show and Hide animations, either loaded into an
 * existing widget or added as an overlay over the whole world. Each caller gets something to wait
 * on until the tip has hidden. The resource variants show the city's resources message only when a
 * reward is a resource, and otherwise return an already finished wait or task.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match
{
    public static class PopupTip
    {
        private const string ScenePath = "Shell/UiScenes/RewardResourcesAlert";

        public static WaitPredicate ShowAtWidgetIfHasResources(Widget widget, City city, IEnumerable<ChestBonus> rewards)
        {
            if (rewards.Any(b => b.IsResource))
            {
                return ShowAtWidget(widget, city.GetResourcesAlertMessage());
            }
            // No resource rewards, so nothing is shown and waiters continue at once.
            return TaskExtensions.CompletedPredicate;
        }

        public static WaitPredicate ShowAtWidget(Widget widget, string msg)
        {
            var task = widget.Tasks.Add(Chocolate());
            // Advancing by zero runs the iterator to its first yield now, so the asynchronous load
            // starts this frame.
            task.Advance(0);
            return task.WaitTask();
            IEnumerator<object> Chocolate()
            {
                yield return new NodeAssetLoader<Widget>(ScenePath, out var loaded).LoadAsyncTask();
                using (Widget popUp = loaded.Asset)
                {
                    widget.ReplaceContentSafe(popUp);
                    widget["Tip"].Text = msg;
                    yield return widget.RunAnimation("Show");
                    yield return widget.RunAnimation("Hide");
                    Frame empty;
                    using (empty = new Frame())
                    {
                        // After hiding, the widget's content is swapped for an empty frame, which
                        // clears the tip from it.
                        widget.ReplaceContentSafe(empty);
                    }
                }
            }            
        }
        
        public static Task Show(string msg) {
            var root = (Widget)Node.Load(ScenePath);
            root.Layer = 24;
            root["Tip"].Text = msg;

            // The handler keeps the overlay matched to the world after orientation changes. The
            // task removes it again before disposing the root, so the handler does not outlive the
            // tip.
            The.Application.OrientationChanged += Reposition;
            The.World.Nodes.Add(root);

            var task = The.World.Tasks.Add(Chocolate);
            root.RunAnimation("Show");
            Reposition();
            return task;
            
            IEnumerator<object> Chocolate()
            {
                // Yielding the node waits until its running animation, first Show and then Hide,
                // has finished.
                yield return root;
                root.RunAnimation("Hide");
                yield return root;
                The.Application.OrientationChanged -= Reposition;
                root.UnlinkAndDispose();
            }

            void Reposition()
            {
                root.Size = The.World.Size;
                // Places the pivot point at the same fraction of the world size. With a pivot of
                // (0.5, 0.5) on a 1024×768 world, the position is (512, 384) and the tip covers
                // the screen.
                root.Position = root.Pivot * The.World.Size;
            }
        }

        public static Task ShowIfHasResources(City city, IEnumerable<ChestBonus> rewards)
        {
            if (rewards.Any(b => b.IsResource))
            {
                return Show(city.GetResourcesAlertMessage());
            }
            var emptyTask =  new Task(Chocolate());
            // Advancing by zero runs the empty iterator to its end, so the returned task is
            // already complete.
            emptyTask.Advance(0);
            return emptyTask;
            System.Collections.Generic.IEnumerator<object> Chocolate()
            {
                yield break;
            }
        }
    }
}
