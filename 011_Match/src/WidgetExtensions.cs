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
	}
}
