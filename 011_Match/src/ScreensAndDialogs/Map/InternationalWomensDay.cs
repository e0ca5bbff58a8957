/*
 * Sets up a timed-gates city map with its own arrival path, a larger minimum zoom, a fixed list of
 * eight key buildings and no collectibles. The class keeps no per-instance state: its overrides
 * either fill in the spline points they are given or return a value derived from the base class,
 * and the key-building table is static.
 */
using Lime;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map;

public class InternationalWomensDay : TimedGatesCityMap
{
    /// <summary>
    /// Pins the arrival spline's start at (10.6, 9.1) and flattens its tangent. The end point keeps
    /// whatever position it already has, and only its tangent angle is reset to 0.
    /// </summary>
    protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
    {
        // The start position is overwritten outright, so any start position set before this call
        // is lost.
        startPoint.Position = new Vector2(10.6f, 9.1f);
        // Setting both the angle and the weight to zero clears any tangent the start point already
        // carried.
        startPoint.TangentAngle = 0;
        startPoint.TangentWeight = 0;
        endPoint.TangentAngle = 0;
    }

    /// <summary>
    /// Scales the base minimum rather than replacing it, so a base value of 0.4 becomes 0.6. Any
    /// change to the base value carries through here.
    /// </summary>
    public override float MapScaleMin => base.MapScaleMin * 1.5f;

    /// <summary>
    /// Eight entries whose images run from KB_01 to KB_08 in array order under this map's
    /// KeyBuildings folder. The text fields are bracket-prefixed strings and are used as they
    /// stand.
    /// </summary>
    public static readonly KeyBuildingConfig[] KbConfigs =
    [
        new KeyBuildingConfig
        {
            // Each entry is filled through an object initializer. Image is a folder path with no
            // file extension.
            Name = "[19078]Birthday5: kb 1 name",
            Description = "[19079]Birthday5: kb 1 desc",
            HelperMessage = "[19080]Welcome to 5 years anniversary party! Get the prizes all over the way!",
            Image = "Game/Levels/InternationalWomensDay/Data/KeyBuildings/KB_01",
        },
        new KeyBuildingConfig
        {
            Name = "[19081]Birthday5: kb 2 name",
            Description = "[19082]Birthday5: kb 2 desc",
            HelperMessage = "[19083]Birthday5: kb 2 helper message",
            Image = "Game/Levels/InternationalWomensDay/Data/KeyBuildings/KB_02",
        },
        new KeyBuildingConfig
        {
            Name = "[19084]Birthday5: kb 3 name",
            Description = "[19085]Birthday5: kb 3 desc",
            HelperMessage = "[19086]Birthday5: kb 3 helper message",
            Image = "Game/Levels/InternationalWomensDay/Data/KeyBuildings/KB_03",
        },
        new KeyBuildingConfig
        {
            Name = "[19087]Birthday5: kb 4 name",
            Description = "[19088]Birthday5: kb 4 desc",
            HelperMessage = "[19089]Birthday5: kb 4 helper message",
            Image = "Game/Levels/InternationalWomensDay/Data/KeyBuildings/KB_04",
        },
        new KeyBuildingConfig
        {
            Name = "[19090]Birthday5: kb 5 name",
            Description = "[19091]Birthday5: kb 5 desc",
            HelperMessage = "[19092]Birthday5: kb 5 helper message",
            Image = "Game/Levels/InternationalWomensDay/Data/KeyBuildings/KB_05",
        },
        new KeyBuildingConfig
        {
            Name = "[19093]Birthday5: kb 6 name",
            Description = "[19094]Birthday5: kb 6 desc",
            HelperMessage = "[19095]Birthday5: kb 6 helper message",
            Image = "Game/Levels/InternationalWomensDay/Data/KeyBuildings/KB_06",
        },
        new KeyBuildingConfig
        {
            Name = "[19096]Birthday5: kb 7 name",
            Description = "[19097]Birthday5: kb 7 desc",
            HelperMessage = "[19098]Birthday5: kb 7 helper message",
            Image = "Game/Levels/InternationalWomensDay/Data/KeyBuildings/KB_07",
        },
        new KeyBuildingConfig
        {
            Name = "[19099]Birthday5: kb 8 name",
            Description = "[19100]Birthday5: kb 8 desc",
            HelperMessage = "[19101]Birthday5: kb 8 helper message",
            Image = "Game/Levels/InternationalWomensDay/Data/KeyBuildings/KB_08",
        },
    ];

    /// <summary>
    /// The empty body means this map creates no collectibles. This differs from Madrid's override,
    /// which creates ten.
    /// </summary>
    protected override void CreateCollectibles()
    {
    }
}
