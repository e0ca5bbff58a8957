/*
 * Wraps one game event as a mode named by that event's overlay name and lets the event write its
 * own lines.
 */
namespace Match.Overlay.Modes
{
    public class Event : OverlayMode
    {
        readonly global::Match.Event @event;

        public Event(global::Match.Event @event) : base(@event.GetOverlayName())
        {
            this.@event = @event;
        }

        public override void Update(float delta)
        {
            @event.WriteDebugOverlay(AddInfoString);
        }
    }
}
