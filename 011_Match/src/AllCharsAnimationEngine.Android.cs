/*
 * Runs the marker with the suffix of the first active seasonal skin, tested in a fixed order, and
 * falls back to the plain marker when no skin is active or that run fails; carnival is passed over
 * when the constructor flag is set.
 */
using Lime;

namespace Match
{
	public class AllCharsAnimationEngine : DefaultAnimationEngine
	{
		bool suppressCarnival;

		public AllCharsAnimationEngine (bool suppressCarnival)
		{
			this.suppressCarnival = suppressCarnival;
		}

		public override bool TryRunAnimation (Animation animation, string markerId, double animationTimeCorrection = 0)
		{
			var postfix = "";
			if (Toolbox.ChristmasSkin ()) {
				postfix = "[ChristmasSkin]";
			} else if (Toolbox.CarnivalSkin () && !suppressCarnival) {
				postfix = "[CarnivalSkin]";
			} else if (Toolbox.HalloweenSkin ()) {
				postfix = "[HalloweenSkin]";
			} else if (Toolbox.HalloweenMuertosSkin ()) {
				postfix = "[HalloweenMuertosSkin]";
			} else if (Toolbox.StPatrickSkin ()) {
				postfix = "[StPatrick]";
			} else if (Toolbox.EasterSkin ()) {
				postfix = "[Easter]";
			}

			// Example: with only the Easter skin on, marker "Win" tries "Win[Easter]" first, then
			// "Win".
			if (postfix != "" && base.TryRunAnimation (animation, markerId + postfix))
				return true;
			return base.TryRunAnimation (animation, markerId);
		}
	}
}
