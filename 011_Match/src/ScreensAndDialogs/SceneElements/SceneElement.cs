/*
 * Stores the root widget and, if an animation name is given, runs it during construction.
 */
using Lime;

namespace Match.ScreensAndDialogs.SceneElements
{
	internal abstract class SceneElement
	{
		public Widget Root;

		protected SceneElement(Widget root, string animation = null)
		{
			Root = root;
			if (animation != null) {
				root.RunAnimation(animation);
			}
		}
	}
}
