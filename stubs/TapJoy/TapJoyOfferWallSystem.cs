// Stand-in for the platform's offer wall system (IOfferWallSystem over the TapJoy offer wall SDK, whose rewards the inbox
// names TapJoyRequest), which is not in the tree; compiled into 011's project, since it implements 011's interface.
// No offer network is reached here: the system initializes at once with the game's placements registered, no wall is
// ever ready, and the balance is 0 unless a cheat sets it; a spend takes from it.
using System;
using System.Collections.Generic;

namespace Match.OfferWall
{
	public class TapJoyOfferWallSystem : IOfferWallSystem
	{
		readonly List<OfferWallLocation> placements = new List<OfferWallLocation>();
		int balance;

		public void InitOfferWallPlacements(List<OfferWallLocation> offerWallLocations) => placements.AddRange(offerWallLocations);

		public void Init(Action<int> onCurrencyEarned, Action onAfterInitialize)
		{
			InitOfferWallPlacements(new List<OfferWallLocation>(Enum.GetValues<OfferWallLocation>()));
			onAfterInitialize();
		}

		// No wall is loaded, so none shows.
		public void ShowOfferWall(string id, Action afterShow) { }

		public bool IsOfferWallReady(string id) => false;

		public bool CheckDeviceCompatibility() => true;

		public void SetUserId(string id) { }

		public void SpendCurrency(int count, Action<bool> spendCurrencyCallback)
		{
			var spent = count <= balance;
			if (spent) {
				balance -= count;
			}
			spendCurrencyCallback(spent);
		}

		public void RequestBalance(Action<bool, int> getCurrentBalanceCallback) => getCurrentBalanceCallback(true, balance);

		public void SetDebugBalanceCheatOnly(int count) => balance = count;
	}
}
