/*
 * Wraps a Lives component for the island bottom HUD and turns its click callback into a
 * LivesClicked event on the queue. The Lives component reports any dialog it opens through a
 * callback that stores it in processingDialog. The click flow later waits on that dialog and then
 * on the wheel of fortune. Lock and Unlock toggle the root's Enabled flag, and IsLocked reads that
 * flag back.
 */
using System.Collections.Generic;
using Match.Components;
using Match.Events.GummyOlympics.Dialogs.Common;
using Match.ExtraLives;
using Lime;

namespace Match.BuildYourIsland.IslandMap.Interface.BottomHud
{
	public class LivesCounter : ILockableUIElement
	{
		/// <summary>
		/// Set by the Lives component's dialog callback; ProcessLivesComponentClickFlow waits on it
		/// and then clears it.
		/// </summary>
		private Dialog processingDialog;

		public Widget Root { get; }
		public Lives LivesComponent { get; }

		public bool IsLocked => !Root.Enabled;

		public LivesCounter(Widget root, EventQueue queue)
		{
			Root = root;
			LivesComponent = new Lives(root, City.BuildYourIsland, null, d => processingDialog = d, "", () => queue.Enqueue(BasicEventInstanced<LivesClicked>.Instance));
			LivesComponent.LivesChanged();
			// Update runs as a per-frame loop on the root's tasks, and Advance steps it once right
			// away.
			root.Tasks.AddLoop(LivesComponent.Update).Advance();
		}

		public IEnumerator<object> ShowExtraLivesAttractionAnimationTask(ExtraLives.ExtraLives extraLives)
		{
			// The root sits on the ShopCoinEffect layer only for the duration of the using block
			// that wraps the animation.
			using (Root.PushToLayer(Layer.ShopCoinEffect))
			{
				yield return LivesComponent.ShowExtraLivesAttractionAnimationTask(extraLives, extraLives.SatisfyUserAttractionRequest);
			}
		}

		public IEnumerator<object> ShowLifeLifterPurchaseAnimationTask()
		{
			using (Root.PushToLayer(Layer.ShopCoinEffect))
			{			
                // Life lifter bundle purchased
                yield return LivesComponent.ShowLifeLifterPurchaseAnimationTask(() => The.Progress.LifeLifterPurchaseAnimationRequested = false);
			}
		}

		public IEnumerator<object> ProcessLivesComponentClickFlow()
		{
			LivesComponent.ButtonClicked();
			// If the click opened no dialog, the flow goes straight on to the wheel of fortune
			// check.
			if (processingDialog != null)
			{
				yield return processingDialog.WaitForDisappear();
			}
			// Cleared whether or not a dialog appeared, so the next click does not wait on an old
			// dialog.
			processingDialog = null;
			yield return WheelOfFortuneFree.WaitWheelOfFortuneIfNeeded(true);
		}

		public void Lock() => Root.Enabled = false;
		public void Unlock() => Root.Enabled = true;
	}
}
