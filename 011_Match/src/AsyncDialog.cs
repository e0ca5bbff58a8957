/*
 * Loads a dialog's scene asynchronously, initializes it, then shows it. StartLoading hands two
 * callbacks to a RequestInitializeDelegate. InitializeAsyncInternal runs once the asset is loaded,
 * often on a loader or pool thread, and binds Root. The InitializeAndContinue task then runs on
 * the main thread: it executes the subclass's InitializeTask, sets the layer and tag, shows the
 * dialog and marks it loaded. A static counter tracks dialogs that are between StartLoading and
 * the end of that task, and the Wait* overrides first wait for loading to finish.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Lime;
using TravelMatch.Types.Components;
using FrameBase = Lime.Frame;

namespace Match
{
	public abstract class AsyncDialog : Dialog
	{
		public event Action Loaded;
		/// <summary>
		/// Set only at the very end of InitializeAndContinue, so Loaded handlers still see false.
		/// </summary>
		public bool IsLoaded { get; private set; }
		private string path;
		private readonly Layer layer;
		private readonly bool showManually;
		private readonly string animation;
		/// <summary>
		/// Compared with Stopwatch.ElapsedMilliseconds, so this is 300 ms.
		/// </summary>
		private readonly int shadeDelay = 300;
		private readonly bool lockInput;
		private readonly bool shouldShade;
		private LockingFrame lockingFrame;
		public static bool AnyCreating => creatingCount != 0;
		private RequestInitializeDelegate loader;
		/// <summary>
		/// Becomes true once InitializeAndContinue starts, which happens after the asset load and
		/// the loader-thread init.
		/// </summary>
		private bool isAsyncInitCompleted;
		protected abstract IEnumerator<object> InitializeTask();

		protected AsyncDialog(
			string path,
			string animation = "Show",
			Layer layer = Layer.Dialog,
			bool showManually = false,
			DataTracking.PurchaseLocation purchaseLocation = DataTracking.PurchaseLocation.None,
			bool lockInput = true,
			bool shouldShade = false)
			: this(RequestInitializeForPath(path), animation, layer, showManually, purchaseLocation, lockInput,
				  shouldShade)
		{
			// Assigned after the chained constructor; read only for naming in
			// InitializeAndContinue.
			this.path = path;
		}

		protected AsyncDialog(
			RequestInitializeDelegate loader,
			string animation = "Show",
			Layer layer = Layer.Dialog,
			bool showManually = false,
			DataTracking.PurchaseLocation purchaseLocation = DataTracking.PurchaseLocation.None,
			bool lockInput = true,
			bool shouldShade = false)
			: base(purchaseLocation)
		{
			this.loader = loader;
			this.animation = animation;
			this.layer = layer;
			this.showManually = showManually;
			this.lockInput = lockInput;
			this.shouldShade = shouldShade;
		}

		/// <summary>
		/// Repeated calls after loading finish do nothing. Input is locked unless the dialog is
		/// shown manually or lockInput is false, and the lock is released in InitializeAndContinue.
		/// </summary>
		public virtual AsyncDialog StartLoading()
		{
			if (IsLoaded)
			{
				return this;
			}
			if (!showManually && lockInput)
			{
				lockingFrame = new LockingFrame(The.World, nameof(StartLoading));
			}
			creatingCount++;
			// InitializeAndContinue() only creates the enumerator here; its body runs when the
			// loader schedules it.
			loader(InitializeAsyncInternal, InitializeAndContinue());
			return this;
		}

		public static RequestInitializeDelegate RequestInitializeForPreloaded(DialogAssetLoader assetLoader)
		{
			return delegate (Func<FrameBase, Action> init, IEnumerator<object> taskInit)
			{
				// Advance(0f) steps the task at once instead of waiting for the next world update.
				The.World.Tasks.Add(LoadAndInitialize).Advance(0f);

				IEnumerator<object> LoadAndInitialize()
				{
					yield return assetLoader.LoadAsyncTask();
					Action threadInit = init(assetLoader.Asset);
					if (threadInit != null)
					{
						// The init action returned for the asset runs on the asset thread pool,
						// and the task waits for it before the main-thread init.
						yield return AssetLoader.ThreadPool.EnqueueAssetsSafeWorkAndWait(threadInit);
					}
					yield return taskInit;
				}
			};
		}

		protected static RequestInitializeDelegate RequestInitializeForPath(string path)
		{
			return delegate (Func<FrameBase, Action> i, IEnumerator<object> t)
			{
				new DialogAssetLoader(path)
				{
					InitializeOnLoaderThread = delegate (FrameBase node)
					{
						// Runs on the loader thread; a null result (InitializeAsync not
						// overridden) is skipped.
						i(node)?.Invoke();
					},
					InitializeOnMainThread = delegate (FrameBase _)
					{
						The.World.Tasks.Add(t).Advance(0f);
					}
				}.LoadAsync();
			};
		}

		private static readonly OverridenMethodChecker<AsyncDialog> initializeAsyncChecker =
			new OverridenMethodChecker<AsyncDialog>(nameof(InitializeAsync));

		private Action InitializeAsyncInternal(FrameBase node)
		{
			Root = node;
			DialogComponent = Root.Components.GetOrAdd<DialogComponent>();
			// Returning null lets loaders skip scheduling thread work for dialogs that do not
			// override InitializeAsync.
			return initializeAsyncChecker.IsMethodOverriden(GetType()) ? InitializeAsync : (Action)null;
		}

		protected virtual void InitializeAsync()
		{
		}

		private IEnumerator<object> InitializeAndContinue()
		{
			isAsyncInitCompleted = true;
			yield return InitializeTask();
			Logger.Info("Finish loading dialog " + GetType().Name);
			Root.Layer = (int)layer;
			// Name preference: the constructor path's file name (e.g. "Dialogs/Shop" gives
			// "$Dialog_Shop"), else the asset bundle path without extension, else Root.Id.
			var dialogName = Root.Id;
			if (path != null)
			{
				dialogName = Path.GetFileName(path);
			}
			else if (Root.Components.TryGet<Lime.Node.AssetBundlePathComponent>(out var apc))
			{
				dialogName = Path.GetFileNameWithoutExtension(apc.ToString());
			}
			Root.Tag = "$Dialog_" + dialogName;
			if (!showManually)
			{
				Show(animation);
			}
			lockingFrame?.Dispose();
			Loaded?.Invoke();
			IsLoaded = true;
			creatingCount--;
		}

		public IEnumerator<object> WaitTillLoaded()
		{
			while (!IsLoaded)
			{
				yield return null;
			}
		}

		public override IEnumerator<object> WaitForDisappear()
		{
			yield return WaitTillLoaded();
			yield return base.WaitForDisappear();
		}

		public override IEnumerator<object> WaitTillClosed()
		{
			yield return WaitTillLoaded();
			yield return base.WaitTillClosed();
		}

		public override IEnumerator<object> WaitTillShown()
		{
			yield return WaitTillLoaded();
			yield return base.WaitTillShown();
		}

		public IEnumerator<object> ShadeAndWaitTillLoaded(string path = "Shell/LoadingCrossfade")
		{
			// If the main-thread init has not started yet, a crossfade covers the wait; otherwise
			// it just waits.
			if (!isAsyncInitCompleted)
			{
				yield return TransitionScreen.TransparentTransit(path, DelayAndWaitTillLoaded());
			}
			else
			{
				yield return WaitTillLoaded();
			}
		}

		private IEnumerator<object> DelayAndWaitTillLoaded()
		{
			// Delays 0.3 before checking, so the crossfade shows for at least that long.
			yield return 0.3f;
			yield return WaitTillLoaded();
		}

		public IEnumerator<object> StartLoadingAndShadeShowTask()
		{
			var sw = new Stopwatch();
			sw.Start();
			StartLoading();
			while (!IsLoaded)
			{
				// The using block disposes only after the yield resumes, so input stays locked
				// across each waited frame.
				using (new LockingFrame(The.World, nameof(StartLoadingAndShadeShowTask)))
				{
					// Example: if shouldShade is set and loading takes 500 ms, the task switches
					// to ShadeAndWaitTillLoaded after about 300 ms.
					if (shouldShade && sw.ElapsedMilliseconds > shadeDelay)
					{
						yield return ShadeAndWaitTillLoaded();
						break;
					}
					yield return null;
				}
			}
			sw.Stop();
		}

		private static uint creatingCount;

		public delegate void RequestInitializeDelegate(Func<FrameBase, Action> initialize,
			IEnumerator<object> taskInitialize);

		private sealed class OverridenMethodChecker<T>
		{
			private readonly string methodName;
			private readonly ConcurrentDictionary<Type, bool> checkedTypes = new ConcurrentDictionary<Type, bool>();

			public OverridenMethodChecker(string methodName)
			{
				this.methodName = methodName;
			}

			public bool IsMethodOverriden(Type type)
			{
				if (!checkedTypes.TryGetValue(type, out var isOverriden))
				{
					// GetMethod with NonPublic finds the protected InitializeAsync; an override
					// reports the subclass as DeclaringType. Results are cached per type in a
					// concurrent map because the check can run off the main thread.
					isOverriden = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.NonPublic)
						.DeclaringType != typeof(T);
					checkedTypes.TryAdd(type, isOverriden);
				}

				return isOverriden;
			}
		}
	}
}
