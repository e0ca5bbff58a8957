namespace Match.Shop
{
	/// <summary>
	/// An event that ends the wait for a removed offer's fly-out.
	/// </summary>
	public interface IOfferRemovalSkipper
	{
	}
}
