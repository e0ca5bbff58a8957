/*
 * Moves the player from this event city map back to the global map. The transition overloads lock
 * input and close this screen's state. RunTransition then loads the global map behind a crossfade,
 * plays the city transition, and closes this map when it ends.
 */
using System.Collections.Generic;
using Lime;
using Match;
using static Match.Camera;
using Match.RewardDialogs.New;
using Map = Match.ScreensAndDialogs.Map.Map;

namespace Match.ScreensAndDialogs.Map
{
	public class EventCityMap : Map
	{
		protected override IEnumerator<object> StartNextTownTransition()
		{
			// Delegates with hideUi false, so the UI hide animation is skipped.
			yield return StartNextTownTransition(false);
		}

		protected IEnumerator<object> StartNextTownTransition(bool hideUi)
		{
			var locker = new LockingFrame(Root, RootLayer, nameof(StartNextTownTransition), 14);

			leaveMusicOnClose = true;
			OnClosing();

			if (hideUi) {
				yield return Root["UI"].RunAnimation("Hide");
			}
			yield return RunTransition(locker);
		}

		private IEnumerator<object> RunTransition(LockingFrame locker)
		{
			var gm = preloadedGlobalMap ?? GlobalMap.Create(false);
			gm.Animating = true;
			// Cleared so a later transition does not reuse the same preloaded instance.
			preloadedGlobalMap = null;
			yield return gm.ShadeAndWaitTillLoaded("Shell/LoadingCrossfadeFancy");

			gm.ReloadCityState(city);

			var transition = this.city.CreateTransition(Root, gm.WaitTillLoaded());
			// The caller's locker is released only here, so input stays locked until the
			// transition finishes. The global map's flags are restored only if it is still open.
			transition.Finished = () =>
			{
				if (!gm.IsClosed) {
					gm.Animating = false;
					gm.DisableBackButtonHandling = false;
					gm.OnAfterTransition();
				}
				locker.Dispose();
				Close();
			};
			gm.OnAfterMapShow += () =>
			{
				gm.SelectCity(gm.GetCurrentCityInfo(), true, false, true, true);
				gm.Animating = true;
				gm.DisableBackButtonHandling = true;
				gm.OnBeforeTransition();
			};
			yield return transition.WaitInitializationTask();
			gm.Show();
			transition.Start();
		}

		protected override void OnAfterShowRewardDialog()
		{
			base.OnAfterShowRewardDialog();
			Root["UI"].RunAnimation("Hide");
			Root["ControlPanelGroup"].RunAnimation("Hide");
			Root["GlobalGoalsGroup"].RunAnimation("Hide");
		}
	}
}
