/*
 * Ticket event map badge with a timer, an animated ticket counter and a claim marker. Its height
 * starts at zero and then follows the scaled height of its inner group every frame. In automatic
 * mode it shows while the event is active and no golden offer intro is pending. In manual mode it
 * follows the state set through SetShown, which the constructor seeds; SetManualControl can switch
 * modes later.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland.Animations;
using static Match.Popup;
using TravelMatch;
using TravelMatch.Types.Components;

namespace Match.BuildYourIsland.TicketMania;

public class Badge : EventBadge<Match.BuildYourIsland.TicketMania.TicketMania>, IManualControlBadge
{
	public Action Clicked;

	/// <summary>
	/// The next Show reads this flag and clears it, so each request plays the intro once.
	/// </summary>
	public bool UseIntroductionShow;

	private ScoreUpdater scoreUpdater;

	private Widget timerText;

	private Widget container;

	private bool isManualControl;

	private bool manualState;

	public Lime.Button Button { get; private set; }

	public ShowHide ClaimShowHide { get; private set; }

	public Badge(Match.BuildYourIsland.TicketMania.TicketMania @event, bool manualControl)
		: base(@event)
	{
		InitOnce = false;
		isManualControl = manualControl;
		RefreshShown();
	}

	protected override void InitInternal()
	{
		Root = (Widget)Node.Load(@event.GetFolderPath() + "/EventBadge");
		Button = (Lime.Button)Root["BtnEvent"];
		timerText = Root["Timer"];
		container = Root["BadgeGroup"];
		// Height starts at zero; SizeUpdateTask then makes it follow the inner group.
		Root.Size = new Vector2(Root.Size.X, 0f);
		Root.Tasks.Add(SizeUpdateTask);
		Widget node = Root["TicketCounter"];
		CounterComponent comp = node.Components.GetOrAdd<CounterComponent>();
		// The updater starts at 0, and each value it steps through is written to the counter
		// component.
		scoreUpdater = new ScoreUpdater(node["Value"], 0, delegate(int v)
		{
			comp.SetCount(v);
		});
		ClaimShowHide = new ShowHide(Root.Animations.Find("ClaimShowHide"));
		// Hidden instantly, so the claim marker starts off without playing its hide animation.
		ClaimShowHide.Hide(instant: true);
	}

	protected override void OnClick()
	{
		Clicked?.Invoke();
	}

	public override void Show()
	{
		Root.Visible = true;
		Shown = true;
		// TryRunAnimation lets a scene that lacks the marker still become visible without an
		// animation.
		Root.TryRunAnimation(UseIntroductionShow ? "ShowIntro" : "Show");
		UseIntroductionShow = false;
	}

	public override bool ShouldHide()
	{
		if (Shown)
		{
			if (!(isManualControl && !manualState))
			{
				if (!isManualControl)
				{
					return !IsEventWantShow();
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
			if (!(isManualControl && manualState))
			{
				if (!isManualControl)
				{
					return IsEventWantShow();
				}
				return false;
			}
			return true;
		}
		return false;
	}

	public void SetManualControl(bool manualControl)
	{
		isManualControl = manualControl;
	}

	public void SetShown(bool isShown)
	{
		manualState = isShown;
	}

	public void RefreshShown()
	{
		SetShown(IsEventWantShow());
	}

	private bool IsEventWantShow()
	{
		if (@event.IsActive())
		{
			return !@event.IsGoldenOfferIntroPending;
		}
		return false;
	}

	public override void Update(float delta)
	{
		TimeSpan timeSpan = GetTimeLeft();
		// Once the event is inactive, the timer text stops updating and keeps its last value.
		if (@event.IsActive())
		{
			timerText.Text = Toolbox.GetFormattedTime(timeSpan);
		}
	}

	private IEnumerator<object> SizeUpdateTask()
	{
		while (true)
		{
			// A group 200 high at scale 0.5 gives a badge height of 100; this runs every frame for
			// as long as the task lives.
			Root.Size = new Vector2(Root.Size.X, (container.Size * container.Scale).Y);
			yield return null;
		}
	}

	public override TimeSpan GetTimeLeft()
	{
		return @event.GetTimeLeft();
	}

	public WaitPredicate SetCount(int count, bool instant = false)
	{
		scoreUpdater.Set(count, instant);
		// The returned wait lasts while the score updater is playing.
		return Task.WaitWhile(() => scoreUpdater.Playing);
	}
}
