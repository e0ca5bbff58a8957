/*
 * Event city map with a horizontal camera whose scroll range widens as key buildings are
 * completed, plus a parallax layer that follows the camera. Minimum scale is 1.7 in portrait, and
 * 3.2 or 2.7 in landscape depending on extra-wide windows. The 200 scroll offset applies only
 * while no key-building animation, first-time animation, camera flight or tutorial is active.
 */
using Lime;
using System;
using System.Collections.Generic;
using Match.RewardDialogs;

namespace Match.ScreensAndDialogs.Map;

public class ChristmasTreeContest2024 : EventCityMap
{
    private const float scrollOffset = 200;
    protected override Camera.ScrollMode DefaultScrollingMode => Camera.ScrollMode.HorizontalMixed;

    public override float MaxScrollOffset
    {
        get
        {
            bool heroCamera = kbBuildAnims <= 0 && !showingFirstTimeSeeKBAnimation && !IsCameraFlyingToViewTarget && TutorialScene.Instance == null;
            return heroCamera ? scrollOffset : 0;
        }
    }

    public override bool HTLSmallBubble => The.Application.IsPortraitOrientation;

    public override float MapScaleMin
    {
        get
        {
            if (The.Application.IsWindowExtraWide)
            {
                if (The.Application.IsPortraitOrientation)
                {
                    return 1.7f;
                }
                else
                {
                    return 3.2f;
                }
            }
            else
            {
                if (The.Application.IsPortraitOrientation)
                {
                    return 1.7f;
                }
                else
                {
                    return 2.7f;
                }
            }
        }
    }

    protected override IEnumerator<object> SetupControlsAsync()
    {
        yield return base.SetupControlsAsync();

        Root.Tasks.Add(ParallaxUpdateTask("MapParallax"), null);
    }

    private IEnumerator<object> ParallaxUpdateTask(string name)
    {
        var widget = Root[name];
        widget.ApplyAnimationImmediately();
        double minTime = widget.DefaultAnimation.Markers["Start"].Time;
        double maxTime = widget.DefaultAnimation.Markers["End"].Time;
        while (!IsClosed)
        {
            // Maps the camera's share of the map width onto the animation time between the Start
            // and End markers. Example: a view halfway across sets the time midway.
            float position = Camera.ViewPos.X / map.Width;
            widget.DefaultAnimation.Time = minTime + (maxTime - minTime) * position;
            yield return null;
        }
    }

    private static readonly float[] scrollThresholds =
    {
        8500, 12300, 14800, 17700, 21500, 28000
    };

    public override void CalcScrollMinMax(Vector2 viewSize, out Vector2 min, out Vector2 max, bool addScrollArea = true)
    {
        base.CalcScrollMinMax(viewSize, out min, out max, addScrollArea);

        min.X += scrollOffset;
        max.X -= scrollOffset;

        // Uses the threshold of the first key building not yet done, or of the next index when all
        // listed ones are done. Example: [true, true, false] gives 14800, [true, true] also gives
        // 14800, and six done buildings keep 28000.
        float xLimit = scrollThresholds[^1];
        for (int i = 0; i < scrollThresholds.Length; ++i)
        {
            if (cityData.KeyBuildings.Count < i) break;
            if (i == cityData.KeyBuildings.Count || !cityData.KeyBuildings[i])
            {
                xLimit = scrollThresholds[i];
                break;
            }
        }

        if (The.Application.IsWindowExtraWide && !The.Application.IsPortraitOrientation)
        {
            xLimit += 1500;
        }

        // When the limit differs from the current maximum, half the view width is subtracted. The
        // limit then loses the 200 offset and is clamped between min.X + 5 and max.X + 10.
        // Example: 14800 with a 2000-wide view gives 13600 before clamping.
        if (xLimit != max.X)
        {
            xLimit -= viewSize.X / 2;
        }
        max.X = Mathf.Clamp(xLimit - scrollOffset, min.X + 5, max.X + 10);
    }
}
