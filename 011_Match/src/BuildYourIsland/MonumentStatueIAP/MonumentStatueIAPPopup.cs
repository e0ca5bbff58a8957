/*
 * Offers the monument statue purchase as a map popup. It shows only while the statue event is
 * active and its unlock window does not cover the stored omission date, and then only if the
 * guardian checks pass. Showing hides the map UI, waits for the dialog to disappear, restores the
 * UI and raises Purchased when the dialog reports a purchase.
 */
using System.Collections.Generic;
using static Match.Popup;

namespace Match.BuildYourIsland.MonumentStatueIAP
{
	public class MonumentStatueIAPPopup : EventPopup<MonumentStatueIAP>
	{
		public System.Action Purchased;

		public MonumentStatueIAPPopup(MonumentStatueIAP evt) : base(evt) { }

		public override PopupProgress GetPopupProgress()
		{
			return @event.IslandEvent.Progress.GetMonumentStatuePopupProgress(@event.StatueId);
		}

		public override bool ShouldShow(bool promoConfigEnabled, System.DateTime now, bool ignoreGuardians)
		{
			if(@event.IsActive() && !@event.UnlockRange.IsEffective(GetPopupProgress().OmissionDate))
				return CheckGuardians(promoConfigEnabled, now, ignoreGuardians);
			return false;
		}

		public override IEnumerator<object> ShowTask(GlobalMap map)
		{
			map.HideUI();
			var dialog = new MonumentStatueIAPDialog(@event);
			yield return dialog.WaitForDisappear();
			map.ShowUI();

			if(dialog.IsPurchased)
				Purchased?.Invoke();
		}
	}
}
