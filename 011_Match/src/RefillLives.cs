/*
 * Offers a rewarded video that refills lives. ShowIfNeedded creates the dialog only outside
 * Everest cities, when a refill is possible and an ad is ready. A rewarded watch restores lives,
 * sets the refill lock counter and timestamp, and switches to the after-video state, where Claim
 * closes the dialog. UpdateTask closes the dialog by itself once refilling is no longer possible,
 * unless a video was rewarded. Close calls the caller's callback at most once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using System.Collections;
using static Match.DataTracking;
using Match.Tutorial;

namespace Match
{
	using Advertisement;
	using TravelMatch.Types.Sam;

	public class RefillLives : Dialog
	{
		City city;
		Lime.Task rewardedVideoTask = null;
		bool videoWatched = false;
		Action onClose;

		public RefillLives(City city, Action onClose) : base("Shell/RefillLives")
		{
			var skin = city.GetSamSkin();
			foreach (var samWidget in Root.Descendants.OfType<SamWidget>())
			{
				samWidget.Skin = skin;
			}

			this.city = city;
			this.onClose = onClose;

			Root["TitleGroupGroup"].RunAnimation("BeforeVideo");

			Root["BtnCancel"].Clicked = () =>
			{
				if (!videoWatched)
				{
					// Declining sets the same lock counter and timestamp that a rewarded watch
					// sets.
					The.Progress.LivesRefillTimestamp = TimeServer.GetTime();
					The.Progress.LivesRefillLockCounter = 2;
					The.ApplicationData.Save();
					TryClose();
				}
			};

			Root["BtnMovie"].Clicked = () =>
			{
				if (!IsClosed && !videoWatched && The.Progress.CanRestoreLives())
				{
					// Starts at most one ad task at a time; repeated taps while it runs are
					// ignored.
					if (rewardedVideoTask == null || rewardedVideoTask.Completed)
					{
						rewardedVideoTask = Root.Tasks.Add(ButtonRewardedVideoClicked());
					}
				}
			};
			The.AdvertisementManager.FireAdvertismentProposedDataTrackingEvent(AdvertisementLocation.RefillLives, null, city);

			Root["BtnClaim"].Clicked = () =>
			{
				Close();
			};

			Root.Tasks.Add(UpdateTask());
		}

		/// <summary>
		/// While a refill is possible it shows the number of missing lives; for example, a maximum
		/// of 5 with 2 left shows 3. It then waits for any running ad before deciding whether to
		/// close.
		/// </summary>
		IEnumerator<object> UpdateTask()
		{
			var livesCounter = Root["NewLivesCount"];
			while (The.Progress.CanRefillLives())
			{
				livesCounter.Text = (The.Progress.GetMaxLives() - The.Progress.Lives).ToString();
				yield return null;
			}
			while (rewardedVideoTask != null && !rewardedVideoTask.Completed)
			{
				yield return null;
			}
			if (!videoWatched) Close();
		}

		public static RefillLives ShowIfNeedded(City city, Action onClose = null)
		{
			if (city.IsEverest())
			{
				return null;
			}
			var progress = The.Progress;
			if (!progress.CanRefillLives())
			{
				return null;
			}
			if (The.AdvertisementManager.IsAdvertisementReady(AdvertisementLocation.RefillLives))
			{
				return new RefillLives(city, onClose);
			}
			return null;
		}

		IEnumerator<object> ButtonRewardedVideoClicked()
		{
			var taskResult = new TaskResult<AdvertisementPendingResult>();
			yield return The.AdvertisementManager.ShowAdvertisementTask(taskResult, AdvertisementLocation.RefillLives, false, new LocationStats(city));
			// Lives and the lock change only when the ad reports a reward; otherwise the dialog
			// stays open.
			if (taskResult.Value.Rewarded)
			{
				The.Progress.LivesRefillLockCounter = 2;
				The.Progress.LivesRefillTimestamp = TimeServer.GetTime();
				The.Progress.RestoreLives();
				The.ApplicationData.Save();
				videoWatched = true;
				Root["TitleGroupGroup"].RunAnimation("AfterVideo");
			}
		}

		private void ShowNoRenraTecVideoAlert()
		{
			if (!Toolbox.IsNetworkAvailable()) {
				new NoInternetConnectionDialog(Layer.Alert);
			}
			else
			{
				new AlertDialog("[6486]No video available at the time.".Localize(), Layer.Alert);
			}
		}

		protected override bool HandleAndroidBackButton()
		{
			TryClose();
			return true;
		}

		/// <summary>
		/// Closing is refused while an ad task is running, so cancel and back do nothing until it
		/// ends.
		/// </summary>
		void TryClose()
		{
			if (rewardedVideoTask == null || rewardedVideoTask.Completed)
			{
				Close();
			}
		}

		public override void Close()
		{
			if (onClose != null)
			{
				onClose();
				// Cleared so that a repeated Close does not call the callback again.
				onClose = null;
			}
			base.Close();

		}
	}
}
