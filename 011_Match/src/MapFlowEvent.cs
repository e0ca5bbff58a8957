/*
 * The base type for events played on a map. ShouldShow and CanShow decide whether the event plays,
 * PlayEventTask is the coroutine that plays it, and OnEventStarted and OnEventCompleted set
 * Finished.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Lime;

namespace Match
{
	public abstract class MapFlowEvent<T> where T : IMapInternals
	{
		public abstract bool ShouldShow(T map);
		public abstract IEnumerator<object> PlayEventTask(T map);
		public bool Finished { get; private set; }
		
		public virtual bool ShowOnce => true;
		public virtual object Tag => null;
		
		public virtual bool CanShow(T map) 
		{ 
			return map.CanShowMapFlowEvents(); 
		}

		public virtual void OnEventCompleted()
		{
			Finished = true;
		}

		public virtual void OnEventStarted()
		{
			Finished = false;
		}
		
		/// <summary>
		/// Equality and hashing depend only on the runtime type, so any two instances of the same
		/// event class count as one in sets and dictionaries.
		/// </summary>
		public override bool Equals(object obj)
		{
			return obj?.GetType() == this.GetType();
		}

		public override int GetHashCode()
		{
			return GetType().GetHashCode();
		}
	}
}
