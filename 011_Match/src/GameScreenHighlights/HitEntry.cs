/*
 * Pairs a hit reason with integer values keyed by board position; GetEmpty gives an undefined
 * reason and an empty map.
 */
using System.Collections.Generic;
using Lime;
namespace Match.GameScreenHighlights;

public class HitEntry
{
    public HitReason Reason;
    public Dictionary<IntVector2, int> Hits;

    public static HitEntry GetEmpty() {
        return new HitEntry {
            Reason = HitReason.Undefined,
            Hits = new(),
        };
    }
}
