namespace Match
{
	/// <summary>Collectible character ids of the side-order configs; each id is its own name (see ComicCon2019_).</summary>
	public static class CollectibleCharactersNames
	{
		public const string ChicagoArtist = nameof(ChicagoArtist);
		public const string ChicagoComedian = nameof(ChicagoComedian);
		public const string ChicagoRestaurantWorker = nameof(ChicagoRestaurantWorker);
		public const string ChicagoSportsFan = nameof(ChicagoSportsFan);
		public const string Familyofcomicfans = nameof(Familyofcomicfans);
		public const string Fathercomicfans = nameof(Fathercomicfans);
	}
}
