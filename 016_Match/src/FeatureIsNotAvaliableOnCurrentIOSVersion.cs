/*
 * Fixed alert telling the player to update iOS to use a feature.
 */
using Lime;

namespace Match
{
	public class FeatureIsNotAvaliableOnCurrentIOSVersion : AlertDialog
	{
		public FeatureIsNotAvaliableOnCurrentIOSVersion():
			base("[14047]That feature is not available on current iOS version, please update your device"){}
	}
}
