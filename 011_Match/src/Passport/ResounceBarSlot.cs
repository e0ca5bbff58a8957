/*
 * Shows one city's tech, science and art resource amounts, read from that city's progress data.
 */
using System;
using Lime;

namespace Match.Passport
{
	namespace Slots
	{
		public class ResounceBarSlot : SlotWithTip
		{
            /// <summary>
            /// The tip highlight targets the whole slot instead of its SlotGroup child.
            /// </summary>
            protected override Widget GetTipTarget() => Root;

            public ResounceBarSlot(City city, Widget root, PassportController passport) : base(root, passport)
			{
				var resources = The.Progress.GetCityData(city).Resources;

				Root["TechAmount"].Text = resources.Tech.Localize();
				Root["ScienceAmount"].Text = resources.Science.Localize();
				Root["ArtAmount"].Text = resources.Art.Localize();
            }
        }
    }
}
