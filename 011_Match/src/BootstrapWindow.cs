using System;

namespace Match
{
	/// <summary>
	/// The part of 016's BootstrapWindow that the tree lacks: the main bundle's download callback, which raises the
	/// window's events.
	/// </summary>
	public partial class BootstrapWindow
	{
		private void DownloadCompletedHandler (DownloadResult result)
		{
			if (result.Exception != null) {
				OnException?.Invoke (result.Exception);
			} else if (!result.Canceled) {
				OnDownloadCompleted?.Invoke ();
			}
		}
	}
}
