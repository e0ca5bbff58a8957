/*
 * Configures an event map on timed gates. It creates no collectibles, pins the start of the
 * arrival spline to the origin with zeroed tangents, and supplies eight key building configs with
 * images KB_01 to KB_08 in this map's KeyBuildings folder.
 */
using Lime;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class ValentinesDay2021 : TimedGatesCityMap
	{
		/// <summary>
		/// The start point gets position (0, 0), angle 0 and weight 0. Only the end point's angle
		/// is zeroed, so its position and weight stay as passed in.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(0, 0);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// Left empty, so this map adds no collectibles.
		/// </summary>
		protected override void CreateCollectibles() {}

		/// <summary>
		/// Entries are listed in key building order, starting at index 0. Only the first
		/// HelperMessage is full text; the rest follow the same naming pattern as Name and
		/// Description.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs =
		[
			new KeyBuildingConfig()
			{
				Name = "[18892]Birthday5: kb 1 name",
				Description = "[18893]Birthday5: kb 1 desc",
				HelperMessage = "[18894]Welcome to 5 years anniversary party! Get the prizes all over the way!",
				Image = "Game/Levels/ValentinesDay2021/Data/KeyBuildings/KB_01",
			},
			new KeyBuildingConfig()
			{
				Name = "[18895]Birthday5: kb 2 name",
				Description = "[18896]Birthday5: kb 2 desc",
				HelperMessage ="[18897]Birthday5: kb 2 helper message",
				Image = "Game/Levels/ValentinesDay2021/Data/KeyBuildings/KB_02",
			},
			new KeyBuildingConfig()
			{
				Name = "[18898]Birthday5: kb 3 name",
				Description = "[18899]Birthday5: kb 3 desc",
				HelperMessage = "[18900]Birthday5: kb 3 helper message",
				Image = "Game/Levels/ValentinesDay2021/Data/KeyBuildings/KB_03",
			},
			new KeyBuildingConfig()
			{
				Name = "[18901]Birthday5: kb 4 name",
				Description = "[18902]Birthday5: kb 4 desc",
				HelperMessage = "[18903]Birthday5: kb 4 helper message",
				Image = "Game/Levels/ValentinesDay2021/Data/KeyBuildings/KB_04",
			},
			new KeyBuildingConfig()
			{
				Name = "[18904]Birthday5: kb 5 name",
				Description = "[18905]Birthday5: kb 5 desc",
				HelperMessage = "[18906]Birthday5: kb 5 helper message",
				Image = "Game/Levels/ValentinesDay2021/Data/KeyBuildings/KB_05",
			},
			new KeyBuildingConfig()
			{
				Name = "[18907]Birthday5: kb 6 name",
				Description = "[18908]Birthday5: kb 6 desc",
				HelperMessage = "[18909]Birthday5: kb 6 helper message",
				Image = "Game/Levels/ValentinesDay2021/Data/KeyBuildings/KB_06",
			},
			new KeyBuildingConfig()
			{
				Name = "[18910]Birthday5: kb 7 name",
				Description = "[18911]Birthday5: kb 7 desc",
				HelperMessage = "[18912]Birthday5: kb 7 helper message",
				Image = "Game/Levels/ValentinesDay2021/Data/KeyBuildings/KB_07",
			},
			new KeyBuildingConfig()
			{
				Name = "[18913]Birthday5: kb 8 name",
				Description = "[18914]Birthday5: kb 8 desc",
				HelperMessage = "[18915]Birthday5: kb 8 helper message",
				Image = "Game/Levels/ValentinesDay2021/Data/KeyBuildings/KB_08",
			}
		];
	}
}
