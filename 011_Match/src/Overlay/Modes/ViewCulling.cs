/*
 * Scans every widget under the world for a ViewCullerComponent, attaches the culler presenter to
 * each owner and counts the cullers. It also counts how many are culled and, among those, how many
 * are hidden or frozen.
 */
using Lime;
using System.Linq;
using TravelMatch.Types;

namespace Match.Overlay.Modes
{
	public class ViewCulling : OverlayMode
	{
		public ViewCulling() : base("ViewCulling") { }

		public override void Update(float delta)
		{
			int cullerCount = 0;
			int culledCount = 0;
			int hiddenCount = 0;
			int frozenCount = 0;

			foreach (var culler in The.World.DescendantsOf<Widget>().Select(w => w.Components.Get<ViewCullerComponent>())
				.Where(c => c != null))
			{
				// This runs on every update, once for each culler found.
				culler.Owner.CompoundPostPresenter.AddOnce(ViewCullerComponent.Presenter);
				cullerCount++;

				if (culler.IsCulled)
				{
					culledCount++;
					// Hidden and frozen counts only include culled widgets, so neither can exceed
					// the culled count.
					if (culler.HideCulled)
						hiddenCount++;
					if (culler.FreezeCulled)
						frozenCount++;
				}
			}

			AddInfoString($"View cullers: {cullerCount}");
			AddInfoString($"Culled: {culledCount}");
			AddInfoString($"Hidden by culler: {hiddenCount}");
			AddInfoString($"Frozen by culler: {frozenCount}");
		}
	}
}
