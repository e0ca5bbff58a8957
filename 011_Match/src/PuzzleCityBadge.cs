/*
 * Badge for a puzzle city. While the city's bundle is missing, it shows a download progress bar.
 * An optional ProlongationTime is subtracted from the timer until the "Increase" animation reaches
 * its UpdateTime marker. Visibility needs an unlocked city, an unfinished challenge, and resources
 * present or a loading state allowed. It also needs the reward to be unclaimed.
 */
using Lime;
using System;
using System.Collections.Generic;

namespace Match
{
	public class PuzzleCityBadge: ReskinnableCityBadge
	{
		public City City => city;
		public TimeSpan? ProlongationTime { get; set; }

		/// <summary>
		/// No double-tap callback is passed, so IsDoubleTapEnabled is always false for this badge.
		/// </summary>
		public PuzzleCityBadge(City city, Action onClick) : base(city, onClick, null) { }

		protected override void InitInternal()
		{
			base.InitInternal();

			if (!city.IsResourcesAvailable()) {
				// Advance(0) runs the first step at once, so the Downloading animation and the
				// initial progress appear within this call.
				Root.Tasks.Add(WaitForBundleDownload()).Advance(0);
			} else {
				// When resources are already present, the icon jumps straight to the End of its
				// progress animation.
				icon.RunAnimation("End", "DownloadProgress");
			}
		}

		public override bool ShouldShow()
		{
			if (city.IsUnlocked()) {
				if (!city.IsChallengeCity() || !CityTools.IsChallengeFinished(city)) {
					if (city.IsResourcesAvailable() || ShouldShowLoading()) {
						// The badge stays up only until the city's reward is claimed.
						return !city.Data(The.Progress).ClaimedReward;
					}
				}
			}

			return false;
		}

		private bool ShouldShowLoading()
		{
			return DLCBundles.PuzzleEventCommon.Installed && DLCBundles.PuzzleEventCommon.Attached && The.Config.UseNewPuzzleCollections && !city.IsUnlockedByPromo();
		}

		public override bool ShouldHide()
		{
			if (!city.IsUnlocked()) {
				// A locked city is hidden unless new puzzle collections are on and its end message
				// has not been shown.
				return !The.Config.UseNewPuzzleCollections || city.Data(The.Progress).EndMessageShown;
			}

			if (!city.IsChallengeCity() || !CityTools.IsChallengeFinished(city)) {
				if (city.IsResourcesAvailable() || ShouldShowLoading()) {
					return city.Data(The.Progress).ClaimedReward;
				}
			}

			// Reached when the challenge is finished or there are neither resources nor a loading
			// state.
			return true;
		}

		public override void Update(float delta)
		{
			var timeLeft = GetTimeLeft();
			// This holds back the time added by a prolongation; for example, 3h left with a 1h
			// prolongation shows 2h until IncreaseTime clears it. A negative result is clamped to
			// zero.
			if (ProlongationTime.HasValue) {
				timeLeft -= ProlongationTime.Value;
			}

			if (timeLeft < TimeSpan.Zero) {
				timeLeft = TimeSpan.Zero;
			}

			timerWidget.Text = Toolbox.GetFormattedTime((int)timeLeft.TotalSeconds, true);
		}

		public override TimeSpan GetTimeLeft()
		{
			var timeLeft = CityTools.GetUnlockRemainingTime(city);
			return timeLeft;
		}
		
		public void IncreaseTime()
		{
			// With no scene or no pending prolongation, there is nothing to animate, so the offset
			// is just cleared.
			if(Root == null || ProlongationTime == null) {
				ProlongationTime = null;
				return;
			}
			var anim = Root["CityEventLabels"].Animations.Find("Increase");
			var market = anim.Markers.Find("UpdateTime");
			// At the UpdateTime marker, the offset is dropped so the timer shows the full time,
			// and the marker's action is cleared so this runs only once.
			market.CustomAction += () => {
				ProlongationTime = null;
				market.CustomAction = null;
			};
			anim.Run("Show");
		}

		private IEnumerator<object> WaitForBundleDownload()
		{
			Root.RunAnimation("Show", "Downloading");

			var bundle = City.GetBundle();
			var progress = bundle.Progress;
			var downloadProgressAnimation = icon.Animations.Find("DownloadProgress");
			Toolbox.SetProgressBar(downloadProgressAnimation, "Start", "End", progress / 100f);

			// Waits until the download starts or the bundle is installed.
			yield return Task.WaitWhile(() => !bundle.Downloading && !bundle.Installed);

			while (bundle.Downloading) {
				// The bar is only moved forward, and only when the reported progress rises.
				if (progress < bundle.Progress) {
					progress = bundle.Progress;
					Toolbox.SetProgressBar(downloadProgressAnimation, "Start", "End", progress / 100f);
				}
				yield return null;
			}

			// An installed bundle fills the bar; otherwise it stays at the last progress seen.
			if (bundle.Installed) {
				downloadProgressAnimation.Run("End");
			} else {
				Toolbox.SetProgressBar(downloadProgressAnimation, "Start", "End", progress / 100f);
			}

			Root.RunAnimation("Hide", "Downloading");
		}
	}
}
