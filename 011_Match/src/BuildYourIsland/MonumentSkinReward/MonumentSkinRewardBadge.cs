/*
 * A map badge for a monument statue reward during the island event. It loads its widget from a
 * folder chosen by the statue model's id, plays a reminder animation, and opens the monument
 * interstitial dialog when the inner event button is clicked. The badge shows while the island
 * event is active and hides once the event ends or the current city's progress records the reward
 * as claimed.
 */
using System;
using Lime;
using Match;

#pragma warning disable 612

namespace Match.BuildYourIsland.MonumentSkinReward
{
	public class MonumentSkinRewardBadge : Match.Badge
	{
		readonly City currentCity;

		readonly BuildYourIsland islandEvent;

		readonly EconomyManager.MonumentStatueModel statueModel;

		public MonumentSkinRewardBadge(
			City currentCity,
			BuildYourIsland islandEvent,
			EconomyManager.MonumentStatueModel statueModel)
		{
			this.currentCity = currentCity;
			this.islandEvent = islandEvent;
			this.statueModel = statueModel;
		}

		public override TimeSpan GetTimeLeft()
		{
			return islandEvent.GetTimeLeft();
		}

		public override bool ShouldHide()
		{
			if(!islandEvent.IsActive())
				return true;

			if(currentCity.Data(The.Progress).ClaimedReward)
				return true;

			return false;
		}

		/// <summary>
		/// Checks only the event state, not the claimed flag, so hiding after a claim depends on
		/// ShouldHide.
		/// </summary>
		public override bool ShouldShow()
		{
			return islandEvent.IsActive();
		}

		public override void Update(float delta) { }

		protected override void InitInternal()
		{
			Root = Node.Load<Widget>(GetPathToBadge());
			Root.RunAnimation("EventReminder", "BadgeStatus");
			Widget btnEvent = Root["BtnEvent"];
			btnEvent.Clicked += OnButtonClicked;
		}

		string GetPathToBadge()
		{
			return "Shell/Events/BuildYourIsland/Data/MonumentStatues/" + statueModel.Id + "/Badge";
		}

		void OnButtonClicked()
		{
			new MonumentInterstitialDialog(islandEvent, statueModel);
		}
	}
}
