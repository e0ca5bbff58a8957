/*
 * A lazily created singleton that stands in for mouse input, with a position and press and release
 * flags set from code. A press is reported until a release or a reset. A release is cleared on the
 * next application update, so it reads as true for about one update.
 */
using Lime;
using Match.Source.Game;

namespace Match
{
    public class MouseSimulator : IMouseInputSource
    {
        private static MouseSimulator instance;
        public static MouseSimulator Instance => instance ?? (instance = new MouseSimulator());

        public Vector2 MousePosition { get; set; }

        /// <summary>
        /// Null and false both read as "not happened", and each of the two calls clears the other
        /// flag.
        /// </summary>
        private bool? mousePressState;
        private bool? mouseReleaseState;

        public void MousePress()
        {
            mousePressState = true;
            mouseReleaseState = null;
        }

        public void MouseRelease()
        {
            mousePressState = null;
            mouseReleaseState = true;

            Application.InvokeOnNextUpdate(() =>
            {
                mouseReleaseState = null;
            });
        }

        public bool WasMousePressed()
        {
            return mousePressState.HasValue && mousePressState.Value;
        }

        public bool WasMouseReleased()
        {
            return mouseReleaseState.HasValue && mouseReleaseState.Value;
        }

        public void ResetInputState()
        {
            mousePressState = mouseReleaseState = null;
        }
    }

}
