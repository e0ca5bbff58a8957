/*
 * Replaces the owner SplinePoint's tangent angle and weight with normally distributed values
 * centred on their current values. Repeated calls therefore drift from already randomized values
 * rather than the authored ones.
 */
using Lime;
using Yuzu;

namespace TravelMatch.Types.Components
{
	[TangerineMenuPath("Randomizer/Spline Point")]
	[TangerineRegisterComponent]
	[AllowedComponentOwnerTypes(typeof(SplinePoint))]
	public class SplinePointRandomizerComponent : NodeComponent, IItemRandomizerComponent
	{
		[YuzuMember]
		public float TangleDispersion { get; set; }

		[YuzuMember]
		public float WeightDispersion { get; set; }

		public void Randomize()
		{
			var point = (SplinePoint)Owner;
			point.TangentAngle = Mathf.NormalRandom(point.TangentAngle, TangleDispersion);
			point.TangentWeight = Mathf.NormalRandom(point.TangentWeight, WeightDispersion);
		}
	}
}
