/*
 * Holds per-frame callbacks for two phases, Update then Updated, plus a TaskList advanced after
 * the Update callbacks. Each callback is registered against a context node and listens for
 * hierarchy changes in the world manager. When that node, or a node containing it, is removed, the
 * callback is dropped and DisposedNode is raised with the context. Clear drops all callbacks and
 * subscriptions, and Dispose raises Disposed before clearing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match
{
	public class UpdateBehaviourNode : IUpdateBehaviourNode
	{
		public readonly TaskList Tasks;
		private readonly List<HierarchyChangedEventHandler> hierarchyChangedEventHandlers;
		public readonly Node root;
		private readonly List<Action<float>> updateList;
		private readonly List<Action<float>> updatedList;

		/// <summary>
		/// Adding through these events uses root as the context; removing only takes the action out
		/// of its list.
		/// </summary>
		public event Action<float> UpdatingEvent
		{
			add => RegisterUpdating(root, value);
			remove => updateList.Remove(value);
		}
		public event Action<float> UpdatedEvent
		{
			add => RegisterUpdated(root, value);
			remove => updatedList.Remove(value);
		}

		public UpdateBehaviourNode(Node root)
		{
			this.root = root;
			updateList = new List<Action<float>>();
			updatedList = new List<Action<float>>();
			hierarchyChangedEventHandlers = new List<HierarchyChangedEventHandler>();
			Tasks = new TaskList();
		}

		public event Action<Node> DisposedNode;
		public event Action Disposed;

		public void RegisterUpdating(Node context, Action<float> action)
		{
			RegisterUpdateInternal(updateList, context, action);
		}

		public void RegisterUpdated(Node context, Action<float> action)
		{
			RegisterUpdateInternal(updatedList, context, action);
		}

		private void RegisterUpdateInternal(List<Action<float>> collection, Node context, Action<float> action)
		{
			collection.Add(action);
			var handler = new HierarchyChangedEventHandler(OnHierarchyChanged);
			hierarchyChangedEventHandlers.Add(handler);
			The.World.Manager.HierarchyChanged += handler;
			
			void OnHierarchyChanged(HierarchyChangedEventArgs args)
			{
				// The callback is dropped only by a removal whose removed subtree includes
				// context, meaning the context node itself or one of its ancestors was removed.
				if (args.Action != HierarchyAction.Removed || !args.Child.SelfAndDescendants.Contains(context))
				{
					return;
				}

				collection.Remove(action);
				The.World.Manager.HierarchyChanged -= OnHierarchyChanged;
				DisposedNode?.SafeInvoke(context);
			}
		}

		public void Update(float delta)
		{
			// Count is read on each pass, so an action registered during the loop also runs this
			// frame.
			for (int i = 0; i < updateList.Count; i++)
			{
				updateList[i].SafeInvoke(delta);
			}

			Tasks.Update(delta);
		}

		public void Updated(float delta)
		{
			for (int i = 0; i < updatedList.Count; i++)
			{
				updatedList[i].SafeInvoke(delta);
			}
		}

		public void Clear()
		{
			updateList.Clear();
			updatedList.Clear();
			foreach (var handler in hierarchyChangedEventHandlers)
			{
				The.World.Manager.HierarchyChanged -= handler;
			}

			hierarchyChangedEventHandlers.Clear();
		}

		public void Dispose()
		{
			// Listeners such as UpdateBehaviourChain receive Disposed while the lists are still
			// intact.
			Disposed.SafeInvoke();
			Clear();
		}
	}

}
