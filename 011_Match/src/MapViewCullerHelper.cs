/*
 * Extension methods attach a ViewCullerComponent to a widget, with bounds taken from a box around
 * the widget centre in scaled units. Every overload ends in AttachViewCuller(mins, maxs). A widget
 * that already has a culler gets a shared placeholder component instead of a second one.
 */
using System;
using System.Linq;
using Lime;
using TravelMatch;
using TravelMatch.Types;

namespace Match
{
    public static class MapViewCullerHelper
    {
        /// <summary>
        /// Returned for widgets that already carry a culler; it belongs to no widget.
        /// </summary>
        private static TravelMatch.Types.ViewCullerComponent dummyCullerComponent = new TravelMatch.Types.ViewCullerComponent();

        public static TravelMatch.Types.ViewCullerComponent AttachViewCuller(this Widget widget, Vector2 mins, Vector2 maxs)
        {
            if (widget.Components.Contains<TravelMatch.Types.ViewCullerComponent>())
                return dummyCullerComponent;

            var viewCullerComponent = new TravelMatch.Types.ViewCullerComponent();
            widget.Components.Add(viewCullerComponent);
            // The box is divided by Scale into local units and offset from the centre. The second
            // corner is measured against Size: a 100x100 widget with scale 1 and radius 10 gets
            // corners (40,40) and (-40,-40).
            viewCullerComponent.Bounds = new Rectangle(widget.Size / 2 + mins / widget.Scale, widget.Size / 2 + maxs / widget.Scale - widget.Size);

            return viewCullerComponent;
        }

        public static TravelMatch.Types.ViewCullerComponent AttachViewCuller(this Widget widget, float radius)
        {
            return AttachViewCuller(widget, new Vector2(-radius, -radius), new Vector2(radius, radius));
        }

        /// <summary>
        /// The box is the widget's scaled size times boxScale, shifted by boxTranslate; unlike the
        /// others, this method is not an extension.
        /// </summary>
        public static TravelMatch.Types.ViewCullerComponent AttachCustomViewCuller(Widget widget, Vector2 boxScale, Vector2 boxTranslate)
        {
            Vector2 size = widget.Size * boxScale * widget.Scale;

            return AttachViewCuller(widget, -size / 2 + boxTranslate, size / 2 + boxTranslate);
        }

        public static TravelMatch.Types.ViewCullerComponent AttachViewCuller(this Widget widget)
        {
            return AttachAABBViewCuller(widget);
        }

        /// <summary>
        /// The box equals the widget's scaled size, which makes both Bounds corners (0,0).
        /// </summary>
        public static TravelMatch.Types.ViewCullerComponent AttachAABBViewCuller(this Widget widget)
        {
            return AttachViewCuller(widget, -widget.Size / 2 * widget.Scale, widget.Size / 2 * widget.Scale);
        }
    }
}
