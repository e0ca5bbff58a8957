/*
 * Builds a list view with a slider from a frame, taking the slider parts from the frame's children
 * named SliderGroup and SliderBG; it adds nothing else.
 */
using Lime;

namespace Match
{
	public class CityListView : ListViewWithSliderBG
	{
		public CityListView(Frame frame, ScrollDirection scrollDirection = ScrollDirection.Vertical, bool processChildrenFirst = false) : base(frame, frame["SliderGroup"].AsWidget, frame["SliderBG"].AsWidget, scrollDirection, processChildrenFirst)
		{
		}
	}
}
