/*
 * Map badges for the island special offer, with a countdown and an ending animation. In automatic
 * mode visibility follows CanBePurchased; in manual mode it follows the flag given to SetShown.
 * Either way the badge needs the offer's assets to be available. MapBadge opens the offer dialog
 * as a world task on click, and after a purchase hides itself at once and refreshes the voucher
 * counter.
 */
using System;
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Components;

namespace Match.BuildYourIsland.SpecialOffer
{
	public class Badge : EventBadge<SpecialOffer>, IManualControlBadge
	{
		public System.Action Clicked;

		Widget timerText;

		bool isManualControl;
		bool manualState;
		bool isEnding;

		public Badge(SpecialOffer @event, bool isManualControl) : base(@event)
		{
			InitOnce = false;
			this.isManualControl = isManualControl;
			RefreshShown();
		}

		public override TimeSpan GetTimeLeft()
		{
			return @event.GetTimeLeft();
		}

		/// <summary>
		/// Once the remaining time drops below the config's expiration threshold, the ending
		/// animation starts a single time; isEnding stops it from restarting every frame.
		/// </summary>
		public override void Update(float delta)
		{
			TimeSpan timeLeft = GetTimeLeft();
			timerText.Text = Toolbox.GetFormattedTime(timeLeft, true);
			if(!isEnding && timeLeft < @event.Config.ExpirationThreshold)
			{
				Root.RunAnimation("Start", "EndingAnimation");
				isEnding = true;
			}
		}

		protected override void InitInternal()
		{
			Root = (Widget)Node.Load(@event.GetFolderPath() + "/EventBadge");
			timerText = Root["Timer"];
		}

		protected override void OnClick()
		{
			Clicked?.Invoke();
		}

		/// <summary>
		/// Missing assets hide a shown badge in either mode. Showing also requires assets, and an
		/// already shown badge never asks to show again.
		/// </summary>
		public override bool ShouldHide()
		{
			return Shown && ((!isManualControl && !@event.CanBePurchased()) || (isManualControl && !manualState) || !@event.IsAssetsAvailable());
		}

		public override bool ShouldShow()
		{
			return !Shown && ((!isManualControl && @event.CanBePurchased()) || (isManualControl && manualState)) && @event.IsAssetsAvailable();
		}

		public void SetShown(bool isShown)
		{
			manualState = isShown;
		}

		public void RefreshShown()
		{
			SetShown(@event.CanBePurchased());
		}
	}

	public class MapBadge : Badge
	{
		/// <summary>
		/// Uses += so other handlers added to Clicked still run.
		/// </summary>
		public MapBadge(SpecialOffer @event, GlobalMap globalMap) : base(@event, false)
		{
			Clicked += () => {
				The.World.Tasks.Add(ShowDialogTask(globalMap));
			};
		}

		IEnumerator<object> ShowDialogTask(GlobalMap globalMap)
		{
			globalMap.HideUI();
			var dialog = new SpecialOfferDialog(@event, null);
			yield return dialog.WaitTillClosed();
			if(dialog.IsPurchased)
			{
				HideImmediately();
				globalMap.RefreshVoucherCounter(true);
			}
			globalMap.ShowUI();
		}
	}

}
