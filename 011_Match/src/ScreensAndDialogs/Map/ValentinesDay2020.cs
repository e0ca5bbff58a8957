/*
 * Defines a map derived from TimedGatesCityMap that has eight key buildings, a fixed arrival start
 * point and no collectibles of its own. The class is not partial, so its building table sits
 * beside the overrides that shape the map.
 */
using Lime;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
    public class ValentinesDay2020 : TimedGatesCityMap
    {
		/// <summary>
		/// Eight entries at indices 0 to 7, with images KB_01 to KB_08. Their bracketed numbers run
		/// from 18892 to 18915, three consecutive numbers per entry in the order Name, Description,
		/// HelperMessage. No SoConfig table is declared in this class.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new KeyBuildingConfig[]
		{
			new KeyBuildingConfig
			{
				Name = "[18892]Birthday5: kb 1 name",
				Description = "[18893]Birthday5: kb 1 desc",
				HelperMessage = "[18894]Welcome to 5 years anniversary party! Get the prizes all over the way!",
				Image = "Game/Levels/ValentinesDay2020/Data/KeyBuildings/KB_01",
			},
			new KeyBuildingConfig
			{
				Name = "[18895]Birthday5: kb 2 name",
				Description = "[18896]Birthday5: kb 2 desc",
				HelperMessage = "[18897]Birthday5: kb 2 helper message",
				Image = "Game/Levels/ValentinesDay2020/Data/KeyBuildings/KB_02",
			},
			new KeyBuildingConfig
			{
				Name = "[18898]Birthday5: kb 3 name",
				Description = "[18899]Birthday5: kb 3 desc",
				HelperMessage = "[18900]Birthday5: kb 3 helper message",
				Image = "Game/Levels/ValentinesDay2020/Data/KeyBuildings/KB_03",
			},
			new KeyBuildingConfig
			{
				Name = "[18901]Birthday5: kb 4 name",
				Description = "[18902]Birthday5: kb 4 desc",
				HelperMessage = "[18903]Birthday5: kb 4 helper message",
				Image = "Game/Levels/ValentinesDay2020/Data/KeyBuildings/KB_04",
			},
			new KeyBuildingConfig
			{
				Name = "[18904]Birthday5: kb 5 name",
				Description = "[18905]Birthday5: kb 5 desc",
				HelperMessage = "[18906]Birthday5: kb 5 helper message",
				Image = "Game/Levels/ValentinesDay2020/Data/KeyBuildings/KB_05",
			},
			new KeyBuildingConfig
			{
				Name = "[18907]Birthday5: kb 6 name",
				Description = "[18908]Birthday5: kb 6 desc",
				HelperMessage = "[18909]Birthday5: kb 6 helper message",
				Image = "Game/Levels/ValentinesDay2020/Data/KeyBuildings/KB_06",
			},
			new KeyBuildingConfig
			{
				Name = "[18910]Birthday5: kb 7 name",
				Description = "[18911]Birthday5: kb 7 desc",
				HelperMessage = "[18912]Birthday5: kb 7 helper message",
				Image = "Game/Levels/ValentinesDay2020/Data/KeyBuildings/KB_07",
			},
			new KeyBuildingConfig
			{
				Name = "[18913]Birthday5: kb 8 name",
				Description = "[18914]Birthday5: kb 8 desc",
				HelperMessage = "[18915]Birthday5: kb 8 helper message",
				Image = "Game/Levels/ValentinesDay2020/Data/KeyBuildings/KB_08",
			},
		};

        /// <summary>
        /// The start point is moved to (6.5, 2.5) with its tangent angle and weight zeroed. The end
        /// point keeps its incoming position and only has its tangent angle reset, following the
        /// same pattern as Alexandria's override.
        /// </summary>
        protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
        {
            startPoint.Position = new Vector2(6.5f, 2.5f);
            startPoint.TangentAngle = 0;
            startPoint.TangentWeight = 0;

            endPoint.TangentAngle = 0;
        }

        /// <summary>
        /// The body is empty and does not call base.CreateCollectibles, so this map creates no
        /// collectibles through this override.
        /// </summary>
        protected override void CreateCollectibles()
        {
        }
    }
}
