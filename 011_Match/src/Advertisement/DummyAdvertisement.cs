/*
 * Placement with only a location; every config, enablement and restriction rule is inherited.
 */
namespace Match.Advertisement
{
	public class DummyAdvertisement : Advertisement
	{
		private AdvertisementLocation location;

		public override AdvertisementLocation Location => location;

		public DummyAdvertisement(AdvertisementLocation location)
		{
			this.location = location;
		}
	}
}
