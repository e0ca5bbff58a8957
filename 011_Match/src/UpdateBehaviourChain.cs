/*
 * Composite update behaviour that forwards Update, Updated and Dispose to each added node in the
 * order added. Add ignores duplicates and subscribes to the node's Disposed, so a node that is
 * disposed removes itself from the chain. The loops run over a copy, so nodes can be removed or
 * disposed while a loop is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match
{
	public class UpdateBehaviourChain : IUpdateBehaviourNode
	{
		private readonly List<IUpdateBehaviourNode> behaviourNodes;

		public UpdateBehaviourChain()
		{
			behaviourNodes = new List<IUpdateBehaviourNode>();
		}

		public void Add(IUpdateBehaviourNode behaviour)
		{
			if (!behaviourNodes.Contains(behaviour))
			{
				behaviourNodes.Add(behaviour);
				behaviour.Disposed += OnBehaviourDispose;
			}

			void OnBehaviourDispose()
			{
				behaviourNodes.Remove(behaviour);
				behaviour.Disposed -= OnBehaviourDispose;
			}
		}

		public event Action<Node> DisposedNode;
		public event Action Disposed;

		public void Update(float delta)
		{
			foreach (var behaviour in behaviourNodes.ToList())
			{
				behaviour.Update(delta);
			}
		}

		public void Updated(float delta)
		{
			foreach (var behaviour in behaviourNodes.ToList())
			{
				behaviour.Updated(delta);
			}
		}

		/// <summary>
		/// Children are disposed first, then the list is cleared and Disposed is raised.
		/// </summary>
		public void Dispose()
		{
			foreach (var behaviour in behaviourNodes.ToList())
			{
				behaviour.Dispose();
			}

			behaviourNodes.Clear();
			Disposed?.Invoke();
		}
	}
}
