/*
 * A disposable node behaviour that gets Update and Updated calls with a delta and exposes Disposed
 * and DisposedNode events.
 */
using System;
using Lime;

namespace Match
{
	public interface IUpdateBehaviourNode : IDisposable
	{
		event Action<Node> DisposedNode;
		event Action Disposed;
		void Update(float delta);
		void Updated(float delta);
	}
}
