/*
 * Runs a full-screen transition as a tagged world task and hands callers a WaitPredicate that
 * holds until that task completes. The static Transit overloads pick a concrete screen: a black
 * fade around an action or a task, or a frame loaded from a scene path and shown while a task
 * runs. Each concrete TransitionTask builds a frame with Id "TransitionScreen", creates the shared
 * locker and wraps the frame in a FadeTransitionDialog. It then runs its work and disposes the
 * locker as the last step. Every task shares one tag, so IsTransitionTaskRunning can detect any of
 * them.
 */
#region

using System;
using System.Collections.Generic;
using Lime;

#endregion

namespace Match
{
    public abstract class TransitionScreen
    {
        public const string DefaultTransitionScreen = "Shell/LoadingCrossfade";
        public const string NextTownTransitionScreen = "Shell/LoadingCrossfadeFancy";

        /// <summary>
        /// Node id given to every transition frame; IsTransitionRunning looks it up by this id.
        /// </summary>
        public static string Id = "TransitionScreen";

        /// <summary>
        /// Shared tag for every transition task, so AnyTagged reports any running transition
        /// regardless of which subclass started it.
        /// </summary>
        private static readonly object transitionTaskTag = new object();

        /// <summary>
        /// Created inside each TransitionTask before the first yield and disposed as its last step,
        /// so it spans the whole visible transition.
        /// </summary>
        private LockingFrame locker;

        protected abstract IEnumerator<object> TransitionTask();

        /// <summary>
        /// Schedules this instance's TransitionTask on the world's task list and returns a
        /// predicate that stays waiting while that task is unfinished.
        /// </summary>
        private WaitPredicate Transit()
        {
            var task = The.World.Tasks.Add(TransitionTask, transitionTaskTag);
            return Task.WaitWhile(() => !task.Completed);
        }

        public static WaitPredicate Transit(IEnumerator<object> task)
        {
            var t = new TaskFadeTransitionScreen(task);
            return t.Transit();
        }

        public static WaitPredicate Transit(Action action)
        {
            var t = new ActionFadeTransitionScreen(action);
            return t.Transit();
        }

        /// <summary>
        /// The sprite screen gets a null showAni here, so CreateFrame runs no show animation.
        /// afterFadeIn is attached to AfterFadeIn before the task is scheduled, so it is in place
        /// before TransitionTask reaches its first yield.
        /// </summary>
        public static WaitPredicate Transit(string path, IEnumerator<object> task, ISprite sprite = null, Action afterFadeIn = null, bool customScale = false)
        {
            var t = new TaskSpriteTransitionScreen(path, task, sprite, null, "Show", customScale);
            t.AfterFadeIn += afterFadeIn;
            return t.Transit();
        }

        /// <summary>
        /// Passes no sprite, which makes CreateFrame take the scaling branch, and runs the "Soft"
        /// marker of the "Shade" animation on the loaded frame.
        /// </summary>
        public static WaitPredicate TransparentTransit(string path, IEnumerator<object> task)
        {
            var t = new TaskSpriteTransitionScreen(path, task, null, "Shade", "Soft");
            return t.Transit();
        }

        /// <summary>
        /// A city on the disabled list gets false even when the global flag is on; every other city
        /// follows the global flag.
        /// </summary>
        public static bool IsGameScreenTransitionEnabledForCity(City city)
        {
            var config = The.Config;
            if (config.StartLevelToGameScreenTransitionDisabledInCities.Contains(city)) {
                return false;
            }
            return config.StartLevelToGameScreenTransitionEnabled;
        }

        public static bool IsTransitionRunning()
        {
            Frame frame;
            // Requires both a node with the shared Id and the LoadingCrossfade layer on that node;
            // a matching Id on another layer gives false.
            return The.World.TryFind(Id, out frame) && frame.Layer == (int)Layer.LoadingCrossfade;
        }

        public static bool IsTransitionTaskRunning()
        {
            return The.World.Tasks.AnyTagged(transitionTaskTag);
        }

