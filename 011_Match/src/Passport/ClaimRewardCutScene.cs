/*
 * Holds running totals for a claim-reward cut scene and turns fractional per-step amounts into
 * whole coin, booster and voucher flights. Each Fly method adds the amount to its remainder,
 * forwards only the whole part to its action delegate, and subtracts that part from both the
 * remainder and the total. The totals and actions must therefore be set before the first call.
 */
using System.Collections.Generic;
using Lime;

namespace Match.Passport
{
	public class ClaimRewardCutScene
	{
		public System.Action<Widget, int, int> FlyVoucherAction;
		public System.Action<Widget, int, int> FlyCoinsAction;
		public System.Action<Widget, int, int, List<ChestBonus>> FlyBoostersAction;
		
		public int TotalCoins;
		public int TotalBoosters;
		public int TotalVouchers;
		
		public float CoinsPerCity;
		public float BoostersPerCity;
		public float VouchersPerCity;
	
		public float RemainedCoins;
		public float RemainedBoosters;
		public float RemainedVouchers;

		public List<ChestBonus> Rewards;
		
		/// <summary>
		/// Example: TotalCoins 3, amount 1.25 twice. The first call flies 1, leaving 0.25 with
		/// total 2. On the second call the remainder of 1.5 exceeds the total minus one, so it is
		/// raised to 2 and both coins fly, leaving 0.
		/// </summary>
		public void FlyCoins(Widget source, int flyAmount, float amount)
		{
			RemainedCoins += amount;
			if (RemainedCoins > TotalCoins - 1) {
				RemainedCoins = (float) TotalCoins;
			}
			int floorCoins = (int) RemainedCoins;
			if (floorCoins > 0) {
				FlyCoinsAction(source, flyAmount, floorCoins);
				RemainedCoins -= floorCoins;
				TotalCoins -= floorCoins;
			}	
		}

		public void FlyBoosters(Widget source, int flyAmount, float amount)
		{
			RemainedBoosters += amount;
			if (RemainedBoosters > TotalBoosters - 1) {
				RemainedBoosters = (float) TotalBoosters;
			}
			int floorBoosters = (int) RemainedBoosters;
			if (floorBoosters > 0) {
				FlyBoostersAction(source, flyAmount, floorBoosters, Rewards);
				RemainedBoosters -= floorBoosters;
				TotalBoosters -= floorBoosters;
			}			
		}

		public void FlyVouchers(Widget source, int flyAmount, float amount)
		{
			RemainedVouchers += amount;
			if (RemainedVouchers > TotalVouchers - 1) {
				RemainedVouchers = (float)TotalVouchers;
			}
			int floorVouchers = (int)RemainedVouchers;
			if (floorVouchers > 0) {
				FlyVoucherAction(source, flyAmount, floorVouchers);
				RemainedVouchers -= floorVouchers;
				TotalVouchers -= floorVouchers;
			}	
		}
	}
}
