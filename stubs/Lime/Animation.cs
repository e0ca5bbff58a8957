// Stand-in for the engine's animations (namespace Lime): markers and time only. An animation runs from a marker at 30
// frames a second, calls the markers it passes, and stops at its last marker. Animators keep their keys; nothing
// applies them to properties.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Lime
{
	public class Animation
	{
		double frame;
		bool fromMarker;
		int runs;

		public string Id { get; set; }
		public MarkerList Markers { get; private set; } = new MarkerList();
		public bool IsRunning { get; private set; }
		public string RunningMarkerId { get; private set; }

		public event Action Stopped;

		/// <summary>
		/// From the marker (made at frame 0 where it isn't there), or from the current frame for null.
		/// </summary>
		public void Run(string markerId = null)
		{
			if (markerId != null) {
				frame = Markers[markerId].Frame;
			}
			RunningMarkerId = markerId;
			IsRunning = true;
			fromMarker = true;
			runs++;
		}

		/// <summary>
		/// Calls the CustomAction of each marker passed (the start marker included on the first step after Run), and stops
		/// on reaching the last marker's frame, raising Stopped.
		/// </summary>
		internal void Advance(float delta)
		{
			if (!IsRunning) {
				return;
			}
			var end = Markers.Count > 0 ? Markers.Max(m => m.Frame) : 0;
			var from = frame;
			frame = Math.Min(end, frame + delta * AnimationUtils.FramesPerSecond);
			var passed = Markers.Where(m => m.Frame > from && m.Frame <= frame || fromMarker && m.Frame == from)
				.OrderBy(m => m.Frame).ToList();
			fromMarker = false;
			var run = runs;
			foreach (var m in passed) {
				m.CustomAction?.Invoke();
				if (runs != run) {
					return;
				}
			}
			if (frame >= end) {
				IsRunning = false;
				Stopped?.Invoke();
			}
		}

		internal Animation Clone()
		{
			var clone = (Animation)MemberwiseClone();
			clone.Stopped = null;
			clone.Markers = new MarkerList();
			clone.Markers.AddRange(Markers.Select(m => new Marker { Id = m.Id, Frame = m.Frame }));
			return clone;
		}
	}

	/// <summary>
	/// Find makes the animation on first lookup; TryFind answers false where it isn't there.
	/// </summary>
	public class AnimationCollection : List<Animation>
	{
		public bool TryFind(string id, out Animation animation)
		{
			animation = this.FirstOrDefault(a => a.Id == id);
			return animation != null;
		}

		public Animation Find(string id)
		{
			if (!TryFind(id, out var animation)) {
				Add(animation = new Animation { Id = id });
			}
			return animation;
		}
	}

	public class Marker
	{
		public string Id { get; set; }
		public int Frame { get; set; }
		public Action CustomAction;
	}

	/// <summary>
	/// The indexer makes the marker, at frame 0, on first lookup; TryFind answers false where it isn't there.
	/// </summary>
	public class MarkerList : List<Marker>
	{
		public bool TryFind(string id, out Marker marker)
		{
			marker = this.FirstOrDefault(m => m.Id == id);
			return marker != null;
		}

		public Marker this[string id]
		{
			get
			{
				if (!TryFind(id, out var marker)) {
					Add(marker = new Marker { Id = id });
				}
				return marker;
			}
		}
	}

	public interface IAnimator
	{
		string TargetPropertyPath { get; }
		string AnimationId { get; }
		IKeyframeCollection Keys { get; }
	}

	public class Animator<T> : IAnimator, ICloneable
	{
		public string TargetPropertyPath { get; set; }
		public string AnimationId { get; set; }
		KeyframeList<T> keys = new KeyframeList<T>();

		public IKeyframeCollection<T> Keys => keys;
		IKeyframeCollection IAnimator.Keys => keys;

		// No value is cached here.
		public void ResetCache() { }

		object ICloneable.Clone()
		{
			var clone = (Animator<T>)MemberwiseClone();
			clone.keys = new KeyframeList<T>();
			clone.keys.AddRange(Keys.Select(k => new SimpleKeyframe<T>(k.Frame, k.Value, ((ISimpleKeyframe)k).Function)));
			return clone;
		}
	}

	public class AnimatorCollection : List<IAnimator>
	{
		// The animator of that property in that animation, or null.
		public IAnimator this[string propertyPath, string animationId] =>
			this.FirstOrDefault(a => a.TargetPropertyPath == propertyPath && a.AnimationId == animationId);
	}

	public enum SimpleKeyFunction { }

	public interface IKeyframe
	{
		int Frame { get; }
		object Value { get; }
	}

	public interface IKeyframe<T> : IKeyframe
	{
		new T Value { get; set; }
	}

	public interface ISimpleKeyframe : IKeyframe
	{
		SimpleKeyFunction Function { get; }
	}

	public class SimpleKeyframe<T> : IKeyframe<T>, ISimpleKeyframe
	{
		public SimpleKeyframe(int frame, T value, SimpleKeyFunction function)
		{
			Frame = frame;
			Value = value;
			Function = function;
		}

		public int Frame { get; set; }
		public T Value { get; set; }
		public SimpleKeyFunction Function { get; set; }
		object IKeyframe.Value => Value;
	}

	public interface IKeyframeCollection : IEnumerable<IKeyframe>
	{
		void AddRange(IEnumerable<IKeyframe> keys);
		bool Remove(IKeyframe key);
	}

	public interface IKeyframeCollection<T> : IEnumerable<IKeyframe<T>>
	{
		void AddRange(IEnumerable<IKeyframe<T>> keys);
	}

	public class KeyframeList<T> : List<IKeyframe<T>>, IKeyframeCollection<T>, IKeyframeCollection
	{
		void IKeyframeCollection.AddRange(IEnumerable<IKeyframe> keys) => AddRange(keys.Cast<IKeyframe<T>>());
		bool IKeyframeCollection.Remove(IKeyframe key) => Remove(key as IKeyframe<T>);
		IEnumerator<IKeyframe> IEnumerable<IKeyframe>.GetEnumerator() => ((IEnumerable<IKeyframe<T>>)this).GetEnumerator();
	}
}
