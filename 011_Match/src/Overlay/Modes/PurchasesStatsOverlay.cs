/*
 * Debug page for purchase statistics from player progress. It shows first and last purchase times,
 * transaction counts from both the old and the new counter, lifetime and average order value, and
 * the monthly sums.
 */
using System;
using System.Linq;

namespace Match.Overlay.Modes
{
	public class PurchasesStatsOverlay : OverlayMode
	{
		public PurchasesStatsOverlay() : base("PurchasesStats")
		{
		}

		public override void Update(float delta)
		{
			AddInfoString($"FirstPurchaseTime: {The.Progress.FirstPurchaseTime}");
			AddInfoString($"LastPurchaseTime: {The.Progress.LastPurchaseTime}");
			AddInfoString($"Transactions(old) : {The.Progress.NumTransactions}");
			AddInfoString($"Transactions(new) : {The.Progress.PurchasesProgress.NumTransactions}");
			AddInfoString($"LTV: {The.Progress.PurchasesProgress.PurchasesValueTotal}");
			AddInfoString($"AOV: {The.Progress.PurchasesProgress.PurchasesValueAverage}");
			var valueForLastMonth = The.Progress.PurchasesProgress.PurchasesValueStats.Entries.Sum();
			var transactionsForLastMonth = The.Progress.TransactionTracker.Entries.Sum();
			AddInfoString($"ValueForLastMonth: {valueForLastMonth}");
			// The average is summed value over summed transactions, so a value of 30 over 3
			// transactions shows 10.
			AddInfoString($"AverageValueForLastMonth: {valueForLastMonth / transactionsForLastMonth}");
			AddInfoString($"TransactionsForLastMonth: {transactionsForLastMonth}");
			AddInfoString($"ValueLastUpdate: {The.Progress.PurchasesProgress.PurchasesValueStats.LastUpdateDate}");
		}
	}
}
