/*
 * Runs queued actions on a fixed set of background threads that block on one monitor until work
 * arrives. Work can be held back in a transaction and released together. It can be wrapped to run
 * under the asset bundle that was current at enqueue time, or so that a coroutine on the caller's
 * side waits for it and rethrows its exception. The queue and the idle-thread count are only
 * touched under threadPoolLock.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Lime;

namespace Match
{
	public class AssetLoaderThreadPool
	{
		private readonly HashSet<Thread> threads;

		private readonly object threadPoolLock = new object();

		private readonly Queue<Action> scheduledActions = new Queue<Action>();
		private volatile int idleThreadCount;
		private List<Action> transaction;

		public AssetLoaderThreadPool(string poolName, int? threadCount = null)
		{
			// Defaults to one worker fewer than there are processors, but at least one: 8
			// processors give 7 workers, and 1 gives 1.
			threadCount ??= NumericExtensions.Max(Environment.ProcessorCount - 1, 1);
			threads = new HashSet<Thread>(threadCount.Value);
			for (int i = 0; i < threadCount; ++i) {
				var thread = new Thread(ThreadProc) {
					Name = $"{poolName}_Worker_{i}",
					IsBackground = true
				};
				threads.Add(thread);
				thread.Start();
			}
			Logger.Info($"Spawned {threads.Count} threads for thread pool");
		}
		
		public bool IsPoolThread(Thread thread) => threads.Contains(thread);
		
		public void EnqueueWork(Action action)
		{
			lock (threadPoolLock) {
				// While a transaction is open, actions are only collected; EndTransaction enqueues
				// them.
				if (transaction != null) {
					transaction.Add(action);
					return;
				}
				// Queues when a worker is idle or the caller is outside the pool. A pool thread
				// that finds no idle worker runs the action itself below, outside the lock, so
				// work enqueued from inside a busy pool does not wait for a free worker.
				if (idleThreadCount > 0 || !IsPoolThread(Thread.CurrentThread)) {
					scheduledActions.Enqueue(action);
					// Wakes one waiting worker, which dequeues in ThreadProc.
					Monitor.Pulse(threadPoolLock);
					return;
				}
			}
			action();
		}
		
		public void EnqueueAssetsSafeWork(Action action)
		{
			// The bundle is captured on the caller's thread and set again on the worker, so the
			// action sees the bundle the caller had.
			var bundle = AssetBundle.Initialized ? AssetBundle.Current : null;
			AggregateAssetBundle aggregateAssetBundle = null;
			if (bundle == Application.Bundle && bundle != null) {
				aggregateAssetBundle = Application.Bundle;
			}
			Action wrapWork = () => {
				try {
					AssetBundle.SetCurrent(bundle, false);
					action();
				} finally {
					aggregateAssetBundle?.UnlockAttaching();
				}
			};
			// Attaching to the application's aggregate bundle stays locked from enqueue until the
			// action ends, when the finally block unlocks it; other bundles take no lock.
			aggregateAssetBundle?.LockAttaching();
			EnqueueWork(wrapWork);
		}

		/// <summary>Holds the work enqueued until EndTransaction, which hands it to the workers together.</summary>
		public void BeginTransaction()
		{
			lock (threadPoolLock) {
				// A nested BeginTransaction keeps the existing list, and one EndTransaction
				// releases all of it.
				transaction ??= new List<Action>();
			}
		}

		public void EndTransaction()
		{
			List<Action> actions;
			lock (threadPoolLock) {
				// The list is swapped out under the lock and enqueued after the lock is released;
				// with transaction now null, each action takes the normal EnqueueWork path.
				actions = transaction;
				transaction = null;
			}
			actions?.ForEach(EnqueueWork);
		}

		/// <summary>Steps the coroutine on a worker, with the caller's asset bundle, until it ends; the predicate waits for that.</summary>
		public TaskExtensions.FastWaitPredicate RunTaskAssetsSafe(IEnumerator<object> steps, float delta = 0f, bool yieldBetweenSteps = true)
		{
			var ended = false;
			EnqueueAssetsSafeWork(() => {
				try {
					// Every step advances with the same delta; the predicate ends even if a step
					// throws, because ended is set in finally.
					for (var task = new Lime.Task(steps); !task.Completed; task.Advance(delta)) {
						if (yieldBetweenSteps) {
							Thread.Yield();
						}
					}
				} finally {
					ended = true;
				}
			});
			return TaskExtensions.FastWaitPredicate.WaitWhile(() => !ended);
		}

		public IEnumerator<object> EnqueueAssetsSafeWorkAndWait(Action action)
		{
			var (task, workToEnqueue) = WrapWorkToWaitableTask(action);
			EnqueueAssetsSafeWork(workToEnqueue);
			yield return task;
		}

        public IEnumerator<object> EnqueueWorkAndWait(Action action)
		{
			var (task, workToEnqueue) = WrapWorkToWaitableTask(action);
			EnqueueWork(workToEnqueue);
			yield return task;
		}

		// The task waits until the action has been performed and rethrows its exception
        private (IEnumerator<object> task, Action toEnqueue) WrapWorkToWaitableTask(Action action)
		{
			bool ended = false;
			Exception threadException = null;
			Action workToEnqueue = () => {
				try {
					action();
				} catch (Exception e) {
					threadException = e;
				} finally {
					ended = true;
				}
			};
			IEnumerator<object> Task()
			{
				while (!ended) {
					yield return null;
				}
				if (threadException != null) {
					System.Runtime.ExceptionServices.ExceptionDispatchInfo.Throw(threadException);
				}
			}
			return (Task(), workToEnqueue);
		}
		
		private void ThreadProc()
		{
			while (true) {
				Action action;
				lock (threadPoolLock) {
					// A worker counts as idle while it waits. Monitor.Wait releases the lock so
					// enqueuers can get in, and the loop checks the queue again after each wake.
					++idleThreadCount;
					while (!scheduledActions.TryDequeue(out action)) {
						Monitor.Wait(threadPoolLock);
					}
					--idleThreadCount;
				}
				// Runs outside the lock so other workers and enqueuers are not blocked.
				action?.Invoke();
			}
		}
	}
}
