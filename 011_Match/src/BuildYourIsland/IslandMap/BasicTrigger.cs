/*
 * Game events on the island map are represented as triggers. Each trigger turns its payload (spot,
 * skin, upgrade, area or level) into a handler name, and EventSystem uses that name as a scenario
 * path. Names include the owning area's Id as well as the object's Id, so spots with equal Ids in
 * different areas still get distinct names.
 */
using Lime;

namespace Match.BuildYourIsland.IslandMap;

public abstract class BasicTrigger
{
    public abstract string MakeHandlerName();
}

/// <summary>
/// Gives a payload-free trigger type one shared instance per closed type T. The static initializer
/// creates it and the setter is private, so callers cannot replace it.
/// </summary>
public abstract class BasicTriggerInstanced<T> : BasicTrigger where T : class, new()
{
    public static T Instance { get; private set; } = new();
}

// Triggers

public class ArrivalTrigger : BasicTriggerInstanced<ArrivalTrigger>
{
    public override string MakeHandlerName()
    {
        return "arrival";
    }
}

public class SpotBuiltTrigger : BasicTrigger
{
    public Spot Spot;

    public override string MakeHandlerName()
    {
        // Example: spot 3 in area "beach" gives "spot_built_beach_3". EventSystem then appends
        // "_instant" or "_delayed" to it.
        return $"spot_built_{Spot.Area.Id}_{Spot.Id}";
    }
}

public class SpotUnlockTrigger : BasicTrigger
{
    public Spot Spot;

    public override string MakeHandlerName()
    {
        return $"spot_unlock_{Spot.Area.Id}_{Spot.Id}";
    }
}

public class SpotTapTrigger : BasicTrigger
{
    public Spot Spot;

    public override string MakeHandlerName()
    {
        return $"spot_tap_{Spot.Area.Id}_{Spot.Id}";
    }
}

public class SpotSkinSeenTrigger : BasicTrigger
{
    public SpotSkin Skin;
    public override string MakeHandlerName()
    {
        return $"spot_skin_seen_{Skin.Spot.Area.Id}_{Skin.Spot.Id}_{Skin.Id}";
    }
}

public class UpgradeBuiltTrigger : BasicTrigger
{
    public Upgrade Upgrade;
    public override string MakeHandlerName()
    {
        return $"upgrade_built_{Upgrade.Area.Id}_{Upgrade.Id}";
    }
}

public class AreaUnlockTrigger : BasicTrigger
{
    public Area Area;

    public override string MakeHandlerName()
    {
        return $"area_unlock_{Area.Id}";
    }
}

public class AreaCompleteTrigger : BasicTrigger
{
    public Area Area;

    public override string MakeHandlerName()
    {
        return $"area_complete_{Area.Id}";
    }
}

public class IslandLevelReachedTrigger: BasicTrigger
{
    public int Level;
    public override string MakeHandlerName()
    {
        return $"island_level_reached_{Level}";
    }
}
