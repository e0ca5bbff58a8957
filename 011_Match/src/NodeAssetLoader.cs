/*
 * Loads a node scene through Node.Load, into the supplied instance when one is given, and counts a
 * path as valid when the scene path resolves. The parameterless LoadAsyncTask unlinks and disposes
 * the node if the waiting coroutine is dropped before loading ends. Dispose disposes the loaded
 * node.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match
{
	public class NodeAssetLoader<T> : AssetLoader<T>, IDisposable where T : Node
	{
		private T instance;

		public NodeAssetLoader(string path, T instance = null) : base(path)
		{
			this.instance = instance;
		}

		public NodeAssetLoader(string path, out AssetResult result, T instance = null) : base(path, out result)
		{
			this.instance = instance;
		}

		public IEnumerator<object> LoadAsyncTask()
		{
			// Preloading node assets asynchronously (if not loaded)
			yield return LoadAsyncTask(preloadedAsset => preloadedAsset.UnlinkAndDispose());
		}
		
		protected override void BeginLoadAsset()
		{
			T asset = Node.Load<T>(Path, instance, async: false);
			EndLoadAsset(ref asset);
		}

		public override bool CheckPathValid()
		{
			return Node.ResolveScenePath(Path) != null;
		}

		public void Dispose()
		{
			if (IsLoaded) {
				Asset.Dispose();
			}
		}
	}
}
