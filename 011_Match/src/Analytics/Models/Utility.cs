/*
 * Derives player metrics from GameProgress for the estimation models and picks RepurchaseModel for
 * payers, ConversionModel otherwise. The rates divide as doubles, so a zero divisor yields
 * infinity or NaN instead of an exception.
 */
namespace Match.Analytics.Models
{
	using System.Linq;

	public static class Utility
	{
		public static int GetActiveDays(GameProgress progress)
		{
			return progress.ActiveDaysTracker.Entries.Count(e => e > 0);
		}

		public static int GetPurchasesCount(GameProgress progress)
		{
			return progress.TransactionTracker.Entries.Sum();
		}

		public static double GetActiveDaysPerc(GameProgress progress)
		{
			// Example: 14 active days gives 0.5.
			return GetActiveDays(progress) * 1.0 / 28;
		}

		public static int GetDaysFromPurchase(GameProgress progress, System.DateTime now)
		{
			// Truncates toward zero: 2.9 days gives 2.
			return (int)(now - progress.LastPurchaseTime).TotalDays;
		}

		public static double GetPurchasesPerDay(GameProgress progress)
		{
			return GetPurchasesCount(progress) * 1.0 / GetActiveDays(progress);
		}

		public static double GetProgress(GameProgress gameProgress)
		{
			var config = The.Config;
			var cities = Toolbox.EnumerateAvailableCitiesInFlow(config).ToArray();
			// The current city's 1-based position; the second of eight gives 0.25.
			return (Toolbox.IndexOf<City>(cities, gameProgress.GetCurrentCity(config)) + 1) * 1.0 / cities.Length;
		}

		public static double GetEstimationByPayerStatus(GameProgress progress, System.DateTime now, bool isPayer)
		{
			if (isPayer)
			{
				return RepurchaseModel.GetEstimation(progress, now);
			}

			return ConversionModel.GetEstimation(progress, now);
		}
	}
}
