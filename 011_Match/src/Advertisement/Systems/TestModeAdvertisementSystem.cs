/*
 * Simulated ad system for testing. A single shared instance serves as both subsystems, and each
 * show opens a dialog that marks the request Shown, then Completed and Rewarded once the dialog is
 * dismissed. When debug data gives a positive cooldown, a tagged world task runs for that many
 * seconds. During that task ReadyToShow is false and IsLoading is true.
 */
using System.Collections.Generic;
using Lime;
using Match.Testing;

namespace Match.Advertisement.Systems
{
	public class TestModeAdvertisementSystem : IAdvertisementSystem, IAdvertisementSubSystem
	{
		static readonly object testModeCooldownTaskTag = new object();
		public static readonly TestModeAdvertisementSystem Instance = new TestModeAdvertisementSystem();

		/// <summary>
		/// Returns -1 when no DebugData instance exists, which turns the cooldown off.
		/// </summary>
		public float TestModeCooldown => DebugData.TryGetInstance(out var debugData) ?
			debugData.AdvertisementTestModeCooldown : -1;
		public bool CheckDeviceCompatibility() => true;
		public bool ReadyToShow => !The.World.Tasks.AnyTagged(testModeCooldownTaskTag);
		public bool IsLoading => The.World.Tasks.AnyTagged(testModeCooldownTaskTag);
		public bool IsInitialized => true;
		public IAdvertisementSubSystem RewardedVideoSubSystem => this;
		public IAdvertisementSubSystem InterstitialSubSystem => this;

		public void Init()
		{ }

		public void Dispose()
		{ }

		public bool IsAdvertisementCapped(string a)
		{
			return false;
		}

		public void ValidateIntegration()
		{
			Logger.Write("Advertisement: TestMode advertisement system successfully integrated");
		}

		public void SetUserId(string id)
		{ }

		public void DoLaunchTestSuite()
		{ }

		public void ShowAdvertisement(string id, AdvertisementPendingResult result)
		{
			if (TestModeCooldown > 0)
			{
				// A cooldown of 5 keeps the tagged task alive for 5 seconds and blocks ReadyToShow
				// that long; the simulated ad itself still runs.
				The.World.Tasks.Add(TestModeCooldownTask, testModeCooldownTaskTag);
			}
			The.World.Tasks.Add(SimulateAdvertisement(id, result));
		}

		public void LoadAdvertisement() { }

		IEnumerator<object> TestModeCooldownTask()
		{
			yield return TestModeCooldown;
		}

		private IEnumerator<object> SimulateAdvertisement(string id, AdvertisementPendingResult result)
		{
			AlertDialog dialog = new AlertDialog($"Let's pretend that you have just watched {id} advertisement.", Layer.LockingLayer);
			result.SetStatus(AdvertisementStatus.Shown);
			yield return dialog.WaitForDisappear();
			// Completed and Rewarded are set in the same step, so a WaitTillEnd that waits for the
			// reward ends without hitting its timeout.
			result.SetStatus(AdvertisementStatus.Completed);
			result.Rewarded = true;
		}
	}
}
