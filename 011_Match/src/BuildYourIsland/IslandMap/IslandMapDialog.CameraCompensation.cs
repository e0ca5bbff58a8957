/*
 * Keeps the map's transform-space widget offset by half of the side panel's current shift every
 * late-update frame, unless a shift lock is held. CompensateShift resets that offset, moves the
 * camera by kludgeShiftingDelta instead, and returns a lock that pauses the tracking until it is
 * disposed. Locks nest through shiftLockCount.
 */
using System.Collections.Generic;
using Match.BuildYourIsland.IslandMap.Interface;
using Lime;

namespace Match.BuildYourIsland.IslandMap
{
	public partial class IslandMapDialog
	{
		public struct SidePanelMapShiftLock : System.IDisposable
		{
			private IslandMapDialog map;

			public SidePanelMapShiftLock(IslandMapDialog map)
			{
				this.map = map;
				this.map.shiftLockCount++;
			}

			public void Dispose()
			{
				map.shiftLockCount--;
			}
		}

		public SidePanelMapShiftLock CompensateShift()
		{
			var shiftDelta = kludgeShiftingDelta;

			shiftOffset = shiftDelta;
			Camera.TransformSpaceWidget.Position = initialMapPos;
			Camera.SetView(Camera.Position - shiftDelta, null, false, true, false);

			return new SidePanelMapShiftLock(this);
		}

		private IEnumerator<object> TrackSidePanelShift()
		{
			initialMapPos = Camera.TransformSpaceWidget.Position;

			while (true)
			{
				if (shiftLockCount == 0)
				{
					var delta = UI.SidePanel.OpenCloseAni.GetCurrentShift();
					// Dividing by the scroll scale turns the screen shift into map units; for
					// example, a shift of 200 at scale 2 moves the widget by 50.
					Camera.TransformSpaceWidget.Position = initialMapPos + delta * 0.5f / Camera.ScrollWidget.Scale;
				}

				yield return null;
			}
		}
	}
}
