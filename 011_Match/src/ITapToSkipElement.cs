/*
 * Groups a tap-to-skip element's skip button, its ShowHide animation and its EventQueue.
 */
using Lime;
using Match.BuildYourIsland;
using Match.BuildYourIsland.Animations;

namespace Match
{
	public interface ITapToSkipElement
	{
		Button SkipButton { get; }
		ShowHide TapToSkipShowHideAni { get; }
		EventQueue EventQueue { get; }
	}
}
