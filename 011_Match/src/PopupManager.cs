/*
 * Queues popups and shows them one at a time from a coroutine, waiting on an external gate between
 * them.
 */
using System;
using System.Collections.Generic;
using Match.Testing;

namespace Match
{
	public class PopupManager
	{
		public IReadOnlyList<Popup> PendingPopups
		{
			get
			{
				return this.pendingPopups.AsReadOnly();
			}
		}

		public IReadOnlyList<Popup> ShownPopups
		{
			get
			{
				return this.shownPopups.AsReadOnly();
			}
		}

		public PopupManager(Func<bool> canShowPopups)
		{
			this.canShowPopups = canShowPopups;
		}

		public Popup GetPopup(Type type)
		{
			// Matches the exact runtime type, not subclasses; returns null if none is pending.
			return this.pendingPopups.Find((Popup p) => p.GetType() == type);
		}

		public void AddPopup(Popup popup)
		{
			this.pendingPopups.Add(popup);
		}

		public IEnumerator<object> TryShowPopupsTask(GlobalMap globalMap)
		{
			this.Busy = true;
			this.shownPopups.Clear();
			// Iterates a snapshot so check-once popups can be removed from pendingPopups mid-loop.
			foreach (Popup popup in this.pendingPopups.ToArray())
			{
				bool promoConfigEnabled = popup.IsPromoConfigEnabled();
				DateTime now = TimeServer.GetTime();
				popup.ResetShownCountAtNewDay(promoConfigEnabled, now);
				bool shouldShow = popup.ShouldShow(promoConfigEnabled, now, false);
				popup.SetChecked();
				// Check-once popups leave the queue after their first check whether or not they
				// are shown, and are listed in shownPopups.
				if (popup.CheckOnce)
				{
					this.pendingPopups.Remove(popup);
					this.shownPopups.Add(popup);
				}
				while (!this.canShowPopups())
				{
					yield return null;
				}
				if (shouldShow)
				{
					DebugData debugData;
					// A debug flag can suppress the display, but the shown count and timer are
					// still updated.
					if (!DebugData.TryGetInstance(out debugData) || !debugData.RemovePromoPopup)
					{
						yield return popup.ShowTask(globalMap);
					}
					popup.UpdateShownCountAndTimer(now);
				}
			}
			this.Busy = false;
			yield break;
		}

		private readonly List<Popup> pendingPopups = new List<Popup>();

		private readonly List<Popup> shownPopups = new List<Popup>();

		private System.Func<bool> canShowPopups;

		public bool Busy;
	}
}
