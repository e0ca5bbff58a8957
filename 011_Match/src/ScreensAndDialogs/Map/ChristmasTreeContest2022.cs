/*
 * A horizontally scrolling event city map with a parallax layer and a right scroll limit tied to
 * key building progress. SetupControlsAsync starts a per-frame task that keeps the MapParallax
 * animation time in step with the camera's horizontal position. CalcScrollMinMax picks a cap from
 * scrollThresholds by the first unbuilt key building. It then converts that cap into a right edge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using static Match.Camera;
using Match.RewardDialogs.New;

namespace Match.ScreensAndDialogs.Map;

public class ChristmasTreeContest2022 : EventCityMap
{
    protected override Camera.ScrollMode DefaultScrollingMode => ScrollMode.HorizontalMixed;
    /// <summary>
    /// CalcScrollMinMax insets by this constant directly, so its edges keep the 200 inset even
    /// while MaxScrollOffset reports 0.
    /// </summary>
    private const float scrollOffset = 200;

    private static readonly float[] scrollThresholds =
    {
        8500f,
        12300f,
        14800f,
        17700f,
        21500f,
        28000f
    };

    public override float MaxScrollOffset =>
        kbBuildAnims > 0
        || showingFirstTimeSeeKBAnimation
        || IsCameraFlyingToViewTarget
        || TutorialScene.Instance != null
            ? 0
            : scrollOffset;

    public override bool HTLSmallBubble => The.Application.IsPortraitOrientation;

    public override float MapScaleMin
    {
        get
        {
            // Extra-wide landscape windows get the largest minimum scale at 3.2, other landscape
            // windows get 2.7, and portrait gets 1.7.
            if (The.Application.IsWindowExtraWide)
            {
                if (!The.Application.IsPortraitOrientation)
                    return 3.2f;
                return 1.7f;
            }

            if (!The.Application.IsPortraitOrientation)
                return 2.7f;
            return 1.7f;
        }
    }

    protected override IEnumerator<object> SetupControlsAsync()
    {
        yield return base.SetupControlsAsync();
        Root.Tasks.Add(ParallaxUpdateTask("MapParallax"));
    }

    private IEnumerator<object> ParallaxUpdateTask(string name)
    {
        var widget = Root[name];
        // The animation is applied once up front, so the layer starts in a consistent state before
        // its time is driven.
        widget.ApplyAnimationImmediately(recursive: true);
        double minTime = widget.DefaultAnimation.Markers["Start"].Time;
        double maxTime = widget.DefaultAnimation.Markers["End"].Time;
        while (!IsClosed)
        {
            // Example: ViewPos.X 1000 on a map 4000 wide gives 0.25, so the time is a quarter of
            // the way from the Start marker to the End marker. The loop repeats every frame until
            // the map closes.
            float viewOffso = Camera.ViewPos.X / map.Width;
            widget.DefaultAnimation.Time = minTime + (maxTime - minTime) * viewOffso;
            yield return null;
        }
    }

    public override void CalcScrollMinMax(Vector2 viewSize, out Vector2 min, out Vector2 max, bool addScrollArea = true)
    {
        base.CalcScrollMinMax(viewSize, out min, out max, addScrollArea);
        min.X += scrollOffset;
        max.X -= scrollOffset;
        // Example: with KeyBuildings [true, false], i=1 selects 12300. With no entries, i=0 equals
        // Count and selects 8500.
        float highestThreshold = scrollThresholds.Last();
        var kbAnims = cityData.KeyBuildings;
        for (int i = 0; i < scrollThresholds.Length; i++)
        {
            if (kbAnims.Count < i)
                break;

            // Unlike other maps there is no Count > 0 check; the equality test runs before
            // kbAnims[i] is read.
            if (i == kbAnims.Count || !kbAnims[i])
            {
                highestThreshold = scrollThresholds[i];
                break;
            }
        }

        if (The.Application.IsWindowExtraWide && !The.Application.IsPortraitOrientation)
            highestThreshold += 1500;

        if (highestThreshold != max.X)
            highestThreshold -= viewSize.X / 2f;

        // Example: 12300 with a view 1600 wide gives 11500, then 11300 after the offset, clamped
        // within min.X+5 and max.X+10.
        max.X = Mathf.Clamp(highestThreshold - scrollOffset, min.X + 5f, max.X + 10f);
    }
}
