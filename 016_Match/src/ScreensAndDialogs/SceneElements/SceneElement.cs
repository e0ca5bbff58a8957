using Lime;

namespace Match.ScreensAndDialogs.SceneElements
{
	/// <summary>
	/// Helper class to wrap arbitrary sceene elements.
	/// </summary>
	abstract class SceneElement
	{
		public Widget Root;

		/// <summary>
		/// A null animation leaves the root's current animation unchanged.
		/// </summary>
		protected SceneElement(Widget root, string animation = null)
		{
			this.Root = root;

			if (animation != null)
			{
				root.RunAnimation(animation);
			}
		}
	}
}
