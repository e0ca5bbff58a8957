using System;

namespace Match.OfferWall
{
	/// <summary>
	/// The game's side of the offer wall: the wall opens only where its system is ready, and coins earned on it are
	/// collected into the player's gold. Without a platform system nothing is ever available.
	/// </summary>
	public class OfferWallManager
	{
		public static OfferWallManager Instance { get; } = new OfferWallManager(new TapJoyOfferWallSystem());

		private readonly IOfferWallSystem system;
		private bool initialized;

		public OfferWallManager(IOfferWallSystem system)
		{
			this.system = system;
		}

		public void Init()
		{
			if (system != null && !initialized && system.CheckDeviceCompatibility()) {
				system.Init(Collect, () => initialized = true);
			}
		}

		public void SetUserID(string id) => system?.SetUserId(id);

		public bool IsOfferWallAvailable(OfferWallLocation location) => IsOfferWallAvailable(location, out _);

		/// <summary>The state says why the wall is not available, for the debug overlay.</summary>
		public bool IsOfferWallAvailable(OfferWallLocation location, out string state)
		{
			state = system == null ? "No offer wall system" : !initialized ? "Not initialized" :
				!system.IsOfferWallReady(location.ToString()) ? $"{location}: not ready" : $"{location}: ready";
			return state.EndsWith(": ready");
		}

		public bool IsOfferWallMultiplierAvailable() => IsOfferWallMultiplierAvailable(out _);

		/// <summary>The multiplier runs while its configured range is on and the shop's wall is available.</summary>
		public bool IsOfferWallMultiplierAvailable(out string state)
		{
			if (!The.Config.OfferWallMultiplierUnlockRange.IsEffective(TimeServer.GetTime())) {
				state = "Out of range";
				return false;
			}
			return IsOfferWallAvailable(OfferWallLocation.Shop, out state);
		}

		public TimeSpan GetMultiplierTimeLeft() => The.Config.OfferWallMultiplierUnlockRange.TimeRemaining(TimeServer.GetTime());

		/// <summary>Collects the balance earned on the wall; the callback gets the coins collected.</summary>
		public void RequestBalance(Action<int> collected = null)
		{
			if (system == null || !initialized) {
				return;
			}
			system.RequestBalance((success, balance) => {
				if (success && balance > 0) {
					system.SpendCurrency(balance, spent => {
						if (spent) {
							Collect(balance);
							collected?.Invoke(balance);
						}
					});
				}
			});
		}

		public void TryShowOfferWall(OfferWallLocation location, Action afterShow = null)
		{
			if (IsOfferWallAvailable(location)) {
				system.ShowOfferWall(location.ToString(), afterShow);
			}
		}

		private void Collect(int coins)
		{
			The.Progress.Gold += coins;
			The.ApplicationData.Save();
		}
	}
}
