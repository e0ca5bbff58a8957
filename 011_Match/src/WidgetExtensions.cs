using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Tutorial;

namespace Match
{
	/// <summary>Widget helpers: clicks, scoped layer and input changes that a using block undoes, clones and lookups.</summary>
	public static partial class WidgetExtensions
	{
		/// <summary>Stops the default animation where it stands.</summary>
		public static void StopAnimation(this Node node) => node.DefaultAnimation.IsRunning = false;

		/// <summary>Waits while the default animation runs.</summary>
		public static WaitPredicate ExpectationsToStop(this Node node) => Lime.Task.WaitForAnimation(node.DefaultAnimation);

		/// <summary>Puts the widget on a layer until disposed, then back on its own.</summary>
		public sealed class LayerPusher : IDisposable
		{
			readonly Widget widget;
			readonly int savedLayer;

			public LayerPusher(Widget widget, int layer)
			{
				this.widget = widget;
				savedLayer = widget.Layer;
				widget.Layer = layer;
			}

			public void Dispose() => widget.Layer = savedLayer;
		}

		/// <summary>Lets only the widget take input until disposed.</summary>
		public class InputRestrictor : IDisposable
		{
			readonly Widget widget;

			public InputRestrictor(Widget widget)
			{
				this.widget = widget;
				widget.Input.RestrictScope();
			}

			public void Dispose() => widget.Input.DerestrictScope();
		}

		/// <summary>The input restriction while a tutorial scene points at the widget.</summary>
		public sealed class TutorialClickInputRestrictor : InputRestrictor
		{
			public TutorialClickInputRestrictor(Widget widget, TutorialScene tutorialScene) : base(widget) { }
		}

		public static LayerPusher PushToLayer(this Widget widget, int layer) => new LayerPusher(widget, layer);

		public static LayerPusher PushToLayer(this Widget widget, Layer layer) => new LayerPusher(widget, (int)layer);

		public static InputRestrictor RestrictInputScope(this Widget widget) => new InputRestrictor(widget);

		public static TutorialClickInputRestrictor RestrictInputScopeForTutorialClick(this Widget widget, TutorialScene tutorialScene) =>
			new TutorialClickInputRestrictor(widget, tutorialScene);

		/// <summary>Runs the action on a click, also inside a container that is being dragged.</summary>
		public static void DraggableClicked(this Widget widget, Action action) => widget.Clicked += action;

		public static bool IsOpened(this Widget widget) => widget.CurrentAnimation == "Opened";

		/// <summary>True on the frame the widget is tapped, also while disabled if it triggers on disabled.</summary>
		public static bool IsStateActive(this Widget widget) => (widget.Enabled || widget.TriggerOnDisabled) && widget.Input.WasMouseReleased() && widget.IsMouseOver();

		public static T DeepCloneFast<T>(this T node) where T : Node => (T)node.Clone();

		public static T DeepCloneFast<T>(this Node node) where T : Node => (T)node.Clone();

		/// <summary>The widget down the path of ids, or null where one is missing.</summary>
		public static Widget FindSafe(this Node node, params string[] ids)
		{
			foreach (var id in ids) {
				if (node == null || !node.TryFind(id, out Node next)) {
					return null;
				}
				node = next;
			}
			return node as Widget;
		}

		public static IEnumerable<T> DescendantsOf<T>(this Node node, string id = null) where T : Node =>
			node.Descendants.OfType<T>().Where(n => id == null || n.Id == id);

		/// <summary>A queue of clones made for one batch; takers wait on it until their clone is in.</summary>
		public class QueueBatch<T> : System.Collections.Concurrent.ConcurrentQueue<T>
		{
			public readonly int Capacity;

			public QueueBatch(int capacity) => Capacity = capacity;
		}

		/// <summary>Fills the queue with count clones of the original, then calls back.</summary>
		public static void CreateCloneBatchTask<T>(T original, int count, QueueBatch<T> queue, bool disposeOriginal, Action onFullyLoaded) where T : Node
		{
			for (var i = 0; i < count; i++) {
				queue.Enqueue(original.Clone<T>());
			}
			if (disposeOriginal) {
				original.Dispose();
			}
			onFullyLoaded?.Invoke();
		}

		public static void CreateCloneBatchTask(this Widget original, int count, out QueueBatch<Widget> queue)
		{
			queue = new QueueBatch<Widget>(count);
			CreateCloneBatchTask(original, count, queue, false, null);
		}

		/// <summary>Waits until an item can be taken from the queue and hands it over in the result.</summary>
		public static TaskExtensions.FastWaitPredicate WaitTillDequeue<T>(this System.Collections.Concurrent.ConcurrentQueue<T> queue, out TaskResult<T> result)
		{
			var taken = new TaskResult<T>();
			result = taken;
			return TaskExtensions.FastWaitPredicate.WaitWhile(() => {
				if (!queue.TryDequeue(out var item)) {
					return true;
				}
				taken.Value = item;
				return false;
			});
		}
	}
}
