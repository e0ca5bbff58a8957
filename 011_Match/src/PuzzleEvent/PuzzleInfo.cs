/*
 * Wraps one puzzle event city. The constructor resolves its id, its data from the given or global
 * progress, and its config. The methods classify the puzzle as completed, unfinished, coming soon,
 * active or available in the passport, using the server time.
 */
using System;
using System.Reflection.Emit;
using Lime;
using Match.ScreensAndDialogs.Map;

namespace Match.PuzzleEvent
{
	public class PuzzleInfo
	{
		public readonly City City;
		public readonly string EventName;
		public readonly CityData CityData;
		public readonly PuzzleEventConfig Config;

		public PuzzleInfo(City city, GameProgress progress = null)
		{
			City = city;
			EventName = city.Id();
			// When progress is null, the global progress is used.
			CityData = city.Data(progress ?? The.Progress);
			Config = The.Config.GetPuzzleEventConfig(city);
		}

		public bool IsCompleted()
		{
			return CityData.ClaimedReward;
		}
		
		public TimeSpan GetTimeLeft()
		{
			return City.GetUnlockRemainingTime();
		}

		public bool ShouldShowIndicationBadge()
		{
			// Reads the global progress, not the progress passed to the constructor.
			return The.Progress.PuzzleEventData.GetPuzzleEventProgress(City).ShouldShowIndicationBadge;
		}

		public bool IsUnfinishedNonActivePuzzle()
		{
			var now = TimeServer.GetTime();
			// All three must hold: the unlock range ended, any prolongation ended, and the reward
			// is unclaimed.
			return Config.UnlockRange.End < now && // Event outdated
				   CityData.UnlockedUntil < now && // Prolongation ended
				   !IsCompleted(); // Not completed
		}

		public bool IsComingSoonPuzzle()
		{
			return Config.UnlockRange.Begin > TimeServer.GetTime();
		}

		// Either promo event city or unfinished nonactive event
		public bool IsActivePuzzle(bool checkProlongations = false)
		{
			if (!IsCompleted() && Config.Enable)
			{
				if (City.IsUnlockedByPromo())
					return true;
				// Prolongations count only when checkProlongations is true, so by default only a
				// promo unlock makes an unclaimed, enabled puzzle active.
				if (checkProlongations && CityData.UnlockedUntil > TimeServer.GetTime())
					return true;
			}
			return false;
		}

		public bool IsAvailableInPassportCollection()
		{
			// True once the unlock range has begun, even after it has ended.
			return Config.Enable && TimeServer.GetTime() > Config.UnlockRange.Begin;
		}
	}
}
