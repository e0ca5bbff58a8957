/*
 * Reskinnable badge fixed to WeekendGetawayCity that also requires its bundle to attach. It tracks
 * the time gate: InitInternal plays "Lock" if the gate is closed, and Update plays "UnLock" once
 * the gate opens.
 */
using System;
using Lime;
using Match.ScreensAndDialogs.Map;

namespace Match
{
	public class WeekendGetawayCityBadge : ReskinnableCityBadge
	{
		/// <summary>
		/// Only set to true at init; once cleared, Update never locks again.
		/// </summary>
		private bool locked;
		
		public WeekendGetawayCityBadge(Action onClick, Action onDoubleClick) : base(City.WeekendGetawayCity, onClick, onDoubleClick)
		{
		}

		public override bool ShouldShow()
		{
			return base.ShouldShow() &&
			       DLCBundles.GetReskinnableCityBundle(cityId).Attach();
		}

		protected override void InitInternal() {
			base.InitInternal();
			if (WeekendGetaway.LockedByTimeGate(city.Data(The.Progress),
					The.Config, city)) {
				Root["Universal"].TryRunAnimation("Lock");
				locked = true;
			}
		}

		public override void Update(float delta) {
			base.Update(delta);
			if (locked && !WeekendGetaway.LockedByTimeGate(city.Data(The.Progress), The.Config, city)) {
				Root["Universal"].TryRunAnimation("UnLock");
				locked = false;
			}
		}
	}
}
