/*
 * Serializable BuildYourIsland component that links a node to a spot id and flags whether it needs
 * raising on confirmation.
 */
using Lime;
using Yuzu;

namespace TravelMatch.Types.Components
{
	[TangerineRegisterComponent, TangerineMenuPath("BuildYourIsland/")]
	public class SpotPartComponent : NodeComponent
	{
		[YuzuMember]
		public string SpotId { get; set; }

		[YuzuMember]
		public bool NeedRaiseLayerOnConfirmation { get; set; }
	}
}
