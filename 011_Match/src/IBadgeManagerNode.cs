/*
 * Contract for a node exposing its badges and remaining time span.
 */
using System;

namespace Match
{
    public interface IBadgeManagerNode
    {
        public Badge[] GetBadges();
        public TimeSpan GetTimeLeft();
    }
}
