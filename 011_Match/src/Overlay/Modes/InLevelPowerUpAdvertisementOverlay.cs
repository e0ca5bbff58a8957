/*
 * Advertisement debug page for the in-level power-up ad; after the base lines it adds the
 * restriction reason from a static hook, if one has been set.
 */
using Match.Advertisement;
using System;

namespace Match.Overlay.Modes
{
	public class InLevelPowerUpAdvertisementOverlay : Advertisement
	{
		public static Func<string> UpdateRestrictionReasonOnCurrentLevel;

		public InLevelPowerUpAdvertisementOverlay() : base(new InLevelPowerUpAdvertisement())
		{
		}

		public override void Update(float delta)
		{
			base.Update(delta);

			if (UpdateRestrictionReasonOnCurrentLevel != null) {
				AddInfoString(UpdateRestrictionReasonOnCurrentLevel());
			}
		}
	}
}
