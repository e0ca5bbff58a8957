/*
 * Camera limits and gating flags that a map view reads for zoom, scroll, drag and fly-to
 * behaviour.
 */
namespace Match
{
    using Lime;

    public interface ICameraSettings
    {
        float MapScaleMax { get; }
        float MapScaleMin { get; }
        float MaxScrollOffset { get; }
        float HudSize { get; }
        /// <summary>
        /// Both overloads return scroll bounds through min and max; only this one takes viewScale.
        /// </summary>
        void CalcScrollMinMax(Vector2 viewSize, out Vector2 min, out Vector2 max, float viewScale, bool addScrollArea);
        void CalcScrollMinMax(Vector2 viewSize, out Vector2 min, out Vector2 max, bool addScrollArea);
        bool CanStartDragging { get; }
        bool CanStartZooming { get; }
        bool NeedStopDragging { get; }
        bool NeedDropFlyingToViewTarget { get; }
    }
}
