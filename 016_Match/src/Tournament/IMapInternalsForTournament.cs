/*
 * Declares what tournament code needs from the map: whether promos and dialogs may show, task
 * scheduling, the badge widget and refresh callbacks.
 */
using Lime;
using System.Collections.Generic;

namespace Match.Tournament
{
	public interface IMapInternalsForTournament
	{
		bool CanShowPromo { get; }
		bool CanShowDialogs { get; }
		void OnDialogShown(Dialog dialog);
		void AddTask(IEnumerator<object> taskEnumerator);
		Widget TournamentBadge { get; }
		City? City { get; }

		void RefreshMoneyAndResources();

		void OnPromoOkButtonPressed();

	}
}
