/*
 * Serializable BuildYourIsland component that tags a node with a name, an area id and the id of a
 * previous area.
 */
using Lime;
using Yuzu;

namespace TravelMatch.Types.Components
{
	[TangerineRegisterComponent, TangerineMenuPath("BuildYourIsland/")]
	public class AreaComponent : NodeComponent
	{
		[YuzuMember]
		public string Name { get; set; }

		[YuzuMember]
		public string AreaId { get; set; }

		[YuzuMember]
		public string PreviousAreaId { get; set; }
	}
}
