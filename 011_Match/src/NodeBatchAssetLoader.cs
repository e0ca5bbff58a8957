/*
 * Loads one scene from a path and hands out a fixed number of copies of its root node. For a count
 * of one, the loaded node itself sits in a one-slot array. For larger counts, the loaded node is
 * passed to a clone-batch task that fills a queue, and BeginLoad's callback reports completion to
 * the loader base. Callers take nodes with TakeAsset or wait for one through WaitTillTakeAsset,
 * and disposing the batch disposes any nodes that were never taken.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match
{
	public class NodeBatchAssetLoader<T> : AssetLoader<NodeBatchAssetLoader<T>.AssetBatch>, IDisposable where T : Node
	{
		public class AssetBatch : IDisposable
		{
			private WidgetExtensions.QueueBatch<T> queue;
			private T[] singleAsset;

			// We move all generated nodes to queue itself instead of allocating a similar array,
			// this takes into account the required size of the collection from the beginning
			private int expectedCount;
			private string path;

			public bool IsDisposed => queue == null && singleAsset == null;

			public AssetBatch(string path, int count)
			{
				this.path = path;

				if (count <= 0) {
					throw new ArgumentOutOfRangeException("Batch must be bigger then 0");
				}

				if (count == 1) {
					singleAsset = new T[1];
				} else {
					queue = new WidgetExtensions.QueueBatch<T>(count);
				}
				expectedCount = count;
			}

			public void BeginLoad(Action onFullyLoaded)
			{
				var original = (T)Node.Load(path, ignoreSerializedState: false);
				if (singleAsset is not null) {
					singleAsset[0] = original;
					onFullyLoaded();
					return;
				}

				WidgetExtensions.CreateCloneBatchTask(original, expectedCount, queue, true, onFullyLoaded);
			}

			public TaskExtensions.FastWaitPredicate WaitTillTakeAsset(out TaskResult<T> result)
			{
				if (singleAsset is not null) {
					var proxy = new TaskResult<T>();
					result = proxy;
					// The predicate keeps waiting while the slot is empty; once the node arrives,
					// it moves the node into the proxy result and empties the slot.
					return TaskExtensions.FastWaitPredicate.WaitWhile(() => {
						if (singleAsset[0] == null) {
							return true;
						}
						proxy.Value = TakeAsset();
						return false;
					});
				}
				return queue.WaitTillDequeue(out result);
			}

			public T TakeAsset()
			{
				// An empty slot means the node is either not loaded yet or already taken; both
				// cases throw, so each node can be taken only once.
				if (singleAsset is not null) {
					var asset = singleAsset[0];
					if (asset == null) {
						throw new ArgumentOutOfRangeException("All assets had already been given or not yet loaded from this loader");
					}

					singleAsset[0] = null;
					return asset;
				}

				if (queue is null) {
					throw new ObjectDisposedException(nameof(NodeBatchAssetLoader<T>));
				}

				if (!queue.TryDequeue(out var node)) {
					throw new InvalidOperationException("Loading is not yet finished");
				}
				return node;
			}

			public void Dispose()
			{
				// When both fields are null the batch is already disposed, so a second Dispose
				// does nothing.
				if (queue != null || singleAsset != null) {
					var remainCount = 0;
					if (singleAsset != null && singleAsset[0] != null) {
						singleAsset[0].Dispose();
						remainCount++;
					}

					if (queue != null) {
						foreach (var node in queue) {
							node.Dispose();
							remainCount++;
						}
					}

					if (remainCount > 0) {
						Logger.Warn($"NodeBatchAssetLoader '{path}' was not fully taken, remain nodes '{remainCount}'");
					}
				}
				singleAsset = null;
				queue = null;
			}
		}

		private AssetBatch batch;
		public AssetBatch Batch => batch;

		public NodeBatchAssetLoader(string path, int count) : base(path) => batch = new AssetBatch(Path, count);

		public IEnumerator<object> LoadAsyncTask()
		{
			// Delegates to the base loading task, whose callback disposes this loader.
			yield return LoadAsyncTask(_ => Dispose());
		}

		protected override void BeginLoadAsset()
		{
			batch.BeginLoad(() => EndLoadAsset(ref batch));
		}
		public override bool CheckPathValid() => Node.ResolveScenePath(Path) is not null;

		public void Dispose()
		{
			// Disposes the loaded batch, if there is one, and drops the base class's stored result
			// while holding disposeLock.
			lock (disposeLock) {
				if (IsLoaded) {
					Asset.Dispose();
				}
				assetResult = null;
			}
		}

		protected override void DisposeAfterLoad(ref AssetBatch asset)
		{
			asset.Dispose();
		}
	}
}
