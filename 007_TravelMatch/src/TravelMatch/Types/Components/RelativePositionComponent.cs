/*
 * Computes a widget's accumulated offset by following ReferenceElement links through other enabled
 * RelativePositionComponent instances. Each link is resolved from this owner's parent.
 * GetTotalOffset also reports the anchors of the last node it reaches.
 */
using Lime;
using Yuzu;

namespace TravelMatch.Types.Components
{
	/// <summary>
	/// Component for relative position adjustment between nodes
	/// </summary>
	[TangerineRegisterComponent]
	[TangerineAllowedParentTypes(typeof(Widget))]
	public class RelativePositionComponent : NodeComponent
	{
		/// <summary>
		/// Reference element for anchor
		/// </summary>
		[YuzuMember]
		public NodeReference<Widget> ReferenceElement { get; set; }

		/// <summary>
		/// Element's position relative to his anchor
		/// </summary>
		[YuzuMember] public Vector2 PivotOffset {
			get => pivotOffset;
			set 
			{
				if (pivotOffset.X != value.X || pivotOffset.Y != value.Y)
				{
					pivotOffset = value;
				}
			}
		}

		/// <summary>
		/// Element's offset, accounting for all it's parents in the structure
		/// </summary>
		[YuzuMember] public Vector2 Offset
		{
			get => offset;
			set
			{
				if (offset.X != value.X || offset.Y != value.Y)
				{
					offset = value;
				}
			}
		}

		[YuzuMember] public bool IgnoreSizeCalculation { get; set; }
		[YuzuMember] public bool ReplaceHiden { get; set; } = true;
		[YuzuMember] public bool Enabled { get; set; } = true;

		private Vector2 offset = Vector2.Zero;
		private Vector2 pivotOffset = Vector2.Zero;

		/// <summary>
		/// Returns zero with Anchors.None when there is no parent or a linked node lacks an enabled
		/// component. A link that resolves to no node stops the walk and keeps the sum so far. For
		/// example, own Offset (10,0) and PivotOffset (0.5,0), with a linked node of size (100,50),
		/// scale 1 and offset (5,5), gives (65,5).
		/// </summary>
		public Vector2 GetTotalOffset(out Anchors actualAnchor)
		{
			if (Owner?.Parent == null) {
				actualAnchor = Anchors.None;
				return Vector2.Zero;
			}
				
			RelativePositionComponent c = this;
			actualAnchor = Owner.AsWidget.Anchors;
			var totalOffset = c.offset;

			while (c.ReferenceElement != null)
			{
				var currentNode = c.ReferenceElement.GetNode(Owner.Parent);
				if (currentNode == null) {
					break;
				}
				if (currentNode.Components.TryGet<RelativePositionComponent>(out var relativePosComp) && relativePosComp.Enabled) {
					totalOffset += relativePosComp.offset;
					// ReplaceHiden is read from this component at every step. A hidden linked node
					// cancels the previous link's Offset instead of adding its pivot term.
					if (ReplaceHiden && !currentNode.Visible) {
						totalOffset -= c.offset;
					}
					else {
						totalOffset += c.pivotOffset * currentNode.Size * currentNode.Scale;
					}
					c = relativePosComp;
					actualAnchor = currentNode.Anchors;
				} else {
					actualAnchor = Anchors.None;
					return Vector2.Zero;
				}
			}
			return totalOffset;
		}
	}
}
