/*
 * Serializable BuildYourIsland component holding an effect id plus a display name and description
 * for a node.
 */
using Lime;
using Yuzu;

namespace TravelMatch.Types.Components
{
	[TangerineRegisterComponent, TangerineMenuPath("BuildYourIsland/")]
	public class EffectComponent : NodeComponent
	{
		[YuzuMember]
		public string EffectId { get; set; }

		[YuzuMember]
		public string Name { get; set; }

		[YuzuMember]
		public string Description { get; set; }
	}
}
