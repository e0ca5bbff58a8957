/*
 * Reports the mouse position, press and release checks, and resets input state.
 */
using Lime;

namespace Match.Source.Game
{
	internal interface IMouseInputSource
	{
		Vector2 MousePosition { get; }

		bool WasMousePressed();

		bool WasMouseReleased();

		void ResetInputState();
	}
}
