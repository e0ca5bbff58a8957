/*
 * Starter pack map badge with a countdown timer and a click hook. In automatic mode it appears and
 * hides with whether the pack can be bought. In manual mode it follows manualState, which SetShown
 * sets and the constructor seeds from CanPurchase.
 */
using System;
using Lime;
using static Match.Popup;

namespace Match.BuildYourIsland.StarterPack;

public class Badge : EventBadge<Match.BuildYourIsland.StarterPack.StarterPack>, IManualControlBadge
{
	public Action Clicked;

	private Widget timerText;

	private bool isManualControl;

	private bool manualState;

	public Badge(Match.BuildYourIsland.StarterPack.StarterPack @event, bool isManualControl)
		: base(@event)
	{
		InitOnce = false;
		this.isManualControl = isManualControl;
		RefreshShown();
	}

	public override TimeSpan GetTimeLeft()
	{
		return @event.GetTimeLeft();
	}

	public override void Update(float delta)
	{
		TimeSpan timeSpan = GetTimeLeft();
		// timerText is assigned in InitInternal, so Update needs the badge to be initialized
		// first.
		timerText.Text = Toolbox.GetFormattedTime(timeSpan);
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

	public override bool ShouldHide()
	{
		if (Shown)
		{
			// A manual badge with its state off hides. An automatic badge hides once the pack can
			// no longer be bought. A manual badge with its state on stays.
			if (!(isManualControl && !manualState))
			{
				if (!isManualControl)
				{
					return !@event.CanPurchase();
				}
				return false;
			}
			return true;
		}
		return false;
	}

	public override bool ShouldShow()
	{
		if (!Shown)
		{
			// This mirrors ShouldHide: a manual badge with its state on shows, and an automatic
			// badge shows while the pack can be bought.
			if (!(isManualControl && manualState))
			{
				if (!isManualControl)
				{
					return @event.CanPurchase();
				}
				return false;
			}
			return true;
		}
		return false;
	}

	public void SetShown(bool isShown)
	{
		manualState = isShown;
	}

	public void RefreshShown()
	{
		SetShown(@event.CanPurchase());
	}
}
