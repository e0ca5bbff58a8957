/*
 * Event city badge for a reskinnable city. It records the city's reskin id at construction. It
 * hides when resources are missing, when the reskin config is completed, or when the city's
 * current reskin id differs from the recorded one. Equality also compares that id.
 */
using System;
using Lime;
using Match.ReskinnableCity;

namespace Match
{
	public class ReskinnableCityBadge : EventCityBadge
	{
		protected string cityId;

		public ReskinnableCityBadge(City city, Action onClick, Action onDoubleClick) : base(city, onClick, onDoubleClick, "PromoBadge")
		{
			// Snapshot compared later; if the city switches to another reskin, this badge hides.
			cityId = ReskinnableCityConfig.GetReskinnableCityId(city);
		}

		public override bool ShouldShow()
		{
			return base.ShouldShow() &&
			       city.IsResourcesAvailable() &&
			       !ReskinnableCityConfig.GetConfig(city).IsCompleted() &&
			       ReskinnableCityConfig.GetReskinnableCityId(city) == cityId;
		}

		public override bool ShouldHide()
		{
			return base.ShouldHide() ||
			       !city.IsResourcesAvailable() ||
			       ReskinnableCityConfig.GetConfig(city).IsCompleted() ||
				   (ReskinnableCityConfig.GetReskinnableCityId(city) != cityId);
		}

		public override bool Equals(object obj)
		{
			return base.Equals(obj) && cityId == ((ReskinnableCityBadge)obj).cityId;
		}
	}
}