        private class ActionFadeTransitionScreen : FadeTransitionScreen
        {
            private readonly Action action;

            public ActionFadeTransitionScreen(Action action)
            {
                this.action = action;
            }

            protected override IEnumerator<object> TransitionTask()
            {
                // The order matters: the image exists and is attached before the dialog wraps the
                // frame, and the action runs only once FadeIn has finished, while the screen is
                // covered.
                image = CreateImage();
                frame = new Frame {
                    Id = Id
                };
                image.PushToNode(frame);
                locker = new LockingFrame(The.World, "TransitionTask");
                var dialog = new FadeTransitionDialog(frame);
                yield return FadeIn();
                if (TutorialScene.Instance != null) {
                    TutorialScene.Instance.Close(false);
                }

                action?.Invoke();
                yield return FadeOut();
                dialog.Close();
                locker.Dispose();
            }
        }

        public class FadeTransitionDialog : Dialog
        {
            public FadeTransitionDialog(Frame frame, string animation = null) : base(
                frame, animation, Layer.TransitionScreen)
            {
                frame.Anchors = Anchors.Stretch;
            }

            protected override bool NeedToAdjustForNotch(bool portrait) => false;
        }

        private abstract class FadeTransitionScreen : TransitionScreen
        {
            /// <summary>
            /// Duration in seconds of each fade direction.
            /// </summary>
            private const float FadeTime = 0.3f;
            protected Image image;
            protected Frame frame;

            /// <summary>
            /// Black silhouette image the size of the world, starting fully transparent and
            /// stretched with the screen so it keeps covering it after resizes.
            /// </summary>
            protected Image CreateImage()
            {
                return new Image {
                    Size = The.World.Size,
                    Layer = (int)Layer.LoadingCrossfade,
                    Shader = ShaderId.Silhouette,
                    Color = Color4.Black,
                    Opacity = 0f,
                    Anchors = Anchors.Stretch
                };
            }

            /// <summary>
            /// Opacity follows elapsed time linearly, and fading out uses the same ramp reversed.
            /// For example, with a frame delta of 0.1 a fade-in sets opacities 0, 0.33 and 0.67,
            /// then leaves the loop once t reaches 0.3.
            /// </summary>
            private IEnumerator<object> Fade(bool @in)
            {
                var t = 0f;
                while (t < FadeTime) {
                    var a = t / FadeTime;
                    if (!@in) {
                        a = 1f - a;
                    }
                    image.Opacity = a;
                    yield return null;
                    // Time advances after the yield, so the first frame always shows the starting
                    // opacity.
                    t += Task.Current.Delta;
                }
            }

            protected IEnumerator<object> FadeIn()
            {
                yield return Fade(true);
            }

            protected IEnumerator<object> FadeOut()
            {
                yield return Fade(false);
            }

            /// <summary>
            /// Default sequence with no work between the fades: fade in, then fade out straight
            /// away.
            /// </summary>
            protected override IEnumerator<object> TransitionTask()
            {
                image = CreateImage();
                frame = new Frame {
                    Id = Id
                };
                image.PushToNode(frame);
                locker = new LockingFrame(The.World, "TransitionTask");
                var dialog = new FadeTransitionDialog(frame);
                yield return FadeIn();
                yield return FadeOut();
                dialog.Dispose();
                locker.Dispose();
            }
        }

        public class TaskSpriteTransitionScreen : TransitionScreen
        {
            private readonly IEnumerator<object> task;
            private readonly ISprite sprite;
            private readonly string path;
            private readonly string showAni;
            private readonly string showMarker;
            private readonly bool customScale;
            private Frame frame;

            public event Action AfterFadeIn;

            public TaskSpriteTransitionScreen(string path, IEnumerator<object> task, ISprite sprite,
                string showAni = null, string showMarker = "Show", bool customScale = false)
            {
                this.path = path;
                this.task = task;
                this.sprite = sprite;
                this.showAni = showAni;
                this.showMarker = showMarker;
                this.customScale = customScale;
            }

