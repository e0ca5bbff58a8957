/*
 * Loads a Frame scene on the loader thread, then finishes the load on the main thread.
 */
using System;
using Lime;

namespace Match
{
	public class DialogAssetLoader : NodeAssetLoader<Frame>
	{
		public Action<Frame> InitializeOnLoaderThread;
		public Action<Frame> InitializeOnMainThread;

		public DialogAssetLoader(string path) : base(path)
		{
		}

		protected override void BeginLoadAsset()
		{
			Frame asset = Node.Load<Frame>(this.Path, new Frame(), false);
			// Runs on the loading thread before the main-thread hop; exceptions here are not
			// caught in this method.
			InitializeOnLoaderThread?.Invoke(asset);
			Lime.Application.InvokeOnMainThread(delegate() {
				try
				{
					InitializeOnMainThread?.Invoke(asset);
				}
				catch (Exception e)
				{
					// A failed main-thread init reports failure and skips EndLoadAsset.
					FailLoadAsset(e);
					return;
				}
				EndLoadAsset(ref asset);
			});
		}
	}
}
