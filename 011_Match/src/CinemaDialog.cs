/*
 * Runs the Las Vegas cinema dialog. Play starts a coroutine on the root's task list that plays
 * StartVideo, shows a no-internet or no-video alert, then plays StopVideo and hides the dialog.
 * When isCompletedVideo is set, the coroutine ends by saving the cinema time from TimeServer,
 * showing the cinema rewards on the map and sending an "end" event with the city's balances.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match
{
    public class CinemaDialog: Dialog
    {
        private Match.ScreensAndDialogs.Map.Map map;
        bool isCompletedVideo;
        bool isClosedVideo;
        public CinemaDialog (Match.ScreensAndDialogs.Map.Map currentMap)
            : base("Game/Levels/LasVegas/Cinema", "Show", Match.Layer.Dialog, true, City.LasVegas, false, DataTracking.PurchaseLocation.None)
        {
            map = currentMap;
            Root ["BtnPlay"].Clicked = () => {
                Root.Tasks.Add(ButtonPlayClicked());
            };
            Root["BtnClose"].Clicked = () => {
                Hide("Hide");
            };
        }

        void ShowNoRenraTecVideoAlert ()
        {
            if (!Toolbox.IsNetworkAvailable ()) {
                var noInternetDialog = new NoInternetConnectionDialog ();
            } else {
                new AlertDialog ("[8166]No Renratec video available at the time.".Localize ());
            }
            isClosedVideo = true;
        }

		void OnCompleteVideo ()
        {
            // The map passed in must be the Las Vegas map; any other map makes the cast below give
            // null and the call throw.
            The.Progress.LasVegasCinemaLastTime = TimeServer.GetTime ();
            (map as Match.ScreensAndDialogs.Map.LasVegas).ShowLVCinemaRewards ();
            var balances = Kontagent.GetBalancesDataForKontagent (City.LasVegas);
            Kontagent.FireEvent("end", 1, 1, "vegas", "theater", "", null, balances);
        }

		protected IEnumerator<object> ButtonPlayClicked () {
			Root.RunAnimation ("StartVideo");
			while (Root.IsRunning) {
				yield return 0;
			}
            ShowNoRenraTecVideoAlert ();
			while (!isClosedVideo) {
				yield return 0;
			}
			Root.RunAnimation ("StopVideo");
            // Reset so that the next play waits for a fresh alert.
            isClosedVideo = false;
			while (Root.IsRunning) {
				yield return 0;
			}
			Hide ("Hide");
            if (isCompletedVideo) {
                OnCompleteVideo ();
            }
		}

		protected override bool HandleAndroidBackButton () {
			Hide ("Hide");
			return true;
		}
    }
}
