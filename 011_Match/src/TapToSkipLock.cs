/*
 * While alive, watches the skip button's event queue. The first click shows the tap-to-skip
 * prompt; a click while the prompt is shown hides it and runs the world at five times speed.
 * Dispose restores the speed, stops watching, hides the prompt and releases the button's input.
 */
using Lime;
using System;
using System.Collections.Generic;

namespace Match
{
	public class TapToSkipLock : IDisposable
	{
		private ITapToSkipElement tapToSkip;
		private Task trackerTask;
		private bool isAccelerated;

		public TapToSkipLock(ITapToSkipElement tapToSkip)
		{
			this.tapToSkip = tapToSkip;
			trackerTask = tapToSkip.SkipButton.Tasks.Add(TrackerTask);
			// Advanced once right away, so the queue is checked in the constructor's frame.
			trackerTask.Advance(0);
			tapToSkip.SkipButton.HitTestMethod = HitTestMethod.BoundingRect;
			tapToSkip.SkipButton.Input.RestrictScope();
		}

		public void Dispose()
		{
			if (isAccelerated)
			{
				The.World.AnimationSpeed = 1f;
			}

			trackerTask.Dispose();
			tapToSkip.TapToSkipShowHideAni.Hide(false);
			tapToSkip.SkipButton.Input.DerestrictScope();
			tapToSkip.SkipButton.HitTestMethod = HitTestMethod.Skip;
		}

		private IEnumerator<object> TrackerTask()
		{
			while (true)
			{
				// Nothing is taken while an AutoTestProbe is reported, and other dequeued events
				// are discarded.
				if (!tapToSkip.EventQueue.TryPeek<AutoTestProbe>() &&
					tapToSkip.EventQueue.TryDequeue(out var skipEvent) && skipEvent is TapToSkipClicked)
				{
					if (tapToSkip.TapToSkipShowHideAni.IsShown)
					{
						yield return tapToSkip.TapToSkipShowHideAni.Hide(false);
						if (!isAccelerated)
						{
							The.World.AnimationSpeed = 5f;
							isAccelerated = true;
						}
					}
					else
					{
						tapToSkip.TapToSkipShowHideAni.Show(false);
						// Skips the frame wait, so the queue is checked again in the same frame.
						continue;
					}

					break;
				}

				yield return null;
			}
		}
	}
}
