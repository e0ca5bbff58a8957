// Stand-in for the engine's node members (namespace Lime): lookup by path, insertion, cloning and animation shortcuts over
// the node tree. Scenes are not read: ContentsPath loads nothing, and no scene path resolves.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Lime
{
	public delegate void UpdateHandler(float delta);

	public static class NodeCompatibilityExtensions
	{
		public static T Clone<T>(this Node node) where T : Node => (T)node.Clone();

		public static void Update(Node node, float delta) => node.Update(delta);
	}

	public partial class Node
	{
		TaskList lateTasks;

		public string ContentsPath { get; set; }
		public string Tag { get; set; }
		public object UserData { get; set; }
		public float AnimationSpeed { get; set; } = 1;
		public TaskList LateTasks => lateTasks ??= new TaskList();
		public bool IsRunning => DefaultAnimation.IsRunning;
		public bool IsStopped => !IsRunning;
		public MarkerList Markers => DefaultAnimation.Markers;
		public int AnimationFrame { get => DefaultAnimation.Frame; set => DefaultAnimation.Frame = value; }

		// Raised when the default animation stops.
		public event Action AnimationStopped;
		// Raised after the node's own update, before its children's.
		public UpdateHandler Updated;

		// A loading hook may hand back the instance itself (answering true) instead of the scene being read.
		public delegate bool SceneLoadingDelegate(string path, ref Node instance, bool external, bool ignoreExternals);
		public delegate void SceneLoadedDelegate(string path, Node instance, bool external);
		public static ThreadLocal<SceneLoadingDelegate> SceneLoading { get; set; } = new ThreadLocal<SceneLoadingDelegate>();
		public static ThreadLocal<SceneLoadedDelegate> SceneLoaded { get; set; } = new ThreadLocal<SceneLoadedDelegate>();

		// Scenes are not read: the contents of ContentsPath load as nothing.
		public virtual void LoadExternalScenes() { }

		// The scene of ContentsPath loads into the node as a Frame made from a path does.
		public void LoadContent() => Load(ContentsPath, this);

		// Every scene counts as there (Load makes it an empty node of the asked type): a path resolves to itself.
		public static string ResolveScenePath(string path) => path;

		public static T CreateFromAssetBundle<T>(string path) where T : Node, new() => Load<T>(path);

		/// <summary>
		/// A path of Ids separated by '/', each searched among the descendants of the one before; null where it isn't there.
		/// </summary>
		public Node TryFindNode(string path)
		{
			Node node = this;
			foreach (var id in path.Split('/')) {
				node = node.Descendants.FirstOrDefault(n => n.Id == id);
				if (node == null) {
					return null;
				}
			}
			return node;
		}

		// Makes the node (a Frame) where the path isn't there.
		public Node FindNode(string path) => TryFindNode(path) ?? Make(path, typeof(Frame));

		/// <summary>
		/// The node at the path, as T; where it isn't there, a node of type T (for Widget as Find makes one, a SimpleText
		/// for text interfaces, else a Frame) is made.
		/// </summary>
		public T Get<T>(string path) where T : class => TryFindNode(path) as T ?? (T)(object)Make(path, typeof(T));

		Node Make(string path, Type type)
		{
			var i = path.LastIndexOf('/');
			var parent = i < 0 ? this : FindNode(path.Substring(0, i));
			var id = path.Substring(i + 1);
			var node = type == typeof(Widget) ? MadeWidget(id) : (Node)Activator.CreateInstance(
				typeof(Node).IsAssignableFrom(type) && !type.IsAbstract ? type :
				type.IsAssignableFrom(typeof(SimpleText)) ? typeof(SimpleText) : typeof(Frame));
			node.Id = id;
			FillParent(node, parent);
			parent.AddNode(node);
			return node;
		}

		public bool IsDescendantOf(Node node) => DescendantOf(node);
		public Node3D AsNode3D => this as Node3D;
		public IEnumerable<Node> SameAndDescendants() => SelfAndDescendants;

		// Textures and fonts are never loaded here, so there is nothing to load ahead.
		public void PreloadAssets() { }

		// Puts the node first among its siblings.
		public void MoveToForeground()
		{
			var parent = Parent;
			Unlink();
			parent.Nodes.Insert(0, this);
		}

		// Fills the parent widget and follows its size.
		public void ExpandToContainerWithAnchors()
		{
			if (this is Widget w && Parent is Widget p) {
				w.Position = w.Pivot * p.Size;
				w.Size = p.Size;
				w.Anchors = Anchors.LeftRightTopBottom;
			}
		}


		// Puts the node first among the children.
		public void PushNode(Node node) => Nodes.Insert(0, node);
		// A node that has a parent moves (a dialog shown again comes to the front).
		public void PushToNode(Node parent)
		{
			Unlink();
			parent.Nodes.Insert(0, this);
		}

		// Moves this node next to the sibling, in the sibling's parent.
		public void InsertBefore(Node sibling)
		{
			var parent = sibling.Parent;
			Unlink();
			parent.Nodes.Insert(parent.Nodes.IndexOf(sibling), this);
		}

		public void InsertAfter(Node sibling)
		{
			var parent = sibling.Parent;
			Unlink();
			parent.Nodes.Insert(parent.Nodes.IndexOf(sibling) + 1, this);
		}

		// The children give way to the content's children, and its animations to the content's.
		public void ReplaceContent(Node content)
		{
			Nodes.Clear();
			foreach (var n in content.Nodes.ToList()) {
				n.Unlink();
				Nodes.Add(n);
			}
			// The content's animations (their markers with them) take the place of the node's own of the same Id.
			foreach (var a in content.Animations.ToList()) {
				Animations.RemoveAll(own => own.Id == a.Id);
				Animations.Add(a);
			}
			content.Animations.Clear();
		}

		// Nothing is blended: the animation runs from the marker at once.
		public Animation RunBlendedAnimation(string markerId, double blendDuration, string animationId = null, bool visibleOnly = false) =>
			RunAnimation(markerId, animationId);

		public bool TryRunBlendedAnimation(string markerId, double blendDuration, string animationId = null, bool visibleOnly = false) =>
			TryRunAnimation(markerId, animationId);

		// Animators aren't applied to properties here.
		public void ApplyAnimationImmediately(bool recursive = false) { }

		internal void OnAnimationStopped(Animation animation)
		{
			if (animation.Id == null) {
				AnimationStopped?.Invoke();
			}
		}
	}
}
