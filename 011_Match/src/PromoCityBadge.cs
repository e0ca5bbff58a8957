/*
 * Event city badge that uses the default PromoBadge icon scene.
 */
using System;

namespace Match
{
	public class PromoCityBadge : EventCityBadge
	{
		public PromoCityBadge(City city, Action onClick, Action onDoubleTap) : base(city, onClick, onDoubleTap, "PromoBadge")
		{
		}
	}
}
