/*
 * Holds the camera on a zoomable or a widget for as long as a FocusLock lives, by re-running a
 * zoom-and-fly action every frame from a task on Root. Locks nest. Each lock takes the next
 * focusRecursionSerial, and only the innermost one acts. Locks must be disposed in reverse order;
 * otherwise Dispose throws and leaves the counter unchanged.
 */
using System;
using System.Collections.Generic;
using Match.BuildYourIsland.IslandMap.Interface;
using Lime;

namespace Match.BuildYourIsland.IslandMap
{
	public partial class IslandMapDialog
	{
		public FocusLock LockFocusOn(ICameraZoomable zoomable)
		{
			return new FocusLock(this, () => ZoomAndFlyTo(zoomable, null, null, false, false));
		}

		public FocusLock LockFocusOn(Widget w)
		{
			return new FocusLock(this, () => ZoomAndFlyTo(w, false, false));
		}

		public struct FocusLock : IDisposable
		{
			private IslandMapDialog map;
			private Action zoomingAction;
			private object tag;
			private int serial;

			public FocusLock(IslandMapDialog map, Action zoomingAction)
			{
				this.map = map;
				this.zoomingAction = zoomingAction;
				tag = new object();
				serial = ++map.focusRecursionSerial;
				// Advance(0) runs the first step at once, so the camera is focused in the same
				// frame the lock is taken.
				map.Root.Tasks.Add(FocusTask, tag).Advance(0);
			}

			public void Dispose()
			{
				if (map.focusRecursionSerial != serial) throw new InvalidOperationException($"Camera focus lock disposing on not owning serial {serial} {map.focusRecursionSerial}");

				map.Root.Tasks.StopByTag(tag);
				map.focusRecursionSerial--;
				map = null;
			}

			private IEnumerator<object> FocusTask()
			{
				while (true)
				{
					// Outer locks keep their tasks alive but skip the action while an inner lock
					// holds a higher serial.
					if (serial == map.focusRecursionSerial)
					{
						zoomingAction();
					}

					yield return null;
				}
			}
		}
	}
}
