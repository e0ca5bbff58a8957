/*
 * Builds paired map-flow events that lock and unlock the dialog's user-interface buttons, each
 * shown only while its own condition returns true. The factory wraps a lock condition and an
 * unlock condition into a GummyOlympicsMapButtonEvents<T> with LockEvent and UnlockEvent filled
 * in. The single-condition overload passes the same predicate for both. T is not used by the event
 * bodies and only separates the generic instantiations.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland;
using Match.Events.GummyOlympics.Dialogs.EventDialog.PlayGroup;
using Match.ScreensAndDialogs.Map;

namespace Match.Events.GummyOlympics.Dialogs.EventDialog.FlowEvents
{
	public abstract class GummyOlympicsBaseButtonsEvent : MapFlowEvent<GummyOlympicsDialog>
	{
		private readonly Func<bool> condition;
		
		protected GummyOlympicsBaseButtonsEvent(Func<bool> condition)
		{
			this.condition = condition;
		}
		
		/// <summary>
		/// A null condition makes the event never show instead of throwing.
		/// </summary>
		public override bool ShouldShow(GummyOlympicsDialog dialog) => condition?.Invoke() ?? false;
	}

	public class GummyOlympicsLockButtonsEvent<T> : GummyOlympicsBaseButtonsEvent
	{
		public GummyOlympicsLockButtonsEvent(Func<bool> condition) : base(condition) {}
		public override IEnumerator<object> PlayEventTask(GummyOlympicsDialog dialog)
		{
			// The lock happens synchronously, and yield break ends the task in the same step, so
			// the flow moves on at once.
			dialog.UserInterface.LockButtons();
			yield break;
		}
	}
	
	public class GummyOlympicsUnlockButtonsEvent<T> : GummyOlympicsBaseButtonsEvent
	{
		public GummyOlympicsUnlockButtonsEvent(Func<bool> condition) : base(condition) {}
		public override IEnumerator<object> PlayEventTask(GummyOlympicsDialog dialog)
		{
			dialog.UserInterface.UnlockButtons();
			yield break;
		}
	}

	public static class GummyOlympicsButtonsLockerFactory
	{
		public static GummyOlympicsMapButtonEvents<T> CreateEvents<T>(Func<bool> condition) => CreateEvents<T>(condition, condition);

		public static GummyOlympicsMapButtonEvents<T> CreateEvents<T>(Func<bool> lockCondition, Func<bool> unlockCondition)
		{
			return new GummyOlympicsMapButtonEvents<T> {
				LockEvent = new GummyOlympicsLockButtonsEvent<T>(lockCondition),
				UnlockEvent = new GummyOlympicsUnlockButtonsEvent<T>(unlockCondition)
			};
		}
	}
}
