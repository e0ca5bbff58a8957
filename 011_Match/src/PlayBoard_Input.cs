/*
 * Adapts the board widget's WidgetInput to IMouseInputSource, forwarding mouse position and press
 * and release queries directly. ResetInputState does nothing.
 */
using Lime;
using Match.Source.Game;

namespace Match;

public partial class PlayBoard
{
    private class PlayBoardInputSource : IMouseInputSource
    {
        private readonly WidgetInput input;
        public Vector2 MousePosition => input.MousePosition;

        public PlayBoardInputSource(WidgetInput input)
        {
            this.input = input;
        }

        public bool WasMousePressed() => input.WasMousePressed();
        public bool WasMouseReleased() => input.WasMouseReleased();
        public void ResetInputState() {}
    }
}
