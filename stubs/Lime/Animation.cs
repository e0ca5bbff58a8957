// Stand-in for the engine's animations (namespace Lime): markers and time only. An animation runs from a marker at 30
// frames a second, calls the markers it passes, and stops at its last marker. Animators keep their keys; nothing
// applies them to properties.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Lime
{
	public interface IAnimation { }

	public class Animation : IAnimation
	{
		double frame;
		bool fromMarker;
		int runs;
		AnimationEngine engine;

		public Animation()
		{
			Markers = new MarkerList(this);
		}

		public string Id { get; set; }
		public MarkerList Markers { get; private set; }
		public Node OwnerNode { get; internal set; }
		public string ContentsPath { get; set; }
		// Advancing and running go through the engine: the one set, else the current default one.
		public AnimationEngine AnimationEngine { get => engine ?? DefaultAnimationEngine.Instance; set => engine = value; }
		public bool IsRunning { get; set; }
		public string RunningMarkerId { get; set; }
		public int Frame { get => (int)frame; set => frame = value; }
		public double Time { get => frame / AnimationUtils.FramesPerSecond; set => frame = value * AnimationUtils.FramesPerSecond; }

		public Action Stopped;
		public event Action AssuredStopped;
		// Markers that a scene gives (Animation.SceneMarkers): a run from a marker that isn't there answers false.
		internal bool MarkersGiven;

		public WaitPredicate WaitForAnimation() => Task.WaitForAnimation(this);

		// Nothing is read from ContentsPath: the animation's data live in the node here.
		public void Load() { }

		// While running and short of the marker.
		public WaitPredicate WaitUntilMarker(string markerId) => Task.WaitWhile(() => IsRunning && frame < Markers[markerId].Frame);

		public bool TryRun(string markerId, double animationTimeCorrection = 0) =>
			AnimationEngine.TryRunAnimation(this, markerId, animationTimeCorrection);

		public void Advance(float delta) => AnimationEngine.AdvanceAnimation(this, delta);

		// To the next marker (or the end) where no second marker is named.
		public double CalcDurationForMarker(string fromMarkerId, string toMarkerId = null)
		{
			var from = Markers[fromMarkerId];
			var to = toMarkerId != null ? Markers[toMarkerId] : Markers.Where(m => m.Frame > from.Frame).OrderBy(m => m.Frame).FirstOrDefault() ?? from;
			return to.Time - from.Time;
		}

		/// <summary>
		/// From the marker (made at frame 0 where it isn't there), or from the current frame for null. Stopped is the run's
		/// own: its callers set it after the run starts, so a new run drops the handlers of the one before.
		/// </summary>
		public void Run(string markerId = null)
		{
			Stopped = null;
			if (markerId != null) {
				frame = Markers[markerId].Frame;
			}
			RunningMarkerId = markerId;
			IsRunning = true;
			fromMarker = true;
			runs++;
		}

		/// <summary>
		/// Calls the CustomAction of each marker passed (the start marker included on the first step after Run); stops at a
		/// Stop marker or on reaching the last marker's frame, raising Stopped through the engine; a Jump marker goes on from
		/// its JumpTo marker.
		/// </summary>
		internal void AdvanceFrames(double delta)
		{
			if (!IsRunning) {
				return;
			}
			var end = Markers.Count > 0 ? Markers.Max(m => m.Frame) : 0;
			var from = frame;
			frame = Math.Min(end, frame + delta * AnimationUtils.FramesPerSecond);
			var passed = Markers.Where(m => m.Frame > from && m.Frame <= frame || fromMarker && m.Frame == from).ToList();
			// The markers at a Stop's own frame are reached too (a marker made at frame 0 after the run's start).
			var stop = passed.Where(m => m.Action == MarkerAction.Stop).MinBy(m => m.Frame);
			passed = passed.OrderBy(m => m.Frame).ThenBy(m => m == stop).ToList();
			fromMarker = false;
			var run = runs;
			foreach (var m in passed) {
				m.CustomAction?.Invoke();
				if (runs != run) {
					return;
				}
				if (m.Action == MarkerAction.Jump && m.JumpTo != null) {
					frame = Markers[m.JumpTo].Frame;
					fromMarker = true;
					return;
				}
				if (m == stop) {
					frame = end = m.Frame;
					break;
				}
			}
			if (frame >= end) {
				IsRunning = false;
				AnimationEngine.RaiseStopped(this);
			}
		}

		internal void RaiseStopped()
		{
			Stopped?.Invoke();
			AssuredStopped?.Invoke();
		}

		internal Animation Clone()
		{
			var clone = (Animation)MemberwiseClone();
			clone.Stopped = clone.AssuredStopped = null;
			clone.Markers = new MarkerList(clone);
			clone.OwnerNode = null;
			foreach (var m in Markers) {
				clone.Markers.Add(new Marker { Id = m.Id, Frame = m.Frame, Action = m.Action, JumpTo = m.JumpTo });
			}
			return clone;
		}

		// Where a run from the marker stops: the first Stop marker from it on, else the last marker.
		public Marker FindAnimationEndMarker(string markerId)
		{
			var from = Markers[markerId].Frame;
			var after = Markers.Where(m => m.Frame >= from).OrderBy(m => m.Frame).ToList();
			return after.FirstOrDefault(m => m.Action == MarkerAction.Stop) ?? after.Last();
		}

		/// <summary>
		/// The markers of a named scene's root (its default animation), where the path the game takes needs the scene's
		/// segments (a Stop marker ends one); the animation holds these only. The intro level's root plays Intro as it
		/// loads and has no Show, which would cut the Intro and the skip cheat's Outro, run before the screen is shown;
		/// the Outro reaches ShowLoadingHere, where the level completes.
		/// </summary>
		static readonly Dictionary<string, (string, int, MarkerAction)[]> SceneMarkers = new Dictionary<string, (string, int, MarkerAction)[]> {
			["Game/Levels/SydneyNew/SydneyIntro/SydneyIntro"] = new[] {
				("Intro", 0, MarkerAction.Play), (null, 30, MarkerAction.Stop),
				("Outro", 60, MarkerAction.Play), ("ShowLoadingHere", 90, MarkerAction.Play), (null, 120, MarkerAction.Stop)
			},
		};

		// Markers that a node of a scene gives, by the scene's path and the node's path in it: a key building's info gives
		// Sydney's marker on its groups (each building two frames on).
		static readonly Dictionary<(string, string), (string, int, MarkerAction)[]> NodeMarkers = new[] {
			"BuildInfoWindow/InfoGroup", "BuildInfoWindow/Photo", "BuildInfoWindow/TitleGroup"
		}.Select(n => (("Shell/BuildingInfoNEW.Sam", n), new[] { ("SydneyNew", 0, MarkerAction.Stop) }))
			// The city's resource buildings (the bricks farm, the trade center): their build plays a second, so that the
			// building, first updated as it is placed, stops after its handlers are set.
			.Concat(new[] { "ResourceBuildingTech", "MoneyExchangeBuilding" }.Select(n => (("Game/CityStuff", n),
				new[] { ("Build", 0, MarkerAction.Play), ((string)null, 30, MarkerAction.Stop) }))).ToDictionary(p => p.Item1, p => p.Item2);

		// Animators that a node of a scene has, by the scene's path and the node's path in it: the property and the
		// animation that moves it (the island's side panel content moves in the panel's SidePanel animation).
		static readonly Dictionary<(string, string), (string, string)[]> NodeAnimators = new Dictionary<(string, string), (string, string)[]> {
			[("Shell/Events/BuildYourIsland/Island", "UI/SidePanel/SidePanelContent")] = new[] { ("Position", "SidePanel") },
		};

		internal static void GiveSceneMarkers(string path, Node node)
		{
			if (SceneMarkers.TryGetValue(path, out var markers)) {
				GiveMarkers(node, markers);
			}
			foreach (var ((scene, nodePath), animators) in NodeAnimators) {
				if (scene == path) {
					foreach (var (property, animationId) in animators) {
						_ = node.FindNode(nodePath).Animators[property, animationId];
					}
				}
			}
			foreach (var ((scene, nodePath), nodeMarkers) in NodeMarkers) {
				if (scene == path) {
					GiveMarkers(node.FindNode(nodePath), nodeMarkers);
				}
			}
		}

		static void GiveMarkers(Node node, (string, int, MarkerAction)[] markers)
		{
			var animation = node.DefaultAnimation;
			animation.MarkersGiven = true;
			foreach (var (id, frame, action) in markers) {
				animation.Markers.Add(new Marker { Id = id, Frame = frame, Action = action });
			}
		}

		// The path of an animation's data file, less its extension, with forward slashes.
		public static string FixAntPath(string path) => System.IO.Path.ChangeExtension(path, null).Replace('\\', '/');

		// Animation data read from a file; the hooks let a cache give or keep it. Nothing here reads such files.
		public class AnimationData
		{
			public delegate bool LoadingDelegate(string path, ref AnimationData instance);
			public delegate void LoadedDelegate(string path, AnimationData instance);
			public static ThreadLocal<LoadingDelegate> Loading { get; } = new ThreadLocal<LoadingDelegate>();
			public static ThreadLocal<LoadedDelegate> Loaded { get; } = new ThreadLocal<LoadedDelegate>();
		}
	}

	/// <summary>
	/// Find makes the animation on first lookup; TryFind answers false where it isn't there.
	/// </summary>
	public class AnimationCollection : List<Animation>
	{
		readonly Node owner;

		internal AnimationCollection(Node owner)
		{
			this.owner = owner;
		}

		public new void Add(Animation animation)
		{
			animation.OwnerNode = owner;
			base.Add(animation);
		}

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
		public double Time => AnimationUtils.FramesToSeconds(Frame);
		public Animation Owner { get; internal set; }
		public MarkerAction Action { get; set; }
		public string JumpTo { get; set; }
		public Action CustomAction;
	}

	public enum MarkerAction
	{
		Play,
		Stop,
		Jump
	}

	/// <summary>
	/// The indexer makes the marker, at frame 0, on first lookup (a Stop where the scene gives no markers); TryFind answers false where it isn't there.
	/// </summary>
	public class MarkerList : List<Marker>
	{
		readonly Animation owner;

		internal MarkerList(Animation owner)
		{
			this.owner = owner;
		}

		public new void Add(Marker marker)
		{
			marker.Owner = owner;
			base.Add(marker);
		}

		public bool TryFind(string id, out Marker marker)
		{
			marker = this.FirstOrDefault(m => m.Id == id);
			return marker != null;
		}

		// The marker, or null where it isn't there.
		public Marker TryFind(string id) => this.FirstOrDefault(m => m.Id == id);
		public Marker Find(string id) => this[id];

		public Marker this[string id]
		{
			get
			{
				if (!TryFind(id, out var marker)) {
					// Where the scene gives no markers, the run from a made marker ends at it: a Stop.
					Add(marker = new Marker { Id = id, Action = owner.MarkersGiven ? MarkerAction.Play : MarkerAction.Stop });
				}
				return marker;
			}
		}
	}

	public interface IAnimator : IDisposable
	{
		IAnimationHost Owner { get; }
		string TargetPropertyPath { get; }
		string AnimationId { get; }
		IKeyframeCollection Keys { get; }
		IEnumerable<IKeyframe> ReadonlyKeys { get; }
		void ExecuteTriggersInRange(double minTime, double maxTime);
		// No keys are read here: applying a time sets nothing.
		void Apply(double time) { }
	}

	public class Animator<T> : IAnimator, ICloneable
	{
		public IAnimationHost Owner { get; set; }
		public string TargetPropertyPath { get; set; }
		public string AnimationId { get; set; }
		KeyframeList<T> keys = new KeyframeList<T>();

		public IKeyframeCollection<T> Keys => keys;
		IKeyframeCollection IAnimator.Keys => keys;
		public IReadOnlyList<IKeyframe<T>> ReadonlyKeys => keys;
		IEnumerable<IKeyframe> IAnimator.ReadonlyKeys => keys;

		// Nothing is triggered here.
		public void ExecuteTriggersInRange(double minTime, double maxTime) { }

		public void Dispose() { }

		/// <summary>
		/// The value at the time (seconds): linear between the keys around it for floats and vectors, else the earlier
		/// key's; the first or last key's outside them.
		/// </summary>
		public T CalcValue(double time)
		{
			var frame = time * AnimationUtils.FramesPerSecond;
			var sorted = ReadonlyKeys.OrderBy(k => k.Frame).ToList();
			if (sorted.Count == 0) {
				return default;
			}
			var next = sorted.FindIndex(k => k.Frame > frame);
			if (next <= 0) {
				return next == 0 ? sorted[0].Value : sorted[sorted.Count - 1].Value;
			}
			IKeyframe<T> a = sorted[next - 1], b = sorted[next];
			var t = (float)((frame - a.Frame) / (b.Frame - a.Frame));
			return a.Value switch {
				float fa => (T)(object)(fa + ((float)(object)b.Value - fa) * t),
				Vector2 va => (T)(object)Vector2.Lerp(t, va, (Vector2)(object)b.Value),
				_ => a.Value
			};
		}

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

	public class AnimatorList : AnimatorCollection
	{
		public AnimatorList(IAnimationHost owner)
		{
			Owner = owner;
		}

		public IAnimationHost Owner { get; }

		// Animators are not applied to properties here.
		public void Apply(double time) { }
	}

	public class AnimatorCollection : List<IAnimator>
	{
		public bool TryFind(string propertyPath, out IAnimator animator, string animationId = null) =>
			(animator = Find(propertyPath, animationId)) != null;

		public bool TryFind<T>(string propertyPath, out Animator<T> animator, string animationId = null) =>
			(animator = Find(propertyPath, animationId) as Animator<T>) != null;

		public IAnimator this[string propertyPath] => this[propertyPath, null];

		/// <summary>
		/// The animator of that property in that animation; where it isn't there, an owner's list makes one of the
		/// property's type on first lookup (TryFind answers false).
		/// </summary>
		public IAnimator this[string propertyPath, string animationId] {
			get {
				var animator = Find(propertyPath, animationId);
				var owner = (this as AnimatorList)?.Owner;
				var property = owner?.GetType().GetProperty(propertyPath);
				if (animator == null && property != null) {
					animator = (IAnimator)Activator.CreateInstance(typeof(Animator<>).MakeGenericType(property.PropertyType));
					dynamic made = animator;
					made.Owner = owner;
					made.TargetPropertyPath = propertyPath;
					made.AnimationId = animationId;
					Add(animator);
				}
				return animator;
			}
		}

		IAnimator Find(string propertyPath, string animationId) =>
			this.FirstOrDefault(a => a.TargetPropertyPath == propertyPath && a.AnimationId == animationId);
	}

	public enum SimpleKeyFunction
	{
		Linear,
		Steep,
		Spline
	}

	public interface IKeyframe
	{
		int Frame { get; set; }
		object Value { get; set; }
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
		object IKeyframe.Value { get => Value; set => Value = (T)value; }
	}

	public partial interface IKeyframeCollection : IEnumerable<IKeyframe>
	{
		void AddRange(IEnumerable<IKeyframe> keys);
		bool Remove(IKeyframe key);
		void Clear();
	}

	public interface IKeyframeCollection<T> : IEnumerable<IKeyframe<T>>
	{
		void AddRange(IEnumerable<IKeyframe<T>> keys);
		void Add(int frame, T value, SimpleKeyFunction function = SimpleKeyFunction.Linear);
		void Clear();
	}

	public class KeyframeList<T> : List<IKeyframe<T>>, IKeyframeCollection<T>, IKeyframeCollection
	{
		public void Add(int frame, T value, SimpleKeyFunction function = SimpleKeyFunction.Linear) =>
			Add(new SimpleKeyframe<T>(frame, value, function));

		void IKeyframeCollection.AddRange(IEnumerable<IKeyframe> keys) => AddRange(keys.Cast<IKeyframe<T>>());
		bool IKeyframeCollection.Remove(IKeyframe key) => Remove(key as IKeyframe<T>);
		IEnumerator<IKeyframe> IEnumerable<IKeyframe>.GetEnumerator() => ((IEnumerable<IKeyframe<T>>)this).GetEnumerator();
	}

	public abstract class AnimationEngine
	{
		public abstract void AdvanceAnimation(Animation animation, double delta);
		public abstract bool TryRunAnimation(Animation animation, string markerId, double animationTimeCorrection = 0);
		public abstract void ApplyAnimatorsAndExecuteTriggers(Animation animation, double previousTime, double currentTime, bool executeTriggersAtCurrentTime);
		public abstract bool AreEffectiveAnimatorsValid(Animation animation);
		public abstract void BuildEffectiveAnimators(Animation animation);
		public abstract void RaiseStopped(Animation animation);
	}

	/// <summary>
	/// The frame-skip engine: each advance takes a running animation straight to where its run ends (a Stop marker or its
	/// last marker), calling the markers passed; a Jump goes on from its target on the next advance.
	/// </summary>
	public class FastForwardAnimationEngine : DefaultAnimationEngine
	{
		public override void AdvanceAnimation(Animation animation, double delta) => animation.AdvanceFrames(double.MaxValue);
	}

	/// <summary>
	/// Markers and time: advancing moves the frame and calls the markers passed; no animator is applied to a property.
	/// </summary>
	public class DefaultAnimationEngine : AnimationEngine
	{
		public static DefaultAnimationEngine Instance = new DefaultAnimationEngine();

		public override void AdvanceAnimation(Animation animation, double delta) => animation.AdvanceFrames(delta);

		// Runs from the marker, the time correction added. Scenes are empty here: a marker that isn't there is made at
		// frame 0 (as on lookup), so the animation plays through at once, passing the markers made there; where a scene
		// gives the markers, one that isn't there answers false.
		public override bool TryRunAnimation(Animation animation, string markerId, double animationTimeCorrection = 0)
		{
			if (animation.MarkersGiven && markerId != null && animation.Markers.TryFind(markerId) == null) {
				return false;
			}
			animation.Run(markerId);
			animation.Time += animationTimeCorrection;
			return true;
		}

		public override void ApplyAnimatorsAndExecuteTriggers(Animation animation, double previousTime, double currentTime, bool executeTriggersAtCurrentTime) { }
		public override bool AreEffectiveAnimatorsValid(Animation animation) => true;
		public override void BuildEffectiveAnimators(Animation animation) { }
		public override void RaiseStopped(Animation animation) => animation.RaiseStopped();
	}
}
