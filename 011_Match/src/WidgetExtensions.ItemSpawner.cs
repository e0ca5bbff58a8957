using Lime;
using TravelMatch.Types.Components;

namespace Match
{
	public static partial class WidgetExtensions
	{
		/// <summary> Time until the last of count items spawns. </summary>
		public static double CalcSpawnDuration(this ItemSpawnerComponent spawner, int count) => spawner.DelayGenerator.GetMaxDelay(count);

		/// <summary> Length of one spawned item's animation, from its start marker. </summary>
		public static double CalcAnimationDuration(this ItemSpawnerComponent spawner) =>
			spawner.Owner.Animations.Find(spawner.AnimationId).CalcDurationForMarker(spawner.MarkerId);
	}
}
