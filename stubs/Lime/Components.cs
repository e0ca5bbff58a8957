// Stand-in for the engine's node components and behaviours (namespace Lime). Node.Update ticks them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Lime
{
	public class NodeComponent : IDisposable
	{
		public Node Owner { get; private set; }

		internal void SetOwner(Node owner)
		{
			var oldOwner = Owner;
			Owner = owner;
			OnOwnerChanged(oldOwner);
			if (owner != null) {
				OnAttached();
			}
		}

		protected virtual void OnOwnerChanged(Node oldOwner) { }

		// Called once the owner's scene is built; no scene is built here.
		protected virtual void OnBuilt() { }

		public virtual void Dispose() { }

		internal virtual void OnAttached() { }

		internal virtual void Tick(float delta) { }

		internal virtual NodeComponent Clone()
		{
			var clone = (NodeComponent)MemberwiseClone();
			clone.Owner = null;
			return clone;
		}
	}

	/// <summary>
	/// Registered once it joins an owner that is in a node manager's tree (else at its first update there); updated every
	/// frame of the owner.
	/// </summary>
	public class NodeBehavior : NodeComponent
	{
		bool registered;

		protected virtual void OnRegister() { }

		void Register()
		{
			if (!registered && Owner?.Manager != null) {
				registered = true;
				OnRegister();
			}
		}

		public virtual void Update(float delta) { }

		// Animated trigger properties call this; animations here run markers and time only.
		public virtual void OnTrigger(string property, object value, double animationTimeCorrection = 0) { }

		internal override void OnAttached() => Register();

		internal override void Tick(float delta)
		{
			Register();
			Update(delta);
		}

		internal override NodeComponent Clone()
		{
			var clone = (NodeBehavior)base.Clone();
			clone.registered = false;
			return clone;
		}
	}

	/// <summary>
	/// Started on its owner's first update after joining, then updated every frame.
	/// </summary>
	public class BehaviorComponent : NodeComponent
	{
		bool started;

		protected virtual void Start() { }

		protected virtual void Stop(Node owner) { }

		protected virtual void Update(float delta) { }

		internal override void Tick(float delta)
		{
			if (!started) {
				started = true;
				Start();
			}
			Update(delta);
		}

		internal override NodeComponent Clone()
		{
			var clone = (BehaviorComponent)base.Clone();
			clone.started = false;
			return clone;
		}
	}

	public partial class NodeComponentCollection : IEnumerable<NodeComponent>
	{
		readonly Node owner;
		readonly List<NodeComponent> list = new List<NodeComponent>();

		internal NodeComponentCollection(Node owner)
		{
			this.owner = owner;
		}

		public int Count => list.Count;

		public void Add(NodeComponent component)
		{
			list.Add(component);
			component.SetOwner(owner);
		}

		public T Add<T>() where T : NodeComponent, new()
		{
			var component = new T();
			Add(component);
			return component;
		}

		// The first component of that type (or derived from it), or null.
		public T Get<T>() => list.OfType<T>().FirstOrDefault();

		public bool TryGet<T>(out T component)
		{
			component = Get<T>();
			return component != null;
		}

		public bool Contains<T>() => list.OfType<T>().Any();

		public IEnumerable<T> GetAll<T>() => list.OfType<T>();

		// The components of that type go; false where there were none.
		public bool Remove<T>()
		{
			var found = list.OfType<T>().Cast<NodeComponent>().ToList();
			foreach (var c in found) {
				list.Remove(c);
				c.SetOwner(null);
			}
			return found.Count > 0;
		}

		public T GetOrAdd<T>() where T : NodeComponent, new()
		{
			var component = Get<T>();
			if (component == null) {
				Add(component = new T());
			}
			return component;
		}

		public IEnumerator<NodeComponent> GetEnumerator() => list.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public static class Cloner
	{
		static readonly MethodInfo memberwiseClone =
			typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		// A copy of the object's fields.
		public static T Clone<T>(T obj) => (T)memberwiseClone.Invoke(obj, null);
	}
}
