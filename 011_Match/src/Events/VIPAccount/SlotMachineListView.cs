/*
 * Animates a horizontal strip of reward slots as a looping slot machine that idles, spins up,
 * brakes onto a requested reward and snaps to center it. UpdateScroll, hooked to Frame.Updating,
 * dispatches on RollingStage each frame. StartScroll moves the view into Speedup, after which
 * Scrolling, Stopping and Snapping follow on their own and end in None. The slots are laid out
 * twice so that SetScrollPosition can wrap the position within one loop length without a visible
 * jump.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using Match.Events.VIPAccount.SpinTheWheel;
using Match.ScreensAndDialogs;
using Lime;

namespace Match.Events.VIPAccount;

public class SlotMachineListView : ListView
{
	public enum Stage
	{
		/// <summary>
		/// None is the default branch of UpdateScroll: each frame it re-centers on focusSlot
		/// instead of moving.
		/// </summary>
		None,
		BecameIdle,
		Idle,
		Speedup,
		Scrolling,
		Stopping,
		Snapping
	}

	/// <summary>
	/// Speeds are in scroll units per second; AdvanceScroll multiplies them by the frame delta.
	/// </summary>
	private readonly float maxScrollSpeed = 3000f;

	protected float idleScrollSpeed = 700f;

	private readonly object idleScrollTaskTag = new object();

	private readonly List<Slot> slots;

	private readonly float timeToScroll = 0.2f;

	/// <summary>
	/// Added once per Speedup frame, not scaled by delta, and capped at maxScrollSpeed.
	/// </summary>
	private readonly float accelerationStep = 800f;

	/// <summary>
	/// BecameIdle ramp in units per second squared: from the 300 set by SetActive to an idle speed
	/// of 700 takes 400/600 ≈ 0.67 s.
	/// </summary>
	private readonly int becameIdleStep = 600;

	private readonly Action<ChestBonus, Widget> wheelStopped;

	/// <summary>
	/// Index into slots, not into the doubled content.
	/// </summary>
	private int slotToStopAt;

	private readonly Widget arrows;

	/// <summary>
	/// Frames between the arrows' Start and Stop markers; zero when no arrows are given.
	/// </summary>
	private readonly int arrowAnimationFrames;

	private readonly int arrowStartFrame;

	private readonly Widget template;

	private float timeDelta;

	private float scrollSpeed;

	private float deceleration;

	public Stage RollingStage;

	private float sinMotion;

	private float distance;

	private float positionToStopAt;

	private float savedScrollPositionForSnapping;

	/// <summary>
	/// Every slot is taken to be this size. With an empty slots list nothing is added, so First
	/// throws.
	/// </summary>
	private float ItemSize => base.ProjectToScrollAxis(Content.Nodes.First().AsWidget.Size);

	private Slot focusSlot;

	private Vector2 savedFrameSize;

	private float time;

	private int prevPointingSlotIndex;

	private float savedPosition;

	private bool active;

	private readonly int itemsCount;

	/// <summary>
	/// Activating restarts from speed 300, going straight to Idle when immediately is set and
	/// ramping through BecameIdle otherwise. Deactivating resets the arrows and parks the view in
	/// None.
	/// </summary>
	public void SetActive(bool value, bool immediately)
	{
		if (active != value)
		{
			active = value;
			if (value)
			{
				Frame.Parent.RunAnimation("Active");
				scrollSpeed = 300f;
				RollingStage = (immediately ? Stage.Idle : Stage.BecameIdle);
			}
			else
			{
				arrows.RunAnimation("Def");
				Frame.Parent.RunAnimation("Inactive");
				RollingStage = Stage.None;
			}
		}
	}

	public SlotMachineListView(Frame frame, Widget arrows, List<Slot> slots, Slot focusSlot, Action<ChestBonus, Widget> wheelStopped)
		: base(frame, ScrollDirection.Horizontal, enableWheelScroll: false)
	{
		// Runs before any subclass constructor body, so a subclass that sets idleScrollSpeed
		// afterwards replaces this scaled value.
		if (The.Application.IsPortraitOrientation)
		{
			idleScrollSpeed *= 0.6f;
		}
		template = frame["SlotTemplate"];
		template.Unlink();
		ScrollBySlider = false;
		this.focusSlot = focusSlot;
		this.arrows = arrows;
		if (arrows != null)
		{
			int arrowStopFrame = arrows.DefaultAnimation.Markers.Find("Stop").Frame;
			arrowStartFrame = arrows.DefaultAnimation.Markers.Find("Start").Frame;
			arrowAnimationFrames = arrowStopFrame - arrowStartFrame;
		}
		this.slots = slots;
		InitSlots();
		this.wheelStopped = wheelStopped;
		base.CanScroll = false;
		SetActive(value: true, immediately: true);
		Frame.Updating += UpdateScroll;
		savedFrameSize = Frame.Size;
	}

	private void InitSlots()
	{
		// Two full copies make content at positions p and p + loop length identical, so wrapping
		// shows no jump.
		for (int i = 0; i < 2; i++)
		{
			for (int j = 0; j < slots.Count; j++)
			{
				Widget widget = ((Widget)template).Clone<Widget>();
				InitializeItem(widget, j);
				Add(widget);
			}
		}
		template.Dispose();
	}

	private void FocusOnCurrentSlot()
	{
		// Matching is by reference; if focusSlot is absent, the position is left unchanged.
		int focusIndex = slots.FindIndex((Slot searchingSlot) => searchingSlot == focusSlot);
		if (focusIndex != -1)
		{
			(float start, float end) boundsForSlot = GetBoundsForSlot(focusIndex);
			float start = boundsForSlot.start;
			float end = boundsForSlot.end;
			base.ScrollPosition = (start + end) / 2f;
		}
	}

	public void StartScroll(ChestBonus reward)
	{
		// Takes the first slot whose bonus has the same type and amount.
		slotToStopAt = slots.FindIndex((Slot s) => s.Bonus.Type == reward.Type && s.Bonus.Amount == reward.Amount);
		timeDelta = 0f;
		scrollSpeed = idleScrollSpeed;
		RollingStage = Stage.Speedup;
		Frame.Tasks.StopByTag(idleScrollTaskTag);
	}

	private void HandleSpeedup(float delta)
	{
		scrollSpeed += accelerationStep;
		scrollSpeed = scrollSpeed.Min(maxScrollSpeed);
		AdvanceScroll(scrollSpeed, delta);
		if (scrollSpeed - maxScrollSpeed <= float.Epsilon)
		{
			RollingStage = Stage.Scrolling;
		}
	}

	private void SetDeceleration()
	{
		positionToStopAt = GetPositionToStopAt();
		savedPosition = base.ScrollPosition;
		deceleration = CalcDecelerationToStopAt(savedPosition, positionToStopAt, scrollSpeed);
	}

	private float GetPositionToStopAt()
	{
		(float start, float end) boundsForSlot = GetBoundsForSlot(slotToStopAt);
		float start;
		float end;
		(start, end) = boundsForSlot;
		float margin = ItemSize * 0.2f;
		// Picks a random point inside the slot, kept 20% of an item from each edge. With ItemSize
		// 200, that is start+40 to end−40.
		return Mathf.RandomFloat(start + margin, end - margin);
	}

	private void HandleScrolling(float delta)
	{
		// Full speed is held for 0.2 s of accumulated time before braking begins.
		if (timeDelta < timeToScroll)
		{
			AdvanceScroll(maxScrollSpeed, delta);
			timeDelta += delta;
			scrollSpeed = maxScrollSpeed;
			return;
		}
		AdvanceScroll(maxScrollSpeed, timeDelta - timeToScroll);
		SetDeceleration();
		Logger.Debug("Start stopping");
		RollingStage = Stage.Stopping;
	}

	private float HandleStopping(float delta)
	{
		time += delta;
		// Constant deceleration from savedPosition gives position = v·t − a·t²/2 with v =
		// maxScrollSpeed. SetScrollPosition wraps the growing value.
		float speed = maxScrollSpeed - deceleration * time;
		if (speed > 0f)
		{
			SetScrollPosition(savedPosition + time * (maxScrollSpeed - deceleration * time / 2f));
			return speed;
		}
		// At zero speed the exact target is set, and the view center's remaining offset from the
		// pointed slot's center becomes the snap distance.
		time = 0f;
		SetScrollPosition(positionToStopAt);
		sinMotion = 0f;
		float slotCenter = PointingSlot.Index * ItemSize + ItemSize / 2f;
		float offsetFromCenter = base.ProjectToScrollAxis(Frame.CalcCenterInSpaceOf(Content)) - slotCenter;
		savedScrollPositionForSnapping = base.ScrollPosition;
		distance = offsetFromCenter;
		RollingStage = Stage.Snapping;
		Logger.Info($"Scrolled to: {base.ScrollPosition}");
		return speed;
	}

	private void HandleSnapping(float delta)
	{
		sinMotion += delta * 2f;
		float snapOffset = Toolbox.SineSoftMotion(sinMotion);
		snapOffset = Mathf.Lerp(snapOffset, 0f, distance);
		// The view moves back by the eased offset while it stays smaller than distance in
		// magnitude, so a zero distance finishes at once.
		if (Mathf.Abs(snapOffset) < Mathf.Abs(distance))
		{
			SetScrollPosition(savedScrollPositionForSnapping - snapOffset);
			return;
		}
		// The landed slot becomes focusSlot, so the None branch keeps the view on it. The widget
		// passed on may come from either copy.
		focusSlot = PointingSlot.Slot;
		RollingStage = Stage.None;
		active = false;
		wheelStopped?.Invoke(focusSlot.Bonus, Content.Nodes[PointingSlot.Index].AsWidget);
	}

	private void UpdateScroll(float delta)
	{
		// Caps the step at 0.06 s so a long frame does not make the spin jump.
		delta = delta.Min(0.06f);
		prevPointingSlotIndex = PointingSlot.Index;
		if (savedFrameSize != Frame.Size)
		{
			// Shifting every stored position by half the size change keeps the same content under
			// the center. For example, shrinking from 800 to 600 adds 100.
			float shift = base.ProjectToScrollAxis(savedFrameSize - Frame.Size) / 2f;
			base.ScrollPosition += shift;
			savedScrollPositionForSnapping += shift;
			savedPosition += shift;
			positionToStopAt += shift;
			savedFrameSize = Frame.Size;
			return;
		}
		float posToScroll = 0f;
		switch (RollingStage)
		{
			case Stage.BecameIdle:
				HandleBecameIdle(delta);
				break;
			case Stage.Speedup:
				HandleSpeedup(delta);
				posToScroll = scrollSpeed;
				break;
			case Stage.Scrolling:
				HandleScrolling(delta);
				posToScroll = scrollSpeed;
				break;
			case Stage.Stopping:
				posToScroll = HandleStopping(delta);
				break;
			case Stage.Snapping:
				HandleSnapping(delta);
				break;
			case Stage.Idle:
				AdvanceScroll(idleScrollSpeed, delta);
				break;
			default:
				FocusOnCurrentSlot();
				return;
		}
		if (arrows == null)
		{
			return;
		}
		// Moving into another slot, compared modulo the slot count, blends the arrows to Stop.
		if (PointingSlot.Index % slots.Count != prevPointingSlotIndex % slots.Count)
		{
			arrows.RunBlendedAnimation("Stop", 0.1f);
			return;
		}
		PlacePointingArrowsAtRightAngle(PointingSlot.Index, posToScroll);
	}

	private void PlacePointingArrowsAtRightAngle(int slotIndex, float speed)
	{
		var (slotStart, _) = GetBoundsForSlot(slotIndex);
		if (speed > 800f)
		{
			arrows.SwitchAnimation("Loop");
		}
		// Within 30 units past slotStart, the arrows follow progress: at slotStart+15, progress is
		// 0.5, giving arrowStartFrame plus half of arrowAnimationFrames.
		if (!(base.ScrollPosition <= slotStart || base.ScrollPosition >= slotStart + 30f))
		{
			float remaining = slotStart + 30f - base.ScrollPosition;
			float progress = 1f - remaining / 30f;
			int frame = (int)((float)arrowAnimationFrames * progress);
			arrows.DefaultAnimation.Frame = frame + arrowStartFrame;
		}
	}

	private void HandleBecameIdle(float delta)
	{
		scrollSpeed += (float)becameIdleStep * delta;
		if (scrollSpeed < idleScrollSpeed)
		{
			AdvanceScroll(scrollSpeed, delta);
			return;
		}
		scrollSpeed = maxScrollSpeed;
		RollingStage = Stage.Idle;
	}

	/// <summary>
	/// Returns the scroll positions where the view center points at the slot, as index·ItemSize
	/// minus half the view, moved forward one loop if negative. With view 600, item 200 and 5
	/// slots, slot 0 gives 700–900 and slot 3 gives 300–500.
	/// </summary>
	private (float start, float end) GetBoundsForSlot(int index)
	{
		float viewLength = base.ProjectToScrollAxis(Frame.Size);
		float start = (float)index * ItemSize;
		float loopLength = (float)slots.Count * ItemSize;
		if (start - viewLength / 2f < 0f)
		{
			start = loopLength - viewLength / 2f + start;
		}
		else
		{
			start = loopLength - viewLength / 2f - (float)(slots.Count - index) * ItemSize;
		}
		return (start: start, end: start + ItemSize);
	}

	/// <summary>
	/// Solves v² = 2·a·d, where d is the forward distance plus whole loops until it reaches at
	/// least one loop. For example, 3000 over 2000 gives 2250, which stops after about 1.33 s.
	/// </summary>
	private float CalcDecelerationToStopAt(float from, float scrollTo, float speed)
	{
		float travel = scrollTo - from;
		float loopLength = (float)slots.Count * ItemSize;
		travel += loopLength;
		while (travel < loopLength)
		{
			travel += loopLength;
		}
		return speed * speed / (2f * travel);
	}

	private (Slot Slot, int Index) PointingSlot
	{
		get
		{
			// Index spans both copies, while Slot is taken modulo the slot count; a negative index
			// falls back to slot 0.
			int index = (base.ProjectToScrollAxis(Frame.CalcCenterInSpaceOf(Content)) / ItemSize).Floor();
			if (index < 0)
			{
				return (Slot: slots[0], Index: 0);
			}
			return (Slot: slots[index % slots.Count], Index: index);
		}
	}

	private void AdvanceScroll(float speed, float delta)
	{
		float newScroll = base.ScrollPosition + speed * delta;
		SetScrollPosition(newScroll);
	}

	protected override void SetScrollPosition(float newScroll)
	{
		// A negative value becomes exactly one loop length, which shows the same content as zero
		// because of the second copy.
		if (newScroll < 0f)
		{
			newScroll = (float)slots.Count * ItemSize;
		}
		else if (newScroll >= (float)slots.Count * ItemSize)
		{
			newScroll %= (float)slots.Count * ItemSize;
		}
		base.SetScrollPosition(newScroll);
	}

	private void InitializeItem(Widget w, int index)
	{
		slots[index % slots.Count].ApplyToWidget(w);
		w.DefaultAnimation.Frame = 0;
		w.DefaultAnimation.IsRunning = false;
	}

	/// <summary>
	/// Until this runs, UpdateScroll stays attached to Frame.Updating.
	/// </summary>
	public void OnClose()
	{
		Frame.Updating -= UpdateScroll;
	}
}
