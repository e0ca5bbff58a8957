namespace Match.Advertisement
{
	/// <summary>
	/// Advertisement system, allows to show and reload specific advertisements
	/// and manage their availability & capping.
	/// The rewarded video and interstitial are separated, and each subsystem
	/// allows to show ads. There could be different ids for advertisements,
	/// which could be set in game configuration
	/// </summary>
	public interface IAdvertisementSystem
	{
		/// <summary>
		/// Other members are expected to be used only after Init has run and IsInitialized is true.
		/// </summary>
		bool IsInitialized { get; }
		void Init();
		void Dispose();
		bool CheckDeviceCompatibility();
		void ValidateIntegration();
		void SetUserId(string id);
		void DoLaunchTestSuite();
		/// <summary>
		/// Rewarded video and interstitial each have their own subsystem.
		/// </summary>
		IAdvertisementSubSystem RewardedVideoSubSystem { get; }
		IAdvertisementSubSystem InterstitialSubSystem { get; }
	}
}
