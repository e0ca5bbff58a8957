/*
 * Map flow step for the end of the spin period: it ends the event if needed, caps lives with a
 * decrease animation, and saves.
 */
using System.Collections.Generic;
using Match.Events.VIPAccount;

namespace Match.Events.VIPAccount
{
	public class VipAccountEnding<T> : MapFlowEvent<T> where T : IMapInternals
	{
		private readonly SpinTheWheel.Event evt;

		private bool isActive;

		public override bool ShowOnce => false;

		public VipAccountEnding()
		{
			evt = The.EventManager.VIPAccount.SpinTheWheelEvent;
			evt.IsActive();
		}

		public override bool ShouldShow(T map)
		{
			var progress = evt.Progress;

			// Uses isActive from the previous check, so it fires only when the event was active
			// last time, the unlock range is set and now falls outside it; the first check never
			// fires.
			var result = isActive && !progress.UnlockRange.IsDefault() && !progress.UnlockRange.IsEffectiveInclusive(TimeServer.GetTime());
			isActive = evt.IsActive();

			return result;
		}

		public override IEnumerator<object> PlayEventTask(T map)
		{
			if (evt.ShouldEndEvent)
				evt.EndEvent();

			The.Progress.LimitLives();
			yield return map.LivesComponent.RunLiveDecreaseAnimation();

			The.ApplicationData.Save();
		}
	}
}
