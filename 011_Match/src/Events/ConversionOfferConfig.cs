/*
 * One offer: the chest bonuses it grants and its wheel tier.
 */
using System.Collections.Generic;

namespace Match.Events
{
	public class ConversionOfferConfig
	{
		public List<ChestBonusConfig> Content;
		public int WheelTier;
	}
}
