using System.Collections.Generic;
using Lime;
using Yuzu;

namespace TravelMatch.Types.Components
{
	/// <summary>
	/// <para>Object with this component will sort its children with RenderSortElementComponent during rendering.</para>
	/// </summary>
	/// <remarks>
	/// For this component to work properly objects must not draw themselves. Eg KeyAnimationComponent 
	/// will cascade render all children no matter what, so this component will not work.
	/// This component can be attached not only to node with children. RenderSortElementComponent has 
	/// options for position in sorting order. Object with this element can be sorted with invisible 
	/// parent and still draw itself if needed.
	/// </remarks>
	[TangerineRegisterComponent]
	[TangerineTooltip("Object with this component will sort its children with RenderSortElementComponent during rendering.")]
	[AllowOnlyOneComponent]
	[AllowedComponentOwnerTypes(typeof(Frame), typeof(Button))]
	public class RenderSortContainerComponent : RenderSortElementComponent
	{
		/// <summary>
		/// One presenter and builder per component, shared by attach and detach below.
		/// </summary>
		private readonly RenderSortContainerPresenter presenter = new RenderSortContainerPresenter();
		private readonly RenderSortRenderChainBuilder renderChainBuilder = new RenderSortRenderChainBuilder();

		private readonly RenderChainSortItemComparer comparer = new RenderChainSortItemComparer();
		private readonly List<RenderChainSortItem> sortedItems = new List<RenderChainSortItem>();
		private readonly List<RenderChain.Item> otherItems = new List<RenderChain.Item>();

		private struct RenderChainSortItem
		{
			public RenderChain.Item Item;
			public int Priority;

			public override string ToString()
			{
				return $"{Priority}: {Item.Node}";
			}
		}

		private class RenderChainSortItemComparer : IComparer<RenderChainSortItem>
		{
			public int Compare(RenderChainSortItem left, RenderChainSortItem right)
			{
				return left.Priority.CompareTo(right.Priority);
			}
		}
		

		/// <summary>
		/// Function to get all desired render objects to be sorted.<br/>
		/// </summary>
		/// <param name="renderChain">RenderChain of owner renderChain</param>
		/// <param name="renderObjectsList">Output render object list</param>
		/// <remarks>
		/// Will be called in owner presenter GetRenderObject method.
		/// </remarks>
		public void GetOwnerRenderObjects(RenderChain renderChain, RenderObjectList renderObjectsList)
		{
			// Default presenter and builder are restored so AddToRenderChain lists the children
			// normally instead of recursing into this presenter; they are reattached at the end.
			DetachFromNode(Owner);
			Owner.AddToRenderChain(renderChain);
			foreach (var layer in renderChain.Layers) {
				if (layer == null) { continue; }
				PrepareRenderObjects(layer);
				// Per layer: items with priority <= 0 first, then unsorted items, then priority >
				// 0.
				var sortedPosition = 0;
				AddSortedItemsToRenderObjectList(
					renderObjectsList, true, ref sortedPosition
				);
				AddOtherItemsToRenderObjectList(renderObjectsList);
				AddSortedItemsToRenderObjectList(
					renderObjectsList, false, ref sortedPosition
				);
				// Lists are reused across layers and frames, so they must be emptied before the
				// next layer.
				sortedItems.Clear();
				otherItems.Clear();
			}
			AttachToNode(Owner);
		}

		/// <summary>
		/// The position is shared between the two passes, so the second pass resumes where the
		/// first stopped at the first positive priority.
		/// </summary>
		private void AddSortedItemsToRenderObjectList(
			RenderObjectList list, bool breakOnPositive, ref int position)
		{
			while (position < sortedItems.Count) {
				if (breakOnPositive && sortedItems[position].Priority > 0) {
					break;
				}

				var item = sortedItems[position].Item;
				var ro = item.Presenter.GetRenderObject(item.Node);
				if (ro != null)
					list.Add(ro);
				position++;
			}
		}

		private void AddOtherItemsToRenderObjectList(RenderObjectList list)
		{
			// Walks backwards to undo the reversed order in which the render chain holds items.
			for (int i = otherItems.Count - 1; i >= 0; i--)
			{
				var item = otherItems[i];
				var ro = item.Presenter.GetRenderObject(item.Node);
				if (ro != null)
					list.Add(ro);
			}
		}

		private void PrepareRenderObjects (List<RenderChain.Item> layer)
		{
			foreach (var item in layer) {
				RenderSortElementComponent itemToSort = null;
				if (item.Node.Components.Count > 0) {
					// Container components also take part in sorting through the priority they
					// inherit.
					itemToSort = item.Node.Components.Get<RenderSortElementComponent>() ?? 
						item.Node.Components.Get<RenderSortContainerComponent>();
				}
				if (itemToSort == null) {
					otherItems.Add(item);
					continue;
				}
				sortedItems.Add(new RenderChainSortItem {
					Item = item,
					Priority = itemToSort.Priority
				});
			}
			if (sortedItems.Count > 0) {
				// List.Sort is not stable, so items with equal priority may swap places.
				sortedItems.Sort(comparer);
			}
		}

		protected override void OnOwnerChanged(Node oldOwner)
		{
			base.OnOwnerChanged(oldOwner);
			if (oldOwner != null) {
				DetachFromNode(oldOwner);
			}
			if (Owner != null) {
				AttachToNode(Owner);
			}
		}

		private void AttachToNode(Node node)
		{
			// Replaces the owner's presenter and builder; DetachFromNode puts the defaults back.
			node.Presenter = presenter;
			node.RenderChainBuilder = renderChainBuilder;
			renderChainBuilder.Owner = node.AsWidget;
		}

		private void DetachFromNode(Node node)
		{
			node.Presenter = DefaultPresenter.Instance;
			// A node serves as its own default render chain builder.
			node.RenderChainBuilder = node;
			renderChainBuilder.Owner = null;
		}
	} 
}
