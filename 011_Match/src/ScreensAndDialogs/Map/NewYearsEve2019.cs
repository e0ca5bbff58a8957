/*
 * Defines a map derived from TimedGatesCityMap. It repositions the start of the arrival spline and
 * creates no collectibles. It also holds a static table of eight KeyBuildingConfig entries, each
 * pairing string keys with an image path under this map's own KeyBuildings folder.
 */
using Match.ScreensAndDialogs.Map;
using System.Diagnostics.CodeAnalysis;
using Lime;
using Yuzu;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class NewYearsEve2019 : TimedGatesCityMap
	{
		/// <summary>
		/// Only the start point is moved, to (3, -3), and it gets zero tangent angle and weight.
		/// The end point keeps its position; only its tangent angle is set to zero.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(3, -3);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;
			endPoint.TangentAngle = 0f;
		}
	
		/// <summary>
		/// Left empty, so no collectible objects are constructed for this map, whereas Tallinn
		/// constructs one object per collectible in the same override.
		/// </summary>
		protected override void CreateCollectibles()
		{
		}

		/// <summary>
		/// Static readonly fixes the array reference, but its elements can still be replaced. Entry
		/// order matches the image names: index 0 uses KB_01 and index 7 uses KB_08.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new KeyBuildingConfig[] {
			new KeyBuildingConfig {
				Name = "[18680]Birthday5: kb 1 name",
				Description = "[18681]Birthday5: kb 1 desc",
				HelperMessage = "[18682]Welcome to 5 years anniversary party! Get the prizes all over the way!",
				Image = @"Game/Levels/NewYearsEve2019/Data/KeyBuildings/KB_01",
			},
			new KeyBuildingConfig {
				Name = "[18683]Birthday5: kb 2 name",
				Description = "[18684]Birthday5: kb 2 desc",
				HelperMessage = "[18685]Birthday5: kb 2 helper message",
				Image = @"Game/Levels/NewYearsEve2019/Data/KeyBuildings/KB_02",
			},
			new KeyBuildingConfig {
				Name = "[18686]Birthday5: kb 3 name",
				Description = "[18687]Birthday5: kb 3 desc",
				HelperMessage = "[18688]Birthday5: kb 3 helper message",
				Image = @"Game/Levels/NewYearsEve2019/Data/KeyBuildings/KB_03",
			},
			new KeyBuildingConfig {
				Name = "[18689]Birthday5: kb 4 name",
				Description = "[18690]Birthday5: kb 4 desc",
				HelperMessage = "[18691]Birthday5: kb 4 helper message",
				Image = @"Game/Levels/NewYearsEve2019/Data/KeyBuildings/KB_04",
			},
			new KeyBuildingConfig {
				Name = "[18692]Birthday5: kb 5 name",
				Description = "[18693]Birthday5: kb 5 desc",
				HelperMessage = "[18694]Birthday5: kb 5 helper message",
				Image = @"Game/Levels/NewYearsEve2019/Data/KeyBuildings/KB_05",
			},
			new KeyBuildingConfig {
				Name = "[18695]Birthday5: kb 6 name",
				Description = "[18696]Birthday5: kb 6 desc",
				HelperMessage = "[18697]Birthday5: kb 6 helper message",
				Image = @"Game/Levels/NewYearsEve2019/Data/KeyBuildings/KB_06",
			},
			new KeyBuildingConfig {
				Name = "[18698]Birthday5: kb 7 name",
				Description = "[18699]Birthday5: kb 7 desc",
				HelperMessage = "[18700]Birthday5: kb 7 helper message",
				Image = @"Game/Levels/NewYearsEve2019/Data/KeyBuildings/KB_07",
			},
			new KeyBuildingConfig {
				Name = "[18701]Birthday5: kb 8 name",
				Description = "[18702]Birthday5: kb 8 desc",
				HelperMessage = "[18703]Birthday5: kb 8 helper message",
				Image = @"Game/Levels/NewYearsEve2019/Data/KeyBuildings/KB_08",
			},
		};
	}
}
