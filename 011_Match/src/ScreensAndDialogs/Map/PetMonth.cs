/*
 * Sets up one timed-gates city map: it fixes the arrival spline's start point and flattens its
 * tangents, creates no collectibles, and publishes a static table of eight key-building configs.
 * The table is static, so callers read it without a map instance.
 */
using Lime;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class PetMonth : TimedGatesCityMap
	{
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// Only the start point gets an explicit position, (2, 2); the end point keeps the
			// position it already has and only its tangent angle is reset.
			startPoint.Position = new Vector2(2, 2);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;
			endPoint.TangentAngle = 0f;
		}

		/// <summary>
		/// The empty body makes no base call, so no collectible objects are built for this map,
		/// unlike StLouis, which builds ten.
		/// </summary>
		protected override void CreateCollectibles()
		{
		}

		/// <summary>
		/// Eight entries, one per image from KB_01 to KB_08. Code that indexes this array must stay
		/// within 0 to 7.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = {
			new KeyBuildingConfig {
				Name = @"[19711]Birthday5: kb 1 name",
				Description = @"[19712]Birthday5: kb 1 desc",
				HelperMessage = @"[19713]Welcome to 5 years anniversary party! Get the prizes all over the way!",
				Image = "Game/Levels/PetMonth/Data/KeyBuildings/KB_01",
			},
			new KeyBuildingConfig {
				Name = @"[19714]Birthday5: kb 2 name",
				Description = @"[19715]Birthday5: kb 2 desc",
				HelperMessage = @"[19716]Birthday5: kb 2 helper message",
				Image = "Game/Levels/PetMonth/Data/KeyBuildings/KB_02",
			},
			new KeyBuildingConfig {
				Name = @"[19717]Birthday5: kb 3 name",
				Description = @"[19718]Birthday5: kb 3 desc",
				HelperMessage = @"[19719]Birthday5: kb 3 helper message",
				Image = "Game/Levels/PetMonth/Data/KeyBuildings/KB_03",
			},
			new KeyBuildingConfig {
				Name = @"[19720]Birthday5: kb 4 name",
				Description = @"[19721]Birthday5: kb 4 desc",
				HelperMessage = @"[19722]Birthday5: kb 4 helper message",
				Image = "Game/Levels/PetMonth/Data/KeyBuildings/KB_04",
			},
			new KeyBuildingConfig {
				Name = @"[19723]Birthday5: kb 5 name",
				Description = @"[19724]Birthday5: kb 5 desc",
				HelperMessage = @"[19725]Birthday5: kb 5 helper message",
				Image = "Game/Levels/PetMonth/Data/KeyBuildings/KB_05",
			},
			new KeyBuildingConfig {
				Name = @"[19726]Birthday5: kb 6 name",
				Description = @"[19727]Birthday5: kb 6 desc",
				HelperMessage = @"[19728]Birthday5: kb 6 helper message",
				Image = "Game/Levels/PetMonth/Data/KeyBuildings/KB_06",
			},
			new KeyBuildingConfig {
				Name = @"[19729]Birthday5: kb 7 name",
				Description = @"[19730]Birthday5: kb 7 desc",
				HelperMessage = @"[19731]Birthday5: kb 7 helper message",
				Image = "Game/Levels/PetMonth/Data/KeyBuildings/KB_07",
			},
			new KeyBuildingConfig {
				Name = @"[19732]Birthday5: kb 8 name",
				Description = @"[19733]Birthday5: kb 8 desc",
				HelperMessage = @"[19734]Birthday5: kb 8 helper message",
				Image = "Game/Levels/PetMonth/Data/KeyBuildings/KB_08",
			},
		};
	}
}
