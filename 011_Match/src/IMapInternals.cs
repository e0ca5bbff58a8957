/*
 * Map-screen operations that other code calls on the map. They cover flags gating dialogs and
 * promos, badge access, lives, a task list that takes iterator tasks, showing and hiding the map
 * and its UI, and entry points to the passport, store and reward calendar.
 * DisableBackButtonHandling is the only settable property.
 */
using System.Collections.Generic;
using Yuzu;
using Lime;
using Match.Components;

namespace Match
{
	public interface IMapInternals
	{
		bool DisableBackButtonHandling { get; set; }
		bool CanShowPromo { get; }
		bool CanShowDialogs { get; }
		bool SuppressPromoDialog { get; }
		bool CanShowBadge { get; }
		BadgeManager BadgeManager { get; }
		Lives LivesComponent { get; }

		bool CanShowMapFlowEvents();

		void ShowPopups();

		void OnDialogShown(Dialog dialog);

		void OnDialogClosed();

		void AddTask(IEnumerator<object> taskEnumerator, object tag = null);

		TaskList Tasks { get; }

		City? City { get; }

		void RefreshMoneyAndResources();

		void OnPromoOkButtonPressed();

		T GetBadge<T>() where T : Badge;

		void Close();

		bool IsCityMap { get; }
		bool HasBadgeManager { get; }
		bool IsHidden { get; }
		void HideMap();
		void ShowHiddenMap();
		bool IsClosingOrClosed { get; }
		PassportBehaviourComponent PassportComponent { get; }

		void OpenPassport();
		bool CanShowRewardCalendar(bool won, int loseCount);
		void OpenStore(ShopPages page);
		void HideUI();
		void ShowUI();
	}
}
