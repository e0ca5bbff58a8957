/*
 * Scroll view contract for slot lists: content, frame, scroll fraction, bounce zone, and a fit
 * check.
 */
using Lime;

namespace Match.BuildYourIsland
{
	public interface ISlotScrollView
	{
		Widget Content { get; }

		Frame Frame { get; }

		float ScrollFraction { get; set; }

		float BounceZoneThickness { get; set; }

		bool ContentFits { get; }

		float ProjectToScrollAxis(Lime.Vector2 vector);
	}
}
