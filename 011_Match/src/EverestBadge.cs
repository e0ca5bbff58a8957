/*
 * Chooses the icon scene: HardEverest uses HardEverestPromoBadge and any other city uses
 * EverestPromoBadge; all other behaviour is inherited.
 */
using System;
using Lime;

namespace Match
{
	public class EverestBadge : EventCityBadge
	{

		public EverestBadge(City city, Action onClick, Action onDoubleTap) : base(city, onClick, onDoubleTap, city == City.HardEverest ? "HardEverestPromoBadge" : "EverestPromoBadge")
		{
		}
	}
}
