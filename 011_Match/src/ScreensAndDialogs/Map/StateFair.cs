/*
 * Sets up the StateFair map on top of TimedGatesCityMap: it places the arrival spline's start
 * point, adds no collectibles of its own, and exposes eight key-building configs as a static
 * array. Unlike Santiago, it defines no SoConfig array.
 */
using Lime;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	/// <summary>
	/// Any behaviour beyond the spline setup and the config array comes from TimedGatesCityMap.
	/// </summary>
	public class StateFair : TimedGatesCityMap
	{
		/// <summary>
		/// Sets the start position to (-1.9, -2.2) with tangent angle and weight both 0. The end
		/// point keeps its position and weight; only its tangent angle is set to 0.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-1.9f, -2.2f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// Left empty, so this map constructs no collectibles.
		/// </summary>
		protected override void CreateCollectibles()
		{
		}

		/// <summary>
		/// Eight entries, with images KB_01 to KB_08.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = {
			new KeyBuildingConfig {
				// The first HelperMessage has its own wording, while the other seven share the "kb
				// N helper message" key pattern.
				Name = "[20176]StateFair: kb 1 name",
				Description = "[20177]StateFair: kb 1 desc",
				HelperMessage = "[20178]Welcome to 5 years anniversary party! Get the prizes all over the way!",
				Image = "Game/Levels/StateFair/Data/KeyBuildings/KB_01"
			},
			new KeyBuildingConfig {
				Name = "[20179]StateFair: kb 2 name",
				Description = "[20180]StateFair: kb 2 desc",
				HelperMessage = "[20181]StateFair: kb 2 helper message",
				Image = "Game/Levels/StateFair/Data/KeyBuildings/KB_02"
			},
			new KeyBuildingConfig {
				Name = "[20182]StateFair: kb 3 name",
				Description = "[20183]StateFair: kb 3 desc",
				HelperMessage = "[20184]StateFair: kb 3 helper message",
				Image = "Game/Levels/StateFair/Data/KeyBuildings/KB_03"
			},
			new KeyBuildingConfig {
				Name = "[20185]StateFair: kb 4 name",
				Description = "[20186]StateFair: kb 4 desc",
				HelperMessage = "[20187]StateFair: kb 4 helper message",
				Image = "Game/Levels/StateFair/Data/KeyBuildings/KB_04"
			},
			new KeyBuildingConfig {
				Name = "[20188]StateFair: kb 5 name",
				Description = "[20189]StateFair: kb 5 desc",
				HelperMessage = "[20190]StateFair: kb 5 helper message",
				Image = "Game/Levels/StateFair/Data/KeyBuildings/KB_05"
			},
			new KeyBuildingConfig {
				Name = "[20191]StateFair: kb 6 name",
				Description = "[20192]StateFair: kb 6 desc",
				HelperMessage = "[20193]StateFair: kb 6 helper message",
				Image = "Game/Levels/StateFair/Data/KeyBuildings/KB_06"
			},
			new KeyBuildingConfig {
				Name = "[20194]StateFair: kb 7 name",
				Description = "[20195]StateFair: kb 7 desc",
				HelperMessage = "[20196]StateFair: kb 7 helper message",
				Image = "Game/Levels/StateFair/Data/KeyBuildings/KB_07"
			},
			new KeyBuildingConfig {
				Name = "[20197]StateFair: kb 8 name",
				Description = "[20198]StateFair: kb 8 desc",
				HelperMessage = "[20199]StateFair: kb 8 helper message",
				Image = "Game/Levels/StateFair/Data/KeyBuildings/KB_08"
			}
		};
	}
}
