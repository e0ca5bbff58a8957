/*
 * Controls camera dragging with a stack of bools. Its top entry is applied to the camera after
 * every push and pop, and the stack starts with a single false. DraggingLock pushes on
 * construction and pops on Dispose, so nested locks and unlocks restore the previous state when
 * released in reverse order.
 */
using System;
using Match.Narrative;
using Match.BuildYourIsland.IslandMap.Interface;
using Lime;

namespace Match.BuildYourIsland.IslandMap
{
	public partial class IslandMapDialog
	{
		private void UpdateCameraDragLock()
		{
			Camera.SetDragLock(cameraDragStack.Peek());
		}

		private void PushDragLockUnsafe(bool isLocked)
		{
			cameraDragStack.Push(isLocked);
			UpdateCameraDragLock();
		}

		private void PopDragLockUnsafe()
		{
			cameraDragStack.Pop();
			UpdateCameraDragLock();
		}

		public DraggingLock LockDragging()
		{
			return new DraggingLock(this, true);
		}

		public DraggingLock UnlockDragging()
		{
			return new DraggingLock(this, false);
		}

		public struct DraggingLock : IDisposable
		{
			private IslandMapDialog map;

			public DraggingLock(IslandMapDialog map, bool isLocked)
			{
				this.map = map;
				map.PushDragLockUnsafe(isLocked);
			}

			public void Dispose()
			{
				map.PopDragLockUnsafe();
				map = null;
			}
		}
	}
}
