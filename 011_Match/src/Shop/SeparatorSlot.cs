/*
 * Spacer slot between shop items, sized from its Mask widget.
 */
using System.Collections.Generic;
using Lime;

namespace Match.Shop
{
	public class SeparatorSlot : BasicSlot
    {
		protected override string ScenePath => "Shell/UiScenes/Shop/CoinsFrame/Separator";

        public SeparatorSlot()
		{

		}

		protected override IEnumerator<object> InitializeTask()
		{
            Root.Id = "Separator";
			yield break;
		}

		protected override void OrientationApplied()
		{
            var size = Root["Mask"].Size * Root["Mask"].Scale;
            if (The.Application.IsPortraitOrientation)
            {
                // Portrait swaps width and height, so a 20x400 mask becomes a 400x20 slot.
                size = new Vector2(size.Y, size.X);
            }

            // All three sizes are set so layout cannot stretch the separator.
            Root.LayoutConstraints.MinSize = Root.LayoutConstraints.MaxSize = Root.Size = size;
		}
	}
}
