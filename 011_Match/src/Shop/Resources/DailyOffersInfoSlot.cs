/*
 * Shop slot that shows how many daily sell offers exist and how long until they regenerate, along
 * with an info tip that two buttons toggle. InitializeTask makes both buttons enqueue the same
 * SlotClicked event. UpdateVisuals refreshes the countdown, and ResetCount redraws the counter
 * when the offer count changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland;
using TravelMatch.Types.Components;

namespace Match.Shop.Resources
{
	public class DailyOffersInfoSlot : BasicSlot, IUpdatableSlot
	{
		protected override string ScenePath => "Shell/UiScenes/Shop/ResourcesFrame/SlotOfferCoinsInfo";

		private Widget timer;
		/// <summary>
		/// Starts true so that the ChangeTip(true) call during initialization flips it to false and
		/// snaps the tip straight to its hidden state.
		/// </summary>
		private bool tipShown = true;
		/// <summary>
		/// Null until the first ResetCount, so that first call never matches and always sets the
		/// counter.
		/// </summary>
		private int? currentDisplayCount;
		private EventQueue eventQueue;

		public DailyOffersInfoSlot(EventQueue eventQueue)
		{
			this.eventQueue = eventQueue;
		}

		protected override IEnumerator<object> InitializeTask()
		{
			Root.Id = "DailyOffersInfo";
			timer = Root["Timer"];
			ChangeTip(true);

			Action clickCallback = () => eventQueue.Enqueue(new SlotClicked<DailyOffersInfoSlot> { Value = this });
			(Root["BtnInfoDailyOffer"] as Widget).Clicked += clickCallback;
			(Root["BtnCloseDailyOfferTip"] as Widget).Clicked += clickCallback;
			ResetCount(true);
			yield break;
		}

		public WaitPredicate ChangeTip(bool instant = false)
		{
			tipShown = !tipShown;
			string animationId = tipShown ? (instant ? "Shown" : "Show") : (instant ? "Hidden" : "Hide");
			IAnimation animation = Root["DailyOffersTipGroup"].RunAnimation(animationId);
			return Task.WaitForAnimation(animation);
		}

		public void UpdateVisuals()
		{
			if (The.Progress.SellOffers != null) {
				// Offers expire 24 hours after generation, so a set generated 20 hours ago gives
				// 14400 seconds; an overdue set is clamped to 0 instead of going negative.
				long leftSeconds = Math.Max((long)(The.Progress.SellOffers.GeneratedTimeStamp + new TimeSpan(24, 0, 0) - TimeServer.GetTime()).TotalSeconds, 0);
				timer.Text = Toolbox.GetFormattedTime(leftSeconds);
			} else {
				timer.Text = "";
			}
		}

		public void ResetCount(bool immediate)
		{
			int count = The.Progress.SellOffers?.Offers?.Count ?? 0;
			if (count == currentDisplayCount) {
				return;
			}

			// Returns the ActionOffers animation to Def first, so a slot left in the NoOffers
			// state switches back once offers exist again.
			Root.RunAnimation("Def", "ActionOffers");
			Root["Counter"].Components.Get<CounterComponent>().SetCount(count);

			if (count == 0) {
				Root.RunAnimation(immediate ? "NoOffers" : "ToNoOffers", "ActionOffers");
			}

			currentDisplayCount = count;
		}
	}
}
