/*
 * Sizes a widget to fit its children on each update and then places those children by their
 * anchors. Only children with an enabled RelativePositionComponent take part. The lazy sequence of
 * those children is walked three times: once for width, once for height and once for positions, so
 * positions use the size just computed. Size on each axis is the largest extent any counted child
 * needs, starting from MinSize and capped by MaxSize.
 */
using System;
using System.Collections.Generic;
using Lime;
using Yuzu;
using SerializableAttribute = Yuzu.YuzuCompactAttribute;

namespace TravelMatch.Types.Components
{

	[TangerineRegisterComponent]
	[TangerineAllowedParentTypes(typeof(Widget))]
	public class ChildrenSizeComponent : NodeBehavior
	{
		[YuzuMember]
		public bool IgnoreHiden{get; set;} = true;

		[YuzuMember]
		public Vector2 MinSize { get; set; } = Vector2.Zero;

		[YuzuMember]
		public Vector2 MaxSize { get; set; } = Vector2.PositiveInfinity;
		
		[YuzuMember]
		public bool Enabled {get; set;} = true;

		/// <summary>
		/// When disabled, neither size nor positions are touched, and base.Update is skipped too.
		/// </summary>
		public override void Update(float delta)
		{
			if(!Enabled)
			{
				return;
			}
			base.Update(delta);
			var anchorRelativeWidgets = GetAnchorRelativeWidgets();
			Owner.AsWidget.Size = new Vector2(GetMaxWidth(anchorRelativeWidgets), GetMaxHeight(anchorRelativeWidgets));
			ApplyPositions(anchorRelativeWidgets);
		}

		private IEnumerable<Widget> GetAnchorRelativeWidgets()
		{
			for (var child = Owner.FirstChild; child != null; child = child.NextSibling)
			{
				var widget = child.AsWidget;
				if (widget != null && widget.Components.TryGet<RelativePositionComponent>(out var component) && component.Enabled)
				{
					yield return widget;
				}
			}
		}

		private void ApplyPositions(IEnumerable<Widget> widgets)
		{

			// Each child goes to an owner-relative anchor point plus its total offset: half the
			// owner size for centered anchors, the full size for Right or Bottom, and zero
			// otherwise.
			var ownerSize = Owner.AsWidget.Size;

			foreach (var w in widgets)
			{
				var offset = w.Components.Get<RelativePositionComponent>().GetTotalOffset(out var anchors);
				var newPos = new Vector2();

				if ((anchors & Anchors.CenterH) != 0)
				{
					newPos.X = ownerSize.X / 2 + offset.X;
				}
				else if ((anchors & Anchors.Right) != 0)
				{
					newPos.X = ownerSize.X + offset.X;
				}
				else
				{
					newPos.X += offset.X;
				}

				if ((anchors & Anchors.CenterV) != 0)
				{
					newPos.Y = ownerSize.Y / 2 + offset.Y;
				}
				else if ((anchors & Anchors.Bottom) != 0)
				{
					newPos.Y = ownerSize.Y + offset.Y;
				}
				else
				{
					newPos.Y += offset.Y;
				}

				w.Position = newPos;
			}
		}

		private float GetMaxWidth(IEnumerable<Widget> widgets)
		{
			var max = MinSize.X;
			foreach (var w in widgets)
			{
				var component = w.Components.Get<RelativePositionComponent>();
				// Hidden children are skipped when IgnoreHiden is set; children flagged
				// IgnoreSizeCalculation are still positioned but add nothing to the size.
				if (IgnoreHiden && !w.Visible) continue;
				if (!component.IgnoreSizeCalculation)
				{
					var offset = component.GetTotalOffset(out var anchors).X;
					var size = 0f;
			
					// A centered child needs room on both sides of the middle, so its farthest
					// edge from the centre is doubled. For example, offset 10, scaled width 40 and
					// pivot 0.5 give (10 + 20) * 2 = 60.
					if ((anchors & Anchors.CenterH) != 0)
					{
						if (offset > 0)
							size = (offset + w.Size.X * w.Scale.X * (1 - w.Pivot.X)) * 2;
						else
							size = (-offset + w.Size.X * w.Scale.X * (w.Pivot.X)) * 2;
					}
					else if ((anchors & Anchors.Right) != 0)
					{
						var pivot = (w.Size.X * w.Scale.X * (w.Pivot.X));
						size = offset + pivot;
					}
					else
					{
						var pivot = (w.Size.X * w.Scale.X * (1 - w.Pivot.X));
						size = offset + pivot;
					}

					if (size > max)
						max = size;
				}
			}
			// MaxSize defaults to positive infinity, so the result is uncapped unless it is set.
			return max.Min(MaxSize.X);
		}

		private float GetMaxHeight(IEnumerable<Widget> widgets)
		{
			// Mirrors GetMaxWidth on the Y axis, with CenterV and Bottom in place of CenterH and
			// Right.
			var max = MinSize.Y;
			foreach (var w in widgets)
			{
				var component = w.Components.Get<RelativePositionComponent>();
				if (IgnoreHiden && !w.Visible) continue;
				if (!component.IgnoreSizeCalculation)
				{
					var offset = component.GetTotalOffset(out var anchors).Y;
					var size = 0f;

					if ((anchors & Anchors.CenterV) != 0)
					{
						if (offset > 0)
							size = (offset + w.Size.Y * w.Scale.Y * (1 - w.Pivot.Y)) * 2;
						else
							size = (-offset + w.Size.Y * w.Scale.Y * (w.Pivot.Y)) * 2;
					}
					else if ((anchors & Anchors.Bottom) != 0)
					{
						var pivot = (w.Size.Y * w.Scale.Y * (w.Pivot.Y));
						size = offset + pivot;
					}
					else
					{
						var pivot = (w.Size.Y * w.Scale.Y * (1 - w.Pivot.Y));
						size = offset + pivot;
					}

					if (size > max)
					{ 
						max = size;
					}
				}
			}
			return max.Min(MaxSize.Y);
		}
	}

}
