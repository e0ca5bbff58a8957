/*
 * Paces the reward fly-out by adding fractional per-step amounts of coins, boosters and vouchers
 * and firing the matching callback only once a whole unit has built up. Each Fly method adds to
 * its remainder, snaps it to the total once it comes within one of it, then flies the integer part
 * and subtracts it from both the remainder and the total. The totals and the three callbacks must
 * be set before any Fly call.
 */
namespace Match.Passport
{
	using System;
	using System.Collections.Generic;
	using Lime;

	internal class ClaimRewardCutScene
	{
		public Action<Rectangle, int, int> FlyVoucherAction;
		public Action<Rectangle, int, int> FlyCoinsAction;
		public Action<Rectangle, int, int, List<ChestBonus>> FlyBoostersAction;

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

		public void FlyCoins(Rectangle rectangle, int flyAmount, float amount)
		{
			RemainedCoins += amount;
			// Worked example: TotalCoins 10, RemainedCoins 0, amount 2.5 gives flyCnt 2, remainder
			// 0.5 and total 8; the snap means the last fraction is flown rather than left over.
			if (RemainedCoins > TotalCoins - 1) {
				RemainedCoins = TotalCoins;
			}
			var flyCnt = (int)RemainedCoins;

			if (flyCnt > 0) {
				FlyCoinsAction(rectangle, flyAmount, flyCnt);
				RemainedCoins -= flyCnt;
				TotalCoins -= flyCnt;
			}
		}

		public void FlyBoosters(Rectangle rectangle, int flyAmount, float amount)
		{
			RemainedBoosters += amount;
			if (RemainedBoosters > TotalBoosters - 1) {
				RemainedBoosters = TotalBoosters;
			}
			var flyCnt = (int)RemainedBoosters;

			if (flyCnt > 0) {
				FlyBoostersAction(rectangle, flyAmount, flyCnt, Rewards);
				RemainedBoosters -= flyCnt;
				TotalBoosters -= flyCnt;
			}
		}

		public void FlyVouchers(Rectangle rectangle, int flyAmount, float amount)
		{
			RemainedVouchers += amount;
			if (RemainedVouchers > TotalVouchers - 1) {
				RemainedVouchers = TotalVouchers;
			}
			var flyCnt = (int)RemainedVouchers;

			if (flyCnt > 0) {
				FlyVoucherAction(rectangle, flyAmount, flyCnt);
				RemainedVouchers -= flyCnt;
				TotalVouchers -= flyCnt;
			}
		}
	}
}
