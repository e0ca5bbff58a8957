/*
 * Event city badge that hands "PromoBadge" to its base.
 */
namespace Match
{
	using System;

	public class BigBarrierReefBadge : EventCityBadge
	{
		public BigBarrierReefBadge(City city, Action onClick, Action onDoubleTap) : base(city, onClick, onDoubleTap, "PromoBadge")
		{
		}
	}
}
