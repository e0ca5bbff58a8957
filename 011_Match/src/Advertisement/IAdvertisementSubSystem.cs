namespace Match.Advertisement
{
	/// <summary>
	/// Advertisement subsystem, allows to show and reload specific advertisements
	/// for each advertisement type (Rewarded, Interstitial, etc).
	/// </summary>
	public interface IAdvertisementSubSystem
	{
		/// <summary>
		/// The result object receives the outcome of the show.
		/// </summary>
		void ShowAdvertisement(string id, AdvertisementPendingResult result);
		bool ReadyToShow { get; }
		bool IsLoading { get; }
		/// <summary>
		/// A capped id is one whose ad should not be shown now.
		/// </summary>
		bool IsAdvertisementCapped(string id);
		void LoadAdvertisement();
	}
}
