/*
 * Shows an extra-lives badge for the first time by requesting it, waiting until it is shown,
 * scrolling to it, then playing its reveal.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ExtraLives
{
	public static class BadgeManagerExtension
	{
		public static IEnumerator<object> ShowExtraLivesBadgeFirstTimeTask(this BadgeManager badgeManager, Badge badge)
		{
			IEnumerator<object> showTask = badge.RequestShowTask();
			// The first step sets the show request before waiting, and the rest resumes at the
			// final yield.
			showTask.MoveNext();

			yield return Task.WaitWhile(() => !badge.Shown);

			yield return badgeManager.ScrollToTask(badge);
			yield return showTask;
		}
	}
}
