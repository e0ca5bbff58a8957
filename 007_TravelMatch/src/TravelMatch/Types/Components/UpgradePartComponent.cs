/*
 * Serializable BuildYourIsland component that links a node to an upgrade id.
 */
using Lime;
using Yuzu;

namespace TravelMatch.Types.Components
{
	[TangerineRegisterComponent, TangerineMenuPath("BuildYourIsland/")]
	public class UpgradePartComponent : NodeComponent
	{
		[YuzuMember]
		public string UpgradeId { get; set; }
	}
}
