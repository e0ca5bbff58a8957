using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Lime;

namespace Match
{
	/// <summary>Widget helpers: animation states, localized arguments, lookups that tolerate a missing child, text fitting.</summary>
	public static partial class WidgetExtensions
	{
		class LocalizedText
		{
			public string Template, Shown;
		}

		static readonly ConditionalWeakTable<object, LocalizedText> localizedTexts = new ConditionalWeakTable<object, LocalizedText>();

		/// <summary>Runs the animation from the marker, unless it already runs from there and the time is not to be reset.</summary>
		public static void SwitchAnimation(this Node node, string markerId, string animationId = null, bool shouldResetTime = true)
		{
			var animation = node.Animations.Find(animationId);
			if (shouldResetTime || animation.RunningMarkerId != markerId) {
				animation.Run(markerId);
			}
		}

		/// <summary>As SwitchAnimation; false, running nothing, where the animation or the marker isn't there.</summary>
		public static bool TrySwitchAnimation(this Node node, string markerId, string animationId = null, bool shouldResetTime = true)
		{
			if (!node.Animations.TryFind(animationId, out var animation) || !animation.Markers.TryFind(markerId, out _)) {
				return false;
			}
			node.SwitchAnimation(markerId, animationId, shouldResetTime);
			return true;
		}

		/// <summary>Shows the text first set on the widget, localized and formatted with the arguments; the text may be set again later.</summary>
		public static void SetLocalizeArguments(this IText text, params string[] args) => text.Text = Localize(text, text.Text, args);

		public static void SetLocalizeArguments<T>(this T widget, params string[] args) where T : Widget =>
			widget.Text = Localize(widget, widget.Text, args);

		static string Localize(object owner, string text, string[] args)
		{
			var t = localizedTexts.GetOrCreateValue(owner);
			if (text != t.Shown) {
				t.Template = text;
			}
			return t.Shown = t.Template.Localize(args);
		}

		public static string GetLocalized(this Widget widget) => widget.Text.Localize();

		public static Button Button(this Node root, string id) => root.Find<Button>(id);

		public static Widget FindMarkerWidget(this Node root, string id) => root.Find<Widget>(id);

		public static void ReplaceContentSafe(this Node node, Node content)
		{
			if (content != null) {
				node.ReplaceContent(content);
			}
		}

		/// <summary>Enables or disables the child, if there; with a bit, only that bit of its enable mask.</summary>
		public static void SafeEnabled(this Node root, string id, bool enabled, int bit = -1)
		{
			if (!root.TryFind(id, out Widget widget)) {
				return;
			}
			if (bit < 0) {
				widget.Enabled = enabled;
			} else {
				widget.EnableMask[bit] = enabled;
			}
		}

		public static void SafeClicked(this Node root, string id, Action action)
		{
			if (root.TryFind(id, out Widget widget)) {
				widget.Clicked = action;
			}
		}

		/// <summary>Blocks input over the widget until disposed.</summary>
		public static IDisposable Lock(this Widget widget) => new LockingFrame(widget);

		/// <summary>A copy put right after the original, among its siblings.</summary>
		public static Node DeepCloneFastInPlace(this Node node)
		{
			var clone = node.Clone();
			if (node.Parent != null) {
				clone.InsertAfter(node);
			}
			return clone;
		}

		public static T DeepCloneSafe<T>(this Node node) where T : Node => node?.Clone() as T;

		public static T SafeAs<T>(this Node node) where T : class => node as T;

		public static Frame AsFrame(this Widget widget) => widget as Frame;

		/// <summary>Descendants whose id matches the pattern, by id (the first of a repeated id).</summary>
		public static Dictionary<string, T> TryFindNodesRegexId<T>(this Node root, string pattern) where T : Node =>
			root.Descendants.OfType<T>().Where(n => n.Id != null && Regex.IsMatch(n.Id, pattern)).DistinctBy(n => n.Id).ToDictionary(n => n.Id);

		/// <summary>The widget's rotation added to its parents' up to the ancestor (not counted).</summary>
		public static float CalculateRotationUpToWidget(this Widget widget, Widget ancestor)
		{
			var r = 0f;
			for (var w = widget; w != null && w != ancestor; w = w.ParentWidget) {
				r += w.Rotation;
			}
			return r;
		}

		public static Vector2 GetGlobalCenterEx(this Node node) => node.AsWidget?.GlobalCenter ?? node.Parent?.GetGlobalCenterEx() ?? Vector2.Zero;

		public static bool IsAnimationBeforeMarker(this Node node, string markerId) => node.DefaultAnimation.Frame < node.Markers[markerId].Frame;

		public static bool HasAnimationPassedMarker(this Node node, string markerId) => !node.IsAnimationBeforeMarker(markerId);

		public static bool HasAnimationPassedMarkerOrStopped(this Node node, string markerId) =>
			!node.IsRunning || node.Markers.TryFind(markerId, out var m) && node.DefaultAnimation.Frame >= m.Frame;

		/// <summary>Blends into the marker of the node's animation, then waits out the blend.</summary>
		public static IEnumerator<object> BlendToAnimationTask(this Node node, Animation animation, string markerId, double duration)
		{
			node.RunBlendedAnimation(markerId, duration, animation.Id);
			yield return (float)duration;
		}

		/// <summary>Scales the widget down, not below the minimum, so that its text fits its width.</summary>
		public static void RescaleToFitWidth(this Widget widget, float minScale = 0)
		{
			var width = widget is IText t ? t.MeasureText().Width : 0;
			widget.Scale = Vector2.One * (width > widget.Width ? Math.Max(minScale, widget.Width / width) : 1);
		}

		/// <summary>Lowers the font height until the text fits the widget.</summary>
		public static void FitTextInsideWidgetArea(this SimpleText text)
		{
			while (text.FontHeight > 1 && (text.MeasureText().Width > text.Width || text.MeasureText().Height > text.Height)) {
				text.FontHeight--;
			}
		}

		public static void PropagateTextOverflowMode(this Widget root, TextOverflowMode mode)
		{
			foreach (var t in root.SelfAndDescendants.OfType<IText>()) {
				t.OverflowMode = mode;
			}
		}
	}
}
