/*
 * Runs brainCloud updates on a background thread, one pass per frame signal. The event starts set,
 * so a pass runs as soon as the thread starts. It is reset only after Update, so a signal arriving
 * mid-update is lost rather than queued.
 */
using System.Threading;

namespace Match
{
	public class SGFBrainCloudUpdater
	{
		private readonly WELRARIOBrainCloudWrapper brainCloudWrapper;
		private readonly ManualResetEvent manualResetEvent = new ManualResetEvent(true);

		public SGFBrainCloudUpdater(WELRARIOBrainCloudWrapper brainCloudWrapper)
		{
			this.brainCloudWrapper = brainCloudWrapper;
		}

		public void InitUpdating()
		{
			var thread = new Thread(RunUpdatingBrainCloudLoop) { Name = "brainCloud", IsBackground = true };
			thread.Start();
		}

		public void OnUpdateFrame() => manualResetEvent.Set();

		private void RunUpdatingBrainCloudLoop()
		{
			while (true)
			{
				manualResetEvent.WaitOne();
				Update();
				manualResetEvent.Reset();
			}
		}

		private void Update()
		{
			brainCloudWrapper.DetectThatDownloadProgressRequestsAreCalledTooFrequently();
			Messaging.UnsetFetchRequestsWasCalledOnCurrentUpdate();
			brainCloudWrapper.Update();
		}
	}
}
