/*
 * Wraps a tap-to-skip widget. The constructor hides it instantly through a ShowHide animation.
 * Setup stores the queue and makes the skip button enqueue the shared TapToSkipClicked instance.
 */
using Match.BuildYourIsland;
using Animations = Match.BuildYourIsland.Animations;
using Lime;

namespace Match.Shop
{
    public class TapToSkip : ITapToSkipElement
    {
        public Widget Root { get; }
        /// <summary>
        /// The child is found and cast on each access.
        /// </summary>
        public Button SkipButton => (Button)Root["TapToSkipBtn"];
        public Animations.ShowHide TapToSkipShowHideAni { get; }
        public EventQueue EventQueue { get; private set; }

        public TapToSkip(Lime.Widget root)
        {
            this.Root = root;
            TapToSkipShowHideAni = new Animations.ShowHide(Root);
            TapToSkipShowHideAni.Hide(true);
        }

        public void Setup(EventQueue eventQueue)
        {
            EventQueue = eventQueue;
            // The handler reads the EventQueue property when a click happens, so it uses the queue
            // set by the latest Setup call.
            SkipButton.Clicked += () => EventQueue.Enqueue(BasicEventInstanced<TapToSkipClicked>.Instance);
        }
    }
}
