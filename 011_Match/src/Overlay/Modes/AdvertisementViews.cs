/*
 * Debug overlay page that prints the voluntary ad-view tracker each frame: its last update, its
 * view counts over 1 to 28 days, and its raw entries.
 */
using System;
using System.Linq;
using Lime;
using Match.Analytics;

namespace Match.Overlay.Modes
{
	public class AdvertisementViews : OverlayMode
	{
		public AdvertisementViews() : base("AdvertisementViews")
		{
		}

		public override void Update(float delta)
		{
			var data = The.Progress.AdvertisementProgress.VoluntaryViewsTracker;
			AddInfoString($"LastUpdate: {data.LastUpdateDate}");
			AddInfoString($"Views for 1 day: {data.CountFor(1)}");
			AddInfoString($"Views for 7 days: {data.CountFor(7)}");
			AddInfoString($"Views for 14 days: {data.CountFor(14)}");
			AddInfoString($"Views for 21 days: {data.CountFor(21)}");
			AddInfoString($"Views for 28 days: {data.CountFor(28)}");
			AddInfoString("Raw:");
			// Four rows of seven entries show the first 28 raw values; if the tracker holds fewer,
			// the rows just come out shorter or empty.
			for (var i = 0; i < 4; i++) {
				AddInfoString(string.Join(',', data.Entries.Skip(i * 7).Take(7)));
			}
		}
	}
}
