/*
 * Base for timed game events: subclasses supply the state, unlock range, progress and level
 * threshold, and the shared checks combine them. An event is available once enough levels are
 * completed and, optionally, once the server time falls inside the unlock range.
 */
using System;
using Lime;
using Match.Social;

namespace Match
{
	public abstract class GameEventState
	{
		public abstract DateTime GetCompletionTime();
		public abstract DateTime GetActivationTime();
	}

	public abstract class GameEvent
	{
		public abstract GameEventState GetState();
		
		protected abstract Config GetConfig();

		protected abstract GameProgress GetGameProgress();

		protected abstract SocialDatabase GetSocialDatabase();

		protected abstract UnlockRange GetUnlockRange();

		protected abstract int GetMinCompletedLevel();

		protected abstract void SaveProgress();

		public virtual bool IsActive()
		{
			var gameEventState = GetState();
			var unlockRange = GetUnlockRange();

			// IsAvailable runs first, and the null check on the state guards both time lookups.
			// The event is active when its activation time lies inside the range and its
			// completion time does not.
			return
				IsAvailable() &&
				gameEventState != null &&
				unlockRange.IsEffectiveInclusive(gameEventState.GetActivationTime()) &&
				!unlockRange.IsEffectiveInclusive(gameEventState.GetCompletionTime());
		}

		public virtual bool IsAllDependenciesLoaded()
		{
			return true;
		}

		public virtual bool IsAvailable(bool checkUnlockRange = true)
		{
			return CheckAvailability(checkUnlockRange);
		}

		protected bool CheckAvailability(bool checkUnlockRange = true)
		{
			var gameProgress = GetGameProgress();

			var minCompletedLevel = GetMinCompletedLevel();
			var unlockRange = GetUnlockRange();

			var isLevelsCompletedCriteriaPassed = gameProgress.CalcTotalLevelsCompletedInFlow() >= minCompletedLevel;
			var unlockTime = TimeServer.GetTime(false);
			var unlockRangeCriteriaPassed = unlockRange.IsEffectiveInclusive(unlockTime);

			// With checkUnlockRange false only the level count matters, although the server time
			// is still fetched. For example, a threshold of 20 with 19 completed levels fails
			// either way.
			return isLevelsCompletedCriteriaPassed && (!checkUnlockRange || unlockRangeCriteriaPassed);
		}
	}
}
