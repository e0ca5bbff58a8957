using System;
using System.Collections.Generic;
using Lime;

namespace Match
{
	/// <summary>
	/// Pools a single loaded node together with clones of it, so one load yields several
	/// independent instances in the caller's queue.
	/// </summary>
	public class NodeAssetPool<T> where T : Node
	{
		private readonly InitializeOnThreadNodeAssetLoader<T> assetLoader;

		private readonly Queue<T> result = new Queue<T> ();

		private int count;

		/// <summary>
		/// Initializes the asset pool with a result Queue.
		/// </summary>
		/// <param name="path">Path.</param>
		/// <param name="result">Result queue populated by asset pool.</param>
		/// <param name="count">Amount of assets.</param>
		public NodeAssetPool (string path, out Queue<T> result, int count = 1)
		{
			// A count of zero passes this check. The loaded asset is still enqueued, so the queue
			// always ends up with at least one node.
			if (count < 0) {
				var message = string.Format ("Asset count should be greater than 0");
				throw new Exception (message);
			}

			// The caller gets this same queue instance, which fills up later when loading
			// finishes, not when the constructor returns.
			result = this.result;

			assetLoader = new InitializeOnThreadNodeAssetLoader<T> (path);
			assetLoader.InitializeOnLoaderThread += CloneAsync;
			this.count = count;
		}

		/// <summary>
		/// Loads the asset into pool and then clones the asset on the main thread.
		/// </summary>
		/// <returns>The next Async Task.</returns>
		public IEnumerator<object> LoadAsyncTask ()
		{
			return assetLoader.LoadAsyncTask (n => n.UnlinkAndDispose ());
		}

		private void CloneAsync (T asset)
		{
			if (asset == null) {
				return;
			}

			// This makes count - 1 clones before the loaded original is added. Example: count 3
			// gives two clones and then the original, three nodes in all.
			while (count > 1) {
				var adAsset = asset.Clone<T> ();
				result.Enqueue (adAsset);
				count--;
			}

			result.Enqueue (asset);
		}
	}
}
