/*
 * Ad system for platforms without ads: it acts as its own rewarded and interstitial subsystem,
 * never reports being initialized or ready, and answers every show request with NotAvailable.
 */
using Lime;

namespace Match.Advertisement.Systems
{
	public class DummyAdvertisementSystem : IAdvertisementSystem, IAdvertisementSubSystem
	{
		public bool IsInitialized => false;
		public bool CheckDeviceCompatibility() => false;
		public bool ReadyToShow => false;
		public bool IsLoading => false;
		public IAdvertisementSubSystem RewardedVideoSubSystem => this;
		public IAdvertisementSubSystem InterstitialSubSystem => this;

		public void Init()
		{ }

		public void Dispose()
		{ }

		public bool IsAdvertisementCapped(string a)
		{
			return false;
		}

		public void ValidateIntegration()
		{
			Logger.Write("Advertisement: Dummy advertisement system successfully integrated");
		}

		public void SetUserId(string id)
		{ }

		public void DoLaunchTestSuite()
		{ }

		/// <summary>
		/// Setting NotAvailable at once lets WaitTillEnd end right after its first wait; the alert
		/// only appears when cheats are enabled.
		/// </summary>
		public void ShowAdvertisement(string id, AdvertisementPendingResult result)
		{
			if (Globals.CheatsEnabled)
			{
				new AlertDialog("Unfortunately, this platform does not support advertisement", Layer.Alert);
			}
			result.SetStatus(AdvertisementStatus.NotAvailable);
		}

		public void LoadAdvertisement() { }
	}
}
