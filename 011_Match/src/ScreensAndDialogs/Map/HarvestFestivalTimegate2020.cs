/*
 * Describes a time-gated event map built on TimedGatesCityMap. It raises the minimum map scale to
 * one and a half times the base value, creates no collectibles and supplies eight key building
 * configs.
 */
using Lime;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
public class HarvestFestivalTimegate2020 : TimedGatesCityMap
{
	/// <summary>
	/// The override scales whatever the base returns. Example: a base minimum of 0.4 gives 0.6, so
	/// the map cannot be zoomed out as far.
	/// </summary>
	public override float MapScaleMin => base.MapScaleMin * 1.5f;

	/// <summary>
	/// The empty body means the map creates no collectibles.
	/// </summary>
	protected override void CreateCollectibles()
	{
	}

	/// <summary>
	/// Eight entries, with Image paths from KB_01 to KB_08 in array order. Only the first entry's
	/// HelperMessage is a full sentence; the rest follow a "kb N helper message" pattern.
	/// </summary>
	public static readonly KeyBuildingConfig[] KbConfigs = {
		new KeyBuildingConfig
		{
			Name = "[18108]Birthday5: kb 1 name",
			Description = "[18109]Birthday5: kb 1 desc",
			HelperMessage = "[18110]Welcome to 5 years anniversary party! Get the prizes all over the way!",
			Image = "Game/Levels/HarvestFestivalTimegate2020/Data/KeyBuildings/KB_01",
		},
		new KeyBuildingConfig
		{
			Name = "[18111]Birthday5: kb 2 name",
			Description = "[18112]Birthday5: kb 2 desc",
			HelperMessage = "[18113]Birthday5: kb 2 helper message",
			Image = "Game/Levels/HarvestFestivalTimegate2020/Data/KeyBuildings/KB_02",
		},
		new KeyBuildingConfig
		{
			Name = "[18114]Birthday5: kb 3 name",
			Description = "[18115]Birthday5: kb 3 desc",
			HelperMessage = "[18116]Birthday5: kb 3 helper message",
			Image = "Game/Levels/HarvestFestivalTimegate2020/Data/KeyBuildings/KB_03",
		},
		new KeyBuildingConfig
		{
			Name = "[18117]Birthday5: kb 4 name",
			Description = "[18118]Birthday5: kb 4 desc",
			HelperMessage = "[18119]Birthday5: kb 4 helper message",
			Image = "Game/Levels/HarvestFestivalTimegate2020/Data/KeyBuildings/KB_04",
		},
		new KeyBuildingConfig
		{
			Name = "[18120]Birthday5: kb 5 name",
			Description = "[18121]Birthday5: kb 5 desc",
			HelperMessage = "[18122]Birthday5: kb 5 helper message",
			Image = "Game/Levels/HarvestFestivalTimegate2020/Data/KeyBuildings/KB_05",
		},
		new KeyBuildingConfig
		{
			Name = "[18123]Birthday5: kb 6 name",
			Description = "[18124]Birthday5: kb 6 desc",
			HelperMessage = "[18125]Birthday5: kb 6 helper message",
			Image = "Game/Levels/HarvestFestivalTimegate2020/Data/KeyBuildings/KB_06",
		},
		new KeyBuildingConfig
		{
			Name = "[18126]Birthday5: kb 7 name",
			Description = "[18127]Birthday5: kb 7 desc",
			HelperMessage = "[18128]Birthday5: kb 7 helper message",
			Image = "Game/Levels/HarvestFestivalTimegate2020/Data/KeyBuildings/KB_07",
		},
		new KeyBuildingConfig
		{
			Name = "[18129]Birthday5: kb 8 name",
			Description = "[18130]Birthday5: kb 8 desc",
			HelperMessage = "[18131]Birthday5: kb 8 helper message",
			Image = "Game/Levels/HarvestFestivalTimegate2020/Data/KeyBuildings/KB_08",
		},
	};
}
}
