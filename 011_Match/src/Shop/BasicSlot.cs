/*
 * Loads shop slot widgets in batches and prepares them for a scroll view. LoadBatchAsyncTask
 * groups slots by scene path so each scene loads once. On the loader thread it hands the loaded
 * template and its clones to the slots. It then hooks every slot to orientation changes, and only
 * after that runs each subclass's InitializeTask, which can rely on Root being set and sized.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Lime;

namespace Match.Shop
{
	public abstract class BasicSlot : BuildYourIsland.IScrollViewSlot
	{
		protected abstract string ScenePath { get; }

		protected abstract IEnumerator<object> InitializeTask();

		public Widget Root { get; protected set; }

		public static IEnumerator<object> LoadBatchAsyncTask(IReadOnlyCollection<BasicSlot> slots)
		{
			// GroupBy never yields an empty group, so each loader's batch holds at least one slot
			// and the first MoveNext in InitializeBatchOnLoaderThread succeeds.
			yield return slots.GroupBy(s => s.ScenePath).Select(g => new SlotNodeAssetLoader(g.Key)
			{
				InitializeOnLoaderThread = w => InitializeBatchOnLoaderThread(w, g)
			})
			.Select(l => l.LoadAsyncTask()).RunParallel();

			foreach (var s in slots)
			{
				s.Root.Components.Get<TravelMatch.Types.Components.OrientationComponent>().OrientationApplied += s.OrientationApplied;
				// Calling OrientationApplied directly sizes the slot now rather than waiting for
				// the component's event.
				s.OrientationApplied();
			}

			yield return slots.Select(s => s.InitializeTask()).RunParallel();
		}

		protected virtual void OrientationApplied()
		{
			// Fixes min, max and current size to Win's scaled size so layout cannot stretch the
			// slot; a 200x100 Win at scale 1.5 gives 300x150.
			Root.LayoutConstraints.MinSize = Root.LayoutConstraints.MaxSize = Root.Size = Root["Win"].Size * Root["Win"].Scale;
		}

		public virtual void Dispose()
		{
			Root?.UnlinkAndDispose();
			Root = null;
		}

		// To be called in a NodeAssetLoader.BeginLoadAsset() handler
		internal static void InitializeBatchOnLoaderThread(Widget template, IEnumerable<BasicSlot> batch)
		{
			var enumerator = batch.GetEnumerator();
			enumerator.MoveNext();
			enumerator.Current.Root = template;

			// All clones are taken from the untouched template before the loop below strips any
			// slot, so every clone still holds the full tree including its Slot child.
			while (enumerator.MoveNext())
			{
				enumerator.Current.Root = (Widget)template.Clone();
			}

			foreach (var slot in batch)
			{
				var slotRoot = slot.Root.AsWidget["Slot"];
				slotRoot.Unlink();
				slot.Root.UnlinkAndDispose();
				slot.Root = slotRoot;
				slot.Root.LayoutConstraints = new LayoutConstraints
				{
					MaxSize = slot.Root.Size,
					MinSize = slot.Root.Size
				};
			}
		}

		class SlotNodeAssetLoader : NodeAssetLoader<Widget>
		{
			public Action<Widget> InitializeOnLoaderThread;

			public SlotNodeAssetLoader(string path) : base(path, null)
			{
			}

			protected override void BeginLoadAsset()
			{
				var asset = (Widget)Node.Load(Path);
				if (InitializeOnLoaderThread != null)
				{
					InitializeOnLoaderThread(asset);
				}
				EndLoadAsset(ref asset);
			}
		}
	}
}
