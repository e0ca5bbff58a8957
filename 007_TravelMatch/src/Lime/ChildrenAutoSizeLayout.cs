/*
 * Keeps anchored children in place when their parent widget is resized. On each size change, every
 * widget child gets a position delta and a size delta worked out from its anchor flags. The deltas
 * are added to the child's current Position and Size, and to the keys of any Position or Size
 * animators. The ILayout members report fixed alignment and do nothing, so OnSizeChanged does all
 * the work. An enabled RelativePositionComponent turns off the centring and right/bottom shifts.
 */
using System;
using System.Linq;
using Yuzu;
using TravelMatch.Types.Components;

namespace Lime
{
	[TangerineMenuPath(@"Layout/Children Auto-size Layout")]
	[TangerineRegisterComponent]
	public class ChildrenAutoSizeLayout : Layout, ILayout
	{
		/// <summary>
		/// When true, a stretched child's size delta is divided by its scale. A child at scale 2
		/// whose parent grows by 100 gets 50 local units wider, which is 100 on screen.
		/// </summary>
		[YuzuMember]
		public Boolean ConsiderScale { get; set; } = true;

		public HAlignment RowAlignment => HAlignment.Left;
		public VAlignment ColumnAlignment => VAlignment.Top;
		public bool IgnoreHidden => false;

		public bool ShouldRoundToPixel => false;

		/// <summary>
		/// Walks the children from FirstChild through NextSibling and skips any child that is not a
		/// widget.
		/// </summary>
		public override void OnSizeChanged(Widget widget, Vector2 sizeDelta)
		{
			for (var child = widget.FirstChild; child != null; child = child.NextSibling) {
				if (child.AsWidget != null) {
					ApplyAnchors(child.AsWidget, sizeDelta);
				}
			}
		}

		private void ApplyAnchors(Widget widget, Vector2 parentSizeDelta)
		{
			// Widgets with no anchors, or with no parent widget, keep their position and size.
			if (widget.Anchors == Anchors.None || widget.ParentWidget == null) {
				return;
			}

			Vector2 positionDelta, sizeDelta;
			// Each axis is computed on its own, so only the horizontal flags decide X and width,
			// and only the vertical flags decide Y and height.
			CalcXAndWidthDeltas(widget, parentSizeDelta.X, out positionDelta.X, out sizeDelta.X);
			CalcYAndHeightDeltas(widget, parentSizeDelta.Y, out positionDelta.Y, out sizeDelta.Y);
			ApplyPositionAndSizeDelta(widget, positionDelta, sizeDelta);
		}

		/// <summary>
		/// CenterH is checked first and moves the widget by half the delta: a parent growing by 100
		/// gives xDelta 50 and widthDelta 0. If the widget has an enabled
		/// RelativePositionComponent, the Left/Right checks decide instead. Left plus Right
		/// stretches the widget, for example delta 100 with Pivot.X 0.5 gives width +100 and x +50.
		/// Right alone shifts x by the full delta, and Left alone changes nothing.
		/// </summary>
		private void CalcXAndWidthDeltas(Widget widget, float parentWidthDelta, out float xDelta, out float widthDelta)
		{
			xDelta = 0.0f;
			widthDelta = 0.0f;
			bool hasRelativePositionComponent = widget.Components.TryGet<RelativePositionComponent>(out var relativePositionComponent);
			if ((widget.Anchors & Anchors.CenterH) != 0) {
				if (!hasRelativePositionComponent || !relativePositionComponent.Enabled) {
					xDelta = parentWidthDelta * 0.5f;
					return;

				}
			}

			if ((widget.Anchors & Anchors.Left) != 0 && (widget.Anchors & Anchors.Right) != 0) {
				widthDelta = parentWidthDelta;
				if (ConsiderScale) {
					widthDelta /= widget.Scale.X;
				}
				xDelta = parentWidthDelta * widget.Pivot.X;
			} else if ((widget.Anchors & Anchors.Right) != 0) {
				if (!hasRelativePositionComponent || !relativePositionComponent.Enabled) {
					xDelta = parentWidthDelta;
				}
			}
		}

		/// <summary>
		/// Mirrors the horizontal rules, using CenterV, Top, Bottom, Pivot.Y and Scale.Y.
		/// </summary>
		private void CalcYAndHeightDeltas(Widget widget, float parentHeightDelta, out float yDelta, out float heightDelta)
		{
			yDelta = 0.0f;
			heightDelta = 0.0f;
			bool hasRelativePositionComponent = widget.Components.TryGet<RelativePositionComponent>(out var relativePositionComponent);
			if ((widget.Anchors & Anchors.CenterV) != 0) {
				if (!hasRelativePositionComponent || !relativePositionComponent.Enabled) {
					yDelta = parentHeightDelta * 0.5f;
					return;
				}
			}

			if ((widget.Anchors & Anchors.Top) != 0 && (widget.Anchors & Anchors.Bottom) != 0) {
				heightDelta = parentHeightDelta;
				if (ConsiderScale) {
					heightDelta /= widget.Scale.Y;
				}
				yDelta = parentHeightDelta * widget.Pivot.Y;
			} else if ((widget.Anchors & Anchors.Bottom) != 0) {
				if (!hasRelativePositionComponent || !relativePositionComponent.Enabled) {
					yDelta = parentHeightDelta;
				}
			}
		}

		/// <summary>
		/// Adds the same deltas to every key of the Vector2 animators that target "Position" or
		/// "Size". Keyed values then stay offset by the same amount as the live properties.
		/// </summary>
		private static void ApplyPositionAndSizeDelta(Widget widget, Vector2 positionDelta, Vector2 sizeDelta)
		{
			widget.Position += positionDelta;
			widget.Size += sizeDelta;
			// With no animators, only the live properties change.
			if (widget.Animators.Count <= 0) {
				return;
			}
			foreach (var animator in widget.Animators.OfType<Animator<Vector2>>()) {
				if (animator.TargetPropertyPath == "Position") {
					foreach (var key in animator.Keys) {
						key.Value += positionDelta;
					}
					// The cache is reset after the keys are edited, once for each animator whose
					// keys changed.
					animator.ResetCache();
				}
				if (animator.TargetPropertyPath == "Size") {
					foreach (var key in animator.Keys) {
						key.Value += sizeDelta;
					}
					animator.ResetCache();
				}
			}
		}

		/// <summary>
		/// The invalidation, measuring and arranging members are empty, so this layout never
		/// measures or places children; anchors applied in OnSizeChanged are the only adjustment it
		/// makes.
		/// </summary>
		public void InvalidateConstraintsAndArrangement()
		{
		}

		public void InvalidateArrangement()
		{
		}

		public void MeasureSizeConstraints()
		{
		}

		public void ArrangeChildren()
		{
		}
	}
}
