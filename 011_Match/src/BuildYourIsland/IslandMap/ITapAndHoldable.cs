/*
 * Exposes the widget that detects clicks along with a CustomLongTapGesture.
 */
using Lime;

namespace Match.BuildYourIsland.IslandMap
{
	public interface ITapAndHoldable
	{
		Widget ClickDetectorWidget { get; }
		CustomLongTapGesture LongTapGesture { get; }
	}
}
