/*
 * Serializable BuildYourIsland component that tags a node with a monument id and a previous
 * monument id.
 */
using Lime;
using Yuzu;

namespace TravelMatch.Types.Components
{
	[TangerineRegisterComponent, TangerineMenuPath("BuildYourIsland/")]
	public class MonumentComponent : NodeComponent
	{
		[YuzuMember]
		public string MonumentId { get; set; }

		[YuzuMember]
		public string PreviousMonumentId { get; set; }
	}
}
