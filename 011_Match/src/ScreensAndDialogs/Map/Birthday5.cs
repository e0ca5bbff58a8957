/*
 * Sets up a timed-gates city map with no collectibles and clickable decorations. After the base
 * control setup finishes, it plays the "Start" animation on the "Clouds" node. It then wraps every
 * descendant of "Common" whose Id starts with "Clickable_" in a TogglableDecoration, which flips
 * that widget's "Bubble" child between its Show and Hide animations on each click. It also fixes
 * the arrival spline's start, raises the minimum map scale and exposes a static table of eight
 * key-building configs.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using TravelMatch;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map;

public class Birthday5 : TimedGatesCityMap
{
    /// <summary>
    /// Only the start point gets a position, (0, 6.5); its tangent angle and weight are zeroed,
    /// while the end point keeps its position and only has its tangent angle zeroed.
    /// </summary>
    protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
    {
        startPoint.Position = new Vector2(0, 6.5f);
        startPoint.TangentAngle = 0;
        startPoint.TangentWeight = 0;
        endPoint.TangentAngle = 0;
    }
    
    /// <summary>
    /// Gets one entry per matching widget, added in SetupClickableDecorations.
    /// </summary>
    private List<TogglableDecoration> togglableDecorations = new List<TogglableDecoration>();

    /// <summary>
    /// The empty body means this map creates no collectibles of its own.
    /// </summary>
    protected override void CreateCollectibles()
    {
    }

    protected override IEnumerator<object> SetupControlsAsync()
    {
        // The base coroutine is yielded first, so the clouds animation and decoration wiring run
        // only after the base setup.
        yield return base.SetupControlsAsync();        
        Root["Clouds"].RunAnimation("Start");
        SetupClickableDecorations();
    }
    
    /// <summary>
    /// Scales the base minimum by 1.5; a base of 0.4 gives 0.6.
    /// </summary>
    public override float MapScaleMin => base.MapScaleMin * 1.5f;
    
    private void SetupClickableDecorations()
    {
        // Descendants covers nodes at any depth under "Common"; the null check keeps StartsWith
        // from being called on a node without an Id.
        foreach (var n in Root["Common"].Descendants.Where(n => n.Id != null && n.Id.StartsWith("Clickable_")))
        {
            Widget w = n as Widget;
            togglableDecorations.Add(new TogglableDecoration(w));
        }
    }
    
    /// <summary>
    /// Eight entries, with images KB_01 through KB_08 under the Birthday5 key-building folder.
    /// </summary>
    public static readonly KeyBuildingConfig[] KbConfigs = new KeyBuildingConfig[]
    {
        new KeyBuildingConfig()
        {
            Name = "[17629]Birthday5: kb 1 name",
            Description = "[17630]Birthday5: kb 1 desc",
            HelperMessage = "[17655]Welcome to 5 years anniversary party! Get the prizes all over the way!",
            Image = "Game/Levels/Birthday5/Data/KeyBuildings/KB_01"
        },
        new KeyBuildingConfig()
        {
            Name = "[17632]Birthday5: kb 2 name",
            Description = "[17633]Birthday5: kb 2 desc",
            HelperMessage = "[17634]Birthday5: kb 2 helper message",
            Image = "Game/Levels/Birthday5/Data/KeyBuildings/KB_02"
        },
        new KeyBuildingConfig()
        {
            Name = "[17635]Birthday5: kb 3 name",
            Description = "[17636]Birthday5: kb 3 desc",
            HelperMessage = "[17637]Birthday5: kb 3 helper message",
            Image = "Game/Levels/Birthday5/Data/KeyBuildings/KB_03"
        },
        new KeyBuildingConfig()
        {
            Name = "[17638]Birthday5: kb 4 name",
            Description = "[17639]Birthday5: kb 4 desc",
            HelperMessage = "[17640]Birthday5: kb 4 helper message",
            Image = "Game/Levels/Birthday5/Data/KeyBuildings/KB_04"
        },
        new KeyBuildingConfig()
        {
            Name = "[17641]Birthday5: kb 5 name",
            Description = "[17642]Birthday5: kb 5 desc",
            HelperMessage = "[17643]Birthday5: kb 5 helper message",
            Image = "Game/Levels/Birthday5/Data/KeyBuildings/KB_05"
        },
        new KeyBuildingConfig()
        {
            Name = "[17644]Birthday5: kb 6 name",
            Description = "[17645]Birthday5: kb 6 desc",
            HelperMessage = "[17646]Birthday5: kb 6 helper message",
            Image = "Game/Levels/Birthday5/Data/KeyBuildings/KB_06"
        },
        new KeyBuildingConfig()
        {
            Name = "[17647]Birthday5: kb 7 name",
            Description = "[17648]Birthday5: kb 7 desc",
            HelperMessage = "[17649]Birthday5: kb 7 helper message",
            Image = "Game/Levels/Birthday5/Data/KeyBuildings/KB_07"
        },
        new KeyBuildingConfig()
        {
            Name = "[17650]Birthday5: kb 8 name",
            Description = "[17651]Birthday5: kb 8 desc",
            HelperMessage = "[17652]Birthday5: kb 8 helper message",
            Image = "Game/Levels/Birthday5/Data/KeyBuildings/KB_08"
        }
    };
}

class TogglableDecoration
{
    /// <summary>
    /// Starts false, so the first click plays "Show".
    /// </summary>
    bool shown;

    Widget root;
    Widget bubble;
    
    public TogglableDecoration(Widget w)
    {
        root = w;
        shown = false;
        // The bubble is looked up once here, so it must already be a child of the widget when the
        // wrapper is built.
        bubble = root["Bubble"];
        // The handler captures this instance, so the widget's Clicked event keeps the wrapper and
        // its state alive.
        root.Clicked += () =>
        {
            if (shown)
            {
                bubble.RunAnimation("Hide");
                shown = false;
            }
            else
            {
                bubble.RunAnimation("Show");
                shown = true;
            }
        };
    }
}
