using System;
using Lime;
using Yuzu;

namespace TravelMatch.Types.Components
{
	/// <summary>
	/// <para>Object with this component will be sorted by RenderSortContainerComponent 
	/// during rendering.</para>
	/// </summary>
	/// <remarks>
	/// This component can be attached not only to node with children. Normally, it will sort it's 
	/// ancestor if it's attached in wrong order in hierarchy otherwise. Most useful case: object is 
	/// not direct child of RenderSortContainerComponent owner.
	/// </remarks>
	[TangerineRegisterComponent]
	[TangerineTooltip("Object with this component will be sorted by RenderSortContainerComponent during rendering.")]
	[AllowOnlyOneComponent]
	[AllowedComponentOwnerTypes(typeof(Widget), typeof(ImageCombiner))]
	public class RenderSortElementComponent : NodeComponent
	{
		/// <summary>
		/// <para>Priority sorting option. Negative priority will render object before sorted children.</para>
		/// <para>E.g. if no priority presented in container, sorting order will be 0.</para>
		///	Container will be drawn first (since default priority is 0)
		///	Priorities were set like this
		///	-1[Object A]
		///	1[Object B]
		///	Results in order B-Container-A. It is draw priority, not transfrom priority.
		/// </summary>
		[YuzuMember]
		[TangerineTooltip("Negative priority objects will be sorted and rendered before objects with default rendering options.\\n\n" +
			"Positive priority - sorted and rendered after objects with default rendering options.")]
		public int Priority { get; set; }
	}
}
