/*
 * Shows one island area as a side-panel entry. The constructor fills in the name and icon from the
 * Area and builds the state, indication, selection and tutorial-highlight animation helpers. It
 * resets them to unselected and unhighlighted, then calls SyncrohizeState to match the area's
 * current state. SyncrohizeState maps the area state onto the three slot states, updates the
 * completion bar and the unseen-activity badge, and can be called again later to resync. Clicks on
 * the root are forwarded to the inherited Clicked action.
 */
using System;
using Lime;
using Match.BuildYourIsland.Animations;

namespace Match.BuildYourIsland.IslandMap.Interface.SidePanel
{
	public class AreaSlot : BasicAreaSlot, ISelectableSlot
	{
		public enum SlotState
		{
			Locked,
			Unlocked,
			Completed
		}

		public class State : BasicAnimation
		{
			/// <summary>
			/// Null until the first switch, so the first SwitchState call always runs an animation,
			/// even when the target is Locked.
			/// </summary>
			private SlotState? state;

			public State(Widget root)
				: base(root.Animations.Find("State"))
			{
			}

			public WaitPredicate SwitchState(SlotState newState, bool instant = false)
			{
				if (state != newState)
				{
					// Instant switches run the end-state marker ("Unlocked", "Completed"), while
					// animated ones play the transition marker ("Unlock", "Complete"). Locked uses
					// its enum name in both cases.
					string id = newState switch
					{
						SlotState.Unlocked => instant ? "Unlocked" : "Unlock", 
						SlotState.Completed => instant ? "Completed" : "Complete", 
						_ => newState.ToString(), 
					};
					state = newState;
					animation.Run(id);
				}
				// The wait predicate is returned even when the state was unchanged and nothing new
				// was started.
				if (!instant)
				{
					return Task.WaitForAnimation(animation);
				}
				return TaskExtensions.CompletedPredicate;
			}
		}

		public State StateAni { get; }

		public IndicationCount IndicationAni { get; }

		public Selection SelectionAni { get; }

		public EnableDisable TutorialHighlight { get; }

		public Area Area { get; private set; }

		public Widget OpenButton { get; private set; }

		public AreaSlot(Widget root, Area area)
			: base(root)
		{
			Area = area;
			Root.Id = area.Id;
			Root["AreaName"].Text = area.Name;
			Root["Icon"].Sprite = area.GetIcon();
			// The whole root acts as the open button, the same widget whose Clicked is wired
			// below.
			OpenButton = Root;
			StateAni = new State(root);
			IndicationAni = new IndicationCount(root);
			SelectionAni = new Selection(Root);
			TutorialHighlight = new EnableDisable(Root.Animations.Find("TutorialHighlight"));
			SelectionAni.Unselect();
			TutorialHighlight.Disable(instant: true);
			SyncrohizeState();
			Root.Clicked = delegate
			{
				this.Clicked?.Invoke();
			};
		}

		public override string ToString()
		{
			return $"{"AreaSlot"} : {Area}";
		}

		public void SyncrohizeState()
		{
			switch (Area.State)
			{
			case Area.AreaState.Locked:
				StateAni.SwitchState(SlotState.Locked, instant: true);
				break;
			// SpotsBuilt is shown the same as Unlocked, with the percentage taken from the area
			// model.
			case Area.AreaState.SpotsBuilt:
			case Area.AreaState.Unlocked:
				StateAni.SwitchState(SlotState.Unlocked, instant: true);
				SetCompletionPercent(Area.Model.GetCompletionPercent());
				break;
			case Area.AreaState.Completed:
				StateAni.SwitchState(SlotState.Completed, instant: true);
				SetCompletionPercent(100);
				break;
			}
			int currentCount = Area.MapDialog.EconomyManager.GetUnseenActivityCount(Area.Model, true, true);
			IndicationAni.AdjustForCount(currentCount, instant: true);
		}

		public void SetCompletionPercent(int percent)
		{
			((IText)Root["StatusText"]).SetLocalizeArguments(percent.ToString());
			// The percentage is scaled to 0..1 between the "Min" and "Max" progress markers, for
			// example 45 becomes 0.45.
			Toolbox.SetProgressBar(Root.Animations.Find("Progress"), "Min", "Max", percent / 100f);
		}
	}
}
