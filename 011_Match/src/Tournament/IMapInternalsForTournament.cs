/*
 * Gives tournament code a narrow view of the map: checks for showing promos and dialogs, the badge
 * widget, the city, task queueing, a resource refresh and a badge lookup by type.
 */
using Lime;
using Yuzu;
using Match;
using System.Collections.Generic;
using System.Collections.Concurrent;

namespace Match.Tournament
{
	public interface IMapInternalsForTournament
	{
		bool CanShowPromo { get; }
		bool CanShowDialogs { get; }
		void OnDialogShown(Dialog dialog);
		Lime.Widget TournamentBadge { get; }
		City? City { get; }
		void AddTask(System.Collections.Generic.IEnumerator<object> taskEnumerator);
		void RefreshMoneyAndResources();
		void OnPromoOkButtonPressed();
		T GetBadge<T>() where T : Badge;
	}
}
