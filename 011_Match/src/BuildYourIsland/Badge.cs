/*
 * Drives the island event's badge widget. The constructor connects the button click to Clicked,
 * decides when double-tap is allowed, and sets the first show/hide and downloading state.
 * TrackBundleAvailability then checks access and island readiness on every frame. It plays
 * animations only when one of these changes and calls Refresh, which updates the unseen-activity
 * counter and the attention effect.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland.Animations;

namespace Match.BuildYourIsland
{
	public class Badge
	{
		public Action Clicked;

		public Widget Root { get; }
		public BuildYourIsland Event { get; }
		public ShowHide ShowHideAni { get; }
		public ShowHide DownloadingAni { get; }
		public EnableDisable AttentionAni { get; }
		public IndicationCount IndicationAni { get; }
		public TravelMatch.Types.Components.DoubleTapBadgeComponent DoubleTapComponent => Root.Components.Get<TravelMatch.Types.Components.DoubleTapBadgeComponent>();

		private BadgeProgress badgeProgress => Event?.Progress?.BadgeProgress;

		public Badge(BuildYourIsland @event, Widget root)
		{
			Root = root;
			Event = @event;
			ShowHideAni = new ShowHide(Root);
			IndicationAni = new IndicationCount(Root);
			AttentionAni = new EnableDisable(Root.Animations.Find("Attention"));
			DownloadingAni = new ShowHide(Root.Animations.Find("DownloadingShowHide"));

			Widget node = Root["Btn"];
			node.Clicked += () => { Clicked?.Invoke(); };

			// Double-tap works only while the island is ready and no minigame is waiting.
			DoubleTapComponent.GetIsEnabled = () =>
				IsIslandReady() && !Event.ShouldPlayMinigame();

			if (Event.CanAccessIsland()) {
				// The argument is the instant flag, so the badge animates in the first time it
				// appears and shows instantly after Shown has been stored.
				ShowHideAni.Show(badgeProgress != null && badgeProgress.Shown);
				if (badgeProgress != null) {
					badgeProgress.Shown = true;
				}
				Refresh(instant: true);
			} else {
				ShowHideAni.Hide(instant: true);
			}

			if (IsIslandReady()) {
				// isShown is set from readiness here, and on its first pass
				// TrackBundleAvailability calls ShowHideAni.Show whenever access is allowed and
				// this flag is false.
				isShown = false;
				DownloadingAni.Hide(instant: true);
			} else {
				isShown = true;
				DownloadingAni.Show(instant: true);
			}
			// Advance(0) steps the task once now, so its first check runs during construction.
			Root.Tasks.Add(TrackBundleAvailability).Advance(0);
		}

		private bool isShown;

		private bool IsIslandReady()
		{
			return Event.IsAssetsAvailable() && Event.ModelStorage.IsBuilt;
		}

		/// <summary>
		/// Runs once per frame. It reacts only to changes in readiness: it shows the downloading
		/// state when the island stops being ready and hides it when the island becomes ready.
		/// hadBundle is updated only while access is allowed, so a change that happens while access
		/// is blocked is acted on once access returns.
		/// </summary>
		private IEnumerator<object> TrackBundleAvailability()
		{
			bool hadBundle = IsIslandReady();
			while (true) {
				if (Event.CanAccessIsland()) {
					bool currentlyHasBundle = IsIslandReady();
					if (hadBundle && !currentlyHasBundle) {
						DownloadingAni.Show(false);
						Refresh(instant: false);
					} else if (!hadBundle && currentlyHasBundle) {
						DownloadingAni.Hide(false);
						Refresh(instant: false);
					}

					if (!isShown) {
						isShown = true;
						ShowHideAni.Show(instant: false);
					}

					hadBundle = currentlyHasBundle;
				} else if (isShown) {
					ShowHideAni.Hide(instant: false);
					isShown = false;
				}

				yield return null;
			}
		}


		/// <summary>
		/// The indicator shows the unseen count and is disabled at zero. Because &amp;&amp; binds
		/// tighter than ||, a pending minigame turns attention on even when TryGetModel fails.
		/// </summary>
		public void Refresh(bool instant)
		{
			int count = Event.GetUnseenActivityCount();
			if (count != 0) {
				IndicationAni.Enable(count, instant);
			} else {
				IndicationAni.Disable(instant);
			}

			if (Event.TryGetModel(out var model) && model.HasAnythingToBuild(Event.EconomyManager) ||
				Event.ShouldPlayMinigame()) {
				AttentionAni.Enable(instant);
			} else {
				AttentionAni.Disable(instant);
			}
		}
	}
}