            /// <summary>
            /// A loaded frame gets the shared Id, the crossfade layer and the world size. The
            /// sprite is used only when the scene has an "ImageGroup" widget; otherwise the frame
            /// is scaled against a 1366-pixel reference.
            /// </summary>
            private Frame CreateFrame(string path)
            {
                var frame = Node.Load<Frame>(path);
                frame.Id = Id;
                frame.Layer = (int)Layer.LoadingCrossfade;
                frame.Size = The.World.Size;

                var imageGroup = frame.TryFind<Widget>("ImageGroup");
                if (sprite != null && imageGroup != null) {
                    frame.Pivot = Vector2.Zero;
                    frame.Position = Vector2.Zero;
                    imageGroup.Size = The.World.Size;
                    var spriteFrame = new Image(sprite);
                    spriteFrame.PushToNode(imageGroup);
                    spriteFrame.CenterOnParent();
                } else {
                    // Scale comes from the longer world side. For a 2048x1536 world it is 1.5, so
                    // the frame is enlarged 1.5 times. For 1136x640 it is about 0.83, which is
                    // below 1, so the frame is never shrunk; customScale turns the enlargement
                    // off.
                    var scale = Math.Max(The.World.Width, The.World.Height) / 1366.0f;
                    if ((scale >= 1.0f) && !customScale) {
                        frame.Scale *= scale;
                    }

                    frame.Pivot = Vector2.Half;
                    frame.Size = The.World.Size;
                }

                // Restricts input scope to this frame while the transition is shown.
                frame.Input.RestrictScope();

                if (showAni != null) {
                    frame.RunAnimation(showMarker, showAni);
                }

                return frame;
            }

            protected override IEnumerator<object> TransitionTask()
            {
                frame = CreateFrame(path);
                locker = new LockingFrame(The.World, (int)Layer.LoadingCrossfade, "TransitionTask");
                var dialog = new FadeTransitionDialog(frame, "Show");
                frame.CenterOnParent();

                // Keeps the frame centred after rotations; the handler is removed only after the
                // dialog has disappeared.
                The.Application.OrientationChanged += SafeParentCentering;
                yield return frame;
                // Fires once the scheduler resumes after the yielded frame, before the tutorial is
                // closed and the supplied task starts.
                AfterFadeIn?.Invoke();
                if (TutorialScene.Instance != null) {
                    TutorialScene.Instance.Close(false);
                }
                yield return task;
                dialog.Close();
                // The locker is released only after the dialog's disappear wait, so it stays in
                // place until the screen is gone.
                yield return dialog.WaitForDisappear();
                locker.Dispose();
                The.Application.OrientationChanged -= SafeParentCentering;
            }

            /// <summary>
            /// Centres only while the frame is still attached, since an orientation change can
            /// arrive while it has no parent.
            /// </summary>
            private void SafeParentCentering()
            {
                if (frame.Parent != null) {
                    frame.CenterOnParent();
                }
            }
        }

        private class TaskFadeTransitionScreen : FadeTransitionScreen
        {
            private readonly IEnumerator<object> task;

            public TaskFadeTransitionScreen(IEnumerator<object> task)
            {
                this.task = task;
            }

            protected override IEnumerator<object> TransitionTask()
            {
                image = CreateImage();
                frame = new Frame {
                    Id = Id
                };
                image.PushToNode(frame);
                locker = new LockingFrame(The.World, "TransitionTask");
                var dialog = new FadeTransitionDialog(frame);
                yield return FadeIn();

                if (TutorialScene.Instance != null) {
                    TutorialScene.Instance.Close(false);
                }

                // A null task leaves only the fade in and fade out, with any open tutorial closed
                // in between.
                if (task != null) {
                    yield return task;
                }

                yield return FadeOut();
                dialog.Close();
                locker.Dispose();
            }
        }
    }
}
