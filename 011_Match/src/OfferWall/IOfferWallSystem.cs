/*
 * Offer wall contract: Init registers an int currency-earned callback and a post-init callback,
 * and spending and balance results arrive through bool and int callbacks rather than return
 * values.
 */
using System.Collections.Generic;
using System;

namespace Match.OfferWall
{
	public interface IOfferWallSystem
	{
		void InitOfferWallPlacements(List<OfferWallLocation> offerWallLocations);
		
		void Init(Action<int> onCurrencyEarned, Action onAfterInitialize);
		void ShowOfferWall(string id, Action afterShow);
		bool IsOfferWallReady(string id);
		bool CheckDeviceCompatibility();
		void SetUserId(string id);
		void SpendCurrency(int count, Action<bool> spendCurrencyCallback);
		void RequestBalance(Action<bool, int> getCurrentBalanceCallback);

		void SetDebugBalanceCheatOnly(int count);
	}
}
