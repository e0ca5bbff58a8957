/*
 * Holds coin pack amounts as delegates, so each property read calls its function and returns the
 * current value rather than one fixed at construction.
 */
using System;

namespace Match
{
	public class CoinPackAmounts
	{
		private Func<int[]> getRegularCoinPackAmounts;
		private Func<int> getKingPackAmount;
		private Func<int> getTier1PromoPackAmount;

		public int[] RegularAmounts => getRegularCoinPackAmounts();
		public int KingPackAmount => getKingPackAmount();
		public int Tier1PromoAmount => getTier1PromoPackAmount();

		public CoinPackAmounts(Func<int[]> getRegularCoinPackAmounts, Func<int> getKingPackAmount, Func<int> getTier1PromoPackAmount) {
			this.getRegularCoinPackAmounts = getRegularCoinPackAmounts;
			this.getKingPackAmount = getKingPackAmount;
			this.getTier1PromoPackAmount = getTier1PromoPackAmount;
		}
	}
}
